/*
 * Validates a registration-history query's date range: each date is required and may not lie in
 * the future, and the start must be on or before the end.
 */
using FluentValidation;
using MediatR;


namespace MIS.Application.PayerRegistration.RegistrationHistory;

internal class GetRegistrationHistoryQueryValidator : AbstractValidator<GetRegistrationHistoryQuery>
{
    public GetRegistrationHistoryQueryValidator()
    {
        // The messages say FromDate and ToDate, while the properties checked are StartDate and
        // EndDate.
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
