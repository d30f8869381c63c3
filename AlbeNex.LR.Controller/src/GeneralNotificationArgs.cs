/*
 * Event data carrying a notification's severity level and message text, both filled in by the
 * constructor.
 */
using System;

namespace AlbeNex.LR.Controller
{
    internal class GeneralNotificationArgs : EventArgs
    {
        public GeneralNotificationLevel Level;
        public string Message;

        /// <summary>
        /// Stores both arguments as given, so a null message stays null.
        /// </summary>
        public GeneralNotificationArgs(GeneralNotificationLevel level, string message)
        {
            this.Level = level;
            this.Message = message;
        }
    }
}
