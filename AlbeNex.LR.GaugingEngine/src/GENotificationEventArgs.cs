/*
 * Carries one gauging-engine notification: why it was raised, an optional affected object and
 * message, and a completion percentage.
 */
using System;

namespace AlbeNex.LR.GaugingEngine
{
    internal class GENotificationEventArgs : EventArgs
    {
        /// <summary>
        /// A PercentComplete of -1 means no value was given. GaugingEngine overwrites it with its
        /// own milestone percentage before raising the event, which is why the setter is public.
        /// </summary>
        public GENotificationEventArgs(NotificationReason reason, object affectedObject = null, string message = null, int percentComplete = -1)
        {
            Reason = reason;
            PercentComplete = percentComplete;
            AffectedObject = affectedObject;
            Message = message;
        }

        /// <summary>
        /// Shorthand for a TaskProgress notification; Message stays null.
        /// </summary>
        public GENotificationEventArgs(object affectedObject, int percentComplete = -1)
        {
            Reason = NotificationReason.TaskProgress;
            PercentComplete = percentComplete;
            AffectedObject = affectedObject;
        }

        public object AffectedObject { get; private set; }

        public NotificationReason Reason { get; private set; }

        public string Message { get; private set; }

        public int PercentComplete { get; set; }

        public enum NotificationReason { GaugingEngineStarted, TaskStarted, TaskProgress, TaskMilestone, TaskEnded, JobFinished, GaugingEngineStopping, GaugingEngineStopped, UserCancelled, FatalError }
    }
}
