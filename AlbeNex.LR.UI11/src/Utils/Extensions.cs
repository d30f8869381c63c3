/*
 * Formats a time span as hours, minutes and seconds, dropping leading units that are zero.
 */
using System;

namespace AlbeNex.LR.UI11.Utils;

internal static class Extensions
{
    public static string FormatHms(this TimeSpan t)
    {
        // Hours is only the hour part, so 26 hours prints as 2h.
        if (t.TotalHours >= 1) return $"{t.Hours}h {t.Minutes}m {t.Seconds}s";
        if (t.TotalMinutes >= 1) return $"{t.Minutes}m {t.Seconds}s";
        return $"{t.Seconds}s";
    }
}
