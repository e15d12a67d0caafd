/*
 * Takes a required from and to date and answers with monthly actual and budgeted revenue.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
namespace MIS.Application.RevenueBudget.RevenueTrend;

public sealed record GetRevenueDateRangeTrendQuery(DateTime DateFrom, DateTime DateTo) : IQuery<ActualBudgetedRevenueMonthlyResponse>;
