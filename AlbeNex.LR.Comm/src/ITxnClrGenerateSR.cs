namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the CLR that contains the status of the generate SR operation.
    /// </summary>
    internal interface ITxnClrGenerateSR : ITxn 
    {
        /// <summary>
        /// Status text of the generate SR operation.
        /// </summary>
        string Status { get; }
    }
}
