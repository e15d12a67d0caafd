/*
 * Applies the revenue-office validator's date checks to summary queries: both dates are required,
 * neither may be in the future, and the start may not be after the end.
 */
using FluentValidation;

namespace MIS.Application.Assessments.GetAssessmentSummary;

internal class GetAssessmentSummaryQueryValidator : AbstractValidator<GetAssessmentSummaryQuery>
{
    public GetAssessmentSummaryQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // Written against the whole query because it compares two properties; equal dates pass.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
