/*
 * Measures a round hole in a flat plate and reports its center and a normal direction through the
 * controller. Execute stores the controller and subscribes to its stop event. If MeasurePlane is
 * set, it first probes four surface points around the nominal center in one controller group and
 * fits a plane to get the scan normal; otherwise it uses I, J and K as given. StarScan then runs a
 * StarScanAction, whose progress events fill _scanData one list per report. On completion,
 * FitRobustHole fits a plane, splits and projects the scan lines, finds edge points by settling a
 * virtual ball into the hole, fits a circle with outlier rejection and grades its spread into a
 * quality. The outcome, good or failed, is always reported through FireEventDone as a
 * LineActionData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller5.Properties;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>
    /// The Robust Hole Action performs a robust hole command, which measures a circular opening in a flat plate and returns a best fit normal to that plate
    /// </summary>
    class RobustHoleAction : Actions.Action, IRobustHoleAction, IPointConverter, IVectorConverter
    {
        /// <summary>
        /// Transaction id from StartGroup/EndGroup during plane probing: a positive value means the
        /// group started, a negative value is an error code, and OnGroupDone matches it against
        /// e.TransID. Failure reports cast it to ClrError.
        /// </summary>
        private int _tid;
        /// <summary>
        /// Name given to every LineActionData this action fires, including the failure results.
        /// </summary>
        private string _sLabel = "RobustHole";

        /// <summary>
        /// Nominal hole center and plate normal. Only K starts at 1, so by default the normal is
        /// (0, 0, 1). The normal is the scan direction unless MeasurePlane replaces it with a
        /// fitted one.
        /// </summary>
        private double _rX,      //!< Center locations
                      _rY, 
                      _rZ,
                      _rI,      //!<  Normal orientation to the measured surface
                      _rJ,
                      _rK = 1d;
        /// <summary>
        /// Added to the radius in several places: the plane probe offset, the star scan radius and
        /// the plane fit exclusion distance. RemoveDueToEdge also divides it by the point spacing
        /// to decide how many points to step outward from an edge.
        /// </summary>
        private double _rChamferEdge;   //!<  The estimated edge break of the feature, needed for points in the vicinity of the edge which are not on the feature.
        #region IRobustHoleAction Members
        /// <summary>
        /// The name for the results
        /// </summary>
        [Description("The name for the results"), Category("Parameters")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }
        /// <summary>
        /// The X position
        /// </summary>
        [Description("The X position"), Category("Circle Location")]
        [TypeConverter(typeof(Point3DConverter))]
        public double X
        {
            get
            {
                return _rX;
            }
            set
            {
                _rX = value;
            }
        }

        /// <summary>
        /// The Y position
        /// </summary>
        [Description("The Y position")]
        [Category("Circle Location")]
        [TypeConverter(typeof(Point3DConverter))]
        public double Y
        {
            get
            {
                return _rY;
            }
            set
            {
                _rY = value;
            }
        }

        /// <summary>
        /// The Z position
        /// </summary>
        [Description("The Z position")]
        [Category("Circle Location")]
        [TypeConverter(typeof(Point3DConverter))]
        public double Z
        {
            get
            {
                return _rZ;
            }
            set
            {
                _rZ = value;
            }
        }

        /// <summary>
        /// The normal vector in X direction
        /// </summary>
        [Description("The normal vector in X direction")]
        [Category("Circle Orientation")]
        [TypeConverter(typeof(Point3DConverter))]
        public double I
        {
            get
            {
                return _rI;
            }
            set
            {
                _rI = value;
            }
        }

        /// <summary>
        /// The normal vector in Y direction
        /// </summary>
        [Description("The normal vector in Y direction")]
        [Category("Circle Orientation")]
        [TypeConverter(typeof(Point3DConverter))]
        public double J
        {
            get
            {
                return _rJ;
            }
            set
            {
                _rJ = value;
            }
        }

        /// <summary>
        /// The normal vector in Z direction
        /// </summary>
        [Description("The normal vector in Z direction")]
        [Category("Circle Orientation")]
        [TypeConverter(typeof(Point3DConverter))]
        public double K
        {
            get
            {
                return _rK;
            }
            set
            {
                _rK = value;
            }
        }

        /// <summary>
        /// Nominal radius. The ball radius used for edge finding is derived from it as 1.6 times
        /// this value in ssa_OnActionComplete, so a radius of 1 gives a ball radius of 1.6.
        /// </summary>
        private double _rR = 1d;    //!<  The design radius of the circle

        /// <summary>
        /// The design radius of the circle
        /// </summary>
        [Description("The design radius of the circle")]
        [Category("Circle Parameters")]
        [TypeConverter(typeof(LinearConverter))]
        public double Radius
        {
            get
            {
                return _rR;
            }
            set
            {
                _rR = value;
            }
        }

        /// <summary>
        /// Extra margin past radius plus chamfer. With the defaults, 1 + 0 + 0.005 = 1.005 is both
        /// the plane probe offset and the star scan radius.
        /// </summary>
        private double _rClearanceZone = 0.005;

        /// <summary>
        /// Distance to search for edge of hole.
        /// </summary>
        [Description("Distance to search for edge of hole."), Category("Parameters")]
        [TypeConverter(typeof(LinearConverter))]
        public double ClearanceZone
        {
            get
            {
                return _rClearanceZone;
            }
            set
            {
                _rClearanceZone = value;
            }
        }

        /// <summary>
        /// Passed to StarScanAction.LineCount. Each line that yields points on both sides of its
        /// middle becomes two half-lines in DivideScanLines.
        /// </summary>
        private int _nScanLines = 9;    //!<  Number of scan lines used

        /// <summary>
        /// The scan line count
        /// </summary>
        [Description("The scan line count")]
        [Category("Parameters")]
        public int ScanLines
        {
            get
            {
                return _nScanLines;
            }
            set
            {
                _nScanLines = value;
            }
        }

        /// <summary>
        /// Passed unchanged to the star scan.
        /// </summary>
        private int _nStacking = 4;   //!<  Stacking value of measurement

        /// <summary>
        /// The stacking value
        /// </summary>
        [Description("The stacking value"), Category("Parameters")]
        public int Stacking
        {
            get
            {
                return _nStacking;
            }
            set
            {
                _nStacking = value;
            }
        }

        /// <summary>
        /// The angular point spacing requested
        /// </summary>
        [Description("The angular point spacing requested")]
        [Category("Parameters")]
        [TypeConverter(typeof(AngleConverter))]
        public double PointSpacing
        {
            get
            {
                return _rPointSpacing;
            }
            set
            {
                _rPointSpacing = value;
            }
        }

        /// <summary>
        /// The points in the vicinity of the edge to be consider as part of a chamfer and are not considered on the feature
        /// </summary>
        [Description("The points in the vicinity of the edge to be consider as part of a chamfer and are not considered on the feature")]
        [Category("Parameters")]
        [TypeConverter(typeof(LinearConverter))]
        public double ChamferEdge
        {
            get
            {
                return _rChamferEdge;
            }
            set
            {
                _rChamferEdge = value;
            }
        }
        /// <summary>
        /// Used in three places: as the star scan point spacing, as half of the gap limit in
        /// RemoveDueToPointSpacing, and as the divisor of ChamferEdge in RemoveDueToEdge.
        /// </summary>
        private double _rPointSpacing = 0.000762d; //!<  The angular spacing for refinement

        /// <summary>
        /// Strict lower bound on point quality. It applies to plane probe points, to plane fit
        /// candidates and to points kept by DivideScanLines. The star scan itself is asked for
        /// quality 0, so every point arrives here and the filtering happens afterwards.
        /// </summary>
        private double _rScanQualityThreshold = 30d;  //!<  The required quality for returned points

        /// <summary>
        /// The required quality for returned points
        /// </summary>
        [Description("The required quality for returned points")]
        [Category("Parameters")]
        public double ScanQualityThreshold
        {
            get
            {
                return _rScanQualityThreshold;
            }
            set
            {
                _rScanQualityThreshold = value;
            }
        }

        /// <summary>
        /// Caps the center-settling loop in FindEdges. The plane fit loop in FitRobustPlane has its
        /// own fixed cap of 100.
        /// </summary>
        private int _sphereIterations = 100;  //!<  Maximum number of sphere fit iterations

        /// <summary>
        /// The maximum number of sphere iterations to perform
        /// </summary>
        [Description("The maximum number of sphere iterations to perform")]
        [Category("Parameters")]
        public int SphereIterations
        {
            get
            {
                return _sphereIterations;
            }
            set
            {
                _sphereIterations = value;
            }
        }

        /// <summary>
        /// If fewer candidate points lie outside the hole region, FitRobustPlane fails with
        /// RobustHoleError4 before any fit is tried.
        /// </summary>
        private int _minimumPlaneFitPoints = 100; //!<  The minimum number of plane fit points to consider

        /// <summary>
        /// The minimum number of plane fit points to be considered valid
        /// </summary>
        [Description("The minimum number of plane fit points to be considered valid")]
        [Category("Parameters")]
        public int MinimumPlaneFitPoints
        {
            get
            {
                return _minimumPlaneFitPoints;
            }
            set
            {
                _minimumPlaneFitPoints = value;
            }
        }

        /// <summary>
        /// ProjectedPlanePoints keeps a scan point only if its distance to the fitted plane is
        /// strictly smaller than this value.
        /// </summary>
        private double _allowedDeviationFromFitPlane = 0.00025d;  //!<  The allowed deviation from the fit plane

        /// <summary>
        /// The maximum deviation allowed for a point to be considered in the plane
        /// </summary>
        [Description("The maximum deviation allowed for a point to be considered in the plane")]
        [Category("Parameters")]
        [TypeConverter(typeof(LinearConverter))]
        public double AllowedDeviationFromFitPlane
        {
            get
            {
                return _allowedDeviationFromFitPlane;
            }
            set
            {
                _allowedDeviationFromFitPlane = value;
            }
        }

        /// <summary>
        /// FindEdges stops once the center moves less than this in one step.
        /// </summary>
        private double _convergenceThreshold = 0.00001d;      //!<  The convergence threshold to stop iteration

        /// <summary>
        /// The tolerance to stop iterating for sphere fit
        /// </summary>
        [Description("The tolerance to stop iterating for sphere fit")]
        [Category("Parameters")]
        [TypeConverter(typeof(LinearConverter))]
        public double ConvergenceThreshold
        {
            get
            {
                return _convergenceThreshold;
            }
            set
            {
                _convergenceThreshold = value;
            }
        }

        /// <summary>
        /// Multiplier on the standard deviation of radial residuals. With the default 3 and a
        /// deviation of 0.0002, edges off by more than 0.0006 get weight 0 in the refit.
        /// </summary>
        private double _nbSigmaCircleFitRejection = 3d;   //!<  The number of standard deviation away from circle fit to reject

        /// <summary>
        /// The number of standard deviations away from circle to be rejected
        /// </summary>
        [Description("The number of standard deviations away from circle to be rejected")]
        [Category("Parameters")]
        public double NbSigmaCircleFitRejection
        {
            get
            {
                return _nbSigmaCircleFitRejection;
            }
            set
            {
                _nbSigmaCircleFitRejection = value;
            }
        }

        /// <summary>
        /// Radians, so the default is 15 degrees. It is compared with acos(|dot|), so a fitted
        /// plane normal pointing either way passes the test if it lies within this angle of the
        /// nominal axis.
        /// </summary>
        private double _angleToNominalRejection = Math.PI / 12d;  //!<  The angular deviation from the nominal to reject

        /// <summary>
        /// The angle deviation away from nominal to reject the fit
        /// </summary>
        [Description("The angle deviation away from nominal to reject the fit")]
        [Category("Parameters")]
        [TypeConverter(typeof(AngleConverter))]
        public double AngleToNominalRejection
        {
            get
            {
                return _angleToNominalRejection;
            }
            set
            {
                _angleToNominalRejection = value;
            }
        }

        /// <summary>
        /// The final circle is accepted only if strictly fewer plane points than this lie within
        /// RadiusFactor × radius of its center.
        /// </summary>
        private int _pointsInThreshold = 100; //!<  The number of points in the hole area to reject the fit

        /// <summary>
        /// The number multiplied by the radius for a point to be considered in the hole for rejection
        /// </summary>
        [Description("The number multiplied by the radius for a point to be considered in the hole for rejection")]
        [Category("Parameters")]
        public double RadiusFactor
        {
            get
            {
                return _radiusFactor;
            }
            set
            {
                _radiusFactor = value;
            }
        }
        /// <summary>
        /// Defaults to 0. In that case the bound nomRadius × 0 is never exceeded by any
        /// non-negative distance, so no points are counted as inside the hole.
        /// </summary>
        private double _radiusFactor;

        /// <summary>
        /// The number of point inside the calculated hole for the hole to be rejected
        /// </summary>
        [Description("The number of point inside the calculated hole for the hole to be rejected")]
        [Category("Parameters")]
        public int PointsInThreshold
        {
            get
            {
                return _pointsInThreshold;
            }
            set
            {
                _pointsInThreshold = value;
            }
        }

        /// <summary>
        /// Passed unchanged to the star scan.
        /// </summary>
        private int _nDecimation = 96;  //!<  The decimation value to use during scanning

        /// <summary>
        /// The decimation value
        /// </summary>
        [Description("The decimation value"), Category("Parameters")]
        public int Decimation
        {
            get
            {
                return _nDecimation;
            }
            set
            {
                _nDecimation = value;
            }
        }

        /// <summary>
        /// Passed unchanged to the star scan.
        /// </summary>
        private bool _bDoppler = true; //!<  Whether or not to use doppler during the scanning
        /// <summary>
        /// Whether or not to use doppler during the scan
        /// </summary>
        [Description("Whether or not to use doppler during the scan"), Category("Parameters")]
        [TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
        public bool Doppler
        {
            get
            {
                return _bDoppler;
            }
            set
            {
                _bDoppler = value;
            }
        }
        /// <summary>
        /// Chooses the path in Execute: probe the plate first to get the normal, or scan along the
        /// stored I, J, K.
        /// </summary>
        private bool _bMeasurePlane;

        /// <summary>
        /// Whether or not to measure the plane to determine the nominal normal vector of hole
        /// </summary>
        [Description("Whether or not to measure the plane to determine the nominal normal vector of hole")]
        [Category("Parameters")]
        [TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
        public bool MeasurePlane
        {
            get
            {
                return _bMeasurePlane;
            }
            set
            {
                _bMeasurePlane = value;
            }
        }

        private bool _enableShiftFilter = true; //!<  Whether or not to use the shifting filter

        /// <summary>
        /// Whether or not to perform the shifting filter
        /// </summary>
        [Description("Whether or not to perform the shifting filter")]
        [Category("Parameters")]
        [TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
        public bool EnableShiftFilter
        {
            get
            {
                return _enableShiftFilter;
            }
            set
            {
                _enableShiftFilter = value;
            }
        }


        /// <summary>
        /// K part of the normal actually used for the scan. StarScan sets it together with _rUsedI
        /// and _rUsedJ, and the fit and the log read these instead of _rI/_rJ/_rK.
        /// </summary>
        private double _rUsedK = 1d;

        private double _shiftWallThreshold = Math.PI / 2d; //!<  The angular value of the shifting side

        /// <summary>
        /// The angular section which will be shifted during the best fit check
        /// </summary>
        [Description("The angular section which will be shifted during the best fit check")]
        [Category("Parameters")]
        [TypeConverter(typeof(AngleConverter))]
        public double ShiftWallThreshold
        {
            get
            {
                return _shiftWallThreshold;
            }
            set
            {
                _shiftWallThreshold = value;
            }
        }
        private double _penetration;

        /// <summary>
        /// Penetration of beam into plane surface.
        /// </summary>
        [Description("Penetration of beam into plane surface."), Category("Parameters")]
        [TypeConverter(typeof(LinearConverter))]
        public double Penetration
        {
            get { return _penetration; }
            set { _penetration = value; }
        }

        private double _wallWeightFactor = 0.1d;  //!<  The weight given to the angular section

        /// <summary>
        /// The weight given to the angular section of the circle which will be shifted during the best fit check
        /// </summary>
        [Description("The weight given to the angular section of the circle which will be shifted during the best fit check")]
        [Category("Parameters")]
        public double WallWeightFactor
        {
            get
            {
                return _wallWeightFactor;
            }
            set
            {
                _wallWeightFactor = value;
            }
        }

        

        private int _wallShiftCount = 10; //!<  The number of shifts to attempt on the shifting side

        /// <summary>
        /// Number of shifts to attempt on the main shifting side
        /// </summary>
        [Description("Number of shifts to attempt on the main shifting side")]
        [Category("Parameters")]
        public int WallShiftCount
        {
            get
            {
                return _wallShiftCount;
            }
            set
            {
                _wallShiftCount = value;
            }
        }

        private double _nonWallWeightFactor = 1d;    //!<  The weight given to the non-shifting section

        /// <summary>
        /// The weight given to the angular section of the circle which will not be shifted during the best fit check
        /// </summary>
        [Description("The weight given to the angular section of the circle which will not be shifted during the best fit check")]
        [Category("Parameters")]
        public double NonWallWeightFactor
        {
            get
            {
                return _nonWallWeightFactor;
            }
            set
            {
                _nonWallWeightFactor = value;
            }
        }

        private int _nonWallShiftCount = 1; //!<  The number of shifts on the side not being shifted

        /// <summary>
        /// Number of shifts to attempt on the non-shifting side (relatively speaking)
        /// </summary>
        [Description("Number of shifts to attempt on the non-shifting side (relatively speaking)")]
        [Category("Parameters")]
        public int NonWallShiftCount
        {
            get
            {
                return _nonWallShiftCount;
            }
            set
            {
                _nonWallShiftCount = value;
            }
        }
        #endregion

        /// <summary>
        /// Set by Execute and used by every event handler. The handlers check it for null before
        /// detaching from events.
        /// </summary>
        private IClrController _controller;

        /// <summary>
        /// Graph of the data 
        /// </summary>
        private List<List<AzElRangeQuality>> _scanData = new List<List<AzElRangeQuality>>();

        /// <summary>
        /// Entry point. The OnStop subscription is made before any measurement starts, so a stop
        /// during plane probing still produces a done event.
        /// </summary>
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            _controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            if (_bMeasurePlane)
            {
                MeasurePlanePoints();
            }
            else
            {
                StarScan(_rI, _rJ, _rK);
            }
        }

        /// <summary>
        /// Only acts while the plane probe is running (_findPlane). It detaches the probe handlers
        /// and reports done. Because _tid is cleared just before the report, the error code it
        /// carries is (ClrError)0.
        /// </summary>
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            if (_controller != null)
            {
                // Detaching with a newly built delegate works because C# delegate equality
                // compares the target and the method.
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                // Outside the probe phase nothing is fired here; the star scan reports through
                // ssa_OnActionComplete instead.
                if (_findPlane)
                {
                    _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
                    _findPlane = false;
                    _tid = 0;
                    LineActionData lad = new LineActionData(Label, new AzElRangeQuality(0d, 0d, 0d, 0d), new AzElRange(0d, 0d, 0d),
                        (ClrError)_tid, ErrorLookup.ErrorToString((ClrError)_tid));
                    FireEventDone(lad);
                }
            }
        }
        #region MeasurePlane
        /// <summary>
        /// True from MeasurePlanePoints until the group finishes, fails or is stopped. It tells
        /// controller_OnStop whether probe handlers are still attached.
        /// </summary>
        private bool _findPlane;
        /// <summary>
        /// Probe points collected by _controller_OnMeasuredSurface. A new collection is made for
        /// each probe run.
        /// </summary>
        private AsiPoint3DCollection _findPlanePoints;

        /// <summary>
        /// Subscribes to the surface and group events, then queues four surface measurements inside
        /// one controller group. The points sit at equal distance around the nominal center in the
        /// plane at right angles to the line of sight. The fit happens later in
        /// _controllerFindPlane_OnGroupDone.
        /// </summary>
        private void MeasurePlanePoints()
        {
            _findPlane = true;
            _findPlanePoints = new AsiPoint3DCollection();
            _controller.OnMeasuredSurface += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
            _controller.OnGroupDone += new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
            // Only a positive id starts the probe. A negative id skips to the cleanup branch
            // below.
            _tid = _controller.StartGroup();
            if (_tid > 0)
            {
                AsiPoint3D ctr = new AsiPoint3D(_rX, _rY, _rZ);
                // The azimuth is nudged by a small amount to get a second point next to the
                // center. The direction from the center to that point serves as a first sideways
                // axis.
                AzElRange azel = new AzElRange(ctr);
                azel.Az += 0.01d;
                // Unit line of sight from the instrument origin to the nominal center.
                AsiVector3D nom = new AsiVector3D(new AsiPoint3D(), ctr);
                nom.UnitizeThis();
                AsiVector3D rotx = new AsiVector3D(ctr, azel.ToAsiPoint3D());
                // roty is at right angles to both the sight line and the first sideways axis. rotx
                // is then rebuilt from roty and nom, so rotx, roty and nom form an orthonormal
                // frame even though the first rotx was not exactly at right angles to nom.
                AsiVector3D roty = nom.Cross(rotx);
                roty.UnitizeThis();
                rotx = roty.Cross(nom);
                rotx.UnitizeThis();
                // Offset from the center for the probes, so they land on the plate outside the
                // hole and its chamfer. Defaults give 0.005 + 1 + 0 = 1.005.
                double sclr = _rClearanceZone + _rR + _rChamferEdge;
                // The probes go to +rotx, −roty, −rotx and +roty in turn, which gives four points
                // 90 degrees apart on a circle of radius sclr.
                AsiPoint3D pt = ctr + rotx * sclr;
                AzElRange pos = new AzElRange(pt);
                _controller.SetPosition(pos.Range, pos.Az, pos.El);
                _controller.MeasureSurface();
                pt = ctr - roty * sclr;
                pos = new AzElRange(pt);
                _controller.SetPosition(pos.Range, pos.Az, pos.El);
                _controller.MeasureSurface();
                pt = ctr - rotx * sclr;
                pos = new AzElRange(pt);
                _controller.SetPosition(pos.Range, pos.Az, pos.El);
                _controller.MeasureSurface();
                pt = ctr + roty * sclr;
                pos = new AzElRange(pt);
                _controller.SetPosition(pos.Range, pos.Az, pos.El);
                _controller.MeasureSurface();

                // The id returned by EndGroup replaces the start id. It is the value OnGroupDone
                // compares against.
                _tid = _controller.EndGroup();
            }
            // A negative id from either StartGroup or EndGroup ends the action at once. All three
            // handlers are removed and the failure is reported with that id cast to ClrError.
            if (_tid < 0)
            {
                _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _findPlane = false;
                LineActionData lad = new LineActionData(Label, new AzElRangeQuality(0d, 0d, 0d, 0d), new AzElRange(0d, 0d, 0d),
                    (ClrError)_tid, ErrorLookup.ErrorToString((ClrError)_tid));
                FireEventDone(lad);
            }
        }

        /// <summary>
        /// Runs when a controller group finishes. Groups with another transaction id are ignored,
        /// so unrelated group completions cannot trigger the fit.
        /// </summary>
        private void _controllerFindPlane_OnGroupDone(object sender, ClrEventArgs e)
        {
            if (_tid == e.TransID)
            {
                // _tid is cleared before the handlers are detached, so a failure report below
                // carries (ClrError)0.
                _tid = 0;

                if (_controller != null)
                {
                    _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
                    _findPlane = false;
                }

                bool scuccess = false;
                // A plane needs at least three points. With four probes, one rejected point can
                // still be tolerated.
                if (_findPlanePoints.Count > 2)
                {
                    AsiPlane fitPlane = AsiPlane.LSQ(_findPlanePoints);
                    if (fitPlane != null)
                    {
                        AsiVector3D v = new AsiVector3D(new AsiPoint3D(), new AsiPoint3D(_rX, _rY, _rZ));
                        // Orients the plane normal so its dot product with the origin-to-center
                        // vector is not negative. This keeps the star scan direction consistent
                        // whichever way the least squares fit returned it.
                        if (fitPlane.Vector.Dot(v) < 0d)
                        {
                            fitPlane.Vector.IJK(-fitPlane.Vector.I, -fitPlane.Vector.J, -fitPlane.Vector.K);
                        }
                        scuccess = true;
                        // The fitted normal replaces I, J, K for this scan only; the stored
                        // properties stay unchanged.
                        StarScan(fitPlane.Vector.I, fitPlane.Vector.J, fitPlane.Vector.K);
                    }
                }
                // Reached when there were fewer than three probe points or the plane fit returned
                // null. The OnStop handler is detached because no star scan will follow.
                if ( ! scuccess)
                {
                    if (_controller != null)
                        _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                    _findPlane = false;
                    LineActionData lad = new LineActionData(Label, new AzElRangeQuality(0d, 0d, 0d, 0d), new AzElRange(0d, 0d, 0d),
                        (ClrError)_tid, ErrorLookup.ErrorToString((ClrError)_tid));
                    FireEventDone(lad);
                }
            }
        }

        /// <summary>
        /// Collects a probe point only when the measurement succeeded and its quality is strictly
        /// above the threshold. The first azimuth, elevation and range triple is converted to a
        /// Cartesian point.
        /// </summary>
        private void _controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.Success == false || e.Txn == null)
            {
                return;
            }
            if (e.Txn.Quality > _rScanQualityThreshold)
            {
                AsiPoint3D pt = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1).ToAsiPoint3D();
                _findPlanePoints.Add(pt);
            }
        }
        #endregion

        #region StarScan

        /// <summary>
        /// Normal actually used for the scan pattern: either the fitted plane normal or I, J, K.
        /// StarScan sets it and the fit and the log read it.
        /// </summary>
        private double _rUsedI;     //!<  The used normal vector of the scan pattern
        private double _rUsedJ;

        /// <summary>
        /// Start time of the star scan. It is measured against when the fit ends to log the total
        /// time span.
        /// </summary>
        private DateTime _before;

        /// <summary>
        /// Copies this action's settings into a new StarScanAction and runs it, with this object
        /// listening for its progress and completion. The scan radius is radius + chamfer +
        /// clearance, for example 1 + 0 + 0.005 = 1.005. Points are requested at quality 0 so that
        /// all filtering happens in FitRobustHole.
        /// </summary>
        private void StarScan(double i, double j, double k)
        {
            _rUsedI = i;
            _rUsedJ = j;
            _rUsedK = k;
            StarScanAction ssa = new StarScanAction();
            ssa.OnActionComplete += new EventHandler<ActionDataEventArgs>(ssa_OnActionComplete);
            ssa.OnActionProgress += new EventHandler<ActionDataEventArgs>(ssa_OnActionProgress);
            ssa.X = _rX;
            ssa.Y = _rY;
            ssa.Z = _rZ;
            ssa.I = _rUsedI;
            ssa.J = _rUsedJ;
            ssa.K = _rUsedK;
            ssa.Radius = _rR + _rChamferEdge + _rClearanceZone;
            ssa.Stacking = _nStacking;
            ssa.LineCount = _nScanLines;
            ssa.PointSpacing = _rPointSpacing;
            ssa.Decimation = _nDecimation;
            ssa.Doppler = _bDoppler;
            ssa.RequiredQuality = 0d;
            // Must be emptied before Execute, because every progress event appends one list.
            // Leftovers from a previous run would otherwise mix into the fit.
            _scanData.Clear();
            string filename = System.IO.Path.Combine(LRLogFiles.MeasurementsLogFolder(_controller.Session.HostName), "RobustHole.txt");
            TimeSpan t = new TimeSpan();
            // A null circle makes writeLog record only the parameters and the current, now empty,
            // scan data. This overwrites any earlier RobustHole.txt.
            writeLog(filename, null, t, t);
            _before = DateTime.Now;
            ssa.Execute(_controller);
        }

        void ssa_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            MList<AzElRangeQuality> azelr = new MList<AzElRangeQuality>();
            for (int n = 0; n < _scanData.Count; n++)
            {
                for (int m = 0; m < _scanData[n].Count; m++)
                {
                    azelr.Add(_scanData[n][m]);
                }
            }
            // Starting result: zero position and direction carrying the star scan's own error. It
            // is reported unchanged if the scan failed.
            LineActionData lad = new LineActionData(Label, new AzElRangeQuality(0d, 0d, 0d, 0d), new AzElRange(0d, 0d, 0d), e.Data.ErrorCode, e.Data.ErrorString);
            if (e.Data.ErrorCode == ClrError.NoError)
            {
                // Logs of finished fits go to a second file, separate from the one written when
                // the scan starts.
                string filename = System.IO.Path.Combine(LRLogFiles.MeasurementsLogFolder(_controller.Session.HostName), "HolePlane2.txt");
                TimeSpan t = new TimeSpan();
                writeLog(filename, null, t, t);
                DateTime before = DateTime.Now;
                double quality;
                // The ball radius is 1.6 times the nominal radius. FitRobustHole may replace
                // e.Data with a fit error. It returns a circle with zero radius and normal when it
                // fails.
                AsiCircle cir = FitRobustHole(e, _scanData, _rR, _rR * 1.6d, _rChamferEdge, new AsiPoint3D(_rX, _rY, _rZ), new AsiUnitVector3D(_rUsedI, _rUsedJ, _rUsedK),
                    _rScanQualityThreshold, _allowedDeviationFromFitPlane, _rPointSpacing, _sphereIterations,
                    _minimumPlaneFitPoints, _convergenceThreshold, _nbSigmaCircleFitRejection, _angleToNominalRejection, _radiusFactor,
                    _pointsInThreshold, out quality);
                if (cir.IsValid())
                {
                    AsiVector3D v = new AsiVector3D(cir.Center.X, cir.Center.Y, cir.Center.Z);
                    // Flips the circle normal so its dot product with the center's position vector
                    // is not positive, which makes it point back toward the instrument origin.
                    if (v.Dot(cir.Normal) > 0d)
                    {
                        cir.Normal = -cir.Normal;
                    }
                    // Second reported point, one radius along the normal. For example, center (0,
                    // 0, 10), normal (0, 0, −1) and radius 1 give (0, 0, 9).
                    AsiPoint3D pt2 = cir.Center + cir.Normal * cir.Radius;
                    // The fit quality is carried in the quality field of the center's
                    // AzElRangeQuality.
                    lad = new LineActionData(Label, new AzElRangeQuality(new AzElRange(cir.Center), quality), new AzElRange(pt2),
                        e.Data.ErrorCode, e.Data.ErrorString);
                    DateTime after = DateTime.Now;
                    // t covers scan plus fit, measured from _before. t2 covers only the fit,
                    // measured from the local before.
                    t = after - _before;
                    TimeSpan t2 = after - before;
                    writeLog(filename, cir, t, t2);
                }
                else
                {
                    // e.Data is read again here, so an error that FitRobustHole stored is what
                    // gets reported, not the star scan's original code.
                    lad = new LineActionData(Label, new AzElRangeQuality(0d, 0d, 0d, 0d), new AzElRange(0d, 0d, 0d),
                    e.Data.ErrorCode, e.Data.ErrorString);
                }
            }
            // Fired on every path, so whoever runs this action always gets exactly one completion
            // from the star scan phase.
            FireEventDone(lad);
        }

        /// <summary>
        /// Rewrites the file from scratch each time, since append is false. Any exception is
        /// swallowed, so a logging problem never interrupts the measurement. A null or invalid
        /// circle leaves out the result and timing lines.
        /// </summary>
        private void writeLog(string filename, AsiCircle cir, TimeSpan totalts, TimeSpan calcts)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(filename, false))
                {
                    sw.WriteLine("Input Parameters");
                    sw.WriteLine("Radius: {0}", _rR);
                    sw.WriteLine("ScanLines: {0}", _nScanLines);
                    sw.WriteLine("ClearanceZone: {0}", _rClearanceZone);
                    sw.WriteLine("Stacking: {0}", _nStacking);
                    sw.WriteLine("PointSpacing: {0}", _rPointSpacing);
                    sw.WriteLine("Quality: {0}", _rScanQualityThreshold);
                    sw.WriteLine("ChamferEdge: {0}", _rChamferEdge);
                    sw.WriteLine("NominalCenter: {0} {1} {2}", _rX, _rY, _rZ);
                    sw.WriteLine("NominalNormal: {0} {1} {2}", _rUsedI, _rUsedJ, _rUsedK);
                    sw.WriteLine("SphereIterations: {0}", _sphereIterations);
                    sw.WriteLine("MinimumPlaneFitPoints: {0}", _minimumPlaneFitPoints);
                    sw.WriteLine("AllowedDeviationFromFitPlane: {0}", _allowedDeviationFromFitPlane);
                    sw.WriteLine("ConvergenceThreshold: {0}", _convergenceThreshold);
                    sw.WriteLine("NbSigmaCircleFitRejection: {0}", _nbSigmaCircleFitRejection);
                    sw.WriteLine("AngleToNominalRejection: {0}", _angleToNominalRejection);
                    sw.WriteLine("RadiusFactor: {0}", _radiusFactor);
                    sw.WriteLine("PointsInThreshold: {0}", _pointsInThreshold);
                    sw.WriteLine("");
                    sw.WriteLine("Scan Data");
                    // Lists the point count of each stored scan line on one line, for example
                    // "Scan Points Summary  120 118" for two lines.
                    string scanSummary = "Scan Points Summary ";
                    for (int n = 0; n < _scanData.Count; n++)
                    {
                        scanSummary = string.Format("{0} {1}", scanSummary, _scanData[n].Count);
                    }
                    sw.WriteLine(scanSummary);
                    for (int n = 0; n < _scanData.Count; n++)
                    {
                        for (int m = 0; m < _scanData[n].Count; m++)
                        {
                            sw.WriteLine("{0} {1} {2} {3}", _scanData[n][m].Az, _scanData[n][m].El, _scanData[n][m].Range, _scanData[n][m].Quality);
                        }
                    }
                    if (cir != null && cir.IsValid())
                    {
                        sw.WriteLine("Computed location:  X {0} Y {1} Z {2} I {3} J {4} K {5} R {6}", cir.Center.X, cir.Center.Y, cir.Center.Z, cir.Normal.I, cir.Normal.J, cir.Normal.K, cir.Radius);
                        sw.WriteLine("Total Time Span {0}", totalts);
                        sw.WriteLine("Calculation Time Span {0}", calcts);
                    }
                    sw.Close();
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Each successful progress report becomes one inner list in _scanData, copied point by
        /// point. Reports with an error, or that are not ScanActionData, are dropped.
        /// </summary>
        void ssa_OnActionProgress(object sender, ActionDataEventArgs e)
        {
            ScanActionData sad = e.Data as ScanActionData;
            if (sad != null && sad.ErrorCode == ClrError.NoError)
            {
                MList<AzElRangeQuality> aed = new MList<AzElRangeQuality>();
                foreach (AzElRangeQuality azelr in sad.ScanData)
                {
                    aed.Add(azelr);
                }
                _scanData.Add(aed);
            }
        }
        #endregion

        /// <summary>
        /// This action takes no parameters from text; it always reports failure.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            return false;
        }

        #region IPointConverter Members

        /// <summary>
        /// Lets the point converter edit X, Y, Z as one point. The getter builds a new point each
        /// time, so changing the returned object does not change this action.
        /// </summary>
        [Browsable(false)]
        public AsiPoint3D ConverterPoint
        {
            get
            {
                return new AsiPoint3D(_rX, _rY, _rZ);
            }
            set
            {
                _rX = value.X;
                _rY = value.Y;
                _rZ = value.Z;
            }
        }

        #endregion

        #region IVectorConverter Members
        /// <summary>
        /// Same as ConverterPoint for I, J, K. The values are stored as given, without normalizing.
        /// </summary>
        [Browsable(false)]
        public AsiVector3D ConverterVector
        {
            get
            {
                return new AsiVector3D(_rI, _rJ, _rK);
            }
            set
            {
                _rI = value.I;
                _rJ = value.J;
                _rK = value.K;
            }
        }

        #endregion

        #region Find Fit Plane, divide scan lines, project points to fit plane and lines
        /// <summary>
        /// Fit a plane to the scan data
        /// </summary>
        private static bool FitRobustPlane(ActionDataEventArgs e, List<List<AzElRangeQuality>> scandata,
                   double nomRadius, double nomBallRadius, double chamferEdge, AsiPoint3D nomCenter, AsiUnitVector3D nomNormal,
                   double requiredScanQuality, int minimumPlaneFitPoints,
                   double angleToNominalRejection, out AsiPlane fitPlane)
        {
            // Replaced by the fit, but returned through out on every path, so callers must rely on
            // the return value.
            fitPlane = new AsiPlane();
            // Points within radius plus chamfer of the sight axis are treated as part of the hole
            // or its edge and left out of the plane fit.
            double minDist = nomRadius + chamferEdge;

            // Axis through the nominal center along the line of sight from the origin. Distance
            // from this line measures how far a point lies sideways from the hole as seen by the
            // instrument.
            AsiLine line = new AsiLine(nomCenter, new AsiUnitVector3D(new AsiPoint3D(0.0d, 0.0d, 0.0d), nomCenter));
            AsiPoint3DCollection bestPts = new AsiPoint3DCollection();
            for (int n = 0; n < scandata.Count; n++)
            {
                for (int m = 0; m < scandata[n].Count; m++)
                {
                    AsiPoint3D pt = scandata[n][m].ToAsiPoint3D();
                    double d = line.Distance(pt);
                    // Both tests are strict: a point exactly at minDist, or exactly at the quality
                    // threshold, is left out.
                    if (d > minDist && scandata[n][m].Quality > requiredScanQuality)
                    {
                        bestPts.Add(pt);
                    }
                }
            }
            if (bestPts.Count < minimumPlaneFitPoints)
            {
                e.Data = new ActionData("", ClrError.Generic, Resources.RobustHoleError4);
                return false;
            }

            // first covariance


            AsiStat stat = new AsiStat();
            AsiUnitVector3D nvect = new AsiUnitVector3D();
            // First unweighted fit. It also fills stat with the residuals that later weights are
            // based on.
            if (fitPlane.LeastSquares(bestPts, stat))
            {
                // get a max of 100 iterations, or another way to get out is if we have less than 3 points, or the fit fails
                for (int n = 0; n < 100; n++)
                {
                    // Iteratively reweighted refit, at most 100 passes. It stops early when fewer
                    // than three points keep a positive weight or the weighted fit fails.
                    List<double> weights = new List<double>();
                    int w = 0;
                    // The first four passes are a median trim: only points strictly closer than
                    // the median distance count, so about half the points are used.
                    if (n < 4)
                    {
                        double[] distarray = new double[bestPts.Count];
                        for (int m = 0; m < bestPts.Count; m++)
                        {
                            distarray[m] = fitPlane.Distance(bestPts[m]);
                        }
                        Array.Sort(distarray);
                        // Median of the sorted distances. For example, 10 points give index 5.
                        // Since the test below is strict, a point exactly at the median is also
                        // dropped.
                        double dbound = distarray[bestPts.Count / 2];
                        for (int m = 0; m < bestPts.Count; m++)
                        {
                            double d = fitPlane.Distance(bestPts[m]);
                            if (d < dbound)
                            {
                                weights.Add(1d);
                                w++;
                            }
                            else
                            {
                                weights.Add(0d);
                            }
                        }
                    }
                    else
                    {
                        for (int m = 0; m < bestPts.Count; m++)
                        {
                            double d = fitPlane.Distance(bestPts[m]);
                            // Weight is 1 when |d| ≤ σ, falls linearly to 0 at |d| = 2σ, and stays
                            // 0 beyond that. For example, σ = 0.001 and d = 0.0015 give a ratio of
                            // 0.667, so the weight is (0.667 − 0.5) × 2 = 0.333. The 1e-10 keeps d
                            // = 0 from dividing by zero.
                            double weight = (Math.Min(1d, Math.Max(0.5, stat.StandardDeviation / (1e-10 + Math.Abs(d)))) - 0.5d) * 2d;
                            weights.Add(weight);
                            if (weight > 0d)
                            {
                                w++;
                            }
                        }
                    }
                    if (w < 3 || !fitPlane.LeastSquares(bestPts, nvect, weights, stat))
                    {
                        break;
                    }
                    // Spread for the next pass is taken only from points that had positive weight
                    // in this one.
                    stat.Reset();
                    for (int m = 0; m < bestPts.Count; m++)
                    {
                        if (weights[m] > 0d)
                        {
                            stat.AddValue(fitPlane.Distance(bestPts[m]));
                        }
                    }
                }
            }
            else
            {
                // The error is recorded but the method does not return here. The outcome is still
                // decided by the angle check and IsValid below.
                e.Data = new ActionData("", ClrError.Generic, Resources.RobustHoleError5);
            }

            // Taking |dot| ignores the sign of the normal, so a plane whose normal is flipped
            // against the nominal still passes if it is within the angle.
            if (Math.Acos(Math.Abs(fitPlane.Vector.Dot(nomNormal))) > angleToNominalRejection)
            {
                e.Data = new ActionData("", ClrError.Generic, Resources.RobustHoleError6);
                return false;
            }
            // The final validity of the plane decides success when the angle check passes.
            return fitPlane.IsValid();
        }

        /// <summary>
        /// Shift the star scan data, so that two scan lines are from the same direction (meaning a star shape from both sides)
        /// </summary>
        private static List<List<AzElRangeQuality>> DivideScanLines(List<List<AzElRangeQuality>> scandata, double requireScanQuality)
        {
            // Each star line is split at its middle into two half-lines, both ordered from their
            // outer end inward. This order lets the edge helpers step outward onto the plate by
            // using lower indices.
            List<List<AzElRangeQuality>> dscandata = new List<List<AzElRangeQuality>>();
            for (int n = 0; n < scandata.Count; n++)
            {
                List<AzElRangeQuality> points = scandata[n];
                List<AzElRangeQuality> listP1 = new List<AzElRangeQuality>();
                List<AzElRangeQuality> listP2 = new List<AzElRangeQuality>();
                // Lines with fewer than two points give no halves and are dropped.
                if (points.Count > 1)
                {
                    // Azimuth and elevation are used as flat 2D coordinates, with z set to 0, to
                    // decide on which side of the line's midpoint each point lies.
                    AsiPoint3D pt0 = new AsiPoint3D(points[0].Az, points[0].El, 0d);
                    AsiPoint3D ptl = new AsiPoint3D(points[points.Count - 1].Az, points[points.Count - 1].El, 0d);
                    AsiPoint3D pt0l = (pt0 + ptl) / 2d;
                    AsiVector3D vecNormal = new AsiVector3D(pt0l, ptl);
                    for (int m = 0; m < points.Count; m++)
                    {
                        if (points[m].Quality > requireScanQuality)
                        {
                            AsiPoint3D ptm = new AsiPoint3D(points[m].Az, points[m].El, 0d);
                            AsiVector3D v1m = new AsiVector3D(pt0l, ptm);
                            double d = v1m.Dot(vecNormal);
                            // The sign of the projection on the midpoint-to-last-point direction
                            // picks the side. A point exactly at the midpoint goes to the second
                            // half.
                            if (d < 0d)
                            {
                                // store in list 1
                                listP1.Add(points[m]);
                            }
                            else
                            {
                                listP2.Add(points[m]);
                            }
                        }
                    }
                }
                // A line is kept only if both halves have points, so the output always has an even
                // count, two entries per kept line.
                if (listP1.Count > 0 && listP2.Count > 0)
                {
                    dscandata.Add(listP1);
                    List<AzElRangeQuality> listP3 = new List<AzElRangeQuality>();
                    // The second half is reversed so it runs from the last point toward the
                    // middle, matching the first half's outer-to-inner order.
                    for (int m = listP2.Count - 1; m >= 0; m--)
                    {
                        listP3.Add(listP2[m]);
                    }
                    dscandata.Add(listP3);
                }
            }
            return dscandata;
        }

        /// <summary>
        /// Project all the points onto the fit plane
        /// </summary>
        private static List<List<AsiPoint3D>> ProjectedPlanePoints(List<List<AzElRangeQuality>> dividedscandata, double allowedDeviationFromFitPlane, AsiPlane fitPlane)
        {
            // Returns one list per half-line, in the same order as the input, even when a list
            // ends up empty. The edge routines rely on this index alignment.
            List<List<AsiPoint3D>> planePoints = new List<List<AsiPoint3D>>();
            for (int n = 0; n < dividedscandata.Count; n++)
            {
                List<AsiPoint3D> lpt = new List<AsiPoint3D>();
                for (int m = 0; m < dividedscandata[n].Count; m++)
                {
                    AsiPoint3D pt = dividedscandata[n][m].ToAsiPoint3D();
                    AsiPoint3D ppt = fitPlane.Project(pt);
                    double d = ppt.Distance(pt);
                    // Only points strictly closer than the allowed deviation are kept. The
                    // projected point is stored in place of the raw one.
                    if (d < allowedDeviationFromFitPlane)
                    {
                        lpt.Add(ppt);
                    }
                }
                planePoints.Add(lpt);
            }
            return planePoints;
        }

        /// <summary>
        /// Project all the points onto a fit line in plane
        /// </summary>
        private static List<List<AsiPoint3D>> ProjectToLines(List<List<AsiPoint3D>> planePoints)
        {
            // Snaps each half-line onto its own least squares line. If the line fit fails, the
            // plane-projected points are kept unchanged. The output keeps the count and order of
            // the input lists.
            List<List<AsiPoint3D>> linedPoints = new List<List<AsiPoint3D>>();
            for (int n = 0; n < planePoints.Count; n++)
            {
                List<AsiPoint3D> pts = planePoints[n];
                AsiPoint3DCollection ptc = new AsiPoint3DCollection();
                for (int m = 0; m < pts.Count; m++)
                {
                    ptc.Add(pts[m]);
                }
                AsiLine asiline = new AsiLine();
                if (asiline.LeastSquares(ptc))
                {
                    List<AsiPoint3D> pl = new List<AsiPoint3D>();
                    for (int m = 0; m < pts.Count; m++)
                    {
                        AsiPoint3D ptm = pts[m];
                        AsiPoint3D ppt = asiline.Project(ptm);
                        pl.Add(ppt);
                    }
                    linedPoints.Add(pl);
                }
                else
                {
                    linedPoints.Add(pts);
                }
            }
            return linedPoints;
        }

        #endregion find plane, divide scanline, project to plane and lines

        #region FindEdgePoints

        /// <summary>
        /// Returns the point nearest to holeCenter, or null for an empty list. On equal distances,
        /// the earliest point wins because the comparison is strict.
        /// </summary>
        private static AsiPoint3D GetMinDistancePt(List<AsiPoint3D> scanpts, AsiPoint3D holeCenter)
        {
            AsiPoint3D ptmin = null;
            double mindist = double.MaxValue;
            for (int m = 0; m < scanpts.Count; m++)
            {
                double d = holeCenter.Distance(scanpts[m]);
                if (d < mindist)
                {
                    mindist = d;
                    ptmin = scanpts[m];
                }
            }
            return ptmin;
        }

        /// <summary>
        /// Given a hole and scan points, find all the points from the scan points that represent the edges of the hole
        /// </summary>
        private static List<AsiPoint3D> FindEdges(int maxIterations, List<List<AsiPoint3D>> planePoints, double nomBallRadius,
            double convergenceThreshold, ref AsiPoint3D holeCenter)
        {
            // Moves holeCenter like a ball of radius nomBallRadius settling into the hole. Each
            // pass takes the point of every half-line nearest the center. Each point pulls the
            // center toward it in proportion to how far it is beyond the ball radius, averaged
            // over all lines. The returned list is index-aligned with planePoints, with null for
            // empty lines. It holds the nearest points found before the last center step.
            List<AsiPoint3D> minDistPt = new List<AsiPoint3D>();
            for (int n = 0; n < maxIterations; n++)
            {
                minDistPt.Clear();
                AsiVector3D v = new AsiVector3D();
                for (int m = 0; m < planePoints.Count; m++)
                {
                    AsiPoint3D minpt = GetMinDistancePt(planePoints[m], holeCenter);
                    if (minpt != null)
                    {
                        double hcd = minpt.Distance(holeCenter);
                        double full = hcd - nomBallRadius;
                        // For example, hcd = 2, ball radius 1.6 and 4 lines give perc = 0.4 / 2 /
                        // 4 = 0.05, so this line moves the center 0.1 toward its point. A point
                        // closer than the ball radius gives a negative perc and pushes the center
                        // away.
                        double perc = full / hcd / planePoints.Count;
                        AsiVector3D v1 = new AsiVector3D(holeCenter, minpt) * perc;
                        minDistPt.Add(minpt);
                        v += v1;
                    }
                    else
                    {
                        minDistPt.Add(null);
                    }
                }
                // The center is updated through ref, so the caller sees the settled position.
                holeCenter = holeCenter + v;
                if (v.Length() < convergenceThreshold)
                {
                    break;
                }
            }
            return minDistPt;
        }

        /// <summary>
        /// Looks at the previous point of each half-line, which lies further out on the plate. If
        /// the gap to it is more than twice the point spacing, the edge point is treated as
        /// isolated and the previous point replaces it. For example, a spacing of 0.000762 gives a
        /// limit of 0.001524. The first point of a list is never replaced.
        /// </summary>
        private static void RemoveDueToPointSpacing(List<AsiPoint3D> edgepoints, List<List<AsiPoint3D>> planePoints, double pointSpacing)
        {
            for (int m = 0; m < planePoints.Count; m++)
            {
                if (edgepoints[m] != null)
                {
                    int index = planePoints[m].IndexOf(edgepoints[m]);
                    if (index > 0 && planePoints[m][index].Distance(planePoints[m][index - 1]) > (pointSpacing * 2d))
                    {
                        // Replacing at the same index keeps edgepoints aligned with planePoints.
                        edgepoints.RemoveAt(m);
                        edgepoints.Insert(m, planePoints[m][index - 1]);
                    }
                }
            }
        }

        /// <summary>
        /// remove points that are confirmed to be on the circle, but is misrepresented to be an edge, but is really the circle
        /// </summary>
        private static void RemoveDueToInsideCircle(List<List<AsiPoint3D>> planePoints, AsiCircle cir)
        {
            // Half the radius of the first circle fit. With radius 1, any plane point within 0.5
            // of the fitted center is dropped before edges are searched again.
            double distLimit = cir.Radius * 0.5;
            for (int m = 0; m < planePoints.Count; m++)
            {
                // Walks backward so that RemoveAt does not shift the points still to be checked.
                for (int n = planePoints[m].Count - 1; n >= 0; n--)
                {
                    if (cir.Center.Distance(planePoints[m][n]) < distLimit)
                    {
                        planePoints[m].RemoveAt(n);
                    }
                }
            }
        }

        /// <summary>
        /// To accomodate for the planes getting a little closer together, because of the odd point we can shift the edge a few spacing spots to
        /// accomodate for this.  These values are estimated based on experimental results.  Not recommended to change these values.  Based on a fit
        /// on the planePoints, which drops each point just a little towards the center.
        /// </summary>
        private static void RemoveDueToEdge(List<AsiPoint3D> edgepoints, List<List<AsiPoint3D>> planePoints, double pointSpacing, double chamferEdge)
        {
            // The edge point moves outward by 2 + floor(chamferEdge / pointSpacing) positions. For
            // example, 0.003 / 0.000762 = 3.9, so m = 3 and moveOver = 5. A spacing of 0 or less
            // leaves moveOver at 2.
            int moveOver = 2;
            if (pointSpacing > 0d)
            {
                int m = (int)(chamferEdge / pointSpacing);
                moveOver += m;
            }
            for (int m = 0; m < planePoints.Count; m++)
            {
                if (edgepoints[m] != null)
                {
                    int index = planePoints[m].IndexOf(edgepoints[m]);
                    // The shift happens only when strictly more than moveOver points lie before
                    // the edge point. Otherwise the original edge point is kept.
                    if (index > moveOver)
                    {
                        edgepoints.RemoveAt(m);
                        edgepoints.Insert(m, planePoints[m][index - moveOver]);
                    }
                }
            }
        }

        #endregion findEdges

        #region Robust Hole Fitting

        /// <summary>
        /// Fit the hole, given star data and nominal values, and return the fit circle
        /// </summary>
        /// <returns>Empty circle, if there is no better points</returns>
        public AsiCircle FitRobustHole(ActionDataEventArgs e, List<List<AzElRangeQuality>> scandata, double nomRadius, double nomBallRadius,
            double chamferEdge, AsiPoint3D nomCenter, AsiUnitVector3D nomNormal, double requiredScanQuality, double allowedDeviationFromFitPlane,
            double pointSpacing, int numSphereIterations,
            int minimumPlaneFitPoints, double convergenceThreshold, double nbSigmaCircleFitRejection,
            double angleToNominalRejection, double radiusFactor, int pointsInThreshold, out double quality)
        {
            // Zero-radius circle with a zero normal, returned whenever any stage fails. The caller
            // tells success apart with IsValid, and the reason is stored in e.Data.
            AsiCircle cir = new AsiCircle(new AsiPoint3D(), new AsiVector3D(0d, 0d, 0d), 0d);
            quality = 0d;
            AsiPlane fitPlane;
            // Stages run in order: robust plane fit, split lines into inward-ordered halves,
            // project to the plane, straighten each half, find edges, clean them, fit a circle
            // twice, and finally reject outliers and grade.
            if (FitRobustPlane(e, scandata, nomRadius, nomBallRadius, chamferEdge, nomCenter, nomNormal, requiredScanQuality,
                minimumPlaneFitPoints, angleToNominalRejection, out fitPlane))
            {
                List<List<AzElRangeQuality>> dscandata = DivideScanLines(scandata, requiredScanQuality);

                List<List<AsiPoint3D>> planePoints = ProjectedPlanePoints(dscandata, allowedDeviationFromFitPlane, fitPlane);

                planePoints = ProjectToLines(planePoints);

                // The ball starts three ball radii from the nominal center along the nominal
                // normal. A ball radius of 1.6 gives a start offset of 4.8.
                AsiPoint3D holeCenter = nomCenter + new AsiVector3D(nomNormal.I, nomNormal.J, nomNormal.K) * (nomBallRadius * 3d);

                List<AsiPoint3D> edgepoints = FindEdges(numSphereIterations, planePoints, nomBallRadius, convergenceThreshold, ref holeCenter);

                // Only the gap cleanup is done before the first fit. The chamfer shift waits until
                // after points inside the hole are removed.
                RemoveDueToPointSpacing(edgepoints, planePoints, pointSpacing);

                // collect valid points in list
                AsiPoint3DCollection edges = new AsiPoint3DCollection();
                for (int m = 0; m < edgepoints.Count; m++)
                {
                    if (edgepoints[m] != null)
                    {
                        edges.Add(edgepoints[m]);
                    }
                }

                // do a first fit, to disregard points within the convergence bounds of the earlier removal of ball centering
                AsiCircle fitCircle = new AsiCircle();
                // The first fit gives a center and radius only used to remove stray points inside
                // the hole.
                if (fitCircle.LeastSquares(edges))
                {

                    // The first fit gives a center and radius only used to remove stray points
                    // inside the hole; those points are then taken out of planePoints.
                    RemoveDueToInsideCircle(planePoints, fitCircle);

                    // do another fit, where the points are removed to allow for chamferedge
                    holeCenter = nomCenter + new AsiVector3D(nomNormal.I, nomNormal.J, nomNormal.K) * (nomBallRadius * 3d);
                    // The ball is reset to the same start point before settling again on the
                    // cleaned plane points. Keeping the settled center from the first pass would
                    // change the result.
                    edgepoints = FindEdges(numSphereIterations, planePoints, nomBallRadius, convergenceThreshold, ref holeCenter);

                    // Steps every edge point outward past the chamfer, so the circle is fit
                    // through points on the flat surface.
                    RemoveDueToEdge(edgepoints, planePoints, pointSpacing, chamferEdge);


                    edges.Clear();
                    for (int m = 0; m < edgepoints.Count; m++)
                    {
                        if (edgepoints[m] != null)
                        {
                            edges.Add(edgepoints[m]);
                        }
                    }

                    if (fitCircle.LeastSquares(edges))
                    {
                        // find the mean, and the variance
                        AsiStat stat = new AsiStat();
                        // Axis through the fitted center along its normal. Distance to it minus
                        // the radius is each edge's radial residual.
                        AsiLine fitLine = new AsiLine(fitCircle.Center, fitCircle.Normal);
                        for (int m = 0; m < edges.Count; m++)
                        {
                            stat.AddValue(fitLine.Distance(edges[m]) - fitCircle.Radius);
                        }

                        List<double> weights = new List<double>();
                        // Spread of residuals from the unweighted fit sets the rejection band. The
                        // weights list stays index-aligned with edges.
                        double rejectionDist = stat.StandardDeviation * nbSigmaCircleFitRejection;
                        for (int m = 0; m < edges.Count; m++)
                        {
                            double d = fitLine.Distance(edges[m]) - fitCircle.Radius;
                            if (Math.Abs(d) > rejectionDist)
                            {
                                weights.Add(0d);
                            }
                            else
                            {
                                weights.Add(1d);
                            }
                        }

                        // Refit in which points outside the band get weight 0.
                        if (fitCircle.LeastSquares(edges, null, null, weights))
                        {
                            stat.Reset();
                            fitLine = new AsiLine(fitCircle.Center, fitCircle.Normal);
                            for (int m = 0; m < edges.Count; m++)
                            {
                                stat.AddValue(fitLine.Distance(edges[m]) - fitCircle.Radius);
                            }

                            // determine the number of points within the circle threshold
                            int ptCount = 0;
                            // Counts plane points within nomRadius × radiusFactor of the final
                            // center. A large count means the fitted hole is covered by surface
                            // points, so it is rejected.
                            for (int m = 0; m < planePoints.Count; m++)
                            {
                                for (int n = 0; n < planePoints[m].Count; n++)
                                {
                                    double d = planePoints[m][n].Distance(fitCircle.Center);
                                    if (d < nomRadius * radiusFactor)
                                    {
                                        ptCount++;
                                    }
                                }
                            }

                            // Only edges that kept a positive weight enter the spread used for
                            // grading.
                            stat.Reset();
                            fitLine = new AsiLine(fitCircle.Center, fitCircle.Normal);
                            for (int m = 0; m < edges.Count; m++)
                            {
                                if (weights[m] > 0d)
                                {
                                    stat.AddValue(fitLine.Distance(edges[m]) - fitCircle.Radius);
                                }
                            }

                            // Quality falls linearly inside each band of the standard deviation:
                            // below 1e-5 it goes from 100 to 90, then to 80 at 1e-4, to 50 at
                            // 1e-3, to 10 at 0.1 and to 0 at 10. At 10 or more it stays 0. For
                            // example, σ = 5e-6 gives 95, and σ = 0.00055 gives 50 + 30 × 0.5 =
                            // 65.
                            if (ptCount < pointsInThreshold)
                            {
                                if (stat.StandardDeviation < 0.00001d)
                                {
                                    quality = 90d + 10d * (1d - ((stat.StandardDeviation - 0d) / 0.00001d));
                                }
                                else if (stat.StandardDeviation < 0.0001d)
                                {
                                    quality = 80d + 10d * (1d - ((stat.StandardDeviation - 0.00001d) / 0.00009d));
                                }
                                else if (stat.StandardDeviation < 0.001d)
                                {
                                    quality = 50d + 30d * (1d - ((stat.StandardDeviation - 0.0001d) / 0.0009d));
                                }
                                else if (stat.StandardDeviation < 0.1d)
                                {
                                    quality = 10d + 40d * (1d - ((stat.StandardDeviation - 0.001d) / 0.099d));
                                }
                                else if (stat.StandardDeviation < 10d)
                                {
                                    quality = 0d + 10d * (1d - ((stat.StandardDeviation - 0.1d) / 9.9d));
                                }
                                // The only place a real circle is returned. Every other path
                                // leaves the empty circle from the start of the method.
                                cir = fitCircle;
                            }
                            else
                            {
                                // Too many plane points lie inside the fitted hole.
                                e.Data = new ActionData("", ClrError.Generic, Resources.RobustHoleError1);
                            }
                        }
                        else
                        {
                            // The weighted refit failed.
                            e.Data = new ActionData("", ClrError.Generic, Resources.RobustHoleError2);
                        }
                    }
                    else
                    {
                        // The circle fit on the shifted edges failed.
                        e.Data = new ActionData("", ClrError.Generic, Resources.RobustHoleError3);
                    }
                }
            }
            return cir;
        }
        #endregion
    }
}
