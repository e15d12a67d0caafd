/*
 * Validates the combined-metrics query's dates: both required, neither in the future, and start on
 * or before end.
 */
using FluentValidation;

namespace MIS.Application.Dashboard.CombinedMetrics
{
    internal class GetCombinedMetricsQueryValidator : AbstractValidator<GetCombinedMetricsQuery>
    {
        public GetCombinedMetricsQueryValidator()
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

            // Cross-field check on the whole query; an equal start and end passes.
            RuleFor(query => query)
                .Must(query => query.StartDate <= query.EndDate)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");
        }
    }
}
