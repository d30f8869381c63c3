/*
 * Event payload carrying a single ClrTransaction, which the constructor stores in a public field.
 */
using System;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;

namespace Simulator6
{
    internal class SendResponseArgs : EventArgs
    {
        public ClrTransaction ClrTxn;

        public SendResponseArgs (ClrTransaction clrTxn)
        {
            ClrTxn = clrTxn;
        }
    }
}
