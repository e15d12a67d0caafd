/*
 * Exposes one fiscal year's monthly revenue budget rows as queryables, filtered by revenue code or
 * by agency code, for callers to refine.
 */
using MIS.Domain.Budgets.RevenueBudget.DTOs;

namespace MIS.Domain.Budgets.MonthlyBudget;

/// <summary>
/// Monthly revenue budgets (Budget.Revenue_Budgets_Monthly).
/// </summary>
public interface IRevenueBudgetMonthlyRepository
{
    Task<IQueryable<MonthlyRevenueBudgetByRevenueDto>> GetFilterableMonthlyRevenueDetails(int fiscalYear, string revenueCode);

    Task<IQueryable<RevenueBudgetsDto>> GetFilterableMonthlyAgencyRevenueDetails(int fiscalYear, string agencyCode);
}
