using System.Net;
using AlbeNex.LR.Comm11.Channels;
using AlbeNex.LR.Grpc;
using Google.Protobuf;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;

namespace Gen11.Tests;

/// <summary>
/// A loopback gRPC server answering the LrControl keep-alive call the way a head does: it echoes
/// each ping, or refuses the first one with a negative counter when another host owns the head.
/// </summary>
[BindServiceMethod(typeof(FakeKeepAliveHead), nameof(BindService))]
internal class FakeKeepAliveHead
{
    public string? OwnedBy { get; set; }
    public TaskCompletionSource EndStream { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public static void BindService(ServiceBinderBase binder, FakeKeepAliveHead? head)
    {
        var marshaller = Marshallers.Create(m => m.ToByteArray(), ConnectionMessage.Parser.ParseFrom);
        var method = new Method<ConnectionMessage, ConnectionMessage>(MethodType.DuplexStreaming,
            LrControl.Descriptor.FullName, "StreamConnectionKeepAlive", marshaller, marshaller);
        binder.AddMethod(method, head == null ? null : head.StreamConnectionKeepAlive);
    }

    public virtual async Task StreamConnectionKeepAlive(IAsyncStreamReader<ConnectionMessage> requests, IServerStreamWriter<ConnectionMessage> replies, ServerCallContext context)
    {
        var reading = Task.Run(async () =>
        {
            while (await requests.MoveNext(context.CancellationToken))
            {
                var ping = requests.Current;
                await replies.WriteAsync(OwnedBy == null
                    ? ping
                    : new ConnectionMessage { Hostname = OwnedBy, IpAddress = "10.0.0.9", Counter = -1 });
            }
        });
        await Task.WhenAny(reading, EndStream.Task);
    }

    public static async Task<(WebApplication app, GrpcChannel channel)> StartAsync(FakeKeepAliveHead head)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, o => o.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();
        builder.Services.AddSingleton(head);
        var app = builder.Build();
        app.MapGrpcService<FakeKeepAliveHead>();
        await app.StartAsync();
        var address = app.Urls.First();
        return (app, GrpcChannel.ForAddress(address));
    }
}

public class Comm11KeepAliveTests
{
    [Fact]
    public async Task KeepAliveHoldsTheHeadAndReportsTheEndOfTheStream()
    {
        var head = new FakeKeepAliveHead();
        var (app, channel) = await FakeKeepAliveHead.StartAsync(head);
        await using var _ = app;
        var stream = new ConnectionKeepAliveStream(new LrControl.LrControlClient(channel));
        try
        {
            stream.StartWithRetry(numRetries: 1);
            Assert.True(stream.IsConnected);
            Assert.False(stream.StreamEndedEvent.WaitOne(TimeSpan.FromSeconds(1.5)));   // pings are answered

            head.EndStream.SetResult();                                                  // the head goes away
            Assert.True(stream.StreamEndedEvent.WaitOne(TimeSpan.FromSeconds(10)));
            Assert.False(stream.IsConnected);
        }
        finally
        {
            stream.Dispose();
        }
    }

    [Fact]
    public async Task HeadOwnedByAnotherHostIsRefused()
    {
        var head = new FakeKeepAliveHead { OwnedBy = "other-pc" };
        var (app, channel) = await FakeKeepAliveHead.StartAsync(head);
        await using var _ = app;
        var stream = new ConnectionKeepAliveStream(new LrControl.LrControlClient(channel));
        try
        {
            var ex = Assert.Throws<Exception>(() => stream.StartWithRetry(numRetries: 1));
            Assert.Contains("already in use by other-pc", ex.Message);
        }
        finally
        {
            stream.Dispose();
        }
    }
}
