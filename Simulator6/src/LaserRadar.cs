/*
 * Simulates a laser radar instrument for a host program. It holds the scanner's pose, focus,
 * laser, camera, fan and environment state, and turns each incoming transaction into simulated
 * results that go back through events rather than return values. Construction picks firmware and
 * motion-control versions from the requested major version, then loads each configuration section
 * into that state, falling back to built-in defaults section by section. Motion, autofocus,
 * linearization, scans and most measurements are blocking loops that sleep unless Options.NoDelay
 * is set and that poll the shared stop flag, so setting Stop while they run ends them; most
 * handlers still raise their completion event, with Success cleared. JSON commands keep a small
 * file naming the active MCM, and every command that can change it answers with the resulting
 * active state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI10.Video;
using AlbeNex.LR.HostSimRemoteControl;
using AlbeNex.LR.GaugingEngine;
using Simulator;
using Random = System.Random;

namespace Simulator6
{
    /// <summary>
    /// class LaserRadar simulates the communication with an LR+
    /// </summary>
    internal class LaserRadar
    {
        #region Members

        /// <summary>
        /// Owns the configuration sections for the rebuilt firmware version. Several handlers
        /// (linearization, camera calibration, sphere fit, PVI threshold, reference arm) read it at
        /// call time, not only at construction, so later edits to a section change later results.
        /// </summary>
        private ConfigurationManager _configMgr;
        /// <summary>
        /// Signal-processing values seeded from the DspHelper section; GetSigProc and SetSigProc
        /// copy them in and out, and the mirror and stare measurements read MixFreq, RefMixFreq,
        /// LOSource and Stacking from it.
        /// </summary>
        private SigProcessing _sigProcessing;
        private ScannerType _scannerType;
        private FirmwareVersion _firmwareVersion;
        private string _hostName;
        private AlbeNex.LR.Core.MotionControlVersion _motionControlVersion;
        /// <summary>
        /// Bit flags from the constructor argument; bit 0 is cleared for firmware majors 6 and 7
        /// and is the bit IsHighSpeed tests.
        /// </summary>
        private int _hardwareFeatures;
        /// <summary>
        /// Current az/el/range of the simulated beam. It starts from the DspHelper "Position" entry
        /// (range, az, el order) or 2, 0, 0, is stepped by MoveLaserRadar, and is swept by
        /// Autofocus.
        /// </summary>
        private AzElRange _position;
        /// <summary>
        /// Focus stage position in stage counts; recomputed from the current range by
        /// SetStageToActiveFocus for IR and Red focus and clamped below at 0.
        /// </summary>
        private int _focusPosition;
        /// <summary>
        /// Two elements, [min, max], bounding the Autofocus sweep; SetFocusLimits keeps min ≤ max,
        /// min ≥ 0 and max within the scanner's maximum range.
        /// </summary>
        private double[] _focusLimits;
        private LaserType _activeFocus;
        /// <summary>
        /// Constants c0, c1, c2 of the IR stage formula c0 / (c1 + range) + c2; defaults -5100,
        /// 0.15, 5850 when the Scanner section fails.
        /// </summary>
        private double[] _irConstants;
        /// <summary>
        /// Same three-constant stage formula for the red laser; defaults -4750, 0.12, 6150.
        /// </summary>
        private double[] _redConstants;
        /// <summary>
        /// [min, max] stage counts from the Scanner Focus section, default 0 and 6250; exposed
        /// through MinFocusPosition and MaxFocusPosition.
        /// </summary>
        private int[] _stageLimits;
        private bool _enableRedLaserFocus;
        /// <summary>
        /// Azimuth and elevation bounds from the Scanner Position section (185 and 360 when it
        /// fails); MoveLaserRadar wraps azimuth against _maxAz and clamps elevation to ±_maxEl.
        /// </summary>
        private double _maxAz;
        private double _maxEl;
        private int _laserIntensity;
        private int[] _intensityLimits;
        private bool _hygroValid;
        /// <summary>
        /// Fixed-field environment record; InitEnvironment resets it together with _envValues80,
        /// and OverrideHygro writes air temperature and humidity into both.
        /// </summary>
        private TxnClrEnvironment _envValues;
        /// <summary>
        /// Keyed environment record written through SetEnvironmentValue; its version-specific
        /// values come from EnvironmentVersion, and only this record takes JSON overrides and
        /// OverrideHygroValid.
        /// </summary>
        private TxnClrEnvironmentGeneric _envValues80;
        private TxnClrExtProbes _extProbes;
        private readonly ClrEnvironment[] _environmentOverrideBlockList;
        private Camera.CameraType _cameraType;
        private Camera _camera;
        /// <summary>
        /// Advise-status times and temperatures from the NetServer "Advise Status" entries; they
        /// stay at DateTime.MinValue and 0 unless parsed, and an entry that throws stops the later
        /// entries from being read.
        /// </summary>
        private DateTime _lastSelfTestTime;
        private double _lastSelfTestTemp;
        private DateTime _lastFlipTestTime;
        private double _lastFlipTestTemp;
        private DateTime _lastCalibrationTime;
        private double _lastCalibrationTemp;
        /// <summary>
        /// Cached linearity; the Linearity getter refreshes it from HostSimControl, while
        /// CurrentLinearity returns it as last cached.
        /// </summary>
        private double _linearity;
        /// <summary>
        /// Maximum-deviation value reported with linearization results; the constructor, Linearize
        /// and UpdateLinearizationValues all rewrite it.
        /// </summary>
        private double _maxDevLinearity;
        /// <summary>
        /// Starts at -1 and is only stored and returned by this class.
        /// </summary>
        private int _currentTxnID;
        /// <summary>
        /// Every long-running operation polls this flag, and it is set and cleared through Stop.
        /// </summary>
        private bool _stopRequest;
        /// <summary>
        /// Simulation switches such as NoDelay, forced linearization values and tooling-ball
        /// failure modes; every NoDelay check reads it at the moment of the check.
        /// </summary>
        private SimulatorOptions _simulatorOptions;
        /// <summary>
        /// Changed only through HardwareStatus, so every real change raises OnUpdateHardwareState.
        /// </summary>
        private HardwareState _hwState;
        /// <summary>
        /// State for the Alternate tooling-ball failure mode; MeasureToolingBall toggles it on each
        /// call in that mode.
        /// </summary>
        private bool _lastTBFailed;
        #endregion


        #region Public Events

        /// <summary>
        /// Current fan mask and status; InitAllFansOn replaces the object and SET_FAN_STATUS
        /// commands update it in place.
        /// </summary>
        public ITxnClrFanStatus FanStatus { get; set; }
        /// <summary>
        /// Raised with null event args after each interpolated step of MoveLaserRadar and each
        /// Autofocus sweep step; handlers read Position themselves.
        /// </summary>
        public event EventHandler OnUpdatePosition;
        public event EventHandler<OnLinearizationArgs> OnUpdateLinearization;
        public event EventHandler<OnLinearizationArgs> OnCompleteLinearization;
        public event EventHandler<OnHardwareStateArgs> OnUpdateHardwareState;
        /// <summary>
        /// Carries batches of simulated points from scans, tape tracking, user patterns and
        /// scan-path lines; the scan-path form also carries the scan line index.
        /// </summary>
        public event EventHandler<OnScanUpdateArgs> OnScanUpdate;
        public event EventHandler<OnScanCompleteArgs> OnScanComplete;
        public event EventHandler<OnUserScanCompleteArgs> OnUserScanComplete;
        public event EventHandler<OnSectionCutCompleteArgs> OnSectionCutComplete;
        public event EventHandler<OnMeasureCompleteArgs> OnMeasureComplete;
        public event EventHandler<OnMeasureScanPathCompleteArgs> OnMeasureScanPathComplete;
        /// <summary>
        /// Raised once for each JSON command handled, including early exits, with the rewritten or
        /// untouched transaction.
        /// </summary>
        public event EventHandler<OnJsonTxnArgs> OnJsonTxn;
        public event EventHandler<OnFanStatusArgs> OnFanStatus;
        /// <summary>
        /// Raised for each window of streamed samples until the stop flag is set; MeasureStare also
        /// uses it, with a different response code.
        /// </summary>
        public event EventHandler<OnDopplerAccelerationUpdateArgs> OnDopplerAccelerationUpdate;
        #endregion


        #region Properties

        public ConfigurationManager ConfigMgr => _configMgr;
        public ScannerType ScannerType => _scannerType;
        public string HostName => _hostName;
        /// <summary>
        /// Environment layout number used by InitEnvironment: 2 for G4 firmware, checked first so
        /// it wins over the scanner type, 1 for G3 and G3 Plus scanners, otherwise 0.
        /// </summary>
        public int EnvironmentVersion
        {
            get
            {
                if (FirmwareSupportChecker.IsG4(FirmwareVersion))
                {
                    return 2;
                }   

                if (ScannerTypeHelper.IsG3NonPlus(ScannerType) || ScannerTypeHelper.IsG3Plus(ScannerType))
                {
                    return 1;
                }

                return 0;
            }
        }
        public FirmwareVersion FirmwareVersion => _firmwareVersion;
        public MotionControlVersion MotionControlVersion => _motionControlVersion;
        public Camera.CameraType CameraType => _cameraType;
        /// <summary>
        /// True for G4 Plus scanners or when bit 0 of the hardware features is set; since the
        /// constructor clears that bit for firmware 6 and 7, those builds are high speed only by
        /// scanner type.
        /// </summary>
        public bool IsHighSpeed => ScannerTypeHelper.IsG4Plus(ScannerType) || ((_hardwareFeatures & 1) != 0);
        public int HardwareFeatures => _hardwareFeatures;

        /// <summary>
        /// Setting the focus laser at once recomputes the stage position from the current range
        /// through SetStageToActiveFocus.
        /// </summary>
        public LaserType ActiveFocus
        {
            get => _activeFocus;
            set
            {
                _activeFocus = value;
                SetStageToActiveFocus();
            }
        }

        public int LaserIntensity
        {
            get => _laserIntensity;
            set => _laserIntensity = value;
        }

        public AzElRange Position => _position;

        public int FocusPosition
        {
            get => _focusPosition;
            set => _focusPosition = value;
        }

        /// <summary>
        /// Index 0 of the range limits and the stage limits is the minimum and index 1 the maximum.
        /// </summary>
        public double MinFocusLimit => _focusLimits[0];
        public double MaxFocusLimit => _focusLimits[1];
        public int MinFocusPosition => _stageLimits[0];
        public int MaxFocusPosition => _stageLimits[1];

        public List<ConfigId> ConfigIdList => _configMgr.ConfigIds;

        public TxnClrEnvironment MostRecentEnv => _envValues;
        public TxnClrEnvironmentGeneric MostRecentGenericEnv => _envValues80;
        public TxnClrExtProbes MostRecentExtProbes => _extProbes;

        public bool HygroValid
        {
            get => _hygroValid;
            set => _hygroValid = value;
        }

        public double CameraFocus
        {
            get => _camera.CameraFocus;
            set => _camera.CameraFocus = value;
        }

        public double CameraZoom
        {
            get => _camera.CameraZoom;
            set => _camera.CameraZoom = value;
        }

        public bool CameraEnableAutofocus
        {
            get => _camera.EnableAutofocus;
            set => _camera.EnableAutofocus = value;
        }

        public bool EnableRedLaserFocus
        {
            get => _enableRedLaserFocus;
            set => _enableRedLaserFocus = value;
        }

        /// <summary>
        /// Backed by the HostSimControl singleton so other simulator parts share one value: the
        /// getter re-reads and caches it, and the setter writes through only when the value
        /// changes.
        /// </summary>
        public double Linearity
        {
            get
            {
                _linearity = HostSimControl.Instance.Linearity;
                return _linearity;
            }
            set
            {
                if (_linearity != value)
                {
                    _linearity = value;
                    HostSimControl.Instance.Linearity = _linearity;
                }
            }
        }

        /// <summary>
        /// Returns the cached value without re-reading HostSimControl, so it can lag behind
        /// Linearity.
        /// </summary>
        public double CurrentLinearity => _linearity;

        public double CurrentMaxDevLinearity => _maxDevLinearity;

        public int CurrentTxnID
        {
            get => _currentTxnID;
            set => _currentTxnID = value;
        }

        public DateTime LastSelfTestTime => _lastSelfTestTime;
        public double LastSelfTestTemp => _lastSelfTestTemp;
        public DateTime LastFlipTestTime => _lastFlipTestTime;
        public double LastFlipTestTemp => _lastFlipTestTemp;
        public DateTime LastCalibrationTime => _lastCalibrationTime;
        public double LastCalibrationTemp => _lastCalibrationTemp;

        /// <summary>
        /// Setting it true makes running loops end at their next check and makes most handlers
        /// clear Success; nothing in this class sets it back to false, so it has to be cleared
        /// before further commands can complete normally.
        /// </summary>
        public bool Stop
        {
            get => _stopRequest;
            set => _stopRequest = value;
        }

        /// <summary>
        /// Raises OnUpdateHardwareState only on an actual change, so assigning the same state twice
        /// yields one event.
        /// </summary>
        public HardwareState HardwareStatus
        {
            get => _hwState;
            set
            {
                if (_hwState != value)
                {
                    _hwState = value;
                    OnUpdateHardwareState?.Invoke(this, new OnHardwareStateArgs(_hwState));
                }
            }
        }

        /// <summary>
        /// Thin pass-throughs to the configuration manager; SetConfigObj returns its commit result.
        /// </summary>
        public ICfgGeneric GetConfigObj(ConfigType type) => _configMgr.GetConfigObj(type);

        public bool SetConfigObj(ConfigType type, CfgGeneric cfg) => _configMgr.CommitConfigObj(type, cfg);

        public void LoadConfigMgr() => _configMgr.LoadFromFile();

        #endregion

        #region Lifetime

        /// <summary>
        /// Values of fwMajor other than 6 to 10 match no case, leaving the firmware and
        /// motion-control versions at their defaults and the hardware features at 0. The steps run
        /// in dependency order: versions first, then the configuration manager, then
        /// InitScannerInfo, whose camera type and focus constants the camera and the focus setter
        /// use, then InitEnvironment, which depends on EnvironmentVersion.
        /// </summary>
        public LaserRadar(ScannerType scannerType, int fwMajor, int hardwareFeatures, string hostname)
        {
            SystemSettingsHandler.LoadSystemSettings();

            _scannerType = scannerType;
            _hostName = hostname;

            _position = new AzElRange();
            _focusLimits = new double[2];
            _irConstants = new double[3];
            _redConstants = new double[3];
            _stageLimits = new int[2];
            _intensityLimits = new int[2];
            _activeFocus = LaserType.FiberLaser;
            _enableRedLaserFocus = true;
            _hygroValid = true;
            _envValues = new TxnClrEnvironment();
            _envValues80 = new TxnClrEnvironmentGeneric();
            _extProbes = new TxnClrExtProbes();
            // No environment value is kept from the JSON overrides unless listed here.
            _environmentOverrideBlockList = new ClrEnvironment[0];
            _lastSelfTestTime = DateTime.MinValue;
            _lastFlipTestTime = DateTime.MinValue;
            _lastCalibrationTime = DateTime.MinValue;
            _maxDevLinearity = 0.020;
            _currentTxnID = -1;
            _cameraType = Camera.CameraType.FCBIX45A;
            _hwState = HardwareState.NotReady;

            // Majors 6 and 7 take the session's firmware versions and clear feature bit 0; majors
            // 8 to 10 use fixed versions and keep the features as given.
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
                    // 9 and 10 report the first versions with the MCM database (above 9.0.4 and 10.3.0).
                    _firmwareVersion = new FirmwareVersion(ScannerType.MV430, 9, 0, 5, FirmwareReleaseType.Public);
                    _motionControlVersion = Session.CurrentMotionControlVersion9;
                    _hardwareFeatures = hardwareFeatures;
                    break;
                case 10:
                    _firmwareVersion = new FirmwareVersion(ScannerType.MV430, 10, 4, 0, FirmwareReleaseType.Public);
                    _motionControlVersion = Session.CurrentMotionControlVersion10;
                    _hardwareFeatures = hardwareFeatures;
                    break;
            }

            // A throwaway manager is built for the requested scanner type only to learn the
            // ScannerType it resolves to. The firmware version is then rebuilt with that type, so
            // the fixed LaserTracker and MV430 types from the switch are replaced, and the kept
            // manager is created from the rebuilt version.
            var temp = new ConfigurationManager(new FirmwareVersion(scannerType, _firmwareVersion.Major, _firmwareVersion.Minor, _firmwareVersion.Revision, _firmwareVersion.ReleaseType));
            _firmwareVersion = new FirmwareVersion(temp.ScannerType,
                _firmwareVersion.Major,
                _firmwareVersion.Minor,
                _firmwareVersion.Revision,
                _firmwareVersion.ReleaseType);

            _configMgr = new ConfigurationManager(_firmwareVersion);
            InitScannerInfo();
            InitEnvironment();

            _camera = new Camera(_cameraType);
            // InitScannerInfo may load a focus laser from configuration, but this assignment
            // resets it to FiberLaser; for FiberLaser the setter's stage recomputation leaves
            // _focusPosition unchanged.
            ActiveFocus = LaserType.FiberLaser;

            _sigProcessing = new SigProcessing();
            // Seeds signal processing from the same DspHelper section that supplied the start
            // position.
            _sigProcessing.SetValues(_configMgr.GetConfigObj(ConfigType.DspHelper));

            _simulatorOptions = new SimulatorOptions();
            // Forced options take effect here and are re-applied later by
            // UpdateLinearizationValues; otherwise linearity starts at 0.002 and maximum deviation
            // at 0.02.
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

            // Every fan starts on; see InitAllFansOn.
            InitAllFansOn();
        }

        #endregion

        #region Options

        // Simulator Options
        public SimulatorOptions Options
        {
            // Assigning builds a new SimulatorOptions from the given object; the getter returns
            // that stored object.
            set => _simulatorOptions = new SimulatorOptions(value);
            get => _simulatorOptions;
        }

        #endregion

        #region Scanner Motion

        /// <summary>
        /// Moves the Laser Radar to the specified position within safe angular range.
        /// </summary>
        public void MoveLaserRadar(AzElRange position)
        {
            // Uses a default speed of π/3 rad/s.
            MoveLaserRadar(position, Math.PI / 3);
        }

        /// <summary>
        /// Shifts an azimuth by whole turns into the open interval (-_maxAz, _maxAz). With _maxAz =
        /// π, 4.0 becomes 4.0 - 2π ≈ -2.28; with _maxAz = 3.5, 3.3 is already inside and stays 3.3.
        /// </summary>
        double CorrectAngles(double angle)
        {
            // Azel goes from -180 to 180 but the motion controller can lead to 360 and -360 azels, convert those to -180 to 180
            while (angle >= _maxAz)
                angle -= 2.0 * Math.PI;

            while (angle <= -_maxAz)
                angle += 2.0 * Math.PI;

            return angle;
        }

        /// <summary>
        /// Moves the LaserRadar to the specified position at the specified angular velocity
        /// </summary>
        public void MoveLaserRadar(AzElRange position, double speed)
        {
            const double delay = 1; // Delay for smooth movement, in seconds

            // Zero speed means π/3; any speed is then clamped to between 0.01 degree per second
            // (in radians) and π/2 rad/s, so 3 rad/s becomes π/2.
            speed = speed == 0 ? Math.PI / 3 : speed;
            speed = Math.Max(0.00017453292519943296, Math.Min(Math.PI / 2, speed));

            // A range that is zero, negative or NaN rejects the whole move, leaving the position
            // unchanged and raising no event.
            if (!(position.Range > 0))
            {
                return;
            }

            // Azimuth beyond ±_maxAz is wrapped and elevation clamped to ±_maxEl. AzElRange is a
            // reference type here (MeasureScanPath assigns it null), so these writes also change
            // the caller's object.
            position.Az = Math.Abs(position.Az) > _maxAz ? CorrectAngles(position.Az) : position.Az;
            position.El = position.El > _maxEl ? _maxEl : position.El;
            position.El = position.El < -_maxEl ? -_maxEl : position.El;

            // Calculate steps to travel
            var ptStart = (AzElRange)_position.Clone();
            var azDelta = Math.Abs(position.Az - ptStart.Az);
            var elDelta = Math.Abs(position.El - ptStart.El);
            // The larger of the az and el changes sets the duration, and range changes add no
            // time. A move that changes neither angle nor range returns with no event.
            var angleDelta = azDelta >= elDelta ? azDelta : elDelta;
            var timeDelta = angleDelta / speed;
            if (angleDelta == 0 && position.Range == _position.Range)
            {
                return;
            }

            // One step per whole second of travel, minus one when the travel time is an exact
            // multiple of the delay. At π/3 rad/s, 2 rad takes about 1.91 s and gives 1 step; an
            // exact 1 s gives 0 steps, so the loop is skipped and the position jumps straight to
            // the target.
            var steps = (int)Math.Floor(timeDelta / delay);
            if (timeDelta % delay == 0)
            {
                steps -= 1;
            }

            // Step i places the position at fraction (i + 1) / steps of the way, so the last step
            // already reaches the target; each step waits one second unless NoDelay.
            for (int i = 0; i < steps; i++)
            {
                if (_stopRequest)
                {
                    break;
                }

                _position.Az = ptStart.Az + (position.Az - ptStart.Az) * (i + 1) / steps;
                _position.El = ptStart.El + (position.El - ptStart.El) * (i + 1) / steps;
                _position.Range = ptStart.Range + (position.Range - ptStart.Range) * (i + 1) / steps;

                if (!Options.NoDelay)
                {
                    Thread.Sleep((int)Math.Floor(delay * 1000));
                }

                OnUpdatePosition?.Invoke(this, null);
            }

            // The target object becomes the stored position even after a stop, so a stopped move
            // still ends at the target; only the final update event is withheld.
            _position = position;
            if (!_stopRequest)
            {
                OnUpdatePosition?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Sweeps the range from the low to the high focus limit in increments of 0.5 with a
        /// position update each time, then restores the starting range and switches focus to Red,
        /// which recomputes the stage position.
        /// </summary>
        public void Autofocus()
        {
            if (_stopRequest)
            {
                return;
            }

            var currRange = _position.Range;
            const double delay = 0.5;
            const double rate = 0.1;

            // The loop budget is a tenth of the limit span and each pass uses 0.05 of it, so it
            // runs about span / 0.5 passes and ends near the high limit. Limits 2 and 8 give a
            // budget of 0.6 and about 12 passes of 50 ms each, ending near range 8.
            var steps = (_focusLimits[1] - _focusLimits[0]) * rate;

            _position.Range = _focusLimits[0];
            while (steps > 0)
            {
                if (_stopRequest)
                {
                    break;
                }

                _position.Range += delay;
                if (!Options.NoDelay)
                {
                    Thread.Sleep((int)(1000 * delay * rate));
                }

                steps -= delay * rate;

                OnUpdatePosition?.Invoke(this, null);
            }

            // After a stop the range is left mid-sweep and the focus laser is not changed.
            if (!_stopRequest)
            {
                _position.Range = currRange;
                ActiveFocus = LaserType.Red;
            }
        }

        /// <summary>
        /// Swaps reversed limits, then clamps both at 0 and the high one at the scanner's maximum
        /// range. (10, -1) becomes low 0 and high 10, or the maximum range if that is smaller.
        /// Calls made while stopped are ignored.
        /// </summary>
        public void SetFocusLimits(double minLimit, double maxLimit)
        {
            if (_stopRequest)
            {
                return;
            }

            var maxScannerRange = ScannerTypeHelper.GetScannerMaxRange(_firmwareVersion.ScannerType);

            if (minLimit > maxLimit)
            {
                var temp = minLimit;
                minLimit = maxLimit;
                maxLimit = temp;
            }

            _focusLimits[0] = minLimit < 0 ? 0 : minLimit;   // Set Low Focus Limit (cannot be < 0)
            maxLimit = maxLimit < 0 ? 0 : maxLimit;
            _focusLimits[1] = maxLimit > maxScannerRange ? maxScannerRange : maxLimit;   // Set High Focus Limit (cannot be > max range)
        }

        /// <summary>
        /// Stage counts follow c0 / (c1 + range) + c2 for IR and Red, truncated toward zero and
        /// clamped below at 0; FiberLaser keeps the previous value. With the default red constants
        /// at range 2, -4750 / 2.12 + 6150 ≈ 3909.4 gives 3909; the IR constants give -5100 / 2.15
        /// + 5850 ≈ 3477.9, so 3477. Calls made while stopped change nothing.
        /// </summary>
        private void SetStageToActiveFocus()
        {
            if (_stopRequest)
            {
                return;
            }

            if (_activeFocus == LaserType.IR)
            {
                _focusPosition = (int)((_irConstants[0] / (_irConstants[1] + _position.Range)) + _irConstants[2]);
            }

            if (_activeFocus == LaserType.Red)
            {
                _focusPosition = (int)((_redConstants[0] / (_redConstants[1] + _position.Range)) + _redConstants[2]);
            }

            _focusPosition = _focusPosition < 0 ? 0 : _focusPosition;
        }

        #endregion

        #region Linearization

        /// <summary>
        /// Simulates a linearization run whose values fall as 1/iteration: value = |limit - start|
        /// × 4.5 / iteration + start, with start at half the limit, or twice it when
        /// ForceLinearizationRoutineToFail is set. Each iteration waits 500 ms unless NoDelay and
        /// counts a pass when both linearity and maximum deviation are under their limits. The loop
        /// ends after the configured number of passes, at the iteration cap, or on a stop. One
        /// update event comes before the loop and one after each iteration, then a closing update
        /// unless stopped, and OnCompleteLinearization always fires last.
        /// </summary>
        public void Linearize(int id, ClrCode code)
        {
            var linErrorCriterion = 0.008;
            var maxDevError = 0.02;
            var maxIterations = 100;
            var iterationsInTol = 5;

            var cfg = _configMgr.GetConfigObj(ConfigType.Linearization);
            double.TryParse(cfg["Linearization", "ErrorCriterion"], out linErrorCriterion);

            if (double.TryParse(cfg["Linearization", "LinValueThreshold"], out maxDevError))
            {
                maxDevError *= 0.001;       // convert from mm to meters
            }

            int.TryParse(cfg["Linearization", "InTolIterations"], out iterationsInTol);
            int.TryParse(cfg["Linearization", "MaxIterations"], out maxIterations);

            // Trace with limit 0.008: start is 0.004, so iteration n gives 0.004 × 4.5 / n +
            // 0.004. n = 4 gives 0.0085, a fail, and n = 5 gives 0.0076, a pass, so passes begin
            // at 5 and with 5 passes required the loop ends at iteration 9. When forced to fail,
            // start is 0.016 and every value stays above it, so the loop runs to the cap.
            var startLinearity = linErrorCriterion / 2;
            var startMaxDev = maxDevError / 2;
            const int iterationBeforeFailure = 4;

            if (_simulatorOptions.ForceLinearizationRoutineToFail)
            {
                startLinearity = linErrorCriterion * 2;
                startMaxDev = maxDevError * 2;
            }

            var consecutivePassIterations = 0;
            var iteration = 0;
            // The 0.75 divisor puts the first reported value six times the gap above start, for
            // example 0.004 × 6 + 0.004 = 0.028 for a limit of 0.008.
            Linearity = Math.Abs((linErrorCriterion - startLinearity) * (iterationBeforeFailure + 0.5) / 0.75) + startLinearity;
            _maxDevLinearity = Math.Abs((maxDevError - startMaxDev) * (iterationBeforeFailure + 0.5) / 0.75) + startMaxDev;

            OnUpdateLinearization?.Invoke(this, new OnLinearizationArgs(id, code, Linearity, _maxDevLinearity, consecutivePassIterations, iteration, "Starting Linearization", !_stopRequest));

            // The cap is exclusive, so at most maxIterations - 1 iterations run; when the cap ends
            // the loop, the reported iteration equals maxIterations.
            for (iteration = 1; iteration < maxIterations; iteration++)
            {
                if (_stopRequest)
                {
                    break;
                }

                if (!Options.NoDelay)
                {
                    Thread.Sleep(500);
                }

                Linearity = Math.Abs((linErrorCriterion - startLinearity) * (iterationBeforeFailure + 0.5) / iteration) + startLinearity;
                _maxDevLinearity = Math.Abs((maxDevError - startMaxDev) * (iterationBeforeFailure + 0.5) / iteration) + startMaxDev;

                if (Linearity < linErrorCriterion && _maxDevLinearity < maxDevError)
                {
                    consecutivePassIterations++;
                }

                OnUpdateLinearization?.Invoke(this, new OnLinearizationArgs(id, code, Linearity, _maxDevLinearity, consecutivePassIterations, iteration, "", !_stopRequest));

                if (consecutivePassIterations >= iterationsInTol || _stopRequest)
                {
                    break;
                }
            }

            if (!_stopRequest)
            {
                OnUpdateLinearization?.Invoke(this, new OnLinearizationArgs(id, code, Linearity, _maxDevLinearity, consecutivePassIterations, iteration, "Linearization Complete", !_stopRequest));
            }
            if (!_stopRequest)
            {
                if (!Options.NoDelay)
                {
                    Thread.Sleep(500);
                }
            }
            // The success flag depends only on the stop flag and the forced-failure option, not on
            // the pass count.
            OnCompleteLinearization?.Invoke(this, new OnLinearizationArgs(id, code, Linearity, _maxDevLinearity, consecutivePassIterations, iteration, "Linearization Complete", !_stopRequest && !_simulatorOptions.ForceLinearizationRoutineToFail));
        }

        /// <summary>
        /// Pseudo-override for linearization values to allow forcing the linearization routine to fail
        /// </summary>
        public void UpdateLinearizationValues()
        {
            // Without ForceLinearizationValue the current values are left as they are.
            if (_simulatorOptions.ForceLinearizationValue)
            {
                Linearity = _simulatorOptions.LinearizationValue;
                _maxDevLinearity = _simulatorOptions.MaxLinDeviation;
            }
        }
        #endregion

        #region Signal Processing

        /// <summary>
        /// Copies the signal-processing values into the transaction unless stopped; a stop also
        /// clears Success.
        /// </summary>
        public void GetSigProc(TxnClrSigProc txn)
        {
            if (!_stopRequest)
            {
                _sigProcessing.GetValues(txn);
            }

            txn.Success = txn.Success && !_stopRequest;
        }

        /// <summary>
        /// Stores the transaction's values into signal processing unless stopped; a stop also
        /// clears Success.
        /// </summary>
        public void SetSigProc(TxnClrSigProc txn)
        {
            if (!_stopRequest)
            {
                _sigProcessing.SetValues(txn);
            }

            txn.Success = txn.Success && !_stopRequest;
        }

        #endregion

        #region MCM Database

        /// <summary>
        /// Get the active MCM, or null if the active MCM is the factory calibration
        /// </summary>
        private MCMHeader GetActiveMCM()
        {
            // The file holds the active MCM id as decimal text, and an absent file means factory
            // calibration. If the text is not a number, or the lookup throws (a null record makes
            // .Header throw, and that is caught here), the file is deleted and null returned, so
            // an unknown id falls back to factory calibration on the next read.
            if (File.Exists(ActiveMCMFileName))
            {
                var text = File.ReadAllText(ActiveMCMFileName);
                if (long.TryParse(text, out long id))
                {
                    try
                    {
                        return MCMDatabase.Instance.FindMCM(id).Header;
                    }
                    catch (Exception)
                    {
                    }
                }
                File.Delete(ActiveMCMFileName);
            }

            return null;
        }

        /// <summary>
        /// Perform an MCM Json command from a main thread
        /// </summary>
        public void PerformMCMDbCommand(int id, ClrCode code, TxnClrJson txn)
        {
            // Every path, including the early return for firmware without the database, passes
            // through finally, which writes the command back into txn when it was parsed and
            // raises OnJsonTxn. An error inside a parsed command sets its Success false and its
            // Error to the message; a parse failure instead clears txn.Success and leaves txn.Json
            // as received.
            JsonCommand jsonCmd = null;
            try
            {
                if (!FirmwareSupportChecker.IsMCMDatabaseAvailable(_firmwareVersion))
                {
                    return;
                }

                // Success, Error and Response are reset before dispatch, and the cases below only
                // add to Response or set Error.
                jsonCmd = JsonCommand.FromJson(txn.Json);
                jsonCmd.Success = true;
                jsonCmd.Error = null;
                jsonCmd.Response = new Dictionary<string, object>();

                // Commands that change the database or the active MCM finish with goto case
                // "GetActiveMCM", so their response always ends with IsActiveMCM and, when one is
                // active, ActiveMCM.
                switch (jsonCmd.Command)
                {

                    case "FindAllMCMs":
                        {
                            // Distinct defaults to true when the parameter is absent.
                            var distinct = jsonCmd.ParameterAs<bool?>("Distinct");
                            var mcms = MCMDatabase.Instance.FindAllMCMs(distinct ?? true);
                            jsonCmd.Response["MCMs"] = mcms;
                            goto case "GetActiveMCM";
                        }

                    case "ActivateMCM":
                        {
                            // Any of these selectors may be absent; UseIMU defaults to false.
                            var mcmId = jsonCmd.ParameterAs<long?>("Id");
                            var name = jsonCmd.ParameterAs<string>("Name");
                            var robotFrame = jsonCmd.ParameterAs<double[]>("RobotFrame");
                            var useIMU = jsonCmd.ParameterAs<bool>("UseIMU", false);

                            MCMHeader activeMCM = null;

                            const MCMDBActivateMcmCommand.FrameMatchAlgorithm frameAlgorithm = MCMDBActivateMcmCommand.FrameMatchAlgorithm.ZAxisOnly;
                            // Parameters are tried in this order: UseIMU, Id, Name, RobotFrame.
                            // With UseIMU any supplied RobotFrame is replaced by the IMU reading,
                            // and only its Z axis (the gravity direction) is matched.
                            if (useIMU)
                            {
                                // IMU activation always uses Z-axis-only matching and the
                                // threshold from the command or its default. The threshold is in
                                // radians and is converted to degrees for the message, so 0.05 rad
                                // reads as 2.86 degrees.
                                var matchThreshold = MCMDBActivateMcmCommand.MatchAngularThreshold(jsonCmd)
                                                     ?? MCMDBActivateMcmCommand.DefaultMatchAngularThreshold;
                                robotFrame = QueryIMU();
                                var (match, matchedMCM, matchError) = MCMDatabase.Instance.FindBestMCM(robotFrame, requireIMU: true, frameMatchAlgorithm: frameAlgorithm, matchThreshold);
                                // A failed IMU match is not an exception: the active file is
                                // removed, factory calibration applies, and the command still
                                // reports Success with an Error text. The three messages tell
                                // apart no IMU recordings (null candidate), no comparable frames
                                // (error at double.MaxValue) and a candidate beyond the threshold.
                                if (match)
                                {
                                    activeMCM = matchedMCM;
                                    jsonCmd.Response["MatchError"] = matchError;
                                }
                                else
                                {
                                    // No matches -> factory cal
                                    if (File.Exists(ActiveMCMFileName))
                                    {
                                        File.Delete(ActiveMCMFileName);
                                    }

                                    var error = "No matching MCM with IMU recording could be found.";
                                    if (matchedMCM == null)
                                    {
                                        error += " No MCMs with IMU recordings were present in the database. Setting factory calibration active.";
                                    }
                                    else if (matchError == double.MaxValue)
                                    {
                                        error += " No MCMs were found with valid frames for comparison. Setting factory calibration active.";
                                    }
                                    else
                                    {
                                        error += $" Closest match was '{matchedMCM.Name}' but match of {matchError * 180 / Math.PI:F2} degrees exceeded threshold of {matchThreshold * 180 / Math.PI:F2} degrees. Setting factory calibration active.";
                                    }

                                    jsonCmd.Error = error;
                                }
                            }
                            else if (mcmId.HasValue)
                            {
                                // A positive id must exist or the command fails; zero or a
                                // negative id means factory calibration and only removes the
                                // active file.
                                if (mcmId.Value > 0)
                                {
                                    var mcm = MCMDatabase.Instance.FindMCM(mcmId.Value);
                                    if (mcm == null)
                                    {
                                        throw new Exception($"MCM with id {mcmId} was not found in the database.");
                                    }

                                    activeMCM = mcm.Header;
                                }
                                else
                                {
                                    // Note the client is resetting to factory cal
                                    if (File.Exists(ActiveMCMFileName))
                                    {
                                        File.Delete(ActiveMCMFileName);
                                    }
                                }
                            }
                            else if (name != null)
                            {
                                var mcm = MCMDatabase.Instance.FindMCM(name);
                                if (mcm == null)
                                {
                                    throw new Exception($"MCM '{name}' was not found in the database.");
                                }

                                activeMCM = mcm.Header;
                            }
                            else if (robotFrame != null)
                            {
                                // Robot-frame matching takes both the threshold and the algorithm
                                // from the command, with defaults. Unlike the IMU path, a miss
                                // throws, so Success becomes false and the active file is left as
                                // it was.
                                var matchThreshold = MCMDBActivateMcmCommand.MatchAngularThreshold(jsonCmd)
                                                     ?? MCMDBActivateMcmCommand.DefaultMatchAngularThreshold;

                                var frameMatchAlgorithm = MCMDBActivateMcmCommand.MatchAlgorithm(jsonCmd)
                                                          ?? MCMDBActivateMcmCommand.DefaultFrameMatchAlgorithm;
                                var (match, matchedMCM, matchError) = MCMDatabase.Instance.FindBestMCM(robotFrame, requireIMU: false, frameMatchAlgorithm, matchThreshold);
                                if (match)
                                {
                                    activeMCM = matchedMCM;
                                    jsonCmd.Response["MatchError"] = matchError;
                                }
                                else
                                {
                                    var error = "No matching user MCM could be found.";

                                    if (matchedMCM == null)
                                    {
                                        error += " No user MCMs were present in the database. Setting factory calibration active.";
                                    }
                                    else
                                    {
                                        error += $" Closest match was '{matchedMCM.Name}' but match of {matchError} exceeded threshold of {matchThreshold}.";
                                    }

                                    throw new Exception(error);
                                }
                            }
                            else
                            {
                                throw new Exception("Parameters did not specify which MCM to apply");
                            }

                            // Only a found MCM is written; reset paths leave activeMCM null and
                            // rely on the deletion above.
                            if (activeMCM != null)
                            {
                                File.WriteAllText(ActiveMCMFileName, activeMCM.Id.ToString());
                            }
                            goto case "GetActiveMCM";
                        }

                    case "ClearActiveMCM":
                        // Removing the file makes factory calibration active.
                        if (File.Exists(ActiveMCMFileName))
                        {
                            File.Delete(ActiveMCMFileName);
                        }
                        goto case "GetActiveMCM";

                    case "InsertMCM":
                        {
                            // The new record is read back by its returned id to confirm the
                            // insert. Activate must be exactly true to make it active; null or
                            // false leave the active MCM unchanged.
                            var mcm = jsonCmd.ParameterAs<MCMRecord>("MCM");
                            var activate = jsonCmd.ParameterAs<bool?>("Activate");

                            var newId = MCMDatabase.Instance.InsertMCM(mcm);
                            var insertedMCM = MCMDatabase.Instance.FindMCM(newId);
                            if (insertedMCM == null)
                            {
                                throw new Exception("Error inserting record in database");
                            }

                            jsonCmd.Response["MCM"] = insertedMCM.Header;

                            if (activate == true)
                            {
                                File.WriteAllText(ActiveMCMFileName, insertedMCM.Header.Id.ToString());
                            }

                            goto case "GetActiveMCM";
                        }

                    case "DeleteAllMCM":
                        {
                            // Clears the whole database and the active selection together.
                            MCMDatabase.Instance.DeleteAll();
                            File.Delete(ActiveMCMFileName);
                            goto case "GetActiveMCM";
                        }

                    case "DeleteMCM":
                        {
                            var mcmId = jsonCmd.ParameterAs<long?>("Id");
                            var name = jsonCmd.ParameterAs<string>("Name");

                            // Id takes precedence over Name, and ids of zero or below are refused.
                            // With neither given nothing is deleted, but the active state is still
                            // returned. Deleting the active MCM leaves its file in place;
                            // GetActiveMCM, which runs next, removes the file if the lookup for
                            // that id then fails.
                            if (mcmId.HasValue)
                            {
                                if (mcmId.Value <= 0)
                                {
                                    throw new ArgumentException("Cannot delete MCM with id=0");
                                }

                                MCMDatabase.Instance.Delete(mcmId.Value);
                            }
                            else if (name != null)
                            {
                                MCMDatabase.Instance.Delete(name);
                            }

                            goto case "GetActiveMCM";
                        }

                    case "GetActiveMCM":
                        {
                            // IsActiveMCM is always reported, and the header only when one is
                            // active.
                            var activeMCM = GetActiveMCM();
                            if (activeMCM != null)
                            {
                                jsonCmd.Response["IsActiveMCM"] = true;
                                jsonCmd.Response["ActiveMCM"] = activeMCM;
                            }
                            else
                            {
                                jsonCmd.Response["IsActiveMCM"] = false;
                            }

                            break;
                        }
                    default:
                        throw new Exception("Unknown command");
                }
            }
            catch (Exception e)
            {
                if (jsonCmd != null)
                {
                    jsonCmd.Success = false;
                    jsonCmd.Error = e.Message;
                }
                else
                {
                    txn.Success = false;
                }
            }
            finally
            {
                if (jsonCmd != null)
                {
                    txn.Json = jsonCmd.ToJson();
                }

                OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Builds a 4x4 frame from the simulated accelerometer values in HostSimRegistry, which
        /// default to (0, 0, -1). The z axis is the normalized reading; y is z crossed with (0, 0,
        /// -1), or z crossed with (1, 0, 0) when z lies nearly along the Z axis; x is z crossed
        /// with y. The array is laid out row by row with y, x and z as the first three columns and
        /// 0, 0, 0, 1 as the last row. For the default reading, z = (0, 0, -1), the fallback gives
        /// y = (0, -1, 0), and x = (-1, 0, 0).
        /// </summary>
        private double[] QueryIMU()
        {
            // In a perfect world, the the IMU will read exactly NED gravity vector
            // Start with just the accelerometer
            var z = new AsiVector3D(
                HostSimRegistry.GetRegValueDouble("AccelerometerX", 0.0, false),
                HostSimRegistry.GetRegValueDouble("AccelerometerY", 0.0, false),
                HostSimRegistry.GetRegValueDouble("AccelerometerZ", -1.0, false));

            // Fall back to straight down if there is no usable reading
            if (z.Length() < 1e-6)
            {
                z.I = z.J = 0.0;
                z.K = -1.0;
            }

            // Should be normal, but
            z.UnitizeThis();

            // Use the Z axis to construle all the other axes. Make -Z = North.
            var y = z.Cross(new AsiVector3D(0, 0, -1));

            // But, if that leads to a singularity get another East axis
            if (y.Length() < 0.01)
            {
                y = z.Cross(new AsiVector3D(1, 0, 0));
            }

            y.UnitizeThis();

            var x = z.Cross(y);
            x.UnitizeThis();

            // Transpose to NED
            return new[]
            {
                 y.I, x.I, z.I, 0.0,
                 y.J, x.J, z.J, 0.0,
                 y.K, x.K, z.K, 0.0,
                 0.0, 0.0, 0.0, 1.0
            };
        }

        #endregion

        #region Camera

        /// <summary>
        /// Runs a batch of camera commands from JSON, only for firmware major 10 or above; earlier
        /// firmware returns at once but still raises OnJsonTxn with txn untouched. Each command
        /// runs in its own try, so an unknown or failing command marks only itself failed and the
        /// rest still run. A batch that fails to parse clears txn.Success.
        /// </summary>
        public void PerformCameraJsonCommand(int id, ClrCode code, TxnClrJson txn)
        {
            G4VideoTxn videoTxn = null;
            try
            {
                if (_firmwareVersion.Major < 10)
                {
                    return;
                }

                videoTxn = AlbeNex.LR.UI10.Video.JsonHelper.FromJson<G4VideoTxn>(txn.Json);
                foreach (var cmd in videoTxn.Commands)
                {
                    try
                    {
                        // Each command's outcome fields are reset before dispatch, and its
                        // Response holds the state read back after any change.
                        cmd.Success = true;
                        cmd.Error = null;
                        cmd.Response = new Dictionary<string, object>();

                        switch (cmd.Command)
                        {
                            case "GetCameraOn":
                                cmd.Response["On"] = _camera.IsCameraOn;
                                break;

                            case "SetCameraOn":
                                // Defaults when parameters are absent: On true, shutter speed
                                // 0.005, Persist true, exposure ShutterPriority, color temperature
                                // 5000, gamma 1.0.
                                var cameraOn = cmd.ParameterAs<bool>("On", true);
                                _camera.IsCameraOn = cameraOn;
                                cmd.Response["On"] = _camera.IsCameraOn;
                                break;

                            case "GetServerOn":
                                cmd.Response["On"] = _camera.IsServerOn;
                                break;

                            case "SetServerOn":
                                var serverOn = cmd.ParameterAs<bool>("On", true);
                                _camera.IsServerOn = serverOn;
                                cmd.Response["On"] = _camera.IsServerOn;
                                break;

                            case "GetServerStreamAddress":
                                cmd.Response["Address"] = _camera.ServerStreamAddress;
                                break;

                            case "GetSupportedVideoModes":
                                cmd.Response["Modes"] = _camera.SupportedVideoModes;
                                break;

                            case "GetMaxMinShutterSpeeds":
                                cmd.Response["Min"] = _camera.MaxMinShutterSpeeds[0];
                                cmd.Response["Max"] = _camera.MaxMinShutterSpeeds[1];
                                break;

                            case "GetCameraShutterSpeed":
                                cmd.Response["ShutterSpeed"] = _camera.ShutterSpeed;
                                break;

                            case "SetCameraShutterSpeed":
                                double shutterSpeed = cmd.ParameterAs<double>("ShutterSpeed", 0.005);
                                bool persist = cmd.ParameterAs<bool>("Persist", true);
                                _camera.SetShutterSpeed(shutterSpeed, persist);
                                cmd.Response["ShutterSpeed"] = _camera.ShutterSpeed;
                                break;

                            case "GetCameraVideoMode":
                                cmd.Response["Mode"] = _camera.VideoMode;
                                break;

                            case "GetCameraExposureMode":
                                cmd.Response["Mode"] = _camera.IsAutoExposure ? "Auto" : "ShutterPriority";
                                break;

                            case "SetCameraExposureMode":
                                var exposureMode = cmd.ParameterAs<string>("Mode", "ShutterPriority");
                                // Only "Auto" and "ShutterPriority" are accepted; any other mode
                                // fails this command alone.
                                if (exposureMode == "Auto")
                                {
                                    _camera.IsAutoExposure = true;
                                }
                                else if(exposureMode == "ShutterPriority")
                                {
                                    _camera.IsAutoExposure = false;
                                }
                                else
                                {
                                    throw new Exception("Unknown exposure mode");
                                }

                                cmd.Response["Mode"] = _camera.IsAutoExposure ? "Auto" : "ShutterPriority";
                                break;

                            case "GetCameraCalibration":
                                // Calibration values come from the CameraCalibration section, with
                                // defaults when an entry is missing or unparsable: 1024 for both
                                // laser positions, 6.20683e-05 for RangeMagOffset and 0 for the
                                // others.
                                var calibrationCfg = _configMgr.GetConfigObj(ConfigType.CameraCalibration);
                                cmd.Response["LaserPositionX"] = TryParseCfgDouble(calibrationCfg, "Calibration", "LaserPositionX", 1024.0);
                                cmd.Response["LaserPositionY"] = TryParseCfgDouble(calibrationCfg, "Calibration", "LaserPositionY", 1024.0);
                                cmd.Response["ImageSensorAngleOffset"] = TryParseCfgDouble(calibrationCfg, "Calibration", "ImageSensorAngleOffset");
                                cmd.Response["RangeMagOffset"] = TryParseCfgDouble(calibrationCfg, "Calibration", "RangeMagOffset", 6.20683e-05);
                                cmd.Response["RangeMagSlope"] = TryParseCfgDouble(calibrationCfg, "Calibration", "RangeMagSlope");
                                break;

                            case "GetColorTemperature":
                                cmd.Response["ColorTemperature"] = _camera.ColorTemp;
                                break;

                            case "SetColorTemperature":
                                // Reading the value as object and converting it lets the number
                                // arrive as whatever numeric type JSON deserialization produced.
                                _camera.ColorTemp = Convert.ToInt32(cmd.ParameterAs<object>("ColorTemperature", 5000));
                                cmd.Response["ColorTemperature"] = _camera.ColorTemp;
                                break;

                            case "GetGammaFactor":
                                cmd.Response["GammaFactor"] = _camera.GammaFactor;
                                break;

                            case "SetGammaFactor":
                                _camera.GammaFactor = cmd.ParameterAs<double>("GammaFactor", 1.0);
                                cmd.Response["GammaFactor"] = _camera.GammaFactor;
                                break;

                            // The default label sits before AdjustCameraWhiteBalance, but label
                            // order does not matter in C#; that command is accepted, does nothing
                            // and succeeds with an empty Response.
                            default:
                                throw new Exception("Unknown command");

                            case "AdjustCameraWhiteBalance":
                                break;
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
                if (videoTxn != null)
                {
                    txn.Json = AlbeNex.LR.UI10.Video.JsonHelper.ToJson(videoTxn);
                }

                OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, code, txn));
            }
        }
        #endregion

        /// <summary>
        /// For SET_FAN_STATUS, each fan's tri-state value in the request sets its status bit
        /// (true), clears it (false) or keeps it (null); other codes change nothing. Every call
        /// answers with a new transaction carrying the current mask and status, the request Id and
        /// Success true; the mask is never changed here.
        /// </summary>
        public void PerformFanStatusCommand(int id, TxnClrFanStatus txn)
        {
            ClrCode code = txn.ClrCode;
            switch (code)
            {
                case ClrCode.SET_FAN_STATUS:
                    foreach (SystemFan fanType in Enum.GetValues(typeof(SystemFan)))
                    {
                        bool? state = txn[fanType];
                        if (state == true)
                        {
                            FanStatus.Status |= fanType;
                        }
                        else if (state == false)
                        {
                            FanStatus.Status &= ~fanType;
                        }
                    }

                    break;
                default:
                    break;
            }
            
            TxnClrFanStatus rspTxn = new TxnClrFanStatus(code)
            {
                Mask = FanStatus.Mask, Status = FanStatus.Status, Id = txn.Id, Success = true
            };

            OnFanStatus?.Invoke(this, new OnFanStatusArgs(rspTxn));
        }

        /// <summary>
        /// A helper function that returns the cfg value if exists, else a default val is returned and the failure is logged
        /// </summary>
        private double TryParseCfgDouble(CfgGeneric cfg, string section, string entry, double defaultVal = 0)
        {
            // Parses with the invariant culture, so "0.5" reads the same under any locale. A
            // missing entry logs a warning and a parse error is logged as an exception; both
            // return the default.
            try
            {
                if (cfg.HasEntry(section, entry))
                {
                    return double.Parse(cfg[section, entry], CultureInfo.InvariantCulture);
                }

                LogManager.GetLogger().Warn("Config: " + cfg.ConfigType + $"[{section}][{entry}] was not present in cfg");
                return defaultVal;
            }
            catch (Exception e)
            {
                ExceptionHelper.Log(e);
                return defaultVal;
            }
        }

        // MCM database
        private static string ActiveMCMFileName => Path.Combine(SystemSettingsHandler.InternalSettingsFolder, "ActiveMCM.txt");

        #region Misc

        /// <summary>
        /// Loads scanner state from five configuration sections, each in its own try. A failure in
        /// the DspHelper, Scanner or RedLaser section replaces that section's values with built-in
        /// defaults, including any already parsed; the Camera and NetServer sections have no
        /// defaults and keep whatever was set before the failure.
        /// </summary>
        private void InitScannerInfo()
        {
            var scannerConfigObj = _configMgr.GetConfigObj(ConfigType.DspHelper);

            // Set default values if the values don't exist in the config
            try
            {
                // Position is "range,az,el" in that order, and FocusLimits is "min,max".
                var pos = scannerConfigObj["Scanner Parameters", "Position"].Split(',');
                _position.Range = double.Parse(pos[0]);
                _position.Az = double.Parse(pos[1]);
                _position.El = double.Parse(pos[2]);
                var focusLimits = scannerConfigObj["Scanner Parameters", "FocusLimits"].Split(',');
                _focusLimits[0] = double.Parse(focusLimits[0]);
                _focusLimits[1] = double.Parse(focusLimits[1]);
                _activeFocus = (LaserType)(int.Parse(scannerConfigObj["Laser Parameters", "LaserFocus"]));
            }
            catch
            {
                // The focus laser is parsed last, so it is set only when every entry before it
                // succeeded, and this catch leaves it as it was.
                _position.Range = 2;
                _position.Az = 0;
                _position.El = 0;
                _focusLimits[0] = 2;
                _focusLimits[1] = 8;
            }

            scannerConfigObj = _configMgr.GetConfigObj(ConfigType.Scanner);
            try
            {
                _stageLimits[0] = int.Parse(scannerConfigObj["Focus", "MinStage"]);
                _stageLimits[1] = int.Parse(scannerConfigObj["Focus", "MaxStage"]);
                _irConstants[0] = double.Parse(scannerConfigObj["Focus", "IrFocusConst1"]);
                _irConstants[1] = double.Parse(scannerConfigObj["Focus", "IrFocusConst2"]);
                _irConstants[2] = double.Parse(scannerConfigObj["Focus", "IrFocusConst3"]);
                _redConstants[0] = double.Parse(scannerConfigObj["Focus", "RedFocusConst1"]);
                _redConstants[1] = double.Parse(scannerConfigObj["Focus", "RedFocusConst2"]);
                _redConstants[2] = double.Parse(scannerConfigObj["Focus", "RedFocusConst3"]);
                _maxAz = double.Parse(scannerConfigObj["Position", "MaxAz"]);
                _maxEl = double.Parse(scannerConfigObj["Position", "MaxEl"]);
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

            scannerConfigObj = _configMgr.GetConfigObj(ConfigType.RedLaser);
            try
            {
                _laserIntensity = int.Parse(scannerConfigObj["Infiber Laser", "Intensity"]);
                _intensityLimits[0] = int.Parse(scannerConfigObj["Infiber Laser", "MinIntensity"]);
                _intensityLimits[1] = int.Parse(scannerConfigObj["Infiber Laser", "MaxIntensity"]);
            }
            catch
            {
                _laserIntensity = 191;
                _intensityLimits[0] = 0;
                _intensityLimits[1] = 255;
            }

            scannerConfigObj = _configMgr.GetConfigObj(ConfigType.Camera);
            try
            {
                // A missing or non-numeric model keeps the camera type set in the constructor.
                _cameraType = (Camera.CameraType)int.Parse(scannerConfigObj[string.Empty, "CameraModel"]);
            }
            catch
            {
                // Suppress exception and keep the default camera type
            }

            scannerConfigObj = _configMgr.GetConfigObj(ConfigType.NetServer);
            try
            {
                // Times are stored as tick counts, optionally wrapped in double quotes;
                // ConvertToDateTime turns unreadable ticks into DateTime.MinValue instead of
                // throwing, so only a failing lookup or temperature parse ends the block early and
                // leaves the later entries unread.
                _lastSelfTestTime = ConvertToDateTime(scannerConfigObj["Advise Status", "LastSelfTestTime"].Trim('"'));
                _lastSelfTestTemp = double.Parse(scannerConfigObj["Advise Status", "LastSelfTestTemp"]);
                _lastFlipTestTime = ConvertToDateTime(scannerConfigObj["Advise Status", "LastFlipTestTime"].Trim('"'));
                _lastFlipTestTemp = double.Parse(scannerConfigObj["Advise Status", "LastFlipTestTemp"]);
                _lastCalibrationTime = ConvertToDateTime(scannerConfigObj["Advise Status", "LastCalibrationTime"].Trim('"'));
                _lastCalibrationTemp = double.Parse(scannerConfigObj["Advise Status", "LastCalibrationTemp"]);
            }
            catch
            {
                // Fail silently
            }
        }
        #endregion

        #region Environment
        /// <summary>
        /// Version-0 overlay on the generic record, applied after InitEnvironment's common values;
        /// entries it does not name keep those common values.
        /// </summary>
        void SetLegacyGenericEnvironmentData()
        {
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserPD, 5.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserTEC, 6.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InnerOvenTEC, 16.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.OuterOvenTEC, 17.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureLOOven, 18.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitch, 19.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRoll, 20.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserPD, 21.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserOutput, 22.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserTemp, 23.0);
        }

        /// <summary>
        /// Version-1 overlay; it adds reference-laser entries and reports FiberLaserTemp as NaN.
        /// </summary>
        void SetG3GenericEnvironmentData()
        {
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserPD, 118.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserTEC, 119.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.ReferenceLaserTEC, 120.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.ReferenceLaserPD, 121.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InnerOvenTEC, 16.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.OuterOvenTEC, 17.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureLOOven, 18.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitch, 19.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRoll, 20.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserPD, 21.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserOutput, 22.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserTemp, Double.NaN);
        }

        /// <summary>
        /// Version-2 overlay; it covers the tracking, IFM, clock and down-conversion entries, sets
        /// inclination pitch and roll to 0 and InclinationFOM to -1.
        /// </summary>
        void SetG4GenericEnvironmentData()
        {
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserPD, 118.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserTEC, 119.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.ReferenceLaserTEC, 120.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.ReferenceLaserPD, 121.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.SlowTrackingPD, 122.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.SlowTrackingTEC, 123.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IFM, 124.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InnerOvenTEC, 126.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.OuterOvenTEC, 127.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureLOOven, 128.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IrLaserTemp, 129.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.ReferenceLaserTemp, 0.21);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FastTrackingLaserTemp, 0.22);
            _envValues80.SetEnvironmentValue(ClrEnvironment.ClockDriveOutputMHz, 30.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitch, 0.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRoll, 0.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationFOM, -1.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureIMU, 0.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserPD, 133.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserOutput, 134.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserTemp, 135.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserPD, 136.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserOutputCurrent, 137.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserTemp, 138.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserVNA, 139.0);
        }

        /// <summary>
        /// Resets both environment records to fixed values, then applies the overlay chosen by
        /// EnvironmentVersion, so each call discards earlier changes from OverrideHygro,
        /// OverrideHygroValid and JSON input. HygroClipValid is copied from _hygroValid, not from
        /// the last OverrideHygroValid call.
        /// </summary>
        private void InitEnvironment()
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

            // Use enviroment values that change over time to distinguish logfiles
            _envValues80.AirPressure = 1010;
            _envValues80.Humidity = 35;
            _envValues80.TemperatureAir = 20;
            _envValues80.TemperatureHead = 25;
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserPD, 3.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserOutput, 101.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserTemp, 7.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserPD, 103.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserOutputCurrent, 104.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserTemp, 105.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserVNA, 106.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IrLaserTemp, 107.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.ReferenceLaserTemp, 108.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FastTrackingLaserTemp, 109.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.ClockDriveOutputMHz, 110.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.SlowTrackingPD, 111.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.SlowTrackingTEC, 112.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IFM, 113.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserPD, 114.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.DownConversionFiberLaserOutputCurrent, 115.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureIMU, 9.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitch, 12.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRoll, 13.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationFOM, 116.0);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureLOOven, 117.0);
            _envValues80.HygroClipValid = _hygroValid;

            // Any version other than 0 or 1 takes the version-2 overlay.
            switch (EnvironmentVersion)
            {
                case 0:
                    SetLegacyGenericEnvironmentData();
                    break;
                case 1:
                    SetG3GenericEnvironmentData();
                    break;
                case 2:
                default:
                    SetG4GenericEnvironmentData();
                    break;
            }
        }

        /// <summary>
        /// Update environmental values with optional json input that overrides setting parameters
        /// </summary>
        /// <param name="input">Optional override parameters dummy name (not value) and value pairs.</param>
        public void UpdateEnvironmentValuesFromJsonInput(IDictionary<string, JToken> input)
        {    
            // Always starts from freshly reset values, so overrides do not build up across calls;
            // without a ClrEnvironment key the reset values stand.
            InitEnvironment();
            if (!input.ContainsKey("ClrEnvironment"))
            {
                return;
            }

            // A ClrEnvironment value that is not a JSON object throws ArgumentException after the
            // reset has already happened.
            var envMap = input["ClrEnvironment"] as IDictionary<string, JToken> ?? throw new ArgumentException("Unable to parse environmental settings from json.");

            foreach (var setting in envMap)
            {

                try
                {
                    // Each key gets the prefix "Environment" and is matched against the enum
                    // descriptions, so "Humidity" is looked up as "EnvironmentHumidity". An entry
                    // whose lookup or conversion throws ArgumentOutOfRangeException is logged and
                    // skipped; any other exception stops the loop with the earlier keys already
                    // applied.
                    var env = EnvironmentEnumHelper.GetEnumFromDescription("Environment" + setting.Key);                   var val = setting.Value.Value<double>();
                    // The block list is empty, so every key that resolves is applied.
                    if (_environmentOverrideBlockList.All(e => e != env))
                    {
                        _envValues80.SetEnvironmentValue(env, val);
                    }
                }
                catch (ArgumentOutOfRangeException e)
                {
                    LogManager.GetLogger().Info($"Skipping Entry: {e.Message}");
                }
            }
        }

        /// <summary>
        /// Sets air temperature and humidity in both records; ignored while stopped, and undone by
        /// the next InitEnvironment.
        /// </summary>
        public void OverrideHygro(double temperature, double humidity)
        {
            if (_stopRequest)
            {
                return;
            }

            _envValues.TemperatureAir = temperature;
            _envValues.Humidity = humidity;
            _envValues80.TemperatureAir = temperature;
            _envValues80.Humidity = humidity;
        }

        public void OverrideHygroValid(bool validity)
        {
            // Changes only the generic record's flag, not HygroValid or the fixed record.
            if (!_stopRequest)
            {
                _envValues80.HygroClipValid = validity;
            }
        }
        #endregion

        #region Measurements

        /// <summary>
        /// Moves to the start point, then emits interpolated points from the start to the end point
        /// through OnScanUpdate and finishes with OnScanComplete; a stop clears Success but the
        /// completion event still fires.
        /// </summary>
        public void ScanMetrology(int id, ClrCode code, TxnClrScan txn)
        {
            if (!_stopRequest)
            {
                MoveLaserRadar(new AzElRange(txn.Az1, txn.El1, txn.Range1));
            }

            const int dataQualityMaxStackingLimit = 100;
            const int dataQualityInitAvgMaxAngles = 200; // Original Value: 200
            const int dataQualityMaxAngles = 500; // Original Value: 500

            var ptFrom = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            var ptTo = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            // The point count is the straight-line distance divided by the spacing in txn.Freq,
            // plus one; points 0.1 apart with Freq 0.001 give 101 points.
            var totalDataPoints = (int)Math.Floor((ptFrom.ToAsiPoint3D().Distance(ptTo.ToAsiPoint3D()) / txn.Freq) + 1);
            var v1 = new AsiVector3D(AsiPoint3D.Origin, ptFrom.ToAsiPoint3D());
            var v2 = new AsiVector3D(AsiPoint3D.Origin, ptTo.ToAsiPoint3D());
            // Angle between the two sight lines, scaled by 3,600,000 / π and truncated; Acos
            // returns 0 to π, so it is never negative.
            var totalAngle = (int)(Math.Acos(Math.Max(-1.0, Math.Min(1.0, v1.Dot(v2) / (v1.Length() * v2.Length())))) / Math.PI * 60 * 60 * 1000);
            var dataQualityAvgMaxAngles = txn.TargetType == TargetType.LREuBall ? dataQualityInitAvgMaxAngles : dataQualityMaxAngles;
            // Integer arithmetic gives the per-target constant plus totalAngle / totalDataPoints,
            // which is at least 200. 100 divided by that is 0, so stackingValue comes out as 1 and
            // each point is sent in its own update.
            var averageSamplesForPacking = ((totalDataPoints * dataQualityAvgMaxAngles) + totalAngle) / totalDataPoints;
            var stackingValue = Math.Max(1, Math.Min(dataQualityMaxStackingLimit, dataQualityMaxStackingLimit / averageSamplesForPacking));

            // Fake telemetry events
            var points = new AzElRangeVectorQuality[stackingValue];
            var currentIndex = 0;

            while (currentIndex < totalDataPoints)
            {
                if (_stopRequest)
                {
                    break;
                }

                // currentIndex is incremented before interpolation, so points sit at fractions 1/N
                // to N/N: the first is one step past the start and the last is exactly the end
                // point. With N = 4 the fractions are 0.25, 0.5, 0.75 and 1.
                var packetIndex = currentIndex++ % stackingValue;
                points[packetIndex] = new AzElRangeVectorQuality();

                points[packetIndex].Point.Az = ptFrom.Az + ((ptTo.Az - ptFrom.Az) * ((double)currentIndex / totalDataPoints));
                points[packetIndex].Point.El = ptFrom.El + ((ptTo.El - ptFrom.El) * ((double)currentIndex / totalDataPoints));
                points[packetIndex].Point.Range = ptFrom.Range + ((ptTo.Range - ptFrom.Range) * ((double)currentIndex / totalDataPoints));
                // Quality climbs from just above 100 to 101 along the scan.
                points[packetIndex].Quality = 100 + ((double)currentIndex / totalDataPoints);

                points[packetIndex].Point2.Az = points[packetIndex].Point.Az;
                points[packetIndex].Point2.El = points[packetIndex].Point.El;
                // The second point is 1 closer in range, or at half the range when the range is 1
                // or less.
                points[packetIndex].Point2.Range = points[packetIndex].Point.Range > 1 ? points[packetIndex].Point.Range - 1 : points[packetIndex].Point.Range / 2;

                // A batch is sent when the array fills or at the last point; the same array
                // instance is passed to every batch.
                if ((currentIndex % stackingValue == 0) || (currentIndex == totalDataPoints))
                {
                    if (!_stopRequest)
                    {
                        OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(points));
                    }
                }
            }

            txn.Success = txn.Success && !_stopRequest;
            OnScanComplete?.Invoke(this, new OnScanCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Like ScanMetrology, but batches are sized in time. Scan rate is clamped to about 1e-5 to
        /// π/3 rad/s and data rate to 0.001 to 1000 per second. angleDelta is the scan duration in
        /// seconds, the point count is rate times duration plus one, and the batch size is the
        /// number of points in 200 ms, clamped to 1 to 100.
        /// </summary>
        public void ScanPseudoVision(int id, ClrCode code, TxnClrScan txn)
        {
            if (!_stopRequest)
            {
                MoveLaserRadar(new AzElRange(txn.Az1, txn.El1, txn.Range1));
            }

            const double targetTransferRate = 0.2;  // Send every 200 ms

            var scanRate = Math.Max(0.00001745329, Math.Min(Math.PI / 3, txn.ScanRate));
            var dataRate = Math.Max(0.001, Math.Min(1000, txn.DataRate));

            var ptFrom = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            var ptTo = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            var v1 = new AsiVector3D(AsiPoint3D.Origin, ptFrom.ToAsiPoint3D());
            var v2 = new AsiVector3D(AsiPoint3D.Origin, ptTo.ToAsiPoint3D());
            var angleDelta = Math.Acos(Math.Max(-1.0, Math.Min(1.0, v1.Dot(v2) / (v1.Length() * v2.Length())))) / scanRate;

            // Example: 0.1 rad at 0.1 rad/s lasts 1 s; at 100 points per second that gives 101
            // points about 0.0099 s apart, so batches of 20. Five full batches go out, then the
            // 101st point alone in an array shrunk to one element.
            var totalDataPoints = (int)Math.Floor(dataRate * angleDelta) + 1;
            var samplesPerAngle = angleDelta / totalDataPoints;
            var stackingValue = Math.Max(1, Math.Min(100, (int)(targetTransferRate / samplesPerAngle)));

            // Fake telemetry events
            var points = new AzElRangeVectorQuality[stackingValue];
            var currentIndex = 0;

            while (currentIndex < totalDataPoints)
            {
                if (_stopRequest)
                {
                    break;
                }

                var packetIndex = currentIndex++ % stackingValue;
                points[packetIndex] = new AzElRangeVectorQuality();

                points[packetIndex].Point.Az = ptFrom.Az + ((ptTo.Az - ptFrom.Az) * ((double)currentIndex / totalDataPoints));
                points[packetIndex].Point.El = ptFrom.El + ((ptTo.El - ptFrom.El) * ((double)currentIndex / totalDataPoints));
                points[packetIndex].Point.Range = ptFrom.Range + ((ptTo.Range - ptFrom.Range) * ((double)currentIndex / totalDataPoints));
                points[packetIndex].Quality = 100 + ((double)currentIndex / totalDataPoints);

                // A second point is filled in only for area scans of area targets.
                if (txn.ScanType == ScanDataModel.Area && txn.TargetType == TargetType.Area)
                {
                    points[packetIndex].Point2.Az = points[packetIndex].Point.Az;
                    points[packetIndex].Point2.El = points[packetIndex].Point.El;
                    points[packetIndex].Point2.Range = points[packetIndex].Point.Range > 1 ? points[packetIndex].Point.Range - 1 : points[packetIndex].Point.Range / 2;
                }

                if ((currentIndex % stackingValue == 0) || (currentIndex == totalDataPoints))
                {
                    if (currentIndex % stackingValue != 0) // Last element in array not filled, need to fix
                    {
                        // Shrinking to packetIndex + 1 drops the entries left over from the
                        // previous batch; only the last batch can be partial.
                        Array.Resize(ref points, packetIndex + 1);
                    }

                    if (!_stopRequest)
                    {
                        OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(points));
                    }
                }
            }
            txn.Success = txn.Success && !_stopRequest;
            OnScanComplete?.Invoke(this, new OnScanCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Requests a move straight down at zero range, then reports a mirror measurement at the
        /// stored az and el with range set to noise within ±1e-5 of zero, quality between 50 and
        /// 75, and MixFreq, RefMixFreq and LOSource from the signal-processing state.
        /// </summary>
        public void MeasureMirror(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                MoveLaserRadar(new AzElRange(0, -Math.PI / 2, 0));
            }

            if (!_stopRequest)
            {
                txn.Az1 = _position.Az;
                txn.El1 = _position.El;
                var random = new Random();
                var noise = (random.NextDouble() * 2 - 1) * 0.00001; // +/- 0.01 mm random noise around the position
                txn.Range1 = noise;
                txn.Quality = random.NextDouble() * 25 + 50;
                txn.Frequency = _sigProcessing.MixFreq;
                txn.RefArmMixFreq = _sigProcessing.RefMixFreq;
                txn.LO = _sigProcessing.LOSource;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Returns the first input point and a second point one unit from it, continuing along the
        /// direction from the second input to the first, with quality 100. Values are computed even
        /// when stopped; only writing them back is skipped.
        /// </summary>
        public void MeasureEdge(int id, ClrCode code, TxnClrMeasure txn)
        {
            var ptIn1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            var ptIn2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);
            var point1 = new AsiVector3D(AsiPoint3D.Origin, ptIn1.ToAsiPoint3D());
            var point2 = new AsiVector3D(AsiPoint3D.Origin, ptIn2.ToAsiPoint3D());
            var delta = point1 - point2;
            var line2Point = (ptIn1.ToAsiPoint3D() + delta.Unitize()).ToAzElRange();

            // if only one of two azelranges is +/-180 fix orientation
            if (Math.Abs(line2Point.Az - ptIn1.Az) > Math.PI && Math.Sign(ptIn1.Az) != Math.Sign(line2Point.Az))
            {
                line2Point.Az += line2Point.Az > 0 ? -2 * Math.PI : 2 * Math.PI;
            }

            if (!_stopRequest)
            {
                txn.Az1 = ptIn1.Az;
                txn.El1 = ptIn1.El;
                txn.Range1 = ptIn1.Range;
                txn.Quality = 100;
                txn.Az2 = line2Point.Az;
                txn.El2 = line2Point.El;
                txn.Range2 = line2Point.Range;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Returns the first input point and the second input mirrored through it: delta is v1 -
        /// v2, and v1 plus the unit delta times its length equals 2·v1 - v2. For v1 = (1, 0, 0) and
        /// v2 = (1, 0.1, 0) the second output is (1, -0.1, 0). Quality is 99.
        /// </summary>
        public void MeasureHole(int id, ClrCode code, TxnClrMeasure txn)
        {
            var pt1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            var pt2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            var v1 = new AsiVector3D(AsiPoint3D.Origin, pt1.ToAsiPoint3D());
            var v2 = new AsiVector3D(AsiPoint3D.Origin, pt2.ToAsiPoint3D());
            var delta = v1 - v2;
            var deltaLen = delta.Length();
            var deltaUnit = delta.Unitize();
            deltaUnit.PerpendicularVector().Unitize();
            var aerp1 = new AzElRange(new AsiPoint3D(v1.I, v1.J, v1.K));
            v2 = v1 + (deltaUnit * deltaLen);
            var aerp2 = new AzElRange(new AsiPoint3D(v2.I, v2.J, v2.K));

            if (!_stopRequest)
            {
                txn.Az1 = aerp1.Az;
                txn.El1 = aerp1.El;
                txn.Range1 = aerp1.Range;
                txn.Quality = 99;
                txn.Az2 = aerp2.Az;
                txn.El2 = aerp2.El;
                txn.Range2 = aerp2.Range;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Simulates tracking across a tape. Inputs whose ranges differ by more than 1 give a
        /// single quality-49 point at the second input and finish at once. Otherwise one point per
        /// pass is sent around the midpoint, offset across the tape, with waits of ceil(length /
        /// tolerance) × stacking milliseconds.
        /// </summary>
        public void MeasureTrackTape(int id, ClrCode code, TxnClrMeasureTape txn)
        {
            const double tapeWidth = 1;
            var ptIn1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            var ptIn2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            if (Math.Abs(ptIn1.Range - ptIn2.Range) > 1)
            {
                var result = new[] { new AzElRangeVectorQuality(ptIn2, ptIn2, 49) }; // Second point is where the mirror was pointed
                if (!_stopRequest)
                {
                    OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(result));
                }

                txn.Success = txn.Success && !_stopRequest;
                OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
                return;
            }

            // Zero spacing and zero tolerance mean 0.2 and 0.001; stacking is clamped to 1 to 200.
            var maxSpacing = txn.MaxSpacing == 0 ? 0.2 : txn.MaxSpacing;
            var tolerance = txn.Tolerance == 0 ? 0.001 : txn.Tolerance;
            var stacking = Math.Max(1, Math.Min(200, txn.Stacking));

            var delta = new AsiVector3D(ptIn1.ToAsiPoint3D(), ptIn2.ToAsiPoint3D());
            var deltaLen = delta.Length();
            var ptMid = new AzElRange((ptIn2.Az + ptIn1.Az) / 2, (ptIn2.El + ptIn1.El) / 2, (ptIn2.Range + ptIn1.Range) / 2);
            // The offset direction is perpendicular to both the sight line to the midpoint and the
            // segment between the inputs. Offsets are the az/el/range of that direction vector
            // read as a point, added to the midpoint's az/el/range.
            var lineDir = new AsiVector3D(AsiPoint3D.Origin, ptMid.ToAsiPoint3D()).Cross(delta);
            lineDir = lineDir.Unitize();
            var lineEnd = lineDir * maxSpacing;
            var endPoint = new AzElRange(new AsiPoint3D(lineEnd.I, lineEnd.J, lineEnd.K));
            // Example: length 0.01, tolerance 0.001 and stacking 1 give 10 ms per pass.
            var delayTime = (int)(Math.Ceiling(deltaLen / tolerance) * stacking);

            // Example: spacing 0.2 gives floor(0.5 / 0.2) = 2 traverse steps.
            var traverseSteps = Math.Max(1, (int)Math.Floor(tapeWidth / 2 / maxSpacing));
            var steps = 0;
            var direction = 1;

            while (true)
            {
                if (_stopRequest)
                {
                    break;
                }

                if (!Options.NoDelay)
                {
                    Thread.Sleep(delayTime);
                }

                var points = new[] { new AzElRangeVectorQuality(ptMid, ptMid, 100) };

                // The test uses steps before its increment. With 2 traverse steps, passes send
                // offsets of +1, +2 and +3 spacings, then the + edge point; direction flips and
                // steps restart at 1, sending -2 and -3 spacings; the next pass reaches the - edge
                // and leaves the loop before sending it.
                if (steps++ > traverseSteps)
                {
                    var endLine = lineDir * tapeWidth / 2;
                    var endPoint2 = new AzElRange(new AsiPoint3D(endLine.I, endLine.J, endLine.K));
                    points[0].Point.Az += endPoint2.Az * direction;
                    points[0].Point.El += endPoint2.El * direction;
                    points[0].Point.Range += endPoint2.Range * direction;
                    // All operands are integers, so the added fraction is a whole number. With 2
                    // traverse steps it adds 0 for steps 1 to 3 and 1 at the + edge, and on the
                    // way back steps 2 and 3 add (steps + 2) / 4 = 1.
                    points[0].Quality += (steps + ((((-1 * direction) + 1) / 2) * traverseSteps)) / (2 * traverseSteps);

                    if (direction == 1)
                    {
                        steps = 1;
                    }
                    else
                    {
                        break;
                    }

                    direction = -1;
                }
                else
                {
                    points[0].Point.Az += endPoint.Az * steps * direction;
                    points[0].Point.El += endPoint.El * steps * direction;
                    points[0].Point.Range += endPoint.Range * steps * direction;
                    points[0].Quality += (steps + ((((-1 * direction) + 1) / 2) * traverseSteps)) / (2 * traverseSteps);
                }

                if (!_stopRequest)
                {
                    OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(points));
                }
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Returns the first input and a point one unit from it toward the second input, unless the
        /// angle test rejects the geometry. Identical inputs use the direction from the second
        /// point to the origin instead.
        /// </summary>
        public void MeasureSVIntersection(int id, ClrCode code, TxnClrMeasure txn)
        {
            var ptIn1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            var pt1 = ptIn1.ToAsiPoint3D();
            var pt2 = new AzElRange(txn.Az2, txn.El2, txn.Range2).ToAsiPoint3D();
            var mirVec = new AsiVector3D(pt1, pt2);

            if (mirVec.Length() == 0)
            {
                mirVec = new AsiVector3D(pt2, new AsiPoint3D());
            }

            // The angle is between the sight line to the first point and the vector from the
            // second point to the first. When the PVI section holds a parsable AngleThreshold in
            // degrees and the angle exceeds it, except an angle of exactly π, quality -4 is
            // returned at once; without a parsable threshold no test is made.
            var angle = (-new AsiVector3D(pt1, new AsiPoint3D())).AngleBetween(-mirVec);
            LogManager.GetLogger().Info($"LaserRadar.MeasureSVIntersection");
            if (Double.TryParse(_configMgr.GetConfigObj(ConfigType.PVI)["Tolerances", "AngleThreshold"], out double cfgAngle))
            {
                if ((angle > (cfgAngle * Math.PI / 180)) && (angle != Math.PI))
                {
                    LogManager.GetLogger().Info("LaserRadar.MeasureSVIntersection Angle Threshold Not Met!");
                    txn.Quality = -4;   // Below threshold value
                    txn.Success = txn.Success && !_stopRequest;
                    OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
                    return;
                }
            }

            var ptIn2 = (pt1 + mirVec.ToUnitVector()).ToAzElRange();

            // if only one of two azelranges is +/-180 fix orientation
            if (Math.Abs(ptIn2.Az - ptIn1.Az) > Math.PI && Math.Sign(ptIn1.Az) != Math.Sign(ptIn2.Az))
            {
                // Same full-turn shift as in MeasureEdge when the azimuths straddle ±π.
                ptIn2.Az += ptIn2.Az > 0 ? -2 * Math.PI : 2 * Math.PI;
            }

            if (!_stopRequest)
            {
                txn.Az1 = ptIn1.Az;
                txn.El1 = ptIn1.El;
                txn.Range1 = ptIn1.Range;
                txn.Quality = 100;
                txn.Az2 = ptIn2.Az;
                txn.El2 = ptIn2.El;
                txn.Range2 = ptIn2.Range;
                if (!Options.NoDelay)
                {
                    Thread.Sleep(100);
                }
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Reports the current position with LO 1 and a random quality between 50 and 75.
        /// </summary>
        public void MeasureSurfaceData(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                txn.Range1 = Position.Range;
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.LO = 1;
                var random = new Random();
                txn.Quality = random.NextDouble() * 25 + 50;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Echoes the input point with quality 99, LO 2 for sphere targets and 1 otherwise, and a
        /// zeroed second point. An input at the origin returns unchanged, with only Success
        /// updated.
        /// </summary>
        public void MeasureEnhancedSurfaceData(int id, ClrCode code, TxnClrMeasure txn)
        {
            var pt1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            if (pt1.ToAsiPoint3D().Distance(AsiPoint3D.Origin) == 0)
            {
                txn.Success = txn.Success && !_stopRequest;
                OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
                return;
            }

            var delta = new AsiVector3D(AsiPoint3D.Origin, pt1.ToAsiPoint3D());
            delta.UnitizeThis();
            delta.PerpendicularVector();

            if (!_stopRequest)
            {
                txn.Range1 = pt1.Range;
                txn.Az1 = pt1.Az;
                txn.El1 = pt1.El;
                txn.Quality = 99;
                txn.LO = txn.TargetType == TargetType.SmrSphere ? 2 : 1;
                txn.Range2 = 0;
                txn.Az2 = 0;
                txn.El2 = 0;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// The default quality is random between 50 and 75 and is replaced by the failure code or
        /// the HostSimControl value below.
        /// </summary>
        public void MeasureToolingBall(int id, ClrCode code, TxnClrMeasure txn)
        {
            var random = new Random();
            var quality = random.NextDouble() * 25 + 50;

            // Always fails every call. Alternate flips _lastTBFailed on each call of this
            // instance, so starting from false the first call fails and calls then alternate. In
            // any other mode HostSimControl's next quality is used unless it is NaN.
            if (_simulatorOptions.ToolingBallFailRate == SimulatorOptions.ToolingBallFailureRate.Always)
            {
                quality = _simulatorOptions.ToolingBallFailCode;
            }
            else if (_simulatorOptions.ToolingBallFailRate == SimulatorOptions.ToolingBallFailureRate.Alternate)
            {
                _lastTBFailed = !_lastTBFailed;
                if (_lastTBFailed)
                {
                    quality = _simulatorOptions.ToolingBallFailCode;
                }
            }
            else
            {
                double? tbQuality = HostSimControl.Instance.NextMeasurement.ToolingBallQuality;
                if (!double.IsNaN(tbQuality.Value))
                {
                    quality = tbQuality.Value;
                }
            }

            // Twenty 100 ms waits with a stop check before each, so a stop ends the wait within
            // about 100 ms; with NoDelay nothing waits.
            if (!Options.NoDelay)
            {
                for (var i = 0; i < 20; i++)
                {
                    if (_stopRequest)
                    {
                        break;
                    }
 
                    Thread.Sleep(100);
                }
            }

            // A stop before this point reports quality 5 and leaves the transaction's position
            // fields as they were.
            if (!_stopRequest)
            {
                txn.Az1 = txn.Az2 = _position.Az;
                txn.El1 = txn.El2 = _position.El;
                txn.Range1 = txn.Range2 = _position.Range;
                txn.LO = 1;
                txn.Quality = _stopRequest ? 5 : quality;
            }
            else
            {
                txn.Quality = 5;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Sends each user pattern point alone, with an empty second point and quality 65, waiting
        /// between points. The wait in milliseconds is PointsPerSegment × Stacking plus
        /// LongSegmentTime seconds from the FastMetrology section, less 10; 10 × 2 + 0.03 × 1000 =
        /// 50 gives 40 ms per point.
        /// </summary>
        public void MeasureUserPatternMetrology(int id, ClrCode code, TxnClrMeasureUserPatternMetrology txn)
        {
            var points = txn.Points;
            var synCfg = _configMgr.GetConfigObj(ConfigType.FastMetrology);
            var delay = txn.PointsPerSegment * txn.Stacking;
            var ltsDelta = 0.03;
            double.TryParse(synCfg["FastMetrologyTarget", "LongSegmentTime"], out ltsDelta);
            delay += (int)(ltsDelta * 1000);
            foreach (var pt in points)
            {
                if (_stopRequest)
                {
                    break;
                }

                if (!Options.NoDelay)
                {
                    Thread.Sleep(delay < 10 ? 0 : delay - 10);    // on average we want to send the points early
                }

                var pts = new[] { new AzElRangeVectorQuality(pt, new AzElRange(), 65) };
                OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(pts));
            }

            txn.Success = txn.Success && !_stopRequest;
            OnUserScanComplete?.Invoke(this, new OnUserScanCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Reports the current position and a second point 0.01 closer in range, with quality 99.
        /// </summary>
        public void MeasureSurfacePatch(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                txn.Range1 = Position.Range;
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Quality = 99;
                txn.Range2 = Position.Range - .01;
                txn.Az2 = Position.Az;
                txn.El2 = Position.El;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// After a 900 ms wait, reports the current position, quality 99, LO 2 for sphere targets
        /// and 1 otherwise, and a zero second point; when stopped it neither waits nor writes.
        /// </summary>
        public void MeasureRetroReflector(int id, ClrCode code, TxnClrMeasureRetroReflector txn)
        {
            if (!_stopRequest)
            {
                if (!Options.NoDelay)
                {
                    Thread.Sleep(900);
                }

                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Range1 = Position.Range;
                txn.Quality = 99;
                txn.LO = txn.TargetType == TargetType.SmrSphere ? 2 : 1;
                txn.Az2 = 0;
                txn.El2 = 0;
                txn.Range2 = 0;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Reports the current position and the alpha, beta and gamma angles of a transform built
        /// from the position, the J unit axis, and J crossed with the sight direction.
        /// </summary>
        public void MeasureTrihedral(int id, ClrCode code, TxnClrMeasureTrihedral txn)
        {
            if (!_stopRequest)
            {
                txn.Az = Position.Az;
                txn.El = Position.El;
                txn.Range = Position.Range;

                // in real implementation follow these steps: http://en.wikipedia.org/wiki/ABG_coordinates to get alpha, beta, gamma for 
                // transformation matrix
                var target = new AsiUnitVector3D(AsiPoint3D.Origin, Position.ToAsiPoint3D());
                AsiUnitVector3D evec = AsiUnitVector3D.UnitJ;
                AsiUnitVector3D nvec = evec.Cross(target);
                nvec.Cross(evec);
                var matrix = new AsiABGTransformationMatrix();
                matrix.SetTransform(Position.ToAsiPoint3D(), nvec, evec);
                txn.Alpha = matrix.Matrix.Alpha;
                txn.Beta = matrix.Matrix.Beta;
                txn.Gamma = matrix.Matrix.Gamma;
                txn.Quality = 99;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Fills both points with the current position and, when no radius is given, uses
        /// DefaultTBDiameter from the SphereFit section if it parses, else 0.0381. After up to 2 s
        /// of waiting, quality is between 99 and 100, or -12 if stopped.
        /// </summary>
        public void MeasureSphereFit(int id, ClrCode code, TxnClrMeasureSphereFit txn)
        {
            if (!_stopRequest)
            {
                txn.Az1 = txn.Az2 = Position.Az;
                txn.El1 = txn.El2 = Position.El;
                txn.Range1 = txn.Range2 = Position.Range;

                if (txn.Radius == 0)
                {
                    if (Double.TryParse(_configMgr.GetConfigObj(ConfigType.SphereFit)["Filtering", "DefaultTBDiameter"], out double def))
                        txn.Radius = def;
                    else
                        txn.Radius = 0.0381;
                }
            }

            if (!Options.NoDelay)
            {
                for (var i = 0; i < 20; i++)
                {
                    if (_stopRequest)
                    {
                        break;
                    }

                    Thread.Sleep(100);
                }
            }

            var rand = new Random();
            txn.Quality = _stopRequest ? -12 : (rand.NextDouble() + 99);
            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Replays a scan path: reads each point and its velocity, adjusts azimuths and elevations
        /// so the path does not jump across the ±π seam, moves to the first point, then scans each
        /// segment through ScanPath_ScanLine with the velocity of the segment's end point and scan
        /// line index i - 1.
        /// </summary>
        public void MeasureScanPath(int id, ClrCode code, TxnClrMeasureScanPath txn)
        {
            AzElRange previousPoint = null;
            // Data rate is 4000 divided by stacking and halved for Doppler paths; stacking 4 with
            // Doppler gives 500 points per second.
            var dataQualityInitAvgMaxAngles = 4000d / txn.Stacking / (txn.Doppler ? 2d : 1d);
            var points = new List<AzElRange>();
            var velocities = new List<double>();

            for (var i = 0; i < txn.NumberOfPoints; i++)
            {
                points.Add(txn.GetPointAt(i));
                velocities.Add(txn.GetVelocityAt(i));
            }

            // 185 degrees
            double maxAz = 185 * Math.PI / 180;

            // The azimuth tests use copies shifted into (-π, π]; the stored points change only in
            // the two correction loops below.
            var azimuths = points.Select(x => new { Az = Constrain180(x.Az) });

            // True when any consecutive pair of azimuths differs by more than π, i.e. the path
            // crosses the ±π seam.
            var azGaps = azimuths.Skip(1).Zip(azimuths, (x, y) => Math.Abs(x.Az - y.Az) > Math.PI).Any(b => b);

            var azSum = azimuths.Select(x => Constrain360(x.Az)).Sum();

            // posAzGap finds an azimuth between 90° and 175° (2π minus the 185° limit); negAzGap
            // finds one between -175° and -90°. A path with both counts as a pole scan, which
            // overrides seam handling.
            var posAzGap = azimuths.Any(x => x.Az > Math.PI / 2 && x.Az < Math.PI * 2 - maxAz);

            var negAzGap = azimuths.Any(x => x.Az < -Math.PI / 2 && x.Az > maxAz - Math.PI * 2);

            var poleScan = posAzGap && negAzGap;

            azGaps = azGaps && !poleScan;

            // Direction is -1 when the mean of the azimuths mapped to [0, 2π) exceeds π, otherwise
            // 1. Seam points whose azimuth sign differs are moved a full turn to that side: 3.1
            // and -3.0 map to 3.1 and 3.28, mean 3.19 > π, so 3.1 becomes 3.1 - 2π ≈ -3.18, next
            // to -3.0.
            var direction = azSum / azimuths.Count() > Math.PI ? -1 : 1;

            if (poleScan)
            {
                for (var i = 0; i < points.Count; i++)
                {
                    // The pole correction turns each azimuth half a turn toward zero and sets
                    // elevation to -El - π; az 2.0 becomes 2.0 - π ≈ -1.14.
                    points[i].Az += points[i].Az > 0 ? -Math.PI : Math.PI;
                    points[i].El = -points[i].El - Math.PI;
                }
            }

            if (azGaps)
            {
                for (var i = 0; i < points.Count; i++)
                {
                    if (Math.Sign(points[i].Az) != direction)
                    {
                        points[i].Az += points[i].Az > 0 ? -2 * Math.PI : 2 * Math.PI;
                    }
                }
            }

            for (var i = 0; i < points.Count; i++)
            {
                if (_stopRequest)
                {
                    break;
                }

                var currentPoint = points[i];

                if (i == 0)
                {
                    // The first point is reached by a move at the default speed, not by a scan.
                    MoveLaserRadar(currentPoint);
                }
                else
                {
                    var angularVelocity = velocities[i];
                    ScanPath_ScanLine(previousPoint, currentPoint, angularVelocity, dataQualityInitAvgMaxAngles, i - 1);
                }

                previousPoint = currentPoint;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureScanPathComplete?.Invoke(this, new OnMeasureScanPathCompleteArgs(id, code, txn));
        }

        // Used for [-180, 180] to [0, 360] angle conversion and vice versa
        private double Constrain360(double az)
        {
            // Negative azimuths go up by one turn, so -π/2 becomes 3π/2.
            if (az < 0)
            {
                return az + 2 * Math.PI;
            }

            return az;
        }

        private double Constrain180(double az)
        {
            // A single-turn shift: -π maps to π, and 4 maps to 4 - 2π ≈ -2.28.
            if (az <= -Math.PI)
            {
                return az + 2 * Math.PI;
            }

            if (az > Math.PI)
            {
                return az - 2 * Math.PI;
            }

            return az;
        }

        /// <summary>
        /// Until stopped, streams range, velocity and acceleration from a fixed CSV file (first
        /// line skipped, first three columns used) as the RangeFilter, AzFilter and ElFilter
        /// streams. Window size is clamped to 64 to 2048 samples. A read or parse failure raises
        /// OnMeasureComplete and returns.
        /// </summary>
        public void MeasureDopplerAcc_File(int id, ClrCode code, TxnClrMeasureDopplerAcceleration txn)
        {
            var windowSize = Math.Min(Math.Max((int)txn.WindowSize, 64), 2048);
            var flags = txn.StreamFlags;

            var simulatedRanges = new List<double>();
            var simulatedVelocities = new List<double>();
            var simulatedAccelerations = new List<double>();

            try
            {
                string[] vibrationData = File.ReadAllLines(@"D:\Proj\VA\Software\Research\VibrationData\VibrationAnalysisRawDataLog-2021-02-23-14-54-47.csv");
                for (int l = 1; l < vibrationData.Length; l++)
                {
                    string[] lineData = vibrationData[l].Split(',');
                    double range = double.Parse(lineData[0]);
                    double velocity = double.Parse(lineData[1]);
                    double acceleration = double.Parse(lineData[2]);
                    simulatedRanges.Add(range);
                    simulatedVelocities.Add(velocity);
                    simulatedAccelerations.Add(acceleration);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Error opening and parsing vibration file");
                OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
                return;
            }
            int simulatedReadingIndex = 0;
            while (!_stopRequest)
            {
                if (!Options.NoDelay)
                {
                    // Waits windowSize / 4 ms per window, the length of one window at 4000 samples
                    // per second; 1024 samples wait 256 ms.
                    Thread.Sleep(windowSize / 4);
                }

                var streamMap = new OnDopplerAccelerationUpdateArgs(ClrCode.DOPPLER_ACC_DATA_RESPONSE) { Count = windowSize, StreamFlags = flags };

                for (var i = 0; i < windowSize; ++i)
                {
                    if (flags.HasFlag(DopplerAccelerationStreamFlags.RangeFilter))
                    {
                        streamMap.Streams[DopplerAccelerationStreamFlags.RangeFilter]?.Add(simulatedRanges[simulatedReadingIndex]);
                    }

                    if (flags.HasFlag(DopplerAccelerationStreamFlags.AzFilter))
                    {
                        streamMap.Streams[DopplerAccelerationStreamFlags.AzFilter]?.Add(simulatedVelocities[simulatedReadingIndex]);
                    }

                    if (flags.HasFlag(DopplerAccelerationStreamFlags.ElFilter))
                    {
                        streamMap.Streams[DopplerAccelerationStreamFlags.ElFilter]?.Add(simulatedAccelerations[simulatedReadingIndex]);
                    }

                    // Wraps to the first row after the last, so the file data repeats.
                    simulatedReadingIndex = (simulatedReadingIndex + 1) % simulatedRanges.Count;
                    streamMap.Count = windowSize;
                }

                OnDopplerAccelerationUpdate?.Invoke(this, streamMap);
            }

            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        // Generates vibration/square run measurement data based on the current commanded measurement rate and requested datastreams
        // returned per window. Note that it's an approximation and the more maxed out the settings, the more the resulting datastream
        // is approximated with a fewer window sizes to catch up with the output due to system processing overhead. The host will have
        // to either remove or account for the increasing measurement time if it's determined this occurs with host generated scans.
        public void MeasureDopplerAcc(int id, ClrCode code, TxnClrMeasureDopplerAcceleration txn)
        {
            var windowSize = Math.Min(Math.Max((int)txn.WindowSize, 64), 2048);
            var flags = txn.StreamFlags;

            // Each range sample is Gaussian noise (σ 0.0003) around the current range plus three
            // sinusoids at 600, 1200 and 327 Hz with amplitudes 0.002, 0.0008 and 0.0008. Each
            // angular frequency is drawn per sample with σ 0.0005, 0.0010 or 0.0015 rad/s and
            // clipped at 4σ.
            var frequencies = new[] { 2 * Math.PI * 600, 2 * Math.PI * 1200, 2 * Math.PI * 327 };
            var frequencyErrorRange = new[] { 0.002, 0.0008, 0.0008 };
            var noiseAmplitude = new[] { 0.0005, 0.0010, 0.0015 };
            double time = 0;

            // double.MaxValue marks that no window has run yet, so the very first velocity and
            // acceleration are 0; later windows difference against the last sample of the previous
            // window.
            var rangeCurrent = double.MaxValue;
            var velCurrent = double.MaxValue;

            var rand = new AlbeNex.LR.MathLib.Random();

            while (!_stopRequest)
            {
                if (!Options.NoDelay)
                {
                    Thread.Sleep(windowSize / 4);
                }

                var streamMap = new OnDopplerAccelerationUpdateArgs(ClrCode.DOPPLER_ACC_DATA_RESPONSE) { Count = windowSize, StreamFlags = flags };

                var ranges = new double[windowSize];
                for (var i = 0; i < windowSize; ++i)
                {
                    ranges[i] = rand.GaussianValue(Position.Range, 0.0003, double.MinValue, double.MaxValue);
                    for (var k = 0; k < frequencies.Length; ++k)
                    {
                        var wavKi_t = rand.GaussianValue(frequencies[k], noiseAmplitude[k], frequencies[k] - noiseAmplitude[k] * 4.0, frequencies[k] + noiseAmplitude[k] * 4.0);
                        double currentAmplitude = frequencyErrorRange[k] * Math.Sin(wavKi_t * time);
                        ranges[i] += currentAmplitude;
                    }
                    // Sample time advances by 0.25 ms and wraps to 0 at 60 s.
                    time += 2.5e-4; // 4000 Hz
                    if (time >= 60)
                    {
                        time = 0;
                    }
                }
                double[] velocities = new double[windowSize];
                velocities[0] = (rangeCurrent == double.MaxValue) ? 0 : ((ranges[0] - rangeCurrent) * 4000);
                // Finite differences at 4000 Hz. Each index writes only its own slot and reads
                // only the completed ranges or velocities array, so the parallel loops need no
                // locking.
                Parallel.For(1, velocities.Length, i => { velocities[i] = ((ranges[i] - ranges[i - 1]) * 4000); });
                double[] accelerations = new double[windowSize];
                accelerations[0] = (velCurrent == double.MaxValue) ? 0 : ((velocities[0] - velCurrent) * 4000);
                Parallel.For(1, accelerations.Length, i => { accelerations[i] = ((velocities[i] - velocities[i - 1]) * 4000); });

                rangeCurrent = ranges.Last();
                velCurrent = velocities.Last();

                // OFMSquared, RangeFilter and EFMOutput carry the same range series; AzFilter
                // carries velocities and ElFilter accelerations.
                if (flags.HasFlag(DopplerAccelerationStreamFlags.OFMSquared))
                {
                    streamMap.Streams[DopplerAccelerationStreamFlags.OFMSquared]?.AddRange(ranges);
                }

                if (flags.HasFlag(DopplerAccelerationStreamFlags.RangeFilter))
                {
                    streamMap.Streams[DopplerAccelerationStreamFlags.RangeFilter]?.AddRange(ranges);
                }

                if (flags.HasFlag(DopplerAccelerationStreamFlags.AzFilter))
                {
                    streamMap.Streams[DopplerAccelerationStreamFlags.AzFilter]?.AddRange(velocities);
                }

                if (flags.HasFlag(DopplerAccelerationStreamFlags.ElFilter))
                {
                    streamMap.Streams[DopplerAccelerationStreamFlags.ElFilter]?.AddRange(accelerations);
                }

                if (flags.HasFlag(DopplerAccelerationStreamFlags.EFMOutput))
                {
                    streamMap.Streams[DopplerAccelerationStreamFlags.EFMOutput]?.AddRange(ranges);
                }

                // Per-sample noise: OFMOutput around the current az and SignalStrength around the
                // current el (σ 0.0001), CombinedSignalStrength Gaussian around 90 with σ 5,
                // limited to 80 to 100.
                for (var i = 0; i < windowSize; ++i)
                {
                    if (flags.HasFlag(DopplerAccelerationStreamFlags.OFMOutput))
                    {
                        streamMap.Streams[DopplerAccelerationStreamFlags.OFMOutput]?.Add(rand.GaussianValue(Position.Az, 0.0001, double.MinValue, double.MaxValue));
                    }

                    if (flags.HasFlag(DopplerAccelerationStreamFlags.SignalStrength))
                    {
                        streamMap.Streams[DopplerAccelerationStreamFlags.SignalStrength]?.Add(rand.GaussianValue(Position.El, 0.0001, double.MinValue, double.MaxValue));
                    }

                    if (flags.HasFlag(DopplerAccelerationStreamFlags.CombinedSignalStrength))
                    {
                        streamMap.Streams[DopplerAccelerationStreamFlags.CombinedSignalStrength]?.Add(rand.GaussianValue(90, 5, 80, 100));  // 80-100
                    }
                }

                streamMap.Count = windowSize;
                OnDopplerAccelerationUpdate?.Invoke(this, streamMap);
            }

            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Until stopped, sends 40 samples per update: range within ±0.00005, az and el within
        /// ±0.0000005, and strength between 90 and 100, waiting 10 × stacking ms between updates.
        /// The updates carry TXN_CLR_TARGET_MEASURE as their code.
        /// </summary>
        public void MeasureStare(int id, ClrCode code, TxnClrMeasure txn)
        {
            var rand = new Random();

            while (!_stopRequest)
            {
                if (!Options.NoDelay)
                {
                    Thread.Sleep(10 * (int)_sigProcessing.Stacking);
                }

                var streamMap = new OnDopplerAccelerationUpdateArgs(ClrCode.TXN_CLR_TARGET_MEASURE) { Count = 40, StreamFlags = DopplerAccelerationStreamFlags.EFMOutput | DopplerAccelerationStreamFlags.OFMOutput | DopplerAccelerationStreamFlags.SignalStrength | DopplerAccelerationStreamFlags.CombinedSignalStrength };

                for (var i = 0; i < 40; ++i)
                {
                    streamMap.Streams[DopplerAccelerationStreamFlags.EFMOutput]?.Add((rand.NextDouble() - 0.5) * 0.0001 + Position.Range);
                    streamMap.Streams[DopplerAccelerationStreamFlags.OFMOutput]?.Add((rand.NextDouble() - 0.5) * 0.000001 + Position.Az);
                    streamMap.Streams[DopplerAccelerationStreamFlags.SignalStrength]?.Add((rand.NextDouble() - 0.5) * 0.000001 + Position.El);
                    streamMap.Streams[DopplerAccelerationStreamFlags.CombinedSignalStrength]?.Add(rand.NextDouble() * 10 + 90);
                }

                OnDopplerAccelerationUpdate?.Invoke(this, streamMap);
            }

            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// After a 900 ms wait, reports the current az and el with range equal to the first entry
        /// of the Compensation FiberLengths list and quality 100.
        /// </summary>
        public void MeasureReferenceArm(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                if (!Options.NoDelay)
                {
                    Thread.Sleep(900);
                }

                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                var fiberLength = _configMgr.GetConfigObj(ConfigType.Compensation)["Hardware", "FiberLengths"].Split(',')[0];
                txn.Range1 = Convert.ToDouble(fiberLength);
                txn.Quality = 100;
                txn.LO = txn.TargetType == TargetType.SmrSphere ? 2 : 1;
                txn.Az2 = 0;
                txn.El2 = 0;
                txn.Range2 = 0;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        #endregion

        /// <summary>
        /// All of the simulated data needs to use a seed as a base, and vary by
        /// <seealso cref="TxnClrMeasureToolingBallDefocus.RangeOffset"/> and 
        /// the az/el/range parameters from the message.
        /// </summary>
        public void MeasureToolingBallDefocus(int id, ClrCode code, TxnClrMeasureToolingBallDefocus txn)
        {
            CfgGeneric cfg = _configMgr.GetConfigObj(ConfigType.ToolingBallDefocus);

            uint idealSampleSize = txn.SampleSize;
            double offset = txn.RangeOffset;
            double toolballAz = txn.Az1;
            double toolballEl = txn.El1;
            double toolballRange = txn.Range1;

            uint defaultSampleSize = (cfg.HasEntry("Data Collection", "SampleSize")
                ? uint.Parse(cfg["Data Collection", "SampleSize"])
                : 100);
            // Sample size comes from the request, else the SampleSize entry, else 100; a zero
            // entry also means 100, and an unparsable entry throws.
            idealSampleSize = idealSampleSize == 0 ? (defaultSampleSize == 0 ? 100 : defaultSampleSize) : idealSampleSize;

            Random rand = new Random();
            // Each sample adds uniform noise of ±1e-5 to az, el and range, adds RangeOffset to
            // range, and gets quality 100 ± 0.1; this loop has no stop checks.
            for (int i = 0; i < idealSampleSize; ++i)
            {
                // Add a little noise on top of the base
                double noisyAz = toolballAz + (rand.NextDouble() * 2 - 1) * 0.00001;
                double noisyEl = toolballEl + (rand.NextDouble() * 2 - 1) * 0.00001;
                double noisyRange = toolballRange + ((rand.NextDouble() * 2 - 1) * 0.00001) + offset;
                double noisyQuality = 100 + ((rand.NextDouble() * 2 - 1) * 0.1);
                txn.Data.Add(new AzElRangeQuality(noisyRange, noisyAz, noisyEl, noisyQuality));
            }

            // Convert from an average the data to a single point for the message
            txn.Az1 = txn.Data.Average(aerq => aerq.Az);
            // Samples are appended, so the averages include any entries already in txn.Data before
            // this call.
            txn.El1 = txn.Data.Average(aerq => aerq.El);
            txn.Range1 = txn.Data.Average(aerq => aerq.Range);
            txn.Quality = txn.Data.Average(aerq => aerq.Quality); ;
            txn.SampleSize = idealSampleSize;
            txn.Success = txn.Success && !_stopRequest;

            // The setup delay (50 ms by default) runs after the data is built, just before
            // completion.
            uint setupDelay = (cfg.HasEntry("Data Collection", "SetupDelay")
                ? uint.Parse(cfg["Data Collection", "SetupDelay"])
                : 50);
            if (!Options.NoDelay)
            {
                Thread.Sleep((int)setupDelay);
            }

            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>
        /// Same timing model as ScanPseudoVision, with the data rate allowed up to 4000, plus a
        /// scan line index on each update, a returned list of everything sent, and sendUpdates to
        /// suppress events.
        /// </summary>
        internal IEnumerable<AzElRangeQuality> ScanPath_ScanLine(AzElRange ptFrom, AzElRange ptTo, double angularVelocity, double dataRate, int scanLineIndex, bool sendUpdates = true)
        {
            var results = new List<AzElRangeQuality>();
            const double targetTransferRate = 0.2;  // Send every 200 ms
            angularVelocity = Math.Abs(angularVelocity);
            var scanRate = Math.Max(0.00001745329, Math.Min(Math.PI / 3, angularVelocity));
            dataRate = Math.Max(0.001, Math.Min(4000, dataRate));

            var azelPtFrom = new AzElRange(ptFrom);
            var azelPtTo = new AzElRange(ptTo);

            var v1 = new AsiVector3D(AsiPoint3D.Origin, azelPtFrom.ToAsiPoint3D());
            var v2 = new AsiVector3D(AsiPoint3D.Origin, azelPtTo.ToAsiPoint3D());
            double angleDelta = Math.Acos(Math.Max(-1.0, Math.Min(1.0, v1.Dot(v2) / (v1.Length() * v2.Length())))) / scanRate;

            var totalDataPoints = (int)Math.Floor(dataRate * angleDelta) + 1;
            var samplesPerAngle = angleDelta / totalDataPoints;
            // Example of the adjustment below: 21 points in batches of 20 would leave a lone last
            // point, so batches become 21 and all points go out together.
            var stackingValue = Math.Max(1, Math.Min(100, (int)(targetTransferRate / samplesPerAngle)));

            // G4Plus returns a minimum of 2 points when sending scanline telemetry:
            // Two identical points while there can only be one return data row
            // This stops index out of bound errors associated with
            // two telemetry points, one SOS and EOS, that are the same 
            // and there is only one return data entry in the log
            if (totalDataPoints % stackingValue == 1)
                stackingValue++;

            // Fake telemetry events
            var points = new AzElRangeVectorQuality[stackingValue];
            var currentIndex = 0;

            while (currentIndex < totalDataPoints)
            {
                if (_stopRequest)
                {
                    break;
                }

                var packetIndex = currentIndex++ % stackingValue;
                points[packetIndex] = new AzElRangeVectorQuality();

                points[packetIndex].Point.Az = azelPtFrom.Az + ((azelPtTo.Az - azelPtFrom.Az) * ((double)currentIndex / totalDataPoints));
                points[packetIndex].Point.El = azelPtFrom.El + ((azelPtTo.El - azelPtFrom.El) * ((double)currentIndex / totalDataPoints));
                points[packetIndex].Point.Range = azelPtFrom.Range + ((azelPtTo.Range - azelPtFrom.Range) * ((double)currentIndex / totalDataPoints));
                points[packetIndex].Quality = 100 + ((double)currentIndex / totalDataPoints);

                if ((currentIndex % stackingValue == 0) || (currentIndex == totalDataPoints))
                {
                    if (currentIndex % stackingValue != 0) // Last element in array not filled, need to fix
                    {
                        Array.Resize(ref points, packetIndex + 1);
                    }

                    // With stackingValue 1 every batch is a single point, so the array grows to
                    // length 2 on the first batch and keeps that length, each later batch sending
                    // the new point twice.
                    if (packetIndex == 0)
                    {
                        // G4Plus returns a minimum of 2 points when sending scanline telemetry:
                        // Two identical points while there can only be one return data row
                        // This stops index out of bound errors associated with
                        // two telemetry points, one SOS and EOS, that are the same 
                        // and there is only one return data entry in the log
                        Array.Resize(ref points, 2);
                        points[1] = new AzElRangeVectorQuality(points[0].Point, points[0].Point2, points[0].Quality);
                    }

                    if (sendUpdates)
                    {
                        OnScanUpdate?.Invoke(this, new OnScanUpdateArgs(points, scanLineIndex));
                    }

                    // The results hold exactly what was sent, duplicates included, and are
                    // collected even when updates are suppressed.
                    results.AddRange(points.Select(x => new AzElRangeQuality(x.Point, x.Quality)));
                }
            }

            return results;
        }

        /// <summary>
        /// Scan path endpoint target
        /// </summary>
        /// <param name="id">Split up command ID. Will be 0 if not part of a split up command 1+ if is part of a split up command</param>
        /// <param name="code">Message code. We only use one version of this for measurement.</param>
        /// <param name="txn">Take a look at the <see cref="TxnClrMeasure"/> source code.</param>
        public void MeasureGenericTarget(int id, ClrCode code, TxnClrMeasure txn)
        {
            // Same as MeasureRetroReflector: a 900 ms wait, the current position, quality 99, LO
            // by target type and a zero second point.
            if (!_stopRequest)
            {
                if (!Options.NoDelay)
                {
                    Thread.Sleep(900);
                }

                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Range1 = Position.Range;
                txn.Quality = 99;
                txn.LO = txn.TargetType == TargetType.SmrSphere ? 2 : 1;
                txn.Az2 = 0;
                txn.El2 = 0;
                txn.Range2 = 0;
            }

            txn.Success = txn.Success && !_stopRequest;
            OnMeasureComplete?.Invoke(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        #region MCM Activation

        /// <summary>
        /// Sets the MCM active by IMU
        /// </summary>
        private void SetMCMByIMU()
        {
            // Activates the best IMU-matched MCM with the default threshold and Z-axis-only
            // matching, or falls back to factory calibration by deleting the active file. finally
            // raises the response on every path as a JSON_DATA transaction with id 0. A miss still
            // reports Success with IsActiveMCM false and an error text; only an exception sets
            // Success false.
            var response = new JsonCommand
            {
                Response = new Dictionary<string, object>(),
                Success = true
            };

            try
            {
                var imuReading = this.QueryIMU();
                var (match, matchedMCM, matchError) = MCMDatabase.Instance.FindBestMCM(imuReading, 
                    requireIMU:true, 
                    frameMatchAlgorithm:MCMDBActivateMcmCommand.FrameMatchAlgorithm.ZAxisOnly,
                    MCMDBActivateMcmCommand.DefaultMatchAngularThreshold);

                if (match)
                {
                    File.WriteAllText(ActiveMCMFileName, matchedMCM.Id.ToString());
                    response.Response["ActiveMCM"] = matchedMCM;
                    response.Response["IsActiveMCM"] = true;

                    return;
                }

                if (File.Exists(ActiveMCMFileName))
                {
                    File.Delete(ActiveMCMFileName);
                }

                var error = "No matching MCM with IMU recording could be found.";
                if (matchedMCM == null)
                {
                    error += " No MCMs with IMU recordings were present in the database. Setting factory calibration active.";
                }
                else if (matchError == double.MaxValue)
                {
                    error += " No MCMs were found with valid frames for comparison. Setting factory calibration active.";
                }
                else
                {
                    error += $" Closest match was '{matchedMCM.Name}' but match of {matchError * 180 / Math.PI:F2} degrees exceeded threshold of {MCMDBActivateMcmCommand.DefaultMatchAngularThreshold * 180 / Math.PI:F2} degrees. Setting factory calibration active.";
                }

                response.Success = true;
                response.Response["IsActiveMCM"] = false;
                response.Error = error;
 
                return;
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Error activing MCM by IMU");
                response.Success = false;
                response.Error = e.Message;

                return;
            }
            finally
            {
                TxnClrJson img = new TxnClrJson(ClrCode.JSON_DATA, response.ToJson());
                OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(0, ClrCode.JSON_DATA, img));
            }
        }

        #endregion

        /// <summary>
        /// Meausre Target based on JSON String in txn. Post all results in multiple responses
        /// Multiple targets included in json message.
        /// </summary>
        /// <param name="id">No currently used</param>
        /// <param name="code">Response message</param>
        /// <param name="txn">txn response message</param>
        public void MeasureJson(int id, ClrCode code, TxnClrJson txn)
        {
            // Deserializes a batch of targets, optionally activates an MCM by IMU first, then
            // generates simulated results for each target and sends them as JSON_RESULT
            // transactions. A failure in one target is logged and the next target still runs; in
            // every case the original transaction is echoed with its own code at the end.
            try
            {
                BatchMeasureTargetsTxn batchMeasureTargets = AlbeNex.LR.GaugingEngine.JsonHelper.TxnSerializer.FromJson<BatchMeasureTargetsTxn>(txn.Json);

                if (batchMeasureTargets.SetMCMbyIMU)
                {
                    this.SetMCMByIMU();
                }

                foreach (IMeasurementTarget target in batchMeasureTargets.Targets)
                {
                    try
                    {
                        // Simulate results
                        var results = TargetResultFactory.Generate(target);
                        try
                        {
                            // A generator exception is recorded in the results as an error with
                            // the target's Guid, and those results are still sent.
                            GaugingEngineMeasurementGenerators.GenerateResultsData(results, target, this, Options.NoDelay);
                        }
                        catch (Exception e)
                        {
                            results.Target.Guid = target.Guid;

                            results.SetError(e.Message, true, true);
                            ExceptionHelper.Dismiss(e, "Dismissing Exception");
                        
                        }


                        if (batchMeasureTargets.RequestPartialProgress)
                        {
                            results.IsPartialResult = true;

                            ScanData currScanData = results.ScanData;
                            int idxStart = 0;
                            int cnt = 0;

                            for (int idxCur = 0; idxCur <= currScanData.MaxScanLineIndex; idxCur++)
                            {
                                cnt += currScanData.PointCountAtIndex(idxCur);
                                if (cnt > 500 || idxCur == currScanData.MaxScanLineIndex)
                                {
                                    BatchMeasureTargetResultsTxn responsetxn = new BatchMeasureTargetResultsTxn(new[] { results });

                                    results.ScanData = new ScanData(currScanData.SerializationFormat, currScanData.SerializationData.Where(pt => pt[4] >= idxStart && pt[4] <= idxCur).ToList());

                                    TxnClrJson result2 = new TxnClrJson(ClrCode.JSON_RESULT, responsetxn.ToJson(true));
                                    OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, ClrCode.JSON_RESULT, result2));

                                    idxStart = idxCur + 1;
                                    cnt = 0;
                                }
                            }

                            // Nuke the scandata in Txn, we're done with it, and no need to spam the activity log with the whole thing
                            results.ScanData = null;
                        }

                        // Return all results in one response
                        results.IsPartialResult = false;
                        // The final response always has IsPartialResult false; after partial
                        // progress it carries no scan data.
                        BatchMeasureTargetResultsTxn responseTxn = new BatchMeasureTargetResultsTxn(new[] { results });

                        // Don't really know how the host is packaging results for this, dug deeper. 
                        // GPTarget always prints to my separate telemetry file, but VA target is offering up the possibility of printing it to the regular log file.
                        var printDataToActivityLog = (target.ScanPathReturnType == eScanPathReturnType.FULL_PATH);
                        // The flag passed to ToJson is true only for the full-path return type.
                        TxnClrJson result = new TxnClrJson(ClrCode.JSON_RESULT, responseTxn.ToJson(printDataToActivityLog));
                        OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, ClrCode.JSON_RESULT, result));
                    }
                    catch (Exception e)
                    {

                        // No need to bring the system down for an exception related to the measuement of a target, eg. simulating tilt for
                        // unsupported LR+ without inclinometer.  Still want to log this.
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
                // Let the command exit, will fail asynch, but we should know why by reading the json request.
                OnJsonTxn?.Invoke(this, new OnJsonTxnArgs(id, code, txn));
            }
        }
        /// <summary>
        /// No section cut is simulated; the transaction completes at once, with Success cleared if
        /// stopped.
        /// </summary>
        public void ScanSectionCut(int id, ClrCode code, TxnClrSectionCut txn)
        {
            txn.Success = txn.Success && !_stopRequest;
            OnSectionCutComplete?.Invoke(this, new OnSectionCutCompleteArgs(id, code, txn));
        }

        #region Helper functions
        /// <summary>
        /// Replaces FanStatus with a new GET_FAN_STATUS transaction whose mask and status both hold
        /// every SystemFan value.
        /// </summary>
        public void InitAllFansOn()
        {
            // Turn all fans on
            FanStatus = new TxnClrFanStatus(ClrCode.GET_FAN_STATUS);
            foreach (SystemFan fanType in Enum.GetValues(typeof(SystemFan)))
            {
                FanStatus.Mask |= fanType;
                FanStatus.Status |= fanType;
            }
        }

        /// <summary>
        /// Non-numeric text or ticks outside DateTime's range give DateTime.MinValue instead of an
        /// exception; "0" also gives DateTime.MinValue, since that is tick 0.
        /// </summary>
        public DateTime ConvertToDateTime(string strTicks)
        {
            DateTime tradeDate = DateTime.MinValue; // default a trade date
            if (Int64.TryParse(strTicks, out long ticks))
            {
                if (ticks >= DateTime.MinValue.Ticks && ticks <= DateTime.MaxValue.Ticks)
                {
                    tradeDate = new DateTime(ticks); // return the local time
                }
            }

            return tradeDate;
        }

        #endregion
    }
}
