/*
 * Rejects a chart query whose start or end date is missing or lies after the current time, or
 * whose start falls after its end.
 */
namespace MIS.Application.MDAAnalytics.AssessmentEfficiency;

using FluentValidation;

internal class GetAssessmentEfficiencyChartQueryValidator : AbstractValidator<GetAssessmentEfficiencyChartQuery>
{
    public GetAssessmentEfficiencyChartQueryValidator()
    {
        // DateTime.Now is read once, when this constructor runs, and that moment is the upper
        // bound this instance checks against.
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate).WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
