/*
 * Checks the dates of a filing-rates query. Both must be present, neither may be later than the
 * clock reading taken when the validator is built, and the start must be no later than the end.
 */
using FluentValidation;

namespace MIS.Application.Taxreturns.GetFilingRates;

internal class GetFilingRatesQueryValidator : AbstractValidator<GetFilingRatesQuery>
{
    public GetFilingRatesQueryValidator()
    {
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

        // Equal start and end dates pass this rule.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
