/*
 * Immutable request keyed by revenue code and fiscal year, answered with a queryable sequence of
 * monthly budget rows.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
namespace MIS.Application.RevenueBudget.MonthlyRevenueBudgetByRevenue;
public sealed record GetMonthlyBudgetByRevenueDetailsQuery(string RevenueCode, int FiscalYear):IQuery<IQueryable<MonthlyRevenueBudgetByRevenueDto>>;
