namespace MIS.Domain.PayerRegistration.RevenueOffice.DTOs;

/// <summary>
/// Filter for Revenue office
/// </summary>
public class RevenueOfficeFilter
{
    /// <summary>
    /// The Revenue Office Code
    /// </summary>
    public string[]? RevenueOfficeCodes { get; set; }
}
