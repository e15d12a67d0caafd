/*
 * Rejects a combined tax return trends query unless both dates are set, neither is in the future,
 * and the start date is not after the end date.
 */
using FluentValidation;

namespace MIS.Application.Taxreturns.GetCombinedTaxReturnTrendsAsync
{
    internal class GetCombinedTaxReturnTrendsQueryValidator : AbstractValidator<GetCombinedTaxReturnTrendsQuery>
    {
        public GetCombinedTaxReturnTrendsQueryValidator()
        {
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
