/*
 * Declares the revenue-budget queries that compare budgets with collections for a set of agency
 * codes. Three queries come in pairs, one taking a fiscal year and one a date range. Some results
 * are queryables the caller can narrow further; others are finished summaries, trend responses or
 * lists.
 */
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.Budgets.TaxOffice.DTO;

namespace MIS.Domain.Budgets.RevenueBudget;

/// <summary>
/// Revenue budgets against actual collections, by fiscal year or by date range.
/// </summary>
public interface IRevenueBudgetService
{
    Task<IQueryable<RevenueBudget>> RevenueBudgetsAsync(BudgetFilter budgetFilter);
    Task<RevenueBudgetSummaryDto> GetBudgetSummary(int fiscalYear, string[] agencyCodes);
    Task<RevenueBudgetSummaryDto> GetBudgetSummary(DateTime dateFrom, DateTime dateTo, string[] agencyCodes);
    Task<IQueryable<RevenueBudgetDetailDto>> GetBudgetDetailsByAgencyAsync(int fiscalYear, string[] agencyCodes);
    Task<IQueryable<RevenueBudgetDetailDto>> GetBudgetDetailsByAgencyAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes);
    Task<ActualBudgetedRevenueMonthlyResponse> GetRevenueTrendMonthlyAsync(int fiscalYear, string[] agencyCodes);
    Task<ActualBudgetedRevenueMonthlyResponse> GetRevenueTrendMonthlyAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes);
    Task<ActualBudgetedRevenueYearlyResponse> GetRevenueBudgetsYearlyTrend(int fiscalYear, string[] agencyCodes);
    Task<List<MonthlyRevenue>> GetBudgetedRevenue(DateTime dateFrom, DateTime dateTo, string[] agencyCodes);
    /// <summary>
    /// The arguments are revenue code then fiscal year, the reverse of the order in the monthly
    /// repository's matching method.
    /// </summary>
    Task<IQueryable<MonthlyRevenueBudgetByRevenueDto>> GetMonthlyRevenueDetails(string revenueCode, int fiscalYear);
    Task<IQueryable<RevenueBudgetsDto>> GetMonthlyAgencyRevenueDetails(string agencyCode, int fiscalYear);
    /// <summary>
    /// This is the only query whose filters are all nullable, and it alone also narrows by agency
    /// locations.
    /// </summary>
    Task<List<RevenueDetailByRevenue>> GetRevenueDetailsByRevenueAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
}
