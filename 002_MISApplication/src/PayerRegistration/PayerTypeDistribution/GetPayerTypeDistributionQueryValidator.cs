/*
 * Validates a payer-type-distribution query with three rules: a required start and a required end,
 * neither in the future, and a start not after the end.
 */
using FluentValidation;
using MediatR;


namespace MIS.Application.PayerRegistration.PayerTypeDistribution;

internal class GetPayerTypeDistributionQueryValidator : AbstractValidator<GetPayerTypeDistributionQuery>
{
    public GetPayerTypeDistributionQueryValidator()
    {
        RuleFor(query => query.StartDate)
           .NotNull().WithMessage("FromDate is required.")
           .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // An equal start and end, such as a single day, passes.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
