/*
 * Applies to the top-20 assessment query the same date rules as the summary query: both dates
 * required, neither later than the current time, and the start not after the end.
 */
using FluentValidation;

namespace MIS.Application.InternalRevenue.GetTop20RevenueOfficeAssessmentsAsync;

internal class GetTop20RevenueOfficeAssessmentsQueryValidator : AbstractValidator<GetTop20RevenueOfficeAssessmentsQuery>
{
    public GetTop20RevenueOfficeAssessmentsQueryValidator()
    {
        // DateTime.Now is read once, when this validator is constructed. The future-date limit is
        // therefore that moment, not the time each query is checked.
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
