/*
 * Rejects a yearly revenue budget trend query whose FiscalYear is null, empty or its type's
 * default value, such as zero.
 */
using FluentValidation;
using MIS.Application.RevenueBudget.RevenueTrend;

namespace MIS.Application.RevenueBudget.RevenueBudgetTrend;
internal class GetRevenueBudgetTrendQueryValidator : AbstractValidator<GetRevenueBudgetTrendQuery>
{
    public GetRevenueBudgetTrendQueryValidator()
    {
        RuleFor(query => query.FiscalYear)
            .NotEmpty().WithMessage("FiscalYear is required.");
    }
}
