/*
 * Rules for a GetRevenueSummaryQuery: a fiscal year is required, and both dates must be present,
 * not in the future, and ordered start before end.
 */
using FluentValidation;

namespace MIS.Application.RevenueAndBudget.GetRevenueSummary;
internal class GetRevenueSummaryQueryValidator : AbstractValidator<GetRevenueSummaryQuery>
{
    public GetRevenueSummaryQueryValidator()
    {
        RuleFor(query => query.FiscalYear)
            .NotEmpty()
            .WithMessage("FiscalYear is required.");

        // DateTime.Now is evaluated once, when this constructor runs, not on each validation.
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

        // Checks the two dates together; equal start and end dates are allowed.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
