/*
 * Validates an agency-summary query's dates: both bounds are required, neither may be later than
 * the current time, and the start must not follow the end. The query type comes from the
 * collections-summary namespace imported below.
 */
using FluentValidation;
using MIS.Application.Collections.GetCollectionsSummary;

namespace MIS.Application.Collections.GetCollectionsAgencySummary
{
    internal class GetCollectionsAgencySummaryQueryValidator : AbstractValidator<GetCollectionsAgencySummaryQuery>
    {
        public GetCollectionsAgencySummaryQueryValidator()
        {
            RuleFor(query => query.StartDate)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.EndDate)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // Equal start and end dates pass this check.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
