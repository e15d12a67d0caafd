/*
 * Validates a summary data query: both dates are required, must not be in the future, and the
 * start must not be after the end.
 */
using System;
using FluentValidation;

namespace MIS.Application.Taxreturns.GetSummaryData;

internal class GetSummaryDataQueryValidator : AbstractValidator<GetSummaryDataQuery>
{
    public GetSummaryDataQueryValidator()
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

        // Without a null check, a missing nullable date makes the lifted comparison false, so the
        // rule fails.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
