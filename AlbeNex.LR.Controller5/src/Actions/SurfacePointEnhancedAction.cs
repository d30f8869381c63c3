using System;
using System.Drawing;
using System.ComponentModel;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;

namespace AlbeNex.LR.Controller5.Actions
{
	/// <summary>
	/// The action type for Surface Point Enhanced measurements.
	/// </summary>
	internal class SurfacePointEnhancedAction : Action, ISurfacePointEnhancedAction
	{
		//-----------------------------------------------------------------------

		private string _sLabel = "SurfacePointEnhanced";
		private double _rAzimuth;
		private double _rElevation;
		private double _rRange;
		private double _rBoxDimension;
		private int _nStacking;
		private int _nNumPoints;

		private int _tid;
		private IClrController _controller;

		//-------------------------------------------------------------------

		/// <summary>
		/// Constructor.
		/// </summary>
		public SurfacePointEnhancedAction()
		{
		}

		/// <summary>
		/// The name of the results.
		/// </summary>
		[Description("The name for the results")]
		[Category("Parameters")]
		public string Label
		{
			get { return _sLabel; }
			set { _sLabel = value; }
		}

		/// <summary>
		/// The range value.
		/// </summary>
		[Description("The first range value")]
		[Category("Location")]
		[TypeConverter(typeof(LinearConverter))]
		public double Range
		{
			get { return _rRange; }
			set { _rRange = value; }
		}

		/// <summary>
		/// The azimuth value.
		/// </summary>
		[Category("Location")]
		[Description("The first azimuth value")]
		[TypeConverter(typeof(AngleConverter))]
		public double Azimuth
		{
			get { return _rAzimuth; }
			set { _rAzimuth = value; }
		}

		/// <summary>
		/// The elevation value.
		/// </summary>
		[Category("Location")]
		[Description("The first elevation value")]
		[TypeConverter(typeof(AngleConverter))]
		public double Elevation
		{
			get { return _rElevation; }
			set { _rElevation = value; }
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
		/// Number of measurement points.
		/// </summary>
		[Category("Settings")]
		[Description("Number of points")]
		public int NumPoints
		{
			get { return _nNumPoints; }
			set { _nNumPoints = value; }
		}

		//----------------------------------------------------------------------------

		/// <summary>
		/// Execute the action.  This function is asynchronous.  When the action is complete, the
		/// ActionDone event is fired.
		/// </summary>
		/// <param name="controller"></param>
		public override void Execute(IClrController controller)
		{
			_controller = controller;
			controller.OnMeasuredSurface += new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
			controller.OnStop += new System.EventHandler<ClrEventArgs>(controller_OnStop);

			// A negative return is a ClrError code rather than a transaction id; the handlers are
			// already attached so a fast reply is not missed.
			_tid = controller.MeasureSurfacePointEnhanced(_rRange, _rAzimuth, _rElevation, _rBoxDimension, _nStacking, _nNumPoints);
            if (_tid < 0)
            {
                // Error while issueing command
				controller.OnMeasuredSurface -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
				controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
                // Casting the negative id back to ClrError recovers the failure reason for the
                // report.
                ClrError eError = (ClrError)_tid;
                // Using LineActionData since this is similar output to Line action
				LineActionData data = new LineActionData(Label, new AzElRangeQuality(), new MathLib.AzElRange(), eError, ErrorLookup.ErrorToString(eError));
				FireEventDone(data);
            }
		}

		/// <summary>
		/// Any stop ends the action, whatever transaction it belongs to, and reports eStopPressed
		/// with empty points.
		/// </summary>
		private void controller_OnStop(object sender, ClrEventArgs e)
		{
			if (_controller != null)
			{
				_controller.OnMeasuredSurface -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
				_controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
			}
			// Clearing the id means a late result for the stopped transaction no longer matches.
			_tid = 0;
            // Using LineActionData since this is similar output to Line action
			LineActionData data = new LineActionData(Label, new AzElRangeQuality(), new MathLib.AzElRange(), ClrError.eStopPressed, ErrorLookup.ErrorToString(ClrError.eStopPressed));
			FireEventDone(data);
		}

		private void controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{
			// The controller raises this event for every surface measurement, so only the reply
			// carrying our transaction id is taken.
			if (_tid == e.TransID)
			{
				// Handlers are detached before firing done, so one action reports exactly once.
				_tid = 0;
				if (_controller != null)
				{
					_controller.OnMeasuredSurface -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
					_controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
				}
				// Converting values to AzElRange
				AzElRangeQuality tempPt = new AzElRangeQuality();
				tempPt.Az = e.Txn.Az1;
				tempPt.El = e.Txn.El1;
				tempPt.Range = e.Txn.Range1;
				tempPt.Quality = e.Txn.Quality;
				// The second point of the reply is passed as the line's other end, since the data
				// type is shared with the Line action.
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
			// Expected fields: label, az, el, range, box dimension, stacking, number of points;
			// index 0 is skipped. Fewer than 8 fields returns false and leaves every field
			// unchanged.
			if (substrs.Length >= 8)
			{
				bRet = true;
				try
				{
					double az = Convert.ToDouble(substrs[2]);
					double el = Convert.ToDouble(substrs[3]);
					double tmp = Convert.ToDouble(substrs[4]);
					// Angles and range are converted from display units; box dimension, stacking
					// and points are stored as given.
					_rAzimuth = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az);
					_rElevation = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el);
					_rRange = DisplayFormat.TheInstance.UserUnitsToLinearUnits(tmp);
					_sLabel = substrs[1];

					tmp = Convert.ToDouble(substrs[5]);
					int s = Convert.ToInt32(substrs[6]);
					int np = Convert.ToInt32(substrs[7]);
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


	}
}
