/*
 * Validates the revenue-code query's date range: both dates must be present and not after the
 * current time, and the start must not come after the end. The messages call the dates FromDate
 * and ToDate.
 */
using FluentValidation;
namespace MIS.Application.Collections.GetTransactionDetailsByRevenueCode;

internal class GetTransactionDetailsByRevenueCodeQueryValidator : AbstractValidator<GetTransactionDetailsByRevenueCodeQuery>
{
    public GetTransactionDetailsByRevenueCodeQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull()
            .WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("FromDate cannot be in the future.");
            
        RuleFor(query => query.EndDate)
            .NotNull()
            .WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("ToDate cannot be in the future.");

        // A whole-object rule compares the two dates; equal dates pass, so a single-day range is
        // allowed.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
