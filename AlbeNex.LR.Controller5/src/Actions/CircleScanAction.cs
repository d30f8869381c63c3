/*
 * Measures a circular hole edge through an IClrController and reports a fitted cylinder edge with
 * a quality score. Execute subscribes to OnStop, then either calls FindHole or goes straight to
 * ScanHole. FindHole measures eight surface points on a ring and fits a plane to them; its
 * group-done handler then calls ScanHole with a refined center and normal. ScanHole queues a grid
 * of scan lines. Scan data collects in _actionPoints under the index _onScan, which OnScanDone
 * advances. The scan group-done handler thins, orders and filters the points, calls
 * CalculateCircleEdge and fires the final result. _tid links every group to its done event, and
 * every finishing path removes the handlers that are still subscribed.
 */
using System;
using System.Collections;
using System.IO;
using System.ComponentModel;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Controller5.Actions
{
	/// <summary>
	/// A scan action that is set up through its properties or SetParameters and then run by
	/// Execute. It reports progress and the final result through FireEventProgress and
	/// FireEventDone.
	/// </summary>
	class CircleScanAction	: Action, ICircleScanAction, IPointConverter, IVectorConverter
	{
		/// <summary>
		/// Transaction id of the group in progress, taken from StartGroup, ScanLine or EndGroup. A
		/// positive value is matched against e.TransID, zero means no group is pending, and a
		/// negative value is a ClrError code.
		/// </summary>
		private int _tid = 0;
		private string _sLabel = "CircleScan";
		/// <summary>
		/// Design circle center, normal (defaults to +Z) and radius, in internal units once
		/// SetParameters has converted them.
		/// </summary>
		private double _rX = 0.0, _rY = 0.0, _rZ = 0.0;
		private double _rI = 0.0, _rJ = 0.0, _rK = 1.0;
		private double _rR = 1.0;
		/// <summary>
		/// CalculateCircleEdge keeps a point only when the dot product of its direction and the
		/// center direction is below this value.
		/// </summary>
		private double _rAngleCompare = 0.0;	// angle between point normal and radical line normal
		/// <summary>
		/// Widens both the FindHole ring and the half-width of the scan grid in CalcScanLines.
		/// </summary>
		private double _rOuterCoverage = 0.0;	// extra coverage of points outside the outer probe diameter
		private double _rRequiredQuality = 30.0;
		/// <summary>
		/// Lower bound for the spacing sent to the scanner. It also sets maxScan for the neighbour
		/// test and the number of inner offset lines.
		/// </summary>
		private double _rPointSpacing = 0.01;
		private double _rAllowedDepth = 1.0;	// Max depth of the hole
		private double _rChamferEdge = 0.0;    // Anything this close to the edge should be considered chamfer... can subtitute for rounding for no chamfer test if set very low
		private int _nStacking = 1;
		private int _nLineCount = 10;
		private int _nDecimation = 96;
		private bool _bDoppler = true;
		private bool _bHoleSearch = false;
		private IClrController _controller = null;

		/// <summary>
		/// One point list per queued scan line, created in ScanHole and filled by
		/// controller_OnMeasuredUserScan at index _onScan.
		/// </summary>
		MList<AzElRangeQuality>[] _actionPoints;
		/// <summary>
		/// These flags record which set of handlers is subscribed, so that controller_OnStop
		/// removes only those.
		/// </summary>
		bool _scanningHole = false;

		/// <summary>
		/// Index of the scan line now receiving data. Each OnScanDone moves it to the next list.
		/// </summary>
		int _onScan = 0;
		private bool _findHole = false;
		/// <summary>
		/// Cartesian points from the FindHole ring, used for the plane fit.
		/// </summary>
		private AsiPoint3DCollection _findHolePoints;
		/// <summary>
		/// True when the FindHole plane fit succeeded. CalculateCircleEdge then moves the center
		/// using points inside the hole.
		/// </summary>
		private bool _updateCenter = false;
		/// <summary>
		/// Circle the scan was built around, used as the seed for the edge fit and written to the
		/// log header.
		/// </summary>
		private AsiCircle _guess;

		/// <summary>
		/// Spacing actually sent to the scanner. Consecutive points closer than half of it are
		/// merged as duplicates.
		/// </summary>
		double _usedPointSpacing = 0.0;
		double _rReflectionNoiseFloor = 0.0;
		/// <summary>
		/// Number of consecutive _actionPoints lists that make up one grid row: the main line plus
		/// its inner offset lines.
		/// </summary>
		private int _nbScansPerLine = 1;

		private static readonly ILog log = LogManager.GetLogger("CallLog.CircleScanAction.0");

		public CircleScanAction()
		{
		}

		[Category("Parameters"),
		Description("The required quality for returned points")]
		public double RequiredQuality
		{
			get
			{
				return _rRequiredQuality;
			}
			set
			{
				_rRequiredQuality = value;
			}
		}

		[Category("Parameters"),
			Description("The name for the results")]
		public string Label
		{
			get
			{
				return _sLabel;
			}
			set
			{
				_sLabel = value;
			}
		}

		[Category("Circle Location"),
			TypeConverter(typeof(Point3DConverter)),
			Description("The X position")]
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

		[Category("Circle Location"),
			TypeConverter(typeof(Point3DConverter)),
			Description("The Y position")]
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

		[Category("Circle Location"),
			TypeConverter(typeof(Point3DConverter)),
			Description("The Z position")]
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

		[Category("Circle Orientation"),
			TypeConverter(typeof(Point3DConverter)),
			Description("The normal vector in X direction")]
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

		[Category("Circle Orientation"),
			TypeConverter(typeof(Point3DConverter)),
			Description("The normal vector in Y direction")]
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

		[Category("Circle Orientation"),
			TypeConverter(typeof(Point3DConverter)),
			Description("The normal vector in Z direction")]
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

		[Category("Circle Parameters"),
			TypeConverter(typeof(LinearConverter)),
			Description("The design radius of the circle")]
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

		[Category("Parameters"),
			TypeConverter(typeof(AngleConverter)),
			Description("The angular point spacing requested")]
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

		[Category("Parameters"),
			TypeConverter(typeof(LinearConverter)),
			Description("The cosine of the angle to compare for surface normal rejection")]
		public double AngleCompare
		{
			get
			{
				return _rAngleCompare;
			}
			set
			{
				_rAngleCompare = value;
			}
		}

		[Category("Parameters"),
			TypeConverter(typeof(LinearConverter)),
			Description("The distance on outside of the circle to scan")]
		public double OuterCoverage
		{
			get
			{
				return _rOuterCoverage;
			}
			set
			{
				_rOuterCoverage = value;
			}
		}

		[Category("Parameters"),
			Description("The line count")]
		public int LineCount
		{
			get
			{
				return _nLineCount;
			}
			set
			{
				_nLineCount = value;
			}
		}

		[Category("Parameters"),
			Description("The stacking value")]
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

		[Category("Parameters"),
			Description("The decimation value")]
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

		[Category("Parameters"),
			TypeConverter(typeof(System.ComponentModel.BooleanConverter)),
			Description("Whether or not to use doppler during the scan")]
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

		[Category("Parameters"),
			TypeConverter(typeof(LinearConverter)),
			Description("The maximum depth the hole can be, points computed deeper are considered not on the feature")]
		public double AllowedDepth
		{
			get
			{
				return _rAllowedDepth;
			}
			set
			{
				_rAllowedDepth = value;
			}
		}

		[Category("Parameters"),
			TypeConverter(typeof(LinearConverter)),
			Description("The points in the vicinity of the edge to be consider as part of a chamfer and are not considered on the feature")]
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

		[Category("Parameters"),
			TypeConverter(typeof(System.ComponentModel.BooleanConverter)),
			Description("Whether or not to search for the hole before scanning")]
		public bool HoleSearch
		{
			get
			{
				return _bHoleSearch;
			}
			set
			{
				_bHoleSearch = value;
			}
		}

		[Category("Parameters"),
			Description("The noise floor value used to determine reflections")]
		public double ReflectionNoiseFloor
		{
			get
			{
				return _rReflectionNoiseFloor;
			}
			set
			{
				_rReflectionNoiseFloor = value;
			}
		}

		/// <summary>
		/// Flags are reset so that a stop arriving now removes only the handlers this run adds.
		/// OnStop stays subscribed until a finishing path removes it.
		/// </summary>
		public override void Execute(IClrController controller)
		{
			_scanningHole = false;
			_findHole = false;

			_controller = controller;
			_controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);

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
		/// Queues eight MeasureSurface calls in one group, at 45-degree steps around a ring of
		/// radius R plus the outer coverage in the design plane. Results arrive through
		/// _controller_OnMeasuredSurface. If StartGroup or EndGroup returns an error, every handler
		/// is removed and an error result with no points is fired.
		/// </summary>
		void FindHole()
		{
			_findHole = true;

			_findHolePoints = new AsiPoint3DCollection();

			_controller.OnMeasuredSurface += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
			_controller.OnGroupDone += new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);
			_tid = _controller.StartGroup();
			if (_tid > 0)
			{
				// Measure a ring of eight points at the design radius plus the outer coverage.
				AsiVector3D n = new AsiVector3D(_rI, _rJ, _rK);
				n.UnitizeThis();
				// p and v = n × p give two unit axes in the circle plane, so every ring point lies
				// in that plane.
				AsiVector3D p = n.PerpendicularVector();
				p.UnitizeThis();
				AsiVector3D v = n.Cross(p);
				v.UnitizeThis();

				AsiPoint3D center = new AsiPoint3D(_rX, _rY, _rZ);
				// The diagonal points use cos 45° on each axis. With R 1 and coverage 0.5, dComp
				// is about 1.0607, so those points also lie 1.5 from the center.
				double dComp = (_rOuterCoverage + _rR) * 0.7071067811865476;

				AsiPoint3D point1 = center + (p * dComp) + (v * dComp);
				AsiPoint3D point2 = center + (p * (_rOuterCoverage + _rR));
				AsiPoint3D point3 = center + (p * dComp) - (v * dComp);

				AsiPoint3D point4 = center + (v * -(_rOuterCoverage + _rR));

				AsiPoint3D point5 = center - (p * dComp) - (v * dComp);

				AsiPoint3D point6 = center + (p * -(_rOuterCoverage + _rR));

				AsiPoint3D point7 = center - (p * dComp) + (v * dComp);

				AsiPoint3D point8 = center + (v * (_rOuterCoverage + _rR));

				AzElRange point = new AzElRange(point1);
				_controller.SetPosition(point.Range, point.Az, point.El);
				_controller.MeasureSurface();

				point = new AzElRange(point2);
				_controller.SetPosition(point.Range, point.Az, point.El);
				_controller.MeasureSurface();

				point = new AzElRange(point3);
				_controller.SetPosition(point.Range, point.Az, point.El);
				_controller.MeasureSurface();

				point = new AzElRange(point4);
				_controller.SetPosition(point.Range, point.Az, point.El);
				_controller.MeasureSurface();

				point = new AzElRange(point5);
				_controller.SetPosition(point.Range, point.Az, point.El);
				_controller.MeasureSurface();

				point = new AzElRange(point6);
				_controller.SetPosition(point.Range, point.Az, point.El);
				_controller.MeasureSurface();

				point = new AzElRange(point7);
				_controller.SetPosition(point.Range, point.Az, point.El);
				_controller.MeasureSurface();

				point = new AzElRange(point8);
				_controller.SetPosition(point.Range, point.Az, point.El);
				_controller.MeasureSurface();

				_tid = _controller.EndGroup();
			}
			if (_tid < 0)
			{
				_controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
				_controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);
				_controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
				_findHole = false;
				// A negative transaction id is the error code itself.
				ClrError err = (ClrError)_tid;
				ScanActionData result = new ScanActionData(Label, 0, new MList<AzElRangeQuality>(), err, ErrorLookup.ErrorToString(err));
				FireEventDone(result);
			}

		}

		/// <summary>
		/// Runs only for this action's own group. With three or more measured points it fits a
		/// least-squares plane, projects the design center onto it and takes the plane normal.
		/// Otherwise it keeps the design values with updateCenter false. In both cases it then
		/// starts the scan phase, with OnStop still subscribed.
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
				double cx = _rX;
				double cy = _rY;
				double cz = _rZ;
				double ci = _rI;
				double cj = _rJ;
				double ck = _rK;
				bool updateCenter = false;
				if (_findHolePoints.Count > 2)
				{
					AsiPlane p = AsiPlane.LSQ(_findHolePoints);
					if (p != null)
					{
						// The fitted normal is flipped to agree with the design normal, so that
						// later depth tests keep the same sign.
						if (p.Vector.Dot(new AsiVector3D(ci, cj, ck)) < 0.0)
						{
							p.Vector.IJK(-p.Vector.I, -p.Vector.J, -p.Vector.K);
						}
						AsiPoint3D projected = p.Project(new AsiPoint3D(cx, cy, cz));

						cx = projected.X;
						cy = projected.Y;
						cz = projected.Z;
						ci = p.Vector.I;
						cj = p.Vector.J;
						ck = p.Vector.K;

						updateCenter = true;
					}
				}

				ScanHole(updateCenter, cx, cy, cz, ci, cj, ck);
			}
		}

		/// <summary>
		/// Failed or empty transactions are skipped. The first az/el/range of each measurement
		/// becomes a Cartesian ring point.
		/// </summary>
		void _controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{
			if (e.Success == false || e.Txn == null)
			{
				return;
			}
			AsiPoint3D p = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1).ToAsiPoint3D();
			_findHolePoints.Add(p);
		}

		/// <summary>
		/// Subscribes the scan handlers, builds the guess circle and queues one ScanLine per
		/// computed line, each with its own empty point list. Queueing stops at the first
		/// non-positive id.
		/// </summary>
		private void ScanHole(bool updateCenter, double x, double y, double z, double i, double j, double k)
		{
			_scanningHole = true;
			_updateCenter = updateCenter;

			_controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
			_controller.OnGroupDone += new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
			_controller.OnScanDone += new EventHandler<ClrEventArgs>(_controller_OnScanDone);
			_tid = _controller.StartGroup();
			if (_tid > 0)
			{
				_guess = new AsiCircle(new AsiPoint3D(x, y, z), new AsiVector3D(i, j, k), _rR);
				MList<UserScanLine> lines = CalcScanLines(x, y, z, i, j, k);
				_actionPoints = new MList<AzElRangeQuality>[lines.Count];
				_onScan = 0;
				for (int n = 0; n < lines.Count; n++)
				{
					_actionPoints[n] = new MList<AzElRangeQuality>();
					UserScanLine sline = lines[n];
					_tid = _controller.ScanLine(sline.ConvertTo(false));
					if (_tid <= 0)
					{
						break;
					}
				}
				// EndGroup is called even after a break, so the group is always closed. Its id
				// replaces _tid only when no ScanLine error was recorded, which keeps the first
				// error code.
				int endTid = _controller.EndGroup();
				if (_tid >= 0)
				{
					_tid = endTid;
				}
			}
			if (_tid < 0)
			{
				_controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
				_controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
				_controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
				_controller.OnScanDone -= new EventHandler<ClrEventArgs>(_controller_OnScanDone);
				_scanningHole = false;
				ClrError err = (ClrError)_tid;
				ScanActionData result = new ScanActionData(Label, 0, new MList<AzElRangeQuality>(), err, ErrorLookup.ErrorToString(err));
				FireEventDone(result);
			}

		}

		/// <summary>
		/// Points from later data events go into the next line's list.
		/// </summary>
		void _controller_OnScanDone(object sender, ClrEventArgs e)
		{
			_onScan++;
		}

		/// <summary>
		/// Removes whichever handler set is active, then reports an empty circle and no points,
		/// carrying the stop event's error.
		/// </summary>
		void controller_OnStop(object sender, ClrEventArgs e)
		{
			if (_controller != null)
			{
				_controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
				if (_scanningHole == true)
				{
					_controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
					_controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
					_controller.OnScanDone -= new EventHandler<ClrEventArgs>(_controller_OnScanDone);
					_scanningHole = false;
				}
				if (_findHole)
				{
					_controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
					_controller.OnGroupDone -= new EventHandler<ClrEventArgs>(_controllerFindHole_OnGroupDone);
					_findHole = false;
				}
			}
			_tid = 0;
			CircleScanActionData result = new CircleScanActionData(Label, new AsiCylinderEdge(new AsiCircle(), _rAllowedDepth, _rChamferEdge), 0.0, new MList<AzElRangeQuality>(), e.Error.ErrorCode, e.Error.ErrorString);
			FireEventDone(result);
		}

		/// <summary>
		/// Only points with quality strictly above _rRequiredQuality are kept. Each one is stored
		/// under the current line and also sent out as progress.
		/// </summary>
		void controller_OnMeasuredUserScan(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
		{
			if (e.Success == false || e.Txn == null || e.Txn.ScanData == null)
			{
				return;
			}
			MList<AzElRangeQuality> thePoints = new MList<AzElRangeQuality>();
			foreach (AzElRangeVectorQuality point in e.Txn.ScanData)
			{
				if (point.Quality > _rRequiredQuality)
				{
					AzElRangeQuality p = new AzElRangeQuality(point.Point, point.Quality);
					_actionPoints[_onScan].Add(p);
					thePoints.Add(p);
				}
			}
			ScanActionData progress = new ScanActionData(Label, 0, thePoints, e.Error.ErrorCode, e.Error.ErrorString);
			FireEventProgress(progress);
		}

		/// <summary>
		/// Pairs a point with a scalar position along its scan direction. It also acts as the
		/// IComparer that orders pairs by ascending Distance.
		/// </summary>
		class SortPoint : IComparer
		{
			public AzElRangeQuality Point;
			public double Distance;

			int IComparer.Compare(Object x, Object y)
			{
				SortPoint xP = x as SortPoint;
				SortPoint yP = y as SortPoint;

				if (xP.Distance < yP.Distance)
				{
					return -1;
				}
				else
					if (xP.Distance > yP.Distance)
					{
						return 1;
					}
					else
					{
						return 0;
					}
			}
		}

		/// <summary>
		/// Fits an edge to the points in two passes: a least-squares fit on the accepted points,
		/// then a rejection pass, then a refit on the survivors. The survivors are written to
		/// strFileName and returned in filteredThePoints. The final sigma is mapped to a 0–100
		/// quality, which is forced to 0 when the refit fails. The return value is the refit's
		/// solved flag.
		/// </summary>
		public static bool CalculateCircleEdge(string strFileName, MList<AzElRangeQuality> thePoints, AsiCircle guess, double allowedDepth, double chamferEdge, double angleCompare, bool updateCenter, out AsiCylinderEdge resultCircle, out double quality, out MList<AzElRangeQuality> filteredThePoints)
		{
			AsiCylinderEdge edge = new AsiCylinderEdge(guess, allowedDepth, 0.0);
			AsiPoint3DCollection spoints = new AsiPoint3DCollection();
			for (int done = 0; done < thePoints.Count; done++)
			{
				spoints.Add(thePoints[done].ToAsiPoint3D());
			}
			AsiPoint3DCollection points = spoints;
			// The normal is oriented to point away from the origin, so a positive dot product
			// means the point lies beyond the center. Points at depth above 0.001 and up to twice
			// allowedDepth are treated as inside the hole; with allowedDepth 1 that band is
			// (0.001, 2]. Shallower points are kept, and deeper ones are dropped.
			if (updateCenter)
			{
				points = new AsiPoint3DCollection();
				AsiVector3D V1 = new AsiVector3D(new AsiPoint3D(), guess.Center);
				AsiVector3D Vguess = new AsiVector3D(guess.Normal.I, guess.Normal.J, guess.Normal.K);
				if (V1.Dot(Vguess) < 0.0)
				{
					Vguess.IJK(-Vguess.I, -Vguess.J, -Vguess.K);
				}
				Vguess.UnitizeThis();
				AsiPoint3DCollection reflectPoints = new AsiPoint3DCollection();
				foreach (AsiPoint3D p in spoints)
				{
					AsiVector3D diff = new AsiVector3D(guess.Center, p);
					double dotted = diff.Dot(Vguess);
					if (dotted > 0.001 && dotted <= allowedDepth * 2.0)
					{
						reflectPoints.Add(p);
						points.Add(p);
					}
					else
						if (dotted <= 0.001)
						{
							points.Add(p);
						}
				}

				if (reflectPoints.Count > 0)
				{
					// The point LSQ gives from the in-hole points is projected onto the guessed
					// plane, so only the center's position within the plane moves.
					AsiPoint3D Cprime = AsiPoint3D.LSQ(reflectPoints);
					AsiPlane pln = new AsiPlane(guess.Center, guess.Normal);
					AsiPoint3D proj = pln.Project(Cprime);

					edge.Center.XYZ(proj.X, proj.Y, proj.Z);
				}
			}
			AsiStat stats = new AsiStat();
			AsiVectorN output = new AsiVectorN();
			if (log.IsWarnEnabled) log.WarnFormat("CircleScanAction::Solve Input {0} {1} {2} {3} {4} {5} {6} {7} {8}", edge.Center.X, edge.Center.Y, edge.Center.Z, edge.Normal.I, edge.Normal.J, edge.Normal.K, edge.Radius, edge.AllowedDepth, edge.ChamferEdge);

			bool bSolved = edge.LeastSquares(points, stats, output);

			// apply edge rejection here.  Chamfer, reject points still on surface
			System.IO.StreamWriter file = new System.IO.StreamWriter(strFileName, false, System.Text.Encoding.ASCII);
			// The rejection pass measures each original point against the fitted plane, circle and
			// axis line. points is cleared and refilled with the survivors for the second fit.
			AsiPlane cPlane = new AsiPlane(edge.Center, edge.Normal);
			AsiCircle cCircle = new AsiCircle(edge.Center, edge.Normal, edge.Radius);
			AsiLine cLine = new AsiLine(edge.Center, edge.Normal);
			points.Clear();
			double dotFactor = 0.75;
			AsiVector3D thetaHat = new AsiVector3D(new AsiPoint3D(), edge.Center);
			thetaHat.UnitizeThis();
			filteredThePoints = new MList<AzElRangeQuality>();
			for (int done = 0; done < spoints.Count; done++)
			{
				double p = cPlane.Distance(spoints[done]);
				double Ce = cCircle.Distance(spoints[done]);
				double l = cLine.Distance(spoints[done]);
				// A point is rejected when it is within chamferEdge of the circle, deeper than
				// allowedDepth, or nearer the axis than 0.75 R. With R 1, anything within 0.75 of
				// the axis goes.
				if (Ce < chamferEdge || p > allowedDepth || l <= edge.Radius * dotFactor)
				{
					continue;
				}
				// A point nearer the wall than the plane takes its direction toward the axis.
				// Otherwise it takes the plane normal. It is kept only when that direction's dot
				// product with the origin-to-center direction is below angleCompare.
				double lMinusRadius = Math.Abs(l - edge.Radius);
				AsiVector3D lhat = null;
				if (lMinusRadius < p)
				{
					AsiPoint3D lProject = cLine.Project(spoints[done]);
					lhat = new AsiVector3D(spoints[done], lProject);
				}
				else
				{
					lhat = new AsiVector3D(cPlane.Vector);
				}
				lhat.UnitizeThis();
				if (lhat.Dot(thetaHat) < angleCompare)
				{
					// spoints was built in the same order as thePoints, so index done matches in
					// both. Each line is written as quality, X, Y, Z.
					file.WriteLine("{3},{0},{1},{2}", spoints[done].X, spoints[done].Y, spoints[done].Z, (int)thePoints[done].Quality);
					points.Add(spoints[done]);
					filteredThePoints.Add(thePoints[done]);
				}
			}
			file.Close();
			// Redo it and get information written
			bSolved = edge.LeastSquares(points, stats, output);

			// get our quality back
			quality = 0.0;
			// Sigma is mapped through linear bands that join at their edges: 90 at 1e-5, 80 at
			// 1e-4, 50 at 1e-3, 10 at 0.1 and 0 at 10 and above. For example, sigma 5e-5 gives 80
			// + (1 − 0.444) × 10 ≈ 85.6.
			double sigma = stats.StandardDeviation;
			if (sigma < 0.00001)
			{
				quality = 90.0 + (1.0 - (sigma - 0.0) / 0.00001) * 10.0;
			}
			else
				if (sigma < 0.0001)
				{
					quality = 80.0 + (1.0 - (sigma - 0.00001) / 0.00009) * 10.0;
				}
				else
					if (sigma < 0.001)
					{
						quality = 50.0 + (1.0 - (sigma - 0.0001) / 0.0009) * 30.0;
					}
					else
						if (sigma < 0.1)
						{
							quality = 10.0 + (1.0 - (sigma - 0.001) / 0.099) * 40.0;
						}
						else
							if (sigma < 10.0)
							{
								quality = 0.0 + (1.0 - (sigma - 0.1) / 9.9) * 10.0;
							}

			if (bSolved == false)
			{
				quality = 0.0;
			}
			resultCircle = edge;
			return bSolved;
		}

		/// <summary>
		/// Handles the end of this action's scan group. It removes all handlers and writes a
		/// timestamped log in the working directory, starting with a header of the guess and
		/// parameters. It then merges near-duplicate points, orders them by row, keeps only
		/// continuous interior points, fits the edge and fires the final result.
		/// </summary>
		private void controllerScan_OnGroupDone(object sender, ClrEventArgs e)
		{
			if (_tid == e.TransID)
			{
				_tid = 0;
				if (_controller != null)
				{
					_controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
					_controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controllerScan_OnGroupDone);
					_controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
					_controller.OnScanDone -= new EventHandler<ClrEventArgs>(_controller_OnScanDone);
					_scanningHole = false;
				}

				AsiCylinderEdge cfResult = new AsiCylinderEdge(_guess, _rAllowedDepth, 0.0);

				DateTime date = DateTime.Now;
				string file = String.Format("Hole-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}-{6}.txt", date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond);
				StreamWriter theFile = new StreamWriter(file, false, System.Text.Encoding.ASCII);
				theFile.WriteLine("# X {0} Y {1} Z {2} I {3} J {4} K {5} R {6} D {7} C {8} A {9} Update {10}", _guess.Center.X, _guess.Center.Y, _guess.Center.Z, _guess.Normal.I, _guess.Normal.J, _guess.Normal.K, _guess.Radius, _rAllowedDepth, _rChamferEdge, _rAngleCompare, _updateCenter);

				AzElRangeQuality prev2 = null;
				AzElRangeQuality prev1 = null;

				MList<AzElRangeQuality> sortedThePoints = new MList<AzElRangeQuality>();
				for (int nii = 0; nii < _actionPoints.Length; nii++)
				{
					// Each line is walked backwards, so removing index nIndex + 1 never shifts an
					// entry still to be visited. With a used spacing of 0.001, any point within
					// 0.0005 of the one before it is dropped.
					for (int nIndex = _actionPoints[nii].Count - 2; nIndex >= 0; nIndex--)
					{
						AsiPoint3D p = _actionPoints[nii][nIndex].ToAsiPoint3D();
						AsiPoint3D c = _actionPoints[nii][nIndex + 1].ToAsiPoint3D();
						if (p.Distance(c) <= _usedPointSpacing / 2.0)
						{
							_actionPoints[nii].RemoveAt(nIndex + 1);
						}
					}
				}

				SortScanPoints(sortedThePoints);

				MList<AzElRangeQuality> thePoints = new MList<AzElRangeQuality>();
				// At least three ordered points are needed. A point is kept only when both its
				// neighbours lie within maxScan, so the first and last points are never kept.
				if (sortedThePoints.Count > 2)
				{
					// cf is the absolute cosine between the hole normal and the line of
					// sight. The more oblique the surface, the more the allowed step between
					// neighbors grows. For example, spacing 0.01 gives maxScan 0.0101, and with cf
					// = 0.5 it becomes 0.0202. When the normal is exactly perpendicular to the line
					// of sight, cf is 0 and no division is made.
					double cf = Math.Abs(_guess.Normal.Dot(new AsiUnitVector3D(new AsiPoint3D(0.0, 0.0, 0.0), _guess.Center)));
					double maxScan = _rPointSpacing * 1.01;
					if (cf > 0.0)
						maxScan /= cf;
					// prev2 and prev1 slide along the list as a window of three points centred on
					// prev1.
					prev2 = sortedThePoints[0];
					prev1 = sortedThePoints[1];
					for (int nii = 2; nii < sortedThePoints.Count; nii++)
					{
						AsiPoint3D p2 = sortedThePoints[nii].ToAsiPoint3D();
						AsiPoint3D p = prev1.ToAsiPoint3D();
						AsiPoint3D p1 = prev2.ToAsiPoint3D();

						if (p1.Distance(p) < maxScan && p.Distance(p2) < maxScan)
						{
							thePoints.Add(prev1);
							theFile.WriteLine("Q{3},{0},{1},{2}", p.X, p.Y, p.Z, (int)prev1.Quality);
						}
						prev2 = prev1;
						prev1 = sortedThePoints[nii];
					}
				}
				theFile.Close();
				// The fit log shares the scan log's timestamp, so the two files can be paired.
				file = String.Format("HoleFit-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}-{6}.txt", date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond);
				double quality;
				MList<AzElRangeQuality> filteredPoints;
				bool bSucceed = CalculateCircleEdge(file, thePoints, _guess, _rAllowedDepth, _rChamferEdge, _rAngleCompare, _updateCenter, out cfResult, out quality, out filteredPoints);
				// On a failed fit, the group's error is rewritten to ERR_UNEXPECTED, so the result
				// carries a failure code even when the scan itself succeeded.
				if (bSucceed == false)
				{
					TxnError err = e.Error as TxnError;
					err.ErrorCode = ClrError.ERR_UNEXPECTED;
					err.ErrorString = ErrorLookup.ErrorToString(e.Error.ErrorCode);
				}
				CircleScanActionData result = new CircleScanActionData(Label, cfResult, quality, filteredPoints, e.Error.ErrorCode, e.Error.ErrorString);
				FireEventDone(result);
			}
		}

		/// <summary>
		/// Steps through _actionPoints one row of _nbScansPerLine lists at a time, appending each
		/// row's merged, ordered points to thePoints.
		/// </summary>
		void SortScanPoints(MList<AzElRangeQuality> thePoints)
		{
			int theScan = 0;
			while (theScan < _actionPoints.Length)
			{
				SortSingleScan(thePoints, theScan);
				theScan += _nbScansPerLine;
			}
		}

		/// <summary>
		/// With several lines per row, it uses the first line holding points to build a direction
		/// from its first point to its last. It then sorts every point of the row by its position
		/// along that direction. With one line per row, or no points to set the direction, it
		/// copies the line at index as it arrived.
		/// </summary>
		void SortSingleScan(MList<AzElRangeQuality> thePoints, int index)
		{
			int first = index;
			// The search stops at the row's last line even if that line is empty, and the check
			// below then sends the row to the copy branch.
			while (_nbScansPerLine > 1 && first < index + _nbScansPerLine - 1 && _actionPoints[first].Count == 0)
				first++;
			if (_nbScansPerLine > 1 && _actionPoints[first].Count > 0)
			{
				AsiPoint3D pFirst = _actionPoints[first][0].ToAsiPoint3D();
				AsiPoint3D pLast = _actionPoints[first][_actionPoints[first].Count - 1].ToAsiPoint3D();
				AsiPoint3D origin = new AsiPoint3D();
				// The axis and normal are built from the first and last points of the group's
				// first line that holds points.
				AsiVector3D axis = new AsiVector3D(origin, pFirst).Cross(new AsiVector3D(origin, pLast));
				AsiVector3D PF_PL = new AsiVector3D(pFirst, pLast);
				AsiVector3D normal = PF_PL.Cross(axis);

				PF_PL.UnitizeThis();

				AsiUnitVector3D vert = normal.ToUnitVector();
				AsiPlane plane = new AsiPlane(pFirst, vert);
				int totalPointCount = 0;
				for (int ii = 0; ii < _nbScansPerLine; ii++)
				{
					totalPointCount += _actionPoints[index + ii].Count;
				}

				if (totalPointCount > 0)
				{
					SortPoint[] points = new SortPoint[totalPointCount];

					int count = 0;
					for (int ii = 0; ii < _nbScansPerLine; ii++)
					{
						foreach (AzElRangeQuality p in _actionPoints[index + ii])
						{
							points[count] = new SortPoint();
							points[count].Point = p;
							AsiVector3D vr = new AsiVector3D(pFirst, p.ToAsiPoint3D());
							// Distance is the signed projection onto the unit first-to-last
							// direction, so the sort follows the scan direction.
							points[count].Distance = PF_PL.Dot(vr);
							count++;
						}
					}
					// points[0] serves only as the comparer object. Compare reads nothing but its
					// two arguments.
					Array.Sort(points, points[0]);

					for (int ii = 0; ii < points.Length; ii++)
					{
						thePoints.Add(points[ii].Point);
					}
				}
			}
			else
			{
				foreach (AzElRangeQuality p in _actionPoints[index])
				{
					thePoints.Add(p);
				}
			}
		}

		/// <summary>
		/// Needs at least 18 tokens. Token 1 is the label; 2–8 are the center, normal and radius; 9
		/// is the line count; 10 the angle compare; 11 the outer coverage; 12 the spacing; 13
		/// stacking; 14 decimation; 15 doppler; 16 required quality; 17 hole search. Fewer tokens,
		/// or a token that fails to convert, returns false.
		/// </summary>
		public override bool SetParameters(string[] substrs)
		{
			bool result = false;

			if (substrs.Length >= 18)
			{
				result = true;
				try
				{
					double x = Convert.ToDouble(substrs[2]);
					double y = Convert.ToDouble(substrs[3]);
					double z = Convert.ToDouble(substrs[4]);
					double i = Convert.ToDouble(substrs[5]);
					double j = Convert.ToDouble(substrs[6]);
					double k = Convert.ToDouble(substrs[7]);
					double rad = Convert.ToDouble(substrs[8]);
					int lineCount = Convert.ToInt32(substrs[9]);
					double angleCmp = Convert.ToDouble(substrs[10]);
					double outerCoverage = Convert.ToDouble(substrs[11]);
					double ptSpacing = Convert.ToDouble(substrs[12]);
					double maxDiff = Convert.ToDouble(substrs[16]);
					int stacking = Convert.ToInt32(substrs[13]);
					int decimate = Convert.ToInt32(substrs[14]);
					bool bDoppler = Convert.ToBoolean(substrs[15]);
					bool bHoleSearch = Convert.ToBoolean(substrs[17]);
					// All tokens are parsed before any field is assigned, so a token that fails to
					// convert leaves every field unchanged.
					_sLabel = substrs[1];

					AsiPoint3D p = new AsiPoint3D(x, y, z);
					p = DisplayFormat.TheInstance.UserUnitsToPointUnits(p);
					_rX = p.X;
					_rY = p.Y;
					_rZ = p.Z;

					AsiVector3D v = new AsiVector3D(i, j, k);
					v = DisplayFormat.TheInstance.UserUnitsToVectorUnits(v);
					_rI = v.I;
					_rJ = v.J;
					_rK = v.K;

					_rR = DisplayFormat.TheInstance.UserUnitsToLinearUnits(rad);
					_rAngleCompare = DisplayFormat.TheInstance.UserUnitsToLinearUnits(angleCmp);
					_rOuterCoverage = DisplayFormat.TheInstance.UserUnitsToLinearUnits(outerCoverage);
					_rPointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(ptSpacing);

					_nLineCount = lineCount;
					_nStacking = stacking;
					_nDecimation = decimate;
					_rRequiredQuality = maxDiff;
					_bDoppler = bDoppler;
					_bHoleSearch = bHoleSearch;
				}
				catch (Exception)
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Builds the scan grid. The base spacing grows with the center's distance from the origin:
		/// at distance 4 it is 0.0002 + 2 × 0.00009 = 0.00038. The used spacing is the larger of
		/// that and _rPointSpacing. Rows run along P across a square of side 2(R + coverage) in the
		/// circle plane.
		/// </summary>
		MList<UserScanLine> CalcScanLines(double x, double y, double z, double i, double j, double k)
		{
			double pointSpacing = 0.0002 + (new AsiVector3D(x, y, z).Length() - 2.0) * 0.00009;
			_usedPointSpacing = pointSpacing < _rPointSpacing ? _rPointSpacing : pointSpacing;
			MList<UserScanLine> lines = new MList<UserScanLine>();
			AsiTransformationMatrix transform = new AsiTransformationMatrix();
			AsiVector3D N = new AsiVector3D(i, j, k);
			N.UnitizeThis();

			AsiPoint3D targ = new AsiPoint3D(x, y, z);
			AsiVector3D B = new AsiVector3D(new AsiPoint3D(), targ);
			AsiVector3D P = N.Cross(B);
			// When the normal is parallel to the line of sight their cross product is zero, so any
			// perpendicular is used instead.
			if (P.Length() <= 0.0)
			{
				P = N.PerpendicularVector();
			}
			P.UnitizeThis();
			// B = N × P replaces the line of sight with the second in-plane axis.
			B = N.Cross(P);
			B.UnitizeThis();

			double distance = _rR + _rOuterCoverage;
			double interval = distance;
			if (_nLineCount > 1)
			{
				// Rows are spread evenly from edge to edge. With 10 lines, R 1 and no coverage,
				// the interval is 2 / 9 ≈ 0.222. A single line sits at an offset of one distance,
				// through the center.
				interval = (distance * 2.0) / (_nLineCount - 1);
			}

			// The grid origin is moved to a corner so that local coordinates run from 0 to 2 ×
			// distance.
			targ = targ + (P * -distance) + (B * -distance);
			transform.SetTransform(targ, P, B);
			AsiPoint3DCollection points = new AsiPoint3DCollection();

			// Inner lines split the base spacing. With 0.00038 and _rPointSpacing 0.0001 there are
			// three inner lines, so each row becomes four lines whose endpoints are pushed outward
			// in steps of 0.000095.
			int innerPoints = _rPointSpacing > 0.0 ? (int)(pointSpacing / _rPointSpacing) : 0;
			_nbScansPerLine = innerPoints > 0 ? innerPoints + 1 : 1;

			for (int m = 0; m < _nLineCount; m++)
			{
				double N2 = 0.0;
				double e = (double)m * interval;
				AsiPoint3D point = new AsiPoint3D(N2, e, 0.0);
				point = transform.Multiply(point);
				points.Add(point);
				// Every line is added as a start/end pair, main line first, so each row yields
				// _nbScansPerLine consecutive lines in the order SortScanPoints expects.
				N2 = distance * 2.0;
				point = new AsiPoint3D(N2, e, 0.0);
				point = transform.Multiply(point);
				points.Add(point);
				if (innerPoints > 0)
				{
					double dist = pointSpacing / (innerPoints + 1);
					for (int n = 1; n <= innerPoints; n++)
					{
						N2 = (double)n * -dist;
						point = new AsiPoint3D(N2, e, 0.0);
						point = transform.Multiply(point);
						points.Add(point);
						N2 = (distance * 2.0) + (double)n * dist;
						point = new AsiPoint3D(N2, e, 0.0);
						point = transform.Multiply(point);
						points.Add(point);
					}
				}
			}
			// Reads the points two at a time as the start and end of one scan line. All lines
			// share the same decimation, doppler, used spacing, stacking and noise floor.
			for (int nn = 0; nn < points.Count; nn += 2)
			{
				UserScanLine userScanLine = new UserScanLine();
				AzElRange p = new AzElRange();
				p.Set(points[nn]);
				userScanLine.Azimuth1 = p.Az;
				userScanLine.Elevation1 = p.El;
				userScanLine.Range1 = p.Range;
				p.Set(points[nn + 1]);
				userScanLine.Azimuth2 = p.Az;
				userScanLine.Elevation2 = p.El;
				userScanLine.Range2 = p.Range;
				userScanLine.Decimation = _nDecimation;
				userScanLine.Doppler = _bDoppler;

				userScanLine.PointSpacing = _usedPointSpacing;
				userScanLine.Stacking = _nStacking;
				userScanLine.ReflectionNoiseFloor = _rReflectionNoiseFloor;

				lines.Add(userScanLine);
			}

			return lines;
		}

		#region BUILD_DEPENDENT_API

		/// <summary>
		/// Gives the point converter the design center. Each get returns a new point, and set
		/// copies the components into the fields.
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

		/// <summary>
		/// Gives the vector converter the design normal, in the same way as ConverterPoint.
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
	}
}
