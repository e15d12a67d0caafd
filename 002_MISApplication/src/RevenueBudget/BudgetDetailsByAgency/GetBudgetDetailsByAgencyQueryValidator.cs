/*
 * Rejects a budget-details query whose fiscal year is missing or holds its type's default value.
 */
using FluentValidation;

namespace MIS.Application.RevenueBudget.BudgetDetailsByAgency;

internal class GetBudgetDetailsByAgencyQueryValidator : AbstractValidator<GetBudgetDetailsByAgencyQuery>
{
    public GetBudgetDetailsByAgencyQueryValidator()
    {
        RuleFor(query => query.FiscalYear)
            .NotEmpty().WithMessage("Year is required.");
    }
}
