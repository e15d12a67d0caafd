/*
 * Rejects a revenue trend query whose FiscalYear is empty or left at its default value.
 */
using FluentValidation;

namespace MIS.Application.RevenueBudget.RevenueTrend
{
    internal class GetRevenueTrendQueryValidator : AbstractValidator<GetRevenueTrendQuery>
    {
        public GetRevenueTrendQueryValidator()
        {
            RuleFor(query => query.FiscalYear)
                .NotEmpty().WithMessage("FiscalYear is required.");
        }
    }
}
