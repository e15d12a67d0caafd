/*
 * Validates a reserve-booking command: the user and apartment ids must be non-empty, and the start
 * date must fall strictly before the end date.
 */
using FluentValidation;

namespace MIS.Application.Bookings.ReserveBooking
{
    internal class ReserveBookingCommandValidator : AbstractValidator<ReserveBookingCommand>
    {
        public ReserveBookingCommandValidator()
        {
            RuleFor(c => c.UserId).NotEmpty();
            RuleFor(c => c.ApartmentId).NotEmpty();
            RuleFor(c => c.StartDate).LessThan(c => c.EndDate);
        }
    }
}
