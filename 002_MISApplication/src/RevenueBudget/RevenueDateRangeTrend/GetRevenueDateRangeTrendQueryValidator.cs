/*
 * Checks a date-range revenue trend query: both ends must be present and not later than the
 * current local time, and the range must not run backwards.
 */
using FluentValidation;
using MIS.Application.RevenueBudget.RevenueTrend;

namespace MIS.Application.RevenueBudget.RevenueDateRangeTrend;
internal class GetRevenueDateRangeTrendQueryValidator : AbstractValidator<GetRevenueDateRangeTrendQuery>
{
    public GetRevenueDateRangeTrendQueryValidator()
    {
        // DateTime.Now is read once, when this constructor runs, and each query is compared with
        // that captured value.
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

        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage(
                "FromDate must be earlier than or equal to ToDate.");
    }
}
