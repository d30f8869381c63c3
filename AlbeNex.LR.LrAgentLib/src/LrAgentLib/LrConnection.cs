/*
 * Wraps one instrument controller as a server-side connection: it owns the controller's connect,
 * disconnect and teardown, and turns each incoming request object into a blocking call on that
 * controller followed by a filled response. Every request handler publishes a Command message
 * through OnLrMessage before the work and a Response message with a success or error summary after
 * it. Controller state changes are forwarded on the same event as StateChange messages. Streaming
 * handlers write repeatedly to an IServerStreamWriter while the controller works, and UI requests
 * are marshalled onto a UI host and wait for their pages to close. A private lock and an
 * interlocked disposed flag order Connect, Disconnect and Dispose; once disposed, Connect throws
 * while Disconnect and a second Dispose do nothing.
 */
using Google.Protobuf;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.GE;
using AlbeNex.LR.Comm11.GE.GeImpl;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Pages;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.Video.ViewModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using AlbeNex.LR.Api.Grpc;
using AzElRange = AlbeNex.LR.Api.Grpc.AzElRange;
using Environment = AlbeNex.LR.Comm11.Core.Environment;

namespace AlbeNex.LR.LrAgentLib
{
    /// <summary>
    /// a connection between this server and the instrument represented by the
    /// LR object.
    /// </summary>
    /// <remarks>
    /// On the server side of the gRPC interface, we call these 'connections.'
    /// Internally within this app, we refer to 'connections' as LR objects,
    /// because LR objects represent another layer of abstraction that might
    /// support locking in the future.
    /// </remarks>
    internal class LrConnection : IDisposable
    {
        /// <summary>
        /// raised when the LR state changes
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<DeviceState>> DeviceStateChanged;

        /// <summary>
        /// an OnLrMessage informs subscribers about command received and command finished events
        /// </summary>
        public event EventHandler<DataEventArgs<LrMessage>> OnLrMessage;

        /// <summary>
        /// IP address of the remote LR as a '.'-delimited quad dotted IPv4 address
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// opaque string provided by client, typically a serial number or other
        /// instrument benchtop identifier.
        /// </summary>
        public string Client { get; }

        /// <summary>
        /// opaque unique handle
        /// </summary>
        public UInt64 LrHandle { get; internal set; } // Internal for testing purposes only

        /// <summary>
        /// true when the underlying controller is connected
        /// </summary>
        public bool IsConnected => Controller.IsConnected;

        /// <summary>
        /// the current state of the underlying controller
        /// </summary>
        public DeviceState State => Controller.State;

        /// <summary>
        /// returns the connection time
        /// </summary>
        public DateTime ConnectTime { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// returns the disconnect time
        /// </summary>
        public DateTime DisconnectTime { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// returns the last call time
        /// </summary>
        public DateTime LastCallTime { get; private set; } = DateTime.MinValue;

        // must be lockable without risk of deadlock with callback on GC thread
        private readonly object _lock = new object();

        //===========================================================================================================
        // Constructors & Initialization: Connection Setup and Lifecycle
        // This section contains constructors, initialization logic, and resource management including
        // connection establishment, controller instantiation, and disposal patterns.
        //===========================================================================================================

        private readonly Action<Controller> _releaseController;
        /// <summary>
        /// Performs the state-change subscription, the disconnect and the final dispose of the
        /// controller; it is either injected or falls back to the shared
        /// ControllerLifecycle.Instance.
        /// </summary>
        private readonly IControllerLifecycle _controllerLifecycle;
        /// <summary>
        /// Supplies the window manager, the main window and the InvokeAsync used to run UI work; it
        /// is either injected or falls back to ConnectionUiHost.Instance.
        /// </summary>
        private readonly IConnectionUiHost _uiHost;
        /// <summary>
        /// Holds 0 while the connection is live and 1 once Dispose has started. It is written only
        /// through Interlocked.Exchange and read with Volatile.Read, so a Dispose on another thread
        /// is seen by Connect and Disconnect.
        /// </summary>
        private int _disposed;

        /// <summary>
        /// constructs a new connection
        /// </summary>
        /// <param name="address"></param>
        /// <param name="client"></param>
        /// <param name="connectionType"></param>
        public LrConnection(string address, string client, LrConnectionType connectionType)
            : this(MonitorControllerFactory.Instance, address, client, connectionType)
        {
        }

        /// <summary>
        /// constructs a new connection from explicit dependencies
        /// </summary>
        private LrConnection(
            IControllerFactory controllerFactory,
            string address,
            string client,
            LrConnectionType connectionType)
            : this(
                address,
                client,
                connectionType,
                controllerFactory.CreateController(),
                controllerFactory.ReleaseController)
        {
        }

        /// <summary>
        /// Uses a caller-supplied controller with no release delegate, so Dispose only disconnects
        /// and disposes it through the lifecycle and notifies nothing else.
        /// </summary>
        internal LrConnection(
            string address,
            string client,
            LrConnectionType connectionType,
            Controller controller)
            : this(
                address,
                client,
                connectionType,
                controller,
                releaseController: null)
        {
        }

        /// <summary>
        /// Lets a subclass fix the handle value. The controller is a freshly constructed,
        /// unconnected instance, and no release delegate is set.
        /// </summary>
        protected LrConnection(
            string address,
            string client,
            LrConnectionType connectionType,
            ulong lrHandle)
            : this(
                address,
                client,
                connectionType,
                new Controller(),
                releaseController: null,
                lrHandle)
        {
        }

        /// <summary>
        /// Generates the handle from DateTime.Now.ToBinary() cast to ulong. The default lifecycle
        /// and UI host are filled in by the private constructor this one chains to.
        /// </summary>
        internal LrConnection(
            string address,
            string client,
            LrConnectionType connectionType,
            Controller controller,
            Action<Controller> releaseController)
            : this(
                address,
                client,
                connectionType,
                controller,
                releaseController,
                lrHandle: (ulong)DateTime.Now.ToBinary())
        {
        }

        /// <summary>
        /// Same as the previous overload, but also takes the lifecycle and an optional UI host,
        /// which replace the shared singletons used otherwise.
        /// </summary>
        internal LrConnection(
            string address,
            string client,
            LrConnectionType connectionType,
            Controller controller,
            Action<Controller> releaseController,
            IControllerLifecycle controllerLifecycle,
            IConnectionUiHost? uiHost = null)
            : this(
                address,
                client,
                connectionType,
                controller,
                releaseController,
                lrHandle: (ulong)DateTime.Now.ToBinary(),
                controllerLifecycle: controllerLifecycle,
                uiHost: uiHost)
        {
        }

        /// <summary>
        /// Every chained constructor above ends here. A null controller throws
        /// ArgumentNullException before the state-change subscription is made. ConnectTime,
        /// DisconnectTime and LastCallTime stay at DateTime.MinValue until Connect succeeds.
        /// </summary>
        private LrConnection(
            string address,
            string client,
            LrConnectionType connectionType,
            Controller controller,
            Action<Controller> releaseController,
            ulong lrHandle,
            IControllerLifecycle? controllerLifecycle = null,
            IConnectionUiHost? uiHost = null)
        {
            Address = address;
            Client = client;
            ConnectionType = connectionType;
            LrHandle = lrHandle;
            Controller = controller ?? throw new ArgumentNullException(nameof(controller));
            _releaseController = releaseController;
            _controllerLifecycle = controllerLifecycle ?? ControllerLifecycle.Instance;
            _uiHost = uiHost ?? ConnectionUiHost.Instance;

            // Subscribed once per connection; Dispose removes the same instance-method handler
            // through the lifecycle, so the pair must keep using the same method for the
            // unsubscribe to match.
            _controllerLifecycle.SubscribeDeviceStateChanged(Controller, Controller_OnDeviceStateChanged);
        }

        /// <summary>
        /// Constructor to create an LrConnection from an existing pre-connected LRObject.
        /// </summary>
        /// <remarks>
        /// Note that the LRObject is already connected, so we simply create a new connection from it without calling Connect().
        /// </remarks>
        /// <param name="controller"></param>
        /// <param name="client"></param>
        /// <param name="connectionType"></param>
        public LrConnection(Controller controller, string client, LrConnectionType connectionType )
        {
            // This path never calls Connect, so the controller must already be connected. A null
            // controller fails here with NullReferenceException rather than ArgumentNullException.
            if (!controller.IsConnected)
            {
                // If the controller is not connected, we cannot create a connection from it.
                throw new ArgumentException("Controller must be connected", nameof(controller));
            }
            // A controller with no address gives an empty string rather than null, so the logging
            // scopes and messages that include Address still get a value.
            Address = controller.Address?.ToString() ?? string.Empty;
            Client = client;
            ConnectionType = connectionType;
            LrHandle = (ulong)DateTime.Now.ToBinary();
            Controller = controller;
            _controllerLifecycle = ControllerLifecycle.Instance;
            _uiHost = ConnectionUiHost.Instance;
            _controllerLifecycle.SubscribeDeviceStateChanged(Controller, Controller_OnDeviceStateChanged);
            // Times are stamped at once because the connection is already live. DisconnectTime set
            // to DateTime.MaxValue marks it as not yet disconnected, the same convention Connect
            // uses.
            LastCallTime = ConnectTime = DateTime.Now;
            DisconnectTime = DateTime.MaxValue;

            // Resolved from the application service provider; GetRequiredService throws if the
            // monitor service is not registered, so this constructor needs the app's services to
            // be built first.
            var uiControllerMonitor = Lib.Services.GetRequiredService<IControllerMonitorService>();
            // On Dispose the controller is removed from the UI monitor rather than handed back to
            // a factory.
            _releaseController = uiControllerMonitor.RemoveControllerInstance;
            // Focus is claimed only when no controller has it, so a connection built this way
            // never takes focus from a controller already selected.
            if (uiControllerMonitor.FocusedController == null)
            {
                uiControllerMonitor.FocusedController = controller;
            }
        }

        /// <summary>
        /// Forwards controller state changes as StateChange messages with empty text. The state
        /// reported is read back from Controller.State when the handler runs, not taken from the
        /// event arguments.
        /// </summary>
        private void Controller_OnDeviceStateChanged(object? sender, ValueChangedEventArgs<DeviceState> e)
        {
            OnLrMessage?.Invoke(this,
                new DataEventArgs<LrMessage>(new LrMessage(string.Empty, LrMessageKind.StateChange, this.State)));
        }
        /// <summary>
        /// Establishes a connection to the LR
        /// </summary>
        public virtual void Connect(CancellationToken cancellationToken = default)
        {
            // Opens a logging scope tagged with the handle, the address, the method name and a
            // fresh 32-hex-digit GUID in N format, so log lines from this one call can be grouped.
            // The scope closes when the method exits.
            using var scope = AlbeNex.LR.Common11.LogManager.BeginScope(
                LrHandle.ToString(), Address, nameof(Connect), Guid.NewGuid().ToString("N"));

            lock (_lock)
            {
                // Connecting a disposed connection throws ObjectDisposedException, whereas
                // Disconnect on a disposed connection silently returns.
                ObjectDisposedException.ThrowIf(Volatile.Read(ref _disposed) != 0, this);

                // When already connected, Connect returns without touching ConnectTime or
                // LastCallTime, so repeated Connect calls keep the original connect time.
                if (IsConnected)
                    return;

                try
                {
                    // IPAddress.Parse throws FormatException for an Address that is not a valid IP
                    // literal. That exception is caught below and rewrapped like any controller
                    // failure.
                    Controller.Connect(IPAddress.Parse(Address), cancellationToken);

                    // Times are updated only after the controller has connected, so a failed
                    // attempt leaves the earlier values in place.
                    ConnectTime = LastCallTime = DateTime.Now;
                    DisconnectTime = DateTime.MaxValue;
                }
                catch (Exception ex)
                {
                    // Every failure, including cancellation through the token, is rethrown as a
                    // plain Exception that carries the address and only the message text of the
                    // original.
                    throw new Exception($"Error connecting to LR at {Address}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Provides a public method for disconnecting the underlying LR from the remote instrument, without releasing
        /// the LR object or its internal state variables.
        /// </summary>
        public virtual void Disconnect()
        {
            using var scope = AlbeNex.LR.Common11.LogManager.BeginScope(
                LrHandle.ToString(), Address, nameof(Disconnect), Guid.NewGuid().ToString("N"));

            lock (_lock)
            {
                // Once disposed there is nothing left to disconnect, so the call is a no-op rather
                // than an error.
                if (Volatile.Read(ref _disposed) != 0)
                    return;

                try
                {
                    // Disconnect goes through the lifecycle object rather than Controller
                    // directly, so an injected lifecycle sees the same call that Dispose makes.
                    _controllerLifecycle.Disconnect(Controller);
                    // DisconnectTime is stamped whenever the lifecycle call returns, whether or
                    // not the controller was connected beforehand.
                    DisconnectTime = DateTime.Now;
                    LogManager.GetLogger().Info($"Disconnected connection to {Address} with handle {LrHandle}");
                }
                catch (Exception ex)
                {
                    // Failures are rewrapped with the address in the same way as in Connect; only
                    // the message text of the original is kept.
                    throw new Exception($"Error disconnecting from LR at {Address}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Disconnects the underlying LR from the remote instrument and releases the internal state variables.
        /// </summary>
        public virtual void Dispose()
        {
            // Atomically sets the flag to 1 and looks at its old value. Only the first caller,
            // which saw 0, proceeds; any concurrent or later Dispose returns at once.
            if (Interlocked.Exchange(ref _disposed, 1) != 0)
                return;

            using var scope = AlbeNex.LR.Common11.LogManager.BeginScope(
                LrHandle.ToString(), Address, nameof(Dispose), Guid.NewGuid().ToString("N"));
            try
            {
                lock (_lock)
                {
                    // Sampled before disconnecting, so the log line is written only for a
                    // connection that was actually live.
                    var wasConnected = IsConnected;

                    // Runs under the same lock as Connect and Disconnect, so teardown cannot
                    // interleave with a connect that is in progress.
                    _controllerLifecycle.Disconnect(Controller);
                    DisconnectTime = DateTime.Now;

                    if (wasConnected)
                    {
                        LogManager.GetLogger().Info($"Disconnected connection to {Address} with handle {LrHandle}");
                    }
                }
            }
            finally
            {
                // Unsubscribe AFTER disconnect so DeviceState transitions
                // (... -> FlippingNow) can still reach the UI during tear-down
                // (e.g. self-test / flip-test).
                _controllerLifecycle.UnsubscribeDeviceStateChanged(Controller, Controller_OnDeviceStateChanged);

                // Setting the event field to null drops all of its subscribers at once.
                DeviceStateChanged = null;

                // Null OnLrMessage before releasing the controller so no new
                // SendCommandResponseMessage calls reach subscribers during tear-down.
                OnLrMessage = null;

                // The nested try/finally makes the lifecycle dispose run even if the release
                // delegate throws. That exception still propagates, and GC.SuppressFinalize below
                // is then skipped.
                try
                {
                    // Null when the connection was built from a caller-supplied controller.
                    // Otherwise it returns the controller to its factory or removes it from the UI
                    // monitor.
                    _releaseController?.Invoke(Controller);
                }
                finally
                {
                    _controllerLifecycle.Dispose(Controller);
                }
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Queries overall status of this connection.
        /// </summary>
        public virtual LrStatus Status
        {
            get
            {
                // Returns Ready when connected and available, Busy when connected but not
                // available, and Disconnected whenever the controller is not connected, regardless
                // of availability.
                return this.IsConnected
                    ? Controller.IsAvailable
                        ? (LrStatus.Ready)
                        : (LrStatus.Busy)
                    : (LrStatus.Disconnected);
            }
        }

        //===========================================================================================================
        // Properties
        // Status properties for connection monitoring (less frequently used)
        //===========================================================================================================
        /// <summary>
        /// Gets the current position of the LR.
        /// </summary>
        public virtual AzElRangeQuality CurrentPosition
            => Controller.CurrentPosition;

        /// <summary>
        /// returns the current environment associated with the connection
        /// </summary>
        public virtual Environment CurrentEnvironment
            => Controller.Environment;


        /// <summary>
        /// returns the host name of the remote LR
        /// </summary>
        public virtual string HostName => Controller.HostName;

        /// <summary>
        /// Read from the controller's scanner info properties on every access; nothing is cached
        /// here.
        /// </summary>
        public virtual string DeviceSerialNumber
            => Controller.ScannerInfo.Properties.LrmSerialNumber;

        //reports LR operational state information
        //includes path monitor status, etc.
        public virtual DiagnosticsReport QueryDiagnostics()
            => Controller.QueryDiagnostics();

        /// <summary>
        /// Joins the firmware version and the build details with a single space. string.Join turns
        /// a null element into an empty string, so with only a version A the result is "A " and
        /// with neither value it is one space.
        /// </summary>
        public virtual string FirmwareVersion
        {
            get
            {
                string fwVersion = Controller.ScannerInfo.Root.GetValue<string>("ScannerInfo/FW Version", null);
                string fwBuildDetails = Controller.ScannerInfo.Root.GetValue<string>("ScannerInfo/FW Build Details", null);
                return string.Join(" ", [fwVersion, fwBuildDetails]);
            }
        }

        /// <summary>
        /// Fixed at construction from the caller's value and not interpreted anywhere in this
        /// class.
        /// </summary>
        public LrConnectionType ConnectionType { get; }

        /// <summary>
        /// Held only on this connection and read back by GetUserInteractionMode; setting it does
        /// not touch the controller.
        /// </summary>
        public UserInteractionMode UserInteractionMode { get; set; }

        /// <summary>
        /// The single controller this connection drives. It is never null after construction and
        /// never replaced, although it may be disconnected.
        /// </summary>
        internal Controller Controller { get; }

        // param is ignored, as is returned message
        public void Stop(StopRequest request, ref StopResponse response)
        {
            // Publishes the command message, stops the controller synchronously, then fills the
            // response with this connection's handle and Success. An exception from Stop
            // propagates, and no response message is sent.
            SendCommandReceivedMessage($"Stop()");
            Controller.Stop();
            response = new StopResponse()
            {
                LrHandle = this.LrHandle,
                ErrorCode = LrErrorCode.Success
            };
            SendCommandResponseMessage("Success: Stop completed");
        }

        /// <summary>
        /// IRequestHandler implementation for GetPositionRequest.
        /// </summary>
        public void GetPosition(GetPositionRequest request, ref GetPositionResponse response)
        {
            // The stopwatch times the call, and its elapsed value is printed only in the error
            // form of the response message.
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage($"GetPosition()");
            // Both values are read straight from controller properties. The range comes from
            // CurrentFocusedRange, while azimuth, elevation and quality come from CurrentPosition.
            var pos = Controller.CurrentPosition;
            var range = Controller.CurrentFocusedRange;
            response = new GetPositionResponse()
            {
                CurrentPosition = new AzElRange()
                {
                    Azimuth = pos.Az,
                    Elevation = pos.El,
                    Range = range
                },
                Quality = pos.Quality,
                ErrorMessage = String.Empty,
                ErrorCode = LrErrorCode.Success
            };

            // Doubled braces in the interpolated string emit literal braces. For example, az 12.5,
            // el -3.25, range 4 and quality 0.987 give "Success: {12.500000, -3.250000, 4.000000},
            // 0.99".
            SendCommandResponseMessage(response.ErrorCode != LrErrorCode.Success
                ? $"Error: {response.ErrorMessage} ({response.ErrorCode})" +
                  $" ({sw.Elapsed.TotalMilliseconds:F3}ms )"
                : $"Success: {{{response.CurrentPosition.Azimuth:F6}, {response.CurrentPosition.Elevation:F6}, " +
                  $"{response.CurrentPosition.Range:F6}}}, {response.Quality:F2}");
        }

        // rotates the LR to desired position, angle in degrees
        public void SetPosition(SetPositionRequest request, ref SetPositionResponse response)
        {
            var sw = Stopwatch.StartNew();
            // DesiredPosition is converted to the geometry type, and its values are logged to six
            // decimals before any motion starts.
            var aer = request.DesiredPosition.ToGeomAer();
            SendCommandReceivedMessage($"SetPosition({aer.Az:F6},{aer.El:F6},{aer.Range:F6})");
            // Builds a trajectory from the single target, so the move uses the same ScanPathAsync
            // call as ScanPath but without progress options.
            var trajectory = new TrajectoryRequestBuilder(aer).ToTrajectoryRequest();
            // GetAwaiter().GetResult() blocks the request thread until the move completes, and it
            // rethrows the original exception rather than an AggregateException.
            Controller.ScanPathAsync(trajectory).GetAwaiter().GetResult();
            // Position is read after the move has finished, so the response reports where the
            // instrument ended up, not the requested target.
            var currentAer = Controller.CurrentPosition;
            response = new SetPositionResponse()
            {
                CurrentPosition = new AzElRange()
                {
                    Azimuth = currentAer.Az,
                    Elevation = currentAer.El,
                    Range = currentAer.Range
                },
                Quality = currentAer.Quality,
                ErrorMessage = String.Empty,
                ErrorCode = LrErrorCode.Success
            };
            SendCommandResponseMessage(response.ErrorCode != LrErrorCode.Success
                ? $"Error: {response.ErrorMessage} ({response.ErrorCode})" +
                  $" ({sw.Elapsed.TotalMilliseconds:F3}ms )"
                : $"Success: {{{response.CurrentPosition.Azimuth:F6}, {response.CurrentPosition.Elevation:F6}, " +
                  $"{response.CurrentPosition.Range:F6}}}, {response.Quality:F2}");
        }

        /// <summary>
        /// IRequestHandler implementation for MoveIncrementRequest.
        /// </summary>
        public void MoveIncrement(MoveIncrementRequest request, ref MoveIncrementResponse response)
        {
            var sw = Stopwatch.StartNew();
            double deltaAz = request.DeltaAz;
            double deltaEl = request.DeltaEl;

            // A rotation driven by keyboard buttons gets inverted If the user setting to invert
            //    the rotation is checked.
            if (request.IsViaKeyboard && Controller.DesktopSettings.Properties.SystemIsInverted)
            {
                // For example, a keyboard request of +0.5 az and -1.0 el becomes -0.5 and +1.0
                // when the inverted setting is on. Requests not marked as keyboard pass through
                // unchanged.
                deltaAz = -deltaAz;
                deltaEl = -deltaEl;
            }
            // The logged deltas are the values actually sent to the controller, after any
            // inversion.
            SendCommandReceivedMessage($"MoveIncrement({deltaAz:F6},{deltaEl:F6})");
            // Blocks until the incremental move completes. The response then reads the position
            // that resulted rather than adding the deltas to the earlier one.
            Controller.MoveIncrementAsync(deltaAz, deltaEl).GetAwaiter().GetResult();
            var aer = Controller.CurrentPosition;
            response = new MoveIncrementResponse()
            {
                CurrentPosition = new AzElRange()
                {
                    Azimuth = aer.Az,
                    Elevation = aer.El,
                    Range = aer.Range
                },
                Quality = aer.Quality,
                ErrorMessage = String.Empty,
                ErrorCode = LrErrorCode.Success
            };

            SendCommandResponseMessage(response.ErrorCode != LrErrorCode.Success
                ? $"Error: {response.ErrorMessage} ({response.ErrorCode})" +
                  $" ({sw.Elapsed.TotalMilliseconds:F3}ms )"
                : $"Success: {{{response.CurrentPosition.Azimuth:F6}, {response.CurrentPosition.Elevation:F6}, " +
                  $"{response.CurrentPosition.Range:F6}}}, {response.Quality:F2}");
        }

        // takes a measurment of a matte sphere
        public void MeasureMatteSphere(MeasureMatteSphereRequest request, ref MeasureMatteSphereResponse response)
        {
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage(
                $"MeasureMatteSphere({{{request.NominalLocation.Azimuth:F6}, {request.NominalLocation.Elevation:F6}, " +
                $"{request.NominalLocation.Range:F6}}}, {request.Radius:F6}");
            // The nominal location is converted after the command message is published, so a
            // conversion failure propagates with only that message sent.
            var loc = request.NominalLocation.ToGeomAer();
            // All compensations are requested. The result tuple carries the measured position with
            // its quality in Item1 and an error text in Item2.
            var results =
                Controller.MeasureMatteSphereAsync(loc, request.Radius, compensations: Compensations.All)
                    .GetAwaiter().GetResult();

            // Only an exactly empty error string maps to Success. Any other text, including
            // whitespace, becomes MeasurementError and is returned as ErrorMessage.
            response = new MeasureMatteSphereResponse()
            {
                MeasuredLocation = new AzElRange()
                {
                    Azimuth = results.Item1.Az,
                    Elevation = results.Item1.El,
                    Range = results.Item1.Range
                },
                Quality = results.Item1.Quality,
                ErrorMessage = results.Item2,
                ErrorCode = results.Item2 == String.Empty ? LrErrorCode.Success : LrErrorCode.MeasurementError
            };

            // On failure the message carries the error and the elapsed time; on success it reports
            // the measured location and quality instead.
            SendCommandResponseMessage(response.ErrorCode != LrErrorCode.Success
                ? $"Error: {response.ErrorMessage} ({response.ErrorCode})" +
                  $" ({sw.Elapsed.TotalMilliseconds:F3}ms )"
                : $"Success: {{{response.MeasuredLocation.Azimuth:F6}, {response.MeasuredLocation.Elevation:F6}, " +
                  $"{response.MeasuredLocation.Range:F6}}}, {response.Quality:F2}");
        }

        // takes a measurment of a trihedral target
        public void MeasureTrihedral(MeasureTrihedralRequest request, ref MeasureTrihedralResponse response)
        {
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage(
                $"MeasureTrihedral({{{request.NominalLocation.Azimuth:F6}, {request.NominalLocation.Elevation:F6}, " +
                $"{request.NominalLocation.Range:F6}}}");
            var loc = request.NominalLocation.ToGeomAer();
            // Item1 is a pose: its Translation is converted to azimuth, elevation and range, and
            // its Alpha, Beta and Gamma give the orientation. Item2 is the quality and Item3 the
            // error text.
            var results = Controller.MeasureTrihedralAsync(loc).GetAwaiter().GetResult();
            var pos = results.Item1.Translation.ToAzElRange();

            // The same rule as the matte sphere applies: an empty Item3 means Success, and any
            // other text means MeasurementError.
            response = new MeasureTrihedralResponse()
            {
                MeasuredLocation = new AzElRange()
                {
                    Azimuth = pos.Az,
                    Elevation = pos.El,
                    Range = pos.Range
                },
                MeasuredOrientation = new AbgOrientation()
                {
                    Alpha = results.Item1.Alpha,
                    Beta = results.Item1.Beta,
                    Gamma = results.Item1.Gamma
                },
                Quality = results.Item2,
                ErrorMessage = results.Item3,
                ErrorCode = results.Item3 == String.Empty ? LrErrorCode.Success : LrErrorCode.MeasurementError
            };

            // The success message prints the location and the orientation as two brace-wrapped
            // triples, followed by the quality.
            SendCommandResponseMessage(response.ErrorCode != LrErrorCode.Success
                ? $"Error: {response.ErrorMessage} ({response.ErrorCode})" +
                  $" ({sw.Elapsed.TotalMilliseconds:F3}ms )"
                : $"Success: {{{response.MeasuredLocation.Azimuth:F6}, {response.MeasuredLocation.Elevation:F6}, " +
                  $"{response.MeasuredLocation.Range:F6}}}," +
                  $"{{{response.MeasuredOrientation.Alpha:F6}, {response.MeasuredOrientation.Beta:F6}, " +
                  $"{response.MeasuredOrientation.Gamma:F6}}},{response.Quality:F2}");
        }

        // measures distance and returns aer
        public void AutoFocus(AutoFocusRequest request, ref AutoFocusResponse response)
        {
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage($"AutoFocus()");
            // The autofocus result supplies the range. Azimuth, elevation and quality are read
            // from the current position afterwards, so the response pairs the new range with the
            // present pointing angles.
            var range = Controller.AutofocusAsync().GetAwaiter().GetResult();
            var aer = Controller.CurrentPosition;
            response = new AutoFocusResponse()
            {
                CurrentPosition = new AzElRange()
                {
                    Azimuth = aer.Az,
                    Elevation = aer.El,
                    Range = range
                },
                Quality = aer.Quality,
                ErrorMessage = String.Empty,
                ErrorCode = LrErrorCode.Success
            };

            SendCommandResponseMessage(response.ErrorCode != LrErrorCode.Success
                ? $"Error: {response.ErrorMessage} ({response.ErrorCode})" +
                  $" ({sw.Elapsed.TotalMilliseconds:F3}ms )"
                : $"Success: {{{response.CurrentPosition.Azimuth:F6}, {response.CurrentPosition.Elevation:F6}, " +
                  $"{response.CurrentPosition.Range:F6}}}, {response.Quality:F2}");
        }

        // sends a command received message to subscribers
        private void SendCommandReceivedMessage(String msg)
        {
            // The null-conditional invoke drops the message when there are no subscribers or after
            // Dispose has cleared the event. Each message is stamped with the controller state at
            // send time.
            OnLrMessage?.Invoke(this,
                new DataEventArgs<LrMessage>(new LrMessage(msg, LrMessageKind.Command, this.State)));
        }

        // sends a command response message to subscribers
        public void SendCommandResponseMessage(String msg)
        {
            // Public, so other code can add response messages to the same stream; the same
            // null-subscriber and state-stamping rules apply as for command messages.
            OnLrMessage?.Invoke(this,
                new DataEventArgs<LrMessage>(new LrMessage(msg, LrMessageKind.Response, this.State)));
        }

        // moves the LR along a path of positions, angles in degrees and distances in meters
        public void ScanPath(ScanPathRequest request, IServerStreamWriter<ScanPathResponse> responseStream)
        {
            var sw = Stopwatch.StartNew();
            // The waypoint count is logged before conversion, so it counts request points rather
            // than trajectory entries.
            SendCommandReceivedMessage($"ScanPath(nWaypoints={request.Points.Count})");
            var trajectory = request.ToTrajectoryRequest();
            // The progress handler writes the streamed responses and counts points; NumPoints is
            // read only after the scan has completed.
            var progress = new ScanPathProgressHandler(responseStream);
            var scanOptions = new ScanPathAsyncOptions
            {
                Progress = progress
            };
            try
            {
                // Blocks until the whole path has been scanned, cancelled or has failed; streamed
                // responses are written by the progress handler during this call.
                Controller.ScanPathAsync(trajectory, null, scanOptions).GetAwaiter().GetResult();
                int numPoints = progress.NumPoints;
                // Plural suffix: 1 gives "1 point", while 0 or 3 give "0 points" and "3 points".
                string pp = numPoints == 1 ? "" : "s";
                SendCommandResponseMessage($"Success: {numPoints} point{pp} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }
            catch (OperationCanceledException)
            {
                // OperationCanceledException derives from Exception, so this catch must come
                // before the general one, or cancellation would be reported as an error.
                LogManager.GetLogger().Info("OperationCanceledException");
                SendCommandResponseMessage("Cancelled");
                // Cancellation is rethrown so gRPC sees the call cancelled; other errors are
                // reported as a message and then rethrown so the call fails.
                throw;
            }
            catch (Exception exc)
            {
                // The error message includes the elapsed time. The exception is rethrown after it,
                // so the call still fails for the client.
                SendCommandResponseMessage($"Error: {exc.Message} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
                throw;
            }
        }

        // optimizes order of list of GE targets
        public void OptimizeGeTargets(OptimizeGeTargetsRequest request, ref OptimizeGeTargetsResponse response)
        {
            var sw = Stopwatch.StartNew();
            // The dump path is resolved once per call and captured by the local writer below.
            var geOptimizationDumpPath = PathHelper.LrLogFileName("MostRecentGeOptimization", ".json", PathHelper.LrFilePath.Log);

            void WriteOptimizeGeTargetsDebugDump(
                JArray inputTargets,
                IReadOnlyList<ITarget> targets,
                IReadOnlyList<int> order,
                double initialCost,
                double optimizedCost)
            {
                // Maps each index in the computed order back to a target name. An out-of-range
                // index is written as "<invalid index N>" instead of throwing; for example, order
                // [1, 5] over two targets gives the second name and "<invalid index 5>".
                var optimizedTargetNames = new JArray(order.Select(index =>
                    index >= 0 && index < targets.Count
                        ? targets[index].Name
                        : $"<invalid index {index}>"));

                // Stores a deep copy of the input array next to the order, the names and both
                // costs, leaving the parsed request untouched.
                var debugDump = new JObject
                {
                    ["InputTargets"] = inputTargets.DeepClone(),
                    ["OptimizedOrder"] = new JArray(order),
                    ["OptimizedTargetNames"] = optimizedTargetNames,
                    ["InitialCost"] = initialCost,
                    ["OptimizedCost"] = optimizedCost
                };

                try
                {
                    // Creates the log directory if it is missing; the null-forgiving operator
                    // assumes the dump path has a directory part.
                    Directory.CreateDirectory(Path.GetDirectoryName(geOptimizationDumpPath)!);
                    File.WriteAllText(geOptimizationDumpPath, debugDump.ToString(Newtonsoft.Json.Formatting.Indented));
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is NotSupportedException)
                {
                    // Only IO, access and unsupported-path errors are logged and swallowed here,
                    // so a failed dump does not fail the optimization. Any other exception reaches
                    // the outer catch.
                    LogManager.GetLogger().Warn(
                        $"Unable to write OptimizeGeTargets debug dump to {geOptimizationDumpPath}: {ex.Message}");
                }
            }

            try
            {
                // Malformed JSON throws here, before the command message is sent, so the caller
                // sees only an Error response message.
                var doc = JObject.Parse(request.Json);
                // A missing or non-array Targets property becomes an empty list. Entries that are
                // not JSON objects are skipped before ITarget.CreateInstance builds each target.
                var targetsArray = doc["Targets"] as JArray ?? new JArray();
                var targets =
                    targetsArray
                        .Where(j => j is JObject)
                        .Cast<JObject>()
                        .Select(ITarget.CreateInstance)
                        .ToList();

                string ss = targets.Count == 1 ? "" : "s";
                SendCommandReceivedMessage($"OptimizeGeTargets({targets.Count} target{ss})");

                // The response is updated in place, so the caller must pass a non-null instance.
                // Fields are set to Success before the work and overwritten if it fails.
                response.LrHandle = request.LrHandle;
                response.ErrorCode = LrErrorCode.Success;
                response.ErrorMessage = string.Empty;

                // The current pointing position is the starting point for the ordering. The call
                // returns the index order together with the path cost before and after optimizing.
                var (optimalOrder, initialCost, finalCost) = targets.CalculateOptimalOrder(new Vector3D(CurrentPosition));
                WriteOptimizeGeTargetsDebugDump(targetsArray, targets, optimalOrder, initialCost, finalCost);

                // Clearing first keeps the repeated field from collecting entries from an earlier
                // use of the same response object.
                response.Order.Clear();
                response.Order.AddRange(optimalOrder);
                response.InitialCost = initialCost;
                response.OptimizedCost = finalCost;
                response.ErrorCode = LrErrorCode.Success;
                // Percent saving relative to the initial cost: 200 down to 150 gives 25.0%. A zero
                // initial cost reports 0.0 rather than dividing by zero.
                double improvement = initialCost > 0 ? ((initialCost - finalCost) / initialCost) * 100.0 : 0.0;
                SendCommandResponseMessage($"Success: Finished optimizing {targets.Count} target{ss}. " +
                                           $"{improvement:F1}% improvement ({sw.Elapsed.TotalMilliseconds:F3}ms)");
            }
            catch (Exception ex)
            {
                // Failures are returned in the response as MeasurementError with the order
                // emptied. The exception is logged and not rethrown, so the call itself completes
                // normally.
                response.ErrorCode = LrErrorCode.MeasurementError;
                response.ErrorMessage = ex.Message;
                response.Order.Clear();
                LogManager.GetLogger().Warn("Error optimizing target list: " + ex.Message);
                ex.Dismiss();
                SendCommandResponseMessage($"Error: {ex.Message} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }
        }

        // Perform a series of measurements, one per target GE. Receiver provides feedback on progress
        // and provides status messages after each target is measured.
        public void MeasureGeTargets(MeasureGeTargetsRequest request,
            IServerStreamWriter<MeasureGeTargetsResponse> responseStream)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                // As in OptimizeGeTargets, a missing Targets array gives an empty list and
                // non-object entries are skipped. A parse failure lands in the general catch
                // below.
                var doc = JObject.Parse(request.Json);
                var targetsArray = doc["Targets"] as JArray ?? new JArray();
                var targets =
                    targetsArray
                        .Where(j => j is JObject)
                        .Cast<JObject>()
                        .Select(ITarget.CreateInstance)
                        .ToList();

                // MeasurementParameters may arrive in either of the two shapes handled below.
                // Anything else, including its absence, leaves both the mode and the capture flag
                // unset.
                var instructions = doc["MeasurementParameters"];
                // A null mode falls back to the configured default mode, while a null capture
                // value is passed to the controller unchanged.
                string? modeName = null;
                bool? capture = null;

                // We must check JTokenType before calling .Value<T>() to avoid an InvalidCastException.
                if (instructions is JObject measurementParams)
                {
                    // Camera's document shape: nested object
                    modeName = measurementParams["MeasurementMode"]?.Value<string>();
                    // Only a real JSON boolean is accepted, so a string such as "true" or a number
                    // leaves capture unset.
                    var cap = measurementParams["CaptureSnapshotPerTarget"];
                    if (cap != null && cap.Type == JTokenType.Boolean)
                        capture = cap.Value<bool>();
                }
                else if (instructions is JArray measurementParamsArray)
                {
                    // GeTargetListView's document shape: array of ParameterValue
                    foreach (var jObj in measurementParamsArray.OfType<JObject>())
                    {
                        var name = jObj.Value<string>("Name");
                        if (name == "MeasurementMode")
                        {
                            var token = jObj["Value"];
                            // An integer mode is cast to the enum and turned into its name, so it
                            // goes through the same TryParse as a string. Zero counts as not set:
                            // Value 0 leaves modeName null, and the default mode applies.
                            if (token != null && token.Type == JTokenType.Integer && token.Value<int>() != 0)
                            {
                                var modeValue = (MeasurementModeType)token.Value<int>();
                                modeName = modeValue.ToString();
                            }
                            else if (token != null && token.Type == JTokenType.String)
                            {
                                modeName = token.Value<string>();
                            }
                        }
                        else if (name == "CaptureSnapshotPerTarget")
                        {
                            // The same strict boolean rule applies in the array form: any
                            // non-boolean Value is ignored.
                            if (jObj["Value"]?.Type == JTokenType.Boolean)
                                capture = jObj["Value"].Value<bool>();
                        }
                    }
                }

                // This overload of Enum.TryParse is case-sensitive, so a name that differs only in
                // case from an enum member falls back to the default mode.
                var mode = Enum.TryParse<MeasurementModeType>(modeName ?? string.Empty, out var parsed)
                    ? parsed
                    : Context.Instance.ApplicationSettings.Targets.DefaultMeasurementMode;

                string s = targets.Count == 1 ? "" : "s";
                SendCommandReceivedMessage($"MeasureGeTargets({targets.Count} target{s})");
                // Progress callbacks are routed to the local function below, which streams each
                // result to the client. The call blocks until every target is done or the run is
                // cancelled.
                Controller.MeasureGeTargetsAsync(
                    targets: targets,
                    measurementMode: mode,
                    captureSnapshotPerTarget: capture,
                    onProgress: args => IProgress_OnProgress(null, args)).GetAwaiter().GetResult();
                SendCommandResponseMessage(
                    $"Success: Finished measuring {targets.Count} target{s} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }
            catch (OperationCanceledException)
            {
                // Cancellation tries to write a final Cancelled response to the stream and is then
                // rethrown, unlike other errors, which are reported and swallowed.
                LogManager.GetLogger().Info("OperationCanceledException");
                try
                {
                    var cancelResponse = new MeasureGeTargetsResponse()
                    {
                        LrHandle = LrHandle,
                        ErrorCode = LrErrorCode.Cancelled,
                        ErrorMessage = "Measurement cancelled"
                    };
                    responseStream.WriteAsync(cancelResponse).GetAwaiter().GetResult();
                }
                catch
                {
                    // Client may have already disconnected; cancellation is best-effort notification.
                }

                SendCommandResponseMessage("Cancelled");
                throw;
            }
            catch (Exception exc)
            {
                // Other errors are reported as a MeasurementError response on the stream and as a
                // message, and the method then returns normally.
                try
                {
                    // Pass an error message to the caller
                    var response = new MeasureGeTargetsResponse()
                    {
                        LrHandle = LrHandle, ErrorCode = LrErrorCode.MeasurementError,
                        ErrorMessage = "Error measuring GE targets: " + exc.Message
                    };
                    responseStream.WriteAsync(response).GetAwaiter().GetResult();
                }
                catch
                {
                    // Client may have already disconnected; error-reporting is best-effort notification.
                }

                SendCommandResponseMessage($"Error: {exc.Message} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }

            // Receives every progress report from the controller, and the lambda above always
            // passes a null sender.
            void IProgress_OnProgress(object? sender, MeasureGeProgressEventArgs args)
            {
                try
                {
                    // Respond with the Json version of the current reading
                    var jResults = new JObject { { "Results", new JArray() { args.Result.ToJson() } } };
                    // Each progress response carries exactly one result as indented JSON under
                    // Results, plus the percent complete and the partial flag. A cancelled
                    // progress event maps to the Cancelled error code.
                    var response = new MeasureGeTargetsResponse()
                    {
                        LrHandle = LrHandle,
                        ErrorCode = args.IsCancelled ? LrErrorCode.Cancelled : LrErrorCode.Success,
                        PercentComplete = args.PercentComplete,
                        Json = jResults.ToString(Newtonsoft.Json.Formatting.Indented),
                        IsPartialResult = args.IsPartialResult
                    };

                    // Append this result's scan data to the whole of the responses
                    var scanData = new ScanDataXyz();
                    scanData.Points.Append(args.Result.ScanData);
                    response.ScanData.Add(scanData);

                    // Any failure while building or writing this response is swallowed, so the
                    // status messages below are still published after the client has gone.
                    responseStream.WriteAsync(response).GetAwaiter().GetResult();
                }
                catch
                {
                }

                // Display a status message
                var status =
                    args.Result.Success
                        ? "Success"
                        : "Fail (" + args.Result.Message + ")";

                // A blank or whitespace-only target name falls back to the target's type in the
                // status text.
                var targetName = string.IsNullOrWhiteSpace(args.Result.TargetName)
                    ? args.Target.Type
                    : args.Result.TargetName;

                var pointCount = args.Result.ScanData.Count;
                var pp = args.Result.ScanData.Count == 1 ? "" : "s";
                // A partial result reports only its point count and returns, so the Success or
                // Fail line is published once per target, when its final result arrives.
                if (args.Result.IsPartialResult)
                {
                    SendCommandResponseMessage($"Target {targetName} scanned {pointCount} point{pp}.");
                    return;
                }

                // A final result with zero points skips the count line and reports only its
                // status; for example, a failed target with no scan data yields just "Target X:
                // Fail (reason)".
                if (pointCount > 0)
                {
                    SendCommandResponseMessage($"Target {targetName} scanned {pointCount} point{pp}.");
                }

                SendCommandResponseMessage($"Target {targetName}: {status}");
            }
        }

        // Periodically sends current position to the client
        public void StreamCurrentPosition(StreamCurrentPositionRequest request,
            IServerStreamWriter<StreamCurrentPositionResponse> responseStream)
        {
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage($"StreamCurrentPosition()");
            // One response object is reused for every write, and its position is overwritten in
            // place on each pass.
            var response = new StreamCurrentPositionResponse()
            {
                LrHandle = request.LrHandle,
                CurrentPosition = new AzElRange()
            };
            try
            {
                var counter = 0;
                // Ends when the client disconnects (WriteAsync throws RpcException)
                // or the LR is no longer available.
                while (Controller.IsConnected)
                {
                    response.CurrentPosition.FromGeomAer(Controller.CurrentPosition);
                    responseStream.WriteAsync(response).GetAwaiter().GetResult();
                    // The 200 ms pause caps the rate at about five updates per second, and it
                    // blocks the calling thread for as long as the stream lasts.
                    Thread.Sleep(TimeSpan.FromMilliseconds(200));
                    // Counts completed writes; the count appears in the closing message.
                    counter++;
                }

                // The plural suffix follows the same rule as in ScanPath.
                string pp = counter == 1 ? "" : "s";
                SendCommandResponseMessage(
                    $"Success: Ended StreamCurrentPosition after {counter} point{pp} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }
            catch (Exception exc)
            {
                // A failed write, such as one to a client that has disconnected, ends the loop
                // through this catch. The exception is not rethrown, so the call always completes
                // normally.
                SendCommandResponseMessage(
                    $"Error from StreamCurrentPosition: {exc.Message} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }

            return;
        }

        // Is the requested UI element shown?
        public void IsUiElementShown(IsUiElementShownRequest request, ref IsUiElementShownResponse response)
        {
            // Names are matched exactly and case-sensitively, and only "video" is recognised. This
            // handler publishes no command or response messages.
            string uiName = request.UiName;
            var wm = Lib.Services.GetRequiredService<IWindowManagerService>();

            switch (uiName)
            {
                case "video":
                    // The window is looked up by page key and this connection's controller, so
                    // each connection has its own video window.
                    response.IsShown = wm.IsWindowOpen("Video", Controller);
                    return;
                default:
                    // An unknown name reports IsShown false with UnknownParameter rather than
                    // throwing.
                    response.IsShown = false;
                    response.ErrorCode = LrErrorCode.UnknownParameter;
                    response.ErrorMessage = "Unknown UI Element '" + request.UiName;
                    break;
            }
        }

        // Captures one raw or bitmap frame from the active LR video camera.
        public void CaptureVideoFrame(CaptureVideoFrameRequest request, ref CaptureVideoFrameResponse response)
        {
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage(
                $"CaptureVideoFrame(raw={request.Raw}, format={request.Format}, metadataOnly={request.MetadataOnly})");

            try
            {
                // The synchronous entry point blocks on the shared async routine. The response
                // passed by ref is filled in place, not replaced.
                PopulateCaptureVideoFrameResponseAsync(request, response).GetAwaiter().GetResult();

                SendCommandResponseMessage(response.ErrorCode != LrErrorCode.Success
                    ? $"Fail: {response.ErrorMessage} ({sw.Elapsed.TotalMilliseconds:F3}ms)"
                    : $"Success: captured {response.ImageData.Length} bytes as {response.ImageFormat} " +
                      $"({response.Width}x{response.Height}, stride={response.Stride}) " +
                      $"({sw.Elapsed.TotalMilliseconds:F3}ms)");
            }
            catch (Exception ex)
            {
                // Any exception, including NotSupportedException from an unsupported format,
                // becomes InternalError rather than propagating.
                response.ErrorCode = LrErrorCode.InternalError;
                response.ErrorMessage = ex.Message;
                SendCommandResponseMessage(
                    $"Fail: {response.ErrorMessage} ({sw.Elapsed.TotalMilliseconds:F3}ms)");
            }
        }

        /// <summary>
        /// The awaitable twin of CaptureVideoFrame, with the same messages and error handling.
        /// ConfigureAwait(false) keeps its continuation off the caller's synchronization context.
        /// </summary>
        public async Task CaptureVideoFrameAsync(CaptureVideoFrameRequest request, CaptureVideoFrameResponse response)
        {
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage(
                $"CaptureVideoFrame(raw={request.Raw}, format={request.Format}, metadataOnly={request.MetadataOnly})");

            try
            {
                await PopulateCaptureVideoFrameResponseAsync(request, response).ConfigureAwait(false);

                SendCommandResponseMessage(response.ErrorCode != LrErrorCode.Success
                    ? $"Fail: {response.ErrorMessage} ({sw.Elapsed.TotalMilliseconds:F3}ms)"
                    : $"Success: captured {response.ImageData.Length} bytes as {response.ImageFormat} " +
                      $"({response.Width}x{response.Height}, stride={response.Stride}) " +
                      $"({sw.Elapsed.TotalMilliseconds:F3}ms)");
            }
            catch (Exception ex)
            {
                response.ErrorCode = LrErrorCode.InternalError;
                response.ErrorMessage = ex.Message;
                SendCommandResponseMessage(
                    $"Fail: {response.ErrorMessage} ({sw.Elapsed.TotalMilliseconds:F3}ms)");
            }
        }

        private async Task PopulateCaptureVideoFrameResponseAsync(CaptureVideoFrameRequest request,
            CaptureVideoFrameResponse response)
        {
            // The handle is copied from the request, not taken from this connection.
            response.LrHandle = request.LrHandle;

            // An unspecified format defaults to JPEG. Any format other than Jpg or Bgr24 throws in
            // the mapping below, before the camera is asked for anything.
            var public_format = request.Format == VideoFrameFormat.Unspecified ? VideoFrameFormat.Jpg : request.Format;
            var captureResponse = await Controller
                .CaptureVideoSnapshotAsync(
                    request.Raw,
                    ToSnapshotImageFormat(public_format),
                    request.MetadataOnly)
                .ConfigureAwait(false);

            // A null capture result yields InternalError and leaves the image fields untouched.
            if (captureResponse == null)
            {
                response.ErrorCode = LrErrorCode.InternalError;
                response.ErrorMessage = "Unable to capture video snapshot.";
                return;
            }

            // The reported format is mapped back from the capture result, not copied from the
            // request.
            response.ImageFormat = ToPublicVideoFrameFormat(captureResponse.ImageFormat);
            response.Width = captureResponse.Width;
            response.Height = captureResponse.Height;
            response.Stride = captureResponse.Stride;
            // A null image is replaced with an empty ByteString, so the bytes field is never
            // assigned null.
            response.ImageData = captureResponse.ImageData ?? ByteString.Empty;
            response.ErrorCode = LrErrorCode.Success;
            response.ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Maps only Jpg and Bgr24. Every other value, including Unspecified, throws
        /// NotSupportedException, which is why Unspecified is replaced with Jpg before this is
        /// called.
        /// </summary>
        private static AlbeNex.LR.Mv5Video.ImageFormat ToSnapshotImageFormat(VideoFrameFormat format)
        {
            return format switch
            {
                VideoFrameFormat.Jpg => AlbeNex.LR.Mv5Video.ImageFormat.Jpg,
                VideoFrameFormat.Bgr24 => AlbeNex.LR.Mv5Video.ImageFormat.Bgr,
                _ => throw new NotSupportedException($"Unsupported video frame format '{format}'.")
            };
        }

        /// <summary>
        /// The reverse mapping has the same two cases; any other camera format throws, and the
        /// callers turn that into InternalError.
        /// </summary>
        private static VideoFrameFormat ToPublicVideoFrameFormat(AlbeNex.LR.Mv5Video.ImageFormat format)
        {
            return format switch
            {
                AlbeNex.LR.Mv5Video.ImageFormat.Bgr => VideoFrameFormat.Bgr24,
                AlbeNex.LR.Mv5Video.ImageFormat.Jpg => VideoFrameFormat.Jpg,
                _ => throw new NotSupportedException($"Unsupported snapshot image format '{format}'.")
            };
        }


        // Bring up requested UI at a particular place, and wait till it closes
        public void ShowUiElement(ShowUiElementRequest request, ref ShowUiElementResponse response)
        {
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage($"ShowUiElement(ui_name=\"{request.UiName}\", modal={request.Modal})");
            // Runs the UI work through the UI host and blocks the request thread until the page
            // closes. The response passed by ref is then replaced with the one built on the UI
            // side.
            response = _uiHost.InvokeAsync(() => ShowUiElement(request, sw)).GetAwaiter().GetResult();
        }

        // Shows the specified UI element and waits for it to complete.
        // Must not be called from the LR thread.
        private async Task<ShowUiElementResponse> ShowUiElement(ShowUiElementRequest req, Stopwatch sw)
        {
            // A fresh response is built and returned. Every branch sets its error code, and any
            // exception becomes InternalError carrying its message.
            var response = new ShowUiElementResponse();
            try
            {
                string uiName = req.UiName;
                string referenceString;

                // Names are exact and case-sensitive. Modal pages are awaited until they close,
                // while video returns as soon as its modeless window is shown.
                switch (uiName)
                {
                    case "video":
                        referenceString = ShowVideoUi(req, response);
                        break;
                    case "flip_test":
                        referenceString = await ShowFlipTestAsync(req, response);
                        break;
                    case "self_test":
                        referenceString = await ShowSelfTestAsync(req, response);
                        break;
                    case "settings":
                        referenceString = await ShowSettingsAsync(req, response);
                        break;
                    case "environment":
                        referenceString = await ShowEnvironmentAsync(req, response);
                        break;
                    case "about":
                        referenceString = await ShowAboutAsync(req, response);
                        break;
                    case "beam_position":
                        referenceString = await ShowBeamPositionAsync(req, response);
                        break;
                    default:
                        response.ErrorCode = LrErrorCode.UnknownParameter;
                        response.ErrorMessage = '"' + uiName + "\" is not a known UI element";
                        referenceString = "Fail: " + response.ErrorMessage;
                        break;
                }

                // The reference string already starts with Success, Completed or Fail, so the
                // message reads like " Success: Settings UI completed (12.345ms )", with a leading
                // space.
                SendCommandResponseMessage($" {referenceString} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }
            catch (Exception exc)
            {
                response.ErrorCode = LrErrorCode.InternalError;
                response.ErrorMessage = exc.Message;
                SendCommandResponseMessage(
                    $"Error from ShowUiElement: {exc.Message} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }

            return response;
        }

        private static nint? TryGetClientHwnd(ShowUiElementRequest req)
        {
            // Reads the optional client window handle. An absent parameter, one without a u64
            // value, or a zero value all mean no handle; a nonzero u64 is cast to a native int.
            if (req.Parameters.TryGetValue("client_hwnd", out var cv) && cv.HasU64 && cv.U64 != 0)
                return (nint)cv.U64;
            return null;
        }

        private string ShowVideoUi(ShowUiElementRequest req, ShowUiElementResponse response)
        {
            var wm = _uiHost.WindowManager;
            nint? clientHwnd = TryGetClientHwnd(req);

            // An open window is brought to the front, over the client window when a handle was
            // given, rather than being opened a second time.
            if (wm.IsWindowOpen("Video", Controller))
            {
                wm.BringModelessToFront("Video", Controller, clientHwnd);
                response.ErrorCode = LrErrorCode.Success;
                response.ErrorMessage = string.Empty;
                return "Success: Video UI was already shown";
            }

            // ErrorMessage is not set on this path, so the new response keeps its default value.
            var shown = wm.ShowModeless<VideoPageViewModel>("Video", Controller, clientHwnd);
            response.ErrorCode = shown ? LrErrorCode.Success : LrErrorCode.InternalError;
            return shown ? "Success: Video UI is now shown." : "Fail: Video UI could not be shown";
        }

        private async Task<string> ShowFlipTestAsync(ShowUiElementRequest req, ShowUiElementResponse response)
        {

            var wm = _uiHost.WindowManager;
            // The map indexer throws KeyNotFoundException when auto_start is absent, which the
            // caller reports as InternalError, so requests for this page must always include it.
            var autoStart = req.Parameters["auto_start"].B;
            var mainWin = _uiHost.MainWindow;

            // Awaits until the modal Flip Test page closes and returns its status. The page
            // receives auto_start as its navigation parameter and shows no close button.
            var result = await wm.ShowModalPageAsync<FlipTestPage, FlipTestStatus>(
                parent: mainWin,
                headerText: "Flip Test",
                options: new ModalDialogOptions
                {
                    ShowCloseButton = false,
                    ShowMinMaxButtons = false,
                    CenterOnHwnd = TryGetClientHwnd(req),
                    NavigationParameter = autoStart
                },
                controller: Controller);

            // Results are returned as named generic parameters: positions as aer, qualities and
            // the elevation offset as doubles, flags as booleans and the last error as a string.
            response.ReturnValue["fs_aer"] = new GenericParameter
            {
                Aer = result.FrontMeasurement.FromGeomAer()
            };

            response.ReturnValue["fs_q"] = new GenericParameter
            {
                D = result.FrontMeasurement.Quality
            };

            response.ReturnValue["bs_aer"] = new GenericParameter
            {
                Aer = result.BackMeasurement.FromGeomAer()
            };

            response.ReturnValue["bs_q"] = new GenericParameter
            {
                D = result.BackMeasurement.Quality
            };

            response.ReturnValue["diff_aer"] = new GenericParameter
            {
                Aer = result.DifferenceMeasurement.FromGeomAer()
            };

            response.ReturnValue["flip_test_successful"] = new GenericParameter
            {
                B = result.FlipTestSuccessful
            };

            response.ReturnValue["el_offset_updated"] = new GenericParameter
            {
                B = result.ElOffsetUpdated
            };

            response.ReturnValue["el_offset_new_value"] = new GenericParameter
            {
                D = result.ElOffsetNewValue
            };

            response.ReturnValue["error_message"] = new GenericParameter
            {
                S = result.LastError
            };

            // The error code shows only that the page ran. Whether the test passed is in
            // flip_test_successful, and a failed test is summarised as "Completed" rather than
            // "Fail".
            response.ErrorCode = LrErrorCode.Success;
            response.ErrorMessage = string.Empty;

            var status = result.FlipTestSuccessful ? "Success" : "Completed";
            return $"{status}: Flip Test UI completed";
        }

        private async Task<string> ShowSelfTestAsync(ShowUiElementRequest req,
            ShowUiElementResponse response)
        {
            var wm = _uiHost.WindowManager;
            // The same rule as the flip test applies: auto_start is required, or the lookup throws
            // and the request ends as InternalError.
            var autoStart = req.Parameters["auto_start"].B;
            var mainWin = _uiHost.MainWindow;

            // Awaits until the modal Self Test page closes and returns its status, again with no
            // close button and auto_start as the navigation parameter.
            var result = await wm.ShowModalPageAsync<SelfTestPage, SelfTestStatus>(
                parent: mainWin,
                headerText: "Self Test",
                options: new ModalDialogOptions
                {
                    ShowCloseButton = false,
                    ShowMinMaxButtons = false,
                    CenterOnHwnd = TryGetClientHwnd(req),
                    NavigationParameter = autoStart
                },
                controller: Controller);

            // TotalPointCount is returned as a double under mirror_measurement_count.
            response.ReturnValue["mirror_measurement_count"] = new GenericParameter
            {
                D = result.TotalPointCount
            };

            response.ReturnValue["mirror_offset"] = new GenericParameter
            {
                D = result.MirrorOffset
            };

            response.ReturnValue["mirror_offset_std_dev"] = new GenericParameter
            {
                D = result.MirrorOffsetStdDev
            };

            response.ReturnValue["mean_quality"] = new GenericParameter
            {
                D = result.MeanQuality
            };

            response.ReturnValue["mirror_offset_spread_in_spec"] = new GenericParameter
            {
                B = result.MirrorOffsetSpreadInSpec
            };

            response.ReturnValue["mirror_offset_std_dev_in_spec"] = new GenericParameter
            {
                B = result.MirrorOffsetStdDevInSpec
            };

            response.ReturnValue["mean_quality_in_spec"] = new GenericParameter
            {
                B = result.MeanQualityInSpec
            };

            response.ReturnValue["passed_overall"] = new GenericParameter
            {
                B = result.SelfTestSuccessful
            };

            var passed = result.SelfTestSuccessful;

            var errorMessage = result.LastError;

            // error_message is empty when the self test passed, even if LastError holds text.
            response.ReturnValue["error_message"] = new GenericParameter
            {
                S = passed ? string.Empty : errorMessage
            };

            response.ErrorCode = LrErrorCode.Success;
            response.ErrorMessage = string.Empty;

            // As with the flip test, a failed self test still returns Success as the error code
            // and is summarised as "Completed".
            var status = result.SelfTestSuccessful ? "Success" : "Completed";
            return $"{status}: Self Test UI completed";
        }

        private async Task<string> ShowSettingsAsync(ShowUiElementRequest req,
            ShowUiElementResponse response)
        {
            var wm = _uiHost.WindowManager;

            var mainWin = _uiHost.MainWindow;
            // The Settings page returns no result. The response is Success once it closes,
            // whatever the user did on it.
            await wm.ShowModalPageAsync<LrSettingsPage>(
                parent: mainWin,
                headerText: "Settings",
                options: new ModalDialogOptions
                {
                    ShowCloseButton = true,
                    ShowMinMaxButtons = false,
                    AllowResize = true,
                    CenterOnHwnd = TryGetClientHwnd(req)
                },
                controller: Controller);

            response.ErrorCode = LrErrorCode.Success;
            response.ErrorMessage = string.Empty;
            return "Success: Settings UI completed";
        }

        private async Task<string> ShowEnvironmentAsync(ShowUiElementRequest req, ShowUiElementResponse response)
        {
            var wm = _uiHost.WindowManager;
            var mainWin = _uiHost.MainWindow;
            // The Environment page is shown the same way as Settings: resizable, with a close
            // button and no result read back.
            await wm.ShowModalPageAsync<EnvironmentPage>(
                parent: mainWin,
                headerText: "Environment",
                options: new ModalDialogOptions
                {
                    ShowCloseButton = true,
                    ShowMinMaxButtons = false,
                    AllowResize = true,
                    CenterOnHwnd = TryGetClientHwnd(req)
                },
                controller: Controller);

            response.ErrorCode = LrErrorCode.Success;
            response.ErrorMessage = string.Empty;
            return "Success: Environment UI completed";
        }

        private async Task<string> ShowAboutAsync(ShowUiElementRequest req, ShowUiElementResponse response)
        {
            var wm = _uiHost.WindowManager;
            var mainWin = _uiHost.MainWindow;
            // The About page is the only one of these pages that is not resizable; the response is
            // Success once it closes.
            await wm.ShowModalPageAsync<AboutPage>(
                parent: mainWin,
                headerText: "About",
                options: new ModalDialogOptions
                {
                    ShowCloseButton = true,
                    ShowMinMaxButtons = false,
                    AllowResize = false,
                    CenterOnHwnd = TryGetClientHwnd(req)
                },
                controller: Controller);

            response.ErrorCode = LrErrorCode.Success;
            response.ErrorMessage = string.Empty;
            return "Success: About UI completed";
        }

        private async Task<string> ShowBeamPositionAsync(ShowUiElementRequest req, ShowUiElementResponse response)
        {
            var wm = _uiHost.WindowManager;
            var mainWin = _uiHost.MainWindow;
            // The Beam Position page is resizable, has a close button and returns no result.
            await wm.ShowModalPageAsync<BeamPositionPage>(
                parent: mainWin,
                headerText: "Beam Position",
                options: new ModalDialogOptions
                {
                    ShowCloseButton = true,
                    ShowMinMaxButtons = false,
                    AllowResize = true,
                    CenterOnHwnd = TryGetClientHwnd(req)
                },
                controller: Controller);

            response.ErrorCode = LrErrorCode.Success;
            response.ErrorMessage = string.Empty;
            return "Success: Beam Position UI completed";
        }

        // Despite the name of the request message and response message, this implementation closes the UI rather
        // than hiding it.
        public void HideUiElement(HideUiElementRequest request, ref HideUiElementResponse response)
        {
            var sw = Stopwatch.StartNew();
            SendCommandReceivedMessage("HideUiElement(ui_name=\"" + request.UiName + "\")");
            // HideUiElement is synchronous, so it is wrapped in Task.FromResult to fit the UI
            // host's task-returning InvokeAsync. The request thread still blocks until it
            // finishes.
            response = _uiHost.InvokeAsync(() => Task.FromResult(HideUiElement(request, sw))).GetAwaiter().GetResult();
        }

        // Closes the specified UI element.
        // Must not be called from the LR thread.
        private HideUiElementResponse HideUiElement(HideUiElementRequest req, Stopwatch sw)
        {
            var response = new HideUiElementResponse();
            try
            {
                var wm = _uiHost.WindowManager;
                string uiName = req.UiName;
                string referenceString;

                // Only "video" is recognised, and no check is made that the window is open before
                // CloseModeless is called.
                switch (uiName)
                {
                    case "video":
                        wm.CloseModeless("Video", Controller);
                        response.ErrorCode = LrErrorCode.Success;
                        referenceString = $"Success: {uiName} UI is now closed.";
                        break;
                    default:
                        response.ErrorCode = LrErrorCode.UnknownParameter;
                        response.ErrorMessage = '"' + uiName + "\" is not a known UI element";
                        referenceString = "Fail: " + response.ErrorMessage;
                        break;
                }

                // The reference string is printed after a leading space, matching ShowUiElement's
                // format.
                SendCommandResponseMessage($" {referenceString} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }
            catch (Exception exc)
            {
                response.ErrorCode = LrErrorCode.InternalError;
                response.ErrorMessage = exc.Message;
                SendCommandResponseMessage(
                    $"Error from HideUiElement: {exc.Message} ({sw.Elapsed.TotalMilliseconds:F3}ms )");
            }

            return response;
        }

        // sets the unit symbol and conversion factor and precision
        public void SetDisplayFormat(SetDisplayFormatRequest request, ref SetDisplayFormatResponse response)
        {
            SendCommandReceivedMessage(
                $"SetDisplayFormat(linear_conversion={request.LinearConversion}, " +
                $"angular_conversion={request.AngularConversion}, " +
                $"linear_precision={request.LinearPrecision}, " +
                $"angular_precision={request.AngularPrecision})");

            // The stopwatch starts after the command message, so the reported time covers only
            // matching and applying the units.
            var sw = Stopwatch.StartNew();
            try
            {
                // Matches the factor, in units per meter, against known units, each with its own
                // tolerance. For example, 1000.0005 is within 1e-3 of 1000 and selects Millimeter,
                // and 39.3701 is within 1e-4 of 39.37007874 and selects Inch; anything else yields
                // null.
                LinearUnit? linearUnit = request.LinearConversion switch
                {
                    _ when Math.Abs(request.LinearConversion - 1.0)              < 1e-6 => LinearUnit.Meter,
                    _ when Math.Abs(request.LinearConversion - 1_000.0)          < 1e-3 => LinearUnit.Millimeter,
                    _ when Math.Abs(request.LinearConversion - 1_000_000.0)      < 1.0  => LinearUnit.Micron,
                    _ when Math.Abs(request.LinearConversion - 39.37007874015748) < 1e-4 => LinearUnit.Inch,
                    _ => null
                };

                // An unknown linear factor rejects the whole request before anything is stored, so
                // the angular settings are not applied either.
                if (linearUnit is null)
                {
                    response = new SetDisplayFormatResponse
                    {
                        ErrorCode    = LrErrorCode.UnknownParameter,
                        ErrorMessage = $"LinearConversion={request.LinearConversion} does not match any known unit"
                    };
                    SendCommandResponseMessage($"Fail: {response.ErrorMessage}");
                    return;
                }

                // The angular factor is in units per radian. Degrees need about seven significant
                // digits: 57.2958 differs from 57.29577951 by about 2e-5, beyond the 1e-6
                // tolerance, and is rejected.
                AngularUnit? angularUnit = request.AngularConversion switch
                {
                    _ when Math.Abs(request.AngularConversion - 1.0)              < 1e-9 => AngularUnit.Radians,
                    _ when Math.Abs(request.AngularConversion - 57.29577951308232) < 1e-6 => AngularUnit.Degrees,
                    _ => null
                };

                if (angularUnit is null)
                {
                    response = new SetDisplayFormatResponse
                    {
                        ErrorCode    = LrErrorCode.UnknownParameter,
                        ErrorMessage = $"AngularConversion={request.AngularConversion} does not match any known unit"
                    };
                    SendCommandResponseMessage($"Fail: {response.ErrorMessage}");
                    return;
                }

                // Writes to the shared application settings rather than to this connection. The
                // precisions are stored exactly as given, with no range check.
                var units = Context.Instance.ApplicationSettings.Units;
                units.LinearUnits      = linearUnit.Value;
                units.AngularUnits     = angularUnit.Value;
                units.LinearPrecision  = request.LinearPrecision;
                units.AngularPrecision = request.AngularPrecision;

                response = new SetDisplayFormatResponse { ErrorCode = LrErrorCode.Success };
                SendCommandResponseMessage($"Success ({sw.Elapsed.TotalMilliseconds:F3}ms)");
            }
            catch (Exception exc)
            {
                // Any exception while applying the settings becomes InternalError, and settings
                // already assigned before the failure stay changed.
                response = new SetDisplayFormatResponse
                {
                    ErrorCode    = LrErrorCode.InternalError,
                    ErrorMessage = exc.Message
                };
                SendCommandResponseMessage($"Error: {exc.Message} ({sw.Elapsed.TotalMilliseconds:F3}ms)");
            }
        }

        // get the user interaction mode of the LR object
        public void GetUserInteractionMode(GetUserInteractionModeRequest request,
            ref GetUserInteractionModeResponse response)
        {
            SendCommandReceivedMessage($"GetUserInteractionMode()");
            // Returns the mode stored on this connection, which is the enum's default until
            // SetUserInteractionMode is called.
            response = new GetUserInteractionModeResponse()
            {
                Mode = UserInteractionMode,
                ErrorCode = LrErrorCode.Success
            };
            SendCommandResponseMessage($"Success: {UserInteractionMode}");
        }

        // set the user interaction mode of the LR object
        public void SetUserInteractionMode(SetUserInteractionModeRequest request,
            ref SetUserInteractionModeResponse response)
        {
            SendCommandReceivedMessage($"SetUserInteractionMode({request.Mode})");
            // Only the property on this connection changes. Nothing is sent to the controller or
            // saved, so a new connection starts from the default again.
            UserInteractionMode = request.Mode;
            response = new SetUserInteractionModeResponse()
            {
                ErrorCode = LrErrorCode.Success
            };
            SendCommandResponseMessage($"Success: {request.Mode}");
        }
    }
}
