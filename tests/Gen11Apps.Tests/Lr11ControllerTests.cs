using System.Net;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Mv5Video;
using Lr11StandIn;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Gen11Apps.Tests;

/// <summary>Tests that run the LR stand-in on Comm11's fixed loopback ports, one at a time.</summary>
[CollectionDefinition("lr11", DisableParallelization = true)]
public class Lr11Collection;

/// <summary>Comm11's Controller against the generation-11 LR stand-in (stubs/lr11) on loopback.</summary>
[Collection("lr11")]
public class Lr11ControllerTests
{
    /// <summary>A stand-in LR with the device data of stubs/lr11 and the given serial number.</summary>
    internal static Lr11Device NewDevice(string serial = "LR11-0001")
    {
        var data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "lr11.json")));
        data.SelectToken("Configs.ScannerInfo.Value[?(@.Name == 'LRM Serial Number')].Value")!.Replace(serial);
        return new Lr11Device(data);
    }

    /// <summary>A stand-in LR on 127.0.0.1 and a Controller connected to it; both end with the test.</summary>
    private static async Task<T> WithConnected<T>(Lr11Device device, Func<Controller, Task<T>> job)
    {
        LrAgentTests.UseScratchSettings();
        await using WebApplication app = await Lr11Server.StartAsync(device, IPAddress.Loopback);
        using var controller = new Controller();
        await controller.ConnectAsync(IPAddress.Loopback).WaitAsync(TimeSpan.FromSeconds(30));
        try
        {
            return await job(controller);
        }
        finally
        {
            controller.Disconnect();
        }
    }

    private static async Task Eventually(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++) await Task.Delay(50);
        Assert.True(condition());
    }

    [Fact]
    public async Task ConnectDisconnectAndReconnectReachReady()
    {
        var device = NewDevice();
        LrAgentTests.UseScratchSettings();
        await using var app = await Lr11Server.StartAsync(device, IPAddress.Loopback);
        using var controller = new Controller();

        controller.Connect(IPAddress.Loopback);
        Assert.Equal(DeviceState.Ready, controller.State);
        Assert.True(controller.IsConnected);
        Assert.Equal("LR11-0001", controller.ScannerInfo.Properties.LrmSerialNumber);
        Assert.Equal("lr11-standin", controller.HostName);
        Assert.Equal(System.Environment.MachineName, device.Owner);

        controller.Disconnect();
        Assert.Equal(DeviceState.Disconnected, controller.State);
        Assert.True(device.Parked);
        await Eventually(() => device.Owner == null);

        await controller.ConnectAsync(IPAddress.Loopback);
        Assert.Equal(DeviceState.Ready, controller.State);
        controller.Disconnect();
    }

    [Fact]
    public async Task MovesAndReadsThePosition()
    {
        var device = NewDevice();
        await WithConnected(device, async controller =>
        {
            await controller.SetPositionAsync(0.1, 0.2, 5.0);
            Assert.Equal(0.1, device.Position.Az, 9);
            Assert.Equal(0.2, device.Position.El, 9);
            Assert.Equal(5.0, device.Position.Range, 9);
            await Eventually(() => Math.Abs(controller.CurrentPosition.El - 0.2) < 1e-5);
            Assert.Equal(0.1, controller.CurrentPosition.Az, 5);
            Assert.Equal(5.0, controller.CurrentPosition.Range, 4);

            await controller.MoveIncrementAsync(0.01, -0.02);
            Assert.Equal(0.11, device.Position.Az, 5);
            Assert.Equal(0.18, device.Position.El, 5);
            return 0;
        });
    }

    [Fact]
    public async Task ScanPathReturnsThePointsAlongThePath()
    {
        var device = NewDevice();
        var points = await WithConnected(device, async controller =>
        {
            await controller.SetPositionAsync(0.1, 0.2, 5.0);
            var trajectory = new TrajectoryRequestBuilder(0.1, 0.2, 5.0).ScanTo(new AzElRange(0.11, 0.2, 5.0), 0.001).ToTrajectoryRequest();
            return await controller.ScanPathAsync(trajectory, options: new ScanPathAsyncOptions { EnableAdvancedFiltering = false });
        });

        // 0.01 rad at 5 m is about 5 cm: the samples step along the azimuth, at most 1 mm apart, to the scan's end.
        var scan = points.Where(p => p.Index == 2).ToList();
        Assert.InRange(scan.Count, 49, 60);
        Assert.All(scan, p => Assert.Equal(0.2, p.El, 6));
        Assert.All(scan.Zip(scan.Skip(1)), pair => Assert.InRange((pair.Second.Az - pair.First.Az) * 5.0, 1e-5, 0.001));
        Assert.Equal(0.11, scan[^1].Az, 6);
    }

    [Fact]
    public async Task StopEndsARunningScanAndLeavesTheControllerReady()
    {
        var device = NewDevice();
        await WithConnected(device, async controller =>
        {
            controller.Stop(); // nothing runs, so nothing changes
            Assert.Equal(DeviceState.Ready, controller.State);

            var scan = controller.ScanPathAsync(new TrajectoryRequestBuilder(0.1, 0.2, 5.0).Pause(10.0).ToTrajectoryRequest());
            Assert.Equal(DeviceState.Busy, controller.State);
            controller.Stop();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => scan);
            Assert.Equal(DeviceState.Ready, controller.State);
            await controller.SetPositionAsync(0.1, 0.2, 5.0);
            return 0;
        });
    }

    [Fact]
    public async Task EnvironmentIsReadAndStreamed()
    {
        var device = NewDevice();
        await WithConnected(device, async controller =>
        {
            var read = await controller.GetCurrentEnvironmentAsync();
            Assert.Equal(21.5, read!.Entries["Temperature"]);
            Assert.Equal(755.0, controller.Environment.GetCurrentSensorValue("Pressure"));

            device.SetEnvironment("Temperature", 24.0);
            await Eventually(() => controller.Environment.GetCurrentSensorValue("Temperature") == 24.0);
            return 0;
        });
    }

    [Fact]
    public async Task HealthCodesOfTheHeadAreReported()
    {
        var device = NewDevice();
        await WithConnected(device, async controller =>
        {
            lock (device.Lock) device.ActiveHealthCodes.Add(2);
            await Eventually(() => controller.HealthStatus.GetActiveCodes().Any(c => c.Code == 2));
            Assert.Equal("Laser not ready", controller.HealthStatus.GetActiveCodes().Single(c => c.Code == 2).Description);

            lock (device.Lock) device.ActiveHealthCodes.Clear();
            await Eventually(() => !controller.HealthStatus.GetActiveCodes().Any(c => c.Code == 2));
            return 0;
        });
    }

    [Fact]
    public async Task ConfigsAndPropertiesAreSetAndReadBack()
    {
        var device = NewDevice();
        await WithConnected(device, async controller =>
        {
            const string offset = "DesktopSettings/Video/Azimuth Offset";
            var set = await controller.SetConfigAsync(new SetConfigRequest(offset, 0.25));
            Assert.True(set.GetSuccess(offset));
            Assert.Equal(0.25, controller.DesktopSettings.Root.GetValue(offset, 0.0));
            var read = await controller.GetConfigAsync(RootConfigName.DesktopSettings);
            Assert.Equal(0.25, read.GetValue(offset, 0.0));

            var refused = await controller.SetConfigAsync(new SetConfigRequest("DesktopSettings/Video/No Such Entry", 1.0));
            Assert.False(refused.Success);

            await controller.SetPropertyAsync(new SetPropertyRequest("Laser/Power", 0.5));
            Assert.Equal(0.5, await controller.GetPropertyAsync<double>("Laser/Power"));
            return 0;
        });
    }

    [Fact]
    public async Task DeviceCommandsActOnTheHead()
    {
        var device = NewDevice();
        await WithConnected(device, async controller =>
        {
            await controller.SetPositionAsync(0.3, 0.1, 4.0);
            var home = await controller.HomeAsync(new HomeRequest(HomeCommand.HomeAz));
            Assert.True(home.Success);
            Assert.Equal((0.0, 0.1), (device.Position.Az, Math.Round(device.Position.El, 9)));

            Assert.True((await controller.UpdateFactoryConfigAsync()).Success);
            var odometer = await controller.GetOdometerInfoAsync();
            Assert.StartsWith("Moves: 1; Trajectories: 0;", odometer.Info);
            Assert.EndsWith("Factory config saved: yes", odometer.Info);
            return 0;
        });
    }

    [Fact]
    public async Task VideoSnapshotComesFromTheHeadCamera()
    {
        var device = NewDevice();
        LrAgentTests.UseScratchSettings();
        Context.Instance.ApplicationSettings.Video.Source = "LaserRadar";
        var (raw, jpeg) = await WithConnected(device, async controller =>
        {
            await Eventually(() => controller.VideoStatus.Status == AlbeNex.LR.Comm11.Channels.VideoMonitorStatus.Connected);
            return (await controller.CaptureVideoSnapshotAsync(raw: true, format: ImageFormat.Rgb),
                await controller.CaptureRawVideoSnapshotAsync());
        });

        Assert.True(raw.Success);
        Assert.Equal((1920u, 1080u, 1920u * 3), (raw.Width, raw.Height, raw.Stride));
        Assert.Equal(1920 * 1080 * 3, raw.ImageData.Length);
        // The processed snapshot is a JPEG of the camera's resolution.
        var decoder = new JpegLibrary.JpegDecoder();
        decoder.SetInput(jpeg);
        decoder.Identify();
        Assert.Equal((1920, 1080), (decoder.Width, decoder.Height));
    }
}
