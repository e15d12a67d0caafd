/*
 * Rejects a revenue-type transactions query whose StartDate or EndDate is missing, whose dates are
 * later than the time the validator was built, or whose StartDate falls after EndDate; the
 * messages call these FromDate and ToDate.
 */
namespace MIS.Application.Collections.GetRevenueTypeTransactionsByAgency
{
    using FluentValidation;

    internal class GetRevenueTypeTransactionsByAgencyQueryValidator : AbstractValidator<GetRevenueTypeTransactionsByAgencyQuery>
    {
        public GetRevenueTypeTransactionsByAgencyQueryValidator()
        {
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(System.DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(System.DateTime.Now).WithMessage("ToDate cannot be in the future.");


            // If the dates are nullable, a null on either side makes the comparison false, so this
            // message is added next to the NotNull one.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
