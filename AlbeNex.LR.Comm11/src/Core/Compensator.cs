/*
 * Applies and reverses corrections to scanner points (azimuth, elevation, range, quality) using
 * environment sensor readings, calibration values and configuration from the session's desktop and
 * firmware settings. OnConnect loads the sensor values and settings, then subscribes to
 * environment and settings change events; OnDisconnect unsubscribes and resets those values to
 * NaN. The values live in private properties reached by reflection through dictionaries keyed by
 * sensor name or settings path. Each update recomputes the ValidProperties bitmask, which decides
 * which compensations may run and which health codes the session carries. The public calculation
 * methods and the change handlers all take the same lock, so inputs cannot change partway through
 * a calculation.
 */
using Grpc.Net.Client;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlbeNex.LR.Comm11.Core
{
	internal class Compensator
	{
        /// <summary>
        /// Guards every input value, ValidProperties and ScannerModelParams; the public methods and
        /// the event handlers enter it before touching them.
        /// </summary>
        private readonly System.Threading.Lock _lock = new System.Threading.Lock();

        /// <summary>
        /// One bit per input that must hold a usable value before a compensation may run; Cur bits
        /// come from sensors, Cal and Cfg bits from settings. AllRange = (1 &lt;&lt; 20) - 1 =
        /// 0xFFFFF, so it covers bits 0 through 19, every flag declared above it, including
        /// CurIoaBottomTemp and CalIoaBottomTemp.
        /// </summary>
        [Flags]
		enum InputValues
		{
			None = 0,
			CurAirTemp = 1 << 0,
			CurAirPressure = 1 << 1,
			CurHumidity = 1 << 2,
			CurHeadTemp = 1 << 3,
			CurFiberTemp = 1 << 4,
			CurIoaBottomTemp = 1 << 5,
			CalAirTemp = 1 << 6,
			CalAirPressure = 1 << 7,
			CalHumidity = 1 << 8,
			CalHeadTemp = 1 << 9,
			CalFiberTemp = 1 << 10,
			CalIoaBottomTemp = 1 << 11,
			CfgMirrorOffset = 1 << 12,
			CfgIcsmFactor = 1 << 13,
			CfgHeadLength = 1 << 14,
			CfgHeadCte = 1 << 15,
			CfgPigtailFiberLength = 1 << 16,
			CfgIoaFiberLength = 1 << 17,
			CfgPigtailFiberCte = 1 << 18,
			CfgIoaFiberCte = 1 << 19,

			AllRange = (1 << 20) - 1,

			CfgElevHomeOffset = 1 << 20,

			CfgScannerModel = 1 << 21,

			AllScannerModel = CfgElevHomeOffset | CfgScannerModel,

			CalScannerHeadTemp = 1 << 22,

			AllScannerTempModel = CurHeadTemp | CurIoaBottomTemp | AllScannerModel | CalScannerHeadTemp,
		}
		/// <summary>
		/// Ties one environment sensor to three properties: the raw reading (EnvProp), the fallback
		/// value from firmware settings (FallbackProp) and the value actually used in calculations
		/// (CurProp). FallbackLocation is the settings path of the fallback, so a change to that
		/// path can re-evaluate this sensor.
		/// </summary>
		class SensorUpdateInfo
		{
			public SensorUpdateInfo(PropertyInfo curProp, PropertyInfo envProp, PropertyInfo fallbackProp, InputValues curFlag, string fallbackLocation)
			{
				CurProp = curProp;
				EnvProp = envProp;
				FallbackProp = fallbackProp;
				CurFlag = curFlag;
				FallbackLocation = fallbackLocation;
			}
			public PropertyInfo CurProp { get; }
			public PropertyInfo EnvProp { get; }
			public PropertyInfo FallbackProp { get; }
			/// <summary>
			/// Set by UpdateEnvValueWithFallback; UpdateHealthCodes raises
			/// CompensationUsingFallbackValue while any sensor has it true.
			/// </summary>
			public bool IsUsingFallback { get; set; }
			public InputValues CurFlag { get; }
			public string FallbackLocation { get; }
		}

		// CRITICAL: This is defined once, won't depend on space, and is used as a key in these dictionaries.
		readonly Dictionary<string, SensorUpdateInfo> _sensorUpdateDict = new Dictionary<string, SensorUpdateInfo>();

		// CRITICAL: This is defined once, won't depend on space, and is used as a key in these dictionaries.
		readonly Dictionary<string, PropertyInfo> _cfgUpdateDict = new Dictionary<string, PropertyInfo>();

        // CRITICAL: This is defined once, won't depend on space, and is used as a key in these dictionaries.
        readonly Dictionary<string, InputValues> _flagDict = new Dictionary<string, InputValues>();

		private Session Session { get; }
		private Environment Environment { get; }

		/// <summary>
		/// Maps each compensation to the flags that must all be present in ValidProperties;
		/// CanCompensateNoLock tests the whole mask, so one missing input disables that
		/// compensation.
		/// </summary>
		private static readonly Dictionary<Compensations, InputValues> CompensationRequirements = new Dictionary<Compensations, InputValues>
		{
			{ Compensations.RangeMirrorOffset, InputValues.CfgMirrorOffset},
			{ Compensations.RangeIcsmFactor, InputValues.CfgIcsmFactor},
			{ Compensations.RangeModel,
				InputValues.CurAirTemp | InputValues.CurAirPressure | InputValues.CurHumidity | InputValues.CurHeadTemp | InputValues.CurFiberTemp |
				InputValues.CalAirTemp | InputValues.CalAirPressure | InputValues.CalHumidity | InputValues.CalHeadTemp | InputValues.CalFiberTemp | InputValues.CalIoaBottomTemp |
				InputValues.CfgHeadLength | InputValues.CfgHeadCte | InputValues.CfgPigtailFiberLength | InputValues.CfgIoaFiberLength | InputValues.CfgPigtailFiberCte | InputValues.CfgIoaFiberCte
			},
			{ Compensations.ScannerAzElHomeOffset, InputValues.CfgElevHomeOffset},
			{ Compensations.ScannerModel, InputValues.CfgScannerModel},
			{ Compensations.ScannerTempModel, InputValues.CurHeadTemp | InputValues.CfgScannerModel | InputValues.CalScannerHeadTemp }
		};

        /// <summary>
        /// Bitmask of inputs that currently hold usable values; starts empty, so no compensation
        /// can run before settings and sensors have been loaded.
        /// </summary>
        private InputValues ValidProperties { get; set; } = InputValues.None;

        /// <summary>
        /// Recomputes each health code from the current ValidProperties, sensor fallback state and
        /// debug setting. Each branch both adds and removes its code, so calling this after any
        /// update keeps the codes in step with the state. Callers hold the lock.
        /// </summary>
        private void UpdateHealthCodes()
		{
			// In the range correction range are valid
		    if ((ValidProperties & InputValues.AllRange) == InputValues.AllRange)
		    {
                Session.RemoveHealthCode(ToolkitHealthCode.CompensationRangeModelNotAvailable);
            }
		    else
		    {
                Session.AddHealthCode(ToolkitHealthCode.CompensationRangeModelNotAvailable);
            }
		    
            // If any environment sensors are currently using fallback values....
		    if (_sensorUpdateDict.Any(s => s.Value.IsUsingFallback == true))
		    {
                Session.AddHealthCode(ToolkitHealthCode.CompensationUsingFallbackValue);
            }
		    else
		    {
                Session.RemoveHealthCode(ToolkitHealthCode.CompensationUsingFallbackValue);
            }

		    // this is used for a goodness check for the scanner model.  The elevation home offset and the scanner
		    // model static parameters must be set
		    if ((ValidProperties & InputValues.AllScannerModel) == InputValues.AllScannerModel)
		    {
                Session.RemoveHealthCode(ToolkitHealthCode.CompensationScannerModelNotAvailable);
            }
		    else
		    {
                Session.AddHealthCode(ToolkitHealthCode.CompensationScannerModelNotAvailable);
            }
            
            // This is used for a goodness check for scanner temperature model.  The head temp sensors must be valid
            // and the scanner model static parameters set.
		    if ((ValidProperties & InputValues.AllScannerTempModel) == InputValues.AllScannerTempModel)
		    {
                Session.RemoveHealthCode(ToolkitHealthCode.CompensationScannerModelTemperatureNotAvailable);
            }
		    else
		    {
                Session.AddHealthCode(ToolkitHealthCode.CompensationScannerModelTemperatureNotAvailable);
            }

		    // if compensations are disabled we need to add a health code so we can see the platform is not compensating
		    if (CfgDebugCompensationsDisabled == Compensations.None)
		    {
                Session.RemoveHealthCode(ToolkitHealthCode.CompensationDebugFlagsInEffect);
            }
		    else
		    {
                Session.AddHealthCode(ToolkitHealthCode.CompensationDebugFlagsInEffect);
            }
		}

        /// <summary>
        /// Picks the value a sensor's CurProp holds. A finite, nonzero reading wins; otherwise a
        /// fallback that is not NaN and not zero is used and IsUsingFallback is set; otherwise
        /// CurProp becomes NaN and the sensor's flag is cleared. Example: reading 0 and fallback 20
        /// gives CurProp 20 with IsUsingFallback true; reading NaN and fallback NaN gives NaN and
        /// clears the flag.
        /// </summary>
        private void UpdateEnvValueWithFallback(SensorUpdateInfo info)
		{
		    var envVal = GetCompProp(info.EnvProp);
		    if(double.IsFinite(envVal) && envVal != 0)
		    {
		        SetCompProp(info.CurProp, envVal);
		        info.IsUsingFallback = false;
		        ValidProperties |= info.CurFlag;
		        return;
		    }
		    
            var fallbackVal = GetCompProp(info.FallbackProp);
		    if(!double.IsNaN(fallbackVal) && fallbackVal != 0)
		    {
		        SetCompProp(info.CurProp, fallbackVal);
		        info.IsUsingFallback = true;
		        ValidProperties |= info.CurFlag;
		        return;
		    }
            
            SetCompProp(info.CurProp, double.NaN);
		    info.IsUsingFallback = false;
		    
            ValidProperties &= ~info.CurFlag;
        }

		private void DebugDumpSensorState(string context)
        {
        }

        #region ICompensator properties

        /// <summary>
        /// Compensator truth variable
        /// </summary>
        public bool CanCompensateRangeModel
        {
            get
            {
                lock (_lock)
                {
                    // All three range steps must be able to run for this to be true; each one is
                    // checked against ValidProperties under the lock.
                    return CanCompensateNoLock(Compensations.RangeMirrorOffset) &&
                           CanCompensateNoLock(Compensations.RangeIcsmFactor) &&
                           CanCompensateNoLock(Compensations.RangeModel);
                }
            }
        }

        /// <summary>
        /// Returns the elevation correction that Compensate adds, the negated configured home
        /// offset, or 0 when the offset setting is not valid; the debug disable setting is not
        /// consulted here.
        /// </summary>
        public double GetElHomeOffsetCompensationRad()
        {
            lock (_lock)
            {
                return !CanCompensateNoLock(Compensations.ScannerAzElHomeOffset) ? 0 : -CfgElevHomeOffset;
            }
        }

        /// <summary>
        /// Must be called with the lock held. For RangeModel the current IOA bottom temperature is
        /// added to the requirements only when its calibration value is finite and nonzero,
        /// matching the choice in CalcRangeAdjustmentFactors. Example: CalIoaBottomTemp 0 leaves
        /// CurIoaBottomTemp out of the check, while 25 makes it required.
        /// </summary>
        bool CanCompensateNoLock(Compensations comp)
        {
            var reqs = CompensationRequirements[comp];
            // The range model reads the current IOA bottom temperature only when its calibration value is set.
            if (comp == Compensations.RangeModel && double.IsFinite(CalIoaBottomTemp) && CalIoaBottomTemp != 0)
                reqs |= InputValues.CurIoaBottomTemp;
            return (reqs & ValidProperties) == reqs;
        }

        #endregion

        #region Current compensation values

        /// <summary>
        /// Values used in calculations, filled from Env or Fallback by UpdateEnvValueWithFallback;
        /// NaN when neither is usable.
        /// </summary>
        private double CurAirTemp { get; set; }

        private double CurAirPressure { get; set; }

        private double CurHumidity { get; set; }

        private double CurHeadTemp { get; set; }

        private double CurFiberTemp { get; set; }

        private double CurIoaBottomTemp { get; set; }

        #endregion

        #region Environment variables
        
        /// <summary>
        /// Latest raw readings from the environment, written by OnEnvironmentValueChanged and
        /// InitializeEnvSensorValues.
        /// </summary>
        private double EnvAirTemp { get; set; }

        private double EnvAirPressure { get; set; }

        private double EnvHumidity { get; set; }

        private double EnvHeadTemp { get; set; }

        private double EnvFiberTemp { get; set; }

        private double EnvIoaBottomTemp { get; set; }
        
        #endregion

        #region Fallback sensor variables

        /// <summary>
        /// Fallback readings from firmware settings; a value of zero is treated as unset.
        /// </summary>
        private double FallbackAirTemp { get; set; }
        
        private double FallbackAirPressure { get; set; }

        private double FallbackHumidity { get; set; }

        private double FallbackHeadTemp { get; set; }
        
        private double FallbackFiberTemp { get; set; }

        private double FallbackIoaBottomTemp { get; set; }
        
        #endregion

        #region Range calibration values

        /// <summary>
        /// Conditions recorded at range calibration, read from desktop settings; the range model
        /// compares them with the current values.
        /// </summary>
        private double CalAirTemp { get; set; }

        private double CalAirPressure { get; set; }

        private double CalHumidity { get; set; }

        private double CalHeadTemp { get; set; }

        private double CalFiberTemp { get; set; }
        
        private double CalIoaBottomTemp { get; set; }
        #endregion

        #region Debugging Settings
        
        /// <summary>
        /// Bitmask of compensations turned off through desktop settings; every entry point removes
        /// these bits from the requested compensations.
        /// </summary>
        private Compensations CfgDebugCompensationsDisabled { get; set; }
        #endregion

        #region Range compensation configuration

        private double CfgMirrorOffset { get; set; }

        private double CfgIcsmFactor { get; set; }

        private double CfgHeadLength { get; set; }

        private double CfgHeadCte { get; set; }

        private double CfgPigtailFiberLength { get; set; }

        private double CfgIoaFiberLength { get; set; }
        
        private double CfgPigtailFiberCte { get; set; }
        
        private double CfgIoaFiberCte { get; set; }
        #endregion

        #region Focus count configuration
        /// <summary>
        /// Start as NaN so FocusCountsToUncompensatedRangeNoLock uses the library defaults until
        /// all three constants have been read.
        /// </summary>
        private double CfgFocusA { get; set; } = double.NaN;

        private double CfgFocusB { get; set; } = double.NaN;

        private double CfgFocusC { get; set; } = double.NaN;
        #endregion



        #region Scanner Model configuration

        /// <summary>
        /// Holds the scanner model parameters; SetCompProp writes settings into this instance when
        /// a property is declared on ScannerModel.
        /// </summary>
        public ScannerModel ScannerModelParams { get; } = new ScannerModel();
        
        private double CfgElevHomeOffset { get; set; }
        
        #endregion

        /// <summary>
        /// Builds the reflection lookup tables only; the values themselves are loaded later by
        /// OnConnect. GetPropInfo throws if a named property is missing, so renaming one of the
        /// private properties breaks construction.
        /// </summary>
        public Compensator(Session session)
        {
            Session = session;
            Environment = session.Environment;
            InitializeEnvSensorUpdateDict();
            InitializeConfigUpdateDict();
        }

        /// <summary>
        /// Counts OnConnect calls since the last OnDisconnect; any value other than 1 after
        /// incrementing means the calls were not paired, which is only logged.
        /// </summary>
        private int _debugConnectionCount = 0;

        public void OnConnect()
        {
            lock(_lock)
            {
                _debugConnectionCount++;
                if(_debugConnectionCount != 1)
                {
                    LogManager.GetLogger().Warn($"Compensator OnConnect/OnDisconnect Pairing Mismatch. Inside OnConnect and _debugConnectionCount == {_debugConnectionCount}");
                }
            
                // Sensors are loaded before settings, and InitializeConfigValues re-runs the
                // fallback choice for every sensor once the fallback values are known.
                InitializeEnvSensorValues();
                InitializeConfigValues();
                UpdateHealthCodes();  
            }
                    
            // Subscribing after the initial load means change events only arrive once the values
            // are populated.
            Environment.OnEnvironmentValueChanged += OnEnvironmentValueChanged;

			Session.DesktopSettings.ConfigEntryChanged += OnConfigEntryValueChanged;
			Session.FirmwareSettings.ConfigEntryChanged += OnConfigEntryValueChanged;
		}
		
		public void OnDisconnect()
        {
            // Unsubscribing first keeps a late event from refilling values after the reset below.
            Environment.OnEnvironmentValueChanged -= OnEnvironmentValueChanged;
            Session.DesktopSettings.ConfigEntryChanged -= OnConfigEntryValueChanged;
			Session.FirmwareSettings.ConfigEntryChanged -= OnConfigEntryValueChanged;
            lock(_lock)
            {
                _debugConnectionCount = 0;
                // Env readings are cleared first, while fallbacks are still set; ResetCfgValues
                // then clears the fallbacks and re-evaluates, so the current values end as NaN.
                ResetEnvValues();
                ResetCfgValues();
            }
        }

        /// <summary>
        /// Corrects one point in place. Range goes through (range * scaleIcsm + offset) * scaleIor,
        /// the scanner model then adjusts the whole vector, and the az/el offsets are added last.
        /// Example: range 10, scaleIcsm 1.0001, offset -0.002 and scaleIor 1.00001 give (10.001 -
        /// 0.002) * 1.00001 = 9.99909999.
        /// </summary>
        public void Compensate(ref AzElRangeQuality pt)
        {
            lock (_lock)
            {

                // Requests every compensation except those disabled in the debug setting; each
                // Calc method still checks that its inputs are valid.
                var comps = Compensations.All & ~CfgDebugCompensationsDisabled;

                CalcRangeAdjustmentFactors(comps, out var scaleIcsm, out var offset, out var scaleIor);
                CalcAzElAdjustmentFactors(comps, out var offsetAz, out var offsetEl, out var doScannerModel, out var dTemperature);
                CalcQualityAdjustmentFactors(comps, out var scaleQ, out var offsetQ);

                // Az, El and the scaled range are packed into one array because the scanner model
                // reads and writes all three together.
                var shortCalc = new[] { pt.Az, pt.El, (pt.Range * scaleIcsm + offset) * scaleIor };
                if (doScannerModel)
                {
                    ScannerModelParams.Compensate(dTemperature, shortCalc);
                }

                pt = new AzElRangeQuality(
                    shortCalc[0] + offsetAz, 
                    shortCalc[1] + offsetEl, 
                    shortCalc[2],
                    pt.Quality * scaleQ + offsetQ);
            }
        }

        /// <summary>
        /// Takes the lock so the focus constants cannot change during the conversion.
        /// </summary>
        public double FocusCountsToUncompensatedRange(int focusCounts)
        {
	        lock (_lock)
	        {
		        return FocusCountsToUncompensatedRangeNoLock(focusCounts);
	        }
        }
		
		/// <summary>
		/// Corrects points from curIndex to the end of the list, replacing each one with a new
		/// ScanPoint that keeps the same Index and Velocity. The factors are computed once for the
		/// whole batch, so every point uses the same inputs.
		/// </summary>
		public void Compensate(List<ScanPoint> pts, int curIndex, Compensations compensations = Compensations.All,
            bool onlyTrajectoryPoints = true)
        {
            lock (_lock)
            {
                //Off by default
                compensations &= ~CfgDebugCompensationsDisabled;

                CalcRangeAdjustmentFactors(compensations, out var scaleIcsm, out var offset, out var scaleIor);
                CalcAzElAdjustmentFactors(compensations, out var offsetAz, out var offsetEl, out var doScannerModel, out var dTemperature);
                CalcQualityAdjustmentFactors(compensations, out var scaleQ, out var offsetQ);

                // Points whose Index is below minIndex are left as they are; with the default,
                // points with Index 0 or lower are skipped.
                var minIndex = onlyTrajectoryPoints ? 1 : -1; // this could be parameterized
                for (int i = curIndex; i < pts.Count; i++)
                {
                    var index = pts[i].Index;
                    if (index >= minIndex)
                    {
                        var shortCalc = new[] { pts[i].Az, pts[i].El, (pts[i].Range * scaleIcsm + offset) * scaleIor };
                        if (doScannerModel)
                        {
                            ScannerModelParams.Compensate(dTemperature, shortCalc);
                        }
                        pts[i] = new ScanPoint(
                            shortCalc[0] + offsetAz,
                            shortCalc[1] + offsetEl,
                            shortCalc[2],
                            pts[i].Quality * scaleQ + offsetQ,
                            index,
                            pts[i].Velocity);
                    }
                }
            }
        }

        /// <summary>
        /// Uncompensate a single point passed in from the UI. A new point is returned with the same type as the incoming point
        /// that has been uncompensated.
        /// </summary>
        /// <param name="aer">Incoming AzElRange vector</param>
        /// <param name="currentLocation">Values used where the incoming vector is not finite</param>
        /// <remarks>
        /// This method was developed to take a RelativeAzElRange or PolarOffset from the UI and bring it into the location frame.
        /// </remarks>
        /// <returns>Returns uncompensated AzElRange vector</returns>
        public AzElRange UncompensatePoint(AzElRange aer, AzElRange currentLocation)
        {
            // The inverse of Compensate for positions: the az/el offsets are subtracted first and
            // the scanner model inverse is applied after, reversing the order Compensate uses;
            // range scaling is not undone.
            lock (_lock)
            {
                //Off by default
                var compensations = Compensations.All & ~CfgDebugCompensationsDisabled;

                // Get the compensation offsets applied to positional data
                CalcAzElAdjustmentFactors(compensations,
                                          out var offsetAz, 
                                          out var offsetEl, 
                                          out var doScannerModel, 
                                          out var dTemperature);

                // Use fallback in cases where aer has infinity values
                var v = currentLocation.Values;
                // Non-finite components are filled from currentLocation so the scanner model
                // always receives a complete vector; the final return puts the original non-finite
                // values back.
                v[0] = double.IsFinite(aer.Az) ? aer.Az : v[0];
                v[1] = double.IsFinite(aer.El) ? aer.El : v[1];
                v[2] = double.IsFinite(aer.Range) ? aer.Range : v[2];

                var shortCalc = new[] { v[0] - offsetAz, v[1] - offsetEl, v[2] };

                if (doScannerModel)
                {
                    ScannerModelParams.UnCompensate(dTemperature, shortCalc);
                }

                // if infinity - return input
                return new AzElRange(
                    double.IsFinite(aer.Az) ? shortCalc[0] : aer.Az,
                    double.IsFinite(aer.El) ? shortCalc[1] : aer.El,
                    double.IsFinite(aer.Range) ? shortCalc[2] : aer.Range);
            }
        }

        /// <summary>
        /// Uncompensates a TrajectoryRequest that was specified in the UI within a platform.
        /// </summary>
        /// <param name="trajectory">The TrajectoryRequest being modified.</param>
        /// <param name="currentLocation">Values used where a point is not finite</param>
        /// <remarks>
        /// Modifies the points in the TrajectoryRequest. Assumes trajectory was created in the UI
        /// </remarks>
        public void UncompensateTrajectory(TrajectoryRequest trajectory, AzElRange currentLocation)
        {
            // Points are changed in place; a null point list is left untouched.
            lock (_lock)
            {
                if (trajectory.Points == null)
                    return;

                //Off by default
                var compensations = Compensations.All & ~CfgDebugCompensationsDisabled;

                CalcAzElAdjustmentFactors(compensations,
                                          out var offsetAz, 
                                          out var offsetEl, 
                                          out var doScannerModel, 
                                          out var dTemperature);

                // v is shared across the whole loop, so a non-finite component takes the last
                // finite value seen in an earlier point, or currentLocation's value if there is
                // none yet. Example: if point 1 has Range 12 and point 2 has an infinite Range,
                // point 2 is computed with 12 but keeps its infinite Range.
                var v = currentLocation.Values;
                foreach (var p in trajectory.Points)
                {
                    // Use fallback in cases where p has infinity values
                    v[0] = double.IsFinite(p.Az) ? p.Az : v[0];
                    v[1] = double.IsFinite(p.El) ? p.El : v[1];
                    v[2] = double.IsFinite(p.Range) ? p.Range : v[2];

                    var shortCalc = new[] { v[0] - offsetAz, v[1] - offsetEl, v[2] };
                    
                    if (doScannerModel)
                    {
                        ScannerModelParams.UnCompensate(dTemperature, shortCalc);
                    }

                    // Only finite input components are overwritten; non-finite ones stay
                    // unchanged.
                    p.Az = double.IsFinite(p.Az) ? shortCalc[0] : p.Az;
                    p.El = double.IsFinite(p.El) ? shortCalc[1] : p.El;
                    p.Range = double.IsFinite(p.Range) ? shortCalc[2] : p.Range;
                }
            }
        }

        /// <summary>
        /// Delegates to the scanner model under the lock so the change cannot overlap a running
        /// compensation.
        /// </summary>
        public void ActivateMcm(ScannerModelMcmDelta deltas)
        {
            lock (_lock)
            {
                ScannerModelParams.ActivateMcm(deltas);
            }
        }

        public void DeactivateMcm()
        {
            lock (_lock)
            {
                ScannerModelParams.DeactivateMcm();
            }
        }

        /// <summary>
        /// Produces the az/el offsets and decides whether the scanner model runs. The elevation
        /// offset is the negated home offset when that compensation is enabled and valid. The
        /// temperature delta CurHeadTemp - Tc is set only when both ScannerModel and
        /// ScannerTempModel are enabled and valid, otherwise it stays 0.
        /// </summary>
        private void CalcAzElAdjustmentFactors(Compensations compensations, out double offsetAz, out double offsetEl,
            out bool doComp, out double dTemperature)
        {
            offsetAz = 0;
            offsetEl = 0;
            doComp = false;
            dTemperature = 0;

            if (compensations.IsSet(Compensations.ScannerAzElHomeOffset) && CanCompensateNoLock(Compensations.ScannerAzElHomeOffset))
            {
                offsetEl += - CfgElevHomeOffset;
                offsetAz += 0.0;              
            }
            
            if (compensations.IsSet(Compensations.ScannerModel) && CanCompensateNoLock(Compensations.ScannerModel))
            {
                doComp = true;

                if (compensations.IsSet(Compensations.ScannerTempModel) && CanCompensateNoLock(Compensations.ScannerTempModel))
                {
                    dTemperature = CurHeadTemp - ScannerModelParams.Tc;
                }
            }
        }


        /// <summary>
        /// Produces the range scale and offset. Mirror offset and the Icsm factor each apply on
        /// their own; the range model adds thermal expansion of head and fibers, a head
        /// refractive-index term and an air refractive-index scale. Each delta is calibration minus
        /// current, so conditions equal to calibration contribute nothing.
        /// </summary>
        private void CalcRangeAdjustmentFactors(Compensations compensations, out double scaleIcsm, out double offset, out double scaleIor)
        {
            scaleIcsm = 1.0;        // To be applied to original Icsm linking range and count
            offset = 0;             // one offset to be applied to icsm range
            scaleIor = 1.0;         // to be applied to icsm range

            if (compensations.IsSet(Compensations.RangeMirrorOffset) && CanCompensateNoLock(Compensations.RangeMirrorOffset))
            {
                offset += -CfgMirrorOffset;
            }

            if (compensations.IsSet(Compensations.RangeIcsmFactor) && CanCompensateNoLock(Compensations.RangeIcsmFactor))
            {
                scaleIcsm = CfgIcsmFactor;
            }

            if (compensations.IsSet(Compensations.RangeModel) && CanCompensateNoLock(Compensations.RangeModel))
            {
                //   ----  Compute a range offset due to thermal expansion ----
                //

                //  Compute temperature deltas
                //
                var dTempHead = CalHeadTemp - CurHeadTemp;
                // Uses the IOA bottom sensor only when its calibration value is set, otherwise
                // reuses the head delta; CanCompensateNoLock applies the same condition.
                var dTempFiberBottom = double.IsFinite(CalIoaBottomTemp) && CalIoaBottomTemp != 0
                    ? CalIoaBottomTemp - CurIoaBottomTemp
                    : CalHeadTemp - CurHeadTemp;

                var dTempFiber = CalFiberTemp - CurFiberTemp;

                //  Compute thermal expansion
                //
                offset += CfgHeadCte * dTempHead * CfgHeadLength;
                // Each term is expansion coefficient times temperature change times length.
                // Example: coefficient 1e-5, delta 2 and length 0.5 add 1e-5 to the offset.
                offset += CfgIoaFiberCte * dTempFiberBottom * CfgIoaFiberLength;
                offset += CfgPigtailFiberCte * dTempFiber * CfgPigtailFiberLength;


                //  Compute IOR changes
                //
                var iorHeadCal = IorFunc(CalHeadTemp, CalAirPressure, CalHumidity);
                var iorHeadCurrent = IorFunc(CurHeadTemp, CurAirPressure, CurHumidity);
                // A head index ratio of 1 adds nothing; otherwise the head length is scaled by the
                // ratio minus 1.
                offset += (iorHeadCal / iorHeadCurrent - 1.0) * CfgHeadLength;

                //  ----  Scale range difference ----
                //

                //  Compute average IOR at calibration temp, pressure and humidity
                //
                var iorCal = IorFunc(CalAirTemp, CalAirPressure, CalHumidity);
                var iorCurrent = IorFunc(CurAirTemp, CurAirPressure, CurHumidity);
                // Equal calibration and current air conditions give a scale of exactly 1.
                scaleIor = iorCal / iorCurrent;
            }
        }

        /// <summary>
        /// Negative counts and int.MaxValue give NaN. The configured constants are used only when
        /// all three are finite; otherwise Range's default constants apply.
        /// </summary>
        private double FocusCountsToUncompensatedRangeNoLock(int focusCounts)
        {
	        if (focusCounts < 0 || focusCounts == int.MaxValue)
		        return double.NaN;
	        // If any settings are unset, use the current default in Range.
	        if (double.IsFinite(CfgFocusA) && double.IsFinite(CfgFocusB) && double.IsFinite(CfgFocusC))
	        {
		        return Geom11.Range.CntToRg(focusCounts, CfgFocusA, CfgFocusB, CfgFocusC);
	        }
	        return Geom11.Range.CntToRg(focusCounts, Geom11.Range.DefaultFocusConstants);
        }

        /// <summary>
        /// Leaves quality unchanged: scale 1 and offset 0 whatever compensations are requested.
        /// </summary>
        private void CalcQualityAdjustmentFactors(Compensations compensations, out double scaleQ, out double offsetQ)
        {
            scaleQ = 1.0;
            offsetQ = 0.0;
        }

        /// <summary>
        /// Refractive index as a function of temperature, pressure and humidity; with pressure and
        /// humidity both 0 it returns exactly 1. Only ratios of two results are used, so a shared
        /// scale error cancels.
        /// </summary>
        private static double IorFunc(double temp, double pres, double hum)
        {
            return 2.84368E-9 * pres * ((1.0 + pres * (9.6516947E-7 - 9.939663E-9 * temp)) / (1.0001566 + 0.00366984 * temp)) -
                    1.089E-9 * hum * Math.Exp(0.057627 * temp + 1.02448) + 1;
        }

        #region Environment variable handling

        /// <summary>
        /// Keys that are not one of the six sensors are ignored. The raw value is stored first,
        /// then the used value and health codes are recomputed from it.
        /// </summary>
        private void OnEnvironmentValueChanged(object sender, Common11.Utils.KeyValueEventArgs<string, double> e)
        {
            lock(_lock)
            {
                if(!_sensorUpdateDict.TryGetValue(e.Key, out var info))
                {
                    return;
                }

                SetCompProp(info.EnvProp, e.Value);
                UpdateEnvValueWithFallback(info);
                UpdateHealthCodes();
            }            
            DebugDumpSensorState($"OnEnvironmentValueChanged({e.Key})");
        }

        /// <summary>
        /// The dictionary keys are the environment sensor names, and each FallbackLocation matches
        /// a key added in InitializeConfigUpdateDict, so fallback changes can find their sensor.
        /// </summary>
        private void InitializeEnvSensorUpdateDict()
        {
            var typ = this.GetType();

            _sensorUpdateDict["Temperature"]         = new SensorUpdateInfo(GetPropInfo(typ, "CurAirTemp"), GetPropInfo(typ, "EnvAirTemp"), GetPropInfo(typ, "FallbackAirTemp"), InputValues.CurAirTemp, "FirmwareSettings/Sensor Descriptions/Temperature/Fallback Value");
            _sensorUpdateDict["Pressure"]            = new SensorUpdateInfo(GetPropInfo(typ, "CurAirPressure"), GetPropInfo(typ, "EnvAirPressure"), GetPropInfo(typ, "FallbackAirPressure"), InputValues.CurAirPressure, "FirmwareSettings/Sensor Descriptions/Pressure/Fallback Value");
            _sensorUpdateDict["Humidity"]            = new SensorUpdateInfo(GetPropInfo(typ, "CurHumidity"), GetPropInfo(typ, "EnvHumidity"), GetPropInfo(typ, "FallbackHumidity"), InputValues.CurHumidity, "FirmwareSettings/Sensor Descriptions/Humidity/Fallback Value");
            _sensorUpdateDict["Head"]                = new SensorUpdateInfo(GetPropInfo(typ, "CurHeadTemp"), GetPropInfo(typ, "EnvHeadTemp"), GetPropInfo(typ, "FallbackHeadTemp"), InputValues.CurHeadTemp, "FirmwareSettings/Sensor Descriptions/Head/Fallback Value");
            _sensorUpdateDict["Fiber Temperature"]   = new SensorUpdateInfo(GetPropInfo(typ, "CurFiberTemp"), GetPropInfo(typ, "EnvFiberTemp"), GetPropInfo(typ, "FallbackFiberTemp"), InputValues.CurFiberTemp, "FirmwareSettings/Sensor Descriptions/Fiber Temperature/Fallback Value");
            _sensorUpdateDict["IOA Bottom"]          = new SensorUpdateInfo(GetPropInfo(typ, "CurIoaBottomTemp"), GetPropInfo(typ, "EnvIoaBottomTemp"), GetPropInfo(typ, "FallbackIoaBottomTemp"), InputValues.CurIoaBottomTemp, "FirmwareSettings/Sensor Descriptions/IOA Bottom/Fallback Value");
        }

        /// <summary>
        /// Reads each sensor's current value from the environment and applies the same update path
        /// as a change event.
        /// </summary>
        private void InitializeEnvSensorValues()
        {
            foreach (var kv in _sensorUpdateDict)
            {
                var current = Environment.GetCurrentSensorValue(kv.Key);
                lock (_lock)
                {
                    SetCompProp(kv.Value.EnvProp, current);
                    UpdateEnvValueWithFallback(kv.Value);
                    UpdateHealthCodes();
                }
            }
            DebugDumpSensorState("InitializeEnvSensorValues");
        }

        /// <summary>
        /// Clearing the raw reading lets UpdateEnvValueWithFallback fall back to the configured
        /// fallback or NaN.
        /// </summary>
        private void ResetEnvValues()
        {
            lock(_lock)
            {
                foreach (var v in _sensorUpdateDict.Values)
                {
                    SetCompProp(v.EnvProp, double.NaN);
                    UpdateEnvValueWithFallback(v);
                }
            }
        }

        #endregion

        #region Config variable handling

        /// <summary>
        /// Maps settings paths to the properties they set (_cfgUpdateDict) and to the validity
        /// flags they control (_flagDict). Paths with no flag entry, such as the focus constants,
        /// fallbacks and most scanner model parameters, update values without touching
        /// ValidProperties.
        /// </summary>
        private void InitializeConfigUpdateDict()
        {
            var typ = this.GetType();

            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Calibration Temperature"] = GetPropInfo(typ, "CalAirTemp");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Calibration Pressure"] = GetPropInfo(typ, "CalAirPressure");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Calibration Humidity"] = GetPropInfo(typ, "CalHumidity");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Calibration Head Temperature"] = GetPropInfo(typ, "CalHeadTemp");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Calibration Fiber Temperature"] = GetPropInfo(typ, "CalFiberTemp");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Calibration IOA Bottom Temperature"] = GetPropInfo(typ, "CalIoaBottomTemp");

            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Mirror Offset"] = GetPropInfo(typ, "CfgMirrorOffset");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/LRM Scale Factor"] = GetPropInfo(typ, "CfgIcsmFactor");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Head Length"] = GetPropInfo(typ, "CfgHeadLength");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Head Thermal Expansion"] = GetPropInfo(typ, "CfgHeadCte");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Pigtail Fiber Length"] = GetPropInfo(typ, "CfgPigtailFiberLength");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/IOA Fiber Length"] = GetPropInfo(typ, "CfgIoaFiberLength");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/Pigtail Fiber Thermal Expansion"] = GetPropInfo(typ, "CfgPigtailFiberCte");
            _cfgUpdateDict["DesktopSettings/Compensation/Range Model/IOA Fiber Thermal Expansion"] = GetPropInfo(typ, "CfgIoaFiberCte");

            _cfgUpdateDict["DesktopSettings/Compensation/Scanner Model/Elevation Home Offset"] = GetPropInfo(typ, "CfgElevHomeOffset");

            _cfgUpdateDict["FirmwareSettings/Focus Constants/A"] = GetPropInfo(typ, "CfgFocusA");
            _cfgUpdateDict["FirmwareSettings/Focus Constants/B"] = GetPropInfo(typ, "CfgFocusB");
            _cfgUpdateDict["FirmwareSettings/Focus Constants/C"] = GetPropInfo(typ, "CfgFocusC");

            _cfgUpdateDict["FirmwareSettings/Sensor Descriptions/Temperature/Fallback Value"] = GetPropInfo(typ, "FallbackAirTemp");
            _cfgUpdateDict["FirmwareSettings/Sensor Descriptions/Pressure/Fallback Value"] = GetPropInfo(typ, "FallbackAirPressure");
            _cfgUpdateDict["FirmwareSettings/Sensor Descriptions/Humidity/Fallback Value"] = GetPropInfo(typ, "FallbackHumidity");
            _cfgUpdateDict["FirmwareSettings/Sensor Descriptions/Head/Fallback Value"] = GetPropInfo(typ, "FallbackHeadTemp");
            _cfgUpdateDict["FirmwareSettings/Sensor Descriptions/Fiber Temperature/Fallback Value"] = GetPropInfo(typ, "FallbackFiberTemp");
            _cfgUpdateDict["FirmwareSettings/Sensor Descriptions/IOA Bottom/Fallback Value"] = GetPropInfo(typ, "FallbackIoaBottomTemp");

            // Every ScannerModel property marked with ScannerModelParamAttribute becomes a
            // settings path under Scanner Model. Example: a property named K_Minus maps to the
            // path ending in K-.
            foreach(var param in typeof(ScannerModel)
                    .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(p => p.GetCustomAttribute<ScannerModelParamAttribute>() != null))
            {
                var path = param.Name;
                // Property names can't have -  or + in them so we need to remove and replace
                if (path.EndsWith("_Minus"))
                {
                    path = path.Replace("_Minus", "-");
                }
                else if (path.EndsWith("_Plus"))
                {
                    path = path.Replace("_Plus", "+");
                }
                _cfgUpdateDict["DesktopSettings/Compensation/Scanner Model/" + path] =
                    GetPropInfo(typeof(ScannerModel), param.Name);
            }


            _flagDict["DesktopSettings/Compensation/Range Model/Calibration Temperature"] = InputValues.CalAirTemp;
            _flagDict["DesktopSettings/Compensation/Range Model/Calibration Pressure"] = InputValues.CalAirPressure;
            _flagDict["DesktopSettings/Compensation/Range Model/Calibration Humidity"] = InputValues.CalHumidity;
            _flagDict["DesktopSettings/Compensation/Range Model/Calibration Head Temperature"] = InputValues.CalHeadTemp;
            _flagDict["DesktopSettings/Compensation/Range Model/Calibration Fiber Temperature"] = InputValues.CalFiberTemp;
            _flagDict["DesktopSettings/Compensation/Range Model/Calibration IOA Bottom Temperature"] = InputValues.CalIoaBottomTemp;

            _flagDict["DesktopSettings/Compensation/Range Model/Mirror Offset"] = InputValues.CfgMirrorOffset;
            _flagDict["DesktopSettings/Compensation/Range Model/LRM Scale Factor"] = InputValues.CfgIcsmFactor;
            _flagDict["DesktopSettings/Compensation/Range Model/Head Length"] = InputValues.CfgHeadLength;
            _flagDict["DesktopSettings/Compensation/Range Model/Head Thermal Expansion"] = InputValues.CfgHeadCte;
            _flagDict["DesktopSettings/Compensation/Range Model/Pigtail Fiber Length"] = InputValues.CfgPigtailFiberLength;
            _flagDict["DesktopSettings/Compensation/Range Model/IOA Fiber Length"] = InputValues.CfgIoaFiberLength;
            _flagDict["DesktopSettings/Compensation/Range Model/Pigtail Fiber Thermal Expansion"] = InputValues.CfgPigtailFiberCte;
            _flagDict["DesktopSettings/Compensation/Range Model/IOA Fiber Thermal Expansion"] = InputValues.CfgIoaFiberCte;

            _flagDict["DesktopSettings/Compensation/Scanner Model/Elevation Home Offset"] = InputValues.CfgElevHomeOffset;
            // Among scanner model parameters only Tc and A1 gate compensations: Tc sets the
            // scanner head temperature flag and A1 stands for the whole scanner model.
            _flagDict["DesktopSettings/Compensation/Scanner Model/Tc"] = InputValues.CalScannerHeadTemp;
            _flagDict["DesktopSettings/Compensation/Scanner Model/A1"] = InputValues.CfgScannerModel;
        }

		/// <summary>
		/// Reads every mapped setting and stores it with its validity flag, then re-runs the
		/// fallback choice for every sensor and refreshes the health codes. Settings are read
		/// outside the lock and only stored under it.
		/// </summary>
		private void InitializeConfigValues()
		{
			lock (_lock)
			{
                CfgDebugCompensationsDisabled = (Compensations)Session.DesktopSettings.Root.GetValue<int>("DesktopSettings/Compensation/Disabled Compensations", 0);
            }

			foreach (var kv in _cfgUpdateDict)
			{
				try
				{
					// Desktop keys are read from the desktop settings and all others from the
					// firmware settings; a missing settings object gives NaN, an unset desktop key
					// gives 0.0 and an unset firmware key gives NaN.
					var cfgVal = (kv.Key.StartsWith("DesktopSettings")) ?
						Session.DesktopSettings?.Root.GetValue(kv.Key, 0.0) ?? double.NaN :
						Session.FirmwareSettings?.Root.GetValue(kv.Key, double.NaN) ?? double.NaN;

					// For Tc and the fallback values a zero is stored as NaN, so that zero cannot
					// count as a real value.
					if (cfgVal == 0)
					{
						if (kv.Key == "DesktopSettings/Compensation/Scanner Model/Tc" || kv.Key.Contains("Fallback"))
						{
							cfgVal = double.NaN;
                        }
                    }

					lock (_lock)
					{
						SetCompProp(kv.Value, cfgVal);
						UpdateValidPropertyFlag(kv.Key, cfgVal);
					}
				}
				catch (Exception)
				{
                    // A setting that fails to read or store only loses its validity flag; the loop
                    // goes on with the remaining settings.
                    UpdateValidPropertyFlag(kv.Key, double.NaN);
				}
			}
			

            lock (_lock)
            {
                //update fallback and then update health codes                
                foreach(var s in _sensorUpdateDict)
                {
                    UpdateEnvValueWithFallback(s.Value);
                }                

                UpdateHealthCodes();
			}
			DebugDumpSensorState("InitializeConfigValues");
        }

        /// <summary>
        /// Handles a change to a single setting path. The disabled-compensations path is parsed as
        /// an int bitmask; other paths are looked up in _cfgUpdateDict and ignored if absent.
        /// Unlike the initial load, an unset value here reads as 0.0 from either settings source.
        /// </summary>
        private void OnConfigEntryValueChanged(object sender, ConfigEntryChangedEventArgs e)
        {
            lock(_lock)
            {
                if(e.Path == "DesktopSettings/Compensation/Disabled Compensations")
                {
                    CfgDebugCompensationsDisabled = (Compensations)Session.DesktopSettings.Root.GetValue<int>("DesktopSettings/Compensation/Disabled Compensations", 0);
                }
                else
                {
                    if(!_cfgUpdateDict.TryGetValue(e.Path, out var prop))
                    {
                        return;
                    }

                    var val = e.Path.StartsWith("DesktopSettings") ? 
                        Session.DesktopSettings.Root.GetValue(e.Path, 0.0) : 
                        Session.FirmwareSettings.Root.GetValue(e.Path, 0.0);

                    SetCompProp(prop, val);
                    UpdateValidPropertyFlag(e.Path, val);
                }

                // Only sensors whose fallback lives at the changed path are re-evaluated, because
                // the changed value can only affect those sensors.
                var toUpdate = _sensorUpdateDict.Values.Where(i => i.FallbackLocation == e.Path);
                foreach (var v in toUpdate)
                {
                    UpdateEnvValueWithFallback(v);
                }

                UpdateHealthCodes();
                DebugDumpSensorState("OnConfigEntryValueChanged");
            }
        }

        /// <summary>
        /// Sets every mapped setting to NaN and clears its flag, then recomputes the sensors, so
        /// any sensor whose raw reading was already cleared ends up NaN.
        /// </summary>
        private void ResetCfgValues()
        {
            lock(_lock)
            {
                CfgDebugCompensationsDisabled = Compensations.None;

                foreach (var v in _cfgUpdateDict)
                {
                    SetCompProp(v.Value, double.NaN);
                    UpdateValidPropertyFlag(v.Key, double.NaN);
                }

                foreach (var v in _sensorUpdateDict.Values)
                {
                    UpdateEnvValueWithFallback(v);
                }
				
				UpdateHealthCodes();
				DebugDumpSensorState("ResetCfgValues");
			}
        }

        /// <summary>
        /// Sets or clears the flag mapped to a settings path from the value; paths without a flag
        /// are ignored. NaN clears the flag and any other value sets it, except that zero clears it
        /// for Tc and the fallback values. Example: Mirror Offset 0 sets its flag, a fallback of 0
        /// clears nothing here because fallbacks have no flag entry.
        /// </summary>
        private void UpdateValidPropertyFlag(string key, double val)
        {
            if (!_flagDict.TryGetValue(key, out var f))
            {
                return;
            }

			// Treat a zero value as a valid value, but not the right one.
			if (val == 0)
			{
				if (key == "DesktopSettings/Compensation/Scanner Model/Tc" ||
					key.Contains("Fallback"))
				{
					// Caveat: For the scanner temp model, zero is a valid value
					// from the config file, but is not intended and should be treated as
					// NaN.
					// Caveat: Also, each of the sensors fallbacks requires a value.
					// Zero is not an intended value here, so treat it as invalid.
					val = double.NaN;
				}
			}

			if (Double.IsNaN(val))
            {
                ValidProperties &= ~f;
            }
            else
            {
                ValidProperties |= f;
            }
        }

		/// <summary>
		/// Writes to ScannerModelParams when the property belongs to ScannerModel, otherwise to
		/// this instance; this lets one dictionary hold properties from both types.
		/// </summary>
		private void SetCompProp(PropertyInfo p, double v)
		{
			if (p.DeclaringType == typeof(ScannerModel))
			{
				p.SetValue(ScannerModelParams, v);
			}
			else
			{
				p.SetValue(this, v);
			}
		}

		/// <summary>
		/// A null property value reads as NaN; otherwise the boxed value is cast to double, so the
		/// mapped properties must be of type double.
		/// </summary>
		private double GetCompProp(PropertyInfo p)
		{
			var val = (p.DeclaringType == typeof(ScannerModel)) ?
				p.GetValue(ScannerModelParams) :
				p.GetValue(this);

			return (val == null) ? double.NaN : (double)val;
		}

		/// <summary>
		/// Searches public and non-public instance properties; throws ArgumentException when the
		/// name is missing.
		/// </summary>
		private static PropertyInfo GetPropInfo(Type typ, string name)
        {
            return typ.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) ??
                   throw new ArgumentException(name + " property does not exist. Programmer failure.");
        }

        #endregion

		/// <summary>
		/// Writes the given string to the log at Info level.
		/// </summary>
		internal static void me(string str)
		{
			LogManager.GetLogger().Info(str);
		}
	}
}
