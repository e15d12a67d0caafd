/*
 * Rejects a budget-summary query whose FiscalYear is empty or left at its default value, with a
 * fixed message.
 */
using FluentValidation;

namespace MIS.Application.RevenueBudget.BudgetSummary
{
    internal class GetBudgetSummaryQueryValidator : AbstractValidator<GetBudgetSummaryQuery>
    {
        public GetBudgetSummaryQueryValidator()
        {
            RuleFor(query => query.FiscalYear)
                .NotEmpty().WithMessage("Year is required.");
        }
    }
}
