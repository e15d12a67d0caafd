/*
 * Per-office assessment total and count, both of which default to 0 when never set.
 */
namespace MIS.Domain.Assessments.Assessment.DTOs;


public class AssessmentRevenueOfficeSummaryDto {
    public int? RevenueOfficeId { get; set; }
    public string RevenueOfficeName { get; set; }
    public decimal AssessmentTotalAmount { get; set; }
    public int AssessmentTotalCount { get; set; }
}
