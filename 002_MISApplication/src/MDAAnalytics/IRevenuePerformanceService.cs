/*
 * Declares the revenue-performance contract for agency analytics. Every query takes a start date,
 * an end date, agency codes and agency locations, and returns a summary, per-agency rows, chart
 * data or a monthly comparison of assessments against collections.
 */
using MIS.Application.MDAAnalytics.DTOs;

namespace MIS.Application.MDAAnalytics;

public interface IRevenuePerformanceService
{
    Task<RevenuePerformanceSummaryDto> GetSummaryAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations
       );

    /// <summary>
    /// The rows come back as an IQueryable inside a task, so a caller can still add filters,
    /// ordering or paging before the query is enumerated.
    /// </summary>
    Task<IQueryable<AgencyPerformanceDto>> GetAgencyPerformanceAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations
        );

    Task<ChartDataDto> GetAssessmentEfficiencyChartAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations
        );

    Task<ChartDataDto> GetOutstandingPaymentsChartAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations
     );
    /// <summary>
    /// The result is nullable, so callers must check for null before reading the comparison.
    /// </summary>
    Task<MonthlyMDAAssessmentsCollectionCompare?> GetMDAAssessmentsCollectionsAsync(
         DateTime startDate,
         DateTime endDate,
         string[] agencyCodes,
         string[] agencyLocations
 );
}
