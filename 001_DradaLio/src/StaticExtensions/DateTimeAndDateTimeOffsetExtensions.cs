/*
 * Interpolates between two DateTimeOffset values by a decimal factor, and does the inverse by
 * giving where a value falls within a range as a fraction of milliseconds.
 */
using System;

namespace DradaLio.StaticExtensions
{
    public static class DateTimeAndDateTimeOffsetExtensions
    {
        public static DateTimeOffset Lerp(this DateTimeOffset first, DateTimeOffset second, decimal factor) =>
            first.AddTicks((long)((second - first).Ticks * factor));


        public static decimal RatioBetween(this DateTimeOffset value, DateTimeOffset rangeStart, DateTimeOffset rangeEnd) =>
            (decimal)(((value - rangeStart).TotalMilliseconds) /
                      (rangeEnd - rangeStart).TotalMilliseconds);
    }
}
