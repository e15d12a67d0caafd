/*
 * Validates a monthly payee returns query: both dates must be present, not in the future, and in
 * order, each check with its own message.
 */
using System;
using FluentValidation;

namespace MIS.Application.Taxreturns.GetMonthlyPayeeReturns;

internal class GetMonthlyPayeeReturnsQueryValidator : AbstractValidator<GetMonthlyPayeeReturnsQuery>
{
    public GetMonthlyPayeeReturnsQueryValidator()
    {
        // DateTime.Now is read once when this constructor runs, so the future-date cutoff is the
        // validator's creation time.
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

        RuleFor(query => query)
            .Must(query =>
            {
                var startDate = query.StartDate;
                var endDate = query.EndDate;

                // A missing date also fails this rule, so a null date brings both the required and
                // the ordering message.
                if ((startDate == null) || (endDate == null))
                {
                    return false;
                }
                return startDate <= endDate;
            })
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
