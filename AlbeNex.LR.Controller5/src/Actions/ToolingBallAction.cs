using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;

using System.ComponentModel;

namespace AlbeNex.LR.Controller5.Actions
{
	/// <summary>
	/// The action for Tooling Ball measurement.
	/// </summary>
	internal class ToolingBallAction : Action, IToolingBallAction
	{
		//-----------------------------------------------------------------------

		private string _sLabel = "ToolingBall";
		private double _rRadius;

		private int _tid;
		private IClrController _controller;

		//-------------------------------------------------------------------

		/// <summary>
		/// Constructor.
		/// </summary>
		public ToolingBallAction()
		{
		}

		/// <summary>
		/// The tooling ball radius.
		/// </summary>
		[Category("Parameters")]
		[Description("The known radius of the tooling ball")]
		[TypeConverter(typeof(LinearConverter))]
		public double Radius
		{
			get { return _rRadius; }
			set { _rRadius = value; }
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
		/// Execute the action.  This function is asynchronous.  When the action is complete, the
		/// ActionDone event is fired.
		/// </summary>
		/// <param name="controller"></param>
		public override void Execute(IClrController controller)
		{
			_controller = controller;
			controller.OnMeasuredToolingBall += new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredToolingBall);
			controller.OnStop += new System.EventHandler<ClrEventArgs>(controller_OnStop);

			// A negative return is a ClrError code; the handlers are attached before the request
			// so an early reply is caught.
			_tid = controller.MeasureToolingBall(_rRadius);
            if (_tid < 0)
            {
                // Error while issueing command
				controller.OnMeasuredToolingBall -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredToolingBall);
				controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
                ClrError eError = (ClrError)_tid;

				// A failed request reports a zero radius and an empty centre.
				SphereActionData data = new SphereActionData(Label, new AzElRangeQuality(), 0, eError, ErrorLookup.ErrorToString(eError));
				FireEventDone(data);
            }
		}

		/// <summary>
		/// Any stop ends the action with eStopPressed, a zero radius and an empty centre.
		/// </summary>
		private void controller_OnStop(object sender, ClrEventArgs e)
		{
			if (_controller != null)
			{
				_controller.OnMeasuredToolingBall -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredToolingBall);
				_controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
			}
			_tid = 0;
			SphereActionData data = new SphereActionData(Label, new AzElRangeQuality(), 0, ClrError.eStopPressed, ErrorLookup.ErrorToString(ClrError.eStopPressed));
			FireEventDone(data);
		}

		private void controller_OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{
			// Only the reply matching our transaction id is accepted; other tooling ball replies
			// are ignored.
			if (_tid == e.TransID)
			{
				_tid = 0;
				if (_controller != null)
				{
					_controller.OnMeasuredToolingBall -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredToolingBall);
					_controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
				}
				AzElRangeQuality tempPt = new AzElRangeQuality();
				tempPt.Az = e.Txn.Az1;
				tempPt.El = e.Txn.El1;
				tempPt.Range = e.Txn.Range1;
				tempPt.Quality = e.Txn.Quality;
				ClrError err = e.Error.ErrorCode;
				string errStr = e.Error.ErrorString;
				// Quality below 50 is read as an error code, overriding the reply's own error; for
				// example a Quality of 12.0 is reported as (ClrError)12.
				if (e.Txn.Quality < 50.0)
				{
					// In this case, the Quality is actually the enumerated error cast as a
					// double.	Therefore use it as the error code and get the matching message.
					err = (ClrError)e.Txn.Quality;
					errStr = ErrorLookup.ErrorToString(err);
				}
				SphereActionData data = new SphereActionData(Label, tempPt, e.Txn.Radius, err, errStr);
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
			// Expected fields: label and radius; index 0 is skipped. Fewer than 3 returns false
			// with nothing changed.
			if (substrs.Length >= 3)
			{
				bRet = true;
				try
				{
					double valr = Convert.ToDouble(substrs[2]);
					// The radius is converted from display units; the label is set only after the
					// radius parses.
					_rRadius = DisplayFormat.TheInstance.UserUnitsToLinearUnits(valr);
					_sLabel = substrs[1];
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
