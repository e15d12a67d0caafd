/*
 * Holds one revenue office's assessment total amount and count.
 */
namespace MIS.Application.InternalRevenue.DTOs;
public class IRAssessmentRevenueOfficeSummaryDto
{
    public string RevenueOfficeId { get; set; }
    public string RevenueOffice { get; set; }
    public decimal AssessmentAmount { get; set; }
    public int AssessmentCount { get; set; }
}
