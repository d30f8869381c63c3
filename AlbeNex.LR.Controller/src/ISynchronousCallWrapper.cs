/*
 * Declares a layered set of controller call contracts. ISynchronousCallWrapper holds the common
 * position, focus, measurement, laser and camera calls. ISynchronousCallWrapperMV300 and
 * ISynchronousCallWrapperInternal each extend it, ISynchronousCallWrapperMV300Internal joins those
 * two, and ISynchronousCallWrapperMV400Internal builds on that join. Nearly every call ends with
 * an optional nullable timeout and an optional ILRLock, so callers may omit both. Results come
 * back as return values or out parameters.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Adds signal-processing and configuration access: GetConfig and SetConfig move one
    /// ICfgGeneric per call, and reads are keyed by ConfigType.
    /// </summary>
    internal interface ISynchronousCallWrapperInternal : ISynchronousCallWrapper
    {
        ITxnClrSigProc GetSigProc(TimeSpan? timeout = null, ILRLock lockLR = null);

        ITxnClrSigProc SetSigProc(ITxnClrSigProc sigProc, TimeSpan? timeout = null, ILRLock lockLR = null);

        ICfgGeneric GetConfig(ConfigType type, TimeSpan? timeout = null, ILRLock lockLR = null);

        void SetConfig(ICfgGeneric cfg, TimeSpan? timeout = null, ILRLock lockLR = null);

        List<ConfigType> GetConfigIDs(TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// Unlike the base overload, this one has no timeout and requires the lock. Through this
        /// interface, a call whose second argument is a lock or null binds here, because C# drops
        /// base-interface candidates when a derived one applies. A call that passes only the flag
        /// still reaches the base overload.
        /// </summary>
        void SetCameraAutoFocusEnabled(bool enabled, ILRLock lockLR);
    }

    /// <summary>
    /// Joins the internal and MV300 contracts and adds per-axis homing, a per-axis head-separation
    /// read returned as uint, and a raw JSON send whose reply is a string array.
    /// </summary>
    internal interface ISynchronousCallWrapperMV300Internal : ISynchronousCallWrapperInternal, ISynchronousCallWrapperMV300
    {
        void HomeAxis(AxisType axis, TimeSpan? timeout = null, ILRLock lockLR = null);

        uint ReadHeadSeparation(AxisType axis, TimeSpan? timeout = null, ILRLock lockLR = null);

        string[] SendJson(string json, TimeSpan? timeout = null, ILRLock lockLR = null);
    }

    internal interface ISynchronousCallWrapperMV300 : ISynchronousCallWrapper
    {
        /// <summary>
        /// Differs from the base MeasurePVI only by the required rQualityThreshold before the
        /// optional arguments. A call with a fifth double argument binds here, and a call with four
        /// arguments falls back to the base overload.
        /// </summary>
        AzElRangeVectorQuality MeasurePVI(AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts, double rQualityThreshold, TimeSpan? timeout = null, ILRLock lockLR = null);
        /// <summary>
        /// The radius is passed by ref, so the caller must pass a variable, and the call can write
        /// a value back into it. Stacking and qualityThreshold default to 0 when omitted.
        /// </summary>
        AzElRangeQuality MeasureSphereFit(AzElRange nomCenterPoint, ref double radius, int stacking = 0, double qualityThreshold = 0, TimeSpan? timeout = null, ILRLock lockLR = null);
        void SetHygroClipOverride(double temperature, double humidity, TimeSpan? timeout = null, ILRLock lockLR = null);
        /// <summary>
        /// The reference-arm calls take no timeout and come with and without an ILRLock; the group
        /// form takes a count and returns a list.
        /// </summary>
        AzElRangeQuality MeasureReferenceArm();
        AzElRangeQuality MeasureReferenceArm(ILRLock lockLR);
        List<AzElRangeQuality> MeasureReferenceArmGroup(int count);
        List<AzElRangeQuality> MeasureReferenceArmGroup(int count, ILRLock lockLR);
        JsonCommand SendMCMDBCommand(JsonCommand command, TimeSpan? timeout = null, ILRLock lockLR = null);
    }

    /// <summary>
    /// Restates three bases that are already reached through ISynchronousCallWrapperMV300Internal.
    /// C# accepts this and the member set stays the same. Adds a camera JSON send returning one
    /// string.
    /// </summary>
    internal interface ISynchronousCallWrapperMV400Internal : ISynchronousCallWrapperMV300Internal, ISynchronousCallWrapperInternal, ISynchronousCallWrapper, ISynchronousCallWrapperMV300
    {
        string SendCameraJson(string json, TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// The Obsolete attribute does not set its error flag, so calls still compile, with a
        /// warning.
        /// </summary>
        [Obsolete("This function is deprecated and should never be used.")]
        AzElRangeQuality MeasureToolingBallDefocus(AzElRange loc, double rangeOffset, uint sampleSize = 0, List<AzElRangeQuality> data = null, TimeSpan? timeout = null, ILRLock lockLR = null);
    }

    internal interface ISynchronousCallWrapper
    {
        /// <summary>
        /// A settable timeout held beside the per-call nullable timeout arguments.
        /// </summary>
        TimeSpan Timeout { get; set; }

        AzElRange GetPosition(TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRange SetPosition(AzElRange aer, TimeSpan? timeout = null, ILRLock lockLR = null);

        void MoveTo(double rAz, double rEl, TimeSpan? timeout = null, ILRLock lockLR = null);

        int GetFocusStage(TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// Also returns the stage's min and max through out parameters. Because those are required,
        /// a call without them binds to the single-result overload.
        /// </summary>
        int GetFocusStage(out int min, out int max, TimeSpan? timeout = null, ILRLock lockLR = null);

        int SetFocusStage(int focusValue, TimeSpan? timeout = null, ILRLock lockLR = null);

        int SetActiveFocus(LaserType laserType, TimeSpan? timeout = null, ILRLock lockLR = null);

        LaserType GetActiveFocus(TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRangeQuality MeasureToolingBall(double radius, TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRangeQuality MeasureToolingBallFindFocus(double radius, TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRangeQuality MeasureSurface(TimeSpan? timeout = null, ILRLock lockLR = null);

        ITxnClrMeasure MeasureSurfaceFullData(TimeSpan? timeout = null, ILRLock lockLR = null);

        ITxnClrMeasure MeasureSurfaceOtherLOFullData(TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRangeQuality MeasureSurfaceFindFocus(TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// qualityThreshold defaults to 0.0 when omitted; it sits before the optional timeout and
        /// lock, so it must be given positionally to pass those positionally.
        /// </summary>
        AzElRangeVectorQuality MeasureSurfacePointEnhanced(AzElRange nominalLocation, double boxDimension, int stacking, int numPoints, double qualityThreshold = 0.0, TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRangeQuality MeasureEdgeSearch(AzElRange start, AzElRange end, double tolerance, double clearanceZone, int stacking, int maxIterations, TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRangeQuality MeasureRetroReflector(double radius, bool isSpherical, TimeSpan? timeout = null, ILRLock lockLR = null);

        ITxnClrMeasure MeasureMirror(TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRangeVectorQuality MeasurePVI(AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts, TimeSpan? timeout = null, ILRLock lockLR = null);

        FrameQuality MeasureTrihedral(TimeSpan? timeout = null, ILRLock lockLR = null);

        ITxnClrScannerInfo GetScannerInfo(TimeSpan? timeout = null, ILRLock lockLR = null);

        void SetAmplifier(AxisType axis, bool on, TimeSpan? timeout = null, ILRLock lockLR = null);

        ITxnClrEnvironment GetEnvironment(TimeSpan? timeout = null, ILRLock lockLR = null);

        double[] GetFocusLimits(TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// Takes min and max as separate doubles but returns the limits as an array, matching
        /// GetFocusLimits.
        /// </summary>
        double[] SetFocusLimits(double min, double max, TimeSpan? timeout = null, ILRLock lockLR = null);

        int GetRedLaserIntensity(TimeSpan? timeout = null, ILRLock lockLR = null);

        void SetRedLaserIntensity(int intensity, TimeSpan? timeout = null, ILRLock lockLR = null);

        void EnableRedLaserFocus(bool enable, TimeSpan? timeout = null, ILRLock lockLR = null);

        AzElRange AutoFocus(TimeSpan? timeout = null, ILRLock lockLR = null);

        double GetCameraFocus(TimeSpan? timeout = null, ILRLock lockLR = null);

        void SetCameraFocus(double cameraFocus, TimeSpan? timeout = null, ILRLock lockLR = null);

        void SetCameraAutoFocusEnabled(bool enabled, TimeSpan? timeout = null, ILRLock lockLR = null);

        /// <summary>
        /// The three linearization values are read as strings through out parameters and written
        /// back as strings by SetLinearizationSettings.
        /// </summary>
        void GetLinearizationSettings(out string goalDeviation, out string inToleranceIterations, out string maxIterations,TimeSpan? timeout = null, ILRLock lockLR = null);

        void SetLinearizationSettings(string goalDeviation, string inToleranceIterations, string maxIterations, TimeSpan? timeout = null, ILRLock lockLR = null);

        void HomeScanner(TimeSpan? timeout = null, ILRLock lockLR = null); 

        /// <summary>
        /// Unlike every other call in this interface, StopAll has no lock parameter, only the
        /// optional timeout.
        /// </summary>
        void StopAll(TimeSpan? timeout = null);
    }
}
