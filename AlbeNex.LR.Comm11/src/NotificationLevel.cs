/*
 * Notification levels numbered from Info (0) through AutomationFatal (4).
 */
namespace AlbeNex.LR.Comm11;

internal enum NotificationLevel : int
{
    Info = 0,
    Warning = 1,
    Severe = 2,
    AutomationWarning = 3,
    AutomationFatal = 4,
}
