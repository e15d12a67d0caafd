/*
 * Takes a required from and to date and answers with one RevenueBudgetSummaryDto for that range.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
namespace MIS.Application.RevenueBudget.BudgetSummaryByDateRange;

public sealed record GetBudgetSummaryByDateRangeQuery(DateTime DateFrom, DateTime DateTo) : IQuery<RevenueBudgetSummaryDto>;
