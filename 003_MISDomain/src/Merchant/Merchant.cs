/*
 * Models a merchant with an identity code and a name held as value objects, a site URL and a
 * footer, and optional contact and branding strings. The constructor stores every argument as
 * given, and the seven trailing strings default to null. Update applies a partial change in which
 * a null argument means "keep the current value".
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Merchant
{
    /// <summary>
    /// Represents a Merchant entity in the Merchants bounded context.
    /// </summary>
    public class Merchant : Entity<MerchantId>
    {
        // Uses the MerchantCode VO
        public MerchantCode Code { get; private set; }

        // Uses the MerchantName VO
        public MerchantName Name { get; private set; }

        public string URL { get; private set; }
        public string Footer { get; private set; }
        public string? Site { get; private set; }
        public string? Email { get; private set; }
        public string? Phone { get; private set; }
        public string? Phone2 { get; private set; }
        public string? Address { get; private set; }
        public string? Logo { get; private set; }
        public string? LogoImg { get; private set; }

        // Parameterized Constructor
        public Merchant(
            MerchantCode code,
            MerchantName name,
            string url,
            string footer,
            string? site = null,
            string? email = null,
            string? phone = null,
            string? phone2 = null,
            string? address = null,
            string? logo = null,
            string? logoImg = null)
        {
            // The constructor does no checking of its own and stores each argument directly.
            Code = code;
            Name = name;
            URL = url;
            Footer = footer;
            Site = site;
            Email = email;
            Phone = phone;
            Phone2 = phone2;
            Address = address;
            Logo = logo;
            LogoImg = logoImg;
        }

        // Parameterless Constructor for ORM or deserialization
        public Merchant() { }

        // Update method to allow flexible updates of properties
        public void Update(
            string? name = null,
            string? url = null,
            string? footer = null,
            string? site = null,
            string? email = null,
            string? phone = null,
            string? phone2 = null,
            string? address = null,
            string? logo = null,
            string? logoImg = null)
        {
            // Because null means "unchanged", Update cannot clear an optional field back to null,
            // but an empty string does overwrite. For example, Update(phone: "") sets Phone to "",
            // while Update(phone: null) keeps the current value.
            if (name != null)
            {
                // Only the name is rebuilt as a value object; Code is not a parameter, so it keeps
                // its constructor value.
                Name = new MerchantName(name);
            }
            if (url != null)
            {
                // Each field is tested independently, so one call can change any subset:
                // Update(email: "a", logo: "b") changes just Email and Logo.
                URL = url;
            }
            if (footer != null)
            {
                Footer = footer;
            }
            if (site != null)
            {
                Site = site;
            }
            if (email != null)
            {
                Email = email;
            }
            if (phone != null)
            {
                Phone = phone;
            }
            if (phone2 != null)
            {
                Phone2 = phone2;
            }
            if (address != null)
            {
                Address = address;
            }
            if (logo != null)
            {
                Logo = logo;
            }
            if (logoImg != null)
            {
                LogoImg = logoImg;
            }
        }
    }
}
