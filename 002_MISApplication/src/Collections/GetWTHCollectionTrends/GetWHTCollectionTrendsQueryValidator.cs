/*
 * Applies the same date-range checks to the WHT collection-trends query: start and end dates
 * required, neither later than now, and start no later than end. The query type it validates comes
 * from the GetCollectionTrends namespace.
 */
using FluentValidation;
using MIS.Application.Collections.GetCollectionTrends;

namespace MIS.Application.Collections.GetWTHCollectionTrends
{
    internal class GetWHTCollectionTrendsQueryValidator : AbstractValidator<GetWTHCollectionTrendsQuery>
    {
        public GetWHTCollectionTrendsQueryValidator()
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

            // Runs on the whole query so both dates can be compared; start equal to end is
            // accepted.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
