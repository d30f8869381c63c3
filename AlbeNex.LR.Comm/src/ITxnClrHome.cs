namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;

    /// <summary>
    /// Transaction to contain info on the Result of Home Transaction
    /// </summary>
    internal interface ITxnClrHome : ITxn
    {
        /// <summary>
        /// Result of the home operation.
        /// </summary>
        HomeResultCode ResultCode { get; }
    }
}
