/*
 * Declares FluentValidation rules for the revenue office date-range query. The office id must be
 * non-empty, neither date may be later than the current local time, and the start may not fall
 * after the end.
 */
using FluentValidation;

namespace MIS.Application.Taxreturns.GetTaxPayersByRevenueIdDateRange
{
    internal class GetTaxPayersByRevenueIdDateRangeQueryValidator : AbstractValidator<GetTaxPayersByRevenueIdDateRangeQuery>
    {
        public GetTaxPayersByRevenueIdDateRangeQueryValidator()
        {
            RuleFor(query => query.RevenueOfficeId)
                .NotEmpty().WithMessage("RevenueOfficeId is required.");

            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // This rule runs on the whole query so it can compare both dates. Equal dates pass as
            // a one-day range, while a start one day past the end fails.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
