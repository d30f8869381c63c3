using Math = AlbeNex.LR.MathLib;


namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents azimuth/elevation and
    /// range data.
    /// </summary>
    internal interface ITxnClrMeasureTape : ITxnClrMeasure
    {
        /// <summary>
        /// Tape measurement between the Start and End positions.
        /// </summary>
        float Tolerance { get; }

        int Stacking { get; }

        float TapeWidth { get; }

        float TapeThickness { get; }

        /// <summary>
        /// Minimum and maximum spacing between points.
        /// </summary>
        float MaxSpacing { get; }

        float MinSpacing { get; }

        float MaxChordHeight { get; }

        /// <summary>
        /// Number of B-spline points.
        /// </summary>
        int NumBsplinePoint { get; }

        /// <summary>
        /// Start point of the tape.
        /// </summary>
        Math.AzElRange Start { get; }

        Math.AzElRange End { get; }
    }
}
