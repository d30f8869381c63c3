namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents retro reflector data.
    /// </summary>
    internal interface ITxnClrMeasureRetroReflector : ITxnClrMeasure
    {
        /// <summary>
        /// Search around the target within SearchRadius.
        /// </summary>
        double Tolerance { get; }

        double SearchRadius { get; }

        int Stacking { get; }

        /// <summary>
        /// Maximum number of iterations.
        /// </summary>
        int MaxIter { get; }

        /// <summary>
        /// Whether the reflector is spherical.
        /// </summary>
        bool IsSpherical { get; }
    }
}
