namespace AlbeNex.LR.Controller6.Actions
{
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.MathLib;
    using AlbeNex.LR.Controller.Actions;
    using AlbeNex.LR.Core;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// <para>
    /// The track tape action.
    /// </para>
    /// </summary>
    internal class TrackTapeAction : AlbeNex.LR.Controller6.Actions.Action, ITrackTapeAction
    {
        /// <summary>
        /// The clr controller.
        /// </summary>
        private IClrController _controller = null;

        /// <summary>
        /// The transaction id.
        /// </summary>
        private int _tid = 0;

        #region Track Tape Action Parameters
        /// <summary>
        /// The label
        /// </summary>
        private string _sLabel = "TrackTape";

        /// <summary>
        /// The off tape az el range
        /// </summary>
        private AzElRange _aerOffTape = new AzElRange();

        /// <summary>
        /// The on tape az el range
        /// </summary>
        private AzElRange _aerOnTape = new AzElRange();

        /// <summary>
        /// The start tape az el range
        /// </summary>
        private AzElRange _aerStart = new AzElRange();

        /// <summary>
        /// The end tape az el range
        /// </summary>
        private AzElRange _aerEnd = new AzElRange();

        /// <summary>
        /// The tolerance
        /// </summary>
        private double _rTolerance = 0.0002;

        /// <summary>
        /// The stacking
        /// </summary>
        private int _nStacking = 2;

        /// <summary>
        /// The tape width
        /// </summary>
        private double _rTapeWidth = 0.0100;

        /// <summary>
        /// The tape thickness
        /// </summary>
        private double _rTapeThickness = 0.0001;

        /// <summary>
        /// The maximum spacing
        /// </summary>
        private double _rMaxSpacing = 0.02;

        /// <summary>
        /// The minimum spacing
        /// </summary>
        private double _rMinSpacing = 0.002;

        /// <summary>
        /// The maximum chord height
        /// </summary>
        private double _rMaxChordHeight = 0.001;

        /// <summary>
        /// The minimum intersection angle
        /// </summary>
        private double _rMinIntersectionAngle = Math.PI / 4;

        /// <summary>
        /// The number of b spline point
        /// </summary>
        private int _nNumBsplinePoint = 0;
        #endregion

        /// <summary>
        /// The pointer of measured raw data points.
        /// </summary>
        private MList<AzElRangeQuality> _actionPoints = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackTapeAction"/> class.
        /// </summary>
        public TrackTapeAction()
        {
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [Category("Parameters")]
        [Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// Gets or sets the azimuth part of the <see cref="AzElRange"/> offtape.
        /// </summary>
        [Description("The azimuth off tape value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("OffTape")]
        public double AzOffTape
        {
            // Each position property reads and writes one component of the stored position
            // directly, so setting it in the property grid changes what the next run sends.
            get { return _aerOffTape.Az; }
            set { _aerOffTape.Az = value; }
        }

        /// <summary>
        /// Gets or sets the elevation part of the <see cref="AzElRange"/> offtape.
        /// </summary>
        [Description("The elevation off tape value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("OffTape")]
        public double ElOffTape
        {
            get { return _aerOffTape.El; }
            set { _aerOffTape.El = value; }
        }

        /// <summary>
        /// Gets or sets the range part of the <see cref="AzElRange"/> offtape.
        /// </summary>
        [Description("The range off tape value")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("OffTape")]
        public double RangeOffTape
        {
            get { return _aerOffTape.Range; }
            set { _aerOffTape.Range = value; }
        }

        /// <summary>
        /// Gets or sets the azimuth part of the <see cref="AzElRange"/> ontape.
        /// </summary>
        [Description("The azimuth on tape value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("OnTape")]
        public double AzOnTape
        {
            get { return _aerOnTape.Az; }
            set { _aerOnTape.Az = value; }
        }

        /// <summary>
        /// Gets or sets the elevation part of the <see cref="AzElRange"/> ontape.
        /// </summary>
        [Description("The elevation on tape value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("OnTape")]
        public double ElOnTape
        {
            get { return _aerOnTape.El; }
            set { _aerOnTape.El = value; }
        }

        /// <summary>
        /// Gets or sets the range part of the <see cref="AzElRange"/> ontape.
        /// </summary>
        [Description("The range on tape value")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("OnTape")]
        public double RangeOnTape
        {
            get { return _aerOnTape.Range; }
            set { _aerOnTape.Range = value; }
        }

        /// <summary>
        /// Gets or sets the azimuth part of the <see cref="AzElRange"/> start.
        /// </summary>
        [Description("The azimuth start tape value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("StartTape")]
        public double AzStartTape
        {
            get { return _aerStart.Az; }
            set { _aerStart.Az = value; }
        }

        /// <summary>
        /// Gets or sets the elevation part of the <see cref="AzElRange"/> start.
        /// </summary>
        [Description("The elevation start tape value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("StartTape")]
        public double ElStartTape
        {
            get { return _aerStart.El; }
            set { _aerStart.El = value; }
        }

        /// <summary>
        /// Gets or sets the range part of the <see cref="AzElRange"/> start.
        /// </summary>
        [Description("The range start tape value")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("StartTape")]
        public double RangeStartTape
        {
            get { return _aerStart.Range; }
            set { _aerStart.Range = value; }
        }

        /// <summary>
        /// Gets or sets the azimuth part of the <see cref="AzElRange"/> end.
        /// </summary>
        [Description("The azimuth start tape value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("EndTape")]
        public double AzEndTape
        {
            get { return _aerEnd.Az; }
            set { _aerEnd.Az = value; }
        }

        /// <summary>
        /// Gets or sets the elevation part of the <see cref="AzElRange"/> end.
        /// </summary>
        [Description("The elevation start tape value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("EndTape")]
        public double ElEndTape
        {
            get { return _aerEnd.El; }
            set { _aerEnd.El = value; }
        }

        /// <summary>
        /// Gets or sets the range part of the <see cref="AzElRange"/> end.
        /// </summary>
        [Description("The range start tape value")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("EndTape")]
        public double RangeEndTape
        {
            get { return _aerEnd.Range; }
            set { _aerEnd.Range = value; }
        }

        /// <summary>
        /// Gets or sets the tolerance.
        /// </summary>
        [Description("Tolerance")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("Parameters")]
        public double Tolerance
        {
            get { return _rTolerance; }
            set { _rTolerance = value; }
        }

        /// <summary>
        /// Gets or sets the width of the tape.
        /// </summary>
        [Description("Tape width")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("Parameters")]
        public double TapeWidth
        {
            get { return _rTapeWidth; }
            set { _rTapeWidth = value; }
        }

        /// <summary>
        /// Gets or sets the thickness of the tape.
        /// </summary>
        [Description("Tape thickness")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("Parameters")]
        public double TapeThickness
        {
            get { return _rTapeThickness; }
            set { _rTapeThickness = value; }
        }

        /// <summary>
        /// Gets or sets the maximum spacing.
        /// </summary>
        [Description("Maximum spacing")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("Parameters")]
        public double MaxSpacing
        {
            get { return _rMaxSpacing; }
            set { _rMaxSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the minimum spacing.
        /// </summary>
        [Description("Minimum spacing")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("Parameters")]
        public double MinSpacing
        {
            get { return _rMinSpacing; }
            set { _rMinSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the maximum chord height.
        /// </summary>
        [Description("Maximum chord height")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("Parameters")]
        public double MaxChordHeight
        {
            get { return _rMaxChordHeight; }
            set { _rMaxChordHeight = value; }
        }

        /// <summary>
        /// Gets or sets the minimum intersection angle.
        /// </summary>
        [Description("Minimum intersection angle")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("Parameters")]
        public double MinIntersectionAngle
        {
            get { return _rMinIntersectionAngle; }
            set { _rMinIntersectionAngle = value; }
        }

        /// <summary>
        /// Gets or sets the number b spline point.
        /// </summary>
        [Description("Number of B spline point")]
        [Category("Parameters")]
        public int NumBsplinePoint
        {
            get { return _nNumBsplinePoint; }
            set { _nNumBsplinePoint = value; }
        }

        /// <summary>
        /// Gets or sets the number of averaging value.
        /// </summary>
        [Description("The stacking value")]
        [Category("Parameters")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        /// <summary>
        /// <para>
        ///  Execute to run measurement.
        /// </para>
        /// </summary>
        /// <param name="controller">controller class object.</param>
        public override void Execute(IClrController controller)
        {
            _controller = controller;

            // A new list per run keeps points from an earlier execution out of this run's results.
            _actionPoints = new MList<AzElRangeQuality>();

            // Handlers are attached before the job is started so that scan data or completion
            // arriving right after the start call is not missed.
            controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            controller.OnTrackTapeDone += new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>>(controller_OnTrackTapeDone);

            // The returned transaction id ties later controller events to this job; every
            // parameter is passed in the units SetParameters converted to.
            _tid = _controller.TrackTape(
                _aerOffTape,
                _aerOnTape,
                _aerStart,
                _aerEnd,
                _rTolerance,
                _nStacking,
                _rTapeWidth,
                _rTapeThickness,
                _rMaxSpacing,
                _rMinSpacing,
                _rMaxChordHeight,
                _nNumBsplinePoint,
                _rMinIntersectionAngle);

            // A negative transaction id means the job never started, so no done or stop event will
            // follow; the handlers are removed here and the negative value is reported as a
            // ClrError through a single done event instead.
            if (_tid < 0)
            {
                // Unregister events.
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                controller.OnTrackTapeDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>>(controller_OnTrackTapeDone);

                // The negative id is cast straight to ClrError, so the id doubles as the error
                // code on failure.
                ClrError eError = (ClrError)_tid;
                // No points can have arrived yet, so the reported list is the empty one created
                // above.
                ScanActionData ciad = new ScanActionData(Label, 0, _actionPoints, eError, ErrorLookup.ErrorToString(eError));
                base.FireEventDone(ciad);
            }
        }

        /// <summary>
        /// Fires when controller has done for track tape.
        /// </summary>
        /// <param name="sender">Sender object of the function</param>
        /// <param name="e">Event arguments that contains transition id</param>
        private void controller_OnTrackTapeDone(object sender, ClrEventArgsTxn<ITxnClrMeasureTape> e)
        {
            // Only the completion for this action's own transaction is handled; completions
            // carrying another transaction id are ignored and leave the handlers registered.
            if (_tid == e.TransID)
            {
                // Clearing the id before firing done means a repeated completion with the old id
                // no longer matches, so done is fired at most once per transaction through this
                // path.
                _tid = 0;

                // Unregister events
                if (_controller != null)
                {
                    // Removing all three handlers stops later events from reaching an action that
                    // has already reported done.
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                    _controller.OnTrackTapeDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>>(controller_OnTrackTapeDone);
                }

                // The done result carries every point gathered across all scan data events, not
                // only the last batch, together with the controller's own error code and text.
                ScanActionData ciad = new ScanActionData(Label, 0, _actionPoints, e.Error.ErrorCode, e.Error.ErrorString);
                base.FireEventDone(ciad);
            }
        }

        /// <summary>
        /// Fires when controller has stopped.
        /// </summary>
        /// <param name="sender">Sender object of the function</param>
        /// <param name="e">Event arguments</param>
        private void controller_OnStop(object sender, ClrEventArgs e)
        {
            // A stop is not filtered by transaction id, so any controller stop ends this action
            // and reports COMM_E_CONTROLLER_STOPPED with whatever points were gathered so far.
            _tid = 0;

            // Unregister events
            if (_controller != null)
            {
                // The handlers are removed before done is fired so that no further scan data is
                // added once the result has been reported.
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _controller.OnTrackTapeDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>>(controller_OnTrackTapeDone);
            }

            ScanActionData ciad =
                new ScanActionData(
                    Label,
                    0,
                    _actionPoints,
                    ClrError.COMM_E_CONTROLLER_STOPPED,
                    ErrorLookup.ErrorToString(ClrError.COMM_E_CONTROLLER_STOPPED));

            base.FireEventDone(ciad);
        }

        /// <summary>
        /// Fires when controller has scan data.
        /// </summary>
        /// <param name="sender">Sender object of the function</param>
        /// <param name="e">Event arguments that contains transition id and raw data of points</param>
        private void controller_OnScanData(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // Check for errors.
            if (!e.Success || e.Txn == null || e.Txn.ScanData == null)
            {
                // A failed or empty scan data event is dropped without reporting, so it neither
                // adds points nor fires progress.
                return;
            }

            // Each batch goes into a fresh list for the progress event, while the same points are
            // also appended to the running list that the done or stop result reports.
            MList<AzElRangeQuality> liMeas = new MList<AzElRangeQuality>();
            AzElRangeQuality pdp; 
            foreach (AzElRangeVectorQuality pIntelliProbePoint in e.Txn.ScanData)
            {
                pdp = new AzElRangeQuality(pIntelliProbePoint.Point, pIntelliProbePoint.Quality);
                _actionPoints.Add(pdp);
                liMeas.Add(pdp);
            }

            ScanActionData ciad = new ScanActionData(Label, 0, liMeas, e.Error.ErrorCode, e.Error.ErrorString);
            FireEventProgress(ciad);
        }

        /// <summary>
        /// <para>
        /// SetParameters is called directly after creating the object.</para>
        /// <para>
        /// This function will only return false if there was a failure
        /// interpreting the actions parameters.
        /// </para>
        /// </summary>
        /// <returns>bool, sucess or failure</returns>
        public override bool SetParameters(string[] substrs)
        {
            bool bReturn = false;
            // Index 0 is never read; fields 1 through 22 must all be present, so fewer than 23
            // entries leaves every parameter unchanged and returns false.
            if (substrs.Length >= 23)
            {
                bReturn = true;

                // A conversion failure partway through leaves the fields set before it already
                // changed, while the later ones keep their prior values.
                try
                {
                    _sLabel = substrs[1];
                    // Angles and lengths come in user display units and are converted to the
                    // instrument's angular and linear units before storage.
                    double rAz = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[2]));
                    double rEl = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[3]));
                    double rRange = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[4]));
                    // The three values of each position are converted into locals first and
                    // assigned together, so a bad azimuth or elevation leaves that position's
                    // fields untouched.
                    _aerOffTape.Az = rAz;
                    _aerOffTape.El = rEl;
                    _aerOffTape.Range = rRange;
                    rAz = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[5]));
                    rEl = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[6]));
                    rRange = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[7]));
                    _aerOnTape.Az = rAz;
                    _aerOnTape.El = rEl;
                    _aerOnTape.Range = rRange;
                    rAz = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[8]));
                    rEl = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[9]));
                    rRange = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[10]));
                    _aerStart.Az = rAz;
                    _aerStart.El = rEl;
                    _aerStart.Range = rRange;
                    rAz = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[11]));
                    rEl = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[12]));
                    rRange = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[13]));
                    _aerEnd.Az = rAz;
                    _aerEnd.El = rEl;
                    _aerEnd.Range = rRange;
                    _rTolerance = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[14]));
                    // Stacking and the B spline point count are plain integers and take no unit
                    // conversion.
                    _nStacking = System.Convert.ToInt32(substrs[15]);
                    _rTapeWidth = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[16]));
                    _rTapeThickness = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[17]));
                    _rMaxSpacing = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[18]));
                    _rMinSpacing = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[19]));
                    _rMaxChordHeight = DisplayFormat.TheInstance.UserUnitsToLinearUnits(System.Convert.ToDouble(substrs[20]));
                    _nNumBsplinePoint = System.Convert.ToInt32(substrs[21]);
                    // The minimum intersection angle is the last field read, at index 22, which is
                    // why 23 entries are required.
                    _rMinIntersectionAngle = DisplayFormat.TheInstance.UserUnitsToAngularUnits(System.Convert.ToDouble(substrs[22]));
                }
                catch (Exception)
                {
                    bReturn = false;
                }
            }

            return bReturn;
        }
    }
}
