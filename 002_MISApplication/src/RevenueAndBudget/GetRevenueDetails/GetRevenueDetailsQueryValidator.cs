/*
 * Rules for a GetRevenueDetailsQuery: a fiscal year is required, and both dates must be present,
 * not in the future, and in order.
 */
using FluentValidation;

namespace MIS.Application.RevenueAndBudget.GetRevenueDetails;
internal class GetRevenueDetailsQueryValidator : AbstractValidator<GetRevenueDetailsQuery>
{
    public GetRevenueDetailsQueryValidator()
    {
        RuleFor(query => query.FiscalYear)
            .NotEmpty()
            .WithMessage("FiscalYear is required.");

        // DateTime.Now is read once, when this constructor runs, so the upper bound is the moment
        // the validator was built.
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

        // A whole-query rule: a start later than the end fails here even when each date passes its
        // own rule.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
