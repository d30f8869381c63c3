/*
 * Runs a move-to command on a controller from an azimuth, elevation and range held as properties,
 * and reports the outcome once through FireEventDone. SetParameters fills those values from a
 * string array, converting from user units, and Execute later sends them. Execute subscribes to
 * the controller's OnPosition and OnStop events before sending the command. The command then ends
 * in one of three ways: it is rejected at once, a position reply arrives with the matching
 * transaction id, or a stop event arrives. Each of these unsubscribes both handlers and fires a
 * MovePositionActionData.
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
    /// The implementation of the Move To action.
    /// </summary>
    class MovePositionAction : Action, IMovePositionAction
    {
        /// <summary>
        /// Label carried by every MovePositionActionData this action fires.
        /// </summary>
        private string _sLabel = "MovePosition";

        #region Fields

        double _rAzimuth;
        double _rElevation;
        double _rRange;
        /// <summary>
        /// Transaction id returned by the controller for the pending move. A negative value is an
        /// error code, and it is reset to 0 once a reply or stop ends the move.
        /// </summary>
        int _tid;
        /// <summary>
        /// Defaults to true, so range is sent unless ChangeRange is cleared.
        /// </summary>
        private bool _doRange = true;
        /// <summary>
        /// Kept so the event handlers can unsubscribe from the same controller that Execute
        /// subscribed to.
        /// </summary>
        IClrController _controller = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public MovePositionAction()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The range value.
        /// </summary>
        [Description("The range value"), Category("Location"), TypeConverter(typeof(LinearConverter))]
        public double Range
        {
            get { return _rRange; }
            set { _rRange = value; }
        }

        /// <summary>
        /// The flag to command whether to use the range measurement, or do not use the range measurement and just go to the specified azimuth and elevation.
        /// </summary>
        [Description("True if range should be changed"), Category("Misc."), TypeConverter(typeof(BooleanConverter))]
        public bool ChangeRange
        {
            get { return _doRange; }
            set { _doRange = value; }
        }

        /// <summary>
        /// The azimuth value.
        /// </summary>
        [Description("The azimuth value"), Category("Location"), TypeConverter(typeof(AngleConverter))]
        public double Azimuth
        {
            get { return _rAzimuth; }
            set { _rAzimuth = value; }
        }

        /// <summary>
        /// The elevation value.
        /// </summary>
        [Description("The elevation value"), Category("Location"), TypeConverter(typeof(AngleConverter))]
        public double Elevation
        {
            get { return _rElevation; }
            set { _rElevation = value; }
        }

        #endregion

        /// <summary>
        /// Do the action, using the specified controller.
        /// </summary>
        /// <param name="controller">The controller to use.</param>
        public override void Execute(IClrController controller)
        {
            double r, a, e;
            r = _rRange;
            a = _rAzimuth;
            e = _rElevation;

            _controller = controller;
            // The handlers are attached before the command is sent, so a reply raised while
            // SetPosition or MoveTo runs is not missed.
            controller.OnPosition += new EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(controller_OnPosition);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            // With ChangeRange off, the stored range is ignored and MoveTo is called with 0.0 as
            // its third argument.
            if (_doRange)
                _tid = controller.SetPosition(r, a, e);
            else
                _tid = controller.MoveTo(a, e, 0.0);

            // A negative id means the command was refused. The id itself is cast to ClrError, the
            // handlers are removed, and completion is fired with an empty quality value.
            if (_tid < 0)
            {
                // Removing a freshly built delegate works because delegate equality compares
                // target and method, not instance.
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
            // The transaction id is not checked here: any stop from the controller ends this
            // action as Aborted with an empty quality value.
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
            // Ignores position replies belonging to other transactions on the same controller.
            if (_tid == e.TransID)
            {
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(controller_OnPosition);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                }
                // The result copies the reported azimuth, elevation and range, and it takes the
                // error code and text from the event rather than assuming success.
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

            // At least four entries are needed. Element 0 is not read, and any entries past index
            // 3 are ignored. With fewer entries, false is returned and the fields are left
            // unchanged.
            if (substrs.Length >= 4)
            {
                rc = true;

                try
                {
                    double r, a, e;
                    // The order is azimuth [1], elevation [2], range [3]. For example, {"?", "10",
                    // "20", "5"} gives azimuth 10, elevation 20 and range 5 before unit
                    // conversion.
                    r = Convert.ToDouble(substrs[3]);
                    a = Convert.ToDouble(substrs[1]);
                    e = Convert.ToDouble(substrs[2]);

                    // Angles and range go through different DisplayFormat conversions, from user
                    // units to internal angular and linear units.
                    _rAzimuth = DisplayFormat.TheInstance.UserUnitsToAngularUnits(a);
                    _rElevation = DisplayFormat.TheInstance.UserUnitsToAngularUnits(e);
                    _rRange = DisplayFormat.TheInstance.UserUnitsToLinearUnits(r);
                }
                catch (Exception)
                {
                    // Any parse or conversion failure makes the result false.
                    rc = false;
                }
            }
            return rc;
        }
    }
}
