/*
 * Validates the collection trends query's date range. Both dates are required, neither may be in
 * the future, and the start must not come after the end.
 */
using FluentValidation;

namespace MIS.Application.InternalRevenue.GetCollectionTrends;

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

        // This cross-field check runs on the whole query object. Identical start and end dates
        // pass.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
