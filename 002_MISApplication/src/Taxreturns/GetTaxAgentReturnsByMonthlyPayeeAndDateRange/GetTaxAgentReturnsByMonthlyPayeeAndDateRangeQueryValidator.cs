/*
 * Checks a monthly-payee query before it is handled: a tax year must be present, both dates must
 * be given and no later than the current time, and the start must not fall after the end.
 */
using FluentValidation;

namespace MIS.Application.Taxreturns.GetTaxAgentReturnsByMonthlyPayeeAndDateRange
{
    internal class GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQueryValidator : AbstractValidator<GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQuery>
    {
        public GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQueryValidator()
        {
            RuleFor(query => query.TaxYear)
                       .NotEmpty()
                       .WithMessage("TaxYear is required.");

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

            // This rule runs on the whole query, so a missing date fails here as well as in its
            // NotNull rule and yields two messages. A start one day after the end fails only this
            // rule.
            RuleFor(query => query)
                .Must(query =>
                    query.StartDate != null && query.EndDate != null &&
                    query.StartDate.Value <= query.EndDate.Value)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
