namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents pattern metrology data.
    /// </summary>
    internal interface ITxnClrMeasurePatternMetrology : ITxnClrMeasure
    {
        /// <summary>
        /// Stacking count per measurement.
        /// </summary>
        int Stacking { get; }
        
        /// <summary>
        /// Number of points measured on each segment.
        /// </summary>
        int PointsPerSegment { get; }

        /// <summary>
        /// Length of the short segments.
        /// </summary>
        double ShortSegmentLength { get; }
    }
}
