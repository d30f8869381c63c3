/*
 * Defines event-argument types for completed operations. Each one carries an integer Id and a
 * ClrCode result, and some also carry extra payload. The linearization arguments report progress
 * figures. The scan-update arguments carry a batch of measurements. The scan, user-scan,
 * section-cut and measure completions carry the transaction object for that operation. All fields
 * are public or internal and are set once by the constructor, with no validation or copying.
 */
using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Core5;


namespace Simulator5
{
    internal class OnCompleteArgs : EventArgs
    {
        public int Id;
        public ClrCode Code;

        public OnCompleteArgs(int id, ClrCode code)
        {
            Id = id;
            Code = code;
        }
    }

    /// <summary>
    /// Reports linearization progress. It carries the current linearity and maximum deviation, the
    /// in-tolerance count, the iteration number and a free-text status, alongside the usual Id and
    /// result code.
    /// </summary>
    internal class OnLinearizationArgs : EventArgs
    {
        public int Id;
        public ClrCode Code;
        public double CurrentLin;
        public double CurrentMaxDev;
        public int InTolCount;
        public int Iteration;
        public string Status;

        public OnLinearizationArgs(int id, ClrCode code, double currentLin, double currentMaxDev, int inTolCount, 
            int iteration, string status)
        {
            Id = id;
            Code = code;
            CurrentLin = currentLin;
            CurrentMaxDev = currentMaxDev;
            InTolCount = inTolCount;
            Iteration = iteration;
            Status = status;
        }
    }

    internal class OnScanUpdateArgs : EventArgs
    {
        /// <summary>
        /// The constructor stores the caller's array reference, so changes the caller makes to the
        /// array later are visible through these arguments.
        /// </summary>
        public AzElRangeVectorQuality[] Measurements;

        public OnScanUpdateArgs(AzElRangeVectorQuality[] measurements)
        {
            Measurements = measurements;
        }
    }

    internal class OnScanCompleteArgs : EventArgs
    {
        public int Id;
        public ClrCode Code;
        /// <summary>
        /// Txn is internal while Id and Code are public, so only code in this assembly can read the
        /// transaction through these arguments.
        /// </summary>
        internal TxnClrScan Txn;

        internal OnScanCompleteArgs(int id, ClrCode code, TxnClrScan txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
    }

    internal class OnUserScanCompleteArgs : EventArgs
    {
        public int Id;
        public ClrCode Code;
        internal TxnClrMeasureUserPatternMetrology Txn;

        internal OnUserScanCompleteArgs(int id, ClrCode code, TxnClrMeasureUserPatternMetrology txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
    }

    internal class OnSectionCutCompleteArgs : EventArgs
    {
        public int Id;
        public ClrCode Code;
        internal TxnClrSectionCut Txn;

        internal OnSectionCutCompleteArgs(int id, ClrCode code, TxnClrSectionCut txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
    }

    internal class OnMeasureCompleteArgs : EventArgs
    {
        public int Id;
        public ClrCode Code;
        internal TxnClrMeasure Txn;

        internal OnMeasureCompleteArgs(int id, ClrCode code, TxnClrMeasure txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
    }
}
