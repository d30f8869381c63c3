using System.Collections.Generic;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Points to scan with laser tracker vision probes
    /// </summary>
    public class VisionScanSegment
    {
        /// <summary>
        /// List of points to scan (AzElRange in meters)
        /// </summary>
        public List<AzElRange> Points { get; set; }
        /// <summary>
        /// Point spacing (meters)
        /// </summary>
        public double PointSpacing { get; set; }

        /// <summary>
        /// Initialize with default point spacing
        /// </summary>
        public VisionScanSegment()
        {
            Points = new List<AzElRange>(); ;
            PointSpacing = 0.001;
        }

        /// <summary>
        /// Initialize points and point spacing
        /// </summary>
        /// <param name="points">Points to scan (AzElRange in meters)</param>
        /// <param name="pointSpacing">Point spacing (meters)</param>
        public VisionScanSegment(IEnumerable<AzElRange> points, double pointSpacing)
        {
            // Copies the sequence, so later changes to the caller's collection do not affect this
            // segment. A null points argument throws.
            Points = new List<AzElRange>(points);
            PointSpacing = pointSpacing;
        }
    }
}
