/*
 * Declares the application preferences: timeouts, behaviour on connect, warn and severe thresholds
 * for self test, flip test, calibration and LOSepAdj, and per-site settings for FTP, logging,
 * relative MCM and chart suppression, plus a change event. Most members are read-write properties;
 * DisplayFormat and the two string lists are get-only. A second, internal interface describes
 * objects that can be reset, validated, copied and moved to and from an ICfgGeneric store.
 */
using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Core
{
    public interface IPreferences
    {
        /// <summary>
        /// Declared with the plain EventHandler type, so handlers receive only the sender and
        /// EventArgs, not which preference changed.
        /// </summary>
        event EventHandler OnPreferencesChanged;

        int GeneralTimeout { get; set; }
        int DefaultStacking { get; set; }
        Compensation Compensations { get; set; }
        double DefaultToolingBallRadius { get; set; }
        /// <summary>
        /// Get-only, unlike its neighbours, so the display format can be read here but not replaced
        /// through this interface.
        /// </summary>
        DisplayFormat DisplayFormat { get; }
        bool DoFlipTestAfterHoming { get; set; }
        bool AutoConnect { get; set; }
        int AutoConnectTimeout { get; set; }
        bool FlipVideoImageHorizontal { get; set; }
        bool DoSelfTestOnConnect { get; set; }
        bool StartVideoOnConnect { get; set; }
        int SelfTestInterval { get; set; }
        string DefaultCLRSystem { get; set; }
        bool ShowIRPowerSpectrumOnConnect { get; set; }
        int NumSNRBins { get; set; }
        /// <summary>
        /// Self test, flip test, calibration and LOSepAdj each get four values: a warn and a severe
        /// TimeSpan plus a warn and a severe temperature delta; only self test also has a
        /// LastSelfTestFailed flag.
        /// </summary>
        TimeSpan LastSelfTestWarnTimeSpan { get; set; }
        TimeSpan LastSelfTestSevereTimeSpan { get; set; }
        bool LastSelfTestFailed { get; set; }
        double LastSelfTestWarnTempDelta { get; set; }
        double LastSelfTestSevereTempDelta { get; set; }
        TimeSpan LastFlipTestWarnTimeSpan { get; set; }
        TimeSpan LastFlipTestSevereTimeSpan { get; set; }
        double LastFlipTestWarnTempDelta { get; set; }
        double LastFlipTestSevereTempDelta { get; set; }
        TimeSpan LastCalibrationWarnTimeSpan { get; set; }
        TimeSpan LastCalibrationSevereTimeSpan { get; set; }
        double LastCalibrationWarnTempDelta { get; set; }
        double LastCalibrationSevereTempDelta { get; set; }
        TimeSpan LastLOSepAdjWarnTimeSpan { get; set; }
        TimeSpan LastLOSepAdjSevereTimeSpan { get; set; }
        double LastLOSepAdjWarnTempDelta { get; set; }
        double LastLOSepAdjSevereTempDelta { get; set; }
        /// <summary>
        /// Get-only lists: callers cannot assign a new list, but they can add or remove items
        /// through the returned reference.
        /// </summary>
        List<string> Targets_DllLoadList { get; }
        List<string> RelativeMCMSolveList { get; }

        /// <summary>
        /// The DLL mask used to qualifylist files that are plugins.  Dll's that
        /// match this mask will be instantiated, invoked to check if they implement
        /// the discoverable targets plugin interface and if true will be loaded/integrated
        /// into CLR.
        /// </summary>
        string DiscoverableTargetsPlugInDllMask { get; set; }

        #region per site settings
        int BeamSteeringKeyRepeatRate { get; set; }

        #region Ftp (backup)
        /// <summary>
        /// These four members carry ObsoleteAttribute, so any caller using them gets a compiler
        /// warning, while implementers must still provide them.
        /// </summary>
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        bool AutoTransferEnabled { get; set; }
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        bool DeleteRemoteFilesDuringAutoTransfer { get; set; }
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        string AutoTransferRemoteDirectory { get; set; }
        [Obsolete("Autotransfer capability was removed in CLR.NET 7.0")]
        string AutoTransferLocalDirectory { get; set; }
        string FTPDefaultUser { get; set; }
        string FTPDefaultPwd { get; set; }
        string LastBackupRestoreLRAddress { get; set; }
        #endregion
        #region LogFile
        string CrosshairColor { get; set; }
        int EnvironmentLogDelay { get; set; }
        bool EnvironmentLogEnabled { get; set; }
        string EnvironmentLog { get; set; }
        #endregion
        #region RelativeMCM
        /// <summary>
        /// Pass counts and quality values come in separate pairs for validation and for
        /// calibration, followed by their own azimuth, elevation and range thresholds.
        /// </summary>
        int RelativeMCMValidationPasses { get; set; }
        int RelativeMCMValidationQuality { get; set; }
        int RelativeMCMCalibrationPasses { get; set; }
        int RelativeMCMCalibrationQuality { get; set; }
        double RelativeMCMAzThreshold { get; set; }
        double RelativeMCMElThreshold { get; set; }
        double RelativeMCMRangeThreshold { get; set; }
        bool RelativeMCMValidationBacksite { get; set; }
        /// <summary>
        /// A second azimuth, elevation and range threshold triple, kept separate from the
        /// RelativeMCM thresholds above.
        /// </summary>
        double AzRepeatThreshold { get; set; }
        double ElRepeatThreshold { get; set; }
        double RangeRepeatThreshold { get; set; }
        int NumberOfFailuresUntilPromptUser { get; set; }
        #endregion
        #region Suppress chart
        double QualityThresholdOnAutofocus { get; set; }
        /// <summary>
        /// Suppression overrides are kept per chart name: SetOverrideSuppressChart stores a flag
        /// and GetOverrideSuppressChart reads it. ClearOverrideSuppressChart takes no name, so it
        /// applies to the whole set.
        /// </summary>
        void ClearOverrideSuppressChart();
        string[] OverrideSuppressCharts{ get; }
        void SetOverrideSuppressChart(string chartName, bool bSuppress);
        bool GetOverrideSuppressChart(string chartName);
        #endregion
        /// <summary>
        /// Takes one of the three KeyboardHookMode values.
        /// </summary>
        KeyboardHookMode KeyboardHooking{ get; set; }

        string LastSelectedDevice{ get; set; }
        #endregion

        #region Ftp connect timeout in milliseconds
        /// <summary>
        /// Unsigned, so a negative timeout cannot be stored.
        /// </summary>
        uint FtpConnectTimeout { get; set; }
        #endregion
    }

    /// <summary>
    /// Internal contract for an object that can be reset, checked with Valid, copied from another
    /// instance, and loaded from or saved to an ICfgGeneric configuration.
    /// </summary>
    internal interface ITMapper
    {
        void Reset();
        bool Valid();
        /// <summary>
        /// The source is typed as the interface, so an implementation may receive an instance of
        /// any other implementing class.
        /// </summary>
        void CopyFrom(ITMapper ifrom);
        void FromCfgCompensation(ICfgGeneric cfg);
        void ToCfgCompensation(ICfgGeneric cfg);
    }
}
