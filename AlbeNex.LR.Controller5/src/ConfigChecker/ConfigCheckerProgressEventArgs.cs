/*
 * Event data reporting the config checker's progress as a status message plus a percentage.
 */
using System;

namespace AlbeNex.LR.Controller5.ConfigChecker
{
    internal class ConfigCheckerProgressEventArgs : EventArgs
    {
        public string Status;
        public int PercentComplete;     // 0-100.

        /// <summary>
        /// Stores both values as given.
        /// </summary>
        public ConfigCheckerProgressEventArgs(string status, int percentComplete)
        {
            Status = status;
            PercentComplete = percentComplete;
        }
    }
}
