/*
 * Data carriers for revenue office details and for a user's mapping to an agency or to a revenue
 * office. Only RevenueOfficeDto has logic, a fallback for its code.
 */
namespace MIS.Application.Users.UserAgencies.DTO;

using System;

public class RevenueOfficeDto
{
    private string _revenueCode;

    public int Id { get; set; }

    /// <summary>
    /// Until a non-null code is set, the getter returns Id as text, so Id 12 gives "12". Setting an
    /// empty string overrides this fallback.
    /// </summary>
    public string RevenueOfficeCode { get { return _revenueCode ?? Id.ToString(); } set { _revenueCode = value; } }

    public string RevenueOfficeName { get; set; } = string.Empty;
    public string RevenueOfficeAddress { get; set; }
    public string RevenueOfficeTelephone { get; set; }
    public string RevenueOfficeEmailAddress { get; set; }

    public string MerchantCode { get; set; }
}


public class UserAgencyDto
{
    public int Id { get; set; }
    public Guid UserId { get; set; }
    public string AgencyCode { get; set; }
    public DateTime CreatedDate { get; set; }
    public bool IsActive { get; set; }
    public string CreatedBy { get; set; }
    public string AgencyName { get; set; }
}

public class UserRevenueOfficeDto
{
    public int UserRevenueOfficeId { get; set; }
    public Guid UserId { get; set; }
    public string RevenueOfficeCode { get; set; }
    public DateTime CreatedDate { get; set; }
    public bool IsActive { get; set; }
    public string CreatedBy { get; set; }
    public string RevenueOffice { get; set; }
}
