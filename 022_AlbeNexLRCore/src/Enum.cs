using AlbeNex.LR.MathLib;
using System;
using System.ComponentModel;


namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Kinds of value a double config entry can hold. ICfgGenericInternal.GetEntryDoubleType
    /// reports which kind applies through its out parameter.
    /// </summary>
    internal enum ConfigValueType
    {
        Standard, Degrees, Inches
    }

    internal enum FilterType
    {
        None, Mean, Median
    }

    internal enum Interpolation
    {
        Quad,
        Sin
    }

    internal enum WindowType
    {
        WND_NONE,
        WND_BLACKMAN,
        WND_HAMMING,
        WND_HANNING
    }

    /// <summary>
    /// SCAN_UNDEFINED is -1, below the stored range, so the real models run from SCAN_RAW = 0 to
    /// SCAN_QUALITY = 4.
    /// </summary>
    internal enum ScanDataModel
    {
        SCAN_UNDEFINED = -1,
        SCAN_RAW = 0,
        SCAN_ANGULAR_FREQ,
        SCAN_LINEAR_FREQ,
        SCAN_NUM_POINTS,
        SCAN_QUALITY
    }

    /// <summary>
    /// Unknown is -1, so the models are numbered implicitly from MV200 = 0 up to MV450 = 8.
    /// Inserting or reordering a member shifts the value of every member after it.
    /// </summary>
    internal enum ScannerType
    {
        Unknown = -1,
        MV200,
        MV200_60M,
        MV250,
        MV330,
        MV350,
        MV331,
        MV351,
        MV430,
        MV450,
    }

    internal enum TemperatureUnits
    {
        Fahrenheit,
        Celsius,
        Kelvin
    }

    /// <summary>
    /// Values are explicit and sparse (14 to 316). ConfigType copies many of them by cast, so
    /// changing a value here also changes the matching ConfigType member. They must stay clear of
    /// ConfigType's fixed 1000 to 1021 block.
    /// </summary>
    internal enum TargetType
    {
        TGT_UNDEFINED = -1,
        TGT_TRIHEDRAL_110 = 14,
        TGT_MINUS_90_EL_MIRROR = 20,
        TGT_REFERENCE_ARM = 21,
        TGT_SURFACE = 22,
        TGT_SURFACE_OTHER_LO = 23,
        TGT_SURFACE_PATCH = 40,
        TGT_SURFACE_VECTOR_INTERSECTION = 43,
        TGT_FIND_EDGE = 44,
        TGT_SURFACE_STARE = 45,
        TGT_TOOLING_BALL_SHINY = 100,
        TGT_TB_FIND_FOCUS = 101,
        TGT_HOLE = 120,
        TGT_SURFACE_ENHANCED = 121,
        TGT_SURFACE_BASIC = 122,
        TGT_SURFACE_FIND_FOCUS = 123,
        TGT_RETROREFLECTOR = 300,
        TGT_METROLOGY = 301,
        TGT_PSEUDOVISION = 302,
        TGT_SPIRALSCAN = 303,
        TGT_SECTION_CUT = 304,
        TGT_EDGE_SEARCH = 305,
        TGT_GAP = 306,
        TGT_WSCAN = 307,
        TGT_TAPE = 308,
        TGT_TRACK = 309,
        TGT_SCANLINES = 310,           // Scanlines
        TGT_SPIRAL = 311,              // Spiral Move
        TGT_FAST_METROLOGY = 312,
        TGT_PLANE_VECTOR_INTERSECTION = 313,
        TGT_SPHERE_FIT = 314,
        TGT_DOPPLER_ACC = 315,
        TGT_TB_DEFOCUS = 316,
    }
} 

namespace AlbeNex.LR.Core
{
    internal enum UserLevel
    {
        Normal,
        Advanced,
        Service
    }

    internal enum DisplayFormatChangedAction
    {
        /// <summary>
        /// Called when the linear conversion has been changed.
        /// </summary>
        LinearConversionChanged,
        /// <summary>
        /// Called when the angular conversion has been changed.
        /// </summary>
        AngularConversionChanged,
        /// <summary>
        /// Called when the linear precision has been changed.
        /// </summary>
        LinearPrecisionChanged,
        /// <summary>
        /// Called when the angular precision has been changed.
        /// </summary>
        AngularPrecisionChanged,
        /// <summary>
        /// Called when the vector precision has been changed.
        /// </summary>
        VectorPrecisionChanged,
        /// <summary>
        /// Called when the temperature units have been changed.
        /// </summary>
        TemperatureUnitsChanged,
        /// <summary>
        /// Called when the pressure units have been changed.
        /// </summary>
        PressureConversionChanged,
        /// <summary>
        /// Called when the temperature precision has been changed.
        /// </summary>
        TemperaturePrecisionChanged,
        /// <summary>
        /// Called when the pressure precision has been changed.
        /// </summary>
        PressurePrecisionChanged,
        /// <summary>
        /// Called when the custom linear conversion factor is changed.
        /// </summary>
        CustomLinear,
        /// <summary>
        /// Called when the custom angular conversion factor is changed.
        /// </summary>
        CustomAngular
    }

    /// <summary>
    /// Alpha is -1, so Beta is 0. The numeric order runs Alpha &lt; Beta &lt; Release &lt; HotFix
    /// &lt; Special.
    /// </summary>
    internal enum FirmwareReleaseType
    {
        Alpha = -1,
        Beta = 0,
        Release = 1,
        HotFix = 2,
        Special = 3,
    }

    internal enum LaserType
    {
        /// <summary>
        /// Initializer for IR laser
        /// </summary>
        IR,
        /// <summary>
        /// Initializer for red laser
        /// </summary>
        Red,
    }

    /// <summary>
    /// Custom is pinned at 100. Standard units run from 0 (Meters) to 6 (Microns), and new ones can
    /// be added after Microns without moving Custom.
    /// </summary>
    internal enum LinearUnits
    {
        Meters = 0,
        Centimeters,
        Millimeters,
        Feet,
        Inches,
        Yards,
        Microns,
        Custom = 100,
    }

    /// <summary>
    /// Same layout as LinearUnits: the standard units run 0 to 3, and Custom stays at 100 whatever
    /// is added before it.
    /// </summary>
    internal enum PressureUnits
    {
        MmHg = 0,
        InHg,
        Mbar,
        Pa,
        Custom = 100      // User defined
    }

    /// <summary>
    /// The Description attribute holds the display text, so renaming a member does not change what
    /// is shown.
    /// </summary>
    internal enum McmTargetType
    {
        [Description("Shiny Tooling Ball")]
        ShinyToolingBall = 0,
        [Description("Matte Tooling Ball")]
        MatteToolingBall = 1
    }

    internal enum UserInteractionMode
    {
        /// <summary>
        /// Allows prompts with variable responses on the command line.  Used for command line and manual operation only!
        /// </summary>
        Operator,
        /// <summary>
        /// Same as operator mode but prompts are handled automatically with no variable input.  NO DIALOG BOXES ARE DISPLAYED!
        /// </summary>
        Automation
    }

    /// <summary>
    /// Fixed task and config kinds take 1000 to 1021. Target kinds reuse their TargetType value, so
    /// the two ranges never overlap.
    /// </summary>
    internal enum ConfigType
    {
        CFG_UNKNOWN = -1,
        [Description("Target Task")]
        CFG_TARGET_TASK = 1000,
        [Description("waveform")]
        CFG_WAVEFORM = 1001,
        [Description("redlaser")]
        CFG_REDLASER_TASK = 1002,
        [Description("compensation")]
        CFG_COMPENSATION = 1003,
        [Description("camera")]
        CFG_CAMERA = 1004,
        [Description("Supervisor")]
        CFG_SUPERVISOR = 1005,
        [Description("environment")]
        CFG_ENVIRONMENT = 1006,
        [Description("diagnostics")]
        CFG_ENVDIAGNOSTICS = 1007,
        [Description("dsphelper")]
        CFG_DSPHELPER = 1008,     // DSP configuration parameters	
        [Description("DdcParms")]
        CFG_WAVEFORM_DDC = 1009,		// Waveform Configuration.
        [Description("Linearization")]
        CFG_LINEARIZATION = 1010,
        [Description("ScannerParms")]
        CFG_SCANPARMS = 1011,
        CFG_INCLINOMETER = 1012,
        CFG_HYGROCLIP = 1013,
        [Description("cameracal")]
        CFG_CAMERACAL = 1014,		// Used to store camera calibration stuff.
        [Description("netserver")]
        CFG_NETSERVER = 1015,
        CFG_FOCUS = 1016,
        CFG_SCANNER = 1017,
        [Description("DspParms")]
        CFG_DSPPARMS = 1018,
        [Description("DdcParms")]
        CFG_DDCPARMS = 1019,		// DdcParms.cfg, as downloaded to the DSP16
        [Description("Gauging Engine")]
        CFG_GAUGINGENGINE = 1020,
        [Description("camera_usb")]
        CFG_CAMERAUSB = 1021,
        /// <summary>
        /// Each target member equals its TargetType value, so a cast converts both ways. For
        /// example, CFG_TARGET_SURFACE and TGT_SURFACE are both 22.
        /// </summary>
        [Description("Surface")]
        CFG_TARGET_SURFACE = (int)TargetType.TGT_SURFACE,
        [Description("Toolingball")]
        CFG_TARGET_TOOLINGBALL = (int)TargetType.TGT_TOOLING_BALL_SHINY,
        [Description("Retroreflective")]
        CFG_TARGET_RETROREFLECTOR = (int)TargetType.TGT_RETROREFLECTOR,
        [Description("Metrology")]
        CFG_TARGET_METROLOGY = (int)TargetType.TGT_METROLOGY,
        [Description("pseudovision")]
        CFG_TARGET_PSEUDOVISION = (int)TargetType.TGT_PSEUDOVISION,
        [Description("Trihedral")]
        CFG_TRIHEDRAL_110 = (int)TargetType.TGT_TRIHEDRAL_110,
        [Description("Mirror")]
        CFG_MINUS_90_EL_MIRROR = (int)TargetType.TGT_MINUS_90_EL_MIRROR,
        [Description("Reference")]
        CFG_REFERENCE_ARM = (int)TargetType.TGT_REFERENCE_ARM,
        [Description("OtherLO")]
        CFG_SURFACE_OTHER_LO = (int)TargetType.TGT_SURFACE_OTHER_LO,
        [Description("SurfacepatchTarget")]
        CFG_SURFACE_PATCH = (int)TargetType.TGT_SURFACE_PATCH,
        [Description("SVI")]
        CFG_SURFACE_VECTOR_INTERSECTION = (int)TargetType.TGT_SURFACE_VECTOR_INTERSECTION,

        [Description("edge")]
        CFG_FIND_EDGE = (int)TargetType.TGT_FIND_EDGE,
        [Description("hole")]
        CFG_HOLE = (int)TargetType.TGT_HOLE,
        [Description("qsf")]
        CFG_SURFACE_ENHANCED = (int)TargetType.TGT_SURFACE_ENHANCED,
        [Description("Stare")]
        CFG_SURFACE_STARE = (int)TargetType.TGT_SURFACE_STARE,
        /// <summary>
        /// The names cross over here. CFG_SPIRAL maps to TGT_SPIRALSCAN (303), and CFG_SPIRAL_MOVE
        /// further down maps to TGT_SPIRAL (311).
        /// </summary>
        [Description("Spiral Scan")]
        CFG_SPIRAL = (int)TargetType.TGT_SPIRALSCAN,
        [Description("Section Cut")]
        CFG_SECTION_CUT = (int)TargetType.TGT_SECTION_CUT,
        [Description("Surfaceff")]
        CFG_SURFACE_FIND_FOCUS = (int)TargetType.TGT_SURFACE_FIND_FOCUS,
        [Description("edgesearch")]
        CFG_EDGE_SEARCH = (int)TargetType.TGT_EDGE_SEARCH,
        [Description("ToolingballFF")]
        CFG_TB_FIND_FOCUS = (int)TargetType.TGT_TB_FIND_FOCUS,
        [Description("Tooling Ball (Defocused)")]
        CFG_TB_DEFOCUS = (int)TargetType.TGT_TB_DEFOCUS,
        CFG_GAP = (int)TargetType.TGT_GAP,
        [Description("wscan")]
        CFG_WSCAN = (int)TargetType.TGT_WSCAN,
        [Description("Tape")]
        CFG_TAPE = (int)TargetType.TGT_TAPE,
        [Description("Track")]
        CFG_TRACK = (int)TargetType.TGT_TRACK,
        [Description("Scanlines")]
        CFG_SCANLINES = (int)TargetType.TGT_SCANLINES,
        [Description("Spiral Move")]
        CFG_SPIRAL_MOVE = (int)TargetType.TGT_SPIRAL,
        [Description("fastmetrology")]
        CFG_FAST_METROLOGY = (int)TargetType.TGT_FAST_METROLOGY,
        [Description("PVI")]
        CFG_PLANE_VECTOR_INTERSECTION = (int)TargetType.TGT_PLANE_VECTOR_INTERSECTION,
        [Description("Sphere Fit")]
        CFG_SPHERE_FIT = (int)TargetType.TGT_SPHERE_FIT
    }

    /// <summary>
    /// The LO sources are zero-based (0 to 5). The two special sources each have a negative value
    /// and a separate _ON value. The _ON values run in reverse order: 6125 is 6 and 3125 is 7.
    /// </summary>
    internal enum SignalSource
    {
        SIG_LO1 = 0,
        SIG_LO2 = 1,
        SIG_LO3 = 2,
        SIG_LO4 = 3,
        SIG_LO5 = 4,
        SIG_LO6 = 5,

        SIG_3125 = -1,
        SIG_6125 = -2,

        SIG_3125_ON = 7,
        SIG_6125_ON = 6
    }

    internal enum SignalType
    {
        SIG_1 = 0,
        SIG_2 = 1,
        SIG_REF = 2
    }

    /// <summary>
    /// Each fan has its own bit, so any set of fans can be combined. For example, Column | Range
    /// Board = 2 | 8 = 10. No member is 0, so an empty set prints as "0".
    /// </summary>
    [Flags]
    internal enum SystemFan
    {
        [Description("IOA Camera")]
        SingleIoaCameraFan = 1,
        [Description("Column")]
        SingleColumnFan = 2,
        [Description("Int Heatsink")]
        SingleIntHeatsinkFan = 4,
        [Description("Range Board")]
        DualRangeBdFans = 8,
        [Description("MCE Board")]
        DualMceBdFans = 16
    }
}
