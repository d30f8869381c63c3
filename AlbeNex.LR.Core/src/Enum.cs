/*
 * Defines the enumerations shared across the core: units, filters and windows, scanner and target
 * kinds, configuration kinds, signal sources, user levels and fan flags. Many enums add extra
 * names after their first members; each extra name either repeats an existing value, so both names
 * compare equal, or takes a number of its own. Because several names can share one value,
 * Enum.ToString and Enum.GetName may return any of them, while Enum.Parse accepts every name.
 * ConfigType reuses TargetType numbers for its target entries and attaches Description text to
 * individual names.
 */
using AlbeNex.LR.MathLib;
using System;
using System.ComponentModel;


namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Standard, Degrees and Inches are 0, 1 and 2 by position, and the added names take 3 through
    /// 27 explicitly. Inch is Inches, so Enum.Parse of "Inch" gives 2 and Inch == Inches is true.
    /// Degrees (1) and Angle (4), or Inches (2) and Millimeter (14), are separate values, so a
    /// switch on one does not catch the other.
    /// </summary>
    internal enum ConfigValueType
    {
        Standard, Degrees, Inches,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        Advanced = 3,
        Angle = 4,
        Angle_rad = 5,
        Angular = 6,
        Count = 7,
        Directory = 8,
        Distance_m = 9,
        InputOnly = 10,
        InputOutput = 11,
        Linear = 12,
        ManuallyModifiable = 13,
        Millimeter = 14,
        None = 15,
        Numeric = 16,
        OverrideOnly = 17,
        OverrideParameter = 18,
        Radian = 19,
        Small = 20,
        Spherical = 21,
        String = 22,
        tEnglish = 23,
        Tilt = 24,
        tRadians = 25,
        Translation = 26,
        Unknown = 27,
        Inch = Inches,
    }

    /// <summary>
    /// None, Mean and Median are 0, 1 and 2; IIR1 is 3 and Average is Mean, so the value 1 may
    /// print as either Mean or Average, while both names parse to 1.
    /// </summary>
    internal enum FilterType
    {
        None, Mean, Median,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        IIR1 = 3,
        Average = Mean,
    }

    /// <summary>
    /// Quad is 0 and Sin is 1; there are no extra names.
    /// </summary>
    internal enum Interpolation
    {
        Quad,
        Sin
    }

    /// <summary>
    /// WND_NONE through WND_HANNING take 0 to 3 in declaration order, so reordering the members
    /// changes their numbers.
    /// </summary>
    internal enum WindowType
    {
        WND_NONE,
        WND_BLACKMAN,
        WND_HAMMING,
        WND_HANNING
    }

    /// <summary>
    /// SCAN_UNDEFINED is -1 and SCAN_RAW is set to 0, so the next four run from 1 to 4; the added
    /// names continue from Area (5) to SingleBeamWithSphericalBackground (16) with no shared
    /// values, so every name here has its own number.
    /// </summary>
    internal enum ScanDataModel
    {
        SCAN_UNDEFINED = -1,
        SCAN_RAW = 0,
        SCAN_ANGULAR_FREQ,
        SCAN_LINEAR_FREQ,
        SCAN_NUM_POINTS,
        SCAN_QUALITY,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        Area = 5,
        AZ_EL_RANGE_NORMAL = 6,
        AZ_EL_RANGE_REFLECTIONS = 7,
        AZ_EL_RANGE_VECTOR = 8,
        kAngular = 9,
        kAngularReflectionNoiseFilter = 10,
        kMetrology = 11,
        N_POINT = 12,
        POINT = 13,
        Raster = 14,
        ScanDataWithReference = 15,
        SingleBeamWithSphericalBackground = 16,
    }

    /// <summary>
    /// Unknown is -1, so MV200 starts at 0 and the models run MV200 0, MV200_60M 1, MV250 2, MV330
    /// 3, MV350 4, MV331 5, MV351 6, MV430 7, MV450 8. The numbers follow declaration order, not
    /// model number, so MV331 (5) compares greater than MV350 (4).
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

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        AbsoluteEncoder = MV330,
        /// <summary>
        /// The explicit values start at 10 and no member is 9, so (ScannerType)9 prints as "9". The
        /// numbers 71 to 74, 109 to 114 and 127 to 131 fall where alias names sit and have no
        /// member of their own either.
        /// </summary>
        APD = 10,
        APTX200 = 11,
        APTX300 = 12,
        AT401 = 13,
        AT960 = 14,
        Ax = 15,
        BTA = 16,
        Bushnell = 17,
        CrossSlat3 = 18,
        eStd = 19,
        Estella0_95 = 20,
        fStd = 21,
        Fx = 22,
        G3 = 23,
        G3iTracker = 24,
        G3iX = 25,
        G3Tracker = 26,
        G3X = 27,
        G5 = 28,
        G7 = 29,
        GamScannerOGP = 30,
        Gen2eCmm = 31,
        Gen2LaserTracker = 32,
        Gen2SirCmm = 33,
        Gen2StandardLaser = 34,
        Gen3Cmm = 35,
        Gen3eLaser = 36,
        Gen3Laser = 37,
        IFM = 38,
        IR = 39,
        IRS = 40,
        iSight1StdX = 41,
        iSight2DS185 = 42,
        iSight2StdX = 43,
        iSight3DS100 = 44,
        iSight3SD = 45,
        iSight3SD145 = 46,
        iSight3StdX = 47,
        iSight3XS = 48,
        iSightDS185 = 49,
        L100 = 50,
        L200 = 51,
        L20e = 52,
        L20f = 53,
        L30 = 54,
        L33i = 55,
        L50 = 56,
        L50e = 57,
        Laser = 58,
        LaserScanner = 59,
        LaserTracker = 60,
        LC15D = 61,
        LC15Dx = 62,
        LC20D = 63,
        LR330 = 64,
        LR800 = 65,
        LRx = 66,
        LS600 = 67,
        LSStar = 68,
        LTD500 = 69,
        LV = 70,
        /// <summary>
        /// Mc, McEnhanced, Mec and MecEnhanced, like the Rz, V1x and _G3/_G4 names further down,
        /// equal MV3xx and MV4xx members; for example Rz160, V11 and MV350_G3MP all equal MV350
        /// (4).
        /// </summary>
        Mc = MV330,
        McEnhanced = MV331,
        Mec = MV430,
        MecEnhanced = MV450,
        ML1 = 75,
        ML10 = 76,
        MMP = 77,
        MMR_MPR_II = 78,
        MMR_RANGER_R1 = 79,
        MMR_RANGER_R2 = 80,
        MV200_ENCODER_LINEAR = 81,
        MV200_ENCODER_ROTARY = 82,
        MV200_HARMONIC = 83,
        MV224 = 84,
        MV260 = 85,
        MV300 = 86,
        MV300M = 87,
        MV330_201_LINEAR = 88,
        MV330_201_ROTARY = 89,
        MV400 = 90,
        MV401 = 91,
        Mv6000 = 92,
        MVC = 93,
        MX_G3_APDIS = 94,
        MX_G4_APDIS = 95,
        NSR = 96,
        NSX = 97,
        Pipeoscope1 = 98,
        Pipeoscope2 = 99,
        PolarIR1 = 100,
        PX100 = 101,
        RBE1 = 102,
        RBE1A = 103,
        RBE2 = 104,
        RD51 = 105,
        RD52 = 106,
        RD54 = 107,
        Ruby = 108,
        Rz100 = MV330,
        Rz160 = MV350,
        Rz160Hv = MV331,
        Rz200 = MV351,
        Rz600 = MV430,
        Rz600Hv = MV450,
        S610 = 115,
        S930 = 116,
        ScanArm1 = 117,
        ScanArm2 = 118,
        ScanArm4 = 119,
        Speed = 120,
        SPX200 = 121,
        SPX500 = 122,
        ST_6D = 123,
        ST_7DX = 124,
        Tracker10 = 125,
        Tracker6b = 126,
        V11 = MV350,
        V12 = MV331,
        V12C = MV351,
        V12L = MV430,
        V13 = MV450,
        V5 = 132,
        V5i = 133,
        X = 134,
        XD = 135,
        Invalid = Unknown,
        MV330_G3 = MV330,
        MV331_G3 = MV331,
        MV350_G3MP = MV350,
        MV351_G3MP = MV351,
        MV430_G4 = MV430,
        MV450_G4MP = MV450,
        /// <summary>
        /// None is -2 and distinct from Unknown (-1); Invalid, ScannerUnknown, Unk and UNKNOWN all
        /// equal Unknown, so a check against ScannerType.Unknown does not match None.
        /// </summary>
        None = -2,
        ScannerUnknown = Unknown,
        Unk = Unknown,
        UNKNOWN = Unknown,
    }

    /// <summary>
    /// Fahrenheit, Celsius and Kelvin are 0, 1 and 2, so default(TemperatureUnits) is Fahrenheit.
    /// </summary>
    internal enum TemperatureUnits
    {
        Fahrenheit,
        Celsius,
        Kelvin
    }

    /// <summary>
    /// Codes are set explicitly and are sparse: TGT_UNDEFINED is -1, the TGT_ codes run from 14 to
    /// 316, and the added names take 317 to 392 one by one. The aliases at the end reuse these
    /// codes; for example BALL, Tooling, TOOLING_BALL, Tooling_ball and ToolingBall are all 100.
    /// default(TargetType) is 0, which no member names.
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
        /// <summary>
        /// 122 has no alias below and no ConfigType entry, unlike 121 and 123, so casting it to
        /// ConfigType gives an unnamed value.
        /// </summary>
        TGT_SURFACE_BASIC = 122,
        TGT_SURFACE_FIND_FOCUS = 123,
        TGT_RETROREFLECTOR = 300,
        TGT_METROLOGY = 301,
        TGT_PSEUDOVISION = 302,
        /// <summary>
        /// TGT_SPIRALSCAN (303) and TGT_SPIRAL (311) differ: the alias SpiralScan is 303 while
        /// SPIRAL is 311, and ConfigType pairs them with CFG_SPIRAL and CFG_SPIRAL_MOVE
        /// respectively.
        /// </summary>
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

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        ACRR = 317,
        ADM = 318,
        AFR = 319,
        Area = 320,
        B89_TARGET_xx = 321,
        Back = 322,
        BackSideToolingBall = 323,
        BOXES_TARGET = 324,
        CAL_BAR = 325,
        CHECK_BAR = 326,
        CircularBarStyle = 327,
        Constellation = 328,
        CrossPattern = 329,
        DISTANCE_MEASUREMENT = 330,
        DriftCheck = 331,
        DriveFile = 332,
        DualBeamBackground = 333,
        DynaSphere = 334,
        Edge1in = 335,
        EsoTrihedron = 336,
        eTargetCenter = 337,
        FeatureHole = 338,
        FIND_TRIHEDRAL = 339,
        FLIP_MODE = 340,
        Focus = 341,
        FRR = 342,
        GEOSSA = 343,
        LasertrackerPVIAsync = 344,
        LREuBall = 345,
        M1_TARGET_xx = 346,
        MagneticSphericalMount = 347,
        ModelPoint = 348,
        MTargetSMRInnerEdge = 349,
        MTargetSMROuterEdge = 350,
        MultiDirectionScaleBar = 351,
        OriginTarget = 352,
        Other = 353,
        PatternMetrology = 354,
        PlugProbe3 = 355,
        PlugProbe6 = 356,
        PointGroup = 357,
        PositioningTarget = 358,
        REACTIONHOLE = 359,
        RefFiber = 360,
        ReflectorlessTape = 361,
        SCAN_PATH = 362,
        SingleDirectionScaleBar = 363,
        SMALL_BALL = 364,
        SMR = 365,
        SMR1_5_STRAIGHT = 366,
        SmrSphere = 367,
        SMRSpheres2mm = 368,
        SphereInside = 369,
        SphereMapping = 370,
        Spherical = 371,
        SRR = 372,
        SRRExtended = 373,
        SurfaceDataMetrology = 374,
        SurfacePoint = 375,
        SVIntersectionMetrology = 376,
        Target100 = 377,
        Target314 = 378,
        TargetSurfacefull = 379,
        TargetSurfaceOtherLOfull = 380,
        TARGETTYPE_MV300 = 381,
        TemperatureProbe = 382,
        TipBall = 383,
        TLRCR1p5 = 384,
        TRI_40MM = 385,
        TriangulationProbe = 386,
        TrihedralFixture = 387,
        Ttgeom = 388,
        User = 389,
        USER_PATTERN_METROLOGY = 390,
        UserDefined = 391,
        View = 392,
        /// <summary>
        /// From here each name repeats an earlier code in several spellings, e.g. EDGE and Edge are
        /// 44 and HOLE and Hole are 120, so the default case-sensitive Enum.Parse accepts each
        /// spelling and yields the same number.
        /// </summary>
        BALL = TGT_TOOLING_BALL_SHINY,
        BALL_FIND_FOCUS = TGT_TB_FIND_FOCUS,
        BallFindFocus = TGT_TB_FIND_FOCUS,
        EDGE = TGT_FIND_EDGE,
        Edge = TGT_FIND_EDGE,
        EdgeSearch = TGT_EDGE_SEARCH,
        ENHANCED_SURFACE_DATA = TGT_SURFACE_ENHANCED,
        EnhancedSurfaceData = TGT_SURFACE_ENHANCED,
        HOLE = TGT_HOLE,
        Hole = TGT_HOLE,
        MIRROR = TGT_MINUS_90_EL_MIRROR,
        Mirror = TGT_MINUS_90_EL_MIRROR,
        None = TGT_UNDEFINED,
        NULL = TGT_UNDEFINED,
        OtherLO = TGT_SURFACE_OTHER_LO,
        PVI = TGT_PLANE_VECTOR_INTERSECTION,
        Pvi = TGT_PLANE_VECTOR_INTERSECTION,
        ReferenceArm = TGT_REFERENCE_ARM,
        RETRO_REFLECTOR = TGT_RETROREFLECTOR,
        RETROREFLECTOR = TGT_RETROREFLECTOR,
        RetroReflector = TGT_RETROREFLECTOR,
        RETROREFLECTR = TGT_RETROREFLECTOR,
        /// <summary>
        /// ScanPath and UserPatternMetrology repeat two of the added names (362 and 390) rather
        /// than a TGT_ code.
        /// </summary>
        ScanPath = SCAN_PATH,
        SPHERE = TGT_SPHERE_FIT,
        Sphere = TGT_SPHERE_FIT,
        SPHEREFIT = TGT_SPHERE_FIT,
        SphereFit = TGT_SPHERE_FIT,
        SPIRAL = TGT_SPIRAL,
        SpiralScan = TGT_SPIRALSCAN,
        Stare = TGT_SURFACE_STARE,
        Surface = TGT_SURFACE,
        SURFACE_DATA = TGT_SURFACE,
        SURFACE_PATCH = TGT_SURFACE_PATCH,
        SurfaceData = TGT_SURFACE,
        SurfaceFindFocus = TGT_SURFACE_FIND_FOCUS,
        SurfacePatch = TGT_SURFACE_PATCH,
        SurfacePointEnhanced = TGT_SURFACE_ENHANCED,
        SV_INTERSECTION = TGT_SURFACE_VECTOR_INTERSECTION,
        SVI = TGT_SURFACE_VECTOR_INTERSECTION,
        SVIntersection = TGT_SURFACE_VECTOR_INTERSECTION,
        TAPE = TGT_TAPE,
        Tape = TGT_TAPE,
        TargetSurfaceFindFocus = TGT_SURFACE_FIND_FOCUS,
        Tooling = TGT_TOOLING_BALL_SHINY,
        TOOLING_BALL = TGT_TOOLING_BALL_SHINY,
        Tooling_ball = TGT_TOOLING_BALL_SHINY,
        ToolingBall = TGT_TOOLING_BALL_SHINY,
        ToolingBallDefocus = TGT_TB_DEFOCUS,
        Tracking = TGT_TRACK,
        TrackTape = TGT_TRACK,
        TRIHEDRAL = TGT_TRIHEDRAL_110,
        Trihedral = TGT_TRIHEDRAL_110,
        Undefined = TGT_UNDEFINED,
        Unknown = TGT_UNDEFINED,
        UserPatternMetrology = USER_PATTERN_METROLOGY,
    }
} 

namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Normal, Advanced and Service are 0, 1 and 2, and the added names take 3 to 14. The aliases
    /// fold back onto these: Operator is Normal (0), Expert and advanced are Advanced (1), Engineer
    /// and UserLevelEngineering are Engineering (6). Numeric comparison follows these numbers, so
    /// Administrator (3) compares above Service (2) and Technician (14) above all others.
    /// </summary>
    internal enum UserLevel
    {
        Normal,
        Advanced,
        Service,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        Administrator = 3,
        Bellerio = 4,
        Developer = 5,
        Engineering = 6,
        ExpertService = 7,
        Factory = 8,
        HwAndSw = 9,
        Level2Experienced = 10,
        Manufacturer = 11,
        MSL = 12,
        Supervisor = 13,
        Technician = 14,
        advanced = Advanced,
        Engineer = Engineering,
        Expert = Advanced,
        Operator = Normal,
        SERVICE = Service,
        ServiceRep = Service,
        UserLevelEngineering = Engineering,
        UserLevelService = Service,
    }

    /// <summary>
    /// Members take 0 to 10 in declaration order, from LinearConversionChanged to CustomAngular.
    /// </summary>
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
    /// Alpha is -1, so Beta is 0, Release 1, HotFix 2 and Special 3; the added names continue from
    /// _Unset (4) to Unknown (12), so Unknown here is a real value above all others and
    /// default(FirmwareReleaseType) is Beta.
    /// </summary>
    internal enum FirmwareReleaseType
    {
        Alpha = -1,
        Beta = 0,
        Release = 1,
        HotFix = 2,
        Special = 3,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        _Unset = 4,
        Bootloader = 5,
        F_Release = 6,
        ftReleased = 7,
        LowerLimit = 8,
        Production = 9,
        Public = 10,
        TestVersion = 11,
        Unknown = 12,
    }

    /// <summary>
    /// IR is 0 and Red is 1, with IrLaser and RedLaser as aliases; the added names Eto to Vector
    /// take 2 to 7.
    /// </summary>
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

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        Eto = 2,
        FiberLaser = 3,
        IrHeNe = 4,
        Spot = 5,
        Ttl = 6,
        Vector = 7,
        IrLaser = IR,
        RedLaser = Red,
    }

    /// <summary>
    /// Meters through Microns take 0 to 6 in order and Custom is fixed at 100, leaving 7 to 99
    /// unnamed.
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
    /// MmHg is 0, InHg 1, Mbar 2, Pa 3 and Custom 100; MMHG, INMHG and Pascal equal MmHg, InHg and
    /// Pa, so the default case-sensitive Enum.Parse accepts both spellings and yields the same
    /// number.
    /// </summary>
    internal enum PressureUnits
    {
        MmHg = 0,
        InHg,
        Mbar,
        Pa,
        Custom = 100,      // User defined

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        INMHG = InHg,
        MMHG = MmHg,
        Pascal = Pa,
    }

    /// <summary>
    /// ShinyToolingBall (0) and MatteToolingBall (1) carry Description text, and the added names
    /// take 2 to 6 without any. Tool_Ball equals 0 with the same description, so the text read for
    /// 0 is the same whichever of its names is looked up.
    /// </summary>
    internal enum McmTargetType
    {
        [Description("Shiny Tooling Ball")]
        ShinyToolingBall = 0,
        [Description("Matte Tooling Ball")]
        MatteToolingBall = 1,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        BlackAlpha = 2,
        Retroreflector = 3,
        SPHERE = 4,
        Spot = 5,
        ThreeSixtySixMM = 6,
        [Description("Shiny Tooling Ball")]
        Tool_Ball = ShinyToolingBall,
    }

    /// <summary>
    /// Operator is 0 and Automation 1; the added names DeviceManager to Tracker take 2 to 5. This
    /// Operator belongs to a different enum from UserLevel.Operator.
    /// </summary>
    internal enum UserInteractionMode
    {
        /// <summary>
        /// Allows prompts with variable responses on the command line.  Used for command line and manual operation only!
        /// </summary>
        Operator,
        /// <summary>
        /// Same as operator mode but prompts are handled automatically with no variable input.  NO DIALOG BOXES ARE DISPLAYED!
        /// </summary>
        Automation,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        DeviceManager = 2,
        FeatureManager = 3,
        TargetManager = 4,
        Tracker = 5,
    }

    /// <summary>
    /// CFG_UNKNOWN is -1, the non-target kinds take 1000 to 1021, and the target kinds reuse
    /// TargetType codes, so CFG_TARGET_SURFACE is 22 and CFG_TARGET_TOOLINGBALL is 100; the two
    /// ranges do not overlap. A Description belongs to a name's field, not to its number, so when
    /// names share a value the text found depends on the name looked up: for 1001, CFG_WAVEFORM,
    /// WAVEFORM and Waveform carry "waveform" but Sys carries none.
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
        /// <summary>
        /// CFG_WAVEFORM_DDC (1009) and CFG_DDCPARMS (1019) share the description "DdcParms", so
        /// mapping that text back to a value has two answers.
        /// </summary>
        [Description("DdcParms")]
        CFG_WAVEFORM_DDC = 1009,		// Waveform Configuration.
        [Description("Linearization")]
        CFG_LINEARIZATION = 1010,
        /// <summary>
        /// The description "ScannerParms" sits on 1011, while the added name ScannerParms is its
        /// own value, 1083; likewise "qsf" sits on CFG_SURFACE_ENHANCED (121) while QSF is 1074.
        /// </summary>
        [Description("ScannerParms")]
        CFG_SCANPARMS = 1011,
        /// <summary>
        /// CFG_INCLINOMETER and CFG_HYGROCLIP, like CFG_FOCUS, CFG_SCANNER and CFG_GAP, carry no
        /// Description.
        /// </summary>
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
        /// From here the values come from TargetType, so a cast keeps the number:
        /// (ConfigType)TargetType.TGT_HOLE is CFG_HOLE (120) and CFG_TRIHEDRAL_110 is 14.
        /// </summary>
        [Description("Surface")]
        CFG_TARGET_SURFACE = TargetType.TGT_SURFACE,
        [Description("Toolingball")]
        CFG_TARGET_TOOLINGBALL = TargetType.TGT_TOOLING_BALL_SHINY,
        [Description("Retroreflective")]
        CFG_TARGET_RETROREFLECTOR = TargetType.TGT_RETROREFLECTOR,
        [Description("Metrology")]
        CFG_TARGET_METROLOGY = TargetType.TGT_METROLOGY,
        [Description("pseudovision")]
        CFG_TARGET_PSEUDOVISION = TargetType.TGT_PSEUDOVISION,
        [Description("Trihedral")]
        CFG_TRIHEDRAL_110 = TargetType.TGT_TRIHEDRAL_110,
        [Description("Mirror")]
        CFG_MINUS_90_EL_MIRROR = TargetType.TGT_MINUS_90_EL_MIRROR,
        [Description("Reference")]
        CFG_REFERENCE_ARM = TargetType.TGT_REFERENCE_ARM,
        [Description("OtherLO")]
        CFG_SURFACE_OTHER_LO = TargetType.TGT_SURFACE_OTHER_LO,
        [Description("SurfacepatchTarget")]
        CFG_SURFACE_PATCH = TargetType.TGT_SURFACE_PATCH,
        [Description("SVI")]
        CFG_SURFACE_VECTOR_INTERSECTION = TargetType.TGT_SURFACE_VECTOR_INTERSECTION,

        [Description("edge")]
        CFG_FIND_EDGE = TargetType.TGT_FIND_EDGE,
        [Description("hole")]
        CFG_HOLE = TargetType.TGT_HOLE,
        [Description("qsf")]
        CFG_SURFACE_ENHANCED = TargetType.TGT_SURFACE_ENHANCED,
        [Description("Stare")]
        CFG_SURFACE_STARE = TargetType.TGT_SURFACE_STARE,
        /// <summary>
        /// CFG_SPIRAL takes TGT_SPIRALSCAN (303) and Spiral equals it; the added name SpiralScan is
        /// a separate value, 1092.
        /// </summary>
        [Description("Spiral Scan")]
        CFG_SPIRAL = TargetType.TGT_SPIRALSCAN,
        [Description("Section Cut")]
        CFG_SECTION_CUT = TargetType.TGT_SECTION_CUT,
        [Description("Surfaceff")]
        CFG_SURFACE_FIND_FOCUS = TargetType.TGT_SURFACE_FIND_FOCUS,
        [Description("edgesearch")]
        CFG_EDGE_SEARCH = TargetType.TGT_EDGE_SEARCH,
        [Description("ToolingballFF")]
        CFG_TB_FIND_FOCUS = TargetType.TGT_TB_FIND_FOCUS,
        [Description("Tooling Ball (Defocused)")]
        CFG_TB_DEFOCUS = TargetType.TGT_TB_DEFOCUS,
        CFG_GAP = TargetType.TGT_GAP,
        [Description("wscan")]
        CFG_WSCAN = TargetType.TGT_WSCAN,
        [Description("Tape")]
        CFG_TAPE = TargetType.TGT_TAPE,
        [Description("Track")]
        CFG_TRACK = TargetType.TGT_TRACK,
        [Description("Scanlines")]
        CFG_SCANLINES = TargetType.TGT_SCANLINES,
        [Description("Spiral Move")]
        CFG_SPIRAL_MOVE = TargetType.TGT_SPIRAL,
        [Description("fastmetrology")]
        CFG_FAST_METROLOGY = TargetType.TGT_FAST_METROLOGY,
        [Description("PVI")]
        CFG_PLANE_VECTOR_INTERSECTION = TargetType.TGT_PLANE_VECTOR_INTERSECTION,
        [Description("Sphere Fit")]
        CFG_SPHERE_FIT = TargetType.TGT_SPHERE_FIT,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        AdviseStatusCached = 1022,
        /// <summary>
        /// The added names continue from 1022 in declaration order; 1035 to 1037, 1043, 1066, 1078,
        /// 1079 and 1096 fall where alias names sit and have no member of their own.
        /// </summary>
        Application = 1023,
        BallPlate = 1024,
        BasePositionNoAlignment = 1025,
        C7XX_COMPENSATION = 1026,
        CabinetParameter = 1027,
        CAL_ELEVATION_HOME = 1028,
        CalibrationArtifact = 1029,
        CameraMode = 1030,
        CameraOptions = 1031,
        CameraParameter = 1032,
        CameraUsbCal = 1033,
        CfgBasicFx = 1034,
        [Description("cameracal")]
        CirclePointingModelInformation = CFG_CAMERACAL,
        /// <summary>
        /// conf_apollo and CONFIG_TYPE_LINEARIZATION_MV300 equal 1008 and 1010 but, unlike
        /// DSPHelper and Linearization below, carry no Description.
        /// </summary>
        conf_apollo = CFG_DSPHELPER,
        CONFIG_TYPE_LINEARIZATION_MV300 = CFG_LINEARIZATION,
        ConfigCamParam = 1038,
        ConfigLaserParam = 1039,
        ConfigMotionHardware = 1040,
        ConfigPciParam = 1041,
        ConfigWrapperData = 1042,
        [Description("camera")]
        CTCS2500 = CFG_CAMERA,
        ctTrackerControl = 1044,
        DEBUG = 1045,
        Dynamics = 1046,
        EdgeTargeting = 1047,
        FastMetrologyTarget = 1048,
        FilterAdv = 1049,
        G3Linearization = 1050,
        GeometryOptions = 1051,
        HiResolutionScan = 1052,
        ICFG_DSP66 = 1053,
        InitConfig = 1054,
        INVERSE_CAL = 1055,
        LaserOptions = 1056,
        LaserRadar = 1057,
        LaserTrackerAdvise = 1058,
        LaserTrackerAlignment = 1059,
        LegacyXml = 1060,
        LinearizationOptions = 1061,
        Lines = 1062,
        LR2Host = 1063,
        LrRef = 1064,
        Machine = 1065,
        [Description("cameracal")]
        MCConfig = CFG_CAMERACAL,
        MCMTargetPositionDetection_OCP = 1067,
        Measure = 1068,
        MechDynParameter = 1069,
        MirrorReference = 1070,
        OCPEdgeSearch_OCP = 1071,
        PH2FEATURE = 1072,
        PVIEmbedded = 1073,
        QSF = 1074,
        QuickSurfaceFit = 1075,
        RefArmFiberLengths = 1076,
        RelativeSurfaceCheck = 1077,
        /// <summary>
        /// ScanCConfiguration, ScanMotionParams and Scanner all equal CFG_SCANNER (1017), while
        /// ScannerOptions, ScannerParms and Scanners are distinct values.
        /// </summary>
        ScanCConfiguration = CFG_SCANNER,
        ScanMotionParams = CFG_SCANNER,
        SCANNER_ATTRIBUTES = 1080,
        ScannerMotionControl = 1081,
        ScannerOptions = 1082,
        ScannerParms = 1083,
        ScannerPosition = 1084,
        Scanners = 1085,
        SigProc = 1086,
        SINGLE_SIGNAL_PROCESSING = 1087,
        SoftwareModuleConfig = 1088,
        SpecifyFieldProgrammableGateArray = 1089,
        SpecifyLaserMix = 1090,
        SphereVectors = 1091,
        SpiralScan = 1092,
        StareFixedPosition = 1093,
        StartupParameter = 1094,
        SVIEmbedded = 1095,
        Sys = CFG_WAVEFORM,
        TemperatureProbes = 1097,
        TheodoliteOptions = 1098,
        ToolingBallSS4 = 1099,
        ToolingBallSS4FF = 1100,
        UserPatternMetrologyInput = 1101,
        UserSettingsInput = 1102,
        UserStatisticsOutput = 1103,
        UtilityConfig = 1104,
        VideoCamera = 1105,
        WaveformDdcParms = 1106,
        WyoAizu = 1107,
        XmlPlayerTimeString = 1108,
        ZoomCalc = 1109,
        /// <summary>
        /// Camera, CameraCal and CameraCalibration repeat the Description of the member they equal,
        /// so a lookup by any of these names finds the same text.
        /// </summary>
        [Description("camera")]
        Camera = CFG_CAMERA,
        [Description("cameracal")]
        CameraCal = CFG_CAMERACAL,
        [Description("cameracal")]
        CameraCalibration = CFG_CAMERACAL,
        [Description("compensation")]
        CfgCompensation = CFG_COMPENSATION,
        [Description("Linearization")]
        CfgLinearization = CFG_LINEARIZATION,
        [Description("compensation")]
        Compensation = CFG_COMPENSATION,
        [Description("compensation")]
        CONFIG_TYPE_COMPENSATION = CFG_COMPENSATION,
        [Description("waveform")]
        CONFIG_TYPE_WAVEFORM = CFG_WAVEFORM,
        [Description("DdcParms")]
        DdcParms = CFG_DDCPARMS,
        [Description("diagnostics")]
        Diagnostic = CFG_ENVDIAGNOSTICS,
        [Description("diagnostics")]
        Diagnostics = CFG_ENVDIAGNOSTICS,
        [Description("DspParms")]
        DSP_PARMS = CFG_DSPPARMS,
        [Description("dsphelper")]
        DSPHelper = CFG_DSPHELPER,
        [Description("dsphelper")]
        DspHelper = CFG_DSPHELPER,
        [Description("DspParms")]
        DspParameters = CFG_DSPPARMS,
        [Description("DspParms")]
        DSPParms = CFG_DSPPARMS,
        [Description("DspParms")]
        DspParms = CFG_DSPPARMS,
        [Description("edge")]
        Edge = CFG_FIND_EDGE,
        [Description("edgesearch")]
        EdgeSearch = CFG_EDGE_SEARCH,
        [Description("environment")]
        Environment = CFG_ENVIRONMENT,
        [Description("fastmetrology")]
        FastMetrology = CFG_FAST_METROLOGY,
        /// <summary>
        /// Focus here is CFG_FOCUS (1016), a different value from TargetType.Focus (341).
        /// </summary>
        Focus = CFG_FOCUS,
        [Description("Gauging Engine")]
        GaugingEngine = CFG_GAUGINGENGINE,
        [Description("Gauging Engine")]
        gaugingEngine = CFG_GAUGINGENGINE,
        [Description("hole")]
        Hole = CFG_HOLE,
        [Description("hole")]
        Holes = CFG_HOLE,
        [Description("Linearization")]
        LINEARIZATION = CFG_LINEARIZATION,
        [Description("Linearization")]
        Linearization = CFG_LINEARIZATION,
        [Description("Metrology")]
        Metrology = CFG_TARGET_METROLOGY,
        [Description("Mirror")]
        Mirror = CFG_MINUS_90_EL_MIRROR,
        [Description("netserver")]
        NetServer = CFG_NETSERVER,
        [Description("OtherLO")]
        OtherLO = CFG_SURFACE_OTHER_LO,
        [Description("OtherLO")]
        OtherLocalOrigin = CFG_SURFACE_OTHER_LO,
        [Description("PVI")]
        PlaneVectorIntersection = CFG_PLANE_VECTOR_INTERSECTION,
        [Description("pseudovision")]
        PseudoVision = CFG_TARGET_PSEUDOVISION,
        [Description("pseudovision")]
        Pseudovision = CFG_TARGET_PSEUDOVISION,
        [Description("PVI")]
        PVI = CFG_PLANE_VECTOR_INTERSECTION,
        [Description("redlaser")]
        RedLaser = CFG_REDLASER_TASK,
        [Description("Reference")]
        RefArm = CFG_REFERENCE_ARM,
        [Description("Reference")]
        ReferenceArm = CFG_REFERENCE_ARM,
        [Description("Retroreflective")]
        RetroReflector = CFG_TARGET_RETROREFLECTOR,
        [Description("Retroreflective")]
        Retroreflector = CFG_TARGET_RETROREFLECTOR,
        [Description("Scanlines")]
        ScanLines = CFG_SCANLINES,
        Scanner = CFG_SCANNER,
        [Description("Section Cut")]
        SectionCut = CFG_SECTION_CUT,
        [Description("Sphere Fit")]
        SphereFit = CFG_SPHERE_FIT,
        [Description("Spiral Scan")]
        Spiral = CFG_SPIRAL,
        [Description("Stare")]
        Stare = CFG_SURFACE_STARE,
        [Description("Supervisor")]
        Supervisor = CFG_SUPERVISOR,
        [Description("Surface")]
        Surface = CFG_TARGET_SURFACE,
        [Description("qsf")]
        SurfaceEnhanced = CFG_SURFACE_ENHANCED,
        [Description("Surfaceff")]
        SurfaceFF = CFG_SURFACE_FIND_FOCUS,
        [Description("SurfacepatchTarget")]
        SurfacePatch = CFG_SURFACE_PATCH,
        [Description("SVI")]
        SVI = CFG_SURFACE_VECTOR_INTERSECTION,
        [Description("Tape")]
        Tape = CFG_TAPE,
        [Description("Target Task")]
        Target = CFG_TARGET_TASK,
        [Description("Toolingball")]
        ToolingBall = CFG_TARGET_TOOLINGBALL,
        [Description("Tooling Ball (Defocused)")]
        ToolingBallDefocus = CFG_TB_DEFOCUS,
        [Description("ToolingballFF")]
        TOOLINGBALLFF = CFG_TB_FIND_FOCUS,
        [Description("ToolingballFF")]
        ToolingBallFF = CFG_TB_FIND_FOCUS,
        [Description("ToolingballFF")]
        ToolingballFindFocus = CFG_TB_FIND_FOCUS,
        [Description("Track")]
        Track = CFG_TRACK,
        [Description("Trihedral")]
        TRIHEDRAL = CFG_TRIHEDRAL_110,
        [Description("Trihedral")]
        Trihedral = CFG_TRIHEDRAL_110,
        /// <summary>
        /// Unknown is CFG_UNKNOWN (-1); default(ConfigType) is 0, which no name here covers.
        /// </summary>
        Unknown = CFG_UNKNOWN,
        [Description("camera_usb")]
        USBCamera = CFG_CAMERAUSB,
        [Description("waveform")]
        WAVEFORM = CFG_WAVEFORM,
        [Description("waveform")]
        Waveform = CFG_WAVEFORM,
        [Description("wscan")]
        WScan = CFG_WSCAN,
        [Description("wscan")]
        Wscan = CFG_WSCAN,
    }

    /// <summary>
    /// SIG_LO1 to SIG_LO6 are 0 to 5, and SIG_3125 and SIG_6125 are -1 and -2. Their _ON forms are
    /// 7 and 6, so the order flips between the two pairs: SIG_6125_ON (6) is below SIG_3125_ON (7).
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

    /// <summary>
    /// SIG_1, SIG_2 and SIG_REF are 0, 1 and 2; Signal1 and Reference equal the first and last, and
    /// SIG_2 has no alias.
    /// </summary>
    internal enum SignalType
    {
        SIG_1 = 0,
        SIG_2 = 1,
        SIG_REF = 2,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        Reference = SIG_REF,
        Signal1 = SIG_1,
    }

    /// <summary>
    /// Flags with one bit per fan group, 1, 2, 4, 8 and 16, so values combine with |:
    /// SingleColumnFan | DualMceBdFans is 18. All is the union, 31, and ToString of 31 gives "All"
    /// because an exact named match wins. RangeBd equals 8 with the same Range Board description,
    /// while All has none.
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
        DualMceBdFans = 16,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        All = SingleIoaCameraFan | SingleColumnFan | SingleIntHeatsinkFan | DualRangeBdFans | DualMceBdFans,
        [Description("Range Board")]
        RangeBd = DualRangeBdFans,
    }
}
