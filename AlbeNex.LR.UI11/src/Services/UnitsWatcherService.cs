using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.UI11.Messages;

namespace AlbeNex.LR.UI11.Services;

/// <summary>
/// Watches the units entries of the user preferences and sends a <see cref="UnitsChangedMessage"/> on the
/// UI thread for the unit type whose units or precision changed.
/// </summary>
internal class UnitsWatcherService : IDisposable
{
    private const string UnitsPath = "Application/User Preferences/Units/";
    private readonly IMessenger _messenger;
    private DispatcherQueue? _dispatcherQueue;

    public UnitsWatcherService(IMessenger messenger)
    {
        _messenger = messenger;
    }

    public void Start(DispatcherQueue dispatcherQueue)
    {
        _dispatcherQueue = dispatcherQueue;
        Context.Instance.ApplicationSettings.ConfigEntryChanged -= OnConfigEntryChanged;
        Context.Instance.ApplicationSettings.ConfigEntryChanged += OnConfigEntryChanged;
    }

    private void OnConfigEntryChanged(object? sender, ConfigEntryChangedEventArgs e)
    {
        if (UnitOfEntry(e.Path) is not { } unit)
            return;
        var message = new UnitsChangedMessage(unit);
        if (_dispatcherQueue is null || _dispatcherQueue.HasThreadAccess)
            _messenger.Send(message);
        else
            _dispatcherQueue.TryEnqueue(() => _messenger.Send(message));
    }

    /// <summary>"Application/User Preferences/Units/Linear Units" gives Linear; entries of no unit type give null.</summary>
    internal static UnitType? UnitOfEntry(string path)
    {
        if (!path.StartsWith(UnitsPath, StringComparison.OrdinalIgnoreCase))
            return null;
        var name = path[UnitsPath.Length..].Split(' ')[0];
        return Enum.TryParse<UnitType>(name, ignoreCase: true, out var unit) && unit != UnitType.None ? unit : null;
    }

    public void Dispose()
    {
        Context.Instance.ApplicationSettings.ConfigEntryChanged -= OnConfigEntryChanged;
    }
}
