/*
 * Sets the input rules for the payer-details query: a non-empty RevenueOfficeId, both dates
 * present and not later than the current time, and DateFrom no later than DateTo.
 */
using FluentValidation;

namespace MIS.Application.Assessments.GetMDAAssessmentPayerDetailsByRevenueOfficeId;

internal class GetMDAAssessmentPayerDetailsByRevenueOfficeIdQueryValidator : AbstractValidator<GetMDAAssessmentPayerDetailsByRevenueOfficeIdQuery>
{
    public GetMDAAssessmentPayerDetailsByRevenueOfficeIdQueryValidator()
    {
        RuleFor(query => query.RevenueOfficeId)
            .NotEmpty().WithMessage("RevenueOfficeId is required.");
        
        RuleFor(query => query.DateFrom)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.DateTo)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // This rule sees the whole query so it can compare the two dates; a DateFrom one day after
        // DateTo fails with this message even when each date passes its own rule.
        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
        
    }
}
