/*
 * Carries optional start and end dates and answers with FilingRateDto rows.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetFilingRates;

public sealed record GetFilingRatesQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<FilingRateDto>>;
