/*
 * Checks an agent-taxpayer query: AgentUtin must be given and the dates follow the same range
 * rules as the other tax return queries.
 */
using FluentValidation;
using System;

namespace MIS.Application.Taxreturns.GetTaxPayersByAgentUtinDateRange;

internal class GetTaxPayersByAgentUtinDateRangeQueryValidator : AbstractValidator<GetTaxPayersByAgentUtinDateRangeQuery>
{
    public GetTaxPayersByAgentUtinDateRangeQueryValidator()
    {
        RuleFor(query => query.AgentUtin)

            .NotEmpty()
            .WithMessage("AgentUtin is required.");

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

        // Reported against the whole query rather than one date property.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
