using System.Net;
using AlbeNex.LR.Api.Grpc;
using AlbeNex.LR.LrAgentLib;
using Grpc.Core;
using Grpc.Net.Client;
using Lr11StandIn;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Gen11Apps.Tests;

/// <summary>
/// LrAgent as its App starts it (Lib.ConfigureServices, Lib.StartServices: the gRPC server on the LrApi port),
/// called over gRPC by two client programs, each driving its own stand-in LR on loopback (127.0.0.1, 127.0.0.2).
/// </summary>
[Collection("lr11")]
public class Lr11AgentTests
{
    /// <summary>A client program's connection to the agent, calling its rpcs by the generated descriptors.</summary>
    private sealed class AgentClient(string address) : IDisposable
    {
        private readonly GrpcChannel _channel = GrpcChannel.ForAddress(address);

        public TResponse Call<TRequest, TResponse>(string rpc, TRequest request) where TRequest : class where TResponse : class =>
            _channel.CreateCallInvoker().BlockingUnaryCall(
                Lr11Server.Generated<TRequest, TResponse>(typeof(LrAgent), rpc), null, new CallOptions(deadline: DateTime.UtcNow.AddSeconds(30)), request);

        public AsyncServerStreamingCall<ConnectResponse> Connect(string lr) =>
            _channel.CreateCallInvoker().AsyncServerStreamingCall(
                Lr11Server.Generated<ConnectRequest, ConnectResponse>(typeof(LrAgent), "Connect"), null, new CallOptions(),
                new ConnectRequest { IpAddress = lr, ConnectionType = LrConnectionType.Controller });

        public void Dispose() => _channel.Dispose();
    }

    [Fact]
    public async Task TwoClientsConnectMoveAndShareSettingsThroughTheAgent()
    {
        LrAgentTests.UseScratchSettings();
        var lrA = Lr11ControllerTests.NewDevice("LR11-000A");
        var lrB = Lr11ControllerTests.NewDevice("LR11-000B");
        await using var standInA = await Lr11Server.StartAsync(lrA, IPAddress.Parse("127.0.0.1"));
        await using var standInB = await Lr11Server.StartAsync(lrB, IPAddress.Parse("127.0.0.2"));

        // The App's host, but headless: the keyboard hook and the UI thread the connection manager uses are WinUI's.
        var host = Host.CreateDefaultBuilder().ConfigureServices((context, services) =>
        {
            Lib.ConfigureServices(context, services);
            services.AddSingleton(_ => new ConnectionManager(new LrConnectionFactory(MonitorControllerFactory.Instance),
                activateKeyboardHook: () => { }, deactivateKeyboardHook: () => { }, stopAcceptingKeyboardInput: () => { },
                invokeOnUiThread: action => action()));
        }).Build();
        Lib.Host = host;
        Lib.StartServices();
        try
        {
            using var clientA = new AgentClient("http://127.0.0.1:51002");
            using var clientB = new AgentClient("http://127.0.0.1:51002");
            using var streamA = clientA.Connect("127.0.0.1");
            using var streamB = clientB.Connect("127.0.0.2");
            Assert.True(await streamA.ResponseStream.MoveNext());
            Assert.True(await streamB.ResponseStream.MoveNext());
            var (a, b) = (streamA.ResponseStream.Current, streamB.ResponseStream.Current);
            Assert.Equal((LrErrorCode.Success, LrStatus.Ready), (a.ErrorCode, a.Status));
            Assert.Equal((LrErrorCode.Success, LrStatus.Ready), (b.ErrorCode, b.Status));
            Assert.NotEqual(a.LrHandle, b.LrHandle);

            // Each client moves its own LR and reads the position back from it.
            var movedA = clientA.Call<SetPositionRequest, SetPositionResponse>("SetPosition", new SetPositionRequest
            { LrHandle = a.LrHandle, DesiredPosition = new AzElRange { Azimuth = 0.1, Elevation = 0.2, Range = 5.0 } });
            clientB.Call<MoveIncrementRequest, MoveIncrementResponse>("MoveIncrement", new MoveIncrementRequest
            { LrHandle = b.LrHandle, DeltaAz = -0.05, DeltaEl = 0.01 });
            Assert.Equal(LrErrorCode.Success, movedA.ErrorCode);
            Assert.Equal((0.1, 0.2, 5.0), (Math.Round(lrA.Position.Az, 9), Math.Round(lrA.Position.El, 9), Math.Round(lrA.Position.Range, 9)));
            Assert.Equal((-0.05, 0.01), (Math.Round(lrB.Position.Az, 9), Math.Round(lrB.Position.El, 9)));
            await Task.Delay(300);
            var readA = clientA.Call<GetPositionRequest, GetPositionResponse>("GetPosition", new GetPositionRequest { LrHandle = a.LrHandle });
            Assert.Equal((0.1, 0.2), (Math.Round(readA.CurrentPosition.Azimuth, 5), Math.Round(readA.CurrentPosition.Elevation, 5)));
            Assert.Equal(5.0, readA.CurrentPosition.Range, 2);   // from the focus stage, in whole counts
            var readB = clientB.Call<GetPositionRequest, GetPositionResponse>("GetPosition", new GetPositionRequest { LrHandle = b.LrHandle });
            Assert.Equal(-0.05, readB.CurrentPosition.Azimuth, 5);

            // A setting one client sets is what the other reads.
            const string precision = "Application/User Preferences/Units/Linear Precision";
            var set = clientA.Call<SetSettingsRequest, SetSettingsResponse>("SetSettings", new SetSettingsRequest
            { LrHandle = a.LrHandle, Settings = { new Setting { Name = precision, Value = new SettingValue { Int32Value = 5 } } } });
            var got = clientB.Call<GetSettingsRequest, GetSettingsResponse>("GetSettings", new GetSettingsRequest { LrHandle = b.LrHandle, Names = { precision } });
            Assert.Equal(LrErrorCode.Success, set.ErrorCode);
            Assert.Equal(5, got.Settings.Single().Value.Int32Value);
        }
        finally
        {
            // The ended Connect streams release both LRs (the release then stops at WinUI's window manager, which
            // closes the LR's windows and has no main window here).
            Lib.StopServices();
        }
    }
}
