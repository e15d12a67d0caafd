/*
 * Immutable request carrying a fiscal year, answered with a single revenue budget summary.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
namespace MIS.Application.RevenueBudget.BudgetSummary;
public sealed record GetBudgetSummaryQuery(int FiscalYear):IQuery<RevenueBudgetSummaryDto>;
