/*
 * Validates a BIR payer-details query keyed by revenue office: RevenueOfficeId must not be empty,
 * both dates are required and not in the future, and DateFrom may not follow DateTo. The rules
 * mirror the agent UTIN validator, with the office id taking the UTIN's place.
 */
using FluentValidation;

namespace MIS.Application.Assessments.GetBIRAssessmentPayerDetailsByRevenueOfficeId;

internal class GetBIRAssessmentPayerDetailsByRevenueOfficeIdQueryValidator : AbstractValidator<GetBIRAssessmentPayerDetailsByRevenueOfficeIdQuery>
{
    public GetBIRAssessmentPayerDetailsByRevenueOfficeIdQueryValidator()
    {
        RuleFor(query => query.RevenueOfficeId)
            .NotEmpty()
            .WithMessage("RevenueOfficeId is required.");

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

        // The cross-field check runs on the whole query object; a range with identical dates is
        // accepted, one running backwards is rejected.
        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
