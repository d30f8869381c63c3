/*
 * Turns a "0x"-prefixed build-date string into a formatted date. It returns the input unchanged
 * when it is empty, unprefixed, has fewer than six characters after the prefix, or does not parse.
 */
namespace AlbeNex.LR.Common11.Settings;

using System.Globalization;

internal static class ConvertFpgaBuildDate
{
    public static string FromUint32String(string value, string format = "yyyy-MM-dd")
    {
        if (string.IsNullOrEmpty(value) || !value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            return value;
        }

        var hex = value[2..];
        if (hex.Length < 6)
        {
            return value;
        }

        try
        {
            // Each two-character pair is parsed as decimal, so "0x240315" gives year 2024, month
            // 3, day 15; characters after the sixth are ignored.
            var year = 2000 + int.Parse(hex[..2]);
            var month = int.Parse(hex[2..4]);
            var day = int.Parse(hex[4..6]);
            var date = new DateOnly(year, month, day);
            return date.ToString(format, CultureInfo.InvariantCulture);
        }
        catch (Exception ex) when (ex is FormatException or OverflowException or ArgumentOutOfRangeException)
        {
            return value;
        }
    }
}
