/*
 * Moves the controller to a Cartesian X, Y, Z target and reports completion through FireEventDone.
 * Execute turns the stored point into range, azimuth and elevation with AzElRange and always
 * commands it through SetPosition. It then waits in controller_OnPosition for the event whose
 * TransID matches the returned id. A negative id is treated as an error code and ends the action
 * at once with an empty position. SetParameters reads fields 1 to 3 as a user-unit point and
 * converts it to internal units. ConverterPoint exposes the same three coordinates as one point
 * for IPointConverter.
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
	internal class MovePositionXYZAction : Action
		, IMovePositionXYZAction
		, IPointConverter
	{
		#region Member data

		private double _rX;
		private double _rY;
		private double _rZ;
		/// <summary>
		/// Id of the pending SetPosition call; set to 0 after its event is handled, and negative
		/// when the call failed.
		/// </summary>
		private int _tid;
		private IClrController _controller;
		private string _sLabel = "MovePositionXYZ";

		#endregion

		#region Constructor

		public MovePositionXYZAction()
		{
		}

		#endregion

		#region Public properties

		[TypeConverter(typeof(Point3DConverter))]
		[Category("Location")]
		[Description("The X position")]
		public double X
		{
			get { return _rX; }
			set { _rX = value; }
		}

		[TypeConverter(typeof(Point3DConverter))]
		[Category("Location")]
		[Description("The Y position")]
		public double Y
		{
			get { return _rY; }
			set { _rY = value; }
		}

		[TypeConverter(typeof(Point3DConverter))]
		[Category("Location")]
		[Description("The Z position")]
		public double Z
		{
			get { return _rZ; }
			set { _rZ = value; }
		}

		#endregion

		#region Public methods

		public override void Execute(IClrController controller)
		{
			// get the structure of the X, Y, Z
			AsiPoint3D xyz = new AsiPoint3D(_rX, _rY, _rZ);
			// Set derives range, azimuth and elevation from the point, and these become the
			// SetPosition arguments.
			AzElRange aer = new AzElRange();
			aer.Set(xyz);
			double rng = aer.Range;
			double az = aer.Az;
			double el = aer.El;

			// instead of using the control MoveTo directly, we need to add the tlm hook.
			_controller = controller;
			controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(
				controller_OnPosition);
			// There is no MoveTo branch here, so the range derived from the point is always
			// commanded.
			_tid = controller.SetPosition(rng, az, el);
			if (_tid < 0)
			{
				controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(
					controller_OnPosition);
				// A negative id carries the failure as a ClrError value, which also supplies the
				// error text.
				ClrError error = (ClrError)_tid;
				AzElRangeQuality position = new AzElRangeQuality();
				MovePositionActionData moveData = new MovePositionActionData(_sLabel,
					position, error, ErrorLookup.ErrorToString(error));
				base.FireEventDone(moveData);
			}

		}

		private void controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
		{
			// Only the event for this action's own transaction completes it; clearing _tid
			// prevents a second done event for the same id.
			if (_tid == e.TransID)
			{
				_tid = 0;
				if (_controller != null)
				{
					_controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(
						controller_OnPosition);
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
			if (substrs.Length >= 4)
			{
				bSuccess = true;
				try
				{
					// the assumption here is that the action file has angles and ranges in _user units_ and needs to be 
					// converted to internal units
					double xUser = System.Convert.ToDouble(substrs[1]);
					double yUser = System.Convert.ToDouble(substrs[2]);
					double zUser = System.Convert.ToDouble(substrs[3]);
					AsiPoint3D xyz_user = new AsiPoint3D(xUser, yUser, zUser);
					// All three coordinates are converted together as one point rather than axis
					// by axis.
					AsiPoint3D xyz_internal = DisplayFormat.TheInstance.UserUnitsToPointUnits(xyz_user);
					_rX = xyz_internal.X;
					_rY = xyz_internal.Y;
					_rZ = xyz_internal.Z;
				}
				catch (Exception)
				{
					// Parsing and conversion both finish before the fields are assigned, so a
					// failure leaves X, Y and Z unchanged.
					bSuccess = false;
				}
			}
			return bSuccess;
		}

		#endregion

		#region IPointConverter Members

		[Browsable(false)]
		public AsiPoint3D ConverterPoint
		{
			get
			{
				// Each read returns a new point built from the fields, and a write copies its
				// three components back into them.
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

	}
}
