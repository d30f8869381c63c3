/*
 * Moves the controller to an azimuth and elevation target, optionally with a range, and reports
 * completion through FireEventDone. SetParameters fills the target from a split text line whose
 * fields 1 to 3 hold azimuth, elevation and range in user units, converting them to internal
 * units. Execute attaches the OnPosition handler, sends the command and keeps the returned
 * transaction id. A negative id is taken as an error code: the handler is detached and a done
 * event with an empty position fires at once. Otherwise controller_OnPosition waits for the
 * position event with the matching TransID, detaches itself and fires done with the reported
 * position and error.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller6.Actions
{
	internal class MovePositionAction : Action
		, IMovePositionAction
	{
		#region Member data

		private double _rAzimuth;
		private double _rElevation;
		private double _rRange;
		/// <summary>
		/// Id of the pending command; reset to 0 once its position event arrives, and negative when
		/// the command returned an error code.
		/// </summary>
		private int _tid;
		private IClrController _controller;
		private string _sLabel = "MovePosition";
		/// <summary>
		/// When false, Execute calls MoveTo with azimuth and elevation only, and the Range property
		/// is not sent.
		/// </summary>
		private bool _doRange = true;

		#endregion

		#region Constructor

		public MovePositionAction()
		{
		}

		#endregion

		#region Public properties

		[TypeConverter(typeof(LinearConverter))]
		[Category("Location")]
		[Description("The range value")]
		public double Range
		{
			get { return _rRange; }
			set { _rRange = value; }
		}

		[TypeConverter(typeof(BooleanConverter))]
		[Category("Misc.")]
		[Description("True if range should be changed")]
		public bool ChangeRange
		{
			get { return _doRange; }
			set { _doRange = value; }
		}

		[TypeConverter(typeof(AngleConverter))]
		[Category("Location")]
		[Description("The azimuth value")]
		public double Azimuth
		{
			get { return _rAzimuth; }
			set { _rAzimuth = value; }
		}

		[TypeConverter(typeof(AngleConverter))]
		[Category("Location")]
		[Description("The elevation value")]
		public double Elevation
		{
			get { return _rElevation; }
			set { _rElevation = value; }
		}

		#endregion

		#region Public methods

		public override void Execute(IClrController controller)
		{
			double range = _rRange;
			double az = _rAzimuth;
			double el = _rElevation;

			_controller = controller;
			controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(controller_OnPosition);
			// use-range will do _SetPosition, not range will do _MovePosition
			if (_doRange)
			{
				_tid = controller.SetPosition(range, az, el);
			}
			else
			{
				_tid = controller.MoveTo(az, el, 0);
			}
			if (_tid < 0)
			{
				// Removing through a new delegate works because delegate equality compares target
				// and method, so this detaches the handler added above.
				controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(controller_OnPosition);
				ClrError error = (ClrError)_tid;
				AzElRangeQuality position = new AzElRangeQuality();
				MovePositionActionData moveData = new MovePositionActionData(_sLabel,
					position, error, ErrorLookup.ErrorToString(error));
				base.FireEventDone(moveData);
			}
		}

		private void controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
		{
			// Events for other transactions on the same controller are ignored; clearing _tid
			// stops later events carrying the old id from firing done again.
			if (_tid == e.TransID)
			{
				_tid = 0;
				if (_controller != null)
				{
					_controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(controller_OnPosition);
				}
				AzElRangeQuality position = new AzElRangeQuality();
				position.Az = e.Txn.Az;
				position.El = e.Txn.El;
				position.Range = e.Txn.Range;
				MovePositionActionData moveData = new MovePositionActionData(_sLabel,
					position, e.Error.ErrorCode, e.Error.ErrorString);
				base.FireEventDone(moveData);
			}
		}

		public override bool SetParameters(string[] substrs)
		{
			bool bSuccess = false;
			// Field 0 is skipped. For example, {"cmd","10","20","500"} gives azimuth 10, elevation
			// 20 and range 500 in user units before conversion, while fewer than four fields
			// returns false and changes nothing.
			if (substrs.Length >= 4)
			{
				bSuccess = true;
				try
				{
					// the assumption here is that the action file has angles and ranges in _user units_ and needs to be 
					// converted to internal units
					double azUser = System.Convert.ToDouble(substrs[1]);
					double elUser = System.Convert.ToDouble(substrs[2]);
					double rgUser = System.Convert.ToDouble(substrs[3]);
					_rAzimuth = DisplayFormat.TheInstance.UserUnitsToAngularUnits(azUser);
					_rElevation = DisplayFormat.TheInstance.UserUnitsToAngularUnits(elUser);
					_rRange = DisplayFormat.TheInstance.UserUnitsToLinearUnits(rgUser);
				}
				catch (Exception)
				{
					bSuccess = false;
				}
			}
			return bSuccess;
		}

		#endregion
	}
}
