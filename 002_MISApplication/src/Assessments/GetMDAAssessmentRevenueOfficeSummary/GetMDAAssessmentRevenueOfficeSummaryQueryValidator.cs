using FluentValidation;

namespace MIS.Application.Assessments.GetMDAAssessmentRevenueOfficeSummary;

/// <summary>
/// Accepts a summary query only when both dates are present, neither is later than the current
/// time, and DateFrom does not come after DateTo. Equal dates pass.
/// </summary>
internal class GetMDAAssessmentRevenueOfficeSummaryQueryValidator : AbstractValidator<GetMDAAssessmentRevenueOfficeSummaryQuery>
{
    public GetMDAAssessmentRevenueOfficeSummaryQueryValidator()
    {
        // Validate that DateFrom is not null and not in the future
        RuleFor(query => query.DateFrom)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        // Validate that DateTo is not null and not in the future
        RuleFor(query => query.DateTo)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // Custom rule to ensure DateFrom is before or equal to DateTo
        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
