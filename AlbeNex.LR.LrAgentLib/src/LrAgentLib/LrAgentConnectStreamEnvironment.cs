/*
 * Adapts the agent host to the connect-stream contract through one shared instance: it looks up
 * the window manager from the library's service provider, forwards settings-change and
 * notification subscriptions to existing sources, and passes through to the GE target catalog.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.GE;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.LrAgentLib;

/// <summary>Host-specific behavior for <see cref="ConnectStreamService"/>.</summary>
internal sealed class LrAgentConnectStreamEnvironment : IConnectStreamEnvironment
{
    /// <summary>
    /// The private constructor makes this the only instance.
    /// </summary>
    internal static LrAgentConnectStreamEnvironment Instance { get; } = new();

    private LrAgentConnectStreamEnvironment()
    {
    }

    /// <summary>
    /// Resolved again on each read, so it is null whenever no window manager is registered.
    /// </summary>
    public IWindowManagerService? WindowManager =>
        Lib.Services.GetService<IWindowManagerService>();

    public event EventHandler<ConfigEntryChangedEventArgs> TargetSettingsChanged
    {
        // Handlers attach directly to the application-wide settings event, so they fire for every
        // config entry change and must be removed with the same delegate.
        add => Context.Instance.ApplicationSettings.ConfigEntryChanged += value;
        remove => Context.Instance.ApplicationSettings.ConfigEntryChanged -= value;
    }

    public void SubscribeNotifications(LrConnection connection, EventHandler<NotificationEventArgs> handler) =>
        connection.Controller.OnNotification += handler;

    public void UnsubscribeNotifications(LrConnection connection, EventHandler<NotificationEventArgs> handler) =>
        connection.Controller.OnNotification -= handler;

    public void InitializeGeTargetCatalog() => GeTargetCatalog.Init();

    public string GeTargetCatalogJson => GeTargetCatalog.AsJson;
}
