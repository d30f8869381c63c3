#pragma warning disable CS1591 // disable warnings about lack of XML comments

namespace AlbeNex.LR.Comm11.Core;

/// <summary>
/// Disconnected is zero and is therefore the default value.
/// </summary>
internal enum DeviceState : int
{
    Disconnected = 0,
    Connecting = 1,
    Ready = 2,
    Busy = 3,
    Scanning = 4,
    Stopping = 5,
    Error = 6,
}
