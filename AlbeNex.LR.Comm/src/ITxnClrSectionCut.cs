namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface for Section Cut transaction on CLR.
    /// </summary>
    internal interface ITxnClrSectionCut : ITxn
    {
        /// <summary>
        /// Whether to validate.
        /// </summary>
        bool Validate { get; }
    }
}
