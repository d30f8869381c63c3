using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.LrAgentLib;
using AlbeNex.LR.UI11.Utils;

namespace AlbeNex.LR.LrAgent.ViewModels;

/// <summary>The main window's tabs: one per connection the agent's clients open.</summary>
internal sealed partial class MainWindowViewModel : ObservableObject
{
    private readonly ConnectionManager _connectionManager;

    public MainWindowViewModel(ConnectionManager connectionManager)
    {
        _connectionManager = connectionManager;
        _connectionManager.OnLrConnected += ConnectionManager_OnLrConnected;
    }

    /// <summary>The window's dispatcher; tabs are added on it.</summary>
    public DispatcherQueue? DispatcherQueue { get; set; }

    public ObservableCollection<TabViewModel> Connections { get; } = [];

    [ObservableProperty]
    public partial TabViewModel? SelectedConnection { get; set; }

    private void ConnectionManager_OnLrConnected(object? sender, DataEventArgs<LrConnection> e)
    {
        void AddTab()
        {
            if (Connections.Any(t => ReferenceEquals(t.Connection.Connection, e.Data)))
                return;
            var connection = new ConnectionViewModel(e.Data, _connectionManager, DispatcherQueue);
            connection.SubscribeToConnection(true);
            var tab = new TabViewModel(connection);
            Connections.Add(tab);
            SelectedConnection = tab;
        }

        if (DispatcherQueue is null)
            AddTab();
        else
            DispatcherQueue.TryRunOrEnqueue(AddTab);
    }
}
