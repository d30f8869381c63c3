using System;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Event arguments for a controller reply: the transaction it answers, its id, whether it
    /// succeeded and the error that goes with it. ClrEventArgsTxn adds typed access to the
    /// transaction.
    /// </summary>
    internal class ClrEventArgs : EventArgs
    {
        /// <summary>
        /// The transaction this event reports on; may be null.
        /// </summary>
        protected ITxn _txn;

        public ClrEventArgs(ITxn txn)
        {
            _txn = txn;
            // An error reply carries its own code and text.
            Error = txn as ITxnError;
        }

        /// <summary>
        /// The id of the transaction, 0 when there is none.
        /// </summary>
        public int TransID
        {
            get { return _txn != null ? _txn.Id : 0; }
        }

        /// <summary>
        /// Read from the transaction each time, so a later change of its Success shows here.
        /// </summary>
        public bool Success
        {
            get { return _txn != null && _txn.Success; }
        }

        /// <summary>
        /// The error of the reply: the transaction itself when it is an error reply, or the error
        /// the controller attaches; null otherwise.
        /// </summary>
        public ITxnError Error { get; set; }

        /// <summary>
        /// The message code of the reply's transaction.
        /// </summary>
        public AlbeNex.LR.Core.ClrCode Code
        {
            get { return _txn != null ? _txn.ClrCode : default(AlbeNex.LR.Core.ClrCode); }
        }
    }
}
