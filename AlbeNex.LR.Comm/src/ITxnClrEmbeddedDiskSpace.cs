namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface for embedded disk space
    /// </summary>
    internal interface ITxnClrEmbeddedDiskSpace : ITxn
    {
        /// <summary>
        /// Gets the amount of disk space from embedded system.
        /// </summary>
        double PercentDiskSpaceRemaining { get; }
    }
}
