#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Plane-vector-intersection (PVI) inputs of a metrology scan line: the box measured around each
    /// point, the stacking, the points per segment and the quality below which points are dropped.
    /// </summary>
    internal class MeasureInputParmsPatternMetrology
    {
        public double BoxDimension { get; set; }

        public int Stacking { get; set; }

        public int PointsPerSegment { get; set; }

        public float QualityThreshold { get; set; }
    }
}
