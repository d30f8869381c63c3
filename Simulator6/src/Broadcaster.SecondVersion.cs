/*
 * Periodically broadcasts a host's serialized bytes over UDP to ports 9999 and 9998. Start opens a
 * broadcast-enabled socket and a thread-pool timer whose callback sends both datagrams. Stop
 * disables the timer and closes the socket, and Frequency reschedules a running timer.
 */
using AlbeNex.LR.Common;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Simulator6
{
    internal class Broadcaster
    {
        private Timer _timer;
        private Socket _sockBroadcast;
        private Host _host;
        private int _frequency = 3000;
        private static ILog _log = LogManager.GetLogger();

        public Broadcaster(Host host)
        {
            _host = host;
        }

        public Host Host
        {
            get => _host;
            set => _host = value;
        }

        /// <summary>
        /// Running depends only on the timer, so after Stop a later Start builds a fresh socket and
        /// timer.
        /// </summary>
        public bool Running => (_timer != null);

        public void Start()
        {
            if (Running)
                return;

            try
            {
                _sockBroadcast = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                _sockBroadcast.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                _timer = new Timer(OnBroadcastTimer);
                // A due time of 0 sends the first broadcast at once, then repeats every _frequency
                // milliseconds (3000 by default).
                _timer.Change(0, _frequency);
            }
            catch (Exception e)
            {
                _log.ErrorFormat($"Error starting broadcaster: {e.Message}");
                // Releases whatever was created before the failure, so Running reads false
                // afterwards.
                Stop();
                throw e;
            }
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Change(-1, -1);  // this insures that no further callbacks occur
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
            get => _frequency;
            set
            {
                _frequency = value;
                if (_timer != null)
                {
                    // Restarts the schedule, so setting 1000 on a running timer waits one second,
                    // then repeats every second.
                    _timer.Change(_frequency, _frequency);
                }
            }
        }

        /// <summary>  
        /// This method sends the broadcast Host at a given interval
        /// </summary>  
        private void OnBroadcastTimer(object obj)
        {
            // A callback already queued when Stop runs can find the socket null or closed and skips sending.
            Socket sock = _sockBroadcast;
            if (sock != null)
            {
                // A disposed socket is ignored, and a SocketException is swallowed only when Stop
                // or a restart has replaced the field; otherwise it escapes the callback.
                try
                {
                    // Serializing and both sends happen under the host's lock, so code locking the
                    // same Host cannot change it mid-broadcast.
                    lock (_host)
                    {
                        int n = sock.SendTo(_host.ToBytes(), new IPEndPoint(IPAddress.Broadcast, 9999));
                        // A count other than 180 bytes is only logged, and nothing is resent.
                        if (n != 180)
                            _log.ErrorFormat("Failed to broadcast full ClrHost message to port 9999 ({0}/{1})", n, 180);
                        n = sock.SendTo(_host.ToBytes(), new IPEndPoint(IPAddress.Broadcast, 9998));
                        if (n != 180)
                            _log.ErrorFormat("Failed to broadcast full ClrHost message to port 9998 ({0}/{1})", n, 180);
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

    }
}
