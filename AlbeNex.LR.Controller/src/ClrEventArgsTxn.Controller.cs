using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// This class extends upon the ClrEventArgs class by taking a transaction in its constructor.
    /// Then it is possible to get the transaction ITxn object
    /// </summary>
    internal class ClrEventArgsTxn<T> : ClrEventArgs where T : class, ITxn
    {
        /// <summary>
        /// Constructor taking the transaction
        /// </summary>
        public ClrEventArgsTxn(ITxn txn)
            : base(txn)
        {
        }

        /// <summary>
        /// Get the ITxn object
        /// </summary>
        public T Txn
        {
            // The constructor accepts any ITxn, not only T, so this returns null when the stored
            // transaction is not a T.
            get { return _txn as T; }
        }
    }
}
