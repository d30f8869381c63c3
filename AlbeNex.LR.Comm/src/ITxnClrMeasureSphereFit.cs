namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents sphere fit data.
    /// </summary>
    internal interface ITxnClrMeasureSphereFit : ITxnClrMeasure
    {
        /// <summary>
        /// Stacking count per point.
        /// </summary>
        int Stacking { get; }

        /// <summary>
        /// Quality threshold for the sphere fit.
        /// </summary>
        double QualityThreshold { get; }
    }
}
