/*
 * Carries optional start and end dates and answers with a return summary per tax office.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxOfficeReturnByDateRange;

public sealed record GetTaxOfficeReturnByDateRangeQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<TaxOfficeTaxReturnSummaryDto>>;
