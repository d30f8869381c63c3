/*
 * Scans a star pattern: a set of diameters through a circle given by a center, a normal and a
 * radius, each run as one scan line. CalcScanPoints turns that geometry into consecutive endpoint
 * pairs in azimuth, elevation and range. Execute hands the pairs to a child action: a
 * ScanPathAction when the scanning engine is both requested and reported by the scanner, otherwise
 * a UserScanAction. The child's progress and completion events are passed on unchanged as this
 * action's own, and Cleanup detaches them. SetParameters and the converter properties fill the
 * geometry and scan settings.
 */
using System;
using System.Linq;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using System.ComponentModel;

namespace AlbeNex.LR.Controller6.Actions
{
    class StarScanAction : Action, IStarScanAction, IPointConverter, IVectorConverter
    {
        #region data members
        private string _sLabel = "StarScan";
        private double _rX;
        private double _rY;
        private double _rZ;
        private double _rI;
        private double _rJ;
        /// <summary>
        /// The normal defaults to the Z axis and the radius to 1.0, so a new instance describes a
        /// unit circle in the XY plane around the origin.
        /// </summary>
        private double _rK = 1.0;
        private double _rR = 1.0;
        private double _rCoverage;
        private double _rPointSpacing;
        private double _rRequiredQuality = 30;
        private int _nStacking = 1;
        private int _nLineCount = 10;
        private int _nDecimation = 96;
        private bool _bDoppler = true;
        /// <summary>
        /// Only the UseScanningEngine property sets this; SetParameters leaves it unchanged.
        /// </summary>
        private bool _bUseScanningEngine = false;
        /// <summary>
        /// Child action created by each Execute; its events are forwarded until Cleanup detaches
        /// them and clears the reference.
        /// </summary>
        private IAction _scanAction = null;
        #endregion data members

        #region constructors
        public StarScanAction()
        {

        }
        #endregion constructors

        #region properties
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

        [TypeConverter(typeof(Point3DConverter))]
        [Category("Star Location"), Description("The X position")]
        public double X
        {
            get { return _rX; }
            set { _rX = value; }
        }

        [TypeConverter(typeof(Point3DConverter))]
        [Category("Star Location"), Description("The Y position")]
        public double Y
        {
            get { return _rY; }
            set { _rY = value; }
        }

        [TypeConverter(typeof(Point3DConverter))]
        [Category("Star Location"), Description("The Z position")]
        public double Z
        {
            get { return _rZ; }
            set { _rZ = value; }
        }

        [TypeConverter(typeof(Point3DConverter))]
        [Category("Star Orientation"), Description("The normal vector in X direction")]
        public double I
        {
            get { return _rI; }
            set { _rI = value; }
        }

        [TypeConverter(typeof(Point3DConverter))]
        [Category("Star Orientation"), Description("The normal vector in Y direction")]
        public double J
        {
            get { return _rJ; }
            set { _rJ = value; }
        }

        [TypeConverter(typeof(Point3DConverter))]
        [Category("Star Orientation"), Description("The normal vector in Z direction")]
        public double K
        {
            get { return _rK; }
            set { _rK = value; }
        }

        [TypeConverter(typeof(LinearConverter))]
        [Category("Star Parameters"), Description("The design radius of the Star")]
        public double Radius
        {
            get { return _rR; }
            set { _rR = value; }
        }

        [TypeConverter(typeof(AngleConverter))]
        [Category("Parameters"), Description("The angular point spacing requested")]
        public double PointSpacing
        {
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }
      
        [Category("Parameters"), Description("The number of lines in the star")]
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

        [TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
        [Category("Parameters"), Description("Whether or not to use doppler during the scan")]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }

        [TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
        [Category("Parameters"), Description("Whether or not to use the scanning engine (ScanPath) to perform the scan")]
        public bool UseScanningEngine
        {
            get { return _bUseScanningEngine; }
            set { _bUseScanningEngine = value; }
        }
        #endregion properties

        #region methods
        public override void Execute(IClrController controller)
        {
            // Points are computed from the current settings on every call, two per star line.
            MList<AzElRange> scanPoints = CalcScanPoints();
            bool bUseScanningEngine = UseScanningEngine;
            bool bSupportsScanningEngine = false;
            if (bUseScanningEngine)
            {
                // Engine support is read from the session's scanner features; a null controller or
                // a session of any other type counts as unsupported, and the code falls back to
                // the user-scan path even when the engine was requested.
                ISessionMV300 session = controller != null ? controller.Session as ISessionMV300 : null;
                bSupportsScanningEngine = session != null ? new ScannerInfo(session.ScannerFeatures).IsScanningEngineAvailable : false;
            }
            if ( bUseScanningEngine && bSupportsScanningEngine )
            {
                IScanPathAction scanner = new ScanPathAction();
                scanner.Label = this.Label;
                _scanAction = scanner;
                scanner.Stacking = Stacking;
                scanner.Doppler = Doppler;
                scanner.RequiredQuality = RequiredQuality;
                // Both entries of the spacing array get the same value, and the one two-element
                // endpoint array is refilled for every segment.
                double[] pointSpacing = new double[2] { PointSpacing, PointSpacing };
                AzElRange[] scanLine = new AzElRange[2];
                // Pair i uses points 2i and 2i+1, the two ends of one star line; an odd count
                // would leave the last point out, but CalcScanPoints always returns an even
                // number.
                for (int i = 0; i < scanPoints.Count / 2; i++)
                {
                    int index1 = i * 2;
                    int index2 = index1 + 1;
                    scanLine[0] = new AzElRange(scanPoints[index1]);
                    scanLine[1] = new AzElRange(scanPoints[index2]);
                    scanner.AddSegment(scanLine, pointSpacing);
                }
            }
            else
            {
                // The fallback sets decimation, doppler, spacing and stacking on each line rather
                // than on the action, with the reflection noise floor fixed at 0.
                IUserScanAction scanner = new UserScanAction();
                _scanAction = scanner;
                scanner.Label = Label;
                scanner.RequiredQuality = RequiredQuality;
                for (int i = 0; i < scanPoints.Count / 2; i++)
                {
                    int index1 = i * 2;
                    int index2 = index1 + 1;
                    IUserScanLine scanLine = scanner.NewUserScanLine();
                    scanLine.Azimuth1 = scanPoints[index1].Az;
                    scanLine.Elevation1 = scanPoints[index1].El;
                    scanLine.Range1 = scanPoints[index1].Range;

                    scanLine.Azimuth2 = scanPoints[index2].Az;
                    scanLine.Elevation2 = scanPoints[index2].El;
                    scanLine.Range2 = scanPoints[index2].Range;

                    scanLine.Decimation = this._nDecimation;
                    scanLine.Doppler = this._bDoppler;
                    scanLine.PointSpacing = _rPointSpacing;
                    scanLine.Stacking = this._nStacking;
                    scanLine.ReflectionNoiseFloor = 0.0;
                    scanner.ScanLines.Add(scanLine);
                }
            }
            // Handlers are attached before the child runs so events it raises during Execute are
            // forwarded.
            _scanAction.OnActionProgress += action_OnActionProgress;
            _scanAction.OnActionComplete += action_OnActionComplete;
            _scanAction.Execute(controller);
        }

        /// <summary>
        /// Runs the base cleanup first, then detaches from the child; the null check covers a
        /// Cleanup with no prior Execute or a second Cleanup.
        /// </summary>
        protected override void Cleanup()
        {
            base.Cleanup();
            if (_scanAction != null)
            {
                _scanAction.OnActionProgress -= action_OnActionProgress;
                _scanAction.OnActionComplete -= action_OnActionComplete;
                _scanAction = null;
            }
        }

        /// <summary>
        /// Completion and progress pass the child's data through untouched, so the result carries
        /// the label that was given to the child.
        /// </summary>
        private void action_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            FireEventDone(e.Data);
        }

        private void action_OnActionProgress(object sender, ActionDataEventArgs e)
        {
            FireEventProgress(e.Data);
        }

        /// <summary>
        /// Expects at least 16 elements: label at 1, center at 2 to 4, normal at 5 to 7, radius at
        /// 8, line count at 9, coverage at 10, point spacing at 11, stacking at 12, decimation at
        /// 13, doppler at 14 and quality at 15. Every value is parsed before any field changes, so
        /// a parse failure returns false with the settings untouched.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bFoundOne = false;
            if (substrs.Length >= 16)
            {
                bFoundOne = true;
                try
                {
                    double X = System.Convert.ToDouble(substrs[2]);
                    double Y = System.Convert.ToDouble(substrs[3]);
                    double Z = System.Convert.ToDouble(substrs[4]);
                    double I = System.Convert.ToDouble(substrs[5]);
                    double J = System.Convert.ToDouble(substrs[6]);
                    double K = System.Convert.ToDouble(substrs[7]);
                    double R = System.Convert.ToDouble(substrs[8]);
                    double coverage = System.Convert.ToDouble(substrs[10]);
                    double pointSpacing = System.Convert.ToDouble(substrs[11]);
                    double quality = System.Convert.ToDouble(substrs[15]);
                    int lineCount = System.Convert.ToInt32(substrs[9]);
                    int stacking = System.Convert.ToInt32(substrs[12]);
                    int decimation = System.Convert.ToInt32(substrs[13]);
                    bool doppler = System.Convert.ToBoolean(substrs[14]);

                    _sLabel = substrs[1];
                    // Each value goes through the matching display conversion: the center as a
                    // point, the normal as a vector, radius and coverage as lengths and spacing as
                    // an angle; counts, doppler and quality are stored as parsed.
                    AsiPoint3D point = new AsiPoint3D(X, Y, Z);
                    point = DisplayFormat.TheInstance.UserUnitsToPointUnits(point);
                    _rX = point.X;
                    _rY = point.Y;
                    _rZ = point.Z;
                    AsiVector3D vector = new AsiVector3D(I, J, K);
                    vector = DisplayFormat.TheInstance.UserUnitsToVectorUnits(vector);
                    _rI = vector.I;
                    _rJ = vector.J;
                    _rK = vector.K;
                    _rR = DisplayFormat.TheInstance.UserUnitsToLinearUnits(R);
                    _rCoverage = DisplayFormat.TheInstance.UserUnitsToLinearUnits(coverage);
                    _rPointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(pointSpacing);
                    _nLineCount = lineCount;
                    _nStacking = stacking;
                    _nDecimation = decimation;
                    _rRequiredQuality = quality;
                    _bDoppler = doppler;
                }
                catch (Exception)
                {
                    bFoundOne = false;
                }
            }
            return bFoundOne;
        }

        /// <summary>
        /// Returns two points per star line, 2 x LineCount in all, ordered as start then end of
        /// each line, in azimuth, elevation and range.
        /// </summary>
        public MList<AzElRange> CalcScanPoints()
        {
            MList<AzElRange> scanPoints = new MList<AzElRange>();
            AsiTransformationMatrix mat = new AsiTransformationMatrix();
            //create a transformation matrix to describe the star plane
            AsiVector3D zVector = new AsiVector3D(_rI, _rJ, _rK);
            // The frame's z axis is the unit normal; x is any unit vector perpendicular to it and
            // y is z cross x, so x, y and z form a right-handed frame whose origin is the star
            // center.
            zVector.UnitizeThis();
            AsiVector3D xVector = zVector.PerpendicularVector();
            xVector.UnitizeThis();
            AsiVector3D yVector = zVector.Cross(xVector);
            yVector.UnitizeThis();
            mat.SetTransform(new AsiPoint3D(_rX, _rY, _rZ), xVector, yVector);

            //create a star scan a line at a time along the star planes X axis
            double angularStep = Math.PI / (double)_nLineCount;
            //we always start at 0.0 since the star line is based off the star plane
            AsiPoint3D starLinePt = new AsiPoint3D();
            double pmFlip = 1.0;
            for (int i = 0; i < _nLineCount; i++)
            {
                // Angles advance by π / LineCount, half a turn in all, because each line is a full
                // diameter: with 10 lines they run 0, π/10 up to 9π/10, and π itself would repeat
                // the first diameter. A LineCount of 0 or less gives no iterations and an empty
                // list.
                double x = Math.Cos((double)i * angularStep) * _rR;
                double y = Math.Sin((double)i * angularStep) * _rR;

                //point from measured star center to edge of star (otherside)
                starLinePt.XYZ(x * pmFlip, y * pmFlip, 0.0);
                // Points are built in the star plane with z of 0 and mapped into the scanner frame
                // by the transform before conversion to azimuth, elevation and range.
                starLinePt = mat.Multiply(starLinePt);
                scanPoints.Add(new AzElRange(starLinePt));

                //point from star center to edge of star
                pmFlip = -pmFlip; 
                starLinePt.XYZ(x * pmFlip, y * pmFlip, 0.0);
                starLinePt = mat.Multiply(starLinePt);
                scanPoints.Add(new AzElRange(starLinePt));
            }
            /* 
             * now check for scans which cross the azimuth zero boundary and fix the Azimuth
             * scan point to use the azimuth angle closer to the star center. 
             */
            double signofmaincenter = Math.Sign(new AsiPoint3D(_rX, _rY, _rZ).ToAzElRange().Az);
            // Each point is compared with the one before it, across line boundaries too; a jump in
            // azimuth of more than π between neighbours marks a crossing of the azimuth wrap, and
            // only then are points moved to the side of the center's azimuth sign.
            if (scanPoints.Skip(1).Zip(scanPoints, (x, y) => Math.Abs(x.Az - y.Az) > Math.PI).Any(b => b== true))
            {
                //correct these distracters to the proper value
                for (int i = 0; i < scanPoints.Count; i++)
                {
                    if (Math.Sign(scanPoints[i].Az) != signofmaincenter)
                    {
                        // Points on the other side shift by a full turn toward the center: with
                        // the center at azimuth 3.1, a point at -3.1 becomes about 3.18,
                        // continuous with its neighbours; a positive one would drop by 2π instead.
                        scanPoints[i].Az += scanPoints[i].Az > 0.0 ? -2.0 * Math.PI : 2.0 * Math.PI;
                    }
                }
            }
            return scanPoints;
        }
        #endregion methods

        #region public properties
        /// <summary>
        /// Browsable(false) hides these from the property grid; the getter builds a new point from
        /// X, Y and Z, and the setter writes them back without unit conversion.
        /// </summary>
        [Browsable(false)]
        public AsiPoint3D ConverterPoint
        {
            get
            {
                return new AsiPoint3D(X, Y, Z);
            }
            set
            {
                this.X = value.X;
                this.Y = value.Y;
                this.Z = value.Z;
            }
        }

        /// <summary>
        /// Same pattern for the normal: a new vector on each read, and the three components copied
        /// on write without unitizing.
        /// </summary>
        [Browsable(false)]
        public AsiVector3D ConverterVector
        {
            get
            {
                return new AsiVector3D(I, J, K);
            }
            set
            {
                this.I = value.I;
                this.J = value.J;
                this.K = value.K;
            }
        }
        #endregion public properties
    }
}
