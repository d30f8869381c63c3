using System;

namespace AlbeNex.LR.API
{
    #region General

    /// <summary>
    /// Enum defining the scanner types.
    /// </summary>
    public enum ScannerType
    {
        /// <summary>
        /// Scanner not defined.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// MV-200 model scanner.
        /// </summary>
        MV200 = 0,

        /// <summary>
        /// MV-200 model with 60m option scanner.
        /// </summary>
        MV200_60M = 1,

        /// <summary>
        /// MV-250 model scanner.
        /// </summary>
        MV250 = 2,

        /// <summary>
        /// MV-330 model scanner.
        /// </summary>
        MV330 = 3,

        /// <summary>
        /// MV-350 model scanner.
        /// </summary>
        MV350 = 4,

        /// <summary>
        /// MV-331 model scanner.
        /// </summary>
        MV331 = 5,

        /// <summary>
        /// MV-351 model scanner.
        /// </summary>
        MV351 = 6,

        /// <summary>
        /// MV-430 model scanner.
        /// </summary>
        MV430 = 7,

        /// <summary>
        /// MV-450 model scanner.
        /// </summary>
        MV450 = 8,

        // The further names the SDK spells: MV300 and NONE have the core's values (the two enums
        // convert by value); the others are scanners the core does not name.
        MV300 = 86,
        NONE = Unknown,
        TESTSCANNER = 136,
        MV330Y35 = 137,
        VANTAGE = 138,
        VANTAGE_LASER = 139,
        SIXD = 140,
        T20 = 141,
        T30 = 142,
        T50 = 143,
        LUT30 = 144,
        LUT50 = 145,
        AB1 = 146,
        LUT130 = 147,
    }

    /// <summary>
    /// Enum defining the scanner's states.
    /// </summary>
    public enum ScannerState
    {
        /// <summary>
        /// Unknown state.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The scanner is disconnected.
        /// </summary>
        Disconnected = 1,

        /// <summary>
        /// The scanner is initializing.
        /// </summary>
        Initializing = 2,

        /// <summary>
        /// The scanner is available.
        /// </summary>
        Available = 3,

        /// <summary>
        /// The scanner is busy.
        /// </summary>
        Busy = 4,
    }

    /// <summary>
    /// Enumeration defining notifications warning levels.
    /// </summary>
    public enum NotificationWarningLevel
    {
        /// <summary>
        /// General information.
        /// </summary>
        GeneralInfo = 0,

        /// <summary>
        /// General warning.
        /// </summary>
        GeneralWarning = 1,

        /// <summary>
        /// General severe warning.
        /// </summary>
        GeneralSevere = 2,

        /// <summary>
        /// Automation warning.
        /// </summary>
        AutomationWarning = 3,

        /// <summary>
        /// Automation fatal warning.
        /// </summary>
        AutomationFatal = 4,
    }

    /// <summary>
    /// Interaction mode.
    /// </summary>
    public enum UserInteractionMode
    {
        /// <summary>
        /// Operator, with maximum information.
        /// </summary>
        Operator = 0,

        /// <summary>
        /// Automation, minimum information.
        /// </summary>
        Automation = 1,

        // The core's further modes (same values), and the name the connect logic uses for Operator.
        DeviceManager = 2,
        FeatureManager = 3,
        TargetManager = 4,
        None = Operator,
    }

    /// <summary>
    /// Enumeration defining firmware release types.
    /// </summary>
    public enum FirmwareReleaseType
    {
        /// <summary>
        /// The release type is Alpha.
        /// </summary>
        Alpha = -1,

        /// <summary>
        /// The release type is Beta.
        /// </summary>
        Beta = 0,

        /// <summary>
        /// The release type is Release.
        /// </summary>
        Release = 1,

        /// <summary>
        /// The release type is Hot fix.
        /// </summary>
        HotFix = 2,

        /// <summary>
        /// The release type is special.
        /// </summary>
        Special = 3,
    }

    /// <summary>
    /// Enum defining the hardware capabilities.
    /// </summary>
    [Flags]
    public enum HardwareCapabilities
    {
        /// <summary>
        /// SVI point grouping capability.
        /// </summary>
        SVIGrouping = 0x00000001,

        /// <summary>
        /// HCP level 5 with target grid capability (with scanning engine license).
        /// </summary>
        ScanningEngineLicense = 0x00000002,

        /// <summary>
        /// High speed capability (MV3XX scanner).
        /// </summary>
        HighSpeedMV3XXScanner = 0x00000004,

        /// <summary>
        /// Gauging engine capability.
        /// </summary>
        GaugingEngine = 0x00000008,

        /// <summary>
        /// MCM database capability.
        /// </summary>
        MCMDatabase = 0x00000010,

        /// <summary>
        /// Network video capability.
        /// </summary>
        NetworkVideo = 0x00000020,

        /// <summary>
        /// Internal accelerometer present.
        /// </summary>
        InternalAccelerometerPresent = 0x0040,

        /// <summary>
        /// Vibration analysis.
        /// </summary>
        VibrationAnalysis = 0x0080,

        /// <summary>
        /// AFDT HID detected.
        /// </summary>
        InstantaneousDopplerCorrection = 0x0100,

        /// <summary>
        /// GE partial scan requires HCP5.16.3 and we can check that hardware has it. 
        /// </summary>
        GEPartialScanProgress = 0x0200,

        // The names LRHardwareInfo gives these capabilities.
        HighSpeedScanning = HighSpeedMV3XXScanner,
        ScanningSVI = ScanningEngineLicense,
        GaugingSVI = GaugingEngine,
        Accelerometer = InternalAccelerometerPresent,
        G4PlusEnhanced = 0x0400,
    }

    /// <summary>
    /// Enum defining the tests that are returned in the advise status.
    /// </summary>
    public enum AdviseStatusTest
    {
        /// <summary>
        /// Self-test.
        /// </summary>
        SelfTest = 1,

        /// <summary>
        /// Flip test.
        /// </summary>
        FlipTest = 2,

        /// <summary>
        /// LO separation adjustment.
        /// </summary>
        LOSeparationAdjustment = 3,

        /// <summary>
        /// Device name.
        /// </summary>
        DeviceName = 4,

        /// <summary>
        /// Calibration interval test.
        /// </summary>
        Calibration = 5,

        /// <summary>
        /// Daily linearization.
        /// </summary>
        Linearization = 6,

        /// <summary>
        /// Laser filter condition changed.
        /// </summary>
        FilterCondition = 7
    }

    /// <summary>
    /// Enum defining the status state that is returned in the <c>AdviseStatusState.</c>
    /// </summary>
    public enum AdviseStatusState
    {
        /// <summary>
        /// No test.
        /// </summary>
        TestNotApplicable = -1,

        /// <summary>
        /// Unknown test.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Test is Okay.
        /// </summary>
        OK = 1,

        /// <summary>
        /// Test has warning.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Test has a critical error.
        /// </summary>
        Serious = 3,
    }

    /// <summary>
    /// This Bit Field is USB commfail and aDisconnectMask is used to disconnect LR
    /// from Front End hardware (motors scanner).  
    /// </summary>
    [Flags]
    public enum KeyboardHookFlags
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Beam steering
        /// </summary>
        BeamSteering = 0x02,

        /// <summary>
        /// Active focus.
        /// </summary>
        ActiveFocus = 0x04,

        /// <summary>
        /// Auto focus.
        /// </summary>
        AutoFocus = 0x08,

        /// <summary>
        /// Version info.
        /// </summary>
        VersionInfo = 0x10,

        /// <summary>
        /// All
        /// </summary>
        All = 0x1F
    }

    #endregion

    #region Environment

    /// <summary>
    /// Enum describing the unit types.
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// Unknown type.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// No unit.
        /// </summary>
        Unitless = 0,

        /// <summary>
        /// Linear unit type (meters, feet...).
        /// </summary>
        Linear = 1,

        /// <summary>
        /// Angular unit type (radian, degree...).
        /// </summary>
        Angular = 2,

        /// <summary>
        /// Temperature unit type (Celsius, Fahrenheit...)
        /// </summary>
        Temperature = 3,

        /// <summary>
        /// Pressure unit type (inHg, mmHg...).
        /// </summary>
        Pressure = 4,

        /// <summary>
        /// Humidity unit type (%).
        /// </summary>
        Humidity = 5,

        /// <summary>
        /// Voltage unit type (volts...).
        /// </summary>
        Voltage = 6,

        /// <summary>
        /// Frequency unit type (MHz...).
        /// </summary>
        Frequency = 7,

        /// <summary>
        /// Acceleration unit type (g...).
        /// </summary>
        Acceleration = 8,
    }

    /// <summary>
    /// Unit value.
    /// </summary>
    public enum UnitValue
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Custom unit.
        /// </summary>
        Custom = 1,

        /// <summary>
        /// Micron.
        /// </summary>
        Microns = 102,

        /// <summary>
        /// Centimeters.
        /// </summary>
        Centimeters = 103,

        /// <summary>
        /// Millimeters.
        /// </summary>
        Millimeters = 104,

        /// <summary>
        /// Meters.
        /// </summary>
        Meters = 105,

        /// <summary>
        /// Inches.
        /// </summary>
        Inches = 106,

        /// <summary>
        /// Feet.
        /// </summary>
        Feet = 107,

        /// <summary>
        /// Yards.
        /// </summary>
        Yards = 108,

        /// <summary>
        /// Microradians.
        /// </summary>
        Microradians = 201,

        /// <summary>
        /// Radians.
        /// </summary>
        Radians = 202,

        /// <summary>
        /// Arcseconds.
        /// </summary>
        ArcSeconds = 203,

        /// <summary>
        /// Degrees.
        /// </summary>
        Degrees = 204,

        /// <summary>
        /// mmHg.
        /// </summary>
        MmHg = 301,

        /// <summary>
        /// inHg.
        /// </summary>
        InHg = 302,

        /// <summary>
        /// mBar.
        /// </summary>
        Mbar = 303,

        /// <summary>
        /// Pascal.
        /// </summary>
        Pascal = 304,

        /// <summary>
        /// Fahrenheit.
        /// </summary>
        Fahrenheit = 401,

        /// <summary>
        /// Celsius.
        /// </summary>
        Celsius = 402,

        /// <summary>
        /// Kelvin.
        /// </summary>
        Kelvin = 403,

        /// <summary>
        /// Volts.
        /// </summary>
        Volts = 501,

        /// <summary>
        /// Percent.
        /// </summary>
        Percent = 601,

        /// <summary>
        /// Megahertz.
        /// </summary>
        MHz = 701,
    }

    /// <summary>
    /// Environment sensors type.
    /// </summary>
    public enum EnvironmentSensor
    {
        /// <summary>
        /// The environment sensor does not exist.
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Air pressure (uses first sensor that responds).
        /// </summary>
        AirPressure,

        /// <summary>
        /// Temperature air (uses master on MCU2 if available else first).
        /// </summary>
        TemperatureAir,

        /// <summary>
        /// Laser head temperature.
        /// </summary>
        TemperatureHead,

        /// <summary>
        /// MCU1 inner oven temperature.
        /// </summary>
        TemperatureLOOven,

        /// <summary>
        /// Hygro-thermal sensor humidity.
        /// </summary>
        Humidity,

        /// <summary>
        /// Inclination sensor pitch.
        /// </summary>
        InclinationPitch,

        /// <summary>
        /// Inclination sensor roll.
        /// </summary>
        InclinationRoll,

        /// <summary>
        /// MCU1 outer oven temperature.
        /// </summary>
        TemperatureOuterOven,

        /// <summary>
        /// Infra-red laser photo diode power.
        /// </summary>
        IRLaserPD,

        /// <summary>
        /// Fiber laser TEC current.
        /// </summary>
        FiberLaserCurrent,

        /// <summary>
        /// Infra-red laser TEC current.
        /// </summary>
        IRLaserCurrent,

        /// <summary>
        /// Infra-red laser TEC temperature.
        /// </summary>
        IRLaserTEC,

        /// <summary>
        /// MCU1 inner oven thermo electric cooler temperature.
        /// </summary>
        InnerOvenTEC,

        /// <summary>
        /// MCU1 outer oven thermo electric cooler temperature.
        /// </summary>
        OuterOvenTEC,

        /// <summary>
        /// Fiber laser photo diode power.
        /// </summary>
        FiberLaserPD,

        /// <summary>
        /// External analog channel 0.
        /// </summary>
        ExternalProbe1 = 16, ExternalProbe2, ExternalProbe3, ExternalProbe4, ExternalProbe5, ExternalProbe6,
        /// <summary>
        /// These members continue one after another from ExternalProbe1 = 16, so ExternalProbe16 is
        /// 31 and HygroClipConnected, which follows, is 32.
        /// </summary>
        ExternalProbe7, ExternalProbe8, ExternalProbe9, ExternalProbe10, ExternalProbe11, ExternalProbe12,
        /// <summary>
        /// HygroClipConnected takes the next value, 32, because it has no explicit value.
        /// </summary>
        ExternalProbe13, ExternalProbe14, ExternalProbe15, ExternalProbe16,

        /// <summary>
        /// Hygro-thermal sensor connected.
        /// </summary>
        HygroClipConnected,

        /// <summary>
        /// MCU2 inner oven temperature.
        /// </summary>
        TemperatureLOOven2 = 101,

        /// <summary>
        /// MCU2 outer oven temperature.
        /// </summary>
        TemperatureOuterOven2 = 103,

        /// <summary>
        /// Fiber laser 1 bottom plane Temperature.
        /// </summary>
        TemperatureLaser1Bottom,

        /// <summary>
        /// Fiber laser 1 top plane Temperature.
        /// </summary>
        TemperatureLaser1Air,

        /// <summary>
        /// Fiber laser 2 bottom plane Temperature.
        /// </summary>
        TemperatureLaser2Bottom,

        /// <summary>
        /// Fiber laser 2 top plane Temperature.
        /// </summary>
        TemperatureLaser2Air,

        /// <summary>
        /// Infra-red laser PD1 power.
        /// </summary>
        IRLaserPD1,

        /// <summary>
        /// Infra-red laser PD2 power.
        /// </summary>
        IRLaserPD2,

        /// <summary>
        /// Infra-red laser 1 temperature.
        /// </summary>
        IRLaserTEC1,

        /// <summary>
        /// Infra-red laser 1 power supply temperature.
        /// </summary>
        IRLaserTEC_EX1 = 111,

        /// <summary>
        /// Infra-red laser 2 temperature.
        /// </summary>
        IRLaserTEC2 = 112,

        /// <summary>
        /// Infra-red laser 2 power supply temperature.
        /// </summary>
        IRLaserTEC_EX2,

        /// <summary>
        ///  Infra-red laser 1 current.
        /// </summary>
        IRLaserCurrent1,

        /// <summary>
        ///  Infra-red laser 2 current.
        /// </summary>
        IRLaserCurrent2,

        /// <summary>
        /// Inner oven pressure.
        /// </summary>
        PressureInnerOven,

        /// <summary>
        /// Inner oven Humidity.
        /// </summary>
        HumidityInnerOven,

        /// <summary>
        /// Temperature of the range microcontroller 1.
        /// </summary>
        TemperatureRangeBoardDigital,

        /// <summary>
        /// Temperature of the range microcontroller 2.
        /// </summary>
        TemperatureRangeBoardAnalog,

        /// <summary>
        /// Inner oven pressure voltage.
        /// </summary>
        InnerOvenPressureVoltage,

        /// <summary>
        /// Inner oven humidity voltage.
        /// </summary>
        InnerOvenHumidityVoltage,

        /// <summary>
        /// Air pressure voltage.
        /// </summary>
        AirPressureVoltage,

        /// <summary>
        /// Air temperature voltage.
        /// </summary>
        TemperatureAirVoltage,

        /// <summary>
        /// Humidity voltage.
        /// </summary>
        HumidityVoltage,

        /// <summary>
        /// Red laser power.
        /// </summary>
        RedLaserPower,

        /// <summary>
        /// Azimuth motor temperature.
        /// </summary>
        AzimuthMotor,

        /// <summary>
        /// Elevation motor temperature.
        /// </summary>
        ElevationMotor,

        /// <summary>
        /// Focus stage motor temperature.
        /// </summary>
        FocusStageMotor,

        /// <summary>
        /// Extra analog voltage on <c>EMtest</c> for monitoring 32-105 laser 1 sensor.
        /// </summary>
        ExtraVoltage1 = 129,

        /// <summary>
        /// IrLaser1TecSense control loop.
        /// </summary>
        IrLaser1TecSense = 130,

        /// <summary>
        /// IrLaser2TecSense control loop.
        /// </summary>
        IrLaser2TecSense = 131,

        /// <summary>
        /// IRLB board temp sensor.
        /// </summary>
        IrLaserBoardTemp = 132,

        /// <summary>
        /// Internal analog channel 0.
        /// </summary>
        InternalProbe1 = 133, InternalProbe2, InternalProbe3, InternalProbe4, InternalProbe5, InternalProbe6,
        /// <summary>
        /// InternalProbe1 = 133 through InternalProbe7 = 139 fill the range up to the explicit
        /// AccelerometerX = 140. Adding a probe here would give it 140 and duplicate
        /// AccelerometerX.
        /// </summary>
        InternalProbe7,

        /// <summary>
        /// U80 onboard accelerometer X axis.
        /// </summary>
        AccelerometerX = 140,

        /// <summary>
        /// U80 onboard accelerometer Y axis.
        /// </summary>
        AccelerometerY = 141,

        /// <summary>
        /// U80 onboard accelerometer z axis.
        /// </summary>
        AccelerometerZ = 142,

        /// <summary>
        /// U80 onboard accelerometer total angle.
        /// </summary>
        AccelerometerAngle = 143,

        /// <summary>
        /// Keeps track of linearity of Fiber Lasers based on range collection quality.
        /// </summary>
        LaserLinearity = 203,

        /// <summary>
        /// Keeps track of linearity of Fiber Lasers based on range collection quality.
        /// </summary>
        LaserMaxLinearity = 204,

        // The names LREnvironmentData groups by their time stamp: the first two name sensors above,
        // the others are sensors of the probes, vibration and linearity groups the core does not name.
        AirTemperature = TemperatureAir,
        RelativeHumidity = Humidity,
        ReflectorTemperature = 10000,
        ProbeAirTemperature = 10001,
        AirTurbulence = 10002,
        ProbeAirPressure = 10003,
        ProbeRelativeHumdity = 10004,
        VibrationMagnitude = 10005,
        VibrationMaximum = 10006,
        VibrationFrequency = 10007,
        VibrationStandardDeviation = 10008,
        VibrationTracking = 10009,
        VibrationMaxypr = 10010,
        VibrationMaxx = 10011,
        VibrationMaxy = 10012,
        RangeOffset = 10013,
        RangeSlope = 10014,
    }

    /// <summary>
    /// Enum defining the laser type.
    /// </summary>
    public enum LaserType
    {
        /// <summary>
        /// Infra-red laser.
        /// </summary>
        IR = 0,

        /// <summary>
        /// Red laser.
        /// </summary>
        Red = 1,
    }

    #endregion

    #region LRError

    /// <summary>
    /// Enum defining the API error codes.
    /// </summary>
    public enum LRError
    {
        /// <summary>No error.</summary>
        None = -10000,

        /// <summary>Could not communicate with the scanner.</summary>
        NoConnection = -10001,

        /// <summary>Unknown error.</summary>
        Unknown = -10002,

        /// <summary>Scanner is busy.</summary>
        DeviceBusy = -10003,

        /// <summary>A measurement is active.</summary>
        GroupStarted = -10004,

        /// <summary>Communication had a problem sending or receiving data.</summary>
        NoGroup = -10005,

        /// <summary>Writing to the socket resulted in an error.</summary>
        WriteSocket = -10006,

        /// <summary>Reading from the socket resulted in an error.</summary>
        ReadSocket = -10007,

        /// <summary>A parameter value was invalid.</summary>
        InvalidArg = -10008,

        /// <summary>An operation timed out.</summary>
        Timeout = -10009,

        /// <summary>Another client is currently controlling the server.</summary>
        HostInUse = -10010,

        /// <summary>The remote host could not be found.</summary>
        HostNotFound = -10011,

        /// <summary>Communication between the controller's processors couldn't be established properly.</summary>
        DspCommFailed = -10012,

        /// <summary>No head cameras connected.</summary>
        NoCamera = -10013,

        /// <summary>Communication error with the motion controller occurred.</summary>
        TaskCommFailed = -10014,

        /// <summary>Not supported by this motion controller</summary>
        NotSupported = -10015,

        /// <summary>The API was stopped mid-operation</summary>
        Stopped = -10016,

        /// <summary>There is a hardware problem. Please contact support.</summary>
        DspHardware = -10017,

        /// <summary>Could not find scanner configuration file.</summary>
        CfgNotFound = -10018,

        /// <summary>Internal codes do not match.</summary>
        UnkownEventType = -10019,

        /// <summary>Internal small special cause</summary>
        Internal = -10020,

        /// <summary>AutoFocus exceeded 360 degrees in any pathway</summary>
        NoFocus = -10021,

        /// <summary>Unexpected condition when attempting to connect to scanner</summary>
        NoScanner = -10022,

        /// <summary>There is no space left to save some necessary files in this hard drive</summary>
        DiskSpaceFull = -10023,

        /// <summary>The file required to execute path is broken</summary>
        BadMotionFile = -10024,

        /// <summary>Position is not linear. Fiber laser linearity doesn't meet user settings.</summary>
        LinExceedsThreshold = -10025,

        /// <summary>The hardware fiber laser collection parameters don't comply with user tolerances</summary>
        MotionFileStreamFailed = -10026,

        /// <summary>The hardware timestamping collection parameters don't comply with user tolerances</summary>
        PositionStreamFailed = -10027,

        // API general errors

        /// <summary>Feature not licensed.</summary>
        FeatureNotLicensed = -20000,

        /// <summary>Feature not available.</summary>
        FeatureNotAvailable = -20001,

        // Shiny tooling ball errors

        /// <summary>Failure occurred during tooling ball target.</summary>
        ShinyToolingBallFail = -1,

        /// <summary>Error returned if the algorithm was not able to find a proper candidate to locate the Tooling Ball.</summary>
        ShinyToolingBallNoCandidate = 1,

        /// <summary>Within the localization range there was only one point above the minimum tracking intensity.</summary>
        ShinyToolingBallLowIntensity = 2,

        /// <summary>The center elevation is out of boundaries.</summary>
        ShinyToolingBallBadCenterEl = 3,

        /// <summary>The center azimuth is out of boundaries.</summary>
        ShinyToolingBallBadCenterAz = 4,

        /// <summary>The algorithm has been stopped.</summary>
        ShinyToolingBallStopped = 5,

        /// <summary>The elevation standard deviation required has not been achieved.</summary>
        ShinyToolingBallBadFit1 = 6,

        /// <summary>The azimuth standard deviation required has not been achieved.</summary>
        ShinyToolingBallBadFit2 = 7,

        /// <summary>The rho fit tolerance has not been achieved..</summary>
        ShinyToolingBallBadFit3 = 8,

        /// <summary>The center error after the fit is higher than the defined.</summary>
        ShinyToolingBallBadFit4 = 9,

        /// <summary>The point spread after refinement is too large.</summary>
        ShinyToolingBallTooFew20Db = 10,

        /// <summary>An anomaly was found during the SviBoundaryRotLocate.</summary>
        ShinyToolingBallInvertedPeak = 12,

        /// <summary>The maximum value allowed during the SviBoundaryScan is too large (See setting <c>[SetMaxScanDim]</c>).</summary>
        ShinyToolingBallBadRangeStd = 13,

        /// <summary>The maximum time allowed during the SviBoundaryScan has been reached.</summary>
        ShinyToolingBallSpiralTimeout = 14,

        /// <summary>The maximum time allowed during the K coarse refinement has been reached.</summary>
        ShinyToolingBallWScanTimeout = 15,

        /// <summary>A hardware configuration problem was found.</summary>
        ShinyToolingBallHardwareError = 16,

        /// <summary>The mirrors are not in steady state.</summary>
        ShinyToolingBallAngSteadyState = 17,

        /// <summary>The maximum azimuth standard deviation specified has not been met.</summary>
        ShinyToolingBallBadAzStd = 18,

        /// <summary>The maximum elevation standard deviation specified has not been met.</summary>
        ShinyToolingBallBadElStd = 19,

        // Matte Tooling Ball Error Codes

        /// <summary>Hardware was not found.</summary>
        MatteSphereHardware = -16,

        /// <summary>User settings are not reasonable, e.g. (Half Aperture * TargetSidr^2) (S.I. units m^3).</summary>
        MatteSphereUserSettings = -15,

        /// <summary>Stability of normal direction during fit is not good enough.</summary>
        MatteSphereNormalDir = -14,

        /// <summary>User pattern is not reasonable, e.g. xpitch*pointspread &lt; xMin.</summary>
        MatteSphereUserPattern = -13,

        /// <summary>Operation was stopped.</summary>
        MatteSphereStopped = -12,

        /// <summary>Operation was not completed in specified time limit.</summary>
        MatteSphereTimeout = -11,

        /// <summary>Average filter value didn't reach its sublimit.</summary>
        MatteSphereFilter = -10,

        /// <summary>Fit tolerance was not achieved within up to 3 scanning attempts (if auto scan is used).</summary>
        MatteSphereFitTolerance = -9,

        /// <summary>Need to relax the criterion using <c>[SetPointSpread, fErrSigMax ]</c>.</summary>
        MatteSpherePointSpread = -8,

        /// <summary>Scan dimensions exceeded maximum (see setting <c>[SetMaxScanDim]</c>).</summary>
        MatteSphereMaxScan = -7,

        /// <summary>Amount of data collected exceeds buffer.</summary>
        MatteSphereCollectBuffer = -6,

        /// <summary>Generic error.</summary>
        MatteSphereLsf = -5
    }

    #endregion

    /// <summary>
    /// ShinyTB is 0 and MatteTB is 1 by declaration order, so reordering them changes stored or
    /// compared values.
    /// </summary>
    internal enum LRRobotQuickCalTargetType
    {
        /// <summary>
        /// Target type association: Boundary scan
        /// </summary>
        ShinyTB,

        /// <summary>
        /// Target type association: Spiral scan
        /// </summary>
        MatteTB
    }

    /// <summary>
    /// Internal contract holding only the target type for the quick calibration settings.
    /// </summary>
    internal interface ILRRobotQuickCalSettings
    {
        /// <summary>
        /// The property can be both read and written through this interface.
        /// </summary>
        LRRobotQuickCalTargetType TargetType { 
            get; 
            set; 
        }
    }
}
