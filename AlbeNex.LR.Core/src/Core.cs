using System;
using System.ComponentModel;

namespace AlbeNex.LR.Core
{
    /// <summary>
    /// This enum defines the messages that the C# client will be sending
    /// </summary>
    internal enum ClrCode
    {
        /// <summary>
        /// Command has completed w/o error
        /// </summary>
        CLR_COMPLETE = 256,

        /// <summary>
        /// Establish connection with TB [out: server, in: possible error]
        /// </summary>
        CLR_COMPLETE_CONNECT = 4353,

        /// <summary>
        /// Focus the laser [out: x, y, out: error]
        /// </summary>
        CLR_COMPLETE_FOCUS = 4354,

        /// <summary>
        /// Force set the range and intensity limits [in: range low, range high, intensity threshold ]
        /// </summary>
        CLR_COMPLETE_SETFOCUSLIMITS = 4355,

        /// <summary>
        /// Move the spindle/elevation [in: distance to move, in: type (abs/rel), in: axis, out: x, out: y, out: z, out] <para></para>
        /// </summary>
        CLR_COMPLETE_SETPOSITION = 4356,

        /// <summary>
        /// Measure from the current spindle location [out: target info]
        /// </summary>
        CLR_COMPLETE_MEASFROMCURLOC = 4357,

        /// <summary>
        /// Measure the nominal location in the scene [out: target info]
        /// </summary>
        CLR_COMPLETE_MEASFROMNOM = 4358,

        /// <summary>
        /// Perform a client spiral scan
        /// </summary>
        CLR_COMPLETE_SCAN = 4359,

        /// <summary>
        /// Force abort of any task
        /// </summary>
        CLR_COMPLETE_STOP = 4360,

        /// <summary>
        /// Set the red laser on or off [in: intensity level]
        /// </summary>
        CLR_COMPLETE_SETREDLASERMODE = 4361,

        /// <summary>
        /// Initiate system self-test
        /// </summary>
        CLR_COMPLETE_SELFTEST = 4362,

        /// <summary>
        /// Retrieve the current spindle position
        /// </summary>
        CLR_COMPLETE_GETPOSITION = 4364,

        /// <summary>
        /// Get the current focus limit settings
        /// </summary>
        CLR_COMPLETE_GETFOCUSLIMITS = 4365,

        /// <summary>
        /// Get the current red laser setting
        /// </summary>
        CLR_COMPLETE_GETREDLASERMODE = 4366,

        /// <summary>
        /// Begin a tentative group of measurements to be executed as one
        /// </summary>
        CLR_COMPLETE_STARTGROUP = 4367,

        /// <summary>
        /// Perform a tentative group; output: error, optional measurement data
        /// </summary>
        CLR_COMPLETE_ENDGROUP = 4368,

        /// <summary>
        /// Move spindle [in: vector, out: error]
        /// </summary>
        CLR_COMPLETE_MOVE = 4369,

        /// <summary>
        /// Move spindle to location [in: x, y, z, out: error]
        /// </summary>
        CLR_COMPLETE_MOVETO = 4370,

        /// <summary>
        /// Get the OEM temperature sensor reading [out: temp, out error]
        /// </summary>
        CLR_COMPLETE_GETTEMPERATURE = 4374,

        /// <summary>
        /// Get the OEM pressure sensor reading [out: pressure, out error]
        /// </summary>
        CLR_COMPLETE_GETPRESSURE = 4375,

        /// <summary>
        /// System group messages [out: error]
        /// </summary>
        CLR_COMPLETE_GROUP = 4380,

        /// <summary>
        /// Get the compensation settings [out: compensation]
        /// </summary>
        CLR_COMPLETE_GETCOMPENSATIONS = 4381,

        /// <summary>
        /// Set the compensation settings [in: compensation]
        /// </summary>
        CLR_COMPLETE_SETCOMPENSATIONS = 4382,

        /// <summary>
        /// Get a sensor model configuration [in: cfg id, out: cfg info]
        /// </summary>
        CLR_COMPLETE_GETCONFIG = 4383,

        /// <summary>
        /// Set a sensor model configuration [in: cfg id, in: cfg info, out: error]
        /// </summary>
        CLR_COMPLETE_SETCONFIG = 4384,

        /// <summary>
        /// Set the zoom level [out: error]
        /// </summary>
        CLR_COMPLETE_ZOOM = 4385,

        /// <summary>
        /// Move spindle exactly specified increments [in: x,y,z, spindle acc/dec, out: error]
        /// </summary>
        CLR_COMPLETE_MOVEINCREMENT = 4386,

        /// <summary>
        /// Set the power level of the laser [in: power level, out: error]
        /// </summary>
        CLR_COMPLETE_SETLASERINTENSITY = 4387,

        /// <summary>
        /// Get the power level of the laser [out: power level, out: error]
        /// </summary>
        CLR_COMPLETE_GETLASERINTENSITY = 4388,

        /// <summary>
        /// Completes the refarm pattern has been executed for the specified operation
        /// </summary>
        CLR_COMPLETE_REFARM_STARTED = 4389,

        /// <summary>
        /// Completes the refarm has been completed for the specified operation
        /// </summary>
        CLR_COMPLETE_REFARM_COMPLETED = 4390,

        /// <summary>
        /// Completes the mirror has been measured
        /// </summary>
        CLR_COMPLETE_MIRROR_MEASUREMENT = 4391,

        /// <summary>
        /// Completes the self-test delta constants
        /// </summary>
        CLR_COMPLETE_SELFTEST_CONSTANTS = 4392,

        /// <summary>
        /// Send a developer command to the embedded server [in/out: command specific]
        /// </summary>
        CLR_COMPLETE_DEVELOPER = 4393,
        /// <summary>
        /// These values are set explicitly because they are the message numbers the instrument
        /// protocol exchanges. Renumbering or reordering a member changes what is sent and how a
        /// reply is matched. The sequence is not contiguous: it goes from 4393 to 4400, and from
        /// 4408 to 4417. In hex these steps are 0x1129 to 0x1130 and 0x1138 to 0x1141, so check a
        /// new code against the existing values rather than taking the next decimal number.
        /// </summary>
        CLR_COMPLETE_GET_ENVIRONMENT = 4400,
        /// <summary>
        /// The get/set pairs here and below sit on adjacent values, with the getter first: quick
        /// compensation 4401/4402, range calibration 4404/4405 and autofocus 4406/4407.
        /// </summary>
        CLR_COMPLETE_GET_QUICKCOMP_VALS = 4401,
        CLR_COMPLETE_SET_QUICKCOMP_VALS = 4402,
        /// <summary>
        /// No matching getter is defined in this enum for this setter.
        /// </summary>
        CLR_COMPLETE_SET_SELFTEST_VALS = 4403,
        CLR_COMPLETE_GET_RANGECAL_VALS = 4404,
        CLR_COMPLETE_SET_RANGECAL_VALS = 4405,
        CLR_COMPLETE_GET_AUTOFOCUS_VALS = 4406,
        CLR_COMPLETE_SET_AUTOFOCUS_VALS = 4407,
        /// <summary>
        /// 4408 is also the value of CLR_COMPLETE_MOTION_DATA_COLLECTION further down.
        /// </summary>
        CLR_COMPLETE_UPDATE_DYNAMIC_DATA = 4408,

        /// <summary>
        /// Completes the scan section cut. data points are pt1.x, pt1.y, pt1.z, pt1.return, pt2.x, pt2.y, pt2.z, pt2.return, etc.
        /// </summary>
        CLR_COMPLETE_SECTION_CUT = 4417,

        /// <summary>
        /// Get a list of the known sensor models [out: cfg list]
        /// </summary>
        CLR_COMPLETE_GETCONFIGIDS = 4418,
        /// <summary>
        /// No summary is given for these two codes. They still take part in the protocol, so keep
        /// their values unchanged.
        /// </summary>
        CLR_COMPLETE_SETAMP = 4419,
        /// <summary>
        /// CLR_COMPLETE_HOME_AXIS (4499) is the single-axis counterpart.
        /// </summary>
        CLR_COMPLETE_HOME = 4420,

        /// <summary>
        /// Retrieve version information from subsystems
        /// </summary>
        CLR_COMPLETE_GET_VERSION = 4421,

        /// <summary>
        /// Set the laser output wavefrom - low-level
        /// </summary>
        CLR_COMPLETE_SET_WAVEFORM = 4422,

        /// <summary>
        /// Set the laser timing values - low-level
        /// </summary>
        CLR_COMPLETE_SET_TIMING = 4423,

        /// <summary>
        /// Set the time to distance slope - low-level
        /// </summary>
        CLR_COMPLETE_SET_DDC = 4424,
        /// <summary>
        /// These read back the low-level settings written by CLR_COMPLETE_SET_WAVEFORM,
        /// CLR_COMPLETE_SET_TIMING and CLR_COMPLETE_SET_DDC (4422 to 4424). The numbering then
        /// jumps from 4425 to 4432 (0x1149 to 0x1150), so 4426 to 4431 are unused here.
        /// </summary>
        CLR_COMPLETE_GET_WAVEFORM = 4425,
        CLR_COMPLETE_GET_TIMING = 4432,
        CLR_COMPLETE_GET_DDC = 4433,
        CLR_COMPLETE_PROXY_TIMER = 4434,
        /// <summary>
        /// Camera focus and zoom each have a set/get pair on adjacent values, with the setter
        /// first. This is the reverse of the getter-first order used at 4401 to 4407.
        /// </summary>
        CLR_COMPLETE_SET_CAMERA_FOCUS = 4435,
        CLR_COMPLETE_GET_CAMERA_FOCUS = 4436,
        CLR_COMPLETE_SET_CAMERA_ZOOM = 4437,
        CLR_COMPLETE_GET_CAMERA_ZOOM = 4438,

        /// <summary>
        /// Send camera control to a library build
        /// </summary>
        CLR_COMPLETE_SET_CAMERA_CONTROL = 4439,
        /// <summary>
        /// This is the full compensation setter, alongside the quick compensation pair at
        /// 4401/4402. No full compensation getter is defined in this enum.
        /// </summary>
        CLR_COMPLETE_SET_FULLCOMP_VALS = 4440,
        /// <summary>
        /// The focus stage getter is 4441, and its setter skips ahead to 4448 (0x1141 to 0x1148).
        /// </summary>
        CLR_COMPLETE_GET_FOCUS_STAGE = 4441,
        CLR_COMPLETE_SET_FOCUS_STAGE = 4448,
        /// <summary>
        /// This is a separate scan code from CLR_COMPLETE_SCAN (4359) and CLR_COMPLETE_CONICAL_SCAN
        /// (4459).
        /// </summary>
        CLR_COMPLETE_SCAN_METROLOGY = 4449,

        /// <summary>
        /// Complete - Linearization
        /// </summary>
        CLR_COMPLETE_LINEARIZATION = 4450,

        /// <summary>
        /// Complete - Power down   
        /// </summary>
        CLR_COMPLETE_POWERDOWN = 4451,

        /// <summary>
        /// Complete - Invalidate Xform
        /// </summary>
        CLR_COMPLETE_INVALIDATE_XFORM = 4452,

        /// <summary>
        /// Complete - Get Xform Validation
        /// </summary>
        CLR_COMPLETE_GET_XFORM_VALID = 4453,

        /// <summary>
        /// Complete - Retrieve file from embedded
        /// </summary>
        CLR_COMPLETE_CLIENT_SEND_FILE = 4455,

        /// <summary>
        /// Complete - Next file/chunk from embedded
        /// </summary>
        CLR_COMPLETE_CLIENT_SEND_NEXT = 4456,

        /// <summary>
        /// Complete - Send file to embedded
        /// </summary>
        CLR_COMPLETE_CLIENT_RCV_FILE = 4457,

        /// <summary>
        /// Complete - Next chunk to embedded
        /// </summary>
        CLR_COMPLETE_CLIENT_RCV_NEXT = 4458,

        /// <summary>
        /// Complete - Conecial scan command
        /// </summary>
        CLR_COMPLETE_CONICAL_SCAN = 4459,

        /// <summary>
        /// Complete - Get Event details
        /// </summary>
        CLR_COMPLETE_GET_EVENTS = 4460,

        /// <summary>
        /// Complete - Get software rev info
        /// </summary>
        CLR_COMPLETE_GET_SW_REVS = 4461,

        /// <summary>
        /// Complete - Install package
        /// </summary>
        CLR_COMPLETE_INSTALL_PACKAGE = 4462,

        /// <summary>
        /// Complete - Create a temp directory
        /// </summary>
        CLR_COMPLETE_REMOTE_CREATE_TEMP_PATH = 4463,

        /// <summary>
        /// Complete - Remote file copy
        /// </summary>
        CLR_COMPLETE_REMOTE_FILE_COPY = 4464,

        /// <summary>
        /// Complete - Set the sig-proc params
        /// </summary>
        CLR_COMPLETE_SET_SIG_PROC = 4465,

        /// <summary>
        /// Complete - Restart the system
        /// </summary>
        CLR_COMPLETE_RESTART = 4466,

        /// <summary>
        /// Complete - Remote directory create
        /// </summary>
        CLR_COMPLETE_REMOTE_CREATE_PATH = 4467,

        /// <summary>
        /// Complete - Generate spot reflectivity
        /// </summary>
        CLR_COMPLETE_GENERATE_SR = 4468,

        /// <summary>
        /// Complete - Set active focus mode
        /// </summary>
        CLR_COMPLETE_SET_ACTIVE_FOCUS = 4469,

        /// <summary>
        /// Complete - Get external probes information
        /// </summary>
        CLR_COMPLETE_GET_EXTPROBES = 4470,

        /// <summary>
        /// Complete - System Shutdown
        /// </summary>
        CLR_COMPLETE_SHUTDOWN = 4471,

        /// <summary>
        /// Complete - Enable or Disable Red Focusing
        /// </summary>
        CLR_COMPLETE_ENABLEREDFOCUS = 4472,

        /// <summary>
        /// Complete - Get scanner configuration information
        /// </summary>
        CLR_COMPLETE_GET_SCANNER_INFO = 4473,

        /// <summary>
        /// Complete - Set Camera AF Ranges
        /// </summary>
        CLR_COMPLETE_SET_CAMERA_AUTOFOCUS = 4474,

        /// <summary>
        /// Complete - Set Focus Stacking Parameters
        /// </summary>
        CLR_COMPLETE_SET_FOCUS_STACKING = 4475,

        /// <summary>
        /// Complete - Get Focus Stacking Parameters
        /// </summary>
        CLR_COMPLETE_GET_FOCUS_STACKING = 4476,

        /// <summary>
        /// Disconnected (embedded)
        /// </summary>
        [Obsolete("This message type is only used within embedded", true)]
        CLR_COMPLETE_DISCONNECTED = 4477,

        /// <summary>
        /// Verify settings
        /// </summary>
        CLR_COMPLETE_VERIFY_SETTINGS = 4478,

        /// <summary>
        /// Get active focus mode
        /// </summary>
        CLR_COMPLETE_GET_ACTIVE_FOCUS = 4479,

        /// <summary>
        /// Set Motion Parameters
        /// </summary>
        CLR_COMPLETE_SET_MOTION_PARAM = 4480,

        /// <summary>
        /// Get Motion Parameters
        /// </summary>
        CLR_COMPLETE_GET_MOTION_PARAM = 4481,

        /// <summary>
        /// Override the Hygroclip
        /// </summary>
        CLR_COMPLETE_SET_OVERRIDE_HYGRO = 4482,
        /// <summary>
        /// The linearization codes are spread across several values: CLR_COMPLETE_LINEARIZATION is
        /// 4450, this one is 4483, and the matching notification is CLR_UPDATE_LINEARIZATION
        /// (4627).
        /// </summary>
        CLR_COMPLETE_AUTO_LINEARIZE = 4483,
        CLR_COMPLETE_MOTION_DATA_COLLECTION = 4408,
        /// <summary>
        /// After 4484 the completion codes resume at 4494, so 4485 to 4493 are not used in this
        /// enum.
        /// </summary>
        CLR_COMPLETE_EXECUTE_SCRIPT = 4484,

        /// <summary>
        /// Send file back to host from embedded
        /// </summary>
        CLR_COMPLETE_CLIENT_RECV_FILE = 4494,

        /// <summary>
        /// Begin streaming position data to host
        /// </summary>
        CLR_COMPLETE_START_POS_STREAM = 4495,

        /// <summary>
        /// Send the unit-based environment data
        /// </summary>
        CLR_COMPLETE_GET_GENERIC_ENVIRONMENT = 4496,

        /// <summary>
        /// Disconnect host from embedded
        /// </summary>
        CLR_COMPLETE_DISCONNECT = 4497,

        /// <summary>
        /// Get target hostname
        /// </summary>
        CLR_COMPLETE_GET_HOSTNAME = 4498,

        /// <summary>
        /// Home a single axis
        /// </summary>
        CLR_COMPLETE_HOME_AXIS = 4499,

        /// <summary>
        /// Read back the <see cref="HeadSeparation"/>
        /// </summary>
        CLR_COMPLETE_READ_HEAD_SEP = 4500,

        /// <summary>
        /// End streaming position data to host
        /// </summary>
        CLR_COMPLETE_STOP_POS_STREAM = 4501,

        /// <summary>
        /// JSON message to the embedded
        /// </summary>
        CLR_COMPLETE_JSON = 4502,

        /// <summary>
        /// Secure communication encapsulating node to the embedded
        /// </summary>
        CLR_COMPLETE_SECURE = 4503,

        /// <summary>
        /// Send a DB access message to the embedded
        /// </summary>
        CLR_COMPLETE_MCMDB = 4504,

        /// <summary>
        /// Send a camera control JSON message to the embedded
        /// </summary>
        CLR_COMPLETE_CAMERA_JSON = 4505,

        /// <summary>
        /// Get the current fan status on the embedded device if one is present
        /// </summary>
        CLR_COMPLETE_GET_FAN_STATUS = 4506,

        /// <summary>
        /// Set the speed of the fan on the embedded device
        /// </summary>
        CLR_COMPLETE_SET_FAN_STATUS = 4507,
        /// <summary>
        /// CLR_UPDATE is 512 (0x200), while the individual notifications start at 4609 (0x1201).
        /// This mirrors CLR_COMPLETE at 256 (0x100) and the completions starting at 4353 (0x1101).
        /// The two families therefore never share a value with each other. One exception to
        /// uniqueness exists among the completions themselves: 4408 is used twice, as shown above.
        /// </summary>
        CLR_UPDATE = 512,
        /// <summary>
        /// These three notification values are unrelated to the ClrError codes. DEVICEBUSY (-10003)
        /// is an error value, whereas CLR_UPDATE_BUSY is a message type.
        /// </summary>
        CLR_UPDATE_BUSY = 4609,
        CLR_UPDATE_AVAILABLE = 4610,
        /// <summary>
        /// CLR_UPDATE_DISCONNECTED (4612) is marked Obsolete with error set to true. Any reference
        /// to it in this assembly fails to compile, so the value is kept reserved but is not usable
        /// by name.
        /// </summary>
        CLR_UPDATE_CONNECTED = 4611,

        /// <summary>
        /// Disconnected (embedded)
        /// </summary>
        [Obsolete("This message type is only used within embedded", true)]
        CLR_UPDATE_DISCONNECTED = 4612,
        /// <summary>
        /// From here on the notifications are numbered one apart, 4613 to 4648 with no gaps.
        /// Inserting a member with an explicit value in the middle would collide with an existing
        /// member.
        /// </summary>
        CLR_UPDATE_POSITION = 4613,
        CLR_UPDATE_SCAN = 4614,
        CLR_UPDATE_STARTED = 4615,
        CLR_UPDATE_TARGET = 4616,
        CLR_UPDATE_GROUP = 4617,
        /// <summary>
        /// These are the notification forms of the values requested by CLR_COMPLETE_GETTEMPERATURE
        /// (4374) and CLR_COMPLETE_GETPRESSURE (4375).
        /// </summary>
        CLR_UPDATE_TEMPERATURE = 4618,
        CLR_UPDATE_PRESSURE = 4619,
        /// <summary>
        /// Each of these two pairs reports opposite states of the same condition. Grouping follows
        /// CLR_COMPLETE_STARTGROUP and CLR_COMPLETE_ENDGROUP, and moving follows the spindle move
        /// commands.
        /// </summary>
        CLR_UPDATE_GROUPING = 4620,
        CLR_UPDATE_NOTGROUPING = 4621,
        CLR_UPDATE_MOVING = 4622,
        CLR_UPDATE_NOTMOVING = 4623,
        CLR_UPDATE_DEBUGMSG = 4624,
        CLR_UPDATE_CHART = 4625,
        /// <summary>
        /// This is the per-step counterpart of CLR_COMPLETE_MIRROR_MEASUREMENT (4391).
        /// </summary>
        CLR_UPDATE_MIRROR_MEASUREMENT_N = 4626,
        CLR_UPDATE_LINEARIZATION = 4627,
        CLR_UPDATE_ENV_EVENT = 4628,
        CLR_UPDATE_EVENT = 4629,
        /// <summary>
        /// This notification pairs with CLR_COMPLETE_SET_SIG_PROC (4465).
        /// </summary>
        CLR_UPDATE_SIG_PROC = 4630,
        CLR_UPDATE_STARE = 4631,
        /// <summary>
        /// This notification pairs with CLR_COMPLETE_GENERATE_SR (4468).
        /// </summary>
        CLR_UPDATE_GENERATE_SR = 4632,
        /// <summary>
        /// This is the older environment notification. CLR_UPDATE_GENERIC_ENVIRONMENT (4644)
        /// carries the unit-based form described by ClrEnvironment and ClrEnvironmentUnit.
        /// </summary>
        CLR_UPDATE_ENVIRONMENT = 4633,
        /// <summary>
        /// This notification pairs with CLR_COMPLETE_GET_EXTPROBES (4470). The probe readings
        /// themselves are identified by ClrEnvironment.ExternalProbe1 to ExternalProbe16.
        /// </summary>
        CLR_UPDATE_EXTPROBES = 4634,
        CLR_UPDATE_ENVDIAGMONITOR = 4635,
        CLR_UPDATE_STOP = 4636,
        CLR_UPDATE_STATUS = 4637,
        CLR_UPDATE_TEXT = 4638,
        /// <summary>
        /// This notification relates to the error ClrError.DISK_SPACE_FULL (-10023), but it is a
        /// separate value in a separate enum.
        /// </summary>
        CLR_UPDATE_DISKFULL = 4639,
        CLR_UPDATE_AF_WARNING = 4640,
        CLR_UPDATE_AF_LIMITS_WARNING = 4641,
        CLR_UPDATE_HW_STATE = 4642,
        /// <summary>
        /// These messages arrive between CLR_COMPLETE_START_POS_STREAM (4495) and
        /// CLR_COMPLETE_STOP_POS_STREAM (4501). A failed stream is reported as
        /// ClrError.POSITION_STREAM_FAILED.
        /// </summary>
        CLR_UPDATE_POS_STREAM = 4643,

        /// <summary>
        /// Send the unit-based environment data (new version)
        /// </summary>
        CLR_UPDATE_GENERIC_ENVIRONMENT = 4644,

        /// <summary>
        /// Send a generic notification - JSON Response
        /// </summary>
        CLR_UPDATE_JSON = 4645,

        /// <summary>
        /// Send a generic data notification
        /// </summary>
        CLR_UPDATE_MCMDB = 4646,

        /// <summary>
        /// Doppler acceleration data - should have same ID as other stream
        /// </summary>
        CLR_UPDATE_DOPPLER_ACC_STREAM = 4647,
        /// <summary>
        /// This notification pairs with CLR_COMPLETE_GET_FAN_STATUS and CLR_COMPLETE_SET_FAN_STATUS
        /// (4506/4507).
        /// </summary>
        CLR_UPDATE_FAN_STATUS = 4648,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        Abort_Event = 4649,
        AbortCode = 4650,
        AbortSpectralRadiometerPreviewing = 4651,
        AddProbe = 4652,
        AERComplete = 4653,
        AUTOFOCUS = 4654,
        AutoFocusLimitExceeded = 4655,
        AveragingGet = 4656,
        AveragingSet = 4657,
        CameraAutoFocusGetEnabled = 4658,
        CameraFocusV6Point6 = 4659,
        CameraZoomV6Point6 = 4660,
        CLEAN_GLASS = 4661,
        CLEAR = 4662,
        CLR_MEASURE_DOPPLER_ACCELERATION = 4663,
        ClrAlign = 4664,
        ClrCameraSetZoomFactor = 4665,
        ClrDopplerAccelerationStreamData = CLR_UPDATE_DOPPLER_ACC_STREAM,
        ClrEmbeddedDiskSpace = 4667,
        ClrEnableRedLaserFocus = 4668,
        ClrEnvironmentSensors = 4669,
        ClrExtProbeData = 4670,
        ClrFocusStageHomeAction = 4671,
        ClrFocusStageLateralMove = 4672,
        ClrFocusStageMove = 4673,
        ClrGenerateSystemReport = 4674,
        ClrGenericJson = CLR_COMPLETE_MCMDB,
        ClrGenericJsonEx = 4676,
        ClrGetEnvironment2 = 4677,
        ClrGetLensConfiguration = 4678,
        ClrGetPmac2LensConfiguration = 4679,
        ClrGetProbeCacheStatus = 4680,
        ClrGetSignalProcessing = 4681,
        ClrGoto = 4682,
        ClrLinearize = 4683,
        ClrMeasure = 4684,
        ClrMeasureSimple = 4685,
        ClrPositionStream = 4686,
        ClrReset = 4687,
        ClrScanData = 4688,
        ClrSetFilterReposition = 4689,
        ClrSetHostName = 4690,
        ClrSigProcParams = 4691,
        ClrSimpleFocusStageLateralMove = 4692,
        ClrSimpleScan = 4693,
        ClrSpectralRadiometerData = 4694,
        ClrStareScanData = 4695,
        ClrTxnSuccess = 4696,
        Confusion = 4697,
        ControlMeasureRRF = 4698,
        DisableAutoFocus = 4699,
        Discrepancy = 4700,
        DiskEvent = 4701,
        EnableAutoFocus = 4702,
        EnableLaserScanGet = 4703,
        EnableLaserScanSet = 4704,
        EnableSaveLaserPointsGet = 4705,
        EnableSaveLaserPointsSet = 4706,
        EnvironmentalData = 4707,
        EnvironmentalExtProbesData = 4708,
        EnvironmentExt = 4709,
        Err_None = 4710,
        ErrorCode = 4711,
        Event_Linearization = 4712,
        ExternalProbe1 = 4713,
        FullBallFlagEnabled = 4714,
        GEN_STEP_RESP = 4715,
        GET_FOCUS_MAXRANGE = 4716,
        GET_FOCUS_RANGE = 4717,
        Get_Metology_Image = 4718,
        GET_MOTION_FIRMWARE_VERSIONS = 4719,
        GET_MOTIONCONTROL_VERSION = 4720,
        GET_MOTIONSTATUS = 4721,
        GET_RED_LASER = 4722,
        GetCameraAutoFocus = 4723,
        GetCameraZoomFactor = 4724,
        GetCurrentFocusStageValue = 4725,
        GetEnvironmentSensors = 4726,
        GetLaserControlData = 4727,
        GetMotionData = 4728,
        HOME_SCANNER = 4729,
        HomeFocusStage = 4730,
        INITIALIZE_COMP = 4731,
        InvalidTarget = 4732,
        IsReady = 4733,
        JOG_MOTION_CREATE = 4734,
        Laser_IR_PedestalIsOn = 4735,
        LaserPointsSaveIsEnabledGet = 4736,
        LaserScanIsEnabledGet = 4737,
        LaserScanner = 4738,
        LaserScanner_Get = 4739,
        LaserScanner_Probe_GetData = 4740,
        LinearizationComplete = 4741,
        LoadMotionFile = 4742,
        LockLaserToTarget2 = 4743,
        MatchTemperature = 4744,
        MEASURE_RETROREFLECTOR = 4745,
        MeasureFeature = 4746,
        MeasurementComplete = 4747,
        MeasurementNoData = 4748,
        MeasurePt = 4749,
        MeasureState = 4750,
        MOTION_CONTROL_PARAMETERS_SAVE = 4751,
        MotionControlData = 4752,
        MotionControlFile = 4753,
        MotionControlParameters = 4754,
        MotionDataSet = 4755,
        MotionDataSetFromFile = 4756,
        MotionParamToCfg = 4757,
        MOVE_INCREMENTAL = 4758,
        Moving = 4759,
        Nil = 4760,
        NotForwarded_Stop = 4761,
        NullData = 4762,
        OnlineGetConfig = 4763,
        OnlineSetConfig = 4764,
        OutOfRange = 4765,
        PING = 4766,
        PING_COMP = 4767,
        POINT = 4768,
        PointLaserToTarget = 4769,
        QUERY_LINEAR = 4770,
        QuickLinearizationStart = 4771,
        ReconnectTracker = 4772,
        RESTART_COMP = 4773,
        RunAutofocus = 4774,
        SCAN_LINE = 4775,
        SCAN_POINT = 4776,
        SCANNER_SHUTDOWN = 4777,
        ScannerType = 4778,
        SearchForTarget = 4779,
        SELF_TEST_CONSTS = 4780,
        SendConfigIds = 4781,
        SendLaserIntensity = 4782,
        SessionFinalize = 4783,
        SessionInitialize = 4784,
        SessionReset = 4785,
        SET_MOTION_FILE = 4786,
        SET_RED_LASER = 4787,
        SetCameraTilt = 4788,
        SetCurrentFocusStageValue = 4789,
        SetSigProcParams = 4790,
        SetTargetType = 4791,
        SigProcTempMeasurements = 4792,
        StareScan = 4793,
        START_DEBUG = 4794,
        StartSpectralRadiometerPreviewing = 4795,
        Stationary = 4796,
        StopSpectralRadiometerPreviewing = 4797,
        TaskDone = 4798,
        TextLogFile_C2S = 4799,
        Tracking = 4800,
        TrackPosition = 4801,
        Unknown = 4802,
        UPDATE_MOTION_FIRMWARE = 4803,
        WaitFocus = 4804,
        WaitFocusComplete = 4805,
        XYZComplete = 4806,
        AmpSet = CLR_COMPLETE_SETAMP,
        AUTO_FOCUS = AUTOFOCUS,
        BeginGroup = CLR_COMPLETE_STARTGROUP,
        Camera_AutoFocus = CLR_COMPLETE_SET_CAMERA_AUTOFOCUS,
        Camera_Focus = CLR_COMPLETE_SET_CAMERA_FOCUS,
        Camera_FocusQuery = CLR_COMPLETE_GET_CAMERA_FOCUS,
        Camera_Zoom = CLR_COMPLETE_SET_CAMERA_ZOOM,
        Camera_ZoomFactor = ClrCameraSetZoomFactor,
        Camera_ZoomQuery = CLR_COMPLETE_GET_CAMERA_ZOOM,
        CameraEnableAutoFocusSet = CLR_COMPLETE_SET_CAMERA_AUTOFOCUS,
        CameraSetFocusGet = CLR_COMPLETE_GET_CAMERA_FOCUS,
        CameraSetFocusSet = CLR_COMPLETE_SET_CAMERA_FOCUS,
        CameraSetRedLaserFocusEnabledSet = ClrEnableRedLaserFocus,
        CameraSetZoomFactorSet = ClrCameraSetZoomFactor,
        CameraSetZoomGet = CLR_COMPLETE_GET_CAMERA_ZOOM,
        CameraSetZoomSet = CLR_COMPLETE_SET_CAMERA_ZOOM,
        CLR_HOME = CLR_COMPLETE_HOME,
        CLR_HOME_AXIS = CLR_COMPLETE_HOME_AXIS,
        CLR_HOSTNAME = CLR_COMPLETE_GET_HOSTNAME,
        CLR_LINEARIZATION = CLR_COMPLETE_LINEARIZATION,
        CLR_UPDATE_CAMERA_JSON = CLR_COMPLETE_CAMERA_JSON,
        ClrCameraGetFocus = CLR_COMPLETE_GET_CAMERA_FOCUS,
        ClrCameraGetZoom = CLR_COMPLETE_GET_CAMERA_ZOOM,
        ClrCameraJson = CLR_COMPLETE_CAMERA_JSON,
        ClrCameraSetFocus = CLR_COMPLETE_SET_CAMERA_FOCUS,
        ClrCameraSetZoom = CLR_COMPLETE_SET_CAMERA_ZOOM,
        ClrChart = CLR_UPDATE_CHART,
        ClrConfigure = CLR_COMPLETE_SETCONFIG,
        ClrGenerateSystemSnapshot = CLR_COMPLETE_GENERATE_SR,
        ClrGetAutoFocus = CLR_COMPLETE_SET_CAMERA_AUTOFOCUS,
        ClrGetConfiguration = CLR_COMPLETE_GETCONFIG,
        ClrGetEnvironment = CLR_COMPLETE_GET_ENVIRONMENT,
        ClrGetEnvironment2MC = CLR_UPDATE_ENVIRONMENT,
        ClrGetEnvironmentEx = CLR_COMPLETE_GET_GENERIC_ENVIRONMENT,
        ClrGetExternalProbes = CLR_COMPLETE_GET_EXTPROBES,
        ClrGetFanStatus = CLR_COMPLETE_GET_FAN_STATUS,
        ClrGetFocusLimits = CLR_COMPLETE_GETFOCUSLIMITS,
        ClrGetHardwareState = CLR_UPDATE_HW_STATE,
        ClrGetLaserIntensity = CLR_COMPLETE_GETLASERINTENSITY,
        ClrGetProbeList = CLR_COMPLETE_GETCONFIGIDS,
        ClrGetReadHeadSeparation = CLR_COMPLETE_READ_HEAD_SEP,
        ClrGetSensorPower = CLR_UPDATE_FAN_STATUS,
        ClrGetStatus = CLR_COMPLETE_GETPOSITION,
        ClrHome = CLR_COMPLETE_HOME,
        ClrJson = CLR_COMPLETE_JSON,
        ClrJsonEx = CLR_UPDATE_JSON,
        ClrLinearization = CLR_COMPLETE_LINEARIZATION,
        ClrLinearizeTargetDetector = CLR_UPDATE_LINEARIZATION,
        ClrMotion = GET_MOTIONSTATUS,
        ClrMotionControlVersion = GET_MOTIONCONTROL_VERSION,
        ClrMotionSaveFile = GET_MOTION_FIRMWARE_VERSIONS,
        ClrMove = CLR_COMPLETE_MOVE,
        ClrNull = CLR_UPDATE_POSITION,
        ClrScan = CLR_COMPLETE_SCAN,
        ClrScannerInfo = CLR_COMPLETE_GET_SCANNER_INFO,
        ClrSectionCut = CLR_COMPLETE_SECTION_CUT,
        ClrSecure = CLR_COMPLETE_SECURE,
        ClrSetFocusLimits = CLR_COMPLETE_SETFOCUSLIMITS,
        ClrSetLaserIntensity = CLR_COMPLETE_SETLASERINTENSITY,
        ClrSetSensorPower = CLR_COMPLETE_SET_FAN_STATUS,
        ClrText = CLR_UPDATE_TEXT,
        ClrVersion = CLR_COMPLETE_GET_VERSION,
        ClrWideFieldCameraGetEnv = CLR_UPDATE_GENERIC_ENVIRONMENT,
        Config_Get = CLR_COMPLETE_GETCONFIG,
        Config_Set = CLR_COMPLETE_SETCONFIG,
        ConfigIds = CLR_COMPLETE_GETCONFIGIDS,
        Configuration = CLR_COMPLETE_GETCONFIG,
        ConfigurationDefault = CLR_COMPLETE_SETCONFIG,
        ConfigurationGet = CLR_COMPLETE_GETCONFIG,
        ConfigurationIdsGet = CLR_COMPLETE_GETCONFIGIDS,
        ConfigurationSet = CLR_COMPLETE_SETCONFIG,
        Connect = CLR_COMPLETE_CONNECT,
        ConnectResp = CLR_COMPLETE_CONNECT,
        Disconnect = CLR_COMPLETE_DISCONNECT,
        DOPPLER_ACC_DATA_RESPONSE = CLR_UPDATE_DOPPLER_ACC_STREAM,
        DopplerAccelerationUpdate = CLR_UPDATE_DOPPLER_ACC_STREAM,
        DopplerScanAsync = ClrStareScanData,
        DopplerStreamingAccelerationAsync = ClrDopplerAccelerationStreamData,
        EmbeddedDiskSpace = ClrEmbeddedDiskSpace,
        ENABLE_CAMERA_AUTO_FOCUS = CLR_COMPLETE_SET_CAMERA_AUTOFOCUS,
        ENABLE_RED_LASER_FOCUS = ClrEnableRedLaserFocus,
        EnableRedLaserFocus = ClrEnableRedLaserFocus,
        EnableRedLaserFocusMode = ClrEnableRedLaserFocus,
        END_GROUP = CLR_COMPLETE_ENDGROUP,
        EndGroup = CLR_COMPLETE_ENDGROUP,
        EndMaintainTaskGroup = CLR_COMPLETE_ENDGROUP,
        Enviro_GetData = CLR_COMPLETE_GET_ENVIRONMENT,
        Environment = CLR_COMPLETE_GET_ENVIRONMENT,
        EnvironmentAsync = CLR_UPDATE_ENVIRONMENT,
        EnvironmentAsyncGeneric = CLR_UPDATE_GENERIC_ENVIRONMENT,
        EventTest = CLR_COMPLETE_GETCONFIGIDS,
        ExternalProbes = CLR_COMPLETE_GET_EXTPROBES,
        ExtProbeTemp = CLR_COMPLETE_GET_EXTPROBES,
        FanStatusAsync = CLR_UPDATE_FAN_STATUS,
        Focus = CLR_COMPLETE_FOCUS,
        FocusLimits = CLR_COMPLETE_GETFOCUSLIMITS,
        FocusPos = GetCurrentFocusStageValue,
        GenerateChart = CLR_UPDATE_CHART,
        GenerateSR = CLR_COMPLETE_GENERATE_SR,
        GET_CAMERA_FOCUS = CLR_COMPLETE_GET_CAMERA_FOCUS,
        GET_CAMERA_ZOOM = CLR_COMPLETE_GET_CAMERA_ZOOM,
        GET_CONFIG_IDS = CLR_COMPLETE_GETCONFIGIDS,
        GET_CONFIGURATION = CLR_COMPLETE_GETCONFIG,
        GET_ENV = CLR_COMPLETE_GET_ENVIRONMENT,
        GET_ENVIRONMENT = CLR_COMPLETE_GET_ENVIRONMENT,
        GET_EXT_PROBES = CLR_COMPLETE_GET_EXTPROBES,
        GET_FAN_STATUS = CLR_COMPLETE_GET_FAN_STATUS,
        GET_FOCUS = CLR_COMPLETE_GET_FOCUS_STAGE,
        GET_FOCUS_LIMITS = CLR_COMPLETE_GETFOCUSLIMITS,
        GET_HOSTNAME = CLR_COMPLETE_GET_HOSTNAME,
        GET_LASER_INTENSITY = CLR_COMPLETE_GETLASERINTENSITY,
        GET_LASER_VERSION = CLR_COMPLETE_GET_VERSION,
        GET_POSITION = CLR_COMPLETE_GETPOSITION,
        GET_SCANNER_INFO = CLR_COMPLETE_GET_SCANNER_INFO,
        GET_VERSION = CLR_COMPLETE_GET_SCANNER_INFO,
        GetActiveFocus = CLR_COMPLETE_GET_ACTIVE_FOCUS,
        GetCameraFocus = CLR_COMPLETE_GET_CAMERA_FOCUS,
        GetCameraZoom = CLR_COMPLETE_GET_CAMERA_ZOOM,
        GetConfigIds = CLR_COMPLETE_GETCONFIGIDS,
        GetConfiguration = CLR_COMPLETE_GETCONFIG,
        GetExtProbeData = CLR_COMPLETE_GET_EXTPROBES,
        GetFanStatus = CLR_COMPLETE_GET_FAN_STATUS,
        GetFocusLimits = CLR_COMPLETE_GETFOCUSLIMITS,
        GetFocusPos = CLR_COMPLETE_GET_FOCUS_STAGE,
        GetFocusStage = CLR_COMPLETE_GET_FOCUS_STAGE,
        GetFocusStageValue = CLR_COMPLETE_GET_FOCUS_STAGE,
        GetLinearization = QUERY_LINEAR,
        GetMotionControlVersion = GET_MOTIONCONTROL_VERSION,
        GetPosition = CLR_COMPLETE_GETPOSITION,
        GetScannerInfo = CLR_COMPLETE_GET_SCANNER_INFO,
        GetSimulatedMetData = MotionDataSet,
        GetTemperature = CLR_COMPLETE_GETTEMPERATURE,
        GetVersion = CLR_COMPLETE_GET_VERSION,
        Go = CLR_COMPLETE_MOVETO,
        GoSafe = CLR_COMPLETE_MOVEINCREMENT,
        GroupBegin = CLR_COMPLETE_STARTGROUP,
        GroupEnd = CLR_COMPLETE_ENDGROUP,
        HOME_AXIS = CLR_COMPLETE_HOME_AXIS,
        JSON_DATA = CLR_UPDATE_JSON,
        JSON_RESULT = CLR_UPDATE_JSON,
        LaserIntensity = CLR_COMPLETE_GETLASERINTENSITY,
        LaserIntensityGet = CLR_COMPLETE_GETLASERINTENSITY,
        LaserIntensitySet = CLR_COMPLETE_SETLASERINTENSITY,
        LinearityUpdate = CLR_UPDATE_LINEARIZATION,
        Linearization = CLR_COMPLETE_LINEARIZATION,
        LinearizationExt = QUERY_LINEAR,
        LinearizationGet = QUERY_LINEAR,
        LinearizationStart = ClrLinearize,
        LINEARIZE = ClrLinearize,
        Linearize = ClrLinearize,
        MEASURE = ClrMeasureSimple,
        Measure = ClrMeasure,
        MEASURE_ADV = MEASURE_RETROREFLECTOR,
        MeasureGeneric = ClrMeasure,
        MeasureTargetResult = ClrGenericJson,
        MOTION_CONTROL_CLR_VERSION_GET = GET_MOTIONCONTROL_VERSION,
        MotionControlVersion = GET_MOTIONCONTROL_VERSION,
        MotionFile = MotionDataSetFromFile,
        MotionParamGetVersion = GET_MOTIONCONTROL_VERSION,
        MotionSoftLimits = CLR_COMPLETE_SETFOCUSLIMITS,
        MountGet = CLR_COMPLETE_GETPOSITION,
        MountIncrement = CLR_COMPLETE_MOVEINCREMENT,
        MountSet = CLR_COMPLETE_MOVETO,
        MountToolChange = CLR_COMPLETE_SETPOSITION,
        MOV_FOCUS = ClrFocusStageLateralMove,
        MOVE = CLR_COMPLETE_MOVE,
        MoveFocusStage = SetCurrentFocusStageValue,
        MoveIncrement = CLR_COMPLETE_MOVEINCREMENT,
        MoveTo = CLR_COMPLETE_MOVETO,
        MULTIPLY_CAMERA_ZOOM_FACTOR = ClrCameraSetZoomFactor,
        PerformAlignmentCommand = ClrGenericJsonEx,
        PositionAsync = CLR_UPDATE_POSITION,
        PositionUpdate = CLR_UPDATE_POSITION,
        PrepareMetrology = CLR_COMPLETE_SCAN,
        PreparePseudoVision = ClrSimpleScan,
        PrepareSectionCut = CLR_COMPLETE_SECTION_CUT,
        QUERY_LINEAR_COMP = CLR_COMPLETE_LINEARIZATION,
        QuerySafe = CLR_COMPLETE_GETPOSITION,
        READ_ENV = ClrGetEnvironment2,
        READ_EXT_PROBES = CLR_COMPLETE_GET_EXTPROBES,
        READ_GENERIC_ENV = CLR_COMPLETE_GET_GENERIC_ENVIRONMENT,
        READ_HEAD_SEP = CLR_COMPLETE_READ_HEAD_SEP,
        REFRACTI_CORRECTION = ClrGetSignalProcessing,
        Scan = CLR_COMPLETE_SCAN,
        SCAN_METROLOGY = CLR_COMPLETE_SCAN,
        SCAN_PSEUDO_VISION = ClrSimpleScan,
        SCAN_SECTION_CUT = CLR_COMPLETE_SECTION_CUT,
        ScanData = ClrScanData,
        ScanDataAsync = ClrScanData,
        ScanSafe = ClrSimpleScan,
        ScanUpdate = CLR_UPDATE_SCAN,
        SectionCut = CLR_COMPLETE_SECTION_CUT,
        SET_AMP = CLR_COMPLETE_SETAMP,
        SET_CAMERA_FOCUS = CLR_COMPLETE_SET_CAMERA_FOCUS,
        SET_CAMERA_ZOOM = CLR_COMPLETE_SET_CAMERA_ZOOM,
        SET_CONFIGURATION = CLR_COMPLETE_SETCONFIG,
        SET_FAN_STATUS = CLR_COMPLETE_SET_FAN_STATUS,
        SET_FOCUS = ClrFocusStageMove,
        SET_FOCUS_LIMITS = CLR_COMPLETE_SETFOCUSLIMITS,
        SET_FOCUS_STAGE = CLR_COMPLETE_SET_FOCUS_STAGE,
        SET_LASER_INTENSITY = CLR_COMPLETE_SETLASERINTENSITY,
        SetActiveFocus = CLR_COMPLETE_SET_ACTIVE_FOCUS,
        SetAmp = CLR_COMPLETE_SETAMP,
        SetCameraAutoFocus = CLR_COMPLETE_SET_CAMERA_AUTOFOCUS,
        SetCameraFocus = CLR_COMPLETE_SET_CAMERA_FOCUS,
        SetCameraZoom = CLR_COMPLETE_SET_CAMERA_ZOOM,
        SetConfiguration = CLR_COMPLETE_SETCONFIG,
        SetFocusLimits = CLR_COMPLETE_SETFOCUSLIMITS,
        SetFocusPos = CLR_COMPLETE_SET_FOCUS_STAGE,
        SetFocusStage = CLR_COMPLETE_SET_FOCUS_STAGE,
        SetFocusStageValue = CLR_COMPLETE_SET_FOCUS_STAGE,
        SetPosition = CLR_COMPLETE_SETPOSITION,
        SetTurnTable = CLR_COMPLETE_SETPOSITION,
        SHUTDOWN = CLR_COMPLETE_SHUTDOWN,
        SigProc = CLR_UPDATE_SIG_PROC,
        SigProcExt = CLR_COMPLETE_SET_SIG_PROC,
        SigProcSet = CLR_COMPLETE_SET_SIG_PROC,
        StareUpdate = CLR_UPDATE_STARE,
        START_GROUP = CLR_COMPLETE_STARTGROUP,
        StartMaintainTaskGroup = CLR_COMPLETE_STARTGROUP,
        STOP = CLR_COMPLETE_STOP,
        Stop = CLR_COMPLETE_STOP,
        STOP_COMP = CLR_UPDATE_STOP,
        StopCommand = CLR_COMPLETE_STOP,
        StreamPosition = ClrPositionStream,
        Success = ClrTxnSuccess,
        TemperatureSensorInfoGet = CLR_COMPLETE_GET_SCANNER_INFO,
        Text = CLR_UPDATE_TEXT,
        TXN_CLR_TARGET_MEASURE = ClrStareScanData,
        TxnConnect = CLR_COMPLETE_CONNECT,
        UpdateConnected = CLR_UPDATE_CONNECTED,
        UpdateEnvironment = CLR_UPDATE_ENVIRONMENT,
        UpdateEnvironmentGeneric = CLR_UPDATE_GENERIC_ENVIRONMENT,
        UpdateFanStatus = CLR_UPDATE_FAN_STATUS,
        UpdateLinearization = CLR_UPDATE_LINEARIZATION,
        UpdateLinearizationValues = CLR_UPDATE_LINEARIZATION,
        Version = CLR_COMPLETE_GET_VERSION,
        VersionInfo = CLR_COMPLETE_GET_VERSION,
    }

    /// <summary>
    /// Unit derived from the <see cref="ClrEnvironment"/>
    /// </summary>
    internal enum ClrEnvironmentUnit
    {
        /// <summary>
        /// The values are implicit, from Unknown = 0 through Acceleration = 10. Unknown is
        /// therefore default(ClrEnvironmentUnit), which is what an unset field or a missing lookup
        /// reads as. No ClrEnvironment member is tagged with Unknown; Undefined uses Unitless.
        /// </summary>
        Unknown,
        /// <summary>
        /// Unitless is used for ClrEnvironment.Undefined and FilterStatus, so it can mean either
        /// "no reading" or a status code.
        /// </summary>
        Unitless,
        Pressure,
        Temperature,
        Humidity,
        Angle,
        /// <summary>
        /// Every voltage-tagged reading uses this unit, including raw motor readings and laser
        /// currents, so a Voltage tag does not mean the reading is a physical voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// Only ClrEnvironment.HygroClipConnected uses this unit.
        /// </summary>
        Boolean,
        /// <summary>
        /// The DateTime-tagged readings start at ClrEnvironment.DateTime = 200, separate from the
        /// sensor values below 200.
        /// </summary>
        DateTime,
        Frequency,
        /// <summary>
        /// Adding a member at the end keeps every existing value unchanged. Inserting one before it
        /// shifts all later values wherever a number rather than a name is stored.
        /// </summary>
        Acceleration,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        CenterWavelength = 11,
        CO2 = 12,
        Display = 13,
        IAQ = 14,
        Integer = 15,
        Length = 16,
        Meter = 17,
        Percent = 18,
        Temperature_Profile = 19,
        Temperature_UHigh = 20,
        Temperature_ULow = 21,
        Voc = 22,
        DATE = DateTime,
        Degrees_C = Temperature,
        g = Acceleration,
        kHz = Frequency,
        mBar = Pressure,
        Percent_RH = Humidity,
        Radians = Angle,
        Volts = Voltage,
    }

    /// <summary>
    /// Sensor axes and Environment types
    /// </summary>
    internal enum ClrEnvironment
    {
        /// <summary>
        /// Undefined
        /// </summary>
        [Description("EnvironmentUndefined")]
        [EnvironmentUnit(ClrEnvironmentUnit.Unitless)]
        Undefined = -1,

        /// <summary>
        /// Air Pressure PF or VF
        /// </summary>
        [Description("EnvironmentAirPressure")]
        [EnvironmentUnit(ClrEnvironmentUnit.Pressure)]
        AirPressure,

        /// <summary>
        /// Air temperature
        /// </summary>
        [Description("EnvironmentTemperatureAir")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureAir,

        /// <summary>
        /// Head temperature PF
        /// </summary>
        [Description("EnvironmentTemperatureHead")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureHead,

        /// <summary>
        /// Line Of Oriented Optics Assembly Oven Temperature               
        /// </summary>
        [Description("EnvironmentTemperatureLOOven")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureLOOven,

        /// <summary>
        /// Hygroclip humidity reading
        /// </summary>
        [Description("EnvironmentHumidity")]
        [EnvironmentUnit(ClrEnvironmentUnit.Humidity)]
        Humidity,

        /// <summary>
        /// Accelerometer angle Pitch sensor reading
        /// </summary>
        [Description("EnvironmentInclinationPitch")]
        [EnvironmentUnit(ClrEnvironmentUnit.Angle)]
        InclinationPitch,

        /// <summary>
        /// Accelerometer angle Roll sensor reading
        /// </summary>
        [Description("EnvironmentInclinationRoll")]
        [EnvironmentUnit(ClrEnvironmentUnit.Angle)]
        InclinationRoll,

        /// <summary>
        /// OEM temperature sensor reading
        /// </summary>
        [Description("EnvironmentTemperatureOuterOven")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureOuterOven,

        /// <summary>
        /// IR laser photodiode power level
        /// </summary>
        [Description("EnvironmentIRLaserPD")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserPD,

        /// <summary>
        /// Fiber laser current
        /// </summary>
        [Description("EnvironmentFiberLaserCurrent")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        FiberLaserCurrent,

        /// <summary>
        /// IR laser current
        /// </summary>
        [Description("EnvironmentIRLaserCurrent")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserCurrent,

        /// <summary>
        /// IR laser thermoelectric cooler
        /// </summary>
        [Description("EnvironmentIRLaserTEC")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserTEC,

        /// <summary>
        /// Inner oven temperature thermoelectric cooler
        /// </summary>
        [Description("EnvironmentInnerOvenTEC")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        InnerOvenTEC,

        /// <summary>
        /// Outer oven temperature thermoelectric cooler
        /// </summary>
        [Description("EnvironmentOuterOvenTEC")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        OuterOvenTEC,

        /// <summary>
        /// Fiber laser photodiode power level
        /// </summary>
        [Description("EnvironmentFiberLaserPD")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        FiberLaserPD,

        /// <summary>
        /// External Temperature Probe (#1)
        /// </summary>
        [Description("EnvironmentExternalProbe1")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe1 = 16,

        /// <summary>
        /// External Temperature Probe (#2)
        /// </summary>
        [Description("EnvironmentExternalProbe2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe2,

        /// <summary>
        /// External Temperature Probe (#3)
        /// </summary>
        [Description("EnvironmentExternalProbe3")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe3,

        /// <summary>
        /// External Temperature Probe (#4)
        /// </summary>
        [Description("EnvironmentExternalProbe4")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe4,

        /// <summary>
        /// External Temperature Probe (#5)
        /// </summary>
        [Description("EnvironmentExternalProbe5")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe5,

        /// <summary>
        /// External Temperature Probe (#6)
        /// </summary>
        [Description("EnvironmentExternalProbe6")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe6,

        /// <summary>
        /// External Temperature Probe (#7)
        /// </summary>
        [Description("EnvironmentExternalProbe7")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe7,

        /// <summary>
        /// External Temperature Probe (#8)
        /// </summary>
        [Description("EnvironmentExternalProbe8")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe8,

        /// <summary>
        /// External Temperature Probe (#9)
        /// </summary>
        [Description("EnvironmentExternalProbe9")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe9,

        /// <summary>
        /// External Temperature Probe (#10)
        /// </summary>
        [Description("EnvironmentExternalProbe10")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe10,

        /// <summary>
        /// External Temperature Probe (#11)
        /// </summary>
        [Description("EnvironmentExternalProbe11")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe11,

        /// <summary>
        /// External Temperature Probe (#12)
        /// </summary>
        [Description("EnvironmentExternalProbe12")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe12,

        /// <summary>
        /// External Temperature Probe (#13)
        /// </summary>
        [Description("EnvironmentExternalProbe13")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe13,

        /// <summary>
        /// External Temperature Probe (#14)
        /// </summary>
        [Description("EnvironmentExternalProbe14")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe14,

        /// <summary>
        /// External Temperature Probe (#15)
        /// </summary>
        [Description("EnvironmentExternalProbe15")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe15,

        /// <summary>
        /// External Temperature Probe (#16)
        /// </summary>
        [Description("EnvironmentExternalProbe16")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ExternalProbe16,

        /// <summary>
        /// Flag to indicate that the hygroclip is connected
        /// </summary>
        [Description("EnvironmentHygroClipConnected")]
        [EnvironmentUnit(ClrEnvironmentUnit.Boolean)]
        HygroClipConnected,

        /// <summary>
        /// Inner oven temperature sensor #2
        /// </summary>
        [Description("EnvironmentTemperatureLOOven2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureLOOven2 = 101,

        /// <summary>
        /// External oven temperature sensor #2
        /// </summary>
        [Description("EnvironmentTemperatureOuterOven2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureOuterOven2 = 103,

        /// <summary>
        /// Temperature at the bottom of laser #1
        /// </summary>
        [Description("EnvironmentTemperatureLaser1Bottom")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureLaser1Bottom,

        /// <summary>
        /// Temperature of the air in laser #1
        /// </summary>
        [Description("EnvironmentTemperatureLaser1Air")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureLaser1Air,

        /// <summary>
        /// Temperature at the bottom of laser #2
        /// </summary>
        [Description("EnvironmentTemperatureLaser2Bottom")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureLaser2Bottom,

        /// <summary>
        /// Temperature of the air in laser #2
        /// </summary>
        [Description("EnvironmentTemperatureLaser2Air")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureLaser2Air,

        /// <summary>
        /// IR laser #1 photodiode power level
        /// </summary>
        [Description("EnvironmentIRLaserPD1")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserPD1,

        /// <summary>
        /// IR laser #2 photodiode power level
        /// </summary>
        [Description("EnvironmentIRLaserPD2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserPD2,

        /// <summary>
        /// IR laser #1 thermoelectric cooler
        /// </summary>
        [Description("EnvironmentIRLaserTEC1")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserTEC1,

        /// <summary>
        /// External IR laser #1 thermoelectric cooler
        /// </summary>
        [Description("EnvironmentIRLaserTEC_EX1")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserTEC_EX1,

        /// <summary>
        /// IR laser #2 thermoelectric cooler
        /// </summary>
        [Description("EnvironmentIRLaserTEC2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserTEC2,

        /// <summary>
        /// External IR laser #2 thermoelectric cooler
        /// </summary>
        [Description("EnvironmentIRLaserTEC_EX2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserTEC_EX2,

        /// <summary>
        /// IR laser #1 power level
        /// </summary>
        [Description("EnvironmentIRLaserPower1")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserCurrent1,

        /// <summary>
        /// IR laser #2 power level
        /// </summary>
        [Description("EnvironmentIRLaserPower2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IRLaserCurrent2,

        /// <summary>
        /// Inner oven air pressure
        /// </summary>
        [Description("EnvironmentPressureInnerOven")]
        [EnvironmentUnit(ClrEnvironmentUnit.Pressure)]
        PressureInnerOven,

        /// <summary>
        /// Inner oven humidity
        /// </summary>
        [Description("EnvironmentHumidityInnerOven")]
        [EnvironmentUnit(ClrEnvironmentUnit.Humidity)]
        HumidityInnerOven,

        /// <summary>
        /// Temperature reported by the attached temperature sensor [digital board]
        /// </summary>
        [Description("EnvironmentTemperatureRangeBoardDigital")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureRangeBoardDigital,

        /// <summary>
        /// Temperature reported by the on-board sensor - analog board only
        /// </summary>
        [Description("EnvironmentTemperatureRangeBoardAnalog")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        TemperatureRangeBoardAnalog,

        /// <summary>
        /// Atmospheric Pressure Sensor in OEM Oven Raw voltage value
        /// </summary>
        [Description("EnvironmentInnerOvenPressureVoltage")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        InnerOvenPressureVoltage,

        /// <summary>
        /// Humidity Sensor in OEM Oven Raw voltage value
        /// </summary>
        [Description("EnvironmentInnerOvenHumidityVoltage")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        InnerOvenHumidityVoltage,

        /// <summary>
        /// Air pressure sensor raw (un-processed) voltage
        /// </summary>
        [Description("EnvironmentAirPressureVoltage")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        AirPressureVoltage,

        /// <summary>
        /// Temperature sensor (in air) raw (un-processed) voltage
        /// </summary>
        [Description("EnvironmentTemperatureAirVoltage")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        TemperatureAirVoltage,

        /// <summary>
        /// Humidity raw (un-processed) voltage
        /// </summary>
        [Description("EnvironmentHumidityVoltage")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        HumidityVoltage,

        /// <summary>
        /// Range board red/visible laser power on-board measurement
        /// </summary>
        [Description("EnvironmentRedLaserPower")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        RedLaserPower,

        /// <summary>
        /// Azimuth axis motor raw reading
        /// </summary>
        [Description("EnvironmentAzimuthMotor")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        AzimuthMotor,

        /// <summary>
        /// Elevation axis motor raw reading
        /// </summary>
        [Description("EnvironmentElevationMotor")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        ElevationMotor,

        /// <summary>
        /// V2 mechanical focus stage raw reading
        /// </summary>
        [Description("EnvironmentFocusStageMotor")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        FocusStageMotor,

        /// <summary>
        /// User definable voltage
        /// </summary>
        [Description("EnvironmentExtraVoltage1")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        ExtraVoltage1,

        /// <summary>
        /// Temperature IC located in the IR laser #1 head
        /// </summary>
        [Description("EnvironmentIrLaser1TecSense")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IrLaser1TecSense,

        /// <summary>
        /// Temperature IC located in the IR laser #2 head
        /// </summary>
        [Description("EnvironmentIrLaser2TecSense")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IrLaser2TecSense,

        /// <summary>
        /// Temperature controller board internal temp sensor
        /// </summary>
        [Description("EnvironmentIrLaserBoardTemp")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        IrLaserBoardTemp,

        /// <summary>
        /// Internal Temperature Probe #1 on V2 System
        /// </summary>
        [Description("EnvironmentInternalProbe1")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        InternalProbe1,

        /// <summary>
        /// Internal Temperature Probe #2 on V2 System
        /// </summary>
        [Description("EnvironmentInternalProbe2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        InternalProbe2,

        /// <summary>
        /// Internal Temperature Probe #3 on V2 System
        /// </summary>
        [Description("EnvironmentInternalProbe3")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        InternalProbe3,

        /// <summary>
        /// Internal Temperature Probe #4 on V2 System
        /// </summary>
        [Description("EnvironmentInternalProbe4")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        InternalProbe4,

        /// <summary>
        /// Internal Temperature Probe #5 on V2 System
        /// </summary>
        [Description("EnvironmentInternalProbe5")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        InternalProbe5,

        /// <summary>
        /// Internal Temperature Probe #6 on V2 System
        /// </summary>
        [Description("EnvironmentInternalProbe6")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        InternalProbe6,

        /// <summary>
        /// Internal Temperature Probe #7 on V2 System
        /// </summary>
        [Description("EnvironmentInternalProbe7")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        InternalProbe7,

        /// <summary>
        /// Accelerometer x position
        /// </summary>
        [Description("EnvironmentImuX")]
        [EnvironmentUnit(ClrEnvironmentUnit.Acceleration)]
        AccelerometerX,

        /// <summary>
        /// Accelerometer y position  
        /// </summary>
        [Description("EnvironmentImuY")]
        [EnvironmentUnit(ClrEnvironmentUnit.Acceleration)]
        AccelerometerY,

        /// <summary>
        /// Accelerometer z position
        /// </summary>
        [Description("EnvironmentImuZ")]
        [EnvironmentUnit(ClrEnvironmentUnit.Acceleration)]
        AccelerometerZ,

        /// <summary>
        /// The angle from the horizontal plane to the altitude platform. The horizontal plane is defined by points of equal gravitational 
        /// attraction. 
        /// </summary>
        [Description("EnvironmentImuAngle")]
        [EnvironmentUnit(ClrEnvironmentUnit.Angle)]
        AccelerometerAngle,

        /// <summary>
        /// Filter status
        /// </summary>
        [Description("EnvironmentFilterStatus")]
        [EnvironmentUnit(ClrEnvironmentUnit.Unitless)]
        FilterStatus,
        
        /// <summary>
        /// DateTime associated with configurations, features and values
        /// </summary>
        [Description("EnvironmentDateTime")]
        [EnvironmentUnit(ClrEnvironmentUnit.DateTime)]
        DateTime = 200,

        /// <summary>
        /// DateTime associated with probe data
        /// </summary>
        [Description("EnvironmentDateTimeProbes")]
        [EnvironmentUnit(ClrEnvironmentUnit.DateTime)]
        DateTimeProbes,

        /// <summary>
        /// DateTime associated with the laser linearization
        /// </summary>
        [Description("EnvironmentDateTimeLinearity")]
        [EnvironmentUnit(ClrEnvironmentUnit.DateTime)]
        DateTimeLinearity,

        /// <summary>
        /// Frequency of the laser linearization
        /// </summary>
        [Description("EnvironmentLaserLinearity")]
        [EnvironmentUnit(ClrEnvironmentUnit.Frequency)]
        LaserLinearity,

        /// <summary>
        /// MaxFrequency of the laser linearization
        /// </summary>
        [Description("EnvironmentLaserMaxLinearity")]
        [EnvironmentUnit(ClrEnvironmentUnit.Frequency)]
        LaserMaxLinearity,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        AirPressureInside = 205,
        AirPressureOutside = 206,
        AmbientBrightness = 207,
        AMSAirTemp = 208,
        AMSHumidity = 209,
        AutoLCStatus = 210,
        BeamSize = 211,
        BufferStatus = 212,
        CabinetTemperature = 213,
        CAPS_HEIGHT_SENS_ACT = 214,
        CAPS_MARBLE_SENS_ACT = 215,
        CAPS_RECEIVER_ACT = 216,
        CAPS_SCALE_EX_AXIS_X_ACT = 217,
        CAPS_SEISMIC_SENS_ACT = 218,
        CAPS_STEEL_SENS_ACT = 219,
        CapsAct = 220,
        CapsExAxisY = 221,
        CapsExtTemp1 = 222,
        CapsExtTemp2 = 223,
        CapsExtTemp3 = 224,
        CapsExtTemp4 = 225,
        CapsExtTemp5 = 226,
        CapsExtTemp6 = 227,
        CapsHeightSens = 228,
        CapsHumid = 229,
        CapsMarbleSens = 230,
        CapsNumberOfReceiver = 231,
        CapsPressure = 232,
        CapsReceiverGain = 233,
        CapsReceiverGainExt = 234,
        CapsReceiverName = 235,
        CapsReceiverNameExt = 236,
        CapsReceiverSerial = 237,
        CapsReceiverSerialExt = 238,
        CapsReceiverState = 239,
        CapsReceiverStateExt = 240,
        CapsReceiverTemp = 241,
        CapsReceiverTempExt = 242,
        CapsReceiverVersion = 243,
        CapsReceiverVersionExt = 244,
        CapsReserved1 = 245,
        CapsReserved2 = 246,
        CapsScaleExAxisX = 247,
        CapsSeismicSens = 248,
        CapsSensorTemp = 249,
        CapsSensStatus = 250,
        CapsStatusWord = 251,
        CapsSteelSens = 252,
        CapsTemp = 253,
        CapsUxSens = 254,
        CapsUySens = 255,
        ClockDriveOutputMHz = 256,
        CondStatus = 257,
        CurrentInnerOvenTemperature = 258,
        CurrentMiddleOvenTemperature = 259,
        CurrentOuterOvenTemperature = 260,
        DownConversionFiberLaserOutputCurrent = 261,
        DownConversionFiberLaserPD = 262,
        DownConversionFiberLaserTemp = 263,
        DownConversionFiberLaserVNA = 264,
        ENV_EXTPROBE_RANGE_MAX = 265,
        ENV_EXTPROBE_RANGE_MIN = 266,
        ENV_EXTPROBETYPE = 267,
        ENV_IR_TEMPERATURE = 268,
        ENV_OVEN_TEMPERATURE = 269,
        ENV_PLANE_CORR_INCL = 270,
        ENV_PREV_LIN_TIME = 271,
        ENV_PREV_LIN_TIME_ERR = 272,
        ENV_TEMPERATURE_DISPLACEMENT_MOD = 273,
        ENV_TEMPERATURE_SERVO = 274,
        ErrorA = 275,
        ErrorB = 276,
        ErrorC = 277,
        ErrorD = 278,
        ETSHeadAtmospherePressure = 279,
        ETSHeadAtmosphereTemp = 280,
        ETSHeadFrequency = 281,
        Extn_Sensor = 282,
        FastTrackingLaserTemp = 283,
        FiberForwardPower = 284,
        FiberLaserOutput = 285,
        FiberLaserTemp = 286,
        FiberWorkingLengthTemperature1 = 287,
        FiberWorkingLengthTemperature2 = 288,
        FiberWorkingLengthTemperature3 = 289,
        FilterType = 290,
        HD1 = 291,
        HD2 = 292,
        HeadX_NotST = 293,
        HeadX_ST = 294,
        HeadY_NotST = 295,
        HeadY_ST = 296,
        HighFrequencyWavelengthMonitor1 = 297,
        HighFrequencyWavelengthMonitor2 = 298,
        HpaFpp3Reference = 299,
        HpaFpp3Transmission = 300,
        HpaSensitometry = 301,
        HpaWfs20ORT = 302,
        HpaWfs20REV = 303,
        HpaWfs20SANG = 304,
        IFM = 305,
        InclinationFOM = 306,
        InclinationPitchMarble = 307,
        InclinationPitchMarbleDegree = 308,
        InclinationPitchMarbleVolt = 309,
        InclinationPitchRobot = 310,
        InclinationPitchRobotDegree = 311,
        InclinationRollMarble = 312,
        InclinationRollMarbleDegree = 313,
        InclinationRollMarbleVolt = 314,
        InclinationRollRobot = 315,
        InclinationRollRobotDegree = 316,
        InclinationYaw = 317,
        InnerOvenTecDrive = 318,
        IR_LaserTemperature = 319,
        IR_ProbeInBeam = 320,
        IR_ProbeNotST = 321,
        IR_ProbeNotSTECEstimate = 322,
        IR_ProbeST = 323,
        IR_ProbeSTECEstimate = 324,
        IR_TecDrive = 325,
        IRLaserForwardPower = 326,
        IrLaserTemp = 327,
        LaserPropagationVelocity = 328,
        LBTemperatureSensor0 = 329,
        LBTemperatureSensor1 = 330,
        LBTemperatureSensor2 = 331,
        LBTemperatureSensor3 = 332,
        LCStatus = 333,
        LensValueA = 334,
        LensValueB = 335,
        LensValueC = 336,
        LensValueD = 337,
        LoOvenTec = 338,
        MagLampConnected = 339,
        MagLampCurrent = 340,
        MagLampEnergyDissipated = 341,
        MagLampOnTime = 342,
        MARBLE_WATER_TEMP = 343,
        MC_Linearity = 344,
        MC_Temperature = 345,
        MHD = 346,
        MiddleOvenTecDrive = 347,
        ModelType = 348,
        MW_LaserCurrent = 349,
        MW_LaserTemperature = 350,
        OuterOvenTecDrive = 351,
        PolarizationAngle = 352,
        Probe1Temp = 353,
        Probe2Temp = 354,
        Probe3Temp = 355,
        Probe4Temp = 356,
        Probe5Temp = 357,
        Probe6Temp = 358,
        ProbeDistX_NotST = 359,
        ProbeDistX_ST = 360,
        ProbeDistY_NotST = 361,
        ProbeDistY_ST = 362,
        RedLaserCurrent = 363,
        RedLaserPD = 364,
        RedLaserTEC = 365,
        ReferenceLaserPD = 366,
        ReferenceLaserTEC = 367,
        ReferenceLaserTemp = 368,
        ReflectorProbeVisible = 369,
        RegimeSrc = 370,
        Reserved_2 = 371,
        ReservedCtrlEnv5 = 372,
        ReservedStatus = 373,
        RG_Temperature = 374,
        RgDeflectionAngle_NotST = 375,
        RgDeflectionAngle_ST = 376,
        RgRollAngle_NotST = 377,
        RgRollAngle_ST = 378,
        RgTiltAngle_NotST = 379,
        RgTiltAngle_ST = 380,
        RgYawAngle_NotST = 381,
        RgYawAngle_ST = 382,
        SlowTrackingPD = 383,
        SlowTrackingTEC = 384,
        SupplyVoltage = 385,
        T1 = 386,
        T2 = 387,
        T3 = 388,
        T4 = 389,
        T5 = 390,
        T6 = 391,
        T7 = 392,
        T8 = 393,
        Temperature = 394,
        TemperatureAohSensors0 = 395,
        TemperatureAohSensors1 = 396,
        TemperatureAohSensors10 = 397,
        TemperatureAohSensors11 = 398,
        TemperatureAohSensors12 = 399,
        TemperatureAohSensors13 = 400,
        TemperatureAohSensors2 = 401,
        TemperatureAohSensors3 = 402,
        TemperatureAohSensors4 = 403,
        TemperatureAohSensors5 = 404,
        TemperatureAohSensors6 = 405,
        TemperatureAohSensors7 = 406,
        TemperatureAohSensors8 = 407,
        TemperatureAohSensors9 = 408,
        TemperatureFireWireCameraBody = 409,
        TemperatureFrameGrabber = 410,
        TemperatureHousing = 411,
        TemperatureIMU = 412,
        TemperatureInnerOven = 413,
        TemperatureLensMiscTheodoliteHead = 414,
        TemperatureLensMiscTheodoliteHeadLeft = 415,
        TemperatureMarbleFiber0 = 416,
        TemperatureMarbleFiber1 = 417,
        TemperatureMarbleFiber2 = 418,
        TemperatureMarbleFiber3 = 419,
        TemperatureMechRef0 = 420,
        TemperatureMechRef1 = 421,
        TemperatureMechRef2 = 422,
        TemperatureMiscTheodolite0 = 423,
        TemperatureMiscTheodolite1 = 424,
        TemperatureMiscTheodolite4 = 425,
        TemperatureMiscTheodolite5 = 426,
        TemperatureMotion = 427,
        TimeCounter = 428,
        TimeStamp = 429,
        TimingA = 430,
        TimingB = 431,
        TimingC = 432,
        TimingD = 433,
        WhiteLightAirPressure = 434,
        WhiteLightHygroclipConnected = 435,
        WhiteLightHygroclipRelativeHumidity = 436,
        WhiteLightHygroclipTemperature = 437,
        WhiteLightRelativeHumidity = 438,
        WhiteLightSensor_NotST = 439,
        WhiteLightSensor_ST = 440,
        WhiteLightTemperature = 441,
        [Description("EnvironmentHumidity")]
        [EnvironmentUnit(ClrEnvironmentUnit.Humidity)]
        AirRelativeHumidity = Humidity,
        [Description("EnvironmentTemperatureAir")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        AirTemperature = TemperatureAir,
        [Description("EnvironmentDateTime")]
        [EnvironmentUnit(ClrEnvironmentUnit.DateTime)]
        dtEnv = DateTime,
        [Description("EnvironmentDateTimeLinearity")]
        [EnvironmentUnit(ClrEnvironmentUnit.DateTime)]
        dtLinearity = DateTimeLinearity,
        [Description("EnvironmentDateTimeProbes")]
        [EnvironmentUnit(ClrEnvironmentUnit.DateTime)]
        dtProbes = DateTimeProbes,
        [Description("EnvironmentAirPressure")]
        [EnvironmentUnit(ClrEnvironmentUnit.Pressure)]
        ENV_BAROMETRIC_PRESSURE = AirPressure,
        [Description("EnvironmentFiberLaserCurrent")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        ENV_FIBER_CURRENT = FiberLaserCurrent,
        [Description("EnvironmentFiberLaserPD")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        ENV_FIBER_PD = FiberLaserPD,
        [Description("EnvironmentHumidity")]
        [EnvironmentUnit(ClrEnvironmentUnit.Humidity)]
        ENV_HUM_SENSOR = Humidity,
        [Description("EnvironmentHygroClipConnected")]
        [EnvironmentUnit(ClrEnvironmentUnit.Boolean)]
        ENV_HYGROCLIP_VALID = HygroClipConnected,
        [Description("EnvironmentInclinationPitch")]
        [EnvironmentUnit(ClrEnvironmentUnit.Angle)]
        ENV_INCLINATION_PITCH = InclinationPitch,
        [Description("EnvironmentInclinationRoll")]
        [EnvironmentUnit(ClrEnvironmentUnit.Angle)]
        ENV_INCLINATION_ROLL = InclinationRoll,
        [Description("EnvironmentIRLaserCurrent")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        ENV_IR_CURRENT = IRLaserCurrent,
        [Description("EnvironmentIRLaserPD")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        ENV_IR_PD = IRLaserPD,
        [Description("EnvironmentTemperatureOuterOven")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ENV_OVEN_OUTER_TEMPERATURE = TemperatureOuterOven,
        [Description("EnvironmentTemperatureAir")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ENV_TEMPERATURE_AIR = TemperatureAir,
        [Description("EnvironmentTemperatureHead")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        ENV_TEMPERATURE_HEAD = TemperatureHead,
        [Description("EnvironmentExternalProbe1")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        EXT1 = ExternalProbe1,
        [Description("EnvironmentExternalProbe2")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        EXT2 = ExternalProbe2,
        [Description("EnvironmentExternalProbe3")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        EXT3 = ExternalProbe3,
        [Description("EnvironmentExternalProbe4")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        EXT4 = ExternalProbe4,
        [Description("EnvironmentExternalProbe5")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        EXT5 = ExternalProbe5,
        [Description("EnvironmentExternalProbe6")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        EXT6 = ExternalProbe6,
        [Description("EnvironmentExternalProbe7")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        EXT7 = ExternalProbe7,
        [Description("EnvironmentExternalProbe8")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        EXT8 = ExternalProbe8,
        [Description("EnvironmentFiberLaserPD")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        FiberPD = FiberLaserPD,
        [Description("EnvironmentTemperatureHead")]
        [EnvironmentUnit(ClrEnvironmentUnit.Temperature)]
        HeadTemperature = TemperatureHead,
        [Description("EnvironmentHygroClipConnected")]
        [EnvironmentUnit(ClrEnvironmentUnit.Boolean)]
        HygroclipConnected = HygroClipConnected,
        [Description("EnvironmentInnerOvenTEC")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        InnerOvenTec = InnerOvenTEC,
        [Description("EnvironmentIRLaserCurrent")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IR_LaserCurrent = IRLaserCurrent,
        [Description("EnvironmentIRLaserPD")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IR_PD = IRLaserPD,
        [Description("EnvironmentIRLaserCurrent")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IrLaserCurrent = IRLaserCurrent,
        [Description("EnvironmentIRLaserPD")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IrLaserPD = IRLaserPD,
        [Description("EnvironmentIRLaserTEC")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        IrLaserTEC = IRLaserTEC,
        [Description("EnvironmentOuterOvenTEC")]
        [EnvironmentUnit(ClrEnvironmentUnit.Voltage)]
        OuterOvenTec = OuterOvenTEC,
    }

    /// <summary>
    /// Target error type
    /// </summary>
    internal enum ClrError
    {
        /// <summary>
        /// No error
        /// </summary>
        NONE = -10000,

        /// <summary>
        /// No communication existed
        /// </summary>
        NOCONNECTION = -10001,

        /// <summary>
        /// Unknown type or error
        /// </summary>
        UNKNOWN = -10002,

        /// <summary>
        /// Target not available, i.e., compensating or moving
        /// </summary>
        DEVICEBUSY = -10003,

        /// <summary>
        /// A group has already been defined
        /// </summary>
        GROUPSTARTED = -10004,

        /// <summary>
        /// A group has not yet been defined
        /// </summary>
        NOGROUP = -10005,

        /// <summary>
        /// Error while sending
        /// </summary>
        WRITESOCKET = -10006,

        /// <summary>
        /// Error while reading
        /// </summary>
        READSOCKET = -10007,

        /// <summary>
        /// Input argument error
        /// </summary>
        INVALIDARG = -10008,

        /// <summary>
        /// Operation does not complete in time
        /// </summary>
        TIMEOUT = -10009,

        /// <summary>
        /// Connection request to an already connected host
        /// </summary>
        HOSTINUSE = -10010,

        /// <summary>
        /// Target host not available
        /// </summary>
        HOSTNOTFOUND = -10011,

        /// <summary>
        /// Failed response from DSP communication
        /// </summary>
        DSPCOMMFAILED = -10012,

        /// <summary>
        /// Server does not have a camera
        /// </summary>
        NOCAMERA = -10013,

        /// <summary>
        /// Failed response from Image server communication
        /// </summary>
        TASKCOMMFAILED = -10014,

        /// <summary>
        /// Image task id invalid
        /// </summary>
        TASKNOTFOUND = -10015,

        /// <summary>
        /// User stop request
        /// </summary>
        STOPPED = -10016,

        /// <summary>
        /// DSP Hardware error
        /// </summary>
        DSPHARDWARE = -10017,

        /// <summary>
        /// Configuration not found
        /// </summary>
        CLR_ERR_CFGNOTFOUND = -10018,

        /// <summary>
        /// Unknown event type from image sensor
        /// </summary>
        UNKNOWNEVENTTYPE = -10019,

        /// <summary>
        /// Internal failure
        /// </summary>
        INTERNAL = -10020,

        /// <summary>
        /// No Range Focus mode was persent
        /// </summary>
        NOFOCUS = -10021,

        /// <summary>
        /// No Scanner Hardware Present
        /// </summary>
        NOSCANNER = -10022,

        /// <summary>
        /// Disk partition containing flash is full
        /// </summary>
        DISK_SPACE_FULL = -10023,

        /// <summary>
        /// The motion file uploaded or downloaded failed
        /// </summary>
        BAD_MOTION_FILE = -10024,

        /// <summary>
        /// The linearization error exceeds the linearization verification file provided
        /// </summary>
        LIN_EXCEEDS_THRESHOLD = -10025,

        /// <summary>
        /// The motion file failed to stream
        /// </summary>
        MOTION_FILE_STREAM_FAILED = -10026,

        /// <summary>
        /// A major upset occurred while streaming the position data - e.g. lights going out
        /// </summary>
        POSITION_STREAM_FAILED = -10027,

        /// <summary>
        /// This is not a product liscensed feature.
        /// </summary>
        FEATURE_NOT_LICENSED = -20000,

        /// <summary>
        /// This is a product liscensed feature, however it is not available
        /// </summary>
        FEATURE_NOT_AVAILABLE = -20001,

        /// <summary>
        /// Offset for all triangulation band errors
        /// </summary>
        OFFSET_TB = 0,

        /// <summary>
        /// Generic failure due to unexpected signal processing conditions
        /// </summary>
        TB_ERROR_FAILURE = -1,

        /// <summary>
        /// Insufficient candidates were isolated following a triangulation band measurement
        /// </summary>
        TB_ERROR_NO_CANDIDATE = 1,

        /// <summary>
        /// The intensity was too low to perform a reliable orient operation
        /// </summary>
        TB_ERROR_LOW_INTENSITY = 2,

        /// <summary>
        /// The elevation center of mass could not be identified
        /// </summary>
        TB_ERROR_BAD_CENTER_EL = 3,

        /// <summary>
        /// The azimuth center of mass could not be identified
        /// </summary>
        TB_ERROR_BAD_CENTER_AZ = 4,

        /// <summary>
        /// The operation was halted by the user
        /// </summary>
        TB_ERROR_STOPPED = 5,

        /// <summary>
        /// The X-axis of the target could not be determined
        /// </summary>
        TB_ERROR_BAD_FIT_1 = 6,

        /// <summary>
        /// The secondary axis of the target could not be determined
        /// </summary>
        TB_ERROR_BAD_FIT_2 = 7,

        /// <summary>
        /// The Z-axis of the target could not be determined
        /// </summary>
        TB_ERROR_BAD_FIT_3 = 8,

        /// <summary>
        /// A triangle could not be constructed from of the scan data
        /// </summary>
        TB_ERROR_BAD_FIT_4 = 9,

        /// <summary>
        /// Too few data points were present to perform a line fit across all scan angles
        /// </summary>
        TB_ERROR_TOO_FEW_20DB = 10,

        /// <summary>
        /// An inverted peak was found in the scan data
        /// </summary>
        TB_ERROR_INVERTED_PEAK = 12,

        /// <summary>
        /// The collected range scan data fell outside the expected noise band
        /// </summary>
        TB_ERROR_BAD_RANGE_STD = 13,

        /// <summary>
        /// A timeout occurred while the spiral (spin) scan was being performed
        /// </summary>
        TB_ERROR_SPIRAL_TIMEOUT,

        /// <summary>
        /// A timeout occurred while the raster (swing) scan was being performed
        /// </summary>
        TB_ERROR_WSCAN_TIMEOUT,

        /// <summary>
        /// A hardware error was returned from a command attempting to control the scanner's galvanometer motors 
        /// </summary>
        TB_ERROR_HARDWARE,

        /// <summary>
        /// The azimuth and/or elevation settling was not considered in steady state
        /// </summary>
        TB_ERROR_ANG_STEADY_STATE,

        /// <summary>
        /// The residuals for the x axis exceeded the tolerance of the best-fit line calculation
        /// </summary>
        TB_ERROR_BAD_AZ_STD,

        /// <summary>
        /// The residuals for the y axis exceeded the tolerance of the best-fit line calculation
        /// </summary>
        TB_ERROR_BAD_EL_STD,
        /// <summary>
        /// The SF codes occupy -16 to -4. They are disjoint from the TB codes (-1, 0 and 1 to 19;
        /// TB_ERROR_SPIRAL_TIMEOUT is 14 by implicit numbering, up to TB_ERROR_BAD_EL_STD at 19).
        /// They are also disjoint from the client codes at -10000 to -10027 and the licensing codes
        /// at -20000/-20001. So any single integer maps to at most one name, and a new SF code must
        /// avoid -3 to -1 and 0 to 19.
        /// </summary>
        SF_ERROR_HARDWARE = -16,
        SF_ERROR_USER_SETTINGS = -15,
        SF_ERROR_NORMAL_DIR = -14,
        SF_ERROR_USER_PATTERN = -13,
        /// <summary>
        /// This is the SF form of a user stop. The same condition appears as STOPPED (-10016) on
        /// the client side and as TB_ERROR_STOPPED (5) in the TB range.
        /// </summary>
        SF_ERROR_STOP = -12,
        /// <summary>
        /// This is the SF form of a timeout. The client-side equivalent is TIMEOUT (-10009), and
        /// the TB range has its own spiral and raster timeouts at 14 and 15.
        /// </summary>
        SF_ERROR_TIMEOUT = -11,
        SF_ERROR_FILTER = -10,
        SF_ERROR_FIT_TOLERANCE = -9,
        SF_ERROR_POINT_SPREAD = -8,
        SF_ERROR_MAX_SCAN = -7,
        SF_ERROR_COLLECT_BUFFER = -6,
        SF_ERROR_LSF = -5,
        SF_ERROR_QUALITY = -4,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own. The refusals an action stores in
        // place of a transaction id (kOutOfLinearityRange, MeasurePointsLinearityOutOfThreshold,
        // UnsafeState) are negative, since the actions take only a negative id for an error.
        Aborted = 20,
        ACKTimeout = 21,
        AlignmentConfidenceLevelOutOfRange = 22,
        BadObject = 23,
        BoardError = 24,
        CLR_ERR_NOT_SET = 25,
        ClrFailedTest = 26,
        ClrMeasurementFailure = 27,
        ClrNoErrorSent = 28,
        ClrServerClrFileNameTooLong = 29,
        CMD_ABS_RCTLDATARQ = 30,
        CMD_RCTLDATARQ = 31,
        CMD_RD_FSDATARQ = 32,
        CMD_SCALED_RCTLDATARQ = 33,
        CNTRLR_ERR_ID_EXPIRED = 34,
        COMM_E_CONTROLLER_STOPPED = 35,
        CommError = 36,
        ControllerOperationAborted = 37,
        CouldNotFit = 38,
        CouldNotMeasureSite = 39,
        DATA_COLLECTED = 40,
        ECR_NET_PARSER_EXCEPTION = 41,
        ERR_ASI_STANDARD = 42,
        ERR_LR_LIBRARY = 43,
        ERR_METROLUX6D_ABORTED = 44,
        ERR_UI_PROCEDURE = 45,
        ErrBadControllerSpecifier = 46,
        ErrCannotInitializeVideo = 47,
        ErrTimeoutOnLock = 48,
        eStopPressed = 49,
        FileDoesNotExist = 50,
        FunctionNotImplemented = 51,
        GeneralException = 52,
        Generic = 53,
        Generic_Result = 54,
        GROUPS_NOT_SUPPORTED_ON_MV200 = 55,
        HoleCircleFitFail = 56,
        INVALID_TARGET = 57,
        InvalidTransactionProgress = 58,
        kInvalidScanLine = 59,
        kOutOfLinearityRange = -60,
        LowQuality = 61,
        LRErrLockFailed = 62,
        LRErrMeasNoData = 63,
        LRErrTargetOperationFailed = 64,
        MatteSphereStopped = 65,
        MeasureDataFormatInvalid = 66,
        MeasurementAborted = 67,
        MeasurementShellDoneSetTimeout = 68,
        MeasurePointsLinearityOutOfThreshold = -69,
        NoTargetMeasured = 70,
        NotFinished = 71,
        NotSet = 72,
        OperationNotPermitted = 73,
        OperationPending = 74,
        ResourceUnavailable = 75,
        ROBUST_METHOD_FAILED = 76,
        ShinyToolingBallStopped = 77,
        SocketClosed = 78,
        SuccessNominal = 79,
        TargetTypeNotSupported = 80,
        TransactionInit = 81,
        TriNotGood = 82,
        TuningMotionLogError = 83,
        TxnError = 84,
        UNDEFINED = 85,
        UnexpectedError = 86,
        UNINIT = 87,
        UnrecoverableError = 88,
        UnsafeStackingDecimationCombo = 89,
        UnsafeState = -90,
        UserCancel = 91,
        AbortedByUser = UserCancel,
        ActionCancelled = UserCancel,
        AOK = NONE,
        ASI_OK = NONE,
        BadParameter = INVALIDARG,
        Busy = DEVICEBUSY,
        CANCELLED = UserCancel,
        Cancelled = UserCancel,
        ClrErrorCommFail = CommError,
        ClrFunctionNotAvail = FEATURE_NOT_AVAILABLE,
        ClrNoError = NONE,
        ClrOk = NONE,
        ClrServerClrDeviceBusy = DEVICEBUSY,
        ClrServerClrInvalidParam = INVALIDARG,
        ClrServerClrOk = NONE,
        ClrServerNotConnected = NOCONNECTION,
        ClrTimedOut = TIMEOUT,
        COM_OPERATION_FAIL_BUSY = DEVICEBUSY,
        COM_OPERATION_FAIL_NOT_CONNECTED = NOCONNECTION,
        CONTROLLER_BUSY = DEVICEBUSY,
        ControllerBusy = DEVICEBUSY,
        Disconnected = NOCONNECTION,
        ERR_ACTION_STOP = STOPPED,
        ERR_ASI_NOERROR = NONE,
        ERR_INTERNAL = INTERNAL,
        ERR_STOPPED = STOPPED,
        ERR_SUCCESS = NONE,
        ERR_TIMEOUT = TIMEOUT,
        ERR_UNEXPECTED = UnexpectedError,
        ERR_UNKNOWN = UNKNOWN,
        ErrNone = NONE,
        InvalidArg = INVALIDARG,
        InvalidArgument = INVALIDARG,
        InvalidArguments = INVALIDARG,
        InvalidParams = INVALIDARG,
        kBusy = DEVICEBUSY,
        kInvalidParam = INVALIDARG,
        kNotConnected = NOCONNECTION,
        LaserTrackerMotionAbortedByUser = UserCancel,
        LRErrMeasInvalidParam = INVALIDARG,
        LRErrNestedGroups = GROUPSTARTED,
        LRErrNone = NONE,
        LRErrUnknown = UNKNOWN,
        NO_CONNECTION = NOCONNECTION,
        NoError = NONE,
        None = NONE,
        NotConnected = NOCONNECTION,
        Ok = NONE,
        OperationSucceeded = NONE,
        Parameter = INVALIDARG,
        ProductNotLicensed = FEATURE_NOT_LICENSED,
        STOP = STOPPED,
        STOP_REQUESTED = STOPPED,
        Success = NONE,
        TxnTimeout = TIMEOUT,
        Unknown = UNKNOWN,
        USER_ABORT = UserCancel,
        UserEventRequestedStop = STOPPED,
        UserStop = STOPPED,
    }

    /// <summary>
    /// Clr compensations - uses bitmasks
    /// </summary>
    [Flags]
    internal enum Compensation
    {
        /// <summary>
        /// No Compensation
        /// </summary>
        COMPENSATION_NONE = 0x0000,

        /// <summary>
        /// Enable Ambient Intensity correction
        /// </summary>
        COMPENSATION_ENVIRONMENT = 0x0001,

        /// <summary>
        /// Scanner kinematics compensation
        /// </summary>
        COMPENSATION_SCANNER_KINEMATICS = 0x0002,

        /// <summary>
        /// Refarm Compensation
        /// </summary>
        COMPENSATION_REFARM = 0x0004,

        /// <summary>
        /// Flip compensation
        /// </summary>
        COMPENSATION_FLIP = 0x0008,

        /// <summary>
        /// Standard Temperature - in Kelvin
        /// </summary>
        COMPENSATION_STD_TEMPERATURE = 0x0010,

        /// <summary>
        /// Standard pressure - in KPa
        /// </summary>
        COMPENSATION_STD_PRESSURE = 0x0020,

        /// <summary>
        /// Standard Humidity - in percent
        /// </summary>
        COMPENSATION_STD_HUMIDITY = 0x0040,

        /// <summary>
        /// Align Red->IR cameras - AF calibration
        /// </summary>
        COMPENSATION_ALIGN_RED_FROM_IR = 0x0100,

        /// <summary>
        /// Align IR->Red cameras - AF  calibration
        /// </summary>
        COMPENSATION_ALIGN_IR_FROM_RED = 0x0200,

        /// <summary>
        /// Use encoders on Scanner
        /// </summary>
        COMPENSATION_SCANNER_ENCODER = 0x0400,

        /// <summary>
        /// Inverted elevation and azimuth offsets
        /// </summary>
        COMPENSATION_SCANNERMODEL = 0x0800 | Compensation.COMPENSATION_SCANNER_KINEMATICS,

        /// <summary>
        /// All Compensations 
        /// </summary>
        COMPENSATION_ALL = COMPENSATION_SCANNER_ENCODER | COMPENSATION_ENVIRONMENT | Compensation.COMPENSATION_SCANNER_KINEMATICS,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        FlexureNonModal = 128,
        GravitationalHorizontalDownFacing = 4096,
        Linearity = 8192,
        PointingCompensation = 16384,
        Scale = 32768,
        All = COMPENSATION_ALL,
        Atmosphere = COMPENSATION_ENVIRONMENT,
        Environmental = COMPENSATION_ENVIRONMENT,
        None = COMPENSATION_NONE,
        Off = COMPENSATION_NONE,
        Temperature = COMPENSATION_STD_TEMPERATURE,
    }
}
