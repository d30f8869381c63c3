using System.Globalization;
using System.Linq;

namespace AlbeNex.LR.UI11.Geom;

/// <summary>
/// CSV text of array-like values: one value per column, invariant culture.
/// </summary>
internal static class IAsArrayExtensions
{
    public static string ToCsv(this IAsArray<double> value, string format = "R", char delimiter = ',') =>
        string.Join(delimiter.ToString(), value.Values.Select(v => v.ToString(format, CultureInfo.InvariantCulture)));
}
