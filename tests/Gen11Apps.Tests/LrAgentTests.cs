using System.Net;
using Grpc.Core;
using Grpc.Core.Testing;
using AlbeNex.LR.Api.Grpc;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.LrAgentLib;
using AlbeNex.LR.UI11.Contracts.Services;
using Lr11StandIn;
using Xunit;

namespace Gen11Apps.Tests;

/// <summary>
/// The LrAgent rpcs that need no window, called on LrAgentImpl as the gRPC server would: connect and
/// disconnect bookkeeping in the ConnectionManager (with Comm11 controllers connecting to the LR stand-in),
/// and application settings get/set.
/// </summary>
[Collection("lr11")]
public class LrAgentTests
{
    static LrAgentTests()
    {
        // Settings live under the user's application-data folder: point it at a scratch folder
        // before the Comm11 context first loads them.
        var folder = Path.Combine(Path.GetTempPath(), "gen11apps-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
    }

    /// <summary>Runs the static constructor above (scratch settings) for the other test classes.</summary>
    internal static void UseScratchSettings() { }

    /// <summary>Makes plain Comm11 controllers: the agent's own factory also registers them with the UI's monitor.</summary>
    private sealed class PlainControllerFactory : IControllerFactory
    {
        public List<Controller> Created { get; } = [];

        public Controller CreateController()
        {
            var controller = new Controller();
            Created.Add(controller);
            return controller;
        }

        public void ReleaseController(Controller controller) { }
    }

    /// <summary>A connect stream with no UI: no window manager, no notifications, an empty target catalog.</summary>
    private sealed class HeadlessStreamEnvironment : IConnectStreamEnvironment
    {
        public IWindowManagerService WindowManager => null!;
        public event EventHandler<ConfigEntryChangedEventArgs>? TargetSettingsChanged { add { } remove { } }
        public void SubscribeNotifications(LrConnection connection, EventHandler<NotificationEventArgs> handler) { }
        public void UnsubscribeNotifications(LrConnection connection, EventHandler<NotificationEventArgs> handler) { }
        public void InitializeGeTargetCatalog() { }
        public string GeTargetCatalogJson => "[]";
    }

    private sealed class Collector<T> : IServerStreamWriter<T>
    {
        public List<T> Written { get; } = [];
        public WriteOptions? WriteOptions { get; set; }
        public Action? AfterWrite { get; set; }

        public Task WriteAsync(T message)
        {
            // The agent reuses its response object, so each write is copied.
            Written.Add(message is Google.Protobuf.IDeepCloneable<T> c ? c.Clone() : message);
            AfterWrite?.Invoke();
            return Task.CompletedTask;
        }
    }

    private static ConnectionManager NewManager(PlainControllerFactory factory) =>
        new(new LrConnectionFactory(factory), activateKeyboardHook: () => { }, deactivateKeyboardHook: () => { }, stopAcceptingKeyboardInput: () => { },
            invokeOnUiThread: action => action());

    private static ServerCallContext Call(string peer = "ipv4:127.0.0.1:50000", CancellationToken token = default) =>
        TestServerCallContext.Create("rpc", null, DateTime.UtcNow.AddMinutes(1), new Metadata(), token, peer, null, null,
            _ => Task.CompletedTask, () => new WriteOptions(), _ => { });

    [Fact]
    public async Task ConnectStreamsUntilTheDeviceIsGoneThenReleasesTheConnection()
    {
        var factory = new PlainControllerFactory();
        var manager = NewManager(factory);
        var agent = new LrAgentImpl(manager, new HeadlessStreamEnvironment());
        var stream = new Collector<ConnectResponse>();
        var lr = await Lr11Server.StartAsync(Lr11ControllerTests.NewDevice(), IPAddress.Loopback);
        await using var _ = lr;

        // The LR answers the first tick, then drops off the network.
        stream.AfterWrite = () => { if (stream.Written.Count == 1) lr.StopAsync(new CancellationToken(true)); };
        await agent.Connect(new ConnectRequest { IpAddress = "127.0.0.1", ConnectionType = LrConnectionType.Controller }, stream, Call())
            .WaitAsync(TimeSpan.FromSeconds(30));

        var first = stream.Written[0];
        Assert.NotEqual(0UL, first.LrHandle);
        Assert.Equal(LrStatus.Ready, first.Status);
        Assert.Equal("lr11-standin", first.ConnectionData.HostName);
        Assert.Equal("127.0.0.1", first.ConnectionData.IpAddress);
        Assert.Equal("[]", first.GeTargetCatalog);
        Assert.Equal(LrStatus.Disconnected, stream.Written[^1].Status);
        // The stream ended by itself and released the connection: gone from the manager, its controller disconnected.
        Assert.Empty(manager.Connections);
        Assert.Null(manager.TryGetConnection(first.LrHandle));
        Assert.Equal(DeviceState.Disconnected, factory.Created.Single().State);
    }

    [Fact]
    public async Task DisconnectRpcReleasesOnlyThatConnection()
    {
        var factory = new PlainControllerFactory();
        var manager = NewManager(factory);
        var agent = new LrAgentImpl(manager, new HeadlessStreamEnvironment());
        var (lrA, lrB) = (Lr11ControllerTests.NewDevice("LR11-000A"), Lr11ControllerTests.NewDevice("LR11-000B"));
        await using var standInA = await Lr11Server.StartAsync(lrA, IPAddress.Parse("127.0.0.1"));
        await using var standInB = await Lr11Server.StartAsync(lrB, IPAddress.Parse("127.0.0.2"));
        var first = manager.Connect("127.0.0.1", "clientA", LrConnectionType.Controller);
        var second = manager.Connect("127.0.0.2", "clientA", LrConnectionType.Controller);
        Assert.NotEqual(first, second);

        var response = await agent.Disconnect(new DisconnectRequest { LrHandle = first }, Call());

        Assert.Equal(LrErrorCode.Success, response.ErrorCode);
        Assert.Equal(first, response.LrHandle);
        Assert.Null(manager.TryGetConnection(first));
        Assert.Same(factory.Created[1], manager.GetConnection(second).Controller);
        Assert.Equal(DeviceState.Disconnected, factory.Created[0].State);
        Assert.True(lrA.Parked);
        Assert.Equal(DeviceState.Ready, factory.Created[1].State);
        manager.DisconnectAll();
    }

    [Fact]
    public async Task AnAddressInUseIsRefusedToAnotherClientUntilReleased()
    {
        var factory = new PlainControllerFactory();
        var manager = NewManager(factory);
        var agent = new LrAgentImpl(manager, new HeadlessStreamEnvironment());
        await using var lr = await Lr11Server.StartAsync(Lr11ControllerTests.NewDevice(), IPAddress.Loopback);
        var held = manager.Connect("127.0.0.1", "clientA", LrConnectionType.Controller);

        var refused = new Collector<ConnectResponse>();
        await agent.Connect(new ConnectRequest { IpAddress = "127.0.0.1", ConnectionType = LrConnectionType.Controller }, refused,
            Call(peer: "ipv4:127.0.0.1:50001")).WaitAsync(TimeSpan.FromSeconds(20));

        var answer = Assert.Single(refused.Written);
        Assert.Equal(LrErrorCode.WrongConnectionType, answer.ErrorCode);
        Assert.Equal(0UL, answer.LrHandle);
        Assert.Equal(LrStatus.Disconnected, answer.Status);
        // The refusal leaves the holder's connection alone; once it is released the address is free.
        Assert.Same(factory.Created.Single(), manager.GetConnection(held).Controller);
        await agent.Disconnect(new DisconnectRequest { LrHandle = held }, Call());
        var again = manager.Connect("127.0.0.1", "ipv4:127.0.0.1:50001", LrConnectionType.Controller);
        Assert.Same(factory.Created[1], manager.GetConnection(again).Controller);
        Assert.Equal(LrStatus.Ready, manager.GetConnection(again).Status);
        manager.DisconnectAll();
    }

    [Fact]
    public async Task SettingsSetThenGetRoundTripsTypedValues()
    {
        var agent = new LrAgentImpl(NewManager(new PlainControllerFactory()), new HeadlessStreamEnvironment());
        const string precision = "Application/User Preferences/Units/Linear Precision";
        var original = (await agent.GetSettings(new GetSettingsRequest { Names = { precision } }, Call())).Settings.Single().Value.Int32Value;

        var set = await agent.SetSettings(new SetSettingsRequest
        {
            Settings = { new Setting { Name = precision, Value = new SettingValue { Int32Value = original + 1 } } }
        }, Call());
        var got = await agent.GetSettings(new GetSettingsRequest { Names = { precision } }, Call());

        Assert.Equal(LrErrorCode.Success, set.ErrorCode);
        Assert.Equal(LrErrorCode.Success, got.ErrorCode);
        Assert.Equal(SettingValue.ValueOneofCase.Int32Value, got.Settings.Single().Value.ValueCase);
        Assert.Equal(original + 1, got.Settings.Single().Value.Int32Value);
        Assert.Equal(original + 1, Context.Instance.ApplicationSettings.Units.LinearPrecision);
    }

    [Fact]
    public async Task SettingsRefuseUnknownNamesAndMismatchedTypes()
    {
        var agent = new LrAgentImpl(NewManager(new PlainControllerFactory()), new HeadlessStreamEnvironment());
        const string precision = "Application/User Preferences/Units/Linear Precision";
        var before = Context.Instance.ApplicationSettings.Units.LinearPrecision;

        var unknown = await agent.GetSettings(new GetSettingsRequest { Names = { precision, "Application/No Such Setting" } }, Call());
        var mismatched = await agent.SetSettings(new SetSettingsRequest
        {
            Settings = { new Setting { Name = precision, Value = new SettingValue { DoubleValue = 7.0 } } }
        }, Call());

        Assert.Equal(LrErrorCode.UnknownParameter, unknown.ErrorCode);
        Assert.Equal(LrErrorCode.UnknownParameter, mismatched.ErrorCode);
        Assert.Equal(before, Context.Instance.ApplicationSettings.Units.LinearPrecision);
    }
}
