/*
 * Carries optional start and end dates and answers with TaxCategoryDto rows.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxCategories;

public sealed record GetTaxCategoriesQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<TaxCategoryDto>>;
