namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.MathLib;


    /// <summary>
    /// The client interface for the Meausre Doppler Acceleration Transaction
    /// </summary>
    internal interface ITxnClrMeasureDopplerAcceleration : ITxnClrMeasure
    {              
        /// <summary>
        /// Window size for the acceleration calculation. Unsigned, so it is never negative.
        /// </summary>
        uint WindowSize { get; }
    }
}
