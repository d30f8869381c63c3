/*
 * Takes a single surface measurement and reports it as one point. Execute attaches a
 * measured-surface handler and a stop handler, starts MeasureSurface and keeps the transaction id.
 * A negative id is reported at once as an error with a newly built point. The measured event whose
 * id matches builds the point from the transaction's first azimuth, elevation and range and its
 * quality, with no quality filter, and ends the action; a stop event ends it as cancelled.
 * SetParameters sets only the label.
 */
using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using System.ComponentModel;

namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>
    /// Summary description for SurfaceAction.
    /// </summary>
    internal class SurfaceAction : Action, ISurfaceAction
    {
        #region *** Private Members ***

        private string _sLabel = "Surface";
        /// <summary>
        /// Holds the transaction id from MeasureSurface: negative on refusal, and set to 0 after
        /// the result or a stop.
        /// </summary>
        private int _tid;
        private IClrController _controller;

        #endregion

        #region *** Public Properties ***

        /// <summary>
        /// Gets or sets the name for the results
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        #endregion
        #region *** Constructors and Destructors ***

        /// <summary>
        /// constructor
        /// </summary>
        public SurfaceAction()
        {
        }

        #endregion

        #region *** Public Methods ***

        /// <summary>
        /// executes the action on the input argument
        /// </summary>
        /// <param name="controller">the controller to run the action on</param>
        public override void Execute(IClrController controller)
        {
            // register for the events
            _controller = controller;
            // Both handlers are attached before the measurement starts, so its result cannot
            // arrive before they are in place.
            controller.OnMeasuredSurface += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            _tid = controller.MeasureSurface();
            // Only a negative id counts as refusal. The event then carries a freshly constructed
            // point rather than a measured one.
            if (_tid < 0)
            {
                controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                ClrError code = (ClrError)_tid;
                PointActionData eventData = new PointActionData(Label, new AzElRangeQuality(), code, ErrorLookup.ErrorToString(code));
                FireEventDone(eventData);
            }

        }

        /// <summary>
        /// Ends the action as cancelled on any stop event, without checking the transaction id.
        /// </summary>
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            if (_controller != null)
            {
                _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }
            _tid = 0;
            AzElRangeQuality point = new AzElRangeQuality();
            PointActionData eventData = new PointActionData(Label, point, ClrError.CANCELLED, ErrorLookup.ErrorToString(ClrError.CANCELLED));
            FireEventDone(eventData);
        }
        // transaction that returned the measured surface has returned
        void controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {

            // Results belonging to any other transaction are ignored.
            if (_tid != e.TransID)
                return;

            _tid = 0;
            if (_controller != null)
            {
                _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredSurface);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }



            // Az1, El1, Range1 and the transaction's Quality form the point, and the event's error
            // code and text are passed along unchanged.
            AzElRangeQuality point = new AzElRangeQuality();
            point.Az = e.Txn.Az1;
            point.El = e.Txn.El1;
            point.Range = e.Txn.Range1;
            point.Quality = e.Txn.Quality;

            PointActionData eventData = new PointActionData(Label, point, e.Error.ErrorCode, e.Error.ErrorString);

            FireEventDone(eventData);

        }


        /// <summary>
        /// Needs at least two entries. Index 1 becomes the label, and no other entry is read.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bRes = false;
            if (substrs.Length >= 2)
            {
                bRes = true;

                try
                {
                    _sLabel = substrs[1];
                }
                catch (Exception)
                {
                    bRes = false;
                }
            }
            return bRes;
        }

        #endregion
    }
}
