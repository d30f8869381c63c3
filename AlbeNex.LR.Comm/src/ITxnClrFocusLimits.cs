namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;

    /// <summary>
    /// Interface defining the focus limits
    /// </summary>
    internal interface ITxnClrFocusLimits : ITxn
    {
        /// <summary>
        /// Lower and upper bounds of the focus range.
        /// </summary>
        double MinLimit { get; }

        double MaxLimit { get; }
    }
}
