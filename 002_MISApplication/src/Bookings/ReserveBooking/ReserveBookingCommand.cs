using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Bookings.ReserveBooking;

/// <summary>
/// Reserves the apartment for the user from StartDate to EndDate; returns the new booking's id.
/// </summary>
public sealed record ReserveBookingCommand(
    Guid ApartmentId,
    Guid UserId,
    DateOnly StartDate,
    DateOnly EndDate) : ICommand<Guid>;
