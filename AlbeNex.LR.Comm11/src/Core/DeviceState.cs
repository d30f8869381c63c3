#pragma warning disable CS1591 // disable warnings about lack of XML comments

namespace AlbeNex.LR.Comm11.Core;

/// <summary>
/// Disconnected is zero and is therefore the default value.
/// </summary>
internal enum DeviceState : int
{
    /// <summary>
    /// The tracker's table names this state; no state before the first transition is reached through it.
    /// </summary>
    NotInitialized = -1,
    Disconnected = 0,
    Connecting = 1,
    Ready = 2,
    Busy = 3,
    Scanning = 4,
    Stopping = 5,
    Error = 6,
}
