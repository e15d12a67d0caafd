/*
 * Checks a payer details request: a nonzero office id, both dates present and not after the
 * current local time, and a start not after the end.
 */
using System;
using FluentValidation;

namespace MIS.Application.Assessments.GetAssessmentPayerDetailsByRevenueOfficeId;

internal class GetAssessmentPayerDetailsByRevenueOfficeIdQueryValidator : AbstractValidator<GetAssessmentPayerDetailsByRevenueOfficeIdQuery>
{
    public GetAssessmentPayerDetailsByRevenueOfficeIdQueryValidator()
    {
            // NotEmpty on an int fails only for 0, so negative ids pass this rule.
            RuleFor(query => query.RevenueOfficeId)
            .NotEmpty()
            .WithMessage("RevenueOfficeId is required.");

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

            // The lifted <= on nullable dates is false when either date is missing, so a null date
            // also trips this rule.
            RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate."); 
    }
   
}
