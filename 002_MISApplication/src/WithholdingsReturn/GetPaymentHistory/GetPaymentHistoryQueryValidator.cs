/*
 * FluentValidation rules for the payment-history query: both dates are required, neither may be
 * later than DateTime.Now, and the start date must not fall after the end date.
 */
using System;
using FluentValidation;

namespace MIS.Application.WithholdingsReturn.GetPaymentHistory
{
    internal class GetPaymentHistoryQueryValidator : AbstractValidator<GetPaymentHistoryQuery>
    {
        public GetPaymentHistoryQueryValidator()
        {
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // This rule targets the whole query so that both dates can be compared. A start one
            // day after the end fails, and equal dates pass.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
