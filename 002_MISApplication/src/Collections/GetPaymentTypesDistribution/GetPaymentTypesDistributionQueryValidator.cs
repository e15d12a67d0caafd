/*
 * Checks a payment-types distribution query's range: both dates are required, neither may be after
 * the current time, and the start may be no later than the end.
 */
using FluentValidation;

namespace MIS.Application.Collections.GetPaymentTypesDistribution
{
    internal class GetPaymentTypesDistributionQueryValidator : AbstractValidator<GetPaymentTypesDistributionQuery>
    {
        public GetPaymentTypesDistributionQueryValidator()
        {
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // Compares the two dates on the whole query, so a start one day after the end fails
            // while equal dates pass.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
