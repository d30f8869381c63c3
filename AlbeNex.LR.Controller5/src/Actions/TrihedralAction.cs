/*
 * Runs a trihedral measurement on the controller asynchronously and reports it as a
 * TrihedralActionData through FireEventDone. Execute attaches a measured handler and a stop
 * handler, issues the command and keeps the returned transaction id. If the id is negative, it
 * detaches both handlers and reports the failure at once. Otherwise the first matching reply or a
 * stop ends the action, detaches both handlers and resets the id. SetParameters reads only the
 * label from a batch command line.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.MathLib; 

namespace AlbeNex.LR.Controller5.Actions
{
	internal class TrihedralAction : Action, ITrihedralAction
	{
		//-------------------------------------------------------------------
		private string _sLabel = "Trihedral";

		/// <summary>
		/// Transaction id from MeasureTrihedral. A negative value is an error code, and it is set
		/// back to 0 once the action finishes.
		/// </summary>
		private int _tid;
		private IClrController _controller;

		//-------------------------------------------------------------------
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public TrihedralAction()
		{
		}

		#endregion

		//-------------------------------------------------------------------
		#region IAction Members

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
		/// Execute the action.  This function is asynchronous so it just issues the command on the ClrController.  
		/// When the action is complete, the ActionDone event is fired.
		/// </summary>
		/// <param name="controller"></param>
		public override void Execute(IClrController controller)
		{
			_controller = controller;
			controller.OnMeasuredTrihedral += new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>>(controller_OnMeasuredTrihedral);
			// Both handlers are attached, so either a measured reply or a stop can finish the
			// action.
			controller.OnStop += new System.EventHandler<ClrEventArgs>(controller_OnStop);

			_tid = controller.MeasureTrihedral();
            if (_tid < 0)
            {
				// Error while queing command
				controller.OnMeasuredTrihedral -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>>(controller_OnMeasuredTrihedral);
				controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);

				// A negative id doubles as the error code: it is cast to ClrError and reported
				// with a default matrix and zero quality.
				ClrError eError = (ClrError)_tid;
				TrihedralActionData data = new TrihedralActionData(Label, new AsiABGTransformationMatrix(), 0, eError, ErrorLookup.ErrorToString(eError));
				FireEventDone(data);
            }
		}

		private void controller_OnMeasuredTrihedral(object sender, ClrEventArgsTxn<ITxnClrMeasureTrihedral> e)
		{
			// Replies for other transaction ids are ignored, and the handlers stay attached until
			// the matching one arrives.
			if (_tid == e.TransID)
			{
				_tid = 0;
				if (_controller != null)
				{
					_controller.OnMeasuredTrihedral -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>>(controller_OnMeasuredTrihedral);
					_controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
				}

				// The origin arrives as azimuth, elevation and range and is converted to X, Y, Z
				// for the matrix. Alpha, beta and gamma pass through unchanged.
				AzElRange result = new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
				AsiPoint3D origin = result.ToAsiPoint3D();
				AsiABGTransformationMatrix mat = new AsiABGTransformationMatrix(origin.X, origin.Y, origin.Z, e.Txn.Alpha, e.Txn.Beta, e.Txn.Gamma);

				TrihedralActionData data = new TrihedralActionData(Label, mat, e.Txn.Quality, e.Error.ErrorCode, e.Error.ErrorString);
				FireEventDone(data);
			}
		}

		private void controller_OnStop(object sender, ClrEventArgs e)
		{
			if (_controller != null)
			{
				_controller.OnMeasuredTrihedral -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>>(controller_OnMeasuredTrihedral);
				_controller.OnStop -= new System.EventHandler<ClrEventArgs>(controller_OnStop);
			}
			_tid = 0;
			// A stop always reports eStopPressed with a default matrix and zero quality.
			TrihedralActionData data = new TrihedralActionData(Label, new AsiABGTransformationMatrix(), 0, ClrError.eStopPressed, ErrorLookup.ErrorToString(ClrError.eStopPressed));
			FireEventDone(data);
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
			// Index 1 holds the label, so at least two fields are required. Index 0 and any fields
			// after index 1 are not read.
			if (substrs.Length >= 2)
			{
				bRet = true;
				try
				{
					_sLabel = substrs[1];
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
