/*
 * FluentValidation rules for the revenue office summary query: both dates are required, neither
 * may be later than the current local time, and the range must not run backwards.
 */
using FluentValidation;

namespace MIS.Application.Assessments.GetBIRAssessmentRevenueOfficeSummary;

internal class GetBIRAssessmentRevenueOfficeSummaryQueryValidator : AbstractValidator<GetBIRAssessmentRevenueOfficeSummaryQuery>
{
    public GetBIRAssessmentRevenueOfficeSummaryQueryValidator()
    {
        RuleFor(query => query.DateFrom)
            .NotNull()
            .WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.DateTo)
            .NotNull()
            .WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("ToDate cannot be in the future.");

        // A cross-field rule on the whole query. A DateFrom one day after DateTo fails, while
        // equal dates pass, allowing a single-day range.
        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
