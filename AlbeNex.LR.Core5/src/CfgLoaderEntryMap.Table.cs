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
