using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.LrAgentLib;
using AlbeNex.LR.UI11.Utils;

namespace AlbeNex.LR.LrAgent.ViewModels;

/// <summary>
/// One agent connection as its tab shows it: address, client, state and the commands, responses and
/// state changes the connection reports.
/// </summary>
internal sealed partial class ConnectionViewModel : ObservableObject
{
    /// <summary>The newest messages kept for display.</summary>
    public const int MaxMessages = 500;

    private readonly ConnectionManager _connectionManager;
    private readonly DispatcherQueue? _dispatcherQueue;
    private bool _subscribed;

    public ConnectionViewModel(LrConnection connection, ConnectionManager connectionManager, DispatcherQueue? dispatcherQueue)
    {
        Connection = connection;
        _connectionManager = connectionManager;
        _dispatcherQueue = dispatcherQueue;
        State = connection.State;
    }

    public LrConnection Connection { get; }

    public string Address => Connection.Address;

    public string Client => Connection.Client;

    [ObservableProperty]
    public partial DeviceState State { get; set; }

    public ObservableCollection<LrMessage> Messages { get; } = [];

    /// <summary>Starts or stops following the connection's state changes and messages.</summary>
    public void SubscribeToConnection(bool subscribe)
    {
        if (subscribe == _subscribed)
            return;
        _subscribed = subscribe;
        if (subscribe)
        {
            Connection.DeviceStateChanged += Connection_DeviceStateChanged;
            Connection.OnLrMessage += Connection_OnLrMessage;
        }
        else
        {
            Connection.DeviceStateChanged -= Connection_DeviceStateChanged;
            Connection.OnLrMessage -= Connection_OnLrMessage;
        }
    }

    /// <summary>Closes the connection through the connection manager, which frees its handle and address.</summary>
    public void Disconnect() => _connectionManager.DisconnectConnection(Connection.LrHandle);

    private void Connection_DeviceStateChanged(object? sender, ValueChangedEventArgs<DeviceState> e) =>
        OnUiThread(() => State = e.NewValue);

    private void Connection_OnLrMessage(object? sender, DataEventArgs<LrMessage> e) =>
        OnUiThread(() =>
        {
            Messages.Add(e.Data);
            while (Messages.Count > MaxMessages)
                Messages.RemoveAt(0);
        });

    private void OnUiThread(Action action)
    {
        if (_dispatcherQueue is null)
            action();
        else
            _dispatcherQueue.TryRunOrEnqueue(action);
    }
}
