/*
 * Runs a TCP server that listens on two adjacent ports, the base port for receiving and base plus
 * one for sending. InitializeServer binds both listeners, trying several port pairs, and starts
 * asynchronous accepts. Accepting the receive connection raises OnServerConnect with that socket
 * and a disconnect callback, while the send connection is only stored. Send writes through the
 * send socket, waiting briefly for it to connect. DisconnectCallback drops both worker sockets and
 * re-arms the accepts so a new client pair can connect.
 */
using AlbeNex.LR.Common;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Simulator
{
    internal class Server
    {
        private ServerStartupParameters _startupParams;
        private Socket _socketRcvListen;
        private Socket _socketSndListen;
        private Socket _socketRcvWorker;
        private Socket _socketSndWorker;
        private static ILog _log = LogManager.GetLogger();

        /// <summary>
        /// True only when both worker sockets exist and report connected, so a client holding just
        /// one of the two connections counts as not connected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _socketRcvWorker != null && _socketSndWorker != null && _socketRcvWorker.Connected && _socketSndWorker.Connected;
            }
        }
        public int Port
        {
            get { return _startupParams.Port; }
        }

        public event EventHandler<ServerConnectArgs> OnServerConnect;
        public event EventHandler OnServerInitialize;

        /// <summary>
        /// Null in the parameters means listening on all IPv4 interfaces; otherwise a new IPAddress
        /// is built from the configured bytes, so callers get a separate instance.
        /// </summary>
        public IPAddress StartupListeningIPAddress
        {
            get
            {
                if (_startupParams.IPAddress == null)
                {
                    return IPAddress.Any;
                }
                else
                {
                    return new IPAddress(_startupParams.IPAddress.GetAddressBytes());
                }
            }
        }

        public string StartupHostname
        {
            get { return _startupParams.HostName; }
        }

        public Server(ServerStartupParameters startupParams)
        {
            _startupParams = startupParams;
        }

        public bool InitializeServer()
        {
            // An already connected server is left as it is and reports true without rebinding.
            if (IsConnected)
            {
                return IsConnected;
            }

            // Attempt to bind socket to a port.
            // If, for any reason, that fails, just increment port number by 2 until you find one that works.

            for (int port = Port; port < Port + 20; port += 2)
            {
                try
                {
                    // Each attempt binds port and port + 1, so ten pairs are tried: with Port 8000
                    // that is 8000/8001, 8002/8003, up to 8018/8019. Port is not changed until a
                    // bind succeeds, so the loop bound stays fixed.
                    _socketRcvListen 
                        = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    _socketSndListen 
                        = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    _socketRcvListen.Bind(new IPEndPoint(StartupListeningIPAddress, port));
                    _socketSndListen.Bind(new IPEndPoint(StartupListeningIPAddress, port + 1));
                    _socketRcvListen.Listen(10);
                    _socketSndListen.Listen(10);
                    // Both accepts run asynchronously; each callback fires when a client connects
                    // on its port.
                    _socketRcvListen.BeginAccept(RcvCallAccept, null);
                    _socketSndListen.BeginAccept(SndCallAccept, null);
                    // Port reports the pair actually bound, also after a fallback.
                    _startupParams.Port = port;
                    if (OnServerInitialize != null) OnServerInitialize(this, null);
                    return true;
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("InitializeServer Exception: " + ex.Message);
                    //Continue
                }
            }
            // All ten pairs failed to bind or listen.
            return false;
        }

        private void RcvCallAccept(IAsyncResult ar)
        {
            try
            {
                _socketRcvWorker = _socketRcvListen.EndAccept(ar);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            // Only the receive side raises OnServerConnect; the subscriber gets the receive socket
            // and DisconnectCallback to call when the link drops.
            if (OnServerConnect != null) OnServerConnect(this, new ServerConnectArgs(DisconnectCallback, _socketRcvWorker));
        }

        private void SndCallAccept(IAsyncResult ar)
        {
            try
            {
                // The send socket is only stored; Send picks it up, waiting for it if the client
                // has not connected it yet.
                _socketSndWorker = _socketSndListen.EndAccept(ar);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public bool Send(byte[] bytes)
        {
            // The lock keeps concurrent Send calls from interleaving their bytes on the socket.
            lock (this)
            {
                if (_socketSndWorker == null || !_socketSndWorker.Connected)
                {
                    // Waits up to 2000 ms, which is 20 polls of 100 ms, for the client to connect
                    // the send port.
                    if (!WaitForSendWorker(2000))
                    {
                        _log.ErrorFormat("Send Socket never connected");
                        return false;
                    }

                }

                try
                {
                    // Blocking call:
                    int bytesSent = 0;
                    // Socket.Send may accept fewer bytes than asked, so the loop resumes at the
                    // offset already sent until the whole buffer is written.
                    while (bytesSent < bytes.Length)
                    {
                        bytesSent += _socketSndWorker.Send(bytes, bytesSent, bytes.Length - bytesSent, SocketFlags.None);
                    }
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("Send Exception: " + ex.Message);
                    return false;
                }
                return true;
            }
        }

        private bool WaitForSendWorker(int timeoutMSEC)
        {
            const int timeSliceMSEC = 100;
            // The timeout is raised to at least one 100 ms slice; the poll count is timeout / 100,
            // so 2000 gives 20 polls and 250 gives 2, dropping the remainder.
            timeoutMSEC = timeoutMSEC <= timeSliceMSEC ? timeSliceMSEC : timeoutMSEC;

            for (int tries = 0; tries < timeoutMSEC / timeSliceMSEC; tries++)
            {
                if (_socketSndWorker != null && _socketSndWorker.Connected)
                {
                    break;
                }
                Thread.Sleep(timeSliceMSEC);
            }

            // Checked again after the loop so a connection made during the last sleep still
            // counts.
            return _socketSndWorker != null && _socketSndWorker.Connected;
        }

        public void DisconnectCallback()
        {
            try
            {
                if (_socketRcvWorker != null)
                {
                    // The receive socket is disconnected without reuse and the send socket with
                    // reuse allowed; an exception on the first skips the second.
                    _socketRcvWorker.Disconnect(false);
                }

                if (_socketSndWorker != null)
                {
                    _socketSndWorker.Disconnect(true);
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("DisconnectCallback Exception: " + ex.Message);
            }

            // Runs in its own try so the accepts are re-armed even when disconnecting failed; any
            // error here, such as a closed listener, is ignored.
            try
            {
                //When the connection drops, restart scanning for connections
                _socketRcvListen.BeginAccept(RcvCallAccept, null);
                _socketSndListen.BeginAccept(SndCallAccept, null);
            }
            catch { }
        }

        public void CloseServer()
        {
            // Workers are closed before the listeners; closing a listener ends its pending accept
            // through ObjectDisposedException in the callbacks.
            _socketRcvWorker.Close();
            _socketRcvWorker = null;

            _socketSndWorker.Close();
            _socketSndWorker = null;

            if (_socketRcvListen != null) _socketRcvListen.Close();
            if (_socketSndListen != null) _socketSndListen.Close();
        }
    }

    /// <summary>
    /// Event data from RcvCallAccept: the connected receive socket and the callback that tears the
    /// connection down and resumes accepting.
    /// </summary>
    internal class ServerConnectArgs : EventArgs
    {
        public DisconnectDelegate DisconnectCallback;
        public Socket SocketRcvWorker;

        public ServerConnectArgs(DisconnectDelegate callback, Socket socketRcvWorker)
        {
            DisconnectCallback = callback;
            SocketRcvWorker = socketRcvWorker;
        }
    }

    internal class ServerStartupParameters
    {
        /// <summary>
        /// Base port; InitializeServer overwrites it with the receive port it actually bound.
        /// </summary>
        public int Port = 8000;

        public IPAddress IPAddress;
        public string HostName;
        public bool MinStart;
        public bool NoDelay;
    }
}
