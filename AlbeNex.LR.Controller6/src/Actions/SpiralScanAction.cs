/*
 * Runs a spiral scan on the controller as an event-driven action. Execute subscribes to the
 * controller's scan-data and scan-done events, starts the measurement and keeps the returned
 * transaction id. A negative id is treated as an error code and ends the action at once. Each data
 * batch is filtered by quality, and the kept points are fired as progress and also added to a
 * running list. The done event whose id matches sends that whole list and detaches both handlers.
 * SetParameters fills the settings from a split text command, converting the angles from user
 * units first.
 */
using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Comm;
using System.Drawing.Design;
using System.ComponentModel;

namespace AlbeNex.LR.Controller6.Actions
{
    class SpiralScanAction : Action, ISpiralScanAction
    {
        #region data members
        private string _sLabel = "SpiralScan";
        /// <summary>
        /// Transaction id from MeasureSpiralScan; the done handler acts only when an event's
        /// TransID equals it, and resets it to 0 afterwards.
        /// </summary>
        private int _tid;
        private IClrController _controller;
        /// <summary>
        /// Every point that passed the quality filter across all batches of the current run;
        /// rebuilt by each Execute and sent whole when the scan is done.
        /// </summary>
        private MList<AzElRangeQuality> _actionPoints;
        private double _rStartAngle;
        private double _rLineSpacing = 0.008726646259971648;
        private double _rPointSpacing = 0.017453292519943295;
        private double _rRadialOffset = 0.017453292519943295;
        private double _rTerminationRadius = 0.05235987755982988;
        private int _nStacking = 1;
        private bool _bDoppler = true;
        private double _rRequiredQuality = 30;
        #endregion data members

        #region constructors
        public SpiralScanAction()
        {

        }
        #endregion constructors

        #region properties
        /// <summary>
        /// These properties store and return values as given, with no unit conversion; only
        /// SetParameters converts from user units.
        /// </summary>
        [TypeConverter(typeof(AngleConverter))]
        [Category("Parameters"), Description("The angular spacing between each circular element")]
        public double LineSpacing
        {
            get { return _rLineSpacing; }
            set { _rLineSpacing = value; }
        }

        [TypeConverter(typeof(AngleConverter))]
        [Category("Parameters"), Description("The angular spacing between each point")]
        public double PointSpacing
        {
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }

        [TypeConverter(typeof(AngleConverter))]
        [Category("Parameters"), Description("The angular offset from current point to start scan")]
        public double RadialOffset
        {
            get { return _rRadialOffset; }
            set { _rRadialOffset = value; }
        }

        [TypeConverter(typeof(AngleConverter))]
        [Category("Parameters"), Description("The angular offset from vertical to start scan")]
        public double StartAngle
        {
            get { return _rStartAngle; }
            set { _rStartAngle = value; }
        }

        [TypeConverter(typeof(AngleConverter))]
        [Category("Parameters"), Description("The angular value to terminate the scan")]
        public double TerminationRadius
        {
            get { return _rTerminationRadius; }
            set { _rTerminationRadius = value; }
        }

        [Category("Parameters"), Description("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        [TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
        [Category("Parameters"), Description("Whether or not to use doppler during the scan")]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }

        [Category("Parameters"), Description("The required quality for returned points")]
        public double RequiredQuality
        {
            get { return _rRequiredQuality; }
            set { _rRequiredQuality = value; }
        }

        [Category("Parameters"), Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }
        #endregion


        #region methods
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            // Handlers are attached before the measurement starts so events raised once it runs
            // find them in place; removing them later with new delegates works because delegates
            // compare equal by target and method.
            controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredSpiralScan);
            controller.OnScanDone += new EventHandler<ClrEventArgs>(controller_OnScanDone);
            // The list must exist before any data event can arrive, and starting from a new one
            // keeps points from an earlier run out of this result.
            _actionPoints = new MList<AzElRangeQuality>();
            _tid = _controller.MeasureSpiralScan(_rLineSpacing, _rPointSpacing, _rRadialOffset, _rStartAngle, _rTerminationRadius, _nStacking, _bDoppler);
            // A negative id means the scan did not start: both handlers are removed, the id is
            // cast to a ClrError, and done is fired at once with the still empty point list and
            // the error text.
            if( _tid < 0 )
            {
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredSpiralScan);
                controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                ClrError err = (ClrError)_tid;
                ScanActionData data = new ScanActionData(Label,
                    0,
                    _actionPoints,
                    err,
                    ErrorLookup.ErrorToString(err));
                FireEventDone(data);
            }
        }

        private void controller_OnMeasuredSpiralScan(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // A batch that failed or carries no scan data is dropped without any progress event.
            if( e.Success && e.Txn != null && e.Txn.ScanData != null )
            {
                MList<AzElRangeQuality> actionPoints = new MList<AzElRangeQuality>();
                foreach (AzElRangeVectorQuality point in e.Txn.ScanData)
                {
                    // The test is strictly greater, so with the default of 30 a point of quality
                    // exactly 30 is discarded and one of 30.5 is kept.
                    if (point.Quality > _rRequiredQuality)
                    {
                        // The same new object goes into both lists: the per-batch list for this
                        // progress report and the running list for the final result.
                        AzElRangeQuality newPoint = new AzElRangeQuality(point.Point, point.Quality);
                        _actionPoints.Add(newPoint);
                        actionPoints.Add( newPoint );
                    }
                }
                // Progress carries only this batch's accepted points, with the batch's own error
                // code and text.
                ScanActionData data = new ScanActionData(Label,
                    0,
                    actionPoints,
                    e.Error.ErrorCode,
                    e.Error.ErrorString);
                FireEventProgress(data);
            }
        }

        private void controller_OnScanDone(object sender, ClrEventArgs e)
        {
            // Done events for other transaction ids are ignored.
            if (_tid == e.TransID)
            {
                // Clearing the id means a second done event with the old id no longer matches, so
                // done fires once per run.
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredSpiralScan);
                    _controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                }
                ScanActionData data = new ScanActionData(Label,
                    0,
                    _actionPoints,
                    e.Error.ErrorCode,
                    e.Error.ErrorString);
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Expects at least 10 elements: label at 1, line spacing, point spacing, radial offset,
        /// start angle and termination radius at 2 to 6, stacking at 7, doppler at 8 and required
        /// quality at 9; element 0 is not read. Shorter input returns false and changes nothing.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bFoundOne = false;
            if (substrs.Length >= 10)
            {
                bFoundOne = true;
                try
                {
                    // All values are parsed before any field is assigned, so a parse failure
                    // returns false and leaves every setting as it was; Convert.ToBoolean accepts
                    // only true or false, in any letter case.
                    double lineSpacing = System.Convert.ToDouble(substrs[2]);
                    double pointSpacing = System.Convert.ToDouble(substrs[3]);
                    double radialOffset = System.Convert.ToDouble(substrs[4]);
                    double startAngle = System.Convert.ToDouble(substrs[5]);
                    double terminationRadius = System.Convert.ToDouble(substrs[6]);
                    double qual = System.Convert.ToDouble(substrs[9]);
                    int stackVal = System.Convert.ToInt32(substrs[7]);
                    bool doppler = System.Convert.ToBoolean(substrs[8]);

                    // Only the five angles pass through the display unit conversion; stacking,
                    // doppler and quality are stored as parsed.
                    _rLineSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(lineSpacing);
                    _rPointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(pointSpacing);
                    _rRadialOffset = DisplayFormat.TheInstance.UserUnitsToAngularUnits(radialOffset);
                    _rStartAngle = DisplayFormat.TheInstance.UserUnitsToAngularUnits(startAngle);
                    _rTerminationRadius = DisplayFormat.TheInstance.UserUnitsToAngularUnits(terminationRadius);
                    _nStacking = stackVal;
                    _bDoppler = doppler;
                    _rRequiredQuality = qual;
                    _sLabel = substrs[1];
                }
                catch (Exception ) 
                {
                    bFoundOne = false;
                }
            }
            return bFoundOne;
        }
        #endregion methods
    }
}
