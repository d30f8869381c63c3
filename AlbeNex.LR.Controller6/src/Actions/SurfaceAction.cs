/*
 * Measures one surface point as an event-driven action. Execute attaches a measured-surface
 * handler and starts the measurement; a negative transaction id is cast to an error and reported
 * at once as done with an empty point. The matching event detaches the handler and reports
 * azimuth, elevation, range and quality with the event's error, with no quality filter.
 * SetParameters only reads the label.
 */
using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Comm;
using System.ComponentModel;

namespace AlbeNex.LR.Controller6.Actions
{
    class SurfaceAction : Action, ISurfaceAction
    {
        #region data members
        private string _sLabel = "Surface";
        /// <summary>
        /// Transaction id of the pending measurement; only an event with this id completes the
        /// action, after which it is reset to 0.
        /// </summary>
        private int _tid;
        private IClrController _controller;
        #endregion data members

        #region constructors
        public SurfaceAction()
        {

        }
        #endregion constructors

        #region properties
        [Category("Parameters"), Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }
        #endregion properties

        #region methods
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            controller.OnMeasuredSurface += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
            _tid = controller.MeasureSurface();
            if( _tid < 0 )
            {
                // Removing with a new delegate detaches the handler added above, since delegates
                // compare equal by target and method.
                controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
                ClrError err = (ClrError)_tid;
                PointActionData data = new PointActionData(Label,
                    new AzElRangeQuality(),
                    err,
                    ErrorLookup.ErrorToString(err));
                FireEventDone(data);
            }
        }

        private void controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Events for other transactions are ignored, so results of other measurements on the
            // same controller are not taken as this one.
            if (_tid == e.TransID)
            {
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
                }
                AzElRangeQuality point = new AzElRangeQuality();
                point.Az = e.Txn.Az1;
                point.El = e.Txn.El1;
                point.Range = e.Txn.Range1;
                point.Quality = e.Txn.Quality;
                PointActionData data = new PointActionData(Label,
                    point,
                    e.Error.ErrorCode,
                    e.Error.ErrorString);
                FireEventDone(data);
            }
        }

        public override bool SetParameters(string[] substrs)
        {
            bool bFoundOne = false;
            // The length check guarantees element 1 exists, so the label is the only value read
            // and nothing else can fail.
            if (substrs.Length >= 2)
            {
                bFoundOne = true;
                try
                {
                    _sLabel = substrs[1];
                }
                catch (Exception)
                {
                    bFoundOne = false;
                }
            }
            return bFoundOne;
        }
        #endregion methods
    }
}
