/*
 * Scans a zigzag of line segments laid across the path from a start point to an end point, and
 * collects returned points above a quality threshold. Execute checks that the session permits the
 * scan, opens a controller group, subscribes to OnScanData and OnGroupDone, sends one ScanLine
 * request per segment from CalcScanLines, then closes the group. Each scan data event adds its
 * qualifying points to _actionPoints and raises a progress event holding only those new points.
 * The group-done event whose TransID matches _tid unsubscribes the handlers and raises the done
 * event with the whole list. A refusal or negative id ends the run at once with an error result.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Controller6.Actions
{
    internal class LineScanAction : Action, ILineScanAction
    {
        /// <summary>
        /// First holds StartGroup's id and is then overwritten by each ScanLine call. After a full
        /// loop it holds the last ScanLine id, and that is the value controller_OnGroupDone
        /// compares against.
        /// </summary>
        private int _tid = 0;
        /// <summary>The label for the results</summary>
        private string _sLabel = "LineScan";

        /// <summary>
        /// Start, End and Normal are exposed as get-only properties. SetParameters writes into
        /// these same instances rather than replacing them.
        /// </summary>
        private PropertyGridPoint _Start = new PropertyGridPoint();
        private PropertyGridPoint _End = new PropertyGridPoint();
        private PropertyGridVector _Normal = new PropertyGridVector();
        /// <summary>The angular point spacing requested</summary>
        private double _rPointSpacing;
        /// <summary>The distance on the other side to scan</summary>
        private double _rCoverage;
        /// <summary>the number of lines</summary>
        private int _nLineCount = 10;
        /// <summary>the stacking value</summary>
        private int _nStacking = 1;
        /// <summary>the decimation value</summary>
        private int _nDecimation = 96;
        /// <summary>Whether to use doppler during the operation.</summary>
        private bool _bDoppler = true;
        /// <summary>The required quality for returned points</summary>
        private double _rRequiredQuality = 30.0;
        /// <summary>A list of points thus far returned</summary>
        private MList<AzElRangeQuality> _actionPoints;

        /// <summary>
        /// Stored so the group-done handler can detach both handlers from the controller used by
        /// Execute.
        /// </summary>
        private IClrController _controller = null;

        public LineScanAction()
        {
        }

        [Category("Parameters"), Description("The required quality for returned points")]
        public double RequiredQuality
        {
            get { return _rRequiredQuality; }
            set { _rRequiredQuality = value; }
        }

        [Category("Parameters"), Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        [TypeConverter(typeof(ExpandableObjectConverter)), Category("Line Location"), Description("The start position")]
        public PropertyGridPoint Start
        {
            get { return _Start; }
        }
        [TypeConverter(typeof(ExpandableObjectConverter)), Category("Line Location"), Description("The end position")]
        public PropertyGridPoint End
        {
            get { return _End; }
        }
        [TypeConverter(typeof(ExpandableObjectConverter)), Category("Line Orientation"), Description("The normal vector")]
        public PropertyGridVector Normal
        {
            get { return _Normal; }
        }

        [TypeConverter(typeof(AngleConverter)), Category("Parameters"), Description("The angular point spacing requested")]
        public double PointSpacing
        {
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }

        [TypeConverter(typeof(LinearConverter)), Category("Parameters"), Description("The distance on other side of the Line to scan")]
        public double Coverage
        {
            get { return _rCoverage; }
            set { _rCoverage = value; }
        }

        [Category("Parameters"), Description("The number of lines")]
        public int LineCount
        {
            get { return _nLineCount; }
            set { _nLineCount = value; }
        }

        [Category("Parameters"), Description("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }
        [Category("Parameters"), Description("The decimation value")]
        public int Decimation
        {
            get { return _nDecimation; }
            set { _nDecimation = value; }
        }

        [TypeConverter(typeof(System.ComponentModel.BooleanConverter)), Category("Parameters"), Description("Whether or not to use doppler during the scan")]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }

        /// <summary>
        /// Start executing this action
        /// The Action will raise one event OnActionDone
        /// </summary>
        /// <param name="controller">The controller to use</param>
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            // A fresh list per run, so points from an earlier Execute are not reported again, and
            // a refused run reports none.
            _actionPoints = new MList<AzElRangeQuality>();
            // Scanning proceeds only at the MSL user level or when the session reports linearity
            // within threshold. Otherwise _tid is set to a fixed negative code and the run ends
            // below with that error.
            if (_controller.Session.CurrentUserLevel == UserLevel.MSL || _controller.Session.LinearityInThreshold)
            {
                // The handlers are attached after StartGroup but before any ScanLine call, so data
                // from the first line is caught.
                _tid = _controller.StartGroup();

                controller.OnScanData += new EventHandler<ClrEventArgsTxn<Comm.ITxnClrScanData>>(controller_OnMeasuredUserScan);
                controller.OnGroupDone += new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                // Lines are sent only when the group opened with a positive id.
                if (_tid > 0)
                {
                    MList<UserScanLine> lines = CalcScanLines();
                    foreach (UserScanLine scanline in lines)
                    {
                        // A non-positive return stops the remaining lines from being sent, and
                        // that value stays in _tid. A negative one is reported as the error below.
                        _tid = _controller.ScanLine(scanline.ConvertTo(false));
                        if (_tid <= 0)
                        {
                            break;
                        }
                    }
                    // EndGroup also runs when the loop broke early, closing the group opened
                    // above.
                    _controller.EndGroup();
                }
            }
            else
            {
                _tid = -10025;
            }
            if (_tid < 0)
            {
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<Comm.ITxnClrScanData>>(controller_OnMeasuredUserScan);
                controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);

                ClrError error = (ClrError)_tid;
                // The error result carries whatever _actionPoints holds. That list is empty unless
                // scan data arrived before a later ScanLine call failed.
                ScanActionData data = new ScanActionData(Label, 0, _actionPoints, error, ErrorLookup.ErrorToString(error));
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Takes every successful scan data event while subscribed and never compares TransID.
        /// Points from any scan the controller reports in that time are collected.
        /// </summary>
        void controller_OnMeasuredUserScan(object sender, ClrEventArgsTxn<Comm.ITxnClrScanData> e)
        {
            // Failed events and events without data add nothing and raise no progress event.
            if (!e.Success || e.Txn == null || e.Txn.ScanData == null)
            {
                return;
            }
            MList<AzElRangeQuality> partialResults = new MList<AzElRangeQuality>();
            foreach (AzElRangeVectorQuality azelrangeQ in e.Txn.ScanData)
            {
                // The test is strictly greater than. With the default threshold of 30, a point of
                // quality exactly 30 is dropped.
                if (azelrangeQ.Quality > _rRequiredQuality)
                {
                    AzElRangeQuality newpoint = new AzElRangeQuality(azelrangeQ.Point, azelrangeQ.Quality);
                    _actionPoints.Add(newpoint);
                    partialResults.Add(newpoint);
                }
            }

            //we don't need to wait until all azmeasures are done
            //we can give UI the data collected thus far as partial results
            ScanActionData data = new ScanActionData(Label, 0, partialResults, e.Error.ErrorCode, e.Error.ErrorString);
            // Progress carries only this event's points, while the done event at group end carries
            // everything accumulated in _actionPoints.
            FireEventProgress(data);
        }

        void controller_OnGroupDone(object sender, ClrEventArgs e)
        {
            // Only the group-done event for the id held in _tid finishes the action; others are
            // ignored.
            if (_tid == e.TransID)
            {
                _tid = 0;
                if(_controller != null)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<Comm.ITxnClrScanData>>(controller_OnMeasuredUserScan);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                }
                // The final result is the full list gathered across all scan data events, with the
                // group's error code and text.
                ScanActionData data = new ScanActionData(Label, 0, _actionPoints, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Index 0 is not read. Then come [1] label, [2]-[4] start x, y, z, [5]-[7] end, [8]-[10]
        /// normal i, j, k, [11] line count, [12] coverage, [13] point spacing, [14] stacking, [15]
        /// decimation, [16] doppler and [17] required quality. At least 18 entries are needed.
        /// Every entry is parsed into locals before any field is assigned, so a bad number or flag
        /// leaves the action unchanged and returns false.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bRet = false;
            if (substrs.Length >= 18)
            {
                bRet = true;
                try
                {
                    double x1 = Convert.ToDouble(substrs[2]);
                    double y1 = Convert.ToDouble(substrs[3]);
                    double z1 = Convert.ToDouble(substrs[4]);

                    double x2 = Convert.ToDouble(substrs[5]);
                    double y2 = Convert.ToDouble(substrs[6]);
                    double z2 = Convert.ToDouble(substrs[7]);

                    double i = Convert.ToDouble(substrs[8]);
                    double j = Convert.ToDouble(substrs[9]);
                    double k = Convert.ToDouble(substrs[10]);

                    double c = Convert.ToDouble(substrs[12]);
                    double ps = Convert.ToDouble(substrs[13]);

                    // Required quality is stored as given, with no unit conversion, unlike the
                    // lengths and angles.
                    double rq = Convert.ToDouble(substrs[17]);

                    int nLines = Convert.ToInt32(substrs[11]);
                    int nStack = Convert.ToInt32(substrs[14]);
                    int nDec = Convert.ToInt32(substrs[15]);
                    bool useDoppler = Convert.ToBoolean(substrs[16]);

                    _sLabel = substrs[1];

                    AsiPoint3D p1 = new AsiPoint3D(x1, y1, z1);
                    // Points and the normal use their own DisplayFormat conversions, and the
                    // results are copied into the existing grid objects component by component.
                    p1 = DisplayFormat.TheInstance.UserUnitsToPointUnits(p1);
                    _Start.X = p1.X;
                    _Start.Y = p1.Y;
                    _Start.Z = p1.Z;

                    AsiPoint3D p2 = new AsiPoint3D(x2, y2, z2);
                    p2 = DisplayFormat.TheInstance.UserUnitsToPointUnits(p2);
                    _End.X = p2.X;
                    _End.Y = p2.Y;
                    _End.Z = p2.Z;

                    AsiVector3D vec = new AsiVector3D(i, j, k);
                    vec = DisplayFormat.TheInstance.UserUnitsToVectorUnits(vec);
                    _Normal.I = vec.I;
                    _Normal.J = vec.J;
                    _Normal.K = vec.K;

                    // Coverage is a length and point spacing is an angle, so each goes through the
                    // matching conversion.
                    _rCoverage = DisplayFormat.TheInstance.UserUnitsToLinearUnits(c);
                    _rPointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(ps);
                    _nLineCount = nLines;
                    _nStacking = nStack;
                    _nDecimation = nDec;
                    _rRequiredQuality = rq;
                    _bDoppler = useDoppler;
                }
                catch (Exception) { bRet = false; }
            }
            return bRet;
        }

        /// <summary>
        /// Returns an enumerable list of scan lines, in <b>CABINET SPACE COORDINATES</b>
        /// </summary>
        private MList<UserScanLine> CalcScanLines()
        {
            //everything is in mm, so don't worry about display formats, it's all internal math
            MList<UserScanLine> retval = new MList<UserScanLine>();

            //Create a cabinet space tranformation matrix:
            //origin: start
            //i: the normalized vector between start and end 
            //j: k.cross(i), where k = normalized normal vector

            AsiTransformationMatrix cabSpaceMatrix = new AsiTransformationMatrix();

            // The normal is unitized so that the y axis below depends only on its direction, not
            // on its length.
            AsiVector3D normal = new AsiVector3D(_Normal.I, _Normal.J, _Normal.K);
            normal.UnitizeThis();

            AsiPoint3D start = new AsiPoint3D(_Start.X, _Start.Y, _Start.Z);
            AsiPoint3D end = new AsiPoint3D(_End.X, _End.Y, _End.Z);
            // The x axis runs from start toward end. The y axis is normal × x, perpendicular to
            // both, and the coverage offsets are measured along it.
            AsiVector3D xaxis = new AsiVector3D(start, end);
            xaxis.UnitizeThis();
            AsiVector3D yaxis = normal.Cross(xaxis);
            yaxis.UnitizeThis();

            // The frame has its origin at start. Multiply below maps points given in this local
            // frame into cabinet space.
            cabSpaceMatrix.SetTransform(start, xaxis, yaxis);

            //We need to calculate _nLineCount lines. We find the difference between the two points
            //and then do a ratio to calculate the start and end of each line.
            double increment = start.Distance(end) / _nLineCount;

            AsiPoint3DCollection lineEndpoints = new AsiPoint3DCollection();
            // LineCount+1 endpoints alternate sides: even i at +Coverage, odd i at -Coverage, each
            // one increment further along x. For example, a 100 mm path with LineCount 4 and
            // Coverage 10 gives local (0,10), (25,-10), (50,10), (75,-10), (100,10), so each line
            // crosses from one side to the other while advancing 25 mm.
            for (int i = 0; i < _nLineCount + 1; ++i)
            {
                //cabinet space coordinates
                bool reverseDirection = (i % 2) != 0;           //true if odd line
                double nX = i * increment;
                double nY = reverseDirection ? -_rCoverage : _rCoverage;
                AsiPoint3D pt = new AsiPoint3D(nX, nY, 0);

                pt = cabSpaceMatrix.Multiply(pt);
                lineEndpoints.Add(pt);  //create line endpoints list
            }

            // Consecutive endpoints are paired, giving exactly LineCount lines. With LineCount 0
            // only one endpoint exists and the list stays empty.
            for (int i = 0; i < lineEndpoints.Count - 1; ++i)
            {
                UserScanLine scanData = new UserScanLine();
                //UserScanLine data setup
                //pnt1 = relative AAE (Az,El,Range)                
                AzElRange pnt1 = new AzElRange();
                // The cabinet-space endpoint is turned into az, el and range, which are read just
                // below into the line's first location.
                pnt1.Set(lineEndpoints[i]);
                scanData.Azimuth1 = pnt1.Az;
                scanData.Elevation1 = pnt1.El;
                scanData.Range1 = pnt1.Range;

                //pnt2 = relative AAE (Az,El,Range)
                AzElRange pnt2 = new AzElRange();
                // The next endpoint becomes the line's second location, so each line ends where
                // the following one starts.
                pnt2.Set(lineEndpoints[i + 1]);
                scanData.Azimuth2 = pnt2.Az;
                scanData.Elevation2 = pnt2.El;
                scanData.Range2 = pnt2.Range;

                //other parameters
                scanData.Decimation = _nDecimation;
                // The same decimation, doppler, spacing and stacking settings are placed on every
                // line.
                scanData.Doppler = _bDoppler;
                scanData.PointSpacing = _rPointSpacing;
                scanData.Stacking = _nStacking;
                scanData.ReflectionNoiseFloor = 0;

                retval.Add(scanData);
            }

            // Lines are returned in scan order, from start toward end, and Execute sends them in
            // that order.
            return retval;
        }
    }
}
