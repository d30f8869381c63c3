namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface to represent the data to enable the alternative head with red focus laser
    /// </summary>
    internal interface ITxnClrEnableRedLaserFocus : ITxn
    {
        /// <summary>
        /// True turns the red focus laser on and false turns it off.
        /// </summary>
        bool Enable { get; }
    }
}
