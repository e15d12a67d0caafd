/*
 * Rejects assessment queries that lack an office id, have a date in the future, or have a start
 * date after the end date; equal start and end dates pass.
 */
using FluentValidation;

namespace MIS.Application.InternalRevenue.GetIndividualAssessments;

internal class GetIndividualAssessmentsQueryValidator : AbstractValidator<GetIndividualAssessmentsQuery>
{
    public GetIndividualAssessmentsQueryValidator()
    {
        RuleFor(query => query.RevenueOfficeId)
            .NotEmpty().WithMessage("RevenueOfficeId is required.");

        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
