/*
 * Checks the assessment trends query before it is handled. It requires both dates, rejects dates
 * later than now, and requires start to be on or before end.
 */
using FluentValidation;

namespace MIS.Application.InternalRevenue.GetAssessmentTrends;

internal class GetAssessmentTrendsQueryValidator : AbstractValidator<GetAssessmentTrendsQuery>
{
    public GetAssessmentTrendsQueryValidator() {
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // The rule compares two properties, so it applies to the whole query. For example, a start
        // date after the end date fails here.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
