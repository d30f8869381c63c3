using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core6;

namespace Simulator6
{
    /// <summary>
    /// Event data that reports the status and progress of a retrieval from file.
    /// </summary>
    public class RetrieveFromFileArgs : EventArgs
    {
        #region PublicMemberVariables
        public string Status;
        public int PercentComplete;
        #endregion
        /// <summary>
        /// Percent complete is stored as given, with no range check, so readers should not assume
        /// it lies between 0 and 100.
        /// </summary>
        public RetrieveFromFileArgs(string status, int percentComplete)
        {
            Status = status;
            PercentComplete = percentComplete;
        }
    }
}
