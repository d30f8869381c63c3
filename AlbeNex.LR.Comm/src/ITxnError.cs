using System.Linq;

namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;

    /// <summary>
    /// This interface represents the transaction from the CLR to the software that represents if an error occurred with the
    /// last transaction.
    /// </summary>
    internal interface ITxnError : ITxn
    {
        /// <summary>
        /// Error code for the last transaction.
        /// </summary>
        ClrError ErrorCode { get; }

        /// <summary>
        /// Error text.
        /// </summary>
        string ErrorString { get; }
    }
}
