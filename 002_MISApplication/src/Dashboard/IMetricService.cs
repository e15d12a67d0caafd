/*
 * Builds dashboard data from one date range and agency and location scope. It offers a
 * consolidated call for all tabs as well as one method per tab, plus revenue overview, revenue
 * summary and budget performance. The tab methods take a CancellationToken. GetDashboardDataAsync,
 * GetRevenueOverviewAsync, GetRevenueSummary and GetBudgetPerformanceAsync do not.
 */
using MIS.Application.Collections;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.PayerRegistration;

namespace MIS.Application.Dashboard;

public interface IMetricService
{
    /// <summary>
    /// Consolidated dashboard method that returns all dashboard tabs in a single call.
    /// </summary>
    Task<DashboardDto> GetDashboardDataAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// The dates are nullable here, so the range may be open, unlike the tab methods that require
    /// both ends.
    /// </summary>
    Task<RevenueOverviewDashV2Dto> GetRevenueOverviewAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate);
    /// <summary>
    /// Takes only a start date, with no end date.
    /// </summary>
    Task<RevenueSummaryDTO> GetRevenueSummary(DateTime startDate, string[] agencyCodes, string[] agencyLocations);

    // Dashboard tab methods
    Task<TaxpayerComplianceDto> GetTaxpayerComplianceAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    /// <summary>
    /// This method and the tab methods after it share one signature: a required date range, an
    /// agency and location scope, and a token.
    /// </summary>
    Task<TaxAgentComplianceDto> GetTaxAgentsComplianceAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<GeographicalInsightsTabDto> GetGeographicalInsightsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<OperationalEfficiencyTabDto> GetOperationalEfficiencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<AssessmentsMonitoringTabDto> GetAssessmentsMonitoringAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<CertificatesMonitoringTabDto> GetCertificatesMonitoringAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<OtherMDAsAnalyticsTabDto> GetOtherMDAsAnalyticsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    /// <summary>
    /// Takes the same range and scope as the tab methods, but no CancellationToken.
    /// </summary>
    Task<BudgetPerformanceDto> GetBudgetPerformanceAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
}
