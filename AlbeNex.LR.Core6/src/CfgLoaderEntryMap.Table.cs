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
            t[ConfigType.CFG_GAUGINGENGINE] = LoadGaugingEngine;
            t[ConfigType.CFG_CAMERAUSB] = LoadCameraUsb;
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
            t[ConfigType.CFG_HOLE] = LoadHole;
            t[ConfigType.CFG_SPIRAL] = LoadTarget;
            t[ConfigType.CFG_SPIRAL_MOVE] = LoadSpiralMove;
            t[ConfigType.CFG_SURFACE_FIND_FOCUS] = LoadSurfaceFindFocus;
            t[ConfigType.CFG_EDGE_SEARCH] = LoadTargetEdgeSearch;
            t[ConfigType.CFG_TB_FIND_FOCUS] = LoadTargetToolingballFindFocus;
            t[ConfigType.CFG_TB_DEFOCUS] = LoadTargetToolingBallDefocus;
            t[ConfigType.CFG_WSCAN] = LoadTargetWScan;
            t[ConfigType.CFG_TAPE] = LoadTargetTape;
            t[ConfigType.CFG_TRACK] = LoadTargetTrack;
            t[ConfigType.CFG_SCANLINES] = LoadScanlines;
            t[ConfigType.CFG_FAST_METROLOGY] = LoadTargetFastMetrology;
            t[ConfigType.CFG_PLANE_VECTOR_INTERSECTION] = LoadTargetPlaneVectorIntersect;
            t[ConfigType.CFG_SPHERE_FIT] = LoadTargetSphereFit;
            // spellings of their own (HostSim's configuration files)
            t[ConfigType.WaveformDdcParms] = LoadWaveformDdcParms;
            t[ConfigType.CameraUsbCal] = LoadCameraUsb;
            t[ConfigType.Lines] = LoadScanlines;
            t[ConfigType.SpiralScan] = LoadTarget;
            t[ConfigType.CFG_SURFACE_ENHANCED] = LoadQsf;
            t[ConfigType.QSF] = LoadQsf;
            t[ConfigType.CFG_SURFACE_STARE] = LoadStare;
            t[ConfigType.CFG_SECTION_CUT] = LoadSectionCut;
            t[ConfigType.CAL_ELEVATION_HOME] = LoadCalElevationHome;
            return t;
        }

        /// <summary>
        /// The elevation home offset the flip test reads and corrects.
        /// </summary>
        private static void LoadCalElevationHome(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"elevation_home\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("Position", "ElHome", "0", "Elevation home offset (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
        }
    }
}
