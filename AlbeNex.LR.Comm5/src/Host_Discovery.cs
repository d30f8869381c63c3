using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// List entry that adds the local time its host was last heard from, used for aging.
    /// </summary>
    internal class ClrHostEntry : ClrHost
    {
        public DateTime TimeArrival;
        public ClrHostEntry(ClrHost hst) : base (hst)
        {
            TimeArrival = DateTime.Now;
        }
    }

    internal class HostBroadcastListener
    {
        #region Events

        public delegate void HostStatusChangedHandler(ClrHost hst);
        public event HostStatusChangedHandler OnHostStatusChanged;
        #endregion

        #region Fields and Constants
        private Thread _threadListener = null;
        private MList<ClrHostEntry> _listHosts = new MList<ClrHostEntry>();
        private System.Threading.Timer _timerAging;
        private bool _bStop = false;
        private System.TimeSpan _tsAgingLimit = new System.TimeSpan(0, 0, 6); //seconds
        #endregion

        #region Constructors

        public HostBroadcastListener()
        {

        }
        #endregion

        #region Properties

        public MList<ClrHostEntry> ActiveHosts
        {
            get
            {
                return _listHosts;
            }            
        }

        public bool IsListening
        {
            get { return (_threadListener != null); }
        }
        #endregion

        #region Methods

        public void Start()
        {
            if (IsListening)
                return;
            _threadListener = new Thread(new ThreadStart(this.Listen));
            _threadListener.IsBackground = true;
            _threadListener.Start();


            _timerAging = new System.Threading.Timer(new TimerCallback(PruneList));
            // The aging check runs every half of the limit, so with 6 seconds it fires every 3
            // seconds and a silent host is dropped between 6 and 9 seconds after its last record.
            _timerAging.Change((int)_tsAgingLimit.TotalMilliseconds / 2, (int)_tsAgingLimit.TotalMilliseconds / 2);
        }

        public void Stop()
        {
            if (IsListening)
            {
                // The listener polls this flag every 100 ms; waiting up to 10 times 100 ms gives
                // it about one second to exit on its own before being aborted.
                _bStop = true;
                int count = 10;
                while (count-- > 0)
                {
                    if (!IsListening)
                        break;
                    Thread.Sleep(100);
                }
                if (IsListening)
                {
                    _threadListener.Abort();
                    _threadListener = null;
                    Trace.WriteLine("Had to resort to aborting the HostBroadcastListener thread. It did not end peacefully");                    
                }
            }

            // The timer is stopped and disposed even if the listener had already ended, so a later
            // Start creates a fresh one.
            if (_timerAging != null)
            {
                _timerAging.Change(Timeout.Infinite, Timeout.Infinite);
                _timerAging.Dispose();
                _timerAging = null;
            }
        }

        private void Listen()
        {
            // Tries port 9999 first and falls back to 9998 if binding fails, for example when
            // another listener already holds it.
            int[] aPorts = { 9999, 9998 };
            Socket sockUdp = null;
            _bStop = false;

            // Test the ports until an acceptable one is found
            for (int i = 0; i < 2; i++)
            {
                try
                {

                    sockUdp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    sockUdp.Bind(new IPEndPoint(IPAddress.Any, aPorts[i]));
                }
                catch (Exception)
                {
                    sockUdp = null;
                    continue;
                }
                break;
            }

            if (sockUdp == null)
            {
                Trace.WriteLine("Unable to open sockets to listen for host broadcasts");
                // Clearing the thread reference makes IsListening false so Start can be called
                // again.
                _threadListener = null;
                return;
            }

            IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            EndPoint ipep = ep;
            // Buffer is 4 bytes larger than one record; datagrams of at least one record size are
            // accepted and only the first 180 bytes are decoded.
            byte[] bytesRx = new Byte[ClrHost.c_nBinarySize + 4];


            try
            {
                try
                {
                    while (!_bStop)
                    {
                        // Receiving only when a full record is queued keeps ReceiveFrom from
                        // blocking, so the stop flag keeps being checked.
                        try
                        {
                        if (sockUdp.Available >= ClrHost.c_nBinarySize
                            && sockUdp.ReceiveFrom(bytesRx, ref ipep) >= ClrHost.c_nBinarySize)
                        {
                            //  we received something, deserialize it
                            ClrHost chostNew = new ClrHost(bytesRx);
                            // The sender address seen on the socket replaces the address text
                            // inside the record.
                            chostNew.IPAddr = ((IPEndPoint)ipep).Address;

                            // We got a new message, see if a host of the same name
                            // has been heard from... or maybe this is a new host
                            // and we should add it to list
                            UpdateList(chostNew);
                        }
                        }
                        catch (SocketException sex)
                        {
                            // An oversized datagram is dropped and listening goes on.
                            if (sex.SocketErrorCode != SocketError.MessageSize)
                                throw;
                        }
                        Thread.Sleep(100);
                    }
                }
                catch (Exception ex)
                { 
                    Trace.WriteLine(string.Format("BroadcastHostListener exception: {0}",ex.Message));
                }
                sockUdp.Close();
                sockUdp = null;
            }
            finally
            {
                // Runs on every exit path, including an exception, so IsListening always ends up
                // false when the thread finishes.
                _threadListener = null;
            }
        }

        private void UpdateList(ClrHost hst)
        {
            lock (_listHosts)
            {
                for (int i = 0; i < _listHosts.Count; i++)
                {
                    ClrHostEntry hstEntry = _listHosts[i];
                    // A host is identified by address and port; the name plays no part in
                    // matching.
                    if (hst.IPAddr.Equals(hstEntry.IPAddr) && hst.Port == hstEntry.Port)
                    {
                        // It is same host, so just update the time
                        if (hstEntry.Status != hst.Status) // status updated
                        {
                            hstEntry.Status = hst.Status;
                            // The handler runs while the list lock is held, so it must not wait on
                            // a thread that needs that lock.
                            HostStatusChangedHandler handler = OnHostStatusChanged;
                            if (handler != null)
                                handler(hstEntry);
                        }
                        
                        hstEntry.TimeArrival = DateTime.Now;
                        return;
                    }
                }
                _listHosts.Add(new ClrHostEntry (hst));
            }
        }
        
        private void PruneList(System.Object obj)
        {
            DateTime dtNow = DateTime.Now;
            lock (_listHosts)
            {
                for (int i = 0; i < _listHosts.Count; i++)
                {
                    System.TimeSpan tsInterval = dtNow - _listHosts[i].TimeArrival;
                    if (tsInterval > _tsAgingLimit)
                        _listHosts.RemoveAt(i--);
                }
            }
        }
        #endregion
    }
}
