/*
 * Flattens a domain Merchant into a plain data object, unwrapping the typed Id, Code and Name into
 * their primitive values and copying the remaining string fields as they are.
 */
namespace MIS.Application.Merchant;

public class MerchantResponse
{
    public int Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string URL { get; set; }
    public string Footer { get; set; }
    public string Site { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Phone2 { get; set; }
    public string Address { get; set; }
    public string? Logo { get; set; }
    public string? LogoImg { get; set; }

    /// <summary>
    /// The merchant must be non-null and have Id, Code and Name set, since each is dereferenced for
    /// its Value; Logo and LogoImg may be null.
    /// </summary>
    public MerchantResponse(Domain.Merchant.Merchant merchant)
    {
        Id = merchant.Id.Value;
        Code = merchant.Code.Value;
        Name = merchant.Name.Value;
        URL = merchant.URL;
        Footer = merchant.Footer;
        Site = merchant.Site;
        Email = merchant.Email;
        Phone = merchant.Phone;
        Phone2 = merchant.Phone2;
        Address = merchant.Address;
        Logo = merchant.Logo;
        LogoImg = merchant.LogoImg;
    }
}
