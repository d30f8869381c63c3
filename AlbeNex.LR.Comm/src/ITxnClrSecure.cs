namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface for Secure METrology transaction with the CLR
    /// </summary>
    internal interface ITxnClrSecure : ITxn
    {
        /// <summary>
        /// Raw bytes.
        /// </summary>
        byte[] Payload { get; set; }
    }
}
