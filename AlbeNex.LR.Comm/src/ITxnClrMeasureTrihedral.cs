namespace AlbeNex.LR.Comm
{
    using System;

    using AlbeNex.LR.Core;

    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents trihedral probe data.
    /// </summary>
    internal interface ITxnClrMeasureTrihedral : ITxn
    {
        /// <summary>
        /// Trihedral result as a range, azimuth and elevation position, plus three angles.
        /// </summary>
        double Range { get; }

        double Az { get; }

        double El { get; }

        /// <summary>
        /// Angles of the trihedral.
        /// </summary>
        double Alpha { get; }

        double Beta { get; }

        double Gamma { get; }

        /// <summary>
        /// Quality of the measurement.
        /// </summary>
        double Quality { get; }
    }
}
