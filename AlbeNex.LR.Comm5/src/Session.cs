/*
 * Drives one scanner session: it runs the start-up exchange after a connection comes up, sends
 * transactions under locks from the lock manager, and updates cached device state from replies.
 * Connection start-up runs in phases. Each phase takes a ManualRelease lock, sends a batch through
 * SendTxn bracketed by SessionReset and SessionFinalize, and then waits in ReleaseAndWait. The
 * waits can finish because PreProcessTxn removes each reply's ID from the current lock. The shared
 * flag _initializingStateVariables stays true until every phase succeeds, and while it is true
 * replies are blocked from propagating. Calibration, self-test and similar timestamps are stored
 * per host in the registry, and a timer logs environment data while connected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.FileTransfer;

using AlbeNex.LR.Comm5;
using AlbeNex.LR.Core5;

namespace AlbeNex.LR.Comm5
{
    internal partial class Session : ISessionInternal, ISession
    {
        #region events
        /// <summary>
        /// Handlers write the user's choice into the args' Result, which DoCompatibleVersionCheck
        /// reads right after raising the event, so the dialog has to be answered before the handler
        /// returns.
        /// </summary>
        public event EventHandler<MessageBoxEventArgs> OnMessageBoxEvent;
        /// <summary>
        /// Raised when the firmware is not newer than expected and differs in major or minor
        /// version. With no handler, the result stays Abort and the connection is dropped.
        /// </summary>
        public event EventHandler<FWCompatibilityErrorArgs> OnFWCompatibilityError;
        public event EventHandler<TxnEventArgs> OnReceivedTransaction;
        public event EventHandler<TxnEventArgs> OnSentTransaction;
        public event EventHandler OnBusy;
        public event EventHandler OnAvailable;
        /// <summary>
        /// Raised only on a change from not homed to homed, not on every homed position reply.
        /// </summary>
        public event EventHandler OnHomed;
        public event EventHandler OnMCMNameChanged;
        public event EventHandler<TriageParameterErrorEventArgs> OnMeasurementParamCheckError;
        #endregion
        private UserLevel _userLevel;
        /// <summary>
        /// The Debug/FullBallData setting of the application configuration as the scanner last
        /// reported it. It is read from Config_Get replies during start-up, or copied from
        /// _lastFullBallFlagSent when a Config_Set reply succeeds.
        /// </summary>
        private bool _isFullBallFlagEnabled;
        /// <summary>
        /// Holds the value parsed from the most recent outgoing application Config_Set until its
        /// reply confirms it.
        /// </summary>
        private bool _lastFullBallFlagSent;
        private EnvironmentLog _envLog;
        /// <summary>
        /// Null means no timer is running. StartEnvLogTimer uses this to avoid a second timer, and
        /// StopEnvLogTimer sets it back to null.
        /// </summary>
        private System.Threading.Timer _envTimer;

        private Connection _connection = new Connection();
        private TransIdFactory _idGen = new TransIdFactory();
        /// <summary>
        /// The parser is built against firmware 5.1.5 released, and its OnConnect is called at the
        /// start of every connect sequence.
        /// </summary>
        private TransactionParser _parser = new TransactionParser(new FirmwareVersion(ScannerType.LaserScanner, 5, 1, 5,
            FirmwareReleaseType.ftReleased));

        private IPreferences _prefs = new Preferences();
        private static ILog _log = LogManager.GetLogger();

        private List<int> _listActiveTransIDs = new List<int>();

        /// <summary>
        /// Starts as 0.0.0. It is set to null at the start of each connect and on disconnect, and
        /// refilled from the VersionInfo reply in PreProcessTxn.
        /// </summary>
        private ITxnVersion _txnVersion = new TxnVersion(0, 0, 0, FirmwareReleaseType.ftReleased);

        private ITxnClrMotionControlVersion _txnMotionControlVersion = new TxnClrMotionControlVersion();

        //state variables
        private double _rMostRecentLinearity = double.NaN;

        private DateTime _timeMostRecentLinearity = DateTime.Now;
        private DateTime _timeMostRecentEnvironment = DateTime.Now;
        private DateTime _timeMostRecentExtProbes = DateTime.Now;

        private DateTime _timeLastFlipTest = DateTime.MinValue;
        private DateTime _timeLastSelfTest = DateTime.MinValue;
        private DateTime _timeLastLOSepAdjustment = DateTime.MinValue;

        private ITxnClrEnvironment _envMostRecentEnvironment;
        private int _nMostRecentRedLaserIntensity;
        private bool _systemHomed;
        private string _currentMCM = string.Empty;
        private ITxnClrExtProbes _envMostRecentExtProbes;

        #region Initialization
        /// <summary>
        /// True from construction and again at the start of each connect. While it is true,
        /// PreProcessTxn returns false for every reply, Config_Get replies set the full-ball flag,
        /// and text log messages are ignored. Only the end of a fully successful connect sequence
        /// sets it to false; an aborted connect leaves it true.
        /// </summary>
        private bool _initializingStateVariables = true;
        #endregion

        #region Locking

        private LockManager _lockManager = new LockManager();
        /// <summary>
        /// Timeout for the AutoRelease lock that SendTxn takes when no acceptable lock is current.
        /// </summary>
        private TimeSpan _defaultLockTimeout = TimeSpan.FromMilliseconds(500);

        #endregion

        /// <summary>
        /// The firmware version this code expects; DoCompatibleVersionCheck compares the device's
        /// reported version against it.
        /// </summary>
        public static FirmwareVersion CurrentFirmwareVersion
        {
            get
            { return FirmwareVersion.LatestFirmwareVersion(ScannerType.LaserScanner, 5); }
        }

        public static MotionControlVersion CurrentMotionControlVersion
        {
            // A new object with fixed values is built on every read.
            get { return new MotionControlVersion(3, 6, 2013, 6, 12); }
        }

        /// <summary>
        /// //LRLOCK when _lockManager exits the running state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _lockManager_OnLockReleased(object sender, EventArgs e)
        {
            // Handlers receive null rather than EventArgs.Empty.
            Trace.WriteLine("Available!");
            if (OnAvailable != null)
                OnAvailable(this, null);
        }

        /// <summary>
        /// LRLOCK when _lockManager enters the running state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _lockManager_OnLockAcquired(object sender, EventArgs e)
        {
            Trace.WriteLine("Busy!");
            if (OnBusy != null)
                OnBusy(this, null);
        }

        #region Connecting

        /// <summary>
        /// Ends a start-up step that got no lock or no replies in time: logs why, drops the
        /// connection and tells the user of the timeout.
        /// </summary>
        private void AbortConnect(string reason)
        {
            _log.Error(reason);

            // The connection is dropped before the user is told, so the message is raised while
            // already disconnected.
            _connection.Disconnect();
            if (OnMessageBoxEvent != null)
                OnMessageBoxEvent(this, new MessageBoxEventArgs(Comm5.Properties.Resources.TimeoutConnecting,
                    Comm5.Properties.Resources.TimeoutOccurred, MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1));
        }

        /// <summary>
        /// Connecting
        /// </summary>
        private void OnInternalConnectWorker(object state)
        {
            // Does nothing unless the connection is already up. It runs four lock-guarded phases
            // in order: scanner type and version, then the compatibility check and state queries,
            // then forcing the laser type to IR and then to Red. The first lock or reply timeout
            // aborts the connection and returns early.
            if (_connection.Connected)
            {
                // Clearing these fields forces the compatibility check to use the replies from
                // this connection only; PreProcessTxn sets them again as the replies arrive.
                _initializingStateVariables = true;
                _txnVersion = null;
                _txnScannerInfo = null;
                _txnMotionControlVersion = null;

                _parser.OnConnect();

                #region Retrieve scanner type and version
                // A ManualRelease lock is not released by SendTxn when its ID list drains, so it
                // covers the whole batch until ReleaseAndWait.
                using (ILRLock lck = _lockManager.AcquireLock(TimeSpan.FromSeconds(1), LRLock.LRLockType.ManualRelease))
                {
                    if (lck == null)
                    {
                        AbortConnect("Unable to acquire lock after connection.");
                        return;
                    }
                    // SendTxn marks the lock as in a group when SessionReset is sent and clears
                    // that mark when SessionFinalize is sent, so these two bracket the batch.
                    TxnUnknown txn1 = new TxnUnknown(ClrCode.SessionReset);
                    SendTxn(txn1);

                    TxnClrScannerInfo aTxn2 = new TxnClrScannerInfo();
                    SendTxn(aTxn2);

                    TxnVersion aTxn3 = new TxnVersion();
                    SendTxn(aTxn3);

                    TxnUnknown aTxn4 = new TxnUnknown(ClrCode.SessionFinalize);
                    SendTxn(aTxn4);

                    // Waits up to 5 s for the batch's outstanding replies; false is treated as a
                    // timeout and ends the connect.
                    if (!lck.ReleaseAndWait(TimeSpan.FromSeconds(5)))
                    {
                        //timed out
                        AbortConnect("Timeout after connection while retrieving scanner type and FW version.");
                        return;
                    }
                }
                #endregion

                #region Retrieve scanner state
                using (ILRLock lck = _lockManager.AcquireLock(TimeSpan.FromSeconds(5), LRLock.LRLockType.ManualRelease))
                {
                    // As in the first block, a wait that ends with no lock aborts the connection.
                    if (lck == null)
                    {
                        //something very wrong..
                        AbortConnect("Unable to acquire lock during post-connection transactions.");
                        return;
                    }
                    // Relies on the version and scanner info replies from the first phase. On
                    // rejection the check has already shown its own dialog, so only a plain
                    // disconnect follows, without the timeout message.
                    if (!DoCompatibleVersionCheck())
                    {
                        _connection.Disconnect();
                        return;
                    }

                    TxnUnknown aTxn1 = new TxnUnknown(ClrCode.SessionReset);
                    SendTxn(aTxn1);

                    TxnClrMotionControlVersion aTxn1b = new TxnClrMotionControlVersion();
                    SendTxn(aTxn1b);

                    TxnClrPosition aTxn2 = new TxnClrPosition(ClrCode.SessionInitialize); //interrupt everything
                    //this is to interrupt encoding
                    aTxn2.Compensation = Prefs.Compensations;
                    SendTxn(aTxn2);

                    TxnLaserIntensity aTxn3 = new TxnLaserIntensity(ClrCode.LaserScanner_Get);
                    SendTxn(aTxn3);

                    TxnUnknown aTxn4 = new TxnUnknown(ClrCode.Enviro_GetData);
                    SendTxn(aTxn4);

                    TxnUnknown aTxn5b = new TxnUnknown(ClrCode.LaserScanner_Probe_GetData);
                    SendTxn(aTxn5b);

                    // The configuration replies are handled in PreProcessTxn while initialization
                    // is still flagged, which is how the application configuration sets
                    // _isFullBallFlagEnabled.
                    TxnClrConfiguration aTxn5 = new TxnClrConfiguration(ConfigType.CalibrationArtifact);
                    aTxn5.File = true;
                    SendTxn(aTxn5);

                    TxnClrConfiguration aTxn5b2 = new TxnClrConfiguration(ConfigType.Application); //apertureFile, b4 LaserType_SetActive
                    //b/c that causes Hole Distances to quit responding.
                    aTxn5b2.File = true;
                    SendTxn(aTxn5b2);

                    // Laser_IR_PedestalIsOn counts as asynchronous in IsTxnAsync, so SendTxn does
                    // not add its ID to the lock and the wait below does not depend on its reply.
                    TxnUnknown aTxn5d = new TxnUnknown(ClrCode.Laser_IR_PedestalIsOn);
                    SendTxn(aTxn5d);

                    TxnUnknown aTxn6 = new TxnUnknown(ClrCode.SessionFinalize);
                    SendTxn(aTxn6);

                    // This larger batch gets 15 s, compared with 5 s for the other phases.
                    if (!lck.ReleaseAndWait(TimeSpan.FromSeconds(15)))
                    {
                        //timed out
                        AbortConnect("Timeout after connection while retrieving scanner state.");
                        return;
                    }
                }
                #endregion

                // The environment log exists only after the state batch succeeds. StartEnvLogTimer
                // may still do nothing if logging is disabled in preferences or a timer is already
                // running.
                _envLog = new EnvironmentLog(this);
                _envLog.Initialize();
                StartEnvLogTimer();

                #region force laser types so events get thru
                // IR is set first and Red second, each under its own lock and wait, so Red is the
                // active laser type when the connect completes.
                using (ILRLock lck = _lockManager.AcquireLock(TimeSpan.FromSeconds(5), LRLock.LRLockType.ManualRelease))
                {
                    if (lck == null)
                    {
                        AbortConnect("Unable to acquire lock to force the active laser type to IR.");
                        return;
                    }
                    TxnClrFocusStage ts = new TxnClrFocusStage(ClrCode.LaserScanner);
                    ts.LaserType = LaserType.IR;
                    SendTxn(ts);

                    if (!lck.ReleaseAndWait(TimeSpan.FromSeconds(5)))
                    {
                        AbortConnect("Timeout forcing the active laser type to IR.");
                        return;
                    }
                }

                using (ILRLock lck = _lockManager.AcquireLock(TimeSpan.FromSeconds(5), LRLock.LRLockType.ManualRelease))
                {
                    if (lck == null)
                    {
                        AbortConnect("Unable to acquire lock to force the active laser type to Red.");
                        return;
                    }
                    TxnClrFocusStage ts2 = new TxnClrFocusStage(ClrCode.LaserScanner);
                    ts2.LaserType = LaserType.Red;
                    SendTxn(ts2);

                    if (!lck.ReleaseAndWait(TimeSpan.FromSeconds(5)))
                    {
                        AbortConnect("Timeout forcing the active laser type to Red.");
                        return;
                    }
                }
                #endregion

                // Records the scanner type from the first-phase reply as a DWORD registry value.
                LRRegistry.SetRegValueAsDWORD("LastConnectedScannerType", (int)_txnScannerInfo.ScannerType);

                // These two steps run only after every phase has succeeded; from here on, received
                // replies are allowed to propagate.
                _connection.InitializationComplete();

                _initializingStateVariables = false;
            }
        }

        private bool DoCompatibleVersionCheck()
        {
            if (_txnVersion == null)
            {
                return false; //don't wait on OnFWCompatibilityError
            }

            if (_txnScannerInfo.ScannerType != ScannerType.LaserScanner &&
                _txnScannerInfo.ScannerType != ScannerType.GamScannerOGP &&
                _txnScannerInfo.ScannerType != ScannerType.LSStar) // LS or OGP or LSStar
            {
                string strErrorMessage =
                    string.Format(Comm5.Properties.Resources.WrongHardwareTypeErr, _txnScannerInfo.ScannerType.ToString());
                if (OnMessageBoxEvent != null)
                    OnMessageBoxEvent(this, new MessageBoxEventArgs(strErrorMessage,
                        Comm5.Properties.Resources.VersionIncompatibility,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1));
                return false;
            }

            FirmwareVersion svrCurrentFirmwareVersion = CurrentFirmwareVersion;
            // The device version is labelled LaserScanner regardless of the reported scanner type,
            // so it compares like for like with the expected version.
            FirmwareVersion svrFWVersion = new FirmwareVersion(ScannerType.LaserScanner,
                _txnVersion.MajorVersion, _txnVersion.MinorVersion, _txnVersion.Revision, _txnVersion.VerType);

            // Development builds (assembly version 1.0.0.0) skip the firmware version check.
            AssemblyName currentCodeVersion = new AssemblyName(this.GetType().Assembly.FullName);
            if (currentCodeVersion.Version.Major == 1 && currentCodeVersion.Version.Minor == 0 &&
                currentCodeVersion.Version.Revision == 0 && currentCodeVersion.Version.Build == 0)
            {
                return true;
            }
            if (svrCurrentFirmwareVersion.Major == svrFWVersion.Major &&
                svrCurrentFirmwareVersion.Minor == svrFWVersion.Minor)
                return true;

            // True when the device's firmware is newer than the expected version.
            if (svrCurrentFirmwareVersion < svrFWVersion)
            {
                //warn but allow continue
                while (true)
                {
                    MessageBoxEventArgs msgBox = new MessageBoxEventArgs(string.Format(
                        Comm5.Properties.Resources.VersionCheckWarning, svrCurrentFirmwareVersion.VersionOnlyString, svrFWVersion.VersionOnlyString),
                        Comm5.Properties.Resources.VersionIncompatibility,
                        MessageBoxButtons.AbortRetryIgnore,
                        MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);

                    if (OnMessageBoxEvent != null)
                        OnMessageBoxEvent(this, msgBox);

                    // Any result other than Retry or Ignore rejects the connection.
                    switch (msgBox.Result)
                    {
                        case DialogResult.Retry:
                            continue;
                        case DialogResult.Ignore:
                            return true;
                        default:
                            return false;
                    }
                }
            }
            else
            {
                while (true)
                {
                    // Starts as Abort, so with no handler subscribed the loop returns false on its
                    // first pass.
                    DialogResult result = System.Windows.Forms.DialogResult.Abort;

                    if (OnFWCompatibilityError != null)
                    {
                        FWCompatibilityErrorArgs actionArgs =
                            new FWCompatibilityErrorArgs(svrFWVersion, svrCurrentFirmwareVersion);
                        OnFWCompatibilityError(this, actionArgs);
                        result = actionArgs.Result;
                    }
                    switch (result)
                    {
                        case DialogResult.Retry:
                            continue;
                        case DialogResult.Ignore:
                            return true;
                        default:
                            return false;
                    }

                }
            }
        }

        /// <summary>
        /// Set from the ClrScannerInfo reply in PreProcessTxn, and cleared on connect start and on
        /// disconnect.
        /// </summary>
        private ITxnClrScannerInfo _txnScannerInfo;
        #endregion
        #region Properties
        public IConnection Connection
        {
            get
            {
                return _connection;
            }
        }

        /// <summary>
        /// True between a sent SessionReset and a sent SessionFinalize on the current lock; false
        /// when there is no lock.
        /// </summary>
        public bool InGroup
        {
            get
            {
                ILRLockInternal lk = _lockManager.CurrentLock;
                if (lk != null)
                    return lk.IsInGroup;
                else
                    return false;
            }
        }

        public IPreferences Prefs
        {
            get
            {
                return _prefs;
            }
        }

        public double MostRecentLinearity
        {
            get
            {
                return _rMostRecentLinearity;
            }
        }

        /// <summary>
        /// With a deviation of 0.015 this gives true and with 0.02 false; before any linearization
        /// event the NaN value gives false.
        /// </summary>
        public bool LinearityInThreshold
        {
            get
            {
                return _rMostRecentLinearity < 0.02;
            }
        }

        public bool SuppressCheckerDialog { get; set; }

        public ITxnClrEnvironment MostRecentEnvironment
        {
            get
            {
                return _envMostRecentEnvironment;
            }
        }

        /// <summary>
        /// Values are kept per host through the registry helpers, so reads and writes only reach
        /// the registry while connected.
        /// </summary>
        public DateTime LastConnectTime
        {
            get
            {
                return RegCLRGetTime("LastConnectTime");
            }
            set
            {
                RegCLRStoreTime("LastConnectTime", DateTime.Now);
            }
        }

        public DateTime LastFlipTestTime
        {
            get
            {
                return RegCLRGetTime("LastFlipTestTime");
            }
            // Setting records a timestamp and the air temperature from the latest environment
            // reply, or 0 when none has arrived, under two separate registry values.
            set
            {
                RegCLRStoreTime("LastFlipTestTime", DateTime.Now);
                double tempSave = MostRecentEnvironment == null
                    ? 0 : MostRecentEnvironment.TemperatureAir;
                RegCLRStoreDouble("LastFlipTestTemp", tempSave);
            }
        }
        public double LastFlipTestTemp
        {
            get
            {
                return RegCLRGetDouble("LastFlipTestTemp");
            }
        }

        public DateTime LastCalibrationTime
        {
            get
            {
                return RegCLRGetTime("LastCalibrationTime");
            }
            // Same pattern as the flip test: a calibration timestamp plus the air temperature at
            // that moment, or 0 without environment data.
            set
            {
                RegCLRStoreTime("LastCalibrationTime", DateTime.Now);
                double tempSave = MostRecentEnvironment == null
                    ? 0 : MostRecentEnvironment.TemperatureAir;
                RegCLRStoreDouble("LastCalibrationTemp", tempSave);
            }
        }

        public double LastCalibrationTemp
        {
            get
            {
                return RegCLRGetDouble("LastCalibrationTemp");
            }
        }

        public DateTime LastSelfTestTime
        {
            get
            {
                return RegCLRGetTime("LastSelfTestTime");
            }
            // Stores the self-test timestamp and the current air temperature, or 0 without
            // environment data.
            set
            {
                RegCLRStoreTime("LastSelfTestTime", DateTime.Now);
                double tempSave = MostRecentEnvironment == null
                    ? 0 : MostRecentEnvironment.TemperatureAir;
                RegCLRStoreDouble("LastSelfTestTemp", tempSave);
            }
        }
        public double LastSelfTestTemp
        {
            get
            {
                return RegCLRGetDouble("LastSelfTestTemp");
            }
        }

        public DateTime LastLOSepAdjustmentTime
        {
            get
            {
                return RegCLRGetTime("LastLOSepAdjTime");
            }
            // Stores the timestamp and the air temperature, or 0 without environment data, under
            // the LOSepAdj registry names.
            set
            {
                RegCLRStoreTime("LastLOSepAdjTime", DateTime.Now);
                double tempSave = MostRecentEnvironment == null
                    ? 0 : MostRecentEnvironment.TemperatureAir;
                RegCLRStoreDouble("LastLOSepAdjTemp", tempSave);
            }
        }

        public void SetLastLOSepAdjustmentTime(DateTime time)
        {
            LastLOSepAdjustmentTime = time;
        }
        public double LastLOSepAdjustmentTemp
        {
            get
            {
                return RegCLRGetDouble("LastLOSepAdjTemp");
            }
        }


        /// <summary>
        /// Builds a new host description on each read from the connected endpoint; it is null while
        /// disconnected, which makes the registry helpers do nothing.
        /// </summary>
        public IClrHost Host
        {
            get
            {
                if (Connection.Connected)
                    return new ClrHost(Connection.ConnectedEndPoint.Address,
                                    Connection.ConnectedEndPoint.Port,
                                    Connection.GetConnectedHostName(true), HostType.Available);
                else
                    return null;
            }
        }
        /// <summary>
        /// Falls back from the resolved host name to the IP address text, and to a resource string
        /// when disconnected. LogTextFromLR uses this value to pick the measurement log folder.
        /// </summary>
        public string HostName
        {
            get
            {
                if (Connection.Connected)
                {
                    if (Connection.GetConnectedHostName(true) != null && Connection.GetConnectedHostName(true).Length > 0)
                        return Connection.GetConnectedHostName(true);
                    else
                        return Connection.ConnectedEndPoint.Address.ToString();
                }
                else
                    return Comm5.Properties.Resources.HostNameNotConnected;
            }
        }
        /// <summary>
        /// Needs both the version and the scanner info replies; until both have arrived it returns
        /// a default-constructed version.
        /// </summary>
        public FirmwareVersion FirmwareVersion
        {
            get
            {
                if (_txnVersion != null && _txnScannerInfo != null)
                    return new FirmwareVersion(
                        _txnScannerInfo.ScannerType,
                        _txnVersion.MajorVersion,
                        _txnVersion.MinorVersion,
                        _txnVersion.Revision,
                        _txnVersion.VerType);
                else
                    return new FirmwareVersion(); //unconnected fw version
            }
        }

        public ScannerType ScannerType
        {
            get
            {
                if (_txnScannerInfo != null)
                    return _txnScannerInfo.ScannerType;
                else
                    return ScannerType.ScannerUnknown;
            }
        }

        public bool IsFullBallFlagEnabled
        {
            get
            {
                return _isFullBallFlagEnabled;
            }
        }
        #endregion

        #region Transaction ID tracking
        /// <summary>
        /// Each read takes a new ID from _idGen; SendTxn uses it for transactions whose Id is still
        /// 0.
        /// </summary>
        internal int NextTxnId
        {
            get
            {
                return _idGen.Next;
            }
        }

        #endregion
        #region API

        /// <summary>
        /// Stop is allowed without a lock, so this can be sent while another lock is busy. The
        /// result is the transaction ID, or a ClrError code cast to int.
        /// </summary>
        internal int ForceStop()
        {
            int iReturnVal = 0;
            iReturnVal = SendTxn(new TxnStop(0));
            return iReturnVal;
        }

        /// <summary>
        /// These codes need no lock and are not tracked as outstanding replies on a lock.
        /// </summary>
        private bool IsTxnAsync(ClrCode code)
        {
            switch (code)
            {
                case ClrCode.Disconnect:
                case ClrCode.Abort_Event:
                case ClrCode.Laser_IR_PedestalIsOn:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Asynchronous codes and Stop always pass; any other transaction needs a current lock.
        /// </summary>
        private bool IsLockOKForTxn(ILRLockInternal lck, ITxn txn)
        {
            if (IsTxnAsync(txn.ClrCode))
                return true;

            switch (txn.ClrCode)
            {
                case ClrCode.Stop:
                    return true;
            }

            return (lck != null);
        }

        /// <summary>
        /// Runs under lock(this), so sends are serialized. It uses the current lock or tries for
        /// 500 ms to take an AutoRelease lock, and returns ResourceUnavailable if that fails. It
        /// then checks that the connection is up and initialized, assigns an ID, registers the ID
        /// with the lock, sends the bytes and raises OnSentTransaction. On success it returns the
        /// ID, otherwise the ClrError as int.
        /// </summary>
        internal int SendTxn(ITxn txn)
        {
            int retVal;

            lock (this)
            {
                ILRLockInternal lck = LockManager.CurrentLock;
                try
                {
                    if (!IsLockOKForTxn(lck, txn))
                    {
                        // An AutoRelease lock taken here is released in the finally block only if
                        // its active ID list is empty at that point.
                        lck = _lockManager.AcquireLock(_defaultLockTimeout, LRLock.LRLockType.AutoRelease) as ILRLockInternal;
                        if (lck == null)
                        {
                            LogBusyState(txn);

                            _log.DebugFormat("Send txn err: {0} (err={1})", txn.ClrCode, ClrError.ResourceUnavailable);
                            return (int)ClrError.ResourceUnavailable;
                        }
                    }

                    if (!_connection.Connected)
                    {
                        _log.DebugFormat("Send txn err: {0} (err={1})", txn.ClrCode, ClrError.Disconnected);
                        return (int)ClrError.Disconnected;
                    }

                    if (!_connection.Initialized)
                    {
                        LogBusyState(txn);

                        _log.DebugFormat("Send txn err: {0} (err={1})", txn.ClrCode, ClrError.ResourceUnavailable);
                        return (int)ClrError.ResourceUnavailable;
                    }

                    // The group mark is set before sending and undone below if the send fails.
                    if (txn.ClrCode == ClrCode.SessionReset)
                        lck.IsInGroup = true;

                    // An Id of 0 means none has been assigned yet. The cast expects the concrete
                    // Txn type.
                    if (txn.Id == 0)
                        ((Txn)txn).Id = NextTxnId;

                    // Tracked IDs are what ReleaseAndWait waits for; PreProcessTxn removes each
                    // one when its reply arrives.
                    if (txn.ClrCode != ClrCode.Stop && txn.ClrCode != ClrCode.Laser_IR_PedestalIsOn && !IsTxnAsync(txn.ClrCode))
                        lck.AddTransactionID(txn.Id);

                    if (txn.ClrCode == ClrCode.Config_Set)
                    {
                        try
                        {
                            ITxnClrConfiguration cfgTxn = (ITxnClrConfiguration)txn;
                            if (cfgTxn.ConfigData.ConfigType == ConfigType.Application)
                            {
                                // bool.Parse throws on missing or non-boolean text; the catch
                                // below dismisses the error and leaves the remembered value
                                // unchanged.
                                _lastFullBallFlagSent = bool.Parse(cfgTxn.ConfigData["Debug", "FullBallData"]);
                            }
                        }
                        catch (Exception ex)
                        {
                            //doubt this will happen..
                            MError.Dismiss("Error reading tooling ball configuration.", ex);
                        }
                    }

                    _log.DebugFormat("Sending txn: {0}", txn.ClrCode);
                    ClrTransaction wrapper = new ClrTransaction(txn);
                    // The wrapper serializes the transaction and the connection sends the bytes;
                    // any result other than ClrError.None is treated as a failed send.
                    ClrError err = _connection.Send(wrapper.ToBytes());
                    if (err != ClrError.None)
                    {
                        _log.DebugFormat("Send txn err: {0} (err={1})", txn.ClrCode, err);

                        if (txn.ClrCode == ClrCode.SessionReset)
                        {
                            lck.IsInGroup = false;
                        }

                        // The ID is removed so a lock wait does not depend on a reply that will
                        // never come.
                        if (lck != null)
                            lck.RemoveTransactionID(txn.Id);

                        return (int)err;
                    }
                    else
                    {
                        _log.DebugFormat("Sent txn: {0} (id={1})", txn.ClrCode, txn.Id);
                        if (OnSentTransaction != null)
                            OnSentTransaction(this, new TxnEventArgs(txn));
                        // The group ends only once SessionFinalize has actually been sent.
                        if (txn.ClrCode == ClrCode.SessionFinalize)
                        {
                            lck.IsInGroup = false;
                        }

                        retVal = txn.Id;
                    }
                }
                finally
                {
                    if (lck != null)
                    {
                        int[] ids = lck.ActiveTransIDs;
                        if (lck != null && ids == null || ids.Length == 0)
                        {
                            if (lck.LockType == LRLock.LRLockType.AutoRelease)
                            {
                                lck.Release();
                            }
                        }
                    }
                }
            }

            return retVal;
        }
        #endregion

        #region Parsed txns

        /// <summary>
        /// Does not use Txn.Success or Txn.Error
        /// </summary>
        /// <param name="txn"></param>
        /// <returns>false to block it from propagating further</returns>
        private bool PreProcessTxn(ITxn txn)
        {
            // Updates cached state from each received transaction and always removes the
            // transaction's ID from the current lock in the finally block, which is what lets
            // ReleaseAndWait complete. During initialization it returns false, so start-up replies
            // are consumed here.
            Trace.WriteLine(String.Format("Recieved {0}", txn.ClrCode.ToString()));

            ILRLockInternal lck = _lockManager.CurrentLock;

            bool retVal = !_initializingStateVariables;

            try
            {
                // version could arrive some time after FW type
                if (txn.ClrCode == ClrCode.VersionInfo)
                {
                    // The as cast yields null for a VersionInfo that is not an ITxnVersion, which
                    // leaves the version unset.
                    _txnVersion = txn as ITxnVersion;
                    if (_txnVersion != null)
                    {
                        // in case we run into difficulty with session version compatibility errors
                        // (these are not always long after connect)
                        // log that there is a difference between the FW and CmmWin versions
                        _log.InfoFormat("Firmware Version: {0}.{1}.{2} {3}",
                            _txnVersion.MajorVersion, _txnVersion.MinorVersion, _txnVersion.Revision, _txnVersion.VerType);
                    }
                }
                else if (txn.ClrCode == ClrCode.ClrScannerInfo)
                {
                    _txnScannerInfo = txn as ITxnClrScannerInfo;
                }

                if (txn.ClrCode == ClrCode.MotionControlVersion)
                {
                    _txnMotionControlVersion = txn as ITxnClrMotionControlVersion;
                    if (_txnMotionControlVersion != null)
                    {
                        // The DateTime constructor throws for an invalid year, month or day (month
                        // 0, for example). The finally block still removes the ID, but the
                        // exception leaves this method.
                        DateTime motionControlBuildDate = new
                            DateTime(_txnMotionControlVersion.Year, _txnMotionControlVersion.Month,
                                _txnMotionControlVersion.Day);
                        _log.InfoFormat("Motion control version: {0}.{1} {2}",
                            _txnMotionControlVersion.Major, _txnMotionControlVersion.Minor, motionControlBuildDate.ToShortDateString());
                    }
                }

                // Each checker tests the transaction code or type itself, so every checker sees
                // every transaction.
                CheckForCameraAutofocusMsg(txn);
                CheckForLinearizationMsg(txn);
                CheckForEnvironmentMsg(txn);
                CheckForPositionMsg(txn);
                CheckForLaserIntensityMsg(txn);
                CheckForDiskFullMsg(txn);
                CheckForTextLogMsg(txn);

                // Config_Get replies set the flag only during start-up; afterwards the flag
                // changes only through a successful Config_Set reply.
                if (txn.ClrCode == ClrCode.Config_Get && _initializingStateVariables)
                {
                    try
                    {
                        ITxnClrConfiguration cfgTxn = (ITxnClrConfiguration)txn;
                        if (cfgTxn.ConfigData.ConfigType == ConfigType.Application)
                        {
                            _isFullBallFlagEnabled = bool.Parse(cfgTxn.ConfigData["Debug", "FullBallData"]);
                        }
                    }
                    catch (Exception ex)
                    {
                        MError.Dismiss("Error receiving Tooling Ball config data.", ex);
                    }
                }

                if (txn.ClrCode == ClrCode.Config_Set)
                {
                    try
                    {
                        ITxnClrConfiguration cfgTxn = (ITxnClrConfiguration)txn;
                        // A failed Config_Set reply leaves _isFullBallFlagEnabled at its previous
                        // value.
                        if (cfgTxn.ConfigData.ConfigType == ConfigType.Application && cfgTxn.Success)
                        {
                            _isFullBallFlagEnabled = _lastFullBallFlagSent;
                        }
                    }
                    catch (Exception ex)
                    {
                        MError.Dismiss("Error processing tooling ball config data", ex);
                    }
                }
            }
            finally
            {
                // Runs even when a checker throws, so a faulty reply cannot keep a lock waiting.
                if (lck != null)
                {
                    lck.RemoveTransactionID(txn.Id);
                }
            }
            return retVal;
        }

        private void CheckForCameraAutofocusMsg(ITxn txn)
        {
            // Only CameraAutoFocusGetEnabled replies change the cached autofocus setting, which
            // starts as true.
            if (txn.ClrCode == ClrCode.CameraAutoFocusGetEnabled)
            {
                ITxnClrCameraAutoFocus txnCamNew = txn as ITxnClrCameraAutoFocus;
                _isCameraAutofocusEnabled = txnCamNew.AutoFocusEnabled;
            }
        }

        private void CheckForPositionMsg(ITxn txn)
        {
            // Matches on the transaction type rather than the code, so any successful position
            // reply updates the homed state. For example, false to true raises OnHomed, while true
            // to true does not.
            ITxnClrPosition pos = txn as ITxnClrPosition;
            if (pos == null || !pos.Success)
                return;

            bool wasHomed = _systemHomed;
            _systemHomed = pos.IsHomed;
            if (_systemHomed && !wasHomed && OnHomed != null)
                OnHomed(this, EventArgs.Empty);
        }

        private void CheckForLinearizationMsg(ITxn txn)
        {
            // The deviation feeds MostRecentLinearity and LinearityInThreshold.
            if (txn.ClrCode == ClrCode.Event_Linearization)
            {
                ITxnClrLinearization txnLinear = txn as ITxnClrLinearization;
                _rMostRecentLinearity = txnLinear.CurDeviation;
                _timeMostRecentLinearity = DateTime.Now;
            }
        }

        private void CheckForEnvironmentMsg(ITxn txn)
        {
            // Both pushed environment events and explicit Enviro_GetData replies replace the
            // cached environment, which the Last...Time setters read for air temperature.
            if (txn.ClrCode == ClrCode.EnvironmentalData
                || txn.ClrCode == ClrCode.Enviro_GetData)
            {
                ITxnClrEnvironment txnEnv = txn as ITxnClrEnvironment;

                _envMostRecentEnvironment = txnEnv;

                _timeMostRecentEnvironment = DateTime.Now;
            }
            else if (txn.ClrCode == ClrCode.EnvironmentalExtProbesData
                || txn.ClrCode == ClrCode.LaserScanner_Probe_GetData)
            {
                ITxnClrExtProbes txnExtProbes = txn as ITxnClrExtProbes;

                _envMostRecentExtProbes = txnExtProbes;

                _timeMostRecentExtProbes = DateTime.Now;
            }
        }

        private void CheckForDiskFullMsg(ITxn txn)
        {
            if (txn.ClrCode == ClrCode.DiskEvent)
            {
                // client screen does not exist to handle this event, so just
                // log a warning here.
                _log.WarnFormat("Disk Full Warning.");
            }
        }

        private void CheckForTextLogMsg(ITxn txn)
        {
            // Text logs from the device are ignored during start-up.
            if (txn.ClrCode == ClrCode.TextLogFile_C2S &&
                !_initializingStateVariables)
            {
                try
                {
                    ITxnClrText txtTxn = txn as ITxnClrText;
                    LogTextFromLR(txtTxn);
                }
                catch (Exception ex)
                {
                    MError.Dismiss("Unable to log text data sent from the LR", ex);
                }
            }
        }

        private void LogTextFromLR(ITxnClrText txn)
        {
            // Transactions with no text data are dropped without writing anything.
            if (txn.TextData == null)
                return;

            if (txn.Action == TxnClrTextLogAction.LogToWindow)
            {
                //  Not implemented
                _log.InfoFormat("Log Text arrived from LR meant for Window. Not implemented. {0} bytes discarded.", txn.TextData.Length);
            }
            string path = "";
            try
            {
                // The folder is chosen by HostName. Only AppendToFile appends; the other actions
                // that reach the write replace the file's contents.
                path = LRLogFiles.MeasurementsLogFolder(HostName);
                bool append = false;
                if (txn.Action == TxnClrTextLogAction.AppendToFile)
                    append = true;
                using (StreamWriter sw = new StreamWriter(ResolveLogFilePath(path, txn.Filename), append))
                {
                    sw.Write(txn.Text);
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Could not log LR file to dir {0}.", path), ex);
            }
        }

        #endregion
        #region Connection
        /// <summary>
        /// Keeps the lock manager's connected state in step with the connection. On connect it
        /// records the connect time; on disconnect it clears the cached replies and homed state,
        /// then resets the environment log and the lock manager.
        /// </summary>
        private void OnConnect(object sender, EventArgs e)
        {
            lock (this)
            {
                _lockManager.SetConnected(this.Connection.Connected);

                if (this.Connection.Connected)
                {
                    // Host is non-null here because the connection is up, so the time is actually
                    // stored.
                    LastConnectTime = DateTime.Now;
                }
                else
                {
                    _txnVersion = null;
                    _txnScannerInfo = null;
                    _txnMotionControlVersion = null;
                    _systemHomed = false;
                    _lockManager.SetConnected(false);

                    if (_envLog != null)
                        _envLog.Reset();

                    _lockManager.Reset();
                }
            }
        }
        #endregion

        /// <summary>
        /// Values go under a current-user subkey named after the host's IP address and port, which
        /// CreateSubKey creates if it is missing. While disconnected nothing is written.
        /// </summary>
        private void RegCLRStoreStr(string strKey, string strVal)
        {
            IClrHost host = Host;
            if (host == null)
                return;
            RegistryKey regCompKey = Registry.CurrentUser.CreateSubKey
                                (@"Software\AlbeNex\LR\"
                                + host.IPAddr.ToString() + ":"
                                + host.Port.ToString());
            if (regCompKey != null)
            {
                regCompKey.SetValue(strKey, strVal);
                regCompKey.Close();
            }
        }

        /// <summary>
        /// Returns an empty string when disconnected, when the value is missing, or when it is not
        /// a string.
        /// </summary>
        private string RegCLRGetStr(string strKey)
        {
            IClrHost host = Host;
            string strResult = "";

            if (host != null)
            {
                RegistryKey regCompKey = Registry.CurrentUser.CreateSubKey
                    (@"Software\AlbeNex\LR\"
                    + host.IPAddr.ToString() + ":"
                    + host.Port.ToString());

                if (regCompKey != null)
                {
                    object regval = regCompKey.GetValue(strKey);
                    if (regval != null && (regval is string))
                        strResult = (string)regval;
                    regCompKey.Close();
                }
            }
            return strResult;
        }

        /// <summary>
        /// Starts at most one timer, and only if environment logging is enabled. A delay outside 1
        /// to 299 seconds is reset to 60 and saved back; 60 s then becomes 60000 ms for both the
        /// first tick and the period.
        /// </summary>
        public void StartEnvLogTimer()
        {
            if (_envTimer != null)
                return;

            Preferences p = new Preferences();
            if (!p.EnvironmentLogEnabled)
                return;

            //these values should only be changed externally (no setters exposed in IPreferences)
            if (p.EnvironmentLogDelay <= 0 || p.EnvironmentLogDelay >= 60 * 5)
            {
                p.EnvironmentLogDelay = 60; //default
                p.SaveToReg();
            }

            _envTimer = new System.Threading.Timer(OnEnvTimerTick);
            int msRepeat = p.EnvironmentLogDelay * 1000;
            _envTimer.Change(msRepeat, msRepeat);
        }

        /// <summary>
        /// Disposing the timer and resetting the log here allows StartEnvLogTimer to create a new
        /// timer later.
        /// </summary>
        public void StopEnvLogTimer()
        {
            if (_envTimer != null)
            {
                _envTimer.Dispose();
                _envLog.Reset();
                _envTimer = null;
            }
        }

        /// <summary>
        /// _envLog is only created in the connect worker, so this needs a connect to have reached
        /// that step first.
        /// </summary>
        public void InitializeEnvironmentLog()
        {
            _envLog.Initialize();
        }

        /// <summary>
        /// System.Threading.Timer runs this callback on a thread pool thread. Ticks are skipped
        /// while disconnected.
        /// </summary>
        private void OnEnvTimerTick(object obj)
        {
            if (!Connection.Connected)
                return;

            {
                if (_envLog != null)
                {
                    _envLog.LogEnvironmentData();
                }
            }
        }

        /// <summary>
        /// Logs why a transaction could not be sent: the connection is still initializing, and/or
        /// the current lock's outstanding transaction IDs are listed.
        /// </summary>
        private void LogBusyState(ITxn txn)
        {
            _log.InfoFormat("Device is in busy state when trying to execute a {0}", txn.ClrCode.ToString());
            if (!_connection.Initialized)
                _log.Info("Device is in busy state because connection is still initializing");

            StringBuilder txnList = new StringBuilder();
            if (LockManager.CurrentLock != null)
            {
                txnList.Append("'");
                foreach (int id in LockManager.CurrentLock.ActiveTransIDs)
                {
                    txnList.Append(" ");
                    txnList.Append(id.ToString());
                }
                txnList.Append("'");
            }
            else
            {
                txnList.Append("(no lock! ASSERT!)");
            }
            _log.InfoFormat("Debice is in busy state because the following transactions are open: {0}", txnList.ToString());
        }

        internal LockManager LockManager
        {
            get
            {
                return _lockManager;
            }
        }

        #region ISessionInternal

        private bool _isCameraAutofocusEnabled = true;
        /// <summary>
        /// Stays true until a CameraAutoFocusGetEnabled reply says otherwise.
        /// </summary>
        public bool IsCameraAutofocusEnabled
        {
            get
            {
                return _isCameraAutofocusEnabled;
            }
        }

        /// <summary>
        /// Computed the same way as InGroup, from the current lock's group mark.
        /// </summary>
        public bool IsInGroup
        {
            get
            {
                ILRLockInternal lck = this.LockManager.CurrentLock;
                if (lck != null)
                    return lck.IsInGroup;
                else
                    return false;
            }
        }

        /// <summary>
        /// Reads the product version from the file version info of this assembly's file, and
        /// returns a resource string when that version is empty or missing.
        /// </summary>
        public string CLRNETBuildType
        {
            get
            {
                Assembly assembly = this.GetType().Assembly;
                string _productVersion = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
                if (_productVersion == null || _productVersion.Length == 0)
                    return Comm5.Properties.Resources.Unspecified;

                return _productVersion;
            }
        }
        #endregion
    }
}
