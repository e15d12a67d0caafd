/*
 * Checks a revenue trend query before it is handled: the fiscal year must be present, both dates
 * must be given and not later than now, and the start may not come after the end.
 */
using FluentValidation;

namespace MIS.Application.RevenueAndBudget.GetRevenueTrendData;

internal class GetRevenueTrendDataQueryValidator : AbstractValidator<GetRevenueTrendDataQuery>
{
    public GetRevenueTrendDataQueryValidator()
    {
        RuleFor(query => query.FiscalYear)
            .NotEmpty().WithMessage("Year is required.");

        RuleFor(query => query.StartDate)
        .NotNull().WithMessage("FromDate is required.")
        .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // HasValue is tested here so that a missing date also fails this rule instead of comparing
        // nulls.
        RuleFor(query => query)
            .Must(query =>
                query.StartDate.HasValue && query.EndDate.HasValue &&
                query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
