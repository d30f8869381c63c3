/*
 * Drives a controller to scan a circular hole and fit its edge, reporting progress and a final
 * fitted circle with a 0–100 quality through the action's events. Execute can first run a group
 * that measures eight surface points on a ring around the nominal circle and fits a plane to them
 * to correct the center and normal. That group's done handler then calls ScanHole, which Execute
 * calls directly when the search is off. ScanHole builds a square grid of scan lines in the
 * circle's plane, issues them as one group, and files each scan's above-threshold points by scan
 * index as data events arrive. When the scan group finishes, points are de-duplicated, merged per
 * line, filtered to those with close neighbors and passed to CalculateCircleEdge, which filters by
 * depth, chamfer and surface angle, refits and grades the result.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Text;

using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using Math = System.Math;
using BooleanConverter = System.ComponentModel.BooleanConverter;


namespace AlbeNex.LR.Controller6.Actions
{
    /// <summary>
    /// The X/Y/Z and I/J/K properties are the same fields exposed through ConverterPoint and
    /// ConverterVector, so editing either form updates the other.
    /// </summary>
    class CircleScanAction : Action, ICircleScanAction, IPointConverter, IVectorConverter
    {
        /// <summary>
        /// Holds the group id returned by EndGroup while a group is pending, 0 when idle or after
        /// its group-done event was handled, and a negative ClrError code when a controller call
        /// failed.
        /// </summary>
        private int _tid = 0;

        private double _rX;
        private double _rY;
        private double _rZ;
        private double _rI;
        private double _rJ;
        /// <summary>
        /// The nominal normal defaults to +Z.
        /// </summary>
        private double _rK = 1.0;
        private double _rR = 1.0;
        /// <summary>
        /// Compared in CalculateCircleEdge against a dot product of two unit vectors, so it acts as
        /// a cosine between -1 and 1.
        /// </summary>
        private double _rAngleCompare;
        private double _rOuterCoverage;
        private double _rPointSpacing;
        /// <summary>
        /// Scan points are kept only when their quality is strictly greater than this value.
        /// </summary>
        private double _rRequiredQuality = 30.0;
        private string _sLabel = "CircleScan";

        private int _nStacking = 1;
        private int _nLineCount = 10;
        private int _nDecimation = 96;
        private bool _bDoppler = true;
        /// <summary>
        /// Recomputed by CalcScanLines: each nominal line is scanned this many times, and those
        /// scans sit consecutively in _actionPoints.
        /// </summary>
        private int _nbScansPerLine = 1;
        /// <summary>
        /// AllowedDepth, ChamferEdge and ReflectionNoiseFloor are not among the SetParameters
        /// fields and change only through their properties.
        /// </summary>
        private double _rAllowedDepth = 1.0;
        private double _rChamferEdge;
        private bool _bHoleSearch = false;
        private double _rReflectionNoiseFloor;

        private IClrController _controller = null;
        /// <summary>
        /// One list per issued scan line, in the order CalcScanLines returned them; _onScan selects
        /// the list that incoming data goes into.
        /// </summary>
        private MList<AzElRangeQuality>[] _actionPoints = null;
        /// <summary>
        /// Cartesian surface points measured during the hole search.
        /// </summary>
        private AsiPoint3DCollection _findHolePoints = null;

        /// <summary>
        /// Each instance is both a sortable item and a comparer that orders two SortPoints by
        /// ascending Distance, as SortSingleScan uses it with Array.Sort.
        /// </summary>
        private class SortPoint : IComparer
        {
            public AzElRangeQuality Point;
            public double Distance;

            int IComparer.Compare(Object x, Object y)
            {
                SortPoint p1 = x as SortPoint;
                SortPoint p2 = y as SortPoint;

                if (p1.Distance < p2.Distance)
                {
                    return -1;
                }
                else if (p1.Distance > p2.Distance)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        private static readonly ILog log = LogManager.GetLogger();

        [Category("Parameters"),
         Description("The required quality for returned points")]
        public double RequiredQuality
        {
            get { return _rRequiredQuality; }
            set { _rRequiredQuality = value; }
        }

        [Category("Parameters"),
         Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        [TypeConverter(typeof(Point3DConverter)),
         Category("Circle Location"),
         Description("The X position")]
        public double X
        {
            get { return _rX; }
            set { _rX = value; }
        }

        [TypeConverter(typeof(Point3DConverter)),
         Category("Circle Location"),
         Description("The Y position")]
        public double Y
        {
            get { return _rY; }
            set { _rY = value; }
        }

        [TypeConverter(typeof(Point3DConverter)),
         Category("Circle Location"),
         Description("The Z position")]
        public double Z
        {
            get { return _rZ; }
            set { _rZ = value; }
        }

        [TypeConverter(typeof(Point3DConverter)),
         Category("Circle Orientation"),
         Description("The normal vector in X direction")]
        public double I
        {
            get { return _rI; }
            set { _rI = value; }
        }

        [TypeConverter(typeof(Point3DConverter)),
         Category("Circle Orientation"),
         Description("The normal vector in Y direction")]
        public double J
        {
            get { return _rJ; }
            set { _rJ = value; }
        }

        [TypeConverter(typeof(Point3DConverter)),
         Category("Circle Orientation"),
         Description("The normal vector in Z direction")]
        public double K
        {
            get { return _rK; }
            set { _rK = value; }
        }

        [TypeConverter(typeof(LinearConverter)),
         Category("Circle Parameters"),
         Description("The design radius of the circle")]
        public double Radius
        {
            get { return _rR; }
            set { _rR = value; }
        }

        /// <summary>
        /// A request below the range-based minimum computed in CalcScanLines is raised to that
        /// minimum and causes extra scans per line.
        /// </summary>
        [TypeConverter(typeof(AngleConverter)),
         Category("Parameters"),
         Description("The angular point spacing requested")]
        public double PointSpacing
        {
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }

        [TypeConverter(typeof(LinearConverter)),
         Category("Parameters"),
         Description("The cosine of the angle to compare for surface normal rejection")]
        public double AngleCompare
        {
            get { return _rAngleCompare; }
            set { _rAngleCompare = value; }
        }

        [TypeConverter(typeof(LinearConverter)),
         Category("Parameters"),
         Description("The distance on outside of the circle to scan")]
        public double OuterCoverage
        {
            get { return _rOuterCoverage; }
            set { _rOuterCoverage = value; }
        }

        [Category("Parameters"),
         Description("The line count")]
        public int LineCount
        {
            get { return _nLineCount; }
            set { _nLineCount = value; }
        }

        [Category("Parameters"),
         Description("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        [Category("Parameters"),
         Description("The decimation value")]
        public int Decimation
        {
            get { return _nDecimation; }
            set { _nDecimation = value; }
        }

        [TypeConverter(typeof(BooleanConverter)),
         Category("Parameters"),
         Description("Whether or not to use doppler during the scan")]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }

        [TypeConverter(typeof(LinearConverter)),
        Category("Parameters"),
        Description("The maximum depth the hole can be, points computed deeper are considered not on the feature")]
        public double AllowedDepth
        {
            get { return _rAllowedDepth; }
            set { _rAllowedDepth = value; }
        }

        [TypeConverter(typeof(LinearConverter)),
        Category("Parameters"),
        Description("The points in the vicinity of the edge to be consider as part of a chamfer and are not considered on the feature")]
        public double ChamferEdge
        {
            get { return _rChamferEdge; }
            set { _rChamferEdge = value; }
        }

        [TypeConverter(typeof(BooleanConverter)),
         Category("Parameters"),
         Description("Whether or not to search for the hole before scanning")]
        public bool HoleSearch
        {
            get { return _bHoleSearch; }
            set { _bHoleSearch = value; }
        }

        [Category("Parameters"),
         Description("The noise floor value used to determine reflections")]
        public double ReflectionNoiseFloor {
            get { return _rReflectionNoiseFloor; }
            set { _rReflectionNoiseFloor = value; }
        }

        /// <summary>
        /// Each get builds a new point from the fields, so changing the returned point does not
        /// move the circle; assigning the property writes X, Y and Z together.
        /// </summary>
        [Browsable(false)]
        public AsiPoint3D ConverterPoint
        {
            get { return new AsiPoint3D(_rX, _rY, _rZ); }
            set
            {
                _rX = value.X;
                _rY = value.Y;
                _rZ = value.Z;
            }
        }

        /// <summary>
        /// Like ConverterPoint, the getter returns a new vector, and the setter writes all three
        /// components.
        /// </summary>
        [Browsable(false)]
        public AsiVector3D ConverterVector
        {
            get { return new AsiVector3D(_rI, _rJ, _rK); }
            set
            {
                _rI = value.I;
                _rJ = value.J;
                _rK = value.K;
            }
        }

        /// <summary>
        /// Stores the controller for the handlers that run later; results arrive through
        /// FireEventDone, either from a group-done handler or immediately when a controller call
        /// returns an error.
        /// </summary>
        public override void Execute(IClrController controller)
        {
            _controller = controller;

            if (_bHoleSearch)
            {
                FindHole();
            }
            else
            {
                ScanHole(false, _rX, _rY, _rZ, _rI, _rJ, _rK);
            }
        }

        /// <summary>
        /// Measures eight points on a ring of radius Radius + OuterCoverage around the nominal
        /// center, in the plane perpendicular to the nominal normal, as one controller group;
        /// handlers are attached before the group starts so its measurements reach _findHolePoints.
        /// </summary>
        private void FindHole()
        {
            _findHolePoints = new AsiPoint3DCollection();
            _controller.OnMeasuredSurface += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
            _controller.OnGroupDone += new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);

            _tid = _controller.StartGroup();
            if (_tid > 0)
            {
                // v, w and v1 form an orthonormal frame: v along the normal, w and v1 spanning the
                // circle's plane.
                AsiVector3D v = new AsiVector3D(_rI, _rJ, _rK);
                v.UnitizeThis();
                AsiVector3D w = v.PerpendicularVector();
                w.UnitizeThis();
                AsiVector3D v1 = v.Cross(w);
                v1.UnitizeThis();

                AsiPoint3D p = new AsiPoint3D(_rX, _rY, _rZ);
                // 0.7071067811865476 is cos 45°, so the diagonal points share the radius of the
                // axis points and p1 to p8 step around the ring in 45° steps; with Radius 1 and
                // OuterCoverage 0.5, length is 1.5 × 0.7071 ≈ 1.061 along each axis.
                double length = (_rOuterCoverage + _rR) * 0.7071067811865476;
                AsiPoint3D p1 = p + (w * length) + (v1 * length);
                AsiPoint3D p2 = p + (w * (_rOuterCoverage + _rR));
                AsiPoint3D p3 = p + (w * length) - (v1 * length);
                AsiPoint3D p4 = p - (v1 * (_rOuterCoverage + _rR));
                AsiPoint3D p5 = p - (w * length) - (v1 * length);
                AsiPoint3D p6 = p - (w * (_rOuterCoverage + _rR));
                AsiPoint3D p7 = p - (w * length) + (v1 * length);
                AsiPoint3D p8 = p + (v1 * (_rOuterCoverage + _rR));
                // Each ring point is converted to azimuth, elevation and range, positioned to and
                // measured in turn.
                AzElRange aer = new AzElRange(p1);
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.MeasureSurface();

                aer = new AzElRange(p2);
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.MeasureSurface();

                aer = new AzElRange(p3);
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.MeasureSurface();

                aer = new AzElRange(p4);
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.MeasureSurface();

                aer = new AzElRange(p5);
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.MeasureSurface();

                aer = new AzElRange(p6);
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.MeasureSurface();

                aer = new AzElRange(p7);
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.MeasureSurface();

                aer = new AzElRange(p8);
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.MeasureSurface();

                // The id matched later in the group-done handler is the one EndGroup returns,
                // replacing the StartGroup id.
                _tid = _controller.EndGroup();
            }

            // A negative id from StartGroup or EndGroup is a ClrError code: both handlers are
            // removed, which works with new delegates because delegates for the same instance and
            // method compare equal, and the error is reported with an empty point list.
            if (_tid < 0)
            {
                _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);

                ClrError error = (ClrError)_tid;
                var doneEvent = new ScanActionData(
                    this.Label,
                    0,
                    new MList<AzElRangeQuality>(),
                    error,
                    ErrorLookup.ErrorToString(error));

                this.FireEventDone(doneEvent);
            }
        }

        /// <summary>
        /// Runs when any group finishes but acts only on the search group; resetting _tid to 0
        /// turns a repeated event into a no-op, and the handlers are detached before ScanHole
        /// attaches its own and starts the next group.
        /// </summary>
        void _controllerFindHole_OnGroupDone(object sender, ClrEventArgs e)
        {
            if (_tid == e.TransID)
            {
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);
                }

                // Starts from the nominal center and normal, which pass through unchanged when
                // fewer than three points were measured or the plane fit returns null.
                double x = _rX;
                double y = _rY;
                double z = _rZ;
                double ii = _rI;
                double jj = _rJ;
                double kk = _rK;
                bool useFit = false;

                if (_findHolePoints.Count > 2)
                {
                    AsiPlane plane = AsiPlane.LSQ(_findHolePoints);
                    if (plane != null)
                    {
                        // The fitted normal is flipped when it opposes the nominal one, so the
                        // scan keeps the nominal orientation.
                        if (plane.Vector.Dot(new AsiVector3D(ii, jj, kk)) < 0.0)
                        {
                            plane.Vector.IJK(-plane.Vector.I, -plane.Vector.J, -plane.Vector.K);
                        }
                        // The nominal center is projected onto the fitted plane, and useFit then
                        // makes CalculateCircleEdge re-estimate the center from the scan.
                        AsiPoint3D p = plane.Project(new AsiPoint3D(x, y, z));
                        x = p.X;
                        y = p.Y;
                        z = p.Z;

                        ii = plane.Vector.I;
                        jj = plane.Vector.J;
                        kk = plane.Vector.K;
                        useFit = true;
                    }
                }

                ScanHole(useFit, x, y, z, ii, jj, kk);
            }
        }

        /// <summary>
        /// Each successful measurement adds one point built from the transaction's first azimuth,
        /// elevation and range; failed or empty events are ignored, so fewer than eight points may
        /// be collected.
        /// </summary>
        void _controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if ((e.Success == false) || (e.Txn == null))
            {
                return;
            }

            AzElRange p = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1);

            _findHolePoints.Add(p.ToAsiPoint3D());
        }

        /// <summary>
        /// Records whether the hole search produced a fitted plane; it is passed to
        /// CalculateCircleEdge and written in the log header.
        /// </summary>
        private bool _updateCenter = false;
        /// <summary>
        /// The circle the scan was planned around, used as the starting fit and for the
        /// neighbor-distance factor.
        /// </summary>
        private AsiCircle _guess;
        /// <summary>
        /// Counts scan-done events and indexes _actionPoints for incoming data, so a scan's data
        /// must arrive before its scan-done event.
        /// </summary>
        private int _onScan;

        /// <summary>
        /// Plans and issues the scan lines for a circle at (x, y, z) with normal (i, j, k) as one
        /// group; results come back through the three handlers attached here.
        /// </summary>
        private void ScanHole(bool updateCenter, 
            double x, double y, double z, double i, double j, double k)
        {
            _updateCenter = updateCenter;
            _controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
            _controller.OnGroupDone += new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
            _controller.OnScanDone += new EventHandler<ClrEventArgs>(_controller_OnScanDone);

            // Scanning runs only for an Advanced user or when the session's linearity is within
            // threshold; otherwise the action fails with UnsafeStackingDecimationCombo and no
            // group is started.
            if ((_controller.Session.CurrentUserLevel == UserLevel.Advanced) || (_controller.Session.LinearityInThreshold == true))
            {
                _tid = _controller.StartGroup();
                if (_tid > 0)
                {
                    _guess = new AsiCircle(new AsiPoint3D(x, y, z), new AsiVector3D(i, j, k), _rR);

                    MList<UserScanLine> lines = CalcScanLines(x, y, z, i, j, k);

                    // The point list for each line is created just before that line is issued.
                    _actionPoints = new MList<AzElRangeQuality>[lines.Count];
                    _onScan = 0;
                    for (int index = 0; index < lines.Count; index++)
                    {
                        _actionPoints[index] = new MList<AzElRangeQuality>();
                        ITxnClrScan clrline = lines[index].ConvertTo(false);
                        _tid = _controller.ScanLine(clrline);
                        // A zero or negative id stops issuing lines, but EndGroup is still called
                        // once the group has started.
                        if (_tid <= 0)
                        {
                            break;
                        }
                    }
                    int endTid = _controller.EndGroup();
                    // A line error stays in _tid so it is reported below; otherwise the EndGroup
                    // id, or its error, becomes the id matched in the group-done handler.
                    if (_tid >= 0)
                    {
                        _tid = endTid;
                    }
                }
            }
            else
            {
                _tid = (int)ClrError.UnsafeStackingDecimationCombo;
            }

            // Any negative id from the user-level check, StartGroup, ScanLine or EndGroup removes
            // the handlers and ends the action here with an empty result.
            if (_tid < 0)
            {
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
                _controller.OnScanDone -= new EventHandler<ClrEventArgs>(_controller_OnScanDone);

                var error = (ClrError)_tid;
                var doneEvent = new ScanActionData(
                    this.Label,
                    0,
                    new MList<AzElRangeQuality>(),
                    error,
                    ErrorLookup.ErrorToString(error));

                this.FireEventDone(doneEvent);
            }
        }

        /// <summary>
        /// Advances _onScan so later data is filed under the next scan line.
        /// </summary>
        void  _controller_OnScanDone(object sender, ClrEventArgs e)
        {
            ++_onScan;
        }

        /// <summary>
        /// Keeps only points with quality above RequiredQuality, storing them in the current scan's
        /// list for the final fit and sending the same batch as a progress event; each event
        /// carries only its own batch.
        /// </summary>
        void controller_OnMeasuredUserScan(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            if ((e.Success == false) || (e.Txn == null) || (e.Txn.ScanData == null))
            {
                return;
            }

            MList<AzElRangeQuality> points = new MList<AzElRangeQuality>();

            foreach (AzElRangeVectorQuality p in e.Txn.ScanData)
            {
                if (p.Quality > _rRequiredQuality)
                {
                    // The stored point keeps only p.Point and its quality.
                    AzElRangeQuality q = new AzElRangeQuality(p.Point, p.Quality);
                    _actionPoints[_onScan].Add(q);
                    points.Add(q);
                }
            }

            var progressEvent = new ScanActionData(
                this.Label,
                0,
                points,
                e.Error.ErrorCode,
                e.Error.ErrorString);

            this.FireEventProgress(progressEvent);
        }

        /// <summary>
        /// The larger of the requested spacing and a range-based minimum; it is sent to every line
        /// and reused as the overlap and neighbor-distance threshold when the group finishes.
        /// </summary>
        private double _usedPointSpacing;

        /// <summary>
        /// Used for placing the anchors for the scanlines
        /// </summary>
        private MList<UserScanLine> CalcScanLines(double x, double y, double z, double i, double j, double k)
        {
            // length is the center's distance from the origin, and the minimum spacing grows
            // linearly with it: length 4 gives minPS = 0.0002 + 2 × 0.00009 = 0.00038, so a
            // request of 0.0005 is used as is while 0.0001 is raised to 0.00038.
            double length = new AsiVector3D(x, y, z).Length();
            double minPS = 0.0002 + (((length - 2.0) * 0.00009));
            _usedPointSpacing = minPS < PointSpacing ? PointSpacing : minPS;

            MList<UserScanLine> lines = new MList<UserScanLine>();

            AsiTransformationMatrix m = new AsiTransformationMatrix();
            AsiVector3D v = new AsiVector3D(i, j, k);

            v.UnitizeThis();

            AsiPoint3D p0 = new AsiPoint3D(x, y, z);
            // nv points from the origin to the center; xv is perpendicular to both it and the
            // normal, falling back to any perpendicular of the normal when the two are parallel
            // and the cross product has zero length.
            AsiVector3D nv = new AsiVector3D(new AsiPoint3D(), p0);
            AsiVector3D xv = v.Cross(nv);

            if (xv.Length() <= 0)
            {
                xv = v.PerpendicularVector();
            }
            xv.UnitizeThis();
            // yv completes the frame so that xv × yv equals the normal.
            AsiVector3D yv = v.Cross(xv);
            yv.UnitizeThis();

            // Lines cover a square of side 2 × (Radius + OuterCoverage) around the circle, spaced
            // evenly from edge to edge; Radius 1, OuterCoverage 0.5 and 10 lines give width 1.5
            // and step 3 / 9 ≈ 0.333.
            double width = _rR + _rOuterCoverage;
            double step = width;

            if (_nLineCount > 1)
            {
                step = (width * 2) / (_nLineCount - 1);
            }

            // p0 moves to the square's corner, so local coordinates run from 0 to 2 × width along
            // both xv and yv.
            p0 = p0 + (xv * -width) + (yv * -width);

            m.SetTransform(p0, xv, yv);

            AsiPoint3DCollection points = new AsiPoint3DCollection();

            // Extra scans are added only when the requested spacing is positive and no larger than
            // minPS; minPS 0.0004 and PointSpacing 0.0001 give npoints 4 and five scans per line.
            int npoints = PointSpacing > 0 ? (int)(minPS / PointSpacing) : 0;//number of points - 1
            _nbScansPerLine = npoints > 0 ? npoints + 1 : 1;

            // Points are added in start/end pairs, the main scan first and then its extra scans,
            // so each nominal line occupies _nbScansPerLine consecutive entries, the grouping
            // SortScanPoints depends on.
            for (int line = 0; line < _nLineCount; ++line)
            {
                double begin = 0.0;
                double dist = (line * step);
                AsiPoint3D p = new AsiPoint3D(begin, dist, 0);
                p = m.Multiply(p);
                points.Add(p);
                p = new AsiPoint3D(width * 2, dist, 0);
                p = m.Multiply(p);
                points.Add(p);

                if (npoints > 0)
                {
                    // Each extra scan extends pt × ptStep beyond both ends of the main scan; with
                    // minPS 0.0004 and npoints 4, ptStep is 0.00008.
                    double ptStep = minPS / (npoints + 1);

                    for (int pt = 1; pt <= npoints; ++pt)
                    {
                        p = new AsiPoint3D(-(pt * ptStep), dist, 0);
                        p = m.Multiply(p);
                        points.Add(p);
                        p = new AsiPoint3D((width * 2) + (pt * ptStep), dist, 0);
                        p = m.Multiply(p);
                        points.Add(p);
                    }
                }
            }

            // Each start/end pair becomes one scan line, with both ends in azimuth, elevation and
            // range and this action's scan settings.
            for (int n = 0; n < points.Count; n += 2)
            {
                UserScanLine line = new UserScanLine();
                AzElRange rng = new AzElRange();
                rng.Set(points[n]);
                line.Azimuth1 = rng.Az;
                line.Elevation1 = rng.El;
                line.Range1 = rng.Range;
                rng.Set(points[n + 1]);
                line.Azimuth2 = rng.Az;
                line.Elevation2 = rng.El;
                line.Range2 = rng.Range;

                line.Decimation = _nDecimation;
                line.Doppler = _bDoppler;
                line.PointSpacing = _usedPointSpacing;
                line.Stacking = _nStacking;
                line.ReflectionNoiseFloor = _rReflectionNoiseFloor;

                lines.Add(line);
            }

            return lines;
        }

        /// <summary>
        /// Fits a cylinder edge starting from guess, keeps only points near the fitted rim whose
        /// estimated surface normal passes the angle test, refits on those and grades the fit from
        /// its standard deviation. Kept points are written to strFileName as quality,x,y,z lines
        /// and returned in filteredThePoints.
        /// </summary>
        public static bool CalculateCircleEdge(string strFileName,
            MList<AzElRangeQuality> thePoints,
            AsiCircle guess,
            double allowedDepth, double chamferEdge, double angleCompare,
            bool updateCenter,
            out AsiCylinderEdge resultCircle,
            out double quality,
            out MList<AzElRangeQuality> filteredThePoints)
        {
            AsiCylinderEdge edge = new AsiCylinderEdge(guess, allowedDepth, 0);
            AsiPoint3DCollection original = new AsiPoint3DCollection();

            for (int n = 0; n < thePoints.Count; n++)
            {
                original.Add(thePoints[n].ToAsiPoint3D());
            }

            // Without updateCenter, every point goes to the first fit unchanged.
            AsiPoint3DCollection next = original;
            if (updateCenter)
            {
                next = new AsiPoint3DCollection();
                AsiPoint3D o = new AsiPoint3D();
                AsiVector3D between = new AsiVector3D(o, guess.Center);
                // The normal is turned to point away from the origin, so d below is how far a
                // point lies beyond the guessed circle's plane as seen from the origin.
                AsiVector3D normal = new AsiVector3D(guess.Normal.I, guess.Normal.J, guess.Normal.K);
                if (between.Dot(normal) < 0)
                {
                    normal.IJK(-normal.I, -normal.J, -normal.K);
                }
                normal.UnitizeThis();
                AsiPoint3DCollection potentialOffsetPoints = new AsiPoint3DCollection();
                foreach (AsiPoint3D p in original)
                {
                    AsiVector3D v = new AsiVector3D(guess.Center, p);

                    double d = v.Dot(normal);
                    // Points deeper than 0.001 but no deeper than twice AllowedDepth are offset
                    // points and also kept, points at or above the plane are kept, and deeper ones
                    // are dropped from the first fit; with AllowedDepth 1, depths 0.5 and 2.0 are
                    // offset points and 2.5 is dropped.
                    if (d > 0.001 && d <= allowedDepth * 2)
                    {
                        potentialOffsetPoints.Add(p);
                        next.Add(p);
                    }
                    else if (d <= 0.001)
                    {
                        next.Add(p);
                    }
                }

                if (potentialOffsetPoints.Count > 0)
                {
                    // The center becomes the offset points' LSQ point projected onto the guessed
                    // plane, so only its in-plane position changes; without offset points the
                    // guessed center stays.
                    AsiPoint3D lsq = AsiPoint3D.LSQ(potentialOffsetPoints);
                    AsiPlane plane = new AsiPlane(guess.Center, guess.Normal);
                    lsq = plane.Project(lsq);
                    edge.Center.XYZ(lsq.X, lsq.Y, lsq.Z);
                }
            }

            AsiStat stat = new AsiStat();
            AsiVectorN diag = new AsiVectorN();

            if (log.IsWarnEnabled) log.WarnFormat("CircleScanAction::Solve Input {0} {1} {2} {3} {4} {5} {6} {7} {8}",
            edge.Center.X, edge.Center.Y, edge.Center.Z,
            edge.Normal.I, edge.Normal.J, edge.Normal.K,
            edge.Radius,
            edge.AllowedDepth,
            edge.ChamferEdge);

            // The first fit's result is not checked; it only sets the edge that the filter below
            // measures against.
            edge.LeastSquares(next, stat, diag);

            // Overwrites strFileName, which is relative to the current directory when given as a
            // bare name.
            StreamWriter writer = new StreamWriter(strFileName, false, Encoding.ASCII);

            AsiPlane plane1 = new AsiPlane(edge.Center, edge.Normal);
            AsiCircle circle = new AsiCircle(
                edge.Center,
                edge.Normal,
                edge.Radius);
            AsiLine line = new AsiLine(edge.Center, edge.Normal);

            // next is reused to hold the points that pass the filter.
            next.Clear();

            double dist_threshold = 0.75;
            // Unit direction from the origin to the fitted center, the reference direction for the
            // angle test.
            AsiVector3D z = new AsiVector3D(new AsiPoint3D(), edge.Center);
            z.UnitizeThis();

            filteredThePoints = new MList<AzElRangeQuality>();

            // A point is dropped when it lies within ChamferEdge of the fitted circle, farther
            // than AllowedDepth from its plane, or within 0.75 × Radius of its axis.
            for (int n = 0; n < original.Count; n++)
            {
                double d2d = plane1.Distance(original[n]);
                double d2c = circle.Distance(original[n]);
                double d2l = line.Distance(original[n]);
                if (d2c < chamferEdge)
                {
                    continue;
                }

                if (d2d > allowedDepth)
                {
                    continue;
                }

                if (d2l > (edge.Radius * dist_threshold))
                {
                    // d2cc is the radial distance from the cylinder wall; when it is smaller than
                    // the distance to the plane, the point's normal is taken toward the axis,
                    // otherwise the plane normal is used.
                    double d2cc = System.Math.Abs(d2l - edge.Radius);
                    AsiVector3D normalish;
                    if (d2cc < d2d)
                    {
                        //use the chamfer
                        AsiPoint3D projected = line.Project(original[n]);
                        normalish = new AsiVector3D(original[n], projected);
                    }
                    else
                    {
                        //use the plane
                        normalish = new AsiVector3D(plane1.Vector);
                    }

                    normalish.UnitizeThis();
                    
                    // Only points whose estimated normal has a dot product with z below
                    // AngleCompare are kept; with AngleCompare 0.5, a normal more than 60° from z
                    // passes.
                    if (normalish.Dot(z) < angleCompare)
                    {
                        writer.WriteLine("{3},{0},{1},{2}", original[n].X, original[n].Y, original[n].Z, (int)thePoints[n].Quality);
                        next.Add(original[n]);
                        filteredThePoints.Add(thePoints[n]);
                    }
                }
            }

            writer.Close();

            // The second fit on the filtered points decides the return value and the statistics
            // used for quality.
            bool solved2 = edge.LeastSquares(next, stat, diag);

            quality = 0.0;
            // Quality falls from 100 toward 0 across bands that meet without jumps: 100–90 below
            // 0.00001, 90–80 below 0.0001, 80–50 below 0.001, 50–10 below 0.1, 10–0 below 10, and
            // 0 beyond; rms 0.00005 gives 80 + 10 × (1 − 0.00004 / 0.00009) ≈ 85.6.
            double rms = stat.StandardDeviation;

            if (rms < 0.000010)
            {
                quality = 90 + (10 * (1.0 - (rms - 0.000000) / 0.000010));
            }
            else if (rms < 0.000100)
            {
                quality = 80 + (10 * (1.0 - (rms - 0.000010) / 0.000090));
            }
            else if (rms < 0.001000)
            {
                quality = 50 + (30 * (1.0 - (rms - 0.000100) / 0.000900));
            }
            else if (rms < 0.100000)
            {
                quality = 10 + (40 * (1.0 - (rms - 0.0010) / 0.099));
            }
            else if (rms < 10.0000)
            {
                quality = 0 + (10 * (1.0 - (rms - 0.1000) / 9.900));
            }

            if (!solved2)
            {
                // even if the solution failed, will still want to see the fit, just in case.
                quality = 0.0;
            }

            // The edge is returned whether or not the second fit solved.
            resultCircle = edge;

            return solved2;
        }

        /// <summary>
        /// Handles the end of the scan group this action issued: logs the plan to a timestamped
        /// Hole file, cleans and orders the collected points, keeps those with close neighbors,
        /// fits the edge and fires one done event with the fit, its quality and the points used.
        /// </summary>
        void controllerScan_OnGroupDone(object sender, ClrEventArgs e)
        {
            if (_tid == e.TransID)
            {
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
                    _controller.OnScanDone -= new EventHandler<ClrEventArgs>(_controller_OnScanDone);
                }

                AsiCylinderEdge result;
                double quality;
                MList<AzElRangeQuality> thePoints;
                AsiCylinderEdge initial = new AsiCylinderEdge(_guess, _rAllowedDepth, 0);

                // Both output files share this timestamp, so a Hole file and its HoleFit file can
                // be matched; both are written relative to the current directory.
                DateTime dt = DateTime.Now;
                StreamWriter writer = new StreamWriter(string.Format("Hole-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}-{6}.txt",
                    dt.Year, dt.Month, dt.Day,
                    dt.Hour, dt.Minute, dt.Second, dt.Millisecond), false, Encoding.ASCII);

                // The header records the guessed circle and the filter settings passed to
                // CalculateCircleEdge.
                writer.WriteLine("# X {0} Y {1} Z {2} I {3} J {4} K {5} R {6} D {7} C {8} A {9} Update {10}",
                    _guess.Center.X, _guess.Center.Y, _guess.Center.Z,
                    _guess.Normal.I, _guess.Normal.J, _guess.Normal.K,
                    _guess.Radius,
                    _rAllowedDepth,
                    _rChamferEdge,
                    _rAngleCompare,
                    _updateCenter);

                MList<AzElRangeQuality> points = new MList<AzElRangeQuality>();
                // Walking each scan backward lets a point be removed without shifting those not
                // yet compared; a point within half of _usedPointSpacing of its predecessor is
                // dropped, so a run of close points collapses to its first.
                for (int n = 0; n < _actionPoints.Length; ++n)
                {
                    //remove overlapping points
                    for (int m = _actionPoints[n].Count - 2; m >= 0; --m)
                    {
                        AsiPoint3D p = _actionPoints[n][m].ToAsiPoint3D();
                        AsiPoint3D p2 = _actionPoints[n][m + 1].ToAsiPoint3D();
                        if (p.Distance(p2) <= _usedPointSpacing/2)
                        {
                            _actionPoints[n].RemoveAt(m + 1);
                        }
                    }
                }

                // Fills points by merging each line's scans into one ordered list, with lines
                // appended in scan order.
                SortScanPoints(points);

                MList<AzElRangeQuality> filteredPoints = new MList<AzElRangeQuality>();
                //now filter the points
                if (points.Count > 2)
                {
                    // Scales the spacing limit by how far the hole normal is tilted from the line
                    // of sight: factor = |cos|. For example, a factor of 0.5 doubles the
                    // limit. When the normal is perpendicular to the line of sight, the factor is 0 and
                    // the limit stays at 1.01 × the point spacing used for the scan.
                    double factor = Math.Abs(_guess.Normal.Dot(new AsiUnitVector3D(new AsiPoint3D(0, 0, 0), _guess.Center)));
                    double limit = _usedPointSpacing * 1.01;
                    if (factor > 0)
                    {
                        limit = limit / factor;
                    }
                    // A window of three consecutive points slides along the list: the middle one
                    // is kept only when both neighbors are closer than limit, so the first and
                    // last points and any point beside a gap are dropped; kept points are logged
                    // with a Q prefix.
                    AzElRangeQuality p0 = points[0];
                    AzElRangeQuality p1 = points[1];
                    for (int n = 2; n < points.Count; ++n)
                    {
                        AsiPoint3D pnt0 = p0.ToAsiPoint3D();
                        AsiPoint3D pnt1 = p1.ToAsiPoint3D();
                        AsiPoint3D pnt2 = points[n].ToAsiPoint3D();
                        if (pnt0.Distance(pnt1) < limit && pnt1.Distance(pnt2) < limit)
                        {
                            filteredPoints.Add(p1);
                            writer.WriteLine("Q{3},{0},{1},{2}", pnt1.X, pnt1.Y, pnt1.Z, (int)p1.Quality);
                        }
                        p0 = p1;
                        p1 = points[n];
                    }
                }

                writer.Close();

                // The fit writes its kept points to a HoleFit file, and thePoints receives those
                // points for the done event.
                bool solved = CalculateCircleEdge(
                    string.Format("HoleFit-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}-{6}.txt",
                    dt.Year, dt.Month, dt.Day,
                    dt.Hour, dt.Minute, dt.Second, dt.Millisecond),
                    filteredPoints,
                    _guess, _rAllowedDepth, _rChamferEdge, _rAngleCompare, _updateCenter,
                    out result,
                    out quality,
                    out thePoints);

                // On a failed fit the group's error becomes HoleCircleFitFail, and its string is
                // looked up after the code changes, so it describes the new code.
                if (!solved)
                {
                    var txnError = e.Error as TxnError;
                    txnError.ErrorCode = ClrError.HoleCircleFitFail;
                    txnError.ErrorString = ErrorLookup.ErrorToString(e.Error.ErrorCode);
                }

                // The done event carries the result and quality even when the fit failed, in which
                // case quality is 0.
                var doneEvent = new CircleScanActionData(
                    this.Label,
                    result,
                    quality,
                    thePoints,
                    e.Error.ErrorCode,
                    e.Error.ErrorString);

                this.FireEventDone(doneEvent);
            }
        }

        /// <summary>
        /// Visits the first scan of each nominal line, relying on CalcScanLines having stored one
        /// line's scans consecutively; with one scan per line, every scan is visited.
        /// </summary>
        private void SortScanPoints(MList<AzElRangeQuality> thePoints)
        {
            for (int n = 0; n < _actionPoints.Length; n += _nbScansPerLine)
            {
                SortSingleScan(thePoints, n);
            }
        }

        /// <summary>
        /// Appends the points of the line whose scans start at index: several scans are merged and
        /// ordered along the line, while a single scan, or a line whose scans are all empty,
        /// appends _actionPoints[index] as stored.
        /// </summary>
        private void SortSingleScan(MList<AzElRangeQuality> thePoints, int index)
        {
            int first = index;
            // Finds the first scan in the group that has points, stopping at the group's last
            // scan.
            while (_nbScansPerLine > 1 && first < index + _nbScansPerLine - 1 && _actionPoints[first].Count == 0)
            {
                ++first;
            }
            if (_nbScansPerLine > 1 && _actionPoints[first].Count > 0)
            {
                // r1 and r2 are the first and last points of that scan, and the direction between
                // them is the line's axis.
                AsiPoint3D r1 = _actionPoints[first][0].ToAsiPoint3D();
                AsiPoint3D r2 = _actionPoints[first][_actionPoints[first].Count - 1].ToAsiPoint3D();
                AsiPoint3D o = new AsiPoint3D();
                AsiVector3D side1 = new AsiVector3D(o, r1).Cross(new AsiVector3D(o, r2));
                AsiVector3D longAxis = new AsiVector3D(r1, r2);
                AsiVector3D side2 = longAxis.Cross(side1);
                longAxis.UnitizeThis();
                AsiPlane plane = new AsiPlane(r1, side2.ToUnitVector());
                int totalPointsInLine = 0;
                for (int n = 0; n < _nbScansPerLine; n++)
                {
                    totalPointsInLine += _actionPoints[index + n].Count;
                }

                if (totalPointsInLine > 0)
                {

                    SortPoint[] sorted = new SortPoint[totalPointsInLine];

                    int i = 0;
                    for (int n = 0; n < _nbScansPerLine; n++)
                    {
                        foreach (AzElRangeQuality p in _actionPoints[index + n])
                        {
                            sorted[i] = new SortPoint();
                            sorted[i].Point = p;
                            AsiVector3D v = new AsiVector3D(r1, p.ToAsiPoint3D());
                            // Sort key is the signed distance along the axis from the first to the
                            // last point of the line's first scan that has points. This merges the interleaved
                            // scans into one ordered run.
                            sorted[i].Distance = longAxis.Dot(v);
                            i++;
                        }
                    }

                    // sorted[0] serves only as the comparer; Array.Sort is not stable, so points
                    // at equal distance may come out in any order.
                    Array.Sort(sorted, sorted[0]);

                    for (int n = 0; n < sorted.Length; ++n)
                    {
                        thePoints.Add(sorted[n].Point);
                    }

                    return;
                }
            }

            foreach (AzElRangeQuality p in _actionPoints[index])
            {
                thePoints.Add(p);
            }
        }

        /// <summary>
        /// Reads fields 1 label, 2–4 center, 5–7 normal, 8 radius, 9 line count, 10 angle compare,
        /// 11 outer coverage, 12 point spacing, 13 stacking, 14 decimation, 15 Doppler, 16 required
        /// quality and 17 hole search; field 0 is not read, and fewer than 18 fields returns false
        /// with nothing changed.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool converted = false;

            if (substrs.Length >= 18)
            {
                converted = true;

                try
                {
                    // Every field is parsed before any member is written, so a value that fails to
                    // parse returns false and leaves the action as it was; Convert parses numbers
                    // with the current culture.
                    double x = Convert.ToDouble(substrs[2]);
                    double y = Convert.ToDouble(substrs[3]);
                    double z = Convert.ToDouble(substrs[4]);
                    double i = Convert.ToDouble(substrs[5]);
                    double j = Convert.ToDouble(substrs[6]);
                    double k = Convert.ToDouble(substrs[7]);
                    double r = Convert.ToDouble(substrs[8]);
                    int lines = Convert.ToInt32(substrs[9]);
                    double angle = Convert.ToDouble(substrs[10]);
                    double outer = Convert.ToDouble(substrs[11]);
                    double point = Convert.ToDouble(substrs[12]);
                    int stack = Convert.ToInt32(substrs[13]);
                    int dec = Convert.ToInt32(substrs[14]);
                    double quality = Convert.ToDouble(substrs[16]);
                    bool useDop = Convert.ToBoolean(substrs[15]);
                    bool useSearch = Convert.ToBoolean(substrs[17]);

                    _sLabel = substrs[1];

                    AsiPoint3D p = new AsiPoint3D(x, y, z);
                    // The center, normal, radius, angle compare and outer coverage go through
                    // DisplayFormat's point, vector and linear conversions from user units, and
                    // point spacing goes through the angular conversion.
                    p = DisplayFormat.TheInstance.UserUnitsToPointUnits(p);
                    _rX = p.X;
                    _rY = p.Y;
                    _rZ = p.Z;

                    AsiVector3D v = new AsiVector3D(i, j, k);
                    v = DisplayFormat.TheInstance.UserUnitsToVectorUnits(v);

                    _rI = v.I;
                    _rJ = v.J;
                    _rK = v.K;

                    _rR = DisplayFormat.TheInstance.UserUnitsToLinearUnits(r);
                    _rAngleCompare = DisplayFormat.TheInstance.UserUnitsToLinearUnits(angle);
                    _rOuterCoverage = DisplayFormat.TheInstance.UserUnitsToLinearUnits(outer);
                    _rPointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(point);

                    // Counts, quality and flags are stored as given, with no range check.
                    _nLineCount = lines;
                    _nStacking = stack;
                    _nDecimation = dec;

                    _rRequiredQuality = quality;
                    _bDoppler = useDop;
                    _bHoleSearch = useSearch;
                }
                catch (Exception)
                {
                    converted = false;
                }
            }

            return converted;
        }
    }
}
