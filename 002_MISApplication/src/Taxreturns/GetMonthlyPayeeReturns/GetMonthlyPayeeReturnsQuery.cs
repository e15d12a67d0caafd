/*
 * Carries optional start and end dates and answers with a TaxOfficeTaxReturnSummaryDto per tax
 * office.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetMonthlyPayeeReturns;

public sealed record GetMonthlyPayeeReturnsQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<TaxOfficeTaxReturnSummaryDto>>;
