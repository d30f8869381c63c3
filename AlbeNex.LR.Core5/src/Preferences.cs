using System;
using System.Xml;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using System.Security;

namespace AlbeNex.LR.Core5
{
    /// <summary>
    /// This class stores preference information for CLR.Net.
    /// </summary>
    internal class Preferences : IPreferences
    {
        /// <summary>
        /// This event is fired when any of the preference settings have changed
        /// </summary>
        public event EventHandler OnPreferencesChanged;
        public event EventHandler OnPreferencesInvertedSystenChanged;
        public event EventHandler OnPreferencesDisplayMCMChanged;

        // Members of IPreferences shared with generation 6 (same registry names as AlbeNex.LR.Core6.Preferences).
        private bool _displayMCM = false;
        private double _dSNRProbeWidthRatio = 0.16666666666666666;
        private bool _measParameterCheck = true;

        /// <summary>
        /// Raises only OnPreferencesDisplayMCMChanged; the value is written on the next SaveToReg.
        /// </summary>
        public bool DisplayMCMName
        {
            get { return _displayMCM; }
            set
            {
                if (_displayMCM != value)
                {
                    _displayMCM = value;
                    if (OnPreferencesDisplayMCMChanged != null)
                        OnPreferencesDisplayMCMChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>SNR probe-width ratio; zero and negative values are ignored.</summary>
        public double SNRPWRatio
        {
            get { return _dSNRProbeWidthRatio; }
            set
            {
                if (_dSNRProbeWidthRatio != value && value > 0)
                {
                    _dSNRProbeWidthRatio = value;
                    FireChanged();
                }
            }
        }

        public bool MeasurementParameterCheck
        {
            get { return _measParameterCheck; }
            set
            {
                if (_measParameterCheck != value)
                {
                    _measParameterCheck = value;
                    FireChanged();
                }
            }
        }
        void _relativeMCMSolveList_OnListCleared()
        {
            FireChanged();
        }

        void _relativeMCMSolveList_OnItemRemoved(string item)
        {
            FireChanged();
        }

        void _relativeMCMSolveList_OnItemAdded(string item, int nIndex)
        {
            FireChanged();
        }

        void _listDllTargetsToLoad_OnListCleared()
        {
            FireChanged();
        }

        void _listDllTargetsToLoad_OnItemRemoved(string item)
        {
            FireChanged();
        }

        void _listDllTargetsToLoad_OnItemAdded(string item, int nIndex)
        {
            FireChanged();
        }

        internal Preferences()
        {
            _relativeMCMSolveList.Add("Solve_A1");
            _relativeMCMSolveList.Add("Solve_A2");
            _relativeMCMSolveList.Add("Solve_A3");
            _relativeMCMSolveList.Add("Solve_D1");
            _relativeMCMSolveList.Add("Solve_Ax");
            _relativeMCMSolveList.Add("Solve_Ay");
            _relativeMCMSolveList.Add("Solve_X0");
            _relativeMCMSolveList.Add("Solve_Y0");
            _relativeMCMSolveList.Add("Solve_Az_AzC");
            _relativeMCMSolveList.Add("Solve_Az_AzS");
            _relativeMCMSolveList.Add("Solve_Az_2AzC");
            _relativeMCMSolveList.Add("Solve_Az_2AzS");
            _relativeMCMSolveList.Add("Solve_El_ElS");
            _relativeMCMSolveList.Add("Solve_El_ElC");
            _relativeMCMSolveList.Add("Solve_El_2AzC");
            _relativeMCMSolveList.Add("Solve_El_2AzS");
            _relativeMCMSolveList.Add("Solve_C_Minus");
            
            // The registry is read after the built-in solve list is filled. If the
            // RelativeMCMSolveList key already exists, its entries replace this list. Otherwise
            // these seventeen names are written out as the stored defaults.
            LoadFromReg();

            // Handlers are attached only after LoadFromReg. This way the Clear and Add calls made
            // while loading do not reach FireChanged through these handlers. Later edits by
            // callers do.
            _listDllTargetsToLoad.OnItemAdded       += new MList<string>.ListItemIndexCallback(_listDllTargetsToLoad_OnItemAdded);
            _listDllTargetsToLoad.OnItemRemoved     += new MList<string>.ListItemCallback(_listDllTargetsToLoad_OnItemRemoved);
            _listDllTargetsToLoad.OnListCleared     += new MList<string>.ListClearedCallback(_listDllTargetsToLoad_OnListCleared);

            _relativeMCMSolveList.OnItemAdded   += new MList<string>.ListItemIndexCallback(_relativeMCMSolveList_OnItemAdded);
            _relativeMCMSolveList.OnItemRemoved += new MList<string>.ListItemCallback(_relativeMCMSolveList_OnItemRemoved);
            _relativeMCMSolveList.OnListCleared += new MList<string>.ListClearedCallback(_relativeMCMSolveList_OnListCleared);
        }
        #region Properties

        /// <summary>
        /// Default timeout on venuspt measurement commands
        /// </summary>
        public int GeneralTimeout
        {
            get
            {
                return _nGeneralTimeout;
            }
            set
            {
                // Every setter raises OnPreferencesChanged only when the value really differs.
                // Setting the same value twice sends one notification, not two.
                if (_nGeneralTimeout != value)
                {
                    _nGeneralTimeout = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Default stacking value. 
        /// </summary>
        public int DefaultStacking
        {
            get
            {
                return _nDefaultStacking;
            }
            set
            {
                if (_nDefaultStacking != value)
                {
                    _nDefaultStacking = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Default compensation settings, this will be set at startup
        /// and can then be adjusted from the graphical user interface.
        /// </summary>
        public Compensation Compensations
        {
            get
            {
                return _compensation;
            }
            set
            {
                if (_compensation != value)
                {
                    _compensation = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Default radius of the tooling ball we assume people will use for most measurements until they use one that
        /// LR.Net knows about, ultimately in meters.
        /// </summary>
        public double DefaultToolingBallRadius
        {
            get
            {
                return _rDefaultToolingBallRadius;
            }
            set
            {
                if (_rDefaultToolingBallRadius != value)
                {
                    _rDefaultToolingBallRadius = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Formatting settings for displaying floating point data.
        /// </summary>
        public DisplayFormat DisplayFormat
        {
            // Read-only. The shared DisplayFormat.TheInstance is returned, so changes made to it
            // are not seen by FireChanged.
            get
            {
                return _df;
            }
        }

        /// <summary>
        /// Do a flip test after turning on and homing the VenusPT
        /// </summary>
        public bool DoFlipTestAfterHoming
        {
            get
            {
                return _bDoFlipTestAfterHoming;
            }
            set
            {
                if (_bDoFlipTestAfterHoming != value)
                {
                    _bDoFlipTestAfterHoming = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Automatically connect to the scanner at startup
        /// </summary>
        public bool AutoConnect
        {
            get
            {
                return _bAutoConnect;
            }
            set
            {
                if (_bAutoConnect != value)
                {
                    _bAutoConnect = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Timeout in miliseconds for automatically attaching to the scanner after startup
        /// </summary>
        public int AutoConnectTimeout
        {
            get
            {
                return _nAutoConnectTimeout;
            }
            set
            {
                if (_nAutoConnectTimeout != value)
                {
                    _nAutoConnectTimeout = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Flip the video image on the GUI horizonally if the given stage requires it
        /// </summary>
        public bool FlipVideoImageHorizontal
        {
            get
            {
                return _bFlipVideoImageHorizontal;
            }
            set
            {
                if (_bFlipVideoImageHorizontal != value)
                {
                    _bFlipVideoImageHorizontal = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// DEPRECATED - use UseMatteFlipTest application var instead
        /// CLR Device inverted coordinate system?  Use a diffuse target for
        /// manual flip test instead of a mirror
        /// </summary>
        public bool InvertedSystem
        {
            get
            {
                return _invertedSystem;
            }
            // This setter raises OnPreferencesInvertedSystenChanged instead of
            // OnPreferencesChanged. Listeners on the general event are not told when this changes.
            set
            {
                if (_invertedSystem != value)
                {
                    _invertedSystem = value;
                    if (OnPreferencesInvertedSystenChanged != null)
                        OnPreferencesInvertedSystenChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// DEPRECATED - use UseMatteFlipTest application var instead
        /// CLR Device inverted coordinate system?  Use a diffuse target for
        /// manual flip test instead of a mirror
        /// </summary>
        public bool UseMatteFlipTest
        {
            // Always false; the value set is discarded.
            get
            {
                return false;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Perform a self-test after we connect to a VenusPT.
        /// </summary>
        public bool DoSelfTestOnConnect
        {
            get
            {
                return _bDoSelfTestOnConnect;
            }

            set
            {
                if (_bDoSelfTestOnConnect != value)
                {
                    _bDoSelfTestOnConnect = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Start video display after scanner connects
        /// </summary>
        public bool StartVideoOnConnect
        {
            get
            {
                return _bStartVideoOnConnect;
            }
            set
            {
                if (_bStartVideoOnConnect != value)
                {
                    _bStartVideoOnConnect = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// This is the self-test interval.  After this much time has gone by,
        /// then we will prompt the user with a self test dialog.
        /// </summary>
        public int SelfTestInterval
        {
            get
            {
                return _nSelfTestInterval;
            }
            set
            {
                if (_nSelfTestInterval != value)
                {
                    _nSelfTestInterval = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// This is the default CLR system type or serial number.  This determines default
        /// application startup and what application to open when "No program specified"
        /// is chosen.  This is a string for now, but it might need to be an enumerated
        /// type in the future.
        /// </summary>
        public string DefaultCLRSystem
        {
            get
            {
                return _strDefaultCLRSystem;
            }
            set
            {
                if (_strDefaultCLRSystem != value)
                {
                    _strDefaultCLRSystem = value;
                    // Reset the stored system type if the serial number changed
                    RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR");
                    if (rk != null)
                    {
                        // Changing the serial number resets the stored DefaultCLRType to 0. The
                        // old type then no longer applies to the new system. The in-memory type
                        // field is not changed here.
                        rk.SetValue("DefaultCLRType", 0);
                        rk.Close();
                    }
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Display the IR power spectrum chart after connection to the venus.
        /// </summary>
        public bool ShowIRPowerSpectrumOnConnect
        {
            get
            {
                return _bShowIRPowerSpectrumOnConnect;
            }
            set
            {
                if (_bShowIRPowerSpectrumOnConnect != value)
                {
                    _bShowIRPowerSpectrumOnConnect = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Number of confidence bins.  We're looking at VenusPT SNR values to judge the quality
        /// of our measurements.  This determines how many bins the histogram on the GUI should
        /// use
        /// </summary>
        public int NumSNRBins
        {
            get
            {
                return _nNumSNRBins;
            }
            set
            {
                // Values of 1 or less are ignored without notice, so the histogram always has at
                // least 2 bins. Setting 1 keeps the previous count.
                if (_nNumSNRBins != value && value > 1)
                {
                    _nNumSNRBins = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Last time we ran a self test
        /// </summary>
        public TimeSpan LastSelfTestWarnTimeSpan
        {
            get
            {
                return _tsLastSelfTestWarn;
            }
            set
            {
                if (_tsLastSelfTestWarn != value)
                {
                    _tsLastSelfTestWarn = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Last time we ran a self test
        /// </summary>
        public TimeSpan LastSelfTestSevereTimeSpan
        {
            get
            {
                return _tsLastSelfTestSevere;
            }
            set
            {
                if (_tsLastSelfTestSevere != value)
                {
                    _tsLastSelfTestSevere = value;
                    FireChanged();
                }
            }
        }

        public bool LastSelfTestFailed
        {
            get
            {
                return _bLastSelfTestFailed;
            }
            set
            {
                if (_bLastSelfTestFailed != value)
                {
                    _bLastSelfTestFailed = value;
                    FireChanged();
                }
            }
        }

        public double LastSelfTestWarnTempDelta
        {
            get { return _rLastSelfTestWarnTemp; }
            set
            {
                if (_rLastSelfTestWarnTemp != value)
                {
                    _rLastSelfTestWarnTemp = value;
                    FireChanged();
                }
            }
        }

        public double LastSelfTestSevereTempDelta
        {
            get { return _rLastSelfTestSevereTemp; }
            set
            {
                if (_rLastSelfTestSevereTemp != value)
                {
                    _rLastSelfTestSevereTemp = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Last time we ran a flip test
        /// </summary>
        public TimeSpan LastFlipTestWarnTimeSpan
        {
            get
            {
                return _tsLastFlipTestWarn;
            }
            set
            {
                if (_tsLastFlipTestWarn != value)
                {
                    _tsLastFlipTestWarn = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Last time we ran a flip test
        /// </summary>
        public TimeSpan LastFlipTestSevereTimeSpan
        {
            get
            {
                return _tsLastFlipTestSevere;
            }
            set
            {
                if (_tsLastFlipTestSevere != value)
                {
                    _tsLastFlipTestSevere = value;
                    FireChanged();
                }
            }
        }

        public double LastFlipTestWarnTempDelta
        {
            get { return _rLastFlipTestWarnTemp; }
            set
            {
                if (_rLastFlipTestWarnTemp != value)
                {
                    _rLastFlipTestWarnTemp = value;
                    FireChanged();
                }
            }
        }

        public double LastFlipTestSevereTempDelta
        {
            get { return _rLastFlipTestSevereTemp; }
            set
            {
                if (_rLastFlipTestSevereTemp != value)
                {
                    _rLastFlipTestSevereTemp = value;
                    FireChanged();
                }
            }
        }

        public TimeSpan LastCalibrationWarnTimeSpan
        {
            get
            {
                return _tsLastCalibrationWarn;
            }
            set
            {
                if (_tsLastCalibrationWarn != value)
                {
                    _tsLastCalibrationWarn = value;
                    FireChanged();
                }
            }
        }

        public TimeSpan LastCalibrationSevereTimeSpan
        {
            get
            {
                return _tsLastCalibrationSevere;
            }
            set
            {
                if (_tsLastCalibrationSevere != value)
                {
                    _tsLastCalibrationSevere = value;
                    FireChanged();
                }
            }
        }

        public double LastCalibrationWarnTempDelta
        {
            get { return _rLastCalibrationWarnTemp; }
            set
            {
                if (_rLastCalibrationWarnTemp != value)
                {
                    _rLastCalibrationWarnTemp = value;
                    FireChanged();
                }
            }
        }

        public double LastCalibrationSevereTempDelta
        {
            get { return _rLastCalibrationSevereTemp; }
            set
            {
                if (_rLastCalibrationSevereTemp != value)
                {
                    _rLastCalibrationSevereTemp = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Last time we ran a LO / SEP adjust
        /// </summary>
        public TimeSpan LastLOSepAdjWarnTimeSpan
        {
            get
            {
                return _tsLastLOSepAdjWarn;
            }
            set
            {
                if (_tsLastLOSepAdjWarn != value)
                {
                    _tsLastLOSepAdjWarn = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Last time we ran a LO / SEP adjust
        /// </summary>
        public TimeSpan LastLOSepAdjSevereTimeSpan
        {
            get
            {
                return _tsLastLOSepAdjSevere;
            }
            set
            {
                if (_tsLastLOSepAdjSevere != value)
                {
                    _tsLastLOSepAdjSevere = value;
                    FireChanged();
                }
            }
        }

        public double LastLOSepAdjWarnTempDelta
        {
            get { return _rLastLOSepAdjWarnTemp; }
            set
            {
                if (_rLastLOSepAdjWarnTemp != value)
                {
                    _rLastLOSepAdjWarnTemp = value;
                    FireChanged();
                }
            }
        }

        public double LastLOSepAdjSevereTempDelta
        {
            get { return _rLastLOSepAdjSevereTemp; }
            set
            {
                if (_rLastLOSepAdjSevereTemp != value)
                {
                    _rLastLOSepAdjSevereTemp = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// List of the Target plug-in DLL's for LR.Net to load when LR.Net
        /// instatiates discoverable targets.
        /// </summary>
        public List<string> Targets_DllLoadList
        {
            // The live list is returned. Edits through it raise change notifications through the
            // MList handlers attached in the constructor.
            get
            {
                return _listDllTargetsToLoad;
            }
        }

        public List<string> RelativeMCMSolveList
        {
            get
            {
                return _relativeMCMSolveList;
            }
        }

        /// <summary>
        /// Repeat rate of the arrow keys in activating the beam steering dialog
        /// </summary>
        public int BeamSteeringKeyRepeatRate
        {
            get
            {
                return _nBeamSteeringKeyRepeatRate;
            }
            set
            {
                if (_nBeamSteeringKeyRepeatRate != value)
                {
                    _nBeamSteeringKeyRepeatRate = value;
                    FireChanged();
                }
            }
        }

        #region Auto-Transfer Preference Props

        /// <summary>
        /// The autotransfer properties are kept so the interface still compiles. Getters return
        /// false or null, and setters do nothing.
        /// </summary>
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        public bool AutoTransferEnabled
        {
            get
            {
                return false;
            }

            set
            {
                // Legacy property, leave in place until configuration registryentries and XMLs are removed 
            }
        }
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        public bool DeleteRemoteFilesDuringAutoTransfer
        {
            get
            {
                return false;
            }

            set
            {
                // Legacy property, leave in place until configuration registryentries and XMLs are removed 
            }
        }

        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        public string AutoTransferRemoteDirectory
        {
            get
            {
                return null;
            }
            set
            {
                // Legacy property, leave in place until configuration registryentries and XMLs are removed 
            }
        }

        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        public string AutoTransferLocalDirectory
        {
            get
            {
                return null;
            }
            set
            {
                // Legacy property, leave in place until configuration registryentries and XMLs are removed 
            }
        }


        #endregion

        #region FTP Prefs

        public string FTPDefaultUser
        {
            set
            {
                if (_strFTPDefaultUser != value)
                {
                    _strFTPDefaultUser = value;
                    FireChanged();
                }
            }
            get
            {
                return _strFTPDefaultUser;
            }

        }
        public string FTPDefaultPwd
        {
            set
            {
                if (_strFTPDefaultPwd != value)
                {
                    _strFTPDefaultPwd = value;
                    FireChanged();
                }
            }

            get
            {
                return _strFTPDefaultPwd;
            }
        }

        public string LastBackupRestoreLRAddress
        {
            set
            {
                if (_strLastBackupRestoreLRAddress != value)
                {
                    _strLastBackupRestoreLRAddress = value;
                    FireChanged();
                }
            }
            get
            {
                return _strLastBackupRestoreLRAddress;
            }
        }


        public uint FtpConnectTimeout
        {
            set
            {
                if (_ftpConnectTimeout != value)
                {
                    _ftpConnectTimeout = value;
                    FireChanged();
                }
            }
            get
            {
                return _ftpConnectTimeout;
            }
        }
        #endregion

        /// <summary>
        /// The color of the "crosshair" we display on the video imagery.
        /// </summary>
        public string CrosshairColor
        {
            get { return _strCrosshairColor; }
            set
            {
                if (_strCrosshairColor != value)
                {
                    _strCrosshairColor = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Time in seconds between environment logs, set to zero or negative to not log data
        /// </summary>
        public int EnvironmentLogDelay 
        {
            get { return _nEnvLogDelay; }
            set
            {
                if (_nEnvLogDelay != value)
                {
                    _nEnvLogDelay = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Is Environment logging enabled
        /// </summary>
        public bool EnvironmentLogEnabled
        {
            get { return _bEnvLoggingEnabled; }
            set
            {
                if (_bEnvLoggingEnabled != value)
                {
                    _bEnvLoggingEnabled = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// contains the currently open environment log or an empty string if no log is open
        /// </summary>
        public string EnvironmentLog
        {
            get { return _strEnvLog; }
            set
            {
                if (_strEnvLog != value)
                {
                    _strEnvLog = value;
                    FireChanged();
                }
            }
        }

        #region Relative Mode Calibration Parameter Preferences
        /// <summary>
        /// Default maximum allowed passes the relative calibration, 1 pass is default
        /// </summary>
        public int RelativeMCMValidationPasses
        {
            get
            {
                return _nRelativeMCMValidationPasses;
            }
            set
            {
                if (_nRelativeMCMValidationPasses != value)
                {
                    _nRelativeMCMValidationPasses = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Default maximum allowed quality % error tolerated, in 1 pass - 70% is default
        /// </summary>
        public int RelativeMCMValidationQuality
        {
            get
            {
                return _nRelativeMCMValidationQuality;
            }
            set
            {
                if (_nRelativeMCMValidationQuality != value)
                {
                    _nRelativeMCMValidationQuality = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Default maximum allowed passes the relative calibration, 1 pass is default
        /// </summary>
        public int RelativeMCMCalibrationPasses
        {
            get
            {
                return _nRelativeMCMCalibrationPasses;
            }
            set
            {
                if (_nRelativeMCMCalibrationPasses != value)
                {
                    _nRelativeMCMCalibrationPasses = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Default maximum allowed quality % error tolerated, in 1 pass - 70% is default
        /// </summary>
        public int RelativeMCMCalibrationQuality
        {
            get
            {
                return _nRelativeMCMCalibrationQuality;
            }
            set
            {
                if (_nRelativeMCMCalibrationQuality != value)
                {
                    _nRelativeMCMCalibrationQuality = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// The MCM Azimuth tolerance allowed - a +/- around the calibrated azimuth before validation failure
        /// [Units are degrees]
        /// </summary>
        public double RelativeMCMAzThreshold
        {
            get
            {
                return _rRelativeMCMAzThreshold;
            }
            set
            {
                if (_rRelativeMCMAzThreshold != value)
                {
                    _rRelativeMCMAzThreshold = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// The MCM Elevation tolerance allowed - a +/- around the calibrated elevation before validation failure 
        /// [Units are degrees]
        /// </summary>
        public double RelativeMCMElThreshold
        {
            get
            {
                return _rRelativeMCMElThreshold;
            }
            set
            {
                if (_rRelativeMCMElThreshold != value)
                {
                    _rRelativeMCMElThreshold = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// The MCM Range tolerance allowed - a +/- around the calibrated range before validation failure
        /// [Units are meters]
        /// </summary>
        public double RelativeMCMRangeThreshold
        {
            get
            {
                return _rRelativeMCMRangeThreshold;
            }
            set
            {
                if (_rRelativeMCMRangeThreshold != value)
                {
                    _rRelativeMCMRangeThreshold = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Control whether user is prompted for moving to "front" or "back" sphere
        /// during MCM validation
        /// </summary>
        public bool RelativeMCMValidationBacksite
        {
            get
            {
                return _bRelativeMCMValidationBacksite;
            }
            set
            {
                if (_bRelativeMCMValidationBacksite != value)
                {
                    _bRelativeMCMValidationBacksite = value;
                    FireChanged();
                }
            }
        }

        #endregion

        #region AutoFocus Preferences

        /// <summary>
        /// Azimuth repeatability threshold - used in autofocus cleaning routine to detect foreign 
        /// matter on ball, and failure/success of a measurement based on azimuth repeatability [units are degrees]
        /// At 3 sigma.
        /// </summary>
        public double AzRepeatThreshold
        {
            get
            {
                return _rAzRepeatThreshold;
            }
            set
            {
                if (_rAzRepeatThreshold != value)
                {
                    _rAzRepeatThreshold = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Elevation repeatability threshold - used in autofocus cleaning routine to detect foreign 
        /// matter on ball, and failure/success of a measurement based on elevation repeatability [units are degrees]
        /// At 3 sigma.
        /// </summary>
        public double ElRepeatThreshold
        {
            get
            {
                return _rElRepeatThreshold;
            }
            set
            {
                if (_rElRepeatThreshold != value)
                {
                    _rElRepeatThreshold = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Range repeatability threshold - used in autofocus cleaning routine to detect foreign 
        /// matter on ball, and failure/success of a measurement based on range repeatability [units are meters]
        /// At 3 sigma.
        /// </summary>
        public double RangeRepeatThreshold
        {
            get
            {
                return _rRangeRepeatThreshold;
            }
            set
            {
                if (_rRangeRepeatThreshold != value)
                {
                    _rRangeRepeatThreshold = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// The number of iterations in the autofocus cleaning routine, before CLR can decide with
        /// high confidence that foreign matter might be on the crystal ball
        /// </summary>
        public int NumberOfFailuresUntilPromptUser
        {
            get
            {
                return _nNumberOfFailuresUntilPromptUser;
            }
            set
            {
                if (_nNumberOfFailuresUntilPromptUser != value)
                {
                    _nNumberOfFailuresUntilPromptUser = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// The contrast quality threshold on which any autofocus measurement will succeed
        /// [units are dimensionaless, but approximately contrast/noise ratio]
        /// </summary>
        public double QualityThresholdOnAutofocus
        {
            get { return _qualityThresholdOnAutofocus; }
            set
            {
                if (_qualityThresholdOnAutofocus != value)
                {
                    _qualityThresholdOnAutofocus = value;
                    FireChanged();
                }
            }
        }

        #endregion

        /// <summary>
        /// Enable the low-level keyboard hook to relay modifier keys to LR.net regardless
        /// of which window has the current focus.
        /// </summary>
        public KeyboardHookMode KeyboardHooking
        {
            get
            {
                return _keyboardHooking;
            }
            set
            {
                if (_keyboardHooking != value)
                {
                    _keyboardHooking = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// The Discoverable Targets Plug-In DLL file mask for DLL's that should be checked to
        /// see if LR could use one of them to load with discoverable targets.
        /// </summary>
        public string DiscoverableTargetsPlugInDllMask
        {
            get
            {
                return _strDiscoverableTargetsPlugInDllMask;
            }
            // The setter raises no change event and does not check for equality. The new mask is
            // persisted only by the next SaveToReg.
            set
            {
                _strDiscoverableTargetsPlugInDllMask = value;
            }
        }
        
        public void ClearOverrideSuppressChart()
        {
            // The dictionary is used as a set of chart names. Only the keys matter; the bool
            // values are always true.
            lock(_dictOverrideSuppressChart)
            {
                _dictOverrideSuppressChart.Clear();
            }
        }

        public string[] OverrideSuppressCharts
        {
            get
            {
                List<string> _listChartNames;
                // A copy is returned under the lock, so the caller can enumerate it while other
                // threads call SetOverrideSuppressChart.
                lock (_dictOverrideSuppressChart)
                {
                    _listChartNames = new List<string>();
                    foreach( string strKey in _dictOverrideSuppressChart.Keys )
                        _listChartNames.Add(strKey);
                    
                    return _listChartNames.ToArray();
                }
            }
        }

        /// <summary>
        /// These chart override edits do not call FireChanged.
        /// </summary>
        public void SetOverrideSuppressChart(string chartName, bool bSuppress)
        {
            bool bExists;
            lock (_dictOverrideSuppressChart)
            {
                bExists = _dictOverrideSuppressChart.ContainsKey(chartName);
                
                // Adding only when absent prevents the ArgumentException that Dictionary.Add
                // throws on a duplicate key. Removing an absent name does nothing.
                if (bSuppress && ! bExists)
                    _dictOverrideSuppressChart.Add(chartName, true);
                else if (! bSuppress)
                {
                    if (bExists)
                        _dictOverrideSuppressChart.Remove(chartName);
                }
            }
        }

        public bool GetOverrideSuppressChart(string chartName)
        {
            lock (_dictOverrideSuppressChart)
            {
                return _dictOverrideSuppressChart.ContainsKey(chartName);
            }
        }

        /// <summary>
        /// Show this device in the connection dialog by default.
        /// </summary>
        public string LastSelectedDevice
        {
            get { return _lastSelectedDevice; }
            set
            {
                if (_lastSelectedDevice != value)
                {
                    _lastSelectedDevice = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Default MCM target for non Product device connections.
        /// Default is SPHERE
        /// </summary>
        public McmTargetType McmTargetType
        {
            get
            {
                return McmTargetType.SPHERE;
            }
            // Any assignment throws through MError.Throw. The getter always returns SPHERE.
            set
            {
                MError.Throw(AlbeNex.LR.Core5.Properties.Resources.InvalidArgument);
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Save this preferences object into the registry for future use.
        /// </summary>
        internal void SaveToReg()
        {
            // All scalar settings share this one key. The names written here must match the names
            // used in LoadFromReg, or the value is lost and reset to its default.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR");
            if (rk != null)
            {

                rk.SetValue("GeneralTimeout", _nGeneralTimeout.ToString());
                rk.SetValue("DefaultStacking", _nDefaultStacking.ToString());
                // Doubles are written with "R" and the invariant culture, so they round-trip
                // exactly and parse the same way in any locale. An example is 0.00635 rather than
                // "0,00635".
                rk.SetValue("DefaultToolingBallRadius", _rDefaultToolingBallRadius.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("DoFlipTestAfterHoming", _bDoFlipTestAfterHoming.ToString());
                rk.SetValue("AutoConnect", _bAutoConnect.ToString());
                rk.SetValue("DisplayMCMOverlay", _displayMCM.ToString());
                rk.SetValue("SNRPWRatio", _dSNRProbeWidthRatio.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("AutoConnectTimeout", _nAutoConnectTimeout.ToString());
                rk.SetValue("FlipVideoImageHorizontal", _bFlipVideoImageHorizontal.ToString());
                rk.SetValue("InvertedSystem", _invertedSystem.ToString());
                rk.SetValue("DoSelfTestOnConnect", _bDoSelfTestOnConnect.ToString());
                rk.SetValue("StartVideoOnConnect", _bStartVideoOnConnect.ToString());
                rk.SetValue("SelfTestInterval", _nSelfTestInterval.ToString());
                rk.SetValue("DefaultCLRSystem", _strDefaultCLRSystem.ToString());
                rk.SetValue("ShowIRPowerSpectrumOnConnect", _bShowIRPowerSpectrumOnConnect.ToString());
                rk.SetValue("BeamSteeringKeyRepeatRate", _nBeamSteeringKeyRepeatRate.ToString());
                rk.SetValue("FTPDefaultUser", _strFTPDefaultUser.ToString());
                rk.SetValue("FTPDefaultPassword", _strFTPDefaultPwd.ToString());
                // These two values are written without ToString(). This is the same result for
                // strings, and they are stored as REG_SZ.
                rk.SetValue("LastBackupRestoreLRAddress", _strLastBackupRestoreLRAddress);
                rk.SetValue("FtpConnectTimeout", _ftpConnectTimeout.ToString());
                rk.SetValue("CrosshairColor", _strCrosshairColor.ToString());
                rk.SetValue("EnvironmentLogDelay", _nEnvLogDelay.ToString());
                rk.SetValue("EnvironmentLogEnabled", _bEnvLoggingEnabled.ToString());
                rk.SetValue("EnvironmentLog", _strEnvLog.ToString());
                rk.SetValue("NumSNRBins", _nNumSNRBins.ToString());
                // TimeSpans are stored as tick counts, and GetRegValueTimeSpan reads them back.
                // Twelve hours is stored as 432000000000.
                rk.SetValue("LastSelfTestWarn", _tsLastSelfTestWarn.Ticks.ToString());
                rk.SetValue("LastSelfTestSevere", _tsLastSelfTestSevere.Ticks.ToString());
                rk.SetValue("LastSelfTestWarnTemp", _rLastSelfTestWarnTemp.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("LastSelfTestSevereTemp", _rLastSelfTestSevereTemp.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("LastSelfTestFailed", _bLastSelfTestFailed.ToString());
                rk.SetValue("LastFlipTestWarn", _tsLastFlipTestWarn.Ticks.ToString());
                rk.SetValue("LastFlipTestSevere", _tsLastFlipTestSevere.Ticks.ToString());
                rk.SetValue("LastFlipTestWarnTemp", _rLastFlipTestWarnTemp.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("LastFlipTestSevereTemp", _rLastFlipTestSevereTemp.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("LastLOSepAdjWarn", _tsLastLOSepAdjWarn.Ticks.ToString());
                rk.SetValue("LastLOSepAdjSevere", _tsLastLOSepAdjSevere.Ticks.ToString());
                rk.SetValue("LastLOSepAdjWarnTemp", _rLastLOSepAdjWarnTemp.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("LastLOSepAdjSevereTemp", _rLastLOSepAdjSevereTemp.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("RelativeMCMValidationPasses", _nRelativeMCMValidationPasses.ToString());
                rk.SetValue("RelativeMCMValidationQuality", _nRelativeMCMValidationQuality.ToString());
                rk.SetValue("RelativeMCMCalibrationPasses", _nRelativeMCMCalibrationPasses.ToString());
                rk.SetValue("RelativeMCMCalibrationQuality", _nRelativeMCMCalibrationQuality.ToString());
                rk.SetValue("RelativeMCMAzThreshold", _rRelativeMCMAzThreshold.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("RelativeMCMElThreshold", _rRelativeMCMElThreshold.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("RelativeMCMRangeThreshold", _rRelativeMCMRangeThreshold.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("RelativeMCMValidationBacksite", _bRelativeMCMValidationBacksite.ToString());
                rk.SetValue("AzRepeatThreshold", _rAzRepeatThreshold.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("ElRepeatThreshold", _rElRepeatThreshold.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("RangeRepeatThreshold", _rRangeRepeatThreshold.ToString("R", CultureInfo.InvariantCulture));
                rk.SetValue("NumberOfFailuresUntilPromptUser", _nNumberOfFailuresUntilPromptUser.ToString());
                // The chart names are stored as one REG_MULTI_SZ. GetRegValueMultiString reads
                // only that kind back; any other kind is replaced with an empty array.
                rk.SetValue("OverrideSuppressChart", OverrideSuppressCharts, RegistryValueKind.MultiString);
                rk.SetValue("QualityThresholdOnAutofocus", QualityThresholdOnAutofocus.ToString("R", CultureInfo.InvariantCulture));
                // The enum is stored as its integer text. GetRegValueInt parses it, and a value of
                // 2 loads back as (KeyboardHookMode)2.
                rk.SetValue("KeyboardHooking", ((int)KeyboardHooking).ToString());
                rk.SetValue("LastSelectedDevice", _lastSelectedDevice.ToString());
                rk.SetValue("DiscoverableTargetsPlugInDllMask", _strDiscoverableTargetsPlugInDllMask);
                rk.Close();
            }

            rk = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\Targets");
            if (rk != null)
            {
                // All old TargetDll values are removed before rewriting. If the list shrinks from
                // 5 entries to 3, TargetDll4 and TargetDll5 would otherwise remain and be loaded
                // again.
                string[] astrValues = rk.GetValueNames();
                foreach (string valueName in astrValues)
                {
                    if (valueName.IndexOf("TargetDll") >= 0)
                        rk.DeleteValue(valueName); // Simple but effective - we'll write 'em all.
                }

                // Numbering starts at 1. Three DLLs become TargetDll1, TargetDll2 and TargetDll3.
                int nTarget = 1;
                foreach( string strTargetDll in _listDllTargetsToLoad )
                {
                    rk.SetValue("TargetDll" + (nTarget++).ToString(), strTargetDll);
                }
                rk.Close();
            }

            rk = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\RelativeMCMSolveList");
            if (rk != null)
            {
                // The same delete-then-rewrite rule as for targets. Stale ParamName values would
                // otherwise come back on load.
                string[] astrValues = rk.GetValueNames();
                foreach (string valueName in astrValues)
                {
                    if (valueName.IndexOf("ParamName") >= 0)
                        rk.DeleteValue(valueName); // Simple but effective - we'll write 'em all.
                }

                int nParam = 1;
                foreach (string strParamName in _relativeMCMSolveList)
                {
                    rk.SetValue("ParamName" + (nParam++).ToString(), strParamName);
                }
                rk.Close();
            }

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Load all the preference information from the registry database
        /// </summary>
        void LoadFromReg()
        {

            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR");
            if (rk != null)
            {

                // 120000 ms is 2 minutes.
                _nGeneralTimeout = GetRegValueInt(rk, "GeneralTimeout", 120000);
                // 0.00635 m is a 6.35 mm radius.
                _rDefaultToolingBallRadius = GetRegValueDouble(rk, "DefaultToolingBallRadius", 0.00635);
                _nDefaultStacking = GetRegValueInt(rk, "DefaultStacking", 4);
                _bDoFlipTestAfterHoming = GetRegValueBool(rk, "DoFlipTestAfterHoming", false);
                _bAutoConnect = GetRegValueBool(rk, "AutoConnect", false);
                _displayMCM = GetRegValueBool(rk, "DisplayMCMOverlay", false);
                _dSNRProbeWidthRatio = GetRegValueDouble(rk, "SNRPWRatio", 0.16666666666666666);
                // 15000 ms is 15 seconds.
                _nAutoConnectTimeout = GetRegValueInt(rk, "AutoConnectTimeout", 15000);
                _bFlipVideoImageHorizontal = GetRegValueBool(rk, "FlipVideoImageHorizontal", true);
                _invertedSystem = GetRegValueBool(rk, "InvertedSystem", false);
                _bDoSelfTestOnConnect = GetRegValueBool(rk, "DoSelfTestOnConnect", false);
                _bStartVideoOnConnect = GetRegValueBool(rk, "StartVideoOnConnect", false);
                // 21600000 ms is 6 hours.
                _nSelfTestInterval = GetRegValueInt(rk, "SelfTestInterval", 21600000);
                _strDefaultCLRSystem = GetRegValueStr(rk, "DefaultCLRSystem", String.Empty);
                // DefaultCLRType is read as an int. A stored string or a DWORD both work, and -1
                // is the default when the value is absent.
                _defaultCLRType = (ScannerType)GetRegValueInt(rk, "DefaultCLRType", -1);
                _bShowIRPowerSpectrumOnConnect = GetRegValueBool(rk, "ShowIRPowerSpectrumOnConnect", true);
                _nBeamSteeringKeyRepeatRate = GetRegValueInt(rk, "BeamSteeringKeyRepeatRate", 120);
                _strFTPDefaultPwd = GetRegValueStr(rk, "FTPDefaultPassword", "anonymous");
                _strFTPDefaultUser = GetRegValueStr(rk, "FTPDefaultUser", "ftp");
                _strLastBackupRestoreLRAddress = GetRegValueStr(rk, "LastBackupRestoreLRAddress", String.Empty);
                // 5000 ms is 5 seconds.
                _ftpConnectTimeout = GetRegValueUInt(rk, "FtpConnectTimeout", 5000u);
                _strCrosshairColor = GetRegValueStr(rk, "CrosshairColor", "red");
                _nEnvLogDelay = GetRegValueInt(rk, "EnvironmentLogDelay", 60);
                _bEnvLoggingEnabled = GetRegValueBool(rk, "EnvironmentLogEnabled", true);
                _strEnvLog = GetRegValueStr(rk, "EnvironmentLog", String.Empty);
                _nNumSNRBins = GetRegValueInt(rk, "NumSNRBins", 4);
                // Warn after 12 hours and severe after 1 day. The LO/SEP adjust uses 2 and 3 days
                // below.
                _tsLastSelfTestWarn = GetRegValueTimeSpan(rk, "LastSelfTestWarn", new TimeSpan(0, 12, 0, 0, 0));
                _tsLastSelfTestSevere = GetRegValueTimeSpan(rk, "LastSelfTestSevere", new TimeSpan(1, 0, 0, 0, 0));
                _rLastSelfTestWarnTemp = GetRegValueDouble(rk, "LastSelfTestWarnTemp", 5.0);                  
                _rLastSelfTestSevereTemp = GetRegValueDouble(rk, "LastSelfTestSevereTemp", 10.0);
                _bLastSelfTestFailed = GetRegValueBool(rk, "LastSelfTestFailed", false);
                _tsLastFlipTestWarn = GetRegValueTimeSpan(rk, "LastFlipTestWarn", new TimeSpan(0, 12, 0, 0, 0));
                _tsLastFlipTestSevere = GetRegValueTimeSpan(rk, "LastFlipTestSevere", new TimeSpan(1, 0, 0, 0, 0));
                _rLastFlipTestWarnTemp = GetRegValueDouble(rk, "LastFlipTestWarnTemp", 5.0);
                _rLastFlipTestSevereTemp = GetRegValueDouble(rk, "LastFlipTestSevereTemp", 10.0);
                _tsLastLOSepAdjWarn = GetRegValueTimeSpan(rk, "LastLOSepAdjWarn", new TimeSpan(2, 0, 0, 0, 0));
                _tsLastLOSepAdjSevere = GetRegValueTimeSpan(rk, "LastLOSepAdjSevere", new TimeSpan(3, 0, 0, 0, 0));
                _rLastLOSepAdjWarnTemp = GetRegValueDouble(rk, "LastLOSepAdjWarnTemp", 5.0);
                _rLastLOSepAdjSevereTemp = GetRegValueDouble(rk, "LastLOSepAdjSevereTemp", 10.0);
                _nRelativeMCMValidationPasses = GetRegValueInt(rk, "RelativeMCMValidationPasses", 1);
                _nRelativeMCMValidationQuality = GetRegValueInt(rk, "RelativeMCMValidationQuality", 70);
                _nRelativeMCMCalibrationPasses = GetRegValueInt(rk, "RelativeMCMCalibrationPasses", 1);
                _nRelativeMCMCalibrationQuality = GetRegValueInt(rk, "RelativeMCMCalibrationQuality", 70);
                _rRelativeMCMAzThreshold = GetRegValueDouble(rk, "RelativeMCMAzThreshold", 2.8);
                _rRelativeMCMElThreshold = GetRegValueDouble(rk, "RelativeMCMElThreshold", 2.8);
                // 2e-05 m is 20 micrometres. RangeRepeatThreshold below is 5e-06 m, which is 5
                // micrometres.
                _rRelativeMCMRangeThreshold = GetRegValueDouble(rk, "RelativeMCMRangeThreshold", 2e-05);
                _bRelativeMCMValidationBacksite = GetRegValueBool(rk, "RelativeMCMValidationBacksite", false);
                _rAzRepeatThreshold = GetRegValueDouble(rk, "AzRepeatThreshold", 1.5);
                _rElRepeatThreshold = GetRegValueDouble(rk, "ElRepeatThreshold", 1.5);
                _rRangeRepeatThreshold = GetRegValueDouble(rk, "RangeRepeatThreshold", 5e-06);
                _nNumberOfFailuresUntilPromptUser = GetRegValueInt(rk, "NumberOfFailuresUntilPromptUser", 2);
                _qualityThresholdOnAutofocus = GetRegValueDouble(rk, "QualityThresholdOnAutofocus", 5.0);
                // The enum is stored as an int. Any integer, even one with no named member, is
                // cast without checking.
                _keyboardHooking = (KeyboardHookMode)GetRegValueInt(rk, "KeyboardHooking", 2);
                // This is read directly, not through GetRegValueStr. A missing value here is not
                // written back to the registry, and a non-string stored value would fail this
                // cast.
                _strDiscoverableTargetsPlugInDllMask = (string)rk.GetValue("DiscoverableTargetsPlugInDllMask", "*TargetPlugIn.dll");

                // Clearing first makes the chart set match the registry exactly, rather than
                // adding to entries left from earlier.
                ClearOverrideSuppressChart();

                // With a null default, a missing or non-multi-string value is replaced by an empty
                // array. That array is also written back, so the loop always gets a non-null
                // array.
                string[] arrDll = GetRegValueMultiString(rk, "OverrideSuppressChart", null);
                foreach (string strDll in arrDll)
                {
                    SetOverrideSuppressChart(strDll, true);
                }
                _lastSelectedDevice = GetRegValueStr(rk, "LastSelectedDevice", "");
                rk.Close();
            }

            // Only values whose name contains "TargetDll" are taken. Entries that are empty or
            // name a file that no longer exists are dropped. After the next save, those entries
            // are gone from the registry as well.
            rk = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\Targets");
            if (rk != null)
            {
                string[] astrValues = rk.GetValueNames();
                // The list is cleared before it is filled, so the registry is the only source of
                // target DLLs after load.
                _listDllTargetsToLoad.Clear();
                foreach( string valueName in astrValues)
                {
                    if (valueName.IndexOf("TargetDll") >= 0)
                    {
                        string strDll = GetRegValueStr(rk, valueName, "");
                        if (strDll.Length > 0 && File.Exists(strDll))
                            _listDllTargetsToLoad.Add(strDll);
                    }
                }
                rk.Close();
            }
              
            // OpenSubKey returns null when the key is absent. That null is how a first run is
            // detected, and it leads to writing the built-in defaults.
            rk = Registry.CurrentUser.OpenSubKey("Software\\AlbeNex\\LR\\RelativeMCMSolveList");
            if (rk != null)
            {
                string[] astrValues = rk.GetValueNames();
                // An existing key fully replaces the built-in defaults, even when it holds no
                // ParamName values. In that case the list ends up empty.
                _relativeMCMSolveList.Clear();
                // GetValueNames gives no guaranteed order, so the list order after load follows
                // the registry's enumeration, not the ParamName numbers.
                foreach (string valueName in astrValues)
                {
                    if (valueName.IndexOf("ParamName") >= 0)
                    {
                        string strParam = GetRegValueStr(rk, valueName, "");
                        if (strParam.Length > 0)
                            _relativeMCMSolveList.Add(strParam);
                    }
                }
                rk.Close();
            }
            else
            {                
                // First run: the built-in solve list is persisted, numbered from ParamName1, in
                // the same format that SaveToReg writes.
                rk = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\RelativeMCMSolveList");
                if (rk != null)
                {
                    string[] astrValues = rk.GetValueNames();
                    foreach (string valueName in astrValues)
                    {
                        if (valueName.IndexOf("ParamName") >= 0)
                            rk.DeleteValue(valueName); // Simple but effective - we'll write 'em all.
                    }

                    int nParam = 1;
                    foreach (string strParamName in _relativeMCMSolveList)
                    {
                        rk.SetValue("ParamName" + (nParam++).ToString(), strParamName);
                    }
                    rk.Close();
                }
 
            }
        }

        /// <summary>
        /// Get a regsitry value of a particular name from the given registry key.  If the named
        /// value does not exist in the registry, use the named value to initialize the registry
        /// to the default value.
        /// </summary>
        /// <param name="rk">RegistryKey to access</param>
        /// <param name="strName">Name of registry value</param>
        /// <param name="bDefault">Default value to store in the registry</param>
        /// <returns>registry value read from the registry</returns>
        private bool GetRegValueBool(RegistryKey rk, string strName, bool bDefault)
        {
            // Values are stored as strings. A value of any other kind, or a missing one, is
            // overwritten with the default. A string that does not parse returns the default but
            // is left as it is in the registry.
            object o = rk.GetValue(strName);
            if (o != null && o is string)
            {
                // Saved bool values into registry as string
                bool bVal;
                // bool.TryParse accepts "True" or "False" in any case, which matches what
                // bool.ToString() writes.
                if (bool.TryParse((string)o, out bVal))
                    return bVal;
            }
            else
                SafeSetValue(rk, strName, bDefault.ToString());
            return bDefault;
        }
        /// <summary>
        /// Get a regsitry value of a particular name from the given registry key.  If the named
        /// value does not exist in the registry, use the named value to initialize the registry
        /// to the default value.
        /// </summary>
        /// <param name="rk">RegistryKey to access</param>
        /// <param name="strName">Name of registry value</param>
        /// <param name="nDefault">Default value to store in the registry</param>
        /// <returns>registry value read from the registry</returns>
        private int GetRegValueInt(RegistryKey rk, string strName, int nDefault)
        {

            // A string ("120000") or a DWORD (120000) are both accepted. Anything else, such as a
            // QWORD, is replaced with the default text.
            object o = rk.GetValue(strName);
            if (o != null && o is string)
            {
                // Saved int values into registry as string
                int nVal;
                // A string that fails to parse, for example "abc" or "99999999999", returns the
                // default. The stored value is not rewritten.
                if (int.TryParse((string)o, out nVal))
                    return nVal;
            }
            else if (o != null && o is int)
            {
                // Read value back as a systeminfo32 system expects it to be (as an int) :( but still allow an string count as well for this
                // key.
                return (int)o;
            }
            else
                SafeSetValue(rk, strName, nDefault.ToString());
            return nDefault;
        }
        /// <summary>
        /// Get a regsitry value of a particular name from the given registry key.  If the named
        /// value does not exist in the registry, use the named value to initialize the registry
        /// to the default value.
        /// </summary>
        /// <param name="rk">RegistryKey to access</param>
        /// <param name="strName">Name of registry value</param>
        /// <param name="nDefault">Default value to store in the registry</param>
        /// <returns>registry value read from the registry</returns>
        private uint GetRegValueUInt(RegistryKey rk, string strName, uint nDefault)
        {

            // A registry DWORD comes back from GetValue as int, not uint, so the uint branch is
            // not reached by a DWORD. In that case the default is written over it.
            object o = rk.GetValue(strName);
            if (o != null && o is string)
            {
                // Saved int values into registry as string
                uint nVal;
                if (uint.TryParse((string)o, out nVal))
                    return nVal;
            }
            else if (o != null && o is uint)
            {
                // Read value back as a systeminfo32 system expects it to be (as an int) :( but still allow an string count as well for this
                // key.
                return (uint)o;
            }
            else
                SafeSetValue(rk, strName, nDefault.ToString());
            return nDefault;
        }

        /// <summary>
        /// Get a regsitry TimeSpan value in ticks, of a particular name from the given registry key.  If the named
        /// value does not exist in the registry, use the named value to initialize the registry
        /// to the default value.
        /// </summary>
        /// <param name="rk">RegistryKey to access</param>
        /// <param name="strName">Name of registry value</param>
        /// <param name="tsDefault">Default value to store in the registry</param>
        /// <returns>registry value read from the registry</returns>
        private TimeSpan GetRegValueTimeSpan(RegistryKey rk, string strName, TimeSpan tsDefault)
        {
            // The ticks are stored as a string. Negative tick counts parse and give a negative
            // TimeSpan.
            object o = rk.GetValue(strName);
            if (o != null && o is string)
            {
                // Saved int values into registry as string
                long nVal;
                if (long.TryParse((string)o, out nVal))
                {
                    return new TimeSpan(nVal);
                }
            }
            else
                SafeSetValue(rk, strName, tsDefault.Ticks.ToString());
            return tsDefault;
        }
        /// <summary>
        /// Get a regsitry value of a particular name from the given registry key.  If the named
        /// value does not exist in the registry, use the named value to initialize the registry
        /// to the default value.
        /// </summary>
        /// <param name="rk">RegistryKey to access</param>
        /// <param name="strName">Name of registry value</param>
        /// <param name="strDefault">Default value to store in the registry</param>
        /// <returns>registry value read from the registry</returns>
        private string GetRegValueStr(RegistryKey rk, string strName, string strDefault)
        {
            // Empty strings count as missing. An empty stored value is rewritten with the default
            // and the default is returned. With a default of "" this writes "" again.
            object o = rk.GetValue(strName);
            int nStrSize = 0;
            try
            {
                if (o != null)
                {
                    // For a non-string value, "as" gives null and .Length throws. The empty catch
                    // leaves nStrSize at 0, so that value is replaced with the default.
                    string strTest = o as string;
                    nStrSize = strTest.Length;
                }
            }
            catch (Exception)
            {
            }

            if (o != null && o is string && nStrSize > 0)
            {
                return (string)o;
            }
            else
            {
                SafeSetValue(rk, strName, strDefault);
            }

            return strDefault;
        }

        /// <summary>
        /// Get a regsitry value of a particular name from the given registry key.  If the named
        /// value does not exist in the registry, use the named value to initialize the registry
        /// to the default value.
        /// </summary>
        /// <param name="rk">RegistryKey to access</param>
        /// <param name="strName">Name of registry value</param>
        /// <param name="rDefault">Default value to store in the registry</param>
        /// <returns>registry value read from the registry</returns>
        private double GetRegValueDouble(RegistryKey rk, string strName, double rDefault)
        {

            object o = rk.GetValue(strName);
            if (o != null && o is string)
            {
                // Saved int values into registry as string
                double rVal;
                // Parsing uses the invariant culture to match how SaveToReg and the default writer
                // format doubles. A comma decimal separator would not parse.
                if ( double.TryParse((string)o, NumberStyles.Float, CultureInfo.InvariantCulture, out rVal) )
                    return rVal;
            }
            else
                SafeSetValue(rk, strName, rDefault.ToString("R", CultureInfo.InvariantCulture));
            return rDefault;
        }

        private string[] GetRegValueMultiString(RegistryKey rk, string strName, string[] arrDefault)
        {
            object o = rk.GetValue(strName);
            if (o != null && o is string[])
                return o as string[];
            else
            {
                try
                {
                    // A null default is turned into an empty array. This gives the registry a
                    // valid multi-string, and callers never get null.
                    if (arrDefault == null)
                        arrDefault = new string[0];
                    rk.SetValue(strName, arrDefault, RegistryValueKind.MultiString);
                }
                catch (Exception e)
                {
                    // A write failure is passed to MError.Dismiss and not rethrown, so loading
                    // carries on with the default.
                    MError.Dismiss(e);
                }
                return arrDefault;
            }
        }

        /// <summary>
        /// This method raises the OnPreferencesChanged event.
        /// </summary>
        void FireChanged()
        {
            // The delegate is checked for null because the event has no subscribers until a
            // listener attaches. Raising it directly would throw.
            if (OnPreferencesChanged != null)
                OnPreferencesChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// All default write-backs in the readers go through here. A failed registry write, such as
        /// denied access, is dismissed so LoadFromReg does not stop partway through.
        /// </summary>
        void SafeSetValue(RegistryKey rk, string nm, string val)
        {
            try
            {
                rk.SetValue(nm, val);
            }
            catch (Exception e)
            {
                MError.Dismiss(e);
            }
        }

        #endregion

        #region Region Private Member Variables

        /// <summary>
        /// These field initializers apply only when the registry key cannot be opened. Otherwise
        /// every value is overwritten by LoadFromReg with its own default.
        /// </summary>
        int _nGeneralTimeout        = 120000;                            // General timeout on LRDLL commands in milliseconds
        int _nDefaultStacking       = 4;                                 // Default Stacking
        int _nAutoConnectTimeout    = 15000;                             // How long to automatically attempt to attach to the venus; milliseconds
        bool _bDoFlipTestAfterHoming        = false;                     // After we type "HOME" on the stage, do a flip test before accepting the new zero position?
        bool _bAutoConnect                  = false;                     // Automatically connect CLR.Net to a venus ball reader.
        bool _bFlipVideoImageHorizontal     = true;                      // Flip the video image horizontally?
        bool _invertedSystem                = false;                     // CLR Device inverted coordinate system?DEPRECATED - use UseMatteFlipTest application var instead
        double _rDefaultToolingBallRadius   = 0.00635;                   // Default tooling ball radius, this is what we assume users will use most at first
        DisplayFormat _df                   = DisplayFormat.TheInstance; // Display formating properties
        /// <summary>
        /// The literal 1027 is cast to Compensation. This value is not loaded from or saved to the
        /// registry.
        /// </summary>
        Compensation _compensation          = (Compensation)1027;        // Default Compensation Value
        bool _bDoSelfTestOnConnect          = false;                     // Perform a self-test after we connect to the VenusPT.
        bool _bStartVideoOnConnect          = false;                     // Start the video after we connect to the venus
        int _nSelfTestInterval              = 21600000;                  // How many miliseconds between each self-test message from the CLR.Net application
        string _strDefaultCLRSystem         = "";                        // Last serial number used to connect.  Allows CLR.Net to start app choose from which system?.
        /// <summary>
        /// -1 means no type is known. This matches the default that LoadFromReg uses when
        /// DefaultCLRType is absent.
        /// </summary>
        ScannerType _defaultCLRType         = (ScannerType)(-1);         // Last type, determine which app to open on cmd line start
        bool _bShowIRPowerSpectrumOnConnect = false;                     // Display the IR power spectrum in an Understanding dialog box after connect?
        int _nNumSNRBins                    = 4;                         // Number of confidence histogram bins.
        int _nBeamSteeringKeyRepeatRate     = 120;                       // Reapeat rate (ms) of the keys in beam steering dialog.
        string _strCrosshairColor           = "red";                     // The color of the "crosshair" we display on the video imagery.
        int _nEnvLogDelay                   = 60;                        // Time in seconds between environment logs
        bool _bEnvLoggingEnabled            = true;                      // should CLR.NET be logging environment information
        string _strEnvLog                   = String.Empty;              // Where environment logging is currently occuring


        // When we did the last self-test?  This is important because we want to test our device every 24 hours
        // We think ... we think the temperature in the ball reader makes it drift or something like that?
        TimeSpan _tsLastSelfTestWarn        = new TimeSpan(0, 12, 0, 0, 0);
        TimeSpan _tsLastSelfTestSevere      = new TimeSpan(1, 0, 0, 0, 0);
        double _rLastSelfTestWarnTemp       = 5.0;
        double _rLastSelfTestSevereTemp     = 10.0;
        bool _bLastSelfTestFailed           = false;


        // When we did the last Flip test?  This is important because we want to test our device every 24 hours
        // We think ... we think the temperature in the ball reader makes it drift or something like that?
        TimeSpan _tsLastFlipTestWarn        = new TimeSpan(0, 12, 0, 0, 0);
        TimeSpan _tsLastFlipTestSevere      = new TimeSpan(1, 0, 0, 0, 0);
        double _rLastFlipTestWarnTemp       = 5.0;
        double _rLastFlipTestSevereTemp     = 10.0;

        // When we did the last L0/SEP unit adjust?  This is important because we want to know if 
        // we need to adjust the unit after a long duration (and/or a particular change in temperature
        // from when the LO/SEP adjust was last done
        TimeSpan _tsLastLOSepAdjWarn        = new TimeSpan(2, 0, 0, 0, 0);
        TimeSpan _tsLastLOSepAdjSevere      = new TimeSpan(3, 0, 0, 0, 0);
        double _rLastLOSepAdjWarnTemp       = 5.0;
        double _rLastLOSepAdjSevereTemp     = 10.0;

        /// <summary>
        /// The calibration values are not stored in the registry, so these initial values apply on
        /// every start.
        /// </summary>
        TimeSpan _tsLastCalibrationWarn = new TimeSpan(90, 0, 0, 0, 0);
        TimeSpan _tsLastCalibrationSevere = new TimeSpan(180, 0, 0, 0, 0);
        double _rLastCalibrationWarnTemp = 5.0;
        double _rLastCalibrationSevereTemp = 10.0;

        // Lists of dlls to load to create new targets
        MList<string> _listDllTargetsToLoad = new MList<string>();

        // Ftp preferences:
        string _strFTPDefaultUser = "ftp";
        string _strFTPDefaultPwd = "anonymous";
        string _strLastBackupRestoreLRAddress = String.Empty;
        uint _ftpConnectTimeout = 5000u;

        // Relative Mode measurement parameters:
        int _nRelativeMCMValidationPasses = 1;
        int _nRelativeMCMValidationQuality = 70;
        double _rRelativeMCMAzThreshold = 2.8;
        double _rRelativeMCMElThreshold = 2.8;
        double _rRelativeMCMRangeThreshold = 2e-05;
        bool _bRelativeMCMValidationBacksite = false;
        int _nRelativeMCMCalibrationPasses = 1;
        int _nRelativeMCMCalibrationQuality = 70;

        MList<string> _relativeMCMSolveList = new MList<string>();

        // AutoFocus Parameters:
        double _rAzRepeatThreshold = 1.5;
        double _rElRepeatThreshold = 1.5;
        double _rRangeRepeatThreshold = 5e-06;
        int _nNumberOfFailuresUntilPromptUser = 2;
        double _qualityThresholdOnAutofocus = 20.0;

        KeyboardHookMode _keyboardHooking = (KeyboardHookMode)2;

        Dictionary<string, bool> _dictOverrideSuppressChart = new Dictionary<string, bool>();

        /// <summary>
        /// The last device selected from the connect dialog.
        /// </summary>
        string _lastSelectedDevice = String.Empty;

        /// <summary>
        /// The mask for a DLL that the LR2.net can check for discoverable targets.
        /// </summary>
        string _strDiscoverableTargetsPlugInDllMask = "*TargetPlugIn.dll";
        #endregion
    }
}
