/*
 * Rejects office detail queries whose start or end date is in the future or whose start date
 * follows the end date; there is no office id rule here.
 */
using FluentValidation;

namespace MIS.Application.InternalRevenue.GetRevenueOfficeDetails;

internal class GetRevenueOfficeDetailsQueryValidator : AbstractValidator<GetRevenueOfficeDetailsQuery>
{
    public GetRevenueOfficeDetailsQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // Equal dates pass, so a zero-length range is valid.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
