using System.Net;
using System.Net.Sockets;
using AlbeNex.LR.Comm6;
using Xunit;

namespace HostSim.Tests
{
    [Collection("HostSim registry")]
    public class HostSimStartTests
    {
        /// <summary>
        /// The HostSim program's start: it listens, announces itself (here to loopback, through
        /// the BroadcastAddress setting) and a Comm6 client connects on the announced port.
        /// </summary>
        [Fact]
        public void HostSim_AnnouncesItself_AndAcceptsAComm6Client()
        {
            using (new HostSimSetting("ScannerType", "MV430"))
            using (new HostSimSetting("BroadcastAddress", "127.0.0.1"))
            using (var udp = new UdpClient())
            {
                udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                udp.Client.Bind(new IPEndPoint(IPAddress.Loopback, 9999));
                udp.Client.ReceiveTimeout = 10000;

                using (var form = new global::HostSim.HostSimForm())
                {
                    IPEndPoint from = null;
                    var host = new ClrHost(udp.Receive(ref from));

                    using (var client = new Comm6Client(host.Port))
                    {
                        Assert.NotNull(client.WaitFor(t => true));
                    }
                }
            }
        }
    }
}
