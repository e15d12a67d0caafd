namespace MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

/// <summary>
/// One registration read from the registration provider, as it is archived into
/// Report.TaxpayerPayerRegArchive.
/// </summary>
public class TaxpayerPayerRegDTO
{
    public string UTIN { get; set; } = string.Empty;
    public string PayerName { get; set; }
    public string Address { get; set; }
    public string Email { get; set; }
    public string TelephoneNumber { get; set; }
    public string MerchantCode { get; set; }
    public int? LgaId { get; set; }
    public string LgaName { get; set; }
    public string PayerType { get; set; }
    public string StaffNumber { get; set; }
    public string CACNumber { get; set; }
    public string RegTypeCode { get; set; }
    public string RegType { get; set; }
    public int? RevenueOfficeId { get; set; }
    public string RevenueOfficeName { get; set; }
    public DateTime? DateCreated { get; set; }
    public string TaxAgentReferenceNumber { get; set; }
    public string JTBTin { get; set; }
    public bool? IsActive { get; set; }
    public int __TaxpayerAutoID { get; set; }
    public int __TaxAgentAutoID { get; set; }
}

/// <summary>
/// One registration with its creation date, for year-on-year comparisons.
/// </summary>
public class TaxpayerPayerDetail
{
    public DateTime DateCreated { get; set; }
}
