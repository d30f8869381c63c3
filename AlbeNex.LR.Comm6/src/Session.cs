using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Generation-6 session, the sibling of AlbeNex.LR.Comm5.Session: owns the connection, the
    /// transaction parser and the lock manager, sends transactions (SendTxn) and keeps the most
    /// recent state the instrument reported (version, scanner info, environment, position,
    /// linearity, hardware state). Received transactions reach OnReceivedTransaction once the
    /// connection has been initialised.
    /// </summary>
    internal partial class Session : ISessionMV300Internal
    {
        #region events
        public event EventHandler<MessageBoxEventArgs> OnMessageBoxEvent;
        public event EventHandler<FWCompatibilityErrorArgs> OnFWCompatibilityError;
        public event EventHandler<TriageParameterErrorEventArgs> OnMeasurementParamCheckError;
        public event EventHandler<AutomationErrorEventArgs> OnAutomationError;
        public event EventHandler<TxnEventArgs> OnReceivedTransaction;
        public event EventHandler<TxnEventArgs> OnSentTransaction;
        public event EventHandler OnBusy;
        public event EventHandler OnAvailable;
        public event EventHandler OnHomed;
        public event EventHandler OnMCMNameChanged;
        #endregion

        private UserLevel _userLevel;
        private EnvironmentLogGeneric _envLog;
        private System.Threading.Timer _envTimer;

        private Connection _connection = new Connection();
        private TransIdFactory _idGen = new TransIdFactory();
        private TransactionParser _parser = new TransactionParser(new FirmwareVersion());
        private DOFCalculator _dof = new DOFCalculator();

        private IPreferences _prefs = new AlbeNex.LR.Core6.Preferences();
        private static ILog _log = LogManager.GetLogger();

        private ITxnVersion _txnVersion;
        private ITxnClrScannerInfo _txnScannerInfo;
        private ITxnClrMotionControlVersion _txnMotionControlVersion;
        private IScannerFeatures _scannerFeatures;

        //state variables
        private double _rMostRecentLinearity = double.NaN;
        private double _rMostRecentMaxLinearity = double.NaN;
        private int _nMostRecentRedLaserIntensity;
        private HardwareState _hardwareState;
        private AzElRange _mostRecentPosition = new AzElRange();
        private bool _systemHomed;
        private bool _isFullBallFlagEnabled;
        private bool _isPVIDebugFilesFlagEnabled;
        private bool _isEdgeSearchDebugFilesFlagEnabled;
        private bool _isCameraAutofocusEnabled = true;
        private string _currentMCM = string.Empty;

        private DateTime _timeMostRecentLinearity = DateTime.Now;
        private DateTime _timeMostRecentEnvironment = DateTime.Now;
        private DateTime _timeMostRecentExtProbes = DateTime.Now;

        private ITxnClrEnvironment _envMostRecentEnvironment;
        private ITxnClrEnvironmentGeneric _envMostRecentGeneric;
        private ITxnClrExtProbes _envMostRecentExtProbes;

        private bool _initializingStateVariables = true;

        private LockManager _lockManager = new LockManager();
        private TimeSpan _defaultLockTimeout = TimeSpan.FromMilliseconds(500);

        #region Current firmware and motion control versions
        private static FirmwareVersion CurrentFirmwareVersionFor(uint major)
        {
            return FirmwareVersion.LatestFirmwareVersion(ScannerType.MV430, major);
        }

        public static FirmwareVersion CurrentFirmwareVersion6 { get { return CurrentFirmwareVersionFor(6); } }
        public static FirmwareVersion CurrentFirmwareVersion7 { get { return CurrentFirmwareVersionFor(7); } }
        public static FirmwareVersion CurrentFirmwareVersion8 { get { return CurrentFirmwareVersionFor(8); } }
        public static FirmwareVersion CurrentFirmwareVersion9 { get { return CurrentFirmwareVersionFor(9); } }
        public static FirmwareVersion CurrentFirmwareVersion10 { get { return CurrentFirmwareVersionFor(10); } }

        // The motion controller of generation 6 is the one of generation 5 (3.6 of 2013-06-12);
        // its minor number follows the firmware major it ships with.
        public static MotionControlVersion CurrentMotionControlVersion6 { get { return new MotionControlVersion(3, 6, 2013, 6, 12); } }
        public static MotionControlVersion CurrentMotionControlVersion7 { get { return new MotionControlVersion(3, 7, 2013, 6, 12); } }
        public static MotionControlVersion CurrentMotionControlVersion8 { get { return new MotionControlVersion(3, 8, 2013, 6, 12); } }
        public static MotionControlVersion CurrentMotionControlVersion9 { get { return new MotionControlVersion(3, 9, 2013, 6, 12); } }
        public static MotionControlVersion CurrentMotionControlVersion10 { get { return new MotionControlVersion(3, 10, 2013, 6, 12); } }
        #endregion

        void _lockManager_OnLockReleased(object sender, LRLockEventArgs e)
        {
            Trace.WriteLine("Available!");
            if (OnAvailable != null)
                OnAvailable(this, EventArgs.Empty);
        }

        void _lockManager_OnLockAcquired(object sender, LRLockEventArgs e)
        {
            Trace.WriteLine("Busy!");
            if (OnBusy != null)
                OnBusy(this, EventArgs.Empty);
        }

        #region Connecting

        private void MessageBoxOrAutomationError(string message, string title, MessageBoxIcon icon)
        {
            if (UserInteractionMode == UserInteractionMode.Automation)
            {
                FireOnAutomationError(new AutomationErrorEventArgs(AutomationErrorEventArgs.AutomationErrorSeverity.Fatal, message));
                return;
            }
            if (OnMessageBoxEvent != null)
                OnMessageBoxEvent(this, new MessageBoxEventArgs(message, title, MessageBoxButtons.OK,
                    icon, MessageBoxDefaultButton.Button1));
        }

        private void TimeoutConnecting(string logMessage)
        {
            _log.Error(logMessage);
            _connection.Disconnect();
            MessageBoxOrAutomationError(Properties.Resources.TimeoutConnecting, Properties.Resources.TimeoutOccurred, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Runs once the instrument has sent its connect transaction: asks for the scanner info
        /// and firmware version, checks them, then fetches the state the session keeps (motion
        /// control version, environment, external probes) before it lets other senders in.
        /// Each batch must be answered in time or the connection is dropped.
        /// </summary>
        private void OnInternalConnectWorker(object state)
        {
            if (!_connection.Connected)
                return;

            _initializingStateVariables = true;
            _txnVersion = null;
            _txnScannerInfo = null;
            _txnMotionControlVersion = null;
            _scannerFeatures = null;
            _dof.Reset();

            _parser.OnConnect();

            #region Retrieve scanner type and version
            using (ILRLock lck = _lockManager.AcquireLock(TimeSpan.FromSeconds(5), LRLock.LRLockType.ManualRelease))
            {
                if (lck == null)
                {
                    TimeoutConnecting("Unable to acquire lock after connection.");
                    return;
                }

                SendTxn(new TxnUnknown(ClrCode.GroupBegin));
                SendTxn(new TxnClrScannerInfo());
                SendTxn(new TxnVersion());
                SendTxn(new TxnUnknown(ClrCode.GroupEnd));

                if (!lck.ReleaseAndWait(TimeSpan.FromSeconds(5)))
                {
                    TimeoutConnecting("Timeout after connection while retrieving scanner type and FW version.");
                    return;
                }
            }
            #endregion

            if (!DoCompatibleVersionCheck())
            {
                _connection.Disconnect();
                return;
            }

            #region Retrieve scanner state
            using (ILRLock lck = _lockManager.AcquireLock(TimeSpan.FromSeconds(5), LRLock.LRLockType.ManualRelease))
            {
                if (lck == null)
                {
                    TimeoutConnecting("Unable to acquire lock during post-connection transactions.");
                    return;
                }

                SendTxn(new TxnUnknown(ClrCode.GroupBegin));
                SendTxn(new TxnClrMotionControlVersion());
                SendTxn(new TxnUnknown(ClrCode.ClrGetEnvironmentEx));
                SendTxn(new TxnClrExtProbes());
                SendTxn(new TxnUnknown(ClrCode.GroupEnd));

                if (!lck.ReleaseAndWait(TimeSpan.FromSeconds(15)))
                {
                    TimeoutConnecting("Timeout after connection while retrieving scanner state.");
                    return;
                }
            }
            #endregion

            // The environment log starts once state has been retrieved, so its first sample can
            // use the environment data just requested.
            InitializeEnvironmentLog();
            StartEnvLogTimer();

            LRRegistry.SetRegValueAsDWORD("LastConnectedScannerType", (int)ScannerType);

            // Until this call, SendTxn refuses transactions with ResourceUnavailable when the
            // connection is not initialised.
            _connection.InitializationComplete();

            // From here on, received transactions reach OnReceivedTransaction.
            _initializingStateVariables = false;
        }

        /// <summary>
        /// The scanner must be one of the generation-6 families (firmware 6 to 10). Development
        /// builds (assembly version 1.0.0.0) accept any firmware of those; other builds compare
        /// the firmware with the newest one this software knows for that major number.
        /// </summary>
        private bool DoCompatibleVersionCheck()
        {
            if (_txnVersion == null || _txnScannerInfo == null)
            {
                _log.Error("No firmware version or scanner type received after connection.");
                return false;
            }

            FirmwareVersion svrFWVersion = FirmwareVersion;
            if (svrFWVersion.Major < 6 || svrFWVersion.Major > 10)
            {
                MessageBoxOrAutomationError(
                    string.Format(Properties.Resources.WrongHardwareTypeErr, _txnScannerInfo.ScannerType.ToString()),
                    Properties.Resources.VersionIncompatibility, MessageBoxIcon.Error);
                return false;
            }

            AssemblyName currentCodeVersion = new AssemblyName(this.GetType().Assembly.FullName);
            if (currentCodeVersion.Version.Major == 1 && currentCodeVersion.Version.Minor == 0 &&
                currentCodeVersion.Version.Revision == 0 && currentCodeVersion.Version.Build == 0)
            {
                return true;
            }

            FirmwareVersion svrCurrentFirmwareVersion = CurrentFirmwareVersionFor(svrFWVersion.Major);
            // A matching major and minor version is enough.
            if (svrCurrentFirmwareVersion.Major == svrFWVersion.Major &&
                svrCurrentFirmwareVersion.Minor == svrFWVersion.Minor)
                return true;

            if (UserInteractionMode == UserInteractionMode.Automation)
            {
                // Without a user to ask, newer firmware asks for a newer CLR.NET and older
                // firmware for an embedded update; either way the connection is refused.
                string fmt = svrCurrentFirmwareVersion < svrFWVersion
                    ? Properties.Resources.VersionIncompatibilityErrorUpdateCLRNETAutomation
                    : Properties.Resources.VersionIncompatibilityErrorUpdateEmbeddedAutomation;
                FireOnAutomationError(new AutomationErrorEventArgs(AutomationErrorEventArgs.AutomationErrorSeverity.Fatal,
                    string.Format(fmt, svrCurrentFirmwareVersion.VersionOnlyString, svrFWVersion.VersionOnlyString)));
                return false;
            }

            if (svrCurrentFirmwareVersion < svrFWVersion)
            {
                // Newer firmware: warn; Abort refuses, Retry asks again, Ignore continues.
                while (true)
                {
                    MessageBoxEventArgs msgBox = new MessageBoxEventArgs(string.Format(
                        Properties.Resources.VersionCheckWarning, svrCurrentFirmwareVersion.VersionOnlyString, svrFWVersion.VersionOnlyString),
                        Properties.Resources.VersionIncompatibility,
                        MessageBoxButtons.AbortRetryIgnore,
                        MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);

                    if (OnMessageBoxEvent != null)
                        OnMessageBoxEvent(this, msgBox);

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

            // Older firmware is reported through OnFWCompatibilityError; with no subscriber the
            // connection is refused.
            while (true)
            {
                DialogResult result = DialogResult.Abort;
                if (OnFWCompatibilityError != null)
                {
                    FWCompatibilityErrorArgs actionArgs = new FWCompatibilityErrorArgs(svrFWVersion, svrCurrentFirmwareVersion);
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
        #endregion

        #region Properties
        public IConnection Connection
        {
            get { return _connection; }
        }

        public bool InGroup
        {
            get { return IsInGroup; }
        }

        public bool IsInGroup
        {
            get
            {
                ILRLockInternal lck = _lockManager.CurrentLock;
                return lck != null && lck.IsInGroup;
            }
        }

        public IPreferences Prefs
        {
            get { return _prefs; }
        }

        public double MostRecentLinearity
        {
            get { return _rMostRecentLinearity; }
        }

        public double MostRecentMaxLinearity
        {
            get { return _rMostRecentMaxLinearity; }
        }

        /// <summary>
        /// The linearity deviation must be below 0.02 to be in threshold; before the first
        /// linearization report (NaN) it is not.
        /// </summary>
        public bool LinearityInThreshold
        {
            get { return _rMostRecentLinearity < 0.02; }
        }

        public ITxnClrEnvironment MostRecentEnvironment
        {
            get { return _envMostRecentEnvironment; }
        }

        public HardwareState MostRecentHardwareState
        {
            get { return _hardwareState; }
        }

        public AzElRange MostRecentPosition
        {
            get { return new AzElRange(_mostRecentPosition); }
        }

        public IScannerFeatures ScannerFeatures
        {
            get { return _scannerFeatures; }
        }

        public UserInteractionMode UserInteractionMode { get; set; }

        public bool SuppressCheckerDialog { get; set; }

        public DateTime LastConnectTime
        {
            get { return RegCLRGetTime("LastConnectTime"); }
            set { RegCLRStoreTime("LastConnectTime", DateTime.Now); }
        }

        /// <summary>
        /// Each setter records DateTime.Now, not the assigned value, together with the latest air
        /// temperature (0 when no environment reading has arrived yet).
        /// </summary>
        public DateTime LastFlipTestTime
        {
            get { return RegCLRGetTime("LastFlipTestTime"); }
            set
            {
                RegCLRStoreTime("LastFlipTestTime", DateTime.Now);
                RegCLRStoreDouble("LastFlipTestTemp", CurrentAirTemperature);
            }
        }

        public double LastFlipTestTemp
        {
            get { return RegCLRGetDouble("LastFlipTestTemp"); }
        }

        public DateTime LastCalibrationTime
        {
            get { return RegCLRGetTime("LastCalibrationTime"); }
            set
            {
                RegCLRStoreTime("LastCalibrationTime", DateTime.Now);
                RegCLRStoreDouble("LastCalibrationTemp", CurrentAirTemperature);
            }
        }

        public double LastCalibrationTemp
        {
            get { return RegCLRGetDouble("LastCalibrationTemp"); }
        }

        public DateTime LastSelfTestTime
        {
            get { return RegCLRGetTime("LastSelfTestTime"); }
            set
            {
                RegCLRStoreTime("LastSelfTestTime", DateTime.Now);
                RegCLRStoreDouble("LastSelfTestTemp", CurrentAirTemperature);
            }
        }

        public double LastSelfTestTemp
        {
            get { return RegCLRGetDouble("LastSelfTestTemp"); }
        }

        public DateTime LastLOSepAdjustmentTime
        {
            get { return RegCLRGetTime("LastLOSepAdjTime"); }
            set
            {
                RegCLRStoreTime("LastLOSepAdjTime", DateTime.Now);
                RegCLRStoreDouble("LastLOSepAdjTemp", CurrentAirTemperature);
            }
        }

        public double LastLOSepAdjustmentTemp
        {
            get { return RegCLRGetDouble("LastLOSepAdjTemp"); }
        }

        private double CurrentAirTemperature
        {
            get { return MostRecentEnvironment == null ? 0 : MostRecentEnvironment.TemperatureAir; }
        }

        public IClrHost Host
        {
            get
            {
                IPEndPoint ep = Connection.ConnectedEndPoint;
                if (ep == null)
                    return null;
                return new ClrHost(ep.Address, ep.Port, Connection.GetConnectedHostName(true), HostType.Available);
            }
        }

        public string HostName
        {
            get
            {
                if (!Connection.Connected)
                    return Properties.Resources.HostNameNotConnected;

                // A host name reported in the scanner info is used first, then the name the
                // connection knows, then the numeric address.
                ScannerInfo info = _scannerFeatures != null ? new ScannerInfo(_scannerFeatures) : null;
                if (info != null && info.IsHostNameKnown && !string.IsNullOrEmpty(info.HostName))
                    return info.HostName;
                string name = Connection.GetConnectedHostName(true);
                if (!string.IsNullOrEmpty(name))
                    return name;
                IPEndPoint ep = Connection.ConnectedEndPoint;
                return ep != null ? ep.Address.ToString() : Properties.Resources.HostNameNotConnected;
            }
        }

        #region Licence file (AlbeNex.LR.LicenseTKPlugIn)
        // Where the embedded software (firmware 9 on) keeps the gauging-engine licence file,
        // below the embedded directory; read and written over the session's file transfer.
        private const string LicenseFileRemoteName = "/bin/settings/GELicense.key";

        /// <summary>
        /// The instrument's serial number (a MAC string) as the scanner info XML reports it;
        /// null when the scanner info carries none.
        /// </summary>
        public string LRSerialNumber
        {
            get { return _scannerFeatures != null ? _scannerFeatures.GetFeatureValue<string>("Hardware\\SerialNumber", null) : null; }
        }

        /// <summary>
        /// The firmware build date from the version the session derived; DateTime.MinValue when
        /// the firmware did not report one.
        /// </summary>
        public DateTime FirmwareBuildDate
        {
            get { return FirmwareVersion.BuildDate; }
        }

        /// <summary>
        /// The licence file stored on the instrument, fetched over the file transfer.
        /// </summary>
        public byte[] LicenseFile
        {
            get
            {
                string local = Path.GetTempFileName();
                try
                {
                    LRFileUtility fu = NewLicenseFileTransfer();
                    fu.BackupLRFile(fu.GetEmbeddedDirectory() + LicenseFileRemoteName, local);
                    return File.ReadAllBytes(local);
                }
                finally
                {
                    File.Delete(local);
                }
            }
        }

        /// <summary>
        /// Stores the given licence file on the instrument over the file transfer; false when
        /// the transfer failed.
        /// </summary>
        public bool SetLicenseFile(byte[] contents)
        {
            string local = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(local, contents);
                LRFileUtility fu = NewLicenseFileTransfer();
                fu.RestoreLRFile(local, fu.GetEmbeddedDirectory() + LicenseFileRemoteName);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("Sending the licence file to the instrument failed", ex);
                return false;
            }
            finally
            {
                File.Delete(local);
            }
        }

        private LRFileUtility NewLicenseFileTransfer()
        {
            IPEndPoint ep = Connection.ConnectedEndPoint;
            if (ep == null)
                throw new InvalidOperationException("Not connected to the instrument.");
            LRFileUtility fu = new LRFileUtility();
            fu.LRAddress = ep.Address;
            fu.FtpConnectTimeout = Prefs.FtpConnectTimeout;
            return fu;
        }
        #endregion

        /// <summary>
        /// The version the parser derived from the scanner info XML (firmware 8 on) or from the
        /// version and scanner type replies; unconnected default otherwise.
        /// </summary>
        public FirmwareVersion FirmwareVersion
        {
            get
            {
                if (_txnVersion == null || _txnScannerInfo == null)
                    return new FirmwareVersion();
                return _parser.FirmwareVersion;
            }
        }

        public ScannerType ScannerType
        {
            get { return _txnScannerInfo != null ? _txnScannerInfo.ScannerType : FirmwareVersion.ScannerType; }
        }

        public bool IsFullBallFlagEnabled
        {
            get { return _isFullBallFlagEnabled; }
        }

        public bool IsPVIDebugFilesFlagEnabled
        {
            get { return _isPVIDebugFilesFlagEnabled; }
        }

        public bool IsEdgeSearchDebugFilesFlagEnabled
        {
            get { return _isEdgeSearchDebugFilesFlagEnabled; }
        }

        public bool IsCameraAutofocusEnabled
        {
            get { return _isCameraAutofocusEnabled; }
        }

        public string CLRNETBuildType
        {
            get
            {
                Assembly assembly = this.GetType().Assembly;
                string productVersion = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
                if (string.IsNullOrEmpty(productVersion))
                    return Properties.Resources.Unspecified;
                return productVersion;
            }
        }

        internal LockManager LockManager
        {
            get { return _lockManager; }
        }

        internal TransactionParser Parser
        {
            get { return _parser; }
        }
        #endregion

        #region Transaction ID tracking
        internal int NextTxnId
        {
            get { return _idGen.Next; }
        }
        #endregion

        #region API

        public double GetDOF(double rangeAt)
        {
            return _dof.DOF(rangeAt);
        }

        /// <summary>
        /// Stop with id 0, sent without looking up active transactions.
        /// </summary>
        internal int ForceStop()
        {
            return SendTxn(new TxnStop(0));
        }

        /// <summary>
        /// Codes the instrument does not answer: they may be sent without a lock and are never
        /// tracked as active.
        /// </summary>
        private static bool IsTxnAsync(ClrCode code)
        {
            switch (code)
            {
                case ClrCode.Stop:
                case ClrCode.GroupBegin:
                case ClrCode.GroupEnd:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a transaction. Without a lock held, a single-transaction lock is taken for up to
        /// 500 ms; it releases itself once the reply has arrived. Returns the transaction id, or a
        /// negative ClrError.
        /// </summary>
        internal int SendTxn(ITxn txn)
        {
            int retVal;

            lock (this)
            {
                ILRLockInternal lck = _lockManager.CurrentLock;
                bool singleTxnLock = false;
                try
                {
                    if (!IsTxnAsync(txn.ClrCode) && lck == null)
                    {
                        lck = _lockManager.AcquireLock(_defaultLockTimeout, LRLock.LRLockType.AutoRelease) as ILRLockInternal;
                        if (lck == null)
                        {
                            LogBusyState(txn);
                            _log.DebugFormat("Send txn err: {0} (err={1})", txn.ClrCode, ClrError.ResourceUnavailable);
                            return (int)ClrError.ResourceUnavailable;
                        }
                        singleTxnLock = true;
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

                    // GroupBegin opens a group on the current lock, and a sent GroupEnd closes it.
                    if (txn.ClrCode == ClrCode.GroupBegin && lck != null)
                        lck.IsInGroup = true;

                    // An Id of 0 means unassigned.
                    if (txn.Id == 0)
                        ((Txn)txn).Id = NextTxnId;

                    if (!IsTxnAsync(txn.ClrCode))
                        lck.AddTransactionID(txn.Id);

                    _log.DebugFormat("Sending txn: {0}", txn.ClrCode);
                    ClrTransaction wrapper = new ClrTransaction(txn);
                    ClrError err = _connection.Send(wrapper.ToBytes());
                    if (err != ClrError.OperationSucceeded)
                    {
                        _log.DebugFormat("Send txn err: {0} (err={1})", txn.ClrCode, err);
                        if (lck != null)
                        {
                            if (txn.ClrCode == ClrCode.GroupBegin)
                                lck.IsInGroup = false;
                            // A transaction that never left would otherwise keep the lock busy.
                            lck.RemoveTransactionID(txn.Id);
                        }
                        return (int)err;
                    }

                    _log.DebugFormat("Sent txn: {0} (id={1})", txn.ClrCode, txn.Id);
                    if (OnSentTransaction != null)
                        OnSentTransaction(this, new TxnEventArgs(txn));
                    if (txn.ClrCode == ClrCode.GroupEnd && lck != null)
                        lck.IsInGroup = false;

                    retVal = txn.Id;
                }
                finally
                {
                    // The single-transaction lock is released now if nothing is outstanding,
                    // otherwise as soon as the reply removes the last id.
                    if (singleTxnLock && lck != null)
                        lck.Release();
                }
            }

            return retVal;
        }
        #endregion

        #region Parsed txns

        /// <summary>
        /// Keeps the session state up to date from a received transaction.
        /// </summary>
        /// <returns>false to block it from propagating further (during connection setup)</returns>
        private bool PreProcessTxn(ITxn txn)
        {
            ILRLockInternal lck = _lockManager.CurrentLock;
            bool retVal = !_initializingStateVariables;

            try
            {
                if (txn is ITxnVersion)
                {
                    _txnVersion = (ITxnVersion)txn;
                    _log.InfoFormat("Firmware Version: {0}.{1}.{2} {3}",
                        _txnVersion.MajorVersion, _txnVersion.MinorVersion, _txnVersion.Revision, _txnVersion.VerType);
                }
                else if (txn is ITxnClrScannerInfo)
                {
                    _txnScannerInfo = (ITxnClrScannerInfo)txn;
                    ITxnClrScannerInfo6 info6 = txn as ITxnClrScannerInfo6;
                    if (info6 != null && info6.FeaturesXml != null)
                        _scannerFeatures = new ScannerInfoParser(info6.FeaturesXml);
                }
                else if (txn is ITxnClrMotionControlVersion)
                {
                    _txnMotionControlVersion = (ITxnClrMotionControlVersion)txn;
                    _log.InfoFormat("Motion control version: {0}.{1} {2}-{3}-{4}",
                        _txnMotionControlVersion.Major, _txnMotionControlVersion.Minor,
                        _txnMotionControlVersion.Year, _txnMotionControlVersion.Month, _txnMotionControlVersion.Day);
                }

                CheckForPositionMsg(txn);
                CheckForCameraAutofocusMsg(txn);
                CheckForLinearizationMsg(txn);
                CheckForEnvironmentMsg(txn);
                CheckForHardwareStateMsg(txn);
                CheckForLaserIntensityMsg(txn);
                CheckForConfigurationMsg(txn);
                CheckForTextLogMsg(txn);
            }
            finally
            {
                // Every received transaction clears its own id from the current lock, which is
                // how ReleaseAndWait learns that the replies have arrived.
                if (lck != null)
                    lck.RemoveTransactionID(txn.Id);
            }
            return retVal;
        }

        private void CheckForPositionMsg(ITxn txn)
        {
            ITxnClrPosition pos = txn as ITxnClrPosition;
            if (pos == null || !pos.Success)
                return;

            _mostRecentPosition = new AzElRange(pos.Az, pos.El, pos.Range);
            bool wasHomed = _systemHomed;
            _systemHomed = pos.IsHomed;
            if (_systemHomed && !wasHomed && OnHomed != null)
                OnHomed(this, EventArgs.Empty);
        }

        private void CheckForCameraAutofocusMsg(ITxn txn)
        {
            ITxnClrCameraAutoFocus txnCam = txn as ITxnClrCameraAutoFocus;
            if (txnCam != null && txnCam.Success)
                _isCameraAutofocusEnabled = txnCam.AutoFocusEnabled;
        }

        private void CheckForLinearizationMsg(ITxn txn)
        {
            ITxnClrLinearization txnLinear = txn as ITxnClrLinearization;
            if (txnLinear == null)
                return;
            _rMostRecentLinearity = txnLinear.CurDeviation;
            TxnClrLinearization lin6 = txn as TxnClrLinearization;
            if (lin6 != null)
                _rMostRecentMaxLinearity = lin6.CurMaxDeviation;
            _timeMostRecentLinearity = DateTime.Now;
        }

        /// <summary>
        /// Environment replies and updates, in either form, refresh the latest environment; the
        /// generic form also carries the external probes and is written to the environment log.
        /// </summary>
        private void CheckForEnvironmentMsg(ITxn txn)
        {
            if (!txn.Success)
                return;

            TxnClrEnvironmentGeneric generic = txn as TxnClrEnvironmentGeneric;
            if (generic != null)
            {
                _envMostRecentGeneric = generic;
                _envMostRecentEnvironment = generic;
                _timeMostRecentEnvironment = DateTime.Now;
                _envMostRecentExtProbes = generic;
                _timeMostRecentExtProbes = DateTime.Now;
                return;
            }

            ITxnClrEnvironment env = txn as ITxnClrEnvironment;
            if (env != null)
            {
                _envMostRecentEnvironment = env;
                _timeMostRecentEnvironment = DateTime.Now;
                return;
            }

            ITxnClrExtProbes probes = txn as ITxnClrExtProbes;
            if (probes != null)
            {
                _envMostRecentExtProbes = probes;
                _timeMostRecentExtProbes = DateTime.Now;
            }
        }

        private void CheckForHardwareStateMsg(ITxn txn)
        {
            ITxnHardwareState hw = txn as ITxnHardwareState;
            if (hw != null)
                _hardwareState = hw.State;
        }

        /// <summary>
        /// Configuration replies feed the depth-of-field calculator and the debug flags of the
        /// tooling ball, PVI and edge search targets.
        /// </summary>
        private void CheckForConfigurationMsg(ITxn txn)
        {
            ITxnClrConfiguration cfgTxn = txn as ITxnClrConfiguration;
            if (cfgTxn == null || !cfgTxn.Success || cfgTxn.ConfigData == null)
                return;

            _dof.OnConfig(cfgTxn);
            try
            {
                switch (cfgTxn.ConfigData.ConfigType)
                {
                    case ConfigType.CFG_TARGET_TOOLINGBALL:
                        _isFullBallFlagEnabled = ReadFlag(cfgTxn.ConfigData, "Debug", "FullBallData");
                        break;
                    case ConfigType.CFG_PLANE_VECTOR_INTERSECTION:
                        _isPVIDebugFilesFlagEnabled = ReadFlag(cfgTxn.ConfigData, "Debug", "DebugFilesFlag");
                        break;
                    case ConfigType.CFG_EDGE_SEARCH:
                        _isEdgeSearchDebugFilesFlagEnabled = ReadFlag(cfgTxn.ConfigData, "Debug", "DebugFilesFlag");
                        break;
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Error reading debug flags from configuration data.", ex);
            }
        }

        private static bool ReadFlag(ICfgGeneric cfg, string section, string entry)
        {
            bool flag;
            return bool.TryParse(cfg[section, entry], out flag) && flag;
        }

        private void CheckForTextLogMsg(ITxn txn)
        {
            // Device log text is written only after initialisation and only when it names a file.
            ITxnClrText txtTxn = txn as ITxnClrText;
            if (txtTxn == null || _initializingStateVariables || string.IsNullOrEmpty(txtTxn.Filename))
                return;
            try
            {
                LogTextFromLR(txtTxn);
            }
            catch (Exception ex)
            {
                MError.Dismiss("Unable to log text data sent from the LR", ex);
            }
        }

        private void LogTextFromLR(ITxnClrText txn)
        {
            if (txn.TextData == null)
                return;

            if (txn.Action == TxnClrTextLogAction.LogToWindow)
            {
                _log.InfoFormat("Log Text arrived from LR meant for Window. Not implemented. {0} bytes discarded.", txn.TextData.Length);
                return;
            }
            string path = "";
            try
            {
                path = LRLogFiles.MeasurementsLogFolder(HostName);
                bool append = txn.Action == TxnClrTextLogAction.AppendToFile;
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
        private void OnConnect(object sender, EventArgs e)
        {
            // Runs for both connect and disconnect; takes the same lock as SendTxn.
            lock (this)
            {
                if (this.Connection.Connected)
                {
                    // The setter ignores the value passed in and stores the current time.
                    LastConnectTime = DateTime.Now;
                }
                else
                {
                    _lockManager.SetConnected(false);
                    _txnVersion = null;
                    _txnScannerInfo = null;
                    _txnMotionControlVersion = null;
                    _scannerFeatures = null;
                    _systemHomed = false;
                    _initializingStateVariables = true;
                    StopEnvLogTimer();
                    _lockManager.Reset();
                }
            }
        }
        #endregion

        #region Registry settings

        /// <summary>
        /// Values are stored per device under HKCU\Software\AlbeNex\LR\"IP:port". With no
        /// connection a store is skipped and a read returns "".
        /// </summary>
        private string DeviceKeyName()
        {
            IPEndPoint ep = Connection.ConnectedEndPoint;
            if (ep == null)
                return null;
            return @"Software\AlbeNex\LR\" + ep.Address.ToString() + ":" + ep.Port.ToString(CultureInfo.InvariantCulture);
        }

        private void RegCLRStoreStr(string strKey, string strVal)
        {
            string keyName = DeviceKeyName();
            if (keyName == null)
                return;
            using (RegistryKey regCompKey = Registry.CurrentUser.CreateSubKey(keyName))
            {
                if (regCompKey != null)
                    regCompKey.SetValue(strKey, strVal);
            }
        }

        private string RegCLRGetStr(string strKey)
        {
            string keyName = DeviceKeyName();
            if (keyName == null)
                return "";
            using (RegistryKey regCompKey = Registry.CurrentUser.CreateSubKey(keyName))
            {
                object regval = regCompKey != null ? regCompKey.GetValue(strKey) : null;
                return regval as string ?? "";
            }
        }
        #endregion

        #region User level
        #endregion

        #region Environment log
        /// <summary>
        /// Picks the log layout for the connected instrument: the generic (version 2) log from
        /// firmware 8 on, the non-hermetic oven log before.
        /// </summary>
        public void InitializeEnvironmentLog()
        {
            if (FirmwareVersion.Major >= 8)
                _envLog = new EnvironmentLogVer2(HostName);
            else
                _envLog = new EnvironmentLogNonHermeticOven(HostName);
            _envLog.Initialize();
            Prefs.EnvironmentLog = _envLog.EnvLogName;
        }

        public void StartEnvLogTimer()
        {
            // The timer is created at most once; a later call does nothing until
            // StopEnvLogTimer clears it.
            if (_envTimer != null)
                return;

            AlbeNex.LR.Core6.Preferences p = new AlbeNex.LR.Core6.Preferences();
            if (!p.EnvironmentLogEnabled)
                return;

            if (p.EnvironmentLogDelay <= 0 || p.EnvironmentLogDelay >= 60 * 5)
            {
                p.EnvironmentLogDelay = 60; //default
                p.SaveToReg();
            }

            int msRepeat = p.EnvironmentLogDelay * 1000;
            _envTimer = new System.Threading.Timer(OnEnvTimerTick, null, msRepeat, msRepeat);
        }

        public void StopEnvLogTimer()
        {
            if (_envTimer != null)
            {
                _envTimer.Dispose();
                _envTimer = null;
            }
        }

        public void BackupEnvironmentLogFiles()
        {
            if (_envLog != null)
                _envLog.Backup();
        }

        private void OnEnvTimerTick(object obj)
        {
            // Ticks while disconnected, or before a generic environment arrived, are skipped.
            if (!Connection.Connected || _envLog == null || _envMostRecentGeneric == null)
                return;
            _envLog.LogEnvironmentData(_envMostRecentGeneric);
        }
        #endregion

        #region Automation and triage
        public void FireOnAutomationError(AutomationErrorEventArgs args)
        {
            _log.Error(args.Message);
            if (OnAutomationError != null)
                OnAutomationError(this, args);
        }

        /// <summary>
        /// Lets the UI show the triage parameter error form; returns the status it set (false
        /// when nobody handles the event).
        /// </summary>
        public bool FireTriageParameterErrorForm(TriageParameterErrorEventArgs args)
        {
            if (OnMeasurementParamCheckError != null)
                OnMeasurementParamCheckError(this, args);
            return args.Status;
        }

        /// <summary>
        /// No generation-6 transaction reports a filter status, so the status is unknown.
        /// </summary>
        public AdviseStatusState GetFilterStatus(out string statusTip)
        {
            statusTip = string.Empty;
            return AdviseStatusState.Unknown;
        }
        #endregion

        private void LogBusyState(ITxn txn)
        {
            _log.InfoFormat("Device is in busy state when trying to execute a {0}", txn.ClrCode.ToString());
            if (!_connection.Initialized)
                _log.Info("Device is in busy state because connection is still initializing");

            StringBuilder txnList = new StringBuilder();
            ILRLockInternal lck = _lockManager.CurrentLock;
            if (lck != null)
            {
                foreach (int id in lck.ActiveTransIDs)
                {
                    txnList.Append(" ");
                    txnList.Append(id.ToString(CultureInfo.InvariantCulture));
                }
            }
            _log.InfoFormat("Device is in busy state because the following transactions are open:{0}", txnList.ToString());
        }
    }
}
