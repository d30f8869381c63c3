using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AlbeNex.LR.UI11.Geom;

/// <summary>
/// CSV text of array-like values: one value per column, invariant culture.
/// </summary>
internal static class IAsArrayExtensions
{
    public static string ToCsv(this IAsArray<double> value, string format = "R") =>
        string.Join(",", value.Values.Select(v => v.ToString(format, CultureInfo.InvariantCulture)));

    /// <summary>
    /// One line per item.
    /// </summary>
    public static string ToCsv<T>(this IEnumerable<T> values, string format = "R") where T : IAsArray<double> =>
        string.Join(System.Environment.NewLine, values.Select(v => v.ToCsv(format)));
}
