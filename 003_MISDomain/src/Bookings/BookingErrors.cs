/*
 * Holds the fixed Error values that booking operations return on failure, each pairing a code
 * prefixed "Booking." with a readable message.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Bookings;

public static class BookingErrors
{
    public static readonly Error NotFound = new("Booking.NotFound", "The booking with the specified identifier was not found");

    /// <summary>
    /// The code says NotReserved while the message says pending; both mean the Reserved status.
    /// </summary>
    public static readonly Error NotReserved = new("Booking.NotReserved", "The booking is not pending");

    public static readonly Error NotConfirmed = new("Booking.NotConfirmed", "The booking is not confirmed");

    public static readonly Error AlreadyStarted = new("Booking.AlreadyStarted", "The booking has already started");
}
