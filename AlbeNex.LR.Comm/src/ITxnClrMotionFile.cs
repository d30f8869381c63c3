namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// A motion-control file transaction: the name of the motion file on the LR
    /// (IClrController.OnMotionFile).
    /// </summary>
    internal interface ITxnClrMotionFile : ITxn
    {
        /// <summary>
        /// Gets the motion file name.
        /// </summary>
        string FileName { get; }
    }
}
