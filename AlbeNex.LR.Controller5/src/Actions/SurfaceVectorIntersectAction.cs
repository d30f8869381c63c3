using System;
using System.ComponentModel;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;

namespace AlbeNex.LR.Controller5.Actions
{
	/// <summary>
	/// Measures where a surface meets the vector given by two az/el/range points and reports it as
	/// a line result.
	/// </summary>
	internal class SurfaceVectorIntersectAction : Action, ISurfaceVectorIntersectAction
	{
		//-------------------------------------------------------------------
		private string _sLabel = "SurfaceVectorIntersect";

		private int _tid;
		private double _rAzimuth1;
		private double _rElevation1;
		private double _rRange1;
		private double _rAzimuth2;
		private double _rElevation2;
		private double _rRange2;
		private double _rBoxDimension;
		private int _nStacking;
		private int _nNumPoints;
		private IClrController _controller;

		//-------------------------------------------------------------------
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public SurfaceVectorIntersectAction()
		{
		}

		#endregion

		//-------------------------------------------------------------------
		#region IAction Members

		/// <summary>
		/// The name of the results.
		/// </summary>
		[Category("Parameters")]
		[Description("The name for the results")]
		public string Label
		{
			get { return _sLabel; }
			set { _sLabel = value; }
		}

		/// <summary>
		/// The first range value.
		/// </summary>
		[Category("Location")]
		[Description("The first range value")]
		[TypeConverter(typeof(LinearConverter))]
		public double Range1
		{
			get { return _rRange1; }
			set { _rRange1 = value; }
		}

		/// <summary>
		/// The first azimuth value.
		/// </summary>
		[Category("Location")]
		[Description("The first azimuth value")]
		[TypeConverter(typeof(AngleConverter))]
		public double Azimuth1
		{
			get { return _rAzimuth1; }
			set { _rAzimuth1 = value; }
		}

		/// <summary>
		/// The first elevation value.
		/// </summary>
		[Category("Location")]
		[Description("The first elevation value")]
		[TypeConverter(typeof(AngleConverter))]
		public double Elevation1
		{
			get { return _rElevation1; }
			set { _rElevation1 = value; }
		}

		/// <summary>
		/// The second range value.
		/// </summary>
		[Category("Location")]
		[Description("The second range value")]
		[TypeConverter(typeof(LinearConverter))]
		public double Range2
		{
			get { return _rRange2; }
			set { _rRange2 = value; }
		}

		/// <summary>
		/// The second azimuth angle value.
		/// </summary>
		[Category("Location")]
		[Description("The second azimuth value")]
		[TypeConverter(typeof(AngleConverter))]
		public double Azimuth2
		{
			get { return _rAzimuth2; }
			set { _rAzimuth2 = value; }
		}

		/// <summary>
		/// The second elevation angle value.
		/// </summary>
		[Category("Location")]
		[Description("The second elevation value")]
		[TypeConverter(typeof(AngleConverter))]
		public double Elevation2
		{
			get { return _rElevation2; }
			set { _rElevation2 = value; }
		}

		/// <summary>
		/// The box dimension.
		/// </summary>
		[Category("Settings")]
		[Description("The box dimension")]
		public double BoxDimension
		{
			get { return _rBoxDimension; }
			set { _rBoxDimension = value; }
		}

		/// <summary>
		/// Stacking.
		/// </summary>
		[Category("Settings")]
		[Description("Stacking")]
		public int Stacking
		{
			get { return _nStacking; }
			set { _nStacking = value; }
		}

		/// <summary>
		/// The number of points to measure.
		/// </summary>
		[Category("Settings")]
		[Description("Number of points")]
		public int NumPoints
		{
			get { return _nNumPoints; }
			set { _nNumPoints = value; }
		}

		/// <summary>
		/// Execute the action.  This function is asynchronous.  When the action is complete, the
		/// ActionDone event is fired.
		/// </summary>
		/// <param name="controller"></param>
		public override void Execute(IClrController controller)
		{
			_controller = controller;
			controller.OnMeasuredSVIntersection += new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSVIntersect);
			controller.OnStop += new System.EventHandler<ClrEventArgs>(controller_OnStop);
			// A negative return is a ClrError code, not a transaction id; handlers are subscribed
			// first so a quick reply is not lost.
			_tid = controller.MeasureSVIntersection(_rRange1, _rAzimuth1, _rElevation1, _rRange2, _rAzimuth2, _rElevation2, _rBoxDimension, _nStacking, _nNumPoints);


            if (_tid < 0)
            {
                // Error while issueing command
				controller.OnMeasuredSVIntersection -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSVIntersect);
				controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
                ClrError eError = (ClrError)_tid;

                // Using LineActionData since this is similar output to Line action
				LineActionData data = new LineActionData(Label, new AzElRangeQuality(), new MathLib.AzElRange(), eError, ErrorLookup.ErrorToString(eError));
				FireEventDone(data);
            }
		}

		/// <summary>
		/// A stop from any source ends this action with eStopPressed and empty points.
		/// </summary>
		private void controller_OnStop(object sender, ClrEventArgs e)
		{
			// Ensure that event handler is removed
			if (_controller != null)
			{
				_controller.OnMeasuredSVIntersection -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSVIntersect);
				_controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
			}
			// Zeroing the id stops a late intersection reply from being reported after the stop.
			_tid = 0;
			// Using LineActionData since this is similar output to Line action
			LineActionData data = new LineActionData(Label, new AzElRangeQuality(), new MathLib.AzElRange(), ClrError.eStopPressed, ErrorLookup.ErrorToString(ClrError.eStopPressed));
			FireEventDone(data);
        }

		private void controller_OnMeasuredSVIntersect(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{
			// The event is shared by all intersection requests, so only the reply with our
			// transaction id is used.
			if (_tid == e.TransID)
			{
				// Handlers are removed before reporting so ActionDone fires once.
				_tid = 0;
				if (_controller != null)
				{
					_controller.OnMeasuredSVIntersection -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSVIntersect);
					_controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
				}
				// Converting values to AzElRange
				AzElRangeQuality tempPt = new AzElRangeQuality();
				tempPt.Az = e.Txn.Az1;
				tempPt.El = e.Txn.El1;
				tempPt.Range = e.Txn.Range1;
				tempPt.Quality = e.Txn.Quality;
				// The reply's second az/el/range is reported as the other end of the line.
				MathLib.AzElRange firstPt = new MathLib.AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2);
				LineActionData data = new LineActionData(Label, tempPt, firstPt, e.Error.ErrorCode, e.Error.ErrorString);
				FireEventDone(data);
			}
		}

		/// <summary>
		/// Set the parameters.  This function is used during batch processing while reading
		/// Actions from the command stream.
		/// </summary>
		/// <param name="substrs"></param>
		/// <returns></returns>
		public override bool SetParameters(string[] substrs)
		{
			bool bRet = false;
			// Expected fields: label, az1, el1, range1, az2, el2, range2, box dimension, stacking,
			// number of points; index 0 is skipped. Fewer than 11 returns false with nothing
			// changed.
			if (substrs.Length >= 11)
			{
				bRet = true;
				try
				{
					double az = Convert.ToDouble(substrs[2]);
					double el = Convert.ToDouble(substrs[3]);
					double tmp = Convert.ToDouble(substrs[4]);
					// Both points are converted from display units; box dimension, stacking and
					// points are taken as given.
					_rAzimuth1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az);
					_rElevation1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el);
					_rRange1 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(tmp);

					az = Convert.ToDouble(substrs[5]);
					el = Convert.ToDouble(substrs[6]);
					tmp = Convert.ToDouble(substrs[7]);
					_rAzimuth2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az);
					_rElevation2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el);
					_rRange2 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(tmp);
					_sLabel = substrs[1];

					tmp = Convert.ToDouble(substrs[8]);
					int s = Convert.ToInt32(substrs[9]);
					int np = Convert.ToInt32(substrs[10]);
					_rBoxDimension = tmp;
					_nStacking = s;
					_nNumPoints = np;
				}
				catch (System.Exception)
				{
					bRet = false;
				}
			}
			return bRet;
		}

		#endregion


	}
}
