/*
 * Sets the input rules for the monthly-returns query. Agent UTIN and tax year must be non-empty,
 * both dates must be present and not in the future, and the start must be no later than the end.
 */
using FluentValidation;

namespace MIS.Application.Taxreturns.GetEmployerMonthlyReturnsByAgentUtinAndDateRange;

internal class GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQueryValidator : AbstractValidator<GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQuery>
{
    public GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQueryValidator()
    {
        RuleFor(query => query.AgentUtin)
            .NotEmpty()
            .WithMessage("AgentUtin is required.");

        RuleFor(query => query.TaxYear)
            .NotEmpty()
            .WithMessage("TaxYear is required.");

        // The upper bound is DateTime.Now, read once when this constructor runs rather than at
        // each validation.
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

        // This rule is set on the whole query rather than on one date. A start one day after the
        // end fails it, and equal dates pass.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
