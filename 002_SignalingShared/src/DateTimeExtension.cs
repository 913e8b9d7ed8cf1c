/*
 * Converts DateTime values to JavaScript epoch milliseconds and parses fixed-format date text.
 */
using System;
using System.Globalization;

namespace Signaling.Shared {
public static class DateTimeExtension
{
    private static readonly long DatetimeMinTimeTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
    
    public static long ToJsMilliseconds(this DateTime dt)
    {
        var ticks = dt.ToUniversalTime().Ticks;
        // Ticks since 1970-01-01 UTC divided by 10,000 ticks per millisecond, so
        // 1970-01-01T00:00:01Z gives 1000. ToUniversalTime treats values of Unspecified kind as
        // local time.
        return (ticks - DatetimeMinTimeTicks) / TimeSpan.TicksPerMillisecond;
    }
        
    public static DateTime ParseHttpDate(string text)
    {
        // The invariant culture keeps day and month names in English; text that does not fit the
        // pattern throws FormatException.
        return DateTime.ParseExact(text, "ddd, dd MMM yyyy HH:mm:ss Z", CultureInfo.InvariantCulture);
    }
}
}
