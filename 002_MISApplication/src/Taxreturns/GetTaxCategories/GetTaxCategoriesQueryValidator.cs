/*
 * Requires both dates of a tax-category query, neither later than now, with the start not after
 * the end.
 */
using FluentValidation;
using System;


namespace MIS.Application.Taxreturns.GetTaxCategories;

internal class GetTaxCategoriesQueryValidator : AbstractValidator<GetTaxCategoriesQuery>
{
    public GetTaxCategoriesQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull()
            .WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull()
            .WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("ToDate cannot be in the future.");

        // Checked on the whole query, so a start one day after the end fails here even if each
        // date passes its own rule.
        RuleFor(query => query)
       .Must(query => query.StartDate <= query.EndDate)
       .WithMessage("FromDate must be earlier than or equal to ToDate.");

    }
}
