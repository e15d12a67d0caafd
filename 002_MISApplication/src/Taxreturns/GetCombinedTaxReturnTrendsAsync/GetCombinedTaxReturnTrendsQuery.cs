/*
 * Both dates are nullable, so combined tax return trends may be requested with either bound
 * omitted.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetCombinedTaxReturnTrendsAsync;

public sealed record GetCombinedTaxReturnTrendsQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<MonthlyReturnTrendResponseCombined>;
