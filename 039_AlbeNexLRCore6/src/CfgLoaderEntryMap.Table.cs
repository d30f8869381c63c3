using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// The configuration-type to loader table and the entry groups that the target loaders share.
    /// </summary>
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>First firmware with the IDC and enhanced filter settings (Mec 10.4.3).</summary>
        internal static readonly FirmwareVersion IdcVersion =
            new FirmwareVersion(ScannerType.Mec, 10, 4, 3, FirmwareReleaseType.Production);

        /// <summary>First firmware whose environment file carries the "Warm Up" stability check.</summary>
        internal static readonly FirmwareVersion MinEnvironWarmUpTimerFirmwareVersion =
            new FirmwareVersion(ScannerType.Tracker10, 10, 5, 0, FirmwareReleaseType.Production);

        /// <summary>
        /// Returns the loader that registers the entries of a configuration type, or null when the
        /// type has no definition (CfgGeneric.Init reports that). The loaders themselves read the
        /// firmware version from the configuration, so one loader serves every version.
        /// </summary>
        internal static LoadEntryHandler GetLoaderMethod(ConfigType type, FirmwareVersion version)
        {
            switch (type)
            {
                // device and task files
                case ConfigType.CFG_TARGET_TASK: return LoadTargetTask;
                case ConfigType.CFG_WAVEFORM: return LoadWaveform;
                case ConfigType.CFG_REDLASER_TASK: return LoadRedLaser;
                case ConfigType.CFG_COMPENSATION: return LoadCompensation;
                case ConfigType.CFG_CAMERA: return LoadCamera;
                case ConfigType.CFG_SUPERVISOR: return LoadSupervisor;
                case ConfigType.CFG_ENVIRONMENT: return LoadEnvironment;
                case ConfigType.CFG_ENVDIAGNOSTICS: return LoadEnvDiagnostics;
                case ConfigType.CFG_DSPHELPER: return LoadDsphelper;
                case ConfigType.CFG_WAVEFORM_DDC: return LoadWaveformDdcParms;
                case ConfigType.CFG_LINEARIZATION: return LoadLinearization;
                case ConfigType.CFG_SCANPARMS:
                case ConfigType.CFG_SCANNER: return LoadScanParms;
                case ConfigType.CFG_CAMERACAL: return LoadCameraCal;
                case ConfigType.CFG_NETSERVER: return LoadNetserver;
                case ConfigType.CFG_DSPPARMS: return LoadDspParms;
                case ConfigType.CFG_DDCPARMS: return LoadDdcParms;
                case ConfigType.CFG_GAUGINGENGINE: return LoadGaugingEngine;
                case ConfigType.CFG_CAMERAUSB: return LoadCameraUsb;

                // target files
                case ConfigType.CFG_TARGET_SURFACE: return LoadTargetSurface;
                case ConfigType.CFG_TARGET_TOOLINGBALL: return LoadTargetToolingball;
                case ConfigType.CFG_TARGET_RETROREFLECTOR: return LoadTargetRetroreflector;
                case ConfigType.CFG_TARGET_METROLOGY: return LoadTargetMetrology;
                case ConfigType.CFG_TARGET_PSEUDOVISION: return LoadTargetPseudovision;
                case ConfigType.CFG_TRIHEDRAL_110: return LoadTargetTrihedral;
                case ConfigType.CFG_MINUS_90_EL_MIRROR: return LoadMirror;
                case ConfigType.CFG_REFERENCE_ARM: return LoadReference;
                case ConfigType.CFG_SURFACE_OTHER_LO: return LoadOtherLO;
                case ConfigType.CFG_SURFACE_PATCH: return LoadSurfacePatch;
                case ConfigType.CFG_SURFACE_VECTOR_INTERSECTION: return LoadSurfaceVectorIntersect;
                case ConfigType.CFG_FIND_EDGE: return LoadFindEdge;
                case ConfigType.CFG_HOLE: return LoadHole;
                case ConfigType.CFG_SPIRAL: return LoadTarget;
                case ConfigType.CFG_SPIRAL_MOVE: return LoadSpiralMove;
                case ConfigType.CFG_SURFACE_FIND_FOCUS: return LoadSurfaceFindFocus;
                case ConfigType.CFG_EDGE_SEARCH: return LoadTargetEdgeSearch;
                case ConfigType.CFG_TB_FIND_FOCUS: return LoadTargetToolingballFindFocus;
                case ConfigType.CFG_TB_DEFOCUS: return LoadTargetToolingBallDefocus;
                case ConfigType.CFG_WSCAN: return LoadTargetWScan;
                case ConfigType.CFG_TAPE: return LoadTargetTape;
                case ConfigType.CFG_TRACK: return LoadTargetTrack;
                case ConfigType.CFG_SCANLINES: return LoadScanlines;
                case ConfigType.CFG_FAST_METROLOGY: return LoadTargetFastMetrology;
                case ConfigType.CFG_PLANE_VECTOR_INTERSECTION: return LoadTargetPlaneVectorIntersect;
                case ConfigType.CFG_SPHERE_FIT: return LoadTargetSphereFit;
            }
            return null;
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
    }
}
