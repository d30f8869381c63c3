using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.IO;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.FileTransfer;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Owns two TCP sockets to the instrument: one for sending on the given port and one for
    /// receiving on the next port up. Connection setup counts as done only once an UpdateConnected
    /// transaction has been parsed.
    /// </summary>
    internal class Connection
     : IConnectionInternal
    {
        static ILog _log = LogManager.GetLogger();

        //========================================
        internal Connection()
        {
            //NOTE: the implementation of these threads must be exception safe
        }

        #region IConnection interface

        internal TransactionParser Parser
        {
            get { return _parser; }
            set
            {
                // The receive thread reads through the parser, so swapping it while connected
                // would leave that thread using the old one.
                if (_parser != value && Connected)
                {
                    throw new Exception("Cannot change parser while connected!");
                }
                _parser = value;
            }
        }

        public bool Connected
        {
            // _ipep is set as soon as connecting starts, so this is true before both sockets have
            // finished connecting.
            get { return null != _ipep; }
        }

        public bool Initialized
        {
            // True only after the instrument has sent UpdateConnected on this connection.
            get { return Connected && _bReceivedUpdateConnectedMsg; }
        }

        public IPEndPoint ConnectedEndPoint
        {
            get { return _ipep; }
        }

        /// <summary>
        /// With retrieve set, fetches the instrument's hosts file over anonymous FTP once and
        /// caches the name. Any failure yields "Unknown" and is not retried until the cached name
        /// is cleared.
        /// </summary>
        public string GetConnectedHostName(bool retrieve)
        {
            // connection must already be made
            if (retrieve && Connected && string.IsNullOrEmpty(_strHostName))
            {
                // GetTempFileName creates an empty file that the finally block removes, even if
                // the download fails.
                string tempFile = Path.GetTempFileName();
                try
                {
                    try
                    {
                        // get LR5's hosts file
                        LRFileUtility fileUtil = new LRFileUtility();
                        fileUtil.LRAddress = _ipep.Address;
                        fileUtil.FtpUsername = "ftp";
                        fileUtil.FtpPassword = "anonymous";
                        fileUtil.BackupHostsFile(tempFile);
                        // If the hosts file has no entry for the address, the result is "Unknown",
                        // which is then cached.
                        _strHostName = LRFileUtility.ParseHostName(tempFile, _ipep.Address.ToString()) ?? "Unknown";
                    }
                    catch (Exception x)
                    {
                        _strHostName = "Unknown";
                        MError.Dismiss("Unable to retrieve hostname from /root/etc/hosts file", x);
                    }
                }
                finally
                {
                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch (Exception xinner)
                    {
                        MError.Dismiss("Unable to delete downloaded hosts file (" + tempFile + ")", xinner);
                    }
                }
            }
            // Without retrieve this returns the cached value, which may be an empty string after a
            // connect or disconnect.
            return _strHostName ?? "Unknown";
        }

        public void SetConnectedHostName(string hostname)
        {
            _strHostName = hostname;
        }

        public void CancelConnection()
        {
            CancelConnect(true, Properties.Resources.UserCancel);
        }

        #endregion IConnection interface

        #region Connect to TCP server
        //======================================
        private void CancelConnect(bool error, string message)
        {
            _log.DebugFormat("CancelConnect {0} {1}", error, message);

            // Runs only while a connect is in progress. Once UpdateConnected arrives or a cancel
            // has already run, later timeouts and socket errors do nothing here.
            if (_connectionStarted)
            {
                _connectionStarted = false;

                if (_timeOut != null)
                {
                    _timeOut.Dispose();
                    _timeOut = null;
                }
                if (null != _sockSnd)
                {
                    _sockSnd.Close();
                }
                if (null != _sockRcv)
                {
                    _sockRcv.Close();
                }
                _sockSnd = null;
                _sockRcv = null;
                _ipep = null;
                _strHostName = "";
                _threadRcv = null;
                if (null != _onCancelConnect)
                {
                    // The same event signals success elsewhere; error is true here, and the
                    // message says why.
                    _onCancelConnect(this, new ConnectionArgs(error ? new Exception(message) : null));
                }
            }
        }

        //========================================
        public void BeginConnect(IPEndPoint ipep, string strHostName, int timeoutMsec)
        {
            _log.DebugFormat("BeginConnect {0} {1} {2}", ipep, strHostName, timeoutMsec);

            // Reconnecting to the same endpoint is a no-op, even if that endpoint's connect is
            // still pending.
            if (null != _ipep && _ipep.Equals(ipep))
            {
                return;
            }
            if (null != _ipep && !_ipep.Equals(ipep))
            {
                Disconnect();
            }

            _bReceivedUpdateConnectedMsg = false;
            _eventWaitHandle.Reset();

            _connectionStarted = true;
            try
            {
                if (timeoutMsec > 0)
                {
                    // The period equals the due time, but myTimeout disposes the timer on its
                    // first firing, so it acts once.
                    _timeOut = new Timer(myTimeout, // TimerCallback
                                          this, // state object
                                          timeoutMsec, // dueTime
                                      timeoutMsec); // period
                }
                //http://msdn2.microsoft.com/en-us/library/5w7b7x5f.aspx
                _sockSnd = new Socket(
                                AddressFamily.InterNetwork, // AF_INET
                                SocketType.Stream,
                                ProtocolType.Tcp);
                _sockRcv = new Socket(
                                AddressFamily.InterNetwork, // AF_INET
                                SocketType.Stream,
                                ProtocolType.Tcp);
                // The receive channel is by convention the send port plus one; for example 5000
                // for sending and 5001 for receiving.
                _ipepRcv = new IPEndPoint(ipep.Address, ipep.Port + 1);

                AsyncCallback cb0 = new AsyncCallback(sendargs_Completed);
                // Set before the sockets connect so that Connected turns true immediately and a
                // repeat BeginConnect is caught above.
                _ipep = ipep;
                _strHostName = strHostName;
                _log.Debug("SocketSend.BeginConnect");
                _sockSnd.BeginConnect(ipep, cb0, _sockSnd);//throws exception

                AsyncCallback cb1 = new AsyncCallback(rcvargs_Completed);
                _log.Debug("SocketReceive.BeginConnect");
                _sockRcv.BeginConnect(_ipepRcv, cb1, _sockRcv); //throws exception
            }
            catch (Exception x)
            {
                // Synchronous failures take the same cancel path as asynchronous ones, so
                // subscribers always get one completion event.
                CancelConnect(true, x.Message);
            }
        }

        //========================================
        // called by timer thread
        private void myTimeout(object obj)
        {
            // Serializes against another timer callback so that only one of them disposes the
            // timer and cancels.
            lock (this)
            {
                if (null != _timeOut)
                {
                    _timeOut.Dispose();
                    _timeOut = null;

                    CancelConnect(true, Properties.Resources.Timeout);
                }
            }
        }

        //========================================
        // called by .NET thread
        private void sendargs_Completed(IAsyncResult result)
        {
            try
            {
                _log.Debug("SendSocket Connect Completed");

                Socket sock = result.AsyncState as Socket;
                sock.EndConnect(result);
                // The event is auto-reset and releases the receive callback only after the send
                // socket has connected.
                _eventWaitHandle.Set();
            }
            catch (Exception x)
            {
                CancelConnect(true, x.Message);
                _eventWaitHandle.Set();
            }
        }

        //========================================
        // called by .NET thread
        private void rcvargs_Completed(IAsyncResult result)
        {
            try
            {
                _log.Debug("ReceiveSocket Connect Completed");

                Socket sock = result.AsyncState as Socket;
                sock.EndConnect(result);

                //wait for other thread to finish successful
                _eventWaitHandle.WaitOne();
                if (sock != _sockRcv)
                {
                    return;
                }

                // Subscribed before the receive thread starts, so the first UpdateConnected cannot
                // be missed.
                _parser.OnParsedTransaction -= OnParsedTransaction;
                _parser.OnParsedTransaction += new EventHandler<TxnEventArgs>(OnParsedTransaction);

                _threadRcv = new Thread(ReceiveThread);
                _threadRcv.IsBackground = true;
                _threadRcv.Name = "Connection.Receive";
                _threadRcv.Start();

                if (null != _onCancelConnect)
                {
                    // error=false with an empty message reports that both sockets are connected;
                    // initialization completes later in OnParsedTransaction.
                    _onCancelConnect(this, new ConnectionArgs());
                }
            }
            catch (Exception x)
            {
                CancelConnect(true, x.Message);
            }
        }

        /// <summary>
        /// Completes the connection once the update-connected transaction has been parsed.
        /// </summary>
        private void OnParsedTransaction(object sender, TxnEventArgs e)
        {
#if COMM5
            if (e.Txn.ClrCode == ClrCode.UpdateConnected)
#else
            if (e.Txn.ClrCode == ClrCode.TxnConnect)
#endif
            {
                if (_timeOut != null)
                {
                    _timeOut.Dispose();
                    _timeOut = null;
                }
                // Clearing the flag makes any later timeout or cancel a no-op for this connection.
                _connectionStarted = false;

                _bReceivedUpdateConnectedMsg = true;

                // Unsubscribes after the first UpdateConnected so that the handler runs once per
                // connection.
                _parser.OnParsedTransaction -= OnParsedTransaction;

                if (null != _onInternalConnect)
                {
                    _onInternalConnect(this, EventArgs.Empty);
                }
            }
        }

        //========================================
        public void ForceDisconnect()
        {
            Disconnect();
        }

        public void Disconnect()
        {
            // OnDisconnect fires only when an endpoint was set, so repeat calls raise it at most
            // once.
            bool bZap = Connected;

            if (_timeOut != null)
            {
                _timeOut.Dispose();
                _timeOut = null;
            }
            _bReceivedUpdateConnectedMsg = false;
            _ipep = null;
            if (null != _sockSnd)
            {
                _sockSnd.Close();
            }
            if (null != _sockRcv)
            {
                // Closing the receive socket ends the receive thread's loop.
                _sockRcv.Close();
            }
            _sockSnd = null;
            _sockRcv = null;

            _strHostName = "";
            _threadRcv = null;

            if (bZap && null != _onDisconnect)
            {
                _onDisconnect(this, EventArgs.Empty);
            }
        }

        #endregion Connect to TCP server

        #region Send
        //========================================
        internal ClrError Send(byte[] bytes)
        {
            // NOTE: do not call Connect or Disconnect inside this function!!!
            // the Receive thread may already be inside the transaction parser!!!
            int nCount;
            try
            {
                nCount = 0;
                // Socket.Send may accept fewer bytes than offered, so this loops until the whole
                // message is written.
                while (nCount < bytes.Length)
                {
                    nCount += _sockSnd.Send(bytes, nCount, bytes.Length - nCount, SocketFlags.None);
                }
                _log.DebugFormat("Connection sent {0} bytes", nCount);
            }
            catch (Exception x)
            {
                _log.ErrorFormat("Error sending bytes: {0}", x.Message);
                // A failed send drops both sockets rather than leaving a half-usable connection.
                Disconnect();
                MError.Dismiss(x);
                return ClrError.SocketClosed;
            }

            return ClrError.OperationSucceeded;
        }
        #endregion Send

        #region Receive thread
        //========================================
        private void ReceiveThread()
        {
            // The parser reads from this stream, so it must be assigned before any DataAvailable
            // call.
            NetworkStream netStream = new NetworkStream(_sockRcv);
            _parser.Stream = netStream;

            try
            {
                while (_sockRcv.Connected)
                {
                    if (netStream.CanRead && netStream.DataAvailable)
                    {
                        if (_parser == null)
                        {
                            throw new Exception("Connection has no transaction parser!!");
                        }
                        _parser.DataAvailable();
                    }
                    else // block till some data or exception or timeout
                    {
                        // -1 blocks until readable. Readable with no data means the peer closed or
                        // reset the connection.
                        if (_sockRcv.Poll(-1, SelectMode.SelectRead))
                        {
                            // Error condition indicated by Poll(SelectMode.SelectRead) and netStream.DataAvailable.
                            // Condition #1 expects an exception, after Poll() returns,
                            // iff the connection was terminated abnormally.
                            // Condition #2 logically interprets the otherwise ambiguous
                            // Poll(SelectMode.SelectRead) result of true
                            // after an exception occurs within the time specified.
                            if (!netStream.DataAvailable)
                            {
                                break; // the while loop which will finish this thread
                            }
                        }
                        else
                        {
                            //active, current thread yields quantum to another thread of equal priority
                            //makes no difference for realtime kernels
                            try
                            {
                                // Reached only if the poll returns false; the short sleep stops a
                                // busy spin.
                                Thread.Sleep(10);
                            }
                            catch (ThreadInterruptedException)
                            {
                                //==========================
                                //NOTE: this is here to workaround the MSI Create Setup.exe authoring issue
                                //desc: Create Setup.exe "Custom Action has encountered an unhandled exception"
                                //  This bug is intermittent, and often fixed by repeatedly running the VS project.
                                //  The cause is unknown -- not reproducable -- it seem occur for no reason.
                                //==========================
                            }

                        }
                    }
                }
            }
            catch (Exception x)
            {
                MError.Dismiss("ErrorInReceiveThread", x);
            }
            // Runs when the thread exits while it is still the current receive thread, whether the
            // peer closed the connection or an error occurred.
            if (Thread.CurrentThread == _threadRcv)
            {
                Disconnect();
            }
        }
        #endregion Receive thread

        //========================================
        internal void InitializationComplete()
        {
            if (null != _onInitializationComplete)
            {
                _onInitializationComplete(this, EventArgs.Empty);
            }
        }

        #region Attributes
        private IPEndPoint _ipep;
        private Socket _sockRcv;
        private Socket _sockSnd;
        private Thread _threadRcv;
        private IPEndPoint _ipepRcv;
        private bool _connectionStarted;
        private Timer _timeOut;
        private TransactionParser _parser;
        private bool _bReceivedUpdateConnectedMsg;
        private string _strHostName = "";
        /// <summary>
        /// Auto-reset event through which the send-connect callback releases the receive-connect
        /// callback.
        /// </summary>
        private EventWaitHandle _eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

        private EventHandler _onInitializationComplete;
        private EventHandler _onInternalConnect;
        private EventHandler _onDisconnect;
        private EventHandler<ConnectionArgs> _onCancelConnect;
        #endregion Attributes

        #region IConnection event declarations
        //========================================
        //original asynchronous callback
        public event EventHandler OnConnect
        {
            add { _onInitializationComplete += value; }
            remove { _onInitializationComplete -= value; }
        }

        //========================================
        //internal event for when we have received all the state updates after connection
        public event EventHandler OnInternalConnect
        {
            add { _onInternalConnect += value; }
            remove { _onInternalConnect -= value; }
        }

        //========================================
        public event EventHandler OnDisconnect
        {
            add { _onDisconnect += value; }
            remove { _onDisconnect -= value; }
        }

        //========================================
        public event EventHandler<ConnectionArgs> OnBeginConnectComplete
        {
            add { _onCancelConnect += value; }
            remove { _onCancelConnect -= value; }
        }

        #endregion IConnection event declarations
    }
}
