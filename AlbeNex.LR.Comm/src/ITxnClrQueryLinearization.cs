namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Represents the ITxn for Query Linearization
    /// </summary>
    internal interface ITxnClrQueryLinearization : ITxn
    {
        /// <summary>
        /// Gets a value indicating whether Linearization is Running
        /// </summary>
        bool Running { get; }
    }
}
