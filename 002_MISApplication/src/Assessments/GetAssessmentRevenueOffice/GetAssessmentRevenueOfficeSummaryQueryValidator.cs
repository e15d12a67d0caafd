/*
 * Rejects revenue-office summary queries whose start or end date is missing or later than now, or
 * whose start falls after its end.
 */
using FluentValidation;

namespace MIS.Application.Assessments.GetAssessmentRevenueOffice;

internal class GetAssessmentRevenueOfficeSummaryQueryValidator : AbstractValidator<GetAssessmentRevenueOfficeSummaryQuery>
{
    public GetAssessmentRevenueOfficeSummaryQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // Equal dates pass, so a one-day range is allowed. A start of the 10th with an end of the
        // 5th fails.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
