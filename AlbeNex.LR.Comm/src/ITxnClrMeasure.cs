namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;
    /// <summary>
    /// This interface represents the transaction from the CLR to the controller that represents azimuth/elevation and
    /// range data.
    /// </summary>
    internal interface ITxnClrMeasure : ITxn
    {
        /// <summary>
        /// Measurement result as two positions, each a range, azimuth and elevation set.
        /// </summary>
        double Range1 { get; }

        double Az1 { get; }

        double El1 { get; }

        double Range2 { get; }

        double Az2 { get; }

        double El2 { get; }

        /// <summary>
        /// Radius of the measured target.
        /// </summary>
        double Radius { get; }

        double Quality { get; }

        double Frequency { get; }

        Compensation Compensation { get; }

        /// <summary>
        /// Which LO was used.
        /// </summary>
        int LO { get; }

        TargetType TargetType { get; }

        /// <summary>
        /// This value is used to determine the reference arm mixing frequency. Only Measure Pattern Metrology use the current interpretation.
        /// This value represents the timestamp used in the interferometer. We use the firmware to convert the values across the network
        /// because our code does not work with float values. We also disable the values that the firmware checks may have. this may not
        /// work as expected in all firmware versions... Use with caution.
        /// </summary>
        double RefArmMixFreq { get; }

        /// <summary>
        /// Time stamp of the measurement.
        /// </summary>
        float TimeStamp { get; }
    }   
}
