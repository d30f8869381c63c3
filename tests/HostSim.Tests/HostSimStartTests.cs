using System.Net;
using System.Net.Sockets;
using System.Threading;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using Xunit;

namespace HostSim.Tests
{
    [Collection("HostSim registry")]
    public class HostSimStartTests
    {
        /// <summary>
        /// The HostSim program's start: it listens, announces itself (here to loopback, through
        /// the BroadcastAddress setting), and Comm6's Session connects on the announced port and
        /// completes its connect sequence (scanner info, version, state).
        /// </summary>
        [Fact]
        public void HostSim_AnnouncesItself_AndAComm6SessionConnects()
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

                    var session = new Session();
                    var connected = new ManualResetEvent(false);
                    session.Connection.OnConnect += (s, e) => connected.Set();
                    ((Connection)session.Connection).BeginConnect(new IPEndPoint(IPAddress.Loopback, host.Port), "localhost", 10000);
                    try
                    {
                        Assert.True(connected.WaitOne(20000));
                        Assert.Equal(6, (int)session.FirmwareVersion.Major);
                        Assert.Equal(ScannerType.MV430, session.ScannerType);
                    }
                    finally
                    {
                        session.Connection.Disconnect();
                    }
                }
            }
        }
    }
}
