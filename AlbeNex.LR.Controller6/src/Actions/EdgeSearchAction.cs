/*
 * Runs an edge search between two az/el/range locations and reports one result: a point, or in rod
 * mode a line. Execute subscribes to OnMeasuredEdgeSearch, sends the request with tolerance,
 * clearance zone, stacking and an iteration limit, and keeps the returned transaction id. A
 * negative id is reported at once as an error with zeroed coordinates.
 * controller_OnMeasuredEdgeSearch handles only the reply whose TransID matches, unsubscribes, and
 * builds LineActionData or PointActionData depending on _bRodMeasurement. SetParameters fills
 * these same fields from a split text line before Execute reads them.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller6.Actions
{
    internal class EdgeSearchAction : Action, IEdgeSearchAction
    {
        /// <summary>
        /// Holds the id returned by MeasureEdgeSearch. A negative value is an error code; it is
        /// reset to 0 after the matching reply is handled.
        /// </summary>
        private int _tid = 0;
        /// <summary>The label for the results</summary>
        private string _sLabel = "EdgeSearch";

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

        /// <summary>the stacking value</summary>
        private int _nStacking = 1;
        /// <summary>the Tolerance value</summary>
        private double _rTolerance;
        /// <summary>the ClearanceZone value</summary>
        private double _rClearanceZone;
        /// <summary>max iteraations value</summary>
        private int _nMaxIter = 1;
        /// <summary>True if to be measured as a rod, the retrun will contain the direction of the edge as well </summary>
        private bool _bRodMeasurement;


        /// <summary>
        /// Stored so the reply handler can detach from the controller that Execute attached to.
        /// </summary>
        private IClrController _controller = null;

        public EdgeSearchAction()
        {
        }

        [Category("Parameters"), Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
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
        
        [TypeConverter(typeof(LinearConverter)), Category("Parameters"), Description("The clearance zone value")]
        public double ClearanceZone
        {
            get { return _rClearanceZone; }
            set { _rClearanceZone = value; }
        }
        [TypeConverter(typeof(LinearConverter)), Category("Parameters"), Description("The tolerance value")]
        public double Tolerance
        {
            get { return _rTolerance; }
            set { _rTolerance = value; }
        }
        [Category("Parameters"), Description("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        [Category("Parameters"), Description("Maximum iterations")]
        public int MaxIter
        {
            get { return _nMaxIter; }
            set { _nMaxIter = value; }
        }

        [Category("Parameters"), Description("True if to be measured as a rod, the return contains the direction of the edge as well")]
        public bool RodMeasurement
        {
            get { return _bRodMeasurement; }
            set { _bRodMeasurement = value; }
        }

        #region IAction Members

        /// <summary>
        /// Start executing this action
        /// The Action will raise one event OnActionDone
        /// </summary>
        /// <param name="controller">The controller to use</param>
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            // The handler is attached before the request is sent, so a reply that arrives quickly
            // is still seen.
            controller.OnMeasuredEdgeSearch += new EventHandler<ClrEventArgsTxn<Comm.ITxnClrMeasure>>(controller_OnMeasuredEdgeSearch);

            // Rod measurements always send an iteration limit of 0, whatever MaxIter holds; point
            // measurements send MaxIter. For example, MaxIter 5 with RodMeasurement true sends 0,
            // and with RodMeasurement false sends 5.
            int maxIter = 0;
            if(!_bRodMeasurement)
            {
                maxIter = _nMaxIter;
            }
            // Each location is passed in range, azimuth, elevation order, while SetParameters
            // reads the text in az, el, range order.
            _tid = controller.MeasureEdgeSearch(_rRange1, _rAzimuth1, _rElevation1, _rRange2, _rAzimuth2, _rElevation2, _rTolerance, _rClearanceZone, _nStacking, maxIter);
            // A negative id means no reply will come, so the handler is removed and the error is
            // reported immediately.
            if (_tid < 0)
            {
                controller.OnMeasuredEdgeSearch -= new EventHandler<ClrEventArgsTxn<Comm.ITxnClrMeasure>>(controller_OnMeasuredEdgeSearch);

                ClrError error = (ClrError)_tid;
                ActionData data = null;
                // The error result has the same type a successful run would produce. In rod mode
                // it is LineActionData with all-zero coordinates; otherwise it is PointActionData.
                AzElRange range = new AzElRange(0,0,0);
                AzElRangeQuality result = new AzElRangeQuality(0, 0, 0, 0);
                if (_bRodMeasurement)
                {
                    data = new LineActionData(Label, result, range, error, ErrorLookup.ErrorToString(error));
                }
                else
                {
                    data = new PointActionData(Label, result, error, ErrorLookup.ErrorToString(error));
                }
                FireEventDone(data);
            }
        }

        void controller_OnMeasuredEdgeSearch(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            // Replies carrying another transaction id belong to other requests and are skipped.
            if (_tid == e.TransID)
            {
                _tid = 0;
                if(_controller != null)
                {
                    _controller.OnMeasuredEdgeSearch -= new EventHandler<ClrEventArgsTxn<Comm.ITxnClrMeasure>>(controller_OnMeasuredEdgeSearch);
                }

                // The first location and quality of the reply form the main result in both modes.
                AzElRangeQuality point = new AzElRangeQuality();
                point.Az = e.Txn.Az1;
                point.El = e.Txn.El1;
                point.Range = e.Txn.Range1;
                point.Quality = e.Txn.Quality;

                ActionData data = null;
                // In rod mode the reply's Az2, El2 and Range2 become the second AzElRange of a
                // LineActionData. In point mode those fields are dropped.
                if (_bRodMeasurement)
                {
                    AzElRange point2 = new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2);
                    data = new LineActionData(Label, point, point2, e.Error.ErrorCode, e.Error.ErrorString);
                }
                else
                {
                    data = new PointActionData(Label, point, e.Error.ErrorCode, e.Error.ErrorString);
                }
                // The reply's error code and text are forwarded as they are, so a failed search
                // still completes the action.
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Index 0 is not read. Then come [1] label, [2]-[4] first az, el, range, [5]-[7] second
        /// az, el, range, [8] tolerance, [9] clearance zone, [10] stacking, [11] max iterations and
        /// [12] rod flag. At least 13 entries are needed, or it returns false with nothing changed.
        /// Angles and lengths pass through DisplayFormat from user units. Fields are assigned as
        /// they parse, so a failure partway leaves earlier ones updated.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bRet = false;
            //name,az1,el1,rng1,az2,el2,rng2,tolerance,clearancezone,stacking,maxiter,rod

            if (substrs.Length >= 13)
            {
                bRet = true;
                try
                {
                    // The numbers are parsed with the current culture's decimal separator.
                    double az1 = Convert.ToDouble(substrs[2]);
                    double el1 = Convert.ToDouble(substrs[3]);
                    double rng1 = Convert.ToDouble(substrs[4]);

                    //convert from user units
                    _rAzimuth1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az1);
                    _rElevation1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el1);
                    _rRange1 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(rng1);

                    double az2 = Convert.ToDouble(substrs[5]);
                    double el2 = Convert.ToDouble(substrs[6]);
                    double rng2 = Convert.ToDouble(substrs[7]);

                    _rAzimuth2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az2);
                    _rElevation2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el2);
                    _rRange2 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(rng2);

                    double t = Convert.ToDouble(substrs[8]);
                    // Tolerance and clearance zone are lengths, so they use the linear conversion,
                    // not the angular one.
                    _rTolerance = DisplayFormat.TheInstance.UserUnitsToLinearUnits(t);
                    double cz = Convert.ToDouble(substrs[9]);
                    _rClearanceZone = DisplayFormat.TheInstance.UserUnitsToLinearUnits(cz);

                    // Convert.ToInt32 rejects text with a fractional part such as 2.5, so stacking
                    // and the iteration limit must be written as whole numbers.
                    _nStacking = Convert.ToInt32(substrs[10]);
                    _nMaxIter = Convert.ToInt32(substrs[11]);

                    // The label is written before the rod flag. If that last field fails to parse,
                    // the label has already changed even though false is returned.
                    _sLabel = substrs[1];
                    // Convert.ToBoolean on a string accepts only true or false, ignoring case and
                    // surrounding whitespace. Text such as 1 or yes throws, and the method then
                    // returns false.
                    _bRodMeasurement = Convert.ToBoolean(substrs[12]);
                }
                catch (Exception) { bRet = false; }
            }
            return bRet;
        }

        #endregion
    }
}
