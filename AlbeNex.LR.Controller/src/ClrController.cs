using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller.ConfigChecker;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using System.IO;
using System.Linq;


namespace AlbeNex.LR.Controller
{
	/// <summary>
	/// Every command returns an int rather than its result. Results arrive later through the
	/// matching event declared below, for example GetPosition through OnPosition and
	/// MeasureTrihedral through OnMeasuredTrihedral. A subscriber must therefore be attached before
	/// the command is sent, or the reply can be missed.
	/// </summary>
	internal interface IClrController
	{
		//Comm Events
		event EventHandler<ClrEventArgsTxn<ITxn>> OnClrTransaction;
		/// <summary>
		/// Focus limits, position, chart, scan and other replies each have their own typed event.
		/// OnClrTransaction is the untyped channel that carries any ITxn.
		/// </summary>
		event EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>> OnFocusLimits;
		event EventHandler<ClrEventArgsTxn<ITxnClrPosition>> OnPosition;
		event EventHandler<ClrEventArgsTxn<ITxnClrChart>> OnUpdateChart;
		event EventHandler<ClrEventArgsTxn<ITxnClrScanData>> OnScanData;
        event EventHandler<ClrEventArgsTxn<ITxnClrStareScanData>> OnStareScanData;
        event EventHandler<ClrEventArgsTxn<ITxnClrDopplerAccelerationStreamData>> OnDopplerAccelerationStreamData;
		/// <summary>
		/// Scan completion and group boundaries carry only ClrEventArgs and no transaction payload.
		/// Listeners must rely on the data events that fired before them.
		/// </summary>
		event EventHandler<ClrEventArgs> OnScanDone;
		event EventHandler<ClrEventArgs> OnGroupStart;
		event EventHandler<ClrEventArgs> OnGroupDone;
		event EventHandler<ClrEventArgsTxn<ITxnClrLinearization>> OnLinearizationUpdate;
		/// <summary>
		/// Both events carry ITxnClrLinearization. OnLinearizationUpdate is paired with the
		/// in-progress form and OnLinearization with the final result, in the same way as
		/// OnGenerateSRUpdate and OnGenerateSR.
		/// </summary>
		event EventHandler<ClrEventArgsTxn<ITxnClrLinearization>> OnLinearization;
		event EventHandler<ClrEventArgs> OnHomed;
        event EventHandler<ClrEventArgsTxn<ITxnClrHome>> OnHome;
		event EventHandler<ClrEventArgs> OnShutdownComplete;
		event EventHandler<ClrEventArgsTxn<ITxnLaserIntensity>> OnRedLaserIntensity;
		event EventHandler<ClrEventArgsTxn<ITxnClrEnableRedLaserFocus>> OnEnableRedLaserFocus;
        [Obsolete("This measurement target no longer supported, so this event is never fired")]
	    event EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>> OnSectionCutDone;
        [Obsolete("This measurement target no longer supported, so this event is never fired")]
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasureUserPatternMetrology>> OnUserPatternMetrologyDone;
        [Obsolete("This measurement target no longer supported, so this event is never fired")]
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>> OnTrackTapeDone;
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredToolingBall;
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>> OnMeasuredTrihedral;
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredMirror;
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredReferenceArm;
		event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredStare;
		event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredEdge;
		event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredEdgeSearch;
        [Obsolete("This measurement target no longer supported, so this event is never fired")]
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredHole;
		event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredPVI;
		event EventHandler<ClrEventArgsTxn<ITxnClrMeasureRetroReflector>> OnMeasuredRetroreflector;
		event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredSVIntersection;
		event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredSurface;
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasureDopplerAcceleration>> OnMeasuredDopperAcceleration;
        event EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>> OnEnvironment;
		event EventHandler<ClrEventArgsTxn<ITxnClrExtProbes>> OnExtProbes;
		event EventHandler<ClrEventArgs> OnStop;
		event EventHandler<ClrEventArgsTxn<ITxnClrCameraFocus>> OnCameraFocus;
		event EventHandler<ClrEventArgsTxn<ITxnClrCameraZoom>> OnCameraZoom;
		event EventHandler<ClrEventArgsTxn<ITxnClrCameraZoomFactor>> OnCameraZoomFactor;
        event EventHandler<ClrEventArgsTxn<ITxnClrCameraAutoFocus>> OnCameraAutoFocusEnable;
		event EventHandler<ClrEventArgsTxn<ITxnClrScannerInfo>> OnScannerInfo;
		event EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>> OnActiveFocus;
		event EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>> OnFocusStage;
		event EventHandler<ClrEventArgsTxn<ITxnVersion>> OnVersion;
		/// <summary>
		/// SNR updates use their own SNREventArgs rather than a transaction wrapper, so handlers
		/// cannot treat them as a transaction.
		/// </summary>
		event EventHandler<SNREventArgs> OnSNRUpdate;
        event EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> OnGenerateSRUpdate;
        event EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> OnGenerateSR;
        event EventHandler<ClrEventArgs> OnAFWarningUpdate;
        event EventHandler<ClrEventArgsTxn<ITxnClrMotionControlVersion>> OnMotionControlVersion;
        event EventHandler<ClrEventArgs> OnAFLimitsWarningUpdate;

	    /// <summary>
	    /// Listeners receive messages raised through IClrControllerInternal.FireGeneralNotification
	    /// as well as any the controller raises itself.
	    /// </summary>
	    event EventHandler<GeneralNotificationArgs> OnGeneralNotification;
        //Discoverable distance targets
        ITargetCatalog TargetCatalog { get; }

		// Controller functionality
	    //Focus functions
		int SetPosition(double rRange, double rAz, double rEl);
	    /// <summary>
	    /// Most commands come in pairs, and the second overload adds an ILRLock. When changing one
	    /// overload, keep the other in step so callers holding a lock see the same behaviour as
	    /// callers who do not.
	    /// </summary>
	    int SetPosition(double rRange, double rAz, double rEl, ILRLock lockLR);
	    int MoveIncrement(double rDeltaAz, double rDeltaEl);
	    int MoveIncrement(double rDeltaAz, double rDeltaEl, ILRLock lockLR);
	    int MoveTo(double rAz, double rEl);
	    int MoveTo(double rAz, double rEl, ILRLock lockLR);
		int MoveTo(double rAz, double rEl, double rSpeed);
		int MoveTo(double rAz, double rEl, double rSpeed, ILRLock lockLR);
		int GetPosition();
		int GetPosition(ILRLock lockLR);
        int SetActiveFocus(LaserType lt);
        int SetActiveFocus(LaserType lt, ILRLock lockLR);
	    int GetActiveFocus();
	    int GetActiveFocus(ILRLock lockLR);
		int GetFocusStage();
		int GetFocusStage(ILRLock lockLR);
		/// <summary>
		/// The focus stage takes an integer step value. Camera focus and zoom, by contrast, take
		/// doubles.
		/// </summary>
		int SetFocusStage(int focusValue);
		int SetFocusStage(int focusValue, ILRLock lockLR);
		int AutoFocus();
		int AutoFocus(ILRLock lockLR);
		/// <summary>
		/// The minimum should not exceed the maximum. Nothing in this contract reorders the two
		/// values.
		/// </summary>
		int SetFocusLimits(double rMinLimit, double rMaxLimit);
		int SetFocusLimits(double rMinLimit, double rMaxLimit, ILRLock lockLR);
		int GetFocusLimits();
		int GetFocusLimits(ILRLock lockLR);
	    int GetCameraFocus();
        int GetCameraFocus(ILRLock lockLR);
        int SetCameraFocus(double rCameraFocus);
        int SetCameraFocus(double rCameraFocus, ILRLock lockLR);
        int GetCameraZoom();
        int GetCameraZoom(ILRLock lockLR);
        int SetCameraZoom(double rCameraZoom);
        int SetCameraZoom(double rCameraZoom, ILRLock lockLR);
        int SetCameraZoomFactor(double rCameraFactor);
        int SetCameraZoomFactor(double rCameraFactor, ILRLock lockLR);
        int SetCameraAutoFocusEnable(bool bEnable);
        int SetCameraAutoFocusEnable(bool bEnable, ILRLock lockLR);

		// Gorup functions
		int StartGroup();
		int StartGroup(ILRLock lockLR);
		int EndGroup();
		int EndGroup(ILRLock lockLR);

        //Laser Intensity functions
        int GetRedLaserIntensity();
        int GetRedLaserIntensity(ILRLock lockLR);
        /// <summary>
        /// Intensity is set as an int. The value read back arrives through OnRedLaserIntensity as
        /// ITxnLaserIntensity.
        /// </summary>
        int SetRedLaserIntensity(int nVal);
        int SetRedLaserIntensity(int nVal, ILRLock lockLR);


		// Misc functions
		int GetVersion();
		int GetVersion(ILRLock lockLR);
        /// <summary>
        /// Completion of homing is reported by OnHomed, with no payload, and by OnHome, which
        /// carries ITxnClrHome. Subscribe to whichever one the caller needs.
        /// </summary>
        int HomeScanner();
        int HomeScanner(ILRLock lockLR);
        /// <summary>
        /// Completion is signalled by OnShutdownComplete, not by the return value.
        /// </summary>
        int ShutdownScanner();
        int ShutdownScanner(ILRLock lockLR);
        int GetScannerInfo();
        int GetScannerInfo(ILRLock lockLR);
	    int EnableRedLaserFocus(bool bEnable);
	    int EnableRedLaserFocus(bool bEnable, ILRLock lockLR);

        // Interferometer functions
        int Linearize();
        int Linearize(ILRLock lockLR);
        int GenerateStepResponse();
        int GenerateStepResponse(ILRLock lockLR);
        int GetSelfTestConstants();
        int GetSelfTestConstants(ILRLock lockLR);

        //Enhanced query functions
        int GetEnvironment();
	    int GetEnvironment(ILRLock lockLR);
        int GetExtProbes();
	    int GetExtProbes(ILRLock lockLR);

		// Measure functions
		int MeasureToolingBall(double rRadius);
		int MeasureToolingBall(double rRadius, ILRLock lockLR);
        int MeasureToolingBallFindFocus(double rRadius);
        int MeasureToolingBallFindFocus(double rRadius, ILRLock lockLR);
        int MeasureTrihedral();
        int MeasureTrihedral(ILRLock lockLR);
        /// <summary>
        /// When bDoppler is set, the Doppler velocity is factored in. The value of nStacking is
        /// applied to every point along the spiral.
        /// </summary>
        int MeasureSpiralScan(double rLineSpacing, double rPointSpacing, double rRadialOffset, double rStartAngle, double rTerminationRadius, int nStacking, bool bDoppler);
        int MeasureSpiralScan(double rLineSpacing, double rPointSpacing, double rRadialOffset, double rStartAngle, double rTerminationRadius, int nStacking, bool bDoppler, ILRLock lockLR);
        /// <summary>
        /// A null scanInfo is not checked at this level, so the implementation determines what
        /// happens with one.
        /// </summary>
        int ScanLine(ITxnClrScan scanInfo);
        int ScanLine(ITxnClrScan scanInfo, ILRLock lockLR);
        int MeasureMirror();
        int MeasureMirror(ILRLock lockLR);
        int MeasureReferenceArm();
        int MeasureReferenceArm(ILRLock lockLR);
        int MeasureStare();
        int MeasureStare(ILRLock lockLR);
        /// <summary>
        /// Only this overload folds the lock into an optional parameter. A caller that omits
        /// everything gets a window size of 1024 and a stream of raw and filtered azimuth
        /// acceleration plus filtered elevation acceleration, but no raw elevation. Because the
        /// defaults are compiled into each call site, changing them here does not affect callers
        /// built against the old values until those callers are rebuilt.
        /// </summary>
        int MeasureDopplerAcceleration(uint windowSize = 1024, DopplerAccelerationStreamFlags streamFlags = DopplerAccelerationStreamFlags.ACCEL_AZ_RAW | DopplerAccelerationStreamFlags.ACCEL_AZ_FILTERED | DopplerAccelerationStreamFlags.ACCEL_EL_FILTERED, ILRLock lockLR = null);
		int MeasureEdge(double rRadius, double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2);
		int MeasureEdge(double rRadius, double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, ILRLock lockLR);
		/// <summary>
		/// nMaxIter bounds the search iterations, so zero or a negative value leaves the search no
		/// room to run. rTolerance and rClearanceZone are both given in the same length units as
		/// range.
		/// </summary>
		int MeasureEdgeSearch(double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, double rTolerance, double rClearanceZone, int nStacking, int nMaxIter);
		int MeasureEdgeSearch(double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, double rTolerance, double rClearanceZone, int nStacking, int nMaxIter, ILRLock lockLR);
        [Obsolete("This method is no longer supported")]
        int MeasureHole(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rTolerance, int nScanlines, double rClearanceZone, int nStacking);
        [Obsolete("This method is no longer supported")]
        int MeasureHole(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rTolerance, int nScanlines, double rClearanceZone, int nStacking, ILRLock lockLR);
        /// <summary>
        /// Two points are supplied here: the search-region centre (rR, rAz, rEl) and the search
        /// point (rR1, rAz1, rEl1). The same order is used by the MV300 overload that takes
        /// rQualityThreshold.
        /// </summary>
        int MeasurePVI(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1, double rBoxDimension, int nStacking, int nNumScanPts);
		int MeasurePVI(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1, double rBoxDimension, int nStacking, int nNumScanPts, ILRLock lockLR);
		int MeasureSurfacePointEnhanced(double rRange, double rAz, double rEl, double rBoxDimension, int nStacking, int nNumPoints);
		int MeasureSurfacePointEnhanced(double rRange, double rAz, double rEl, double rBoxDimension, int nStacking, int nNumPoints, ILRLock lockLR);
		int MeasureSVIntersection(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rBoxDimension, int nStacking, int nNumPoints);
		int MeasureSVIntersection(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rBoxDimension, int nStacking, int nNumPoints, ILRLock lockLR);
        int MeasureRetroReflector(double rRadius, bool bIsSpherical);
        int MeasureRetroReflector(double rRadius, bool bIsSpherical, ILRLock lockLR);
        int MeasureSurface();
        int MeasureSurface(ILRLock lockLR);
        int MeasureSurfaceFindFocus();
        int MeasureSurfaceFindFocus(ILRLock lockLR);
        int MeasureSurfaceEx(TargetType targType);
        int MeasureSurfaceEx(TargetType targType, ILRLock lockLR);
        [Obsolete("This method is no longer supported")]
        int MeasureSectionCut(ITxnClrSectionCut sectCut);
        [Obsolete("This method is no longer supported")]
        int MeasureSectionCut(ITxnClrSectionCut sectCut, ILRLock lockLR);
        [Obsolete("This method is no longer supported")]
        int MeasureUserPatternMetrology(AzElRange[] pts, int nStacking, int nPointsPerSegment, double rShortSegmentLength);
        [Obsolete("This method is no longer supported")]
        int MeasureUserPatternMetrology(AzElRange[] pts, int nStacking, int nPointsPerSegment, double rShortSegmentLength, ILRLock lockLR);
        [Obsolete("This method is no longer supported")]
        int TrackTape(AzElRange aerOffTape, AzElRange aerOnTape, AzElRange aerStart, AzElRange aerEnd, double rTolerance, int nStacking, double rTapeWidth, double rTapeThickness, double rMaxSpacing, double rMinSpacing, double rMaxChordHeight, int nNumBsplinePoint, double rMinIntersectionAngle);
        [Obsolete("This method is no longer supported")]
        int TrackTape(AzElRange aerOffTape, AzElRange aerOnTape, AzElRange aerStart, AzElRange aerEnd, double rTolerance, int nStacking, double rTapeWidth, double rTapeThickness, double rMaxSpacing, double rMinSpacing, double rMaxChordHeight, int nNumBsplinePoint, double rMinIntersectionAngle, ILRLock lockLR);


		// Abort functions
		/// <summary>
		/// This function has been replaced by StopAll(). 
		/// </summary>
		/// <param name="nStopTID">This transaction ID parameter is no longer used.</param>
		/// <returns></returns>
		[Obsolete("This method is no longer supported. Instead, use StopAll()")]
		int Stop(int nStopTID);
	    /// <summary>
	    /// This takes no transaction ID. It replaces the per-transaction Stop overload, whose ID
	    /// argument is ignored.
	    /// </summary>
	    int StopAll();

		// Motion Controller Information functions
		int GetMotionControlVersion();
		int GetMotionControlVersion(ILRLock lockLR);

        // ConfigChecker interface
        IConfigChecker ConfigChecker();
        /// <summary>
        /// The manager issues the ILRLock objects accepted by the lock overloads throughout this
        /// interface.
        /// </summary>
        ILockManager LockManager { get; }

        // These member are primarily for JNI support
        ISynchronousCallWrapperMV300 SynchronousCallWrapper { get; }
	    IAsyncCallWrapper AsyncCallWrapper { get; }
        IActionFactory ActionFactory { get; }
		ISession Session { get; }
	}

    /// <summary>
    /// Internal (non-public) functions for controlling a classic laser radar system.
    /// </summary>
    internal interface IClrControllerInternal : IClrController
    {
        // Comm Events
        event EventHandler<ClrEventArgsTxn<ITxnClrSigProc>> OnSigProc;
        /// <summary>
        /// Each internal setter has a matching reply event. For example, SetAmplifier replies
        /// through OnSetAmplifier and SetConfig through OnConfiguration.
        /// </summary>
        event EventHandler<ClrEventArgsTxn<ITxnClrSetAmp>> OnSetAmplifier;
        event EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>> OnConfiguration;
        event EventHandler<ClrEventArgsTxn<ITxnConfigIds>> OnConfigIds;
        /// <summary>
        /// Motion parameter changes carry no payload. Callers re-read the configuration to see the
        /// values that were applied.
        /// </summary>
        event EventHandler<ClrEventArgs> OnMotionParam;
        event EventHandler<ClrEventArgsTxn<ITxnClrMotionData>> OnMotionData;
        event EventHandler<ClrEventArgsTxn<ITxnClrMotionFile>> OnMotionFile;

        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int GetConfig(ConfigType ct, bool bUseCache);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int GetConfig(ConfigType ct, bool bUseCache, ILRLock lockLR);

        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int SetConfig(ICfgGeneric cfg);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int SetConfig(ICfgGeneric cfg, ILRLock lockLR);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int SetConfig(ICfgGeneric cfg, bool useCache);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int SetConfig(ICfgGeneric cfg, bool useCache, ILRLock lockLR);

        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int GetConfigIds();
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int GetConfigIds(ILRLock lockLR);

        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int GetSigProc();
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int GetSigProc(ILRLock lockLR);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int SetSigProc(ITxnClrSigProc sig);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int SetSigProc(ITxnClrSigProc sig, ILRLock lockLR);

        //Motion Parameters
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int MotionParamToCfg();
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int CfgToMotionParam();
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int CommitToMotionParam();
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int CommitToMotionParam(ILRLock lockLR);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int MotionDataCollection(AxisType axis, double step, double speed, int time);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int MotionDataCollection(AxisType axis, double step, double speed, int time, ILRLock lockLR);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int GetMotionDataFile(string file);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int GetMotionDataFile(string file, ILRLock lockLR);

        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int SetAmplifier(AxisType amplifier, bool powerON);
        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        int SetAmplifier(AxisType amplifier, bool powerON, ILRLock lockLR);

        /// <summary>
        /// This function is not intended to be public.
        /// </summary>
        ICalDriveFile NewCalDriveFile();

        // Send a general notification event to any listeners
        void FireGeneralNotification(GeneralNotificationLevel level, string message);
    }

    /// <summary>
    /// This controller interface is used for systems which employ the new Motion Control Box (MCB) which is used for controlling the
    /// MV300 look up direction distance meter. This controller interface provides all of the features of a the base IClrController,
    /// plus a set of common commands and events for this class of controller.
    /// </summary>
    internal interface IClrControllerMV300 : IClrController
    {
        // Comm Events
        event EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>> OnSetHygroClipOverride;
        /// <summary>
        /// Hardware state has no matching request method in this interface, so it arrives
        /// unsolicited.
        /// </summary>
        event EventHandler<ClrEventArgsTxn<ITxnHardwareState>> OnHardwareState;
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasureSphereFit>> OnMeasuredSphereFit;
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasureScanPath>> OnMeasuredScanPath;
        /// <summary>
        /// This is the reply channel for SendMCMDBCommand.
        /// </summary>
        event EventHandler<ClrEventArgsTxn<ITxnClrJson>> OnMCMDBCommand;

        /// <summary>
        /// Allows the temperature and/or humidity values to be overridden (i.e. the values reported by the mechanical head 
        /// hygrometer/humidity sensor are ignored and the alternative values are used instead. The hygrometer clip override 
        /// flag is set to display a warning to the operator,
        /// For temperature clipping (override), a message similar to the hygrometer message will be displayed, but interactive
        /// measurements shall continue. For humidity clipping (override), a message similar to the hygrometer fault message 
        /// will be displayed, but interactive measurements shall continue.
        /// This mode can be turned ON or OFF by the application. Not recommended for normal methods usage.
        /// </summary>
        /// <param name="temperature">statistical averaged temperature in deg Fahrenheit. If NaN, use the internal Temperature.</param>
        /// <param name="humidity">statistical averaged humidity in percent relative humidity.  If NaN, use the internal Humidity.</param>
        int SetHygroClipOverride(double temperature, double humidity);

        /// <summary>
        /// Allows the temperature and/or humidity values to be overridden (i.e. the values reported by the mechanical head 
        /// hygrometer/humidity sensor are ignored and the alternative values are used instead. The hygrometer clip override 
        /// flag is set to display a warning to the operator,
        /// For temperature clipping (override), a message similar to the hygrometer message will be displayed, but interactive
        /// measurements shall continue. For humidity clipping (override), a message similar to the hygrometer fault message 
        /// will be displayed, but interactive measurements shall continue.
        /// This mode can be turned ON or OFF by the application. Not recommended for normal methods usage.
        /// </summary>
        /// <param name="temperature">statistical averaged temperature in deg Fahrenheit. If NaN, use the internal Temperature.</param>
        /// <param name="humidity">statistical averaged humidity in percent relative humidity.  If NaN, use the internal Humidity.</param>
        /// <param name="lockLR">an optional LR lock object</param>
        int SetHygroClipOverride(double temperature, double humidity, ILRLock lockLR);

        //Distance Measurements specific to MV300 family
        /// <summary>
        /// This function signals the LR to run an internal linearization (e.g., not using an interferometer).
        /// </summary>
        int AutoLinearize();

        /// <summary>
        /// This function will request a two stage Power, Velocity, Intensity (PVI) measurement. The first
        /// step is a coarse scan end searching for a point with peak power.A fine scan will start at 
        /// this peak location for one scan line and then find a center point for another line. 
        /// The line with the SNR will be marked as the best line. The measurement will be repead for
        /// for a number of time that is equal to the number of parameter. 
        /// </summary>
        /// <param name="rR">Nominal Search Region Center(range) in m</param>
        /// <param name="rAz">Nominal Search Region Center(Az) in rad</param>
        /// <param name="rEl">Nominal Search Region Center(El) in rad</param>
        /// <param name="rR1">Nominal Search Point(range) in m</param>
        /// <param name="rAz1">Nominal Search Point(Az) in rad</param>
        /// <param name="rEl1">Nominal Search Point(El) in rad</param>
        /// <param name="rBoxDimension">Regular search, Search region dimensions in m</param>
        /// <param name="nStacking">Stacking value for (BOTH) the SEARCH AND the SWING (required: 1 to 64)</param>
        /// <param name="nNumScanPts">The number of scan points per stack to perform (required, max selectable value is 32 actual is 39)</param>
        /// <param name="rQualityThreshold">The percent of PVI quality required for a measurement.</param>
        int MeasurePVI(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1,
            double rBoxDimension, int nStacking, int nNumScanPts, double rQualityThreshold, ILRLock lockLR);

        /// <summary>
        /// This function performs a raster scan of the surface in MV300 Rev2 systems that are equipped with the Optoacoustic
        /// sensor and produces a grid of points in Az, El, and range (using the min velocity algorithm). This is a TEO function.
        /// </summary>
        /// <param name="rRange">The nominal range, in meters</param>
        /// <param name="rAz">The nominal Az, in radians</param>
        /// <param name="rEl">The nominal El, in radians</param>
        /// <param name="rBoxDimension">The search region box dimensions (each point box is pt + - 0.5*rBoxDimension)</param>
        /// <param name="nStacking">The number of stacks to use for each point</param>
        /// <param name="nNumPoints">The number of points to scan for each position</param>
        /// <param name="rQualityThreshold">The percent of PVI quality required for a measurement.</param>
        /// <param name="lockLR">an option LRLock to use.</param>
        /// <returns>error code.</returns>
        int MeasureSurfacePointEnhanced(double rRange, double rAz, double rEl, double rBoxDimension, int nStacking,
            int nNumPoints, double rQualityThreshold, ILRLock lockLR);

        /// <summary>
        /// Search over a two stage lines to get a list of points. This measurement will search on the 
        /// first line first, then pick the two stage line with the max number (pvi/num_stacking)
        /// PVI and start with the first line first. The second scan will stop after it find all the edge 
        /// provided in the numpoints parameter.
        /// </summary>
        /// <param name="rRange1">Nomial Search Point(range) in m</param>
        /// <param name="rAz1">Nomial Search Point(Az) in rad</param>
        /// <param name="rEl1">Nomial Search Point(El) in rad</param>
        /// <param name="rRange2">Nomial Search Point 2(range) in m</param>
        /// <param name="rAz2">Nomial Search Point 2(Az) in rad</param>
        /// <param name="rEl2">Nomial Search Point 2(El) in rad</param>
        /// <param name="rBoxDimension">Search region dimensions in m</param>
        /// <param name="nStacking">The stacking value that is applied when doing the search At is also applied when cutting the edge (required: 1 or more)
        /// this value should be at least 8 (2*4*nSVIntersectionNumScanlines)</param>
        /// <param name="nNumPoints">The max number of start point we perform to find the edge. 
        /// Default value is 50 and max value is 200</param>
        /// <param name="rQualityThreshold">The percent of PVI quality required for a measurement.</param>
        int MeasureSVIntersection(double rRange1, double rAz1, double rEl1,
            double rRange2, double rAz2, double rEl2, double rBoxDimension,
            int nStacking, int nNumPoints, double rQualityThreshold, ILRLock lockLR);

        /// <summary>
        /// This function measures the location and radius of a spherical object, returning these values. Singular points are
        /// acquired and are then fit to a sphere having a known radius. With each measurement the radius is updated. Temperature
        /// drift is determined and monitored throughout the measurement.
        /// </summary>
        /// <param name="nomCenterPoint">The nominal location of the center of the sphere. Either a pair(az,el) or a set of
        /// points (x,y,z); the x,y,z points must refer to the current coordinate system and reflect the status of prealigning.</param>
        /// <param name="radius">The known radius of the spherical object, in meters.</param>
        /// <param name="stacking">Number of stacks to use. If 0, then a value is chosen. If non-zero, this value overrides
        /// the standard values.</param>
        /// <param name="qualityThreshold">The threshold for discarding data from the mechanical head. Data points with a
        /// corresponding quality less than the set threshold value will rejected. If 0, then use the value of 45.</param>
        int MeasureSphereFit(AzElRange nomCenterPoint, double radius, int stacking, double qualityThreshold);

        /// <summary>
        /// This function measures the location and radius of a spherical object, returning these values. Singular points are
        /// acquired and are then fit to a sphere having a known radius. With each measurement the radius is updated. Temperature
        /// drift is determined and monitored throughout the measurement.
        /// </summary>
        /// <param name="nomCenterPoint">The nominal location of the center of the sphere. Either a pair(az,el) or a set of
        /// points (x,y,z); the x,y,z points must refer to the current coordinate system and reflect the status of prealigning.</param>
        /// <param name="radius">The known radius of the spherical object, in meters.</param>
        /// <param name="stacking">Number of stacks to use. If 0, then a value is chosen. If non-zero, this value overrides
        /// the standard values.</param>
        /// <param name="qualityThreshold">The threshold for discarding data from the mechanical head. Data points with a
        /// corresponding quality less than the set threshold value will rejected. If 0, then use the value of 45.</param>
        /// <param name="lockLR">an option LRLock to use.</param>
        int MeasureSphereFit(AzElRange nomCenterPoint, double radius, int stacking, double qualityThreshold, ILRLock lockLR);

        /// <summary>
        /// This function measures a series of points scanning from the first position to the second in a linear pattern. A
        /// detailed description of each of these parameters is given below.
        /// </summary>
        /// <param name="points">The series of Az, El, Range points that define the scan line. The first two points are the endpoints
        /// of the scan line. The remaining points, if any, are for defining the target velocity at the corresponding range values between
        /// the endpoints. If only the two endpoints are given, then the target velocity is set to a constant between the two endpoints of
        /// 2 meters/sec.</param>
        /// <param name="velocities">The array of velocities (0 to 10 meter/sec) to use as the interferometer velocity at the corresponding points along the scan line.
        /// If null, all velocity points are set to the constant value of 2.</param>
        /// <param name="stacking">The number of times that the scan will be repeated (averaged). Values range from 1 to 10.</param>
        /// <param name="doppler">(MV300 Rev2 only.) If true, factor in the effect of the Doppler velocity of the tracker head
        /// into the calculation of the interferometer velocity. If false, the Doppler velocity effect is disregarded.</param>
        int MeasureScanPath(AzElRange[] points, double[] velocities, int stacking, bool doppler);

        /// <summary>
        /// Performs a scan path, similar to the classic ScanLine.
        /// </summary>
        /// <param name="points">The series of Az, El, Range points that define the scan line. The first two points are the endpoints
        /// of the scan line. The remaining points, if any, are for defining the target velocity at the corresponding range values between
        /// the endpoints. If only the two endpoints are given, then the target velocity is set to a constant between the two endpoints of
        /// 2 meters/sec.</param>
        /// <param name="velocities">The array of velocities (0 to 10 meter/sec) to use as the interferometer velocity at the corresponding points along the scan line.
        /// If null, all velocity points are set to the constant value of 2.</param>
        /// <param name="stacking">The number of times that the scan will be repeated (averaged). Values range from 1 to 10.</param>
        /// <param name="doppler">(MV300 Rev2 only.) If true, factor in the effect of the Doppler velocity of the tracker head
        /// into the calculation of the interferometer velocity. If false, the Doppler velocity effect is disregarded.</param>
        /// <param name="lockLR">an option LRLock to use.</param>
        int MeasureScanPath(AzElRange[] points, double[] velocities, int stacking, bool doppler, ILRLock lockLR);

        /// <summary>
        /// This function sends a command to the Motion Control MCDB to execute.
        /// </summary>
        /// <param name="command">The command to be sent and retreived. The format is "Section.Name.Index.R/W[.Value]".</param>
        /// <param name="lockLR">An optional LR lock object.</param>
        int SendMCMDBCommand(JsonCommand command, ILRLock lockLR);
    }

    /// <summary>
    /// This controller interface contains distance measurement functions that are exclusive to the MV330 and MV350 systems.
    /// </summary>
    internal interface IClrControllerMV300Internal : IClrControllerMV300, IClrController, IClrControllerInternal
    {

        // Comm Events
        event EventHandler<ClrEventArgs> OnExecuteEmbeddedScript;
        /// <summary>
        /// Position streaming is reported in three stages. OnStartPositionStream and
        /// OnStopPositionStream carry no data, while samples arrive through OnUpdatePositionStream
        /// between them.
        /// </summary>
        event EventHandler<ClrEventArgs> OnStartPositionStream;
        event EventHandler<ClrEventArgsTxn<ITxnClrPositionStream>> OnUpdatePositionStream;
        event EventHandler<ClrEventArgs> OnStopPositionStream;
        event EventHandler<ClrEventArgsTxn<ITxnClrReadHeadSeparation>> OnReadHeadSeparation;
        /// <summary>
        /// Completion of HomeAxis is reported here, separately from the whole-scanner OnHomed.
        /// </summary>
        event EventHandler<ClrEventArgs> OnHomedAxis;
        //Motion Commands
        event EventHandler<ClrEventArgsTxn<ITxnClrJson>> OnClrJson;
        event EventHandler<ClrEventArgsTxn<ITxnClrJson>> OnClrUpdateJson;


        /// <summary>
        /// This function allows the script of commands contained in the file whose path/filename is provided to be executed.
        /// Normally this does nothing visible when the script runs, just each command in order.
        /// </summary>
        /// <param name="command">The path to the file to execute. It can contain an ABSOLUTE or RELATIVE path for a file which contains 
        /// commands/events that specifies an operation to perform , as specified by the "LrCommand" script syntax.  It can end with ".lrc" 
        /// for LR script files.  This argument must be set to a non-zero value.</param>
        int ExecuteEmbeddedScript(string command);

        /// <summary>
        /// This function allows the script of commands contained in the file whose path/filename is provided to be executed.
        /// Nornally this does nothing visible when the script runs, just each command in order.
        /// </summary>
        /// <param name="command">The path to the file to execute. It can contain an ABSOLUTE or RELATIVE path for a file which contains 
        /// commands/events that specifies an operation to perform , as specified by the "LrCommand" script syntax.  It can end with ".lrc" 
        /// for LR script files.  This argument must be set to a non-zero value.</param>
        /// <param name="lockLR">An optional LRLock object</param>
        int ExecuteEmbeddedScript(string command, ILRLock lockLR);

        /// <summary>
        /// This function signals the hardware to start a Position Stream upon completion of the next measurement of type
        /// MeasureSurface, MeasurePVI, or MeasureSurfacePointEnhanced (since MV300 Rev2). Position Stream features are
        /// applied below the clip level. Position, sensor temperature, and quality of lock are provided by the MV200 hardware
        /// at the 500Hz rate.
        /// </summary>
        int StartPositionStream();

        /// <summary>
        /// This function signals the hardware to start a Position Stream upon completion of the next measurement of type
        /// MeasureSurface, MeasurePVI, or MeasureSurfacePointEnhanced (since MV300 Rev2). Position Stream features are
        /// applied below the clip level. Position, sensor temperature, and quality of lock are provided by the MV200 hardware
        /// at the 500Hz rate.
        /// </summary>
        /// <param name="lockLR">An optional LRLock object</param>
        int StartPositionStream(ILRLock lockLR);

        /// <summary>
        /// This function signals the hardware to stop sending data for a Position Stream.
        /// </summary>
        int StopPositionStream();

        /// <summary>
        /// This function signals the hardware to stop sending data for a Position Stream.
        /// </summary>
        /// <param name="lockLR">An optional LRLock object</param>
        int StopPositionStream(ILRLock lockLR);

        /// <summary>
        /// This function homes a specific axis for a mechanical head that supports individual axis homing
        /// </summary>
        /// <param name="axis">the axis to home</param>
        int HomeAxis(AxisType axis);

        /// <summary>
        /// This function homes a specific axis for a mechanical head that supports individual axis homing
        /// </summary>
        /// <param name="axis">the axis to home</param>
        /// <param name="lockLR">An optional LRLock object</param>
        int HomeAxis(AxisType axis, ILRLock lockLR);

        /// <summary>
        /// This function collects the encoder read head values and the interferometric determined psuedo range values
        /// </summary>
        /// <param name="axis">the axis to read</param>
        int ReadHeadSeparation(AxisType axis);

        /// <summary>
        /// This function collects the encoder read head values and the interferometric determined psuedo range values
        /// </summary>
        /// <param name="axis">the axis to read</param>
        /// <param name="lockLR">An optional LRLock object</param>
        int ReadHeadSeparation(AxisType axis, ILRLock lockLR);

        /// <summary>
        /// Send a JSON command
        /// </summary>
        /// <param name="json">string containing JSON command</param>
        /// <param name="lockLR">An optional LRLock object</param>
        int SendJson(string json, ILRLock lockLR);

    }

    /// <summary>
    /// Listing IClrControllerMV300, IClrController and IClrControllerInternal again adds no
    /// members, because IClrControllerMV300Internal already inherits all three. The list only makes
    /// the full set of inherited contracts visible at this level.
    /// </summary>
    internal interface IClrControllerMV400Internal : IClrControllerMV300Internal, IClrControllerMV300, IClrController, IClrControllerInternal
    {
        /// <summary>
        /// Replies to SendCameraJson arrive here, separate from OnClrJson, so camera traffic and
        /// motion traffic can be told apart by which event fires.
        /// </summary>
        event EventHandler<ClrEventArgsTxn<ITxnClrJson>> OnClrCameraJson;
        event EventHandler<ClrEventArgsTxn<ITxnClrFanStatus>> OnClrFanStatus;
        event EventHandler<ClrEventArgsTxn<ITxnClrMeasureToolingBallDefocus>> OnMeasuredToolingBallDefocus;

        /// <summary>
        /// Send a JSON command to the camera
        /// </summary>
        /// <param name="json"></param>
        /// <param name="lockLR"></param>
        int SendCameraJson(string json, ILRLock lockLR = null);

        /// <summary>
        /// Get the status of a system fan
        /// </summary>
        /// <param name="which">which fan</param>
        /// <param name="lockLR"></param>
        int GetFanStatus(SystemFan which = SystemFan.All, ILRLock lockLR = null);
        /// <summary>
        /// Set the status of a system fan
        /// </summary>
        /// <param name="which">which fan</param>
        /// <param name="desiredStatus">the status of the fan</param>
        /// <param name="lockLR"></param>
        int SetFanStatus(SystemFan which, SystemFan desiredStatus, ILRLock lockLR = null);

        /// <summary>
        /// This function will request a Tooling ball measurement. The tooling ball function will measure the location and diameter
        /// of a tooling ball using several wide-spaced points which are automatically pre-computed to lie on the sphere whose diameter and 
        /// approximate location is specified. This function is an enhanced version of the standard MeasureToolingBall that does
        /// not utilize the unfocus and refocus logic. An error will be reported if the calculated diameter does not fall between 0.00001
        /// and 0.038 meters.
        /// </summary>
        /// <param name="loc">The nominal location of the tooling ball e.g. Az/El or X,Y,Z in front of the laser radar.
        /// To locate the radial center of the tooling ball, see the parameter rRadius which allows you to offset from the
        /// provided center point. If either X,Y,Z, A or E are not NaN, then the prealignment mechanism must be activated and parameters
        /// X,Y,Z,A,E must reflect the part being aligned. If both are NaN, then the center point is taken from the current prealigned position.
        /// </param>
        /// <param name="rangeOffset">The distance from the initial nominal location that the tooling ball will start the fit.</param>
        /// <param name="sampleSize">The number of cones to use for the initial sampling of the sphere, (The total number of points used
        /// will be 13 * the number of cones. However, the 13 points per cone may be reduced down to 5 points per cone, controlled by the
        /// clip level parameter. The cone sampling "algorithm" is determined by the cone separation needs for the specified radius in
        /// order to measure no less than 10 points near the equator of the ball. The magic numbers in that algorithm are the following hard
        /// coded constants: 100 is the number of cones in 90 degrees; 31 is the number of points per unit circle where equator points
        /// have the greatest extent (e.g. the points are most separated). Another hard coded constant in this algorithm is the number
        /// of wide spaced points used to refine the radius measured with the initially sampled points. Currently this value is selected
        /// to be 5.
        /// 
        /// This value controls the number of sample cones to be fit for determining the location of the tooling ball. While 100 is the
        /// maximum number of cones that the software can use, if the radius is too small, the software will automatically set
        /// the actual number of cones now to be a smaller number than the smooth upper limit. All points used should be reflected in
        /// the Stacking Total (the total number of measures made for accumulation of points).
        /// </param>
        int MeasureToolingBallDefocus(AzElRange loc, double rangeOffset, uint sampleSize = 100u);

        /// <summary>
        /// This function will request a Tooling ball measurement. The tooling ball function will measure the location and diameter
        /// of a tooling ball using several wide-spaced points which are automatically pre-computed to lie on the sphere whose diameter and 
        /// approximate location is specified. This function is an enhanced version of the standard MeasureToolingBall that does
        /// not utilize the unfocus and refocus logic. An error will be reported if the calculated diameter does not fall between 0.00001
        /// and 0.038 meters.
        /// </summary>
        /// <param name="loc">The nominal location of the tooling ball e.g. Az/El or X,Y,Z in front of the laser radar.
        /// To locate the radial center of the tooling ball, see the parameter rRadius which allows you to offset from the
        /// provided center point. If either X,Y,Z, A or E are not NaN, then the prealignment mechanism must be activated and parameters
        /// X,Y,Z,A,E must reflect the part being aligned. If both are NaN, then the center point is taken from the current prealigned position.
        /// </param>
        /// <param name="rangeOffset">The distance from the initial nominal location that the tooling ball will start the fit.</param>
        /// <param name="sampleSize">The number of cones to use for the initial sampling of the sphere, (The total number of points used
        /// will be 13 * the number of cones. However, the 13 points per cone may be reduced down to 5 points per cone, controlled by the
        /// clip level parameter. The cone sampling "algorithm" is determined by the cone separation needs for the specified radius in
        /// order to measure no less than 10 points near the equator of the ball. The magic numbers in that algorithm are the following hard
        /// coded constants: 100 is the number of cones in 90 degrees; 31 is the number of points per unit circle where equator points
        /// have the greatest extent (e.g. the points are most separated). Another hard coded constant in this algorithm is the number
        /// of wide spaced points used to refine the radius measured with the initially sampled points. Currently this value is selected
        /// to be 5.
        /// 
        /// This value controls the number of sample cones to be fit for determining the location of the tooling ball. While 100 is the
        /// maximum number of cones that the software can use, if the radius is too small, the software will automatically set
        /// the actual number of cones now to be a smaller number than the smooth upper limit. All points used should be reflected in
        /// the Stacking Total (the total number of measures made for accumulation of points).
        /// </param>
        /// <param name="lockLR">The LrLock object for this communication.</param>
        int MeasureToolingBallDefocus(AzElRange loc, double rangeOffset, uint sampleSize, ILRLock lockLR);
    }

    #region IFlipTest
    /// <summary>
    /// FlipTest framework for Animation 
    /// </summary>
    internal interface IFlipTest
    {
        /// <summary>
        /// Progress is reported only through OnStatus. Run and Stop return a bool, but no result
        /// object.
        /// </summary>
        event EventHandler<FlipTestStatusEventArgs> OnStatus;
        /// <summary>
        /// The return value indicates whether the run was accepted. Check Running to find out
        /// whether the test is still in progress.
        /// </summary>
        bool Run();
        /// <summary>
        /// Stop returns a bool, so a caller can tell whether the request took effect. Stopping a
        /// test that is not running is left to the implementation.
        /// </summary>
        bool Stop();
        bool Running { get; }
    }
    #endregion //IFlipTest

    #region IFlipTestResults

    /// <summary>
    /// FlipTest results
    /// </summary>
    internal interface IFlipTestResults
    {
        ///<summary>Current status message if any</summary>
        string StatusMessage { get; }
        ///<summary>Current workflow state</summary>
        FlipTestResultsState CurrentState { get; }
        ///<summary>Flag indicating if the user has cancelled the test</summary>
        bool UserCancel { get; }
        ///<summary>Flag indicating if any operation has timed out</summary>
        bool TimedOut { get; }
        ///<summary>Measurement results on the FRONT mirror of the reference arm (re: indirection optic)</summary>
        AzElRangeQuality FrontMeasurement { get; }
        ///<summary>Measurement results on the BACK mirror of the reference arm (re: indirection optic)</summary>
        AzElRangeQuality BackMeasurement { get; }
        ///<summary>Difference between two mirror measurements</summary>
        AzElRange FrontBackDifference { get; }
        /// <summary>Error message if any</summary>
        string ErrorMessage { get; }
    }
    #endregion //IFlipTestResults

    /// <summary>
    /// This interface is used to perform a conversion between the part coordinate system and the world coordinate system. The point
    /// passed to the converter is relative to the part coordinate system. On return, the converted point is relative to the system
    /// world coordinate system.
    /// </summary>
    internal interface IPointConverter
    {
        /// <summary>
        /// Point to transform.
        /// On entry, the point is relative to the part coordinate system. On return, the point is relative to the world coordinate system.
        /// </summary>
        AsiPoint3D ConverterPoint { get; set; }
    }

    /// <summary>
    /// This interface is used to perform a coordinate system rotation between the part coordinate and the world coordinate system.
    /// The transformation converter is run one time for each data point that is collected by the scan line measurement method. In this
    /// case, the 3 x 3 rotation matrix is passed to the converter for each of the points. The transformation can be executed by using
    /// the geoLib routine TransRTrans() (see geoMath.h).
    /// </summary>
    internal interface IRotationConverter
    {
        /// <summary>
        /// A 3x3 rotation matrix that encodes the rotation between part reference frame part and mesurement reference frame.
        /// The rotation matrix is encoded column-wise and orthagonal for pure rotations.
        /// On entry, the matrix is relative to the part coordinate system. On return, the matrix is relative to the world coordinate system.
        /// </summary>
        AsiRotationMatrix ConverterMatrix { get; set; }
    }

    #region ISelfTest
    /// <summary>
    /// Self-Test/Checkout framework common between classic and new animation
    /// </summary>
    internal interface ISelfTest
    {
        /// <summary>
        /// This has the same shape as IFlipTest, but progress arrives as SelfTestStatusEventArgs,
        /// so handlers are not interchangeable between the two.
        /// </summary>
        event EventHandler<SelfTestStatusEventArgs> OnStatus;
        /// <summary>
        /// The outcome is read from ISelfTestResults, not from this return value. Each Passed flag
        /// there stays null until its check has run.
        /// </summary>
        bool Run();
        bool Stop();
        /// <summary>
        /// Run and Stop may be called while a test is active. Read this flag instead of tracking
        /// state separately.
        /// </summary>
        bool Running { get; }
    }
    #endregion //ISelfTest

    #region ISelfTestResults

    /// <summary>
    /// Self-Test/Checkout results
    /// </summary>
    internal interface ISelfTestResults
    {
        ///<summary>Current status message if any</summary>
        string StatusMessage { get; }
        ///<summary>Current workflow state</summary>
        SelfTestResultsState CurrentState { get; }
        ///<summary>Flag indicating if the user has cancelled the test</summary>
        bool UserCancel { get; }
        ///<summary>Flag indicating if any operation has timed out</summary>
        bool TimedOut { get; }
        /// <summary>Error message if any</summary>
        string ErrorMessage { get; }
        ///<summary>Measured ref arm length (meters). Populated once the test has run in at least one phase</summary>
        double RefArmLength { get; }
        ///<summary>Ref arm measurement quality if available. Populated once the test has run in at least one phase.</summary>
        double RefArmQuality { get; }
        ///<summary>Statistics associated with range of the mirror measurements. Populated once the test has run at least once</summary>
        AsiStat MirrorRangeStat { get; }
        ///<summary>Statistics associate with the quality of the mirror measurements. Populated once the test has run at least once</summary>
        AsiStat MirrorQualityStat { get; }
        ///<summary>Snapshot of self-test constants. Updated as they are committed.</summary>
        SelfTestConstants Constants { get; }
        ///<summary>
        ///Flag indicating whether the ref arm quality measurement meets thresholds.
        ///If not run, null.
        ///</summary>
        bool? PassedRefArmQuality { get; }
        ///<summary>
        ///Flag indicating whether the (aggregate sample) variation in the mirror offset range is within limits
        ///If not run, null.
        ///</summary>
        bool? PassedMirrorOffsetDelta { get; }
        ///<summary>
        ///Flag indicating if the (sample) variation in the mirror offset STD DEV is within limits
        ///If not run, null.
        ///</summary>
        bool? PassedMirrorOffsetStdDev { get; }
        ///<summary>
        ///Flag indicating whether the mean quality measurement of the mirror measurements (across all phases) meets thresholds.
        ///If not run, null.
        ///</summary>
        bool? PassedMirrorMeanQuality { get; }
        ///<summary>
        ///Flag indicating overall pass. (Logical And of all passed flags)
        ///If not run, null.
        /// </summary>
        bool? PassedOverall { get; }
    }
    #endregion //ISelfTestResults
}
