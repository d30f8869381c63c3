/*
 * Simulates a laser-radar device. It holds position, focus, laser, camera and environment state,
 * seeded from configuration objects, and imitates hardware commands by stepping through motions,
 * sleeping, and filling transaction objects with synthetic results. The constructor picks firmware
 * and motion-control versions from the firmware major number, builds the ConfigurationManager,
 * then reads scanner, motion, laser and camera parameters, falling back to built-in defaults when
 * parsing fails. Long-running commands poll the shared Stop flag between steps, report progress
 * through OnUpdatePosition, OnScanUpdate or OnUpdateLinearization, and then AND the transaction's
 * Success with "not stopped" before raising a completion event. No method here clears Stop, so the
 * caller must reset it before issuing the next command.
 */
using Simulator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Math;
using AlbeNex.LR.MathLib;

namespace Simulator6
{
    /// <summary>
    /// This class serves as the basic model of the simulator
    /// and therefore mimics and imitates all the functionality
    /// of the real NVLS hardware.
    /// </summary>
    internal class LaserRadar
    {
        /// <summary>
        /// Event raised during the course of a Move to indicate that the device
        /// has moved farther and hence an update should be issued
        /// </summary>
        public event EventHandler OnUpdatePosition;
        /// <summary>
        /// Raised by Linearize once before its loop and once per iteration. The closing
        /// "Linearization Complete" update is raised only when no stop was requested.
        /// </summary>
        public event EventHandler<OnLinearizationArgs> OnUpdateLinearization;
        /// <summary>
        /// Raised exactly once at the end of every Linearize call, including a stopped one; the
        /// args then carry false as their last value.
        /// </summary>
        public event EventHandler<OnLinearizationArgs> OnCompleteLinearization;
        /// <summary>
        /// Raised synchronously from the HardwareStatus setter, and only when the new state differs
        /// from the stored one.
        /// </summary>
        public event EventHandler<OnHardwareStateArgs> OnUpdateHardwareState;
        /// <summary>
        /// Carries batches of AzElRangeVectorQuality points from the scan, track-tape, user-pattern
        /// and scan-path commands while they run.
        /// </summary>
        public event EventHandler<OnScanUpdateArgs> OnScanUpdate;
        /// <summary>
        /// Raised at the end of ScanMetrology and ScanPseudoVision, whether or not they were
        /// stopped.
        /// </summary>
        public event EventHandler<OnScanCompleteArgs> OnScanComplete;
        /// <summary>
        /// Raised only by MeasureUserPatternMetrology after its point loop ends.
        /// </summary>
        public event EventHandler<OnUserScanCompleteArgs> OnUserScanComplete;
        /// <summary>
        /// Raised immediately by ScanSectionCut, which performs no simulated work.
        /// </summary>
        public event EventHandler<OnSectionCutCompleteArgs> OnSectionCutComplete;
        /// <summary>
        /// Shared completion event for every single-point measurement command, including
        /// MeasureTrackTape's early single-point exit.
        /// </summary>
        public event EventHandler<OnMeasureCompleteArgs> OnMeasureComplete;
        /// <summary>
        /// Raised by MeasureScanPath after all of its scan lines, or after a stop.
        /// </summary>
        public event EventHandler<OnMeasureScanPathCompleteArgs> OnMeasureScanPathComplete;

        /////////////////////////////////////////////////////////
        ///   METADATA CURRENTLY AVAILABLE ONLY VIA TXN //////////
        /////////////////////////////////////////////////////////
        private ConfigurationManager _configMgr;
        /// <summary>
        /// Seeded from the FilterAdv configuration in the constructor. GetSigProc and SetSigProc
        /// read and write it, and MeasureMirror copies its mix frequencies and LO source into
        /// results.
        /// </summary>
        private SigProcessing _sigProcessing;
        private ScannerType _scannerType;
        private FirmwareVersion _firmwareVersion;
        private string _hostName;

        private MotionControlVersion _motionControlVersion;

        public ConfigurationManager ConfigMgr
        {
            get { return _configMgr; }
        }

        public ScannerType ScannerType
        {
            get { return _scannerType; }
        }

        public string HostName
        {
            get { return _hostName;  }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return _firmwareVersion; }
        }

        public MotionControlVersion MotionControlVersion
        {
            get { return _motionControlVersion; }
        }

        /// <summary>
        /// InitScannerInfo may overwrite this from the camera configuration, which runs before the
        /// constructor builds _camera from it. The value in effect at construction therefore
        /// decides the Camera.
        /// </summary>
        private Camera.CameraType _cameraType = Camera.CameraType.FCBIX45A;
        public Camera.CameraType CameraType
        {
            get { return _cameraType; }
        }

        private HardwareFeatures _hardwareFeatures;
        /// <summary>
        /// Returns boolean that signifies the current hardware configuration is high speed
        /// </summary>
        public bool IsHighSpeed
        {
            // The constructor masks HighSpeed out for firmware majors 6 and 7, so this is true
            // only when major 8 was given with the HighSpeed bit set. An unhandled major leaves
            // the features at their default, which also gives false.
            get { return (_hardwareFeatures & HardwareFeatures.HighSpeed) != 0; }
        }

        public HardwareFeatures HardwareFeatures
        {
            get { return _hardwareFeatures; }
        }

        /// <summary>
        /// Stores a public variable that indicates the desired area to display as red.
        /// </summary>
        private LaserType _activeFocus = LaserType.RedLaser;
        public LaserType ActiveFocus
        {
            // Setting this recomputes _focusPosition from the current range and the chosen laser's
            // constants, unless a stop is pending.
            get { return _activeFocus; }
            set
            {
                _activeFocus = value;
                SetStageToActiveFocus();
            }
        }

        private int _laserIntensity;
        /// <summary>
        /// Stored as given; the value read from the laser configuration (or 191 by default) is the
        /// starting value.
        /// </summary>
        public int LaserIntensity
        {
            get { return _laserIntensity; }
            set { _laserIntensity = value; }
        }


        /// <summary>
        /// Current simulated azimuth, elevation and range. MoveLaserRadar ends by replacing this
        /// reference with the caller's target object, so a reference to Position obtained before a
        /// move keeps the interpolated intermediate object, while the caller's target object
        /// becomes the live position.
        /// </summary>
        private AzElRange _position = new AzElRange();
        public AzElRange Position
        {
            get { return _position; }
        }

        /// <summary>
        /// SetStageToActiveFocus writes a non-negative stage count here; the public setter stores
        /// any value unchanged.
        /// </summary>
        private int _focusPosition = 0;
        public int FocusPosition
        {
            get { return _focusPosition; }
            set { _focusPosition = value; }
        }

        /// <summary>
        /// Symmetric angular limits: MoveLaserRadar clamps targets to [-_maxAz, _maxAz] and
        /// [-_maxEl, _maxEl]. They come from the motion configuration's Position section, or the
        /// fallback defaults.
        /// </summary>
        private double _maxAz;
        private double _maxEl;

        /// <summary>
        /// Index 0 is the minimum and index 1 the maximum focus range. Autofocus sweeps between
        /// them, and SetFocusLimits keeps the minimum at or above 0 and the maximum in [0, 30 or
        /// 50].
        /// </summary>
        private double[] _focusLimits = new double[2];
        public double MinFocusLimit
        {
            get { return _focusLimits[0]; }
        }

        public double MaxFocusLimit
        {
            get { return _focusLimits[1]; }
        }

        /// <summary>
        /// Each triple gives the focus stage as c0 / (c1 + range) + c2, truncated to int. With the
        /// red defaults at range 2: -4750 / 2.12 ≈ -2240.6, plus 6150 gives 3909.
        /// </summary>
        private double[] _irConstants = new double[3];
        private double[] _redConstants = new double[3];
        /// <summary>
        /// Index 0 holds the minimum and index 1 the maximum focus stage position, exposed through
        /// MinFocusPosition and MaxFocusPosition.
        /// </summary>
        private int[] _stageLimits = new int[2];
        private bool _enableRedLaserFocus = true;
        private int[] _intensityLimits = new int[2];

        public int MinFocusPosition
        {
            get { return _stageLimits[0]; }
        }

        public int MaxFocusPosition
        {
            get { return _stageLimits[1]; }
        }

        /// <summary>
        /// Returns the manager's own list rather than a copy made here.
        /// </summary>
        public List<ConfigId> ConfigIdList
        {
            get { return _configMgr.ConfigIds; }
        }

        /// <summary>
        /// Copied into HygroClipValid of both environment objects once, in InitEnvironment.
        /// Changing HygroValid afterwards does not update those objects.
        /// </summary>
        private bool _hygroValid = true;
        public TxnClrEnvironment MostRecentEnv
        {
            // Returns the live object, so OverrideHygro's changes are visible through references
            // obtained earlier.
            get { return _envValues; }
        }

        public TxnClrEnvironmentGeneric MostRecentGenericEnv
        {
            get { return _envValues80; }
        }

        public TxnClrExtProbes MostRecentExtProbes
        {
            get { return _extProbes; }
        }

        /// <summary>
        /// Legacy environment record; InitEnvironment fills it with fixed defaults, and
        /// OverrideHygro changes its air temperature and humidity.
        /// </summary>
        private TxnClrEnvironment _envValues = new TxnClrEnvironment();
        /// <summary>
        /// Generic environment record keyed by ClrEnvironment, filled in InitEnvironment and
        /// exposed as MostRecentGenericEnv.
        /// </summary>
        private TxnClrEnvironmentGeneric _envValues80 = new TxnClrEnvironmentGeneric();
        private TxnClrExtProbes _extProbes = new TxnClrExtProbes();

        public bool HygroValid
        {
            get { return _hygroValid; }
            set
            {
                _hygroValid = value;
            }
        }
        /// <summary>
        /// Created in the constructor, so the Camera* properties below can be used only after
        /// construction.
        /// </summary>
        private Camera _camera;

        public double CameraFocus
        {
            get { return _camera.CameraFocus; }
            set { _camera.CameraFocus = value; }
        }

        public double CameraZoom
        {
            get { return _camera.CameraZoom; }
            set { _camera.CameraZoom = value; }
        }

        public bool CameraEnableAutofocus
        {
            get { return _camera.EnableAutofocus; }
            set { _camera.EnableAutofocus = value; }
        }

        public bool EnableRedLaserFocus
        {
            get { return _enableRedLaserFocus; }
            set { _enableRedLaserFocus = value; }
        }

        public double CurrentLinearity
        {
            // Holds the last value produced by Linearize, the forced option value, or the default
            // set by UpdateLinearizationValues.
            get { return _linearity; }
        }

        public double CurrentMaxDevLinearity
        {
            get { return _maxDevLinearity; }
        }

        public int CurrentTxnID
        {
            // Only stored and returned here; it starts at -1.
            get { return _currentTxnID; }
            set { _currentTxnID = value; }
        }

        #region Init Statements
        /// <summary>
        /// Initialization order matters. System settings load first, then the firmware major
        /// selects versions, then configuration is loaded and the scanner info read. The camera is
        /// built from the possibly updated camera type, the focus stage is set, and signal
        /// processing and simulator options come last. Only majors 6, 7 and 8 are handled by the
        /// switch.
        /// </summary>
        public LaserRadar(ScannerType scannerType, int fwMajor, HardwareFeatures hardwareFeatures, string hostname)
        {
            SystemSettingsHandler.LoadSystemSettings();

            AssemblyName myName = new AssemblyName(this.GetType().Assembly.FullName);
            Version myVersion = myName.Version;

            _scannerType = scannerType;
            _hostName = hostname;
            ConfigurationManager tempMgr;

            switch (fwMajor)
            {
                case 6:
                    _firmwareVersion = Session.CurrentFirmwareVersion6;
                    _motionControlVersion = Session.CurrentMotionControlVersion6;
                    // Majors 6 and 7 always drop the HighSpeed feature, whatever the caller
                    // passed.
                    _hardwareFeatures = hardwareFeatures & (~HardwareFeatures.HighSpeed);
                    break;
                case 7:
                    _firmwareVersion = Session.CurrentFirmwareVersion7;
                    _motionControlVersion = Session.CurrentMotionControlVersion7;
                    _hardwareFeatures = hardwareFeatures & (~HardwareFeatures.HighSpeed);
                    break;
                case 8:
                    _firmwareVersion = Session.CurrentFirmwareVersion8;
                    _motionControlVersion = Session.CurrentMotionControlVersion8;
                    _hardwareFeatures = hardwareFeatures;
                    break;
            }

            // A temporary manager is built from the selected version only to learn the configured
            // scanner type. The version is then rebuilt with that scanner type and the same major,
            // minor, revision and release type, and the real manager is built from it.
            tempMgr = new ConfigurationManager(_firmwareVersion);
            _firmwareVersion = new FirmwareVersion(tempMgr.ScannerType, _firmwareVersion.Major, _firmwareVersion.Minor, _firmwareVersion.Revision, _firmwareVersion.ReleaseType);
            
            _configMgr = new ConfigurationManager(_firmwareVersion);

            // Must run before the Camera is created, because it may change _cameraType; it also
            // sets the position the focus stage is computed from.
            InitScannerInfo();
            InitEnvironment();

            _camera = new Camera(_cameraType);
            // Overrides any LaserFocus read from configuration, and through the setter computes
            // _focusPosition from the loaded range and the red constants.
            ActiveFocus = LaserType.RedLaser;

            _sigProcessing = new SigProcessing();
            // Seeds signal-processing values from the FilterAdv configuration object.
            _sigProcessing.SetValues(_configMgr.GetConfigObj(ConfigType.FilterAdv));
            // Options are created only here, after the other initialization steps. Methods that
            // read _simulatorOptions, such as Linearize and MeasureToolingBall, therefore rely on
            // construction having finished.
            _simulatorOptions = new SimulatorOptions(); 
            
            // When forced, the option values replace the 0.002 and 0.020 field defaults as the
            // reported linearity.
            if (_simulatorOptions.ForceLinearizationValue)
            {
                _linearity = _simulatorOptions.LinearizationValue;
                _maxDevLinearity = _simulatorOptions.MaxLinDeviation;
            }
        }
        #endregion
        #region State Request Handling
        /// <summary>
        /// The shared cancellation flag that every long-running command polls. Nothing in this
        /// class resets it, so it stays set until the caller clears it through Stop.
        /// </summary>
        private bool _stopRequest = false;
        public bool Stop
        {
            get { return _stopRequest; }
            set { _stopRequest = value; }
        }

        private HardwareState _hwState = HardwareState.Standby;
        /// <summary>
        /// MeasureToolingBall flips this on each call in Intermittent mode, so calls alternate
        /// between failing and succeeding. Starting from false, the first such call fails.
        /// </summary>
        private bool _lastTBFailed = false;

        public HardwareState HardwareStatus
        {
            get { return _hwState; }
            set
            {
                // Assigning the current state again raises nothing; a handler sees each distinct
                // state change once.
                if (_hwState != value)
                {
                    _hwState = value;
                    if (OnUpdateHardwareState != null)
                    {
                        OnUpdateHardwareState(this, new OnHardwareStateArgs(_hwState));
                    }
                }
            }
        }

        #endregion Request and Update Related Functions
        #region Configuration Object Handling
        public ICfgGeneric GetConfigObj(ConfigType type)
        {
            return _configMgr.GetConfigObj(type);
        }

        /// <summary>
        /// The switch has only a default branch, so every type is committed through the manager and
        /// its result is returned. Cached fields read in InitScannerInfo, such as the focus
        /// constants and limits, are not refreshed here.
        /// </summary>
        public bool SetConfigObj(ConfigType type, CfgGeneric cfg)
        {
            switch (type)
            {
                default:
                    return _configMgr.CommitConfigObj(type, cfg);
            }
        }

        /// <summary>
        /// Reloads the manager from file; as with SetConfigObj, the values cached at construction
        /// are not re-read.
        /// </summary>
        public void LoadConfigMgr()
        {
            _configMgr.LoadFromFile();
        }
        #endregion Config Object Handling

        #region SimulatorOptions Handling
        private SimulatorOptions _simulatorOptions;
        public SimulatorOptions Options
        {
            get { return _simulatorOptions; }
            // Stores a new SimulatorOptions built from value, rather than the caller's instance
            // itself.
            set { _simulatorOptions = new SimulatorOptions(value);}
        }
        #endregion

        #region Motion Related Commands
        public void MoveLaserRadar(AzElRange position)
        {
            // Delegates with a speed of π/3 rad/s, the same value the other overload uses when the
            // speed is 0.
            MoveLaserRadar(position, Math.PI / 3.0); // Previously default to full speed when not specified
        }

        /// <summary>
        /// Simulates a slow move by linear interpolation in one-second steps, sleeping on each and
        /// raising OnUpdatePosition. The step count comes from the larger of the azimuth and
        /// elevation changes divided by the clamped speed; range change alone takes no time.
        /// Example: az 0 to 0.5 at 0.1 rad/s gives tTotal 5, iMax 4, four one-second steps at
        /// fractions 0.25, 0.5, 0.75 and 1.0, then the final assignment.
        /// </summary>
        public void MoveLaserRadar(AzElRange position, double speed)
        {
            // A speed of 0 means the π/3 default; any speed is then clamped between a small
            // positive floor and π/2.
            speed = (speed == 0) ? Math.PI / 3.0 : speed;
            speed = Math.Max(0.00017453292519943296, Math.Min(Math.PI / 2.0, speed));
            double tInterval = 1.0;     // move actuators at the period of the motion controller

            // A zero, negative or NaN target range makes the whole call a no-op: no position
            // change and no event.
            if (!(position.Range > 0))
                return;

            // enforce angular limits as per motion controller
            position.Az = position.Az > _maxAz ? _maxAz : position.Az;
            // These clamps, with the one above, write into the caller's object, which after the
            // move becomes _position itself.
            position.Az = position.Az < -_maxAz ? -_maxAz : position.Az;
            position.El = position.El > _maxEl ? _maxEl : position.El;
            position.El = position.El < -_maxEl ? -_maxEl : position.El;

            // We want to simulate a slow move, so we'll implement this in an interpolated fashion
            AzElRange oldPosition = (AzElRange)_position.Clone(); // avoid issue of moving the actual current position too fast

            // determine angle differences
            double deltaAz = Math.Abs(position.Az - oldPosition.Az);
            double deltaEl = Math.Abs(position.El - oldPosition.El);
            // Only angular change sets the duration; a pure range change gives deltaMax 0 and
            // tTotal 0.
            double deltaMax = (deltaAz >= deltaEl) ? deltaAz : deltaEl;

            // given the maximum move, determine time required
            // t(s) = θ(rad) / ω(rad/s)
            double tTotal = deltaMax / speed;

            // Returns only when neither angle nor range changes, so a pure range change continues
            // and is applied without steps.
            if (deltaMax == 0 && position.Range == _position.Range)
                return;

            // Example: tTotal 0.5 gives iMax 0, so the loop does not run and the position jumps
            // straight to the target with one final update.
            int iMax = (int)Math.Floor((tTotal / tInterval)); // make sure we have at least 1 sample
            // When tTotal is an exact multiple of the interval, one step is dropped. tTotal 5
            // gives 4 steps, and tTotal 0 gives -1, which skips the loop entirely.
            iMax = (tTotal % tInterval == 0) ? iMax - 1 : iMax; // if totals are equal, make sure we're not moving too far

            for (int i = 0; i < iMax; i++)
            {
                // Breaking here still falls through to the final assignment, so the target is
                // adopted even when stopped; only the closing OnUpdatePosition is suppressed.
                if (_stopRequest)
                    break;

                // determine contribution factor (from initial to final)
                _position.Az = oldPosition.Az + (position.Az - oldPosition.Az) * ((i + 1) / (double)iMax);
                _position.El = oldPosition.El + (position.El - oldPosition.El) * ((i + 1) / (double)iMax);
                _position.Range = oldPosition.Range + (position.Range - oldPosition.Range) * ((i + 1) / (double)iMax);

                // Each step blocks the calling thread for one second.
                Thread.Sleep((int)Math.Floor(tInterval * 1000));

                //update position if requested
                if (OnUpdatePosition != null)
                {
                    OnUpdatePosition(this, null);
                }
            }

            // end state should be the requested value
            _position = position;

            //update position since we changed things a bit
            if (!_stopRequest && OnUpdatePosition != null)
            {
                OnUpdatePosition(this, null);
            }
        }

        /// <summary>
        /// Sweeps the range from the minimum focus limit in 0.5 m steps while a time budget of (max
        /// − min) × 0.1 is used up at 0.05 per step, each step sleeping 50 ms. That is 2 × (max −
        /// min) steps, so the sweep ends near the maximum limit. With the default 2 to 8 limits,
        /// about 12 steps run, range climbs to about 8, and then the original range is restored.
        /// </summary>
        public void Autofocus()
        {
            if (_stopRequest)
                return;

            #region Initialize Stuff
            double originalRange = _position.Range;

            double stepSize = 0.5;
            double updateRate = 0.1; //update time in seconds

            // uncalibrated range
            double range = _focusLimits[1] - _focusLimits[0];

            // we want this demo autofocus to take 10% of the range of motion of the hardware
            double totalUpdates = range * updateRate;

            //setup autofocus
            _position.Range = _focusLimits[0];
            #endregion

            // auto focus
            while (totalUpdates > 0)
            {
                if (_stopRequest)
                    break;

                // The range moves without clamping to the focus limits; the loop count keeps it
                // close to the maximum limit.
                _position.Range += stepSize;
                Thread.Sleep((int)(1000 * stepSize * updateRate));
                totalUpdates -= stepSize * updateRate;

                //update position if event is subscribed
                if (OnUpdatePosition != null)
                {
                    OnUpdatePosition(this, null);
                }
            }

            // post auto focus
            if (!_stopRequest)
            {
                // On a stop the range stays wherever the sweep reached; only an unstopped run
                // restores it and resets the focus.
                _position.Range = originalRange;
                // Always switches back to the red laser, even if IR was active, and through the
                // setter recomputes the stage for the restored range.
                ActiveFocus = LaserType.RedLaser;
            }
        }

        /// <summary>
        /// Orders the two limits, floors them at 0 and caps the maximum at 30 m for IFM scanners or
        /// 50 m otherwise. Example on a non-IFM scanner: (60, -1) swaps to (-1, 60), then becomes
        /// (0, 50). The current range and focus stage are left unchanged, and a pending stop
        /// ignores the call.
        /// </summary>
        public void SetFocusLimits(double minLimit, double maxLimit)
        {
            if (_stopRequest)
                return;

            double maxRange = _firmwareVersion.ScannerType == ScannerType.IFM ? 30 : 50;
            if (minLimit > maxLimit)
            {
                double tempVal = minLimit;
                minLimit = maxLimit;
                maxLimit = tempVal;
            }

            _focusLimits[0] = minLimit < 0 ? 0 : minLimit;
            maxLimit = maxLimit < 0 ? 0 : maxLimit;
            _focusLimits[1] = maxLimit > maxRange ? maxRange : maxLimit;
        }

        /// <summary>
        /// Maps the current range to a focus stage count with the active laser's constants, using
        /// c0 / (c1 + range) + c2 truncated toward zero. Example with the IR defaults at range 2:
        /// -5100 / 2.15 ≈ -2372.1, plus 5850 gives 3477. A laser type other than IR or red leaves
        /// the previous value, which is still floored at 0.
        /// </summary>
        private void SetStageToActiveFocus()
        {
            // Focus constants are not applied while a stop is requested; the stage position is
            // then left as it was.
            if (_stopRequest)
                return;

            if (_activeFocus == LaserType.IrLaser)
            {
                _focusPosition = (int)((_irConstants[0] / (_irConstants[1] + _position.Range)) + _irConstants[2]);
            }
            if (_activeFocus == LaserType.RedLaser)
            {
                _focusPosition = (int)((_redConstants[0] / (_redConstants[1] + _position.Range)) + _redConstants[2]);
            }

            // Negative results are floored at 0; no upper bound is applied here.
            _focusPosition = (_focusPosition < 0) ? 0 : _focusPosition;
        }
        #endregion Motion Related Commands
        #region Behavioral Functions
        /// <summary>
        /// Reported linearity state, starting at 0.002 and 0.02. The constructor may replace them
        /// with forced option values, Linearize overwrites them as it runs, and
        /// UpdateLinearizationValues restores them.
        /// </summary>
        private double _linearity = 0.002;
        private double _maxDevLinearity = 0.02;
        private int _currentTxnID = -1;

        /// <summary>
        /// Fakes a converging linearization. Each iteration i (500 ms apart) sets a value of
        /// |threshold − sanity| × 4.5 / i + sanity, where sanity is half the threshold. Example
        /// with thresholds 0.008 and 0.020: linearity is 0.018 / i + 0.004, which falls below 0.008
        /// from i = 5, and the deviation behaves the same way. Five in-tolerance passes then end
        /// the loop at i = 9, after about 4.5 s.
        /// </summary>
        public void Linearize(int id, ClrCode code)
        {
            double linVal = 0.008; //meters
            double maxDev = 0.020;//meters
            int maxIterations = 100;
            int passRequired = 5;

            // Maybe there's another configuration group
            // for linearization, but this should suffice for now.
            CfgGeneric cfg = _configMgr.GetConfigObj(ConfigType.LaserRadar);
            Double.TryParse(cfg["Linearization", "ErrorCriterion"], out linVal);
            // The threshold is converted from millimetres to metres only when it parses.
            if (Double.TryParse(cfg["Linearization", "LinValueThreshold"],out maxDev))
            {
                maxDev = maxDev * 0.001;  // xsd has mm, we care about metres.
            }
            Int32.TryParse(cfg["Linearization", "InTolIterations"], out passRequired);
            Int32.TryParse(cfg["Linearization", "MaxIterations"], out maxIterations);

            // Half of each threshold is where the fake curve levels off, so the values eventually
            // fall inside tolerance.
            double sanity = linVal / 2.0;
            double sanity2 = maxDev / 2.0;

            double errBarFactor = 4;
            // Doubling the floors puts every value above its threshold, so no pass counts and the
            // loop runs until maxIterations.
            if (_simulatorOptions.ForceLinearizationRoutineToFail)
            {
                sanity = linVal * 2;
                sanity2 = maxDev * 2;
            }

            int currentInTol = 0;
            int i = 0;

            // fake a semi-realistic result
            _linearity = (Math.Abs(linVal - sanity) * (errBarFactor + 0.5) / (0.75d)) + sanity;
            _maxDevLinearity = (Math.Abs(maxDev - sanity2) * (errBarFactor + 0.5) / (0.75d)) + sanity2;
            //update linearization text
            if (OnUpdateLinearization != null)
            {
                OnUpdateLinearization(this, new OnLinearizationArgs(id, code, _linearity, _maxDevLinearity,
                    currentInTol, i, "Starting Linearization", !_stopRequest));
            }

            //Make a centered curve with random noise
            for (i = 1; i < maxIterations; i++)
            {
                if (_stopRequest)
                    break;

                //wait 500ms between iterations
                Thread.Sleep(500);

                //cheap way of making noise
                _linearity = (Math.Abs(linVal - sanity) * (errBarFactor + 0.5) / (i)) + sanity;
                _maxDevLinearity = (Math.Abs(maxDev - sanity2) * (errBarFactor + 0.5) / (i)) + sanity2;

                // assumes a centered bell curve
                if (_linearity < linVal && _maxDevLinearity < maxDev)
                {
                    currentInTol++;
                }

                //update linearization text
                if (OnUpdateLinearization != null)
                {
                    OnUpdateLinearization(this, new OnLinearizationArgs(id, code, _linearity, _maxDevLinearity,
                        currentInTol, i, "", !_stopRequest));
                }

                // On success i stays at the breaking iteration for the final events; if the loop
                // runs out, i equals maxIterations.
                if (currentInTol >= passRequired || _stopRequest)
                {
                    break;
                }
            }

            if (!_stopRequest && OnUpdateLinearization != null)
            {
                OnUpdateLinearization(this, new OnLinearizationArgs(id, code, _linearity, _maxDevLinearity, 
                    currentInTol, i, "Linearization Complete", !_stopRequest));
            }

            if (!_stopRequest)
            {
                Thread.Sleep(500);
            }

            // Raised even after a stop, so the completion handler must check the success flag in
            // the args.
            if (OnCompleteLinearization != null)
            {
                OnCompleteLinearization(this, new OnLinearizationArgs(id, code, _linearity, _maxDevLinearity,
                    currentInTol, i, "Linearization Complete", !_stopRequest));
            }
        }

        /// <summary>
        /// Restores either the forced option values or the 0.002 and 0.020 defaults, without
        /// running Linearize.
        /// </summary>
        public void UpdateLinearizationValues()
        {
            if (_simulatorOptions.ForceLinearizationValue)
            {
                _linearity = _simulatorOptions.LinearizationValue;
                _maxDevLinearity = _simulatorOptions.MaxLinDeviation;
            }
            else
            {
                _linearity = 0.002;
                _maxDevLinearity = 0.020;
            }
        }

        /// <summary>
        /// When stopped, the transaction is not read from signal processing and its Success is
        /// forced to false.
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
        /// When stopped, no values are applied and Success is forced to false.
        /// </summary>
        public void SetSigProc(TxnClrSigProc txn)
        {
            if (!_stopRequest)
            {
                _sigProcessing.SetValues(txn);
            }
            txn.Success = txn.Success && !_stopRequest;
        }

        /// <summary>
        /// Copies scanner info from a configuration object to the simulator interpretation
        /// </summary>
        private void InitScannerInfo()
        {
            #region PCI params
            // Each parameter group has its own try block, so a parse failure in one group replaces
            // only that group's values with defaults. The position string is read in the order
            // range, az, el. For example "5,0.1,0.2" gives Range 5, Az 0.1 and El 0.2.
            // Double.Parse follows the current culture's number format.
            ICfgGeneric cfg = _configMgr.GetConfigObj(ConfigType.ConfigPciParam);
            try
            {
                string posString = cfg["Scanner Parameters", "Position"];
                string[] positions = posString.Split(',');
                _position.Range = Double.Parse(positions[0]);
                _position.Az = Double.Parse(positions[1]);
                _position.El = Double.Parse(positions[2]);

                string limitsString = cfg["Scanner Parameters", "FocusLimits"];
                string[] limits = limitsString.Split(',');
                _focusLimits[0] = Double.Parse(limits[0]);
                _focusLimits[1] = Double.Parse(limits[1]);

                // This direct field write skips SetStageToActiveFocus; the constructor later sets
                // ActiveFocus to red anyway.
                _activeFocus = (LaserType)Int32.Parse(cfg["Laser Parameters", "LaserFocus"]);
            }
            catch
            {
                // Resets position and focus limits together, even if some of them had already
                // parsed; _activeFocus keeps whatever it held.
                _position.Range = 2;
                _position.Az = 0;
                _position.El = 0;
                _focusLimits[0] = 2;
                _focusLimits[1] = 8;
            }
            #endregion PCI params

            #region Motion and Focus params
            // The motion group supplies stage limits, both focus-constant triples and the angular
            // limits; any failure replaces all of them.
            cfg = _configMgr.GetConfigObj(ConfigType.ConfigMotionHardware);

            try
            {
                // Int32.Parse throws on missing or malformed text, and the catch below turns that
                // into the default set.
                _stageLimits[0] = Int32.Parse(cfg["Focus", "MinStage"]);
                _stageLimits[1] = Int32.Parse(cfg["Focus", "MaxStage"]);

                _irConstants[0] = Double.Parse(cfg["Focus", "IrFocusConst1"]);
                _irConstants[1] = Double.Parse(cfg["Focus", "IrFocusConst2"]);
                _irConstants[2] = Double.Parse(cfg["Focus", "IrFocusConst3"]);

                _redConstants[0] = Double.Parse(cfg["Focus", "RedFocusConst1"]);
                _redConstants[1] = Double.Parse(cfg["Focus", "RedFocusConst2"]);
                _redConstants[2] = Double.Parse(cfg["Focus", "RedFocusConst3"]);

                _maxAz = Double.Parse(cfg["Position", "MaxAz"]);
                _maxEl = Double.Parse(cfg["Position", "MaxEl"]);
            }
            catch
            {
                // Dummy version and defaults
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
            #endregion Motion and Focus params

            #region Laser Params
            // Intensity and its limits fall back to 191 within [0, 255] when any value fails to
            // parse.
            cfg = _configMgr.GetConfigObj(ConfigType.ConfigLaserParam);
            try
            {
                _laserIntensity = Int32.Parse(cfg["Infiber Laser", "Intensity"]);
                _intensityLimits[0] = Int32.Parse(cfg["Infiber Laser", "MinIntensity"]);
                _intensityLimits[1] = Int32.Parse(cfg["Infiber Laser", "MaxIntensity"]);
            }
            catch
            {
                _laserIntensity = 191;
                _intensityLimits[0] = 0;
                _intensityLimits[1] = 255;
            }
            #endregion Laser Params

            #region Camera Params
            cfg = _configMgr.GetConfigObj(ConfigType.ConfigCamParam);
            try
            {
                // The camera model is read from the section with an empty name; on failure the
                // field keeps its initial camera type.
                _cameraType = (Camera.CameraType)Int32.Parse(cfg[String.Empty, "CameraModel"]);
            }
            catch
            { }
            #endregion Camera Params
        }

        /// <summary>
        /// Seeds both environment records with fixed values. The legacy record gets named
        /// properties. The generic record gets pressure and temperatures plus one fixed value per
        /// ClrEnvironment entry through SetEnvironmentValue. Both take the current _hygroValid as a
        /// one-time snapshot. These values are what MostRecentEnv and MostRecentGenericEnv report
        /// until OverrideHygro changes temperature and humidity.
        /// </summary>
        private void InitEnvironment()
        {
            //defaults
            _envValues.AirPressure = 1010;
            _envValues.FiberLaserCurrent = 0.9;
            _envValues.FiberLaserPD = 1.5;
            _envValues.Humidity = 35;
            _envValues.InclinationPitch = 00;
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

            // New
            _envValues80.AirPressure = 1010;
            _envValues80.TemperatureAir = 20;
            _envValues80.TemperatureHead = 25;
            _envValues80.SetEnvironmentValue(ClrEnvironment.AirPressureInside, 3);
            _envValues80.SetEnvironmentValue(ClrEnvironment.AirPressureOutside, 4);
            _envValues80.SetEnvironmentValue(ClrEnvironment.FiberLaserCurrent, 101);
            _envValues80.SetEnvironmentValue(ClrEnvironment.Humidity, 7);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationPitch, 103);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationRoll, 104);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InclinationYaw, 105);
            _envValues80.SetEnvironmentValue(ClrEnvironment.InnerOvenTEC, 106);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IRLaserTEC, 107);
            _envValues80.SetEnvironmentValue(ClrEnvironment.OuterOvenTEC, 108);
            _envValues80.SetEnvironmentValue(ClrEnvironment.LaserPropagationVelocity, 109);
            _envValues80.SetEnvironmentValue(ClrEnvironment.RedLaserCurrent, 110);
            _envValues80.SetEnvironmentValue(ClrEnvironment.RedLaserPD, 111);
            _envValues80.SetEnvironmentValue(ClrEnvironment.RedLaserTEC, 112);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureAir, 113);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureInnerOven, 114);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureLOOven, 115);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureOuterOven, 9);
            _envValues80.SetEnvironmentValue(ClrEnvironment.PolarizationAngle, 12);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IrLaserCurrent, 13);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IrLaserPD, 116);
            _envValues80.SetEnvironmentValue(ClrEnvironment.IrLaserTEC, 117);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureHousing, 118);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureMotion, 119);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureFrameGrabber, 120);
            _envValues80.SetEnvironmentValue(ClrEnvironment.TemperatureFireWireCameraBody, 121);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HpaFpp3Transmission, 16);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HpaSensitometry, 17);
            _envValues80.SetEnvironmentValue(ClrEnvironment.AmbientBrightness, 18);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HpaFpp3Reference, 19);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HpaWfs20REV, 20);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HpaWfs20SANG, 21);
            _envValues80.SetEnvironmentValue(ClrEnvironment.HpaWfs20ORT, 22);
            _envValues80.HygroClipValid = _hygroValid;
        }

        /// <summary>
        /// Writes the given air temperature and humidity into both environment records; a pending
        /// stop ignores the call, and HygroValid is not changed.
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

        /// <summary>
        /// Moves to the start point, blocking, then emits interpolated points from start toward
        /// end. The point count is floor(linear distance / txn.Freq + 1); for example, 1.0 m at
        /// Freq 0.1 gives 11 points. The loop itself does not sleep: the timing figures only choose
        /// how often OnScanUpdate fires. OnScanComplete follows regardless of stop.
        /// </summary>
        public void ScanMetrology(int id, ClrCode code, TxnClrScan txn)
        {
            if (!_stopRequest)
            {
                MoveLaserRadar(new AzElRange(txn.Az1, txn.El1, txn.Range1));
            }

            int metroUpdateValue = 100;

            // PC side IFM hardware drops points on the floor that come too fast.
            // Simulate this behavior.
            AzElRange start = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange end = new AzElRange(txn.Az2, txn.El2, txn.Range2);
            // Example of the azimuth wrap: start 3.0 and end -3.0 differ by 6 > π. Since end −
            // start is negative, end becomes about 3.28, and the path crosses ±π instead of
            // sweeping back through 0.
            if (Math.Abs(end.Az - start.Az) > Math.PI)
            {
                // wrap the shorter way
                if (end.Az - start.Az > 0)
                {
                    start.Az += 2 * Math.PI;
                }
                else
                {
                    end.Az += 2 * Math.PI;
                }
            }
            double linearMove = start.ToAsiPoint3D().Distance(end.ToAsiPoint3D());
            // The +1 before flooring includes both ends of the segment, so even a zero-length scan
            // yields one point.
            int numberOfPoints = (int)(Math.Floor(linearMove / txn.Freq + 1.0));

            // scan "speed" should be slower when moving larger distances.
            AsiVector3D v1 = new AsiVector3D(new AsiPoint3D(0, 0, 0), start.ToAsiPoint3D());
            AsiVector3D v2 = new AsiVector3D(new AsiPoint3D(0, 0, 0), end.ToAsiPoint3D());
            double angleDiff = Math.Acos((v1.Dot(v2)) / (v1.Length() * v2.Length()));
            // Every π/6 of angle between the start and end directions adds 1000 to the time
            // budget.
            int extraSec = (int)((angleDiff / (Math.PI / 6)) * 1000.0);
            int targetTimeFactor = (txn.TargetType == TargetType.Tape) ? 500 : 200;
            int totalSec = (numberOfPoints * targetTimeFactor) + extraSec;
            // Example: 11 points on a non-tape target with no angle give 2200 / 11 = 200, and 100
            // / 200 is 0, clamped up to 1, so every point triggers its own event.
            int percentCounter = totalSec / numberOfPoints;

            // ensure that there are at most 100 messages
            int updateOneIn = Math.Max(1, Math.Min(100, metroUpdateValue / percentCounter));

            // ensure any parts of a second are covered by the last point as well
            var points = new AzElRangeVectorQuality[updateOneIn];
            for (int i = 0; i < numberOfPoints; i++)
            {
                if (_stopRequest)
                    break;

                int pindex = i % updateOneIn;
                points[pindex] = new AzElRangeVectorQuality();
                // build straight line path between center points of each azel range
                points[pindex].Point.Az = start.Az + (end.Az - start.Az) * (i / (double)numberOfPoints);
                points[pindex].Point.El = start.El + (end.El - start.El) * (i / (double)numberOfPoints);
                points[pindex].Point.Range = start.Range + (end.Range - start.Range) * (i / (double)numberOfPoints);
                // Quality rises from 100 toward 101 with the fraction i / numberOfPoints. The
                // fraction stops at (n − 1) / n, so the end point itself is never emitted.
                points[pindex].Quality = 100.0 + i / (double)numberOfPoints;
                points[pindex].Point2.Az = points[pindex].Point.Az;
                points[pindex].Point2.El = points[pindex].Point.El;
                // The second point sits 1 m nearer, or at half the range when the range is 1 m or
                // less.
                points[pindex].Point2.Range = points[pindex].Point.Range > 1 ? points[pindex].Point.Range - 1 : points[pindex].Point.Range / 2;

                // update point when index roles over
                if (i % updateOneIn == 0 || i == numberOfPoints)
                {
                    if (!_stopRequest && OnScanUpdate != null)
                    {
                        OnScanUpdate(this, new OnScanUpdateArgs(points));
                    }
                }
            }

            // A stop leaves the transaction's other fields untouched, but forces Success false.
            txn.Success = txn.Success && !_stopRequest;

            if (OnScanComplete != null)
            {
                OnScanComplete(this, new OnScanCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Like ScanMetrology, but the point count comes from time. The clamped scan rate over the
        /// start–end angle gives the duration, and the clamped data rate gives the samples.
        /// Example: 0.1 rad at 0.1 rad/s lasts 1 s; at 100 points/s that is 101 points with a
        /// period of about 0.0099 s, so 0.2 / 0.0099 gives an event every 20 points.
        /// </summary>
        public void ScanPseudoVision(int id, ClrCode code, TxnClrScan txn)
        {
            if (!_stopRequest)
            {
                MoveLaserRadar(new AzElRange(txn.Az1, txn.El1, txn.Range1));
            }

            double targetMetroCount = 0.2;

            double scanRate = Math.Max(1.7453292519943296e-05, Math.Min(Math.PI / 3.0, txn.ScanRate));
            double dataRate = Math.Max(0.001, Math.Min(1000.0, txn.DataRate));

            AzElRange start = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange end = new AzElRange(txn.Az2, txn.El2, txn.Range2);
            if (Math.Abs(end.Az - start.Az) > Math.PI)
            {
                // wrap the shorter way
                if (end.Az - start.Az > 0)
                {
                    start.Az += 2 * Math.PI;
                }
                else
                {
                    end.Az += 2 * Math.PI;
                }
            }

            AsiVector3D v1 = new AsiVector3D(new AsiPoint3D(0, 0, 0), start.ToAsiPoint3D());
            AsiVector3D v2 = new AsiVector3D(new AsiPoint3D(0, 0, 0), end.ToAsiPoint3D());
            double angleDiff = Math.Acos((v1.Dot(v2)) / (v1.Length() * v2.Length()));
            double scanTime = angleDiff / scanRate;
            // The +1 guarantees at least one point, even for a zero angle.
            int dataCount = (int)Math.Floor(dataRate * scanTime) + 1;
            double dataPeriod = scanTime / dataCount;

            // ensure that there are at most 100 messages
            int updateOneIn = Math.Max(1, Math.Min(100, (int)(targetMetroCount / dataPeriod)));

            // ensure any parts of a second are covered by the last point as well
            var points = new AzElRangeVectorQuality[updateOneIn];
            for (int i = 0; i < dataCount; i++)
            {
                if (_stopRequest)
                    break;

                int pindex = i % updateOneIn;
                points[pindex] = new AzElRangeVectorQuality();
                // build straight line path between center points of each azel range
                points[pindex].Point.Az = start.Az + (end.Az - start.Az) * (i / (double)dataCount);
                points[pindex].Point.El = start.El + (end.El - start.El) * (i / (double)dataCount);
                points[pindex].Point.Range = start.Range + (end.Range - start.Range) * (i / (double)dataCount);
                points[pindex].Quality = 100.0 + i / (double)dataCount;

                // Only raster scans on tracking targets fill Point2; other scans leave it as the
                // new object's default.
                if (txn.ScanType == ScanDataModel.Raster && (TargetType)txn.TargetType == TargetType.Tracking)
                {
                    points[pindex].Point2.Az = points[pindex].Point.Az;
                    points[pindex].Point2.El = points[pindex].Point.El;
                    points[pindex].Point2.Range = points[pindex].Point.Range > 1 ? points[pindex].Point.Range - 1 : points[pindex].Point.Range / 2;
                }

                if (i % updateOneIn == 0 || i == dataCount)
                {
                    // create new array for remainder points
                    if (i % updateOneIn != 0)
                    {
                        AzElRangeVectorQuality[] temp = new AzElRangeVectorQuality[pindex + 1];
                        Array.Copy(points, temp, temp.Length);
                        points = temp;
                    }

                    if (!_stopRequest && OnScanUpdate != null)
                    {
                        OnScanUpdate(this, new OnScanUpdateArgs(points));
                    }
                }
            }

            txn.Success = txn.Success && !_stopRequest;

            if (OnScanComplete != null)
            {
                OnScanComplete(this, new OnScanCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Reports the current Position as the mirror point, with a random quality in [50, 75) and
        /// the signal processor's mix frequencies and LO source. Without a stop it first asks for a
        /// move to zero azimuth, straight-down elevation and zero range.
        /// </summary>
        public void MeasureMirror(int id, ClrCode code, TxnClrMeasure txn)
        {
            //move laser to a point mimicking what is sent to the motion hardware
            if (!_stopRequest)
            {
                MoveLaserRadar(new AzElRange(0, -Math.PI / 2.0, 0));
            }

            if (!_stopRequest)
            {
                // simulate receiving point at specified location
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Range1 = Position.Range;

                Random rand = new Random();
                txn.Quality = rand.NextDouble() * 25 + 50;
                txn.Frequency = _sigProcessing.MixFreq;
                txn.RefArmMixFreq = _sigProcessing.RefMixFreq;
                txn.LO = _sigProcessing.LOSource;
            }

            txn.Success = txn.Success && !_stopRequest;

            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Treats the reference and edge points as Cartesian vectors from the origin. Point 1 of
        /// the result is the reference point converted back to az/el/range. Point 2 is the reported
        /// circle center: the direction jax (from the edge point to the reference point), as
        /// returned by Unitize and scaled by txn.Radius, subtracted from the reference point.
        /// Quality is fixed at 100.
        /// </summary>
        public void MeasureEdge(int id, ClrCode code, TxnClrMeasure txn)
        {
            //Calculate the edge point using a reference point

            //retrive reference point
            AzElRange refPt = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange edgePt = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            AsiVector3D measurePt = new AsiVector3D(new AsiPoint3D(0, 0, 0), refPt.ToAsiPoint3D());
            AsiVector3D mirrorPt = new AsiVector3D(new AsiPoint3D(0, 0, 0), edgePt.ToAsiPoint3D());

            //find the mirror "center"
            AsiVector3D jax = measurePt - mirrorPt;
            AsiVector3D iUnit = jax.Unitize();

            mirrorPt = measurePt - (iUnit * txn.Radius);
            jax = measurePt - mirrorPt;

            AsiVector3D i2 = measurePt.Cross(iUnit);
            AsiVector3D k = iUnit.Cross(i2);
            k.Unitize();

            //Find the tangent point on the circle that intersect with the refPt
            AzElRange refCastEnd = new AzElRange(new AsiPoint3D(measurePt.I, measurePt.J, measurePt.K));
            AzElRange circleCenter = new AzElRange(new AsiPoint3D(mirrorPt.I, mirrorPt.J, mirrorPt.K));

            if (!_stopRequest)
            {
                txn.Az1 = refCastEnd.Az;
                txn.El1 = refCastEnd.El;
                txn.Range1 = refCastEnd.Range;
                txn.Quality = 100;
                txn.Az2 = circleCenter.Az;
                txn.El2 = circleCenter.El;
                txn.Range2 = circleCenter.Range;
            }


            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }
        /// <summary>
        /// Point 1 of the result is the reference point converted back. Point 2 adds uVect ×
        /// distance to it. With a unit uVect this is the hole point reflected through the reference
        /// point. Example: reference at x = 10 and hole at x = 11 give x = 9. Quality is fixed at
        /// 99.
        /// </summary>
        public void MeasureHole(int id, ClrCode code, TxnClrMeasure txn)
        {
            //Calculate the hole size using a reference point

            //retrive reference point
            AzElRange refPt = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange holePt = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            AsiVector3D measurePt = new AsiVector3D(new AsiPoint3D(0, 0, 0), refPt.ToAsiPoint3D());
            AsiVector3D mirrorPt = new AsiVector3D(new AsiPoint3D(0, 0, 0), holePt.ToAsiPoint3D());

            //find the distance to the hole and multiply by the unit vector
            AsiVector3D diffVect = measurePt - mirrorPt;
            double distance = diffVect.Length();
            AsiVector3D uVect = diffVect.Unitize();
            AsiVector3D k = uVect.PerpendicularVector();
            k.Unitize();

            AzElRange refCastEnd = new AzElRange(new AsiPoint3D(measurePt.I, measurePt.J, measurePt.K));

            mirrorPt = measurePt + uVect * distance;
            AzElRange holeCenter = new AzElRange(new AsiPoint3D(mirrorPt.I, mirrorPt.J, mirrorPt.K));
            if (!_stopRequest)
            {
                txn.Az1 = refCastEnd.Az;
                txn.El1 = refCastEnd.El;
                txn.Range1 = refCastEnd.Range;
                txn.Quality = 99;
                txn.Az2 = holeCenter.Az;
                txn.El2 = holeCenter.El;
                txn.Range2 = holeCenter.Range;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Fakes a tape sweep around the segment midpoint. If the end ranges differ by more than 1
        /// m, it sends just the end point with quality 49 and completes. Otherwise it steps
        /// sideways along the plane normal, out and back, sleeping iMax × stacking ms per step and
        /// sending one point per step until both directions are done or a stop occurs.
        /// </summary>
        public void MeasureTrackTape(int id, ClrCode code, TxnClrMeasureTape txn)
        {
            double focus = 1.0; //meters

            AzElRange start = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange end = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            // No true implementation for this command;
            // fake it for now for demo purposes
            if (Math.Abs(start.Range - end.Range) > 1)
            {
                // return single and leave.
                AzElRangeVectorQuality[] points1 = new AzElRangeVectorQuality[1];
                points1[0] = new AzElRangeVectorQuality(end, end, 49);
                if (!_stopRequest && OnScanUpdate != null)
                {
                    OnScanUpdate(this, new OnScanUpdateArgs(points1));
                }
                txn.Success = txn.Success && !_stopRequest;
                if (OnMeasureComplete != null)
                {
                    OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
                }
                return;
            }

            // Get the analog emulating the parameters we know about
            double maxSpacing = (txn.MaxSpacing == 0) ? 0.2 : txn.MaxSpacing;
            double tolerance = (txn.Tolerance == 0) ? 0.001 : txn.Tolerance;
            int stacking = Math.Max(1, Math.Min(200, txn.Stacking));

            // create a vector that is parallel to the tape calculate the angle and divide by tolerance to get total casts
            // spacing is used to form the entirety of a plane of traversal
            AsiVector3D vec = new AsiVector3D(start.ToAsiPoint3D(), end.ToAsiPoint3D());
            double distance = vec.Length();
            AzElRange midPoint = new AzElRange(((end.Az + start.Az) / 2.0), (end.El + start.El) / 2.0, ((end.Range + start.Range) / 2.0));
            AsiVector3D v = new AsiVector3D(new AsiPoint3D(0, 0, 0), midPoint.ToAsiPoint3D());
            AsiVector3D normal = v.Cross(vec);
            normal = normal.Unitize();
            AsiVector3D unitPlaneX = normal * maxSpacing;
            // The normal vector scaled by maxSpacing is converted to az/el/range, and its
            // components are added to the midpoint as a per-cast offset.
            AzElRange castSpacing = new AzElRange(unitPlaneX.ToAsiPoint3D());

            //figure out the total number of casts
            int iMax = (int)Math.Ceiling((distance) / tolerance);
            int totalSec = iMax * stacking;

            // light level helper
            int correctedLightingLimit = (int)Math.Floor(focus / 2.0 / maxSpacing);
            int iterator = 0;
            int sign = 1;

            bool doMove = true;
            while (doMove)
            {
                // A stop request ends the sweeps at once.
                if (_stopRequest)
                {
                    break;
                }

                Thread.Sleep(totalSec);
                // ensure any parts of a second are covered by the last point as well
                var points = new AzElRangeVectorQuality[1];
                points[0] = new AzElRangeVectorQuality(midPoint, midPoint, 100.0);

                // Trace with a limit of 2: three steps at +1, +2 and +3 cast spacings, then a
                // half-focus offset that flips sign and resets iterator to 1. That is followed by
                // steps at −2 and −3, and a final −half-focus step that ends the loop. Seven
                // updates in all.
                if (iterator++ > correctedLightingLimit)
                {
                    AsiVector3D unitPlaneY = normal * focus / 2.0;
                    AzElRange spacing = new AzElRange(unitPlaneY.ToAsiPoint3D());
                    points[0].Point.Az += spacing.Az * sign;
                    points[0].Point.El += spacing.El * sign;
                    points[0].Point.Range += spacing.Range * sign;
                    // The integer term ((−sign) + 1) / 2 is 0 outward and 1 on the return pass, so
                    // the return pass adds correctedLightingLimit to the quality numerator. The
                    // first step gives 100 + 1 / 4 = 100.25.
                    points[0].Quality += (iterator + (((-1 * sign) + 1) / 2) * correctedLightingLimit) / (2.0 * correctedLightingLimit);
                    // change direction
                    if (sign == 1)
                    {
                        iterator = 1;
                    }
                    else
                    {
                        doMove = false;
                    }
                    sign = -1;
                }
                else
                {
                    points[0].Point.Az += castSpacing.Az * iterator * sign;
                    points[0].Point.El += castSpacing.El * iterator * sign;
                    points[0].Point.Range += castSpacing.Range * iterator * sign;
                    points[0].Quality += (iterator + (((-1 * sign) + 1) / 2) * correctedLightingLimit) / (2.0 * correctedLightingLimit);
                }

                //update points with one additional for visualization if not aborted
                if (!_stopRequest && OnScanUpdate != null)
                {
                    OnScanUpdate(this, new OnScanUpdateArgs(points));
                }
            }

            txn.Success = txn.Success && !_stopRequest;

            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Result point 1 echoes the start. Point 2 is the start plus jhat in Cartesian
        /// coordinates, jhat being the unit vector from the start toward the end. After filling
        /// them it sleeps 100 ms, but only when no stop is pending.
        /// </summary>
        public void MeasureSVIntersection(int id, ClrCode code, TxnClrMeasure txn)
        {
            AzElRange start = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange end = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            double length = start.ToAsiPoint3D().Distance(end.ToAsiPoint3D());
            // Coincident inputs would give no direction, so the end is moved 1 m nearer along the
            // same line, or to half the range when the range is below 1.
            if (length == 0)
            {
                end = new AzElRange(start);
                end.Range = (end.Range >= 1) ? end.Range - 1 : end.Range / 2;
                length = start.ToAsiPoint3D().Distance(end.ToAsiPoint3D());
            }
            AsiVector3D Jhat = new AsiVector3D(start.ToAsiPoint3D(), end.ToAsiPoint3D());
            AsiVector3D jhat = Jhat.ToUnitVector();
            jhat.PerpendicularVector();
            AzElRange offPoint = new AzElRange(new AsiPoint3D(start.ToAsiPoint3D().X + jhat.I, start.ToAsiPoint3D().Y + jhat.J, start.ToAsiPoint3D().Z + jhat.K));

            if (!_stopRequest)
            {
                // simulate receiving point at specified location
                txn.Az1 = start.Az;
                txn.El1 = start.El;
                txn.Range1 = start.Range;
                txn.Quality = 100;
                txn.Az2 = offPoint.Az;
                txn.El2 = offPoint.El;
                txn.Range2 = offPoint.Range;
                System.Threading.Thread.Sleep(100);
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Reports the current position with LO 1 and a random quality in [50, 75); no delay is
        /// simulated.
        /// </summary>
        public void MeasureSurfaceData(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                txn.Range1 = Position.Range;
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.LO = 1;
                Random rand = new Random();
                txn.Quality = rand.NextDouble() * 25 + 50;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        public void MeasureEnhancedSurfaceData(int id, ClrCode code, TxnClrMeasure txn)
        {
            AzElRange point = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            double dist = point.ToAsiPoint3D().Distance(new AsiPoint3D(0, 0, 0));
            // A point at the origin has no direction; the transaction is completed without filling
            // any result.
            if (dist == 0)
            {
                txn.Success = txn.Success && !_stopRequest;
                if (OnMeasureComplete != null)
                {
                    OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
                }
                return;
            }
            AsiVector3D start = new AsiVector3D(new AsiPoint3D(0, 0, 0), point.ToAsiPoint3D());
            start.UnitizeThis();
            AsiVector3D end = start.PerpendicularVector();

            if (!_stopRequest)
            {
                // simulate receiving point at specified location
                txn.Range1 = point.Range;
                txn.Az1 = point.Az;
                txn.El1 = point.El;
                txn.Quality = 99;
                // Sphere targets report LO 2, all other target types LO 1; the second point is
                // zeroed.
                txn.LO = (txn.TargetType == TargetType.Sphere) ? 2 : 1;
                txn.Range2 = 0;
                txn.Az2 = 0;
                txn.El2 = 0;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// In Intermittent mode the toggle alternates outcomes on every call, even stopped ones.
        /// AlwaysFail fails every call. A failing call returns the current position with the
        /// configured fail code as its quality, and no delay. Otherwise it waits up to 2 s in 100
        /// ms polls and reports a random quality in [50, 75), or 5 if stopped.
        /// </summary>
        public void MeasureToolingBall(int id, ClrCode code, TxnClrMeasure txn)
        {
            // command implies that we're going to move...
            if (_simulatorOptions.ToolingBallFailRate == SimulatorOptions.ToolingBallFailureRate.Intermittent)
            {
                _lastTBFailed = !_lastTBFailed;
            }
            else
            {
                // Any non-Intermittent call resets the toggle, so the next Intermittent call fails
                // again.
                _lastTBFailed = false;
            }

            if (!_stopRequest && (_simulatorOptions.ToolingBallFailRate == SimulatorOptions.ToolingBallFailureRate.AlwaysFail || _lastTBFailed))
            {
                {
                    // simulate receiving point at specified location
                    txn.Az1 = Position.Az;
                    txn.El1 = Position.El;
                    txn.Range1 = Position.Range;
                    txn.LO = 1;
                    txn.Quality = _simulatorOptions.ToolingBallFailCode;
                }

                txn.Success = txn.Success && !_stopRequest;
                if (OnMeasureComplete != null)
                {
                    OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
                }
                return;
            }

            //fake out a responce - particularly so that the simulated user can exercise the cancel button
            for (int i = 0; i < 20; i++)
            {
                if (_stopRequest)
                    break;

                Thread.Sleep(100);
            }

            if (!_stopRequest)
            {
                // simulate receiving point at specified location
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Range1 = Position.Range;
                txn.LO = 1;

                //adjusted for very low measurement quality - realtime noise impacted only tooling ball in majority of testing.
                Random rand = new Random();
                txn.Quality = (_stopRequest) ? 5 : rand.NextDouble() * 25 + 50;
            }
            else
            {
                txn.Quality = 5;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Sends each requested point in order as its own OnScanUpdate batch, with quality 65 and
        /// an empty second point. Before each one it sleeps PointsPerSegment × Stacking +
        /// LongSegmentTime × 1000 ms, minus 10. Example: 10 × 4 + 30 = 70, so 60 ms per point. A
        /// stop ends the loop before the next point.
        /// </summary>
        public void MeasureUserPatternMetrology(int id, ClrCode code, TxnClrMeasureUserPatternMetrology txn)
        {
            AzElRange[] pts = txn.Points;
            CfgGeneric cfg = _configMgr.GetConfigObj(ConfigType.UtilityConfig); // this tweaked per hardware configuration

            // (from config XSD priorly BeJb_OverScanConstLong) measurement time constant
            int sleepTime = txn.PointsPerSegment * txn.Stacking;
            double beJb = 0.03;
            Double.TryParse(cfg["FastMetrologyTarget", "LongSegmentTime"], out beJb);

            sleepTime += (int)(beJb * 1000);

            foreach (AzElRange pt in pts)
            {
                if (_stopRequest)
                    break;

                // Delays under 10 ms become 0 rather than negative, since Thread.Sleep rejects
                // negative values other than -1.
                Thread.Sleep((sleepTime < 10) ? 0 : sleepTime - 10); // delay to simulate real delay due to stacking and average/nyquist oversampling
                // simulate receiving point at specified location

                var points = new AzElRangeVectorQuality[1];
                points[0] = new AzElRangeVectorQuality(pt, new AzElRange(), 65);
                if (OnScanUpdate != null)
                {
                    OnScanUpdate(this, new OnScanUpdateArgs(points));
                }
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnUserScanComplete != null)
            {
                OnUserScanComplete(this, new OnUserScanCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Echoes the current position as point 1 and the same direction 0.01 nearer as point 2,
        /// with quality 99.
        /// </summary>
        public void MeasureSurfacePatch(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                // simulate receiving point at specified location
                txn.Range1 = Position.Range;
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Quality = 99;
                txn.Range2 = Position.Range - 0.01;
                txn.Az2 = Position.Az;
                txn.El2 = Position.El;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// The 900 ms delay and result fill both happen only when no stop is pending. Sphere
        /// targets report LO 2, others LO 1.
        /// </summary>
        public void MeasureRetroReflector(int id, ClrCode code, TxnClrMeasureRetroReflector txn)
        {
            if (!_stopRequest)
            {
                //Sleep for 900 milliseconds
                Thread.Sleep(900);

                // simulate receiving point at specified location
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Range1 = Position.Range;
                txn.Quality = 99;
                txn.LO = (txn.TargetType == TargetType.Sphere) ? 2:1;
                txn.Az2 = 0;
                txn.El2 = 0;
                txn.Range2 = 0;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Reports the current position with zero orientation angles and quality 99.
        /// </summary>
        public void MeasureTrihedral(int id, ClrCode code, TxnClrMeasureTrihedral txn)
        {
            if (!_stopRequest)
            {
                // simulate receiving point at specified location
                txn.Az = Position.Az;
                txn.El = Position.El;
                txn.Range = Position.Range;
                txn.Alpha = 0;
                txn.Beta = 0;
                txn.Gamma = 0;
                txn.Quality = 99;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }


        /// <summary>
        /// Fills the current position and, when txn.Radius is 0, takes it from DefaultTBDiameter in
        /// the utility configuration (or 0.0381 when that does not parse). It then waits up to 2 s
        /// in 100 ms polls. Quality is -12 if stopped, otherwise random in [99, 100).
        /// </summary>
        public void MeasureSphereFit(int id, ClrCode code, TxnClrMeasureSphereFit txn)
        {
            if (!_stopRequest)
            {
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                // simulate sending a vector to a positional point on the sphere
                txn.Range1 = Position.Range + txn.Radius;
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Range1 = Position.Range;
                if (txn.Radius == 0)
                {
                    CfgGeneric cfg = _configMgr.GetConfigObj(ConfigType.UtilityConfig);
                    //BjLd_DefaultTBDiameter
                    double radius;
                    if (Double.TryParse(cfg["Filtering", "DefaultTBDiameter"], out radius))
                    {
                        txn.Radius = radius;
                    }
                    else
                    {
                        txn.Radius = 0.0381;
                    }
                }
            }

            int foo;
            for (foo = 0; foo < 20; foo++)
            {
                if (_stopRequest)
                    break;

                Thread.Sleep(100);
            }

            Random rand = new Random();
            txn.Quality = (_stopRequest) ? -12 : rand.NextDouble() + 99; //highest possible value here is 100

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Walks the path's points. The first is reached by a blocking MoveLaserRadar, and each
        /// later pair is scanned as a line at the velocity given for the later point, with line
        /// index i − 1.
        /// </summary>
        public void MeasureScanPath(int id, ClrCode code, TxnClrMeasureScanPath txn)
        {
            AzElRange pointFrom = null;
            // Example: Stacking 4 with Doppler gives 4000 / 4 / 2 = 500 points/s. A Stacking of 0
            // yields infinity, which ScanPath_ScanLine clamps to 4000.
            double dataRate = 4000.0 / txn.Stacking / (txn.Doppler ? 2.0 : 1.0);

            for (int i = 0; i < txn.NumberOfPoints; i++)
            {
                if (_stopRequest)
                    break;

                AzElRange pointTo = txn.GetPointAt(i);
                if (i == 0)
                {
                    MoveLaserRadar(pointTo);
                }
                else
                {
                    double angularVelocity = txn.GetVelocityAt(i);
                    ScanPath_ScanLine(pointFrom, pointTo, angularVelocity, dataRate, i - 1);
                }
                pointFrom = pointTo;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureScanPathComplete != null)
            {
                OnMeasureScanPathComplete(this, new OnMeasureScanPathCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Emits interpolated points for one path segment, sized as in ScanPseudoVision but with
        /// the data rate capped at 4000. Each batch is tagged with scanLineIndex. A stop returns at
        /// once without further events, leaving MeasureScanPath's loop to notice the stop.
        /// </summary>
        private void ScanPath_ScanLine(AzElRange ptFrom, AzElRange ptTo, double angularVelocity, double dataRate, int scanLineIndex)
        {
            double targetMetroCount = 0.2;

            double scanRate = Math.Max(1.7453292519943296e-05, Math.Min(Math.PI / 3.0, angularVelocity));
            dataRate = Math.Max(0.001, Math.Min(4000.0, dataRate));

            AzElRange start = new AzElRange(ptFrom);
            AzElRange end = new AzElRange(ptTo);
            if (Math.Abs(end.Az - start.Az) > Math.PI)
            {
                // wrap the shorter way
                if (end.Az - start.Az > 0)
                {
                    start.Az += 2 * Math.PI;
                }
                else
                {
                    end.Az += 2 * Math.PI;
                }
            }

            AsiVector3D v1 = new AsiVector3D(new AsiPoint3D(0, 0, 0), start.ToAsiPoint3D());
            AsiVector3D v2 = new AsiVector3D(new AsiPoint3D(0, 0, 0), end.ToAsiPoint3D());
            double angleDiff = Math.Acos((v1.Dot(v2)) / (v1.Length() * v2.Length()));
            double scanTime = angleDiff / scanRate;
            int dataCount = (int)Math.Floor(dataRate * scanTime) + 1;
            double dataPeriod = scanTime / dataCount;

            // ensure that there are at most 100 messages
            int updateOneIn = Math.Max(1, Math.Min(100, (int)(targetMetroCount / dataPeriod)));
            // Example: 21 points with updateOneIn 20 leave a remainder of 1, so updateOneIn
            // becomes 21; this can push it to 101, past the cap of 100.
            if (dataCount % updateOneIn == 1)
                updateOneIn++;

            // ensure any parts of a second are covered by the last point as well
            var points = new AzElRangeVectorQuality[updateOneIn];
            for (int i = 0; i < dataCount; i++)
            {
                // Returns rather than breaks, so no event follows for this line once a stop is
                // seen.
                if (_stopRequest)
                    return;

                int pindex = i % updateOneIn;
                points[pindex] = new AzElRangeVectorQuality();
                // build straight line path between center points of each azel range
                points[pindex].Point.Az = start.Az + (end.Az - start.Az) * (i / (double)dataCount);
                points[pindex].Point.El = start.El + (end.El - start.El) * (i / (double)dataCount);
                points[pindex].Point.Range = start.Range + (end.Range - start.Range) * (i / (double)dataCount);
                points[pindex].Quality = 100.0 + i / (double)dataCount;

                // update point when index roles over
                if (i % updateOneIn == 0 || i == dataCount)
                {
                    // create new array for remainder points
                    if (i % updateOneIn != 0)
                    {
                        AzElRangeVectorQuality[] temp = new AzElRangeVectorQuality[pindex + 1];
                        Array.Copy(points, temp, temp.Length);
                        points = temp;
                    }

                    // fake the 'last' point hand off from Metrology
                    var sendPoints = points;
                    // Events fire only when i is a multiple of updateOneIn, where pindex is 0.
                    // Every batch sent is therefore a two-element array: the current point and a
                    // new entry built from its Point, Point2 and Quality.
                    if (pindex == 0)
                    {
                        sendPoints = new AzElRangeVectorQuality[2];
                        sendPoints[0] = points[0];
                        sendPoints[1] = new AzElRangeVectorQuality(points[0].Point, points[0].Point2, points[0].Quality);
                    }

                    // fire this set up
                    if (OnScanUpdate != null)
                    {
                        OnScanUpdate(this, new OnScanUpdateArgs(sendPoints, scanLineIndex));
                    }
                }
            }
        }

        /// <summary>
        /// Same behaviour as MeasureRetroReflector: a 900 ms delay and the current position, both
        /// only when not stopped.
        /// </summary>
        public void MeasureGenericTarget(int id, ClrCode code, TxnClrMeasure txn)
        {
            if (!_stopRequest)
            {
                //Sleep for 900 milliseconds
                Thread.Sleep(900);

                // simulate receiving point at specified location
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Range1 = Position.Range;
                txn.Quality = 99;
                txn.LO = (txn.TargetType == TargetType.Sphere) ? 2 : 1;
                txn.Az2 = 0;
                txn.El2 = 0;
                txn.Range2 = 0;
            }

            txn.Success = txn.Success && !_stopRequest;
            if (OnMeasureComplete != null)
            {
                OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
            }
        }

        /// <summary>
        /// Simulates nothing: the transaction passes through with Success ANDed with "not stopped",
        /// and the completion event is raised immediately.
        /// </summary>
        public void ScanSectionCut(int id, ClrCode code, TxnClrSectionCut txn)
        {
            txn.Success = txn.Success && !_stopRequest;
            if (OnSectionCutComplete != null)
            {
                OnSectionCutComplete(this, new OnSectionCutCompleteArgs(id, code, txn));
            }
        }
        #endregion Behavioral Functions
    }
}
