/*
 * Rejects a revenue-contributions query whose dates are missing, later than now, or in reverse
 * order.
 */
namespace MIS.Application.Collections.GetRevenueContributionsByMDA
{
    using FluentValidation;

    internal class GetRevenueContributionsByMDAsQueryValidator : AbstractValidator<GetRevenueContributionsByMDAsQuery>
    {
        public GetRevenueContributionsByMDAsQueryValidator()
        {
            // DateTime.Now is read when this constructor runs, so the upper bound is the local
            // time at which the validator was built.
            RuleFor(query => query.FromDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(System.DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.ToDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(System.DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // Null dates are skipped here and left to the NotNull rules; a FromDate one day after
            // ToDate fails with this message.
            RuleFor(query => query)
                .Must(query => query.FromDate == null || query.ToDate == null || query.FromDate <= query.ToDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
