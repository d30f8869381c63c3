/*
 * Measures a circular hole through a controller that reports back through events. Execute turns up
 * to three stored azimuth/elevation/range points into a starting circle. It then takes one route:
 * an optional surface search that refits the circle's plane from four probe points, an optional
 * scan pass that re-centres the circle from points behind the hole's plane, and then the
 * controller's own hole measurement. Each step starts an asynchronous request, keeps its
 * transaction id in _tid and subscribes handlers; the matching completion handler detaches them
 * before starting the next step or reporting. Results, immediate negative error codes and stops
 * are all reported through FireEventDone with a LineActionData.
 */
namespace AlbeNex.LR.Controller5.Actions
{
    using System;

    using AlbeNex.LR.MathLib;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Controller.Actions;

    using ComponentModel = System.ComponentModel;

    /// <summary>
    /// Action configured either from the property grid or by SetParameters, then run through
    /// Execute; the three bool state flags record which handlers are attached, so controller_OnStop
    /// detaches only those.
    /// </summary>
    internal class HoleAction : Action, IHoleAction
    {
        string _sLabel = "Hole";
        /// <summary>
        /// First point: the starting circle's centre in both modes. Angles and ranges are held in
        /// internal units; SetParameters converts them from user units.
        /// </summary>
        double _rAzimuth1;
        double _rElevation1;
        double _rRange1;

        /// <summary>
        /// Second point: in plane mode it is one of the three fitted points, and in both modes the
        /// direction from the first point to it orients the circle normal.
        /// </summary>
        double _rAzimuth2;
        double _rElevation2;
        double _rRange2;

        /// <summary>
        /// Third point, read only in plane mode.
        /// </summary>
        double _rAzimuth3;
        double _rElevation3;
        double _rRange3;

        bool _bHolePlane = true;
        int _nScanlines = 2;
        int _nStacking = 1;
        /// <summary>
        /// Radius given to the starting circle before any plane fit.
        /// </summary>
        double _rRadius;
        double _rTolerance;
        /// <summary>
        /// Added to the hole radius to size both the probe square in FindHole and the scan square
        /// in CalcScanLines, and passed on to the controller's hole measurement.
        /// </summary>
        double _rClearanceZone;
        /// <summary>
        /// Both search flags may be set; Execute then runs the search, then the scan, then the
        /// measurement.
        /// </summary>
        bool _bHoleSearch = false;
        bool _bRefinedSearch = false;

        /// <summary>
        /// Transaction id of the request in progress: positive while waiting for its completion
        /// event, reset to 0 once handled or stopped, negative when a controller call failed, in
        /// which case it is cast to ClrError for the result.
        /// </summary>
        int _tid;

        bool _measuringHole = false;

        bool _findHole = false;
        /// <summary>
        /// Shared by the surface probes of FindHole and the scan lines of ScanHole; each of those
        /// methods gives it a fresh collection before starting.
        /// </summary>
        AsiPoint3DCollection _findHolePoints;

        /// <summary>
        /// Circle in use when a search or scan group was started, read back by the group-done
        /// handlers and by CalcScanLines for its radius.
        /// </summary>
        AsiCircle _startCircle;

        bool _scanningHole = false;

        IClrController _controller;


        [ComponentModel::Category("Parameters"), ComponentModel::Description("The name for the results")]
        public string Label 
        { 
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        [ComponentModel::Description("The first range value"), ComponentModel::TypeConverter(typeof(LinearConverter)), ComponentModel::Category("Location")]
        public double Range1
        {
            get { return _rRange1; }
            set { _rRange1 = value; }
        }

        [ComponentModel::Description("The first azimuth value"), ComponentModel::Category("Location"), ComponentModel::TypeConverter(typeof(AngleConverter))]
        public double Azimuth1
        {
            get { return _rAzimuth1; }
            set { _rAzimuth1 = value; }
        }

        [ComponentModel::Description("The first elevation value"), ComponentModel::TypeConverter(typeof(AngleConverter)), ComponentModel::Category("Location")]
        public double Elevation1
        {
            get { return _rElevation1; }
            set { _rElevation1 = value; }
        }

        [ComponentModel::Description("The second range value"), ComponentModel::TypeConverter(typeof(LinearConverter)), ComponentModel::Category("Location")]
        public double Range2
        {
            get { return _rRange2; }
            set { _rRange2 = value; }
        }

        [ComponentModel::Description("The second azimuth value"), ComponentModel::Category("Location"), ComponentModel::TypeConverter(typeof(AngleConverter))]
        public double Azimuth2
        {
            get { return _rAzimuth2; }
            set { _rAzimuth2 = value; }
        }

        [ComponentModel::Description("The second elevation value"), ComponentModel::TypeConverter(typeof(AngleConverter)), ComponentModel::Category("Location")]
        public double Elevation2
        {
            get { return _rElevation2; }
            set { _rElevation2 = value; }
        }

        [ComponentModel::Description("The third range value"), ComponentModel::TypeConverter(typeof(LinearConverter)), ComponentModel::Category("Location")]
        public double Range3
        {
            get { return _rRange3; }
            set { _rRange3 = value; }
        }

        [ComponentModel::Description("The third azimuth value"), ComponentModel::Category("Location"), ComponentModel::TypeConverter(typeof(AngleConverter))]
        public double Azimuth3
        {
            get { return _rAzimuth3; }
            set { _rAzimuth3 = value; }
        }

        [ComponentModel::Description("The third elevation value"), ComponentModel::TypeConverter(typeof(AngleConverter)), ComponentModel::Category("Location")]
        public double Elevation3
        {
            get { return _rElevation3; }
            set { _rElevation3 = value; }
        }

        [ComponentModel::Description("The radius of the hole if not HolePlane"), ComponentModel::Category("Location"), ComponentModel::TypeConverter(typeof(LinearConverter))]
        public double Radius
        {
            get { return _rRadius; }
            set { _rRadius = value; }
        }

        [ComponentModel::Category("Parameters"), ComponentModel::Description("True if to measure as a hole plane (three points define the circle hole), else first point defines hole center send point defines hole axis direction")]
        public bool IsHolePlane
        {
            get { return _bHolePlane; }
            set { _bHolePlane = value; }
        }

        [ComponentModel::Category("Parameters"), ComponentModel::Description("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        [ComponentModel::Category("Parameters"), ComponentModel::Description("The tolerance value for measuring the hole"), ComponentModel::TypeConverter(typeof(LinearConverter))]
        public double Tolerance
        {
            get { return _rTolerance; }
            set { _rTolerance = value; }
        }

        [ComponentModel::Category("Parameters"), ComponentModel::Description("The clearance zone to search for the hole"), ComponentModel::TypeConverter(typeof(LinearConverter))]
        public double ClearanceZone
        {
            get { return _rClearanceZone; }
            set { _rClearanceZone = value; }
        }

        /// <summary>
        /// Passed only to the controller's MeasureHole; CalcScanLines uses its own fixed line
        /// count.
        /// </summary>
        [ComponentModel::Category("Parameters"), ComponentModel::Description("The number of scan lines")]
        public int ScanLines
        {
            get { return _nScanlines; }
            set { _nScanlines = value; }
        }

        [ComponentModel::Category("Parameters"), ComponentModel::Description("Whether or not to search for the hole before scanning"), ComponentModel::TypeConverter(typeof(ComponentModel::BooleanConverter))]
        public bool HoleSearch
        {
            get { return _bHoleSearch; }
            set { _bHoleSearch = value; }
        }

        [ComponentModel::Category("Parameters"), ComponentModel::Description("Whether or not to scan to find the center of the hole"), ComponentModel::TypeConverter(typeof(ComponentModel::BooleanConverter))]
        public bool RefinedSearch
        {
            get { return _bRefinedSearch; }
            set { _bRefinedSearch = value; }
        }

        public override void Execute(IClrController controller)
        {
            // Kept for the handlers, which run after Execute returns.
            _controller = controller;

            // OnStop stays attached across all steps until a final result or an immediate failure
            // detaches it.
            _controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);

            AzElRange p1 = new AzElRange(_rAzimuth1, _rElevation1, _rRange1);
            AzElRange p2 = new AzElRange(_rAzimuth2, _rElevation2, _rRange2);
            AsiPoint3D pp1 = p1.ToAsiPoint3D();
            AsiPoint3D pp2 = p2.ToAsiPoint3D();

            // Unless plane mode refits it, dir from the first point to the second is the circle
            // normal.
            AsiVector3D dir = new AsiVector3D(pp1, pp2);

            AsiCircle cir = new AsiCircle(pp1, dir, _rRadius);

            if (_bHolePlane)
            {
                AzElRange p3 = new AzElRange(_rAzimuth3, _rElevation3, _rRange3);
                AsiPoint3DCollection ppc = new AsiPoint3DCollection();
                ppc.Add(p1.ToAsiPoint3D());
                ppc.Add(p2.ToAsiPoint3D());
                ppc.Add(p3.ToAsiPoint3D());
                // The least-squares fit may yield a normal pointing either way, so it is flipped
                // to agree with dir, keeping the axis from the first point toward the second.
                cir.LeastSquares(ppc);

                if (cir.Normal.Dot(dir) < 0)
                    cir.Normal.IJK(cir.Normal.I * -1, cir.Normal.J * -1, cir.Normal.K * -1);
            }

            if (_bHoleSearch)
            {
                FindHole(cir);
                return;
            }
            else if (_bRefinedSearch)
            {
                ScanHole(cir);
                return;
            }

            MeasureHole(cir);
        }

        /// <summary>
        /// Probes the surface at four points around the expected hole inside one controller group,
        /// so _controllerFindHole_OnGroupDone can refit the hole's plane.
        /// </summary>
        private void FindHole(AsiCircle cir)
        {
            _findHole = true;
            _findHolePoints = new AsiPoint3DCollection();
            _controller.OnMeasuredSurface += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
            _controller.OnGroupDone += new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);

            // A positive id means the group opened; a negative id from StartGroup or EndGroup
            // falls through to the error report below.
            _tid = _controller.StartGroup();

            if (_tid > 0)
            {
                // Orthonormal frame: axis along the normal, perp and perp2 spanning the hole's
                // plane.
                AsiVector3D axis = new AsiVector3D(cir.Normal.I, cir.Normal.J, cir.Normal.K);
                axis.UnitizeThis();

                AsiVector3D perp = axis.PerpendicularVector();
                perp.UnitizeThis();

                AsiVector3D perp2 = axis.Cross(perp);
                perp2.UnitizeThis();

                AsiPoint3D center = new AsiPoint3D(cir.Center);

                // Probes sit on the square's diagonals at radius plus clearance from the centre:
                // radius 5 and clearance 2 give m = 7 × 0.7071 ≈ 4.95 along each in-plane vector,
                // so the distance is √(4.95² + 4.95²) ≈ 7, just outside the hole.
                double m = (_rClearanceZone + cir.Radius) * .7071067811865476;// (1 / Math.Sqrt(2.0));

                AsiPoint3D p1 = center + (perp * m) + (perp2 * m);
                AsiPoint3D p2 = center + (perp * m) - (perp2 * m);
                AsiPoint3D p3 = center - (perp * m) - (perp2 * m);
                AsiPoint3D p4 = center - (perp * m) + (perp2 * m);

                // Each probe is converted back to azimuth/elevation/range; SetPosition takes the
                // range first.
                AzElRange pr = new AzElRange(p1);
                _controller.SetPosition(pr.Range, pr.Az, pr.El);
                _controller.MeasureSurface();

                pr = new AzElRange(p2);
                _controller.SetPosition(pr.Range, pr.Az, pr.El);
                _controller.MeasureSurface();

                pr = new AzElRange(p3);
                _controller.SetPosition(pr.Range, pr.Az, pr.El);
                _controller.MeasureSurface();

                pr = new AzElRange(p4);
                _controller.SetPosition(pr.Range, pr.Az, pr.El);
                _controller.MeasureSurface();

                // Kept so the group-done handler starts from this circle.
                _startCircle = cir;

                _tid = _controller.EndGroup();
            }

            // Failure path: handlers and OnStop are detached and the negative id is reported as
            // the error.
            if (_tid < 0)
            {
                _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _findHole = false;

                ClrError terr = (ClrError)_tid;
                LineActionData data = new LineActionData(Label, new AzElRangeQuality(), new AzElRange(), terr, ErrorLookup.ErrorToString(terr));

                FireEventDone(data);
            }
        }

        /// <summary>
        /// Completions of other groups are ignored by the id check.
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
                    _findHole = false;
                }

                AsiCircle cir = _startCircle;

                // Three or more probe points define a plane; with fewer the circle stays
                // unchanged. Because cir refers to _startCircle, its centre and normal are changed
                // in place.
                if (_findHolePoints.Count > 2)
                {
                    AsiPlane lsqPlane = AsiPlane.LSQ(_findHolePoints);
                    if (lsqPlane != null)
                    {
                        // The fitted plane normal is flipped to agree with the circle normal so
                        // the hole axis keeps its direction.
                        if (lsqPlane.Vector.Dot(cir.Normal) < 0)
                            lsqPlane.Vector.IJK(-lsqPlane.Vector.I, -lsqPlane.Vector.J, -lsqPlane.Vector.K);

                        AsiPoint3D newCenter = lsqPlane.Project(cir.Center);
                        cir.Center.XYZ(newCenter.X, newCenter.Y, newCenter.Z);
                        cir.Normal.IJK(lsqPlane.Vector.I, lsqPlane.Vector.J, lsqPlane.Vector.K);
                    }
                }

                // A refined scan, when enabled, runs before the final measurement.
                if (_bRefinedSearch)
                {
                    ScanHole(cir);
                }
                else
                {
                    MeasureHole(cir);
                }
            }
        }

        private void _controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Failed or empty measurements are skipped, so fewer than four points can reach the
            // plane fit.
            if (!e.Success || e.Txn == null) return;

            AsiPoint3D p1 = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1).ToAsiPoint3D();

            _findHolePoints.Add(p1);
        }

        /// <summary>
        /// Sends one scan line per entry of CalcScanLines inside one group; points arrive through
        /// controller_OnMeasuredUserScan and are evaluated in controllerScan_OnGroupDone.
        /// </summary>
        private void ScanHole(AsiCircle cir)
        {
            _scanningHole = true;
            _startCircle = cir;

            _controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
            _controller.OnGroupDone += new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);

            _findHolePoints = new AsiPoint3DCollection();

            _tid = _controller.StartGroup();

            if (_tid > 0)
            {
                MList<UserScanLine> scanlines = CalcScanLines(cir.Center.X, cir.Center.Y, cir.Center.Z, cir.Normal.I, cir.Normal.J, cir.Normal.K);
                foreach (UserScanLine scanline in scanlines)
                {
                    _tid = _controller.ScanLine(scanline.ConvertTo(false));
                    // Scanning stops at the first failed request; EndGroup is still called so the
                    // group is closed, and a failed request's error code is kept.
                    if (_tid <= 0) break;
                }

                int endTid = _controller.EndGroup();
                // After a successful sequence the group's end id is what
                // controllerScan_OnGroupDone compares against.
                if (_tid >= 0) _tid = endTid;
            }

            // Failure path: scan handlers and OnStop are detached and the error is reported at
            // once.
            if (_tid < 0)
            {
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _findHole = false;

                ClrError terr = (ClrError)_tid;
                LineActionData data = new LineActionData(Label, new AzElRangeQuality(), new AzElRange(), terr, ErrorLookup.ErrorToString(terr));

                FireEventDone(data);
            }
        }

        /// <summary>
        /// Requests the controller's hole measurement with the centre and a second point one radius
        /// along the normal to give the axis direction; centre (0, 0, 1000), normal (0, 0, 1) and
        /// radius 5 give (0, 0, 1005). The result arrives in controller_OnMeasuredHole.
        /// </summary>
        private void MeasureHole(AsiCircle cir)
        {
            _measuringHole = true;
            _controller.OnMeasuredHole += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredHole);

            AzElRange p1 = new AzElRange(cir.Center);
            AsiPoint3D ppp = new AsiPoint3D(cir.Center.X + cir.Normal.I * cir.Radius, cir.Center.Y + cir.Normal.J * cir.Radius, cir.Center.Z + cir.Normal.K * cir.Radius);
            AzElRange p2 = new AzElRange(ppp);

            _tid = _controller.MeasureHole(p1.Range, p1.Az, p1.El, p2.Range, p2.Az, p2.El, _rTolerance, _nScanlines, _rClearanceZone, _nStacking);

            // A negative id means the request was refused, so the result is reported immediately.
            if (_tid < 0)
            {
                _controller.OnMeasuredHole -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredHole);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);

                ClrError terr = (ClrError)_tid;
                LineActionData data = new LineActionData(Label, new AzElRangeQuality(), new AzElRange(), terr, ErrorLookup.ErrorToString(terr));

                _measuringHole = false;
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Detaches whatever the current step subscribed, plus itself, and reports ActionCancelled.
        /// </summary>
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            if (_controller != null)
            {
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);

                if (_measuringHole)
                {
                    _controller.OnMeasuredHole -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredHole);
                    _measuringHole = false;
                }

                if (_findHole)
                {
                    _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);
                    _findHole = false;
                }

                if (_scanningHole)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
                    _scanningHole = false;
                }
            }

            // Clearing the id means a late completion carrying the old id no longer matches.
            _tid = 0;

            ActionData d = new LineActionData(Label, new AzElRangeQuality(), new AzElRange(), ClrError.ActionCancelled, ErrorLookup.ErrorToString(ClrError.ActionCancelled));

            FireEventDone(d);
        }

        /// <summary>
        /// Every point of every successful scan line is added to _findHolePoints.
        /// </summary>
        void controller_OnMeasuredUserScan(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            if (!e.Success || e.Txn == null || e.Txn.ScanData == null)
                return;

            foreach (AzElRangeVectorQuality avr in e.Txn.ScanData)
            {
                _findHolePoints.Add(avr.Point.ToAsiPoint3D());
            }
        }

        void controllerScan_OnGroupDone(object sender, ClrEventArgs e)
        {
            if (_tid == e.TransID)
            {
                _tid = 0;

                if (_controller != null)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
                    _scanningHole = false;
                }

                // v2 is the circle normal turned to point away from the origin (0, 0, 0), where
                // the centre vector v starts.
                AsiVector3D v = new AsiVector3D(new AsiPoint3D(), _startCircle.Center);
                AsiVector3D v2 = new AsiVector3D(_startCircle.Normal.I, _startCircle.Normal.J, _startCircle.Normal.K);
                if (v.Dot(v2) < 0)
                    v2.IJK(-v2.I, -v2.J, -v2.K);
                v.UnitizeThis();

                AsiPoint3DCollection lsqPoints = new AsiPoint3DCollection();
                AsiCircle startPWCircle = null;
                startPWCircle = _startCircle.Clone() as AsiCircle;

                // Only points more than 0.001 along v2 from the centre are kept, that is, points
                // on the far side of the hole's plane from the origin.
                foreach (AsiPoint3D pp in _findHolePoints)
                {
                    AsiVector3D v3 = new AsiVector3D(_startCircle.Center, pp);
                    if (v3.Dot(v2) > .001)
                        lsqPoints.Add(pp);
                }
                // Their least-squares point, projected onto the hole's plane, becomes the centre
                // of a copy of the start circle; with no qualifying point the copy keeps the old
                // centre, and _startCircle itself is not changed.
                if (lsqPoints.Count > 0)
                {
                    AsiPoint3D asiPoint3D = AsiPoint3D.LSQ(lsqPoints);
                    AsiPlane asiPlane = new AsiPlane(_startCircle.Center, _startCircle.Normal);
                    asiPoint3D = asiPlane.Project(asiPoint3D);
                    startPWCircle.Center.XYZ(asiPoint3D.X, asiPoint3D.Y, asiPoint3D.Z);
                }
                MeasureHole(startPWCircle);
            }
        }

        void controller_OnMeasuredHole(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Only the result of the current request is accepted.
            if (_tid != e.TransID)
                return;

            _tid = 0;

            if (_controller != null)
            {
                _controller.OnMeasuredHole -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredHole);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _measuringHole = false;
            }

            // The first measured point with its quality and the second point go into the result,
            // with the controller's error code and text.
            AzElRangeQuality azq = new AzElRangeQuality();
            azq.Az = e.Txn.Az1;
            azq.El = e.Txn.El1;
            azq.Range = e.Txn.Range1;
            azq.Quality = e.Txn.Quality;

            AzElRange p2 = new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2);

            LineActionData data = new LineActionData(Label, azq, p2, e.Error.ErrorCode, e.Error.ErrorString);

            FireEventDone(data);
        }

        /// <summary>
        /// Reads a split command line: index 1 is the label, 2–4, 5–7 and 8–10 the azimuth,
        /// elevation and range of the three points, 11 the radius and 12 the plane flag; index 0 is
        /// not read. Fewer than 13 entries return false with no change.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool retvalue = false;

            if (substrs.Length >= 13)
            {
                retvalue = true;
                try
                {
                    double d = Convert.ToDouble(substrs[2]);
                    double e = Convert.ToDouble(substrs[3]);
                    double f = Convert.ToDouble(substrs[4]);
                    _rAzimuth1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(d);
                    _rElevation1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(e);
                    _rRange1 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(f);

                    d = Convert.ToDouble(substrs[5]);
                    e = Convert.ToDouble(substrs[6]);
                    f = Convert.ToDouble(substrs[7]);
                    _rAzimuth2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(d);
                    _rElevation2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(e);
                    _rRange2 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(f);

                    d = Convert.ToDouble(substrs[8]);
                    e = Convert.ToDouble(substrs[9]);
                    f = Convert.ToDouble(substrs[10]);
                    _rAzimuth3 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(d);
                    _rElevation3 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(e);
                    _rRange3 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(f);

                    _rRadius = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[11]));

                    _sLabel = substrs[1];

                    _bHolePlane = Convert.ToBoolean(substrs[12]);
                }
                catch (Exception)
                {
                    // On a parse error false is returned, but fields assigned before the failing
                    // entry keep their new values; the label is set only after every number
                    // parses.
                    retvalue = false;
                }
            }

            return retvalue;
        }

        /// <summary>
        /// Lays out ten parallel scan lines covering a square of side 2 × (radius + clearance)
        /// centred on the hole in its plane, and converts each line's ends to
        /// azimuth/elevation/range.
        /// </summary>
        private MList<UserScanLine> CalcScanLines(double x, double y, double z, double i, double j, double k)
        {
            MList<UserScanLine> scanLines = new MList<UserScanLine>();

            AsiTransformationMatrix transMatrix = new AsiTransformationMatrix();

            AsiVector3D axis = new AsiVector3D(i, j, k);
            axis.UnitizeThis();

            AsiPoint3D origin = new AsiPoint3D(x, y, z);
            AsiVector3D oF = new AsiVector3D(new AsiPoint3D(), origin);

            // xx is perpendicular to both the axis and the line from the origin to the centre; if
            // those are parallel the cross product has zero length, so any perpendicular of the
            // axis is used.
            AsiVector3D xx = axis.Cross(oF);
            if (xx.Length() <= 0)
                xx = axis.PerpendicularVector();

            xx.UnitizeThis();

            // oF is rebuilt as axis × xx, giving a second in-plane direction at right angles to
            // xx.
            oF = axis.Cross(xx);
            oF.UnitizeThis();

            //using a rectangle to pass through the hole
            AsiPoint3D from = null;

            // Radius 5 and clearance 2 give halfSize 7, a 14-wide square, and with ten lines yStep
            // = 14 / 9 ≈ 1.56.
            double halfSize = (_startCircle.Radius + _rClearanceZone);
            double offset = halfSize;

            double yStep = offset;
            int numScanLines = 10;
            // The count is fixed at ten; this check only guards the division for a count of one.
            if (numScanLines > 1)
                yStep = (halfSize * 2) / ((double)(numScanLines - 1));

            // from is the square's corner, offset by halfSize against both in-plane vectors;
            // points are built in a local frame set from that corner and the two vectors, then
            // mapped to world coordinates by the matrix.
            from = new AsiPoint3D(origin.X - (xx.I * offset) - (oF.I * offset), origin.Y - (xx.J * offset) - (oF.J * offset), origin.Z - (xx.K * offset) - (oF.K * offset));
            transMatrix.SetTransform(from, xx, oF);

            AsiPoint3DCollection asiPoints = new AsiPoint3DCollection();

            // Each line runs from local x = 0 to x = 2 × halfSize at height index × yStep, so the
            // first and last lines lie on opposite edges of the square.
            for (int index = 0; index < numScanLines; index++)
            {
                double x1 = 0;
                double y1 = (index * yStep);

                AsiPoint3D p1 = new AsiPoint3D(x1, y1, 0);
                p1 = transMatrix.Multiply(p1);
                asiPoints.Add(p1);

                x1 = (halfSize * 2);
                p1 = new AsiPoint3D(x1, y1, 0);
                p1 = transMatrix.Multiply(p1);
                asiPoints.Add(p1);
            }

            // Points were added as start/end pairs, so stepping by two rebuilds each line.
            for (int index = 0; index < asiPoints.Count; index += 2)
            {
                UserScanLine line = new UserScanLine();
                AzElRange azElrange = new AzElRange();
                azElrange.Set(asiPoints[index]);

                line.Azimuth1 = azElrange.Az;
                line.Elevation1 = azElrange.El;
                line.Range1 = azElrange.Range;

                azElrange.Set(asiPoints[index + 1]);
                line.Azimuth2 = azElrange.Az;
                line.Elevation2 = azElrange.El;
                line.Range2 = azElrange.Range;

                // Fixed scan settings; only stacking comes from the action's properties.
                line.Decimation = 96;
                line.Doppler = true;
                line.PointSpacing = 0.001d;
                line.Stacking = _nStacking;

                scanLines.Add(line);
            }

            return scanLines;
        }
    }
}
