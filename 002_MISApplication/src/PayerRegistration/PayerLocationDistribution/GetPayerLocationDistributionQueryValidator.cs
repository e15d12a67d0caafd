/*
 * Checks a location-distribution query: both dates must be present and not later than the current
 * time, and the start must not come after the end.
 */
using FluentValidation;
using MediatR;


namespace MIS.Application.PayerRegistration.PayerLocationDistribution;

internal class GetPayerLocationDistributionQueryValidator : AbstractValidator<GetPayerLocationDistributionQuery>
{
    public GetPayerLocationDistributionQueryValidator()
    {
        RuleFor(query => query.StartDate)
           .NotNull().WithMessage("FromDate is required.")
           .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // Compares the two dates together, so a start of 5 March with an end of 2 March fails only
        // this rule.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
