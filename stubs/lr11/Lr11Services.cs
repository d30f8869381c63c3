// Stand-in for the generation-11 LR head's gRPC side: the LrControl service (AlbeNex.LR.Comm11's generated LrControlGrpc) and
// the video-control service (Mv5Video VideoControl), bound with AlbeNex.LR.Comm11's generated method descriptors and messages.
using System.Net;
using System.Reflection;
using AlbeNex.LR.Comm11.Channels;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.Mv5Video;
using Google.Protobuf;
using Grpc.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Range = AlbeNex.LR.Geom11.Range;

namespace Lr11StandIn;

internal static class Lr11Server
{
    /// <summary>The generated (private) method descriptor of a service class, e.g. __Method_SetPosition.</summary>
    public static Method<TRequest, TResponse> Generated<TRequest, TResponse>(Type service, string name)
        where TRequest : class where TResponse : class =>
        (Method<TRequest, TResponse>)service.GetField("__Method_" + name, BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;

    /// <summary>Serves the device on the LrControl and video-control ports of Comm11's port map.</summary>
    public static async Task<WebApplication> StartAsync(Lr11Device device, IPAddress address)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k =>
        {
            foreach (var port in new[] { ChannelType.LrControl.GetPort(), ChannelType.VideoControl.GetPort() })
                k.Listen(address, port, o => o.Protocols = HttpProtocols.Http2);
        });
        builder.Services.AddGrpc(o => o.MaxSendMessageSize = null);
        builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(2));
        builder.Services.AddSingleton(new LrControlService(device));
        builder.Services.AddSingleton(new VideoControlStandIn());
        var app = builder.Build();
        app.MapGrpcService<LrControlService>();
        app.MapGrpcService<VideoControlStandIn>();
        await app.StartAsync();
        return app;
    }

    public static ulong Now() => (ulong)DateTime.UtcNow.Ticks;

    public static TimeSpan Period(uint ms, int defaultMs) => TimeSpan.FromMilliseconds(ms > 0 ? ms : defaultMs);

    /// <summary>Writes a reply every period until the client ends the call.</summary>
    public static async Task Repeat<T>(IServerStreamWriter<T> replies, ServerCallContext context, TimeSpan period, Func<T?> next)
    {
        try
        {
            while (!context.CancellationToken.IsCancellationRequested)
            {
                if (next() is { } reply) await replies.WriteAsync(reply);
                await Task.Delay(period, context.CancellationToken);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }
}

[BindServiceMethod(typeof(LrControlService), nameof(BindService))]
/// <summary>Grpc.AspNetCore binds the public virtual methods of the type that declares BindService.</summary>
internal class LrControlService(Lr11Device device)
{
    private const uint Quality = 1000;

    public static void BindService(ServiceBinderBase binder, LrControlService? s)
    {
        var t = typeof(LrControl);
        binder.AddMethod(Lr11Server.Generated<ConnectionMessage, ConnectionMessage>(t, nameof(StreamConnectionKeepAlive)),
            s == null ? null : s.StreamConnectionKeepAlive);
        binder.AddMethod(Lr11Server.Generated<TrajectoryRequest, TrajectoryData>(t, nameof(ExecuteTrajectory)),
            s == null ? null : s.ExecuteTrajectory);
        binder.AddMethod(Lr11Server.Generated<CommandRequest, CommandResponse>(t, nameof(ExecuteCommand)),
            s == null ? null : s.ExecuteCommand);
        binder.AddMethod(Lr11Server.Generated<StreamCurrentPositionRequest, CurrentPosition>(t, nameof(StreamCurrentPosition)),
            s == null ? null : s.StreamCurrentPosition);
        binder.AddMethod(Lr11Server.Generated<StreamCurrentPmaRequest, CurrentPma>(t, nameof(StreamCurrentPma)),
            s == null ? null : s.StreamCurrentPma);
        binder.AddMethod(Lr11Server.Generated<Position, EmptyMessage>(t, nameof(SetPosition)),
            s == null ? null : s.SetPosition);
        binder.AddMethod(Lr11Server.Generated<PositionDelta, EmptyMessage>(t, nameof(SetPositionDelta)),
            s == null ? null : s.SetPositionDelta);
        binder.AddMethod(Lr11Server.Generated<EmptyMessage, HealthCodeDescriptions>(t, nameof(GetHealthCodeDescriptions)),
            s == null ? null : s.GetHealthCodeDescriptions);
        binder.AddMethod(Lr11Server.Generated<StreamHealthStatusRequest, HealthCodeData>(t, nameof(StreamHealthStatus)),
            s == null ? null : s.StreamHealthStatus);
        binder.AddMethod(Lr11Server.Generated<StreamEnvironmentRequest, EnvironmentData>(t, nameof(StreamEnvironment)),
            s == null ? null : s.StreamEnvironment);
        binder.AddMethod(Lr11Server.Generated<EmptyMessage, EnvironmentData>(t, nameof(GetEnvironment)),
            s == null ? null : s.GetEnvironment);
        binder.AddMethod(Lr11Server.Generated<StreamTelemetryRequest, TelemetryData>(t, nameof(StreamTelemetry)),
            s == null ? null : s.StreamTelemetry);
    }

    /// <summary>
    /// Echoes each ping while this stream holds the head; a client of another host gets the holder's name with a
    /// negative counter. The holding host may connect again (its new stream takes over).
    /// </summary>
    public virtual async Task StreamConnectionKeepAlive(IAsyncStreamReader<ConnectionMessage> requests,
        IServerStreamWriter<ConnectionMessage> replies, ServerCallContext context)
    {
        var me = new object();
        try
        {
            while (await requests.MoveNext(context.CancellationToken))
            {
                var ping = requests.Current;
                if (device.Holder != me)
                {
                    lock (device.Lock)
                    {
                        if (device.Holder == null || (device.Owner == ping.Hostname && device.OwnerIp == ping.IpAddress))
                            (device.Holder, device.Owner, device.OwnerIp) = (me, ping.Hostname, ping.IpAddress);
                    }
                    if (device.Holder != me)
                    {
                        await replies.WriteAsync(new ConnectionMessage { Hostname = device.Owner, IpAddress = device.OwnerIp, Counter = -1 });
                        return;
                    }
                }
                await replies.WriteAsync(ping);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (IOException)
        {
        }
        finally
        {
            lock (device.Lock)
            {
                if (device.Holder == me) (device.Holder, device.Owner, device.OwnerIp) = (null, null, null);
            }
        }
    }

    public virtual Task<CommandResponse> ExecuteCommand(CommandRequest request, ServerCallContext context)
    {
        var started = DateTime.UtcNow;
        var response = device.Execute(request.Command);
        return Task.FromResult(new CommandResponse { Response = response, ExecutionDuration = (DateTime.UtcNow - started).TotalSeconds });
    }

    public virtual Task<EmptyMessage> SetPosition(Position request, ServerCallContext context)
    {
        device.MoveTo(request.Az, request.El, request.Range);
        return Task.FromResult(new EmptyMessage());
    }

    public virtual Task<EmptyMessage> SetPositionDelta(PositionDelta request, ServerCallContext context)
    {
        var (az, el, _) = device.Position;
        device.MoveTo(az + request.DeltaAz, el + request.DeltaEl, double.NaN);
        return Task.FromResult(new EmptyMessage());
    }

    public virtual Task StreamCurrentPosition(StreamCurrentPositionRequest request, IServerStreamWriter<CurrentPosition> replies, ServerCallContext context) =>
        Lr11Server.Repeat(replies, context, Lr11Server.Period(request.ReplyPeriodMs, 100), () =>
        {
            var (az, el, range) = device.Position;
            return new CurrentPosition
            {
                Timestamp = Lr11Server.Now(), Az = Angle.RadToCnt(Axis.Az, az), El = Angle.RadToCnt(Axis.El, el),
                Range = Range.RgToFixed(range), Quality = Quality, FocusStage = device.FocusStage, ScanFlag = device.Scanning,
            };
        });

    public virtual Task StreamCurrentPma(StreamCurrentPmaRequest request, IServerStreamWriter<CurrentPma> replies, ServerCallContext context) =>
        Lr11Server.Repeat(replies, context, Lr11Server.Period(request.ReplyPeriodMs, 100), () =>
        {
            var (az, el, _) = device.Position;
            return new CurrentPma { Timestamp = Lr11Server.Now(), Az = Angle.RadToCnt(Axis.Az, az), El = Angle.RadToCnt(Axis.El, el), FocusStage = device.FocusStage };
        });

    public virtual Task<HealthCodeDescriptions> GetHealthCodeDescriptions(EmptyMessage request, ServerCallContext context)
    {
        var reply = new HealthCodeDescriptions();
        lock (device.Lock) reply.Descriptions.Add(device.HealthCodeDescriptions);
        return Task.FromResult(reply);
    }

    public virtual Task StreamHealthStatus(StreamHealthStatusRequest request, IServerStreamWriter<HealthCodeData> replies, ServerCallContext context) =>
        Lr11Server.Repeat(replies, context, Lr11Server.Period(request.ReplyPeriodMs, 1000), () =>
        {
            var reply = new HealthCodeData();
            lock (device.Lock) reply.ActiveCodes.Add(device.ActiveHealthCodes);
            return reply;
        });

    public virtual Task<EnvironmentData> GetEnvironment(EmptyMessage request, ServerCallContext context) =>
        Task.FromResult(new EnvironmentData { Entries = { device.Environment } });

    public virtual Task StreamEnvironment(StreamEnvironmentRequest request, IServerStreamWriter<EnvironmentData> replies, ServerCallContext context) =>
        Lr11Server.Repeat(replies, context, Lr11Server.Period(request.ReplyPeriodMs, 1000),
            () => new EnvironmentData { Entries = { device.Environment } });

    /// <summary>One node, "Head", with the mirror position (rad, rad, m) and the focus stage.</summary>
    public virtual Task StreamTelemetry(StreamTelemetryRequest request, IServerStreamWriter<TelemetryData> replies, ServerCallContext context) =>
        Lr11Server.Repeat(replies, context, TimeSpan.FromSeconds(1), () =>
        {
            if (request.RequestedNodes.Count > 0 && !request.RequestedNodes.Contains("Head")) return null;
            var (az, el, range) = device.Position;
            var position = new TelemetryDoubleArrayEntry { Array = { az, el, range } };
            var focus = new TelemetryDoubleArrayEntry { Array = { device.FocusStage } };
            return new TelemetryData
            {
                NodeName = "Head",
                Entries = { ["Position"] = new TelemetryEntry { DoublesVal = position }, ["Focus Stage"] = new TelemetryEntry { DoublesVal = focus } },
            };
        });

    /// <summary>
    /// Runs the trajectory's rows in order, one packet of samples per row (segment index = row + 1): a move or
    /// travel row reports the point reached, a scan row the points along the straight line at the row's spacing, a
    /// pause row waits its seconds at the current point, a snapshot row reports a snapshot taken there.
    /// </summary>
    public virtual async Task ExecuteTrajectory(TrajectoryRequest request, IServerStreamWriter<TrajectoryData> replies, ServerCallContext context)
    {
        device.BeginScan();
        var (az, el, range) = device.Position;
        try
        {
            for (var i = 0; i < request.Points.Count; i++)
            {
                var p = request.Points[i];
                var packet = new TrajectoryData { Timestamp = Lr11Server.Now() };
                if (double.IsNaN(p.Az) && double.IsNaN(p.El) && double.IsNaN(p.Range))
                {
                    if (p.PointSpacing == -1.0)
                        packet.Snapshots.Add(new SnapshotData { Timestamp = Lr11Server.Now(), TrajectoryIndex = i, Success = true });
                    else if (p.PointSpacing > 0)
                        await Task.Delay(TimeSpan.FromSeconds(p.PointSpacing), context.CancellationToken);
                    Add(packet, i + 1, az, el, range);
                }
                else
                {
                    var to = (Az: Keep(p.Az, az), El: Keep(p.El, el), Range: Keep(p.Range, range));
                    var steps = p.PointSpacing > 0 ? Math.Max(1, (int)Math.Ceiling(Distance((az, el, range), to) / p.PointSpacing)) : 1;
                    for (var k = 1; k <= steps; k++)
                    {
                        var f = (double)k / steps;
                        Add(packet, i + 1, az + (to.Az - az) * f, el + (to.El - el) * f, range + (to.Range - range) * f);
                    }
                    (az, el, range) = to;
                }
                await replies.WriteAsync(packet);
            }
        }
        finally
        {
            device.EndScan(az, el, range);
        }
    }

    private static double Keep(double value, double current) => double.IsNaN(value) ? current : value;

    private static void Add(TrajectoryData packet, int segment, double az, double el, double range)
    {
        packet.Az.Add(Angle.RadToCnt(Axis.Az, az));
        packet.El.Add(Angle.RadToCnt(Axis.El, el));
        packet.Range.Add(Range.RgToFixed(range));
        packet.Quality.Add(Quality);
        packet.Index.Add(segment);
        packet.Velocity.Add(0);
    }

    private static double Distance((double Az, double El, double Range) a, (double Az, double El, double Range) b)
    {
        static (double, double, double) Xyz((double Az, double El, double Range) p) =>
            (p.Range * Math.Cos(p.El) * Math.Cos(p.Az), p.Range * Math.Cos(p.El) * Math.Sin(p.Az), p.Range * Math.Sin(p.El));
        var (x1, y1, z1) = Xyz(a);
        var (x2, y2, z2) = Xyz(b);
        return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1));
    }
}

/// <summary>
/// The head's camera control: status reports to subscribers, and snapshots of the camera's resolution (HD or
/// 4K, as last subscribed): a grey frame with the requested crosshair drawn in, as raw Rgb, Bgr or Uyvy or as JPEG.
/// </summary>
[BindServiceMethod(typeof(VideoControlStandIn), nameof(BindService))]
internal class VideoControlStandIn
{
    private volatile AlbeNex.LR.Mv5Video.VideoQuality _quality = AlbeNex.LR.Mv5Video.VideoQuality.Hd;

    public static void BindService(ServiceBinderBase binder, VideoControlStandIn? s)
    {
        var t = typeof(VideoControl);
        binder.AddMethod(Lr11Server.Generated<SubscribeRequest, StatusResponse>(t, nameof(Subscribe)),
            s == null ? null : s.Subscribe);
        binder.AddMethod(Lr11Server.Generated<CaptureSnapshotRequest, CaptureSnapshotResponse>(t, nameof(CaptureSnapshot)),
            s == null ? null : s.CaptureSnapshot);
    }

    public virtual Task Subscribe(SubscribeRequest request, IServerStreamWriter<StatusResponse> replies, ServerCallContext context)
    {
        if (request.Quality != AlbeNex.LR.Mv5Video.VideoQuality.Unspecified) _quality = request.Quality;
        return Lr11Server.Repeat(replies, context, Lr11Server.Period(request.StatusUpdatePeriodMs, 1000), () => new StatusResponse());
    }

    public virtual Task<CaptureSnapshotResponse> CaptureSnapshot(CaptureSnapshotRequest request, ServerCallContext context)
    {
        var (width, height) = _quality == AlbeNex.LR.Mv5Video.VideoQuality.Fourk ? (3840, 2160) : (1920, 1080);
        var format = request.Format == ImageFormat.Unspecified ? ImageFormat.Jpg : request.Format;
        var bytesPerPixel = format switch { ImageFormat.Rgb or ImageFormat.Bgr => 3, ImageFormat.Uyvy => 2, _ => 1 };
        var response = new CaptureSnapshotResponse
        {
            Timestamp = Lr11Server.Now(), Success = true, ImageFormat = format,
            Width = (uint)width, Height = (uint)height, Stride = (uint)(width * bytesPerPixel),
        };
        if (request.MetadataOnly) return Task.FromResult(response);

        var luma = new byte[width * height];
        Array.Fill(luma, (byte)128);
        if (request.Crosshair != null)
        {
            // Normalized device coordinates: x and y in [-1, 1], y up.
            var cx = (int)Math.Round((request.Crosshair.X + 1) / 2 * (width - 1));
            var cy = (int)Math.Round((1 - request.Crosshair.Y) / 2 * (height - 1));
            if (cy >= 0 && cy < height) Array.Fill(luma, (byte)255, cy * width, width);
            for (var y = 0; cx >= 0 && cx < width && y < height; y++) luma[y * width + cx] = 255;
        }
        var image = format switch
        {
            ImageFormat.Jpg => Jpeg.EncodeGrey(luma, width, height),
            ImageFormat.Uyvy => luma.SelectMany(y => new byte[] { 128, y }).ToArray(),
            _ => luma.SelectMany(y => new[] { y, y, y }).ToArray(),
        };
        response.ImageData = ByteString.CopyFrom(image);
        return Task.FromResult(response);
    }
}

/// <summary>Baseline JPEG of a grey (single-component) image, with JpegLibrary's encoder.</summary>
internal static class Jpeg
{
    public static byte[] EncodeGrey(byte[] luma, int width, int height)
    {
        var encoder = new JpegLibrary.JpegEncoder();
        encoder.SetQuantizationTable(JpegLibrary.JpegStandardQuantizationTable.ScaleByQuality(
            JpegLibrary.JpegStandardQuantizationTable.GetLuminanceTable(JpegLibrary.JpegElementPrecision.Precision8Bit, 0), 90));
        encoder.SetHuffmanTable(true, 0, JpegLibrary.JpegStandardHuffmanEncodingTable.GetLuminanceDCTable());
        encoder.SetHuffmanTable(false, 0, JpegLibrary.JpegStandardHuffmanEncodingTable.GetLuminanceACTable());
        encoder.AddComponent(1, 0, 0, 0, 1, 1);
        encoder.SetInputReader(new GreyReader(luma, width, height));
        var output = new System.Buffers.ArrayBufferWriter<byte>();
        encoder.SetOutput(output);
        encoder.Encode();
        return output.WrittenSpan.ToArray();
    }

    /// <summary>Hands the encoder the 8x8 blocks of the grey image (edge blocks are cut at the image's border).</summary>
    private sealed class GreyReader(byte[] luma, int width, int height) : JpegLibrary.JpegBlockInputReader
    {
        public override int Width => width;
        public override int Height => height;

        public override void ReadBlock(ref short blockRef, int componentIndex, int x, int y)
        {
            for (var row = 0; row < Math.Min(8, height - y); row++)
            for (var col = 0; col < Math.Min(8, width - x); col++)
                System.Runtime.CompilerServices.Unsafe.Add(ref blockRef, row * 8 + col) = luma[(y + row) * width + x + col];
        }
    }
}
