namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface for Read Head Separation Transaction with the CLR
    /// </summary>
    internal interface ITxnClrReadHeadSeparation : ITxn
    {
        /// <summary>
        /// Separation of the read heads for one axis.
        /// </summary>
        uint Axis { get; }

        uint Separation { get; }
    }
}
