using System;
using System.ComponentModel;
using Data = AlbeNex.LR.Controller.Actions;
using AsiMeasurement = AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller5.Actions
{
	/// <summary>
	/// A class to hold a scan line
	/// </summary>
	internal class LineScanAction : Action, ILineScanAction
	{
		int _tid = 0;
		string _sLabel = "LineScan";
		Data.PropertyGridPoint _Start = new Data.PropertyGridPoint();
		Data.PropertyGridPoint _End = new Data.PropertyGridPoint();
		Data.PropertyGridVector _Normal = new Data.PropertyGridVector();
		double _rCoverage;
		double _rPointSpacing;
		double _rRequiredQuality = 30.0;
		int _nStacking = 1;
		int _nLineCount = 10;
		int _nDecimation = 96;
		bool _bDoppler = true;
		MList<AzElRangeQuality> _actionPoints;

		/// <summary>
		/// Controller
		/// </summary>
		IClrController _controller;
		/// <summary>
		/// Construct this instance
		/// </summary>
		public LineScanAction()
		{
			
		}
		/// <summary>
		/// The required quality
		/// </summary>
		[Category("Parameters")]
		[Description("The required quality for returned points")]
		public double RequiredQuality
		{
			get { return _rRequiredQuality; }
			set { _rRequiredQuality = value; }
		}
		/// <summary>
		/// The label to apply to the results data
		/// </summary>
		[Category("Parameters")]
		[Description("The name for the results")]
		public string Label
		{
			get { return _sLabel; }
			set { _sLabel = value; }
		}
		/// <summary>
		/// Start Position
		/// </summary>
		[Category("Line Location")]
		[Description("The start position")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Data.PropertyGridPoint Start
		{ 
			get { return _Start; }
		}
		/// <summary>
		/// End Position
		/// </summary>
		[Category("Line Location")]
		[Description("The end position")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Data.PropertyGridPoint End
		{ 
			get { return _End; }
		}
		/// <summary>
		/// Point Normal
		/// </summary>
		[Category("Line Orientation")]

		[Description("The normal vector")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Data.PropertyGridVector Normal
		{ 
			get { return _Normal; }
		}
		/// <summary>
		/// The desired angular point spacing
		/// </summary>
		[Category("Parameters")]
		[Description("The angular point spacing requested")]
		[TypeConverter(typeof(AngleConverter))]
		public double PointSpacing
		{
			get { return _rPointSpacing; }
			set { _rPointSpacing = value; }
		}
		/// <summary>
		/// Coverage distance
		/// </summary>
		[Category("Parameters")]
		[Description("The distance on other side of the Line to scan")]
		[TypeConverter(typeof(LinearConverter))]
		public double Coverage
		{
			get { return _rCoverage; }
			set { _rCoverage = value; }
		}
		/// <summary>
		/// The line count
		/// </summary>
		[Category("Parameters")]
		[Description("The number of lines")]
		public int LineCount
		{
			get { return _nLineCount; }
			set { _nLineCount = value; }
		}
		/// <summary>
		/// Stacking
		/// </summary>
		[Category("Parameters")]
		[Description("The stacking value")]
		public int Stacking
		{
			get { return _nStacking; }
			set { _nStacking = value; }
		}
		/// <summary>
		/// Decimation
		/// </summary>
		[Category("Parameters")]
		[Description("The decimation value")]
		public int Decimation
		{
			get { return _nDecimation; }
			set { _nDecimation = value; }
		}
		/// <summary>
		/// Doppler
		/// </summary>
		[Category("Parameters")]
		[Description("Whether or not to use doppler during the scan")]
		[TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
		public bool Doppler
		{
			get { return _bDoppler; }
			set { _bDoppler = value; }
		}
		/// <summary>
		/// Execute this action
		/// </summary>
		/// <param name="controller"></param>
		override public void Execute(IClrController controller)
		{
			_controller = controller;
			// Each Execute starts with an empty list, so a refused group reports no points.
			_actionPoints = new MList<AzElRangeQuality>();
			_tid = controller.StartGroup();
			//
			// Add our required event handlers
			// In the group mode we need to control when events stop.
			// 
			controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
			controller.OnGroupDone += new EventHandler<ClrEventArgs>(controller_OnGroupDone);
			if (_tid > 0)
			{
				MList<UserScanLine> lst = this.CalcScanLines();
				foreach (UserScanLine usl in lst)
				{
					// _tid is overwritten with each scan line's transaction id, so a failure code
					// replaces the group id. The group is still ended below even when a line is
					// refused.
					_tid = controller.ScanLine(usl.ConvertTo(false));
					if (_tid <=0)
					{
						break;
					}
				}
				controller.EndGroup();
			}
			// A negative code means the group could not start or a line was refused. No group-done
			// event is awaited then, so the handlers are detached and completion is reported here
			// with that error.
			if (_tid < 0)
			{
				controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
				controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
				AlbeNex.LR.Core.ClrError et = (AlbeNex.LR.Core.ClrError)_tid;
				ScanActionData sad = new ScanActionData(this.Label,0,_actionPoints,et,ErrorLookup.ErrorToString(et));
				FireEventDone(sad);
			}
		}

		/// <summary>
		/// Handle a controller Scan Event callback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void controller_OnMeasuredUserScan(Object sender, ClrEventArgsTxn<ITxnClrScanData> e)
		{
			//
			// Just bail if an error
			//
			if (e.Success == false ||
				e.Txn == null ||
				e.Txn.ScanData == null)
			{
				return;
			}
			// Fire off the scan data received 
			MList<AzElRangeQuality> lstProgress = new MList<AzElRangeQuality>();
			foreach (AzElRangeVectorQuality arvq in e.Txn.ScanData)
			{
				// The comparison is strict, so a point whose quality equals the limit is dropped.
				if (arvq.Quality > _rRequiredQuality)
				{
					AzElRangeQuality arq = new AzElRangeQuality(arvq.Point, arvq.Quality);
					_actionPoints.Add(arq);
					lstProgress.Add(arq);
				}
			}
			// Progress is reported for every accepted packet, even when no point passed the
			// quality limit.
			ScanActionData sad = new ScanActionData(this.Label, 0, lstProgress,e.Error.ErrorCode,e.Error.ErrorString);
			FireEventProgress(sad);
		}
		/// <summary>
		/// Handle a controller group complete callback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void controller_OnGroupDone(Object sender, ClrEventArgs e)
		{
			// Only the group-done event whose transaction id matches _tid belongs to this action.
			// After sending, _tid holds the id of the last accepted scan line, not the group id.
			// Clearing it stops a repeated event from firing a second completion.
			if (_tid == e.TransID)
			{
				_tid = 0;
				if (_controller != null)
				{
					// A new delegate built from the same instance and method compares equal, so
					// this removes the handlers added in Execute.
					_controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
					_controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
				}
				ScanActionData sad = new ScanActionData(this.Label,0,_actionPoints,e.Error.ErrorCode,e.Error.ErrorString);
				FireEventDone(sad);
			}
		}
		/// <summary>
		/// Set the parameters for this action
		/// </summary>
		/// <param name="substrs"></param>
		/// <returns></returns>
		public override bool SetParameters(string[] substrs)
		{
			bool result = false;
			//
			// Validate the Number of substrings (not including command)
			//
			if (substrs.Length >= 18)
			{
				result = true;
				try
				{
					// Every value is parsed before any field is assigned, so a badly formed number
					// leaves the previous settings untouched. Convert uses the current culture's
					// number format.
					double x = Convert.ToDouble(substrs[2]);
					double y = Convert.ToDouble(substrs[3]);
					double z = Convert.ToDouble(substrs[4]);
					double x1 = Convert.ToDouble(substrs[5]);
					double y1 = Convert.ToDouble(substrs[6]);
					double z1 = Convert.ToDouble(substrs[7]);
					double i = Convert.ToDouble(substrs[8]);
					double j = Convert.ToDouble(substrs[9]);
					double k = Convert.ToDouble(substrs[10]);
					double coverage = Convert.ToDouble(substrs[12]);
					double spacing = Convert.ToDouble(substrs[13]);
					double rRequiredQuality = Convert.ToDouble(substrs[17]);

					// Index 11 is the line count and index 14 is the stacking. They are not in
					// field order.
					int st = Convert.ToInt32(substrs[11]);
					int doublen = Convert.ToInt32(substrs[14]);
					int decy = Convert.ToInt32(substrs[15]);
					bool nm = Convert.ToBoolean(substrs[16]);
					_sLabel = substrs[1];

					AsiMeasurement.AsiPoint3D pt = new AsiMeasurement.AsiPoint3D(x,y,z);
					// Input arrives in user display units and is stored in internal point, vector,
					// linear and angular units.
					pt = DisplayFormat.TheInstance.UserUnitsToPointUnits(pt);
					_Start.X = pt.X;
					_Start.Y = pt.Y;
					_Start.Z = pt.Z;
					pt = new AsiMeasurement.AsiPoint3D(x1,y1,z1);
					pt = DisplayFormat.TheInstance.UserUnitsToPointUnits(pt);
					_End.X = pt.X;
					_End.Y = pt.Y;
					_End.Z = pt.Z;
					AsiMeasurement.AsiVector3D v = new AsiMeasurement.AsiVector3D(i,j,k);
					v = DisplayFormat.TheInstance.UserUnitsToVectorUnits(v);
					_Normal.I = v.I;
					_Normal.J = v.J;
					_Normal.K = v.K;
					_rCoverage = DisplayFormat.TheInstance.UserUnitsToLinearUnits(coverage);
					_rPointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(spacing);
					_nLineCount = st;
					_nStacking = doublen;
					_nDecimation = decy;
					_rRequiredQuality = rRequiredQuality;
					_bDoppler = nm;
				}
				catch (Exception)
				{
					result = false;
				}
			}
			return result;
        }
		/// <summary>
		/// Return a list of scan line commands
		/// </summary>
		/// <returns></returns>
		private MList<UserScanLine> CalcScanLines()
		{
			MList<UserScanLine> mlst = new MList<UserScanLine>();
			AsiMeasurement.AsiTransformationMatrix xm = new AsiMeasurement.AsiTransformationMatrix();
			// What is our normal 
			AsiMeasurement.AsiVector3D norm = new AsiMeasurement.AsiVector3D(Normal.I, Normal.J, Normal.K);
			norm.UnitizeThis();
			// Construct the start location
			AsiMeasurement.AsiPoint3D ptStart = new AsiMeasurement.AsiPoint3D(Start.X, Start.Y, Start.Z);
			// Construct the end location
			AsiMeasurement.AsiPoint3D ptEnd = new AsiMeasurement.AsiPoint3D(End.X, End.Y, End.Z);
			//
			// Construct a direction vector between the Start & End
			AsiMeasurement.AsiVector3D directionv = new AsiMeasurement.AsiVector3D(ptStart, ptEnd);
			directionv.UnitizeThis();
			// construct the third axis
			AsiMeasurement.AsiVector3D thridp = norm.Cross(directionv);
			thridp.UnitizeThis();
			xm.SetTransform(ptStart, directionv, thridp);
			//
			// Spacing between the lines
			double rSpacing = ptStart.Distance(ptEnd) / this.LineCount;
			AsiMeasurement.AsiPoint3DCollection ppc = new AsiMeasurement.AsiPoint3DCollection();
			// LineCount + 1 zigzag vertices give LineCount scan lines. For example, a 100 unit
			// strip with LineCount 10 has vertices at x = 0, 10, ..., 100, alternating between y =
			// +Coverage and y = -Coverage.
			for (int i = 0; i < LineCount + 1; i++)
			{
				int xTest = i % 2;
				bool bSecond = xTest == 0?false:true;
				double x = (i * rSpacing);
				// Even vertices sit on the +Coverage side and odd vertices on the -Coverage side.
				// Each line therefore crosses the strip diagonally and continues from where the
				// previous line ended.
				double y = (bSecond == true) ? -_rCoverage : _rCoverage;
				AsiMeasurement.AsiPoint3D pt = new AsiMeasurement.AsiPoint3D(x, y, 0.0);
				pt = xm.Multiply(pt);
				ppc.Add(pt);
			}
			//
			// for each pair of points we need to create a scan line
			for (int j = 0; j < ppc.Count - 1; j++)
			{
				UserScanLine sll = new UserScanLine();
				AsiMeasurement.AzElRange aer = new AsiMeasurement.AzElRange(); 
				// Each segment endpoint is converted from the instrument-frame point into azimuth,
				// elevation and range for the scan line command.
				aer.Set(ppc[j]);
				sll.Azimuth1 = aer.Az;
				sll.Elevation1 = aer.El;
				sll.Range1 = aer.Range;
				aer.Set(ppc[j+1]);
				sll.Azimuth2 = aer.Az;
				sll.Elevation2 = aer.El;
				sll.Range2 = aer.Range;
				sll.Decimation = _nDecimation;
				sll.Doppler = _bDoppler;
				sll.PointSpacing = _rPointSpacing;
				sll.Stacking = _nStacking;
				sll.ReflectionNoiseFloor = 0.0;
				mlst.Add(sll);
			}
			return mlst;
		}
	}
}
