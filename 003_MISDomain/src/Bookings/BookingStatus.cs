namespace MIS.Domain.Bookings;

/// <summary>
/// A booking's state: Reserved, then Confirmed or Rejected; a confirmed booking is Completed or
/// Cancelled.
/// </summary>
public enum BookingStatus
{
    Reserved = 1,
    Confirmed = 2,
    Rejected = 3,
    Cancelled = 4,
    Completed = 5
}
