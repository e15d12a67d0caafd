/*
 * Validates a GetLgaSummariesQuery date range: both ends must be present and not in the future,
 * and the start must not come after the end.
 */
using FluentValidation;

namespace MIS.Application.PayerRegistration.LgaSummaries;

internal class GetLgaSummariesQueryValidator : AbstractValidator<GetLgaSummariesQuery>
{
    public GetLgaSummariesQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // The rule is on the whole query because it compares two properties; equal dates pass, so
        // a range of a single day is accepted.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
