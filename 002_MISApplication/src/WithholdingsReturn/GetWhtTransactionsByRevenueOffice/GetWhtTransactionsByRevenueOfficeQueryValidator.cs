/*
 * Checks a transactions query before it is handled: both dates must be present and not in the
 * future, and the start date must not come after the end date.
 */
using FluentValidation;

namespace MIS.Application.WithholdingsReturn.GetWhtTransactionsByRevenueOffice;

internal class GetWhtTransactionsByRevenueOfficeQueryValidator : AbstractValidator<GetWhtTransactionsByRevenueOfficeQuery>
{
    public GetWhtTransactionsByRevenueOfficeQueryValidator()
    {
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

        // This rule targets the whole query because it compares two properties, and equal dates
        // pass, so a one-day range such as 1 March to 1 March is accepted.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
