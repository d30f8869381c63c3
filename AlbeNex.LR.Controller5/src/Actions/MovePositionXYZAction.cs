/*
 * Moves the controller to a Cartesian X, Y, Z point by turning it into azimuth, elevation and
 * range and sending a SetPosition command. The outcome is reported once through FireEventDone.
 * SetParameters or the X/Y/Z and ConverterPoint properties set the point, and Execute later reads
 * it. Execute subscribes to OnPosition and OnStop before sending. The action then ends in one of
 * three ways: the command is rejected at once, a matching position reply arrives, or a stop
 * arrives. Each of these removes both handlers and fires a MovePositionActionData.
 */
using System;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using System.ComponentModel;
using AlbeNex.LR.Controller;

using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>
    /// The implementation of the Move to XYZ action.
    /// </summary>
    class MovePositionXYZAction : Action, IMovePositionXYZAction, IPointConverter
    {
        /// <summary>
        /// Label carried by every MovePositionActionData this action fires.
        /// </summary>
        private string _sLabel = "MovePositionXYZ";

        #region Fields

        double _rX;
        double _rY;
        double _rZ;
        /// <summary>
        /// Transaction id of the pending move. Negative values are error codes, and it is reset to
        /// 0 when a reply or stop ends the move.
        /// </summary>
        int _tid;
        /// <summary>
        /// Kept so the handlers can unsubscribe from the controller used by Execute.
        /// </summary>
        IClrController _controller = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public MovePositionXYZAction()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The X position.
        /// </summary>
        [Description("The X position"), Category("Location"), TypeConverter(typeof(Point3DConverter))]
        public double X
        {
            get { return _rX; }
            set { _rX = value; }
        }

        /// <summary>
        /// The Y position.
        /// </summary>
        [Description("The Y position"), Category("Location"), TypeConverter(typeof(Point3DConverter))]
        public double Y
        {
            get { return _rY; }
            set { _rY = value; }
        }

        /// <summary>
        /// The Z position.
        /// </summary>
        [Description("The Z position"), Category("Location"), TypeConverter(typeof(Point3DConverter))]
        public double Z
        {
            get { return _rZ; }
            set { _rZ = value; }
        }

        #endregion

        /// <summary>
        /// Do the action, using the specified controller.
        /// </summary>
        /// <param name="controller">The controller to use.</param>
        public override void Execute(IClrController controller)
        {
            // The stored point is converted to azimuth, elevation and range through AzElRange.Set,
            // and those three values are what the controller receives.
            AzElRange r = new AzElRange();
            r.Set(new AsiPoint3D(_rX, _rY, _rZ));

            double r1, a, e;
            r1 = r.Range;
            a = r.Az;
            e = r.El;

            _controller = controller;
            // The handlers are attached before the command is sent, so a reply raised during
            // SetPosition is still caught.
            controller.OnPosition += new EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(controller_OnPosition);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
           {
                // Unlike the azimuth/elevation action, there is no option here to skip range:
                // SetPosition is always used.
                _tid = controller.SetPosition(r1, a, e);
            }

            // A refused command returns a negative id, which doubles as the ClrError code. The
            // handlers are detached and completion is fired with an empty quality value.
            if (_tid < 0)
            {
                controller.OnPosition -= new EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(controller_OnPosition);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                ClrError ce = (ClrError)_tid;
                AzElRangeQuality m = new AzElRangeQuality();
                MovePositionActionData md = new MovePositionActionData(_sLabel, m, ce, ErrorLookup.ErrorToString(ce));
                FireEventDone(md);
            }
        }

        void controller_OnStop(object sender, ClrEventArgs e)
        {
            // Any stop event, whatever its transaction, finishes the action as Aborted.
            _tid = 0;
            if (_controller != null)
            {
                _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(controller_OnPosition);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }

            AzElRangeQuality q = new AzElRangeQuality();
            MovePositionActionData md = new MovePositionActionData(_sLabel, q, ClrError.Aborted, ErrorLookup.ErrorToString(ClrError.Aborted));
            FireEventDone(md);
        }

        void controller_OnPosition(object sender, ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition> e)
        {
            // Only the reply carrying this action's transaction id is handled, and replies for
            // other transactions pass through.
            if (_tid == e.TransID)
            {
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(controller_OnPosition);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                }
                // Reports the position the controller returned, together with the error code and
                // text from the event.
                AzElRangeQuality q = new AzElRangeQuality();
                q.Az = e.Txn.Az;
                q.El = e.Txn.El;
                q.Range = e.Txn.Range;

                MovePositionActionData md = new MovePositionActionData(_sLabel, q, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(md);
            }
        }
        public override bool SetParameters(string[] substrs)
        {
            bool rc = false;
            // Requires at least four entries. Index 0 is not read, and x, y, z come from indexes 1
            // to 3. With too few entries, false is returned and the point is left unchanged.
            if (substrs.Length >= 4)
            {
                rc = true;
                try
                {
                    double x, y, z;
                    x = Convert.ToDouble(substrs[1]);
                    y = Convert.ToDouble(substrs[2]);
                    z = Convert.ToDouble(substrs[3]);
                    AsiPoint3D p = new AsiPoint3D(x, y, z);
                    // All three values are converted together as one point from user units, and
                    // the fields are only assigned after this succeeds.
                    p = DisplayFormat.TheInstance.UserUnitsToPointUnits(p);

                    _rX = p.X;
                    _rY = p.Y;
                    _rZ = p.Z;
                }
                catch (Exception)
                {
                    // A parse or conversion exception leaves the fields unchanged and returns
                    // false.
                    rc = false;
                }
            }
            return rc;
        }

        #region IPointConverter Members

        /// <summary>
        /// Hidden from property browsing. Lets point-based converters read and write X, Y and Z as
        /// one AsiPoint3D.
        /// </summary>
        [Browsable(false)]
        public AsiPoint3D ConverterPoint
        {
            get
            {
                // A new point is built on each read, so changing the returned value does not alter
                // the stored fields.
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
