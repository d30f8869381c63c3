using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5
{
    /// <summary>
    /// The configuration-type to loader table and the entry groups that the target loaders share.
    /// </summary>
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Configuration type to loader. Several spellings of ConfigType may share a value; adding
        /// a spelling twice only sets its entry again.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<ConfigType, LoadEntryHandler> s_loaders = CreateLoaderTable();

        private static System.Collections.Generic.Dictionary<ConfigType, LoadEntryHandler> CreateLoaderTable()
        {
            var t = new System.Collections.Generic.Dictionary<ConfigType, LoadEntryHandler>();
            t[ConfigType.CFG_TARGET_TASK] = LoadTargetTask;
            t[ConfigType.CFG_WAVEFORM] = LoadWaveform;
            t[ConfigType.CFG_REDLASER_TASK] = LoadRedLaser;
            t[ConfigType.CFG_COMPENSATION] = LoadCompensation;
            t[ConfigType.CFG_CAMERA] = LoadCamera;
            t[ConfigType.CFG_SUPERVISOR] = LoadSupervisor;
            t[ConfigType.CFG_ENVIRONMENT] = LoadEnvironment;
            t[ConfigType.CFG_ENVDIAGNOSTICS] = LoadEnvDiagnostics;
            t[ConfigType.CFG_DSPHELPER] = LoadDsphelper;
            t[ConfigType.CFG_WAVEFORM_DDC] = LoadWaveformDdcParms;
            t[ConfigType.CFG_LINEARIZATION] = LoadLinearization;
            t[ConfigType.CFG_SCANPARMS] = LoadScanParms;
            t[ConfigType.CFG_SCANNER] = LoadScanParms;
            t[ConfigType.CFG_CAMERACAL] = LoadCameraCal;
            t[ConfigType.CFG_NETSERVER] = LoadNetserver;
            t[ConfigType.CFG_DSPPARMS] = LoadDspParms;
            t[ConfigType.CFG_DDCPARMS] = LoadDdcParms;
            t[ConfigType.CFG_TARGET_SURFACE] = LoadTargetSurface;
            t[ConfigType.CFG_TARGET_TOOLINGBALL] = LoadTargetToolingball;
            t[ConfigType.CFG_TARGET_RETROREFLECTOR] = LoadTargetRetroreflector;
            t[ConfigType.CFG_TARGET_METROLOGY] = LoadTargetMetrology;
            t[ConfigType.CFG_TARGET_PSEUDOVISION] = LoadTargetPseudovision;
            t[ConfigType.CFG_TRIHEDRAL_110] = LoadTargetTrihedral;
            t[ConfigType.CFG_MINUS_90_EL_MIRROR] = LoadMirror;
            t[ConfigType.CFG_REFERENCE_ARM] = LoadReference;
            t[ConfigType.CFG_SURFACE_OTHER_LO] = LoadOtherLO;
            t[ConfigType.CFG_SURFACE_PATCH] = LoadSurfacePatch;
            t[ConfigType.CFG_SURFACE_VECTOR_INTERSECTION] = LoadSurfaceVectorIntersect;
            t[ConfigType.CFG_FIND_EDGE] = LoadFindEdge;
            t[ConfigType.CFG_SPIRAL] = LoadTarget;
            t[ConfigType.CFG_SPIRAL_MOVE] = LoadSpiralMove;
            t[ConfigType.CFG_SURFACE_FIND_FOCUS] = LoadSurfaceFindFocus;
            t[ConfigType.CFG_EDGE_SEARCH] = LoadTargetEdgeSearch;
            t[ConfigType.CFG_TB_FIND_FOCUS] = LoadTargetToolingballFindFocus;
            t[ConfigType.CFG_WSCAN] = LoadTargetWScan;
            t[ConfigType.CFG_TAPE] = LoadTargetTape;
            t[ConfigType.CFG_TRACK] = LoadTargetTrack;
            t[ConfigType.CFG_SCANLINES] = LoadScanlines;
            t[ConfigType.CFG_FAST_METROLOGY] = LoadTargetFastMetrology;
            t[ConfigType.CFG_PLANE_VECTOR_INTERSECTION] = LoadTargetPlaneVectorIntersect;
            t[ConfigType.WaveformDdcParms] = LoadWaveformDdcParms;
            t[ConfigType.Lines] = LoadScanlines;
            t[ConfigType.SpiralScan] = LoadTarget;
            // spellings of their own (Simulator5's configuration files)
            t[ConfigType.ScannerParms] = LoadScanParms;
            t[ConfigType.CFG_HOLE] = LoadHole;
            t[ConfigType.CFG_SURFACE_ENHANCED] = LoadQsf;
            t[ConfigType.QSF] = LoadQsf;
            t[ConfigType.CFG_SURFACE_STARE] = LoadStare;
            t[ConfigType.CFG_SECTION_CUT] = LoadSectionCut;
            t[ConfigType.StartupParameter] = LoadStartupParameter;
            t[ConfigType.MechDynParameter] = LoadMechDynParameter;
            t[ConfigType.CabinetParameter] = LoadCabinetParameter;
            t[ConfigType.CameraParameter] = LoadCameraParameter;
            t[ConfigType.Dynamics] = LoadDynamics;
            t[ConfigType.FastMetrologyTarget] = LoadFastMetrologyTarget;
            t[ConfigType.SigProc] = LoadSigProc;
            t[ConfigType.TemperatureProbes] = LoadTemperatureProbes;
            return t;
        }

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
        /// Startup parameters the scanner keeps between runs: its last position ("Range,Az,El"),
        /// its focus limits ("min,max") and the active laser focus.
        /// </summary>
        private static void LoadStartupParameter(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"StartupParameter\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("Scanner Parameters", "Position", "", "Last position (range, az, el)", typeof(string));
            cfg.LoadEntity("Scanner Parameters", "FocusLimits", "", "Focus limits (min, max)", typeof(string));
            cfg.LoadEntity("Laser Parameters", "LaserFocus", "", "Active laser focus", typeof(int));
        }

        /// <summary>Focus stage limits and focus constants of both lasers, and the axis limits.</summary>
        private static void LoadMechDynParameter(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"MechDynParameter\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("Focus", "MinStage", "", "Minimum focus stage", typeof(int));
            cfg.LoadEntity("Focus", "MaxStage", "", "Maximum focus stage", typeof(int));
            foreach (string laser in new[] { "Ir", "Red" })
                for (int i = 1; i <= 3; i++)
                    cfg.LoadEntity("Focus", laser + "FocusConst" + i, "", laser + " focus constant " + i, typeof(double));
            cfg.LoadEntity("Position", "MaxAz", "", "Maximum azimuth (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "MaxEl", "", "Maximum elevation (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
        }

        /// <summary>The in-fiber (red) laser intensity and its limits.</summary>
        private static void LoadCabinetParameter(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"CabinetParameter\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("", "CameraModel", "", "Camera model", typeof(int));
            cfg.LoadEntity("Infiber Laser", "Intensity", "", "Intensity", typeof(int));
            cfg.LoadEntity("Infiber Laser", "MinIntensity", "", "Minimum intensity", typeof(int));
            cfg.LoadEntity("Infiber Laser", "MaxIntensity", "", "Maximum intensity", typeof(int));
        }

        /// <summary>The camera model built into the scanner.</summary>
        private static void LoadCameraParameter(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"CameraParameter\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("", "CameraModel", "", "Camera model", typeof(int));
        }

        /// <summary>The linearization goals of the scanner dynamics.</summary>
        private static void LoadDynamics(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Dynamics\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("Linearization", "ErrorCriterion", "", "Error criterion", typeof(double));
            cfg.LoadEntity("Linearization", "LinValueThreshold", "", "Linearity value threshold (x 0.001)", typeof(double));
            cfg.LoadEntity("Linearization", "InTolIterations", "", "Iterations in tolerance", typeof(int));
            cfg.LoadEntity("Linearization", "MaxIterations", "", "Maximum iterations", typeof(int));
        }

        /// <summary>The fast metrology target's timing.</summary>
        private static void LoadFastMetrologyTarget(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"FastMetrologyTarget\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("FastMetrologyTarget", "LongSegmentTime", "", "Time of the long segment (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
        }

        /// <summary>The signal-processing settings: the shared DSP block.</summary>
        private static void LoadSigProc(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"SigProc\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
        }

        /// <summary>The temperature probe electronics revision.</summary>
        private static void LoadTemperatureProbes(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"TemperatureProbes\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("Scanner Information", "MceRev", "", "MCE revision", typeof(int));
        }
    }
}
