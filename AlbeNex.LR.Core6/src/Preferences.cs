/*
 * Holds the user's preferences in memory and stores them as string values under a per-user
 * registry key. Two subkeys hold numbered lists of target plug-in paths and solve parameter names.
 * The constructor first seeds the default solve list. LoadFromReg then replaces each field with
 * its stored value, or writes the default back when the value is missing, and only after that are
 * the list change events wired. Most property setters compare, assign and raise
 * OnPreferencesChanged without touching the registry, so stored values change when SaveToReg
 * rewrites every value and both lists. A few setters instead write to the registry at once or
 * raise their own events.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using IO = System.IO;

namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// Implements IPreferences with one private field per setting. Field initializers give the
    /// values in effect before loading. LoadFromReg passes its own default for each value, and that
    /// default is what gets used and written back when the registry lacks the value. Compensations,
    /// DisplayFormat and MeasurementParameterCheck are never read from or written to the registry,
    /// so each new instance starts them from their initializers.
    /// </summary>
    internal class Preferences
        : IPreferences
    {
        //
        // Instance Ctor(s)
        //
        internal Preferences()
        {
            // defaults - and order is important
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
            // This is the last of the 17 default names. When LoadFromReg writes these defaults
            // out, list position becomes the number, so Solve_A1 is stored as ParamName1 and
            // Solve_C_Minus as ParamName17.
            _relativeMCMSolveList.Add("Solve_C_Minus");

            // last attempt to load order settings stored in registry
            LoadFromReg();

            // The list events are hooked only after LoadFromReg, so the Clear and Add calls it
            // makes while rebuilding both lists do not reach FireChanged. From here on, each add,
            // remove or clear on either list raises OnPreferencesChanged.
            _listDllTargetsToLoad.OnItemAdded += _listDllTargetsToLoad_OnItemAdded;
            _listDllTargetsToLoad.OnItemRemoved += _listDllTargetsToLoad_OnItemRemoved;
            _listDllTargetsToLoad.OnListCleared += _listDllTargetsToLoad_OnListCleared;

            _relativeMCMSolveList.OnItemAdded += _relativeMCMSolveList_OnItemAdded;
            _relativeMCMSolveList.OnItemRemoved += _relativeMCMSolveList_OnItemRemoved;
            _relativeMCMSolveList.OnListCleared += _relativeMCMSolveList_OnListCleared;

        }
        /// <summary>
        /// Each list handler ignores the item and index and forwards to FireChanged, so subscribers
        /// learn that something changed but not what. None of them saves the list; it reaches the
        /// registry only through SaveToReg.
        /// </summary>
        private void _relativeMCMSolveList_OnListCleared()
        {
            FireChanged();
        }
        private void _relativeMCMSolveList_OnItemRemoved(string item)
        {
            FireChanged();
        }
        private void _relativeMCMSolveList_OnItemAdded(string item, int nIndex)
        {
            FireChanged();
        }
        /// <summary>
        /// Same forwarding for the target DLL list: a clear, a removal or an addition each produce
        /// one OnPreferencesChanged.
        /// </summary>
        private void _listDllTargetsToLoad_OnListCleared()
        {
            FireChanged();
        }
        private void _listDllTargetsToLoad_OnItemRemoved(string item)
        {
            FireChanged();
        }
        private void _listDllTargetsToLoad_OnItemAdded(string item, int nIndex)
        {
            FireChanged();
        }

        //
        // IPreferences Members to implement
        //
        public event EventHandler OnPreferencesChanged;
        /// <summary>
        /// Raised only by the InvertedSystem setter, after it writes the new value through
        /// LRRegistry; that setter does not raise OnPreferencesChanged.
        /// </summary>
        public event EventHandler OnPreferencesInvertedSystenChanged;
        /// <summary>
        /// Raised only by the DisplayMCMName setter, which neither raises OnPreferencesChanged nor
        /// writes the registry; the value is stored, under the name DisplayMCMOverlay, on the next
        /// SaveToReg.
        /// </summary>
        public event EventHandler OnPreferencesDisplayMCMChanged;

        // general access
        public int GeneralTimeout
        {
            get
            {
                return _nGeneralTimeout;
            }
            set
            {
                // Like most setters below, this compares before assigning, so writing the same
                // value again raises no event. The new value lives only in memory until SaveToReg
                // runs, and it is stored as a decimal string under GeneralTimeout.
                if (_nGeneralTimeout != value)
                {
                    _nGeneralTimeout = value;
                    FireChanged();
                }
            }
        }
        public int DefaultStacking
        {
            get
            {
                return _nDefaultStacking;
            }
            set
            {
                // Stored under DefaultStacking as a decimal string; LoadFromReg also accepts a
                // DWORD there and falls back to 4.
                if (_nDefaultStacking != value)
                {
                    _nDefaultStacking = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Held only in memory: neither LoadFromReg nor SaveToReg handles it, so each new
        /// Preferences object starts at GravitationalHorizontalDownFacing.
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

        public Double DefaultToolingBallRadius
        {
            get { return _rDefaultToolingBallRadius; }
            set
            {
                // Unlike most setters, this one calls SaveToReg, which rewrites every value under
                // the key and both list subkeys, not just this radius, and then raises
                // OnPreferencesChanged. The radius is written in round-trip form with the
                // invariant culture, so 0.00635 is stored as the text 0.00635 whatever the user's
                // decimal separator.
                if (_rDefaultToolingBallRadius != value)
                {
                    _rDefaultToolingBallRadius = value;
                    SaveToReg();
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Read-only; returns the DisplayFormat.TheInstance object captured when the field was
        /// initialized. Nothing here persists it or raises events for it.
        /// </summary>
        public DisplayFormat DisplayFormat
        {
            get
            {
                return _df;
            }
        }
        public bool AutoConnect
        {
            get
            {
                return _bAutoConnect;
            }
            set
            {
                // Stored by SaveToReg as the text True or False, which GetRegValueBool parses back
                // without regard to case.
                if (_bAutoConnect != value)
                {
                    _bAutoConnect = value;
                    FireChanged();
                }
            }
        }
        public int AutoConnectTimeout
        {
            get
            {
                return _nAutoConnectTimeout;
            }
            set
            {
                // Default 15000 (the field comment gives 15 seconds), stored under
                // AutoConnectTimeout; a malformed stored string yields the default but is left in
                // the registry.
                if (_nAutoConnectTimeout != value)
                {
                    _nAutoConnectTimeout = value;
                    FireChanged();
                }
            }
        }
        public bool FlipVideoImageHorizontal
        {
            get
            {
                return _bFlipVideoImageHorizontal;
            }
            set
            {
                // Defaults to true both in the field and in LoadFromReg, so a fresh registry gets
                // True written for FlipVideoImageHorizontal.
                if (_bFlipVideoImageHorizontal != value)
                {
                    _bFlipVideoImageHorizontal = value;
                    FireChanged();
                }
            }
        }
        public bool InvertedSystem
        {
            get
            {
                return _invertedSystem;
            }
            set
            {
                // Unlike the other setters, this one makes the change survive without SaveToReg by
                // writing it immediately through LRRegistry under InvertedSystem. SaveToReg also
                // writes the same name from the field, so both paths keep the same key in step.
                if (_invertedSystem != value)
                {
                    _invertedSystem = value;
                    // effectively "pre-loading" memory registry data sooner rather than later
                    LRRegistry.SetRegValueBool("InvertedSystem", value);
                    if (OnPreferencesInvertedSystenChanged != null)
                    {
                        OnPreferencesInvertedSystenChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        public bool DisplayMCMName
        {
            get
            {
                return _displayMCM;
            }
            set
            {
                // Only the dedicated event fires here; listeners of OnPreferencesChanged are not
                // told about this change.
                if (_displayMCM != value)
                {
                    _displayMCM = value;
                    if (OnPreferencesDisplayMCMChanged != null)
                        OnPreferencesDisplayMCMChanged(this, EventArgs.Empty);
                }
            }
        }
        public bool UseMatteFlipTest
        {
            get
            {
                return _bUseMatteFlipTest;
            }
            set
            {
                if (_bUseMatteFlipTest != value)
                {
                    // Stored under UseMatteFlipTest as True or False; defaults to false.
                    _bUseMatteFlipTest = value;
                    FireChanged();
                }
            }
        }
        public bool StartVideoOnConnect
        {
            get
            {
                return _bStartVideoOnConnect;
            }
            set
            {
                // Stored under StartVideoOnConnect; defaults to false.
                if (_bStartVideoOnConnect != value)
                {
                    _bStartVideoOnConnect = value;
                    FireChanged();
                }
            }
        }
        public string DefaultCLRSystem
        {
            get
            {
                return _strDefaultCLRSystem;
            }
            set
            {
                // Strings compare by value, so assigning an equal string raises nothing.
                // LoadFromReg treats an empty stored string as missing, so an empty value here
                // reads back as the empty default and is rewritten on load.
                if (_strDefaultCLRSystem != value)
                {
                    _strDefaultCLRSystem = value;
                    FireChanged();
                }
            }
        }
        public bool ShowIRPowerSpectrumOnConnect
        {
            get
            {
                return _bShowIRPowerSpectrumOnConnect;
            }
            set
            {
                // Defaults to true, and LoadFromReg writes True for ShowIRPowerSpectrumOnConnect
                // when the value is absent.
                if (_bShowIRPowerSpectrumOnConnect != value)
                {
                    _bShowIRPowerSpectrumOnConnect = value;
                    FireChanged();
                }
            }
        }
        public double SNRPWRatio
        {
            get
            {
                return _dSNRProbeWidthRatio;
            }
            set
            {
                // Values that are zero, negative or NaN fail value > 0 and are dropped with no
                // event, so the ratio assigned through this setter stays positive. For example,
                // setting -0.5 leaves the previous ratio in place.
                if (_dSNRProbeWidthRatio != value && value > 0)
                {
                    _dSNRProbeWidthRatio = value;
                    FireChanged();
                }
            }
        }
        // Members of IPreferences shared with generation 5 (AlbeNex.LR.Core5.Preferences).
        public bool DoFlipTestAfterHoming
        {
            get { return _bDoFlipTestAfterHoming; }
            set
            {
                // Stored under DoFlipTestAfterHoming; defaults to false.
                if (_bDoFlipTestAfterHoming != value)
                {
                    _bDoFlipTestAfterHoming = value;
                    FireChanged();
                }
            }
        }
        public bool DoSelfTestOnConnect
        {
            get { return _bDoSelfTestOnConnect; }
            set
            {
                // Stored under DoSelfTestOnConnect; defaults to false.
                if (_bDoSelfTestOnConnect != value)
                {
                    _bDoSelfTestOnConnect = value;
                    FireChanged();
                }
            }
        }
        public int SelfTestInterval
        {
            get { return _nSelfTestInterval; }
            set
            {
                // Default 21,600,000 (6 * 60 * 60 * 1000), the same figure in the field
                // initializer and in LoadFromReg. It is stored as a decimal string under
                // SelfTestInterval.
                if (_nSelfTestInterval != value)
                {
                    _nSelfTestInterval = value;
                    FireChanged();
                }
            }
        }
        /// <summary>Number of confidence histogram bins (at least 2).</summary>
        public int NumSNRBins
        {
            get { return _nNumSNRBins; }
            set
            {
                // Values below 2 are ignored without an event, so with the default of 4, setting 1
                // leaves 4 in place. LoadFromReg assigns the stored integer straight to the field,
                // so this floor does not apply to values read from the registry.
                if (_nNumSNRBins != value && value > 1)
                {
                    _nNumSNRBins = value;
                    FireChanged();
                }
            }
        }
        public TimeSpan LastLOSepAdjWarnTimeSpan
        {
            get { return _tsLastLOSepAdjWarn; }
            set
            {
                // SaveToReg stores TimeSpans as their tick count in decimal. The two-day default
                // here is 1,728,000,000,000 ticks (2 × 86,400 s × 10,000,000 ticks per second).
                if (_tsLastLOSepAdjWarn != value)
                {
                    _tsLastLOSepAdjWarn = value;
                    FireChanged();
                }
            }
        }
        public TimeSpan LastLOSepAdjSevereTimeSpan
        {
            get { return _tsLastLOSepAdjSevere; }
            set
            {
                // The three-day default is stored as 2,592,000,000,000 ticks under
                // LastLOSepAdjSevere.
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
                // Doubles are compared exactly with !=, so any difference, even in the last bit,
                // counts as a change and raises the event. The default is 5, stored under
                // LastLOSepAdjWarnTemp.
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
                // Default 10, stored under LastLOSepAdjSevereTemp in round-trip invariant form.
                if (_rLastLOSepAdjSevereTemp != value)
                {
                    _rLastLOSepAdjSevereTemp = value;
                    FireChanged();
                }
            }
        }
        public TimeSpan LastSelfTestWarnTimeSpan
        {
            get
            {
                return _tsLastSelfTestWarn;
            }
            set
            {
                // The 12-hour default is stored as 432,000,000,000 ticks under LastSelfTestWarn.
                if (_tsLastSelfTestWarn != value)
                {
                    _tsLastSelfTestWarn = value;
                    FireChanged();
                }
            }
        }
        public TimeSpan LastSelfTestSevereTimeSpan
        {
            get
            {
                return _tsLastSelfTestSevere;
            }
            set
            {
                // The one-day default is stored as 864,000,000,000 ticks under LastSelfTestSevere.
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
                // Stored under LastSelfTestFailed as True or False and reloaded into the field on
                // construction, so the flag carries over between runs once saved.
                if (_bLastSelfTestFailed != value)
                {
                    _bLastSelfTestFailed = value;
                    FireChanged();
                }
            }
        }
        public double LastSelfTestWarnTempDelta
        {
            get
            {
                return _rLastSelfTestWarnTemp;
            }
            set
            {
                // Default 5, stored under LastSelfTestWarnTemp.
                if (_rLastSelfTestWarnTemp != value)
                {
                    _rLastSelfTestWarnTemp = value;
                    FireChanged();
                }
            }
        }
        public double LastSelfTestSevereTempDelta
        {
            get
            {
                return _rLastSelfTestSevereTemp;
            }
            set
            {
                // Default 10, stored under LastSelfTestSevereTemp.
                if (_rLastSelfTestSevereTemp != value)
                {
                    _rLastSelfTestSevereTemp = value;
                    FireChanged();
                }
            }
        }
        public TimeSpan LastFlipTestWarnTimeSpan
        {
            get
            {
                return _tsLastFlipTestWarn;
            }
            set
            {
                // Same 12-hour default and tick storage as the self-test warning, under
                // LastFlipTestWarn.
                if (_tsLastFlipTestWarn != value)
                {
                    _tsLastFlipTestWarn = value;
                    FireChanged();
                }
            }
        }
        public TimeSpan LastFlipTestSevereTimeSpan
        {
            get
            {
                return _tsLastFlipTestSevere;
            }
            set
            {
                // One-day default, stored as ticks under LastFlipTestSevere.
                if (_tsLastFlipTestSevere != value)
                {
                    _tsLastFlipTestSevere = value;
                    FireChanged();
                }
            }
        }
        public double LastFlipTestWarnTempDelta
        {
            get
            {
                return _rLastFlipTestWarnTemp;
            }
            set
            {
                // Default 5, stored under LastFlipTestWarnTemp.
                if (_rLastFlipTestWarnTemp != value)
                {
                    _rLastFlipTestWarnTemp = value;
                    FireChanged();
                }
            }
        }
        public double LastFlipTestSevereTempDelta
        {
            get
            {
                return _rLastFlipTestSevereTemp;
            }
            set
            {
                // Default 10, stored under LastFlipTestSevereTemp.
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
                // The 335-day default is stored as ticks under LastCalibrationWarn; the severe
                // counterpart defaults to 365 days.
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
                // The 365-day default is 315,360,000,000,000 ticks, which fits easily in the long
                // that GetRegValueTimeSpan parses.
                if (_tsLastCalibrationSevere != value)
                {
                    _tsLastCalibrationSevere = value;
                    FireChanged();
                }
            }
        }
        public double LastCalibrationWarnTempDelta
        {
            get
            {
                return _rLastCalibrationWarnTemp;
            }
            set
            {
                // Default 5, stored under LastCalibrationWarnTemp.
                if (_rLastCalibrationWarnTemp != value)
                {
                    _rLastCalibrationWarnTemp = value;
                    FireChanged();
                }
            }
        }
        public double LastCalibrationSevereTempDelta
        {
            get
            {
                return _rLastCalibrationSevereTemp;
            }
            set
            {
                // Default 10, stored under LastCalibrationSevereTemp.
                if (_rLastCalibrationSevereTemp != value)
                {
                    _rLastCalibrationSevereTemp = value;
                    FireChanged();
                }
            }
        }
        /// <summary>
        /// Exposes the target DLL list. LoadFromReg fills it only with paths that existed as files
        /// at load time, and SaveToReg writes it as TargetDll1, TargetDll2 and so on, in list
        /// order.
        /// </summary>
        public List<String> Targets_DllLoadList
        {
            get
            {
                return _listDllTargetsToLoad;
            }
        }
        /// <summary>
        /// Exposes the solve-parameter list, whose order matters: SaveToReg numbers entries from
        /// ParamName1 in list order.
        /// </summary>
        public List<String> RelativeMCMSolveList
        {
            get
            {
                return _relativeMCMSolveList;
            }
        }
        public int BeamSteeringKeyRepeatRate
        {
            get
            {
                return _nBeamSteeringKeyRepeatRate;
            }
            set
            {
                // Default 120, stored under BeamSteeringKeyRepeatRate as a decimal string.
                if (_nBeamSteeringKeyRepeatRate != value)
                {
                    _nBeamSteeringKeyRepeatRate = value;
                    FireChanged();
                }
            }
        }
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        public bool AutoTransferEnabled
        {
            // The getter always reports false and the setter discards the value; these
            // auto-transfer members keep the interface without holding any state.
            get
            {
                return false;
            }
            set
            {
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
            }
        }
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        public string AutoTransferRemoteDirectory
        {
            // Always null, and assignments are discarded.
            get
            {
                return null;
            }
            set
            {
            }
        }
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        public string AutoTransferLocalDirectory
        {
            // Always null, and assignments are discarded.
            get
            {
                return null;
            }
            set
            {
            }
        }
        public string FTPDefaultUser
        {
            get
            {
                return _strFTPDefaultUser;
            }
            set
            {
                // Default ftp, both in the field and in LoadFromReg.
                if (_strFTPDefaultUser != value)
                {
                    _strFTPDefaultUser = value;
                    FireChanged();
                }
            }
        }
        public string FTPDefaultPwd
        {
            get
            {
                return _strFTPDefaultPwd;
            }
            set
            {
                // The registry value name is FTPDefaultPassword, not the property name, in both
                // SaveToReg and LoadFromReg.
                if (_strFTPDefaultPwd != value)
                {
                    _strFTPDefaultPwd = value;
                    FireChanged();
                }
            }
        }
        public string LastBackupRestoreLRAddress
        {
            get
            {
                return _strLastBackupRestoreLRAddress;
            }
            set
            {
                // An empty address is the default; because LoadFromReg treats empty as missing, it
                // rewrites the empty value on each load.
                if (_strLastBackupRestoreLRAddress != value)
                {
                    _strLastBackupRestoreLRAddress = value;
                    FireChanged();
                }
            }
        }
        public uint FtpConnectTimeout
        {
            get
            {
                return _ftpConnectTimeout;
            }
            set
            {
                // Unsigned, so a negative number cannot be assigned; LoadFromReg reads it through
                // GetRegValueUInt with a default of 5000.
                if (_ftpConnectTimeout != value)
                {
                    _ftpConnectTimeout = value;
                    FireChanged();
                }
            }
        }
        public string CrosshairColor
        {
            get
            {
                return _strCrosshairColor;
            }
            set
            {
                if (_strCrosshairColor != value)
                {
                    // Besides raising the event, this writes just this one value at once, opening
                    // or creating the key under the current user and closing it again. The other
                    // settings are untouched until SaveToReg.
                    _strCrosshairColor = value;
                    RegistryKey rkLR = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR");
                    if (rkLR != null)
                    {
                        rkLR.SetValue("CrosshairColor", _strCrosshairColor.ToString());
                        rkLR.Close();
                    }
                    FireChanged();
                }
            }
        }
        public int EnvironmentLogDelay
        {
            get
            {
                return _nEnvLogDelay;
            }
            set
            {
                // Default 60 (seconds, per the field comment), stored under EnvironmentLogDelay.
                if (_nEnvLogDelay != value)
                {
                    _nEnvLogDelay = value;
                    FireChanged();
                }
            }
        }
        public bool EnvironmentLogEnabled
        {
            get
            {
                return _bEnvLoggingEnabled;
            }
            set
            {
                // Defaults to true, and True is written for EnvironmentLogEnabled on first load.
                if (_bEnvLoggingEnabled != value)
                {
                    _bEnvLoggingEnabled = value;
                    FireChanged();
                }
            }
        }
        public string EnvironmentLog
        {
            get
            {
                return _strEnvLog;
            }
            set
            {
                // Starts empty, and an empty stored value is treated as missing by GetRegValueStr.
                if (_strEnvLog != value)
                {
                    _strEnvLog = value;
                    FireChanged();
                }
            }
        }
        public int RelativeMCMValidationPasses
        {
            get
            {
                return _nRelativeMCMValidationPasses;
            }
            set
            {
                // Default 1, stored under RelativeMCMValidationPasses.
                if (_nRelativeMCMValidationPasses != value)
                {
                    _nRelativeMCMValidationPasses = value;
                    FireChanged();
                }
            }
        }
        public int RelativeMCMValidationQuality
        {
            get
            {
                return _nRelativeMCMValidationQuality;
            }
            set
            {
                // An integer with default 70, which the field comment marks as a percent.
                if (_nRelativeMCMValidationQuality != value)
                {
                    _nRelativeMCMValidationQuality = value;
                    FireChanged();
                }
            }
        }
        public int RelativeMCMCalibrationPasses
        {
            get
            {
                return _nRelativeMCMCalibrationPasses;
            }
            set
            {
                // Default 1, stored under RelativeMCMCalibrationPasses.
                if (_nRelativeMCMCalibrationPasses != value)
                {
                    _nRelativeMCMCalibrationPasses = value;
                    FireChanged();
                }
            }
        }
        public int RelativeMCMCalibrationQuality
        {
            get
            {
                return _nRelativeMCMCalibrationQuality;
            }
            set
            {
                // Default 70, stored under RelativeMCMCalibrationQuality.
                if (_nRelativeMCMCalibrationQuality != value)
                {
                    _nRelativeMCMCalibrationQuality = value;
                    FireChanged();
                }
            }
        }
        public double RelativeMCMAzThreshold
        {
            get
            {
                return _rRelativeMCMAzThreshold;
            }
            set
            {
                // Default 2.8, shared with the elevation threshold, stored in round-trip invariant
                // form.
                if (_rRelativeMCMAzThreshold != value)
                {
                    _rRelativeMCMAzThreshold = value;
                    FireChanged();
                }
            }
        }
        public double RelativeMCMElThreshold
        {
            get
            {
                return _rRelativeMCMElThreshold;
            }
            set
            {
                // Default 2.8, stored under RelativeMCMElThreshold.
                if (_rRelativeMCMElThreshold != value)
                {
                    _rRelativeMCMElThreshold = value;
                    FireChanged();
                }
            }
        }
        public double RelativeMCMRangeThreshold
        {
            get
            {
                return _rRelativeMCMRangeThreshold;
            }
            set
            {
                // Default 20e-6; round-trip formatting writes it as 2E-05, which the
                // NumberStyles.Float parse in GetRegValueDouble reads back exactly.
                if (_rRelativeMCMRangeThreshold != value)
                {
                    _rRelativeMCMRangeThreshold = value;
                    FireChanged();
                }
            }
        }
        public bool RelativeMCMValidationBacksite
        {
            get
            {
                return _bRelativeMCMValidationBacksite;
            }
            set
            {
                // Stored under RelativeMCMValidationBacksite; defaults to false.
                if (_bRelativeMCMValidationBacksite != value)
                {
                    _bRelativeMCMValidationBacksite = value;
                    FireChanged();
                }
            }
        }
        public double AzRepeatThreshold
        {
            get
            {
                return _rAzRepeatThreshold;
            }
            set
            {
                // Default 1.5 for both the azimuth and the elevation repeat thresholds.
                if (_rAzRepeatThreshold != value)
                {
                    _rAzRepeatThreshold = value;
                    FireChanged();
                }
            }
        }
        public double ElRepeatThreshold
        {
            get
            {
                return _rElRepeatThreshold;
            }
            set
            {
                // Default 1.5, stored under ElRepeatThreshold.
                if (_rElRepeatThreshold != value)
                {
                    _rElRepeatThreshold = value;
                    FireChanged();
                }
            }
        }
        public double RangeRepeatThreshold
        {
            get
            {
                return _rRangeRepeatThreshold;
            }
            set
            {
                // Default 5e-6, written by round-trip formatting as 5E-06.
                if (_rRangeRepeatThreshold != value)
                {
                    _rRangeRepeatThreshold = value;
                    FireChanged();
                }
            }
        }
        public int NumberOfFailuresUntilPromptUser
        {
            get
            {
                return _nNumberOfFailuresUntilPromptUser;
            }
            set
            {
                // Default 2, stored under NumberOfFailuresUntilPromptUser.
                if (_nNumberOfFailuresUntilPromptUser != value)
                {
                    _nNumberOfFailuresUntilPromptUser = value;
                    FireChanged();
                }
            }
        }
        public double QualityThresholdOnAutofocus
        {
            get
            {
                return _qualityThresholdOnAutofocus;
            }
            set
            {
                if (_qualityThresholdOnAutofocus != value)
                {
                    _qualityThresholdOnAutofocus = value;
                    FireChanged();
                }
            }
        }
        public KeyboardHookMode KeyboardHooking
        {
            get
            {
                return _keyboardHooking;
            }
            set
            {
                // Stored as the decimal text of the enum's integer value, and cast back on load
                // without checking that the number names a defined member.
                if (_keyboardHooking != value)
                {
                    _keyboardHooking = value;
                    FireChanged();
                }
            }
        }

        public string DiscoverableTargetsPlugInDllMask
        {
            get
            {
                return _strDiscoverableTargetsPlugInDllMask;
            }
            set
            {
                // This setter neither compares nor raises OnPreferencesChanged; the new mask
                // reaches the registry only on the next SaveToReg.
                _strDiscoverableTargetsPlugInDllMask = value;
            }
        }

        public void ClearOverrideSuppressChart()
        {
            // Clears the set of suppressed chart names under the same lock the other chart members
            // use. It raises no event and does not touch the registry.
            lock (_dictOverrideSuppressChart)
            {
                _dictOverrideSuppressChart.Clear();
            }
        }

        public string[] OverrideSuppressCharts
        {
            get
            {
                // Copies the keys into an array while the lock is held, so callers get a snapshot
                // they can enumerate while other threads change the set. SaveToReg reads this
                // property to write the OverrideSuppressChart multi-string value.
                lock (_dictOverrideSuppressChart)
                {
                    List<string> ret = new List<string>();
                    foreach (string key in _dictOverrideSuppressChart.Keys)
                        ret.Add(key);
                    return ret.ToArray();
                }
            }
        }

        public void SetOverrideSuppressChart(string chartName, bool bSuppress)
        {
            // The dictionary serves as a set: a name is present when suppressed, and its stored
            // value is always true. Passing true for a name already present, or false for a name
            // absent, changes nothing; for example, suppressing X twice adds X once. No event is
            // raised and nothing is saved.
            lock (_dictOverrideSuppressChart)
            {
                bool bCurrentSetting = _dictOverrideSuppressChart.ContainsKey(chartName);
                if (bSuppress && !bCurrentSetting)
                {
                    _dictOverrideSuppressChart.Add(chartName, true);
                }
                else if (!bSuppress && bCurrentSetting)
                {
                    _dictOverrideSuppressChart.Remove(chartName);
                }
            }
        }

        public bool GetOverrideSuppressChart(string chartName)
        {
            // Names compare with the dictionary's default case-sensitive ordinal comparer, and a
            // null name makes ContainsKey throw ArgumentNullException.
            lock (_dictOverrideSuppressChart)
            {
                return _dictOverrideSuppressChart.ContainsKey(chartName);
            }
        }

        public string LastSelectedDevice
        {
            get
            {
                return _lastSelectedDevice;
            }
            set
            {
                // Stored under LastSelectedDevice; an empty value is rewritten as empty on each
                // load.
                if (_lastSelectedDevice != value)
                {
                    _lastSelectedDevice = value;
                    FireChanged();
                }
            }
        }

        public McmTargetType McmTargetType
        {
            get { return _mcmTargetType; }
            set
            {
                // Like DefaultToolingBallRadius, this setter persists everything through SaveToReg
                // before raising the event; the enum is stored as its integer value.
                if (_mcmTargetType != value)
                {
                    _mcmTargetType = value;
                    SaveToReg();
                    FireChanged();
                }
            }
        }

        public bool MeasurementParameterCheck
        {
            get
            {
                return _measParameterCheck;
            }
            set
            {
                // Held only in memory, with no registry value, so it returns to true with each new
                // instance.
                if (_measParameterCheck != value)
                {
                    _measParameterCheck = value;
                    FireChanged();
                }
            }
        }

        //
        // attributes
        //
        private int _nGeneralTimeout = 120000;  // 2 minutes
        private int _nDefaultStacking = 4;
        private Double _rDefaultToolingBallRadius = 0.00635;    // 1/4 inch
        private Compensation _compensation = Compensation.GravitationalHorizontalDownFacing;
        /// <summary>
        /// Holds the object returned by DisplayFormat.TheInstance; no setter replaces it.
        /// </summary>
        private DisplayFormat _df = DisplayFormat.TheInstance;
        private bool _bAutoConnect = false;
        private int _nAutoConnectTimeout = 15000;    // 15 seconds
        private bool _bFlipVideoImageHorizontal = true;
        /// <summary>
        /// Has no property here; it is loaded and saved only so that its registry value round-trips
        /// unchanged.
        /// </summary>
        private bool _bAutoTransferEmbeddedLogsToLocalPC = false;
        private int _nSelfTestInterval = 6 * 60 * 60 * 1000;    // every 6 hours
        private string _strDefaultCLRSystem = "";
        private double _dSNRProbeWidthRatio = 0.16666666666666666;
        private int _nBeamSteeringKeyRepeatRate = 120;
        private string _strCrosshairColor = "Red";
        private int _nEnvLogDelay = 60; //default 60 seconds
        private bool _bEnvLoggingEnabled = true;
        private string _strEnvLog = "";
        /// <summary>
        /// TimeSpan(days, hours, minutes, seconds, milliseconds): this one is 12 hours, and the
        /// severe one below is one day.
        /// </summary>
        private TimeSpan _tsLastSelfTestWarn = new TimeSpan( 0, 12, 0, 0, 0 );
        private TimeSpan _tsLastSelfTestSevere = new TimeSpan(1, 0, 0, 0, 0);
        private double _rLastSelfTestWarnTemp = 5;
        private double _rLastSelfTestSevereTemp = 10;

        private TimeSpan _tsLastFlipTestWarn = new TimeSpan(0, 12, 0, 0, 0);
        private TimeSpan _tsLastFlipTestSevere = new TimeSpan(1, 0, 0, 0, 0);
        private double _rLastFlipTestWarnTemp = 5;
        private double _rLastFlipTestSevereTemp = 10;

        private bool _bDoFlipTestAfterHoming = false;
        private bool _bDoSelfTestOnConnect = false;
        private int _nNumSNRBins = 4;
        /// <summary>
        /// Two days for the warning and three days for the severe level.
        /// </summary>
        private TimeSpan _tsLastLOSepAdjWarn = new TimeSpan(2, 0, 0, 0, 0);
        private TimeSpan _tsLastLOSepAdjSevere = new TimeSpan(3, 0, 0, 0, 0);
        private double _rLastLOSepAdjWarnTemp = 5;
        private double _rLastLOSepAdjSevereTemp = 10;

        /// <summary>
        /// 335 days for the warning and 365 days for the severe level.
        /// </summary>
        private TimeSpan _tsLastCalibrationWarn = new TimeSpan(335, 0, 0, 0, 0);
        private TimeSpan _tsLastCalibrationSevere = new TimeSpan(365, 0, 0, 0, 0);
        private double _rLastCalibrationWarnTemp = 5;
        private double _rLastCalibrationSevereTemp = 10;


        private bool _bLastSelfTestFailed = false;
        private bool _invertedSystem = false;
        private bool _displayMCM = false;
        private bool _bUseMatteFlipTest = false;
        private bool _bStartVideoOnConnect = false;
        private bool _bShowIRPowerSpectrumOnConnect = true;
        /// <summary>
        /// Paths of target DLLs, filled by LoadFromReg and wired to FireChanged in the constructor.
        /// </summary>
        private MList<String> _listDllTargetsToLoad = new MList<String>();
        private string _strFTPDefaultUser = "ftp";
        private string _strFTPDefaultPwd = "anonymous";
        private string _strLastBackupRestoreLRAddress = "";
        private uint _ftpConnectTimeout = 5000;  // default to 5s
        private int _nRelativeMCMValidationPasses = 1;
        private int _nRelativeMCMValidationQuality = 70;  // 70%
        private double _rRelativeMCMAzThreshold = 2.8;
        private double _rRelativeMCMElThreshold = 2.8;
        private double _rRelativeMCMRangeThreshold = 20e-6;
        private int _nRelativeMCMCalibrationPasses = 1;
        private int _nRelativeMCMCalibrationQuality = 70;  // 70%
        /// <summary>
        /// Starts empty; the constructor adds the default names before LoadFromReg may replace
        /// them.
        /// </summary>
        private MList<String> _relativeMCMSolveList = new MList<String>();
        private bool _bRelativeMCMValidationBacksite = false;
        private double _rAzRepeatThreshold = 1.5;
        private double _rElRepeatThreshold = 1.5;
        private double _rRangeRepeatThreshold = 5e-6;
        private int _nNumberOfFailuresUntilPromptUser = 2;
        private double _qualityThresholdOnAutofocus = 20.0;
        private KeyboardHookMode _keyboardHooking = KeyboardHookMode.Program;
        /// <summary>
        /// Every member that reads or changes this dictionary locks on the dictionary itself.
        /// </summary>
        private Dictionary<string, bool> _dictOverrideSuppressChart = new Dictionary<string, bool>();
        private string _lastSelectedDevice = string.Empty;
        /// <summary>
        /// A file mask, read directly from the registry rather than through the helper methods.
        /// </summary>
        private string _strDiscoverableTargetsPlugInDllMask = "*TargetPlugIn.dll";
        private McmTargetType _mcmTargetType = McmTargetType.BlackAlpha;
        private bool _measParameterCheck = true;
        /// <summary>
        /// Writes every persisted preference in one pass. Scalar values go under the main key as
        /// strings: booleans as True or False, doubles in round-trip invariant form, TimeSpans as
        /// tick counts and enums as integers. The suppressed charts are stored as one multi-string
        /// value, and the two lists go into their subkeys. In this class it runs on every
        /// DefaultToolingBallRadius or McmTargetType change.
        /// </summary>
        internal void SaveToReg()
        {
            // CreateSubKey opens the key if it exists and creates it otherwise, with write access;
            // the null check skips the block when no key comes back.
            RegistryKey rkLR = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR");
            if (rkLR != null)
            {
                rkLR.SetValue("GeneralTimeout", _nGeneralTimeout.ToString());
                rkLR.SetValue("DefaultStacking", _nDefaultStacking.ToString());
                rkLR.SetValue("DefaultToolingBallRadius", _rDefaultToolingBallRadius.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("AutoConnect", _bAutoConnect.ToString());
                rkLR.SetValue("AutoConnectTimeout", _nAutoConnectTimeout.ToString());
                rkLR.SetValue("FlipVideoImageHorizontal", _bFlipVideoImageHorizontal.ToString());
                rkLR.SetValue("InvertedSystem", _invertedSystem.ToString());
                rkLR.SetValue("DisplayMCMOverlay", _displayMCM.ToString());
                rkLR.SetValue("UseMatteFlipTest", _bUseMatteFlipTest.ToString());
                rkLR.SetValue("StartVideoOnConnect", _bStartVideoOnConnect.ToString());
                rkLR.SetValue("SelfTestInterval", _nSelfTestInterval.ToString());
                rkLR.SetValue("DoFlipTestAfterHoming", _bDoFlipTestAfterHoming.ToString());
                rkLR.SetValue("DoSelfTestOnConnect", _bDoSelfTestOnConnect.ToString());
                rkLR.SetValue("NumSNRBins", _nNumSNRBins.ToString());
                rkLR.SetValue("DefaultCLRSystem", _strDefaultCLRSystem.ToString());
                rkLR.SetValue("ShowIRPowerSpectrumOnConnect", _bShowIRPowerSpectrumOnConnect.ToString());
                rkLR.SetValue("BeamSteeringKeyRepeatRate", _nBeamSteeringKeyRepeatRate.ToString());
                rkLR.SetValue("AutoTransferEmbeddedLogsToLocalPC", _bAutoTransferEmbeddedLogsToLocalPC.ToString());
                rkLR.SetValue("FTPDefaultUser", _strFTPDefaultUser.ToString());
                rkLR.SetValue("FTPDefaultPassword", _strFTPDefaultPwd.ToString());
                rkLR.SetValue("LastBackupRestoreLRAddress", _strLastBackupRestoreLRAddress);
                rkLR.SetValue("FtpConnectTimeout", _ftpConnectTimeout.ToString());
                rkLR.SetValue("CrosshairColor", _strCrosshairColor.ToString());
                rkLR.SetValue("EnvironmentLogDelay", _nEnvLogDelay.ToString());
                rkLR.SetValue("EnvironmentLogEnabled", _bEnvLoggingEnabled.ToString());
                rkLR.SetValue("EnvironmentLog", _strEnvLog.ToString());
                // This ratio uses the invariant culture, like the other doubles, so it parses in
                // GetRegValueDouble whatever the user's locale.
                rkLR.SetValue("SNRPWRatio", _dSNRProbeWidthRatio.ToString("R", CultureInfo.InvariantCulture));
                // TimeSpans go out as their Ticks in decimal. For example, the 12-hour default
                // becomes 432000000000, which GetRegValueTimeSpan parses back into the same
                // TimeSpan.
                rkLR.SetValue("LastSelfTestWarn", _tsLastSelfTestWarn.Ticks.ToString());
                rkLR.SetValue("LastSelfTestSevere", _tsLastSelfTestSevere.Ticks.ToString());
                rkLR.SetValue("LastSelfTestWarnTemp", _rLastSelfTestWarnTemp.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("LastSelfTestSevereTemp", _rLastSelfTestSevereTemp.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("LastSelfTestFailed", _bLastSelfTestFailed.ToString());
                rkLR.SetValue("LastFlipTestWarn", _tsLastFlipTestWarn.Ticks.ToString());
                rkLR.SetValue("LastFlipTestSevere", _tsLastFlipTestSevere.Ticks.ToString());
                rkLR.SetValue("LastFlipTestWarnTemp", _rLastFlipTestWarnTemp.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("LastFlipTestSevereTemp", _rLastFlipTestSevereTemp.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("LastCalibrationWarn", _tsLastCalibrationWarn.Ticks.ToString());
                rkLR.SetValue("LastCalibrationSevere", _tsLastCalibrationSevere.Ticks.ToString());
                rkLR.SetValue("LastCalibrationWarnTemp", _rLastCalibrationWarnTemp.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("LastCalibrationSevereTemp", _rLastCalibrationSevereTemp.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("LastLOSepAdjWarn", _tsLastLOSepAdjWarn.Ticks.ToString());
                rkLR.SetValue("LastLOSepAdjSevere", _tsLastLOSepAdjSevere.Ticks.ToString());
                rkLR.SetValue("LastLOSepAdjWarnTemp", _rLastLOSepAdjWarnTemp.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("LastLOSepAdjSevereTemp", _rLastLOSepAdjSevereTemp.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("RelativeMCMValidationPasses", _nRelativeMCMValidationPasses.ToString());
                rkLR.SetValue("RelativeMCMValidationQuality", _nRelativeMCMValidationQuality.ToString());
                rkLR.SetValue("RelativeMCMCalibrationPasses", _nRelativeMCMCalibrationPasses.ToString());
                rkLR.SetValue("RelativeMCMCalibrationQuality", _nRelativeMCMCalibrationQuality.ToString());
                rkLR.SetValue("RelativeMCMAzThreshold", _rRelativeMCMAzThreshold.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("RelativeMCMElThreshold", _rRelativeMCMElThreshold.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("RelativeMCMRangeThreshold", _rRelativeMCMRangeThreshold.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("RelativeMCMValidationBacksite", _bRelativeMCMValidationBacksite.ToString());
                rkLR.SetValue("AzRepeatThreshold", _rAzRepeatThreshold.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("ElRepeatThreshold", _rElRepeatThreshold.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("RangeRepeatThreshold", _rRangeRepeatThreshold.ToString("R", CultureInfo.InvariantCulture));
                rkLR.SetValue("NumberOfFailuresUntilPromptUser", _nNumberOfFailuresUntilPromptUser.ToString());
                // The chart names come from a locked snapshot through the property and are stored
                // as a MultiString, one name per entry; an empty set writes an empty multi-string.
                rkLR.SetValue("OverrideSuppressChart", this.OverrideSuppressCharts, RegistryValueKind.MultiString);
                rkLR.SetValue("QualityThresholdOnAutofocus", QualityThresholdOnAutofocus.ToString("R", CultureInfo.InvariantCulture));
                // Enums are stored as the decimal text of their integer value, which
                // GetRegValueInt reads back.
                rkLR.SetValue("KeyboardHooking", ((int)KeyboardHooking).ToString());
                rkLR.SetValue("LastSelectedDevice", this._lastSelectedDevice.ToString());
                rkLR.SetValue("DiscoverableTargetsPlugInDllMask", this._strDiscoverableTargetsPlugInDllMask);
                rkLR.SetValue("McmTargetType", ((int)McmTargetType).ToString());
                rkLR.Close();
            }

            // Old TargetDll values are deleted first so that a list shorter than last time leaves
            // no stale entries. With three stored paths and two in the list, TargetDll3 would
            // otherwise remain and be loaded again. The match is any name containing TargetDll,
            // not only the numbered ones written here.
            rkLR = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\Targets");
            if (rkLR != null)
            {
                foreach (string name in rkLR.GetValueNames())
                    if (name.IndexOf("TargetDll") >= 0)
                        rkLR.DeleteValue(name);

                // n++ is post-increment, so numbering starts at 1 and a list of two paths writes
                // TargetDll1 and TargetDll2.
                int n = 1;
                foreach (string key in _listDllTargetsToLoad)
                    rkLR.SetValue("TargetDll" + n++.ToString(), key);
                rkLR.Close();
            }

            // The solve list uses the same delete-then-renumber scheme with ParamName names, so
            // ParamName1 holds the first list entry after every save.
            rkLR = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\RelativeMCMSolveList");
            if (rkLR != null)
            {
                foreach (string name in rkLR.GetValueNames())
                    if (name.IndexOf("ParamName") >= 0)
                        rkLR.DeleteValue(name);

                int n = 1;
                foreach (string key in _relativeMCMSolveList)
                    rkLR.SetValue("ParamName" + n++.ToString(), key);

                rkLR.Close();
            }
        }
        /// <summary>
        /// Reads each preference from the main key straight into its field, bypassing the property
        /// setters, so no events fire and no setter checks apply. It then rebuilds the target DLL
        /// list and the solve list from their subkeys. Values read through the helpers are created
        /// with the default passed here when missing, so after a first run the main key holds
        /// nearly a full set.
        /// </summary>
        private void LoadFromReg()
        {
            //
            // important! Most data reads use the 'GetRegValuexxx' methods, but data writes DO NOT!
            // - read methods have 'default' value handling, whereas write methods do not!
            //
            // the GetRegValuexxx(..) methods invoke 'SafeSetValue(..)' which will silently
            // fail if the value cannot be written. This is to create the registry values if they do not exist.
            //
            RegistryKey rkLR = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR");
            if (rkLR != null)
            {
                _nGeneralTimeout = GetRegValueInt(rkLR, "GeneralTimeout", 2 * 60 * 1000);    // 2 minutes
                _rDefaultToolingBallRadius = GetRegValueDouble(rkLR, "DefaultToolingBallRadius", 0.00635);
                _nDefaultStacking = GetRegValueInt(rkLR, "DefaultStacking", 4);
                _bAutoConnect = GetRegValueBool(rkLR, "AutoConnect", false);
                _nAutoConnectTimeout = GetRegValueInt(rkLR, "AutoConnectTimeout", 15000);    // 15 seconds
                _bFlipVideoImageHorizontal = GetRegValueBool(rkLR, "FlipVideoImageHorizontal", true);
                _invertedSystem = GetRegValueBool(rkLR, "InvertedSystem", false);
                _displayMCM = GetRegValueBool(rkLR, "DisplayMCMOverlay", false);
                _bUseMatteFlipTest = GetRegValueBool(rkLR, "UseMatteFlipTest", false);
                _bStartVideoOnConnect = GetRegValueBool(rkLR, "StartVideoOnConnect", false);
                _nSelfTestInterval = GetRegValueInt(rkLR, "SelfTestInterval", (6 * 60) * (60 * 1000));    // every 6 hours
                _bDoFlipTestAfterHoming = GetRegValueBool(rkLR, "DoFlipTestAfterHoming", false);
                _bDoSelfTestOnConnect = GetRegValueBool(rkLR, "DoSelfTestOnConnect", false);
                _nNumSNRBins = GetRegValueInt(rkLR, "NumSNRBins", 4);
                _strDefaultCLRSystem = GetRegValueStr(rkLR, "DefaultCLRSystem", "");
                _bShowIRPowerSpectrumOnConnect = GetRegValueBool(rkLR, "ShowIRPowerSpectrumOnConnect", true);
                _nBeamSteeringKeyRepeatRate = GetRegValueInt(rkLR, "BeamSteeringKeyRepeatRate", 120);
                _bAutoTransferEmbeddedLogsToLocalPC = GetRegValueBool(rkLR, "AutoTransferEmbeddedLogsToLocalPC", false);
                _strFTPDefaultPwd = GetRegValueStr(rkLR, "FTPDefaultPassword", "anonymous");
                _strFTPDefaultUser = GetRegValueStr(rkLR, "FTPDefaultUser", "ftp");
                _strLastBackupRestoreLRAddress = GetRegValueStr(rkLR, "LastBackupRestoreLRAddress", "");
                _ftpConnectTimeout = GetRegValueUInt(rkLR, "FtpConnectTimeout", 5000u);  // default to 5s
                _strCrosshairColor = GetRegValueStr(rkLR, "CrosshairColor", "Red");
                _nEnvLogDelay = GetRegValueInt(rkLR, "EnvironmentLogDelay", 60); // default 60 seconds
                _bEnvLoggingEnabled = GetRegValueBool(rkLR, "EnvironmentLogEnabled", true);
                _strEnvLog = GetRegValueStr(rkLR, "EnvironmentLog", "");
                _dSNRProbeWidthRatio = GetRegValueDouble(rkLR, "SNRPWRatio", 0.16666666666666666);
                _tsLastSelfTestWarn = GetRegValueTimeSpan(rkLR, "LastSelfTestWarn", new TimeSpan(0, 12, 0, 0, 0));
                _tsLastSelfTestSevere = GetRegValueTimeSpan(rkLR, "LastSelfTestSevere", new TimeSpan(1, 0, 0, 0, 0));
                _rLastSelfTestWarnTemp = GetRegValueDouble(rkLR, "LastSelfTestWarnTemp", 5.0);
                _rLastSelfTestSevereTemp = GetRegValueDouble(rkLR, "LastSelfTestSevereTemp", 10.0);
                _bLastSelfTestFailed = GetRegValueBool(rkLR, "LastSelfTestFailed", false);
                _tsLastFlipTestWarn = GetRegValueTimeSpan(rkLR, "LastFlipTestWarn", new TimeSpan(0, 12, 0, 0, 0));
                _tsLastFlipTestSevere = GetRegValueTimeSpan(rkLR, "LastFlipTestSevere", new TimeSpan(1, 0, 0, 0, 0));
                _rLastFlipTestWarnTemp = GetRegValueDouble(rkLR, "LastFlipTestWarnTemp", 5.0);
                _rLastFlipTestSevereTemp = GetRegValueDouble(rkLR, "LastFlipTestSevereTemp", 10.0);
                _tsLastCalibrationWarn = GetRegValueTimeSpan(rkLR, "LastCalibrationWarn", new TimeSpan(335, 0, 0, 0, 0));
                _tsLastCalibrationSevere = GetRegValueTimeSpan(rkLR, "LastCalibrationSevere", new TimeSpan(365, 0, 0, 0, 0));
                _rLastCalibrationWarnTemp = GetRegValueDouble(rkLR, "LastCalibrationWarnTemp", 5.0);
                _rLastCalibrationSevereTemp = GetRegValueDouble(rkLR, "LastCalibrationSevereTemp", 10.0);
                _tsLastLOSepAdjWarn = GetRegValueTimeSpan(rkLR, "LastLOSepAdjWarn", new TimeSpan(2, 0, 0, 0, 0));
                _tsLastLOSepAdjSevere = GetRegValueTimeSpan(rkLR, "LastLOSepAdjSevere", new TimeSpan(3, 0, 0, 0, 0));
                _rLastLOSepAdjWarnTemp = GetRegValueDouble(rkLR, "LastLOSepAdjWarnTemp", 5.0);
                _rLastLOSepAdjSevereTemp = GetRegValueDouble(rkLR, "LastLOSepAdjSevereTemp", 10.0);
                _nRelativeMCMValidationPasses = GetRegValueInt(rkLR, "RelativeMCMValidationPasses", 1);
                _nRelativeMCMValidationQuality = GetRegValueInt(rkLR, "RelativeMCMValidationQuality", 70); // 70%
                _nRelativeMCMCalibrationPasses = GetRegValueInt(rkLR, "RelativeMCMCalibrationPasses", 1);
                _nRelativeMCMCalibrationQuality = GetRegValueInt(rkLR, "RelativeMCMCalibrationQuality", 70); // 70%
                _rRelativeMCMAzThreshold = GetRegValueDouble(rkLR, "RelativeMCMAzThreshold", 2.8);
                _rRelativeMCMElThreshold = GetRegValueDouble(rkLR, "RelativeMCMElThreshold", 2.8);
                _rRelativeMCMRangeThreshold = GetRegValueDouble(rkLR, "RelativeMCMRangeThreshold", 20e-6);
                _bRelativeMCMValidationBacksite = GetRegValueBool(rkLR, "RelativeMCMValidationBacksite", false);
                _rAzRepeatThreshold = GetRegValueDouble(rkLR, "AzRepeatThreshold", 1.5);
                _rElRepeatThreshold = GetRegValueDouble(rkLR, "ElRepeatThreshold", 1.5);
                _rRangeRepeatThreshold = GetRegValueDouble(rkLR, "RangeRepeatThreshold", 5e-6);
                _nNumberOfFailuresUntilPromptUser = GetRegValueInt(rkLR, "NumberOfFailuresUntilPromptUser", 2);
                _qualityThresholdOnAutofocus = GetRegValueDouble(rkLR, "QualityThresholdOnAutofocus", 5.0);
                // The stored integer is cast straight to the enum, so an integer that names no
                // member still becomes an enum value.
                _keyboardHooking = (KeyboardHookMode)GetRegValueInt(rkLR, "KeyboardHooking", (int)KeyboardHookMode.Program);
                // Read with the raw GetValue, so a missing value yields the mask default without
                // being written back, and the cast expects a string value.
                _strDiscoverableTargetsPlugInDllMask = (string)rkLR.GetValue("DiscoverableTargetsPlugInDllMask", "*TargetPlugIn.dll");
                // Clearing first means the set ends up holding exactly the names in the registry
                // value. With a null default, a missing or non-multi-string value makes
                // GetRegValueMultiString write and return an empty array, so the loop simply runs
                // zero times.
                ClearOverrideSuppressChart();
                foreach (string chartName in GetRegValueMultiString(rkLR, "OverrideSuppressChart", null))
                    SetOverrideSuppressChart(chartName, true);
                _lastSelectedDevice = GetRegValueStr(rkLR, "LastSelectedDevice", "");
                _mcmTargetType = (McmTargetType)GetRegValueInt(rkLR, "McmTargetType", (int)McmTargetType.BlackAlpha);

                rkLR.Close();
            }

            // Opened with CreateSubKey, so the subkey is created if absent. Value names containing
            // TargetDll are read in the order GetValueNames returns them, not by their number.
            rkLR = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\Targets");
            if (rkLR != null)
            {
                string[] valNames = rkLR.GetValueNames();
                // The list is cleared even when no TargetDll values exist, so an empty subkey
                // yields an empty list.
                _listDllTargetsToLoad.Clear();
                foreach (string name in valNames)
                {
                    if (name.IndexOf("TargetDll") >= 0)
                    {
                        string strVal = GetRegValueStr(rkLR, name, "");
                        // Empty values and paths with no file behind them are skipped but not
                        // deleted; they leave the registry only when SaveToReg rewrites the subkey
                        // from the list.
                        if (strVal.Length > 0 && File.Exists(strVal))
                            _listDllTargetsToLoad.Add(strVal);
                    }
                }
                rkLR.Close();
            }

            // OpenSubKey returns null when the subkey is absent, and that case keeps the
            // constructor's default names and writes them out below.
            rkLR = Registry.CurrentUser.OpenSubKey("Software\\AlbeNex\\LR\\RelativeMCMSolveList");
            if (rkLR != null)
            {
                string[] valNames = rkLR.GetValueNames();
                // When the subkey exists, its ParamName entries replace the defaults entirely; a
                // subkey without any ParamName values leaves the list empty.
                _relativeMCMSolveList.Clear();
                foreach (string name in valNames)
                {
                    if (name.IndexOf("ParamName") >= 0)
                    {
                        string strVal = GetRegValueStr(rkLR, name, "");
                        // Empty names are dropped; the rest are added in GetValueNames order.
                        if (strVal.Length > 0)
                            _relativeMCMSolveList.Add(strVal);
                    }
                }
                rkLR.Close();
            }
            else
            {
                // user may not have 'delete' rights - create a
                // new key, which also clears the registry if possible
                rkLR = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\RelativeMCMSolveList");
                if (rkLR != null)
                {
                    // The list still holds the 17 constructor defaults here, so they are written
                    // as ParamName1 through ParamName17 in that order; the deletion loop clears
                    // any ParamName values already present.
                    foreach (string name in rkLR.GetValueNames())
                        if (name.IndexOf("ParamName") >= 0)
                            rkLR.DeleteValue(name);

                    int n = 1;
                    foreach (string key in _relativeMCMSolveList)
                        rkLR.SetValue("ParamName" + n++.ToString(), key);

                    rkLR.Close();
                }
            }
        }
        /// <summary>
        /// Accepts only string values that bool.TryParse understands, and that parse ignores case,
        /// so True, true and TRUE all work. A missing or non-string value is replaced with the
        /// default text. A string that fails to parse returns the default but is left in the
        /// registry unchanged.
        /// </summary>
        private bool GetRegValueBool(RegistryKey rk, string strName, bool bDefault)
        {
            object strVal = rk.GetValue(strName);
            if (strVal != null && strVal is string)
            {
                bool val;
                if (bool.TryParse((string)strVal, out val))
                    return val;
            }
            else
                SafeSetValue(rk, strName, bDefault.ToString());

            return bDefault;
        }
        /// <summary>
        /// Accepts either a decimal string or a DWORD, which GetValue returns as int; "250" and a
        /// DWORD of 250 both give 250. "2.5" fails int.TryParse and yields the default, with "2.5"
        /// left stored. A missing value or one of any other type gets the default written as a
        /// string.
        /// </summary>
        private int GetRegValueInt(RegistryKey rk, string strName, int nDefault)
        {
            object strVal = rk.GetValue(strName);
            if (strVal != null && strVal is string)
            {
                int val;
                if (int.TryParse((string)strVal, out val))
                    return val;
            }
            else if (strVal != null && strVal is int)
                return (int)strVal;
            else
                SafeSetValue(rk, strName, nDefault.ToString());

            return nDefault;
        }
        /// <summary>
        /// Parses a decimal string with uint.TryParse, so a stored "-1" fails and the default is
        /// returned without being written. Missing values, and values of any type other than string
        /// or uint, are replaced by the default as a string.
        /// </summary>
        private uint GetRegValueUInt(RegistryKey rk, string strName, uint nDefault)
        {
            object strVal = rk.GetValue(strName);
            if (strVal != null && strVal is string)
            {
                uint val;
                if (uint.TryParse((string)strVal, out val))
                    return val;
            }
            else if (strVal != null && strVal is uint)
                return (uint)strVal;
            else
                SafeSetValue(rk, strName, nDefault.ToString());

            return nDefault;
        }
        /// <summary>
        /// The value is a tick count: a stored "36000000000" parses to 36,000,000,000 ticks, which
        /// the TimeSpan constructor turns into one hour. Only strings are accepted; a QWORD value
        /// counts as another type and is overwritten with the default ticks.
        /// </summary>
        private TimeSpan GetRegValueTimeSpan(RegistryKey rk, string strName, TimeSpan tsDefault)
        {
            object strVal = rk.GetValue(strName);
            if (strVal != null && strVal is string)
            {
                long val;
                if (long.TryParse((string)strVal, out val))
                    return new TimeSpan(val);
            }
            else
                SafeSetValue(rk, strName, tsDefault.Ticks.ToString());

            return tsDefault;
        }
        /// <summary>
        /// Treats an empty string like a missing value: both get the default written and returned.
        /// The length probe uses as, which yields null for a non-string value, so .Length throws
        /// there; the catch swallows that and length stays 0, which sends any non-string value to
        /// the default branch as well.
        /// </summary>
        private string GetRegValueStr(RegistryKey rk, string strName, string strDefault)
        {
            // must check for empty paths as well
            object value = rk.GetValue(strName);
            int length = 0;
            try
            {
                if (value != null)
                    length = (value as string).Length;
            }
            catch (Exception)
            {
            }
            if (value != null && (value is string) && length > 0)
                return (string)value;
            else
                SafeSetValue(rk, strName, strDefault);

            return strDefault;
        }
        /// <summary>
        /// Parses with NumberStyles.Float and the invariant culture, matching how SaveToReg writes
        /// doubles, so "0.00635" reads back the same under a culture with a comma decimal
        /// separator, and exponents such as 2E-05 are accepted. Non-string values are overwritten
        /// with the default in round-trip form; strings that do not parse just yield the default.
        /// </summary>
        private double GetRegValueDouble(RegistryKey rk, string strName, double rDefault)
        {
            object strVal = rk.GetValue(strName);
            if (strVal != null && strVal is string)
            {
                double val;
                if (double.TryParse((string)strVal, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                    return val;
            }
            else
                SafeSetValue(rk, strName, rDefault.ToString("R", CultureInfo.InvariantCulture));

            return rDefault;
        }
        /// <summary>
        /// Returns the stored array when the value is a multi-string, which GetValue returns as
        /// string[]. Otherwise it writes the default as a multi-string, substituting an empty array
        /// for null so callers can enumerate the result. A failed write is passed to
        /// MError.Dismiss, and the default is still returned.
        /// </summary>
        private string[] GetRegValueMultiString(RegistryKey rk, string strName, string[] arrDefault)
        {
            object strVal = rk.GetValue(strName);
            if (strVal != null && strVal is string[])
                return (strVal as string[]);
            else
            {
                try
                {
                    if (arrDefault == null)
                        arrDefault = new String[0];
                    rk.SetValue(strName, arrDefault, RegistryValueKind.MultiString);
                }
                catch (Exception ex)
                {
                    MError.Dismiss(ex);
                }
            }

            return arrDefault;
        }
        /// <summary>
        /// Raises OnPreferencesChanged with this instance as sender and empty arguments, and does
        /// nothing when there are no subscribers. Most setters and each list event come through
        /// here; InvertedSystem, DisplayMCMName, DiscoverableTargetsPlugInDllMask, the
        /// auto-transfer members and the chart methods do not.
        /// </summary>
        private void FireChanged()
        {
            if (OnPreferencesChanged != null)
                OnPreferencesChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Writes one string value and passes any exception to MError.Dismiss instead of letting it
        /// propagate, so reading from a key the user cannot write still returns the default and
        /// loading continues.
        /// </summary>
        private void SafeSetValue(RegistryKey rk, string nm, string val)
        {
            try
            {
                rk.SetValue(nm, val);
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
            }
        }
    }

}
