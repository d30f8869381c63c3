/*
 * Wraps a ClrTransaction in EventArgs so event handlers can receive it through a public field.
 */
using System;
using AlbeNex.LR.Comm6;

namespace Simulator6
{
    internal class SendResponseArgs : EventArgs
    {
        public ClrTransaction ClrTxn;

        public SendResponseArgs(ClrTransaction clrTxn)
        {
            ClrTxn = clrTxn;
        }
    }
}
