/*
 * Carries a notification's level and message text to event handlers, both fixed when constructed.
 */
using System;

namespace AlbeNex.LR.Comm11
{
    internal class NotificationEventArgs : EventArgs
    {
        public NotificationLevel Level { get; }
        public string Message { get; }

        public NotificationEventArgs(NotificationLevel level, string message)
        {
            this.Level = level;
            this.Message = message;
        }
    }
}
