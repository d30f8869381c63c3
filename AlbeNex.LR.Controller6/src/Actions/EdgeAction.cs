/*
 * Measures an edge between two az/el/range locations within a search radius and reports one result
 * through FireEventDone. Execute subscribes to the controller's OnMeasuredEdge event, sends the
 * request, and keeps the returned transaction id in _tid. A negative id is treated as an error
 * code and reported at once with an empty point. Otherwise controller_OnMeasuredEdge waits for the
 * reply whose TransID equals _tid, unsubscribes, and reports the first location and its quality.
 * Values set by SetParameters or the properties are read when Execute runs.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;

namespace AlbeNex.LR.Controller6.Actions
{
    internal class EdgeAction : Action, IEdgeAction
    {
        /// <summary>
        /// Holds the id returned by MeasureEdge. A negative value means the request was refused. It
        /// is set back to 0 once the matching reply has been handled.
        /// </summary>
        private int _tid = 0;
        /// <summary>The label for the results</summary>
        private string _sLabel = "Edge";

        /// <summary> The search radius </summary>
        private double _rRadius;
        /// <summary>The first azimuth value</summary>
        private double _rAzimuth1;
        /// <summary>The first elevation value</summary>
        private double _rElevation1;
        /// <summary>The first range value</summary>
        private double _rRange1;

        /// <summary>The second azimuth value</summary>
        private double _rAzimuth2;
        /// <summary>The second elevation value</summary>
        private double _rElevation2;
        /// <summary>The second range value</summary>
        private double _rRange2;

        /// <summary>
        /// Kept so the reply handler can unsubscribe from the same controller that Execute
        /// subscribed to.
        /// </summary>
        private IClrController _controller = null;
        /// <summary>
        /// Lock object used while storing _tid. It is the controller's own ReplyGate when the
        /// controller is a ClrController; otherwise it is this action, which only excludes other
        /// locks taken on this instance.
        /// </summary>
        private object ReplyGate { get { ClrController c = _controller as ClrController; return c != null ? c.ReplyGate : this; } }

        public EdgeAction()
        {
        }

        [Category("Parameters"), Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        [TypeConverter(typeof(LinearConverter)), Category("Parameters"), Description("The search radius")]
        public double Radius
        {
            get { return _rRadius; }
            set { _rRadius = value; }
        }

        [TypeConverter(typeof(LinearConverter)), Category("Location"), Description("The first range value")]
        public double Range1
        {
            get { return _rRange1; }
            set { _rRange1 = value; }
        }
        [TypeConverter(typeof(AngleConverter)), Category("Location"), Description("The first azimuth value")]
        public double Azimuth1
        {
            get { return _rAzimuth1; }
            set { _rAzimuth1 = value; }
        }
        [TypeConverter(typeof(AngleConverter)), Category("Location"), Description("The first elevation value")]
        public double Elevation1
        {
            get { return _rElevation1; }
            set { _rElevation1 = value; }
        }
        [TypeConverter(typeof(LinearConverter)), Category("Location"), Description("The second range value")]
        public double Range2
        {
            get { return _rRange2; }
            set { _rRange2 = value; }
        }
        [TypeConverter(typeof(AngleConverter)), Category("Location"), Description("The second azimuth value")]
        public double Azimuth2
        {
            get { return _rAzimuth2; }
            set { _rAzimuth2 = value; }
        }
        [TypeConverter(typeof(AngleConverter)), Category("Location"), Description("The second elevation value")]
        public double Elevation2
        {
            get { return _rElevation2; }
            set { _rElevation2 = value; }
        }

        /// <summary>
        /// Start executing this action
        /// The Action will raise one event OnActionDone
        /// </summary>
        /// <param name="controller">The controller to use</param>
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            // Subscribing before the request is sent means a reply raised during or right after
            // MeasureEdge is not missed.
            controller.OnMeasuredEdge += new EventHandler<ClrEventArgsTxn<Comm.ITxnClrMeasure>>(controller_OnMeasuredEdge);

            // The id is stored under the controller's reply gate, so a reply that beats it waits.
            lock (ReplyGate) _tid = controller.MeasureEdge(_rRadius, _rRange1, _rAzimuth1, _rElevation1, _rRange2, _rAzimuth2, _rElevation2);
            // A negative return is the error code itself and is cast to ClrError below. No reply
            // follows, so the handler is removed and the action finishes here.
            if (_tid < 0)
            {
                // Removing through a new delegate instance works because delegates compare equal
                // by target and method.
                controller.OnMeasuredEdge -= new EventHandler<ClrEventArgsTxn<Comm.ITxnClrMeasure>>(controller_OnMeasuredEdge);

                ClrError error = (ClrError)_tid;
                // A default AzElRangeQuality is sent with the error, so the result always carries
                // a point object.
                PointActionData data = new PointActionData(Label, new AzElRangeQuality(), error, ErrorLookup.ErrorToString(error));
                FireEventDone(data);
            }
        }

        void controller_OnMeasuredEdge(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            // The event is raised for every edge reply the controller handles, so replies for
            // other transactions are ignored.
            if (_tid == e.TransID)
            {
                _tid = 0;
                if(_controller != null)
                {
                    _controller.OnMeasuredEdge -= new EventHandler<ClrEventArgsTxn<Comm.ITxnClrMeasure>>(controller_OnMeasuredEdge);
                }
                // Only the reply's first location and quality are reported; its second location
                // fields are not read here.
                AzElRangeQuality point = new AzElRangeQuality();
                point.Az = e.Txn.Az1;
                point.El = e.Txn.El1;
                point.Range = e.Txn.Range1;
                point.Quality = e.Txn.Quality;

                // The reply's error code and text are passed through unchanged, so a failed
                // measurement still ends the action with one done event.
                PointActionData data = new PointActionData(Label, point, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Index 0 is not read. Then come [1] label, [2] radius, [3]-[5] first az, el, range, and
        /// [6]-[8] second az, el, range; extra entries are ignored. With fewer than 9 entries it
        /// returns false and changes nothing. Fields are assigned as they parse, so a bad number
        /// partway returns false with earlier fields already changed. The label is written last.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bRet = false;
            //name,radius,az1,el1,rng1,az2,el2,rng2

            if (substrs.Length >= 9)
            {
                bRet = true;
                try
                {
                    double r = Convert.ToDouble(substrs[2]);
                    _rRadius = DisplayFormat.TheInstance.UserUnitsToLinearUnits(r);

                    double az1 = Convert.ToDouble(substrs[3]);
                    double el1 = Convert.ToDouble(substrs[4]);
                    double rng1 = Convert.ToDouble(substrs[5]);

                    //convert from user units
                    _rAzimuth1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az1);
                    _rElevation1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el1);
                    _rRange1 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(rng1);

                    double az2 = Convert.ToDouble(substrs[6]);
                    double el2 = Convert.ToDouble(substrs[7]);
                    double rng2 = Convert.ToDouble(substrs[8]);

                    _rAzimuth2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az2);
                    _rElevation2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el2);
                    _rRange2 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(rng2);

                    _sLabel = substrs[1];
                }
                catch (Exception) { bRet = false; }
            }
            return bRet;
        }
    }
}
