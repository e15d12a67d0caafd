/*
 * Holds per-office assessment and collection amounts and the date of the office's latest
 * assessment.
 */
using System;

namespace MIS.Application.InternalRevenue.DTOs;
public class RevenueOfficeDetailDto
{
    public string RevenueOfficeId { get; set; }
    public string RevenueOffice { get; set; }
    public decimal AssessmentAmount { get; set; }
    public decimal CollectionAmount { get; set; }
    public decimal CollectedAmount { get; set; }
    public DateTime LastAssessmentDate { get; set; }
}
