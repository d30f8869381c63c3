/*
 * Keeps the set of known controllers and the one that has focus, and turns their device state
 * changes into app-wide connection messages. A controller is added through AddControllerInstance
 * or GetAvailableController, or by being assigned as FocusedController. Adding it subscribes to
 * the controller's state event, and RemoveControllerInstance and Dispose undo that. The list, the
 * focus and the add, remove and focus events are handled under one lock, so subscribers to those
 * events run while it is held. State changes are filtered under the lock. After the lock is
 * released they may open a video window on the UI thread, and they are sent through IMessenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.UI11.Video.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.UI11.Services;

internal class ControllerMonitorService : IControllerMonitorService, IDisposable
{
    /// <summary>
    /// Every controller here has Controller_OnDeviceStateChanged subscribed, because entries are
    /// added and removed only together with that subscription.
    /// </summary>
    private readonly List<Controller> _controllers = [];

    public event EventHandler<DataEventArgs<Controller>>? ControllerAdded;
    public event EventHandler<DataEventArgs<Controller>>? ControllerRemoved;
    public event EventHandler<ValueChangedEventArgs<Controller>>? FocusedControllerChanging;
    public event EventHandler<ValueChangedEventArgs<Controller>>? FocusedControllerChanged;

    /// <summary>
    /// Guards _controllers and _focusedController. Monitor locks are re-entrant, so methods already
    /// holding it can still assign FocusedController.
    /// </summary>
    private readonly object _lock = new();

    private Controller? _focusedController;
    public Controller? FocusedController
    {
        get => _focusedController;
        set
        {
            lock (_lock)
            {
                // Assigning the current value, including null when nothing has focus, raises no
                // events.
                if (_focusedController == value)
                    return;

                // Focusing a controller that is not yet tracked registers it first, so
                // ControllerAdded fires before the focus events for it.
                if (value != null && !_controllers.Contains(value))
                {
                    value.OnDeviceStateChanged += Controller_OnDeviceStateChanged;
                    _controllers.Add(value);
                    ControllerAdded?.Invoke(this, new DataEventArgs<Controller>(value));
                }

                // The same args object, with the old and new focus, goes to both events, and
                // Changing subscribers still see the old value in FocusedController.
                var changeArgs = new ValueChangedEventArgs<Controller?>(_focusedController, value);
                FocusedControllerChanging?.Invoke(this, changeArgs);
                _focusedController = value;
                FocusedControllerChanged?.Invoke(this, changeArgs);
            }
        }
    }

    public void AddControllerInstance(Controller controller)
    {
        lock (_lock)
        {
            if (_controllers.Contains(controller))
                return;

            controller.OnDeviceStateChanged += Controller_OnDeviceStateChanged;
            _controllers.Add(controller);

            // The controller is already in the list, so the setter does not add it again. When
            // nothing had focus, the focus events therefore fire before ControllerAdded.
            if (FocusedController == null)
                FocusedController = controller;

            ControllerAdded?.Invoke(this, new DataEventArgs<Controller>(controller));
        }
    }

    public void RemoveControllerInstance(Controller controller)
    {
        lock (_lock)
        {
            if (!_controllers.Contains(controller))
                return;

            controller.OnDeviceStateChanged -= Controller_OnDeviceStateChanged;
            _controllers.Remove(controller);

            // Focus moves to the first remaining controller, or to null when the list is now
            // empty, before ControllerRemoved is raised.
            if (_focusedController == controller)
            {
                FocusedController = _controllers.FirstOrDefault();
            }

            ControllerRemoved?.Invoke(this, new DataEventArgs<Controller>(controller));
        }
    }

    public Controller GetAvailableController()
    {
        Controller stub;
        lock (_lock)
        {
            // Reuses the first tracked controller that is neither connected nor connecting. For
            // example, a disconnected entry left after a session ends is handed out again instead
            // of a new one being created.
            stub = _controllers.FirstOrDefault(c => !c.IsConnected && c.State != DeviceState.Connecting);

            if (stub == null)
            {
                // A new controller is created only when no such entry exists, and it is registered
                // the same way as in AddControllerInstance.
                var controller = new Controller();
                controller.OnDeviceStateChanged += Controller_OnDeviceStateChanged;
                _controllers.Add(controller);

                if (FocusedController == null)
                {
                    FocusedController = controller;
                }

                ControllerAdded?.Invoke(this, new DataEventArgs<Controller>(controller));
                stub = controller;
            }
        }

        return stub;
    }

    /// <summary>
    /// Worked cases for the filter below: Connecting to Ready and Disconnected to Ready pass with
    /// connected true. Any change to Disconnected passes with connected false. A change such as
    /// Ready to Connecting returns with no effect.
    /// </summary>
    private void Controller_OnDeviceStateChanged(object? sender, ValueChangedEventArgs<DeviceState> e)
    {
        // These locals carry what was read under the lock to the work done after it is released.
        Controller controller;
        IWindowManagerService wms;
        bool connected;
        string hostname;
        lock (_lock)
        {
            // Announce connections reached from Connecting or Idle, and every transition to Idle.
            if (!(e.NewValue == DeviceState.Ready
                  && e.OldValue is DeviceState.Connecting or DeviceState.Disconnected)
                && e.NewValue != DeviceState.Disconnected)
                return;
            controller = sender as Controller ?? throw new Exception("Programming Logic error");
            // Past the filter the new state is either Ready or Disconnected, so this is true
            // exactly for Ready.
            connected = e.NewValue != DeviceState.Disconnected;
            hostname = controller.HostName;

            // Broadcast outside the lock to avoid lock-order inversions with receivers.
        }
        // The video window is opened only for connections and only when the user preference asks
        // for it. The message below is sent either way.
        if (connected &&
            Context.Instance.ApplicationSettings.UserPreferences.StartVideoOnConnect)
        {
            wms = Lib.Host.Services.GetRequiredService<IWindowManagerService>();
            // This callback can run on a controller worker thread, while the video window
            // must be opened on the UI thread.
            DispatcherQueue dq = Lib.AppDispatcherQueue;
            if (dq.HasThreadAccess)
            {
                TryOpenVideoWindow(wms, controller);
            }
            else
            {
                dq.TryEnqueue(() => TryOpenVideoWindow(wms, controller));
            }
        }
        var messenger = Lib.Host.Services.GetRequiredService<IMessenger>();
        // The synchronous IMessenger send and any receiver work execute without holding _lock.
        LogManager.GetLogger().Info($"Sending ControllerConnectionChangedMessage({hostname}, connected={connected}");
        // When the window was queued to the UI thread, this can reach receivers before the window
        // opens.
        messenger.Send(new ControllerConnectionChangedMessage(controller, connected));
    }

    /// <summary>
    /// Skips a controller that already has a Video window, and logs instead of throwing. When
    /// called directly, a failure therefore never stops the connection message from being sent.
    /// </summary>
    private static void TryOpenVideoWindow(IWindowManagerService wms, Controller controller)
    {
        try
        {
            if (!wms.IsWindowOpen("Video", controller))
            {
                wms.ShowModeless<VideoPageViewModel>("Video", controller);
            }
        }
        catch (Exception ex)
        {
            LogManager.GetLogger().Warn($"Auto-start video failed: {ex.Message}");
        }
    }

    public void Dispose()
    {
        lock (_lock)
        {
            // Iterates over a copy because the loop removes from _controllers. Each controller is
            // unsubscribed and then reported through ControllerRemoved.
            foreach (var controller in _controllers.ToArray())
            {
                controller.OnDeviceStateChanged -= Controller_OnDeviceStateChanged;
                _controllers.Remove(controller);
                ControllerRemoved?.Invoke(this, new DataEventArgs<Controller>(controller));
            }
        }
    }


}
