/*
 * Request message asking for one revenue summary of a fiscal year, optionally narrowed by dates.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.TaxOffice;

namespace MIS.Application.RevenueAndBudget.GetRevenueSummary;

/// <summary>
/// Being a record, two queries with equal year and dates compare equal.
/// </summary>
public sealed record GetRevenueSummaryQuery(
    int FiscalYear,
    DateTime? StartDate,
    DateTime? EndDate
) : IQuery<RevenueSummary>;
