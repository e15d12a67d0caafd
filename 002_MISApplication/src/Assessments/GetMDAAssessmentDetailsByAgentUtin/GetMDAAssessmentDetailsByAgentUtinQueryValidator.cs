/*
 * FluentValidation rules for the MDA assessment details query: AgentUtin must be present, both
 * dates are required and not later than the current local time, and DateFrom must not exceed
 * DateTo.
 */
using FluentValidation;

namespace MIS.Application.Assessments.GetMDAAssessmentDetailsByAgentUtin;

internal class GetMDAAssessmentDetailsByAgentUtinQueryValidator : AbstractValidator<GetMDAAssessmentDetailsByAgentUtinQuery>
{
    public GetMDAAssessmentDetailsByAgentUtinQueryValidator()
    {
        // NotEmpty rejects null and empty values, and for strings also whitespace-only ones.
        RuleFor(query => query.AgentUtin)
            .NotEmpty()
            .WithMessage("AgentUtin is required.");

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

        // Checked on the whole query, so equal dates pass and a DateFrom after DateTo fails with
        // this message.
        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
