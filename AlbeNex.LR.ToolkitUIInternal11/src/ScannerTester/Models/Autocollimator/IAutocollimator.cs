using System;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;

/// <summary>
/// Abstraction over an autocollimator capable of continuously reporting reciprocal angular readings.
/// </summary>
public interface IAutocollimator : IDisposable
{
    /// <summary>
    /// Raised for each reading received from the device while streaming is active.
    /// </summary>
    event EventHandler<AutocollimatorReading>? ReadingReceived;

    /// <summary>
    /// Raised when the connection to the device is lost unexpectedly.
    /// </summary>
    event EventHandler? OnLostDevice;

    /// <summary>
    /// Raised when the device reports a diagnostic warning.
    /// </summary>
    event EventHandler<string>? DiagnosticWarning;

    /// <summary>
    /// Gets a value indicating whether the autocollimator is currently connected.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Connects to the autocollimator on the specified port.
    /// </summary>
    /// <param name="portName">The name of the COM port (e.g., "COM4").</param>
    /// <param name="errorMessage">Outputs an error message if the connection fails.</param>
    /// <returns>True if the connection was successful; otherwise, false.</returns>
    bool Connect(string portName, out string errorMessage);

    /// <summary>
    /// Disconnects from the autocollimator.
    /// </summary>
    void Disconnect();

    /// <summary>
    /// Starts streaming readings from the device.
    /// </summary>
    /// <returns>True if streaming successfully started; otherwise, false.</returns>
    bool StartStreaming();

    /// <summary>
    /// Stops streaming readings from the device.
    /// </summary>
    void StopStreaming();
}
