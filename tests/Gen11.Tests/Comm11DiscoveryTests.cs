using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.BroadcastListener;
using Xunit;

namespace Gen11.Tests;

public class Comm11DiscoveryTests
{
    private static byte[] Record(string address, string host, int port, LrStatus status, int length = LrBroadcastInfo.BinarySize)
    {
        var raw = new byte[length];
        Encoding.UTF8.GetBytes(address).CopyTo(raw, 0);
        Encoding.UTF8.GetBytes(host).CopyTo(raw, 32);
        if (length >= LrBroadcastInfo.BinarySize)
        {
            BinaryPrimitives.WriteInt32LittleEndian(raw.AsSpan(160, 4), port);
            BinaryPrimitives.WriteInt32LittleEndian(raw.AsSpan(164, 4), (int)status);
        }
        return raw;
    }

    [Fact]
    public async Task HeadBroadcastOnLoopbackIsDiscovered()
    {
        var online = Context.Instance.LrBroadcastInfoListener.OnlineLrs;
        using var udp = new UdpClient();
        var deadline = DateTime.UtcNow.AddSeconds(5);
        LrBroadcastInfo? found = null;
        while (found == null && DateTime.UtcNow < deadline)
        {
            // The listener takes 9999, or 9998 when 9999 is taken. A record shorter than the
            // fixed layout is dropped.
            foreach (var port in new[] { 9999, 9998 })
            {
                var shortRecord = Record("127.0.0.2", "short-record", 1, LrStatus.Available, 100);
                await udp.SendAsync(shortRecord, shortRecord.Length, new IPEndPoint(IPAddress.Loopback, port));
                var record = Record("127.0.0.1", "lr-loopback", 8080, LrStatus.Clr500 | LrStatus.WarmingUp);
                await udp.SendAsync(record, record.Length, new IPEndPoint(IPAddress.Loopback, port));
            }
            await Task.Delay(100);
            found = online.CurrentList().FirstOrDefault(lr => lr.HostName == "lr-loopback");
        }

        Assert.NotNull(found);
        Assert.Equal("127.0.0.1", found!.IpAddress);
        Assert.Equal(8080, found.Port);
        Assert.Equal(LrStatus.Clr500, found.Status & LrStatus.GenerationMask);
        Assert.DoesNotContain(online.CurrentList(), lr => lr.HostName == "short-record");
    }
}
