/*
 * Loads a booking by id and rejects one as of a UTC time.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Bookings;

public interface IBookingRepository
{
    Task<Booking> GetByIdAsync(BookingId id, CancellationToken cancellationToken = default);

    Result Reject(Booking booking, DateTime utcNow);
}
