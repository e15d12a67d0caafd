/*
 * Requires both dates of a tax office return query, neither in the future, with the start not
 * after the end.
 */
using FluentValidation;
using System;

namespace MIS.Application.Taxreturns.GetTaxOfficeReturnByDateRange;

internal class GetTaxOfficeReturnByDateRangeQueryValidator : AbstractValidator<GetTaxOfficeReturnByDateRangeQuery>
{
    public GetTaxOfficeReturnByDateRangeQueryValidator()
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

        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
