/*
 * Sets FluentValidation rules for the trends query. Start and end dates are required, neither may
 * be later than the current local time, and the start must not come after the end.
 */
using FluentValidation;

namespace MIS.Application.Taxreturns.GetTaxReturnTrends
{
    internal class GetTaxReturnTrendsQueryValidator : AbstractValidator<GetTaxReturnTrendsQuery>
    {
        public GetTaxReturnTrendsQueryValidator()
        {
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // Equal start and end dates are allowed.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
