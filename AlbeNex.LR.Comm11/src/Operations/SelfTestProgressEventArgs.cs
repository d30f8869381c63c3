/*
 * Event arguments carrying a self-test progress message, its log level and a snapshot of the
 * status.
 */
using AlbeNex.LR.Common11;
using System;

namespace AlbeNex.LR.Comm11.Operations
{
    internal class SelfTestProgressEventArgs(string message, SelfTestStatus status, LogLevel level = LogLevel.Info) : EventArgs
    {
        public readonly string Message = message;
        public readonly LogLevel Level = level;
        /// <summary>
        /// Copied under the source's lock into a new log list, so later changes to the source don't
        /// appear here.
        /// </summary>
        public SelfTestStatus Status = new (status);
    }
}
