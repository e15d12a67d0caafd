namespace MIS.Domain.Bookings;

/// <summary>
/// Defines the <see cref="BookingId"/> strongly-typed identifier.
/// </summary>
public sealed record BookingId(Guid Value)
{
    public static BookingId New() => new(Guid.NewGuid());
}
