/*
 * Writes scan and trajectory points as CSV rows, one line per point, each optionally preceded by a
 * header naming its columns.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Comm11.Utils;

internal static class TextWriterExtensions
{
    /// <summary>
    /// Each row comes from the point's own ToCsv with the "R" round-trip format.
    /// </summary>
    public static async Task WriteScanPoints(this TextWriter writer, IReadOnlyList<ScanPoint> points, bool writeHeader)
    {
        if (writeHeader)
            await writer.WriteLineAsync("Az,El,Range,Quality,Index,Velocity");

        foreach (var point in points)
            await writer.WriteLineAsync(point.ToCsv("R"));
    }

    public static async Task WriteScanPoints(this TextWriter writer, IReadOnlyList<ScanPoint> points, IReadOnlyList<int> interpolationStartIndices, bool writeHeader)
    {
        if (writeHeader)
            await writer.WriteLineAsync("Az,El,Range,Quality,Index,Velocity,InterpolationStart");

        // A seventh column holds 1 when the row's index appears in interpolationStartIndices and 0
        // otherwise; for indices [0, 5], rows 0 and 5 end in ",1".
        for (int i = 0; i < points.Count; ++i)
            await writer.WriteLineAsync($"{points[i].ToCsv("R")},{(interpolationStartIndices.Contains(i) ? 1 : 0)}");
    }

    public static async Task WriteTrajectoryPoints(this TextWriter writer, IReadOnlyList<TrajectoryPoint> points, bool writeHeader)
    {
        if (writeHeader)
            await writer.WriteLineAsync("Az,El,Range,PointSpacing");

        // Invariant culture keeps the decimal separator a dot and "R" keeps full precision, so
        // commas inside numbers cannot break the columns.
        foreach (var point in points)
            await writer.WriteLineAsync(
                $"{point.Az.ToString("R", CultureInfo.InvariantCulture)},{point.El.ToString("R", CultureInfo.InvariantCulture)},{point.Range.ToString("R", CultureInfo.InvariantCulture)},{point.PointSpacing.ToString("R", CultureInfo.InvariantCulture)}");
    }
}
