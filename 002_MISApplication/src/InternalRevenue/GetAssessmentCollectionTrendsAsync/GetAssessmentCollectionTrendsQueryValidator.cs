/*
 * Validates the date range of the combined trends query with FluentValidation. Each date is
 * required and must not be later than the current time, and the start date must not be after the
 * end date.
 */
using FluentValidation;

namespace MIS.Application.InternalRevenue.GetAssessmentCollectionTrendsAsync;

internal class GetAssessmentCollectionTrendsQueryValidator : AbstractValidator<GetAssessmentCollectionTrendsQuery>
{
    public GetAssessmentCollectionTrendsQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // This rule targets the whole query because it compares two properties. Equal dates pass,
        // so a single-day range is allowed.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");

    }
}
