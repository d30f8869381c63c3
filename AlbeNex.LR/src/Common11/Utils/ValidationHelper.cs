using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AlbeNex.LR.Common11.Utils;

/// <summary>
/// Checks a config value against its limits string: "[min,max]" with "(" or ")" for open ends,
/// "{A|B|C}" for a list of allowed values, or empty for no limit.
/// </summary>
internal static class ValidationHelper
{
    /// <summary>
    /// A limits string: group 1 a range "[a,b]" / "(a,b)" (groups 2-5: opening delimiter, start, end, closing
    /// delimiter; "pi"/"-pi" allowed as bounds), or group 6 a choice list "{A|B|C}".
    /// </summary>
    public static readonly System.Text.RegularExpressions.Regex LimitsRegex = new(
        @"^\s*(?:((\[|\()\s*(-?pi|[-+]?[0-9]*\.?[0-9]+(?:[eE][-+]?[0-9]+)?)\s*,\s*(-?pi|[-+]?[0-9]*\.?[0-9]+(?:[eE][-+]?[0-9]+)?)\s*(\]|\)))|(\{[^}]*\}))\s*$");

    /// <summary>A range as two operator/value pairs, e.g. "[0,100]" gives "≥", "0", "≤", "100"; none for other limits.</summary>
    public static string[] FormatReadableLimits(string limits)
    {
        var match = LimitsRegex.Match(limits ?? string.Empty);
        if (!match.Success || !match.Groups[1].Success)
            return [];
        return
        [
            match.Groups[2].Value == "[" ? "≥" : ">", match.Groups[3].Value,
            match.Groups[5].Value == "]" ? "≤" : "<", match.Groups[4].Value,
        ];
    }

    /// <summary>
    /// Throws ArgumentException when the value is outside the limits.
    /// </summary>
    public static void ValidateValue<T>(this T value, string limits, bool isInteger = false)
    {
        string? result = null;
        if (!TryValidateValue(value, limits, ref result, isInteger))
            throw new ArgumentException($"Value {result}");
    }

    /// <summary>
    /// True when there are expectedCount values and each is within the limits.
    /// </summary>
    public static bool ValidateValues<T>(this IEnumerable<T> values, int expectedCount, string limits, bool isInteger = false)
    {
        var list = values.ToList();
        string? result = null;
        return list.Count == expectedCount && list.All(v => TryValidateValue(v, limits, ref result, isInteger));
    }

    public static bool TryValidateValue<T>(T value, string limits, out string result)
    {
        string? r = null;
        var ok = TryValidateValue(value, limits, ref r, false);
        result = r ?? string.Empty;
        return ok;
    }

    /// <summary>
    /// On failure result tells why, e.g. "12 is not within the expected limits: [0,10]".
    /// </summary>
    public static bool TryValidateValue<T>(T value, string limits, ref string? result, bool isInteger)
    {
        if (string.IsNullOrWhiteSpace(limits))
            return true;

        var text = limits.Trim();
        bool ok;
        if (text.StartsWith('{') && text.EndsWith('}'))
        {
            var choices = text[1..^1].Split('|').Select(c => c.Trim());
            var s = System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            ok = choices.Any(c => string.Equals(c, s, StringComparison.OrdinalIgnoreCase));
        }
        else if ((text[0] == '[' || text[0] == '(') && (text[^1] == ']' || text[^1] == ')') && text.Contains(','))
        {
            var bounds = text[1..^1].Split(',');
            if (!double.TryParse(bounds[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var min) ||
                !double.TryParse(bounds[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var max))
            {
                result = $"limits '{limits}' cannot be read";
                return false;
            }

            double v;
            try
            {
                v = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                result = $"{value} is not a number";
                return false;
            }

            ok = (text[0] == '[' ? v >= min : v > min) &&
                 (text[^1] == ']' ? v <= max : v < max) &&
                 (!isInteger || v == Math.Floor(v));
        }
        else
        {
            result = $"limits '{limits}' cannot be read";
            return false;
        }

        if (!ok)
            result = $"{value} is not within the expected limits: {limits}";
        return ok;
    }
}
