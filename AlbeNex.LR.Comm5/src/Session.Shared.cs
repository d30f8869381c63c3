using System;
using System.Globalization;
using System.IO;
using System.Threading;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.FileTransfer;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    // The session members that are the same in both generations: one source here, built into Comm6 too.
    internal partial class Session
    {
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        public event EventHandler<LRCabProgressEventArgs> OnAutomaticLogDownloadProgress
        {
            // Subscribing throws, so callers cannot attach to a feature that is no longer
            // supported. Unsubscribing does nothing.
            add { throw new NotSupportedException(); }
            remove { }
        }

        /// <summary>
        /// Connecting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _connection_OnInternalConnect(object sender, EventArgs e)
        {
            _log.DebugFormat("_connection_OnInternalConnect {0}", _connection.Connected);
            // Locks can be had from here on (the lock manager refuses them while disconnected).
            _lockManager.SetConnected(true);
            // Setup blocks while waiting for replies, so it is moved off the connection's event
            // thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(OnInternalConnectWorker));
        }

        public bool IsBusy
        {
            get
            {
                // Busy means an active lock still has outstanding transaction IDs. A held lock
                // with no open transactions counts as not busy.
                ILRLock lk = _lockManager.CurrentLock;
                if (lk == null)
                    return false;
                return lk.ActiveTransIDs.Length > 0;
            }
        }

        /// <summary>
        /// This returns null, not an empty array, when no lock is held.
        /// </summary>
        public int[] ActiveTransIDs
        {
            get
            {
                ILRLock lk = _lockManager.CurrentLock;
                if (lk == null)
                    return null;
                return lk.ActiveTransIDs;
            }
        }

        public DateTime TimeMostRecentLinearity
        {
            get { return _timeMostRecentLinearity; }
        }

        public int MostRecentRedLaserIntensity
        {
            get { return _nMostRecentRedLaserIntensity; }
        }

        public bool SystemHomed
        {
            get { return _systemHomed; }
        }

        /// <summary>
        /// The hygroclip counts as connected when the latest environment says so.
        /// </summary>
        public bool IsHygroClipConnected
        {
            get
            {
                ITxnClrEnvironmentMV300 env = _envMostRecentEnvironment as ITxnClrEnvironmentMV300;
                return env != null && env.HygroClipValid == true;
            }
        }

        public string CurrentMCM
        {
            get { return _currentMCM; }
            set
            {
                string newName = value ?? string.Empty;
                if (newName == _currentMCM)
                    return;
                _currentMCM = newName;
                if (OnMCMNameChanged != null)
                    OnMCMNameChanged(this, EventArgs.Empty);
            }
        }

        public DateTime TimeMostRecentEnvironment
        {
            get { return _timeMostRecentEnvironment; }
        }

        public ITxnClrExtProbes MostRecentExtProbes
        {
            get { return _envMostRecentExtProbes; }
        }

        public DateTime TimeMostRecentExtProbes
        {
            get { return _timeMostRecentExtProbes; }
        }

        /// <summary>
        /// The time argument is not used. The setter stamps the current time.
        /// </summary>
        public void SetLastSelfTestTime(DateTime time)
        {
            LastSelfTestTime = time;
        }

        internal int StopAll()
        {
            int iReturnVal = 0;

            // This holds the session lock so that no other send can interleave. It stops each
            // active transaction by ID and returns the first negative error, or the last result.
            lock (this)
            {
                int[] ids = ActiveTransIDs;
                if (ids != null)
                {
                    foreach (int id in ids)
                    {
                        iReturnVal = SendTxn(new TxnStop(id));
                        if (iReturnVal < 0)
                            return iReturnVal;
                    }
                }
            }
            return iReturnVal;
        }

        private void OnParsedTransaction(object sender, TxnEventArgs e)
        {
            if (!PreProcessTxn(e.Txn))
                return;

            if (OnReceivedTransaction != null)
                OnReceivedTransaction(this, e);
        }

        private void CheckForLaserIntensityMsg(ITxn txn)
        {
            ITxnLaserIntensity li = txn as ITxnLaserIntensity;
            if (li != null && li.Success)
                _nMostRecentRedLaserIntensity = li.Intensity;
        }

        private static string ResolveLogFilePath(string folder, string fileName)
        {
            // Adding exactly one trailing separator makes the prefix test compare whole folder
            // names. Without it, a folder "C:\Logs" would also match "C:\Logs2\a.txt". An empty or
            // null folder resolves against the current directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(baseFull, fileName));
            // The resolved path must begin with the folder path plus its trailing separator. A
            // file name such as "..\x.txt" resolves outside the folder, so it throws an
            // IOException. The caller catches that exception and reports it, and nothing is
            // written.
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new IOException(string.Format("Log file name {0} is outside the log folder.", fileName));
            return full;
        }

        public UserLevel CurrentUserLevel
        {
            get { return _userLevel; }
            set { _userLevel = value; }
        }

        public bool ChangeUserLevel(UserLevel lvlDesired, string strPassword)
        {
            if (AlbeNex.LR.Core.ChangeUserLevel.CheckChangeUserLevel(lvlDesired, strPassword))
            {
                _userLevel = lvlDesired;
                return true;
            }
            else
                return false;
        }

        public bool ChangeUserLevelPassword(UserLevel lvlDesired, string strPasswordOld, string strPasswordNew)
        {
            return AlbeNex.LR.Core.ChangeUserLevel.SetUserLevelPassword(lvlDesired, strPasswordOld, strPasswordNew);
        }

        internal Session()
        {
            _connection.Parser = _parser;
            _parser.OnParsedTransaction += new EventHandler<TxnEventArgs>(OnParsedTransaction);
            _connection.OnConnect += new EventHandler(OnConnect);
            // Disconnect goes through the same handler, which checks Connected to choose the
            // connect or disconnect branch.
            _connection.OnDisconnect += new EventHandler(OnConnect); //call Connect handler on disconnect
            _connection.OnInternalConnect += new EventHandler(_connection_OnInternalConnect);

            _lockManager.OnLockAcquired += _lockManager_OnLockAcquired;
            _lockManager.OnLockReleased += _lockManager_OnLockReleased;
        }

        public MotionControlVersion MotionControlVersion
        {
            get
            {
                if (_txnMotionControlVersion != null)
                    return new MotionControlVersion(_txnMotionControlVersion.Major,
                    _txnMotionControlVersion.Minor,
                    _txnMotionControlVersion.Year,
                    _txnMotionControlVersion.Month,
                    _txnMotionControlVersion.Day);
                else
                    return new MotionControlVersion(); //unconnected fw version
            }
        }

        // Reg settings

        void RegCLRStoreDouble(string strKey, double d)
        {
            // The "R" format with the invariant culture round-trips the exact double regardless of
            // the user's locale.
            RegCLRStoreStr(strKey, d.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        double RegCLRGetDouble(string strKey)
        {
            string strValue = RegCLRGetStr(strKey);
            double d;
            // An unset or unparsable value reads back as NaN.
            if (Double.TryParse(strValue, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                return d;
            else
                return Double.NaN;
        }

        private void RegCLRStoreTime(string strKey, DateTime tm)
        {
            // The time is stored as ticks in a string. For example, 630000000000000000 ticks reads
            // back as the same DateTime with its Kind Unspecified.
            RegCLRStoreStr(strKey, tm.Ticks.ToString());
        }

        private DateTime RegCLRGetTime(string strKey)
        {
            string strValue = RegCLRGetStr(strKey);
            DateTime result = DateTime.MinValue;
            long nValue;
            // An unset or unparsable value reads back as DateTime.MinValue.
            if (Int64.TryParse(strValue, out nValue))
                result = new DateTime(nValue);
            return result;
        }
    }
}
