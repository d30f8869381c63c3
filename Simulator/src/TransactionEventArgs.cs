/*
 * Holds one transaction's outcome as event data: its ID, success flag, ClrCode value, direction
 * text and timestamp, each set once by the constructor and exposed as public fields.
 */
using AlbeNex.LR.Core;
using System;

namespace Simulator
{
    internal class TransactionEventArgs : EventArgs
    {
        public int TransID;
        public bool Success;
        public ClrCode Code;
        public string Direction;
        public DateTime TimeStamp;

        public TransactionEventArgs(int transID, bool success, ClrCode code, string direction, DateTime timeStamp)
        {
            TransID = transID;
            Success = success;
            Code = code;
            Direction = direction;
            TimeStamp = timeStamp;
        }
    }
}
