/*
 * Flat, settable view of one assessment joined with its revenue office and its LgaId and LgaName
 * fields, with no logic of its own.
 */
namespace MIS.Domain.Assessments.Assessment.DTOs;


public class AssessmentDetailDto {
    public long? AssessmentID { get; set; }
    public string AssessmentRefNo { get; set; }
    public int? RevenueOfficeId { get; set; }
    public string RevenueOfficeName { get; set; }
    public string AgentUtin { get; set; }
    public string PayerName { get; set; }
    public string RevenueCode { get; set; }
    public string RevenueName { get; set; }
    public string AgencyCode { get; set; }
    public string AgencyName { get; set; }
    public decimal? Amount { get; set; }
    public DateTime? DateCreated { get; set; }
    public decimal? AmountPaid { get; set; }
    /// <summary>
    /// This is stored, not computed from Amount and AmountPaid, so whoever fills it must keep the
    /// three consistent.
    /// </summary>
    public decimal? AssessmentBalance { get; set; }
    public string LgaId { get; set; }
    public string LgaName { get; set; }
}
