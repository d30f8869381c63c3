using System;
using System.Collections.Generic;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using System.ComponentModel;
using System.Linq;

namespace AlbeNex.LR.Controller6.Actions
{
    /// <summary>
    /// Runs one sweep along every added segment. Results come back per segment as progress events,
    /// then all together in the done event.
    /// </summary>
    internal class ScanPathAction : Action, IScanPathAction
    {
        #region DataOutput method

        [Flags]
        public enum DataOutputMethod
        {
            /// <summary>
            /// Deliver data in Progress events, as available
            /// </summary>
            ProgressEvent = 0,
            DoneEvent = 1,
        }

        #endregion

        #region ScanPathPoint

        internal class ScanPathPoint
        {
            /// <summary>
            /// Position of this vertex. The move into it is the one that Spacing applies to.
            /// </summary>
            public AzElRange Point;
            /// <summary>
            /// Wanted point spacing for the move ending at Point, in the same units as the
            /// point-to-point distance. A negative value stored on a segment's first point is the
            /// travel velocity, not a spacing.
            /// </summary>
            public double Spacing;

            /// <summary></summary>
            public ScanPathPoint(AzElRange point, double spacing)
            {
                Point = new AzElRange(point);
                Spacing = spacing;
            }
        }
        #endregion

        #region Members

        // internals
        private int _tid = 0;
        /// <summary>
        /// Stays null if the controller passed in is not an IClrControllerMV300; Execute then ends
        /// the action with BadObject.
        /// </summary>
        private IClrControllerMV300 _controller = null;

        // measurement goes here
        private MList<AzElRangeQuality> _actionPoints = null;
        /// <summary>
        /// Parallel to _actionPoints: entry k is the segment index for measured point k.
        /// </summary>
        private MList<int> _actionPointScanLineIndices = null;
        // data due back for this segment
        private MList<AzElRangeQuality> _progressPoints = null;
        // which segment we're in
        private int _whichScanLine = 0;
        /// <summary>
        /// One inner list per segment, in path order.
        /// </summary>
        private List<List<ScanPathPoint>> _points = new List<List<ScanPathPoint>>();
        /// <summary>
        /// Transaction number that must be seen before scan data is accepted while the session is
        /// in a group.
        /// </summary>
        private int _previousTransactionNumber = -1;
        /// <summary>
        /// Starts true. It is only cleared in Execute for a grouped session, and set again by
        /// _controller_OnClrTransaction.
        /// </summary>
        private bool _acceptScanData = true;
        private ScanPathActionLogger _logger = new ScanPathActionLogger();

        //
        //Parameters follow
        //

        private string _sLabel = "ScanPath";
        private double _rRequiredQuality = 30;
        private int _stacking = 1;
        /// <summary>
        /// rad/s. It is sent negated so the controller can tell travel moves from measuring moves.
        /// </summary>
        private double _travelAngularVelocity = LRRegistry.GetRegValueDouble("ScanPathActionTravelAngularVelocity", 0.1);
        private double _demultiplexerEpsilon = LRRegistry.GetRegValueDouble("ScanPathActionDemultiplexerEpsilon", 0.0005);
        private ScanPathActionDemultiplexMethod _demultiplexMethod = LRRegistry.GetRegValueEnum<ScanPathActionDemultiplexMethod>("ScanPathActionDemultiplexMethod", ScanPathActionDemultiplexMethod.EmbeddedIndex);
        private bool _doppler = false;
        private IScanLineDemuxFilter _scanLineDemultiplexer = null;
        private DataOutputMethod _dataOutputMethod = DataOutputMethod.ProgressEvent;

        #endregion

        #region Properties

        /// <summary>
        /// The required quality for returned points
        /// </summary>
        [Category("Parameters"), Description("The required quality for returned points")]
        public double RequiredQuality
        {
            get { return _rRequiredQuality; }
            set { _rRequiredQuality = value; }
        }

        /// <summary>
        /// The stacking to use for the scan
        /// </summary>
        [Category("Parameters"), Description("The stacking to use for the scan")]
        public int Stacking
        {
            get { return _stacking; }
            set { _stacking = value; }
        }

        /// <summary>
        /// Whether or not to estimate Doppler
        /// </summary>
        [Category("Parameters"), Description("Doppler Correction")]
        public bool Doppler
        {
            get { return _doppler; }
            set { _doppler = value; }
        }

        /// <summary>
        /// The angular velocity used when not measuring (moving between segments)
        /// </summary>
        [Category("Parameters"), Description("The angular velocity (rad/s) used when not measuring (moving between segments)")]
        public double TravelAngularVelocity
        {
            get { return _travelAngularVelocity; }
            set { _travelAngularVelocity = value; }
        }

        /// <summary>
        /// The angular epsilon used when carousing though the arrays of measurements from the controller
        /// </summary>
        [Category("Parameters"), Description("The angular (rad) epsilon used to match scanned points to the input scan lines")]
        public double DemultiplexerEpsilon
        {
            get { return _demultiplexerEpsilon; }
            set { _demultiplexerEpsilon = value; }
        }

        /// <summary>
        /// The method to use to de-multiplex scanned points back into individual scan lines.
        /// </summary>
        [Category("Parameters"), Description("Which algorithm should be used to determine which input scan line each measured point corresponds to")]
        public ScanPathActionDemultiplexMethod DemultiplexMethod
        {
            get { return _demultiplexMethod; }
            set { _demultiplexMethod = value; }
        }

        /// <summary></summary>
        [Category("Parameters"), Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// How the data should be delivered (at the end, or incrementally as available)
        /// </summary>
        public DataOutputMethod DataDelivery
        {
            get { return _dataOutputMethod; }
            set { _dataOutputMethod = value; }
        }

        /// <summary>
        /// The number of scan segments needed
        /// </summary>
        public int NumberOfSegments
        {
            get { return _points.Count; }
        }

        /// <summary>
        /// The total number of points
        /// </summary>
        public int NumberOfPoints
        {
            // Counts every stored vertex, including repeats that CalculatePoints later drops, so
            // it can exceed the number sent to the controller.
            get
            {
                int iNumOfPoints = 0;
                foreach(List<ScanPathPoint> line in _points)
                {
                    iNumOfPoints += line.Count;
                }
                return iNumOfPoints;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clear the points (can be used to cancel segments already added)
        /// </summary>
        public void ClearPoints()
        {
            _points.Clear();
        }

        internal List<List<ScanPathPoint>> Points
        {
            get { return _points; }
        }
        #endregion

        #region Scan Capture

        /// <summary>
        /// Add a segment (contiguous scan line) to the scan path
        /// </summary>
        public void AddSegment(AzElRange[] aer, double[] spacing)
        {
            // A segment needs at least two points and either one spacing per point or one per move
            // between points. Any other length is rejected.
            if (aer.Length < 2 || (aer.Length != spacing.Length && aer.Length - 1 != spacing.Length))
            {
                MError.Throw("InvalidInput");
            }

            List<double> velocityOrSpacing = new List<double>();
            // first one is actually velocity to next point, others are linear spacings
            if (spacing.Length == aer.Length - 1)
            {
                // With one spacing per move, the travel velocity is put in front so spacing j
                // lines up with point j+1.
                velocityOrSpacing.Add(-TravelAngularVelocity);
            }
            velocityOrSpacing.AddRange(spacing);
            // Zip pairs the two lists by position. For example, 3 points with spacings {a, b} give
            // point 0 the travel velocity, point 1 a, and point 2 b.
            List<ScanPathPoint> result = aer.Zip(velocityOrSpacing, (p, s) => new ScanPathPoint(p, s)).ToList();
            _points.Add(result);
        }
        #endregion

        #region Action Support

        /// <summary>
        /// Only field 1, the label, is read, and at least 2 fields are required (as for the surface action).
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            if (substrs == null || substrs.Length < 2)
                return false;
            _sLabel = substrs[1];
            return true;
        }

        /// <summary> 
        /// Execute the action on the controller.
        /// </summary>
        public override void Execute(IClrController controller)
        {
            _controller = controller as IClrControllerMV300;
            // reset points
            _actionPoints = new MList<AzElRangeQuality>();
            _actionPointScanLineIndices = new MList<int>();
            _progressPoints = new MList<AzElRangeQuality>();
            _whichScanLine = 0;

            _logger.OnActionStarted(this);

            // if not controller, error out
            if (_controller == null)
            {
                ClrError clrErr = ClrError.BadObject;
                ActionData actDat = new ScanActionData(Label, new MList<int>(), new MList<AzElRangeQuality>(),
                                                       clrErr, ErrorLookup.ErrorToString(clrErr));
                FireEventDone(actDat);
                return;
            }

            // check validity
            bool bValid = false;
            // Despite its name, bValid is set when the path is unusable: no segments, or any
            // segment with fewer than two points. Either ends the action with BadObject.
            if (_points.Count == 0)
            {
                bValid = true;
            }
            foreach(List<ScanPathPoint> points in _points)
            {
                if (points.Count < 2)
                {
                    bValid = true;
                }
            }
            if (bValid)
            {
                ClrError ccb = ClrError.BadObject;
                ActionData actDat = new ScanActionData(Label, new MList<int>(), new MList<AzElRangeQuality>(),
                                                       ccb, ErrorLookup.ErrorToString(ccb));
                FireEventDone(actDat);
                return;
            }

            // in a group, ignore scan data until the preceding transaction has completed
            if (controller.Session.IsInGroup)
            {
                // The grouped transaction queued ahead of this one may still report scan data, and
                // that data must not be taken as this sweep's.
                _acceptScanData = false;
            }

            // hook up handlers
            controller.OnScanData += controller_OnScanData;
            // Handlers are attached before MeasureScanPath is sent, so events arriving right after
            // the request are not missed.
            _controller.OnMeasuredScanPath += _controller_OnMeasuredScanPath;
            if (!_acceptScanData)
            {
                controller.OnClrTransaction += _controller_OnClrTransaction;
            }

            // calculate points
            if (controller.Session.CurrentUserLevel == UserLevel.Engineering ||
                controller.Session.LinearityInThreshold)
            {
                // The sweep is only sent at Engineering level or when LinearityInThreshold holds.
                // Otherwise _tid is set to UnsafeState below.
                List<AzElRange> pointsAer = new List<AzElRange>();
                List<double> pointsSpeed = new List<double>();

                CalculatePoints(pointsAer, pointsSpeed);
                // init demuxer
                switch(DemultiplexMethod)
                {
                    case ScanPathActionDemultiplexMethod.None:
                        _scanLineDemultiplexer = new ScanLineDemuxNullFilter();
                        break;
                    case ScanPathActionDemultiplexMethod.ProximityIndex:
                        _scanLineDemultiplexer = new ScanLineDemuxProximityFilter();
                        break;
                    case ScanPathActionDemultiplexMethod.EmbeddedIndex:
                        _scanLineDemultiplexer = new ScanLineDemuxEmbeddedFilter();
                        break;
                }
                // Each Execute builds a fresh demultiplexer for the current _points. The epsilon
                // is set after InitPath because only GetScanLineFor uses it.
                _scanLineDemultiplexer.InitPath(_points);
                _scanLineDemultiplexer.AngularTrackingEpsilon = DemultiplexerEpsilon;

                // send to controller
                _tid = _controller.MeasureScanPath(pointsAer.ToArray(), pointsSpeed.ToArray(), Stacking, Doppler);
            }
            else
            {
                _tid = (int)ClrError.UnsafeState;
            }

            // check for errors
            if (_tid < 0)
            {
                // unhook handlers
                controller.OnScanData -= controller_OnScanData;
                // A negative _tid is a ClrError code, not a transaction number, so no completion
                // event will come and the handlers must be removed here.
                _controller.OnMeasuredScanPath -= _controller_OnMeasuredScanPath;
                controller.OnClrTransaction -= _controller_OnClrTransaction;

                // fire event
                ClrError ce = (ClrError)_tid;
                ActionData actDat = new ScanActionData(Label, new MList<int>(), new MList<AzElRangeQuality>(), ce,
                                                       ErrorLookup.ErrorToString(ce));
                FireEventDone(actDat);
                return;
            }

            if (!_acceptScanData)
            {
                // The preceding transaction is taken to be the one numbered one below this
                // sweep's.
                _previousTransactionNumber = _tid - 1;
            }
        }

        /// <summary></summary>
        protected override void Cleanup()
        {
            base.Cleanup();

            if (_controller != null)
            {
                // Removes every handler Execute may have attached, including the transaction
                // handler that the completion path leaves in place.
                _controller.OnClrTransaction -= _controller_OnClrTransaction;
                _controller.OnScanData -= controller_OnScanData;
                _controller.OnMeasuredScanPath -= _controller_OnMeasuredScanPath;
            }
        }

        #endregion

        #region Event Handling

        private void _controller_OnClrTransaction(object sender, ClrEventArgsTxn<ITxn> e)
        {
            // start accepting scan data once the preceding transaction is seen
            if (e.TransID == _previousTransactionNumber)
            {
                // From here on, scan data is processed. The flag is never cleared again within
                // this action.
                _acceptScanData = true;
            }
        }

        private void controller_OnScanData(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            try
            {
                // might not be scan data, so exit if it's not in this txn
                if (!e.Success || e.Txn?.ScanData == null)
                {
                    return;
                }

                if (!_acceptScanData)
                {
                    return;
                }

                // loop through each point...
                foreach (AzElRangeVectorQuality p in e.Txn.ScanData)
                {
                    // check its quality...
                    if (p.Quality > _rRequiredQuality)
                    {
                        int iWhichScanLine = -1;
                        //Check the point if it is on the same scan line as last time. if it isn't....
                        iWhichScanLine = _scanLineDemultiplexer.GetScanLineFor(p.Point, e.Txn.ScanLineIndex);
                       
                        // Logged with the demultiplexed index, which is -1 when no segment
                        // matched.
                        _logger.OnScanData(new AzElRangeQuality(p.Point, p.Quality),
                                           iWhichScanLine);
                        
                        // if it's a belongin the current scanline, add it
                        if (iWhichScanLine != -1)
                        {
                            // mark progress on which scan line, if not point based
                            if (iWhichScanLine != _whichScanLine)
                            {
                                if ((DataDelivery & DataOutputMethod.ProgressEvent) == 0)
                                {
                                    // The demultiplexer has moved to a new segment, so the points
                                    // gathered for the previous segment are sent first and the
                                    // list is emptied.
                                    FireEventProgress(new ScanActionData(Label, _whichScanLine, _progressPoints,
                                                                         e.Error.ErrorCode, e.Error.ErrorString));
                                    // clear out progress points
                                    _progressPoints.Clear();
                                }

                                // bump the counter until we're back on track... we may have skipped over a scan line.
                                for (++_whichScanLine; _whichScanLine < iWhichScanLine; _whichScanLine++)
                                {
                                    // Each segment skipped over still gets its own progress event,
                                    // with no points. When the new index is ahead, _whichScanLine
                                    // equals iWhichScanLine after the loop.
                                    if ((DataDelivery & DataOutputMethod.ProgressEvent) == 0)
                                    {
                                        FireEventProgress(new ScanActionData(Label, _whichScanLine, _progressPoints,
                                                                             e.Error.ErrorCode, e.Error.ErrorString));
                                        // clear out progress points
                                        _progressPoints.Clear();
                                    }
                                }
                            }
                            // add to progress & master point lists
                            _progressPoints.Add(new AzElRangeQuality(p.Point, p.Quality));
                            _actionPoints.Add(new AzElRangeQuality(p.Point, p.Quality));
                            // Added together with the point so the two lists keep equal length.
                            _actionPointScanLineIndices.Add(_whichScanLine);
                        }
                    }
                    else
                    {
                        // Int32.MinValue marks a point rejected for quality (quality must be
                        // strictly above RequiredQuality), kept apart from -1, which means no
                        // segment matched.
                        _logger.OnScanData(new AzElRangeQuality(p.Point, p.Quality),
                                           Int32.MinValue);
                    }
                }
            }
            catch(Exception ex)
            {
                // Points from this transaction that were added before the failure stay in the
                // results.
                MError.Dismiss("Error receiving scan data! Attempting to proceed (ignoring data in this txn)", ex);
            }
        }

        private void _controller_OnMeasuredScanPath(object sender, ClrEventArgsTxn<ITxnClrMeasureScanPath> e)
        {
            // Only the completion of this sweep counts. Zeroing _tid makes any repeated completion
            // event for it ignored.
            if (_tid == e.TransID)
            {
                _tid = 0;

                // detach event handlers
                if (_controller != null)
                {
                    _controller.OnScanData -= controller_OnScanData;
                    _controller.OnMeasuredScanPath -= _controller_OnMeasuredScanPath;
                }

                // fire remaining progress points
                if (_progressPoints.Count > 0)
                {
                    if ((DataDelivery & DataOutputMethod.ProgressEvent) == 0)
                    {
                        FireEventProgress(new ScanActionData(Label, _whichScanLine, _progressPoints,
                                                             e.Error.ErrorCode, e.Error.ErrorString));
                    }
                    // The segment that was still open is closed, so the loop below starts at the
                    // first segment that received nothing.
                    _progressPoints.Clear();

                    // bump current index
                    _whichScanLine++;
                }

                // make sure they are all clear (or just clear it, not sure why we'd test)
                for (; _whichScanLine < NumberOfSegments; ++_whichScanLine)
                {
                    // Segments never reached still get a progress event with no points, so indices
                    // up to NumberOfSegments - 1 are all reported.
                    if ((DataDelivery & DataOutputMethod.ProgressEvent) == 0)
                    {
                        FireEventProgress(new ScanActionData(Label, _whichScanLine, _progressPoints,
                                                             e.Error.ErrorCode, e.Error.ErrorString));
                    }

                    _progressPoints.Clear();
                }

                // fire event with all points
                ActionData actDat = new ScanActionData(Label, _actionPointScanLineIndices, _actionPoints, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(actDat);
                _logger.OnActionDone();
            }
        }
        #endregion

        #region Support Methods

        /// <summary>
        /// Flattens all segments into one list of vertices and a velocity per vertex. A vertex
        /// equal to the previous one is sent only once. When a segment starts where the last one
        /// ended, no travel move is sent.
        /// </summary>
        private void CalculatePoints(List<AzElRange> points, List<double> velocities)
        {
            AzElRange prev = null;
            foreach (List<ScanPathPoint> sppList in _points)
            {
                for (int i = 0; i < sppList.Count; i++)
                {
                    // The same rule is used by ScanLineDemuxEmbeddedFilter.InitPath, so its index
                    // map lines up with the points sent here.
                    if(!AzElRange.SamePoint(prev, sppList[i].Point))
                    {
                        points.Add(sppList[i].Point);
                        // The first point of each segment is reached by a travel move at negative
                        // TravelAngularVelocity. Later points use the spacing stored on the point
                        // being moved to.
                        velocities.Add(i == 0 ? -TravelAngularVelocity : CalculateVelocity(sppList[i - 1].Point, sppList[i].Point, sppList[i].Spacing));
                    }
                    prev = sppList[i].Point;
                }
            }
        }

        /// <summary>
        /// Compute the velocity needed to get from one point to another at a given speed
        /// </summary>
        private double CalculateVelocity(AzElRange from, AzElRange to, double pointSpacing)
        {
            double rate = CalcDataRate();
            // A zero spacing is rejected before it reaches the division below.
            if (pointSpacing == 0.0)
            {
                MError.Throw("InvalidPointSpacing");
            }

            //calc angle between two points
            AsiPoint3D ptFromAer = from.ToAsiPoint3D();
            AsiPoint3D ptToAer = to.ToAsiPoint3D();
            // Straight-line distance between the two points. Dividing it by the spacing gives the
            // number of points to measure on this move.
            double rRange = ptFromAer.Distance(ptToAer);

            double fFromLensq = (ptFromAer.X * ptFromAer.X + ptFromAer.Y * ptFromAer.Y + ptFromAer.Z * ptFromAer.Z);
            double fToLensq = (ptToAer.X * ptToAer.X + ptToAer.Y * ptToAer.Y + ptToAer.Z * ptToAer.Z);
            // Angle between the two position vectors, seen from the instrument.
            double fAngle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, (ptFromAer.X * ptToAer.X + ptFromAer.Y * ptToAer.Y + ptFromAer.Z * ptToAer.Z) /
                                      Math.Sqrt(fFromLensq * fToLensq))));

            //calc angular velocity
            int iPoints = (int)Math.Ceiling(rRange / pointSpacing);

            // Coincident points give zero and are raised to one point, so the move still has a
            // finite duration.
            if (iPoints < 1)
            {
                iPoints = 1;
            }

            // Seconds for the move. For example, 100 points at 4000 per second take 0.025 s, and a
            // 0.05 rad move then runs at 2 rad/s.
            double fTheta = iPoints / rate;
            return fAngle / fTheta;
        }

        /// <summary>
        /// Return the data rate for the current operation
        /// </summary>
        private double CalcDataRate()
        {
            // Points per second. For example, Stacking 2 with Doppler gives 4000 / 2 / 2 = 1000.
            return 4000.0 / Stacking / (Doppler ? 2.0 : 1.0);
        }
        #endregion
    }
}
