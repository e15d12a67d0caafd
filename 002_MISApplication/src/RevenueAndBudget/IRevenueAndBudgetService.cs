/*
 * Declares the revenue and budget service. It offers fiscal-year lookup, plus revenue summaries,
 * trend data and detail lists scoped by fiscal year, an optional date range, agency codes and
 * locations. It also has budget setup and a block of dashboard figures. The dashboard members type
 * agency codes as string?[], so single entries may be null, whereas the other members use
 * string[].
 */
using MIS.Application.RevenueAndBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.Budgets.TaxOffice.DTO;

namespace MIS.Application.RevenueAndBudget;

public interface IRevenueAndBudgetService
{
    Task<List<string>> GetFiscalYearsAsync(
        string[] agencyCodes,
        string[] agencyLocations);
    /// <summary>
    /// Overloaded by name in the dashboard block. That overload takes required dates and no fiscal
    /// year, and returns a dashboard summary DTO instead of a nullable RevenueSummary.
    /// </summary>
    Task<RevenueSummary?> GetRevenueSummaryAsync(
        int fiscalYear,
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyCodes,
        string[] agencyLocations);
    Task<ActualBudgetedRevenueResponse> GetRevenueTrendDataAsync(
            int fiscalYear,
            DateTime? startDate,
            DateTime? endDate,
            string[] agencyCodes,
            string[] agencyLocations);
    Task<List<RevenueDetail>> GetRevenueDetailsAsync(
        int fiscalYear,
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyCodes,
        string[] agencyLocations);
    Task<List<RevenueDetailByRevenue>> GetRevenueDetailsByRevenueAsync(
        int fiscalYear,
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyCodes,
        string[] agencyLocations);

    /// <summary>
    /// Both the task result and the query may be null, so callers check before composing on it.
    /// </summary>
    Task<IQueryable<RevenueBudgetTaxOfficeMonthly>?> GetFiltrableAllQAsync(BudgetFilter budgetFilter);

    /// <summary>
    /// Takes no arguments and returns no data; a failure reaches the caller only through the
    /// returned task.
    /// </summary>
    Task SetupRevenueOfficeBudget();

    // Dashboard figures
    Task<TotalAccessedTaxpayersDto> GetTotalAccessedTaxpayersAsync(DateTime startDate, DateTime endDate, string?[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// From startDate up to now.
    /// </summary>
    Task<RevenueRemittanceSummary> GetRevenueSummary(DateTime startDate, string?[] agencyCodes, string[] agencyLocations);
    Task<Dashboard.DTOs.RevenueSummaryDTO> GetRevenueSummaryAsync(DateTime startDate, DateTime endDate, string?[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// A connection for the dashboard's own queries; the caller disposes it.
    /// </summary>
    System.Data.IDbConnection CreateConnection();
}
