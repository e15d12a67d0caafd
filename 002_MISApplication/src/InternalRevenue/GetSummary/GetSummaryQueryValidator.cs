/*
 * Validates a summary query: both dates must be present and not later than the current local time,
 * and the start must not fall after the end.
 */
using FluentValidation;

namespace MIS.Application.InternalRevenue.GetSummary;

internal class GetSummaryQueryValidator : AbstractValidator<GetSummaryQuery>
{
    public GetSummaryQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");


        // This rule runs on the whole query because it compares two properties. A start on the
        // 10th with an end on the 9th fails, while equal dates pass.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
