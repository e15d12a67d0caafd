/*
 * Requires AgencyCode and FiscalYear to be non-empty. The handler's later access check relies on
 * AgencyCode, and each field reports its own message.
 */
using FluentValidation;

namespace MIS.Application.RevenueBudget.MonthlyRevenueDetails
{
    internal class GetMonthlyRevenueDetailsQueryValidator : AbstractValidator<GetMonthlyRevenueDetailsQuery>
    {
        public GetMonthlyRevenueDetailsQueryValidator()
        {
            RuleFor(query => query.AgencyCode)
                .NotEmpty().WithMessage("AgencyCode is required.");

            RuleFor(query => query.FiscalYear)
                .NotEmpty().WithMessage("FiscalYear is required.");
        }
    }
}
