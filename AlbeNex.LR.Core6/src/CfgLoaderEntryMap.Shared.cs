using AlbeNex.LR.Core;

// Built into both generations: AlbeNex.LR.Core5 compiles this file too, into its own CfgLoaderEntryMap.
#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
{
    /// <summary>
    /// The loader lookup and the entry groups and target loaders both generations share.
    /// </summary>
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Returns the loader that registers the entries of a configuration type, or null when the
        /// type has no definition (CfgGeneric.Init reports that). The loaders themselves read the
        /// firmware version from the configuration, so one loader serves every version.
        /// </summary>
        internal static LoadEntryHandler GetLoaderMethod(ConfigType type, FirmwareVersion version)
        {
            LoadEntryHandler loader;
            return s_loaders.TryGetValue(type, out loader) ? loader : null;
        }

        /// <summary>
        /// "DSP Parameters": the signal-processing block every target file starts with.
        /// </summary>
        private static void LoadDspParameters(CfgGeneric cfg)
        {
            cfg.LoadEntity("DSP Parameters", "Decimation", "", "Decimation", typeof(int));
            cfg.LoadEntity("DSP Parameters", "FilterLength", "", "Filter length", typeof(int));
            cfg.LoadEntity("DSP Parameters", "StackNum", "", "Number of stacked measurements", typeof(int));
            cfg.LoadEntity("DSP Parameters", "OperatingParameters", "", "Operating parameters (bit mask)", typeof(int));
            cfg.LoadEntity("DSP Parameters", "PhaseEstimation", "", "Phase estimation start, length", typeof(string));
            cfg.LoadEntity("DSP Parameters", "PhaseLength", "", "Phase lengths", typeof(string));
            cfg.LoadEntity("DSP Parameters", "Debug", "", "DSP debug flags", typeof(int));
            cfg.LoadEntity("DSP Parameters", "QualityIsMeanPower", "", "Quality is mean power", typeof(bool));
            cfg.LoadEntity("DSP Parameters", "VLOMode", "", "VLO mode (bit mask)", typeof(int));
            cfg.LoadEntity("DSP Parameters", "WindowType", "", "FFT window type", typeof(int));
            cfg.LoadEntity("DSP Parameters", "Interpolation", "", "Peak interpolation", typeof(int));
            cfg.LoadEntity("DSP Parameters", "DopplerCorrection", "", "Doppler correction", typeof(int));
        }

        /// <summary>
        /// "Scanner Parameters": pointing tolerance and settle time shared by the target files.
        /// </summary>
        private static void LoadScannerParameters(CfgGeneric cfg)
        {
            cfg.LoadEntity("Scanner Parameters", "AngleTolerance", "", "Angle tolerance (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Scanner Parameters", "SettleTime", "", "Settle time (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
        }

        /// <summary>
        /// "Debug": the basic debug switches shared by the target files.
        /// </summary>
        private static void LoadBasicDebugParameters(CfgGeneric cfg)
        {
            cfg.LoadEntity("Debug", "DebugFilesFlag", "", "Write debug files", typeof(bool));
            cfg.LoadEntity("Debug", "CaptureOutput", "", "Capture output", typeof(bool));
            cfg.LoadEntity("Debug", "PrintToScreen", "", "Print to screen", typeof(bool));
        }

        /// <summary>
        /// "Quality Search": the quick surface fit (QSF) search used by the SVI and surface patch targets.
        /// </summary>
        private static void LoadQSFParameters(CfgGeneric cfg)
        {
            cfg.LoadEntity("Quality Search", "MaxSearchIterations", "", "Maximum search iterations", typeof(int));
            cfg.LoadEntity("Quality Search", "ClusterBound", "", "Cluster bound (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Quality Search", "NumSegments", "", "Number of segments", typeof(int));
            cfg.LoadEntity("Quality Search", "PointsPerSegment", "", "Points per segment", typeof(int));
            cfg.LoadEntity("Quality Search", "Timeout", "", "Timeout (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
        }

        /// <summary>
        /// Quick surface fit (qsf) target: the shared groups, its debug switches and the quality search.
        /// </summary>
        private static void LoadQsf(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"qsf\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("Debug", "FullDebugData", "", "Full debug data", typeof(bool));
            cfg.LoadEntity("Debug", "TimingData", "", "Timing data", typeof(bool));
            cfg.LoadEntity("Debug", "MaxScannerRetry", "", "Maximum scanner retries", typeof(int));
            cfg.LoadEntity("Debug", "ReportNominalAngle", "", "Report nominal angle", typeof(bool));
            LoadQSFParameters(cfg);
            cfg.LoadEntity("Quality Search", "UsePVI", "", "Use PVI", typeof(bool));
        }

        /// <summary>
        /// Stare target: the shared groups and the sweep delay.
        /// </summary>
        private static void LoadStare(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Stare\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("Scanning", "SweepDelay", "", "Time between calls to get buffered ranges (msec)", typeof(int));
        }

        /// <summary>
        /// Section cut target: the shared groups and the section cut debug switches.
        /// </summary>
        private static void LoadSectionCut(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"sectioncut\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            foreach (string flag in new[] { "WriteSectcutLog", "WriteSectcutDat", "ForceAutoFocus", "PauseAlg1",
                "NoAlgOneIntWithPlane", "NoSectionCutTracking", "InhibitAResync", "NoNPeakSearch",
                "UseApiAbortMove", "CodesFor1st2Qual", "WriteSectCutDiag" })
            {
                cfg.LoadEntity("Debug", flag, "", flag, typeof(bool));
            }
        }

        /// <summary>
        /// Load hole measure parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadHole(CfgGeneric cfg)
        {
            // The first entry has an empty group and the key "CfgName". Its value is the quoted
            // literal "\"hole\"", so the stored text keeps the double quotes. Every loader in this
            // class starts with a CfgName entry like this, and each one names its own
            // configuration type.
            cfg.LoadEntity("", "CfgName", "\"hole\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // The shared DSP, scanner and basic debug entries load before the hole-specific
            // groups. Every feature loader here uses this same three-call order, so the common
            // groups come first in every configuration.
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            // "Hole Shared" holds settings common to all hole variants. The "Hole Rod", "Hole
            // Plane", "Hole Ball" and "Composite Hole" groups follow it.
            cfg.LoadEntity("Hole Shared", "HoleTargetVersion", "", "Hole Target Version", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Shared", "Stacking", "", "Stacking", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Shared", "HoleSearchRadius", "", "Hole Search Radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Shared", "EdgeTolerance", "", "Edge Tolerance (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Rod", "NumEdgeMeasure", "", "Number of edge measurements", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Rod", "MinScanWidth", "", "Minimum scan width (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Plane", "NumPreMeasure", "", "Number of pre measurements", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Plane", "MaxIter", "", "Maximum iterations", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Plane", "FineScan", "", "Fine scan", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Plane", "LineRadius", "", "Line radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Plane", "MinHoleDepth", "", "Minimum hole depth (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Ball", "NumEdges", "", "Number of edges", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Ball", "MaxHoleBallIter", "", "Maximum hole ball iterations", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // HoleRadiusPercent is a ratio, so it uses the Unknown unit kind, not Linear.
            cfg.LoadEntity("Hole Ball", "HoleRadiusPercent", "", "Hole radius percent", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Hole Ball", "RadiusToDetectFlat", "", "Radius to detect flat", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Composite Hole", "ProjectionType", "", "Number of edge measurements", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // AngleEdgeSeperation is registered with the Angular unit kind, and its key is spelled
            // as it is stored.
            cfg.LoadEntity("Composite Hole", "AngleEdgeSeperation", "", "Minimum scan width (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
        }
    }
}
