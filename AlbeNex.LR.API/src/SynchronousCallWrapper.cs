namespace AlbeNex.LR.API
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Controller.Actions;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.MathLib;

    /// <summary>
    /// LRController synchronous call wrapper. This class has asynchronous counterpart AsynchronousCallWrapper.
    /// </summary>
    public class SynchronousCallWrapper
    {
        /// <summary>
        /// Every public method logs its name and arguments through this logger before calling the
        /// device.
        /// </summary>
        private ILog _log = LogManager.GetLogger("APIAppender");

        /// <summary>
        /// array of valid vision scan stacking values 
        /// </summary>
        private static readonly int[] ValidStackingValues = { 1, 2, 4, 8, 16, 32, 64, 128 };

        /// <summary>
        /// This evnet is automatically reset.
        /// </summary>
        private AutoResetEvent _done = new AutoResetEvent(false);

        /// <summary> list to collect actions points in </summary>
        private List<AzElRangeQualityIndex> _scanPoints;

        /// <summary> list to collect vectors in </summary>
        private List<AzElRangeVectorQualityIndex> _scanVectors;

        /// <summary> string to collect errors in </summary>
        private string _errorString;

        /// <summary> error value for action </summary>
        private LRError _error = LRError.None;

        /// <summary>
        /// Set by the completion and disconnect handlers and read after the wait finishes.
        /// </summary>
        private bool _success = true;

        /// <summary>
        /// A cached copy of the controller's timeout, refreshed here and in the Timeout setter;
        /// only the event-based waits in this class read it.
        /// </summary>
        private TimeSpan _timeout = TimeSpan.MaxValue;

        /// <summary>
        /// Initializes the synchronous call wrapper for the given attached controller.
        /// </summary>
        /// <param name="controller">LRController that owns the call wrapper</param>
        internal SynchronousCallWrapper(LRController controller)
        {
            if (controller == null)
            {
                // The exception is built first and then converted, so callers see an ApiException
                // and never a bare ArgumentNullException.
                throw new ArgumentNullException("controller").ToAPIException();
            }

            Controller = controller;
            IController = controller.IController;
            // The cache starts from the controller's current value so waits honour a timeout set
            // before this wrapper existed.
            this._timeout = IController.SynchronousCallWrapper.Timeout;
        }

        private LRController Controller { get; set; }

        private IClrController IController { get; set; }

        /// <summary>
        /// Gets or sets the timeout value for calling methods of this call wrapper. 
        /// Timespan.Zero means no timeout. Default is no timeout.
        /// </summary>
        /// <example>
        /// 5 minute timeout:
        ///     SynchronousCallWrapper.Timeout = new TimeSpan(0, 5, 0);
        /// No timeout:
        ///     SynchronousCallWrapper.Timeout = TimeSpan.Zero;
        /// </example>
        public TimeSpan Timeout
        {
            get
            {
                this._log.InfoLogThisMethod();
                return this.IController.SynchronousCallWrapper.Timeout;
            }

            set
            {
                this._log.InfoLogThisMethod(value);
                this.IController.SynchronousCallWrapper.Timeout = value;
                // The value is read back after setting, so the cache holds whatever the controller
                // actually stored, which may differ from the value passed in.
                this._timeout = this.IController.SynchronousCallWrapper.Timeout;
            }
        }

        private TimeSpan GetTimeoutForCall()
        {
            // ToTimeoutValue converts the stored value into the TimeSpan passed to WaitOne; the
            // Timeout property documents Zero as meaning no timeout.
            return this._timeout.ToTimeoutValue();
        }

        /// <summary>
        /// Stops the device from any current process or movement.
        /// </summary>
        /// <exception cref="ApiException"></exception>
        public void Stop()
        {
            try
            {
                this._log.InfoLogThisMethod();
                this.IController.SynchronousCallWrapper.StopAll();
            }
            catch (Exception ex)
            {
                // Every public method funnels failures through ToAPIException so callers get one
                // error type.
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Gets the current position of the scanner and returns it.
        /// </summary>
        /// <returns>The position of the scanner.</returns>
        /// <exception cref="ApiException"></exception>
        public AzElRange GetPosition()
        {
            try
            {
                this._log.InfoLogThisMethod();

                return this.IController.SynchronousCallWrapper.GetPosition().ToApiAER();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Moves the scanner to the specified azimuth, elevation and range.
        /// Use this method when you don't know the range to your target
        /// and you are going to call <see cref="MeasureSphereFit"/>
        /// </summary>
        /// <param name="aer">The AzElRange to move the scanner to.</param>
        /// <returns>The position after the movement.</returns>
        /// <exception cref="ApiException"></exception>
        public AzElRange MovePosition(AzElRange aer)
        {
            try
            {
                this._log.InfoLogThisMethod(aer);
                return this.IController.SynchronousCallWrapper.SetPosition(aer.ToInternalAER()).ToApiAER();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Sets the active focus to the specified <paramref name="laserType"/>.
        /// </summary>
        /// <param name="laserType">The laser type to set as active focus.</param>
        /// <exception cref="ApiException"></exception>
        public void SetActiveFocus(LaserType laserType)
        {
            try
            {
                this._log.InfoLogThisMethod(laserType);
                this.IController.SynchronousCallWrapper.SetActiveFocus(laserType.ToInternal());
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Gets the active focus.
        /// </summary>
        /// <returns>The laser type currently in focus.</returns>
        public LaserType GetActiveFocus()
        {
            try
            {
                this._log.InfoLogThisMethod();
                return this.IController.SynchronousCallWrapper.GetActiveFocus().ToAPI();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Measures to tooling ball, assuming it's located at f2f along the azimuth of the current retro reflector.
        /// </summary>
        /// <param name="radius">The radius of the tooling ball.</param>
        /// <returns>8 bit integer representing measure quality value, holding 0 &lt;= value &lt;= 100.</returns>
        /// <exception cref="ApiException"></exception>
        public AzElRangeQuality MeasureToolingBall(double radius)
        {
            try
            {
                this._log.InfoLogThisMethod(radius);
                var res = this.IController.SynchronousCallWrapper.MeasureToolingBall(radius);
                return res.ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Measures to tooling ball anywhere in till space
        /// </summary>
        /// <param name="nomCenterPoint">Center of the tooling ball</param>
        /// <param name="radius">The radius of the tooling ball</param>
        /// <param name="stacking">Represents the number of points to build 1 result value</param>
        /// <param name="qualityThreshold">Fit Confidence based on point-to-point fit</param>
        /// <returns>8 bit integer representing measure quality value, holding 0 &lt;= value &lt;= 100.</returns>
        public AzElRangeQuality MeasureSphereFit(AzElRange nomCenterPoint, double radius, int stacking, double qualityThreshold)
        {
            try
            {
                // Only the radius is logged, not the centre point, the stacking or the threshold.
                this._log.InfoLogThisMethod(radius);
                // Radius is passed by ref, but the value the callee may write back is not returned
                // to the caller. The AER is copied field by field into the MathLib type.
                var res = this.IController.SynchronousCallWrapper.MeasureSphereFit(new MathLib.AzElRange(nomCenterPoint.Az, nomCenterPoint.El, nomCenterPoint.Range), ref radius, stacking, qualityThreshold);
                return res.ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Measures the surface point, creates AER from the measure point, and returns it.
        /// </summary>
        /// <returns>AER of the measure point</returns>
        /// <exception cref="ApiException"></exception>
        public AzElRangeQuality MeasureSurfacePoint()
        {
            try
            {
                this._log.InfoLogThisMethod();
                return this.IController.SynchronousCallWrapper.MeasureSurface().ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Measures the surface point using the Enhanced Single Vector Intersection Algorithm
        /// Measurements are guided by a hint allowing for higher stacking values.
        /// Results include a vector which may provide a more accurate azimuth and elevation
        /// for subsequent measurements.
        /// </summary>
        /// <param name="nominalLocation">Nominal location intended to be measured.</param>
        /// <param name="boxDimension">Box dimension, used to scan and identify the true surface point</param>
        /// <param name="stacking">The stacking value. Number of points per measurement.</param>
        /// <param name="numPoints">The number of points.</param>
        /// <param name="qualityThreshold">The quality threshold - PVI residual value below which it is considered a quality point</param>
        /// <returns>
        /// AER of the measured point
        /// </returns>
        /// <exception cref="ApiException"></exception>
        public AzElRangeVectorQuality MeasureSurfacePointEnhanced(AzElRange nominalLocation, double boxDimension, int stacking, int numPoints, double qualityThreshold = 0)
        {
            try
            {
                this._log.InfoLogThisMethod(nominalLocation, boxDimension, stacking, numPoints, qualityThreshold);
                return
                    this.IController.SynchronousCallWrapper.MeasureSurfacePointEnhanced(
                        nominalLocation.ToInternalAER(),
                        boxDimension,
                        stacking,
                        numPoints,
                        qualityThreshold).ToApiAERVQ();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Internal check for supported stacking values
        /// </summary>
        /// <param name="stacking">The stacking value.</param>
        /// <returns>does stacking value own the appropriate value</returns>
        private bool ParamCheckStacking(int stacking) => Array.FindIndex(ValidStackingValues, cur => (cur == stacking)) >= 0;

        /// <summary>
        /// Performs a var scan. This method blocks until the scan is complete, thus it is recommended to perform this task not on the main GUI thread.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="pointSpacing">distance in meters between points (range = 0.001 to 1.0)</param>
        /// <param name="stacking">The stacking.</param>
        /// <returns>points with calculated quality</returns>
        public IEnumerable<AzElRangeQualityIndex> MeasureVisionScan(IEnumerable<AzElRange> points, double pointSpacing, int stacking = 4)
        {
            try
            {
                // A null input becomes an empty array, so the call can be logged with a length of
                // 0 before the null check below throws.
                var ptList = points != null ? points.ToArray() : new AzElRange[] { };
                this._log.InfoLogThisMethod(ptList.Length, pointSpacing, stacking);
                if (points == null)
                {
                    throw new ArgumentException("points array cannot be null", "points");
                }

                // A segment needs at least a start and an end point.
                if (ptList.Length < 2)
                {
                    throw new ArgumentException("There must be at least 2 points", "points");
                }

                // Spacing is in metres and must lie in the range (0, 1.0]. Exactly 1.0 passes; 0
                // and negatives fail.
                if (pointSpacing <= 0 || pointSpacing > 1.0)
                {
                    throw new ArgumentException("pointSpacing must be greater than zero and less than 1.0m", "pointSpacing");
                }

                // The point list becomes one segment, so validation and execution are shared with
                // the segment overload.
                return this.MeasureVisionScan(new[] { new VisionScanSegment(ptList, pointSpacing) }, stacking);
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Performs a var scan. This method blocks until the scan is complete, thus it is recommended to perform this task not on the main GUI thread.
        /// </summary>
        /// <param name="segments">The segments.</param>
        /// <param name="stacking">The stacking.</param>
        /// <param name="qualityThreshold">Any distance measurements with a quality value above this threshold will be marked as being of high quality.</param>
        /// <returns>points with calculated quality</returns>
        public IEnumerable<AzElRangeQualityIndex> MeasureVisionScan(IEnumerable<VisionScanSegment> segments, int stacking = 4, double qualityThreshold = 50.0)
        {
            IVisionScanAction scanAction = null;
            try
            {
                var segs = segments != null ? segments.ToArray() : new VisionScanSegment[] { };
                this._log.InfoLogThisMethod(segs.Count(), stacking, qualityThreshold);
                // An empty or null segment list is rejected here before any device work begins.
                if (segs.Count() == 0)
                {
                    throw new ArgumentException("you must supply at least one segment", "segments");
                }

                if (!this.ParamCheckStacking(stacking))
                {
                    throw new ArgumentException("stacking must be between 1 and 128 (inclusive), and be a power of 2", " stacking");
                }

                // The index is counted only to name the offending segment in the exception
                // message.
                int segmentIndex = 0;
                foreach (var seg in segs)
                {
                    // Every segment is checked before anything is sent, so one bad segment fails
                    // the whole call with nothing run.
                    if (seg.Points == null || seg.Points.Count() < 2)
                    {
                        throw new ArgumentException(string.Format("segments[{0}].Points must contain at least 2 points", segmentIndex), "segments");
                    }

                    if (seg.PointSpacing <= 0 || seg.PointSpacing > 1.0)
                    {
                        throw new ArgumentException(string.Format("segments[{0}].PointSpacing must be a positive (non-zero) value less than 1.0", segmentIndex), "segments");
                    }

                    segmentIndex++;
                }

                // The error fields are cleared before the action starts, so a result left over
                // from an earlier call cannot be reported for this one.
                this._errorString = null;
                this._error = LRError.None;

                scanAction = (IVisionScanAction)this.IController.ActionFactory.Create("VisionScanAction");
                // Handlers are attached before Execute so no progress or completion event can fire
                // before anyone is listening. The finally block detaches them on every path,
                // including timeout and validation failure.
                scanAction.OnActionComplete += this.Action_OnScanActionComplete;
                scanAction.OnActionProgress += this.Action_OnScanActionProgress;
                this.IController.Session.Connection.OnDisconnect += this.Connection_OnDisconnect;

                // A fresh list per call; the progress handler appends to whatever list this field
                // holds when it fires.
                this._scanPoints = new List<AzElRangeQualityIndex>();

                var scanHelper = new ScanHelper(this.IController);
                // The original segments enumerable is passed on here, not the validated segs
                // array, so it is enumerated again.
                scanHelper.PrepVisionScan(scanAction, segments, stacking, qualityThreshold);
                scanAction.Execute(this.IController);
                // Waits for the completion or disconnect handler to signal the shared event. If
                // neither fires within the timeout, a TimeoutException is thrown and any points
                // already collected are discarded.
                if (!this._done.WaitOne(this.GetTimeoutForCall()))
                {
                    throw new TimeoutException();
                }

                if (this._success)
                {
                    return this._scanPoints;
                }
                else
                {
                    throw LRErrorSupport.BuildAPIException(this._error, this._errorString);
                }
            }
            catch (Exception ex)
            {
                // The collected error string is passed along so the device's message survives the
                // wrap into an ApiException.
                throw ex.ToAPIException(this._errorString);
            }
            finally
            {
                // scanAction is still null when validation or action creation throws, so only
                // handlers that were actually attached are removed.
                if (scanAction != null)
                {
                    scanAction.OnActionComplete -= this.Action_OnScanActionComplete;
                    scanAction.OnActionProgress -= this.Action_OnScanActionProgress;
                }

                // Removing a handler that was never added has no effect on a .NET event, so this
                // line is harmless when the call failed before subscribing.
                this.IController.Session.Connection.OnDisconnect -= this.Connection_OnDisconnect;
            }
        }

        /// <summary>
        /// Validates one metrology segment and throws ArgumentException naming the segment index on
        /// the first bad field. NaN and infinity are rejected explicitly because a NaN value would
        /// pass every range comparison.
        /// </summary>
        private void ParamCheckMetrologyScanSegment(MetrologyScanSegment segment, int index)
        {
            // PointSpacing of exactly 0 passes this check, since only values below zero are
            // rejected.
            if (segment.PointSpacing < 0 || segment.PointSpacing > 1.0 ||
                double.IsNaN(segment.PointSpacing) || double.IsInfinity(segment.PointSpacing))
            {
                throw new ArgumentException(
                    string.Format("segments[{0}].PointSpacing is invalid. It must be greater than zero and less than 1.0", index), "segments");
            }

            if (!this.ParamCheckStacking(segment.SVIStacking))
            {
                throw new ArgumentException(
                    string.Format("segments[{0}].Stacking is invalid. It must be between 1 and 128 (inclusive), and be a power of 2", index), "segments");
            }

            // The box dimension follows the same [0, 1.0] rule as the spacing, with non-finite
            // values rejected.
            if (segment.SVIBoxDimension < 0 || segment.SVIBoxDimension > 1.0 ||
                double.IsNaN(segment.SVIBoxDimension) || double.IsInfinity(segment.SVIBoxDimension))
            {
                throw new ArgumentException(
                    string.Format("segments[{0}].SVIBoxDimension is invalid. It must be greater than zero and less than 1.0", index), "segments");
            }

            // The point count must be from 1 to 1000 inclusive.
            if (segment.SVINumPoints <= 0 || segment.SVINumPoints > 1000)
            {
                throw new ArgumentException(
                    string.Format("segments[{0}].SVINumPoints is invalid. It must be between 1-1000", index), "segments");
            }

            // The threshold has a lower bound of 0 and no upper bound, but it must be finite.
            if (segment.SVIQualityThreshold < 0 || double.IsNaN(segment.SVIQualityThreshold) || double.IsInfinity(segment.SVIQualityThreshold))
            {
                throw new ArgumentException(
                    string.Format("segments[{0}].SVIQualityThreshold is invalid. It must be greater than or equal to zero", index), "segments");
            }
        }

        /// <summary>
        /// Performs a metrology scan. This method blocks until the scan is complete, thus it is recommended to perform this task not on the main GUI thread.
        /// </summary>
        /// <param name="segments">The segments. Currently only a single segment is supported. If more than one segment is provided, only the first will be used</param>
        /// <returns>
        /// points with azerq data
        /// </returns>
        public IEnumerable<AzElRangeVectorQualityIndex> MeasureMetrologyScan(IEnumerable<MetrologyScanSegment> segments)
        {
            IUserScanAction scanAction = null;
            try
            {
                var segs = segments != null ? segments.ToArray() : new MetrologyScanSegment[] { };
                this._log.InfoLogThisMethod(segs.Count());
                if (segs.Count() == 0)
                {
                    throw new ArgumentException("you must supply at least one segment", "segments");
                }

                int segmentIndex = 0;
                foreach (var seg in segs)
                {
                    // Every segment is validated, although the summary says only the first is used
                    // by the scan.
                    this.ParamCheckMetrologyScanSegment(seg, segmentIndex++);
                }

                // The error fields are cleared before the action runs so a failure from a previous
                // call is not reported for this one.
                this._error = LRError.None;
                this._errorString = null;
                scanAction = (IUserScanAction)this.IController.ActionFactory.Create("UserScanAction");
                scanAction.OnActionComplete += this.Action_OnScanActionComplete;
                scanAction.OnActionProgress += this.Action_OnMetrologyScanActionProgress;
                this.IController.Session.Connection.OnDisconnect += this.Connection_OnDisconnect;

                // The metrology progress handler appends vectors to this list.
                this._scanVectors = new List<AzElRangeVectorQualityIndex>();

                var scanHelper = new ScanHelper(this.IController);
                // As in the vision scan, the raw segments enumerable is handed on rather than the
                // array that was checked.
                scanHelper.PrepMetrologyScan(scanAction, segments);

                scanAction.Execute(this.IController);
                // Metrology scans share the same event and timeout as every other blocking action
                // in this class.
                if (!this._done.WaitOne(this.GetTimeoutForCall()))
                {
                    throw new TimeoutException();
                }

                if (this._success)
                {
                    return this._scanVectors;
                }
                else
                {
                    throw LRErrorSupport.BuildAPIException(this._error, this._errorString);
                }
            }
            catch (Exception ex)
            {
                // Unlike the vision scan, the collected error string is not passed to the
                // conversion here.
                throw ex.ToAPIException();
            }
            finally
            {
                if (scanAction != null)
                {
                    scanAction.OnActionComplete -= this.Action_OnScanActionComplete;
                    scanAction.OnActionProgress -= this.Action_OnMetrologyScanActionProgress;
                }

                this.IController.Session.Connection.OnDisconnect -= this.Connection_OnDisconnect;
            }
        }

        /// <summary>
        /// Shared by every blocking action in this class. Losing the connection ends the current
        /// wait at once with NoConnection, so the caller does not sit out the full timeout.
        /// </summary>
        private void Connection_OnDisconnect(object sender, EventArgs e)
        {
            this._error = LRError.NoConnection;
            this._success = false;
            this._done.Set();
        }

        private void Action_OnScanActionProgress(object sender, ActionDataEventArgs e)
        {
            var sad = (ScanActionData)e.Data;

            IEnumerable<AzElRangeQualityIndex> source;
            // Per-point line numbers are used only when the list exists and has exactly one entry
            // per scan point, so Zip pairs them one to one. Otherwise every point in this batch
            // gets the single batch-wide ScanLineNumber.
            if (sad.ScanLineNumbers != null && sad.ScanLineNumbers.Count == sad.ScanData.Count)
            {
                source = sad.ScanData.Zip(sad.ScanLineNumbers, (pt, index) => new AzElRangeQualityIndex(pt.ToApiAERQ(), index));
            }
            else
            {
                source = sad.ScanData.Select(pt => new AzElRangeQualityIndex(pt.ToApiAERQ(), sad.ScanLineNumber));
            }

            // Progress batches are appended in the order they arrive, so the returned list is the
            // concatenation of all batches received before completion.
            this._scanPoints.AddRange(source);
        }

        private void Action_OnMetrologyScanActionProgress(object sender, ActionDataEventArgs e)
        {
            var sad = (MetrologyScanActionData)e.Data;

            IEnumerable<AzElRangeVectorQualityIndex> source;
            // Every vector in one progress batch carries that batch's single line number.
            source = sad.ScanData.Select(vec => new AzElRangeVectorQualityIndex(vec.ToApiAERVQ(), sad.ScanLineNumber));
            this._scanVectors.AddRange(source);
        }

        /// <summary>
        /// Records the result and releases the waiting caller. Success is decided only by the error
        /// code; the error string is kept for the exception message.
        /// </summary>
        private void Action_OnScanActionComplete(object sender, ActionDataEventArgs e)
        {
            this._error = e.Data.ErrorCode.ToAPI();
            this._errorString = e.Data.ErrorString;
            this._success = this._error == LRError.None;
            this._done.Set();
        }

        /// <summary>
        /// Executes the edge search measurement syncronously.
        /// </summary>
        /// <param name="start">The start.</param>
        /// <param name="end">The end.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="clearanceZone">The clearance zone.</param>
        /// <param name="stacking">The stacking.</param>
        /// <param name="maxIterations">The maximum iterations.</param>
        /// <returns>AER of the measured point and the quality value.</returns>
        public AzElRangeQuality MeasureEdgeSearch(AzElRange start, AzElRange end, double tolerance, double clearanceZone, int stacking, int maxIterations)
        {
            try
            {
                this._log.InfoLogThisMethod(start, end, tolerance, clearanceZone, stacking, maxIterations);
                var ret =
                    this.IController.SynchronousCallWrapper.MeasureEdgeSearch(
                        start.ToInternalAER(), 
                        end.ToInternalAER(), 
                        tolerance, 
                        clearanceZone, 
                        stacking, 
                        maxIterations);
                
                return ret.ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Measures the single vector intersection.
        /// </summary>
        /// <param name="nominal">The nominal.</param>
        /// <param name="boxDimension">The box dimension.</param>
        /// <param name="stacking">The stacking.</param>
        /// <param name="numScanPoints">The number scan points.</param>
        /// <param name="qualityThreshold">The quality threshold.</param>
        /// <returns></returns>
        public AzElRangeVectorQuality MeasureSVIntersection(
            AzElRangeVector nominal,
            double boxDimension,
            int stacking,
            int numScanPoints,
            double qualityThreshold = 0)
        {
            try
            {
                this._log.InfoLogThisMethod(nominal, boxDimension, stacking, numScanPoints, qualityThreshold);
                // This cast throws InvalidCastException if the controller is not an MV300-class
                // interface; the catch below turns that into an ApiException.
                var controller = ((IClrControllerMV300)this.IController);

                var ret =
                   controller.SynchronousCallWrapper.MeasurePVI(
                        nominal.ToInternalAERV(),
                        boxDimension,
                        stacking,
                        numScanPoints,
                        qualityThreshold);

                return ret.ToApiAERVQ();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Used by SVI Intertion Enhanced to determine if grouped SVI calls are possible
        /// </summary>
        /// <param name="nominals">list of nominals</param>
        /// <param name="boxDimension">The box dimension.</param>
        /// <param name="stacking">The stacking.</param>
        /// <param name="numScanPoints">The num scan points.</param>
        /// <param name="qualityThreshold">The quality threshold.</param>
        /// <returns>Results, results will have exact same size as nominals</returns>
        public IEnumerable<Tuple<LRError, AzElRangeVectorQuality>> MeasureSVIntersection(
            IEnumerable<AzElRangeVector> nominals,
            double boxDimension,
            int stacking,
            int numScanPoints,
            double qualityThreshold = 0)
        {
            try
            {
                // A null list is sent as an empty array. According to the doc comment the results
                // match the nominals in size and order.
                var ptList = nominals != null ? nominals.ToArray() : new AzElRangeVector[] { };
                this._log.InfoLogThisMethod(ptList.Length, boxDimension, stacking, numScanPoints, qualityThreshold);
                // The helper is disposed when the block exits, on both the return path and the
                // throw path.
                using (var groupHelper = new MeasurePVIGroupHelper(this.Controller))
                {
                    var res = groupHelper.MeasurePVISync(ptList.ToArray(), boxDimension, stacking, numScanPoints, qualityThreshold);
                    // Only the first result is inspected. These three codes describe the whole
                    // request, so the first entry stands for all of them. Other per-point errors
                    // are returned to the caller inside the tuples.
                    if (res != null && res.Length > 0)
                    {
                        // NotSupported means the hardware cannot group calls; the message tells
                        // the caller to measure each point on its own instead.
                        if (res[0].Item1 == LRError.NotSupported)
                        {
                            throw new NotSupportedException("Grouping of SVIntersection calls is not supported on MV200 hardware. Make each SVIntersection call individually");
                        }
                        else if (res[0].Item1 == LRError.NoConnection)
                        {
                            throw LRErrorSupport.BuildAPIException(LRError.NoConnection);
                        }
                        else if (res[0].Item1 == LRError.DeviceBusy)
                        {
                            throw LRErrorSupport.BuildAPIException(LRError.DeviceBusy);
                        }
                    }

                    return res;
                }
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }


        /// <summary>
        /// Performs a trihedral measurement, returning the position and Euler angles of the measured trihedral.
        /// </summary>
        /// <returns>FrameQuality containing information about the pose of the trihedral</returns>
        public FrameQuality MeasureTrihedral()
        {
            try
            {
                this._log.InfoLogThisMethod();
                return this.IController.SynchronousCallWrapper.MeasureTrihedral().ToApiFrameQuality();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Measures the retro reflector.
        /// </summary>
        /// <param name="radius">The radius.</param>
        /// <param name="isSpherical">if set to <c>true</c> [is spherical].</param>
        /// <returns>8 bit integer representing measure quality value, holding 0 &lt;= value &lt;= 100.</returns>
        public AzElRangeQuality MeasureRetroReflector(double radius, bool isSpherical)
        {
            try
            {
                this._log.InfoLogThisMethod(radius, isSpherical);
                var res = this.IController.SynchronousCallWrapper.MeasureRetroReflector(radius, isSpherical);

                return res.ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Gets the focus limits, indicating the minimum and maximum distance at which the laser will focus on measure targets.
        /// If focus limits where not modified this will return { 0, Range.Max }
        /// </summary>
        /// <returns>double array of the Min[0] Max[1] focus values</returns>
        public double[] GetFocusLimits()
        {
            try
            {
                this._log.InfoLogThisMethod();
                return this.IController.SynchronousCallWrapper.GetFocusLimits();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Sets the focus limits, indicating the minimum and maximum distance at which the laser will focus on measure targets.
        /// If focus limits where not modified this will return { 0, Range.Max }
        /// This setting does not wrap straight through to the device, controller will send appropriate stop/start commands to ensure 
        /// device properly limits to the specified focus setting
        /// </summary>
        /// <param name="min">3d optic overview - minimum focus distance</param>
        /// <param name="max">3d optic overview - maximum focus distance</param>
        /// <returns>double array of the Min[0] Max[1] focus values</returns>
        public double[] SetFocusLimits(double min, double max)
        {
            try
            {
                this._log.InfoLogThisMethod(min, max);
                return this.IController.SynchronousCallWrapper.SetFocusLimits(min, max);
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Gets the red laser intensity.
        /// Red must be used as the active/focus laser
        /// </summary>
        /// <returns>current intensity level value meaning 0 &lt;= value &lt;= The intensity levels value.</returns>
        public int GetRedLaserIntensity()
        {
            try
            {
                this._log.InfoLogThisMethod();
                return this.IController.SynchronousCallWrapper.GetRedLaserIntensity();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Sets the red laser intensity.
        /// </summary>
        /// <param name="intensity">level in meaning 0 &lt;= value &lt;= The intensity levels.</param>
        public void SetRedLaserIntensity(int intensity)
        {
            try
            {
                this._log.InfoLogThisMethod(intensity);
                this.IController.SynchronousCallWrapper.SetRedLaserIntensity(intensity);
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Turns on the red-laser focusing mode allowing full red laser intensity
        /// Use GetRedLaserIntensity and SetLaserIntensity to control intensity levels
        /// </summary>
        /// <param name="enable">enable focus laser flage</param>
        public void EnableRedLaserFocus(bool enable)
        {
            try
            {
                this._log.InfoLogThisMethod(enable);
                this.IController.SynchronousCallWrapper.EnableRedLaserFocus(enable);
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Autofocuses the system at the current AER. This method assumes that the laser is pointed at the
        /// estimated location of the reflector or spot, otherwise this method will return LRError.MeasureFailure
        /// When red laser focus is turned on, this method focuses the red laser not the measurement CWL (infared) laser
        /// </summary>
        /// <returns>laser measure position</returns>
        public AzElRange AutoFocus()
        {
            try
            {
                this._log.InfoLogThisMethod();
                return this.IController.SynchronousCallWrapper.AutoFocus().ToApiAER();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Gets the camera focus, this setting is only valid when red laser focus is not turned on. See EnableRedLaserFocus function for more info
        /// </summary>
        /// <returns>The focus value</returns>
        public double GetCameraFocus()
        {
            try
            {
                this._log.InfoLogThisMethod();
                return this.IController.SynchronousCallWrapper.GetCameraFocus();
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Sets the camera focus (range value for the CWL Laser), this setting is only valid when red laser focus is not turned on.  See EnableRedLaserFocus function for more info
        /// when red laser focus is off, the system will use this range value to focus the CWL laser
        /// </summary>
        /// <param name="cameraFocus">range value for the lase</param>
        public void SetCameraFocus(double cameraFocus)
        {
            try
            {
                this._log.InfoLogThisMethod(cameraFocus);
                this.IController.SynchronousCallWrapper.SetCameraFocus(cameraFocus);
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Sets the camera automatic focus. This setting is only valid when red laser focus is not turned on. See EnableRedLaserFocus function for more info
        /// </summary>
        /// <param name="enable">sets whether autofocus is enabled or not</param>
        public void SetCameraAutoFocusEnabled(bool enable)
        {
            try
            {
                this._log.InfoLogThisMethod(enable);
                this.IController.SynchronousCallWrapper.SetCameraAutoFocusEnabled(enable);
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Loads angle calibration parameter file.
        /// Note: This resets all cals currently loaded
        /// </summary>
        /// <param name="parameterFile">parameter param filename of previously supplied cal</param>
        [Obsolete("Angle Only calibrations will be phased out.  Please use device calibration database methods with full calibration file", true)]
        public void LoadAngleCalibrationParameterFile(string parameterFile)
        {
            ILoadAngleCalibrationParameterFileAction loadAngleCalibrationAction = null;
            try
            {
                this._log.InfoLogThisMethod(parameterFile);
                // The is-check lets MV200-class controllers fail with a clear message instead of a
                // cast error later in the call.
                if (!(this.IController is IClrControllerMV300))
                {
                    throw new NotSupportedException("This method is not available to MV200-class hardware").ToAPIException();
                }

                loadAngleCalibrationAction = (ILoadAngleCalibrationParameterFileAction)this.IController.ActionFactory.Create("LoadAngleCalibrationParameterFileAction");
                loadAngleCalibrationAction.OnActionComplete += this.Action_OnLoadCalibFileActionComplete;
                this.IController.Session.Connection.OnDisconnect += this.Connection_OnDisconnect;

                // This call resets the scan-point list although it collects no points itself.
                this._scanPoints = new List<AzElRangeQualityIndex>();

                loadAngleCalibrationAction.ParameterFile = parameterFile;
                loadAngleCalibrationAction.Execute(this.IController);
                // Uses the same event as the scans and completes through
                // Action_OnLoadCalibFileActionComplete or a disconnect.
                if (!this._done.WaitOne(this.GetTimeoutForCall()))
                {
                    throw new TimeoutException();
                }

                if (this._success)
                {
                    return;
                }
                else
                {
                    throw LRErrorSupport.BuildAPIException(this._error, this._errorString);
                }
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
            finally
            {
                if (loadAngleCalibrationAction != null)
                {
                    loadAngleCalibrationAction.OnActionComplete -= this.Action_OnLoadCalibFileActionComplete;
                }

                // The disconnect handler is removed on every exit path so later actions are not
                // signalled by this call's subscription.
                this.IController.Session.Connection.OnDisconnect -= this.Connection_OnDisconnect;
            }
        }

        /// <summary>
        /// Same logic as the scan completion handler, kept as a separate method so the scan and
        /// calibration subscriptions stay distinct.
        /// </summary>
        private void Action_OnLoadCalibFileActionComplete(object sender, ActionDataEventArgs e)
        {
            this._error = e.Data.ErrorCode.ToAPI();
            this._errorString = e.Data.ErrorString;
            this._success = this._error == LRError.None;
            this._done.Set();
        }

        /// <summary>
        /// Gets all available MCMs in the database. If the instrument is not configured to support
        /// MCM database access an exception will be thrown.
        /// </summary>
        /// <param name="distinct">Optional parameter, when passed in will only return distinct entries</param>
        /// <returns>MCMHeader represents a summary of each MCMs in the database</returns>
        public IEnumerable<MCMHeader> GetAllMcmCalibrations(bool distinct = true)
        {
            try
            {
                this._log.InfoLogThisMethod(distinct);
                var dbGetAllMcm = new MCMDBFindAllMcmsCommand(distinct);
                // The cast assumes an MV300-class controller; on other controllers it throws, and
                // the exception is wrapped below.
                var jsonResp = ((IClrControllerMV300)this.IController).SynchronousCallWrapper.SendMCMDBCommand(dbGetAllMcm);
                // A failed database reply becomes an Internal error carrying the device's error
                // text.
                if (jsonResp.Success == false)
                {
                    throw new LRErrorException(LRError.Internal, jsonResp.Error);
                }

                // Deferred Select: each MCMHeader is built when the caller enumerates the result,
                // not when this method returns.
                return MCMDBFindAllMcmsCommand.MCMs(jsonResp).Select(m => new MCMHeader(m));
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Gets the active MCM if there is one. If there is no MCM available returns null.
        /// </summary>
        /// <returns>active MCM or null</returns>
        public MCMHeader GetActiveMcmCalibration()
        {
            try
            {
                this._log.InfoLogThisMethod();
                var dbGetActiveMcm = new MCMDBGetActiveMcmCommand();
                var jsonResp = ((IClrControllerMV300)this.IController).SynchronousCallWrapper.SendMCMDBCommand(dbGetActiveMcm);
                if (jsonResp.Success == false)
                {
                    throw new LRErrorException(LRError.Internal, jsonResp.Error);
                }

                // A successful reply with no active MCM returns null rather than throwing.
                if (MCMDBCommand.IsActiveMCM(jsonResp) == true)
                {
                    return new MCMHeader(MCMDBCommand.ActiveMCM(jsonResp));
                }

                return null;
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Supply the id of the MCM and if it exists it will be made the
        /// active MCM. If the MCM by id does not exists, the no MCM simple factory cal
        /// will be the active calibration.
        /// </summary>
        /// <param name="id">unique db id of the mcm calibration</param>
        /// <returns>on success returns active MCM on failure null</returns>
        public MCMHeader ActivateMcmCalibration(long id)
        {
            try
            {
                this._log.InfoLogThisMethod(id);
                // The id overload needs the MCM database. Without it the call fails with
                // FeatureNotAvailable instead of falling back.
                if (this.Controller.HardwareInfo.IsCapabilitySupported(HardwareCapabilities.MCMDatabase))
                {
                    var dbActivateMcm = new MCMDBActivateMcmCommand(id);
                    var jsonResp = ((IClrControllerMV300)this.IController).SynchronousCallWrapper.SendMCMDBCommand(dbActivateMcm);
                    if (jsonResp.Success == false)
                    {
                        throw new LRErrorException(LRError.Internal, jsonResp.Error);
                    }

                    var mcm = MCMDBCommand.ActiveMCM(jsonResp);
                    // A missing id can still be a successful reply, with no MCM active; that case
                    // returns null.
                    return mcm != null ? new MCMHeader(mcm) : null;
                }
                else
                {
                    throw new LRErrorException(LRError.FeatureNotAvailable, "MCM Database not present on this firmware. Activate MCM by supplying full calibration filename.");
                }
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Supply the name of the mcm and if it exists it will be made the
        /// active MCM. If the MCM by name does not exists, no MCM is the 
        /// active calibration.
        /// </summary>
        /// <param name="name">name of the mcm file</param>
        /// <returns>
        /// on success returns active MCM on failure null
        /// </returns>
        public MCMHeader ActivateMcmCalibration(string name)
        {
            try
            {
                this._log.InfoLogThisMethod(name);
                // Without the MCM database, the name is treated as a calibration file and loaded
                // through the angle-calibration action.
                if (this.Controller.HardwareInfo.IsCapabilitySupported(HardwareCapabilities.MCMDatabase))
                {
                    var dbActivateMcm = new MCMDBActivateMcmCommand(name);
                    var jsonResp = ((IClrControllerMV300)this.IController).SynchronousCallWrapper.SendMCMDBCommand(dbActivateMcm);
                    if (jsonResp.Success == false)
                    {
                        throw new LRErrorException(LRError.Internal, jsonResp.Error);
                    }

                    // As in the id overload, a successful reply with no active MCM returns null.
                    var mcm = MCMDBCommand.ActiveMCM(jsonResp);
                    return mcm != null ? new MCMHeader(mcm) : null;
                }
                else
                {
                    var activateAngleOnlyCalAction =
                        (ILoadAngleCalibrationParameterFileAction)this.IController.ActionFactory.Create("LoadAngleCalibrationParameterFileAction");
                    activateAngleOnlyCalAction.ParameterFile = name;
                    // ExecuteSync blocks on its own, so this path does not use the shared event,
                    // the disconnect handler or this wrapper's timeout.
                    var results = activateAngleOnlyCalAction.ExecuteSync(this.IController);
                    // Any code other than Success is reported as Internal, with the device's error
                    // string as the message.
                    if (results.ErrorCode != ClrError.Success)
                    {
                        throw new LRErrorException(LRError.Internal, results.ErrorString);
                    }

                    // A header with only the name set stands in for the loaded file, because no
                    // database record exists on this path.
                    return new MCMHeader { Name = name };
                }
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }

        /// <summary>
        /// Activate robot frame attempts to overlay the passed in transformation matrix onto the active MCM.
        /// This operation is permanent. If passed in matrix is null or zero-ed out, a scanner-frame MCM will be activated.
        /// If a scanner frame MCM already exists the robot frame will be applied onto the existing MCM.
        /// </summary>
        /// <param name="robotFrame">otaining robot frame values</param>
        /// <returns>Returns the active MCM or null if the active MCM is the default non-MCM</returns>
        public MCMHeader ActivateMcmCalibration(double[] robotFrame)
        {
            try
            {
                this._log.InfoLogThisMethod(robotFrame);
                if (this.Controller.HardwareInfo.IsCapabilitySupported(HardwareCapabilities.MCMDatabase))
                {
                    // The matrix travels as sixteen doubles, one 4x4 transform, so any other
                    // length or a null array is rejected before anything is sent to the device.
                    if (robotFrame == null || robotFrame.Length != 16)
                    {
                        throw new LRErrorException(LRError.InvalidArg, "robotFrame must be a double[16]");
                    }

                    // The flag starts true and stays true only while every one of the sixteen
                    // entries is exactly 0.0; a single non-zero entry turns it false and the frame
                    // is sent as given.
                    var isIdentity = true;
                    for (int i = 0; i < 16; i++)
                    {
                        isIdentity &= robotFrame[i] == 0.0;
                    }

                    // When every entry is zero the boolean overload of the command is used in
                    // place of the matrix one, which per the summary activates a scanner-frame
                    // MCM.
                    var createScannerMcm = isIdentity ? new MCMDBActivateMcmCommand(true) : new MCMDBActivateMcmCommand(robotFrame);
                    var jsonResp = ((IClrControllerMV300)this.IController).SynchronousCallWrapper.SendMCMDBCommand(createScannerMcm);
                    if (jsonResp.Success == false)
                    {
                        throw new LRErrorException(LRError.Internal, jsonResp.Error);
                    }

                    // A successful reply may still report no active MCM; that case is logged with
                    // the reply's error text and returned as null, not thrown.
                    if (MCMDBCommand.IsActiveMCM(jsonResp) == true)
                    {
                        return new MCMHeader(MCMDBCommand.ActiveMCM(jsonResp));
                    }

                    this._log.Info("The factory calibration was activated (no MCM) because: " + jsonResp.Error);
                    return null;
                }
                else
                {
                    // The robot-frame overload has no fallback when the MCM database is absent.
                    throw new LRErrorException(LRError.FeatureNotAvailable, "MCM Database not present on this firmware. Activate MCM by supplying full calibration filename.");
                }
            }
            catch (Exception ex)
            {
                throw ex.ToAPIException();
            }
        }
    }
}
