namespace AlbeNex.LR.Comm
{
    using System;

    using Math = AlbeNex.LR.MathLib;

    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents user point data.
    /// </summary>
    internal interface ITxnClrMeasureUser : ITxnClrMeasure
    {
        /// <summary>
        /// Iterative search for a user point.
        /// </summary>
        double Tolerance { get; }

        double SearchRadius { get; }

        int Stacking { get; }

        /// <summary>
        /// Maximum number of iterations.
        /// </summary>
        int MaxIter { get; }
    }
}
