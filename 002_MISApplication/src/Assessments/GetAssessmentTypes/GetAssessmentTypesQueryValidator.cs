/*
 * Validates the date range of an assessment-types query: both dates are required and not in the
 * future, and the start may not come after the end; messages use FromDate and ToDate wording.
 */
using FluentValidation;

namespace MIS.Application.Assessments.GetAssessmentTypes;

internal class GetAssessmentTypesQueryValidator : AbstractValidator<GetAssessmentTypesQuery>
{
    public GetAssessmentTypesQueryValidator()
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

        // This rule reads both dates at once: equal dates pass, while a start one day after the
        // end fails.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
