/*
 * FluentValidation rules for a revenue-contributions query. The start and end dates must each be
 * no later than the current time, and the start must not come after the end; the messages name the
 * dates FromDate and ToDate.
 */
using FluentValidation;

namespace MIS.Application.Dashboard.GetRevenueContributions;

internal class GetRevenueContributionsQueryValidator : AbstractValidator<GetRevenueContributionsQuery>
{
    public GetRevenueContributionsQueryValidator()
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
