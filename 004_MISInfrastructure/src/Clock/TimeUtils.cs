/*
 * Counts the whole UTC minutes left in the current day.
 */
using System;

namespace MIS.Infrastructure.Clock;

public class TimeUtils
{
    public static int MinutesToMidnightUtc()
    {
        var now = DateTime.UtcNow;
        DateTime midnight;

        // From 23:01 the target is the next midnight, so 23:30 gives 30; before that it is
        // 23:59:59 today, so 10:00:00 gives 839 after truncation.
        if ((now.Hour == 23 && now.Minute >= 1) || now.Hour > 23)
        {
            midnight = new DateTime(now.Year, now.Month, now.Day).AddDays(1);
        }
        else
            midnight = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);

        TimeSpan span = (midnight - now);

        return (int)span.TotalMinutes;
    }
}
