/*
 * Runs an iterative edge search between two az/el/range locations as one asynchronous controller
 * transaction and reports the outcome through FireEventDone. Execute subscribes to the
 * controller's edge-search and stop events and stores the transaction id that MeasureEdgeSearch
 * returns. The search handler completes the action only for a reply with that id, while a stop
 * completes it whatever the id. Both completion paths unsubscribe both handlers and clear the id.
 * With RodMeasurement set the result is a LineActionData that also carries the rod end; otherwise
 * it is a PointActionData with just the first point.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller5.Actions
{
    class EdgeSearchAction : Action, AlbeNex.LR.Controller.Actions.IEdgeSearchAction
    {
        // PROPERTIES
        [Category("Parameters"), Description("The name for the results")]
        public string Label { get { return _sLabel; } set { _sLabel = value; } }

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

        [Category("Parameters"), Description("The clearance zone value")]
        [TypeConverter(typeof(LinearConverter))]
        public double ClearanceZone { get { return _rClearanceZone; } set { _rClearanceZone = value; } }

        [Category("Parameters"), Description("The tolerance value")]
        [TypeConverter(typeof(LinearConverter))]
        public double Tolerance { get { return _rTolerance; } set { _rTolerance = value; } }

        [Category("Parameters"), Description("The stacking value")]
        public int Stacking { get { return _nStacking; } set { _nStacking = value; } }

        /// <summary>
        /// Sent to the controller only when RodMeasurement is false; a rod measurement sends 0
        /// instead.
        /// </summary>
        [Category("Parameters"), Description("Maximum iterations")]
        public int MaxIter { get { return _nMaxIter; } set { _nMaxIter = value; } }

        /// <summary>
        /// Also selects which ActionData type both completion paths build.
        /// </summary>
        [Category("Parameters"), Description("True if to be measured as a rod, the return contains the direction of the edge as well")]
        public bool RodMeasurement { get { return _bRodMeasurement; } set { _bRodMeasurement = value; } }

        // MEMBER FUNCTIONS
        public EdgeSearchAction()
            : base()
        {
        }

        /// <summary>
        /// Only subscribes and sends; the result arrives later through one of the two handlers.
        /// </summary>
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            controller.OnMeasuredEdgeSearch += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredEdgeSearch);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            // For example MaxIter 5 sends 5 in point mode but 0 in rod mode. Each location goes as
            // range, azimuth, elevation, and tolerance precedes clearance zone.
            _tid = controller.MeasureEdgeSearch(_rRange1, _rAzimuth1, _rElevation1, _rRange2, _rAzimuth2, _rElevation2, _rTolerance, _rClearanceZone, _nStacking, _bRodMeasurement ? 0 : _nMaxIter);
            
        }

        /// <summary>
        /// Completes the action on a controller stop with empty coordinates, building the same data
        /// type a matching reply would, so consumers get one shape per RodMeasurement setting; the
        /// error code and string come from the stop event.
        /// </summary>
        private void controller_OnStop(object sender, ClrEventArgs e)
        {
            if (_controller != null)
            {
                _controller.OnMeasuredEdgeSearch -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredEdgeSearch);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }
            _tid = 0;
            AzElRangeQuality m = new AzElRangeQuality();
            AlbeNex.LR.Controller.Actions.ActionData data = null;
            if (_bRodMeasurement)
            {
                // No rod end was measured, so a default AzElRange fills the slot.
                AzElRange rodEnd = new AzElRange();
                data = new AlbeNex.LR.Controller.Actions.LineActionData(Label, m, rodEnd, e.Error.ErrorCode, e.Error.ErrorString);
            }
            else
            {
                data = new AlbeNex.LR.Controller.Actions.PointActionData(Label, m, e.Error.ErrorCode, e.Error.ErrorString);
            }
            FireEventDone(data);
        }
        // EVENTS
        private void controller_OnMeasuredEdgeSearch(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Replies for other transactions on the same controller are ignored; only the id
            // returned by MeasureEdgeSearch completes this action.
            if (_tid == e.TransID)
            {
                // Reset so a later reply carrying the same id no longer matches.
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnMeasuredEdgeSearch -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(controller_OnMeasuredEdgeSearch);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                }
                // capture the data
                AzElRangeQuality m = new AzElRangeQuality();
                // The first point and quality of the reply become the main measurement in both
                // modes.
                m.Az = e.Txn.Az1;
                m.El = e.Txn.El1;
                m.Range = e.Txn.Range1;
                m.Quality = e.Txn.Quality;
                AlbeNex.LR.Controller.Actions.ActionData data = null;
                if (_bRodMeasurement)
                {
                    // The reply's second point is read as the rod end only in rod mode; in point
                    // mode it is discarded.
                    AzElRange rodEnd = new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2);
                    data = new AlbeNex.LR.Controller.Actions.LineActionData(Label, m, rodEnd, e.Error.ErrorCode, e.Error.ErrorString);
                }
                else
                {
                    data = new AlbeNex.LR.Controller.Actions.PointActionData(Label, m, e.Error.ErrorCode, e.Error.ErrorString);
                }
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Expects at least 13 strings: 1 label, 2 to 4 azimuth, elevation and range of the first
        /// location, 5 to 7 the second, 8 tolerance, 9 clearance zone, 10 stacking, 11 max
        /// iterations, 12 rod flag; index 0 is not read. Fewer entries return false with nothing
        /// changed.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bConverted = false;
            if (substrs.Length >= 13)
            {
                bConverted = true;
                try
                {
                    // Angles and lengths are parsed with the current culture and converted from
                    // user units through DisplayFormat.
                    double az1 = Convert.ToDouble(substrs[2]);
                    double el1 = Convert.ToDouble(substrs[3]);
                    double r1 = Convert.ToDouble(substrs[4]);
                    _rAzimuth1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az1);
                    _rElevation1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el1);
                    _rRange1 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(r1);


                    double az2 = Convert.ToDouble(substrs[5]);
                    double el2 = Convert.ToDouble(substrs[6]);
                    double r2 = Convert.ToDouble(substrs[7]);
                    _rAzimuth2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az2);
                    _rElevation2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el2);
                    _rRange2 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(r2);

                    double tol = Convert.ToDouble(substrs[8]);
                    _rTolerance = DisplayFormat.TheInstance.UserUnitsToLinearUnits(tol);
                    
                    double clz = Convert.ToDouble(substrs[9]);
                    _rClearanceZone = DisplayFormat.TheInstance.UserUnitsToLinearUnits(clz);

                    // Stacking and iterations take no unit conversion; Convert.ToInt32 rejects
                    // fractional text such as "2.5", which makes the method return false.
                    _nStacking = Convert.ToInt32(substrs[10]);
                    _nMaxIter = Convert.ToInt32(substrs[11]);
                    _sLabel = substrs[1];
                    // Convert.ToBoolean on a string accepts only "True" or "False", ignoring case;
                    // text such as "1" throws.
                    _bRodMeasurement = Convert.ToBoolean(substrs[12]);
                }
                catch (Exception)
                {
                    // Fields assigned before the failing entry keep their new values, including
                    // the label, which is set just before the rod flag.
                    bConverted = false;
                }
            }
            return bConverted;
        }

        // DATA
        // private
        private int _tid;
        private double _rAzimuth1;
        private double _rElevation1;
        private double _rRange1;
        private double _rAzimuth2;
        private double _rElevation2;
        private double _rRange2;
        private double _rTolerance;
        private double _rClearanceZone;
        /// <summary>
        /// Kept so the handlers can unsubscribe; null until Execute runs.
        /// </summary>
        private IClrController _controller;
        private bool _bRodMeasurement;
        private string _sLabel = "EdgeSearch";
        /// <summary>
        /// Stacking and MaxIter stay at 1 unless set through the properties or SetParameters.
        /// </summary>
        private int _nStacking = 1;
        private int _nMaxIter = 1;
    }
}
