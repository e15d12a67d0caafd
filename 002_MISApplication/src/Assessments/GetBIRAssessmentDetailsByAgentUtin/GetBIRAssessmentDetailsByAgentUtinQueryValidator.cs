/*
 * Validates a BIR assessment-details query: the agent UTIN must be present, both dates are
 * required and not in the future, and DateFrom may not come after DateTo. With FluentValidation's
 * default behaviour every rule is checked, so one request can collect several messages.
 */
using FluentValidation;

namespace MIS.Application.Assessments.GetBIRAssessmentDetailsByAgentUtin;

internal class GetBIRAssessmentDetailsByAgentUtinQueryValidator : AbstractValidator<GetBIRAssessmentDetailsByAgentUtinQuery>
{
    public GetBIRAssessmentDetailsByAgentUtinQueryValidator()
    {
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

        // Compares both dates together: equal dates pass, while a DateFrom one day after DateTo
        // fails.
        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
