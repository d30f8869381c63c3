/*
 * Serves the LrAgent gRPC API by routing each call to an LrConnection found by its numeric handle.
 * Most calls go through InvokeUnary or InvokeStream, which open a logging scope, push the call's
 * cancellation token and turn any exception into ErrorCode and ErrorMessage through FillErrorInfo.
 * Connect holds a long-lived server stream: it opens a connection, subscribes to notification,
 * modeless-window and target-settings events, and then sends one status response per polling tick
 * until the client cancels or the device reports Disconnected. Settings calls read and write the
 * application settings tree. The "about" and "userlevel" pages can be shown without a connection.
 * A small set of helpers turns the device diagnostics report into readable per-test status lines.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using Grpc.Core;
using System.Threading;
using AlbeNex.LR.Api.Grpc;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Pages;
using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.WinUI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;

namespace AlbeNex.LR.LrAgentLib;


/// <summary>
/// Each dependency is either injected through a constructor or resolved lazily on first use, so the
/// parameterless constructor still gives a working service.
/// </summary>
class LrAgentImpl : LrAgent.LrAgentBase
{
    /// <summary>
    /// Not readonly because the ConnectionManager property caches the service-provider instance
    /// here on first access.
    /// </summary>
    private IConnectionManager _connectionManager;
    /// <summary>
    /// When set, handle lookups use this resolver instead of the connection manager; the
    /// constructor that takes a manager stores that same manager here.
    /// </summary>
    private readonly IConnectionResolver _connectionResolver;
    private readonly IConnectStreamEnvironment _connectStreamEnvironment;

    public LrAgentImpl()
    {
    }

    internal LrAgentImpl(IConnectionResolver connectionResolver)
    {
        _connectionResolver = connectionResolver ?? throw new ArgumentNullException(nameof(connectionResolver));
    }

    internal LrAgentImpl(IConnectionManager connectionManager)
    {
        _connectionManager = connectionManager ?? throw new ArgumentNullException(nameof(connectionManager));
        _connectionResolver = connectionManager;
    }

    internal LrAgentImpl(IConnectionManager connectionManager, IConnectStreamEnvironment connectStreamEnvironment)
        : this(connectionManager)
    {
        _connectStreamEnvironment = connectStreamEnvironment ?? throw new ArgumentNullException(nameof(connectStreamEnvironment));
    }

    /// <summary>
    /// Resolves the concrete ConnectionManager from Lib.Services once and reuses it. Connect,
    /// Disconnect and the default interaction mode always go through this property, even when a
    /// separate resolver was injected.
    /// </summary>
    private IConnectionManager ConnectionManager => _connectionManager ??= Lib.Services.GetRequiredService<ConnectionManager>();

    /// <summary>
    /// Handle lookups for InvokeUnary, InvokeStream and HasActiveConnection prefer the injected
    /// resolver and otherwise fall back to the connection manager.
    /// </summary>
    private IConnectionResolver ConnectionResolver => _connectionResolver ?? ConnectionManager;

    /// <summary>
    /// Without an injected environment, the shared LrAgentConnectStreamEnvironment.Instance
    /// supplies notifications, the window manager and the target catalog.
    /// </summary>
    private IConnectStreamEnvironment ConnectStreamEnvironment => _connectStreamEnvironment ?? LrAgentConnectStreamEnvironment.Instance;

    private LrConnection GetConnection(ulong id)
    {
        return ConnectionResolver.GetConnection(id);
    }

    private LrConnection? TryGetConnection(ulong id)
    {
        return ConnectionResolver.TryGetConnection(id);
    }


    /// <summary>
    /// Runs for the whole client session. If anything fails, one final response carries the error,
    /// Status Disconnected and LrHandle 0. The finally block always detaches every handler it
    /// attached and reports the client disconnect for any connection that was established.
    /// </summary>
    public override async Task Connect(ConnectRequest request, IServerStreamWriter<ConnectResponse> responseStream,
        ServerCallContext context)
    {
        LrConnection? connection = null;
        // A single response object is reused for every tick; on each tick, fields that are not due
        // are set to null so they are left out of that message.
        ConnectResponse? resp = new ConnectResponse();
        // The event handlers run on other threads and only enqueue here; the stream loop drains
        // both queues into each response.
        var notificationQueue = new ConcurrentQueue<NotificationItem>();
        var modelessDialogQueue = new ConcurrentQueue<ModelessDialogEvent>();
        EventHandler<NotificationEventArgs>? notificationHandler = null;
        EventHandler<ModelessWindowEventArgs>? modelessWindowHandler = null;
        IWindowManagerService? windowManagerService = null;
        EventHandler<ConfigEntryChangedEventArgs>? targetSettingsChangedHandler = null;

        try
        {
            string ipAddress;
            // Auto-connect needs the user preference enabled and a non-blank stored address;
            // otherwise the call fails before any connection attempt.
            if (request.AutoConnect)
            {
                if (Context.Instance.ApplicationSettings.UserPreferences.AllowAutoConnect == false)
                    throw new LrAgentException("AutoConnect not enabled", LrErrorCode.UnableToConnect);
                ipAddress = Context.Instance.ApplicationSettings.UserPreferences.LastConnectionAddress;
                if (string.IsNullOrWhiteSpace(ipAddress))
                    throw new LrAgentException(
                        "No previous connection address available for auto-connect. Connect manually first.",
                        LrErrorCode.UnknownParameter);
            }
            else
                ipAddress = request.IpAddress;

            // A ClientHwnd of 0 means the client gave no window, so the dialog gets no owner hint.
            IntPtr? clientHwnd = request.ClientHwnd != 0 ? (IntPtr)request.ClientHwnd : null;

            // The GUI path lets the user pick the device in a dialog and ignores the address
            // worked out above; the direct path connects to that address and can be cancelled by
            // the call's token.
            resp.LrHandle = request.UseGui
                ? ConnectionManager.ConnectDlg(context.Peer, request.ConnectionType, clientHwnd)
                : ConnectionManager.Connect(ipAddress, context.Peer, request.ConnectionType, context.CancellationToken);

            // A zero handle from either path means no connection was made and is reported as
            // UnableToConnect.
            if (resp.LrHandle == 0)
                throw new LrAgentException("Connection dialog cancelled", LrErrorCode.UnableToConnect);

            // Looked up here so that the catch and finally blocks can see the connection once it
            // exists.
            connection = ConnectionManager.GetConnection(resp.LrHandle);

            // Declared with using var, so the log scope stays open until the try block ends and
            // covers the whole polling loop.
            using var connectScope = LogManager.BeginScope(
                connection.LrHandle.ToString(), connection.Address, "Connect", Guid.NewGuid().ToString("N"));

            // In the GUI path the request address may be empty, so the address reported to the
            // client comes from the chosen connection.
            if (request.UseGui)
                ipAddress = connection.Address;

            var connectionInfo = new ConnectionData()
            {
                ConnectionType = connection.ConnectionType,
                HostName       = connection.HostName,
                IpAddress      = ipAddress,
                FwVersion      = connection.FirmwareVersion,
                SwVersion      = string.Join(' ', ClrNetInfo.VersionInfo, ClrNetInfo.BuildDetails)
            };
            // Built once and refreshed in place on each tick, so the stream reuses the same
            // position message.
            var positionInfo    = ProtoHelpers.FromGeomAer(connection.CurrentPosition);
            var environmentInfo = new EnvironmentData();
            var spectrumInfo    = new SpectrumData();

            // Each tick waits at least this long before building a response, so the counter-based
            // rates below are lower bounds, such as connection data about once per second.
            var basePeriod = TimeSpan.FromMilliseconds(250);

            notificationHandler = (_, e) =>
                notificationQueue.Enqueue(new NotificationItem { Level = (AlbeNex.LR.Api.Grpc.NotificationLevel)e.Level, Message = e.Message });

            ConnectStreamEnvironment.SubscribeNotifications(connection, notificationHandler);

            windowManagerService = ConnectStreamEnvironment.WindowManager;

            if (windowManagerService != null)
            {
                modelessWindowHandler = (_, e) =>
                {
                    // Drops events for controllers owned by another connection. Events for this
                    // connection's controller, or for a controller that no connection owns, pass
                    // through.
                    if (!ReferenceEquals(e.Controller, connection.Controller) && ConnectionManager.Connections.Any(c => ReferenceEquals(c.Controller, e.Controller)))
                        return;
                    var kind = ModelessDialogKindFromTitle(e.Title);
                    // Only titles known to ModelessDialogKindFromTitle are forwarded; any other
                    // window is ignored.
                    if (kind == ModelessDialogKind.ModelessDialogUnspecified)
                        return;
                    modelessDialogQueue.Enqueue(new ModelessDialogEvent
                    {
                        Kind   = kind,
                        IsOpen = e.IsOpen,
                    });
                };
                windowManagerService.ModelessWindowVisibilityChanged += modelessWindowHandler;
            }

            // Shared flag: set by handler, consumed by stream loop after sending one response
            int geTargetCatalogDirty = 0;
            // Rebuilds the catalog before raising the flag, so when the loop sees the flag the
            // JSON it reads is already current. Changes outside the targets subtree are ignored.
            targetSettingsChangedHandler = (_, e) =>
            {
                if (!e.Path.StartsWith("Application/Targets/"))
                    return;
                ConnectStreamEnvironment.InitializeGeTargetCatalog();
                Interlocked.Exchange(ref geTargetCatalogDirty, 1);
            };
            ConnectStreamEnvironment.TargetSettingsChanged += targetSettingsChangedHandler;

            // Starts at -1 so that the first tick runs with counter 0, which is divisible by every
            // period below; the first response therefore carries all the optional sections.
            int counter = -1;
            while (context.CancellationToken.IsCancellationRequested == false)
            {
                counter++;

                try
                {
                    // Cancellation during the wait ends the loop normally, without going through
                    // the catch, so a client that cancels gets no error response.
                    await Task.Delay(basePeriod, context.CancellationToken);
                }
                catch (OperationCanceledException) when (context.CancellationToken.IsCancellationRequested)
                {
                    break;
                }
                // Sent on ticks 0, 4, 8 and so on.
                resp.ConnectionData = (counter % 4) == 0 ? connectionInfo : null;
                // On counter 0 the short-circuit skips the exchange, so a flag raised before the
                // first tick stays set and the catalog is sent again on the next tick. When not
                // sent, the field is the empty string rather than null.
                resp.GeTargetCatalog = counter == 0 ||
                                       Interlocked.Exchange(ref geTargetCatalogDirty, 0) == 1
                    ? ConnectStreamEnvironment.GeTargetCatalogJson
                    : string.Empty;

                // Any integer modulo 1 is 0, so the position is refreshed and sent on every tick.
                if ((counter % 1) == 0)
                {
                    ProtoHelpers.FromGeomAer(positionInfo, connection.CurrentPosition);
                    resp.Position = positionInfo;
                }
                else
                    resp.Position = null;

                // Environment values go out every 20th tick, about every 5 seconds at the base
                // period. The dictionary is cleared first so it holds exactly these six keys, and
                // the inclination entries are always NaN.
                if ((counter % 20) == 0)
                {
                    var environment = connection.CurrentEnvironment;
                    environmentInfo.Data.Clear();
                    environmentInfo.Data["Pressure"]         = environment.GetCurrentSensorValue("Pressure");
                    environmentInfo.Data["Temperature"]      = environment.GetCurrentSensorValue("Temperature");
                    environmentInfo.Data["Head"]             = environment.GetCurrentSensorValue("Head");
                    environmentInfo.Data["Humidity"]         = environment.GetCurrentSensorValue("Humidity");
                    environmentInfo.Data["InclinationPitch"] = double.NaN;
                    environmentInfo.Data["InclinationRoll"]  = double.NaN;
                    resp.Environment = environmentInfo;
                }
                else
                    resp.Environment = null;

                // The same SpectrumData instance, created empty above, is attached every 8th tick.
                resp.Spectrum    = (counter % 8) == 0 ? spectrumInfo : null;

                // Diagnostics are queried on every tick, so each response carries a full four-test
                // status.
                var diagReport = connection.QueryDiagnostics();
                resp.DiagnosticsStatus = BuildDiagnosticsStatus(diagReport);

                resp.Status = connection.Status;

                // Notifications are cleared before draining, so each one is sent in exactly one
                // response even though the response object is reused.
                resp.Notifications.Clear();
                while (notificationQueue.TryDequeue(out NotificationItem nextNotification))
                    resp.Notifications.Add(nextNotification);

                resp.ModelessDialogEvents.Clear();
                while (modelessDialogQueue.TryDequeue(out ModelessDialogEvent nextModeless))
                    resp.ModelessDialogEvents.Add(nextModeless);

                await responseStream.WriteAsync(resp);

                // Checked after writing, so the client receives the Disconnected status once
                // before the stream ends.
                if (connection.Status == LrStatus.Disconnected)
                    break;
            }
        }
        catch (Exception ex)
        {
            var connectionDescription = connection == null
                ? "before a connection was established"
                : $"for {connection.Address} with handle {connection.LrHandle}";

            LogManager.GetLogger().Error($"Connect stream failed {connectionDescription}.", ex);

            // The response may still hold the last tick's data; only the error fields, Status and
            // LrHandle are overwritten.
            FillErrorInfo(resp, ex);

            resp.Status  = LrStatus.Disconnected;
            resp.LrHandle = 0;

            // A failure while writing to the stream also lands in this catch, so this second write
            // can fail as well and is swallowed.
            if (!context.CancellationToken.IsCancellationRequested)
            {
                try
                {
                    await responseStream.WriteAsync(resp);
                }
                catch (Exception)
                {
                    // ignored - client may have already disconnected
                }
            }
        }
        finally
        {
            // Each handler is detached only if it was created, since the failure may have happened
            // before any of them was set up.
            if (connection != null && notificationHandler != null)
                ConnectStreamEnvironment.UnsubscribeNotifications(connection, notificationHandler);
            if (windowManagerService != null && modelessWindowHandler != null)
                windowManagerService.ModelessWindowVisibilityChanged -= modelessWindowHandler;
            if (targetSettingsChangedHandler != null)
                ConnectStreamEnvironment.TargetSettingsChanged -= targetSettingsChangedHandler;

            if (connection != null)
            {
                try
                {
                    // Runs on every exit once a connection exists, including a normal end after
                    // cancellation or a Disconnected status.
                    ConnectionManager.OnClientDisconnect(connection.LrHandle);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
    }

    public override Task<GetPositionResponse> GetPosition(GetPositionRequest request, ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(GetPosition),
            static (LrConnection connection, GetPositionRequest req, ref GetPositionResponse response) =>
            {
                connection.GetPosition(req, ref response);
            });
    }

    public override Task<DisconnectResponse> Disconnect(DisconnectRequest request, ServerCallContext context)
    {
        // Unlike InvokeUnary, any exception here maps to InternalError, whatever its type, and no
        // connection lookup happens first.
        var response = new DisconnectResponse { LrHandle = request.LrHandle };

        try
        {
            ConnectionManager.DisconnectConnection(request.LrHandle);
            response.ErrorCode = LrErrorCode.Success;
        }
        catch (Exception ex)
        {
            response.ErrorCode = LrErrorCode.InternalError;
            response.ErrorMessage = ex.Message;
        }

        return Task.FromResult(response);
    }

    public override Task<StopResponse> Stop(StopRequest request, ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(Stop),
            static (LrConnection connection, StopRequest req, ref StopResponse response) =>
            {
                connection.Stop(req, ref response);
            });
    }

    public override Task<SetPositionResponse> SetPosition(SetPositionRequest request, ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(SetPosition),
            static (LrConnection connection, SetPositionRequest req, ref SetPositionResponse response) =>
            {
                connection.SetPosition(req, ref response);
            });
    }

    public override Task<MoveIncrementResponse> MoveIncrement(MoveIncrementRequest request, ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(MoveIncrement),
            static (LrConnection connection, MoveIncrementRequest req, ref MoveIncrementResponse response) =>
            {
                connection.MoveIncrement(req, ref response);
            });
    }

    public override Task<MeasureMatteSphereResponse> MeasureMatteSphere(MeasureMatteSphereRequest request,
        ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(MeasureMatteSphere),
            static (LrConnection connection, MeasureMatteSphereRequest req, ref MeasureMatteSphereResponse response) =>
            {
                connection.MeasureMatteSphere(req, ref response);
            });
    }

    public override Task<MeasureTrihedralResponse> MeasureTrihedral(MeasureTrihedralRequest request,
        ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(MeasureTrihedral),
            static (LrConnection connection, MeasureTrihedralRequest req, ref MeasureTrihedralResponse response) =>
            {
                connection.MeasureTrihedral(req, ref response);
            });
    }

    public override Task<AutoFocusResponse> AutoFocus(AutoFocusRequest request, ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(AutoFocus),
            static (LrConnection connection, AutoFocusRequest req, ref AutoFocusResponse response) =>
            {
                connection.AutoFocus(req, ref response);
            });
    }

    public override Task ScanPath(ScanPathRequest request, IServerStreamWriter<ScanPathResponse> responseStream,
        ServerCallContext context)
    {
        return InvokeStream(request, request.LrHandle, context, nameof(ScanPath), responseStream,
            static (LrConnection connection, ScanPathRequest req, IServerStreamWriter<ScanPathResponse> stream) =>
            {
                connection.ScanPath(req, stream);
            });
    }

    public override Task<OptimizeGeTargetsResponse> OptimizeGeTargets(OptimizeGeTargetsRequest request,
        ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(OptimizeGeTargets),
            static (LrConnection connection, OptimizeGeTargetsRequest req, ref OptimizeGeTargetsResponse response) =>
            {
                connection.OptimizeGeTargets(req, ref response);
            });
    }

    public override Task MeasureGeTargets(MeasureGeTargetsRequest request,
        IServerStreamWriter<MeasureGeTargetsResponse> responseStream, ServerCallContext context)
    {
        return InvokeStream(request, request.LrHandle, context, nameof(MeasureGeTargets), responseStream,
            static (LrConnection connection, MeasureGeTargetsRequest req, IServerStreamWriter<MeasureGeTargetsResponse> stream) =>
            {
                connection.MeasureGeTargets(req, stream);
            });
    }

    public override Task<IsUiElementShownResponse> IsUiElementShown(IsUiElementShownRequest request,
        ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(IsUiElementShown),
            static (LrConnection connection, IsUiElementShownRequest req, ref IsUiElementShownResponse response) =>
            {
                connection.IsUiElementShown(req, ref response);
            });
    }

    public override Task<CaptureVideoFrameResponse> CaptureVideoFrame(CaptureVideoFrameRequest request,
        ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(CaptureVideoFrame),
            static (LrConnection connection, CaptureVideoFrameRequest req, ref CaptureVideoFrameResponse response) =>
            {
                connection.CaptureVideoFrame(req, ref response);
            });
    }

    public override Task<SetDisplayFormatResponse> SetDisplayFormat(SetDisplayFormatRequest request,
        ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(SetDisplayFormat),
            static (LrConnection connection, SetDisplayFormatRequest req, ref SetDisplayFormatResponse response) =>
            {
                connection.SetDisplayFormat(req, ref response);
            });
    }

    public override Task<GetUserInteractionModeResponse> GetUserInteractionMode(
        GetUserInteractionModeRequest request, ServerCallContext context)
    {
        // Handle 0 reads the manager-wide default mode without needing a connection.
        if (request.LrHandle == 0)
        {
            return Task.FromResult(new GetUserInteractionModeResponse
            {
                Mode = ConnectionManager.DefaultUserInteractionMode,
                ErrorCode = LrErrorCode.Success
            });
        }

        return InvokeUnary(request, request.LrHandle, context, nameof(GetUserInteractionMode),
            static (LrConnection connection, GetUserInteractionModeRequest req,
                ref GetUserInteractionModeResponse response) =>
            {
                connection.GetUserInteractionMode(req, ref response);
            });
    }

    public override Task<SetUserInteractionModeResponse> SetUserInteractionMode(
        SetUserInteractionModeRequest request, ServerCallContext context)
    {
        // Handle 0 changes the manager-wide default rather than the mode of a particular
        // connection.
        if (request.LrHandle == 0)
        {
            ConnectionManager.DefaultUserInteractionMode = request.Mode;
            return Task.FromResult(new SetUserInteractionModeResponse { ErrorCode = LrErrorCode.Success });
        }

        return InvokeUnary(request, request.LrHandle, context, nameof(SetUserInteractionMode),
            static (LrConnection connection, SetUserInteractionModeRequest req,
                ref SetUserInteractionModeResponse response) =>
            {
                connection.SetUserInteractionMode(req, ref response);
            });
    }

    public override Task<GetSettingsResponse> GetSettings(GetSettingsRequest request, ServerCallContext context)
    {
        var response = new GetSettingsResponse { LrHandle = request.LrHandle };

        try
        {
            // Names are processed in order, and the first unknown name aborts the loop; settings
            // already added stay in the response next to the error code.
            foreach (string name in request.Names)
            {
                if (!Context.Instance.ApplicationSettings.Root.TryGetDescendantEntry(name, out var entry))
                    throw new LrAgentException($"Unknown application setting '{name}'.", LrErrorCode.UnknownParameter);

                response.Settings.Add(new Setting
                {
                    Name  = name,
                    Value = GetSettingValue(entry)
                });
            }

            response.ErrorCode = LrErrorCode.Success;
        }
        catch (Exception ex)
        {
            FillErrorInfo(response, ex);
        }

        return Task.FromResult(response);
    }

    public override Task<SetSettingsResponse> SetSettings(SetSettingsRequest request, ServerCallContext context)
    {
        var response = new SetSettingsResponse { LrHandle = request.LrHandle };

        try
        {
            // Each value is applied as soon as it is validated. If a later setting fails, the
            // earlier ones keep their new in-memory values, but SaveApplicationSettings is
            // skipped.
            foreach (var setting in request.Settings)
            {
                if (string.IsNullOrWhiteSpace(setting.Name) || setting.Value == null)
                    throw new LrAgentException("A setting name and typed value are required.", LrErrorCode.UnknownParameter);
                if (!Context.Instance.ApplicationSettings.Root.TryGetDescendantEntry(setting.Name, out var entry))
                    throw new LrAgentException($"Unknown application setting '{setting.Name}'.",
                        LrErrorCode.UnknownParameter);
                SetSettingValue(entry, setting.Value);
            }

            Context.Instance.SaveApplicationSettings();
            response.ErrorCode = LrErrorCode.Success;
        }
        catch (Exception ex)
        {
            FillErrorInfo(response, ex);
        }

        return Task.FromResult(response);
    }

    /// <summary>
    /// Exactly four value types are supported, each mapped to its field of the SettingValue oneof;
    /// an entry of any other type fails the whole GetSettings call.
    /// </summary>
    private static SettingValue GetSettingValue(IConfigEntry entry)
    {
        if (entry.ValueType == typeof(string))
            return new SettingValue { StringValue = entry.GetValue<string>() };
        if (entry.ValueType == typeof(double))
            return new SettingValue { DoubleValue = entry.GetValue<double>() };
        if (entry.ValueType == typeof(int))
            return new SettingValue { Int32Value = entry.GetValue<int>() };
        if (entry.ValueType == typeof(bool))
            return new SettingValue { BoolValue = entry.GetValue<bool>() };
        throw new LrAgentException($"Unsupported application setting type '{entry.ValueType.Name}'.",
            LrErrorCode.UnknownParameter);
    }

    private static void SetSettingValue(IConfigEntry entry, SettingValue value)
    {
        // The oneof case must match the entry's type exactly. For example, an Int32Value sent for
        // a double entry is not converted and falls through to the mismatch error, as does a value
        // with no case set.
        switch (value.ValueCase)
        {
            case SettingValue.ValueOneofCase.StringValue when entry.ValueType == typeof(string):
                entry.SetValue(value.StringValue);
                return;
            case SettingValue.ValueOneofCase.DoubleValue when entry.ValueType == typeof(double):
                entry.SetValue(value.DoubleValue);
                return;
            case SettingValue.ValueOneofCase.Int32Value when entry.ValueType == typeof(int):
                entry.SetValue(value.Int32Value);
                return;
            case SettingValue.ValueOneofCase.BoolValue when entry.ValueType == typeof(bool):
                entry.SetValue(value.BoolValue);
                return;
        }

        throw new LrAgentException($"Typed value does not match application setting '{entry.Path}'.",
            LrErrorCode.UnknownParameter);
    }

    /// <summary>
    /// UI names that ShowUiElement can serve without a device connection. The lookup is
    /// case-sensitive because the set uses the default string comparer.
    /// </summary>
    private static readonly HashSet<string> ConnectionlessUiElements = new()
    {
        "about",
        "userlevel"
    };

    /// <summary>
    /// Static, so it is shared by every service instance: 1 while a connectionless modal page is
    /// open, 0 otherwise.
    /// </summary>
    private static int _connectionlessModalActive;

    private static bool IsConnectionlessUiElement(string uiName) =>
        ConnectionlessUiElements.Contains(uiName);

    public override Task<ShowUiElementResponse> ShowUiElement(ShowUiElementRequest request,
        ServerCallContext context)
    {
        // With a live handle, "about" is shown by that connection. Without one it falls through to
        // the connectionless path.
        if (request.UiName == "about" && HasActiveConnection(request.LrHandle))
        {
            return InvokeUnary(request, request.LrHandle, context, nameof(ShowUiElement),
                static (LrConnection connection, ShowUiElementRequest req, ref ShowUiElementResponse response) =>
                {
                    connection.ShowUiElement(req, ref response);
                });
        }

        if (IsConnectionlessUiElement(request.UiName))
            return ShowConnectionlessUiElement(request);

        // Every other name requires a valid connection; an unknown handle turns into an error
        // response inside InvokeUnary.
        return InvokeUnary(request, request.LrHandle, context, nameof(ShowUiElement),
            static (LrConnection connection, ShowUiElementRequest req, ref ShowUiElementResponse response) =>
            {
                connection.ShowUiElement(req, ref response);
            });
    }

    private bool HasActiveConnection(ulong lrHandle)
    {
        // Handle 0 is never looked up and always counts as no connection.
        return lrHandle != 0 && TryGetConnection(lrHandle) != null;
    }

    private Task<ShowUiElementResponse> ShowConnectionlessUiElement(ShowUiElementRequest request)
    {
        var response = new ShowUiElementResponse();

        try
        {
            // Runs the worker on the application's dispatcher queue and blocks the gRPC thread
            // until the page closes. The lambda replaces the local response with the worker's
            // result.
            Lib.AppDispatcherQueue.EnqueueAsync(async () =>
                response = await ShowConnectionlessUiElementWorkerAsync(request))
                .Wait();  // blocking call
        }
        catch (Exception ex)
        {
            // Task.Wait wraps failures in AggregateException, so such errors get InternalError and
            // the wrapper's message.
            FillErrorInfo(response, ex);
        }

        return Task.FromResult(response);
    }

    private static async Task<ShowUiElementResponse> ShowConnectionlessUiElementWorkerAsync(ShowUiElementRequest req)
    {
        var response = new ShowUiElementResponse();

        // If a connectionless modal page is already open, the request returns Success without
        // opening a second page.
        if (Interlocked.CompareExchange(ref _connectionlessModalActive, 1, 0) != 0)
        {
            response.ErrorCode = LrErrorCode.Success;
            return response;
        }

        try
        {
            IWindowManagerService windowManagerService = Lib.Services.GetService<IWindowManagerService>() ??
                                                         throw new Exception("Improper initialization")
                                                             .Log(null, LogLevel.Critical);

            var mainWindow = Lib.AppMainWindow;
            ModalWindowHelper.BringApplicationToForeground(mainWindow);
            // The switch has no default case; callers reach this only with a name from
            // ConnectionlessUiElements, and both of those names are handled.
            switch (req.UiName)
            {
                case "about":
                    var monitor = Lib.Services.GetService<IControllerMonitorService>();
                    // The about page gets the controller in focus, if the monitor service is
                    // registered; the user-level page gets none.
                    await windowManagerService.ShowModalPageAsync<AboutPage>(
                        mainWindow,
                        "About",
                        new ModalDialogOptions
                        {
                            ShowCloseButton = true,
                            ShowMinMaxButtons = false,
                            AllowResize = false,
                            CenterOnHwnd = TryGetClientHwnd(req),
                        },
                        controller: monitor?.FocusedController);
                    break;
                case "userlevel":
                    await windowManagerService.ShowModalPageAsync<LrUserLevelPage>(
                        mainWindow,
                        "User Level",
                        new ModalDialogOptions
                        {
                            ShowCloseButton = true,
                            ShowMinMaxButtons = false,
                            AllowResize = false,
                            CenterOnHwnd = TryGetClientHwnd(req),
                        },
                        controller: null);
                    break;
            }

            response.ErrorCode = LrErrorCode.Success;
            response.ErrorMessage = string.Empty;
        }
        catch (Exception ex)
        {
            response.ErrorCode = LrErrorCode.InternalError;
            response.ErrorMessage = ex.Message;
        }
        finally
        {
            // Cleared in finally so the flag is released even when showing the page throws.
            Interlocked.Exchange(ref _connectionlessModalActive, 0);
        }

        return response;
    }

    private static IntPtr? TryGetClientHwnd(ShowUiElementRequest req)
    {
        // The parameter counts only when its value carries the U64 field; otherwise the dialog is
        // not centred on a client window.
        if (req.Parameters.TryGetValue("client_hwnd", out var val) && val.HasU64)
            return (IntPtr)val.U64;
        return null;
    }

    public override Task<HideUiElementResponse> HideUiElement(HideUiElementRequest request, ServerCallContext context)
    {
        return InvokeUnary(request, request.LrHandle, context, nameof(HideUiElement),
            static (LrConnection connection, HideUiElementRequest req, ref HideUiElementResponse response) =>
            {
                connection.HideUiElement(req, ref response);
            });
    }

    // helpers
    internal delegate void UnaryCommand<TRequest, TResponse>(
        LrConnection connection, TRequest request, ref TResponse response);
    internal delegate void StreamingCommand<TRequest, TResponse>(
        LrConnection connection, TRequest request, IServerStreamWriter<TResponse> responseStream);

    /// <summary>
    /// Runs the command synchronously on the calling thread and returns an already completed task.
    /// Any exception, including one from looking up the handle or cancellation, becomes a fresh
    /// TResponse filled by FillErrorInfo.
    /// </summary>
    internal Task<TResponse> InvokeUnary<TRequest, TResponse>(TRequest request, ulong lrHandle,
        ServerCallContext context, string operation, UnaryCommand<TRequest, TResponse> command)
        where TResponse : class, new()
    {
        try
        {
            var connection = GetConnection(lrHandle);

            using var lrAgentScope = LogManager.BeginScope(
                connection.LrHandle.ToString(), connection.Address,
                operation, Guid.NewGuid().ToString("N"));
            using var cancellationScope = OperationCancellationContext.Push(context.CancellationToken);

            // Cancellation is checked before and after the command; if the call is cancelled while
            // the command runs, its result is discarded and a response with code Cancelled is
            // returned instead.
            context.CancellationToken.ThrowIfCancellationRequested();

            var response = new TResponse();
            command(connection, request, ref response);

            context.CancellationToken.ThrowIfCancellationRequested();

            return Task.FromResult(response);
        }
        catch (Exception ex)
        {
            var response = new TResponse();
            FillErrorInfo(response, ex);

            // The failure is also reported to the connection, if the handle still resolves, so the
            // device side sees an "<operation> Failed" message.
            TryGetConnection(lrHandle)?.SendCommandResponseMessage($"{operation} Failed: {ex.Message}");

            return Task.FromResult(response);
        }
    }

    /// <summary>
    /// The command writes its own results to the stream synchronously. On failure exactly one extra
    /// message carrying only error fields is written, and a failed write is swallowed.
    /// </summary>
    internal async Task InvokeStream<TRequest, TResponse>(TRequest request, ulong lrHandle,
        ServerCallContext context, string operation, IServerStreamWriter<TResponse> responseStream,
        StreamingCommand<TRequest, TResponse> command)
        where TResponse : class, new()
    {
        try
        {
            var connection = GetConnection(lrHandle);

            using var lrAgentScope = LogManager.BeginScope(
                connection.LrHandle.ToString(), connection.Address,
                operation, Guid.NewGuid().ToString("N"));
            using var cancellationScope = OperationCancellationContext.Push(context.CancellationToken);

            context.CancellationToken.ThrowIfCancellationRequested();

            command(connection, request, responseStream);

            context.CancellationToken.ThrowIfCancellationRequested();
        }
        catch (Exception ex)
        {
            var response = new TResponse();
            FillErrorInfo(response, ex);

            try
            {
                await responseStream.WriteAsync(response);
            }
            catch
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Titles must match exactly, including case; any other title yields Unspecified, which the
    /// Connect stream drops.
    /// </summary>
    private static ModelessDialogKind ModelessDialogKindFromTitle(string title) => title switch
    {
        "Video"           => ModelessDialogKind.ModelessDialogVideo,
        "Beam Position"   => ModelessDialogKind.ModelessDialogBeamPosition,
        "About"           => ModelessDialogKind.ModelessDialogAbout,
        _                 => ModelessDialogKind.ModelessDialogUnspecified,
    };

    /// <summary>
    /// Uses reflection, so the object must have public ErrorMessage and ErrorCode properties;
    /// without them the null-forgiven lookup fails when it is used.
    /// </summary>
    private static void FillErrorInfo(object obj, Exception ex)
    {
        var messageInfo = obj.GetType().GetProperty("ErrorMessage")!;
        messageInfo.SetValue(obj, ex.Message);

        var codeInfo = obj.GetType().GetProperty("ErrorCode")!;

        // LrAgentException keeps its own code, and any OperationCanceledException, including
        // TaskCanceledException, maps to Cancelled. Every other exception becomes InternalError.
        if (ex is LrAgentException lrAgentException)
            codeInfo.SetValue(obj, lrAgentException.LrErrorCode);
        else if (ex is OperationCanceledException)
            codeInfo.SetValue(obj, LrErrorCode.Cancelled);
        else
            codeInfo.SetValue(obj, LrErrorCode.InternalError);
    }

    /// <summary>
    /// Tests are keyed 1 to 4. Keys 1 to 3 combine the time and temperature advisory levels of self
    /// test, flip test and calibration.
    /// </summary>
    private static DiagnosticsStatus BuildDiagnosticsStatus(DiagnosticsReport r)
    {
        return new DiagnosticsStatus
        {
            Tests =
            {
                [1] = new DiagnosticsTestResult
                {
                    Level       = MapDiagnosticsLevel(r.SelfTestTimeAdvisoryLevel, r.SelfTestTempAdvisoryLevel),
                    Description = BuildDiagnosticsDescription(
                        "Self test", r.TimeSinceLastSelfTest, r.AirTempDeltaSinceLastSelfTest),
                },
                [2] = new DiagnosticsTestResult
                {
                    Level       = MapDiagnosticsLevel(r.FlipTestTimeAdvisoryLevel, r.FlipTestTempAdvisoryLevel),
                    Description = BuildDiagnosticsDescription(
                        "Flip test", r.TimeSinceLastFlipTest, r.AirTempDeltaSinceLastFlipTest),
                },
                [3] = new DiagnosticsTestResult
                {
                    Level       = MapDiagnosticsLevel(r.CalibrationTimeAdvisoryLevel, r.CalibrationTempAdvisoryLevel),
                    Description = BuildDiagnosticsDescription(
                        "Calibration", r.TimeSinceLastCalibration, r.AirTempDeltaSinceLastCalibration),
                },
                // Air filter: not tracked by this software/firmware release — always Ok
                [4] = new DiagnosticsTestResult
                {
                    Level       = DiagnosticsStatusLevel.Ok,
                    Description = "Air filter status is not monitored by this software and firmware release",
                },
            },
        };
    }

    private static DiagnosticsStatusLevel MapDiagnosticsLevel(
        DiagnosticsAdvisoryLevel timeLevel, DiagnosticsAdvisoryLevel tempLevel)
    {
        // The worse of the two advisory levels wins, for example Normal and Critical give Critical, which maps
        // to Serious. This relies on the enum values being ordered by severity.
        var combined = (DiagnosticsAdvisoryLevel)Math.Max((int)timeLevel, (int)tempLevel);
        return combined switch
        {
            DiagnosticsAdvisoryLevel.Normal        => DiagnosticsStatusLevel.Ok,
            DiagnosticsAdvisoryLevel.Warn          => DiagnosticsStatusLevel.Warning,
            DiagnosticsAdvisoryLevel.Critical      => DiagnosticsStatusLevel.Serious,
            _                                      => DiagnosticsStatusLevel.Unknown,
        };
    }

    private static string BuildDiagnosticsDescription(string label, TimeSpan timeSince, double tempDelta)
    {
        // More than ten years since the last run is shown as "never run" rather than as a
        // duration.
        string timeStr = timeSince.TotalDays > 3650
            ? "never run"
            : FormatTimeSpan(timeSince) + " ago";

        string tempStr;
        // NaN means no temperature reference. Otherwise the delta is converted to the user's unit
        // and shown with one decimal, for example "Self test: 2h 5m ago, air temp Δ0.4" followed
        // by the unit abbreviation.
        if (double.IsNaN(tempDelta))
            tempStr = "air temp Δ unknown";
        else
        {
            double user = UnitsHelper.TemperatureDeltaToUser(tempDelta);
            string abbrev = UnitsHelper.TemperatureAbbrev;
            tempStr = $"air temp Δ{user:F1}{abbrev}";
        }

        return $"{label}: {timeStr}, {tempStr}";
    }

    /// <summary>
    /// Shows only the coarsest units: 30 s gives "&lt; 1m", 45 min gives "45m", 5 h 7 min gives "5h
    /// 7m" and 2 d 3 h 4 min gives "2d 3h 4m". Seconds are dropped, and TotalHours and TotalDays
    /// are truncated.
    /// </summary>
    private static string FormatTimeSpan(TimeSpan ts)
    {
        if (ts.TotalMinutes < 1) return "< 1m";
        if (ts.TotalHours < 1)   return $"{ts.Minutes}m";
        if (ts.TotalDays < 1)    return $"{(int)ts.TotalHours}h {ts.Minutes}m";
        return $"{(int)ts.TotalDays}d {ts.Hours}h {ts.Minutes}m";
    }
}
