namespace AlbeNex.LR.Comm
{
    using System.Collections.Generic;

    using AlbeNex.LR.Core;
    using AlbeNex.LR.MathLib;

    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents tooling ball defocus data.
    /// </summary>
    internal interface ITxnClrMeasureToolingBallDefocus : ITxnClrMeasure
    {
        /// <summary>
        /// Range offset of the defocus measurement.
        /// </summary>
        double RangeOffset { get; }

        /// <summary>
        /// Sample size. Unsigned, so it is never negative.
        /// </summary>
        uint SampleSize { get; }

        /// <summary>
        /// One entry per measured point, each with its own quality.
        /// </summary>
        List<AzElRangeQuality> Data { get; }
    }
}
