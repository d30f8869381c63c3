using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using AlbeNex.LR.Common;
using AlbeNex.LR.HostSimRemoteControl;

#if SIMULATOR5
namespace Simulator5
#else
namespace Simulator6
#endif
{
    class Broadcaster
    {
        Timer _timer;
        /// <summary>
        /// Broadcast period in milliseconds, despite the name; 3000 is every 3 seconds.
        /// </summary>
        int _frequency = 3000;
        Socket _sockBroadcast;
        private Host _host;
        /// <summary>
        /// Where the announcements go: the broadcast address, unless the HostSim registry value
        /// "BroadcastAddress" names another (e.g. 127.0.0.1).
        /// </summary>
        IPAddress _target = IPAddress.Broadcast;

        public Broadcaster(Host host)
        {
            _host = host;
        }

        public Host Host
        {
            get { return _host; }
            set { _host = value; }
        }

        public bool Running { get { return _timer != null; } }

        public void Start()
        {
            if (Running) return;

            try
            {
                _target = IPAddress.Parse(HostSimRegistry.GetRegValueStr("BroadcastAddress", IPAddress.Broadcast.ToString()));
                _sockBroadcast = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                _sockBroadcast.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                _timer = new Timer(new TimerCallback(OnBroadcastTimer));
                // The first broadcast fires immediately (due time 0), then repeats every
                // _frequency milliseconds.
                _timer.Change(0, _frequency);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Error starting broadcaster: " + ex.Message);
                // Releases whatever was created before the failure, leaving Running false.
                Stop();
                throw ex;
            }
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                _timer.Dispose();
                _timer = null;
            }

            if (_sockBroadcast != null)
            {
                _sockBroadcast.Close();
                _sockBroadcast = null;
            }
        }

        public int Frequency
        {
            get { return _frequency; }
            set 
            { 
                _frequency = value;
                if (_timer != null)
                {
                    // A new interval also resets the due time, so the next broadcast waits one
                    // full new interval.
                    _timer.Change(_frequency, _frequency);
                }
            }
        }

        void OnBroadcastTimer(object obj)
        {
            // Stop clears and closes the socket, so a tick already queued then sends nothing.
            Socket sock = _sockBroadcast;
            if (sock != null)
            {
                // Both sends happen under the host lock, so they cannot interleave with other code
                // that locks the same host.
                try
                {
                    lock (_host)
                    {
                        int count = sock.SendTo(_host.ToBytes(), new IPEndPoint(_target, 9999));
                        if (count != 180)
                        {
                            _log.ErrorFormat("Failed to broadcast full ClrHost message to port 9999 ({0}/{1})", count, 180);
                        }
                        count = sock.SendTo(_host.ToBytes(), new IPEndPoint(_target, 9998));
                        if (count != 180)
                        {
                            _log.ErrorFormat("Failed to broadcast full ClrHost message to port 9998 ({0}/{1})", count, 180);
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException) when (_sockBroadcast != sock)
                {
                }
            }
        }

        private static ILog _log = LogManager.GetLogger();
    }
}
