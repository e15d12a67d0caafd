/*
 * Asks for withholding categories between two dates, either of which may be null.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtCategories;

public sealed record GetWhtCategoriesQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<WithholdingCategoryDto>>;
