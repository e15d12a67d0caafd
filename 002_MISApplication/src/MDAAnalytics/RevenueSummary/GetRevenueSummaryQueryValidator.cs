/*
 * Validates a revenue summary query. Both dates are required and must not be later than the
 * current local time, and the start date may not follow the end date.
 */
using FluentValidation;

namespace MIS.Application.MDAAnalytics.RevenueSummary;


internal class GetRevenueSummaryQueryValidator : AbstractValidator<GetRevenueSummaryQuery>
{
    public GetRevenueSummaryQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull()
            .WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("FromDate cannot be in the future.");

        // The DateTime.Now argument is read when the constructor runs, not each time a query is
        // validated.
        RuleFor(query => query.EndDate)
            .NotNull()
            .WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("ToDate cannot be in the future.");

        // The comparison is inclusive, so a range that starts and ends on the same day is
        // accepted.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
