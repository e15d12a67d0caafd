/*
 * Represents a revenue office keyed by a RevenueOfficeCode, with a name and optional contact and
 * merchant details fixed at construction, since every setter is private.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.PayerRegistration.RevenueOffice;

public class RevenueOffice : Entity<RevenueOfficeCode>
{

    public string RevenueOfficeName { get; private set; }

    public string? RevenueOfficeAddress { get; private set; }


    public string? RevenueOfficeTelephone { get; private set; }


    public string? RevenueOfficeEmailAddress { get; private set; }


    public string? MerchantCode { get; private set; }

    /// <summary>
    /// The code may be null and is passed to the base class unchanged. The name is required by the
    /// signature but never checked. Any optional detail left out stays null.
    /// </summary>
    public RevenueOffice(RevenueOfficeCode? id, string revenueOfficeName, string? revenueOfficeAddress = null, string? revenueOfficeTelephone = null, string? revenueOfficeEmailAddress = null, string? merchantCode = null) : base(id)
    {
        RevenueOfficeName = revenueOfficeName;
        RevenueOfficeAddress = revenueOfficeAddress;
        RevenueOfficeTelephone = revenueOfficeTelephone;
        RevenueOfficeEmailAddress = revenueOfficeEmailAddress;
        MerchantCode = merchantCode;
    }
}
