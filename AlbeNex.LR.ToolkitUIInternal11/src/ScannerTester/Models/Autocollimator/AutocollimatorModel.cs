/*
 * Holds one IAutocollimator at a time and exposes its connection and streaming state as observable
 * properties for UI binding. Connect swaps in a fresh device of the requested type and rewires its
 * reading, diagnostic and lost-device events, so they are re-raised with this model as sender. The
 * two flags change only inside this class and are reset on replace, disconnect and device loss. A
 * UiShutdownMessage from the messenger disposes the model and its current device.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using AlbeNex.LR.UI11.Messages;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;

internal class AutocollimatorModel : ObservableObject, IDisposable, IRecipient<UiShutdownMessage>
{
    private bool _disposed;
    private bool _isConnected;
    private bool _isStreaming;

    public event EventHandler<AutocollimatorReading>? ReadingReceived;
    public event EventHandler? DeviceLost;
    public event EventHandler<string>? DiagnosticWarning;

    public string[] AvailablePorts => AutocollimatorFactory.AvailablePorts;

    // Initial Elcomat3000 is a placeholder that gets replaced on first Connect() call.
    // ReplaceDevice() always creates a fresh instance before connecting.
    private IAutocollimator _autocollimator = new Elcomat3000();

    public AutocollimatorModel(IMessenger messenger)
    {
        messenger.Register(this);
    }

    public void Receive(UiShutdownMessage message)
    {
        Dispose();
    }

    public bool IsConnected
    {
        get => _isConnected;
        private set => SetProperty(ref _isConnected, value);
    }

    public bool IsStreaming
    {
        get => _isStreaming;
        private set => SetProperty(ref _isStreaming, value);
    }

    /// <summary>
    /// The previous device is disposed first, so reconnecting with the same port and type still
    /// uses a new instance. The result mirrors the new device's IsConnected, and errorMessage comes
    /// straight from its Connect.
    /// </summary>
    public bool Connect(string portName, AutocollimatorType type, out string errorMessage)
    {
        ReplaceDevice(type);
        _autocollimator.Connect(portName, out errorMessage);
        IsConnected = _autocollimator.IsConnected;
        return IsConnected;
    }

    public void Disconnect()
    {
        _autocollimator.Disconnect();
        IsConnected = false;
        IsStreaming = false;
    }

    public void StartStreaming()
    {
        // Without a connection the call does nothing and IsStreaming stays false.
        if (!IsConnected) return;
        _autocollimator.StartStreaming();
        IsStreaming = true;
    }

    public void StopStreaming()
    {
        _autocollimator.StopStreaming();
        IsStreaming = false;
    }

    /// <summary>
    /// Handlers are detached before Dispose so the old device can no longer raise events into this
    /// model or its listeners.
    /// </summary>
    private void ReplaceDevice(AutocollimatorType type)
    {
        _autocollimator.ReadingReceived -= OnDeviceReadingReceived;
        _autocollimator.DiagnosticWarning -= OnDeviceDiagnosticWarning;
        _autocollimator.OnLostDevice -= OnDeviceLost;
        _autocollimator.Dispose();
        _autocollimator = AutocollimatorFactory.Create(type);
        _autocollimator.OnLostDevice += OnDeviceLost;
        _autocollimator.ReadingReceived += OnDeviceReadingReceived;
        _autocollimator.DiagnosticWarning += OnDeviceDiagnosticWarning;
        IsConnected = false;
        IsStreaming = false;
    }

    private void OnDeviceReadingReceived(object? sender, AutocollimatorReading reading)
        => ReadingReceived?.Invoke(this, reading);

    private void OnDeviceDiagnosticWarning(object? sender, string message)
        => DiagnosticWarning?.Invoke(this, message);

    /// <summary>
    /// Both flags are cleared before DeviceLost is raised, so handlers already see the model as
    /// disconnected.
    /// </summary>
    private void OnDeviceLost(object? sender, EventArgs e)
    {
        IsConnected = false;
        IsStreaming = false;
        DeviceLost?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        // Repeated calls, such as a shutdown message after an explicit Dispose, return here
        // without disposing the device twice.
        if (_disposed) return;
        _disposed = true;
        _autocollimator.ReadingReceived -= OnDeviceReadingReceived;
        _autocollimator.DiagnosticWarning -= OnDeviceDiagnosticWarning;
        _autocollimator.OnLostDevice -= OnDeviceLost;
        _autocollimator.Dispose();
    }
}
