/*
 * Gathers what a connection stream uses from its host: a window manager, a target-settings change
 * event, notification subscribe and unsubscribe per connection and handler, and GeTargetCatalog
 * setup with its JSON.
 */
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.LrAgentLib
{
internal interface IConnectStreamEnvironment
{
    IWindowManagerService WindowManager { get; }
    event EventHandler<ConfigEntryChangedEventArgs> TargetSettingsChanged;
    void SubscribeNotifications(LrConnection connection, EventHandler<NotificationEventArgs> handler);
    void UnsubscribeNotifications(LrConnection connection, EventHandler<NotificationEventArgs> handler);
    void InitializeGeTargetCatalog();
    string GeTargetCatalogJson { get; }
}
}
