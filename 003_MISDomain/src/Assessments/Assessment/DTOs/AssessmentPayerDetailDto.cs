/*
 * Per-payer total and count of assessments under a revenue office, with plain settable properties.
 */
namespace MIS.Domain.Assessments.Assessment.DTOs;


public class AssessmentPayerDetailDto {
    public int? RevenueOfficeId { get; set; }
    public string RevenueOfficeName { get; set; }
    public string AgentUtin { get; set; }
    public string PayerName { get; set; }
    public decimal? TotalAmount { get; set; }
    public int? Count { get; set; }
}
