/*
 * Validates a tax agent annual payee returns query: a tax year must be given, and the start and
 * end dates must be present, not in the future, and in order.
 */
using System;
using FluentValidation;

namespace MIS.Application.Taxreturns.GetTaxAgentReturnsByAnnualPayeeAndDateRange;

internal class GetTaxAgentReturnsByAnnualPayeeAndDateRangeQueryValidator : AbstractValidator<GetTaxAgentReturnsByAnnualPayeeAndDateRangeQuery>
{
    public GetTaxAgentReturnsByAnnualPayeeAndDateRangeQueryValidator()
    {
        // NotEmpty rejects null and the type's default value, and for strings also empty or
        // whitespace text.
        RuleFor(query => query.TaxYear)
            .NotEmpty()
            .WithMessage("TaxYear is required.");
        // DateTime.Now is read when the validator is constructed, which fixes the cutoff at that
        // moment.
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

        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
