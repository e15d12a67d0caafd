/*
 * FluentValidation rules for the revenue-office summary query: the office ID must be non-empty,
 * both dates are required and may not be later than DateTime.Now, and the start date must not fall
 * after the end date.
 */
using System;
using FluentValidation;

namespace MIS.Application.WithholdingsReturn.GetSummaryTransactionsByRevenueOfficeId
{
    internal class GetWithholdingReturnSummaryByRevenueOfficeQueryValidator : AbstractValidator<GetWithholdingReturnSummaryByRevenueOfficeQuery>
    {
        public GetWithholdingReturnSummaryByRevenueOfficeQueryValidator()
        {
            // NotEmpty rejects null, empty or whitespace strings, and a value equal to the
            // property type's default.
            RuleFor(query => query.RevenueOfficeId)
                .NotEmpty().WithMessage("RevenueOfficeId is required.");

            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
