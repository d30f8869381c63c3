namespace AlbeNex.LR.Controller6.Actions
{
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Controller.Actions;
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.Common;

    using System;
    using System.ComponentModel;

    /// <summary>
    /// Section cut.
    /// </summary>
    internal class SectionCutAction : Action, ISectionCutAction
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SectionCutAction"/> class.
        /// </summary>
        public SectionCutAction()
        {
        }
        #endregion Constructor

        #region Private Variables
        /// <summary>
        /// Used as the result name in every progress and done event. SetParameters overwrites it
        /// from the file.
        /// </summary>
        private string _sLabel = "SectionCut";
        /// <summary>
        /// Id of the running transaction. Zero once the run has finished or stopped.
        /// </summary>
        private int _tid;
        private Comm6.TxnClrSectionCut _sectCut = new Comm6.TxnClrSectionCut();
        private IClrController _controller;
        private MList<AzElRangeQuality> _actionPoints;
        #endregion Private Variables

        #region Public Property

        /// <summary>Gets or sets the Result label (in XML command as Result)</summary>
        [Description("The name for the results")]
        [Category("Parameters")]
        public string Label
        {
            get { return this._sLabel; }
            set { this._sLabel = value; }
        }

        /// <summary>
        /// Gets or sets the azimuth plane normal value in the range of  -180..180.
        /// </summary>
        [Category("PlaneNormal")]
        [Description("The azimuth plane normal value")]
        [TypeConverter(typeof(AngleConverter))]
        public double AzPlnNormal {
            // The plane normal is kept in az, el and range form and read from and written to the
            // transaction object directly, with no copy held by this action.
            get => this._sectCut.PlaneNormal.Az;
            set => this._sectCut.PlaneNormal.Az = value;
        }
        /// <summary>
        /// Gets or sets the elevation plane normal value.
        /// </summary>
        /// <value>The el pln normal.</value>
        [Category("PlaneNormal")]
        [Description("The elevation plane normal value")]
        [TypeConverter(typeof(AngleConverter))]
        public double ElPlnNormal {
            get => this._sectCut.PlaneNormal.El;
            set => this._sectCut.PlaneNormal.El = value;
        }
        /// <summary>
        /// Gets or sets the range plane normal value.
        /// </summary>
        /// <value>The range pln normal.</value>
        [Category("PlaneNormal")]
        [Description("The range plane normal value")]
        [TypeConverter(typeof(LinearConverter))]
        public double RangePlnNormal {
            get => this._sectCut.PlaneNormal.Range;
            set => this._sectCut.PlaneNormal.Range = value;
        }

        /// <summary>
        /// Gets or sets the azimuth plane point value in the range of  -180..180.
        /// </summary>
        [Category("PlanePoint")]
        [Description("The azimuth plane point value")]
        [TypeConverter(typeof(AngleConverter))]
        public double AzPlnPoint {
            get => this._sectCut.PlanePoint.Az;
            set => this._sectCut.PlanePoint.Az = value;
        }
        /// <summary>
        /// Gets or sets the elevation plane point value.
        /// </summary>
        /// <value>The el pln Point.</value>
        [Category("PlanePoint")]
        [Description("The elevation plane point value")]
        [TypeConverter(typeof(AngleConverter))]
        public double ElPlnPoint {
            get => this._sectCut.PlanePoint.El;
            set => this._sectCut.PlanePoint.El = value;
        }
        /// <summary>
        /// Gets or sets the range plane point value.
        /// </summary>
        /// <value>The range pln Point.</value>
        [Category("PlanePoint")]
        [Description("The range plane point value")]
        [TypeConverter(typeof(LinearConverter))]
        public double RangePlnPoint {
            get => this._sectCut.PlanePoint.Range;
            set => this._sectCut.PlanePoint.Range = value;
        }

        /// <summary>
        /// Gets or sets the azimuth scan start value in the range of  -180..180.
        /// </summary>
        [Category("ScanStart")]
        [Description("The azimuth scan start value")]
        [TypeConverter(typeof(AngleConverter))]
        public double AzScanStart {
            get => this._sectCut.ScanStart.Az;
            set => this._sectCut.ScanStart.Az = value;
        }
        /// <summary>
        /// Gets or sets the elevation scan start value.
        /// </summary>
        /// <value>The el scan Start.</value>
        [Category("ScanStart")]
        [Description("The elevation scan start value")]
        [TypeConverter(typeof(AngleConverter))]
        public double ElScanStart {
            get => this._sectCut.ScanStart.El;
            set => this._sectCut.ScanStart.El = value;
        }
        /// <summary>
        /// Gets or sets the range scan start value.
        /// </summary>
        /// <value>The range scan Start.</value>
        [Category("ScanStart")]
        [Description("The range scan start value")]
        [TypeConverter(typeof(LinearConverter))]
        public double RangeScanStart {
            get => this._sectCut.ScanStart.Range;
            set => this._sectCut.ScanStart.Range = value;
        }

        /// <summary>
        /// Gets or sets the azimuth scan end value in the range of  -180..180.
        /// </summary>
        [Category("ScanEnd")]
        [Description("The azimuth scan end value")]
        [TypeConverter(typeof(AngleConverter))]
        public double AzScanEnd {
            get => this._sectCut.ScanEnd.Az;
            set => this._sectCut.ScanEnd.Az = value;
        }
        /// <summary>
        /// Gets or sets the elevation scan end value.
        /// </summary>
        /// <value>The el scan End.</value>
        [Category("ScanEnd")]
        [Description("The elevation scan end value")]
        [TypeConverter(typeof(AngleConverter))]
        public double ElScanEnd {
            get => this._sectCut.ScanEnd.El;
            set => this._sectCut.ScanEnd.El = value;
        }
        /// <summary>
        /// Gets or sets the range scan end value.
        /// </summary>
        /// <value>The range scan End.</value>
        [Category("ScanEnd")]
        [Description("The range scan end value")]
        [TypeConverter(typeof(LinearConverter))]
        public double RangeScanEnd {
            get => this._sectCut.ScanEnd.Range;
            set => this._sectCut.ScanEnd.Range = value;
        }

        /// <summary>
        /// Gets or sets the quality threshold.
        /// </summary>
        /// <value>oblivian detection</value>
        [Description("oblivian detection")]
        [Category("Parameters")]
        public double QualityTreshold
        {
            get { return this._sectCut.QualityThreshold; }
            set { this._sectCut.QualityThreshold = value; }
        }

        /// <summary>
        /// Gets or sets the spare1.
        /// </summary>
        /// <value>Reserved</value>
        [Description("Reserved")]
        [Category("Parameters")]
        public double Spare1
        {
            get { return this._sectCut.Spare1; }
            // The value is narrowed to float, so reading it back can differ slightly from what was
            // set.
            set { this._sectCut.Spare1 = (float)value; }
        }

        /// <summary>
        /// Gets or sets the compensation.
        /// </summary>
        /// <value>The compensation.</value>
        [Description("Compensations to perform on the measured points")]
        [Category("Parameters")]
        public Compensation Compensation
        {
            get { return this._sectCut.Compensation; }
            set { this._sectCut.Compensation = value; }
        }

        /// <summary>
        /// Gets or sets the move increment dist.
        /// </summary>
        /// <value>The move increment dist.</value>
        [Description("Approximate distance to move from one measurement to the next")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("Parameters")]
        public double MoveIncrementDist
        {
            get { return this._sectCut.MoveIncrementDist; }
            // The transaction stores this as a float, so precision beyond float is lost on set.
            set { this._sectCut.MoveIncrementDist = (float)value; }
        }

        /// <summary>
        /// Gets or sets the chord height limit.
        /// </summary>
        /// <value>The chord height limit.</value>
        [Description("Maximum chord height allowed")]
        [Category("Parameters")]
        [TypeConverter(typeof(LinearConverter))]
        public double ChordHeightLimit
        {
            get { return this._sectCut.ChordHeightLimit; }
            set { this._sectCut.ChordHeightLimit = (float)value; }
        }

        /// <summary>
        /// Gets or sets the max contig low qual.
        /// </summary>
        /// <value>The max contig low qual.</value>
        [Description("Maximum number contiguous low threshold points")]
        [Category("Parameters")]
        public double MaxContigLowQual
        {
            get { return this._sectCut.MaxContigLowQual; }
            // The count is kept as a float in the transaction, so a fractional value entered here
            // is passed on as is.
            set { this._sectCut.MaxContigLowQual = (float)value; }
        }

        /// <summary>
        /// Gets or sets the max points to measure.
        /// </summary>
        /// <value>The max points to measure.</value>
        [Description("Maximum number of points to measure")]
        [Category("Parameters")]
        public int MaxPointsToMeasure
        {
            get { return this._sectCut.MaxPointsToMeasure; }
            // The editor writes straight into the transaction that Execute sends, so the value set
            // here is the one measured with.
            set { this._sectCut.MaxPointsToMeasure = value; }
        }
        #endregion Public Property

        #region Public Methods

        /// <summary>
        /// Executes the specified controller.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public override void Execute(IClrController controller)
        {
            this._controller = controller;
            // A fresh list per run, so points from an earlier execution are never mixed into this
            // one's results.
            this._actionPoints = new MList<AzElRangeQuality>();

            controller.OnScanData += new System.EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
            controller.OnStop += new System.EventHandler<ClrEventArgs>(this.controller_OnStop);
            controller.OnSectionCutDone += new System.EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>>(this.controller_OnSectionCutDone);

            // Subscribing before the request is sent means no scan data, stop or done event for
            // this transaction can arrive unobserved. A negative id is a controller error code,
            // not a transaction id.
            this._tid = this._controller.MeasureSectionCut(this._sectCut);
            if (this._tid < 0)
            {
                // A rejected request never raises done or stop, so the handlers are removed here,
                // or they would stay attached to the shared controller and react to later
                // transactions.
                controller.OnScanData -= new System.EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                controller.OnStop -= new System.EventHandler<ClrEventArgs>(this.controller_OnStop);
                controller.OnSectionCutDone -= new System.EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>>(this.controller_OnSectionCutDone);

                // The negative id is cast straight to the error enum. The done event carries the
                // empty point list made just above, so listeners get a result with no points.
                ClrError error = (ClrError)this._tid;
                ScanActionData data = new ScanActionData(this.Label, 0, this._actionPoints, error, ErrorLookup.ErrorToString(error));
                FireEventDone(data);
            }
        }

        private void controller_OnSectionCutDone(object sender, ClrEventArgsTxn<ITxnClrSectionCut> e)
        {//this should hopefully be the first event after the scan, we are done.
            // The controller raises this event for every section cut it runs. Only the transaction
            // this action started may finish it, so other ids are ignored.
            if (this._tid != e.TransID)
                return;

            // Clearing the id means a second done event with the same id is ignored instead of
            // firing done twice.
            this._tid = 0;

            if (this._controller != null)
            {
                this._controller.OnScanData -= new System.EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                this._controller.OnStop -= new System.EventHandler<ClrEventArgs>(this.controller_OnStop);
                this._controller.OnSectionCutDone -= new System.EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>>(this.controller_OnSectionCutDone);
            }

            // The result carries every point gathered across all progress events, with the error
            // code and text the controller reported for the transaction.
            ScanActionData data = new ScanActionData(this.Label, 0, this._actionPoints, e.Error.ErrorCode, e.Error.ErrorString);
            FireEventDone(data);
        }

        private void controller_OnStop(object sender, ClrEventArgs e)
        {//we have been stopped
            // A stop is not filtered by transaction id: any stop from the controller ends this
            // action with ERR_STOPPED and the points gathered so far.
            this._tid = 0;
            if (this._controller != null)
            {
                this._controller.OnScanData -= new System.EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                this._controller.OnStop -= new System.EventHandler<ClrEventArgs>(this.controller_OnStop);
                this._controller.OnSectionCutDone -= new System.EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>>(this.controller_OnSectionCutDone);
            }

            ScanActionData data = new ScanActionData(this.Label, 0, this._actionPoints, ClrError.ERR_STOPPED, ErrorLookup.ErrorToString(ClrError.ERR_STOPPED));
            FireEventDone(data);
        }

        private void controller_OnScanData(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // Failed or empty scan packets add nothing and report no progress.
            if (!e.Success || e.Txn == null || e.Txn.ScanData == null)
                return;

            // Progress reports only the points in this packet, while _actionPoints keeps the
            // running total for the final result. The same point objects go into both lists.
            MList<AzElRangeQuality> points = new MList<AzElRangeQuality>();

            foreach (AzElRangeVectorQuality vec in e.Txn.ScanData)
            {
                AzElRangeQuality point = new AzElRangeQuality(vec.Point,vec.Quality);
                this._actionPoints.Add(point);
                points.Add(point);
            }

            ScanActionData data = new ScanActionData(this.Label, 0, points, e.Error.ErrorCode, e.Error.ErrorString);
            FireEventProgress(data);
        }

        /// <summary>
        /// Sets the action parameters from string array
        /// </summary>
        /// <param name="substrs">The substrs parsed from the QDL file.</param>
        /// <returns>A bool indicating success</returns>
        /// <remarks>This is used on a Load from file command and is in the client where the file is parsed</remarks>
        public override bool SetParameters(string[] substrs)
        {
            bool success = false;
            // Index 0 is not read here, so 21 fields means the keyword or token at 0 plus 20
            // parameters. A shorter array leaves every setting unchanged and returns false.
            if (substrs.Length >= 21)
            {
                success = true;
                // Any bad number or unknown compensation name fails the whole load. Fields parsed
                // before the failing one are already stored, so the action can be left partly
                // updated.
                try
                {
                    _sLabel = substrs[1];

                    // The file holds values in the user's display units. Angles and ranges are
                    // turned into the instrument's internal units before they are stored, the same
                    // as the property editor does through its converters.
                    double az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[2]));
                    double el = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[3]));
                    double range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[4]));
                    this._sectCut.PlaneNormal.Az = az;
                    this._sectCut.PlaneNormal.El = el;
                    this._sectCut.PlaneNormal.Range = range;

                    az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[5]));
                    el = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[6]));
                    range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[7]));
                    this._sectCut.PlanePoint.Az = az;
                    this._sectCut.PlanePoint.El = el;
                    this._sectCut.PlanePoint.Range = range;

                    az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[8]));
                    el = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[9]));
                    range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[10]));
                    this._sectCut.ScanStart.Az = az;
                    this._sectCut.ScanStart.El = el;
                    this._sectCut.ScanStart.Range = range;

                    az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[11]));
                    el = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[12]));
                    range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[13]));
                    this._sectCut.ScanEnd.Az = az;
                    this._sectCut.ScanEnd.El = el;
                    this._sectCut.ScanEnd.Range = range;

                    // Threshold, spare and the low-quality count are unitless and stored as read.
                    this._sectCut.QualityThreshold = Convert.ToDouble(substrs[14]);
                    this._sectCut.Spare1 = (float)Convert.ToDouble(substrs[15]);
                    // The compensation name is matched without regard to case against the enum
                    // type of the current value.
                    this._sectCut.Compensation = (Compensation)Enum.Parse(this._sectCut.Compensation.GetType(), substrs[16], true);

                    // Increment and chord height are lengths, so they are converted from user
                    // units and then narrowed to float.
                    this._sectCut.MoveIncrementDist = (float)DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[17]));
                    this._sectCut.ChordHeightLimit = (float)DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[18]));
                    this._sectCut.MaxContigLowQual = (float)Convert.ToDouble(substrs[19]);
                    // Convert.ToInt32 throws on a fractional text, which then lands in the catch
                    // below.
                    this._sectCut.MaxPointsToMeasure = Convert.ToInt32(substrs[20]);
                }
                catch (Exception)
                {
                    success = false;
                }

            }

            return success;
        }
        #endregion Public Methods
    }
}
