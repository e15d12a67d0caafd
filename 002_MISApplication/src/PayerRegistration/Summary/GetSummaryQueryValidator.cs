/*
 * Validates summary queries: both dates must be present and not later than the current time, and
 * the start date must not come after the end date.
 */
using FluentValidation; 


namespace MIS.Application.PayerRegistration.Summary
{
    internal class GetSummaryQueryValidator : AbstractValidator<GetSummaryQuery>
    {
        public GetSummaryQueryValidator()
        {
            RuleFor(query => query.StartDate).NotNull().WithMessage("FromDate is required.").LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");
            RuleFor(query => query.EndDate).NotNull().WithMessage("ToDate is required.").LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");
            // For example, a start date one day after the end date fails this rule even when both
            // single-date rules pass.
            RuleFor(query => query).Must(query => query.StartDate <= query.EndDate).WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
