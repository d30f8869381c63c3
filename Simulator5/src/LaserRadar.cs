using Random = System.Random;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.MathLib;
using Simulator;

namespace Simulator5
{
    class LaserRadar
    {
        #region Fields

        #region Events
        ///<summary>
        /// Raised every time the position changes.
        ///</summary>
        public event EventHandler OnUpdatePosition;
        ///<summary>
        /// Raised with each update of a running linearization.
        ///</summary>
        public event EventHandler<OnLinearizationArgs> OnUpdateLinearization;
        ///<summary>
        /// Raised when a linearization has finished.
        ///</summary>
        public event EventHandler<OnLinearizationArgs> OnCompleteLinearization;
        ///<summary>
        /// Event that is sent when an update is to be sent about a scan that is currently under way.
        ///</summary>
        public event EventHandler<OnScanUpdateArgs> OnScanUpdate;
        ///<summary>
        /// Event that is sent when a scan is complete.
        ///</summary>
        public event EventHandler<OnScanCompleteArgs> OnScanComplete;
        ///<summary>
        /// Event that is sent when a user pattern scan is complete.
        ///</summary>
        public event EventHandler<OnUserScanCompleteArgs> OnUserScanComplete;
        ///<summary>
        /// Event that is sent when a section cut is complete.
        ///</summary>
        public event EventHandler<OnSectionCutCompleteArgs> OnSectionCutComplete;
        ///<summary>
        /// Event that is sent when a measurement is complete.
        ///</summary>
        public event EventHandler<OnMeasureCompleteArgs> OnMeasureComplete;
        #endregion

        AzElRange _position = new AzElRange();			//current position
        Double[] _focusLimits = new Double[2];
        LaserType _activeFocus = LaserType.Red;
        Double[] _irConstants = new Double[3], _redConstants = new Double[3];
        int[] _stageLimits = new int[2];
        bool _enableRedLaserFocus = true;
        int[] _intensityLimits = new int[2];

        private SigProcessing _sigProcessing;
        ConfigurationManager _configMgr;
        
        private FirmwareVersion _firmwareVersion;
        private MotionControlVersion _motionControlVersion;
        public FirmwareVersion FirmwareVersion { get { return _firmwareVersion; } }
        public MotionControlVersion MotionControlVersion { get { return _motionControlVersion; } }

        int _focusPosition;                             //internal focus motor position
        double _maxAz, _maxEl;                          //radar az/el angle limits
        int _laserIntensity;                            //Infiber Laser Intensity
        bool _hygroValid = true;
        TxnClrEnvironment _envValues = new TxnClrEnvironment();
        TxnClrExtProbes _extProbes = new TxnClrExtProbes();

        Camera _camera;
        Camera.CameraType _cameraType = Camera.CameraType.FCBIX45A;
                                                        //Control flags/counters
        bool _stopRequest;
        bool _lastTBFailed;
        double _linearity = 0.002, _maxDevLinearity = 0.020;
        int _currentTxnID = -1;
        #endregion

        #region Constructor and Member Functions
        public LaserRadar()
        {

            // The system settings are loaded before the session versions are read below.
            SystemSettingsHandler.LoadSystemSettings();
            
            _firmwareVersion = AlbeNex.LR.Comm5.Session.CurrentFirmwareVersion;
            _motionControlVersion = AlbeNex.LR.Comm5.Session.CurrentMotionControlVersion;

            // This first manager is used only to learn the scanner type. The version is then
            // rebuilt with that type so the real manager is created with it.
            ConfigurationManager fake = new ConfigurationManager(_firmwareVersion);
            _firmwareVersion = new FirmwareVersion(fake.ScannerType, _firmwareVersion.Major, _firmwareVersion.Minor,_firmwareVersion.Revision, _firmwareVersion.ReleaseType);
            
            _configMgr = new ConfigurationManager(_firmwareVersion);
            // Scanner info must be read before the camera is created, because it can set
            // _cameraType. It must also be read before ActiveFocus is set, because that needs the
            // focus constants.
            InitScannerInfo();
            InitEnvironment();
            _camera = new Camera(_cameraType);
            ActiveFocus = LaserType.Red;

            _sigProcessing = new SigProcessing();
            _sigProcessing.SetValues(_configMgr.GetConfigObj(ConfigType.SigProc));

            _simulatorOptions = new SimulatorOptions();
            
            // A forced linearization value replaces the built-in defaults from the start.
            if (_simulatorOptions.ForceLinearizationValue)
            {
                _linearity = _simulatorOptions.LinearizationValue;
                _maxDevLinearity = _simulatorOptions.MaxLinDeviation;
            }
        }

        ///<summary>
        /// Stops the current movement or scan.
        ///</summary>
        public void Stop(int ID)
        {
            // A stop is honored only for the transaction that is currently running. Stale IDs are
            // ignored.
            if (_currentTxnID == ID)
            {
                _stopRequest = true;
            }
        }

        ///<summary>Get the current configuration object for the type.</summary>
        public ICfgGeneric GetConfigObj(ConfigType type)
        {
            return this._configMgr.GetConfigObj(type);
        }

        ///<summary>Commit the configuration object for the type.</summary>
        public bool SetConfigObj(ConfigType type, CfgGeneric cfg)
        {
            return this._configMgr.CommitConfigObj(type, cfg);
        }

        ///<summary>gets the configuration manager</summary>
        public ConfigurationManager ConfigMgr { get { return this._configMgr; } }

        ///<summary>
        /// Load the config mgr from file
        ///</summary>
        public void LoadConfigMgr()
        {
            this._configMgr.LoadFromFile();
        }

        /// <summary>
        /// Current LaserRadar modifiable Options.
        /// </summary>
        private SimulatorOptions _simulatorOptions;
        public SimulatorOptions Options
        {
            set
            {
                // Both accessors copy, so callers never share the internal options object.
                _simulatorOptions = new SimulatorOptions(value);
            }
            get
            {
                return new SimulatorOptions(_simulatorOptions);
            }
        }

        #region Move Commands

        ///<summary>
        /// Move the LaserRadar to an absolute location in Az/El/Range.
        ///</summary>
        public void MoveLaserRadar(AzElRange position)
        {
            MoveLaserRadar(position, Math.PI / 3);
        }
        public void MoveLaserRadar(AzElRange position, double speed)
        {
            #region Parameter Checking

            // Zero speed means the default of 60 degrees per second. Any speed is then clamped to
            // 0.01..90 degrees per second, in radians.
            speed = speed == 0 ? Math.PI / 3 : speed;
            speed = Math.Max(0.01 * 2 * Math.PI / 360, Math.Min(90 * 2 * Math.PI / 360, speed));
            double loopTime = 1;

            // Moves to a non-positive range are ignored, with no event.
            if (!(position.Range > 0)) return;

            // Az and El are clamped symmetrically to ±_maxAz and ±_maxEl.
            position.Az = (position.Az > _maxAz) ? _maxAz : position.Az;
            position.Az = (position.Az < -_maxAz) ? -_maxAz : position.Az;
            position.El = (position.El > _maxEl) ? _maxEl : position.El;
            position.El = (position.El < -_maxEl) ? -_maxEl : position.El;

            //calculate the total movement time
            AzElRange startPos = (AzElRange)_position.Clone();

            double azDiff = Math.Abs(position.Az - startPos.Az);
            double elDiff = Math.Abs(position.El - startPos.El);
            double angularDiff = (azDiff >= elDiff) ? azDiff : elDiff;
            double totalTime = angularDiff / speed;

            // there's no change, stop moving
            if (angularDiff == 0 && position.Range == _position.Range) return;
            #endregion

            // One intermediate position is sent per whole second of travel. For example, 2.5 s
            // gives 2 steps and an exact 3.0 s gives 2 steps, and the final position is then set
            // directly. Moves under 1 s jump straight to the target.
            int certainLoopCount = (int)Math.Floor(totalTime / loopTime);  // floor of the total time is how many loops it definitely takes
            certainLoopCount = (totalTime % loopTime == 0) ? (certainLoopCount - 1) : certainLoopCount;

            for (int i = 0; i < certainLoopCount; i++)
            {
                _position.Az = startPos.Az + (position.Az - startPos.Az) * (((double)i + 1) / certainLoopCount);
                _position.El = startPos.El + (position.El - startPos.El) * (((double)i + 1) / certainLoopCount);
                _position.Range = startPos.Range + (position.Range - startPos.Range) * (((double)i + 1) / certainLoopCount);

                Thread.Sleep((int)Math.Floor(loopTime * 1000));

                if (OnUpdatePosition != null) OnUpdatePosition(this, null);
            }

            // _position takes the caller's object itself, so the final event always reports the
            // exact target.
            _position = position;
            if (OnUpdatePosition != null) OnUpdatePosition(this, null);
        }
        
        ///<summary>
        /// Autofocus
        /// a generally accurate approximation for the focus process
        ///</summary>
        public void Autofocus()
        {

            double oldRange = _position.Range;
            double rate = 0.5;
            double tick = 0.1;
            // The sweep runs from the minimum focus limit in 0.5 range steps of 50 ms each. For
            // example, limits 2..8 give 0.6 s, 12 steps, ending at range 8.
            double focusTicks = (_focusLimits[1] - _focusLimits[0]);
            double timeRemaining = focusTicks * tick;

            _position.Range = _focusLimits[0];

            while (timeRemaining > 0)
            {
                _position.Range = _position.Range + rate;
                Thread.Sleep((int)(1000 * rate * tick));
                timeRemaining -= rate * tick;

                if (OnUpdatePosition != null) OnUpdatePosition(this, null);
                if (_stopRequest)
                {
                    _stopRequest = false;
                    break;
                }
            }

            // The range is restored after the sweep. Setting Red focus recomputes the stage
            // position for that range.
            _position.Range = oldRange;
            ActiveFocus = LaserType.Red;
        }

        ///<summary>Sets the focus limits, clamped to the focus range of the scanner.</summary>
        public void SetFocusLimits(double minLimit, double maxLimit)
        {
            // The maximum focus range is 24 for Bushnell scanners and 60 otherwise.
            double focusRange = (_firmwareVersion.ScannerType == ScannerType.Bushnell) ? 24 : 60;
            if (minLimit > maxLimit)
            {
                double temp = minLimit;
                minLimit = maxLimit;
                maxLimit = temp;
            }
            // The limits are ordered first, then the minimum is raised to at least 1 and the
            // maximum is capped at the scanner range.
            _focusLimits[0] = (minLimit < 1) ? 1 : minLimit;
            maxLimit = (maxLimit < minLimit) ? 1 : maxLimit;
            _focusLimits[1] = (maxLimit > focusRange) ? focusRange : maxLimit;
        }

        private void SetStageToActiveFocus()
        {
            if (_activeFocus == LaserType.IR)
            {
                // The stage position is a hyperbola in range, c0 / (c1 + range) + c2, truncated to
                // an int. With the red defaults at range 2 it is -4750 / 2.12 + 6150, about 3909.
                _focusPosition = (int)(_irConstants[0] / (_irConstants[1] + _position.Range) + _irConstants[2]);
            }
            if (_activeFocus == LaserType.Red)
            {
                _focusPosition = (int)(_redConstants[0] / (_redConstants[1] + _position.Range) + _redConstants[2]);
            }

            // no negatives
            _focusPosition = (_focusPosition < 0) ? 0 : _focusPosition;
        }
        #endregion

        #region Linearization
        ///<summary>Linearizes</summary>
        /// <param name="id">Transaction ID associated with this call</param>
        /// <param name="code">CLR Code associated with this call</param>
        public void Linearize(int id, ClrCode code)
        {
            double acceptableError = 0.001;
            double acceptableMaxDev = 0.000;
            int maxIterations = 100;
            int minIterations = 5;

            CfgGeneric linearizationCfg = _configMgr.GetConfigObj(ConfigType.Dynamics);
            // Config values override the defaults. LinValueThreshold is scaled by 0.001.
            double parsedError;
            if (Double.TryParse(linearizationCfg["Linearization", "ErrorCriterion"], out parsedError)) acceptableError = parsedError;
            if (Double.TryParse(linearizationCfg["Linearization", "LinValueThreshold"], out acceptableMaxDev))
            {
                acceptableMaxDev *= 0.001;
            }
            int parsedIterations;
            if (Int32.TryParse(linearizationCfg["Linearization", "InTolIterations"], out parsedIterations)) minIterations = parsedIterations;
            if (Int32.TryParse(linearizationCfg["Linearization", "MaxIterations"], out parsedIterations)) maxIterations = parsedIterations;

            // Half-threshold steps make the simulated values converge to below the threshold. The
            // fail option doubles them so the values settle above it and never count as in
            // tolerance.
            double stepValueLin = acceptableError / 2;
            double stepValueMax = acceptableMaxDev / 2;
            int maxStep = 4;

            if (_simulatorOptions.ForceLinearizationRoutineToFail)
            {
                stepValueLin = acceptableError * 2;
                stepValueMax = acceptableMaxDev * 2;
            }

            int tolCount = 0;
            int count = 0;

            
            _linearity = Math.Abs( acceptableError - stepValueLin )*(maxStep + 0.5) / 0.75 + stepValueLin;
            _maxDevLinearity = Math.Abs(acceptableMaxDev - stepValueMax)*(maxStep + 0.5) / 0.75 + stepValueMax;
            if (OnUpdateLinearization != null) OnUpdateLinearization(this, new OnLinearizationArgs(id, code, _linearity, _maxDevLinearity, tolCount, count, "Starting Linearization"));

            for (count = 1; count < maxIterations; count++)
            {
                Thread.Sleep(500);
                // The values decay as 1/count toward the step value. For example, with error 0.001
                // and step 0.0005, count 1 gives 0.00275 and count 5 gives 0.00095, which is the
                // first value in tolerance.
                _linearity = Math.Abs(acceptableError - stepValueLin) * (maxStep + 0.5) / count + stepValueLin;
                _maxDevLinearity = Math.Abs(acceptableMaxDev - stepValueMax) * (maxStep + 0.5) / count + stepValueMax;
                if (_linearity < acceptableError && _maxDevLinearity < acceptableMaxDev) tolCount++;

                if (OnUpdateLinearization != null) OnUpdateLinearization(this, new OnLinearizationArgs(id, code, _linearity, _maxDevLinearity, tolCount, count, ""));

                // The loop ends after minIterations in-tolerance passes, on a stop, or at
                // maxIterations.
                if (tolCount >= minIterations || _stopRequest) break;                
            }
            _stopRequest = false;

            if (OnUpdateLinearization != null) OnUpdateLinearization(this, new OnLinearizationArgs(id, code, _linearity, _maxDevLinearity, tolCount, count, "Linearization Complete"));
            Thread.Sleep(500);
            if (OnCompleteLinearization != null) OnCompleteLinearization(this, new OnLinearizationArgs(id, code, _linearity, _maxDevLinearity, tolCount, count, "Linearization Complete"));
        }

        public void UpdateLinearizationValues()
        {
            if (_simulatorOptions.ForceLinearizationValue)
            {
                _linearity = _simulatorOptions.LinearizationValue;
                _maxDevLinearity = _simulatorOptions.MaxLinDeviation; 
                return;
            }
            // Without a forced value, a fresh linearization is reported as just in tolerance.
            _linearity = 0.001;
            _maxDevLinearity = 0;
        }
        ///<summary>
        /// Current linearity setting
        ///</summary>
        public double CurrentLinearity { get { return _linearity; } }
        ///<summary>
        /// Current max dev linearity setting
        ///</summary>
        public double CurrentMaxDevLinearity { get { return _maxDevLinearity; } }
        #endregion

        #region Signal Processing Functions
        public void GetSigProc(TxnClrSigProc txn)
        {
            this._sigProcessing.GetValues(txn);
        }
        public void SetSigProc(TxnClrSigProc txn)
        {
            this._sigProcessing.SetValues(txn);
        }
        #endregion

        #region Member Accessors

        public int CurrentTxnID { get { return _currentTxnID; } set { _currentTxnID = value; } }
        public AzElRange Position { get { return _position; } }
        public double CameraFocus { get { return _camera.CameraFocus; } set { _camera.CameraFocus = value; } }
        public double CameraZoom { get { return _camera.CameraZoom; } set { _camera.CameraZoom = value; } }
        public bool CameraEnableAutofocus { get { return _camera.EnableAutofocus; } set {_camera.EnableAutofocus = value; }}

        ///<summary>
        /// Enables/disables red laser focus setting.
        ///</summary>
        public bool EnableRedLaserFocus { get { return _enableRedLaserFocus; } set { _enableRedLaserFocus = value; } }
        
        ///<summary>
        /// Internal focus motor position.
        ///</summary>
        public int FocusPosition { get { return _focusPosition; } set { _focusPosition = value; } }
        public Double MinFocusLimit { get { return _focusLimits[0]; } }
        public Double MaxFocusLimit { get { return _focusLimits[1]; } }
        public int MinFocusPosition { get { return _stageLimits[0]; } }
        public int MaxFocusPosition { get { return _stageLimits[1]; } }

        ///<summary>
        /// Get the List of ConfigId's
        ///</summary>
        public List<ConfigId> ConfigIdList { get { return _configMgr.ConfigIds; } }

        ///<summary>
        /// Most recent Laser Radar Environment
        ///</summary>
        public TxnClrEnvironment MostRecentEnv { get { return _envValues; } }

        ///<summary> Most recent values from the external probes</summary>
        public TxnClrExtProbes MostRecentExtProbes { get { return this._extProbes; } }

        ///<summary>
        /// True if the humidity/temperature sensor is valid
        ///</summary>
        public bool HygroValid { get { return _hygroValid; } set { _hygroValid = value; } }

        /// <summary>
        /// Get/Set the Active focus (red/IR)
        /// </summary>
        public LaserType ActiveFocus
        {
            get
            {
                return _activeFocus;
            }
            set
            {
                _activeFocus = value;
                SetStageToActiveFocus();
            }
        }
        public int LaserIntensity
        {
            get
            {
                return _laserIntensity;
            }
            set
            {
                _laserIntensity = value;
            }
        }
        #endregion

        #region Control and Inspection Functions
        private void InitScannerInfo()
        {
            string[] values;
            char[] delimeters = new char[] { ',' };
            CfgGeneric config;

            config = _configMgr.GetConfigObj(ConfigType.StartupParameter);
            try
            {
                // The position is stored as "Range,Az,El". Any failure in this block resets both
                // the position and the focus limits to defaults.
                values = config["Scanner Parameters", "Position"].Split(delimeters);
                _position.Range = Double.Parse(values[0]);
                _position.Az = Double.Parse(values[1]);
                _position.El = Double.Parse(values[2]);
                values = config["Scanner Parameters", "FocusLimits"].Split(delimeters);
                _focusLimits[0] = Double.Parse(values[0]);
                _focusLimits[1] = Double.Parse(values[1]);

                _activeFocus = (LaserType)Int32.Parse(config["Laser Parameters", "LaserFocus"]);

            }
            catch
            {
                _position.Range = 2;
                _position.Az = 0;
                _position.El = 0;
                _focusLimits[0] = 2;
                _focusLimits[1] = 8;
            }

            config = _configMgr.GetConfigObj(ConfigType.MechDynParameter);
            // these try/catches are being kept separate so that when debugging, one can tell which value(s)
            // are failing to get read from the config
            try
            {
                _stageLimits[0] = Int32.Parse(config["Focus", "MinStage"]);
                _stageLimits[1] = Int32.Parse(config["Focus", "MaxStage"]);
                _irConstants[0] = Double.Parse(config["Focus", "IrFocusConst1"]);
                _irConstants[1] = Double.Parse(config["Focus", "IrFocusConst2"]);
                _irConstants[2] = Double.Parse(config["Focus", "IrFocusConst3"]);
                _redConstants[0] = Double.Parse(config["Focus", "RedFocusConst1"]);
                _redConstants[1] = Double.Parse(config["Focus", "RedFocusConst2"]);
                _redConstants[2] = Double.Parse(config["Focus", "RedFocusConst3"]);

                _maxAz = Double.Parse(config["Position", "MaxAz"]);
                _maxEl = Double.Parse(config["Position", "MaxEl"]);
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

            config = _configMgr.GetConfigObj(ConfigType.CabinetParameter);
            try
            {
                _laserIntensity = Int32.Parse(config["Infiber Laser", "Intensity"]);
                _intensityLimits[0] = Int32.Parse(config["Infiber Laser", "MinIntensity"]);
                _intensityLimits[1] = Int32.Parse(config["Infiber Laser", "MaxIntensity"]);
            }
            catch
            {
                _laserIntensity = 191;
                _intensityLimits[0] = 0;
                _intensityLimits[1] = 255;
            }
            config = _configMgr.GetConfigObj(ConfigType.CameraParameter);
            try
            {
                // If the camera model cannot be read, the default type set at declaration is kept.
                _cameraType = (Camera.CameraType)Int32.Parse(config["", "CameraModel"]);
            }
            catch
            {
            }
        }

        private void InitEnvironment()
        {
            _envValues.AirPressure = 1010;
            _envValues.FiberLaserCurrent = .9;
            _envValues.FiberLaserPD = 1.5;
            _envValues.Humidity = 35;
            _envValues.InclinationPitch = 0;
            _envValues.InclinationRoll = 0;
            _envValues.InnerOvenTEC = 1.25;
            _envValues.IRLaserCurrent = 1.5;
            _envValues.IRLaserPD = .5;
            _envValues.IRLaserTEC = 1.25;
            _envValues.OuterOvenTEC = 1.25;
            _envValues.TemperatureAir = 20;
            _envValues.TemperatureHead = 25;
            _envValues.TemperatureLOOven = 30;
            _envValues.TemperatureOuterOven = 34;

        }
        #endregion
        #endregion
        #region Scan Functions

        ///<summary>
        /// Scan with Metrology speed and density
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void ScanMetrology(int id, ClrCode code, TxnClrScan txn)
        {
            // The head is driven to the scan start first, so the scan is timed and reported from
            // there. The move returns at once, with nothing moved, when Range1 is not above zero.
            MoveLaserRadar(new AzElRange(txn.Az1, txn.El1, txn.Range1));

            double nominalScanRate = 0.5235987755982988;   // rad/sec
            int defaultSize = 100;

            AzElRange startPos = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange endPos = new AzElRange(txn.Az2, txn.El2, txn.Range2);
            // When the two azimuths are more than half a turn apart, a full turn is added to the
            // smaller one so the samples take the short way round. For example, start 3.0 and end
            // -3.0 become start 3.0 and end 3.28.
            if (Math.Abs(endPos.Az - startPos.Az) > Math.PI)
            {
                if ((endPos.Az - startPos.Az) > 0) startPos.Az += 2 * Math.PI;
                else endPos.Az += 2 * Math.PI;
            }

            // Distance between the points
            double totalDist = startPos.ToAsiPoint3D().Distance(endPos.ToAsiPoint3D());

            // When looking inside a fine target, we need at a minimum to have one data point
            int numPosSamples = (int)Math.Floor(totalDist / txn.Freq + 1);

            // angular diff between the vectors
            AsiVector3D v1 = new AsiVector3D(AsiPoint3D.Origin, startPos.ToAsiPoint3D());
            AsiVector3D v2 = new AsiVector3D(AsiPoint3D.Origin, endPos.ToAsiPoint3D());
            // This is the angle between the two line-of-sight directions, from the dot product. It
            // drives the move time, while the straight-line distance above drives the sample
            // count.
            double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, v1.Dot(v2) / (v1.Length() * v2.Length()))));

            // The scan time in ms is the angle divided by the nominal rate of 30 degrees per
            // second. For example, 0.5236 rad takes 1000 ms.
            int totalTime = (int)(angle / nominalScanRate * 1000);     // total time for the move, in ms

            int moveTime = (txn.TargetType == TargetType.DualBeamBackground) ? 500 : 200;

            // total time for the transaction, in ms
            int transactionTime = numPosSamples * moveTime + totalTime;

            // average sample time, in ms
            int averageSampleTime = transactionTime / numPosSamples;

            // some speed calcs here
            int backgroundSize = Math.Max(1, Math.Min(defaultSize, defaultSize / averageSampleTime));

            AzElRangeVectorQuality[] vecs = new AzElRangeVectorQuality[backgroundSize];


            int i;
            for (i = 0; i < numPosSamples; i++)
            {
                // check if we are suppose to stop
                if (_stopRequest)
                {
                    _stopRequest = false;
                    break;
                }
                // The vector array is reused as a batch buffer. Slot i % backgroundSize is
                // overwritten for each new sample, and the batch is sent once it is full.
                int currentVecIndex = i % backgroundSize;

                vecs[currentVecIndex] = new AzElRangeVectorQuality();

                vecs[currentVecIndex].Point.Az = startPos.Az + (endPos.Az - startPos.Az) * (((double)i + 1) / numPosSamples);
                vecs[currentVecIndex].Point.El = startPos.El + (endPos.El - startPos.El) * (((double)i + 1) / numPosSamples);
                vecs[currentVecIndex].Point.Range = startPos.Range + (endPos.Range - startPos.Range) * (((double)i + 1) / numPosSamples);
                // Quality rises from just above 100 up to exactly 101 on the last sample, so
                // consumers can see how far the scan has progressed.
                vecs[currentVecIndex].Quality = 100 + ((double)i + 1) / numPosSamples;

                vecs[currentVecIndex].Point2.Az = vecs[currentVecIndex].Point.Az;
                vecs[currentVecIndex].Point2.El = vecs[currentVecIndex].Point.El;
                // The background point lies one unit nearer than the surface point. Below range 1
                // it is placed at half the range instead, so it never reaches zero or goes
                // negative.
                vecs[currentVecIndex].Point2.Range = (vecs[currentVecIndex].Point.Range > 1) ? vecs[currentVecIndex].Point.Range - 1 : vecs[currentVecIndex].Point.Range/2;

                // A batch is sent when the buffer fills and again on the last sample. The last
                // batch can still hold stale entries from the previous batch in its higher slots.
                if ((i + 1) % backgroundSize == 0 || i + 1 == numPosSamples)
                {
                    if (OnScanUpdate != null) OnScanUpdate(this, new OnScanUpdateArgs(vecs));
                }

            }

            if (OnScanComplete != null) OnScanComplete(this, new OnScanCompleteArgs(id, code, txn));
        }

        public void ScanPseudoVision(int id, ClrCode code, TxnClrScan txn)
        {
            MoveLaserRadar(new AzElRange(txn.Az1, txn.El1, txn.Range1));

            double maxMSecTime = 0.2;    // ms
            // The scan rate is clamped to 0.001..60 degrees per second, expressed in radians. The
            // data rate is clamped to 0.001..1000 Hz.
            double scanRate = Math.Max(0.001 * 2 * Math.PI / 360, Math.Min(60 * 2 * Math.PI / 360, txn.ScanRate));  // rad/sec
            double dataRate = Math.Max(0.001, Math.Min(1000, txn.DataRate));    // Hz

            AzElRange startPos = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange endPos = new AzElRange(txn.Az2, txn.El2, txn.Range2);
            if (Math.Abs(endPos.Az - startPos.Az) > Math.PI)
            {
                if ((endPos.Az - startPos.Az) > 0) startPos.Az += 2 * Math.PI;
                else endPos.Az += 2 * Math.PI;
            }

            // angular diff between the vectors
            AsiVector3D v1 = new AsiVector3D(AsiPoint3D.Origin, startPos.ToAsiPoint3D());
            AsiVector3D v2 = new AsiVector3D(AsiPoint3D.Origin, endPos.ToAsiPoint3D());
            double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, v1.Dot(v2) / (v1.Length() * v2.Length()))));
            double totalTime = angle / scanRate;

            // all out the rate * distance + 1, for preallocated memory stuff
            int numPosSamples = (int)Math.Floor(dataRate * totalTime) + 1;

            // time between samples
            double spacing = totalTime / numPosSamples;

            // some speed calcs here
            int backgroundSize = Math.Max(1, Math.Min(100, (int)(maxMSecTime / spacing)));

            AzElRangeVectorQuality[] vecs = new AzElRangeVectorQuality[backgroundSize];

            int i;
            for (i = 0; i < numPosSamples; i++)
            {
                // check if we are suppose to stop
                if (_stopRequest)
                {
                    // The stop flag is cleared here, so the next command starts without a pending
                    // stop.
                    _stopRequest = false;
                    break;
                }
                int currentVecIndex = i % backgroundSize;

                vecs[currentVecIndex] = new AzElRangeVectorQuality();

                vecs[currentVecIndex].Point.Az = startPos.Az + (endPos.Az - startPos.Az) * (((double)i + 1) / numPosSamples);
                vecs[currentVecIndex].Point.El = startPos.El + (endPos.El - startPos.El) * (((double)i + 1) / numPosSamples);
                vecs[currentVecIndex].Point.Range = startPos.Range + (endPos.Range - startPos.Range) * (((double)i + 1) / numPosSamples);
                vecs[currentVecIndex].Quality = 100 + ((double)i + 1) / numPosSamples;

                // Background points are produced only for a spherical-background single-beam scan
                // of a sphere-mapping target. In every other case Point2 keeps its default value.
                if ((txn.ScanType == ScanDataModel.SingleBeamWithSphericalBackground) &&
					 txn.TargetType == TargetType.SphereMapping)
                {
                    vecs[currentVecIndex].Point2.Az = vecs[currentVecIndex].Point.Az;
                    vecs[currentVecIndex].Point2.El = vecs[currentVecIndex].Point.El;
                    vecs[currentVecIndex].Point2.Range = (vecs[currentVecIndex].Point.Range > 1) ? vecs[currentVecIndex].Point.Range - 1 : vecs[currentVecIndex].Point.Range / 2;
                }

                if ((i + 1) % backgroundSize == 0 || i + 1 == numPosSamples)
                {
                    // A final partial batch is trimmed to the samples actually written, so the
                    // event does not repeat points from the previous batch. This is safe only
                    // because it happens on the last iteration, after which the buffer is not used
                    // again.
                    if ((i + 1) % backgroundSize != 0)
                    {
                        Array.Resize(ref vecs, currentVecIndex + 1);
                    }
                    if (OnScanUpdate != null) OnScanUpdate(this, new OnScanUpdateArgs(vecs));
                }
            }

            if (OnScanComplete != null) OnScanComplete(this, new OnScanCompleteArgs(id, code, txn));
        }

        #endregion

        #region Measure Commands

        ///<summary>
        /// A measurement where a point is taken at the current location. Earlier point in the
        /// measurement are used to determine the general location of the measurement.
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureMirror(int id, ClrCode code, TxnClrMeasure txn)
        {
            // The target range is 0, so MoveLaserRadar returns without moving. The reported point
            // is therefore the current position.
            MoveLaserRadar(new AzElRange(0, -Math.PI / 2, 0));
            txn.Az1 = _position.Az;
            txn.El1 = _position.El;
            txn.Range1 =_position.Range;
            Random rn = new Random();
            // Quality is random in [50, 75).
            txn.Quality = rn.NextDouble() * 25 + 50;
            txn.Frequency = _sigProcessing.MixFreq;
            txn.RefArmMixFreq = _sigProcessing.RefMixFreq;
            txn.LO = _sigProcessing.LOSource;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));        
        }

        ///<summary>
        /// Perform an edge measurement where the two points serve as a directional hint.
        /// The actual measured point is tangent to the horizontal line specified by the 2 points
        /// parallel to the radius of the target.
        /// 
        /// Point2 is the target center.
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureEdge(int id, ClrCode code, TxnClrMeasure txn)
        {
            AzElRange point1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange point2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            // Vector to point 1
            AsiVector3D refVector = new AsiVector3D(AsiPoint3D.Origin, point1.ToAsiPoint3D());
            // Vector to point2
            AsiVector3D targetCenter = new AsiVector3D(AsiPoint3D.Origin, point2.ToAsiPoint3D());
            // Vector between the 2 first vectors
            AsiVector3D diffVector = refVector - targetCenter;

            // Vector in the direction diffVector, 
            AsiVector3D difUnit = diffVector.Unitize();
            // shifted to form a point parallel to the reference vector at a distance of radius
            AsiVector3D shiftedVector = refVector - difUnit * txn.Radius;

            // New difference.
            diffVector = refVector - shiftedVector;

            AsiVector3D cross1 = refVector.Cross(difUnit);
            AsiVector3D cross2 = difUnit.Cross(cross1);

            cross2.Unitize();

            // Put everything back into spherical coordinates
            AzElRange refPoint = new AzElRange(new AsiPoint3D(refVector.I, refVector.J, refVector.K));
            // Only the reference point and the shifted point are reported. The cross products
            // above do not feed into the result.
            AzElRange targetPoint = new AzElRange(new AsiPoint3D(shiftedVector.I, shiftedVector.J, shiftedVector.K));

            txn.Az1 = refPoint.Az;
            txn.El1 = refPoint.El;
            txn.Range1 = refPoint.Range;
            txn.Quality = 100;
            txn.Az2 = targetPoint.Az;
            txn.El2 = targetPoint.El;
            txn.Range2 = targetPoint.Range;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        ///<summary>
        /// Perform a measurement inside of a hole where the 2 points on either side of the aperature serve as a directional hint.
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureHole(int id, ClrCode code, TxnClrMeasure txn)
        {
            AzElRange point1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange point2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            // Vector to point 1
            AsiVector3D vec1 = new AsiVector3D(AsiPoint3D.Origin, point1.ToAsiPoint3D());
            // Vector to point2
            AsiVector3D vec2 = new AsiVector3D(AsiPoint3D.Origin, point2.ToAsiPoint3D());
            // Vector between the 2 first vectors
            AsiVector3D diffVector = vec1 - vec2;

            // Distance between the 2 points
            double dist = diffVector.Length();

            // Vector in the direction diffVector, 
            diffVector = diffVector.Unitize();
            // shifted to form a point symetric across vec1
            AsiVector3D orth = diffVector.PerpendicularVector();
            orth.Unitize();

            // Put everything back into spherical coordinates
            AzElRange point1End = new AzElRange(new AsiPoint3D(vec1.I, vec1.J, vec1.K));

            // The second result is point2 mirrored through point1: it is point1 moved the same
            // distance away from point2 again. For example, with point1 at x=5 and point2 at x=3,
            // the result is at x=7.
            vec2 = vec1 + diffVector * dist;
            AzElRange point2End = new AzElRange(new AsiPoint3D(vec2.I, vec2.J, vec2.K));

            txn.Az1 = point1End.Az;
            txn.El1 = point1End.El;
            txn.Range1 = point1End.Range;
            txn.Quality = 99;
            txn.Az2 = point2End.Az;
            txn.El2 = point2End.El;
            txn.Range2 = point2End.Range;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }


        ///<summary>
        /// Measures and leaves the laser at the given spot to complete the movement.
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureTrackTape(int id, ClrCode code, TxnClrMeasureTape txn)
        {
            double distance = 1;

            AzElRange point1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange point2 = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            // When the two ranges differ by more than 1, only point2 is reported, with quality 49,
            // so the tape shows up at the target. The method then raises OnMeasureComplete and
            // returns.
            if (Math.Abs(point1.Range - point2.Range) > 1)
            {
                // Right now we're going to stick the tapes where the target is.  This will give
                //  users a visual indicator at the beginning of the calibration process that we're
                //  not in the right place yet
                AzElRangeVectorQuality[] vecs = new AzElRangeVectorQuality[1];
                vecs[0] = new AzElRangeVectorQuality(point2, point2,49);
                if (OnScanUpdate != null) OnScanUpdate(this, new OnScanUpdateArgs(vecs));
                if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
                return; 
            }

            // A zero spacing or tolerance falls back to the default. Stacking is clamped to
            // 1..200.
            double maxTapeSpacing = txn.MaxSpacing == 0 ? .2 : txn.MaxSpacing;
            double tolerance = txn.Tolerance == 0 ? .001 : txn.Tolerance;
            int stacking = Math.Max(1, Math.Min(200, txn.Stacking));

            AsiVector3D diffVector = new AsiVector3D(point1.ToAsiPoint3D(), point2.ToAsiPoint3D());
            // This is the straight-line distance between the points, not an angle. It sets the
            // dwell time.
            double angle = diffVector.Length();

            AzElRange scanMid = new AzElRange((point2.Az + point1.Az) / 2, (point2.El + point1.El) / 2, (point2.Range + point1.Range) / 2);

            AsiVector3D scanHeight = new AsiVector3D(AsiPoint3D.Origin, scanMid.ToAsiPoint3D());
            // The cross product of the line of sight and the point-to-point direction gives a
            // sideways direction, and the tape steps across along it.
            AsiVector3D cross = scanHeight.Cross(diffVector);

            cross = cross.Unitize();
            AsiVector3D scanVector = cross * (maxTapeSpacing);
            AzElRange scanPoint = new AzElRange(new AsiPoint3D(scanVector.I, scanVector.J, scanVector.K));

            // The dwell per step, in ms, is ceil(length / tolerance) * stacking. For example,
            // length 0.05 with tolerance 0.001 and stacking 2 gives 100 ms.
            int scanCount = (int)Math.Ceiling(angle / tolerance);
            int scanTime = scanCount * stacking;

            // This is how many spacing steps fit in half of the unit distance. For example, with
            // spacing 0.2 it is floor(2.5) = 2.
            int holeThreshold = Math.Max(1, (int)Math.Floor(distance / 2 / maxTapeSpacing));

            int i = 0;
            int direction = 1;
            bool isRunning = true;
            while (isRunning)
            {
                // check if we are suppose to stop
                if (_stopRequest)
                {
                    _stopRequest = false;
                    break;
                }

                Thread.Sleep(scanTime);

                AzElRangeVectorQuality[] vec = new AzElRangeVectorQuality[1];
                vec[0] = new AzElRangeVectorQuality(scanMid, scanMid, 100);
                // The pattern steps outward from the midpoint by i * spacing. Once i passes
                // holeThreshold, it jumps to half the distance, resets i, and repeats in the
                // opposite direction. The loop ends after the second jump or on a stop.
                if (i++ > holeThreshold)
                {
                    AsiVector3D tempDist = cross * distance / 2;
                    AzElRange tempScanPoint = new AzElRange(new AsiPoint3D(tempDist.I, tempDist.J, tempDist.K));
                    vec[0].Point.Az += tempScanPoint.Az * direction;
                    vec[0].Point.El += tempScanPoint.El * direction;
                    vec[0].Point.Range += tempScanPoint.Range * direction;
                    // This is integer arithmetic, so the quality increment is a whole number. With
                    // holeThreshold 2 it is 0 or 1 added to 100.
                    vec[0].Quality += (i + ((-1 * direction + 1) / 2) * holeThreshold) / (2 * holeThreshold);
                    if (direction == 1) i = 1;
                    else isRunning = false;
                    direction = -1;
                }
                else
                {
                    vec[0].Point.Az += scanPoint.Az * i * direction;
                    vec[0].Point.El += scanPoint.El * i * direction;
                    vec[0].Point.Range += scanPoint.Range * i * direction;
                    vec[0].Quality += (i + ((-1 * direction + 1) / 2) * holeThreshold) / (2 * holeThreshold);
                }

                if (OnScanUpdate != null) OnScanUpdate(this, new OnScanUpdateArgs(vec));

            }

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        ///<summary>
        /// Mimics the intersection measurement.  The second point is placed one unit from the first point
        /// along the direction toward the second point.
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureSVIntersection(int id, ClrCode code, TxnClrMeasure txn)
        {
            AzElRange point1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            AzElRange pointEnd = new AzElRange(txn.Az2, txn.El2, txn.Range2);

            double point1ToPoint2Distance = point1.ToAsiPoint3D().Distance(pointEnd.ToAsiPoint3D());

			// Equality can happen when probing a sphere in spherical mode
			//  so there's nothing to look along.
			if (point1ToPoint2Distance == 0)
			{
				// For coincident points there is no direction to look along. A second point is
				// made on the same ray, one unit nearer, or at half range when the range is below
				// 1.
				pointEnd = new AzElRange(point1);
				pointEnd.Range = (pointEnd.Range < 1) ? (pointEnd.Range/2) : (pointEnd.Range - 1);
				
				point1ToPoint2Distance = point1.ToAsiPoint3D().Distance(pointEnd.ToAsiPoint3D());
			}

            AsiVector3D diffVector = new AsiVector3D(point1.ToAsiPoint3D(), pointEnd.ToAsiPoint3D());
            AsiVector3D unitVector = diffVector.ToUnitVector();

            AsiVector3D perpVector = unitVector.PerpendicularVector();

            // The reported second point is always exactly one unit from point1, toward the given
            // end point, whatever the input separation.
            AsiPoint3D pnt = new AsiPoint3D(point1.ToAsiPoint3D().X + unitVector.I, point1.ToAsiPoint3D().Y + unitVector.J, point1.ToAsiPoint3D().Z + unitVector.K);

            pointEnd = new AzElRange(pnt);

            txn.Az1 = point1.Az;
            txn.El1 = point1.El;
            txn.Range1 = point1.Range;
            txn.Quality = 100;
            txn.Az2 = pointEnd.Az;
            txn.El2 = pointEnd.El;
            txn.Range2 = pointEnd.Range;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }


        ///<summary>
        /// Measures Sphere SurfaceData
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureSurfaceData(int id, ClrCode code, TxnClrMeasure txn)
        {
            txn.Range1 = this.Position.Range;
            txn.Az1 = this.Position.Az;
            txn.El1 = this.Position.El;
            txn.LO = LocalOscSource.Ref;

            Random rn = new Random();
            txn.Quality = rn.NextDouble() * 25 + 50;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        ///<summary>
        /// Measures Sphere Enhanced SurfaceData
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureEnhancedSurfaceData(int id, ClrCode code, TxnClrMeasure txn)
        {
            AzElRange point1 = new AzElRange(txn.Az1, txn.El1, txn.Range1);
            double point1ToPoint2Distance = point1.ToAsiPoint3D().Distance(AsiPoint3D.Origin);

            // A point at the origin has no direction, so the transaction is echoed back unchanged
            // apart from the completion event.
            if (point1ToPoint2Distance == 0)
            {
                // Callback for measurements
                if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
                return;
            }
            AsiVector3D diffVector = new AsiVector3D(AsiPoint3D.Origin, point1.ToAsiPoint3D());
            diffVector.UnitizeThis();
            AsiVector3D perpVector = diffVector.PerpendicularVector();

            txn.Range1 = point1.Range;
            txn.Az1 = point1.Az;
            txn.El1 = point1.El;
            txn.Quality = 99;
            // The reference-fiber target reports the fiber local oscillator. Every other target
            // reports the reference local oscillator.
            txn.LO = txn.TargetType == TargetType.RefFiber ? LocalOscSource.Fiber : LocalOscSource.Ref;
            txn.Range2 = 0;
            txn.Az2 = 0;
            txn.El2 = 0;
            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        ///<summary>
        /// Measures a Tooling Ball type target
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureToolingBall(int id, ClrCode code, TxnClrMeasure txn)
        {
            // calculate if we are going to fail
            if (_simulatorOptions.ToolingBallFailRate == SimulatorOptions.ToolingBallFailureRate.Alternate)
            {
                // In alternate mode the flag flips on every call, so calls fail, succeed, fail and
                // so on, starting with a failure. The other modes reset it so only AlwaysFailure
                // fails.
                _lastTBFailed = !_lastTBFailed;
            }
            else
            {
                _lastTBFailed = false;
            }

            // decide if we are going to always fail, or if it failed last time
            if (_simulatorOptions.ToolingBallFailRate == SimulatorOptions.ToolingBallFailureRate.Always || _lastTBFailed)
            {
                txn.Az1 = Position.Az;
                txn.El1 = Position.El;
                txn.Range1 = Position.Range;
                txn.LO = LocalOscSource.Ref;
                txn.Quality = _simulatorOptions.ToolingBallFailCode;

                // The stop flag is cleared on the failure path as well, so a stop sent during this
                // call does not cancel the next command.
                _stopRequest = false; // make sure we don't continue this if we are not actually stopping

                // Callback for measurements
                if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
                return;
            }

            // The simulated dwell is up to 2 s, checked for a stop every 100 ms.
            for (int i = 0; i < 20; i++)
            {
                // check if we are suppose to stop
                Thread.Sleep(100);
                if (_stopRequest)
                {
                    break;
                }
            }

            txn.Az1 = Position.Az;
            txn.El1 = Position.El;
            txn.Range1 = Position.Range;
            txn.LO = LocalOscSource.Ref;
            Random rn = new Random();
            // A stopped measurement reports quality 5. A completed one reports a random value in
            // [50, 75).
            txn.Quality = _stopRequest ? 5 : rn.NextDouble() * 25 + 50;

            _stopRequest = false;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        /// <summary>Measures a user pattern Fast Metrology</summary>
        /// <param name="id">The identifier for this command</param>
        /// <param name="code">The code for this command</param>
        /// <param name="txn">The full measurement transaction</param>
        public void MeasureUserPatternMetrology(int id, ClrCode code, TxnClrMeasureUserPatternMetrology txn)
        {
			//Do a fake scan update here to simulate the data flow
			AzElRange[] positions = txn.Points;

			CfgGeneric cfg = _configMgr.GetConfigObj(ConfigType.FastMetrologyTarget);

			// The wait per point, in ms, is PointsPerSegment * Stacking plus LongSegmentTime
			// converted from seconds. For example, 10 * 2 + 0.030 s gives 50 ms.
			int waitTime = (txn.PointsPerSegment * txn.Stacking);
			double lastWaitTime = .030;
			Double.TryParse(cfg["FastMetrologyTarget", "LongSegmentTime"], out lastWaitTime);
			waitTime += (int)(lastWaitTime * 1000);

			foreach (AzElRange pos in positions)
			{
				// 10 ms is taken off each wait, never going below zero, to allow for event
				// handling time.
				Thread.Sleep(waitTime < 10 ? 0 : waitTime - 10);
				AzElRangeVectorQuality[] one = new AzElRangeVectorQuality[] 
				{ 
					new AzElRangeVectorQuality(pos, new AzElRange(), 65)
				};
				if (OnScanUpdate != null) OnScanUpdate(this, new OnScanUpdateArgs(one));
			}
			if (OnUserScanComplete != null) OnUserScanComplete(this, new OnUserScanCompleteArgs(id, code, txn));
        }

        ///<summary>
        /// Measures a Surface Patch like the enhanced tooling ball targets
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureSurfacePatch(int id, ClrCode code, TxnClrMeasure txn)
        {
            txn.Range1 = Position.Range;
            txn.Az1 = Position.Az;
            txn.El1 = Position.El;
            txn.Quality = 99;
            // The second point is 0.01 nearer along the same line of sight, like a surface patch
            // behind its first point.
            txn.Range2 = Position.Range - .01;
            txn.Az2 = Position.Az;
            txn.El2 = Position.El;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        ///<summary>
        /// Measures a Retro Reflector.
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureRetroReflector(int id, ClrCode code, TxnClrMeasureRetroReflector txn)
        {
            Thread.Sleep(900);
            txn.Az1 = Position.Az;
            txn.El1 = Position.El;
            txn.Range1 = Position.Range;
            txn.Quality = 99;
            txn.LO = (txn.TargetType == TargetType.RefFiber) ? LocalOscSource.Fiber : LocalOscSource.Ref;
            txn.Az2 = 0;
            txn.El2 = 0;
            txn.Range2 = 0;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        ///<summary>
        /// Measures a trihedral target
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>		
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureTrihedral(int id, ClrCode code, TxnClrMeasureTrihedral txn)
        {
            txn.Az = Position.Az;
            txn.El = Position.El;
            txn.Range = Position.Range;
            txn.Alpha = 0;
            txn.Beta = 0;
            txn.Gamma = 0;
            txn.Quality = 99;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }

        ///<summary>
        /// Generic target measurement
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void MeasureGenericTarget(int id, ClrCode code, TxnClrMeasure txn)
        {
            Thread.Sleep(900);

            txn.Az1 = Position.Az;
            txn.El1 = Position.El;
            txn.Range1 = Position.Range;
            txn.Quality = 99;
            txn.LO = (txn.TargetType == TargetType.RefFiber) ? LocalOscSource.Fiber : LocalOscSource.Ref;
            txn.Az2 = 0;
            txn.El2 = 0;
            txn.Range2 = 0;

            // Callback for measurements
            if (OnMeasureComplete != null) OnMeasureComplete(this, new OnMeasureCompleteArgs(id, code, txn));
        }
        #endregion

        #region Inspection Commands

        ///<summary>
        /// Completes a section cut immediately by raising the section cut complete event.
        ///</summary>
        ///<param name="id"> ID of this transaction</param>
        ///<param name="code"> Code of this transaction</param>
        ///<param name="txn"> The txn containing info regarding this transaction</param>
        public void ScanSectionCut(int id, ClrCode code, TxnClrSectionCut txn)
        {
            // The section cut does nothing but signal completion, synchronously on the caller's
            // thread.
            if (OnSectionCutComplete != null) OnSectionCutComplete(this, new OnSectionCutCompleteArgs(id, code, txn));
        } 
        #endregion
    }
}
