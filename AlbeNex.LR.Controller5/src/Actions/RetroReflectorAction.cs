/*
 * Runs one retroreflector measurement on a controller as an asynchronous action and reports the
 * outcome through FireEventDone. Execute subscribes to the controller's measured and stop events,
 * then starts the measurement and keeps the returned transaction id, which the handlers share. A
 * negative id is treated as an error code and reported at once. The measured handler reports only
 * the transaction whose id matches. The stop handler reports an aborted result, and both handlers
 * unsubscribe before reporting. SetParameters fills the label and radius from a split command line
 * before Execute runs.
 */
using AlbeNex.LR.Controller.Actions;
using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.MathLib;


namespace AlbeNex.LR.Controller5.Actions
{
    class RetroReflectorAction : Action, AlbeNex.LR.Controller.Actions.IRetroReflectorAction
    {
        private string _sLabel = "RetroReflector";
        private Double _rRadius;
        private bool _bIsSpherical;
        /// <summary>
        /// Id of the pending measurement: 0 means none is pending, and a negative value returned by
        /// the start call is an error code.
        /// </summary>
        private int _tid = 0;
        /// <summary>
        /// Kept by Execute so the handlers can detach from the same controller they were attached
        /// to.
        /// </summary>
        private AlbeNex.LR.Controller.IClrController _controller = null;
        public RetroReflectorAction()
        {
        }

        [System.ComponentModel.Description("The known radius of the retroreflector")]
        [System.ComponentModel.TypeConverter(typeof(AlbeNex.LR.Controller.LinearConverter))]
        [System.ComponentModel.Category("Parameters")]
        public Double Radius
        {
            get { return _rRadius; }
            set { _rRadius = value; }
        }

        [System.ComponentModel.Description("Is the retroreflector spherical?")]
        [System.ComponentModel.Category("Parameters")]
        public bool IsSpherical
        {
            get { return _bIsSpherical; }
            set { _bIsSpherical = value; }
        }

        [System.ComponentModel.Category("Parameters")]
        [System.ComponentModel.Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// Deriving class overrides to implement their action execution code
        /// The action class overriding this function will use its member variable values
        /// as the parameters to the action. When the derived code completes the action,
        /// FireEventDone() must be called with the action results or action completion status
        /// </summary>
        public override void Execute(AlbeNex.LR.Controller.IClrController controller)
        {
            _controller = controller;
            // Handlers are attached before the measurement starts, so a completion raised during
            // or right after the start call still reaches this action.
            controller.OnMeasuredRetroreflector += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<ITxnClrMeasureRetroReflector>>(controller_OnMeasuredRetroreflector);
            controller.OnStop += new EventHandler<AlbeNex.LR.Controller.ClrEventArgs>(controller_OnStop);
            _tid = controller.MeasureRetroReflector(_rRadius, _bIsSpherical);
            // A negative id means the measurement never started, so no event will arrive. For
            // example, -5 is cast to ClrError and reported with an empty AzElRangeQuality and a
            // radius of 0.0.
            if (_tid < 0)
            {
                // Removing a freshly created delegate works because delegate equality compares the
                // target and the method, not the instance.
                controller.OnMeasuredRetroreflector -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<ITxnClrMeasureRetroReflector>>(controller_OnMeasuredRetroreflector);
                controller.OnStop -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgs>(controller_OnStop);
                ClrError err = (ClrError)_tid;
                AlbeNex.LR.Controller.Actions.RetroReflectorActionData data = new AlbeNex.LR.Controller.Actions.RetroReflectorActionData(_sLabel, new AzElRangeQuality(), 0.0, err, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(err));
                FireEventDone(data);
            }
        }

        void controller_OnStop(object sender, AlbeNex.LR.Controller.ClrEventArgs e)
        {
            if (_controller != null)
            {
                _controller.OnMeasuredRetroreflector -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<ITxnClrMeasureRetroReflector>>(controller_OnMeasuredRetroreflector);
                _controller.OnStop -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgs>(controller_OnStop);
            }

            // Stop reports an aborted result with an empty position whether or not a measurement
            // was pending. Clearing the id makes any later completion event fail the id check and
            // be ignored.
            _tid = 0;
            AzElRangeQuality aerq = new AzElRangeQuality();
            AlbeNex.LR.Controller.Actions.RetroReflectorActionData data = new AlbeNex.LR.Controller.Actions.RetroReflectorActionData(this.Label, aerq, 0.0, ClrError.ERR_METROLUX6D_ABORTED, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(ClrError.ERR_METROLUX6D_ABORTED));
            FireEventDone(data);
        }

        void controller_OnMeasuredRetroreflector(object sender, AlbeNex.LR.Controller.ClrEventArgsTxn<ITxnClrMeasureRetroReflector> e)
        {
            // Events for other transactions on the same controller are skipped. Clearing _tid
            // first means a repeated event with this id is ignored.
            if (_tid == e.TransID)
            {
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnMeasuredRetroreflector -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<ITxnClrMeasureRetroReflector>>(controller_OnMeasuredRetroreflector);
                    _controller.OnStop -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgs>(controller_OnStop);
                }
                AzElRangeQuality aerq = new AzElRangeQuality();
                // Only the first azimuth, elevation and range set of the transaction is copied.
                // The radius and error are taken from the transaction as they are.
                aerq.Az = e.Txn.Az1;
                aerq.El = e.Txn.El1;
                aerq.Range = e.Txn.Range1;
                aerq.Quality = e.Txn.Quality;
                AlbeNex.LR.Controller.Actions.RetroReflectorActionData data = new AlbeNex.LR.Controller.Actions.RetroReflectorActionData(this.Label, aerq, e.Txn.Radius, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Expects the label in substrs[1] and the radius in user units in substrs[2]. Fewer than
        /// three entries returns false with nothing changed.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bret = false;
            if (substrs.Length >= 3)
            {
                bret = true;
                try
                {
                    Double rTemp = Convert.ToDouble(substrs[2]);
                    // The radius is stored in internal linear units, converted from the display
                    // units the user typed.
                    _rRadius = AlbeNex.LR.Core.DisplayFormat.TheInstance.UserUnitsToLinearUnits(rTemp);

                    // The label is set after the conversions, so a parse or conversion exception
                    // leaves both the radius and the label unchanged.
                    _sLabel = substrs[1];
                }
                catch (Exception)
                {
                    bret = false;
                }
            }
            return bret;
        }
    }
}
