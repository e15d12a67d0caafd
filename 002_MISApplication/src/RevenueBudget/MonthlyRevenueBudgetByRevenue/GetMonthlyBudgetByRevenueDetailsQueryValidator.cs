/*
 * Requires both RevenueCode and FiscalYear to be non-empty. Each rule reports its own message, so
 * a query missing both fields gets two validation errors.
 */
using FluentValidation;

namespace MIS.Application.RevenueBudget.MonthlyRevenueBudgetByRevenue
{
    internal class GetMonthlyBudgetByRevenueDetailsQueryValidator : AbstractValidator<GetMonthlyBudgetByRevenueDetailsQuery>
    {
        public GetMonthlyBudgetByRevenueDetailsQueryValidator()
        {
            RuleFor(query => query.RevenueCode)
                .NotEmpty().WithMessage("RevenueCode is required.");

            RuleFor(query => query.FiscalYear)
                .NotEmpty().WithMessage("FiscalYear is required.");
        }
    }
}
