using System;
using System.ComponentModel;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>
    /// Fast Metrology
    /// </summary>
    internal class FastMetrologyAction : Action, IFastMetrologyAction
    {
        /// <summary>
        /// The error code reported when the operation was stopped.
        /// </summary>
        private const ClrError OperationStoppedError = (ClrError)(-10016);

        private string _sLabel = "FastMetrology";
        private MList<AzElRange> _scanPoints = new MList<AzElRange>();
        private Int32 _nStacking = 1;
        private Int32 _nPointsPerSegment = 10;
        private double _rShortSegmentLength = 0.0005;

        /// <summary>
        /// The Transaction ID
        /// </summary>
        private int _tid;

        /// <summary>
        /// The controller
        /// </summary>
        private IClrController _controller;

        /// <summary>
        /// The list of measured points.
        /// </summary>
        private MList<AzElRangeQuality> _actionPoints;

        /// <summary>
        /// Initializes a new instance of the <see cref="FastMetrologyAction"/> class.
        /// </summary>
        public FastMetrologyAction() : base() { }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Description("The name for the results"), Category("Parameters")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// Gets or sets the scan points.
        /// </summary>
        /// <value>The scan points.</value>
        [Description("The scan points"), Category("Parameters")]
        public MList<AzElRange> ScanPoints
        {
            get { return _scanPoints; }
            set { _scanPoints = value; }
        }

        /// <summary>
        /// Gets or sets the stacking number
        /// </summary>
        [Description("The stacking value"), Category("Parameters")]
        public Int32 Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        /// <summary>
        /// Gets or sets the number of points per segment.
        /// </summary>
        /// <value>The number of points per segment.</value>
        [Description("Points per segment"), Category("Parameters")]
        public Int32 PointsPerSegment
        {
            get { return _nPointsPerSegment; }
            set { _nPointsPerSegment = value; }
        }

        /// <summary>
        /// Gets or sets the length of the short segment.
        /// </summary>
        /// <value>The length of the short segment.</value>
        [Description("Short segment length"), Category("Parameters")]
        [TypeConverter(typeof(LinearConverter))]
        public double ShortSegmentLength
        {
            get { return _rShortSegmentLength; }
            set { _rShortSegmentLength = value; }
        }

        // overridden methods
        public override void Execute(IClrController controller)
        {
            _controller = controller;

            // reset the points
            _actionPoints = new MList<AzElRangeQuality>();

            // Handlers are attached before the measurement starts, so any event raised once it
            // begins finds them in place.
            controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            controller.OnUserPatternMetrologyDone += new EventHandler<ClrEventArgsTxn<ITxnClrMeasureUserPatternMetrology>>(controller_OnUserPatternMetrologyDone);

            // The controller call takes a plain array, so the list of points is copied into one of
            // the same length.
            AzElRange[] points = new AzElRange[_scanPoints.Count];
            for (int i = 0; i < _scanPoints.Count; i++)
                points[i] = _scanPoints[i];
            _tid = _controller.MeasureUserPatternMetrology(points, _nStacking, _nPointsPerSegment, _rShortSegmentLength);

            // A negative transaction id is an error code, not a transaction. No events will
            // follow, so the handlers are removed and completion is reported here with that code.
            if (_tid < 0)
            {
                // Removing a newly built delegate works because delegate equality compares the
                // target object and the method, not the instance.
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                controller.OnUserPatternMetrologyDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureUserPatternMetrology>>(controller_OnUserPatternMetrologyDone);

                ClrError ce = (ClrError)this._tid;
                ScanActionData sad = new ScanActionData(Label, 0, _actionPoints, ce, ErrorLookup.ErrorToString(ce));
                FireEventDone(sad);
            }
        }

        /// <summary>
        /// Handles the OnUserPatternMetrologyDone event of the controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn{ITxnClrMeasureUserPatternMetrology}"/> instance containing the event data.</param>
        private void controller_OnUserPatternMetrologyDone(object sender, ClrEventArgsTxn<ITxnClrMeasureUserPatternMetrology> e)
        {
            // The done event may be for other transactions, so only the one whose id matches this
            // run's id finishes the action.
            if (_tid == e.TransID)
            {
                // Zero marks that no transaction is pending for this action.
                _tid = 0;

                if (_controller != null)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                    _controller.OnUserPatternMetrologyDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureUserPatternMetrology>>(controller_OnUserPatternMetrologyDone);
                }

                // Completion carries every point collected across all progress batches, along with
                // the controller's error code and text.
                ScanActionData sad = new ScanActionData(Label, 0, _actionPoints, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(sad);
            }
        }

        /// <summary>
        /// Handles the OnStop event of the controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgs"/> instance containing the event data.</param>
        private void controller_OnStop(object sender, ClrEventArgs e)
        {
            // Unlike the done event, a stop is not checked against the transaction id, so any stop
            // ends this action.
            _tid = 0;

            if (_controller != null)
            {
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _controller.OnUserPatternMetrologyDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureUserPatternMetrology>>(controller_OnUserPatternMetrologyDone);
            }

            // A stop is reported as completion with the fixed stopped code, along with the points
            // collected so far.
            ScanActionData sad = new ScanActionData(Label, 0, _actionPoints, OperationStoppedError, ErrorLookup.ErrorToString(OperationStoppedError));
            FireEventDone(sad);
        }

        /// <summary>
        /// Handles the OnScanData event of the controller control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.Controller.ClrEventArgsTxn{ITxnClrScanData}"/> instance containing the event data.</param>
        private void controller_OnScanData(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // A failed or empty batch is dropped without a progress report and leaves the
            // collected points unchanged.
            if (!e.Success || e.Txn == null || e.Txn.ScanData == null)
            {
                return;
            }

            MList<AzElRangeQuality> newPoints = new MList<AzElRangeQuality>();

            // Each point goes into both lists. Progress reports only this batch, while the running
            // list is kept for the final completion report.
            foreach (AzElRangeVectorQuality p in e.Txn.ScanData)
            {
                AzElRangeQuality p2 = new AzElRangeQuality(p.Point, p.Quality);
                _actionPoints.Add(p2);
                newPoints.Add(p2);
            }

            ScanActionData sad = new ScanActionData(Label, 0, newPoints, e.Error.ErrorCode, e.Error.ErrorString);
            FireEventProgress(sad);
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="substrs">The substrs.</param>
        /// <returns>returns bool - to indicate if all parameters have set.</returns>
        public override bool SetParameters(string[] substrs)
        {
            // The result stays false unless at least five fields are present.
            bool bAllOK = false;
            // SCAN LABEL STACKING POINTS_PER_SEGMENT SHORT_SEGMENT_LENGTH
            //  values

            if (substrs.Length >= 5)
            {
                bAllOK = true;
                try
                {
                    double _rValue;
                    // The length is entered in display units and converted to internal linear
                    // units before it is stored.
                    _rValue = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[4]));
                    _rShortSegmentLength = _rValue;
                    _sLabel = substrs[1];
                    _nStacking = Convert.ToInt32(substrs[2]);
                    _nPointsPerSegment = Convert.ToInt32(substrs[3]);

                    // Points are cleared before parsing, so a new command replaces the list
                    // instead of adding to it.
                    _scanPoints.Clear();
                    // Fields are read from the last one backwards, so points are stored in the
                    // reverse of their order in the command. An empty field ends the scan early.
                    for (Int32 ii = substrs.Length - 1; ii > 4; ii--)
                    {
                        if (substrs[ii] == "")
                            break;

                        String sCurrent = substrs[ii];
                        String[] sValues;
                        sValues = sCurrent.Split(new char[] { ',' });
                        // A point field has the form "SCAN POINT,az,el,range". Az and El are
                        // converted as angles and Range as a length.
                        if (sValues.Length >= 4 && sValues[0] == "SCAN POINT")
                        {
                            double _a, _b;
                            _rValue = Convert.ToDouble(sValues[1]);
                            _a = Convert.ToDouble(sValues[2]);
                            _b = Convert.ToDouble(sValues[3]);
                            AzElRange p = new AzElRange();
                            p.Az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(_rValue);
                            p.El = DisplayFormat.TheInstance.UserUnitsToAngularUnits(_a);
                            p.Range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(_b);
                            _scanPoints.Add(p);
                        }
                        else
                        {
                            // Any other field makes the result false and ends the loop.
                            bAllOK = false;
                            break;
                        }
                    }
                }
                catch (System.Exception)
                {
                    // On a conversion exception the result is false. Fields already assigned
                    // before the failure keep their new values.
                    bAllOK = false;
                }
            }
            return bAllOK;
        }
    }
}
