/*
 * Registers the configuration entries for four task configurations, gauging_engine, Surfaceff,
 * Toolingball and ToolingballFF, by calling cfg.LoadEntity once per setting with its group, key,
 * prompt text, value type and value class. Each configuration loader first registers a CfgName
 * entry with an empty group whose format is the configuration name wrapped in double quotes, then
 * adds its settings in a fixed order. The Surfaceff and both tooling-ball loaders call
 * LoadDspParameters, LoadScannerParameters and LoadBasicDebugParameters before their own entries,
 * and the two tooling-ball loaders also share the long parameter set in LoadToolingBallParams.
 * Some entries are registered only when cfg.FirmwareVersion is new enough, so cfg must already
 * hold its firmware version when these loaders run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using XmlDocument = System.Xml.XmlDocument;
using XmlElement = System.Xml.XmlElement;
using XmlNode = System.Xml.XmlNode;
using XmlNodeList = System.Xml.XmlNodeList;

#pragma warning disable CS1591 // disable warnings about missing comments
namespace AlbeNex.LR.Core6
{
    // ReSharper disable StringLiteralTypo
    partial class CfgLoaderEntryMap
    {
        #region CfgGaugingEngine
        /// <summary>
        /// Builds the gauging_engine configuration entirely from its own LoadEntity calls and does
        /// not use the shared DSP, scanner or debug loaders. Its Scanner Parameters, DSP Parameters
        /// and Debug groups are therefore defined only here, and a change to the shared loaders
        /// does not reach them. Entries inside the four IdcVersion checks exist only when
        /// cfg.FirmwareVersion is at least IdcVersion. On older firmware the configuration keeps
        /// only the base entries, and the IDC and Enhanced Filters groups are missing altogether.
        /// </summary>
        private static void LoadGaugingEngine(CfgGeneric cfg)
        {
            #region at x-1

            // Configuration name: gauging_engine
            #region " CfgName"
            cfg.LoadEntity(
                inGroupName: "", // no groups
                inName: "CfgName",
                inFormat: @"""gauging_engine""",
                inPromptName: "Configuration Type",
                inType: typeof(string),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);
            #endregion

            // Tagged with the Angular class, and its prompt gives radians as the unit, so any
            // value entered for it is read as an angle in radians.
            cfg.LoadEntity(
                inGroupName: "Scanner Parameters",
                inName: "AngleTolerance",
                inFormat: "",
                inPromptName: "Angle Tolerance [rad]",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true);

            // Uses the Time class, and its prompt states seconds. It is the only Time-class entry
            // in this configuration.
            cfg.LoadEntity(
                inGroupName: "Scanner Parameters",
                inName: "SettleTime",
                inFormat: "",
                inPromptName: "Settings Time[sec]",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Time,
                inWrappedCommand: false,
                inPromptable: true);

            // Carries the Angular class like AngleTolerance. The acceleration factor that follows
            // uses Unknown, the class this file gives to flags, counts, codes and other values
            // with no angular, linear or time class.
            cfg.LoadEntity(
                inGroupName: "Travel",
                inName: "MaxTravelVelocity",
                inFormat: "",
                inPromptName: "Max Travel Velocity Between Features",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true);

            // The base travel acceleration factor, present on every firmware. The segment-specific
            // factors further down are added only for newer firmware.
            cfg.LoadEntity(
                inGroupName: "Travel",
                inName: "TravelAccFactor",
                inFormat: "",
                inPromptName: "Acceleration Factor Between Features",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // This is the first of four separate checks against IdcVersion. Splitting the check
            // lets each newer Travel, Debug, DSP and IDC entry be registered right after the older
            // entries of its own group. Group order therefore stays the same with or without the
            // newer firmware, and only the gated entries drop out.
            if (cfg.FirmwareVersion >= IdcVersion)
            {
                // Only the segment velocity carries the Angular class, matching MaxTravelVelocity.
                // The two segment acceleration factors that follow stay Unknown, like
                // TravelAccFactor.
                cfg.LoadEntity(
                    inGroupName: "Travel",
                    inName: "TravelSegmentVelocity",
                    inFormat: "",
                    inPromptName: "Velocity for Travel Segments",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                    inWrappedCommand: false,
                    inPromptable: true);

                // Gives travel segments their own acceleration factor, separate from the
                // TravelAccFactor that applies between features.
                cfg.LoadEntity(
                    inGroupName: "Travel",
                    inName: "TravelSegmentAccFactor",
                    inFormat: "",
                    inPromptName: "Acceleration Factor for Travel Segments",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // The scan-segment counterpart of TravelSegmentAccFactor. It is the last Travel
                // entry and is registered only on IDC-capable firmware.
                cfg.LoadEntity(
                    inGroupName: "Travel",
                    inName: "ScanSegmentAccFactor",
                    inFormat: "",
                    inPromptName: "Acceleration Factor for Scan Segments",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);
            }

            // typeof(Boolean) names the same type as the typeof(bool) used elsewhere, so this flag
            // is registered the same way as every other boolean entry.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "OutputResult",
                inFormat: "",
                inPromptName: "Output Results",
                inType: typeof(Boolean),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Repeats the IdcVersion gate so that WriteData follows OutputResult inside the Debug
            // group, rather than being registered with the later IDC block.
            if (cfg.FirmwareVersion >= IdcVersion)
            {
                // Registered only on newer firmware. On older firmware OutputResult is the only
                // Debug entry in this configuration.
                cfg.LoadEntity(
                    inGroupName: "Debug",
                    inName: "WriteData",
                    inFormat: "",
                    inPromptName: "Write Data",
                    inType: typeof(Boolean),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);
            }

            // Registered as uint, so the type cannot hold a negative retry count. Zero can be
            // represented, and no upper bound is set here.
            cfg.LoadEntity(
                inGroupName: "Retry",
                inName: "MaxRetryCount",
                inFormat: "",
                inPromptName: "Max Number of Retries for Target",
                inType: typeof(uint),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // A single bool answers the prompt's either/or question, so only two placements of a
            // retried target can be expressed.
            cfg.LoadEntity(
                inGroupName: "Retry",
                inName: "PushRetryToFront",
                inFormat: "",
                inPromptName: "Push to Front or Back of Data Collection List?",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Stacking is typed int, while the StackingMethod entry registered next to it on newer
            // firmware is typed uint.
            cfg.LoadEntity(
                inGroupName: "DSP Parameters",
                inName: "Stacking",
                inFormat: "",
                inPromptName: "Stacking",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Third IdcVersion gate. It places StackingMethod between Stacking and Doppler, so on
            // newer firmware the DSP Parameters order is Stacking, StackingMethod, Doppler.
            if (cfg.FirmwareVersion >= IdcVersion)
            {
                // The uint type accepts any non-negative number. The 0/1 choice given in the
                // prompt is not enforced by the type, and no range check is made here.
                cfg.LoadEntity(
                    inGroupName: "DSP Parameters",
                    inName: "StackingMethod",
                    inFormat: "",
                    inPromptName: "Stacking Method - 0 = DSP; 1 = Embedded; IDC Filtering overrides and uses Embedded stacking",
                    inType: typeof(uint),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);
            }

            // Registered outside any firmware gate, so Doppler is present for every firmware
            // version. It always follows Stacking, and also StackingMethod when that entry exists.
            cfg.LoadEntity(
                inGroupName: "DSP Parameters",
                inName: "Doppler",
                inFormat: "",
                inPromptName: "Doppler",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            #region "IDC and Enhanced Filters"

            // Fourth IdcVersion gate, covering both the IDC and the Enhanced Filters groups. Older
            // firmware gets neither group, so code that reads these keys must allow for them being
            // absent.
            if (cfg.FirmwareVersion >= IdcVersion)
            {
                // This is the only call in this file that passes arguments after inPromptable:
                // ConfigValueType.None, null and true, filling further positional parameters of
                // LoadEntity. Every other entry stops at inPromptable or at a ConfigValueType. The
                // uint type holds the three codes listed in the prompt, but nothing here limits
                // the value to 0, 1 or 2.
                cfg.LoadEntity(
                    inGroupName: "IDC",
                    inName: "IDCMethod",
                    inFormat: "",
                    inPromptName: "0 = All IDC Disabled (C); 1 = Full IDC Enabled (B); 2 = Optimized IDC (A)",
                    inType: typeof(uint),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true,
                    ConfigValueType.None,
                    null,
                    true);

                // A double with class Unknown. According to its prompt it applies to the Optimized
                // IDC mode, which is code 2 in the IDCMethod prompt.
                cfg.LoadEntity(
                    inGroupName: "IDC",
                    inName: "OptimizeVelThreshold",
                    inFormat: "",
                    inPromptName: "Angular velocity threshold used by Optimized IDC",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // Registered before DetectStackStep, the flag its prompt says depends on it.
                // Nothing here links the two values, so a configuration can hold DetectStackStep
                // true while this flag is false.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "WeightByQuality",
                    inFormat: "",
                    inPromptName: "Enable or disable weighting range by quality during stacking (required for DetectStackStep)",
                    inType: typeof(bool),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // The on/off switch for the step check. The later Step* and end-point entries
                // configure that check according to their prompts.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "DetectStackStep",
                    inFormat: "",
                    inPromptName: "Enable or disable checking for steps",
                    inType: typeof(bool),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // A plain double threshold on range spread for stacked points. It has class
                // Unknown, so no linear unit class is attached to it here.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "StackStepThreshold",
                    inFormat: "",
                    inPromptName: "Filter out stacked points if overall spread of range is over threshold",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // A quality cutoff applied during stacking according to its prompt. It is a double
                // with class Unknown, and no bounds are set here.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "StackQualityThreshold",
                    inFormat: "",
                    inPromptName: "Filter out points from stacking below this threshold",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // The outlier filter is described by two entries, this enable flag and the uint
                // window size registered next. The window can be set even while the filter is
                // disabled.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "EnableOutlierFilter",
                    inFormat: "",
                    inPromptName: "Enable or disable outlier filter",
                    inType: typeof(bool),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // Typed uint, so the window size cannot be negative, though zero remains a
                // representable value.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "OutlierFilterWindow",
                    inFormat: "",
                    inPromptName: "Size of window for outlier filter",
                    inType: typeof(uint),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // Uses the same flag-then-window pattern as the outlier filter.
                // EnableSmoothingFilter is followed by its uint SmoothingFilterWindow.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "EnableSmoothingFilter",
                    inFormat: "",
                    inPromptName: "Enable or disable smoothing filter",
                    inType: typeof(bool),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // A uint window size with no range check here, matching OutlierFilterWindow.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "SmoothingFilterWindow",
                    inFormat: "",
                    inPromptName: "Size of window for smoothing filter",
                    inType: typeof(uint),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // The step-check window, typed uint like the two filter windows above.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "StepWindow",
                    inFormat: "",
                    inPromptName: "Window size of step check",
                    inType: typeof(uint),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // One of two multiplication factors named for the step check, this one applying to
                // the standard deviation. The other, StepPsFactor, applies to point spacing.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "StepStdFactor",
                    inFormat: "",
                    inPromptName: "Multiplication factor of standard deviation for step check",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // The point-spacing multiplication factor for the step check, a double with class
                // Unknown.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "StepPsFactor",
                    inFormat: "",
                    inPromptName: "Multiplication factor of point spacing for step check",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // According to its prompt, this chooses between a fixed threshold and a computed
                // one. The fixed value is FixedStepThreshold, registered next.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "UseFixedStep",
                    inFormat: "",
                    inPromptName: "Should fixed or computed threshold be used in step check",
                    inType: typeof(bool),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // Used when UseFixedStep selects the fixed threshold. It is a double with class
                // Unknown, and no bounds are set here.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "FixedStepThreshold",
                    inFormat: "",
                    inPromptName: "Threshold to use for fixed step check",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // The enable flag for the end-point quality delta part of the step check. Its
                // threshold follows in EndPointQualThreshold.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "CheckEndPointQualDelta",
                    inFormat: "",
                    inPromptName: "Should end point quality delta be used for step check",
                    inType: typeof(bool),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);

                // The last entry of the firmware-gated block. Everything after this point is
                // registered on any firmware.
                cfg.LoadEntity(
                    inGroupName: "Enhanced Filters",
                    inName: "EndPointQualThreshold",
                    inFormat: "",
                    inPromptName: "Threshold to use for quality delta of end points",
                    inType: typeof(double),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);
            }
            #endregion "IDC and Enhanced Filters"

            // Sits outside every firmware gate, so LoggerLevel exists for all firmware. The int
            // type accepts values outside the 0 to 6 levels listed in the prompt, and no range is
            // enforced here.
            cfg.LoadEntity(
                inGroupName: "Logger",
                inName: "LoggerLevel",
                inFormat: "",
                inPromptName: "Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);
            #endregion
        }
        #endregion

        /// <summary>
        /// Builds the Surfaceff configuration: CfgName first, then the three shared loaders, then
        /// four DataAcquisition entries. It does not call LoadToolingBallParams, so none of the
        /// tooling-ball groups are present. It also contains no firmware checks of its own.
        /// </summary>
        private static void LoadSurfaceFindFocus(CfgGeneric cfg)
        {
            #region at x
            // Configuration name: "Surfaceff"
            #region " CfgName"
            cfg.LoadEntity(
                inGroupName: "", // no groups
                inName: "CfgName",
                inFormat: @"""Surfaceff""",
                inPromptName: "Configuration Type",
                inType: typeof(string),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);
            #endregion

            // pass first so edts appear in normal order in UI
            LoadDspParameters(cfg);
            // Called in the same order as in the Toolingball and ToolingballFF loaders, so the
            // shared groups appear in the same relative order across all three configurations.
            LoadScannerParameters(cfg);
            // The last of the shared loaders. The DataAcquisition entries below are registered
            // after it, so they follow the shared groups.
            LoadBasicDebugParameters(cfg);
            // ShowText sits in the DataAcquisition group here. ToolingballFF registers a ShowText
            // key under Diagnostics instead, so the two configurations differ in the group that
            // holds this key.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "ShowText",
                inFormat: "",
                inPromptName: "Display text on local console",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // NearCounts, FarCounts and StepSize are integer counts with class Unknown.
            // ToolingballFF registers the same three keys with the same prompts.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "NearCounts",
                inFormat: "",
                inPromptName: "Counts closer to scanner",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Typed int like NearCounts, and no ordering between the near and far values is
            // checked here.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "FarCounts",
                inFormat: "",
                inPromptName: "Counts closer to scanner",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // An int step size with no range check here. Zero and negative values can be stored.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "StepSize",
                inFormat: "",
                inPromptName: "Increments to step from near to far",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);
            #endregion
        }

        #region CfgTargetToolingball
        /// <summary>
        /// Registers the tooling-ball measurement settings shared by Toolingball and ToolingballFF,
        /// without any CfgName entry of its own. Both callers run it after their CfgName and the
        /// three shared loaders. Its groups follow a fixed sequence: Range Measurement, Spiral
        /// Scan, W Scan, Peak Criterion, Paraboloid Fit, Halo Criterion, Debug and Retry Attempt.
        /// Only SampleLag depends on firmware, requiring major version 7 or later.
        /// </summary>
        private static void LoadToolingBallParams(CfgGeneric cfg)
        {
            #region at x +0.5

            // Range Measurement
            cfg.LoadEntity(
                inGroupName: "Range Measurement",
                inName: "NumberRangeMeasurements",
                inFormat: "",
                inPromptName: "Number of averaged range measurements",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Passes ConfigValueType.Linear as a ninth argument, matching its Linear class.
            // DefaultRadius, which is also Linear class, passes no ConfigValueType.
            cfg.LoadEntity(
                inGroupName: "Range Measurement",
                inName: "MaxRangeStd",
                inFormat: "",
                inPromptName: "Maximum range standard deviation (distance)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Linear,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Linear);

            // A Linear-class double registered without a ConfigValueType argument, unlike
            // MaxRangeStd above.
            cfg.LoadEntity(
                inGroupName: "Range Measurement",
                inName: "DefaultRadius",
                inFormat: "",
                inPromptName: "Default radius (distance)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Linear,
                inWrappedCommand: false,
                inPromptable: true);

            cfg.LoadEntity(
                inGroupName: "Range Measurement",
                inName: "RangeStacking",
                inFormat: "",
                inPromptName: "",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // MaxAzStd and MaxElStd are Angular-class doubles in radians according to their
            // prompts. Neither passes a ConfigValueType, unlike the spiral and W-scan angles that
            // follow.
            cfg.LoadEntity(
                inGroupName: "Range Measurement",
                inName: "MaxAzStd",
                inFormat: "",
                inPromptName: "// Maximum Azimuth standard deviation [rad]",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true);

            cfg.LoadEntity(
                inGroupName: "Range Measurement",
                inName: "MaxElStd",
                inFormat: "",
                inPromptName: "// Maximum Elevation standard deviation [rad]",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true);

            // A bool switch that keeps the legacy position-verify and get-range behaviour
            // selectable from this configuration.
            cfg.LoadEntity(
                inGroupName: "Range Measurement",
                inName: "LegacyPositionVerifyGetRange",
                inFormat: "",
                inPromptName: "// Use Legacy Position Verify and Get Range",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // A double with class Unknown. The 0 to 50 percent range appears only in the prompt
            // text and is not checked here.
            cfg.LoadEntity(
                inGroupName: "Range Measurement",
                inName: "MaxOutlierPercent",
                inFormat: "",
                inPromptName: "// Maximum Outliers to Remove [0 to 50%]",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Spiral Scan
            cfg.LoadEntity(
                inGroupName: "Spiral Scan",
                inName: "PointSpacing",
                inFormat: "",
                inPromptName: "Spiral scan point spacing (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            // PointSpacing and LineSpacing are both Angular class and pass
            // ConfigValueType.Angular, so both spiral spacings are angles.
            cfg.LoadEntity(
                inGroupName: "Spiral Scan",
                inName: "LineSpacing",
                inFormat: "",
                inPromptName: "Spiral scan line spacing (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            // A quality difference in dB with class Unknown. Its slope companion,
            // MinMaxQualitySlope, is registered next.
            cfg.LoadEntity(
                inGroupName: "Spiral Scan",
                inName: "MinMaxQualityTrigger",
                inFormat: "",
                inPromptName: "Minimum/maximum quality difference for candidate (dB)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Relates range to the minimum/maximum quality measure named in the prompt. It is a
            // double with class Unknown.
            cfg.LoadEntity(
                inGroupName: "Spiral Scan",
                inName: "MinMaxQualitySlope",
                inFormat: "",
                inPromptName: "Range vs minumum/maximum quality slope",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // The key Timeout is also used in the W Scan group. Only the group name tells the two
            // entries apart, so moving either one into the other's group would give two entries
            // with the same group and name.
            cfg.LoadEntity(
                inGroupName: "Spiral Scan",
                inName: "Timeout",
                inFormat: "",
                inPromptName: "Spiral timeout (sec)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Time,
                inWrappedCommand: false,
                inPromptable: true);

            // W Scan
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "ScanMetrology",
                inFormat: "",
                inPromptName: "use a vision or metrolgy scan",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // An int pass count with no range check here, so zero or negative values can be
            // stored.
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "NumPasses",
                inFormat: "",
                inPromptName: "Number of passes per W scan",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // An int code whose meanings, 0, 1 and 2, appear only in the prompt. Other integers
            // are not rejected here.
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "PassPattern",
                inFormat: "",
                inPromptName: "0 - Az, 1 - El, 2 alternate",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Caps the number of W scans. It is an int with class Unknown and no bounds are set
            // here.
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "MaxWScans",
                inFormat: "",
                inPromptName: "Maximum number of W scans",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // A dB tolerance for peak quality in the W scan. It is separate from MinPeakQuality
            // under Peak Criterion.
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "TolPeakQuality",
                inFormat: "",
                inPromptName: "Peak quality tolerance (dB)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Another int code listed only in the prompt, with three documented values. Nothing
            // here rejects other values.
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "SweepPeakAlgorithm",
                inFormat: "",
                inPromptName: "0 Mean, 1 Max, 2 Max 9",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // SegmentWidth and SegmentHeight both pass ConfigValueType.Angular with the Angular
            // class, so the W-scan shape is given in angles.
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "SegmentWidth",
                inFormat: "",
                inPromptName: "Width of each segment of the W Scan (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "SegmentHeight",
                inFormat: "",
                inPromptName: "Height of the W Scan (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            // NumSegments and PointsPerSegment are plain int counts with class Unknown and no
            // bounds here.
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "NumSegments",
                inFormat: "",
                inPromptName: "Number of segments for the W scan",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "PointsPerSegment",
                inFormat: "",
                inPromptName: "Number of points for each segment",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // The W Scan timeout, a Time-class double in seconds. It shares the key Timeout with
            // the Spiral Scan group.
            cfg.LoadEntity(
                inGroupName: "W Scan",
                inName: "Timeout",
                inFormat: "",
                inPromptName: "WScan timeout (sec)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Time,
                inWrappedCommand: false,
                inPromptable: true);

            // Peak criterion
            cfg.LoadEntity(
                inGroupName: "Peak Criterion",
                inName: "MinPeakQuality",
                inFormat: "",
                inPromptName: "Minimum peak quality (dB)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // TolPeakAngle and MinAngleSpread both carry the Angular class and pass
            // ConfigValueType.Angular.
            cfg.LoadEntity(
                inGroupName: "Peak Criterion",
                inName: "TolPeakAngle",
                inFormat: "",
                inPromptName: "Peak angle tolerance (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            // The second Peak Criterion angle, giving the spread from the peak in angle units.
            cfg.LoadEntity(
                inGroupName: "Peak Criterion",
                inName: "MinAngleSpread",
                inFormat: "",
                inPromptName: "Minimum angle spread from peak (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            // Paraboloid fit
            cfg.LoadEntity(
                inGroupName: "Paraboloid Fit",
                inName: "MinFitPoints",
                inFormat: "",
                inPromptName: "Minimum number of points to fit parabolic",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // A percent value with class Unknown. No range such as 0 to 100 is enforced here.
            cfg.LoadEntity(
                inGroupName: "Paraboloid Fit",
                inName: "MaxFitStdPercent",
                inFormat: "",
                inPromptName: "Maximum error standard deviation (percent)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // MinScaleAz through MaxScaleEl form min/max pairs for the paraboloid widths in
            // azimuth and elevation. All four are registered with class Unknown and no
            // ConfigValueType, and nothing here checks that each minimum stays below its maximum.
            cfg.LoadEntity(
                inGroupName: "Paraboloid Fit",
                inName: "MinScaleAz",
                inFormat: "",
                inPromptName: "Minimum scale of paraboloid azimuth width (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Upper bound of the azimuth pair that starts with MinScaleAz.
            cfg.LoadEntity(
                inGroupName: "Paraboloid Fit",
                inName: "MaxScaleAz",
                inFormat: "",
                inPromptName: "Maximum scale of paraboloid azimuth width (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Lower bound of the elevation pair. It is registered like its azimuth counterparts.
            cfg.LoadEntity(
                inGroupName: "Paraboloid Fit",
                inName: "MinScaleEl",
                inFormat: "",
                inPromptName: "Minimum scale of paraboloid elevation width (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Upper bound of the elevation pair and the last Paraboloid Fit entry.
            cfg.LoadEntity(
                inGroupName: "Paraboloid Fit",
                inName: "MaxScaleEl",
                inFormat: "",
                inPromptName: "Maximum scale of paraboloid elevation width (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);


            // Halo criterion
            cfg.LoadEntity(
                inGroupName: "Halo Criterion",
                inName: "MinHaloAngle",
                inFormat: "",
                inPromptName: "Minimum halo angle from peak (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            // MinHaloAngle and MaxHaloAngle are an Angular pair that both pass
            // ConfigValueType.Angular. Their ordering is not checked here.
            cfg.LoadEntity(
                inGroupName: "Halo Criterion",
                inName: "MaxHaloAngle",
                inFormat: "",
                inPromptName: "Maximum halo angle from peak (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            // A dB tolerance for halo quality, used alongside the count limit registered next.
            cfg.LoadEntity(
                inGroupName: "Halo Criterion",
                inName: "TolHaloQuality",
                inFormat: "",
                inPromptName: "Halo quality tolerance (dB)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // An int count of out-of-tolerance halo points allowed according to its prompt. No
            // range is set here.
            cfg.LoadEntity(
                inGroupName: "Halo Criterion",
                inName: "MaxHaloPoints",
                inFormat: "",
                inPromptName: "Maximum number of out-of-tolerance halo points",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Debug
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "FullBallData",
                inFormat: "",
                inPromptName: "Generate fullball data file",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: false);

            // The FullBallData entry above is registered with inPromptable false. Only three
            // entries in this file use that value: FullBallData, NumberOfRetries and
            // AutoFocusBeforeRetry. Every other entry, including this one, passes true.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "TimingData",
                inFormat: "",
                inPromptName: "Generate timing log file",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "LogFile",
                inFormat: "",
                inPromptName: "Generate log file",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // SkipSpiral and SkipRange are debug switches that bypass the spiral scan and the
            // range measurement, according to their prompts.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "SkipSpiral",
                inFormat: "",
                inPromptName: "Go directly to W-Scan",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "SkipRange",
                inFormat: "",
                inPromptName: "Use nominal range",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // RandomStart is followed by the azimuth, elevation and focus offset limits that go
            // with it.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "RandomStart",
                inFormat: "",
                inPromptName: "Start spiral from random offset",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // RandomAzOffset and RandomElOffset are Angular with ConfigValueType.Angular, while
            // RandomFocusOffset is an int in stage counts.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "RandomAzOffset",
                inFormat: "",
                inPromptName: "Max. azimuth offset (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "RandomElOffset",
                inFormat: "",
                inPromptName: "Max. elevation offset (angle)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Angular,
                inWrappedCommand: false,
                inPromptable: true,
                ConfigValueType.Angular);

            // Measured in stage counts rather than angle units, so it is an int with class
            // Unknown.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "RandomFocusOffset",
                inFormat: "",
                inPromptName: "Max. focus offset (stage counts)",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // An int retry count for scanner motion. No bounds are set here.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "MaxScannerRetry",
                inFormat: "",
                inPromptName: "Retry scanner motion for -1 measurements",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "HomeFirst",
                inFormat: "",
                inPromptName: "Home scanner before measuring",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // DefocusBeam is the switch, and the int FocusOffset registered next sets the amount
            // of defocus.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "DefocusBeam",
                inFormat: "",
                inPromptName: "Defocus beam before measuring range",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "FocusOffset",
                inFormat: "",
                inPromptName: "Amount of beam defocusing",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // A bool that switches the reported figure from confidence to average measurement
            // quality.
            cfg.LoadEntity(
                inGroupName: "Debug",
                inName: "ReportMeasureQuality",
                inFormat: "",
                inPromptName: "Report average measurement quality instead of confidence",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Compares only the major component of the firmware version, so any 7.x or later
            // qualifies while every 6.x version is excluded. This test differs from the IdcVersion
            // comparisons used in LoadGaugingEngine.
            if (cfg.FirmwareVersion.Major >= 7)
            {
                // Registered last in the Debug group and only on firmware with major version 7 or
                // later. On older firmware the Debug group ends with ReportMeasureQuality.
                cfg.LoadEntity(
                    inGroupName: "Debug",
                    inName: "SampleLag",
                    inFormat: "",
                    inPromptName: "Number of samples angle lags quality",
                    inType: typeof(int),
                    inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                    inWrappedCommand: false,
                    inPromptable: true);
            }

            // Retry attempt
            cfg.LoadEntity(
                inGroupName: "Retry Attempt",
                inName: "NumberOfRetries",
                inFormat: "",
                inPromptName: "Number of times to retry (0 to turn off)",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: false);

            // Linear-class half-width for the autofocus range, registered without a
            // ConfigValueType. NumberOfRetries above is registered with inPromptable false.
            cfg.LoadEntity(
                inGroupName: "Retry Attempt",
                inName: "AutoFocusHalfWidth",
                inFormat: "",
                inPromptName: "+-Range to autofocus over (distance)",
                inType: typeof(double),
                inClass: CfgGeneric.CfgEntry.doubleType.Linear,
                inWrappedCommand: false,
                inPromptable: true);

            // The last entry from LoadToolingBallParams, also registered with inPromptable false.
            cfg.LoadEntity(
                inGroupName: "Retry Attempt",
                inName: "AutoFocusBeforeRetry",
                inFormat: "",
                inPromptName: "Do an autofocus before initial retry",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: false);

            #endregion
        }

        /// <summary>
        /// Builds the Toolingball configuration from CfgName, the three shared loaders and
        /// LoadToolingBallParams, with no entries of its own. ToolingballFF repeats this same
        /// sequence and then appends its own entries.
        /// </summary>
        private static void LoadTargetToolingball(CfgGeneric cfg)
        {
            #region at x
            // Configuration name: Toolingball
            #region " CfgName"
            cfg.LoadEntity(
                inGroupName: "", // no groups
                inName: "CfgName",
                inFormat: @"""Toolingball""",
                inPromptName: "Configuration Type",
                inType: typeof(string),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);
            #endregion

            // pass first so edts appear in normal order in UI
            LoadDspParameters(cfg);
            // The shared loaders run in the same order as in Surfaceff and ToolingballFF.
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            // Runs after the shared loaders, so the tooling-ball groups follow the DSP, scanner
            // and basic debug groups.
            LoadToolingBallParams(cfg);
            #endregion
        }

        /// <summary>
        /// Builds the ToolingballFF configuration: the full Toolingball sequence, then
        /// DataAcquisition and Diagnostics entries. The DataAcquisition keys NearCounts, FarCounts
        /// and StepSize duplicate those in Surfaceff. Threshold and UseCenter exist only here, and
        /// so does the Diagnostics group.
        /// </summary>
        private static void LoadTargetToolingballFindFocus(CfgGeneric cfg)
        {
            #region at x
            // Configuration name: ToolingballFF
            #region " CfgName"
            cfg.LoadEntity(
                inGroupName: "", // no groups
                inName: "CfgName",
                inFormat: @"""ToolingballFF""",
                inPromptName: "Configuration Type",
                inType: typeof(string),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);
            #endregion

            // pass first so edts appear in normal order in UI
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            // Must run before the DataAcquisition entries so that they come after every
            // tooling-ball group, in the same position as the Surfaceff DataAcquisition block.
            LoadToolingBallParams(cfg);
            // Same key, type and prompt as the Surfaceff NearCounts entry. Here it follows the
            // tooling-ball groups instead of the shared groups directly.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "NearCounts",
                inFormat: "",
                inPromptName: "Counts closer to scanner",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // An int with class Unknown. No ordering against NearCounts is checked here.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "FarCounts",
                inFormat: "",
                inPromptName: "Counts closer to scanner",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // The step increment between the near and far counts according to its prompt. It is an
            // int with no range check here.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "StepSize",
                inFormat: "",
                inPromptName: "Increments to step from near to far",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // An int count of points on each side of the minima according to its prompt. It has no
            // bounds here.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "Threshold",
                inFormat: "",
                inPromptName: "Number of points to right and left of mins",
                inType: typeof(int),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Chooses between the center range of the ball and its surface, according to the
            // prompt.
            cfg.LoadEntity(
                inGroupName: "DataAcquisition",
                inName: "UseCenter",
                inFormat: "",
                inPromptName: "Use the center range of the toolingball (not surface)",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // When false, the search stops early under the stage comparison described in the
            // prompt. When true, the full range is searched.
            cfg.LoadEntity(
                inGroupName: "Diagnostics",
                inName: "FullSearch",
                inFormat: "",
                inPromptName: "True to search full range, False to quit when SAz & SEl are larger than previous stage",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // ShowPlots and ShowText are both bool Diagnostics switches for display output.
            cfg.LoadEntity(
                inGroupName: "Diagnostics",
                inName: "ShowPlots",
                inFormat: "",
                inPromptName: "Show Az and El spread for each stage",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);

            // Uses the key ShowText like Surfaceff, but places it in the Diagnostics group instead
            // of DataAcquisition.
            cfg.LoadEntity(
                inGroupName: "Diagnostics",
                inName: "ShowText",
                inFormat: "",
                inPromptName: "Show text on QNX console",
                inType: typeof(bool),
                inClass: CfgGeneric.CfgEntry.doubleType.Unknown,
                inWrappedCommand: false,
                inPromptable: true);
            #endregion
        }
        #endregion
    }
}
#pragma warning restore CS1591
