/*
 * Scans a star of straight lines through a center point on a plane and reports the accepted points
 * per line and for the whole group. SetParameters or the property setters provide the center,
 * normal, radius, line count and scan settings. Execute attaches four handlers, opens a controller
 * group, computes the lines with CalcScanLines, submits each one and then closes the group. During
 * the group, scan data fills both a running list and a per-line list; each scan-done event emits
 * the per-line list as progress and starts a new one. The group-done event whose id matches _tid
 * ends the action with all points, while a stop event or a refused group ends it at once and
 * detaches the handlers.
 */
using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using System.ComponentModel;
using AlbeNex.LR.MathLib;


namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>
    /// Summary description for StarScanAction.
    /// </summary>
    internal class StarScanAction : Action, IStarScanAction, IPointConverter, IVectorConverter
    {
        #region *** Private Members ***
        /// <summary>
        /// Holds the points accepted since the last scan-done event. controller_OnScanDone reports
        /// this list and then replaces it, so each progress event carries only the points between
        /// two scan-done events.
        /// </summary>
        private MList<AzElRangeQuality> _progressPoints = new MList<AzElRangeQuality>();
        private string _sLabel = "StarScan";
        private double _rX;
        private double _rY;
        private double _rZ;
        private double _rI;
        private double _rJ;
        private double _rK = 1.0;
        private double _rR = 1.0;
        private double _rCoverage;
        private double _rRequiredQuality = 30.0;
        private int _nStacking = 1;
        /// <summary>
        /// Each line is a full diameter, so the default 10 lines give 20 spokes around the center.
        /// </summary>
        private int _nLineCount = 10;
        private int _nDecimation = 96;
        /// <summary>
        /// This angular spacing is copied into every line and stays 0 unless it is set.
        /// </summary>
        private double _rPointSpacing;
        private bool _bDoppler = true;
        /// <summary>
        /// Holds the group id from StartGroup, then each ScanLine result, and finally the EndGroup
        /// result; the group-done handler compares against that last value.
        /// </summary>
        private int _tid;
        private IClrController _controller;
        private MList<AzElRangeQuality> _actionPoints;
        /// <summary>
        /// Holds the index of the line whose scan-done event comes next. controller_OnScanDone
        /// advances it, and each Execute with an opened group resets it to 0.
        /// </summary>
        private int _scanLine;

        #endregion

        #region *** Public Properites ***

        /// <summary>
        /// gets an sets the required quality for returned points
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The required quality for returned points")]
        public double RequiredQuality
        {
            get { return _rRequiredQuality; }
            set { _rRequiredQuality = value; }
        }
        /// <summary>
        /// Gets or sets the name for the results
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }
        /// <summary>
        /// gets an sets the x value of the star
        /// </summary>
        [CategoryAttribute("Star Location"),
        DescriptionAttribute("The X position"),
        TypeConverterAttribute(typeof(Point3DConverter))]
        public double X
        {
            get { return _rX; }
            set { _rX = value; }
        }
        /// <summary>
        /// gets an sets the y value of the star
        /// </summary>
        [CategoryAttribute("Star Location"),
        DescriptionAttribute("The Y position"),
        TypeConverterAttribute(typeof(Point3DConverter))]
        public double Y
        {
            get { return _rY; }
            set { _rY = value; }
        }
        /// <summary>
        /// gets an sets the z value of the star
        /// </summary>
        [CategoryAttribute("Star Location"),
        DescriptionAttribute("The Z position"),
        TypeConverterAttribute(typeof(Point3DConverter))]
        public double Z
        {
            get { return _rZ; }
            set { _rZ = value; }
        }
        /// <summary>
        /// gets an sets the I component of the normal
        /// </summary>
        [CategoryAttribute("Star Orientation"),
        DescriptionAttribute("The normal vector in X direction"),
        TypeConverterAttribute(typeof(Point3DConverter))]
        public double I
        {
            get { return _rI; }
            set { _rI = value; }
        }
        /// <summary>
        /// gets an sets the J component of the normal
        /// </summary>
        [CategoryAttribute("Star Orientation"),
        DescriptionAttribute("The normal vector in Y direction"),
        TypeConverterAttribute(typeof(Point3DConverter))]
        public double J
        {
            get { return _rJ; }
            set { _rJ = value; }
        }
        /// <summary>
        /// gets an sets the K component of the normal
        /// </summary>
        [CategoryAttribute("Star Orientation"),
        DescriptionAttribute("The normal vector in Z direction"),
        TypeConverterAttribute(typeof(Point3DConverter))]
        public double K
        {
            get { return _rK; }
            set { _rK = value; }
        }
        /// <summary>
        /// gets an sets the radius of the star
        /// </summary>
        [CategoryAttribute("Star Parameters"),
        DescriptionAttribute("The design radius of the Star"),
        TypeConverterAttribute(typeof(LinearConverter))]
        public double Radius
        {
            get { return _rR; }
            set { _rR = value; }
        }
        /// <summary>
        /// gets an sets the point spacing of the star, this is the angular spacing that is being requested
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The angular point spacing requested"),
        TypeConverterAttribute(typeof(AngleConverter))]
        public double PointSpacing
        {
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }
        /// <summary>
        /// gets an sets the line count of the star
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The number of lines in the star")]
        public int LineCount
        {
            get { return _nLineCount; }
            set { _nLineCount = value; }
        }
        /// <summary>
        /// gets an sets the stacking value
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }
        /// <summary>
        /// gets an sets the  decimation value
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The decimation value")]
        public int Decimation
        {
            get { return _nDecimation; }
            set { _nDecimation = value; }
        }
        /// <summary>
        /// gets an sets the doppler value
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("Whether or not to use doppler during the scan"),
        TypeConverterAttribute(typeof(System.ComponentModel.BooleanConverter))]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }
        #endregion
        #region *** Constructors and Destructors ***

        /// <summary>
        /// constructor
        /// </summary>
        public StarScanAction()
        {
        }

        #endregion

        #region *** Public Methods ***

        /// <summary>
        /// executes the action on the input argument
        /// </summary>
        /// <param name="controller">the controller to run the action on</param>
        public override void Execute(IClrController controller)
        {
            // register for the events
            _controller = controller;
            // Each Execute starts with an empty list, so a refused group reports no points.
            _actionPoints = new MList<AzElRangeQuality>();
            // Four handlers are attached before any transaction starts: per-line data, per-line
            // done, group done and stop.
            controller.OnScanDone += new EventHandler<ClrEventArgs>(controller_OnScanDone);
            controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
            controller.OnGroupDone += new EventHandler<ClrEventArgs>(controller_OnGroupDone);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);

            // A positive group id means the group was opened. A result of 0 or a negative error
            // skips the line loop entirely.
            _tid = controller.StartGroup();
            if (_tid > 0)
            {
                // The per-line collection and the line counter restart here, before any line is
                // sent.
                _progressPoints = new MList<AzElRangeQuality>();

                _scanLine = 0;

                // The lines are computed from the fields as they are now, so property changes made
                // after Execute do not alter the scan in progress.
                MList<UserScanLine> lineList = CalcScanLines();
                foreach(UserScanLine line in lineList)
                {
                    _tid = _controller.ScanLine(line.ConvertTo(false) );
                    // Stop on the first rejected line; the group is still closed below, and its
                    // result replaces _tid unless the line's error code is held there.
                    if (_tid <= 0)
                        break;
                }
                int endTid = _controller.EndGroup();
                // For example, lines answering 5, 6 and -3 leave _tid at -3, which is reported
                // below. Lines answering 5, 6 and 7, followed by an EndGroup result of 8, leave
                // _tid at 8 for the group-done match.
                if (_tid >= 0)
                    _tid = endTid;
            }
            // When StartGroup returns 0, _tid stays 0, and this branch also detaches the handlers
            // and ends the action.
            if (_tid <= 0)
            {
                controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                // A negative code from StartGroup, ScanLine or EndGroup is cast straight to
                // ClrError for the event.
                ClrError code = (ClrError)_tid;
                ScanActionData eventData = new ScanActionData(Label, 0, _actionPoints, code, ErrorLookup.ErrorToString(code));
                FireEventDone(eventData);
            }

        }
        /// <summary>
        /// Called when the scan is done
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        void controller_OnScanDone(object sender, ClrEventArgs e)
        {
            ScanActionData eventData = new ScanActionData(Label, _scanLine, _progressPoints, e.Error.ErrorCode, e.Error.ErrorString);
            FireEventProgress(eventData);
            ++_scanLine;
            _progressPoints = new MList<AzElRangeQuality>();
        }

        /// <summary>
        /// Ends the action as cancelled on any stop, without comparing ids, and reports every point
        /// gathered so far with line index 0.
        /// </summary>
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            if (_controller != null)
            {
                _controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }
            _tid = 0;
            ScanActionData eventData = new ScanActionData(Label, 0, _actionPoints, ClrError.CANCELLED, ErrorLookup.ErrorToString(ClrError.CANCELLED));
            FireEventDone(eventData);
        }
        // scan data has been returned
        void controller_OnMeasuredUserScan(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // Failed or empty batches are dropped. No progress event fires here; accepted points
            // wait in _progressPoints until the line's scan-done event.
            if (!e.Success || e.Txn == null || e.Txn.ScanData == null)
                return;
            AzElRangeQuality azElr;
            foreach(AzElRangeVectorQuality azElRV in e.Txn.ScanData)
            {
                // The comparison is strict, so a point exactly at the required quality is
                // discarded.
                if (azElRV.Quality > _rRequiredQuality)
                {
                    azElr = new AzElRangeQuality(azElRV.Point, azElRV.Quality);
                    _actionPoints.Add(azElr);
                    _progressPoints.Add(azElr);
                }
            }
        }

        // the group of scan lines has completed
        void controller_OnGroupDone(object sender, ClrEventArgs e)
        {

            // Only the done event carrying the id left in _tid by Execute, normally EndGroup's
            // result, finishes the action.
            if (_tid != e.TransID)
                return;

            _tid = 0;
            if (_controller != null)
            {
                _controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }

            // At this point _scanLine equals the number of scan-done events seen, for example 10
            // after a full 10-line star.
            ScanActionData eventData = new ScanActionData(Label, _scanLine, _actionPoints, e.Error.ErrorCode, e.Error.ErrorString);

            FireEventDone(eventData);

        }

        /// <summary>
        /// Reads a split command: 1 is the label, 2 to 4 the center X, Y, Z, and 5 to 7 the normal
        /// I, J, K. Then 8 is the radius, 9 the line count, 10 coverage, 11 point spacing, 12
        /// stacking, 13 decimation, 14 doppler and 15 required quality. Fewer than 16 entries
        /// returns false and changes nothing.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bRes = false;
            if (substrs.Length >= 16)
            {
                bRes = true;
                try
                {
                    // Every entry is parsed before any field changes, so one value that cannot be
                    // read throws into the catch and leaves all settings as before.
                    double x = Convert.ToDouble(substrs[2]);
                    double y = Convert.ToDouble(substrs[3]);
                    double z = Convert.ToDouble(substrs[4]);
                    double i = Convert.ToDouble(substrs[5]);
                    double j = Convert.ToDouble(substrs[6]);
                    double k = Convert.ToDouble(substrs[7]);
                    double r = Convert.ToDouble(substrs[8]);
                    double c = Convert.ToDouble(substrs[10]);
                    double s = Convert.ToDouble(substrs[11]);
                    double rq = Convert.ToDouble(substrs[15]);

                    int n= Convert.ToInt32(substrs[9]);
                    int st = Convert.ToInt32(substrs[12]);
                    int d = Convert.ToInt32(substrs[13]);

                    bool b = Convert.ToBoolean(substrs[14]);

                    _sLabel = substrs[1];

                    AsiPoint3D pt = new AsiPoint3D(x, y, z);
                    // The center and normal pass through DisplayFormat as a whole point and
                    // vector, radius and coverage as linear values, and point spacing as an angle.
                    // Counts, the flag and quality are stored as read.
                    pt = DisplayFormat.TheInstance.UserUnitsToPointUnits(pt);
                    _rX = pt.X;
                    _rY = pt.Y;
                    _rZ = pt.Z;
                    AsiVector3D v = new AsiVector3D(i, j, k);
                    v = DisplayFormat.TheInstance.UserUnitsToVectorUnits(v);
                    _rI = v.I;
                    _rJ = v.J;
                    _rK = v.K;
                    _rR = DisplayFormat.TheInstance.UserUnitsToLinearUnits(r);
                    _rCoverage = DisplayFormat.TheInstance.UserUnitsToLinearUnits(c);
                    _rPointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(s);
                    _nLineCount = n;
                    _nStacking = st;
                    _nDecimation = d;
                    _rRequiredQuality = rq;
                    _bDoppler = b;
                }
                catch (Exception)
                {
                    bRes = false;
                }
            }
            return bRes;
        }
        #endregion
        #region *** Private Methods ***

        /// <summary>
        /// Builds one UserScanLine per star line, each a diameter of the star circle. Both
        /// endpoints are given as azimuth, elevation and range after mapping through tfcs2ms, and
        /// every line carries the shared scan settings.
        /// </summary>
        private MList<UserScanLine> CalcScanLines()
        {
            MList<UserScanLine> lines = new MList<UserScanLine>();

            AsiTransformationMatrix tfcs2ms = new AsiTransformationMatrix();

            AsiVector3D normal = new AsiVector3D(_rI, _rJ, _rK);
            // The normal is unitized so the frame built from it has unit axes, whatever the length
            // of the given I, J and K.
            normal.UnitizeThis();
            // perp and cross both lie at right angles to the normal, so together they span the
            // plane of the star.
            AsiVector3D perp = normal.PerpendicularVector();
            perp.UnitizeThis();
            AsiVector3D cross = normal.Cross(perp);
            cross.UnitizeThis();

            // The transform is built from the star center and the two in-plane directions; local
            // points with z = 0 are mapped through it below.
            tfcs2ms.SetTransform(new AsiPoint3D(_rX, _rY, _rZ), perp, cross);
 
            double angleBetweenLines = Math.PI / _nLineCount;
            for (int i = 0; i < _nLineCount; i++)
            {
                // The first endpoint lies on the circle of radius _rR at this line's angle in the
                // local plane.
                double x = Math.Cos((double)i * angleBetweenLines) * _rR;
                double y = Math.Sin((double)i * angleBetweenLines) * _rR;
                AsiPoint3D pt = new AsiPoint3D(x, y, 0.0);
                pt = tfcs2ms.Multiply(pt);
                UserScanLine azElRange = new UserScanLine();
                AzElRange azEl = new AzElRange();
                // azEl turns the mapped point into azimuth, elevation and range. Its values are
                // copied out before azEl is reused for the second endpoint.
                azEl.Set(pt);
                azElRange.Azimuth1 = azEl.Az;
                azElRange.Elevation1 = azEl.El;
                azElRange.Range1 = azEl.Range;
                // The second endpoint is the mirror image through the center, so every line is a
                // full diameter of length 2R.
                pt.XYZ(-x, -y, 0.0);
                pt = tfcs2ms.Multiply(pt);
                azEl.Set(pt);
                azElRange.Azimuth2 = azEl.Az;
                azElRange.Elevation2 = azEl.El;
                azElRange.Range2 = azEl.Range;
                azElRange.Decimation = _nDecimation;
                azElRange.Doppler = _bDoppler;
                azElRange.PointSpacing = _rPointSpacing;
                azElRange.Stacking = _nStacking;
                azElRange.ReflectionNoiseFloor = 0.0;
                lines.Add(azElRange);
            }
            return lines;
        }
        #endregion
        #region *** Interface Implementation ***

        /// <summary>
        /// Presents X, Y and Z as one point and hides it from the property grid. Reading builds a
        /// new point from the fields, and writing copies its three coordinates back.
        /// </summary>
        [BrowsableAttribute(false)]
        public AsiPoint3D ConverterPoint
        {
            get { return new AsiPoint3D(this._rX, this._rY, this._rZ); }
            set { this._rX = value.X; this._rY = value.Y; this._rZ = value.Z; }
        }

        /// <summary>
        /// Does the same for I, J and K as one vector. The values are not unitized here, only in
        /// CalcScanLines.
        /// </summary>
        [BrowsableAttribute(false)]
        public AsiVector3D ConverterVector
        {
            get { return new AsiVector3D(this._rI, this._rJ, this._rK); }
            set { this._rI = value.I; this._rJ = value.J; this._rK = value.K; }
        }


        #endregion
    }

}
