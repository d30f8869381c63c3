using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.UI11.Messages;

/// <summary>The display units of one unit type changed in the user preferences.</summary>
public sealed record UnitsChangedMessage(UnitType Unit);

/// <summary>The application's UI is shutting down.</summary>
public sealed record UiShutdownMessage;

/// <summary>A controller connected or disconnected.</summary>
internal sealed record ControllerConnectionChangedMessage(Controller Controller, bool Connected);
