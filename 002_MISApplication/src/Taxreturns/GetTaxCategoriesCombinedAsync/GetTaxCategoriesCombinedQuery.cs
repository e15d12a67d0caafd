/*
 * Carries optional start and end dates and answers with combined TaxCategoryDto rows.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxCategoriesCombinedAsync;

public sealed record GetTaxCategoriesCombinedQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<TaxCategoryDto>>;
