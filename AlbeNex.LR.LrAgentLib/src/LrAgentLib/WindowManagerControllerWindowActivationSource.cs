/*
 * Turns the window manager's controller-activation event into a plain Action<Controller> event. It
 * subscribes in the constructor and unsubscribes in Dispose, which ConnectionManager calls when
 * the keyboard hook is deactivated.
 */
using System;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.LrAgentLib;

internal sealed class WindowManagerControllerWindowActivationSource
    : IControllerWindowActivationSource, IDisposable
{
    private readonly IWindowManagerService _windowManager;

    public WindowManagerControllerWindowActivationSource(IWindowManagerService windowManager)
    {
        _windowManager = windowManager;
        _windowManager.ControllerWindowActivated += WindowManager_ControllerWindowActivated;
    }

    public event Action<Controller>? ControllerWindowActivated;

    public void Dispose()
    {
        _windowManager.ControllerWindowActivated -= WindowManager_ControllerWindowActivated;
    }

    private void WindowManager_ControllerWindowActivated(
        object? sender,
        ControllerWindowActivatedEventArgs e)
    {
        // Forwards only the activated controller and drops the sender and event args.
        ControllerWindowActivated?.Invoke(e.Controller);
    }
}
