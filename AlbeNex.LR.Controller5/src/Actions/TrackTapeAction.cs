/*
 * Sets up a tape-tracking measurement, starts it on a controller and reports the points it streams
 * back, then the final outcome, as progress and done events. SetParameters or the properties fill
 * the fields, and Execute then hands those fields to the controller's TrackTape call. Execute
 * subscribes to three controller events before that call. TrackTape returns a transaction id, and
 * a negative id is reported at once as an error. Scan-data callbacks add each batch of points to a
 * shared list and report that batch as progress, while the done and stop callbacks unsubscribe and
 * report the whole list.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.CabinetLib;

namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>
    /// Each Execute runs one tape-tracking transaction, and the instance keeps per-run state in
    /// _tid, _controller and _actionPoints between the controller callbacks.
    /// </summary>
    class TrackTapeAction : Action, ITrackTapeAction
    {
        /// <summary>
        /// Holds the id that TrackTape returned: a negative value is an error code, and 0 means no
        /// transaction is running. OnTrackTapeDone compares it with each event's TransID so that it
        /// ignores completions of other transactions.
        /// </summary>
        int _tid;
        /// <summary>
        /// Kept from Execute so the done and stop handlers can unsubscribe from the same
        /// controller; it is null until Execute has run.
        /// </summary>
        IClrController _controller;
        /// <summary>
        /// Collects every point received during the current run and goes out with the done event;
        /// Execute replaces it, so a rerun starts with an empty list.
        /// </summary>
        MList<AzElRangeQuality> _actionPoints;
        string _sLabel = "TrackTape";
        /// <summary>
        /// The off-tape, on-tape, start and end positions are passed to TrackTape in that order;
        /// the public Az/El/Range properties read and write their components directly.
        /// </summary>
        AzElRange _aerOffTape = new AzElRange();
        AzElRange _aerOnTape = new AzElRange();
        AzElRange _aerStart = new AzElRange();
        AzElRange _aerEnd = new AzElRange();
        /// <summary>
        /// These defaults are what Execute sends unless the properties or SetParameters change
        /// them; SetParameters stores the linear values after UserUnitsToLinearUnits conversion.
        /// </summary>
        double _rTolerance = 0.0002;
        int _nStacking = 2;
        double _rTapeWidth = 0.010;
        double _rTapeThickness = 0.0001;
        double _rMaxSpacing = 0.020;
        double _rMinSpacing = 0.002;
        double _rMaxChordHeight = 0.001;
        /// <summary>
        /// Has no initializer, so it is 0 unless it is set through NumBsplinePoint or by the 22nd
        /// command field.
        /// </summary>
        int _nNumBsplinePoint;
        /// <summary>
        /// Math.PI / 4 is in radians; SetParameters overwrites it with the value from
        /// UserUnitsToAngularUnits.
        /// </summary>
        double _rMinIntersectionAngle = Math.PI / 4; // 45 deg

        #region ITrackTapeAction Members

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        [Description("The name for the results")]
        [Category("Parameters")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// Gets or sets the az off tape.
        /// </summary>
        /// <value>The az off tape.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("The azimuth off tape value")]
        [Category("OffTape")]
        public double AzOffTape
        {
            // Writes straight into the component of _aerOffTape, so the change is used by the next
            // Execute and not by a transaction that is already running.
            get { return _aerOffTape.Az; }
            set { _aerOffTape.Az = value; }
        }

        /// <summary>
        /// Gets or sets the el off tape.
        /// </summary>
        /// <value>The el off tape.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("The elevation off tape value")]
        [Category("OffTape")]
        public double ElOffTape
        {
            get { return _aerOffTape.El; }
            set { _aerOffTape.El = value; }
        }

        /// <summary>
        /// Gets or sets the range off tape.
        /// </summary>
        /// <value>The range off tape.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("The range off tape value")]
        [Category("OffTape")]
        public double RangeOffTape
        {
            get { return _aerOffTape.Range; }
            set { _aerOffTape.Range = value; }
        }

        /// <summary>
        /// Gets or sets the az on tape.
        /// </summary>
        /// <value>The az on tape.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("The azimuth on tape value")]
        [Category("OnTape")]
        public double AzOnTape
        {
            get { return _aerOnTape.Az; }
            set { _aerOnTape.Az = value; }
        }

        /// <summary>
        /// Gets or sets the el on tape.
        /// </summary>
        /// <value>The el on tape.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("The elevation on tape value")]
        [Category("OnTape")]
        public double ElOnTape
        {
            get { return _aerOnTape.El; }
            set { _aerOnTape.El = value; }
        }

        /// <summary>
        /// Gets or sets the range on tape.
        /// </summary>
        /// <value>The range on tape.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("The range on tape value")]
        [Category("OnTape")]
        public double RangeOnTape
        {
            get { return _aerOnTape.Range; }
            set { _aerOnTape.Range = value; }
        }

        /// <summary>
        /// Gets or sets the az start tape.
        /// </summary>
        /// <value>The az start tape.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("The azimuth start tape value")]
        [Category("StartTape")]
        public double AzStartTape
        {
            get { return _aerStart.Az; }
            set { _aerStart.Az = value; }
        }

        /// <summary>
        /// Gets or sets the el start tape.
        /// </summary>
        /// <value>The el start tape.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("The elevation start tape value")]
        [Category("StartTape")]
        public double ElStartTape
        {
            get { return _aerStart.El; }
            set { _aerStart.El = value; }
        }

        /// <summary>
        /// Gets or sets the range start tape.
        /// </summary>
        /// <value>The range start tape.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("The range start tape value")]
        [Category("StartTape")]
        public double RangeStartTape
        {
            get { return _aerStart.Range; }
            set { _aerStart.Range = value; }
        }

        /// <summary>
        /// Gets or sets the az end tape.
        /// </summary>
        /// <value>The az end tape.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("The azimuth start tape value")]
        [Category("EndTape")]
        public double AzEndTape
        {
            get { return _aerEnd.Az; }
            set { _aerEnd.Az = value; }
        }

        /// <summary>
        /// Gets or sets the el end tape.
        /// </summary>
        /// <value>The el end tape.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("The elevation start tape value")]
        [Category("EndTape")]
        public double ElEndTape
        {
            get { return _aerEnd.El; }
            set { _aerEnd.El = value; }
        }

        /// <summary>
        /// Gets or sets the range end tape.
        /// </summary>
        /// <value>The range end tape.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("The range start tape value")]
        [Category("EndTape")]
        public double RangeEndTape
        {
            get { return _aerEnd.Range; }
            set { _aerEnd.Range = value; }
        }

        /// <summary>
        /// Gets or sets the tolerance.
        /// </summary>
        /// <value>The tolerance.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("Tolerance")]
        [Category("Parameters")]
        public double Tolerance
        {
            get { return _rTolerance; }
            set { _rTolerance = value; }
        }

        #region TapeBallmetrics


        /// <summary>
        /// Gets or sets the TapeWidth.
        /// </summary>
        /// <value>The TapeWidth.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("Tape width")]
        [Category("Parameters")]
        public double TapeWidth
        {
            get { return _rTapeWidth; }
            set { _rTapeWidth = value; }
        }

        /// <summary>
        /// Gets or sets the TapeThickness.
        /// </summary>
        /// <value>The TapeThickness.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("Tape thickness")]
        [Category("Parameters")]
        public double TapeThickness
        {
            get { return _rTapeThickness; }
            set { _rTapeThickness = value; }
        }

        /// <summary>
        /// Gets or sets the MaxSpacing.
        /// </summary>
        /// <value>The MaxSpacing.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("Maximum spacing")]
        [Category("Parameters")]
        public double MaxSpacing
        {
            get { return _rMaxSpacing; }
            set { _rMaxSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the MinSpacing.
        /// </summary>
        /// <value>The MinSpacing.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("Minimum spacing")]
        [Category("Parameters")]
        public double MinSpacing
        {
            get { return _rMinSpacing; }
            set { _rMinSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the _rMaxChordHeight.
        /// </summary>
        /// <value>The MaxChordHeight.</value>
        [TypeConverter(typeof(LinearConverter))]
        [Description("Maximum chord height")]
        [Category("Parameters")]
        public double MaxChordHeight
        {
            get { return _rMaxChordHeight; }
            set { _rMaxChordHeight = value; }
        }

        /// <summary>
        /// Gets or sets the minimum intersection angle.
        /// </summary>
        /// <value>The minimum intersection angle.</value>
        [TypeConverter(typeof(AngleConverter))]
        [Description("Minimum intersection angle")]
        [Category("Parameters")]
        public double MinIntersectionAngle
        {
            get { return _rMinIntersectionAngle; }
            set { _rMinIntersectionAngle = value; }
        }

        /// <summary>
        /// Gets or sets the number of Bsplind points.
        /// </summary>
        /// <value>The number of Bsplind points.</value>
        [Description("Number of B spline point")]
        [Category("Parameters")]
        public int NumBsplinePoint
        {
            get { return _nNumBsplinePoint; }
            set { _nNumBsplinePoint = value; }
        }
        #endregion

        /// <summary>
        /// Gets or sets the stacking.
        /// </summary>
        /// <value>The stacking.</value>
        [Description("The stacking value")]
        [Category("Parameters")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }
        #endregion
    
        /// <summary>
        /// Starts the measurement with the current field values and returns without waiting; the
        /// result arrives later through the subscribed handlers, or straight away as a done event
        /// if TrackTape refuses the request.
        /// </summary>
        public override void Execute(IClrController controller)
        {
            _controller = controller;

            // A fresh list per run means the done event of one run never includes points from an
            // earlier run.
            _actionPoints = new MList<AzElRangeQuality>();
            // The handlers are attached before TrackTape is called, so events the controller
            // raises once the transaction starts already reach this action.
            controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            controller.OnTrackTapeDone += new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>>(controller_OnTrackTapeDone);
            _tid = _controller.TrackTape(_aerOffTape, _aerOnTape, _aerStart, _aerEnd, _rTolerance,_nStacking, _rTapeWidth, _rTapeThickness, _rMaxSpacing, _rMinSpacing, _rMaxChordHeight, _nNumBsplinePoint, _rMinIntersectionAngle);
            // A negative transaction id means the controller rejected the request and no events
            // for it will follow, so the handlers are removed at once and done is fired here with
            // an empty point list.
            if (_tid < 0)
            {
                // Removing with a newly built delegate works because delegates compare equal when
                // they share the same target and method.
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                controller.OnTrackTapeDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>>(controller_OnTrackTapeDone);

                // The negative id is itself the error code: for example, a return of -5 becomes
                // (ClrError)(-5), and ErrorLookup turns that into the message text.
                ClrError error = (ClrError)_tid;
                ScanActionData data = new ScanActionData(Label, 0, _actionPoints, error, ErrorLookup.ErrorToString(error));
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Ends the run when the controller reports completion, unsubscribing and firing done with
        /// every point gathered since Execute.
        /// </summary>
        void controller_OnTrackTapeDone(object sender, ClrEventArgsTxn<ITxnClrMeasureTape> e)
        {
            // Completions carrying another transaction's id are ignored, and this action's
            // handlers stay attached until its own id arrives.
            if (_tid == e.TransID)
            {
                // Clearing the id before firing done means a repeated completion with the same id
                // no longer matches.
                _tid = 0;
                // The null check covers a callback arriving on an instance whose Execute did not
                // store a controller.
                if (null != _controller)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                    _controller.OnTrackTapeDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>>(controller_OnTrackTapeDone);
                }
                // The error code and text come from the transaction itself, so a completion that
                // failed still delivers the points collected up to that moment.
                ScanActionData data = new ScanActionData(Label, 0, _actionPoints, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Any stop from the controller ends this action, with no transaction check, and the done
        /// event reports ERR_ACTION_STOP together with the points gathered so far.
        /// </summary>
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            _tid = 0;
            if (null != _controller)
            {
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _controller.OnTrackTapeDone -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>>(controller_OnTrackTapeDone);
            }

            // Stopping is reported through the same done event as normal completion, and only the
            // error code tells the two apart.
            ScanActionData data = new ScanActionData(Label, 0, _actionPoints, ClrError.ERR_ACTION_STOP, ErrorLookup.ErrorToString(ClrError.ERR_ACTION_STOP));
            FireEventDone(data);
        }


        /// <summary>
        /// Turns each batch of scan points into quality-tagged points, adds them to the run total
        /// and reports only the new batch as progress.
        /// </summary>
        void controller_OnScanData(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // Unsuccessful events, or events with no transaction or no scan data, are dropped
            // without any progress event, and the running list is left as it was.
            if (!e.Success || null == e.Txn || null == e.Txn.ScanData)
                return;

            // Each point goes into both lists: for example, batches of 3 and then 4 points give
            // progress events with 3 and 4 points, and a done event with all 7.
            MList<AzElRangeQuality> list = new MList<AzElRangeQuality>();
            foreach (AzElRangeVectorQuality pt in e.Txn.ScanData)
            {
                // Only Point and Quality are copied from each scanned item into the
                // AzElRangeQuality that is stored.
                AzElRangeQuality p = new AzElRangeQuality(pt.Point, pt.Quality);
                _actionPoints.Add(p);
                list.Add(p);
            }
            ScanActionData data = new ScanActionData(Label, 0, list, e.Error.ErrorCode, e.Error.ErrorString);
            FireEventProgress(data);
        }

        #region ITransientAction Members

        /// <summary>
        /// Reads the fields from a command already split into parts: element 0 is the command
        /// itself and elements 1 to 22 are the values, so fewer than 23 parts returns false and
        /// anything after element 22 is ignored.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bRet = false;
            int nStrLength = substrs.Length;
            if (nStrLength >= 23) // :RES_MEAS:TRK_TAPE [results label],[azO],[elO],[rangeO],[azN],[elN],[rangeN],[azS],[elS],[rangeS],[azE],[elE],[rangeE],[tolernace],[stacking],[tapeWidth],[tapeThickness],[maxSpace],[minSpace],[maxChord],[numBspline],[MinIntAng]
            {
                // Command is valid.
                bRet = true;

                // Fields are assigned in order, so if one conversion throws, the fields before it
                // keep their new values and the rest keep their old ones, yet the method still
                // returns false.
                try
                {
                    // The label is taken as given, with no conversion and no check for an empty
                    // value.
                    _sLabel = substrs[1];
                    double rAzO = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[2]));
                    double rElO = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[3]));
                    // Ranges are converted through UserUnitsToLinearUnits instead of the angular
                    // conversion.
                    double rRangeO = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[4]));
                    _aerOffTape.Az = rAzO;
                    _aerOffTape.El = rElO;
                    _aerOffTape.Range = rRangeO;
                    double rAzN = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[5]));
                    double rElN = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[6]));
                    double rRangeN = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[7]));
                    _aerOnTape.Az = rAzN;
                    _aerOnTape.El = rElN;
                    _aerOnTape.Range = rRangeN;

                    double rAzS = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[8]));
                    double rElS = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[9]));
                    double rRangeS = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[10]));
                    _aerStart.Az = rAzS;
                    _aerStart.El = rElS;
                    _aerStart.Range = rRangeS;

                    double rAzE = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[11]));
                    double rElE = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[12]));
                    double rRangeE = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[13]));
                    _aerEnd.Az = rAzE;
                    _aerEnd.El = rElE;
                    _aerEnd.Range = rRangeE;
                    // The tolerance is a length, so it takes the linear conversion, as do the
                    // width, thickness, spacing and chord-height fields that follow.
                    _rTolerance = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[14]));
                    // Stacking is parsed as a whole number with no unit conversion; text such as
                    // "2.5" makes Convert.ToInt32 throw, and the catch below turns that into a
                    // false return.
                    _nStacking = Convert.ToInt32(substrs[15]);
                    _rTapeWidth = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[16]));
                    _rTapeThickness = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[17]));
                    _rMaxSpacing = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[18]));
                    _rMinSpacing = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[19]));
                    _rMaxChordHeight = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[20]));
                    // The B-spline point count is also an integer with no unit conversion, and a
                    // zero or negative value passes through unchecked.
                    _nNumBsplinePoint = Convert.ToInt32(substrs[21]);
                    // The minimum intersection angle uses the angular conversion, so it is stored
                    // in the same units as the default Math.PI / 4.
                    _rMinIntersectionAngle = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[22]));
                }
                catch (Exception)
                {
                    // Any parse or conversion exception, such as FormatException or
                    // OverflowException, only sets the result to false; nothing is rethrown or
                    // logged.
                    bRet = false;
                }
            }// if
            // True only when there were enough parts and every conversion succeeded.
            return bRet;
        }

        #endregion
    }
}
