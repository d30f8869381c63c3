namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents pattern metrology data.
    /// </summary>
    internal interface ITxnClrMeasurePatternMetrologyMV300 : ITxnClrMeasurePatternMetrology
    {
        /// <summary>
        /// Minimum quality for a point to be accepted.
        /// </summary>
        float QualityThreshold { get; }
    }
}
