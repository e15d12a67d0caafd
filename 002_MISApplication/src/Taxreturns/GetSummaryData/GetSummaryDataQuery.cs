/*
 * Unlike the other tax return queries here, both dates are required.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetSummaryData;

public sealed record GetSummaryDataQuery(DateTime StartDate, DateTime EndDate) : IQuery<SummaryData>;
