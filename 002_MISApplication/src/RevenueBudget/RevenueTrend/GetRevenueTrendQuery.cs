/*
 * Immutable request carrying a fiscal year, answered with one monthly actual-versus-budgeted
 * revenue response.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
namespace MIS.Application.RevenueBudget.RevenueTrend;
public sealed record GetRevenueTrendQuery(int FiscalYear) : IQuery<ActualBudgetedRevenueMonthlyResponse>;
