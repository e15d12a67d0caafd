/*
 * Validates the combined tax categories query: both dates are required, neither may be later than
 * the current time, and the start may not come after the end. Unlike the monthly-payee validator,
 * it has no tax year rule.
 */
using FluentValidation;

namespace MIS.Application.Taxreturns.GetTaxCategoriesCombinedAsync
{
    internal class GetTaxCategoriesCombinedQueryValidator : AbstractValidator<GetTaxCategoriesCombinedQuery>
    {
        public GetTaxCategoriesCombinedQueryValidator()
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

            RuleFor(query => query)
                .Must(query =>
                    query.StartDate != null && query.EndDate != null &&
                    query.StartDate.Value <= query.EndDate.Value)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
