/*
 * Rejects a query whose start or end date is missing or after the current time, or whose start
 * date is later than its end date.
 */
namespace MIS.Application.MDAAnalytics.GetMDAAssessmentsCollectionsQuery;

using FluentValidation;

internal class GetMDAAssessmentsCollectionsQueryValidatorL : AbstractValidator<GetMDAAssessmentsCollectionsQuery>
{
    public GetMDAAssessmentsCollectionsQueryValidatorL()
    {
        // DateTime.Now is evaluated once, in this constructor, so each instance compares against
        // the time it was built.
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate).WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
