/*
 * Declares the dashboard metrics repository. Most reads take agency codes, location codes and an
 * optional from and to date, and return one response type per metric. The payer-registration and
 * yearly assessment members scope by a calendar year or a required date range instead. The three
 * payer-registration members have the same names and parameter types as those on IPayerService.
 */
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.CombinedMetrics;
using MIS.Application.DTOs;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Domain.Dashboard;

public interface IMetricsRepository
{

    Task<RevenueContributionsResponse> GetRevenueContributionsAsync(
        string[] agencyCodes,
        string[] locationCodes,
        DateTime? fromDate,
        DateTime? toDate);

    Task<AssessmentTrendsResponse> GetAssessmentTrendsAsync(
        string[] agencyCodes,
        string[] locationCodes,
        DateTime? fromDate,
        DateTime? toDate);

    Task<BudgetedRevenueResponse> GetBudgetedRevenueAsync(
        string[] agencyCodes,
        string[] locationCodes,
        DateTime? fromDate,
        DateTime? toDate);
    Task<ActualRevenueResponse> GetActualRevenueAsync(
        string[] agencyCodes,
        string[] locationCodes,
        DateTime? fromDate,
        DateTime? toDate);

    Task<CollectionTrendsResponse> GetCollectionTrendsAsync(
        string[] agencyCodes,
        string[] locationCodes,
        DateTime? fromDate,
        DateTime? toDate);

    Task<CombinedMetricsResponse> GetCombinedMetricsAsync(
        string[] agencyCodes,
        string[] locationCodes,
        DateTime? fromDate,
        DateTime? toDate);

    Task<ActualBudgetedRevenueResponse> GetActualAndBudetedRevenueAsync(
        string[] agencyCodes,
        string[] locationCodes,
        DateTime? fromDate,
        DateTime? toDate);

    /// <summary>
    /// Two overloads share this name: this one scopes by a year, and the one two lines down by a
    /// required from and to range. Both filter by locations only, with no agency codes.
    /// </summary>
    Task<PayerRegistrationTrendDTO?> PayerRegistrationTrend(int year, string[] agencyLocations);
    Task<PayerRegistrationTrendsCompare?> PayerRegistrationYearTrend(int year, string[] agencyLocations);
    Task<PayerRegistrationTrendDTO?> PayerRegistrationTrend(DateTime fromDate, DateTime toDate, string[] agencyLocations);
    /// <summary>
    /// Takes a single year rather than a range, and unlike the payer-registration trends it also
    /// filters by agency codes; its result is not nullable.
    /// </summary>
    Task<AssessmentsTrendsCompareResponse> GetAssessmentYearlyTrendsAsync(string[] agencyCodes, string[] locationCodes, int year);

}
