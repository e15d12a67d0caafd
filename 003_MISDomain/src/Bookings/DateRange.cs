namespace MIS.Domain.Bookings;

/// <summary>
/// A booking period from Start to End; its length counts the nights between the two dates.
/// </summary>
public sealed record DateRange(DateOnly Start, DateOnly End)
{
    public int LengthInDays => End.DayNumber - Start.DayNumber;
}
