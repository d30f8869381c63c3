/*
 * Simulates a laser radar scanner for a host simulator. One LaserRadar holds the pose, focus,
 * environment readings, fan state, linearity and configuration. Each command method blocks with
 * sleeps while it fills the caller's transaction from that state or from synthetic data, then
 * reports through an event, often after streaming points through OnScanUpdate or
 * OnDopplerAccelerationUpdate. Loops and delays poll the shared Stop flag, and most methods clear
 * Success when it is set. JSON commands for the MCM database, the camera and batch target
 * measurement are parsed, answered and echoed through OnJsonTxn, and the active MCM is kept as an
 * id in a file in the settings folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using System.Reflection;
using System.Threading;
using AlbeNex.LR.GaugingEngine;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;


namespace Simulator6
{
    /// <summary>
    /// Holds all mutable state for one simulated unit. Its methods block the calling thread with
    /// Thread.Sleep to mimic device timing, and the only way to cut them short is the Stop flag,
    /// which they poll.
    /// </summary>
    internal class LaserRadar
    {
        //Configuration
        ConfigurationManager _configMgr;
        /// <summary>
        /// Signal-processing values. The constructor seeds them from the SigProc config, and
        /// GetSigProc, SetSigProc, MeasureMirror and MeasureStare read or change them; MeasureStare
        /// takes its pacing from Stacking.
        /// </summary>
        SigProcessing _sigProcessing;

        /// <summary>
        /// This is the constructor argument, while _firmwareVersion carries the scanner type read
        /// from configuration. IsHighSpeed and the G3 test in EnvironmentVersion use this field;
        /// SetFocusLimits uses the firmware version's type.
        /// </summary>
        private ScannerType _scannerType;
        private FirmwareVersion _firmwareVersion;
        private string _hostName;
        private MotionControlVersion _motionControlVersion;
        /// <summary>
        /// Bit flags, of which only bit 0 is read here, by IsHighSpeed. For firmware majors 6 and 7
        /// the constructor clears that bit before storing.
        /// </summary>
        private int _hardwareFeatures;

        //internal
        AzElRange _position = new AzElRange();
        /// <summary>
        /// Focus stage position in stage counts. SetStageToActiveFocus recomputes it from the
        /// current range and floors it at 0.
        /// </summary>
        private int _focusPosition;
        /// <summary>
        /// Angle limits used by MoveLaserRadar to wrap azimuth and clamp elevation. They come from
        /// the Scanners config, or from the fallbacks in InitScannerInfo when that config fails to
        /// parse.
        /// </summary>
        private double _maxAz;
        private double _maxEl;
        /// <summary>
        /// Index 0 holds the minimum and index 1 the maximum focus range. Autofocus sweeps between
        /// them, and SetFocusLimits keeps 0 ≤ min ≤ max ≤ the scanner's maximum range.
        /// </summary>
        private double[] _focusLimits = new double[2];
        private LaserType _activeFocus = LaserType.FiberLaser;
        /// <summary>
        /// Three coefficients per laser for stage = c0 / (c1 + range) + c2, as evaluated in
        /// SetStageToActiveFocus.
        /// </summary>
        private double[] _irConstants = new double[3];
        private double[] _redConstants = new double[3];
        /// <summary>
        /// Index 0 is the minimum and index 1 the maximum stage count; they are exposed as
        /// MinFocusPosition and MaxFocusPosition.
        /// </summary>
        private int[] _stageLimits = new int[2];
        private int _laserIntensity;
        private bool _enableRedLaserFocus = true;
        private int[] _intensityLimits = new int[2];
        private Camera _camera;

        /// <summary>
        /// Copied into both environment records once, by InitEnvironment. Later HygroValid
        /// assignments don't reach those records, and OverrideHygroValid writes only the generic
        /// one.
        /// </summary>
        private bool _hygroValid = true;
        /// <summary>
        /// _envValues is the fixed-layout environment record. _envValues80 is the generic record
        /// keyed by ClrEnvironment, whose set of entries depends on EnvironmentVersion.
        /// </summary>
        private TxnClrEnvironment _envValues = new TxnClrEnvironment();
        private TxnClrEnvironmentGeneric _envValues80 = new TxnClrEnvironmentGeneric();

        /// <summary>
        /// Advise-status time and temperature. They stay at MinValue and 0 unless the
        /// UserStatisticsOutput config supplies values.
        /// </summary>
        private DateTime _lastSelfTestTime = DateTime.MinValue;
        private double _lastSelfTestTemp;

        private DateTime _lastFlipTestTime = DateTime.MinValue;
        private double _lastFlipTestTemp;

        private DateTime _lastCalibrationTime = DateTime.MinValue;
        private double _lastCalibrationTemp;

        private double _linearity;
        /// <summary>
        /// Overall maximum linearity deviation. The constructor, each Linearize iteration and
        /// UpdateLinearizationValues replace it.
        /// </summary>
        private double _maxDevLinearity = 0.020;

        private TxnClrExtProbes _extProbes = new TxnClrExtProbes();
        /// <summary>
        /// Backing field for Stop. No method here assigns it, so once set it stays set until a
        /// caller clears Stop, and every later command returns early or with Success cleared.
        /// </summary>
        private bool _stopRequest;
        global::Simulator.SimulatorOptions _simulatorOptions;

        /// <summary>
        /// Holds -1 until a caller assigns a transaction id through CurrentTxnID.
        /// </summary>
        private int _currentTxnID = -1;

        /// <summary>
        /// Default camera model. InitScannerInfo may replace it from CameraOptions before the
        /// constructor builds the Camera from it.
        /// </summary>
        private Camera.CameraType _cameraType = Camera.CameraType.FCBIX45A;


        /// <summary>
        /// Mask and Status are fan bit flags. InitAllFansOn sets every fan in both, and
        /// PerformFanStatusCommand changes only Status.
        /// </summary>
        public ITxnClrFanStatus FanStatus { get; set; }

        public event EventHandler OnUpdatePosition;
        public event EventHandler<OnLinearizationArgs> OnUpdateLinearization;
        public event EventHandler<OnLinearizationArgs> OnCompleteLinearization;
        public event EventHandler<OnHardwareStateArgs> OnUpdateHardwareState;
        public event EventHandler<OnScanUpdateArgs> OnScanUpdate;
        public event EventHandler<OnScanCompleteArgs> OnScanComplete;
        public event EventHandler<OnUserScanCompleteArgs> OnUserScanComplete;
        public event EventHandler<OnSectionCutCompleteArgs> OnSectionCutComplete;
        public event EventHandler<OnMeasureCompleteArgs> OnMeasureComplete;
        public event EventHandler<OnMeasureScanPathCompleteArgs> OnMeasureScanPathComplete;
        public event EventHandler<OnJsonTxnArgs> OnJsonTxn;
        public event EventHandler<OnFanStatusArgs> OnFanStatus;
        public event EventHandler<OnDopplerAccelerationUpdateArgs> OnDopplerAccelerationUpdate;

        public ConfigurationManager ConfigMgr { get { return _configMgr; } }
        public ScannerType ScannerType { get { return _scannerType; } }
        public string HostName { get { return _hostName; } }
        /// <summary>
        /// Selects the generic-environment layout that InitEnvironment applies. G4 firmware is
        /// checked first and gives 2, G3 or G3 Plus scanner types give 1, and anything else gives
        /// 0.
        /// </summary>
        public int EnvironmentVersion
        {
            get
            {
                if (FirmwareSupportChecker.IsG4(FirmwareVersion))
                    return 2;
                if (ScannerTypeHelper.IsG3NonPlus(ScannerType) || ScannerTypeHelper.IsG3Plus(ScannerType))
                    return 1;
                return 0;
            }
        }
        public FirmwareVersion FirmwareVersion { get { return _firmwareVersion; } }
        public MotionControlVersion MotionControlVersion { get { return _motionControlVersion; } }
        public Camera.CameraType CameraType { get { return _cameraType; } }

        /// <summary>
        /// True for G4 Plus scanner types or when bit 0 of the hardware features is set. For
        /// firmware 6 or 7 the constructor has already cleared that bit, so there only the scanner
        /// type can make this true.
        /// </summary>
        public bool IsHighSpeed { get { return ScannerTypeHelper.IsG4Plus(ScannerType) || ((_hardwareFeatures & 1) != 0); } }
        public int HardwareFeatures { get { return _hardwareFeatures; } }

        public LaserType ActiveFocus
        {
            get { return _activeFocus; }
            // Storing a new focus laser also recomputes the stage position for the current range,
            // except while a stop is pending.
            set
            {
                _activeFocus = value;
                SetStageToActiveFocus();
            }
        }
        public int LaserIntensity
        {
            get { return _laserIntensity; }
            set { _laserIntensity = value; }
        }

        public AzElRange Position { get { return _position; } }
        public int FocusPosition { get { return _focusPosition; } set { _focusPosition = value; } }

        public double MinFocusLimit { get { return _focusLimits[0]; } }
        public double MaxFocusLimit { get { return _focusLimits[1]; } }
        public int MinFocusPosition { get { return _stageLimits[0]; } }
        public int MaxFocusPosition { get { return _stageLimits[1]; } }

        public List<ConfigId> ConfigIdList { get { return _configMgr.ConfigIds; } }

        public ICfgGeneric GetConfigObj(ConfigType type) { return _configMgr.GetConfigObj(type); }
        public bool SetConfigObj(ConfigType type, CfgGeneric cfg) { return _configMgr.CommitConfigObj(type, cfg); }
        public void LoadConfigMgr() { _configMgr.LoadFromFile(); }

        public TxnClrEnvironment MostRecentEnv { get { return _envValues; } }
        public TxnClrEnvironmentGeneric MostRecentGenericEnv { get { return _envValues80; } }
        public TxnClrExtProbes MostRecentExtProbes { get { return _extProbes; } }
        public bool HygroValid { get { return _hygroValid; } set { _hygroValid = value; } }

        public double CameraFocus { get { return _camera.CameraFocus; } set { _camera.CameraFocus = value; } }
        public double CameraZoom { get { return _camera.CameraZoom; } set { _camera.CameraZoom = value; } }
        public bool CameraEnableAutofocus { get { return _camera.EnableAutofocus; } set { _camera.EnableAutofocus = value; } }

        public bool EnableRedLaserFocus { get { return _enableRedLaserFocus; } set { _enableRedLaserFocus = value; } }

        /// <summary>
        /// Backed by the host simulator's remote-control instance. Every get refreshes the local
        /// copy from it, and a set pushes the value there only when it differs from the last cached
        /// value.
        /// </summary>
        public double Linearity
        {
            get
            {
                _linearity = AlbeNex.LR.HostSimRemoteControl.HostSimControl.Instance.Linearity;
                return _linearity;
            }
            set
            {
                if (_linearity != value)
                {
                    _linearity = value;
                    AlbeNex.LR.HostSimRemoteControl.HostSimControl.Instance.Linearity = _linearity;
                }
            }
        }

        public double CurrentMaxDevLinearity { get { return _maxDevLinearity; } }

        public int CurrentTxnID { get { return _currentTxnID; } set { _currentTxnID = value; } }

        public DateTime LastSelfTestTime { get { return _lastSelfTestTime; } }
        public double LastSelfTestTemp { get { return _lastSelfTestTemp; } }

        public DateTime LastFlipTestTime { get { return _lastFlipTestTime; } }
        public double LastFlipTestTemp { get { return _lastFlipTestTemp; } }

        public DateTime LastCalibrationTime { get { return _lastCalibrationTime; } }
        public double LastCalibrationTemp { get { return _lastCalibrationTemp; } }


        /// <summary>
        /// The order of setup matters. System settings load first and the firmware version is
        /// picked from fwMajor. A throwaway ConfigurationManager then supplies the configured
        /// scanner type, and only after that is the real manager built, followed by scanner info,
        /// environment, camera, focus, signal processing, linearity and fans.
        /// </summary>
        public LaserRadar(ScannerType scannerType, int fwMajor, int hardwareFeatures, string hostname)
        {
            global::Simulator.SystemSettingsHandler.LoadSystemSettings();

            AssemblyName a = new AssemblyName(this.GetType().Assembly.FullName);
            Version version = a.Version;


            _scannerType = scannerType;
            _hostName = hostname;

            // Majors 6 and 7 strip bit 0 of hardwareFeatures, while 8, 9 and 10 keep it. Major 8
            // builds its own version object instead of taking a Session value. Any other major
            // matches no case.
            switch (fwMajor)
            {
                case 6:
                    _firmwareVersion = Session.CurrentFirmwareVersion6;
                    _motionControlVersion = Session.CurrentMotionControlVersion6;
                    _hardwareFeatures = hardwareFeatures & ~1;
                    break;
                case 7:
                    _firmwareVersion = Session.CurrentFirmwareVersion7;
                    _motionControlVersion = Session.CurrentMotionControlVersion7;
                    _hardwareFeatures = hardwareFeatures & ~1;
                    break;
                case 8:
                    _firmwareVersion = new FirmwareVersion(ScannerType.LaserTracker,
                        8, 2, 3, FirmwareReleaseType.Public);
                    _motionControlVersion = Session.CurrentMotionControlVersion8;
                    _hardwareFeatures = hardwareFeatures;
                    break;
                case 9:
                    _firmwareVersion = Session.CurrentFirmwareVersion9;
                    _motionControlVersion = Session.CurrentMotionControlVersion9;
                    _hardwareFeatures = hardwareFeatures;
                    break;
                case 10:
                    _firmwareVersion = Session.CurrentFirmwareVersion10;
                    _motionControlVersion = Session.CurrentMotionControlVersion10;
                    _hardwareFeatures = hardwareFeatures;
                    break;
            }

            // The first manager exists only to learn the scanner type in configuration. The
            // version is rebuilt with that type and its other numbers unchanged, and the lasting
            // manager is built from the rebuilt version.
            ConfigurationManager temp = new ConfigurationManager(_firmwareVersion);
            _firmwareVersion = new FirmwareVersion(temp.ScannerType,
                _firmwareVersion.Major,
                _firmwareVersion.Minor,
                _firmwareVersion.Revision,
                _firmwareVersion.ReleaseType);

            _configMgr = new ConfigurationManager(_firmwareVersion);
            // InitScannerInfo runs before the camera is created because it may overwrite
            // _cameraType from config. InitEnvironment needs the final firmware version to pick
            // its layout.
            InitScannerInfo();
            InitEnvironment();

            _camera = new Camera(_cameraType);
            // Overrides any focus laser read from config. Going through the setter also computes
            // the first stage position from the loaded range.
            ActiveFocus = LaserType.FiberLaser;

            _sigProcessing = new SigProcessing();
            // Signal processing starts from the SigProc config object.
            _sigProcessing.SetValues(_configMgr.GetConfigObj(ConfigType.SigProc));

            _simulatorOptions = new global::Simulator.SimulatorOptions();
            // Forced values come from the simulator options. Otherwise linearity starts at 0.002
            // and its maximum deviation at 0.02.
            if (_simulatorOptions.ForceLinearizationValue)
            {
                Linearity = _simulatorOptions.LinearizationValue;
                _maxDevLinearity = _simulatorOptions.MaxLinDeviation;
            }
            else
            {
                Linearity = 0.002;
                _maxDevLinearity = 0.02;
            }

            // PerformFanStatusCommand reads FanStatus, so it is created here with every fan
            // reported present and on.
            InitAllFansOn();
        }

        /// <summary>
        /// A cooperative stop that loops and measurements poll. While it is set, most operations
        /// skip their work and clear txn.Success.
        /// </summary>
        public bool Stop { get { return _stopRequest; } set { _stopRequest = value; } }

        public global::Simulator.SimulatorOptions Options
        {
            get { return _simulatorOptions; }
            set
            {
                // Stores a new SimulatorOptions built from the assigned value rather than keeping
                // the caller's reference.
                _simulatorOptions = new global::Simulator.SimulatorOptions(value);
            }
        }

        HardwareState _hwState = HardwareState.NotReady;
        /// <summary>
        /// Raises OnUpdateHardwareState only when the state changes; assigning the current value
        /// raises nothing.
        /// </summary>
        public HardwareState HardwareStatus
        {
            get { return _hwState; }
            set
            {
                if (_hwState != value)
                {
                    _hwState = value;
                    OnUpdateHardwareState?.Invoke(this, new OnHardwareStateArgs(_hwState));
                }
            }
        }

        public void MoveLaserRadar(AzElRange position)
        {
            // Default speed is 60 degrees per second, expressed in radians per second (π/3).
            MoveLaserRadar(position, (1 * Math.PI / 180) * 60);
        }
        /// <summary>
        /// Shifts an azimuth by whole turns of 2π until it lies strictly between -_maxAz and
        /// _maxAz. For example, with _maxAz 3.5 an input of 4.0 becomes 4.0 − 2π ≈ −2.28.
        /// </summary>
        private double CorrectAngles(double angle)
        {
            while (angle >= _maxAz)
                angle -= 2 * Math.PI;
            while (angle <= -_maxAz)
                angle += 2 * Math.PI;

            return angle;
        }

        /// <summary>
        /// Blocks the caller while it walks _position toward the target, raising OnUpdatePosition
        /// about once a second, and then stores the target. The target object is clamped in place,
        /// and afterwards _position refers to that same object the caller passed in.
        /// </summary>
        public void MoveLaserRadar(AzElRange position, double speed)
        {
            // A zero speed means the default. The result is clamped to between 0.01 and 90 degrees
            // per second, in radians.
            speed = speed == 0 ? (1 * Math.PI / 180) * 60 : speed;
            speed = Math.Max((0.01 * Math.PI / 180), Math.Min((90.00 * Math.PI) / 180, speed));

            // Seconds between intermediate position updates; each step sleeps this long.
            const double UpdateRate = 1;

            // A zero or negative range is treated as no target, and the scanner doesn't move.
            if (position.Range <= 0)
                return;

            // Only an azimuth beyond ±_maxAz is wrapped by whole turns; elevation is clamped to
            // ±_maxEl instead.
            position.Az = Math.Abs(position.Az) > _maxAz ? CorrectAngles(position.Az) : position.Az;
            position.El = position.El > _maxEl ? _maxEl : position.El;
            position.El = position.El < -_maxEl ? -_maxEl : position.El;

            // A snapshot of the start, so the interpolation isn't fed by its own writes to
            // _position.
            AzElRange origin = (AzElRange)_position.Clone();

            //find the dominate axis   
            double azDistance = Math.Abs(position.Az - origin.Az);
            double elDistance = Math.Abs(position.El - origin.El);
            // The larger angular change sets the move time. Range changes add no time.
            double maxDistance = azDistance >= elDistance ? azDistance : elDistance;

            //determine the time
            double time = maxDistance / speed;
            // Returns when nothing changes. A range-only change still goes on: time is 0, steps
            // becomes −1 below, the loop is skipped, and the target is stored with one event.
            if ((maxDistance == 0) && (position.Range == _position.Range))
                return;

            //determine the number of steps
            int steps = (int)Math.Floor(time / UpdateRate);
            // A move that takes a whole number of seconds loses one step. At 60°/s, a 30° move
            // gives time 0.5 and 0 steps, so it jumps straight to the target. A 150° move gives
            // 2.5 s and 2 steps, at half and at full distance.
            steps = (time % UpdateRate) == 0 ? steps - 1 : steps;

            //break up the distance by the number of steps and the total time
            for (int i = 0; i < steps; i++)
            {
                if (_stopRequest)
                    break;

                // The fraction (i+1)/steps reaches 1 on the last step, so the last intermediate
                // update already sits on the target.
                _position.Az = origin.Az + (position.Az - origin.Az) * ((i + 1) / (double)steps);
                _position.El = origin.El + (position.El - origin.El) * ((i + 1) / (double)steps);
                _position.Range = origin.Range + (position.Range - origin.Range) * ((i + 1) / (double)steps);

                // The event follows the one-second sleep, so each update arrives after its step
                // has been held for a second.
                Thread.Sleep((int)Math.Floor(UpdateRate * 1000));
                OnUpdatePosition?.Invoke(this, null);
            }

            // Runs even after a stop, so a stopped move still lands on the target in state; only
            // the final event below is withheld.
            _position = position;

            //Send the completed position
            if (!_stopRequest)
                OnUpdatePosition?.Invoke(this, null);
        }

        /// <summary>
        /// Blocks while sweeping the range upward from the minimum focus limit in steps of 0.5, one
        /// every 50 ms with an update each. It then restores the starting range and reselects the
        /// fiber-laser focus. With limits 2 and 8, the budget of 0.6 shrinks by 0.05 per step,
        /// giving about 12 steps that reach a range of about 8.
        /// </summary>
        public void Autofocus()
        {
            if (_stopRequest)
                return;

            double origin = _position.Range;

            //set speed
            double speed = 0.5;
            double updateRate = 0.1;

            //set target
            double distance = (_focusLimits[1] - _focusLimits[0]) * updateRate;

            //perform search
            _position.Range = _focusLimits[0];
            while (distance > 0)
            {
                if (_stopRequest)
                {
                    break;
                }

                _position.Range += speed;
                Thread.Sleep((int)((1000 * speed) * updateRate));
                distance = distance - speed * updateRate;

                OnUpdatePosition?.Invoke(this, null);
            }

            //set range back to original
            if (!_stopRequest)
            {
                _position.Range = origin;
                ActiveFocus = LaserType.FiberLaser;
            }
        }

        /// <summary>
        /// Arguments may come in either order; they are swapped if needed. The minimum is then
        /// floored at 0 and the maximum held within 0 and the scanner's maximum range, so (10, −1)
        /// with a maximum of 60 stores 0 and 10. The call is ignored while a stop is pending.
        /// </summary>
        public void SetFocusLimits(double minLimit, double maxLimit)
        {
            if (_stopRequest)
                return;

            double maxScannerRange = ScannerTypeHelper.GetScannerMaxRange(_firmwareVersion.ScannerType);

            if (minLimit > maxLimit)
            {
                double temp = minLimit;
                minLimit = maxLimit;
                maxLimit = temp;
            }

            _focusLimits[0] = minLimit < 0 ? 0 : minLimit;
            maxLimit = maxLimit < 0 ? 0 : maxLimit;
            _focusLimits[1] = maxLimit > maxScannerRange ? maxScannerRange : maxLimit;
        }

        /// <summary>
        /// Maps the current range to a stage count with c0 / (c1 + range) + c2, truncated toward
        /// zero and floored at 0. With the fallback fiber-laser constants at range 2, −4750 / 2.12
        /// ≈ −2240.6, and adding 6150 gives 3909. A laser type other than the two handled keeps the
        /// old stage position.
        /// </summary>
        void SetStageToActiveFocus()
        {
            if (_stopRequest)
                return;


            if (_activeFocus == LaserType.IrHeNe)
                _focusPosition = (int)(_irConstants[0] / (_irConstants[1] + _position.Range) + _irConstants[2]);

            if (_activeFocus == LaserType.FiberLaser)
                _focusPosition = (int)(_redConstants[0] / (_redConstants[1] + _position.Range) + _redConstants[2]);

            _focusPosition = _focusPosition < 0 ? 0 : _focusPosition;
        }

        /// <summary>
        /// Blocks while it simulates linearization. Linearity and maximum deviation decay as
        /// gap·(slope+0.5)/n + start over iterations n, spaced 500 ms apart, and each iteration
        /// raises OnUpdateLinearization. Iterations under both limits count toward inTolIterations;
        /// reaching that count, a stop or iterationLimit ends the loop, and OnCompleteLinearization
        /// follows.
        /// </summary>
        public void Linearize(int id, ClrCode code)
        {
            double errorCriterion = 0.008;
            double maxDevLimit = 0.02;

            int iterationLimit = 100;
            int inTolIterations = 5;

            // Config entries that parse replace the starting values. LinValueThreshold is read in
            // thousandths and scaled by 0.001, so 20 becomes 0.02.
            var cfg = _configMgr.GetConfigObj(ConfigType.InitConfig);
            double.TryParse(cfg["Linearization", "ErrorCriterion"], out errorCriterion);
            if (double.TryParse(cfg["Linearization", "LinValueThreshold"], out maxDevLimit))
            {
                maxDevLimit = maxDevLimit * .001;
            }
            int.TryParse(cfg["Linearization", "InTolIterations"], out inTolIterations);
            int.TryParse(cfg["Linearization", "MaxIterations"], out iterationLimit);

            // Starting at half the limits makes the curve fall under them. With criterion 0.008,
            // linearity = 0.004·4.5/n + 0.004 = 0.018/n + 0.004, which is under 0.008 once n ≥ 5,
            // and a deviation limit of 0.02 behaves the same way. So n = 5 to 9 count, and the
            // fifth pass ends the loop at n = 9 after about 4.5 s.
            double linStart = errorCriterion / 2;
            double overallMaxDevStart = maxDevLimit / 2;
            int linSlope = 4;

            // Forced failure starts each curve at twice its limit, so the values stay above the
            // limits at every n and the loop runs to iterationLimit.
            if (_simulatorOptions.ForceLinearizationRoutineToFail)
            {
                linStart = errorCriterion * 2;
                overallMaxDevStart = maxDevLimit * 2;
            }

            int index1 = 0;
            int index2 = 0;
            // The opening report uses divisor 0.75. With criterion 0.008 it starts at 0.004·6 +
            // 0.004 = 0.028.
            Linearity = Math.Abs(errorCriterion - linStart) * (linSlope + 0.5) / 0.75 + linStart;
            _maxDevLinearity = Math.Abs(maxDevLimit - overallMaxDevStart) * (linSlope + 0.5) / 0.75 + overallMaxDevStart;
            OnUpdateLinearization?.Invoke(this, new OnLinearizationArgs(id, code, Linearity, _maxDevLinearity, index1, index2, "Starting Linearization", !_stopRequest));

            index2 = 1;
            while (index2 < iterationLimit)
            {
                if (_stopRequest)
                    break;

                Thread.Sleep(500);//wait the 500 milliseconds

                Linearity = Math.Abs(errorCriterion - linStart) * (linSlope + 0.5) / index2 + linStart;
                _maxDevLinearity = Math.Abs(maxDevLimit - overallMaxDevStart) * (linSlope + 0.5) / index2 + overallMaxDevStart;

                //get inTol
                if (Linearity < errorCriterion && _maxDevLinearity < maxDevLimit)
                {
                    index1++;
                }
                OnUpdateLinearization?.Invoke(this, new OnLinearizationArgs(id, code, Linearity, _maxDevLinearity, index1, index2, "", !_stopRequest));

                // The break comes before index2++, so the completion events report the index of
                // the last iteration that ran.
                if ((index1 >= inTolIterations) || (_stopRequest))
                    break;
                index2++;
            }
            if (!_stopRequest)
                OnUpdateLinearization?.Invoke(this, new OnLinearizationArgs(id, code, Linearity, _maxDevLinearity, index1, index2, "Linearization Complete", !_stopRequest));

            if (!_stopRequest)
                Thread.Sleep(500);

            // Raised even after a stop, with !_stopRequest as its success flag.
            OnCompleteLinearization?.Invoke(this, new OnLinearizationArgs(id, code, Linearity, _maxDevLinearity, index1, index2, "Linearization Complete", !_stopRequest));
        }

        /// <summary>
        /// Re-applies forced values from the current simulator options; without forcing, the
        /// current values stay.
        /// </summary>
        public void UpdateLinearizationValues()
        {
            if (_simulatorOptions.ForceLinearizationValue)
            {
                Linearity = _simulatorOptions.LinearizationValue;
                _maxDevLinearity = _simulatorOptions.MaxLinDeviation;
            }
        }

        /// <summary>
        /// Success is ANDed, so a transaction already marked failed stays failed, and a pending
        /// stop clears it without reading any values.
        /// </summary>
        public void GetSigProc(TxnClrSigProc txn)
        {
            if (_stopRequest == false)
            {
                _sigProcessing.GetValues(txn);
            }

            txn.Success &= !_stopRequest;
        }

        public void SetSigProc(TxnClrSigProc txn)
        {
            if (_stopRequest == false)
            {
                _sigProcessing.SetValues(txn);
            }
            txn.Success &= !_stopRequest;
        }

        /// <summary>
        /// Returns the header for the id stored in the active-MCM file, or null. When the text
        /// isn't a long, or the lookup throws or finds no record (its Header access then throws),
        /// the file is deleted, so later calls see no active MCM.
        /// </summary>
        MCMHeader GetActiveMCM()
        {
            if (!System.IO.File.Exists(ActiveMCMFileName)) return null;

            long mcmId;
            if (Int64.TryParse(System.IO.File.ReadAllText(ActiveMCMFileName), out mcmId))
            {
                try
                {
                    return MCMDatabase.Instance.FindMCM(mcmId).Header;
                }
                catch (Exception ) { }
            }

            System.IO.File.Delete(ActiveMCMFileName);
            return null;
        }
        /// <summary>
        /// Parses one JSON command and writes the answered command back into txn.Json. Every
        /// successful command jumps to GetActiveMCM, so the response ends with IsActiveMCM and,
        /// when one is set, ActiveMCM. Exceptions set job.Success to false with the message in
        /// job.Error, and a parse failure clears txn.Success instead. OnJsonTxn is raised from
        /// finally in every case, including the early return for firmware without an MCM database,
        /// which leaves txn unchanged.
        /// </summary>
        public void PerformMCMDbCommand(int id, ClrCode code, TxnClrJson txn)
        {
            JsonCommand job = null;
            try
            {
                if (!FirmwareSupportChecker.IsMCMDatabaseAvailable(_firmwareVersion))
                    return;

                job = JsonCommand.FromJson( txn.Json);

                job.Success = true;
                job.Error = null;
                job.Response = new System.Collections.Generic.Dictionary<string, object>();

                switch (job.Command)
                {
                    case "FindAllMCMs":
                        // Distinct defaults to true when the parameter is absent.
                        var parameters1 = job.ParameterAs<bool?>("Distinct");
                        var mcms = MCMDatabase.Instance.FindAllMCMs(parameters1 ?? true);
                        job.Response["MCMs"] = mcms;
                        goto case "GetActiveMCM";

                    // Chooses the MCM by the first given parameter among UseIMU, Id, Name and
                    // RobotFrame. A chosen MCM is written to the active file before the state is
                    // reported.
                    case "ActivateMCM":
                        long? id1 = job.ParameterAs<long?>("Id");
                        string name1 = job.ParameterAs<string>("Name");
                        double[] robotFrame = job.ParameterAs<double[]>("RobotFrame");
                        var useIMU = job.ParameterAs("UseIMU", false);

                        MCMHeader newActiveMCM = null;
                        // An IMU mismatch doesn't throw. It clears the active file and sets
                        // job.Error while Success stays true, so GetActiveMCM then reports
                        // IsActiveMCM false. The error and threshold are shown in degrees (radians
                        // × 180/π).
                        if (useIMU)
                        {
                            var algorithm = MCMDBActivateMcmCommand.FrameMatchAlgorithm.CorrelatedFromWristAngles;
                            double threshold = MCMDBActivateMcmCommand.MatchAngularThreshold(job) ?? MCMDBActivateMcmCommand.DefaultMatchAngularThreshold;
                            double[] wristFrame = QueryIMU();
                            var match = MCMDatabase.Instance.FindBestMCM(wristFrame, true, algorithm, threshold);
                            bool MCMFound = match.Item1;
                            MCMHeader MCM = match.Item2;
                            double error = match.Item3;


                            if (MCMFound)
                            {
                                newActiveMCM = MCM;
                                job.Response["MatchError"] = error;
                            }
                            else
                            {
                                if (System.IO.File.Exists(ActiveMCMFileName))
                                {
                                    System.IO.File.Delete(ActiveMCMFileName);
                                }

                                string errorText = "No matching MCM with IMU recording could be found.";
                                if (MCM == null)
                                {
                                    errorText += " No MCMs with IMU recordings were present in the database. Setting factory calibration active.";
                                }
                                else if (error == double.MaxValue)
                                {
                                    errorText += " No MCMs were found with valid frames for comparison. Setting factory calibration active.";
                                }
                                else
                                {
                                    errorText += string.Format(" Closest match was '{0}' but match of {1:F2} degrees exceeded threshold of {2:F2} degrees. Setting factory calibration active.", MCM.Name, error * 180 / Math.PI, threshold * 180 / Math.PI);
                                }
                                job.Error = errorText;
                            }
                        }
                        else if (id1.HasValue)
                        {
                            // A positive id activates that record and throws if it isn't found. An
                            // id of zero or less clears the active MCM instead.
                            if (id1 > 0)
                            {
                                //Activate by Id
                                var mcm = MCMDatabase.Instance.FindMCM(id1.Value);
                                if (mcm == null)
                                    throw new Exception(string.Format("MCM with id {0} was not found in the database.", id1));
                                newActiveMCM = mcm.Header;
                            }
                            else if (System.IO.File.Exists(ActiveMCMFileName))
                            {
                                System.IO.File.Delete(ActiveMCMFileName);
                            }
                        }
                        else if (name1 != null)
                        {
                            //Activate by name
                            var mcm = MCMDatabase.Instance.FindMCM(name1);
                            if (mcm == null)
                                throw new Exception("MCM '" + name1 + "' was not found in the database.");
                            newActiveMCM = mcm.Header;
                        }
                        else if (robotFrame != null)
                        {
                            //Activate by frame 
                            var algorithm = MCMDBActivateMcmCommand.MatchAlgorithm(job) ?? MCMDBActivateMcmCommand.DefaultFrameMatchAlgorithm;
                            double threshold = MCMDBActivateMcmCommand.MatchAngularThreshold(job) ?? MCMDBActivateMcmCommand.DefaultMatchAngularThreshold;
                            // Unlike the IMU path, a robot-frame miss throws below. The active
                            // file stays as it was, Success becomes false, and the error and
                            // threshold appear in raw units.
                            var match = MCMDatabase.Instance.FindBestMCM(robotFrame, false, algorithm, threshold);
                            bool MCMFound = match.Item1;
                            MCMHeader MCM = match.Item2;
                            double error = match.Item3;

                            if (MCMFound)
                            {
                                newActiveMCM = MCM;
                                job.Response["MatchError"] = error;
                            }
                            else
                            {
                                string errorText = "No matching user MCM could be found.";
                                if (MCM == null)
                                {
                                    errorText += " No user MCMs were present in the database. Setting factory calibration active.";
                                }
                                else
                                {
                                    errorText += string.Format(" Closest match was '{0}' but match of {1} exceeded threshold of {2}.", MCM.Name, error, threshold);
                                }
                                throw new Exception(errorText);
                            }
                        }
                        else
                        {
                            throw new Exception("Parameters did not specify which MCM to apply");
                        }

                        // Stays null for a cleared id, so no file is written in that case.
                        if (newActiveMCM != null)
                        {
                            System.IO.File.WriteAllText(ActiveMCMFileName, newActiveMCM.Id.ToString());
                        }
                        goto case "GetActiveMCM";

                    case "ClearActiveMCM":
                        if (System.IO.File.Exists(ActiveMCMFileName))
                        {
                            System.IO.File.Delete(ActiveMCMFileName);
                        }
                        goto case "GetActiveMCM";

                    // The inserted record is read back by its new id so the response holds the
                    // stored header. Activate must be explicitly true to make the record active.
                    case "InsertMCM":
                        var mcm1 = job.ParameterAs<MCMRecord>("MCM");
                        var activate = job.ParameterAs<bool?>("Activate");
                        var newId = MCMDatabase.Instance.InsertMCM(mcm1);
                        var record = MCMDatabase.Instance.FindMCM(newId);
                        if (record == null)
                            throw new Exception("Error inserting record in database");

                        job.Response["MCM"] = record.Header;
                        if (activate == true)
                            System.IO.File.WriteAllText(ActiveMCMFileName, record.Header.Id.ToString());

                        goto case "GetActiveMCM";

                    // File.Delete doesn't throw for a missing file, so this works with or without
                    // an active MCM.
                    case "DeleteAllMCM":
                        MCMDatabase.Instance.DeleteAll();
                        System.IO.File.Delete(ActiveMCMFileName);
                        goto case "GetActiveMCM";

                    // Id takes precedence over Name, an id of 0 or less throws, and with neither
                    // parameter nothing is deleted. The active file isn't touched here, but
                    // GetActiveMCM then deletes it if its record is gone.
                    case "DeleteMCM":
                        var id2 = job.ParameterAs<long?>("Id");
                        var name2 = job.ParameterAs<string>("Name");
                        if (id2.HasValue)
                        {
                            if (id2 > 0)
                                MCMDatabase.Instance.Delete(id2.Value);
                            else
                                throw new ArgumentException("Cannot delete MCM with id=0");
                        }
                        else if (name2 != null)
                            MCMDatabase.Instance.Delete(name2);
                        goto case "GetActiveMCM";

                    // Any other command name throws and is reported through job.Error.
                    default:
                        throw new Exception("Unknown command");

                    case "GetActiveMCM":
                        {
                            var mcm = GetActiveMCM();
                            if (mcm != null)
                            {
                                job.Response["IsActiveMCM"] = true;
                                job.Response["ActiveMCM"] = mcm;
                            }
                            else
                            {
                                job.Response["IsActiveMCM"] = false;
                            }
                            return;
                        }
                }
            }
            catch (Exception e)
            {
                if (job != null)
                {
                    job.Success = false;
                    job.Error = e.Message;
                }
                else
                {
                    txn.Success = false;
                }
            }
            finally
            {
                if (job != null)
                {
                    txn.Json = job.ToJson();
                }
                OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Builds a 4×4 frame from the gravity vector stored in the host simulator registry, with
        /// defaults 0, 0, −1. A near-zero vector is replaced by straight down. Two axes
        /// perpendicular to gravity come from cross products, and +X is the helper axis when
        /// gravity is nearly parallel to −Z.
        /// </summary>
        private double[] QueryIMU()
        {
            var grav = new AlbeNex.LR.MathLib.AsiVector3D(
                                    AlbeNex.LR.HostSimRemoteControl.HostSimRegistry.GetRegValueDouble("AccelerometerX", 0, false),
                                    AlbeNex.LR.HostSimRemoteControl.HostSimRegistry.GetRegValueDouble("AccelerometerY", 0, false),
                                    AlbeNex.LR.HostSimRemoteControl.HostSimRegistry.GetRegValueDouble("AccelerometerZ", -1, false));
            if (grav.Length() < 1e-6)
            {
                grav.I = grav.J = 0;
                grav.K = -1;
            }

            grav.UnitizeThis();
            var temp = grav.Cross(new AsiVector3D(0, 0, -1));
            if (temp.Length() < 0.01) temp = grav.Cross(new AsiVector3D(1, 0, 0));
            temp.UnitizeThis();
            var temp2 = grav.Cross(temp);
            temp2.UnitizeThis();

            // matrix is arranged in column-major storage order
            double[] robotFrame = {
                                     temp.I,  temp2.I, grav.I, 0,
                                     temp.J,  temp2.J, grav.J, 0,
                                     temp.K,  temp2.K, grav.K, 0,
                                        0,             0,  0, 1};
            // Read column-major, each group of four stored values is a column. So temp, temp2 and
            // grav form the first three rows of the rotation, and the translation is zero.
            return robotFrame;
        }

        /// <summary>
        /// Handles a batch of camera commands from JSON for firmware 10 and later. Older firmware
        /// returns at once, and finally still raises OnJsonTxn with txn unchanged. Each command has
        /// its own try, so one failure marks only that command and the rest still run; a failure to
        /// parse the batch clears txn.Success instead.
        /// </summary>
        public void PerformCameraJsonCommand(int id, ClrCode code, TxnClrJson txn)
        {
            AlbeNex.LR.UI10.Video.G4VideoTxn job = null;
            try
            {
                if (_firmwareVersion.Major < 10)
                    return;

                job = AlbeNex.LR.UI10.Video.JsonHelper.FromJson<AlbeNex.LR.UI10.Video.G4VideoTxn>(txn.Json);
                foreach (var cmd in job.Commands)
                {
                    try
                    {
                        cmd.Success = true;
                        cmd.Error = null;
                        cmd.Response = new Dictionary<string, object>();

                        switch (cmd.Command)
                        {
                            case "GetCameraOn":
                                cmd.Response["On"] = _camera.IsCameraOn;
                                break;
                            case "SetCameraOn":
                                // A missing On parameter defaults to true, here and for
                                // SetServerOn.
                                bool camOn = cmd.ParameterAs("On", true);
                                _camera.IsCameraOn = camOn;
                                cmd.Response["On"] = _camera.IsCameraOn;
                                break;
                            case "GetServerOn":
                                cmd.Response["On"] = _camera.IsServerOn;
                                break;
                            case "SetServerOn":
                                bool vidOn = cmd.ParameterAs("On", true);
                                _camera.IsServerOn = vidOn;
                                cmd.Response["On"] = _camera.IsServerOn;
                                break;
                            case "GetServerStreamAddress":
                                cmd.Response["Address"] = _camera.ServerStreamAddress;
                                break;
                            case "GetSupportedVideoModes":
                                cmd.Response["Modes"] = _camera.SupportedVideoModes;
                                break;
                            case "GetMaxMinShutterSpeeds":
                                // MaxMinShutterSpeeds is read with index 0 as the minimum and
                                // index 1 as the maximum.
                                cmd.Response["Min"] = _camera.MaxMinShutterSpeeds[0];
                                cmd.Response["Max"] = _camera.MaxMinShutterSpeeds[1];
                                break;
                            case "GetCameraShutterSpeed":
                                cmd.Response["ShutterSpeed"] = _camera.ShutterSpeed;
                                break;
                            case "SetCameraShutterSpeed":
                                // When absent, the shutter defaults to 0.005 and persist to true.
                                // The response reads back what the camera kept, not the request.
                                double shutter = cmd.ParameterAs("ShutterSpeed", 0.005);
                                bool persist = cmd.ParameterAs("Persist", true);
                                _camera.SetShutterSpeed(shutter, persist);
                                cmd.Response["ShutterSpeed"] = _camera.ShutterSpeed;
                                break;
                            case "GetCameraVideoMode":
                                cmd.Response["Mode"] = _camera.VideoMode;
                                break;
                            case "GetCameraExposureMode":
                                cmd.Response["Mode"] = _camera.IsAutoExposure ? "Auto" : "ShutterPriority";
                                break;
                            case "SetCameraExposureMode":
                                string mode = cmd.ParameterAs("Mode", "ShutterPriority");
                                // Only Auto and ShutterPriority are accepted; anything else fails
                                // this command alone.
                                if (mode == "Auto")
                                    _camera.IsAutoExposure = true;
                                else if (mode == "ShutterPriority")
                                    _camera.IsAutoExposure = false;
                                else
                                    throw new Exception("Unknown exposure mode");
                                cmd.Response["Mode"] = _camera.IsAutoExposure ? "Auto" : "ShutterPriority";
                                break;
                            case "GetCameraCalibration":
                                // Each value falls back to the given default when the entry is
                                // missing or doesn't parse, as TryParseCfgDouble does.
                                var cfg = _configMgr.GetConfigObj(ConfigType.VideoCamera);
                                cmd.Response["LaserPositionX"] = TryParseCfgDouble(cfg, "Calibration", "LaserPositionX", 1024);
                                cmd.Response["LaserPositionY"] = TryParseCfgDouble(cfg, "Calibration", "LaserPositionY", 1024);
                                cmd.Response["ImageSensorAngleOffset"] = TryParseCfgDouble(cfg, "Calibration", "ImageSensorAngleOffset", 0);
                                cmd.Response["RangeMagOffset"] = TryParseCfgDouble(cfg, "Calibration", "RangeMagOffset", 6.20683e-005);
                                cmd.Response["RangeMagSlope"] = TryParseCfgDouble(cfg, "Calibration", "RangeMagSlope", 0);
                                break;


                            case "GetColorTemperature":
                                cmd.Response["ColorTemperature"] = _camera.ColorTemp;
                                break;
                            case "SetColorTemperature":
                                // Read as object and converted, so an integer or a floating JSON
                                // number is accepted; when absent the value is 5000.
                                _camera.ColorTemp = Convert.ToInt32(cmd.ParameterAs<object>("ColorTemperature", 5000));
                                cmd.Response["ColorTemperature"] = _camera.ColorTemp;
                                break;


                            case "GetGammaFactor":
                                cmd.Response["GammaFactor"] = _camera.GammaFactor;
                                break;
                            case "SetGammaFactor":
                                _camera.GammaFactor = cmd.ParameterAs("GammaFactor", 1.0);
                                cmd.Response["GammaFactor"] = _camera.GammaFactor;
                                break;


                            // Accepted and reported as a success with an empty response; nothing
                            // changes.
                            case "AdjustCameraWhiteBalance":
                                break;
                            default:
                                throw new Exception("Unknown command");
                        }
                    }
                    catch (Exception e)
                    {
                        cmd.Success = false;
                        cmd.Error = e.Message;
                    }
                }
            }
            catch (Exception)
            {
                txn.Success = false;
            }
            finally
            {
                if (job != null)
                {
                    txn.Json = AlbeNex.LR.UI10.Video.JsonHelper.ToJson(job);
                }
                OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Only UpdateFanStatus changes state. For each fan, true sets its bit in Status, false
        /// clears it and null leaves it. Every code gets a reply built from the current Mask and
        /// Status, with Success true, sent through OnFanStatus.
        /// </summary>
        public void PerformFanStatusCommand(int id, TxnClrFanStatus txn)
        {
            ClrCode code = txn.ClrCode;
            if (code == ClrCode.UpdateFanStatus)
            {
                foreach (var fan in (SystemFan[])Enum.GetValues(typeof(SystemFan)))
                {
                    var status = txn[fan];
                    if (status == true)
                    {
                        FanStatus.Status = FanStatus.Status | fan;
                    }
                    else if (status == false)
                    {
                        FanStatus.Status = FanStatus.Status & ~fan;
                    }
                }
            }


            var rtnTxn = new TxnClrFanStatus(code)
            {
                Mask = FanStatus.Mask,
                Status = FanStatus.Status,
                Id = txn.Id,
                Success = true,
            };
            OnFanStatus?.Invoke(this, new OnFanStatusArgs(rtnTxn));
        }

        /// <summary>
        /// Parses with the invariant culture, so '.' is the decimal separator. A missing entry logs
        /// a warning and a parse error logs the exception, and both return defaultVal.
        /// </summary>
        double TryParseCfgDouble(CfgGeneric cfg, string section, string entry, double defaultVal)
        {
            try
            {
                if (cfg.HasEntry(section, entry))
                {
                    return double.Parse(cfg[section, entry], System.Globalization.CultureInfo.InvariantCulture);
                }
                LogManager.GetLogger().Warn("Config: " + cfg.ConfigType.ToString() + "[" + section + "][" + entry + "] was not present in cfg");
                return defaultVal;
            }
            catch (Exception e)
            {
                ExceptionHelper.Log(e);
                return defaultVal;
            }
        }


        /// <summary>
        /// When this file exists an MCM is active, and its text is that MCM's id. The MCM methods
        /// write, read and delete it.
        /// </summary>
        static string ActiveMCMFileName { get { return System.IO.Path.Combine(global::Simulator.SystemSettingsHandler.InternalSettingsFolder, "ActiveMCM.txt"); } }

        /// <summary>
        /// Reads scanner, laser, camera and advise settings in separate try blocks. A failure in
        /// one group applies that group's fallbacks and leaves the others alone.
        /// </summary>
        void InitScannerInfo()
        {
            var cfg = _configMgr.GetConfigObj(ConfigType.ScannerOptions);
            try
            {
                // Position is stored as range, azimuth, elevation, in that order.
                var temp = cfg["Scanner Parameters", "Position"].Split(new char[] { ',' });
                _position.Range = double.Parse(temp[0]);
                _position.Az = double.Parse(temp[1]);
                _position.El = double.Parse(temp[2]);

                var temp1 = cfg["Scanner Parameters", "FocusLimits"].Split(new char[] { ',' });
                _focusLimits[0] = double.Parse(temp1[0]);
                _focusLimits[1] = double.Parse(temp1[1]);
                // If only this line fails, the catch resets position and focus limits but leaves
                // the focus laser unchanged.
                _activeFocus = (LaserType)int.Parse(cfg["Laser Parameters", "LaserFocus"]);
            }
            catch
            {
                _position.Range = 2;
                _position.Az = 0;
                _position.El = 0;
                _focusLimits[0] = 2;
                _focusLimits[1] = 8;
            }

            cfg = _configMgr.GetConfigObj(ConfigType.Scanners);
            try
            {
                _stageLimits[0] = int.Parse(cfg["Focus", "MinStage"]);
                _stageLimits[1] = int.Parse(cfg["Focus", "MaxStage"]);
                _irConstants[0] = double.Parse(cfg["Focus", "IrFocusConst1"]);
                _irConstants[1] = double.Parse(cfg["Focus", "IrFocusConst2"]);
                _irConstants[2] = double.Parse(cfg["Focus", "IrFocusConst3"]);
                _redConstants[0] = double.Parse(cfg["Focus", "RedFocusConst1"]);
                _redConstants[1] = double.Parse(cfg["Focus", "RedFocusConst2"]);
                _redConstants[2] = double.Parse(cfg["Focus", "RedFocusConst3"]);
                _maxAz = double.Parse(cfg["Position", "MaxAz"]);
                _maxEl = double.Parse(cfg["Position", "MaxEl"]);
            }
            catch
            {
                _stageLimits[0] = 0;
                _stageLimits[1] = 6250;
                _irConstants[0] = -5100;
                _irConstants[1] = 0.15;
                _irConstants[2] = 5850;
                _redConstants[0] = -4750;
                _redConstants[1] = 0.12;
                _redConstants[2] = 6150;
                _maxAz = 185;
                _maxEl = 360;
            }

            cfg = _configMgr.GetConfigObj(ConfigType.LaserOptions);
            try
            {
                _laserIntensity = int.Parse(cfg["Infiber Laser", "Intensity"]);
                _intensityLimits[0] = int.Parse(cfg["Infiber Laser", "MinIntensity"]);
                _intensityLimits[1] = int.Parse(cfg["Infiber Laser", "MaxIntensity"]);
            }
            catch
            {
                _laserIntensity = 191; // Setting to 191 instead of 255 for IR passthrough
                _intensityLimits[0] = 0;
                _intensityLimits[1] = 255;
            }

            cfg = _configMgr.GetConfigObj(ConfigType.CameraOptions);
            try
            {
                // Read with an empty section name. If the entry is missing or not a number, the
                // default model stays.
                _cameraType = (Camera.CameraType)int.Parse(cfg["", "CameraModel"]);
            }
            catch { }

            //init advise template data
            cfg = _configMgr.GetConfigObj(ConfigType.UserStatisticsOutput);
            try
            {
                // Times are stored as quoted tick counts; the quotes are trimmed, and
                // ConvertToDateTime maps bad values to MinValue. A parse failure stops the block
                // at that line, so the later values keep their defaults.
                _lastSelfTestTime = ConvertToDateTime(cfg["Advise Status", "LastSelfTestTime"].Trim('\"'));
                _lastSelfTestTemp = double.Parse(cfg["Advise Status", "LastSelfTestTemp"]);
                _lastFlipTestTime = ConvertToDateTime(cfg["Advise Status", "LastFlipTestTime"].Trim('\"'));
                _lastFlipTestTemp = double.Parse(cfg["Advise Status", "LastFlipTestTemp"]);
                _lastCalibrationTime = ConvertToDateTime(cfg["Advise Status", "LastCalibrationTime"].Trim('\"'));
                _lastCalibrationTemp = double.Parse(cfg["Advise Status", "LastCalibrationTemp"]);
            }
            catch { }
        }

        /// <summary>
        /// Generic readings for EnvironmentVersion 0, added after the entries that every layout
        /// shares.
        /// </summary>
        void SetLegacyGenericEnvironmentData()
        {
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureLensMiscTheodoliteHead, 5);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureLensMiscTheodoliteHeadLeft, 6);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitchRobot, 16);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRollRobot, 17);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitchMarble, 18);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRollMarble, 19);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMarbleFiber1, 20);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMarbleFiber2, 21);
            _envValues80.SetEnvironmentValue(ClrEnvironment.LoOvenTec, 22);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMarbleFiber3, 23);
            return;
        }

        /// <summary>
        /// Layout for EnvironmentVersion 1. It adds oven and wavelength-monitor entries and stores
        /// NaN for the third marble fiber reading.
        /// </summary>
        void SetG3GenericEnvironmentData()
        {
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureInnerOven, 118);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureOuterOven, 119);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HighFrequencyWavelengthMonitor1, 120);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HighFrequencyWavelengthMonitor2, 121);


            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitchRobot, 16);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRollRobot, 17);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitchMarble, 18);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRollMarble, 19);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMarbleFiber1, 20);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMarbleFiber2, 21);
            _envValues80.SetEnvironmentValue(ClrEnvironment.LoOvenTec, 22);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMarbleFiber3, double.NaN);
            return;
        }

        /// <summary>
        /// Layout for EnvironmentVersion 2. It adds fiber-length, laser and TEC entries and
        /// inclination readings in degrees and volts, with several sensors at 0 or −1.
        /// </summary>
        void SetG4GenericEnvironmentData()
        {
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureInnerOven, 118);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureOuterOven, 119);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HighFrequencyWavelengthMonitor1, 120);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HighFrequencyWavelengthMonitor2, 121);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberWorkingLengthTemperature1, 122);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberWorkingLengthTemperature2, 123);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberWorkingLengthTemperature3, 124);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitchRobotDegree, 126);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRollRobotDegree, 127);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitchMarbleDegree, 128);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRollMarbleDegree, 129);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRollMarbleVolt, 0.21);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitchMarbleVolt, 0.22);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureLOOven, 30);
            _envValues80.SetEnvironmentValue(ClrEnvironment.LBTemperatureSensor0, 0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.LBTemperatureSensor1, 0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.LBTemperatureSensor2, -1);
            _envValues80.SetEnvironmentValue(ClrEnvironment.LBTemperatureSensor3, 0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserCurrent, 133);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserForwardPower, 134);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserTEC, 135);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserCurrent, 136);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberForwardPower, 137);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InnerOvenTec, 138);
            _envValues80.SetEnvironmentValue(ClrEnvironment.OuterOvenTec, 139);
        }

        /// <summary>
        /// Fills the fixed record with constant readings, then the generic record with the shared
        /// entries, then the set chosen by EnvironmentVersion. Any version other than 0 or 1 gets
        /// the version 2 set.
        /// </summary>
        void InitEnvironment()
        {
            _envValues.AirPressure = 1010;
            _envValues.FiberLaserCurrent = 0.9;
            _envValues.FiberLaserPD = 1.5;
            _envValues.Humidity = 35;
            _envValues.InclinationPitch = 0;
            _envValues.InclinationRoll = 0;
            _envValues.InnerOvenTEC = 1.25;
            _envValues.IRLaserCurrent = 1.5;
            _envValues.IRLaserPD = 0.5;
            _envValues.IRLaserTEC = 1.25;
            _envValues.OuterOvenTEC = 1.25;
            _envValues.TemperatureAir = 20;
            _envValues.TemperatureHead = 25;
            _envValues.TemperatureLOOven = 30;
            _envValues.TemperatureOuterOven = 34;
            _envValues.HygroClipValid = _hygroValid;


            _envValues80.AirPressure = 1010;
            _envValues80.TemperatureAir = 20;
            _envValues80.TemperatureHead = 25;

            //init arrays for isizer body query temperatures
            //MechRef
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMechRef1, 3);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMechRef2, 4);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMechRef0, 101);
            //AohSensors
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors1, 7);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors0, 103);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors2, 104);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors3, 105);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors4, 106);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors5, 107);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors6, 108);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors7, 109);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors8, 110);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors9, 111);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors10, 112);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors11, 113);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors12, 114);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAohSensors13, 115);
            //MiscTheodolite
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMiscTheodolite1, 9);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMiscTheodolite4, 12);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMiscTheodolite5, 13);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMiscTheodolite0, 116);
            //Marble
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMarbleFiber0, 117);
            _envValues80.HygroClipValid = _hygroValid;

            switch (EnvironmentVersion)
            {
                case 0:
                    SetLegacyGenericEnvironmentData();
                    break;
                case 1:
                    SetG3GenericEnvironmentData();
                    break;
                default:
                case 2:
                    SetG4GenericEnvironmentData();
                    break;
            }
        }

        /// <summary>
        /// Writes temperature and humidity into both records; ignored while a stop is pending.
        /// </summary>
        public void OverrideHygro(double temperature, double humidity)
        {
            if (!_stopRequest)
            {
                _envValues.TemperatureAir = temperature;
                _envValues.Humidity = humidity;
                _envValues80.TemperatureAir = temperature;
                _envValues80.Humidity = humidity;
            }
        }

        /// <summary>
        /// Changes only the generic record's validity; the fixed record keeps the value copied at
        /// startup.
        /// </summary>
        public void OverrideHygroValid(bool validity)
        {
            if (!_stopRequest)
            {
                _envValues80.HygroClipValid = validity;
            }
        }

        /// <summary>
        /// Moves to the first point, blocking, then emits interpolated points along the line as
        /// scan updates and finishes with OnScanComplete. Points are spaced by txn.Freq in
        /// straight-line distance.
        /// </summary>
        public void ScanMetrology(int id, ClrCode code, TxnClrScan txn)
        {
            // goes to position before scanning starts
            if (!_stopRequest)
                MoveLaserRadar(new AzElRange(txn.Az1, txn.El1, txn.Range1));

            // Upper bound on points per update.
            const int MaxBufferSize = 100;
            int DataSizeFactor;

            AzElRange point1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange point2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            // When the azimuths differ by more than π, 2π is added to the smaller one so the path
            // takes the short way: 3.0 and −3.0 become 3.0 and about 3.28.
            if (Math.Abs(point2.Az - point1.Az) > Math.PI)
            {
                if ((point2.Az - point1.Az) > 0)
                    point1.Az = point1.Az + (2 * Math.PI);
                else
                    point2.Az = point2.Az + (2 * Math.PI);
            }

            // The point count is floor(distance / Freq) + 1, so a distance of 10 at Freq 0.2 gives
            // 51.
            int dataPointNumber = (int)Math.Floor((point1.ToAsiPoint3D().Distance(point2.ToAsiPoint3D()) / txn.Freq) + 1);



            // Estimated milliseconds per point: 200, or 500 for 2 mm SMR spheres.
            int tempSpacing = 200;
            if (txn.TargetType == TargetType.SMRSpheres2mm)
            {
                tempSpacing = 500;
            }

            var vec1 = new AsiVector3D(AsiPoint3D.Origin, point1.ToAsiPoint3D());
            var vec2 = new AsiVector3D(AsiPoint3D.Origin, point2.ToAsiPoint3D());
            var angle = Math.Acos(vec1.Dot(vec2) / (vec1.Length() * vec2.Length()));
            // Allows one second for every 30 degrees of angle between the two directions.
            int angleMilliseconds = (int)(angle / (30 * Math.PI / 180) * 1000);

            int estimatedMillisecondsPerDataPoint = (dataPointNumber * tempSpacing + angleMilliseconds) / dataPointNumber;

            // The per-point estimate is at least 200 ms because the angle term is never negative.
            // So 100 divided by it is 0 in integer division, the buffer size is 1, and each point
            // goes out as its own update.
            DataSizeFactor = Math.Max(1, Math.Min(MaxBufferSize, (MaxBufferSize / estimatedMillisecondsPerDataPoint)));


            AzElRangeVectorQuality[] data = new AzElRangeVectorQuality[DataSizeFactor];
            int i = 0;
            // i is incremented before use, so the first emitted point lies at fraction 1/n past
            // the start and the last lands exactly on point2.
            while (i < dataPointNumber)
            {
                if (_stopRequest)
                {
                    break;
                }

                int idx = i++ % DataSizeFactor;
                data[idx] = new AzElRangeVectorQuality();

                data[idx].Point.Az = point1.Az + (point2.Az - point1.Az) * ((double)i / dataPointNumber);
                data[idx].Point.El = point1.El + (point2.El - point1.El) * ((double)i / dataPointNumber);
                data[idx].Point.Range = point1.Range + (point2.Range - point1.Range) * ((double)i / dataPointNumber);

                // Quality runs from just over 100 up to 101 along the scan.
                data[idx].Quality = 100 + (double)i / dataPointNumber;

                data[idx].Point2.Az = data[idx].Point.Az;
                data[idx].Point2.El = data[idx].Point.El;
                // The second point sits 1 closer in range, or at half the range when the range is
                // 1 or less.
                data[idx].Point2.Range = data[idx].Point.Range > 1 ? data[idx].Point.Range - 1 : data[idx].Point.Range / 2;

                if ((i % DataSizeFactor) == 0 || i == dataPointNumber)
                {
                    if (!_stopRequest)
                    {
                        // The same array object is refilled after each update, so a subscriber
                        // that keeps it sees later points.
                        OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(data));
                    }
                }
            }
            txn.Success &= !_stopRequest;
            OnScanComplete?.Invoke(this, new OnScanCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Works like ScanMetrology but is paced by angle: time is the angle between the endpoints
        /// divided by the scan rate, and points = floor(data rate × time) + 1. For example, 0.1 rad
        /// at 0.5 rad/s takes 0.2 s, which at 1000 per second gives 201 points.
        /// </summary>
        public void ScanPseudoVision(int id, ClrCode code, TxnClrScan txn)
        {
            // goes to position before scanning starts
            if (!_stopRequest)
                MoveLaserRadar(new AzElRange(txn.Az1, txn.El1, txn.Range1));

            const double StdDataSpacingInInches = 0.2;

            // Scan rate is clamped to 0.001 to 60 degrees per second, in radians, and data rate to
            // 0.001 to 1000 per second.
            double curvedScanPathMaxScanRate = Math.Max((0.001 * Math.PI / 180), Math.Min((60.00 * Math.PI) / 180, txn.ScanRate));
            double curvedScanPathMaxDataRate = Math.Max(0.001, Math.Min(1000.00, txn.DataRate));

            AzElRange pt1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange pt2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            if (Math.Abs(pt2.Az - pt1.Az) > Math.PI)
            {
                if ((pt2.Az - pt1.Az) > 0)
                    pt1.Az = pt1.Az + (2 * Math.PI);
                else
                    pt2.Az = pt2.Az + (2 * Math.PI);
            }


            var vec1 = new AsiVector3D(AsiPoint3D.Origin, pt1.ToAsiPoint3D());
            var vec2 = new AsiVector3D(AsiPoint3D.Origin, pt2.ToAsiPoint3D());

            double time = (Math.Acos(vec1.Dot(vec2) / (vec1.Length() * vec2.Length()))) / curvedScanPathMaxScanRate;
            int total_dataPoints = (int)Math.Floor(curvedScanPathMaxDataRate * time) + 1;
            double actualDataSpacingInDegs = time / total_dataPoints;

            // This is 0.2 divided by the time per point, clamped to 1 to 100. For 201 points over
            // 0.2 s that comes to about 201 and is clamped to 100, so the updates hold 100, 100
            // and finally 1 point.
            int updateSizeDataPoints = Math.Max(1, Math.Min(100, (int)(StdDataSpacingInInches / actualDataSpacingInDegs)));

            AzElRangeVectorQuality[] data = new AzElRangeVectorQuality[updateSizeDataPoints];

            int i = 0;
            while (i < total_dataPoints)
            {
                if (_stopRequest)
                {
                    break;
                }

                int idx = i++ % updateSizeDataPoints;
                data[idx] = new AzElRangeVectorQuality();
                data[idx].Point.Az = pt1.Az + (pt2.Az - pt1.Az) * ((double)i / total_dataPoints);
                data[idx].Point.El = pt1.El + (pt2.El - pt1.El) * ((double)i / total_dataPoints);
                data[idx].Point.Range = pt1.Range + (pt2.Range - pt1.Range) * ((double)i / total_dataPoints);
                data[idx].Quality = 100 + (double)i / total_dataPoints;

                // Second points are filled only for reference scans of the small-ball SMR target;
                // otherwise Point2 keeps its default.
                if ((txn.ScanType == ScanDataModel.ScanDataWithReference) && (int)txn.TargetType == ((int)ClrTargetType.TargetSmrWithSmallBall))
                {
                    data[idx].Point2.Az = data[idx].Point.Az;
                    data[idx].Point2.El = data[idx].Point.El;
                    data[idx].Point2.Range = data[idx].Point.Range > 1 ? data[idx].Point.Range - 1 : data[idx].Point.Range / 2;
                }

                if ((i % updateSizeDataPoints) == 0 || i == total_dataPoints)
                {
                    // The last group is trimmed to the points it holds, so the final update may be
                    // shorter than the rest.
                    if ((i % updateSizeDataPoints) != 0) //last Update
                        Array.Resize(ref data, idx + 1);

                    if (!_stopRequest)
                    {
                        OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(data));
                    }
                }
            }
            txn.Success &= !_stopRequest;
            OnScanComplete?.Invoke(this, new OnScanCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// The move targets azimuth 0 and elevation −π/2, but with range 0 MoveLaserRadar returns
        /// without moving, so Az1 and El1 report the current position. The range is a random offset
        /// within ±1e-5 of zero, and quality is uniform from 50 to 75.
        /// </summary>
        public void MeasureMirror(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
                MoveLaserRadar(new AzElRange(0.0, -Math.PI / 2, 0.0));
            if (!_stopRequest)
            {
                txn.Az1 = _position.Az;
                txn.El1 = _position.El;

                System.Random rand = new System.Random();
                txn.Range1 = (rand.NextDouble() * 2 - 1) * 0.00001; //tenth micron deviations from nominal range
                txn.Quality = rand.NextDouble() * 25 + 50;
                // Frequencies and LO come from the current signal-processing settings.
                txn.Frequency = _sigProcessing.MixFreq;
                txn.RefArmMixFreq = _sigProcessing.RefMixFreq;
                txn.LO = _sigProcessing.LOSource;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Returns the entry point in slot 1 and, in slot 2, the point Radius away from it toward
        /// the exit point. For example, an entry at range 10 and an exit at 12 on the same ray,
        /// with Radius 0.5, give 10 and 10.5.
        /// </summary>
        public void MeasureEdge(int id, ClrCode code, TxnClrMeasure txn)
        {
            //Create the Ray for the edge based on the inputs
            AzElRange enter = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange exit = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            var v1 = new AsiVector3D(AsiPoint3D.Origin, enter.ToAsiPoint3D());
            var v2 = new AsiVector3D(AsiPoint3D.Origin, exit.ToAsiPoint3D());
            // u1 points from the exit back to the entry, so subtracting a multiple of it from v1
            // moves toward the exit.
            var u1 = v1 - v2;
            u1 = u1.Unitize();
            var u2 = u1 * txn.Radius;
            v2 = v1 - u2;

            AzElRange retExit = new AzElRange(new AsiPoint3D(v1.I, v1.J, v1.K));
            AzElRange retEnter = new AzElRange(new AsiPoint3D(v2.I, v2.J, v2.K));

            if (!_stopRequest)
            {
                txn.Az1 = retExit.Az;
                txn.El1 = retExit.El;
                txn.Range1 = retExit.Range;
                txn.Quality = 100;
                txn.Az2 = retEnter.Az;
                txn.El2 = retEnter.El;
                txn.Range2 = retEnter.Range;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Slot 2 gets the exit point reflected through the entry point, v1 + (v1 − v2), so an
        /// entry at range 10 and an exit at 12 on the same ray give 10 and 8. Quality is 99.
        /// </summary>
        public void MeasureHole(int id, ClrCode code, TxnClrMeasure txn)
        {
            //Create the Ray for the edge based on the inputs
            AzElRange enter = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange exit = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            var v1 = new AsiVector3D(AsiPoint3D.Origin, enter.ToAsiPoint3D());
            var v2 = new AsiVector3D(AsiPoint3D.Origin, exit.ToAsiPoint3D());

            var v1_to_v2 = (v1 - v2);
            var mag = v1_to_v2.Length();
            var unitVector = v1_to_v2.Unitize();

            AzElRange retEnter = new AzElRange(new AsiPoint3D(v1.I, v1.J, v1.K));

            v2 = v1 + unitVector * mag;
            AzElRange retExit = new AzElRange(new AsiPoint3D(v2.I, v2.J, v2.K));


            if (!_stopRequest)
            {
                txn.Az1 = retEnter.Az;
                txn.El1 = retEnter.El;
                txn.Range1 = retEnter.Range;
                txn.Quality = 99;
                txn.Az2 = retExit.Az;
                txn.El2 = retExit.El;
                txn.Range2 = retExit.Range;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// When the ends are within the tape width in range, the method sweeps across the tape
        /// around their midpoint. It sleeps before each point, goes out to one tolerance edge and
        /// then to the other, and completes.
        /// </summary>
        public void MeasureTrackTape(int id, ClrCode code, TxnClrMeasureTape txn)
        {
            const double tapeW = 1.0; // 1 inch

            AzElRange pt1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange pt2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            // Ends whose ranges differ by more than the tape width get a single end-point update
            // with quality 49, then the completion event.
            if (Math.Abs(pt1.Range - pt2.Range) > tapeW)
            {
                //out of tolerance so send just end point
                var updateArray = new AzElRangeVectorQuality[1];
                updateArray[0] = new AzElRangeVectorQuality(pt2, pt2, 49);
                if (!_stopRequest)
                    OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(updateArray));
                txn.Success &= !_stopRequest;
                OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
                return;
            }

            // A spacing or tolerance of zero falls back to 0.2 or 0.001, and stacking is kept
            // between 1 and 200.
            double spacing = txn.MaxSpacing == 0 ? 0.200 : txn.MaxSpacing; //inches between track points
            double tolerance = txn.Tolerance == 0 ? 0.001 : txn.Tolerance; //inches half-width tolerance
            int stacking = Math.Max(1, Math.Min(200, txn.Stacking));

            var pts = new AsiVector3D(pt1.ToAsiPoint3D(), pt2.ToAsiPoint3D());
            double distance = pts.Length();

            // The midpoint is taken by averaging azimuth, elevation and range separately.
            AzElRange cen = new AzElRange((pt2.Az + pt1.Az) / 2, (pt2.El + pt1.El) / 2, (pt2.Range + pt1.Range) / 2);
            // The cross product of the line of sight to the midpoint with the tape direction gives
            // the across-tape direction.
            AsiVector3D cen2ctr = new AsiVector3D(AsiPoint3D.Origin, cen.ToAsiPoint3D()).Cross(pts);
            cen2ctr = cen2ctr.Unitize();

            AsiVector3D cenToSideAtDist = cen2ctr * spacing;

            // The across-tape offset, of length spacing, is converted to azimuth, elevation and
            // range, which are then added as per-step deltas.
            AzElRange Direction = new AzElRange(new AsiPoint3D(cenToSideAtDist.I, cenToSideAtDist.J, cenToSideAtDist.K));
            // Milliseconds per point are ceil(length / tolerance) × stacking, so a length of 0.5
            // with tolerance 0.001 and stacking 1 gives 500.
            int sleepTime = (int)Math.Ceiling(distance / tolerance) * stacking;
            // Steps per half-width: a half-width of 0.5 at spacing 0.2 gives 2.
            int numPointsInTol = Math.Max(1, (int)Math.Floor(tapeW / 2 / spacing));
            int delta = 0;
            int sign = 1;

            bool firstPointInverted = true; //start moving across the target in the positive y direction

            // With 2 steps per half-width the sweep sends 7 updates: offsets of +1, +2 and +3
            // steps, the + half-width edge, then −2 and −3 steps and the − half-width edge, after
            // which the loop ends.
            while (firstPointInverted)
            {
                // A stop request ends the sweep at once.
                if (_stopRequest)
                    break;

                Thread.Sleep(sleepTime);

                var updateArray = new AzElRangeVectorQuality[1];
                updateArray[0] = new AzElRangeVectorQuality(cen, cen, 100);

                //send update twice for first point to track live xall & yall plots in GUI
                if (delta++ > numPointsInTol)
                {
                    AsiVector3D delta2TolAtDist = (cen2ctr * tapeW / 2);
                    AzElRange delta2Tol = new AzElRange(new AsiPoint3D(delta2TolAtDist.I, delta2TolAtDist.J, delta2TolAtDist.K));
                    updateArray[0].Point.Az += delta2Tol.Az * sign;
                    updateArray[0].Point.El += delta2Tol.El * sign;
                    updateArray[0].Point.Range += delta2Tol.Range * sign;
                    // The quality term uses integer arithmetic. With 2 steps per half-width it
                    // adds 0 on the first side's inner steps and 1 at that edge and on every point
                    // of the return.
                    updateArray[0].Quality += (delta + ((-sign + 1) / 2 * numPointsInTol)) / (2 * numPointsInTol);
                    if (sign == 1)
                        delta = 1; // to account for sending the second point early
                    else
                        firstPointInverted = false; // start regular measurements

                    sign *= -1; //invert motion to move x-axis of tape target frame
                }
                else
                {
                    updateArray[0].Point.Az += Direction.Az * delta * sign;
                    updateArray[0].Point.El += Direction.El * delta * sign;
                    updateArray[0].Point.Range += Direction.Range * delta * sign;
                    updateArray[0].Quality += (delta + ((-sign + 1) / 2 * numPointsInTol)) / (2 * numPointsInTol);
                }
                if (!_stopRequest)
                    OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(updateArray));
            }

            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Returns p1 in slot 1 and, in slot 2, the point one unit from p1 toward p2. Coincident
        /// inputs first get p2 moved 1 closer in range, or to half the range below 1, so a
        /// direction exists.
        /// </summary>
        public void MeasureSVIntersection(int id, ClrCode code, TxnClrMeasure txn)
        {
            //Create the Ray for the edge based on the inputs
            AzElRange p1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange p2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            if (p1.ToAsiPoint3D().Distance(p2.ToAsiPoint3D()) == 0) // sometimes p2 is zero and crashes
            {
                p2 = new AzElRange(p1);
                p2.Range = p2.Range >= 1 ? p2.Range - 1 : p2.Range / 2;
            }

            AsiVector3D Vector1 = (new AsiVector3D(p1.ToAsiPoint3D(), p2.ToAsiPoint3D())).ToUnitVector();

            AzElRange retExit = new AzElRange(new AsiPoint3D(p1.ToAsiPoint3D().X + Vector1.I, p1.ToAsiPoint3D().Y + Vector1.J, p1.ToAsiPoint3D().Z + Vector1.K));

            if (!_stopRequest)
            {
                txn.Az1 = p1.Az;
                txn.El1 = p1.El;
                txn.Range1 = p1.Range;
                txn.Quality = 100;
                txn.Az2 = retExit.Az;
                txn.El2 = retExit.El;
                txn.Range2 = retExit.Range;

                Thread.Sleep(100);
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Reports the current position with LO 1 and a random quality from 50 to 75, without
        /// moving or waiting.
        /// </summary>
        public void MeasureSurfaceData(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                txn.Range1 = Position.Range;
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.LO = 1;
                System.Random rand = new System.Random();
                txn.Quality = rand.NextDouble() * 25 + 50;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// An input point at the origin completes with txn unchanged apart from Success. Otherwise
        /// the input is echoed with quality 99, slot 2 zeroed, and LO 2 only for Edge1in targets.
        /// </summary>
        public void MeasureEnhancedSurfaceData(int id, ClrCode code, TxnClrMeasure txn)
        {
            AzElRange pt1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);

            if (pt1.ToAsiPoint3D().Distance(AsiPoint3D.Origin) == 0)
            {
                txn.Success &= !_stopRequest;
                OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
                return;
            }

            if (!_stopRequest)
            {
                txn.Range1 = pt1.Range;
                txn.Az1 = pt1.Az;
                txn.El1 = pt1.El;
                txn.Quality = 99;
                txn.LO = (txn.TargetType == TargetType.Edge1in) ? 2 : 1;
                txn.Range2 = 0;
                txn.Az2 = 0;
                txn.El2 = 0;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// FailsAll always uses the fail code, and FailsEvery alternates, failing on the first
        /// call. Otherwise the host simulator's next measurement supplies the quality unless it is
        /// NaN, which leaves a random value from 50 to 75. The 2 s delay checks the stop flag every
        /// 100 ms, and a stop reports quality 5.
        /// </summary>
        public void MeasureToolingBall(int id, ClrCode code, TxnClrMeasure txn)
        {
            var rand = new System.Random();
            double quality = rand.NextDouble() * 25 + 50;
            if (_simulatorOptions.ToolingBallFailRate == global::Simulator.SimulatorOptions.ToolingBallFailureRate.FailsAll)
            {
                quality = _simulatorOptions.ToolingBallFailCode;
            }
            else if (_simulatorOptions.ToolingBallFailRate == global::Simulator.SimulatorOptions.ToolingBallFailureRate.FailsEvery)
            {
                _lastTBFailed = !_lastTBFailed;
                if (_lastTBFailed)
                    quality = _simulatorOptions.ToolingBallFailCode;
            }
            else
            {
                var next = AlbeNex.LR.HostSimRemoteControl.HostSimControl.Instance.NextMeasurement;
                var nextQuality = next.ToolingBallQuality;
                if (!double.IsNaN(nextQuality)) quality = nextQuality;
            }

            for (int i = 0; i < 20; i++) //Simulate time delay
            {
                if (_stopRequest == true)
                    break;
                Thread.Sleep(100);
            }

            if (!_stopRequest)
            {
                txn.Az1 = _position.Az;
                txn.El1 = _position.El;
                txn.Range1 = _position.Range;
                txn.LO = 1;
                txn.Quality = _stopRequest ? 5 : quality;
            }
            else
            {
                txn.Quality = 5;
            }

            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }


        /// <summary>
        /// Alternation state for FailsEvery, kept across calls for the life of this object.
        /// </summary>
        bool _lastTBFailed;
        /// <summary>
        /// For each point, it waits PointsPerSegment × Stacking ms plus LongSegmentTime in ms, less
        /// 10 (or 0 when under 10), then sends the point alone with quality 65 and an empty second
        /// point. For example, 10 points per segment, stacking 2 and 0.030 s make 50, so each sleep
        /// is 40 ms.
        /// </summary>
        public void MeasureUserPatternMetrology(int id, ClrCode code, TxnClrMeasureUserPatternMetrology txn)
        {
            var pts = txn.Points;

            var cfg = _configMgr.GetConfigObj(ConfigType.UserPatternMetrologyInput);
            int delay = txn.PointsPerSegment * txn.Stacking;
            double longSegmentTime = 0.030;
            // LongSegmentTime is read in seconds and added as milliseconds below.
            double.TryParse(cfg["FastMetrologyTarget", "LongSegmentTime"], out longSegmentTime);
            delay += (int)(longSegmentTime * 1000);

            foreach (var pt in pts)
            {
                if (_stopRequest)
                    break;

                Thread.Sleep(delay < 10 ? 0 : delay - 10);
                var data = new AzElRangeVectorQuality[1];
                data[0] = new AzElRangeVectorQuality(pt, new AzElRange(), 65);
                OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(data));
            }
            txn.Success &= !_stopRequest;
            OnUserScanComplete?.Invoke(this, new OnUserScanCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Echoes the current position with slot 2 0.01 closer in range and quality 99, without any
        /// delay.
        /// </summary>
        public void MeasureSurfacePatch(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                txn.Range1 = Position.Range;
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Quality = 99;
                txn.Range2 = Position.Range - 0.01;
                txn.Az2 = Position.Az;
                txn.El2 = Position.El;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }


        /// <summary>
        /// Waits 900 ms, then reports the current position with quality 99, LO 2 only for Edge1in
        /// targets, and slot 2 zeroed.
        /// </summary>
        public void MeasureRetroReflector(int id, ClrCode code, TxnClrMeasureRetroReflector txn)
        {
            if (!_stopRequest)
            {
                System.Threading.Thread.Sleep(900);
                txn.Az1 = this.Position.Az;
                txn.El1 = this.Position.El;
                txn.Range1 = this.Position.Range;
                txn.Quality = 99;
                txn.LO = txn.TargetType == TargetType.Edge1in ? 2 : 1;
                txn.Az2 = 0;
                txn.El2 = 0;
                txn.Range2 = 0;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }


        /// <summary>
        /// Reports the current position with zero angles and quality 99, without delay.
        /// </summary>
        public void MeasureTrihedral(int id, ClrCode code, TxnClrMeasureTrihedral txn)
        {
            if (!_stopRequest)
            {
                txn.Az = this.Position.Az;
                txn.El = this.Position.El;
                txn.Range = this.Position.Range;
                txn.Alpha = 0.0;
                txn.Beta = 0.0;
                txn.Gamma = 0.0;
                txn.Quality = 99;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Slot 1 ends up holding the current position unchanged. A zero Radius is replaced by the
        /// DefaultTBDiameter user setting, or 0.0381 when that doesn't parse. After the 2 s delay,
        /// which checks for a stop, quality is −12 if stopped and otherwise random between 99 and
        /// 100.
        /// </summary>
        public void MeasureSphereFit(int id, ClrCode code, TxnClrMeasureSphereFit txn)
        {
            if (!_stopRequest)
            {
                txn.Az1 = this.Position.Az;
                txn.El1 = this.Position.El;
                txn.Range1 = this.Position.Range + txn.Radius;

                txn.Az1 = this.Position.Az;
                txn.El1 = this.Position.El;
                txn.Range1 = this.Position.Range;
                if (txn.Radius == 0)
                {
                    double diam;
                    if (double.TryParse(_configMgr.GetConfigObj(ConfigType.UserSettingsInput)["Filtering", "DefaultTBDiameter"], out diam))
                        txn.Radius = diam;
                    else
                        txn.Radius = 0.0381;
                }
            }
            for (int i = 0; i < 20; i++) //Simulate time delay
            {
                if (_stopRequest == true)
                    break;
                Thread.Sleep(100);
            }

            System.Random rand = new System.Random();
            txn.Quality = _stopRequest ? -12 : rand.NextDouble() + 99;
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }


        /// <summary>
        /// Walks the path points. The first is reached with a blocking move, and each later point
        /// is scanned from the previous one at that point's velocity, tagged with scan line index i
        /// − 1.
        /// </summary>
        public void MeasureScanPath(int id, ClrCode code, TxnClrMeasureScanPath txn)
        {
            const int baseDataRate = 4000; // Hz

            AzElRange startingPt = null;

            // The rate is 4000 Hz divided by stacking and halved for Doppler, so stacking 2 with
            // Doppler gives 1000 Hz. The division is in double, so stacking 0 gives infinity,
            // which ScanPath_ScanLine clamps to 4000.
            double dataRate = (double)baseDataRate / txn.Stacking / (txn.Doppler ? 2 : 1);
            for (int i = 0; i < txn.NumberOfPoints; i++)
            {
                if (_stopRequest)
                {
                    break;
                }

                AzElRange curPointAzElRange = txn.GetPointAt(i);
                if (i == 0)
                {
                    // goes to position before scanning starts
                    MoveLaserRadar(curPointAzElRange);
                }
                else
                {
                    double velocity = txn.GetVelocityAt(i);

                    ScanPath_ScanLine(startingPt, curPointAzElRange, velocity, dataRate, i - 1);
                }
                startingPt = curPointAzElRange;
            }

            txn.Success &= !_stopRequest;
            OnMeasureScanPathComplete?.Invoke(this, new OnMeasureScanPathCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Replays recorded samples from a CSV file in windows until Stop. The header row is
        /// skipped, the range, azimuth and elevation columns fill the Wfi2, Velocity and
        /// Acceleration streams, and reading wraps to the first row at the end. A read or parse
        /// error completes at once.
        /// </summary>
        public void MeasureDopplerAcc_File(int id, ClrCode code, TxnClrMeasureDopplerAcceleration txn)
        {
            // The window is clamped to 64 to 2048 samples, and each window sleeps window/4 ms.
            int windowSize = Math.Min(Math.Max((int)txn.WindowSize, 64), 2048);
            var streamFlags = txn.StreamFlags;
            var ranges = new System.Collections.Generic.List<double>();
            var azs = new System.Collections.Generic.List<double>();
            var els = new System.Collections.Generic.List<double>();
            try
            {
                var lines = System.IO.File.ReadAllLines(@"D:\Proj\VA\Software\Research\VibrationData\VibrationAnalysisRawDataLog-2021-02-23-14-54-47.csv");
                for (int i = 1; i < lines.Length; i++)
                {
                    var values = lines[i].Split(',');
                    double r = double.Parse(values[0]);
                    double az = double.Parse(values[1]);
                    double el = double.Parse(values[2]);
                    ranges.Add(r);
                    azs.Add(az);
                    els.Add(el);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Error opening and parsing vibration file");
                OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
                return;
            }

            int idx = 0;

            while (!_stopRequest)
            {
                System.Threading.Thread.Sleep((int)windowSize / 4);

                var update = new OnDopplerAccelerationUpdateArgs(ClrCode.DopplerAccelerationUpdate)
                {
                    Count = (int)windowSize,
                    StreamFlags = streamFlags
                };

                for (int i = 0; i < windowSize; i++)
                {
                    if ((streamFlags & DopplerAccelerationStreamFlags.Wfi2) != 0)
                        update.Streams[DopplerAccelerationStreamFlags.Wfi2]?.Add(ranges[idx]);
                    if ((streamFlags & DopplerAccelerationStreamFlags.Velocity) != 0)
                        update.Streams[DopplerAccelerationStreamFlags.Velocity]?.Add(azs[idx]);
                    if ((streamFlags & DopplerAccelerationStreamFlags.Acceleration) != 0)
                        update.Streams[DopplerAccelerationStreamFlags.Acceleration]?.Add(els[idx]);

                    idx = (idx + 1) % ranges.Count;

                    update.Count = (int)windowSize;
                }
                OnDopplerAccelerationUpdate?.Invoke(this, update);
            }
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Streams synthetic vibration data until Stop. Each sample is Gaussian noise around the
        /// current range plus three sinusoids whose frequencies are jittered per sample, at 0.25 ms
        /// spacing (4000 Hz). The window/4 ms sleep equals the time a window covers: 256 samples
        /// span 64 ms.
        /// </summary>
        public void MeasureDopplerAcc(int id, ClrCode code, TxnClrMeasureDopplerAcceleration txn)
        {
            int windowSize = Math.Min(Math.Max((int)txn.WindowSize, 64), 2048);
            var streamFlags = txn.StreamFlags;
            var sines = new double[] { 3000.0 * Math.PI * 2 * 0.2, 3000.0 * Math.PI * 2 * 0.2 / 0.5, 1635.0 * Math.PI * 2 * 0.2 };
            var amps = new double[] { 0.002, 0.0008, 0.0008 };
            var noise = new double[] { 0.0005, 0.001, 0.0015 };

            double t = 0;
            double rprev = double.MaxValue;
            double vprev = double.MaxValue;

            var r = new AlbeNex.LR.MathLib.Random();

            while (!_stopRequest)
            {
                System.Threading.Thread.Sleep((int)windowSize / 4);

                var update = new OnDopplerAccelerationUpdateArgs(ClrCode.DopplerAccelerationUpdate)
                {
                    Count = (int)windowSize,
                    StreamFlags = streamFlags
                };

                var ranges = new double[windowSize];
                for (int i = 0; i < windowSize; i++)
                {
                    ranges[i] = r.GaussianValue(Position.Range, 0.0003);
                    // resonance frequencies
                    for (int k = 0; k < sines.Length; ++k)
                    {
                        // Frequency jitter is Gaussian with each term's noise, bounded to ±4
                        // sigma.
                        double f = r.GaussianValue(sines[k], noise[k], sines[k] - noise[k] * 4.0, sines[k] + noise[k] * 4.0);
                        ranges[i] += amps[k] * Math.Sin(f * t);
                    }

                    t += 0.00025;

                    // Simulated time wraps every 60 s.
                    if (t >= 60)
                        t = 0.0;
                }

                var velocities = new double[windowSize];
                // Velocity and acceleration are backward differences times 4000. The first sample
                // of each window uses the previous window's last value, and on the first window
                // the MaxValue marker makes it 0.
                velocities[0] = rprev == double.MaxValue ? 0 : (ranges[0] - rprev) * 4000.0;
                // Each index writes only its own slot and reads only the already filled ranges
                // array.
                Parallel.For(1, velocities.Length, (int i) =>
                {
                    velocities[i] = (ranges[i] - ranges[i - 1]) * 4000.0;
                });

                var accelerations = new double[windowSize];
                accelerations[0] = vprev == double.MaxValue ? 0 : (velocities[0] - vprev) * 4000.0;
                Parallel.For(1, accelerations.Length, (int i) =>
                {
                    accelerations[i] = (velocities[i] - velocities[i - 1]) * 4000.0;
                });

                rprev = ranges.Last();
                vprev = velocities.Last();

                // Wfi5, Wfi2 and RawWfi all get the same range samples. Each stream is added only
                // when its flag is requested, and ?. skips a stream list that is absent.
                if ((streamFlags & DopplerAccelerationStreamFlags.Wfi5) != 0)
                    update.Streams[DopplerAccelerationStreamFlags.Wfi5]?.AddRange(ranges);
                if ((streamFlags & DopplerAccelerationStreamFlags.Wfi2) != 0)
                    update.Streams[DopplerAccelerationStreamFlags.Wfi2]?.AddRange(ranges);
                if ((streamFlags & DopplerAccelerationStreamFlags.Velocity) != 0)
                    update.Streams[DopplerAccelerationStreamFlags.Velocity]?.AddRange(velocities);
                if ((streamFlags & DopplerAccelerationStreamFlags.Acceleration) != 0)
                    update.Streams[DopplerAccelerationStreamFlags.Acceleration]?.AddRange(accelerations);
                if ((streamFlags & DopplerAccelerationStreamFlags.RawWfi) != 0)
                    update.Streams[DopplerAccelerationStreamFlags.RawWfi]?.AddRange(ranges);

                for (int i = 0; i < windowSize; i++)
                {
                    if ((streamFlags & DopplerAccelerationStreamFlags.Azimuth) != 0)
                        update.Streams[DopplerAccelerationStreamFlags.Azimuth]?.Add(r.GaussianValue(Position.Az, 0.0001));
                    if ((streamFlags & DopplerAccelerationStreamFlags.Elevation) != 0)
                        update.Streams[DopplerAccelerationStreamFlags.Elevation]?.Add(r.GaussianValue(Position.El, 0.0001));
                    if ((streamFlags & DopplerAccelerationStreamFlags.Quality) != 0)
                        update.Streams[DopplerAccelerationStreamFlags.Quality]?.Add(r.GaussianValue(90.0, 5.0, 80.0, 100.0));
                }

                update.Count = (int)windowSize;
                OnDopplerAccelerationUpdate?.Invoke(this, update);
            }
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }


        /// <summary>
        /// Until Stop, streams updates of 40 noisy range, azimuth, elevation and quality samples
        /// around the current pose, sleeping 10 ms per unit of stacking before each; then it
        /// completes.
        /// </summary>
        public void MeasureStare(int id, ClrCode code, TxnClrMeasure txn)
        {
            var rand = new System.Random();
            while (!_stopRequest)
            {
                Thread.Sleep(10 * (int)_sigProcessing.Stacking);

                var update = new OnDopplerAccelerationUpdateArgs(ClrCode.StareUpdate)
                {
                    Count = 40,
                    StreamFlags = DopplerAccelerationStreamFlags.RawWfi |
                                  DopplerAccelerationStreamFlags.Azimuth |
                                  DopplerAccelerationStreamFlags.Elevation |
                                  DopplerAccelerationStreamFlags.Quality
                };

                for (int i = 0; i < 40; i++)
                {
                    update.Streams[DopplerAccelerationStreamFlags.RawWfi]?.Add((rand.NextDouble() - 0.5) * 0.0001 + Position.Range);
                    update.Streams[DopplerAccelerationStreamFlags.Azimuth]?.Add((rand.NextDouble() - 0.5) * 0.000001 + Position.Az);
                    update.Streams[DopplerAccelerationStreamFlags.Elevation]?.Add((rand.NextDouble() - 0.5) * 0.000001 + Position.El);
                    update.Streams[DopplerAccelerationStreamFlags.Quality]?.Add(rand.NextDouble() * 10 + 90);
                }

                OnDopplerAccelerationUpdate?.Invoke(this, update);
            }

            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// After 900 ms, reports as range the first comma-separated value of Hardware/FiberLengths
        /// in the theodolite options, with the current angles, quality 99 and slot 2 zeroed.
        /// </summary>
        public void MeasureReferenceArm(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                System.Threading.Thread.Sleep(900);
                txn.Az1 = this.Position.Az;
                txn.El1 = this.Position.El;
                var hwCfg = _configMgr.GetConfigObj(ConfigType.TheodoliteOptions);
                var sfl = hwCfg["Hardware", "FiberLengths"].Split(',')[0];
                txn.Range1 = System.Convert.ToDouble(sfl);
                txn.Quality = 99;
                txn.LO = (txn.TargetType == TargetType.Edge1in) ? 2 : 1;
                txn.Az2 = 0;
                txn.El2 = 0;
                txn.Range2 = 0;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Interpolates one scan line between two points and sends it in groups through
        /// OnScanUpdate when sendUpdates is true. It returns every point placed in a sent group,
        /// with its quality. Timing follows ScanPseudoVision, except that the data rate can reach
        /// 4000. Points in a group cut short by Stop are neither sent nor returned.
        /// </summary>
        internal IEnumerable<AzElRangeQuality> ScanPath_ScanLine(AzElRange ptFrom,
                                                                 AzElRange ptTo,
                                                                 double angularVelocity,
                                                                 double dataRate,
                                                                 int scanLineIndex,
                                                                 bool sendUpdates = true)
        {
            const double StdDataSpacingInInches = 0.2;
            const int MaxBufferSize = 100;

            var ret = new List<AzElRangeQuality>();

            // The sign of the velocity is ignored, and the magnitude is clamped to 0.001 to 60
            // degrees per second, in radians.
            angularVelocity = Math.Abs(angularVelocity);
            double curvedScanPathMaxScanRate = Math.Max((0.001 * Math.PI / 180), Math.Min((60.00 * Math.PI) / 180, angularVelocity));
            dataRate = Math.Max(0.001, Math.Min(4000.00, dataRate));
            AzElRange pt1 = new AzElRange(ptFrom);
            AzElRange pt2 = new AzElRange(ptTo);
            if (Math.Abs(pt2.Az - pt1.Az) > Math.PI)
            {
                if ((pt2.Az - pt1.Az) > 0)
                    pt1.Az = pt1.Az + (2 * Math.PI);
                else
                    pt2.Az = pt2.Az + (2 * Math.PI);
            }

            var vec1 = new AsiVector3D(AsiPoint3D.Origin, pt1.ToAsiPoint3D());
            var vec2 = new AsiVector3D(AsiPoint3D.Origin, pt2.ToAsiPoint3D());

            double time = Math.Acos(vec1.Dot(vec2) / (vec1.Length() * vec2.Length())) / curvedScanPathMaxScanRate;
            int total_dataPoints = (int)Math.Floor(dataRate * time) + 1;
            double actualDataSpacingInDegs = time / total_dataPoints;


            int updateSizeDataPoints = Math.Max(1, Math.Min(MaxBufferSize, (int)(StdDataSpacingInInches / actualDataSpacingInDegs)));

            // Avoids a final group of one point. For example, 201 points in groups of 100 become
            // groups of 101, sent as 101 and then 100. This can take the group size one above
            // MaxBufferSize.
            if ((total_dataPoints % updateSizeDataPoints) == 1) //there can't be an update size of 1 because that is a first point
            {
                updateSizeDataPoints++;
            }



            AzElRangeVectorQuality[] data = new AzElRangeVectorQuality[updateSizeDataPoints];

            int i = 0;
            while (i < total_dataPoints)
            {
                if (_stopRequest)
                {
                    break;
                }

                int idx = i++ % updateSizeDataPoints;
                data[idx] = new AzElRangeVectorQuality();

                data[idx].Point.Az = pt1.Az + (pt2.Az - pt1.Az) * ((double)i / total_dataPoints);
                data[idx].Point.El = pt1.El + (pt2.El - pt1.El) * ((double)i / total_dataPoints);
                data[idx].Point.Range = pt1.Range + (pt2.Range - pt1.Range) * ((double)i / total_dataPoints);
                data[idx].Quality = 100 + (double)i / total_dataPoints;

                if ((i % updateSizeDataPoints) == 0 || i == total_dataPoints)
                {
                    if ((i % updateSizeDataPoints) != 0) //add partial data
                        Array.Resize(ref data, idx + 1);

                    // A group holding one point, as when the size is 1, is sent as two identical
                    // points. The array then stays two long, and data[1] is rewritten for each
                    // later group.
                    if (idx == 0)
                    {
                        Array.Resize(ref data, 2);
                        data[1] = new AzElRangeVectorQuality(data[0].Point, data[0].Point2, data[0].Quality);
                    }

                    if (sendUpdates)
                    {
                        OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(data, scanLineIndex));
                    }
                    // The returned list copies only Point and Quality from each sent entry.
                    ret.AddRange(data.Select(x => new AzElRangeQuality(x.Point, x.Quality)));

                }
            }
            return ret;
        }

        /// <summary>
        /// Gives the same response as MeasureRetroReflector, for a generic target.
        /// </summary>
        public void MeasureGenericTarget(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                System.Threading.Thread.Sleep(900);
                txn.Az1 = this.Position.Az;
                txn.El1 = this.Position.El;
                txn.Range1 = this.Position.Range;
                txn.Quality = 99;
                txn.LO = (txn.TargetType == TargetType.Edge1in) ? 2 : 1;
                txn.Az2 = 0;
                txn.El2 = 0;
                txn.Range2 = 0;
            }
            txn.Success &= !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }


        /// <summary>
        /// Activates the best IMU-matched MCM, using the default algorithm and threshold, or clears
        /// the active file. It reports the result as a PerformAlignmentCommand JSON transaction
        /// with id 0. A miss keeps Success true and puts the explanation in Error; only an
        /// exception sets Success false.
        /// </summary>
        void SetMCMByIMU()
        {
            var job = new JsonCommand();
            job.Response = new Dictionary<string, object>();
            job.Success = true;
            try
            {
                double[] wristFrame = QueryIMU();
                var match = MCMDatabase.Instance.FindBestMCM(wristFrame, true, MCMDBActivateMcmCommand.FrameMatchAlgorithm.CorrelatedFromWristAngles, MCMDBActivateMcmCommand.DefaultMatchAngularThreshold);
                bool MCMFound = match.Item1;
                MCMHeader MCM = match.Item2;
                double error = match.Item3;
                if (MCMFound)
                {
                    System.IO.File.WriteAllText(ActiveMCMFileName, MCM.Id.ToString());
                    job.Response["ActiveMCM"] = MCM;
                    job.Response["IsActiveMCM"] = true;
                }
                else
                {
                    if (System.IO.File.Exists(ActiveMCMFileName))
                    {
                        System.IO.File.Delete(ActiveMCMFileName);
                    }
                    string errorText = "No matching MCM with IMU recording could be found.";
                    if (MCM == null)
                    {
                        errorText += " No MCMs with IMU recordings were present in the database. Setting factory calibration active.";
                    }
                    else if (error == double.MaxValue)
                    {
                        errorText += " No MCMs were found with valid frames for comparison. Setting factory calibration active.";
                    }
                    else
                    {
                        errorText += string.Format(" Closest match was '{0}' but match of {1:F2} degrees exceeded threshold of {2:F2} degrees. Setting factory calibration active.",
                            MCM.Name, error * 180 / Math.PI, MCMDBActivateMcmCommand.DefaultMatchAngularThreshold * 180 / Math.PI);
                    }
                    job.Success = true;
                    job.Response["IsActiveMCM"] = false;
                    job.Error = errorText;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Error activing MCM by IMU");
                job.Success = false;
                job.Error = e.Message;
            }
            finally
            {
                var dummyTxn = new TxnClrJson(ClrCode.PerformAlignmentCommand, job.ToJson());
                OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(0, ClrCode.PerformAlignmentCommand, dummyTxn));
            }
        }

        /// <summary>
        /// Runs a batch of targets from JSON. Activation by IMU comes first when requested. Each
        /// target then gets a result, generated with this simulator as its data source and sent as
        /// a MeasureTargetResult. Exceptions are dismissed per target, so later targets still run,
        /// and the original transaction is echoed from finally.
        /// </summary>
        public void MeasureJson(int id, ClrCode code, TxnClrJson txn)
        {
            try
            {
                var batchTargets = AlbeNex.LR.GaugingEngine.JsonHelper.TxnSerializer.FromJson<BatchMeasureTargetsTxn>(txn.Json);

                if (batchTargets.SetMCMbyIMU)
                {
                    SetMCMByIMU();
                }

                foreach (IMeasurementTarget t in batchTargets.Targets)
                {
                    try
                    {
                        var result = TargetResultFactory.Generate(t, null, true);

                        try
                        {
                            // A generator failure still produces a result, carrying the target's
                            // Guid and the error message.
                            GaugingEngineMeasurementGenerators.GenerateResultsData(result, t, this);
                        }
                        catch (Exception e1)
                        {
                            result.Target.Guid = t.Guid;
                            result.SetError(e1.Message);
                            ExceptionHelper.Dismiss(e1, "Dismissing Exception");
                        }

                        // With partial progress requested, scan points go out in chunks grouped by
                        // scan line index, column 4 of each serialized point. The final result
                        // then carries no scan data.
                        if (batchTargets.RequestPartialProgress)
                        {
                            result.IsPartialResult = true;
                            var sd = result.ScanData;

                            {
                                int idxStart = 0;
                                int totalPts = 0;
                                // This groups whole scan lines into partial messages of just over
                                // 500 points. Lines of 300 points at indexes 1 to 4 go out as 0–2
                                // and 3–4, and the first group also takes in index 0.
                                for (int idxCur = 0; idxCur <= sd.MaxScanLineIndex; idxCur++)
                                {
                                    totalPts += sd.PointCountAtIndex(idxCur);

                                    if (totalPts > 500 || idxCur == sd.MaxScanLineIndex)
                                    {
                                        var minitxn = new BatchMeasureTargetResultsTxn(new[] { result });
                                        // Replaces result.ScanData with this chunk only, so each
                                        // partial message holds just its own lines.
                                        result.ScanData = new ScanData(sd.SerializationFormat, sd.SerializationData.Where(pt => pt[4] >= idxStart && pt[4] <= idxCur).ToList());
                                        var json = new TxnClrJson(ClrCode.MeasureTargetResult, minitxn.ToJson(true));
                                        OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, ClrCode.MeasureTargetResult, json));

                                        idxStart = idxCur + 1;
                                        totalPts = 0;
                                    }
                                }
                            }
                            result.ScanData = null; //only send result data for the complete result txn
                        }

                        result.IsPartialResult = false;
                        var ret = new BatchMeasureTargetResultsTxn(new[] { result });
                        // Probe data is serialized only for targets that return Doppler
                        // acceleration statistics.
                        bool serializeProbe = (t.ScanPathReturnType == eScanPathReturnType.DopplerAccelerationStatistics);

                        var txnToSend = new TxnClrJson(ClrCode.MeasureTargetResult, ret.ToJson(serializeProbe));
                        OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, ClrCode.MeasureTargetResult, txnToSend));
                    }
                    catch (Exception e)
                    {
                        ExceptionHelper.Dismiss(e, "Dismissing Exception");
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
            finally
            {
                OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Performs no scan; it only applies the stop flag and raises OnSectionCutComplete.
        /// </summary>
        public void ScanSectionCut(int id, ClrCode code, TxnClrSectionCut txn)
        {
            txn.Success &= !_stopRequest;
            OnSectionCutComplete?.Invoke(this, new OnSectionCutCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Replaces FanStatus with a new record that has every SystemFan value set in both Mask and
        /// Status.
        /// </summary>
        public void InitAllFansOn()
        {
            this.FanStatus = new TxnClrFanStatus(ClrCode.GetFanStatus);
            foreach (var fan in (SystemFan[])Enum.GetValues(typeof(SystemFan)))
            {
                this.FanStatus.Mask |= fan;
                this.FanStatus.Status |= fan;
            }
        }

        /// <summary>
        /// Treats the string as a tick count. Non-numeric text, or a count outside DateTime's
        /// range, gives DateTime.MinValue.
        /// </summary>
        public DateTime ConvertToDateTime(string strTicks)
        {
            DateTime ret = DateTime.MinValue;
            long tempInt;
            if (long.TryParse(strTicks, out tempInt))
            {
                if (tempInt >= DateTime.MinValue.Ticks && tempInt <= DateTime.MaxValue.Ticks)
                    return new DateTime(tempInt);
                return ret;
            }
            return ret;
        }
    }
}
