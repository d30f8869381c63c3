/*
 * Averages each consecutive, non-overlapping block of windowSize scan points into one point, and
 * returns the input list itself when windowSize is 1 or less.
 */
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Geom;

internal static class ScanPointFixedWindowAverageExtension
{
    public static List<ScanPoint> ApplyFixedWindowAverage(this List<ScanPoint> points, int windowSize)
    {
        if (windowSize <= 1)
        {
            return points;
        }

        var avgPoints = new List<ScanPoint>(points.Count / windowSize);

        // Only full windows are used: 10 points with a window of 3 give 3 averages, and the 10th
        // point is dropped.
        var numAvgPoints = points.Count / windowSize;
        for (int j = 0; j < numAvgPoints; j++)
        {
            var windowedPoints = points.GetRange(j * windowSize, windowSize);
            // Each field is averaged over the block except the index, which comes from the block's
            // first point.
            avgPoints.Add(new ScanPoint(windowedPoints.Average(p => p.Az),
                windowedPoints.Average(p => p.El),
                windowedPoints.Average(p => p.Range),
                windowedPoints.Average(p => p.Quality),
                windowedPoints[0].Index,
                windowedPoints.Average(p => p.Velocity)));
        }

        return avgPoints;
    }
}
