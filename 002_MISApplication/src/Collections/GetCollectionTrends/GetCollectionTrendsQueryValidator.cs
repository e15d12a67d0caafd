/*
 * Checks a collection-trends query's date range: each bound must be present and not later than the
 * current time, and the start may not come after the end.
 */
using FluentValidation;

namespace MIS.Application.Collections.GetCollectionTrends
{
    internal class GetCollectionTrendsQueryValidator : AbstractValidator<GetCollectionTrendsQuery>
    {
        public GetCollectionTrendsQueryValidator()
        {
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // This rule is on the whole query so both dates can be compared; equal dates, a
            // single-day range, pass.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
