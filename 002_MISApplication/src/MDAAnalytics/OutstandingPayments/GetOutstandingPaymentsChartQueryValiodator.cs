/*
 * Checks a chart query before it is handled: both dates must be set and must not be in the future,
 * and the start must not come after the end.
 */
using FluentValidation;

namespace MIS.Application.MDAAnalytics.OutstandingPayments;


internal class GetOutstandingPaymentsChartQueryValiodator : AbstractValidator<GetOutstandingPaymentsChartQuery>
{
    public GetOutstandingPaymentsChartQueryValiodator()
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

        // This cross-field rule lets equal dates pass, while a start one day after the end fails;
        // the messages call the dates FromDate and ToDate.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
