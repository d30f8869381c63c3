/*
 * Tracks the agent's LR connections and ties them to one shared keyboard hook. Connect builds a
 * connection through the connection factory. ConnectDlg builds one from a controller that the user
 * connects on a modal Connect page. Both paths go through the registry's Reserve, Publish and
 * Complete steps, which enforce unique handles, addresses and serials. Connections that the
 * registry hands back are disposed here, outside its lock. The hook is turned on when the registry
 * goes from empty to one connection, and off when it empties again or on DisconnectAll, with every
 * hook change run on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.WinUI;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.UI11.Pages;
using AlbeNex.LR.Api.Grpc;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Services.KeyHooks;
using AlbeNex.LR.UI11.Utils;

namespace AlbeNex.LR.LrAgentLib;

internal class ConnectionManager : IConnectionManager, IConnectionResolver
{
    public event EventHandler<DataEventArgs<LrConnection>>? OnLrConnected;

    /// <summary>
    /// Default user interaction mode applied to new connections and to ConnectDlg-created connections.
    /// </summary>
    private volatile UserInteractionMode _defaultUserInteractionMode;

    /// <summary>
    /// The field is volatile, so threads that call Connect read the latest value without a lock.
    /// The value is copied into each connection when it is created, and nothing here pushes later
    /// changes to connections that already exist.
    /// </summary>
    public UserInteractionMode DefaultUserInteractionMode
    {
        get => _defaultUserInteractionMode;
        set => _defaultUserInteractionMode = value;
    }

    private readonly ConnectionRegistry _registry;
    private readonly ILrConnectionFactory _connectionFactory;
    /// <summary>
    /// When the constructor gets null for these, they fall back to this class's own hook methods,
    /// to a real KeyboardHookClr, and to a window-manager activation source.
    /// </summary>
    private readonly Action _activateKeyboardHook;
    private readonly Action _deactivateKeyboardHook;
    private readonly Action _stopAcceptingKeyboardInput;
    private readonly Func<IKeyboardHookClr> _keyboardHookFactory;
    private readonly Func<IControllerWindowActivationSource> _controllerWindowActivationSourceFactory;
    /// <summary>
    /// Every hook activation, deactivation and target change is routed through this invoker. The
    /// default runs the action at once on the UI thread or queues it there.
    /// </summary>
    private readonly Action<Action> _invokeOnUiThread;
    /// <summary>
    /// Both are created lazily on the UI thread at the first activation. The hook is kept and
    /// reused after deactivation, while the activation source is disposed and set back to null.
    /// </summary>
    private IKeyboardHookClr? _keyboardHook;
    private IControllerWindowActivationSource? _controllerWindowActivationSource;

    /// <summary>
    /// Uses the shared MonitorControllerFactory, so every controller created through Connect is
    /// registered with the controller monitor service.
    /// </summary>
    public ConnectionManager()
        : this(new LrConnectionFactory(MonitorControllerFactory.Instance))
    {
    }

    internal ConnectionManager(
        ILrConnectionFactory connectionFactory,
        Action? activateKeyboardHook = null,
        Action? deactivateKeyboardHook = null,
        Action? stopAcceptingKeyboardInput = null,
        Func<ulong>? handleCandidate = null,
        Func<IKeyboardHookClr>? keyboardHookFactory = null,
        Func<IControllerWindowActivationSource>? controllerWindowActivationSourceFactory = null,
        Action<Action>? invokeOnUiThread = null)
    {
        _connectionFactory = connectionFactory ?? throw new ArgumentNullException(nameof(connectionFactory));
        _activateKeyboardHook = activateKeyboardHook ?? ActivateKeyboardHook;
        _deactivateKeyboardHook = deactivateKeyboardHook ?? DeactivateKeyboardHook;
        _stopAcceptingKeyboardInput = stopAcceptingKeyboardInput ?? StopAcceptingKeyboardInput;
        _keyboardHookFactory = keyboardHookFactory ?? (() => new KeyboardHookClr(false));
        _controllerWindowActivationSourceFactory = controllerWindowActivationSourceFactory
            ?? (() => new WindowManagerControllerWindowActivationSource(Lib.Services.GetRequiredService<IWindowManagerService>()));
        _invokeOnUiThread = invokeOnUiThread
            ?? ((action) => Lib.AppDispatcherQueue.TryRunOrEnqueue(action));
        // The default handle candidate is the current local time packed by ToBinary and cast to
        // ulong. The registry probes upward from it until it finds a free handle.
        _registry = new ConnectionRegistry(
            handleCandidate ?? (() => (ulong)DateTime.Now.ToBinary()));
    }

    public ulong Connect(
        string lr,
        string client,
        LrConnectionType desiredType,
        CancellationToken cancellationToken = default)
    {
        LrConnection? connection = null;
        ConnectionReservation? reservation = null;
        var published = false;

        try
        {
            // Disconnected connections are purged first, so their addresses and serials are free
            // again before the new address is reserved.
            DisposeConnections(_registry.RemoveDisconnectedConnections());

            // Reserve claims the address and a handle, links the caller's token into a new source,
            // and may return this client's earlier disconnected connection to the same address.
            // Disposing that connection happens here, outside the registry lock.
            reservation = _registry.Reserve(lr, client, desiredType, cancellationToken);
            DisposeConnection(reservation.DisconnectedConnection, false);
            connection = _connectionFactory.Create(reservation.Address, client, desiredType);
            connection.UserInteractionMode = DefaultUserInteractionMode;
            connection.LrHandle = reservation.Handle;
            // Connecting with the reservation's token lets DisconnectAll cancel an attempt that is
            // still in progress.
            connection.Connect(reservation.Cancellation.Token);

            // Publish throws if the device serial is already connected. The flag is set only
            // afterwards, so cleanup knows whether the connection must also be removed from the
            // registry.
            _registry.Publish(reservation, connection, connection.DeviceSerialNumber, out var becameNonEmpty);
            published = true;

            LogManager.GetLogger().Info($"Created connection to {connection.Address} with handle {connection.LrHandle}");
            // This is true only for the publish that took the registry from zero to one
            // connection, so the hook is activated once per empty-to-busy transition.
            if (becameNonEmpty)
            {
                _activateKeyboardHook();
            }
            NotifyConnectionCreated(connection);

            return connection.LrHandle;
        }
        catch (LrAgentException)
        {
            // An LrAgentException keeps its own error code. Any other failure is wrapped below as
            // UnableToConnect.
            CleanupFailedConnection(connection, published);
            throw;
        }
        catch (Exception ex)
        {
            CleanupFailedConnection(connection, published);
            throw new LrAgentException(ex, LrErrorCode.UnableToConnect);
        }
        finally
        {
            if (reservation is not null)
            {
                // Complete must run on every path. It drops the pending entry, releases the handle
                // and address when nothing was published, and signals the completion that
                // DisconnectAll waits on.
                _registry.Complete(reservation, published);
            }
        }
    }

    public ulong ConnectDlg(string client, LrConnectionType desiredType, nint? clientHwnd = null)
    {
        // If the caller is already on the UI thread, we can execute synchronously.
        // Otherwise, enqueue to the UI thread and block until complete.
        if (!Lib.AppDispatcherQueue.HasThreadAccess)
        {
            // 0 is returned when the dialog is cancelled or the controller did not connect. The
            // registry never issues 0 as a handle.
            ulong handle = 0;
            Lib.AppDispatcherQueue.EnqueueAsync(async () => handle = await ConnectDlgWorkerAsync(client, desiredType, clientHwnd)).Wait();
            return handle;
        }
        return ConnectDlgWorkerAsync(client, desiredType, clientHwnd).Result;
    }

    private async Task<ulong> ConnectDlgWorkerAsync(string client, LrConnectionType desiredType, nint? clientHwnd)
    {
        DisposeConnections(_registry.RemoveDisconnectedConnections());

        var windowManager = Lib.Services.GetService<IWindowManagerService>()
            ?? throw ExceptionHelper.Log(new Exception("Improper initialization"));
        var controllerMonitor = Lib.Services.GetService<IControllerMonitorService>()
            ?? throw ExceptionHelper.Log(new Exception("Improper initialization"));
        // The candidate controller is registered with the controller monitor before the page is
        // shown. DisposeDialogController removes and disposes it again on cancel or failure.
        var candidateController = new Controller();
        controllerMonitor.AddControllerInstance(candidateController);

        try
        {
            ModalWindowHelper.BringApplicationToForeground(Lib.AppMainWindow);
            var options = new ModalDialogOptions
            {
                ShowCloseButton = false,
                ShowMinMaxButtons = false,
                AllowResize = false,
                CenterOnHwnd = clientHwnd
            };
            var success = await windowManager.ShowModalPageAsync<ConnectPage, bool>(
                Lib.AppMainWindow, "Connect", options, candidateController);
            if (!success || !candidateController.IsConnected)
            {
                DisposeDialogController(controllerMonitor, candidateController);
                return 0;
            }

            // The connection wraps the controller the dialog already connected, so no factory call
            // and no Connect step are needed.
            var connection = new LrConnection(candidateController, client, desiredType)
            {
                UserInteractionMode = DefaultUserInteractionMode
            };
            ConnectionReservation? reservation = null;
            var published = false;

            try
            {
                // The reservation still enforces address, type and serial uniqueness. There is
                // nothing left to cancel, so an unlinked token is used.
                reservation = _registry.Reserve(connection.Address, client, desiredType, CancellationToken.None);
                DisposeConnection(reservation.DisconnectedConnection, false);
                _registry.Publish(
                    reservation,
                    connection,
                    connection.DeviceSerialNumber,
                    out var becameNonEmpty);
                published = true;

                var handle = connection.LrHandle;
                LogManager.GetLogger().Info($"Created connection to {connection.Address} with handle {handle}");

                if (becameNonEmpty)
                {
                    _activateKeyboardHook();
                }
                NotifyConnectionCreated(connection);

                return handle;
            }
            catch
            {
                // This covers a failed Publish. While published is false, the connection is only
                // disposed, and the outer catch then releases the dialog controller.
                CleanupFailedConnection(connection, published);
                throw;
            }
            finally
            {
                if (reservation is not null)
                {
                    _registry.Complete(reservation, published);
                }
            }
        }
        catch
        {
            DisposeDialogController(controllerMonitor, candidateController);
            throw;
        }
    }

    /// <summary>
    /// Throws LrAgentException for an unknown or already removed handle, while TryGetConnection
    /// returns null instead.
    /// </summary>
    public LrConnection GetConnection(ulong id) => _registry.Get(id);

    public LrConnection? TryGetConnection(ulong id) => _registry.TryGet(id);

    /// <summary>
    /// Each read returns a new array copied under the registry lock, so callers can enumerate it
    /// while connections change.
    /// </summary>
    public IReadOnlyCollection<LrConnection> Connections => _registry.Snapshot();

    /// <summary>
    /// Both a client-side disconnect and an explicit disconnect take the same path, which also
    /// turns the hook off when the last connection goes.
    /// </summary>
    public void OnClientDisconnect(ulong lrHandle) => CloseConnection(lrHandle);

    public void DisconnectConnection(ulong lrHandle) => CloseConnection(lrHandle);

    public void SetKeyboardTarget(ulong? lrHandle)
    {
        // The lookup runs on the calling thread and only the hook update is queued to the UI
        // thread. A null or unknown handle clears the active controller, and nothing happens if
        // the hook was never created.
        var controller = lrHandle is { } handle ? _registry.TryGet(handle)?.Controller : null;
        _invokeOnUiThread(() => _keyboardHook?.SetActiveController(controller));
    }

    public void DisconnectAll()
    {
        // After BeginShutdown, every Reserve and Publish throws. All published connections are
        // already out of the registry, but pending attempts stay listed until their Complete runs.
        var shutdown = _registry.BeginShutdown();

        foreach (var pending in shutdown.PendingConnections)
        {
            try
            {
                // Each pending attempt gets a cancel request even if an earlier Cancel threw,
                // because failures are dismissed one by one.
                pending.Cancellation?.Cancel();
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(
                    ex,
                    "Unable to cancel a pending LrAgent connection during shutdown.");
            }
        }

        foreach (var pending in shutdown.PendingConnections)
        {
            // Blocks until every pending Connect or ConnectDlg has run Complete. Their Publish
            // calls fail with the shutdown error, so they dispose their own connections.
            pending.Completion.Task.GetAwaiter().GetResult();
        }

        // Input is stopped before the connections are disposed and the hook is deactivated after,
        // and only when at least one connection existed.
        var hadConnections = shutdown.Connections.Count > 0;
        if (hadConnections)
        {
            _stopAcceptingKeyboardInput();
        }

        foreach (var connection in shutdown.Connections)
        {
            DisposeConnection(connection, false);
        }

        if (hadConnections)
        {
            _deactivateKeyboardHook();
        }
    }

    private void CloseConnection(ulong lrHandle)
    {
        // Remove returns null for an unknown handle and then reports becameEmpty as false, so a
        // repeated close does not touch the hook.
        var connection = _registry.Remove(lrHandle, out var becameEmpty);

        DisposeConnection(connection, becameEmpty);
    }

    private void CleanupFailedConnection(LrConnection? connection, bool published)
    {
        if (connection is null)
        {
            return;
        }

        // An unpublished connection is unknown to the registry and is just disposed. A published
        // one is removed by handle, which may turn the hook off if it was the last.
        if (!published)
        {
            DisposeConnection(connection, false);
            return;
        }

        CloseConnection(connection.LrHandle);
    }

    private void DisposeConnection(LrConnection? connection, bool deactivateHook)
    {
        // The order is: stop keyboard input, dispose the connection, then deactivate the hook. The
        // deactivation sits in finally, so the hook goes off even when Dispose throws or the
        // connection is null.
        try
        {
            if (deactivateHook)
            {
                _stopAcceptingKeyboardInput();
            }

            if (connection is null)
            {
                return;
            }

            connection.Dispose();
        }
        finally
        {
            if (deactivateHook)
            {
                _deactivateKeyboardHook();
            }
        }
    }

    private void DisposeConnections(IEnumerable<LrConnection> connections)
    {
        foreach (var connection in connections)
        {
            DisposeConnection(connection, false);
        }
    }

    private void NotifyConnectionCreated(LrConnection connection)
    {
        // Exceptions from subscribers are dismissed, so a faulty handler cannot fail a connection
        // that is already published.
        try
        {
            OnLrConnected?.Invoke(this, new DataEventArgs<LrConnection>(connection));
        }
        catch (Exception ex)
        {
            ExceptionHelper.Dismiss(ex, "Dismissing Exception");
        }
    }

    private void ActivateKeyboardHook() =>
        _invokeOnUiThread(ActivateKeyboardHookOnUiThread);

    private void ActivateKeyboardHookOnUiThread()
    {
        _keyboardHook ??= _keyboardHookFactory();
        // Each activation clears the target, so no connection receives keys until a controller
        // window is activated or SetKeyboardTarget picks one.
        _keyboardHook.SetActiveController(null);
        _keyboardHook.HookMask = KeyboardHookFlags.MASK_HOOK;
        _keyboardHook.Enabled = true;
        _keyboardHook.Enable();
        // The activation source is subscribed only once per activation cycle, which avoids
        // duplicate handlers when activation repeats.
        if (_controllerWindowActivationSource is null)
        {
            _controllerWindowActivationSource = _controllerWindowActivationSourceFactory();
            _controllerWindowActivationSource.ControllerWindowActivated +=
                ControllerWindowActivated;
        }
    }

    private void DeactivateKeyboardHook() =>
        _invokeOnUiThread(DeactivateKeyboardHookOnUiThread);

    private void DeactivateKeyboardHookOnUiThread()
    {
        // The hook object is kept so the next activation reuses it. Only the activation source is
        // released, so a fresh one is created next time.
        if (_keyboardHook is null) { return; }
        _keyboardHook.Enabled = false;
        _keyboardHook.Disable();
        if (_controllerWindowActivationSource is not null)
        {
            _controllerWindowActivationSource.ControllerWindowActivated -=
                ControllerWindowActivated;
            _controllerWindowActivationSource.Dispose();
            _controllerWindowActivationSource = null;
        }
    }

    private void StopAcceptingKeyboardInput()
    {
        _keyboardHook?.SetAcceptingInput(false);
    }

    private void ControllerWindowActivated(Controller controller)
    {
        // Matching is by reference on the controller. Activating a window whose controller belongs
        // to no registered connection, such as a dialog candidate, clears the keyboard target.
        var activeConnection = _registry.Snapshot().FirstOrDefault(connection =>
            ReferenceEquals(connection.Controller, controller));
        SetKeyboardTarget(activeConnection?.LrHandle);
    }

    /// <summary>
    /// Reverses the registration done before the Connect page was shown.
    /// </summary>
    private static void DisposeDialogController(IControllerMonitorService controllerMonitor, Controller controller)
    {
        controllerMonitor.RemoveControllerInstance(controller);
        controller.Dispose();
    }
}
