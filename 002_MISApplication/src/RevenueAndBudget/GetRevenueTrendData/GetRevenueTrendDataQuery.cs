/*
 * Takes a required fiscal year with optional start and end dates and answers with actual and
 * budgeted revenue.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.RevenueAndBudget.DTOs;
namespace MIS.Application.RevenueAndBudget.GetRevenueTrendData;

public sealed record GetRevenueTrendDataQuery(int FiscalYear, DateTime? StartDate, DateTime? EndDate) : IQuery<ActualBudgetedRevenueResponse>;
