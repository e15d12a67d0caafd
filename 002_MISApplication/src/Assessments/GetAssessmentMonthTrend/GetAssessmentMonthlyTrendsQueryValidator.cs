/*
 * Rejects a monthly trends request whose dates lie after the current local time or whose start
 * comes after its end.
 */
using System;
using FluentValidation;
using MIS.Application.Assessments.GetAssessmentTrends;

namespace MIS.Application.Assessments.GetAssessmentMonthTrend;

internal class GetAssessmentMonthlyTrendsQueryValidator : AbstractValidator<GetAssessmentMonthlyTrendsQuery>
{
    public GetAssessmentMonthlyTrendsQueryValidator()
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

            // Checked on the whole query because it compares two properties; equal dates pass, so
            // a one-day range such as 1 March to 1 March is valid.
            RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate."); 
    }
   
}
