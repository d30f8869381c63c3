namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface for HomeAxis transaction
    /// </summary>
    internal interface ITxnClrHomeAxis : ITxn
    {
        /// <summary>
        /// Gets the axis which was homed on the server
        /// </summary>
        uint Axis { get; }
    }
}
