/*
 * Event arguments that carry one ClrTransaction, set by the constructor and exposed as a public
 * field.
 */
using AlbeNex.LR.Comm6;
using System;

namespace Simulator6
{
  internal class SendResponseArgs : EventArgs
  {
    #region Fields
    public ClrTransaction ClrTxn = null;
    #endregion Fields

    public SendResponseArgs(ClrTransaction clrTxn )
    {
      ClrTxn = clrTxn;
    }//ctor
  }//class SendResponseArgs
}
