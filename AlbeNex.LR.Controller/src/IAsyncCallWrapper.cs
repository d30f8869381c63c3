/*
 * Declares the asynchronous command surface a controller uses to drive the scanner: positioning,
 * focus, many kinds of measurement, configuration, diagnostics and raw JSON. It also declares the
 * states flip-test results report and a three-level notification severity. Nearly every call takes
 * an optional per-call timeout and an optional ILRLock, both null by default, so a caller can pass
 * neither, either or both by name. A settable Timeout property sits alongside those per-call
 * values. Results come back as tasks wrapping measurement, config or status types from the
 * referenced libraries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller
{
	/// <summary>
	/// The main states are numbered 0 to 11 in the order they are listed, and Unknown sits at -1
	/// outside that range. Several names below share a value, so comparisons treat, for example,
	/// Init and Initializing as equal.
	/// </summary>
	internal enum FlipTestResultsState
	{
		Disconnected = 0,
		Initializing = 1,
		Idle = 2,
		MovingToTarget = 3,
		MeasuringFront = 4,
		MovingBack = 5,
		MeasuringBack = 6,
		MovingToStart = 7,
		GettingElHomeOffset = 8,
		SettingElHomeOffset = 9,
		Finished = 10,
		Stopping = 11,

		// The names the generation-6 flip test uses for the same states; Unknown is the state of
		// results made without one.
		Unknown = -1,
		/// <summary>
		/// Each alias has the same underlying number as its target. A switch therefore cannot list
		/// both as separate case labels, and ToString on such a value may print either name.
		/// </summary>
		Init = Initializing,
		MovingToBack = MovingBack,
		GetElHome = GettingElHomeOffset,
		SetElHome = SettingElHomeOffset,
		/// <summary>
		/// Success and Completed both map to Finished (10), so a result that reports success cannot
		/// be told apart from one that merely completed by its state value alone.
		/// </summary>
		Success = Finished,
		Completed = Finished,
	}

	/// <summary>
	/// Severity is ordered by value, so Severe (2) compares greater than Warning (1), which
	/// compares greater than Info (0).
	/// </summary>
	internal enum GeneralNotificationLevel
	{
		Info = 0,
		Warning = 1,
		Severe = 2
	}

    /// <summary>
    /// When a call goes through this interface, C# takes optional parameter defaults from these
    /// declarations, whatever defaults an implementing class declares.
    /// </summary>
    internal interface IAsyncCallWrapper
    {
		System.TimeSpan Timeout { get; set; }

		Task<AzElRange> GetPositionAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<AzElRange> SetPositionAsync(AzElRange aer, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task MoveToAsync(double rAz, double rEl, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<int> GetFocusStageAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// Returns three unnamed ints as Item1 to Item3; nothing in this declaration fixes their
        /// meaning or order.
        /// </summary>
        Task<Tuple<int, int, int>> GetFocusStageLimitsAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<int> SetFocusStageAsync(int focusValue, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<int> SetActiveFocusAsync(LaserType laserType, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<LaserType> GetActiveFocusAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		/// <summary>
		/// compensated defaults to true and comes after lockLR, so a caller turning it off must
		/// either fill in timeout and lockLR or name the argument.
		/// </summary>
		Task<AzElRangeQuality> MeasureToolingBallAsync(double radius, TimeSpan? timeout = null, ILRLock lockLR = null, bool compensated = true);

        Task<Tuple<AzElRangeQuality, AzElRangeQuality>> MeasureToolingBallExAsync(double radius, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<AzElRangeQuality> MeasureToolingBallFindFocusAsync(double radius, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<AzElRangeQuality> MeasureSurfaceAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ITxnClrMeasure> MeasureSurfaceFullDataAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ITxnClrMeasure> MeasureSurfaceOtherLOFullDataAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<AzElRangeQuality> MeasureSurfaceFindFocusAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// qualityThreshold defaults to 0.0 and sits before timeout, so a positional call that
        /// passes a timeout must also supply the threshold.
        /// </summary>
        Task<AzElRangeVectorQuality> MeasureSurfacePointEnhancedAsync(AzElRange nominalLocation, double boxDimension, int stacking, int numPoints, double qualityThreshold = 0.0, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<AzElRangeQuality> MeasureEdgeSearchAsync(AzElRange start, AzElRange end, double tolerance, double clearanceZone, int stacking, int maxIterations, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<AzElRangeQuality> MeasureRetroReflectorAsync(double radius, bool isSpherical, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ITxnClrMeasure> MeasureMirrorAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<AzElRangeVectorQuality> MeasurePVIAsync(AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<FrameQuality> MeasureTrihedralAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ITxnClrScannerInfo> GetScannerInfoAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task SetAmplifierAsync(AxisType axis, bool on, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ITxnClrEnvironment> GetEnvironmentAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<double[]> GetFocusLimitsAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<double[]> SetFocusLimitsAsync(double min, double max, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<int> GetRedLaserIntensityAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		Task SetRedLaserIntensityAsync(int intensity, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task EnableRedLaserFocusAsync(bool enable, TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<AzElRange> AutoFocusAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<double> GetCameraFocusAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task SetCameraFocusAsync(double cameraFocus, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task SetCameraAutoFocusEnabledAsync(bool enabled, TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// The getter returns three strings, and the setter below takes goalDeviation,
        /// inToleranceIterations and maxIterations, also as strings rather than numbers.
        /// </summary>
        Task<Tuple<string, string, string>> GetLinearizationSettingsAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task SetLinearizationSettingsAsync(string goalDeviation, string inToleranceIterations, string maxIterations, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task HomeScannerAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ITxnClrSigProc> GetSigProcAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ITxnClrSigProc> SetSigProcAsync(ITxnClrSigProc sigProc, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ICfgGeneric> GetConfigAsync(ConfigType type, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task SetConfigAsync(ICfgGeneric cfg, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<List<ConfigType>> GetConfigIDsAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// Overloads the earlier MeasurePVIAsync but makes rQualityThreshold required. A call with
        /// only vec, box dimension, stacking and point count binds to the first overload, while a
        /// double as the fifth argument selects this one, since a double does not convert to
        /// TimeSpan?.
        /// </summary>
        Task<AzElRangeVectorQuality> MeasurePVIAsync(AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts, double rQualityThreshold, TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// Returns the fitted point with a double in Item2; the Ex variant adds a second
        /// AzElRangeQuality ahead of that double.
        /// </summary>
        Task<Tuple<AzElRangeQuality, double>> MeasureSphereFitAsync(AzElRange nomCenterPoint, double radius, int stacking = 0, double qualityThreshold = 0.0, TimeSpan? timeout = null, ILRLock lockLR = null, bool compensated = true);

        Task<Tuple<AzElRangeQuality, AzElRangeQuality, double>> MeasureSphereFitExAsync(AzElRange nomCenterPoint, double radius, int stacking = 0, double qualityThreshold = 0.0, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task SetHygroClipOverrideAsync(double temperature, double humidity, TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// Unlike most members, the reference-arm calls take no timeout parameter, only the
        /// optional lock.
        /// </summary>
        Task<AzElRangeQuality> MeasureReferenceArmAsync(ILRLock lockLR = null);

        Task<List<AzElRangeQuality>> MeasureReferenceArmGroupAsync(int count, ILRLock lockLR = null);

        Task HomeAxisAsync(AxisType axis, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<uint> ReadHeadSeparationAsync(AxisType axis, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task LoadAngleCalibrationParameterFileAsync(string parameterFile, TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// Both vision-scan overloads report through an IProgress&lt;ActionData&gt;, take no
        /// ILRLock, and default stacking to 4.
        /// </summary>
        Task MeasureVisionScanAsync(IEnumerable<AzElRange> points, double pointSpacing, IProgress<ActionData> progress, TimeSpan? timeout = null, int stacking = 4);

		/// <summary>
		/// Each segment pairs its own points with its own double, where the other overload applies
		/// one pointSpacing to the whole list. qualityThreshold defaults to 50.0 here, unlike the
		/// 0.0 default on the measurement calls above.
		/// </summary>
		Task MeasureVisionScanAsync(IEnumerable<Tuple<IEnumerable<AzElRange>, double>> segments, IProgress<ActionData> progress, TimeSpan? timeout = null, int stacking = 4, double qualityThreshold = 50.0);

        Task<string> SendJsonAsync(string json, IProgress<string> progress, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ISelfTestResults> SelfTestAsync(TimeSpan? timeout = null, ILRLock lockLR = null);

		Task<IFlipTestResults> FlipTestAsync(AzElRange target, double radius, bool isMatte, TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// which defaults to SystemFan.All; the setter below takes both the fan selection and the
        /// desired status as SystemFan values.
        /// </summary>
        Task<ITxnClrFanStatus> GetFanStatusAsync(SystemFan which = SystemFan.All, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<ITxnClrFanStatus> SetFanStatusAsync(SystemFan which, SystemFan desiredStatus, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<JsonCommand> SendMCMDBCommandAsync(JsonCommand command, TimeSpan? timeout = null, ILRLock lockLR = null);

        Task<string> SendCameraJsonAsync(string json, TimeSpan? timeout = null, ILRLock lockLR = null);

		/// <summary>
		/// sampleSize is unsigned and defaults to 0, and the result pairs one AzElRangeQuality with
		/// a list of them.
		/// </summary>
		Task<Tuple<AzElRangeQuality,List<AzElRangeQuality>>> MeasureToolingBallDefocusAsync(AzElRange loc, double rangeOffset, uint sampleSize = 0, TimeSpan? timeout = null, ILRLock lockLR = null);
    }
}
