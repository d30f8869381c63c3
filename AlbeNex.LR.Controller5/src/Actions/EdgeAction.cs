/*
 * Runs an edge measurement between two az/el/range locations with a search radius as one
 * asynchronous controller transaction, and reports the outcome through FireEventDone.
 * SetParameters or the property grid fill the parameters first. Execute subscribes to the
 * controller's measured-edge and stop events, sends the request and keeps the returned transaction
 * id. A matching reply, a stop or a failed send each unsubscribes both handlers and fires a
 * PointActionData. Replies raised while MeasureEdge is still running are buffered in _pending
 * under its lock and replayed once the id is known.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller5.Actions
{
    class EdgeAction : Action, AlbeNex.LR.Controller.Actions.IEdgeAction
    {
        // PROPERTIES
        [Category("Parameters"), Description("The name for the results")]
        public string Label { get { return _sLabel; } set { _sLabel = value; } }

        [Category("Parameters"), Description("The search radius")]
        [TypeConverter(typeof(LinearConverter))]
        public double Radius { get { return _rRadius; } set { _rRadius = value; } }

        /// <summary>
        /// The location fields hold internal units; SetParameters fills them from user-unit strings
        /// through DisplayFormat.
        /// </summary>
        [Category("Location"), Description("The first range value")]
        [TypeConverter(typeof(LinearConverter))]
        public double Range1 { get { return _rRange1; } set { _rRange1 = value; } }

        [Category("Location"), Description("The first azimuth value")]
        [TypeConverter(typeof(AngleConverter))]
        public double Azimuth1 { get { return _rAzimuth1; } set { _rAzimuth1 = value; } }

        [Category("Location"), Description("The first elevation value")]
        [TypeConverter(typeof(AngleConverter))]
        public double Elevation1 { get { return _rElevation1; } set { _rElevation1 = value; } }
        
        [Category("Location"), Description("The second range value")]
        [TypeConverter(typeof(LinearConverter))]
        public double Range2 { get { return _rRange2; } set { _rRange2 = value; } }
        
        [Category("Location"), Description("The second azimuth value")]
        [TypeConverter(typeof(AngleConverter))]
        public double Azimuth2 { get { return _rAzimuth2; } set { _rAzimuth2 = value; } }

        [Category("Location"), Description("The second elevation value")]
        [TypeConverter(typeof(AngleConverter))]
        public double Elevation2 { get { return _rElevation2; } set { _rElevation2 = value; } }

        // MEMBER FUNCTIONS
        public EdgeAction()
            : base()
        {
        }

        /// <summary>
        /// Sends one edge request and returns without waiting; completion arrives later through the
        /// handlers or immediately through FireEventDone if the send fails.
        /// </summary>
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            controller.OnMeasuredEdge += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredEdge);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            // Raised before the send so that a reply raised during MeasureEdge, before _tid holds
            // the new id, is buffered rather than compared against an old id and dropped.
            _bSending = true;
            _tid = controller.MeasureEdge(_rRadius, _rRange1, _rAzimuth1, _rElevation1, _rRange2, _rAzimuth2, _rElevation2);
            // Cleared under the same lock the handler checks, so each reply is either buffered
            // before this point or handled directly after it.
            lock (_pending)
                _bSending = false;
            // A negative return is an error code, not a transaction id.
            if (_tid < 0)
            {
                // failed to send the transaction
                _controller.OnMeasuredEdge -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredEdge);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                // The negative value is reinterpreted as a ClrError and reported with an empty
                // AzElRangeQuality.
                ClrError rc = (ClrError)_tid;
                AlbeNex.LR.Controller.Actions.PointActionData data = new AlbeNex.LR.Controller.Actions.PointActionData(Label, new AzElRangeQuality(), rc, ErrorLookup.ErrorToString(rc));
                FireEventDone(data);
            }
            else
            {
                // replies raised during the call are matched now that the id is known
                foreach (ClrEventArgsTxn<ITxnClrMeasure> p in _pending)
                    controller_OnMeasuredEdge(controller, p);
            }
            // Emptied on both paths so buffered replies do not carry over into the next Execute of
            // this instance.
            _pending.Clear();
        }

        /// <summary>
        /// Ends the action on a controller stop: detaches both handlers, clears the id so a late
        /// reply cannot match, and reports an empty measurement with ClrError.STOP.
        /// </summary>
        private void controller_OnStop(object sender, ClrEventArgs e)
        {
            if (_controller != null)
            {
                // Removing a freshly built delegate works because delegates compare equal by
                // target and method.
                _controller.OnMeasuredEdge -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredEdge);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }
            _tid = 0;
            AzElRangeQuality m = new AzElRangeQuality();
            AlbeNex.LR.Controller.Actions.PointActionData data = new AlbeNex.LR.Controller.Actions.PointActionData(Label, m, ClrError.STOP, ErrorLookup.ErrorToString(ClrError.STOP));
            FireEventDone(data);
        }
        // EVENTS
        private void controller_OnMeasuredEdge(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            lock (_pending)
            {
                // While Execute is inside MeasureEdge the id is not yet known, so the reply is
                // kept for replay instead of matched.
                if (_bSending)
                {
                    _pending.Add(e);
                    return;
                }
            }
            // Other transactions on the same controller also raise OnMeasuredEdge; only the reply
            // carrying this action's id completes it.
            if (_tid == e.TransID)
            {
                // Reset so a later reply carrying the same id no longer matches.
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnMeasuredEdge -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredEdge);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                }
                // capture the data
                AzElRangeQuality m = new AzElRangeQuality();
                // Only the first point and its quality are kept; the error code and string come
                // from the reply, so a device-side failure is reported through the same data.
                m.Az = e.Txn.Az1;
                m.El = e.Txn.El1;
                m.Range = e.Txn.Range1;
                m.Quality = e.Txn.Quality;
                
                AlbeNex.LR.Controller.Actions.PointActionData data = new AlbeNex.LR.Controller.Actions.PointActionData(Label, m, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(data);
            }
        }

        public override bool SetParameters(string[] substrs)
        {
            bool bConverted = false;
            // Fewer than nine entries returns false with no field changed.
            if (substrs.Length >= 9)
            {
                bConverted = true;
                try
                {
                    double oRadius = Convert.ToDouble(substrs[2]);
                    _rRadius = DisplayFormat.TheInstance.UserUnitsToLinearUnits(oRadius);

                    // Strings come in azimuth, elevation, range order, while MeasureEdge takes
                    // range first.
                    double az1 = Convert.ToDouble(substrs[3]);
                    double el1 = Convert.ToDouble(substrs[4]);
                    double r1 = Convert.ToDouble(substrs[5]);
                    _rAzimuth1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az1);
                    _rElevation1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el1);
                    _rRange1 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(r1);


                    double az2 = Convert.ToDouble(substrs[6]);
                    double el2 = Convert.ToDouble(substrs[7]);
                    double r2 = Convert.ToDouble(substrs[8]);
                    _rAzimuth2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az2);
                    _rElevation2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el2);
                    _rRange2 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(r2);

                    _sLabel = substrs[1];
                }
                catch (Exception)
                {
                    // Fields assigned before the failing entry keep their new values; the label is
                    // set last, so it changes only when every number parsed.
                    bConverted = false;
                }
            }
            return bConverted;
        }

        // DATA
        // private
        private int _tid;
        /// <summary>
        /// Written by Execute and checked by the reply handler under the lock on _pending.
        /// </summary>
        private bool _bSending;
        private List<ClrEventArgsTxn<ITxnClrMeasure>> _pending = new List<ClrEventArgsTxn<ITxnClrMeasure>>();
        private double _rRadius;
        private double _rAzimuth1;
        private double _rElevation1;
        private double _rRange1;
        private double _rAzimuth2;
        private double _rElevation2;
        private double _rRange2;
        /// <summary>
        /// Kept so the handlers can unsubscribe; null until Execute runs.
        /// </summary>
        private IClrController _controller;
        private string _sLabel = "Edge";
    }
}
