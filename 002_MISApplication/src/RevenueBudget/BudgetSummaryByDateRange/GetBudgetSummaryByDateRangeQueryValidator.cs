/*
 * Checks that a budget summary query has both dates, that neither is later than now, and that the
 * from date is not after the to date.
 */
using FluentValidation;
using MIS.Domain.Budgets.RevenueBudget.DTOs;

namespace MIS.Application.RevenueBudget.BudgetSummaryByDateRange;

internal class GetBudgetSummaryByDateRangeQueryValidator : AbstractValidator<GetBudgetSummaryByDateRangeQuery>
{
    public GetBudgetSummaryByDateRangeQueryValidator()
    {
        // DateTime.Now is read when this constructor runs, so the future-date bound is the moment
        // the validator was built.
        RuleFor(query => query.DateFrom)
        .NotNull().WithMessage("FromDate is required.")
        .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.DateTo)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
