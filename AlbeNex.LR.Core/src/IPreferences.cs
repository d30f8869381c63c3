using System.Collections.Generic;
using System;

namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Defines the interface for saving and restoring user preferences.
    /// </summary>
    internal interface IPreferences
    {
        /// <summary>
        /// Indicate the preferences have been changed.
        /// </summary>
        event EventHandler OnPreferencesChanged;
        /// <summary>
        /// Indicate the status of PreferencesInvertedSystem have been changed.
        /// </summary>
        event EventHandler OnPreferencesInvertedSystenChanged;
        /// <summary>
        /// Indicate the diplay preference has been changed.
        /// </summary>
        event EventHandler OnPreferencesDisplayMCMChanged;

        #region General

        /// <summary>
        /// Duration for generic time out.  Expressed in ms.
        /// </summary>
        int GeneralTimeout { get; set; }
        /// <summary>
        /// Defines how many measurements to gather before declaring a result.
        /// </summary>
        int DefaultStacking { get; set; }
        /// <summary>
        /// Defines how the current target measurements should be compensated.
        /// </summary>
        Compensation Compensations { get; set; }

        #endregion  // General

        #region Position

        /// <summary>
        /// The default tooling ball radius to use if there is no manual target selected.
        /// </summary>
        double DefaultToolingBallRadius { get; set; }

        #endregion  // Position

        #region Display

        /// <summary>
        /// The display format user preferences.
        /// </summary>
        DisplayFormat DisplayFormat { get; }
        /// <summary>
        /// A value indicating whether or not to use the matte flip test.
        /// </summary>
        bool UseMatteFlipTest { get; set; }

        #endregion  // Display

        #region Connection

        /// <summary>
        /// A value indicating if the system should auto connect.
        /// </summary>
        bool AutoConnect { get; set; }
        /// <summary>
        /// Specified the timeout (in seconds) of auto connection.
        /// </summary>
        int AutoConnectTimeout { get; set; }

        #endregion  // Connection

        #region Interface

        /// <summary>
        /// A value indicating if the video image should be flipped horizontally.
        /// </summary>
        bool FlipVideoImageHorizontal { get; set; }
        /// <summary>
        /// A value indicating the video should start on connect.
        /// </summary>
        bool StartVideoOnConnect { get; set; }

        /// <summary>
        /// A value indicating if a flip test should follow homing.
        /// </summary>
        bool DoFlipTestAfterHoming { get; set; }
        /// <summary>
        /// A value indicating if a self test should run on connect.
        /// </summary>
        bool DoSelfTestOnConnect { get; set; }
        /// <summary>
        /// The interval between self tests.
        /// </summary>
        int SelfTestInterval { get; set; }

        #endregion  // Interface

        #region Device Driver

        /// <summary>
        /// Gets or sets the default CLR system.
        /// </summary>
        string DefaultCLRSystem { get; set; }

        #endregion

        #region Laser Tracker

        /// <summary>
        /// Gets or sets a value indicating if the system should show the IR Power spectrum on connect.
        /// </summary>
        bool ShowIRPowerSpectrumOnConnect { get; set; }
        /// <summary>
        /// Kept as a double under the laser tracker settings. Nothing here fixes its range.
        /// </summary>
        double SNRPWRatio { get; set; }
        /// <summary>
        /// The number of bins of the SNR display.
        /// </summary>
        int NumSNRBins { get; set; }

        #endregion  // Laser Tracker

        #region Self Test

        /// <summary>
        /// The amount of time between last self test and current test before a warning is shown.
        /// </summary>
        TimeSpan LastSelfTestWarnTimeSpan { get; set; }
        /// <summary>
        /// The amount of time between last self test and current test before an operation is aborted.
        /// </summary>
        TimeSpan LastSelfTestSevereTimeSpan { get; set; }
        /// <summary>
        /// A value indicating if the last self test failed.
        /// </summary>
        bool LastSelfTestFailed { get; set; }
        /// <summary>
        /// The change in temperature between last self test and current test before a warning is shown.
        /// </summary>
        double LastSelfTestWarnTempDelta { get; set; }
        /// <summary>
        /// The change in temperature between last self test and current test before an operation is aborted.
        /// </summary>
        double LastSelfTestSevereTempDelta { get; set; }

        #endregion  // Self Test

        #region Flip Test

        /// <summary>
        /// The amount of time between last flip test and current test before a warning is shown.
        /// </summary>
        TimeSpan LastFlipTestWarnTimeSpan { get; set; }
        /// <summary>
        /// The amount of time between last flip test and current test before an operation is aborted.
        /// </summary>
        TimeSpan LastFlipTestSevereTimeSpan { get; set; }
        /// <summary>
        /// The change in temperature between last flip test and current test before a warning is shown.
        /// </summary>
        double LastFlipTestWarnTempDelta { get; set; }
        /// <summary>
        /// The change in temperature between last flip test and current test before an operation is aborted.
        /// </summary>
        double LastFlipTestSevereTempDelta { get; set; }

        #endregion  // Flip Test

        #region Calibration

        /// <summary>
        /// The amount of time between last calibration and current test before a warning is shown.
        /// </summary>
        TimeSpan LastCalibrationWarnTimeSpan { get; set; }
        /// <summary>
        /// The amount of time between last calibration and current test before an operation is aborted.
        /// </summary>
        TimeSpan LastCalibrationSevereTimeSpan { get; set; }
        /// <summary>
        /// The change in temperature between last calibration and current test before a warning is shown.
        /// </summary>
        double LastCalibrationWarnTempDelta { get; set; }
        /// <summary>
        /// The change in temperature between last calibration and current test before an operation is aborted.
        /// </summary>
        double LastCalibrationSevereTempDelta { get; set; }

        /// <summary>
        /// The amount of time since the last LO separation adjustment before a warning is shown.
        /// </summary>
        TimeSpan LastLOSepAdjWarnTimeSpan { get; set; }
        /// <summary>
        /// The amount of time since the last LO separation adjustment before an operation is aborted.
        /// </summary>
        TimeSpan LastLOSepAdjSevereTimeSpan { get; set; }
        /// <summary>
        /// The change in temperature since the last LO separation adjustment before a warning is shown.
        /// </summary>
        double LastLOSepAdjWarnTempDelta { get; set; }
        /// <summary>
        /// The change in temperature since the last LO separation adjustment before an operation is aborted.
        /// </summary>
        double LastLOSepAdjSevereTempDelta { get; set; }

        #endregion  // Calibration

        #region Plug-Ins

        /// <summary>
        /// Get-only, so the list itself cannot be replaced through this interface. Changes are made
        /// by editing its contents.
        /// </summary>
        List<string> Targets_DllLoadList { get; }
        /// <summary>
        /// Get-only like Targets_DllLoadList. Entries are changed in place.
        /// </summary>
        List<string> RelativeMCMSolveList { get; }

        /// <summary>
        /// Defines the file mask to search for discoverable Target plug-ins.
        /// </summary>
        string DiscoverableTargetsPlugInDllMask { get; set; }

        #endregion  // Plug-Ins

        #region Joystick

        /// <summary>
        /// The beam steering key repeat rate.  Expressed in ms.
        /// </summary>
        int BeamSteeringKeyRepeatRate { get; set; }

        #endregion // Joystick

        #region Auto Transfer

        /// <summary>
        /// A value indicating if auto transfer should occur after each measurement or emulation is completed.
        /// </summary>
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        bool AutoTransferEnabled { get; set; }
        /// <summary>
        /// A value indicating if auto transfer should delete the files on the remote host when the 
        /// transfer is complete.
        /// </summary>
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        bool DeleteRemoteFilesDuringAutoTransfer { get; set; }
        /// <summary>
        /// The destination directory on the remote host for auto transfers.
        /// </summary>
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        string AutoTransferRemoteDirectory { get; set; }
        /// <summary>
        /// The source folder on the local host for auto transfers
        /// </summary>
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        string AutoTransferLocalDirectory { get; set; }

        #endregion // Auto Transfer

        #region FTP

        /// <summary>
        /// The default user name for FTP transfers.
        /// </summary>
        string FTPDefaultUser { get; set; }
        /// <summary>
        /// The default password for FTP transfers.
        /// </summary>
        string FTPDefaultPwd { get; set; }

        #endregion  // FTP

        #region Backup/Restore
        /// <summary>
        /// A plain string, so the interface imposes no address format.
        /// </summary>
        string LastBackupRestoreLRAddress { get; set; }
        #endregion //Backup/Restore

        #region Other

        /// <summary>
        /// The color of the target in Metrology using the HTML interface.
        /// </summary>
        string CrosshairColor { get; set; }
        /// <summary>
        /// No unit is stated. Timing preferences here mix units: GeneralTimeout and
        /// FtpConnectTimeout are in milliseconds, while AutoConnectTimeout is in seconds.
        /// </summary>
        int EnvironmentLogDelay { get; set; }
        /// <summary>
        /// Turns on logging, with EnvironmentLogDelay setting the pacing. EnvironmentLog holds the
        /// log itself as a string.
        /// </summary>
        bool EnvironmentLogEnabled { get; set; }
        string EnvironmentLog { get; set; }

        /// <summary>
        /// Validation and calibration each take a number of passes and a quality value. Both are
        /// ints.
        /// </summary>
        int RelativeMCMValidationPasses { get; set; }
        int RelativeMCMValidationQuality { get; set; }
        int RelativeMCMCalibrationPasses { get; set; }
        int RelativeMCMCalibrationQuality { get; set; }
        /// <summary>
        /// Per-axis thresholds for relative MCM. They are kept apart from the repeat thresholds
        /// below, which are set separately.
        /// </summary>
        double RelativeMCMAzThreshold { get; set; }
        double RelativeMCMElThreshold { get; set; }
        double RelativeMCMRangeThreshold { get; set; }
        /// <summary>
        /// Chooses whether validation also runs on the back site.
        /// </summary>
        bool RelativeMCMValidationBacksite { get; set; }
        /// <summary>
        /// Repeatability thresholds for each axis. They are independent of the RelativeMCM
        /// thresholds above.
        /// </summary>
        double AzRepeatThreshold { get; set; }
        double ElRepeatThreshold { get; set; }
        double RangeRepeatThreshold { get; set; }
        /// <summary>
        /// Defines the number of failures that must occur before the user is prompted to take remedial action.
        /// </summary>
        int NumberOfFailuresUntilPromptUser { get; set; }
        //getters setters for suppressing charts
        void ClearOverrideSuppressChart();
        /// <summary>
        /// Lists the chart names that currently have an override. Change them through
        /// SetOverrideSuppressChart and ClearOverrideSuppressChart.
        /// </summary>
        string[] OverrideSuppressCharts { get; }
        void SetOverrideSuppressChart(string chartName, bool bSuppress);
        /// <summary>
        /// Looks up the override for one chart name.
        /// </summary>
        bool GetOverrideSuppressChart(string chartName);
        /// <summary>
        /// Defines the threshold of quality on the Autofocus routine
        /// </summary>
        double QualityThresholdOnAutofocus { get; set; }

        /// <summary>
        /// Gets or sets the keyboard hooking mode.
        /// </summary>
        KeyboardHookMode KeyboardHooking { get; set; }

        /// <summary>
        /// Current user selected device
        /// </summary>
        string LastSelectedDevice { get; set; }

        /// <summary>
        /// Gets or sets the FTP connect timeout in milliseconds.
        /// </summary>
        uint FtpConnectTimeout { get; set; }

        /// <summary>
        /// Gets or sets the McmTargetType.
        /// </summary>
        McmTargetType McmTargetType { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to check the measurement parameter before conducting the measurement.
        /// </summary>
        bool MeasurementParameterCheck { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the system should be inverted.
        /// </summary>
        bool InvertedSystem { get; set; }

        /// <summary>
        /// Pairs with OnPreferencesDisplayMCMChanged, just as InvertedSystem pairs with
        /// OnPreferencesInvertedSystenChanged.
        /// </summary>
        bool DisplayMCMName { get; set; }
        #endregion  // Other
    }
}
