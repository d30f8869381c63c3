using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Common.Util;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Event arguments for transaction-related events
    /// </summary>
    class TxnEventArgs : EventArgs
    {
        public ITxn Txn;
        public TxnEventArgs(ITxn txn)
        {
            // The transaction is stored as given and may be null.
            Txn = txn;
        }
    }
}
