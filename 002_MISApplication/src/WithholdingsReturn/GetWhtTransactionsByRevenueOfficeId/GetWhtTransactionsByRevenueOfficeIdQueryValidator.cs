/*
 * Validates a query for one revenue office's transactions: the office ID must be non-empty, both
 * dates must be present and not later than the current time, and the start date must not come
 * after the end date.
 */
using FluentValidation;

namespace MIS.Application.WithholdingsReturn.GetWhtTransactionsByRevenueOfficeId;

internal class GetWhtTransactionsByRevenueOfficeIdQueryValidator : AbstractValidator<GetWhtTransactionsByRevenueOfficeIdQuery>
{
    public GetWhtTransactionsByRevenueOfficeIdQueryValidator()
    {
        // NotEmpty fails on null and on the empty or default value of the ID's type.
        RuleFor(query => query.RevenueOfficeId)
            .NotEmpty()
            .WithMessage("RevenueOfficeId is required.");

        RuleFor(query => query.StartDate)
            .NotNull()
            .WithMessage("FromDate is required.");

        RuleFor(query => query.StartDate)
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull()
            .WithMessage("ToDate is required.");

        RuleFor(query => query.EndDate)
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("ToDate cannot be in the future.");

        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
