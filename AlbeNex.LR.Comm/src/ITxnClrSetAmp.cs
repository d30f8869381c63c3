namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;

    /// <summary>
    /// Transaction to enable or disable motor based on selected axis
    /// </summary>
    internal interface ITxnClrSetAmp : ITxn
    {
        /// <summary>
        /// Gets the Axis type of motor to enable/disable
        /// </summary>
        AxisType Axis { get; }

        /// <summary>
        /// True enables the motor on the given axis and false disables it.
        /// </summary>
        bool MotorEnabled { get; }
    }
}
