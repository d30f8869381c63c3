/*
 * Tells recipients whether scan path data is starting, has new data, or is stopping.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels
{
    public class ScanPathDataChangedMessage
    {
        /// <summary>
        /// Starting is 1, so ChangeType's default value 0 matches no member.
        /// </summary>
        internal enum ChangeType { Starting = 1, NewData, Stopping }
        internal ChangeType Reason { get; }

        internal ScanPathDataChangedMessage(ChangeType reason)
        {
            Reason = reason;
        }
    }
}
