/*
 * Supplies an IControllerContext whose controller follows the monitor's focus rather than staying
 * fixed.
 */
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Contracts.Services;
using System;

namespace AlbeNex.LR.UI11.Services;

/// <summary>
/// Resolves the current controller from the shared monitor.
/// </summary>
internal sealed class FocusedControllerContext : IControllerContext
{
    private readonly IControllerMonitorService _controllerMonitor;

    public FocusedControllerContext(
        IControllerMonitorService controllerMonitor)
    {
        _controllerMonitor = controllerMonitor;
    }

    /// <summary>
    /// Read anew on each access, so the result changes when focus moves. It throws while nothing
    /// has focus, for example after the last controller is removed.
    /// </summary>
    public Controller Controller =>
        _controllerMonitor.FocusedController
        ?? throw new InvalidOperationException(
            "Cannot resolve a controller because there is no focused "
            + "controller.");
}
