/*
 * Measures a hole's center, normal and radius. Execute either replays a logged scan from a text
 * file or runs a star scan around the nominal center, optionally after measuring four surface
 * points whose fitted plane normal becomes the scan direction. Each star scan progress event
 * appends one scan line to _scanData, and the completion handler fits the hole, writes a log in
 * the layout the import reads back, and fires a done event. The fit chains a robust plane fit,
 * halving and projecting lines, a ball-contact edge search and weighted circle fits. Execute must
 * set _controller before any handler runs, and Cleanup detaches the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Text;
using AlbeNex;
using AlbeNex.LR;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Comm;
using System.Windows.Forms;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Controller6.Actions;
using AlbeNex.LR.Common.Utilities;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller6.Properties;

namespace AlbeNex.LR.Controller6.Actions
{
    /// <summary>
    /// This class implements the behavior of the RobustHole Robustmetrology action
    /// </summary>
    internal class RobustHoleAction : Action, IRobustHoleAction, IPointConverter, IVectorConverter
	{
        private string _sLabel = "RobustHole";
        /// <summary>
        /// Holds the current transaction id from StartGroup, MeasureSurface or EndGroup, or a
        /// negative ClrError code after a failure. The group-done handler acts only when e.TransID
        /// equals it and then resets it to zero, which is also the error code reported when plane
        /// finding ends without a usable plane.
        /// </summary>
        private int			_tid;
		private double		_rX;
		private double		_rY;
		private double		_rZ;
		private double		_rI;
		private double		_rJ;
		private double		_rK				= 1;
		private double		_rR				= 1;
		/// <summary>
		/// Extra margin beyond radius and chamfer: the star scan radius and the four plane-measure
		/// points both sit at Radius + ChamferEdge + ClearanceZone from the center, 1 + 0 + 0.005 =
		/// 1.005 with the defaults.
		/// </summary>
		private double		_rClearanceZone = .005;
        private int         _nScanLines     = 9;
        private int         _nStacking      = 4;
        /// <summary>
        /// Passed to the star scan as its point spacing and also used in RemoveDueToEdge, where
        /// ChamferEdge divided by this value, rounded down, gives how many points each edge point
        /// moves back.
        /// </summary>
        private double      _rPointSpacing  = 762.0e-6;
        private double      _rScanQualityThreshold = 30;
        private double      _rChamferEdge;
        private int         _sphereIterations = 100;
        private int         _minimumPlaneFitPoints = 100;
        /// <summary>
        /// Projected points farther than this from the fitted plane are dropped in
        /// ProjectedPlanePoints before the edge search.
        /// </summary>
        private double      _allowedDeviationFromFitPlane = 0.00025;
        private double      _convergenceThreshold = 0.00001;
        private double      _nbSigmaCircleFitRejection = 3;
        private double      _angleToNominalRejection = 0.2617993877991494; // 15 degrees
        /// <summary>
        /// Defaults to zero, so nomRadius * radiusFactor is 0 and no projected point counts as
        /// inside the hole; the PointsInThreshold rejection then triggers only when
        /// PointsInThreshold is zero or less.
        /// </summary>
        private double      _radiusFactor;
        private int         _pointsInThreshold = 100;
        private int         _nDecimation = 96;
        private bool        _bDoppler = true;
        private bool        _bMeasurePlane;
        /// <summary>
        /// The normal the scan actually ran along: the nominal I, J, K, the fitted plane normal
        /// when MeasurePlane is set, or the imported NominalNormal. FitRobustHole takes its nominal
        /// normal and the log takes NominalNormal from these fields, not from _rI, _rJ, _rK.
        /// </summary>
        private double      _rUsedI = 0;
        private double      _rUsedJ = 0;
        private double      _rUsedK = 1;
        private bool        _findPlane;
        /// <summary>
        /// Surface points collected by _controller_OnMeasuredSurface during plane measurement and
        /// fitted in the group-done handler; recreated on each MeasurePlanePoints call.
        /// </summary>
        private AsiPoint3DCollection _findPlanePoints;
        private bool        _enableShiftFilter = true;
        /// <summary>
        /// Stored in radians; 90 * PI / 180 is PI / 2, the half-width of the angular band around
        /// the largest edge-point angle that ShiftingCircleFit treats as wall.
        /// </summary>
        private double      _shiftWallThreshold = 90 * Math.PI / 180;
        private double      _penetration;
        private double      _wallWeightFactor = .1;
        private int         _wallShiftCount = 10;
        private double      _nonWallWeightFactor = 1.0;
        private int         _nonWallShiftCount = 1;
        private IClrController _controller;
        /// <summary>
        /// Set just before the star scan starts; the completion handler subtracts it to log the
        /// total time.
        /// </summary>
        private DateTime _before;
        /// <summary>
        /// One inner list per scan line in arrival order, filled by ssa_OnActionProgress or
        /// ImportDataFromFile and cleared by StarScan and the import; PrefilterScanLines may
        /// shorten the inner lists in place.
        /// </summary>
        private List<List<AzElRangeQuality>> _scanData = new List<List<AzElRangeQuality>>();

        private bool      _importData;
        /// <summary>
        /// When true, progress events take the emulator branch that removes points near each line's
        /// midpoint even on a real host.
        /// </summary>
        private bool _hostSim;
        /// <summary>
        /// The star scan child action; its completion and progress handlers are attached in
        /// StarScan and detached in Cleanup.
        /// </summary>
        private StarScanAction _ssa = null;
        private string _logFileUniqueSuffix = "";
        /// <summary>
        /// Set by PointAndMeasure when a single surface measurement fails inside the group, so the
        /// failure path also calls StopAll; a failure before the group starts leaves it false.
        /// </summary>
        private bool _measureplaneError = false;

		public RobustHoleAction() 
		{
		}

		#region Public properties
        /// <summary>
		/// The label to use when obtaining data
		/// </summary>
		[System.ComponentModel.Category("Parameters"),
		 System.ComponentModel.Description("The name for the results")]
		public string Label	    
		{ 
            get { return _sLabel; } 
            set { _sLabel = value; } 
        }

		/// <summary>
		/// The X parameter of the RobustHole vector
		/// </summary>
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter)),
		 System.ComponentModel.Category("Circle Location"),
		 System.ComponentModel.Description("The X position")]
		public double X	    
		{ 
            get { return _rX; } 
            set { _rX = value; } 
        }

		/// <summary>
		/// The Y parameter of the RobustHole vector
		/// </summary>
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter)),
		 System.ComponentModel.Category("Circle Location"),
		 System.ComponentModel.Description("The Y position")]
        public double Y	    
		{ 
            get { return _rY; } 
            set { _rY = value; } 
        }

		/// <summary>
		/// The Z parameter of the RobustHole vector
		/// </summary>
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter)),
		 System.ComponentModel.Category("Circle Location"),
		 System.ComponentModel.Description("The Z position")]
        public double Z	    
		{ 
            get { return _rZ; } 
            set { _rZ = value; } 
        }

		/// <summary>
		/// The I parameter of the RobustHole vector
		/// </summary>
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter)),
		 System.ComponentModel.Category("Circle Orientation"),
		 System.ComponentModel.Description("The normal vector in X direction")]
        public double I	    
		{ 
            get { return _rI; } 
            set { _rI = value; } 
        }

		/// <summary>
		/// The J parameter of the RobustHole vector
		/// </summary>
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter)),
		 System.ComponentModel.Category("Circle Orientation"),
		 System.ComponentModel.Description("The normal vector in Y direction")]
        public double J	    
		{ 
            get { return _rJ; } 
            set { _rJ = value; } 
        }

		/// <summary>
		/// The K parameter of the RobustHole vector
		/// </summary>
        [System.ComponentModel.TypeConverter(typeof(Point3DConverter)),
		 System.ComponentModel.Category("Circle Orientation"),
		 System.ComponentModel.Description("The normal vector in Z direction")]
        public double K	    
		{ 
            get { return _rK; } 
            set { _rK = value; } 
        }

		/// <summary>
		/// The RobustHole radius
		/// </summary>
        [System.ComponentModel.TypeConverter(typeof(LinearConverter)),
		 System.ComponentModel.Category("Circle Parameters"),
		 System.ComponentModel.Description("The design radius of the circle")]
        public double Radius       
		{ 
            get { return _rR; } 
            set { _rR = value; } 
        }

        /// <summary>
        /// The clearance zone for searching for the edge of holes
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(LinearConverter)),
         System.ComponentModel.Category("Parameters"),
         System.ComponentModel.Description("Distance to search for edge of hole.")]
        public double ClearanceZone
        {
            get { return _rClearanceZone; }
            set { _rClearanceZone = value; }
        }

        /// <summary>
        /// Number of star scan lines; the import also expects the summary line to hold exactly this
        /// many counts after its three words.
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
         System.ComponentModel.Description("The scan line count")]
        public int ScanLines
        {
            get { return _nScanLines; }
            set { _nScanLines = value; }
        }

        [System.ComponentModel.Category("Parameters"),
         System.ComponentModel.Description("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        /// <summary>
        /// Stored as an angle per its converter and passed unchanged to the star scan; it also
        /// divides ChamferEdge in RemoveDueToEdge.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(AngleConverter)),
		 System.ComponentModel.Category("Parameters"),
		 System.ComponentModel.Description("The angular point spacing requested")]
        public double PointSpacing
        {
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }

        /// <summary>
        /// Points must score strictly above this to be used, both for plane-measure points and in
        /// the hole fit; the star scan itself is asked for quality 0.0, so low-quality points still
        /// reach _scanData and the log.
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
         System.ComponentModel.Description("The required quality for returned points")]
        public double ScanQualityThreshold
        {
            get { return _rScanQualityThreshold; }
            set { _rScanQualityThreshold = value; }
        }

        /// <summary>
        /// Added to Radius for the plane-fit rejection radius and for the scan radius, and
        /// converted into a move-back point count in RemoveDueToEdge.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(LinearConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The points in the vicinity of the edge to be consider as part of a chamfer and are not considered on the feature")]
        public double ChamferEdge
        {
            get { return _rChamferEdge; }
            set { _rChamferEdge = value; }
        }

        [System.ComponentModel.Category("Parameters"),
         System.ComponentModel.Description("The maximum number of sphere iterations to perform")]
        public int SphereIterations
        {
            get { return _sphereIterations; }
            set { _sphereIterations = value; }
        }

        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The minimum number of plane fit points to be considered valid")]
        public int MinimumPlaneFitPoints
        {
            get { return _minimumPlaneFitPoints; }
            set { _minimumPlaneFitPoints = value; }
        }

        [System.ComponentModel.TypeConverter(typeof(LinearConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The maximum deviation allowed for a point to be considered in the plane")]
        public double AllowedDeviationFromFitPlane
        {
            get { return _allowedDeviationFromFitPlane; }
            set { _allowedDeviationFromFitPlane = value; }
        }

        [System.ComponentModel.TypeConverter(typeof(LinearConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The tolerance to stop iterating for sphere fit")]
        public double ConvergenceThreshold
        {
            get { return _convergenceThreshold; }
            set { _convergenceThreshold = value; }
        }

        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The number of standard deviations away from circle to be rejected")]
        public double NbSigmaCircleFitRejection
        {
            get { return _nbSigmaCircleFitRejection; }
            set { _nbSigmaCircleFitRejection = value; }
        }

        [System.ComponentModel.TypeConverter(typeof(AngleConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The angle deviation away from nominal to reject the fit")]
        public double AngleToNominalRejection
        {
            get { return _angleToNominalRejection; }
            set { _angleToNominalRejection = value; }
        }

        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The number multiplied by the radius for a point to be considered in the hole for rejection")]
        public double RadiusFactor
        {
            get { return _radiusFactor; }
            set { _radiusFactor = value; }
        }

        /// <summary>
        /// The hole fit fails when at least this many projected points lie within Radius *
        /// RadiusFactor of the fitted center.
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The number of point inside the calculated hole for the hole to be rejected")]
        public int PointsInThreshold
        {
            get { return _pointsInThreshold; }
            set { _pointsInThreshold = value; }
        }

        [System.ComponentModel.Category("Parameters"),
         System.ComponentModel.Description("The decimation value")]
        public int Decimation
        {
            get { return _nDecimation; }
            set { _nDecimation = value; }
        }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.BooleanConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("Whether or not to use doppler during the scan")]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }

        /// <summary>
        /// When true, Execute measures four points around the hole and scans along the fitted plane
        /// normal instead of the I, J, K given here.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.BooleanConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("Whether or not to measure the plane to determine the nominal normal vector of hole")]
        public bool MeasurePlane
        {
            get { return _bMeasurePlane; }
            set { _bMeasurePlane = value; }
        }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.BooleanConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("Whether or not to perform the shifting filter")]
        public bool EnableShiftFilter
        {
            get { return _enableShiftFilter; }
            set { _enableShiftFilter = value; }
        }

        [System.ComponentModel.TypeConverter(typeof(AngleConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The angular section which will be shifted during the best fit check")]
        public double ShiftWallThreshold
        {
            get { return _shiftWallThreshold; }
            set { _shiftWallThreshold = value; }
        }

        /// <summary>
        /// Distance the final circle center is moved along its normal toward the origin side by
        /// ApplyBeamPenetration; zero leaves it unchanged.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(LinearConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("Penetration of beam into plane surface.")]
        public double Penetration
        {
            get { return _penetration; }
            set { _penetration = value; }
        }

        /// <summary>
        /// Multiplies the circle-fit weight of edge points inside the wall band in
        /// ShiftingCircleFit; the non-wall factor does the same for the others.
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The weight given to the angular section of the circle which will be shifted during the best fit check")]
        public double WallWeightFactor 
        {
            get { return _wallWeightFactor; }
            set { _wallWeightFactor = value; }
        }

        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("Number of shifts to attempt on the main shifting side")]
        public int WallShiftCount 
        {
            get { return _wallShiftCount; }
            set { _wallShiftCount = value; }
        }

        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The weight given to the angular section of the circle which will not be shifted during the best fit check")]
        public double NonWallWeightFactor 
        {
            get { return _nonWallWeightFactor; }
            set { _nonWallWeightFactor = value; }
        }

        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("Number of shifts to attempt on the non-shifting side (relatively speaking)")]
        public int NonWallShiftCount 
        {
            get { return _nonWallShiftCount; }
            set { _nonWallShiftCount = value; }
        }

        /// <summary>
        /// When true, Execute reads parameters and scan points from a log file chosen by the user
        /// and fits them without measuring anything.
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("Import Data, Bypass Data Collection")]
        public bool ImportData
        {
            get { return _importData; }
            set { _importData = value; }
        }

        #endregion

        public override void Execute(IClrController controller)
        {
            // A registry flag gives each run its own log file names by building a suffix from the
            // local time as -year-month-day-hour-minute-second-millisecond, with month through
            // second padded to two digits; otherwise the same files are overwritten each run.
            if (LRRegistry.GetRegValueBool("RobustHoleActionUniqueLogFiles", false))
            {
                DateTime now = DateTime.Now;
                _logFileUniqueSuffix = string.Format("-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}-{6}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond);
            }
            else
            {
                _logFileUniqueSuffix = "";
            }
            // The import path stores the controller, which the log folder lookup uses for the host
            // name, and returns before subscribing to OnStop because no instrument measurement
            // follows.
            if (_importData)
            {
                _controller = controller;
                ImportDataFromFile();
                return;
            }

            _controller = controller;
            // listen for escape key
            _controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);

            // With MeasurePlane the star scan is not started here; the group-done handler starts
            // it once the plane normal is known.
            if (_bMeasurePlane)
            {
                MeasurePlanePoints();
                return;
            }

            // Without plane measurement the scan runs along the nominal normal as entered.
            StarScan(_rI, _rJ, _rK);
        }


        #region Private methods

        /// <summary>
        /// Detaches the handlers this action may have attached; the new delegate instances remove
        /// the earlier ones because delegates compare equal by target and method, and _ssa is
        /// cleared so the child action no longer calls back into this one.
        /// </summary>
        protected override void Cleanup()
        {
            base.Cleanup();

            if (_ssa != null)
            {
                _ssa.OnActionComplete -= new EventHandler<ActionDataEventArgs>(ssa_OnActionComplete);
				_ssa.OnActionProgress -= new EventHandler<ActionDataEventArgs>(ssa_OnActionProgress);
				_ssa = null;
            }

            if (_controller != null)
            {
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
                _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                // stop listening for escape key
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }
        }

        /// <summary>
        /// Reads a log in the layout writeLog produces: a header, seventeen required "Name: value"
        /// lines in fixed order, an optional seven-line block starting with EnableShiftFilter, a
        /// blank line, a "Scan Data" line, the summary line and then the points. A mismatch, parse
        /// failure or exception returns silently, as does a cancelled dialog, so no done event is
        /// fired in those cases.
        /// </summary>
        private void ImportDataFromFile()
        {
            MList<AzElRangeQuality> mscandata = new MList<AzElRangeQuality>(); 

            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.DefaultExt = "txt";
            openFileDialog1.Filter = "Text Files (.txt)|*.txt|All Files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Title = "Import Hole Data File";

            if (DialogResult.OK == openFileDialog1.ShowDialog())
            {
                try
                {
                    using(StreamReader sr = new StreamReader(openFileDialog1.FileName))
                    {
                        // skip "Input Parameters"
                        var line = sr.ReadLine();

                        // Each call writes into its field as it parses, so an early return leaves
                        // the fields read so far changed, and a failed number parse sets that
                        // field to zero.
                        if (!ReadInputParameter(sr.ReadLine(), "Radius:", ref _rR))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "ScanLines:", ref _nScanLines))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "ClearanceZone:", ref _rClearanceZone))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "Stacking:", ref _nStacking))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "PointSpacing:", ref _rPointSpacing))
                            return;
                        
                        if (!ReadInputParameter(sr.ReadLine(), "Quality:", ref _rScanQualityThreshold))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "ChamferEdge:", ref _rChamferEdge))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "NominalCenter:", ref _rX, ref _rY, ref _rZ))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "NominalNormal:", ref _rI, ref _rJ, ref _rK))
                            return;
                        // The file's NominalNormal is the normal the logged scan used, so it
                        // becomes the used normal that FitRobustHole reads.
                        _rUsedI = _rI;
                        _rUsedJ = _rJ;
                        _rUsedK = _rK;

                        if (!ReadInputParameter(sr.ReadLine(), "SphereIterations:", ref _sphereIterations))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "MinimumPlaneFitPoints:", ref _minimumPlaneFitPoints))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "AllowedDeviationFromFitPlane:", ref _allowedDeviationFromFitPlane))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "ConvergenceThreshold:", ref _convergenceThreshold))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "NbSigmaCircleFitRejection:", ref _nbSigmaCircleFitRejection))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "AngleToNominalRejection:", ref _angleToNominalRejection))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "RadiusFactor:", ref _radiusFactor))
                            return;

                        if (!ReadInputParameter(sr.ReadLine(), "PointsInThreshold:", ref _pointsInThreshold))
                            return;

                        // optional parameters
                        line = sr.ReadLine();
                        // A non-empty line here means the optional shift-filter block is present;
                        // files without it have the blank separator line at this point, which this
                        // read consumes.
                        if (!string.IsNullOrEmpty(line))
                        {
                            if (!ReadInputParameter(line, "EnableShiftFilter:", ref _enableShiftFilter))
                                return;

                            if (!ReadInputParameter(sr.ReadLine(), "ShiftWallThreshold:", ref _shiftWallThreshold))
                                return;
                            if (!ReadInputParameter(sr.ReadLine(), "WallWeightFactor:", ref _wallWeightFactor))
                                return;
                            if (!ReadInputParameter(sr.ReadLine(), "WallShiftCount:", ref _wallShiftCount))
                                return;
                            if (!ReadInputParameter(sr.ReadLine(), "NonWallWeightFactor:", ref _nonWallWeightFactor))
                                return;
                            if (!ReadInputParameter(sr.ReadLine(), "NonWallShiftCount:", ref _nonWallShiftCount))
                                return;

                            if (!ReadInputParameter(sr.ReadLine(), "Penetration:", ref _penetration))
                                return;

                            // read in line of spaces
                            line = sr.ReadLine();
                        }

                        // skip a line
                        line = sr.ReadLine();

                        line = sr.ReadLine();
                        // The summary line is "Scan Points Summary" followed by one count per
                        // line, so with the default 9 scan lines it must split into 12 tokens, the
                        // counts starting at token index 3.
                        string[] sa2 = line.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
                        if (sa2.Length != _nScanLines + 3) // Scan Points Summary: token = n_scan lines
                        {
                            return;
                        }
                        int[] numarray = new int[_nScanLines];
                        for (int uu = 3; uu < sa2.Length; uu++)  
                        {
                            if (!int.TryParse(sa2[uu], out numarray[uu - 3]))
                            {
                                return;
                            }
                        }
                        _scanData.Clear();
                        for (int oo = 0; oo < _nScanLines; oo++)
                        {
                            // Create a new scan line
                            List<AzElRangeQuality> scanlist = new List<AzElRangeQuality>();
                            // Each scan line reads exactly its summary count of point lines; a
                            // line without four tokens aborts the import, but a line whose four
                            // tokens do not all parse is skipped, leaving that scan line shorter
                            // than its count.
                            for (int ii = 0; ii < numarray[oo]; ii++)
                            {
                                line = sr.ReadLine();
                                string[] sa0 = line.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
                                if (sa0.Length != 4)
                                {
                                    return;
                                }
                                double AzEl, E1, Range, Qq;
                                if (double.TryParse(sa0[0], out AzEl) &&
                                    double.TryParse(sa0[1], out E1) &&
                                    double.TryParse(sa0[2], out Range) &&
                                    double.TryParse(sa0[3], out Qq))
                                {
                                    // Columns are read in the Az, El, Range, Quality order
                                    // writeLog writes and handed to the constructor with the range
                                    // first.
                                    AzElRangeQuality azelrQQ = new AzElRangeQuality(Range, AzEl, E1, Qq);
                                    scanlist.Add(azelrQQ);                                    
                                }
                            }
                            _scanData.Add(scanlist);
                        }
                    }
                }
                catch
                {
                    // Reaching the end of the file early makes ReadLine return null and the
                    // following Split throw, which lands here and abandons the import.
                    return;
                }

                // The completion event carries an empty point list and DATA_COLLECTED;
                // ssa_OnActionComplete ignores the event's points and fits _scanData, which now
                // holds the imported lines.
                mscandata = new MList<AzElRangeQuality>();
                ScanActionData sad = new ScanActionData("StarScan", _nScanLines,
                        mscandata, ClrError.DATA_COLLECTED, ErrorLookup.ErrorToString(ClrError.DATA_COLLECTED));
                ssa_OnActionComplete(this, new ActionDataEventArgs(sad));
            }
            return;
        }

        /// <summary>
        /// The line must split on spaces or tabs into exactly the label and one value; the value is
        /// true only when it reads "true" in any letter case, which matches the "True" writeLog
        /// writes, and anything else sets false while still returning true.
        /// </summary>
        private bool ReadInputParameter(string line, string entry, ref bool value)
        {
            if (line == null)
                return false;
            string[] sa = line.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (sa.Length != 2)
                return false;
            if (sa[0] != entry)
                return false;

            value = "true" == sa[1].ToLower();
            return true;
        }

        /// <summary>
        /// A failed parse returns false and, through the out argument, leaves the field at zero;
        /// parsing uses the current culture, as writeLog's formatting does.
        /// </summary>
        private bool ReadInputParameter(string line, string entry, ref double value)
        {
            if (line == null)
                return false;
            string[] sa = line.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (sa.Length != 2)
                return false;
            if (sa[0] != entry)
                return false;

            return double.TryParse(sa[1], out value);
        }

        private bool ReadInputParameter(string line, string entry, ref int value)
        {
            if (line == null)
                return false;
            string[] sa = line.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (sa.Length != 2)
                return false;
            if (sa[0] != entry)
                return false;

            return int.TryParse(sa[1], out value);
        }

        /// <summary>
        /// Expects the label and three numbers; parsing stops at the first failure, so the failed
        /// value becomes zero and the later ones keep their previous values.
        /// </summary>
        private bool ReadInputParameter(string line, string entry, ref double v1, ref double v2, ref double v3)
        {
            if (line == null)
                return false;
            string[] sa = line.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (sa.Length != 4)
                return false;
            if (sa[0] != entry)
                return false;

            return double.TryParse(sa[1], out v1) && double.TryParse(sa[2], out v2) && double.TryParse(sa[3], out v3);
        }

        /// <summary>
        /// Detaches itself on the first stop. Only while the four-point plane measurement is in
        /// progress does it also abandon that phase and fire a done event, whose error code is the
        /// zero just stored in _tid; during the star scan nothing is reported from here.
        /// </summary>
        private void controller_OnStop(object sender, ClrEventArgs e)
        {
            if (_controller != null)
            {
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                if (_findPlane)
                {
                    _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
                    _findPlane = false;
                    _tid = 0;
                    ClrError err = (ClrError)_tid;
                    LineActionData ld = new LineActionData(Label, new AzElRangeQuality(0.0, 0.0, 0.0, 0.0), new AzElRange(0.0, 0.0, 0.0), err, ErrorLookup.ErrorToString(err));
                    FireEventDone(ld);
                }
            }
        }

        /// <summary>
        /// Starts the optional plane phase: handlers are attached first so no measured point or
        /// group completion is missed, then the four points from GeneratePlanePoints are measured
        /// as one group. Success is reported later by _controllerFindPlane_OnGroupDone; this method
        /// fires a done event only when the group cannot be started or a measurement fails.
        /// </summary>
        private void MeasurePlanePoints()
        {
            _findPlane = true;
            _findPlanePoints = new AsiPoint3DCollection();
            _controller.OnMeasuredSurface += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
            _controller.OnGroupDone += new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
            // preliminary placement algorithm
            // `Before starting the scan, the host will approach the nominal surface with offset point measurements with a ball or patch, and find the surface normal vector.`
            // `Using the surface normal vector, the host should start a star scan in the normal direction.`            
            if (_controller.Session.CurrentUserLevel != UserLevel.Factory &&
                _controller.Session.LinearityInThreshold == false)
            {
                _tid = (int)ClrError.MeasurePointsLinearityOutOfThreshold;
            }
            else
            {
                _tid = _controller.StartGroup();
            }

            if (_tid > 0)
            {                

                List<AzElRange> points = GeneratePlanePoints();
                try
                {
                    // PointAndMeasure throws on the first failed measurement; the exception is
                    // swallowed here, so _tid keeps that negative code and EndGroup is skipped.
                    foreach (AzElRange pt in points)
                    {
                        PointAndMeasure(pt);
                    }
                    // EndGroup's transaction id replaces the group-start id and is the one the
                    // group-done handler waits for.
                    _tid = _controller.EndGroup();
                }
                catch (Exception)
                {
                }
            }

            // A negative _tid covers the failures above: handlers are detached, the instrument is
            // stopped only when a measurement inside the started group failed, and the code is
            // reported.
            if (_tid < 0)
            {
                _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _findPlane = false;
                ClrError err = (ClrError)_tid;
                if (_measureplaneError)
                {
                    _controller.StopAll();
                }
                LineActionData ld = new LineActionData(Label, new AzElRangeQuality(0.0, 0.0, 0.0, 0.0), new AzElRange(0.0, 0.0, 0.0), err, ErrorLookup.ErrorToString(err));
                FireEventDone(ld);
            }
        }

        /// <summary>
        /// Places four points on a circle of radius ClearanceZone + Radius + ChamferEdge around the
        /// nominal center, in the plane perpendicular to the line of sight from the origin, so they
        /// fall just outside the hole. The in-plane axes come from the line of sight and the
        /// direction of a small azimuth step; points are returned as AzElRange in the order +x, -y,
        /// -x, +y.
        /// </summary>
        public List<AzElRange> GeneratePlanePoints()
        {
            AsiPoint3D center = new AsiPoint3D(_rX, _rY, _rZ);            
            AzElRange aer = new AzElRange(center);
            // The center's azimuth sign decides, further down, which side of the plus-or-minus PI
            // azimuth seam the points are moved to.
            int signAz = Math.Sign(aer.Az);
            
            // A 0.01 rad azimuth step from the center gives a second point whose offset from the
            // center approximates the direction of increasing azimuth, used as the x axis.
            aer.Az += .01; // use this point as x axis point - it ends up being the first point measured
            AsiVector3D xVector = new AsiVector3D(new AsiPoint3D(), center);
            xVector.UnitizeThis();
            AsiVector3D xNominal = new AsiVector3D(center, aer.ToAsiPoint3D());
            // The cross product of the line of sight and the azimuth-step direction gives a y axis
            // perpendicular to both; the next step rebuilds x from y and the line of sight so all
            // three axes are mutually perpendicular.
            AsiVector3D yVector = xVector.Cross(xNominal);
            yVector.UnitizeThis();
            // orthogonalize xnominal and y measured
            xNominal = yVector.Cross(xVector);
            xNominal.UnitizeThis();
            // we use the diameter might as well add in other known dimensions for clearance
            double radius = _rClearanceZone + _rR + _rChamferEdge;

            
            // With the defaults each point lies 0.005 + 1 + 0 = 1.005 from the center along its
            // axis.
            List<AzElRange> points = new List<AsiPoint3D>() { 
                center + xNominal * radius,
                center - yVector * radius,
                center - xNominal * radius,
                center + yVector * radius
            }.Select(obj => obj.ToAzElRange()).ToList();

            // Detects the seam: if any consecutive pair differs in azimuth by more than PI, the
            // points straddle it, and those whose azimuth sign differs from the center's are
            // shifted by 2 * PI. For example, with the center at 3.1 rad a point at -3.1 becomes
            // about 3.18, keeping consecutive azimuths close.
            bool noSwap = points.Zip(points.Skip(1), (x, y) => { return Math.Abs(x.Az - y.Az) > Math.PI; }).Any(b => b);
            if (noSwap)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    // don't swap points toward + and - 180
                    if (Math.Sign(points[i].Az) != signAz)
                    {
                        points[i].Az += points[i].Az > 0 ? -2 * Math.PI : 2 * Math.PI;
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Moves the beam to the given range, azimuth and elevation and measures one surface point;
        /// the returned id goes into _tid, and a negative one sets _measureplaneError and throws to
        /// stop the loop in MeasurePlanePoints. With no controller it does nothing.
        /// </summary>
        private void PointAndMeasure(AzElRange aer)
        {
            if (_controller != null)
            {
                _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _tid = _controller.MeasureSurface();
                if (_tid < 0)
                {
                    _measureplaneError = true;
                    throw new Exception("Measureplane Error");
                }
            }
        }

        /// <summary>
        /// Runs when a group finishes and ignores groups other than the plane-measure one by
        /// comparing transaction ids. It detaches the plane-phase handlers, fits a least-squares
        /// plane to the collected points and starts the star scan along its normal, or fires a done
        /// event with error code zero when there are too few points or no plane.
        /// </summary>
        private void _controllerFindPlane_OnGroupDone(object sender, ClrEventArgs e)
        {
            if (_tid == e.TransID)
            {
                _tid = 0;

                if (_controller != null)
                {
                    _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindPlane_OnGroupDone);
                    _findPlane = false;
                }

                bool bcont = false;
                // At least three points above the quality threshold are needed for a plane.
                if (_findPlanePoints.Count > 2)
                {
                    AsiPlane plane = AsiPlane.LSQ(_findPlanePoints);
                    if (plane != null)
                    {
                        AsiVector3D vecDir = new AsiVector3D(new AsiPoint3D(), new AsiPoint3D(_rX, _rY, _rZ));
                        // The fitted normal's sign is arbitrary, so it is flipped when it points
                        // back toward the origin; the scan then runs along a normal whose dot
                        // product with the origin-to-center vector is not negative.
                        if (plane.Vector.Dot(vecDir) < 0)
                        {
                            // reverse normal direction
                            plane.Vector.IJK(-plane.Vector.I, -plane.Vector.J, -plane.Vector.K);
                        }
                        bcont = true;
                        StarScan(plane.Vector.I, plane.Vector.J, plane.Vector.K);
                    }
                }
                if (!bcont)
                {
                    if (_controller != null)
                    {
                        // OnStop stays attached while the star scan runs, so it is removed here
                        // only when no scan follows.
                        _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                    }
                    _findPlane = false;
                    ClrError err = (ClrError)_tid;
                    LineActionData ld = new LineActionData(Label, new AzElRangeQuality(0.0, 0.0, 0.0, 0.0), new AzElRange(0.0, 0.0, 0.0), err, ErrorLookup.ErrorToString(err));
                    FireEventDone(ld);
                }
            }
        }

        /// <summary>
        /// Keeps only successful measurements whose quality is strictly above ScanQualityThreshold,
        /// converting the first azimuth, elevation and range to a Cartesian point for the plane
        /// fit.
        /// </summary>
        private void _controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (!e.Success || e.Txn == null)
            {
                return;
            }

            if (e.Txn.Quality > _rScanQualityThreshold)
            {
                AsiPoint3D pt = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1).ToAsiPoint3D();
                _findPlanePoints.Add(pt);
            }
        }

        /// <summary>
        /// Records the normal actually used and configures a fresh star scan child centered on the
        /// nominal point, with radius Radius + ChamferEdge + ClearanceZone, 1 + 0 + 0.005 = 1.005
        /// by default.
        /// </summary>
        private void StarScan(double i, double j, double k)
        {
            _rUsedI = i;
            _rUsedJ = j;
            _rUsedK = k;
            _ssa = new StarScanAction();
            _ssa.OnActionComplete += new EventHandler<ActionDataEventArgs>(ssa_OnActionComplete);
            _ssa.OnActionProgress += new EventHandler<ActionDataEventArgs>(ssa_OnActionProgress);
            _ssa.X = _rX;
            _ssa.Y = _rY;
            _ssa.Z = _rZ;
            _ssa.I = _rUsedI;
            _ssa.J = _rUsedJ;
            _ssa.K = _rUsedK;
            _ssa.Radius = _rR + _rChamferEdge + _rClearanceZone;
            _ssa.Stacking = _nStacking;
            _ssa.LineCount = _nScanLines;
            _ssa.PointSpacing = _rPointSpacing;
            _ssa.Decimation = _nDecimation;
            _ssa.Doppler = _bDoppler;
            // Quality filtering happens later in the fit, so the child is asked to return every
            // point.
            _ssa.RequiredQuality = 0.0;
            // The RobustHoleActionUseScanningEngine registry value is deleted, and the scanning
            // engine is used unless RobustHoleActionDisableScanningEngine is set to true.
            LRRegistry.DeleteRegValue("RobustHoleActionUseScanningEngine");
            _ssa.UseScanningEngine = LRRegistry.GetRegValueBool("RobustHoleActionDisableScanningEngine", false) == false;

            // Cleared before Execute because every progress event from the new scan appends a line
            // to it.
            _scanData.Clear();
            
            _before = DateTime.Now;
            _ssa.Execute(_controller);
        }

        /// <summary>
        /// Builds the result reported to the caller. The default result carries the star scan's
        /// error code and zero positions; only when data were collected is the hole fitted, and
        /// FitRobustHole may replace e.Data with a ROBUST_METHOD_FAILED code, which the rebuilt
        /// result then carries.
        /// </summary>
        private void ssa_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            LineActionData data = new LineActionData(Label, new AzElRangeQuality(0.0, 0.0, 0.0, 0.0), new AzElRange(0.0, 0.0, 0.0), e.Data.ErrorCode,
                e.Data.ErrorString);


            if(e.Data.ErrorCode == ClrError.DATA_COLLECTED)
            {
                
                // The log is written once before fitting with the inputs and raw scan lines, then
                // overwritten after a valid fit with the same content plus the circle and timings;
                // the host name picks the folder, or "Disconnected" without a controller.
                string logFile = Path.Combine(LRLogFiles.MeasurementsLogFolder(_controller != null ? _controller.Session.HostName : "Disconnected"), "RobustHole" + _logFileUniqueSuffix + ".txt");
                TimeSpan totalts = new TimeSpan();
                TimeSpan calcts = new TimeSpan();
                writeLog(logFile, null,totalts, calcts);

                
                DateTime before2 = DateTime.Now;
                double quality = 0.0;
                // The search ball radius is 1.6 times the nominal radius, 1.6 for a radius of 1,
                // larger than the hole so the ball rests on its edge; the used normal serves as
                // the nominal orientation.
                AsiCircle cir = FitRobustHole(e, _scanData, _rR, _rR * 1.6, _rChamferEdge, new AsiPoint3D(_rX, _rY, _rZ),
                    new AsiUnitVector3D(_rUsedI, _rUsedJ, _rUsedK),
                    _rScanQualityThreshold,
                    _allowedDeviationFromFitPlane, _rPointSpacing, _sphereIterations, _minimumPlaneFitPoints, _convergenceThreshold, _nbSigmaCircleFitRejection, _angleToNominalRejection, _radiusFactor, _pointsInThreshold, out quality, 
                    _enableShiftFilter, _shiftWallThreshold, _penetration, _wallWeightFactor, _wallShiftCount, _nonWallWeightFactor, _nonWallShiftCount);
                Trace.WriteLine(string.Format("Hole quality: {0}", quality));

                if (cir.IsValid())
                {
                    // The circle normal is made to point toward the origin side: it is negated
                    // when its dot product with the center's position vector is positive.
                    if (new AsiVector3D(cir.Center.X, cir.Center.Y, cir.Center.Z).Dot(cir.Normal) > 0.0)
                    {
                        cir.Normal = -cir.Normal;
                    }

                    // The second reported point lies one radius from the center along that normal,
                    // so the receiver gets the center, the radius as the distance between the two
                    // points, and the normal as their direction.
                    AsiPoint3D circlept = cir.Center + (AsiVector3D)cir.Normal * cir.Radius;
                    data = new LineActionData(Label, new AzElRangeQuality(new AzElRange(cir.Center), quality),
                        new AzElRange(circlept), e.Data.ErrorCode,
                        e.Data.ErrorString);
                    // Total time runs from the scan start, calculation time from just before the
                    // fit.
                    DateTime end = DateTime.Now;
                    totalts = end - _before;
                    calcts = end - before2;

                    writeLog(logFile, cir, totalts, calcts);
                }
                else
                {
                    data = new LineActionData(Label, new AzElRangeQuality(0, 0, 0, 0),
                        new AzElRange(0, 0, 0), e.Data.ErrorCode,
                        e.Data.ErrorString);
                }

            }

            FireEventDone(data);
        }
        /// <summary>
        /// Logs the current _scanData.
        /// </summary>
        private void writeLog(string filename, AsiCircle cir, TimeSpan totalts, TimeSpan calcts)
        {
            writeLog(filename, _scanData, cir, totalts, calcts);
        }
         /// <summary>
         /// Writes the layout that ImportDataFromFile parses, so adding, removing or reordering a
         /// line here breaks importing of new logs. The file is overwritten, not appended, and any
         /// I/O error is swallowed so logging never stops the measurement.
         /// </summary>
         private void writeLog(string filename, List<List<AzElRangeQuality>> scanData, AsiCircle cir, TimeSpan totalts, TimeSpan calcts)
         {
             try
             {
                 using (var sw = new StreamWriter(filename, false))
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
                     sw.WriteLine("EnableShiftFilter: {0}", _enableShiftFilter);
                     sw.WriteLine("ShiftWallThreshold: {0}", _shiftWallThreshold);
                     sw.WriteLine("WallWeightFactor: {0}", _wallWeightFactor);
                     sw.WriteLine("WallShiftCount: {0}", _wallShiftCount);
                     sw.WriteLine("NonWallWeightFactor: {0}", _nonWallWeightFactor);
                     sw.WriteLine("NonWallShiftCount: {0}", _nonWallShiftCount);
                     sw.WriteLine("Penetration: {0}", _penetration);
                     sw.WriteLine(Environment.NewLine + "Scan Data");
                     // The summary is the three words followed by each scan line's point count,
                     // the tokens the import checks against ScanLines.
                     string summary = "Scan Points Summary ";
                     for (int iii = 0; iii < scanData.Count; iii++)
                     {
                         summary = string.Format("{0} {1}", summary, scanData[iii].Count);
                     }
                     sw.WriteLine(summary);

                     for (int iii = 0; iii < scanData.Count; iii++)
                     {
                         for (int jjj = 0; jjj < scanData[iii].Count; jjj++)
                         {
                             sw.WriteLine("{0} {1} {2} {3}", scanData[iii][jjj].Az, scanData[iii][jjj].El,
                                 scanData[iii][jjj].Range, scanData[iii][jjj].Quality);
                         }
                     }
                    // The computed location and timings are written only for a valid circle; they
                    // follow the points, where the import does not read.
                    if (cir != null && cir.IsValid())
                    {
                        sw.WriteLine("Computed location:  X {0} Y {1} Z {2} I {3} J {4} K {5} R {6}",
                            cir.Center.X, cir.Center.Y, cir.Center.Z,
                            cir.Normal.I, cir.Normal.J, cir.Normal.K,
                            cir.Radius);
                        sw.WriteLine("Total Time Span {0}",totalts);
                        sw.WriteLine("Calculation Time Span {0}",calcts);

                    }
                 }
             }
             catch (Exception)
             {

             }
         }

		/// <summary>
		/// Each progress event with DATA_COLLECTED contributes one scan line to _scanData, in
		/// arrival order. On an emulator or with _hostSim the hole is simulated by dropping points
		/// no farther than Radius from the midpoint of the line's first and last points; on a real
		/// host the points are copied as they are.
		/// </summary>
		private void ssa_OnActionProgress(object sender, ActionDataEventArgs e)
		{
            if ((_controller.Session.Host.Status & HostType.Emulator) == HostType.Emulator || _hostSim)
            {
                ScanActionData data = e.Data as ScanActionData;
                if (data != null && data.ErrorCode == ClrError.DATA_COLLECTED)
                {
                    // The scan line must not be empty here, since its first and last points are
                    // read.
                    AsiPoint3D first = data.ScanData[0].ToAsiPoint3D();
                    AsiPoint3D last = data.ScanData[data.ScanData.Count - 1].ToAsiPoint3D();
                    AsiPoint3D center = (first + last) / 2; //estimate center by horizontally centering scan line

                    MList<AzElRangeQuality> filteredData = new MList<AzElRangeQuality>();
                    foreach (var scanpoint in data.ScanData)
                    {
                        var dVector = new AsiVector3D(center, scanpoint.ToAsiPoint3D());
                        // With Radius 1, a point 0.8 from the midpoint is dropped and one at 1.2
                        // kept.
                        if (dVector.Length() > _rR)
                        {
                            filteredData.Add(scanpoint);
                        }
                    }
                    _scanData.Add(filteredData);
                }
            }
            else
            {
                ScanActionData data = e.Data as ScanActionData;
                if (data != null && data.ErrorCode == ClrError.DATA_COLLECTED)
                {
                    MList<AzElRangeQuality> filteredData = new MList<AzElRangeQuality>();
                    foreach (var scanpoint in data.ScanData)
                    {
                        filteredData.Add(scanpoint);
                    }
                    _scanData.Add(filteredData);
                }
            }
		}
		
		/// <summary>
		/// Returns false for any input; the parameters are set only through the properties.
		/// </summary>
		public override bool SetParameters(string[] substrs)
		{
            return false;
        }

        /// <summary>
        /// Exposes X, Y, Z as one point for the point converter interface; the getter builds a new
        /// point each time, so changing the returned point does not change the action.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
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

        /// <summary>
        /// Exposes I, J, K as one vector in the same way; the getter returns the nominal normal,
        /// not the used one.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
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

        /// <summary>
        /// Fits the surface plane around the hole with an iteratively reweighted least-squares fit
        /// and checks it against the nominal normal. On failure it usually stores a
        /// ROBUST_METHOD_FAILED code with a message in e.Data and returns false; fitPlane is
        /// assigned on every path.
        /// </summary>
        private bool FitRobustPlane(ActionDataEventArgs e, List<List<AzElRangeQuality>> scandata, double nomRadius, double nomBallRadius, double chamferEdge, AsiPoint3D nomCenter, AsiUnitVector3D nomNormal,
            double requiredScanQuality, int minimumPlaneFitPoints, double angleToNominalRejection, out AsiPlane fitPlane)
        {
            ILog log = LogManager.GetLogger();
            log.DebugFormat("Begin FitRobustPlane()");

            fitPlane = new AsiPlane();

            double rejectionRadius = nomRadius + chamferEdge;
            // The rejection cylinder's axis runs from the nominal center along the direction from
            // the origin to that center, the line of sight, not along the nominal normal.
            AsiLine line = new AsiLine(nomCenter, new AsiUnitVector3D(new AsiPoint3D(0, 0, 0), nomCenter));

            AsiPoint3DCollection holePlanePoints = new AsiPoint3DCollection();
            for (int i = 0; i < scandata.Count; i++)
            {
                for (int j = 0; j < scandata[i].Count; j++)
                {
                    AsiPoint3D point = scandata[i][j].ToAsiPoint3D();

                    double dist = line.Distance(point);
                    // Keeps points outside the hole, farther than Radius + ChamferEdge from that
                    // axis, with quality strictly above the threshold; for Radius 1 and no
                    // chamfer, a point 0.9 from the axis is discarded.
                    if (dist > rejectionRadius && scandata[i][j].Quality > requiredScanQuality)
                    {
                        holePlanePoints.Add(point);
                    }
                }
            }

            // Fewer kept points than MinimumPlaneFitPoints, 100 by default, fails the fit.
            if (holePlanePoints.Count < minimumPlaneFitPoints)
            {
                e.Data = new ActionData("", ClrError.ROBUST_METHOD_FAILED, Resources.RobustHoleError4);
                log.DebugFormat("End FitRobustPlane()");
                return false;
            }

            AsiStat stats = new AsiStat();
            AsiUnitVector3D fitPlaneVec = new AsiUnitVector3D();
            if (fitPlane.LeastSquares(holePlanePoints, stats))
            {
                // Up to 100 reweighting passes with no convergence test: the loop stops only at
                // the limit, when fewer than three points keep a positive weight, or when a
                // weighted fit fails.
                for (int i = 0; i < 100; i++)
                {
                    List<double> weight = new List<double>();
                    int nPts = 0;
                    // The first four passes give weight 1 only to points whose plane distance is
                    // below the median; with 101 points the median is the sorted value at index
                    // 50, so at most 50 points stay in.
                    if (i < 4)
                    {
                        double[] distances = new double[holePlanePoints.Count];
                        for (int j = 0; j < holePlanePoints.Count; j++)
                        {
                            distances[j] = fitPlane.Distance(holePlanePoints[j]);
                        }
                        Array.Sort(distances);
                        double median = distances[holePlanePoints.Count / 2];

                        for (int j = 0; j < holePlanePoints.Count; j++)
                        {
                            if (fitPlane.Distance(holePlanePoints[j]) < median)
                            {
                                weight.Add(1.0);
                                nPts++;
                            }
                            else
                            {
                                weight.Add(0.0);
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < holePlanePoints.Count; j++)
                        {
                            double dist = fitPlane.Distance(holePlanePoints[j]);
                            // Later passes weight by the ratio of the current standard deviation
                            // to the point's distance: ratios of 1 or more give weight 1, falling
                            // linearly to 0 at a ratio of 0.5. With a deviation of 0.01, distance
                            // 0.005 gives 1, 0.015 about 0.33 and 0.02 or more 0; the 1e-10 avoids
                            // division by zero.
                            double wght = (Math.Min(1.0, Math.Max(0.5, stats.StandardDeviation / (1e-10 + Math.Abs(dist)))) - .5) * 2;
                            weight.Add(wght);
                            if (wght > 0.0)
                            {
                                nPts++;
                            }
                        }
                    }

                    if (nPts < 3)
                    {
                        break;
                    }
                    if (!fitPlane.LeastSquares(holePlanePoints, fitPlaneVec, weight, stats))
                    {
                        break;
                    }
                    // The deviation for the next pass is recomputed from the distances of
                    // positively weighted points only.
                    stats.Reset();
                    for (int j = 0; j < holePlanePoints.Count; j++)
                    {
                        if (weight[j] <= 0.0)
                        {
                            continue;
                        }
                        stats.AddValue(fitPlane.Distance(holePlanePoints[j]));
                    }
                }
            }
            else
            {
                // A failed initial fit records its message but still falls through to the angle
                // test below, which can replace the message, and the return value then depends on
                // the plane's validity.
                e.Data = new ActionData("", ClrError.ROBUST_METHOD_FAILED, Resources.RobustHoleError5);
            }

            // The angle between fitted and nominal normals uses the absolute dot product, so a
            // reversed normal counts as aligned; beyond AngleToNominalRejection the fit fails.
            if (Math.Acos(Math.Abs(fitPlane.Vector.Dot(nomNormal))) > angleToNominalRejection)
            {
                e.Data = new ActionData("", ClrError.ROBUST_METHOD_FAILED, Resources.RobustHoleError6);
                log.DebugFormat("End FitRobustPlane()");
                return false;
            }

            log.DebugFormat("End FitRobustPlane()");
            return fitPlane.IsValid();
        }

        /// <summary>
        /// Splits each scan line into two halves at the midpoint of its first and last points,
        /// treating azimuth and elevation as plane coordinates, and drops points at or below the
        /// quality threshold. The first half keeps its order and the second is reversed, so both
        /// start at the line's outer end and run toward the middle. A line is dropped when either
        /// half is empty, so the result holds two lists per kept line.
        /// </summary>
        private static List<List<AzElRangeQuality>> DivideScanLines(List<List<AzElRangeQuality>> scandata, double requireScanQuality)
        {
            ILog log = LogManager.GetLogger();
            log.DebugFormat("Begin DivideScanLines()");

            List<List<AzElRangeQuality>> results = new List<List<AzElRangeQuality>>();
            for (int i = 0; i < scandata.Count; i++)
            {
                var sdi = scandata[i];

                List<AzElRangeQuality> left = new List<AzElRangeQuality>();
                List<AzElRangeQuality> right = new List<AzElRangeQuality>();
                if (sdi.Count > 1)
                {
                    AsiPoint3D first = new AsiPoint3D(sdi[0].Az, sdi[0].El, 0);
                    AsiPoint3D last = new AsiPoint3D(sdi[sdi.Count - 1].Az, sdi[sdi.Count - 1].El, 0);

                    AsiPoint3D center = (first + last) / 2;

                    AsiVector3D centralVector = new AsiVector3D(center, last);
                    for (int j = 0; j < sdi.Count; j++)
                    {
                        if (sdi[j].Quality <= requireScanQuality)
                        {
                            continue;
                        }

                        AsiPoint3D p = new AsiPoint3D(sdi[j].Az, sdi[j].El, 0);
                        AsiVector3D vec = new AsiVector3D(center, p);

                        // The sign of the dot product with the midpoint-to-last direction picks
                        // the half; points exactly on the perpendicular through the midpoint go to
                        // the second half.
                        if (vec.Dot(centralVector) < 0)
                        {
                            left.Add(sdi[j]);
                        }
                        else
                        {
                            right.Add(sdi[j]);
                        }
                    }
                }

                if (left.Count > 0 && right.Count > 0)
                {
                    results.Add(left);

                    List<AzElRangeQuality> temp = new List<AzElRangeQuality>();
                    for (int j = right.Count - 1; j >= 0; j--)
                    {
                        temp.Add(right[j]);
                    }
                    results.Add(temp);
                }
            }

            log.DebugFormat("End DivideScanLines()");
            return results;
        }

        /// <summary>
        /// Projects every point of each half onto the fitted plane and keeps the projection when
        /// the measured point lies closer than the allowed deviation to the plane. A list is added
        /// for every half, even an empty one, so index i still refers to half i.
        /// </summary>
        private static List<List<AsiPoint3D>> ProjectedPlanePoints(List<List<AzElRangeQuality>> dividedscandata, double allowedDeviationFromFitPlane, AsiPlane fitPlane)
        {
            ILog log = LogManager.GetLogger();
            log.DebugFormat("Begin ProjectedPlanePoints()");

            List<List<AsiPoint3D>> planePoints = new List<List<AsiPoint3D>>();
            for (int i = 0; i < dividedscandata.Count; i++)
            {
                var dsp = dividedscandata[i];
                List<AsiPoint3D> linePoints = new List<AsiPoint3D>();
                for (int j = 0; j < dsp.Count; j++)
                {
                    var p = dsp[j].ToAsiPoint3D();
                    var pProj = fitPlane.Project(p);
                    double dist = pProj.Distance(p);
                    if (dist < allowedDeviationFromFitPlane)
                    {
                        linePoints.Add(pProj);
                    }
                }
                planePoints.Add(linePoints);
            }
            log.DebugFormat("End ProjectedPlanePoints()");

            return planePoints;
        }

        /// <summary>
        /// Fits a straight line to each half's projected points and replaces them by their
        /// projections on it, keeping order and count. When the line fit fails the half is kept
        /// unchanged, so the result stays index-aligned with the input.
        /// </summary>
        private static List<List<AsiPoint3D>> ProjectToLines(List<List<AsiPoint3D>> planePoints)
        {
            List<List<AsiPoint3D>> newPlanePoints = new List<List<AsiPoint3D>>();
            for (int i = 0; i < planePoints.Count; i++)
            {
                var pti = planePoints[i];
                AsiPoint3DCollection pc = new AsiPoint3DCollection();
                for (int j = 0; j < pti.Count; j++)
                {
                    pc.Add(pti[j]);
                }

                AsiLine fitLine = new AsiLine();
                if (fitLine.LeastSquares(pc))
                {
                    List<AsiPoint3D> newLinePoints = new List<AsiPoint3D>();
                    for (int j = 0; j < pti.Count; j++)
                    {
                        AsiPoint3D p = pti[j];
                        AsiPoint3D projP = fitLine.Project(p);
                        newLinePoints.Add(projP);
                    }

                    newPlanePoints.Add(newLinePoints);
                }
                else
                {
                    newPlanePoints.Add(pti);
                }
            }
            return newPlanePoints;
        }

        /// <summary>
        /// Returns the point of one half nearest to the current ball center with its index in that
        /// half, or null for an empty half; on equal distances the first one wins.
        /// </summary>
        private static IndexedAsiPoint3D GetMinDistancePt(List<AsiPoint3D> scanpts, AsiPoint3D holeCenter)
        {
            IndexedAsiPoint3D iapt = null;
            double mindist = double.MaxValue;
            for (int ii = 0; ii < scanpts.Count; ii++)
            {
                double dist = holeCenter.Distance(scanpts[ii]);
                if (dist < mindist)
                {
                    mindist = dist;
                    iapt = new IndexedAsiPoint3D(ii, scanpts[ii]);
                }
            }

            return iapt;
        }

        /// <summary>
        /// Moves a ball center until its distances to the nearest point of each half settle at the
        /// ball radius. Each pass adds, per half, the vector toward that half's nearest point
        /// scaled so the center would sit at the ball radius from it, divided by the total number
        /// of halves. The returned list has one entry per half, null for empty halves, from the
        /// last pass, computed before the final move.
        /// </summary>
        private static List<IndexedAsiPoint3D> FindEdges(int maxIterations, List<List<AsiPoint3D>> planePoints, double nomBallRadius, double convergenceThreshold, ref AsiPoint3D holeCenter)
        {
            ILog log = LogManager.GetLogger();
            log.DebugFormat("Begin FindEdges()");

            List<IndexedAsiPoint3D> edgepoints = new List<IndexedAsiPoint3D>();
            for (int i = 0; i < maxIterations; i++)
            {
                edgepoints.Clear();
                AsiVector3D moveVec = new AsiVector3D();
                for (int j = 0; j < planePoints.Count; j++)
                {
                    IndexedAsiPoint3D edgept = GetMinDistancePt(planePoints[j], holeCenter);
                    if (edgept != null)
                    {
                        double dist = edgept.Point.Distance(holeCenter);
                        // Example: a nearest point 2.0 away with ball radius 1.6 and 10 halves
                        // contributes a step of 0.4 / 10 = 0.04 toward that point; a point closer
                        // than the ball radius pushes the center away.
                        var scale = ((dist - nomBallRadius) / dist) / planePoints.Count;
                        AsiVector3D vec = new AsiVector3D(holeCenter, edgept.Point)*scale;
                        edgepoints.Add(edgept);
                        moveVec += vec;
                    }
                    else
                    {
                        edgepoints.Add(null);
                    }
                }
                holeCenter = holeCenter + moveVec;

                // The loop ends when the combined step is shorter than the convergence threshold
                // or after maxIterations passes.
                if (moveVec.Length() < convergenceThreshold)
                {
                    break;
                }

            }
            log.DebugFormat("End FindEdges()");
            return edgepoints;
        }

        /// <summary>
        /// Moves an edge point back by one point when it lies farther than twice the point spacing from the preceding point
        /// </summary>
        private static void RemoveDueToPointSpacing(List<IndexedAsiPoint3D> edgepoints, List<List<AsiPoint3D>> planePoints, double pointSpacing)
        {
            for (int i = 0; i < planePoints.Count; i++)
            {
                if (edgepoints[i] == null)
                {
                    continue;
                }

                var linepoints = planePoints[i];

                int index = linepoints.IndexOf(edgepoints[i].Point);
                if (index > 0 && linepoints[index].Distance(linepoints[index - 1]) > pointSpacing * 2)
                {
                    // Replacing at position i rather than appending keeps edgepoints aligned with
                    // planePoints.
                    edgepoints.RemoveAt(i);
                    edgepoints.Insert(i, new IndexedAsiPoint3D(index - 1, linepoints[index - 1]));
                    continue;
                }
            }
        }

        /// <summary>
        /// Deletes projected points within half the circle's radius of its center, such as returns
        /// from inside the hole; with radius 1, points closer than 0.5 go. Walking each list
        /// backward keeps RemoveAt from skipping points. Earlier edge indices become stale, which
        /// is why FitRobustHole searches the edges again afterward.
        /// </summary>
        private static void RemoveDueToInsideCircle(List<List<AsiPoint3D>> planePoints, AsiCircle cir)
        {
            double checkRadius = cir.Radius * .5;
            for (int i = 0; i < planePoints.Count; i++)
            {
                for (int j = planePoints[i].Count - 1; j >= 0; j--)
                {
                    if (cir.Center.Distance(planePoints[i][j]) < checkRadius)
                    {
                        planePoints[i].RemoveAt(j);
                    }
                }
            }
        }

        /// <summary>
        /// Moves each edge point back toward the outer end of its half by ChamferEdge /
        /// pointSpacing points, rounded down. Example: ChamferEdge 0.002 and spacing 0.000762 give
        /// 2.62, so 2 points. An edge point whose index is not larger than that count stays; with
        /// no chamfer the count is zero and each point is replaced by itself.
        /// </summary>
        private static void RemoveDueToEdge(List<IndexedAsiPoint3D> edgepoints, List<List<AsiPoint3D>> planePoints, double pointSpacing, double chamferEdge)
        {
            int nMoveBackPoints = 0;

            // take chamfer edge into account for removing points from ball nearest edge point to circle edge measured
            // round value down
            if (pointSpacing > 0)
            {
                int diff = (int)(chamferEdge / pointSpacing);
                nMoveBackPoints += diff;
            }

            for (int i = 0; i < planePoints.Count; i++)
            {
                if (edgepoints[i] == null)
                {
                    continue;
                }

                var linepoints = planePoints[i];

                int j = linepoints.IndexOf(edgepoints[i].Point);
                if (j > nMoveBackPoints)
                {
                    edgepoints.RemoveAt(i);
                    edgepoints.Insert(i, new IndexedAsiPoint3D(j - nMoveBackPoints, linepoints[j - nMoveBackPoints]));
                }
            }
        }

        /// <summary>
        /// Turns the scan lines into a circle: optional prefilter, robust plane fit, halving and
        /// projecting the lines, a ball-contact edge search, a first circle used to delete interior
        /// points, a second edge search moved back by the chamfer, a sigma-clipped weighted circle
        /// fit, the optional shifting filter and the penetration correction. quality ends between 0
        /// and 100. A failure returns a circle with zero radius and normal, and several failures
        /// also put a message into e.Data.
        /// </summary>
        private AsiCircle FitRobustHole(ActionDataEventArgs e, List<List<AzElRangeQuality>> scandata, double nomRadius, double nomBallRadius, double chamferEdge, AsiPoint3D nomCenter, AsiUnitVector3D nomNormal,
            double requiredScanQuality, double allowedDeviationFromFitPlane, double pointSpacing, int numSphereIterations, int minimumPlaneFitPoints, double convergenceThreshold, double nbSigmaCircleFitRejection, double angleToNominalRejection, double radiusFactor, int pointsInThreshold, out double quality,
            bool enableShiftFilter, double shiftWallThreshold, double penetration, double wallWeightFactor, int wallShiftCount, double nonWallWeightFactor, int nonWallShiftCount)
        {
            ILog log = LogManager.GetLogger();
            log.DebugFormat("Begin FitRobustHole()");

            AsiCircle cir = new AsiCircle(new AsiPoint3D(), new AsiVector3D(0, 0, 0), 0);
            quality = 0;
            if (!PrefilterScanLines(scandata))
            {
                return cir;
            }
            AsiPlane fitPlane;
            if (FitRobustPlane(e, scandata, nomRadius, nomBallRadius, chamferEdge, nomCenter, nomNormal, requiredScanQuality, minimumPlaneFitPoints, angleToNominalRejection, out fitPlane))
            {

                List<List<AzElRangeQuality>> dividedscandata = DivideScanLines(scandata, requiredScanQuality);

                List<List<AsiPoint3D>> planePoints = ProjectedPlanePoints(dividedscandata, allowedDeviationFromFitPlane, fitPlane);
                planePoints = ProjectToLines(planePoints);

                AsiVector3D vec = new AsiVector3D(nomNormal.I, nomNormal.J, nomNormal.K);

                AsiPoint3D holeCenter;

                // The ball starts three ball radii along the nominal normal from the nominal
                // center, 4.8 for a radius of 1, so its nearest points on each half tend to be
                // those closest to the hole.
                holeCenter = nomCenter + vec * (nomBallRadius * 3);

                // get min distance, collect min distance points, statistics on points
                // do until # iterations, or convergence threshold between found center and last center
                List<IndexedAsiPoint3D> linepointsfound = FindEdges(numSphereIterations, planePoints, nomBallRadius, convergenceThreshold, ref holeCenter);

                // build AsiCircle from edge points
                AsiPoint3DCollection eptc = new AsiPoint3DCollection();
                for (int i = 0; i < linepointsfound.Count; i++)
                {
                    if (linepointsfound[i] != null)
                    {
                        eptc.Add(linepointsfound[i].Point);
                    }
                }
                AsiCircle tempcir = new AsiCircle();
                // The first circle only serves to find and delete interior points; if it fails no
                // message is recorded and the zero circle is returned.
                if (tempcir.LeastSquares(eptc))
                {
                    RemoveDueToInsideCircle(planePoints, tempcir);

                    // The search restarts from the same starting center so the second pass is not
                    // biased by the first.
                    holeCenter = nomCenter + vec * (nomBallRadius * 3);

                    linepointsfound = FindEdges(numSphereIterations, planePoints, nomBallRadius, convergenceThreshold, ref holeCenter);

                    RemoveDueToEdge(linepointsfound, planePoints, pointSpacing, chamferEdge);

                    eptc.Clear();
                    for (int i = 0; i < linepointsfound.Count; i++)
                    {
                        if (linepointsfound[i] != null)
                        {
                            eptc.Add(linepointsfound[i].Point);
                        }
                    }
                    // rebuild circle, with pts that are not too close together
                    if (tempcir.LeastSquares(eptc))
                    {
                        AsiStat statCirRad = new AsiStat();
                        // An edge point's radial residual is its distance from the circle's axis
                        // minus the radius.
                        var cirLine = new AsiLine(tempcir.Center, tempcir.Normal);
                        for (int i = 0; i < eptc.Count; i++)
                        {
                            statCirRad.AddValue(cirLine.Distance(eptc[i]) - tempcir.Radius);
                        }
                        List<double> weights = new List<double>();
                        // Points whose residual exceeds NbSigmaCircleFitRejection standard
                        // deviations get weight 0; with a deviation of 0.002 and the default 3,
                        // residuals beyond 0.006 are excluded. weights follows eptc's order, one
                        // entry per non-null edge point, which ShiftingCircleFit checks.
                        double statCirRadIgnoreLimit = statCirRad.StandardDeviation * nbSigmaCircleFitRejection;
                        for (int i = 0; i < eptc.Count; i++)
                        {
                            if (Math.Abs(cirLine.Distance(eptc[i]) - tempcir.Radius) > statCirRadIgnoreLimit)
                            {
                                weights.Add(0.0);
                            }
                            else
                            {
                                weights.Add(1.0);
                            }
                        }
                        if (tempcir.LeastSquares(eptc, null, null, weights))
                        {
                            if (enableShiftFilter)
                            {
                                // The shifting filter may scale these weights in place and returns
                                // its own best circle.
                                tempcir = ShiftingCircleFit(planePoints, linepointsfound, weights, tempcir, shiftWallThreshold, wallWeightFactor, wallShiftCount, nonWallWeightFactor, nonWallShiftCount);
                            }

                            ApplyBeamPenetration(ref tempcir, penetration);

                            statCirRad.Reset();
                            cirLine = new AsiLine(tempcir.Center, tempcir.Normal);
                            for (int i = 0; i < eptc.Count; i++)
                            {
                                statCirRad.AddValue(cirLine.Distance(eptc[i]) - tempcir.Radius);
                            }

                            int inPoints = 0;
                            for (int i = 0; i < planePoints.Count; i++)
                            {
                                for (int j = 0; j < planePoints[i].Count; j++)
                                {
                                    // Counts projected points within Radius * RadiusFactor of the
                                    // fitted center; with Radius 1 and factor 0.5 that radius is
                                    // 0.5.
                                    if (planePoints[i][j].Distance(tempcir.Center) < nomRadius * radiusFactor)
                                    {
                                        inPoints++;
                                    }
                                }
                            }

                            statCirRad.Reset();
                            cirLine = new AsiLine(tempcir.Center, tempcir.Normal);
                            for (int i = 0; i < eptc.Count; i++)
                            {
                                // Quality uses the residual deviation of the positively weighted
                                // edge points against the final circle.
                                if (weights[i] > 0.0)
                                {
                                    statCirRad.AddValue(cirLine.Distance(eptc[i]) - tempcir.Radius);
                                }
                            }

                            // Quality falls piecewise linearly with the deviation: 100 to 90 below
                            // 1e-5, 90 to 80 up to 1e-4, 80 to 50 up to 1e-3, 50 to 10 up to 0.1
                            // and 10 to 0 up to 10, staying 0 beyond. Example: a deviation of 5e-5
                            // gives 80 + 10 * (1 - 4e-5 / 9e-5), about 85.6.
                            if (inPoints < pointsInThreshold)
                            {
                                if (statCirRad.StandardDeviation < 0.00001)
                                {
                                    quality = 90.0 + 10.0 * (1.0 - (statCirRad.StandardDeviation - 0.0000) / (0.00001));
                                }
                                else if (statCirRad.StandardDeviation < 0.0001)
                                {
                                    quality = 80.0 + 10.0 * (1.0 - (statCirRad.StandardDeviation - 0.00001) / (0.0001 - 0.00001));
                                }
                                else if (statCirRad.StandardDeviation < 0.001)
                                {
                                    quality = 50.0 + 30.0 * (1.0 - (statCirRad.StandardDeviation - 0.0001) / (0.001 - 0.0001));
                                }
                                else if (statCirRad.StandardDeviation < 0.1)
                                {
                                    quality = 10.0 + 40.0 * (1.0 - (statCirRad.StandardDeviation - 0.001) / (0.1 - 0.001));
                                }
                                else if (statCirRad.StandardDeviation < 10.0)
                                {
                                    quality = 0.0 + 10.0 * (1.0 - (statCirRad.StandardDeviation - 0.1) / (10.0 - 0.1));
                                }

                                cir = tempcir;
                            }
                            else
                            {
                                e.Data = new ActionData("", ClrError.ROBUST_METHOD_FAILED, Resources.RobustHoleError1);
                            }
                        }
                        else
                        {
                            e.Data = new ActionData("", ClrError.ROBUST_METHOD_FAILED, Resources.RobustHoleError2);
                        }
                    }
                    else
                    {
                        e.Data = new ActionData("", ClrError.ROBUST_METHOD_FAILED, Resources.RobustHoleError3);
                    }
                }
            }

            log.DebugFormat("End FitRobustHole()");

            return cir;
        }

        /// <summary>
        /// Optional, registry-enabled step that thins each scan line in place, so the lists passed
        /// in are changed for the rest of the fit and for the RobustHole log written afterward. The
        /// filtered lines are also logged to a separate HolePlaneFiltered file in the import
        /// layout. An exception is reported through MError.Dismiss and returns false, which makes
        /// FitRobustHole give up.
        /// </summary>
        private bool PrefilterScanLines(List<List<AzElRangeQuality>> scanData)
        {
            try
            {
                if (!LRRegistry.GetRegValueBool("RobustHoleActionPrefilterLines", false))
                {
                    return true; // prefiltering is not enabled
                }
            
                ILog log = LogManager.GetLogger("RobustHoleAction");
              
                int scanLineNumber = 0;
                foreach (var scanLine in scanData)
                {
                    StringBuilder sbLog = new StringBuilder();
                    sbLog.AppendFormat("Prefilter Hole Scan Line {0}:\r\n", scanLineNumber++);

                    StringBuilder sbActionLog = new StringBuilder();
                    PrefilterScanLine(scanLine, sbActionLog);

                    log.DebugFormat(sbLog.ToString());
                    sbLog.Append(sbActionLog.ToString());
                }

                string logFile = Path.Combine(LRLogFiles.MeasurementsLogFolder(_controller != null ? _controller.Session.HostName : "Disconnected"), "HolePlaneFiltered" + _logFileUniqueSuffix + ".txt");
                TimeSpan totalts = new TimeSpan();
                TimeSpan calcts = new TimeSpan();
                writeLog(logFile, scanData, null, totalts, calcts);
            }
            catch (Exception e)
            {
                MError.Dismiss("Error pre-filtering scan lines", e);
                return false;
            }

            return true; // success
        }

        /// <summary>
        /// Fits a straight line in azimuth-elevation space to the middle third of the line's points
        /// and keeps only points whose distance to it is below the mean plus four standard
        /// deviations of the middle third's distances. Lines with fewer than six points, or whose
        /// line fit fails, are left unchanged. The kept points replace the list's contents in the
        /// same order.
        /// </summary>
        private void PrefilterScanLine(List<AzElRangeQuality> scanLine, StringBuilder sbLog)
        {
            AsiStat allDistances = new AsiStat();
            AsiStat pointsUsed = new AsiStat();
            AsiStat pointsIgnored = new AsiStat();
            //prefilter step 1
            AsiLine temp = new AsiLine();
            AsiPoint3DCollection pc = new AsiPoint3DCollection();
            int nPoints = scanLine.Count;
            if (nPoints < 6)
                return;
            // For 9 points the middle third is indices 3 through 6, four points.
            for (int j = nPoints / 3; j <= nPoints * 2 / 3; j++)
            {
                pc.Add(new AsiPoint3D(scanLine[j].Az, scanLine[j].El, 0));
            }
            if (!temp.LeastSquares(pc))
            {
                return;
            }

            AsiStat statMiddleThirdDistance = new AsiStat();
            foreach (AsiPoint3D pt in pc)
            {
                statMiddleThirdDistance.AddValue(temp.Distance(pt));
            }
            double epsilon = statMiddleThirdDistance.Mean + 4.0 * statMiddleThirdDistance.StandardDeviation;
            sbLog.AppendFormat("  DistanceMiddleThird: n:{0}, mean:{1}, max:{2}, min:{3}, std:{4}\r\n", statMiddleThirdDistance.Count, statMiddleThirdDistance.Mean, statMiddleThirdDistance.Max, statMiddleThirdDistance.Min, statMiddleThirdDistance.StandardDeviation);
            sbLog.AppendFormat("  epsilon: {0}+4*{1}={2}\r\n", statMiddleThirdDistance.Mean, statMiddleThirdDistance.StandardDeviation, epsilon);

            List<AzElRangeQuality> kept = new List<AzElRangeQuality>();
            foreach (var point in scanLine)
            {
                AsiPoint3D pt = new AsiPoint3D(point.Az, point.El, 0.0);
                double distDistance = temp.Distance(pt);
                allDistances.AddValue(distDistance);
                if (distDistance < epsilon)
                {
                    pointsUsed.AddValue(distDistance);
                    kept.Add(point);
                }
                else
                {
                    // debug, log points that are ignored:
                    pointsIgnored.AddValue(distDistance);
                }
            }
            int originalcount = scanLine.Count;
            scanLine.Clear();
            scanLine.AddRange(kept);

            sbLog.AppendFormat("  Distance: n:{0}, mean:{1}, max:{2}, min:{3}, std:{4}\r\n", allDistances.Count, allDistances.Mean, allDistances.Max, allDistances.Min, allDistances.StandardDeviation);
            sbLog.AppendFormat("  DistanceIn: n:{0}, mean:{1}, max:{2}, min:{3}, std:{4}\r\n", pointsUsed.Count, pointsUsed.Mean, pointsUsed.Max, pointsUsed.Min, pointsUsed.StandardDeviation);
            sbLog.AppendFormat("  DistanceOut: n:{0}, mean:{1}, max:{2}, min:{3}, std:{4}\r\n", pointsIgnored.Count, pointsIgnored.Mean, pointsIgnored.Max, pointsIgnored.Min, pointsIgnored.StandardDeviation);
            sbLog.AppendFormat("  Prefiltered {0} points to {1} points.", originalcount, scanLine.Count);
        }

        /// <summary>
        /// Refits the circle after shifting edge points back along their halves, keeping the fit
        /// whose mean radial residual is closest to zero. Edge points within ShiftWallThreshold of
        /// the largest angle from a reference direction are wall points: their weights are scaled
        /// by WallWeightFactor and they shift by up to WallShiftCount points, while the others are
        /// scaled by NonWallWeightFactor and shift by up to NonWallShiftCount. The weights list is
        /// changed in place.
        /// </summary>
        private AsiCircle ShiftingCircleFit(List<List<AsiPoint3D>> planePoints, List<IndexedAsiPoint3D> edgePoints, List<double> weights, AsiCircle initialCircle, double shiftWallThreshold, double wallWeightFactor, int wallShiftCount, double nonWallWeightFactor, int nonWallShiftCount)
        {
            if (wallShiftCount < 1 && nonWallShiftCount < 1)
            {
                return initialCircle;
            }

            int edgePtsFound = 0;
            foreach (IndexedAsiPoint3D ptf in edgePoints)
            {
                if (ptf != null)
                {
                    edgePtsFound++;
                }
            }

            // Weights must match the non-null edge points one to one; otherwise, as when both
            // shift counts are below one, the input circle is returned unchanged.
            if (weights.Count != edgePtsFound)
            {
                return initialCircle;
            }

            AsiVector3D temp = new AsiVector3D(new AsiPoint3D(), initialCircle.Center);
            AsiVector3D referenceNormal = temp.Cross(initialCircle.Normal);
            // Crossing the center vector with the normal and then with the normal again yields,
            // after negation and scaling, the part of the origin-to-center direction lying in the
            // circle's plane, with length equal to the radius; edge-point angles are measured from
            // it.
            referenceNormal = referenceNormal.Cross(initialCircle.Normal).Unitize() * -initialCircle.Radius;

            List<double> angles = new List<double>();
            double maxAngle = double.MinValue;
            foreach (IndexedAsiPoint3D edgept in edgePoints)
            {
                if (edgept != null)
                {
                    double angTo = referenceNormal.AngleBetween(new AsiVector3D(initialCircle.Center, edgept.Point));
                    angles.Add(angTo);

                    if (angTo > maxAngle)
                    {
                        maxAngle = angTo;
                    }
                }
            }

            int k = 0;
            List<int> wallpoints = new List<int>();
            for (int i = 0; i < edgePoints.Count; ++i)
            {
                if (edgePoints[i] != null)
                {
                    double ang = angles[k];
                    // Example: with the default band of PI / 2 and a largest angle of 3.0 rad,
                    // points with angles strictly above about 1.43 are wall points.
                    if (ang < maxAngle + shiftWallThreshold && ang > maxAngle - shiftWallThreshold)
                    {
                        weights[k] *= wallWeightFactor;
                        wallpoints.Add(i);
                    }
                    else
                    {
                        weights[k] *= nonWallWeightFactor;
                    }
                    k++;
                }
            }

            AsiStat stat = new AsiStat();
            AsiCircle bestFitCircle = new AsiCircle();
            double meanOrdinates = double.MaxValue;
            // With NonWallShiftCount below one the outer loop is forced to run once, with i = 0,
            // by raising the count to 1 and dropping it to 0 inside the first pass.
            bool noNonWallShift = nonWallShiftCount < 1;
            if (noNonWallShift)
            {
                nonWallShiftCount = 1;
            }
            for (int i = 0; i < nonWallShiftCount; i++)
            {
                if (noNonWallShift)
                {
                    nonWallShiftCount = 0;
                }

                for (int j = 0; j < Math.Max(1, wallShiftCount); j++)
                {
                    AsiPoint3DCollection shiftedProjectedPoints = new AsiPoint3DCollection();
                    for (int k2 = 0; k2 < edgePoints.Count; ++k2)
                    {
                        if (edgePoints[k2] != null)
                        {
                            // A point is used only when its index is at least both shift amounts;
                            // wall points move back j places and the others i, so an edge at index
                            // 5 with j = 2 takes the point at index 3.
                            if (edgePoints[k2].Index >= i && edgePoints[k2].Index >= j)
                            {
                                if (wallpoints.Contains(k2))
                                {
                                    shiftedProjectedPoints.Add(planePoints[k2][edgePoints[k2].Index - j]);
                                }
                                else
                                {
                                    shiftedProjectedPoints.Add(planePoints[k2][edgePoints[k2].Index - i]);
                                }
                            }
                        }
                    }
                    // If any point was skipped the count no longer matches the weights, and the
                    // remaining, larger wall shifts for this i are abandoned.
                    if (weights.Count != shiftedProjectedPoints.Count)
                    {
                        break;
                    }
                    AsiCircle circle = new AsiCircle();
                    if (circle.LeastSquares(shiftedProjectedPoints, null, null, weights))
                    {
                        stat.Reset();
                        AsiLine line = new AsiLine(circle.Center, circle.Normal);
                        for (int k2 = 0; k2 < shiftedProjectedPoints.Count; ++k2)
                        {
                            if (weights[k2] > 0.0)
                            {
                                double dist = line.Distance(shiftedProjectedPoints[k2]) - circle.Radius;
                                stat.AddValue(dist);
                            }
                        }

                        // The fit with the smallest absolute mean residual over positive-weight
                        // points wins, and a copy of it is kept.
                        if (Math.Abs(stat.Mean) < meanOrdinates)
                        {
                            meanOrdinates = Math.Abs(stat.Mean);
                            bestFitCircle = circle.Clone() as AsiCircle;
                        }
                    }
                }
            }

            return bestFitCircle;
        }

        /// <summary>
        /// Moves the center by the penetration distance along the unit normal toward the origin
        /// side: when the normal points back toward the origin the center moves along it, otherwise
        /// against it, so either way it moves toward the origin. A zero penetration leaves the
        /// circle unchanged.
        /// </summary>
        private static void ApplyBeamPenetration(ref AsiCircle circle, double penetration)
        {
            AsiPoint3D origin = new AsiPoint3D();
            AsiVector3D vecHoleFromOrig = new AsiVector3D(origin, circle.Center);

            if (circle.Normal.Dot(vecHoleFromOrig) < 0)
            {
                circle.Center += circle.Normal.Unitize() * penetration;
            }
            else
            {
                circle.Center -= circle.Normal.Unitize() * penetration;
            }
        }
        #endregion
    }
}
