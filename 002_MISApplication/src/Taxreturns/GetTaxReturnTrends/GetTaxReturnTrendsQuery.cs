/*
 * Carries optional start and end dates and answers with one TaxTrendDto.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxReturnTrends;

public sealed record GetTaxReturnTrendsQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<TaxTrendDto>;
