using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.ViewModels;
using Windows.System;

namespace AlbeNex.LR.UI11.Services.KeyHooks;

/// <summary>Keyboard hook that steers the beam with the arrow keys, starts autofocus and shows the About page.</summary>
/// <remarks>
/// The active controller is the explicitly set one, or else the focused controller
/// from <see cref="IControllerMonitorService"/>.
/// </remarks>
internal class KeyboardHookClr : KeyboardHook, IKeyboardHookClr
{
    /// <summary>
    /// Stored as an int so Interlocked can toggle and read it from the hook thread without a lock.
    /// </summary>
    private int _acceptingInput;
    private readonly IControllerMonitorService _controllerMonitor;
    private readonly KeyboardHookManager _keyboardHookManager;
    private readonly ILog _logger;
    private Controller? _activeController;
    /// <summary>
    /// 0 means follow the focused controller; once set to 1 it never returns to 0 here.
    /// </summary>
    private int _hasExplicitTarget;
    private double _currentEl;
    /// <summary>
    /// Virtual-key codes for the main-keyboard minus and equals keys, handled like the keypad keys.
    /// </summary>
    private const int SubtractOrUnderscore = 189;
    private const int AddOrEquals = 187;
    /// <summary>
    /// Indexed by virtual-key code; key events of 256 or more are not tracked.
    /// </summary>
    private readonly bool[] _keyDownTracker = new bool[256];
    private double _movementMultiplier = 1.0;
    private DateTime _tmLastMove = DateTime.Now;

    internal KeyboardHookClr(bool @global) : base(@global)
    {
        _controllerMonitor = Lib.Host.Services.GetRequiredService<IControllerMonitorService>();
        _keyboardHookManager = Lib.Host.Services.GetService<KeyboardHookManager>()
                              ?? throw new Exception("Improper initialization.").Log();
        _logger = LogManager.GetLogger();
    }

    /// <summary>Selects which key groups this hook handles. Default: HookAll.</summary>
    public KeyboardHookFlags HookMask { get; set; } = KeyboardHookFlags.HookAll;

    /// <summary>Activates keyboard handling and subscribes to the shared system hook.</summary>
    public void Enable()
    {
        SetAcceptingInput(true);
        _keyboardHookManager.Register(this);
    }

    /// <summary>Deactivates keyboard handling and removes the application from the invocation list.</summary>
    public void Disable()
    {
        SetAcceptingInput(false);
        _keyboardHookManager.Unregister(this);
    }

    internal void SetAcceptingInput(bool acceptingInput)
    {
        Interlocked.Exchange(ref _acceptingInput, acceptingInput ? 1 : 0);
    }

    void IKeyboardHookClr.SetAcceptingInput(bool acceptingInput) => SetAcceptingInput(acceptingInput);

    private bool IsAcceptingInput()
    {
        return Interlocked.CompareExchange(ref _acceptingInput, 0, 0) != 0;
    }

    private Controller? ActiveController
    {
        get
        {
            // The explicit target applies only after SetActiveController; before that the
            // monitor's focused controller is used.
            return Interlocked.CompareExchange(ref _hasExplicitTarget, 0, 0) == 0
                ? _controllerMonitor.FocusedController
                : Interlocked.CompareExchange(ref _activeController, null!, null!);
        }
    }

    private bool ControllerIsAvailable
    {
        get { return ActiveController?.IsAvailable == true; }
    }

    internal void SetActiveController(Controller controller)
    {
        Interlocked.Exchange(ref _activeController, controller);
        // The controller is stored before the flag, so a reader that sees the flag also sees the
        // controller.
        Interlocked.Exchange(ref _hasExplicitTarget, 1);
    }

    void IKeyboardHookClr.SetActiveController(Controller controller) => SetActiveController(controller);

    public override int OnKeyPress(int key, int nRepeat, bool bExtendedKey, bool bAltDown, bool bWasDown, bool bGoingDown)
    {
        // While disabled, keys pass through and the down-state table is not updated, so it can be
        // stale when re-enabled.
        if (!IsAcceptingInput())
        {
            return 0;
        }

        // The base always returns 0, so a key passes through unless a case below sets 1.
        var keyCode = base.OnKeyPress(key, nRepeat, bExtendedKey, bAltDown, bWasDown, bGoingDown);

        if (key < 256)
        {
            lock (_keyDownTracker)
            {
                // Key-up events clear the entry, so the table reflects keys currently held.
                _keyDownTracker[key] = bGoingDown;
            }
        }

        var shiftDown = IsDown((int)VirtualKey.Shift) || IsDown((int)VirtualKey.LeftShift) || IsDown((int)VirtualKey.RightShift);
        var controlDown = IsDown((int)VirtualKey.Control) || IsDown((int)VirtualKey.LeftControl) || IsDown((int)VirtualKey.RightControl);

        switch (key)
        {
            case (int)VirtualKey.F8:
                if (bGoingDown && (this.HookMask & KeyboardHookFlags.HookAutoFocus) != 0)
                {
                    _logger.Info("KeyboardHookClr OnKeyPress: Autofocus key received");

                    // Autofocus keys.
                    if (this.ControllerIsAvailable)
                    {
                        // Autofocus runs off the hook thread so the hook callback returns quickly;
                        // faults are only logged.
                        _ = Task.Run(async () =>
                        {
                            try
                            {
                                var controller = ActiveController;
                                if (controller is not null)
                                {
                                    await controller.AutofocusAsync().ConfigureAwait(false);
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.Warn("KeyboardHookClr Autofocus task failed.", ex);
                            }
                        });
                    }

                    // F8 is consumed even when no controller is available, so it never reaches
                    // other applications.
                    keyCode = 1;
                }

                break;

            case (int)VirtualKey.F9:
                if (bGoingDown && (this.HookMask & KeyboardHookFlags.HookVersionInfo) != 0)
                {
                    if (_logger.IsInfoEnabled)
                    {
                        _logger.Info("KeyboardHookClr OnKeyPress: About Box key received");
                    }

                    // Version info keystroke.
                    var win = Lib.Host.Services.GetRequiredService<Contracts.Services.IWindowManagerService>();
                    win.ShowModeless<AboutPageViewModel>(
                        "About",
                        this.ActiveController ?? throw new Exception("There must be a focused Controller to launch a modeless window."),
                        null);
                    keyCode = 1;
                }

                break;

            case (int)VirtualKey.Left:
            case (int)VirtualKey.Up:
            case (int)VirtualKey.Right:
            case (int)VirtualKey.Down:
                if ((this.HookMask & KeyboardHookFlags.HookBeamSteering) != 0)
                {
                    // Plain arrows pass through; steering needs Shift or Ctrl so normal text
                    // navigation keeps working.
                    if (bGoingDown && (shiftDown || controlDown))
                    {
                        if (this.ControllerIsAvailable && this.CheckTime())
                        {
                            var directionString = controlDown ? "CTRL + " : string.Empty;
                            directionString += shiftDown ? "SHIFT + " : string.Empty;
                            _logger.Info($"KeyboardHook movement key received {directionString}{key}.");
                            this.MoveIncrement(shiftDown, controlDown);
                        }

                        // Throttled or unavailable presses are still swallowed so held arrows
                        // don't leak to the focused window.
                        keyCode = 1;
                    }
                }

                break;

            case (int)VirtualKey.Add:
            case AddOrEquals:
                if ((this.HookMask & KeyboardHookFlags.HookBeamSteering) != 0)
                {
                    if (bGoingDown && shiftDown && controlDown)
                    {
                        if (this.CheckTime())
                        {
                            _logger.Info("KeyboardHook increase step size key received.");
                            // Factor 10 and 0.1 step the multiplier by decades, e.g. 1 → 10 or 1 →
                            // 0.1.
                            this.ModifyIncrement(10.00);
                        }

                        keyCode = 1;
                    }
                }

                break;

            case (int)VirtualKey.Subtract:
            case SubtractOrUnderscore:
                if ((this.HookMask & KeyboardHookFlags.HookBeamSteering) != 0)
                {
                    if (bGoingDown && shiftDown && controlDown)
                    {
                        if (this.CheckTime())
                        {
                            _logger.Info("KeyboardHook decrease step size key received.");
                            this.ModifyIncrement(0.10);
                        }

                        keyCode = 1;
                    }
                }

                break;
        }

        return keyCode;
    }

    /// <summary>
    /// Issues a directional MoveIncrement based on which arrow keys are down.
    /// Step magnitude scales with shift/ctrl/multiplier:
    /// shift+ctrl: 1.00°, shift alone: 0.10°, ctrl alone: 0.01°, neither: 1.00°.
    /// Offloaded to a background task so the Win32 keyboard hook returns quickly.
    /// </summary>
    private void MoveIncrement(bool shiftDown, bool controlDown)
    {
        // The final branch is unreachable from OnKeyPress, which requires Shift or Ctrl.
        var incrementDegrees = shiftDown && controlDown ? 1.00
            : shiftDown ? 0.10
            : controlDown ? 0.01
            : 1.00;

        incrementDegrees *= _movementMultiplier;

        var leftDown = this.IsDown((int)VirtualKey.Left);
        var rightDown = this.IsDown((int)VirtualKey.Right);
        var upDown = this.IsDown((int)VirtualKey.Up);
        var downDown = this.IsDown((int)VirtualKey.Down);

        var deltaAzDeg = 0.0;
        var deltaElDeg = 0.0;

        // Opposing keys held together cancel on that axis, e.g. Left+Right gives no azimuth
        // change.
        if (leftDown && !rightDown) { deltaAzDeg = -incrementDegrees; }
        if (rightDown && !leftDown) { deltaAzDeg = incrementDegrees; }
        if (upDown && !downDown) { deltaElDeg = incrementDegrees; }
        if (downDown && !upDown) { deltaElDeg = -incrementDegrees; }

        if (deltaAzDeg == 0.0 && deltaElDeg == 0.0)
        {
            return;
        }

        // Degrees to radians; MoveIncrementAsync takes radians.
        var deltaAzRad = deltaAzDeg * (Math.PI / 180.0);
        var deltaElRad = deltaElDeg * (Math.PI / 180.0);

        // If in the 3rd or 4th quadrant the axis is flipped --
        // invert horizontal arrow keys.
        _currentEl = this.ActiveController?.CurrentPosition.El ?? 0.0;
        if (_currentEl < -(Math.PI / 2.0))
        {
            deltaAzRad = -deltaAzRad;
        }

        // Inverted systems mirror both axes, undoing or adding to the azimuth flip above.
        if (this.ActiveController?.DesktopSettings.Properties.SystemIsInverted == true)
        {
            deltaAzRad = -deltaAzRad;
            deltaElRad = -deltaElRad;
        }

        _ = Task.Run(() => this.SendMoveIncrementAsync(deltaAzRad, deltaElRad));
    }

    private async System.Threading.Tasks.Task SendMoveIncrementAsync(double deltaAz, double deltaEl)
    {
        try
        {
            _logger.Debug($"Keyboard move increment: dAz={deltaAz}, dEl={deltaEl}");
            var controller = ActiveController;
            if (controller is not null)
            {
                await controller.MoveIncrementAsync(deltaAz, deltaEl, null).ConfigureAwait(false);
            }
        }
        catch (TaskCanceledException)
        {
            // Cancellation is treated as the instrument being busy, not as an error.
            _logger.Info("Keyboard movement suppressed because LR is already locked");
        }
        catch (Exception ex)
        {
            ex.Dismiss("KeyboardHookClr DoMoveIncrement");
        }
    }

    /// <summary>Throttles repeated key events to at most one every N milliseconds (from app preferences).</summary>
    private bool CheckTime()
    {
        var now = DateTime.Now;
        // Uses the last accepted press, so events inside the window are dropped rather than
        // queued; also a backwards clock change can block moves until the time passes again.
        if ((now - _tmLastMove).TotalMilliseconds <= Context.Instance.ApplicationSettings.UserPreferences.BeamSteeringKeyRefreshRate)
        {
            return false;
        }

        _tmLastMove = now;
        return true;
    }

    /// <summary>Scales the movement step multiplier by a factor, within bounds.</summary>
    /// <param name="movementFactor">&gt; 1 increment, &lt; 1 decrement.</param>
    public void ModifyIncrement(double movementFactor)
    {
        // Bounds are checked before scaling, so the multiplier can reach about 100 or 0.001 but no
        // further once past the limits.
        if (movementFactor > 1.0 && _movementMultiplier < 10.00)
        {
            // Allow increments.
            _movementMultiplier *= movementFactor;
            _logger.Info($"KeyboardHook Step multiplier changed to: {_movementMultiplier}");
        }
        else if (movementFactor < 1.0 && _movementMultiplier > 0.011)
        {
            // Allow decrements.
            _movementMultiplier *= movementFactor;
            _logger.Info($"KeyboardHook Step multiplier changed to: {_movementMultiplier}");
        }
        else if (_logger.IsInfoEnabled)
        {
            // Log if stymied by bounds.
            if (movementFactor > 1.0)
            {
                _logger.Info($"KeyboardHook ModifyIncrement: Move increment multiplier is already at max value: {_movementMultiplier}");
            }
            else if (movementFactor < 1.0)
            {
                _logger.Info($"KeyboardHook ModifyIncrement: Move increment multiplier is already at min value: {_movementMultiplier}");
            }
        }
    }

    /// <summary>Returns true while the given key is held down according to the hook.</summary>
    private bool IsDown(int key)
    {
        lock (_keyDownTracker)
        {
            return key < 256 ? _keyDownTracker[key] : false;
        }
    }

    /// <summary>
    /// Disabling first unregisters from the manager before the base removes any installed hooks.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.Disable();
        }

        base.Dispose(disposing);
    }
}
