/*
 * Carries status reports and drift-check failure notices from the measure views to their listeners
 * as public fields.
 */
using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI6
{
    internal class MeasureViewStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Error is the only negative priority.
        /// </summary>
        public enum PriorityCode
        {
            Error = -1,
            Normal = 1,
            Success = 2,
            UserInteractionRequired = 3,
            ManualReposition = 4,
            Alert = 5
        }
        
        public string StatusMessage = "";
        public MeasureView.State State;
        /// <summary>
        /// Field initializers are overwritten, because the only constructor sets every field.
        /// </summary>
        public int MeasurementNumber = -1;
        public bool UserCancel = false;
        public bool TimedOut = false;
        public ClrError ErrorCode = ClrError.ERR_ASI_NOERROR;
        public PriorityCode Priority = PriorityCode.Normal;
        public bool NewData = false;
        

        public MeasureViewStatusEventArgs(string strMsg, MeasureView.State state, int nMeasNum, bool bUserCancel, bool bTimedOut, ClrError err, PriorityCode priority, bool newData)
        {
            this.StatusMessage = strMsg;
            this.State = state;
            this.MeasurementNumber = nMeasNum;
            this.UserCancel = bUserCancel;
            this.TimedOut = bTimedOut;
            this.ErrorCode = err;
            this.Priority = priority;
            this.NewData = newData;
        }

        /// <summary>
        /// Returns only the message, so formatting the args shows the status text.
        /// </summary>
        public override string ToString()
        {
            return this.StatusMessage;
        }
    }

    internal class DriftCheckFailedEventArgs : EventArgs
    {
        public int DriftCheckFailures;
        public bool ResetView = false;
        /// <summary>
        /// Starts unsignaled, so a waiter blocks until a listener calls Set, and each Set releases
        /// one waiter.
        /// </summary>
        public System.Threading.AutoResetEvent Event = new System.Threading.AutoResetEvent(false);

        public DriftCheckFailedEventArgs(int driftCheckFailures)
        {
            DriftCheckFailures = driftCheckFailures;
        }

    }
}
