/*
 * Plain result shapes for assessment reports: overall totals, yearly totals, and month-by-month
 * lists that compare assessed amounts against paid amounts.
 */
namespace MIS.Domain.Assessments.Assessment.DTOs;

public class AssessmentSummaryDto {
    public decimal TotalAssessmentValue { get; set; }
    public int TotalAssessmentsCount { get; set; }
    public decimal TotalAssessmentPaidAmount { get; set; }
    public int TotalAssessmentsPaidCount { get; set; }
    public int NumberOfAssessmentTypes { get; set; }
    public decimal AmountAssessed { get; set; }
    public decimal TaxBilled { get; set; }
}


public class AssessmentTrendDto {
    public int Year { get; set; }
    public decimal TotalAmount { get; set; }
}

/// <summary>
/// Both lists start as null, so a reader must check them before iterating. Each TrendData pairs a
/// month label with its total.
/// </summary>
public class AssessmentMonthTrendsCompare {
    public List<TrendData> AssessmentTrend { get; set; }
    public List<TrendData> PaidAssessmentTrend { get; set; }
}

public class TrendData {
    public string Month { get; set; }
    public decimal TotalAmount { get; set; }
}
