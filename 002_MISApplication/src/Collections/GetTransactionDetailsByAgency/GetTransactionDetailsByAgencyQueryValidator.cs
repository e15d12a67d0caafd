/*
 * Applies the same checks to the transaction-details query: both dates present, neither later than
 * the time the validator was built, and StartDate no later than EndDate.
 */
namespace MIS.Application.Collections.GetTransactionDetailsByAgency
{
    using FluentValidation;

    internal class GetTransactionDetailsByAgencyQueryValidator : AbstractValidator<GetTransactionDetailsByAgencyQuery>
    {
        public GetTransactionDetailsByAgencyQueryValidator()
        {
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(System.DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(System.DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // Equal start and end dates pass, so a single-day query is allowed; a null date, if
            // the type permits one, fails here too.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
