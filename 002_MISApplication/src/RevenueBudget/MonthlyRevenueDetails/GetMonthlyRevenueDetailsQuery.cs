/*
 * Immutable request keyed by agency code and fiscal year, answered with a queryable sequence of
 * revenue budget rows.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
namespace MIS.Application.RevenueBudget.MonthlyRevenueDetails;
public sealed record GetMonthlyRevenueDetailsQuery(string AgencyCode, int FiscalYear):IQuery<IQueryable<RevenueBudgetsDto>>;
