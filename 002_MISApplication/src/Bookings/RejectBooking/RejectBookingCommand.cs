using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Bookings;

namespace MIS.Application.Bookings.RejectBooking;

public sealed record RejectBookingCommand(BookingId BookingId) : ICommand;
