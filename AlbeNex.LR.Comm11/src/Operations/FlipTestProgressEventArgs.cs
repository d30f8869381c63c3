/*
 * Carries one flip-test progress message, its log level and a snapshot of the test status to event
 * handlers.
 */
using System;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Operations;

internal class FlipTestProgressEventArgs : EventArgs
{
    public readonly string Message;
    public readonly LogLevel Level;
    public FlipTestStatus Status;

    public FlipTestProgressEventArgs(string message, FlipTestStatus status, LogLevel level = LogLevel.Info)
    {
        Message = message;
        Level = level;
        // The copy constructor gives this snapshot its own LogMessages list, so later log
        // additions to the passed status don't show here.
        Status = new FlipTestStatus(status);
    }
}
