namespace AlbeNex.LR.LrAgent.ViewModels;

/// <summary>A tab of the main window: one connection.</summary>
internal sealed class TabViewModel
{
    public TabViewModel(ConnectionViewModel connection)
    {
        Connection = connection;
    }

    public ConnectionViewModel Connection { get; }

    public string Header => $"{Connection.Address} ({Connection.Client})";
}
