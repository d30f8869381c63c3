/*
 * Event payload that hands one ClrTransaction to a handler subscribed to send responses.
 */
using System;
using AlbeNex.LR.Comm5;

namespace Simulator5
{
    internal class SendResponseArgs: EventArgs
    {
        public ClrTransaction ClrTxn;

        public SendResponseArgs(ClrTransaction clrTxn)
        {
            ClrTxn = clrTxn; 
        }
    }
}
