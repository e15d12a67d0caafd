/*
 * Holds assessment and collection totals, with figures derived from the raised and paid values.
 */
namespace MIS.Application.InternalRevenue.DTOs;
public class SummaryDto
{
    public int TotalAssessments { get; set; }
    public decimal TotalCollections { get; set; }
    public decimal TotalCollected { get; set; }
    /// <summary>
    /// The paid share as a percentage. For example, 250 paid of 1000 raised gives 25. When nothing
    /// was raised it returns 0 instead of dividing by zero.
    /// </summary>
    public decimal ComplianceRate => AssessmentRaised == 0 ? 0 : AssessmentPaid / AssessmentRaised * 100;
    public decimal AssessmentRaised { get; set; }
    public decimal AssessmentPaid { get; set; }
    public decimal UnpaidAssessment => AssessmentRaised - AssessmentPaid;
    public int AssessmentRaisedCount { get; set; }
    public int AssessmentPaidCount { get; set; }
    public decimal UnpaidAssessmentCount => AssessmentRaisedCount - AssessmentPaidCount;
}
