namespace AlbeNex.LR.Comm
{
    using Core = AlbeNex.LR.Core;

    /// <summary>
    /// A motion-control data transaction: a move of one axis by Step at Speed, then a wait of Time
    /// (IClrController.OnMotionData).
    /// </summary>
    internal interface ITxnClrMotionData : ITxn
    {
        /// <summary>
        /// Gets the axis moved.
        /// </summary>
        Core.AxisType Axis { get; }

        /// <summary>
        /// Gets the step size of the move.
        /// </summary>
        double Step { get; }

        /// <summary>
        /// Gets the speed of the move.
        /// </summary>
        double Speed { get; }

        /// <summary>
        /// Gets the wait time after the move.
        /// </summary>
        int Time { get; }
    }
}
