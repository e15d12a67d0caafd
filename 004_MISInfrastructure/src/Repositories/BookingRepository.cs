/*
 * Persists bookings and applies their status changes. Confirm and Reject act only on a Reserved
 * booking, and Cancel and Complete act only on a Confirmed one. Each change sets its matching UTC
 * timestamp. A failed check returns a failure Result and leaves the booking untouched. Reserve
 * prices a new Reserved booking. IsOverlappingAsync reports whether an apartment's dates clash
 * with an active booking.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Apartments;
using MIS.Domain.Bookings;
using MIS.Domain.Users;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories;

internal sealed class BookingRepository : Repository<Booking, BookingId>, IBookingRepository
{
    /// <summary>
    /// Bookings in these states block the apartment's dates; Cancelled and Rejected ones free them.
    /// </summary>
    private static readonly BookingStatus[] ActiveBookingStatuses =
    {
        BookingStatus.Reserved,
        BookingStatus.Confirmed,
        BookingStatus.Completed
    };

    public BookingRepository(ApplicationDbContext dbContext)
        : base(dbContext)
    {
        
    }

    public Result Cancel(Booking booking, DateTime utcNow)
    {
        // A null booking gives a null status, which is not Confirmed, so it fails here instead of
        // throwing.
        if (booking?.Status != BookingStatus.Confirmed)
        {
            return Result.Failure(BookingErrors.NotConfirmed);
        }

        var currentDate = DateOnly.FromDateTime(utcNow);

        // Compares dates only, so cancelling on the start day itself still succeeds; from the day
        // after, it fails.
        if (currentDate > booking?.Duration.Start)
        {
            return Result.Failure(BookingErrors.AlreadyStarted);
        }

        // Only the in-memory entity changes; nothing here saves it.
        booking.Status = BookingStatus.Cancelled;
        booking.CancelledOnUtc = utcNow;

        return Result.Success();
    }

    public Result Confirm(Booking booking, DateTime utcNow)
    {
        if (booking?.Status != BookingStatus.Reserved)
        {
            return Result.Failure(BookingErrors.NotReserved);
        }

        booking.Status = BookingStatus.Confirmed;
        booking.ConfirmedOnUtc = utcNow;

        return Result.Success();
    }

    /// <summary>
    /// Delegates to the base repository lookup.
    /// </summary>
    public async  Task<Booking> GetByIdAsync(BookingId id, CancellationToken cancellationToken = default)
     => await base.GetByIdAsync(id, cancellationToken);

    public Result Reject(Booking booking, DateTime utcNow)
    {
        if (booking?.Status != BookingStatus.Reserved)
        {
            return Result.Failure(BookingErrors.NotReserved);
        }

        booking.Status = BookingStatus.Rejected;
        booking.RejectedOnUtc = utcNow;

        return Result.Success();
    }
    public Result Complete(Booking booking, DateTime utcNow)
    {
        if (booking?.Status != BookingStatus.Confirmed)
        {
            return Result.Failure(BookingErrors.NotConfirmed);
        }

        booking.Status = BookingStatus.Completed;
        booking.CompletedOnUtc = utcNow;

        return Result.Success();
    }

    /// <summary>
    /// Ranges are inclusive at both ends, so a stay that starts on the day another ends counts as
    /// overlapping. For example, existing days 1–5 and requested days 5–8 give 1 &lt;= 8 and 5
    /// &gt;= 5, so the result is true.
    /// </summary>
    public async Task<bool> IsOverlappingAsync(
        Apartment apartment,
        DateRange duration,
        CancellationToken cancellationToken = default) =>
        await DbContext.Set<Booking>()
            .AnyAsync(
                booking =>
                    booking.ApartmentId == apartment.Id &&
                    booking.Duration.Start <= duration.End &&
                    booking.Duration.End >= duration.Start &&
                    ActiveBookingStatuses.Contains(booking.Status),
                cancellationToken
            );

    public Booking Reserve(
        Apartment apartment,
        UserId userId,
        DateRange duration,
        DateTime utcNow,
        PricingService pricingService)
    {
        // The pricing service supplies all four price components stored on the booking.
        PricingDetails pricingDetails = pricingService.CalculatePrice(apartment, duration);

        var booking = new Booking(
            BookingId.New(),
            apartment.Id,
            userId,
            duration,
            pricingDetails.PriceForPeriod,
            pricingDetails.CleaningFee,
            pricingDetails.AmenitiesUpCharge,
            pricingDetails.TotalPrice,
            BookingStatus.Reserved,
            utcNow);

        // The booking is returned without being added to the context; the caller must add it to
        // persist it.
        apartment.LastBookedOnUtc = utcNow;

        return booking;
    }
}
