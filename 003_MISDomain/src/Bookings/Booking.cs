/*
 * Records one booking: the apartment, the user, the period and four amounts, all set by the
 * constructor behind private setters. Status and the four outcome timestamps have public setters,
 * so code outside the class moves a booking through its states.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Apartments;
using MIS.Domain.Shared;
using MIS.Domain.Users;

namespace MIS.Domain.Bookings;

/// <summary>
/// An apartment booked by a user for a period, priced by PricingService; BookingRepository moves
/// its status.
/// </summary>
public sealed class Booking : Entity<BookingId>
{
    /// <summary>
    /// Stores every amount as given; totalPrice is not recomputed from the period price, cleaning
    /// fee and amenities upcharge.
    /// </summary>
    public Booking(
        BookingId id,
        ApartmentId apartmentId,
        UserId userId,
        DateRange duration,
        Money priceForPeriod,
        Money cleaningFee,
        Money amenitiesUpCharge,
        Money totalPrice,
        BookingStatus status,
        DateTime createdOnUtc)
        : base(id)
    {
        ApartmentId = apartmentId;
        UserId = userId;
        Duration = duration;
        PriceForPeriod = priceForPeriod;
        CleaningFee = cleaningFee;
        AmenitiesUpCharge = amenitiesUpCharge;
        TotalPrice = totalPrice;
        Status = status;
        CreatedOnUtc = createdOnUtc;
    }

    private Booking()
    {
    }

    public ApartmentId ApartmentId { get; private set; }

    public UserId UserId { get; private set; }

    public DateRange Duration { get; private set; }

    public Money PriceForPeriod { get; private set; }

    public Money CleaningFee { get; private set; }

    public Money AmenitiesUpCharge { get; private set; }

    public Money TotalPrice { get; private set; }

    public BookingStatus Status { get; set; }

    public DateTime CreatedOnUtc { get; private set; }

    /// <summary>
    /// The constructor sets none of the four outcome timestamps, so each stays null until outside
    /// code assigns it.
    /// </summary>
    public DateTime? ConfirmedOnUtc { get; set; }

    public DateTime? RejectedOnUtc { get; set; }

    public DateTime? CompletedOnUtc { get; set; }

    public DateTime? CancelledOnUtc { get; set; }
}
