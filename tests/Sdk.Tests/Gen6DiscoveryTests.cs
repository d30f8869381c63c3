using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using Xunit;

namespace Sdk.Tests
{
    public class Gen6DiscoveryTests
    {
        [Fact]
        public void BroadcastHostRecordIsListedWithTheSenderAddress()
        {
            var listener = new HostBroadcastListener();
            listener.Start();
            try
            {
                // The record names another address; the listener keeps the one it came from.
                var host = new ClrHost(IPAddress.Parse("10.1.2.3"), 8123, "lr-under-test", HostType.Available);
                byte[] record = host.ToBytes();
                using (var udp = new UdpClient())
                {
                    ClrHostEntry found = null;
                    for (int i = 0; i < 50 && found == null; i++)
                    {
                        udp.Send(record, record.Length, new IPEndPoint(IPAddress.Loopback, 9999));
                        udp.Send(record, record.Length, new IPEndPoint(IPAddress.Loopback, 9998));
                        Thread.Sleep(100);
                        lock (listener.ActiveHosts)
                            found = listener.ActiveHosts.Cast<ClrHostEntry>().FirstOrDefault(h => h.HostName == "lr-under-test");
                    }
                    Assert.NotNull(found);
                    Assert.Equal(8123, found.Port);
                    Assert.Equal(IPAddress.Loopback, found.IPAddr);
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
