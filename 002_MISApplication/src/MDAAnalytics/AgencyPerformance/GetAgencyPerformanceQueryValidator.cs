/*
 * FluentValidation rules for the agency performance query. Both dates are required and must not be
 * later than the current local time at validation. The start date must also not be after the end
 * date.
 */
using FluentValidation;

namespace MIS.Application.MDAAnalytics.AgencyPerformance;

internal class GetAgencyPerformanceQueryValidator
    : AbstractValidator<GetAgencyPerformanceQuery>
{
    public GetAgencyPerformanceQueryValidator()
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

        // This rule targets the whole query so it can compare the two dates against each other.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
