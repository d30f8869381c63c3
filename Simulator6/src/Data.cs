/*
 * Event-argument classes that the simulator's events carry: completion results, linearization
 * progress, scan-line updates, hardware state and environment messages. Each constructor copies
 * its arguments into fields as given, with no checks. Every completion class pairs a
 * caller-supplied integer id with a ClrCode result. Most completion classes also hold the
 * transaction that produced the result, kept internal so only this assembly can reach it. Their
 * constructors are internal as well. OnCompleteArgs has a public constructor and carries no
 * transaction.
 */
using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core.Geometry;

namespace Simulator6
{
    /// <summary>
    /// Carries only an id and a result code. Use it where no transaction data has to travel with
    /// the result.
    /// </summary>
    public class OnCompleteArgs : EventArgs
    {
        public OnCompleteArgs(int id, ClrCode code)
        {
            Id = id;
            Code = code;
        }

        public int Id;
        public ClrCode Code;
    }

    /// <summary>
    /// Reports one linearization step: the current linearity and maximum deviation, how many points
    /// are in tolerance, the iteration number, a status text and a success flag. All values are
    /// stored as passed.
    /// </summary>
    public class OnLinearizationArgs : EventArgs
    {
        public OnLinearizationArgs(int id, ClrCode code
            , double currentLin
            , double currentMaxDev
            , int inTolCount
            , int iteration
            , string status
            , bool success)
        {
            Id = id;
            Code = code;
            CurrentLin = currentLin;
            CurrentMaxDev = currentMaxDev;
            InTolCount = inTolCount;
            Iteration = iteration;
            Status = status;
            Success = success;
        }

        public int Id;
        public ClrCode Code;
        public double CurrentLin;
        public double CurrentMaxDev;
        public int InTolCount;
        public int Iteration;
        public string Status;
        public bool Success;
    }

    public class OnScanUpdateArgs : EventArgs
    {
        public OnScanUpdateArgs(AzElRangeVectorQuality[] measurements)
        {
            Measurements = measurements;
        }
        public OnScanUpdateArgs(AzElRangeVectorQuality[] measurements, int scanLineIndex)
        {
            Measurements = measurements;
            ScanLineIndex = scanLineIndex;
        }
        /// <summary>
        /// The array reference is stored, not copied, so later changes the sender makes to the
        /// array are visible to handlers.
        /// </summary>
        public AzElRangeVectorQuality[] Measurements;
        public int ScanLineIndex = -1;
    }

    public class OnScanCompleteArgs : EventArgs
    {
        /// <summary>
        /// The internal constructor means only this assembly can create these args. Outside code
        /// sees Id and Code but not Txn.
        /// </summary>
        internal OnScanCompleteArgs(int id, ClrCode code, TxnClrScan txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
        public int Id;
        public ClrCode Code;
        internal TxnClrScan Txn;
    }

    /// <summary>
    /// Follows the same pattern as the scan completion args. The transaction is the user-pattern
    /// metrology type.
    /// </summary>
    public class OnUserScanCompleteArgs : EventArgs
    {
        internal OnUserScanCompleteArgs(int id, ClrCode code, TxnClrMeasureUserPatternMetrology txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
        public int Id;
        public ClrCode Code;
        internal TxnClrMeasureUserPatternMetrology Txn;
    }

    public class OnSectionCutCompleteArgs : EventArgs
    {
        internal OnSectionCutCompleteArgs(int id, ClrCode code, TxnClrSectionCut txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
        public int Id;
        public ClrCode Code;
        internal TxnClrSectionCut Txn;
    }
    public class OnMeasureCompleteArgs : EventArgs
    {
        internal OnMeasureCompleteArgs(int id, ClrCode code, TxnClrMeasure txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
        public int Id;
        public ClrCode Code;
        internal TxnClrMeasure Txn;
    }
    public class OnMeasureScanPathCompleteArgs : EventArgs
    {
        internal OnMeasureScanPathCompleteArgs(int id, ClrCode code, TxnClrMeasureScanPath txn)
        {
            Id = id;
            Code = code;
            Txn = txn;
        }
        public int Id;
        public ClrCode Code;
        internal TxnClrMeasureScanPath Txn;
    }

    /// <summary>
    /// Wraps a HardwareState value for a state-change event. The constructor is internal, so only
    /// this assembly raises it.
    /// </summary>
    public class OnHardwareStateArgs : EventArgs
    {
        internal OnHardwareStateArgs(HardwareState state)
        {
            State = state;
        }
        public HardwareState State;
    }

    public class OnEnvironmentArgs : EventArgs
    {
        /// <summary>
        /// Unlike the completion args, this exposes its transaction publicly. The transaction is
        /// typed as the environment interface from the AlbeNex.LR.Comm namespace, not as a Comm6
        /// class.
        /// </summary>
        internal OnEnvironmentArgs(AlbeNex.LR.Comm.ITxnClrEnvironment txn)
        {
            Txn = txn;
        }
        public AlbeNex.LR.Comm.ITxnClrEnvironment Txn;
    }
}
