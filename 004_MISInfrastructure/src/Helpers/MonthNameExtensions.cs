using System.Globalization;

namespace MIS.Infrastructure.Helpers;

public static class MonthNameExtensions
{
    /// <summary>
    /// The English name of a month number: 1 gives "January".
    /// </summary>
    public static string ToMonthName(this int month) =>
        CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month);
}
