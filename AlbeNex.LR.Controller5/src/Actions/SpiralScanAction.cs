/*
 * Runs one spiral scan on a controller and turns the points it returns into progress and
 * completion events. Execute stores the controller, attaches three handlers and starts the scan,
 * keeping the returned transaction id in _tid. A negative id is reported at once as an error, and
 * the handlers are removed again. While the handlers are attached, each batch of scan data is
 * filtered by quality into both a running list and a per-batch progress event. The done event
 * whose id matches _tid, or any stop event, detaches the handlers and reports the running list;
 * SetParameters fills the scan settings from a split text command before Execute reads them.
 */
using System;
using System.Linq;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using System.ComponentModel;

namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>
    /// Summary description for SpiralScanAction.
    /// </summary>
    internal class SpiralScanAction : Action, ISpiralScanAction
    {
        #region *** Private Members ***

        private string _sLabel = "SpiralScan";
        /// <summary>
        /// The angular defaults are written in degrees and scaled by
        /// Conversions.ONE_DEGREE_IN_RADIANS, so this field starts at half a degree expressed
        /// through that constant.
        /// </summary>
        private double _rLineSpacing = 0.5 * Conversions.ONE_DEGREE_IN_RADIANS;
        private double _rPointSpacing = 1.0 * Conversions.ONE_DEGREE_IN_RADIANS;
        private double _rRadialOffset = 1.0 * Conversions.ONE_DEGREE_IN_RADIANS;
        private double _rStartAngle = 0.0 * Conversions.ONE_DEGREE_IN_RADIANS;
        private double _rTerminationRadius = 3.0 * Conversions.ONE_DEGREE_IN_RADIANS;
        private int _nStacking = 1;
        private bool _bDoppler = true;
        /// <summary>
        /// Holds the transaction id returned by MeasureSpiralScan, where negative values are
        /// controller error codes. It is set back to 0 once the scan is done or stopped.
        /// </summary>
        private int _tid;
        /// <summary>
        /// A point is kept only when its quality is strictly above this value, so with the default
        /// 30.0 a point of quality exactly 30.0 is dropped.
        /// </summary>
        private double _rRequiredQuality = 30.0;
        private IClrController _controller;
        /// <summary>
        /// Holds every point accepted during the current Execute. It is replaced on each Execute
        /// and passed whole to the done event, including on stop.
        /// </summary>
        private MList<AzElRangeQuality> _actionPoints;

        #endregion

        #region *** Public Properties ***

        /// <summary>
        /// Gets or sets the angular spacing between each circular element
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The angular spacing between each circular element"),
        TypeConverterAttribute(typeof(AngleConverter))]
        public double LineSpacing
        {
            get { return _rLineSpacing; } 
            set { _rLineSpacing = value; }
        }
        /// <summary>
        /// Gets or sets the angular spacing between each point
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The angular spacing between each point"),
        TypeConverterAttribute(typeof(AngleConverter))]
        public double PointSpacing
        {
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }
        /// <summary>
        /// Gets or sets the angular offset from the current point to start the scan
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The angular offset from current point to start scan"),
        TypeConverterAttribute(typeof(AngleConverter))]
        public double RadialOffset
        {
            get { return _rRadialOffset; }
            set { _rRadialOffset = value; }
        }
        /// <summary>
        /// Gets or sets the angular offset from vertical to start the scan
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The angular offset from vertical to start scan"),
        TypeConverterAttribute(typeof(AngleConverter))]
        public double StartAngle
        {
            get { return _rStartAngle; }
            set { _rStartAngle = value; }
        }
        /// <summary>
        /// Gets or sets the angular value that terminates the scan
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The angular value to terminate the scan"),
        TypeConverterAttribute(typeof(AngleConverter))]
        public double TerminationRadius
        {
            get { return _rTerminationRadius; }
            set { _rTerminationRadius = value; }
        }
        /// <summary>
        /// Gets or sets the stacking value
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }
        /// <summary>
        /// Gets or sets whether doppler is used during the scan
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("Whether or not to use doppler during the scan"),
        TypeConverterAttribute(typeof(System.ComponentModel.BooleanConverter))]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }
        /// <summary>
        /// Gets or sets the required quality for returned points
        /// </summary>
        [CategoryAttribute("Parameters"),
        DescriptionAttribute("The required quality for returned points")]
        public double RequiredQuality
        {
            get { return _rRequiredQuality; }
            set { _rRequiredQuality = value; }
        }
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
        public SpiralScanAction()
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
            // The controller is kept so that the handlers can later detach from the same instance
            // they were attached to.
            _controller = controller;
            // The handlers are attached before the scan is started, so no data or done event for
            // the new transaction can arrive before they are in place.
            controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredSpiralScan);
            controller.OnScanDone += new EventHandler<ClrEventArgs>(controller_OnScanDone);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            // A fresh list here keeps a repeated Execute from carrying points over from an earlier
            // run.
            _actionPoints = new MList<AzElRangeQuality>();
            // The five angles, stacking and doppler pass through as stored. Label and
            // _rRequiredQuality stay inside this action and only shape the events.
            _tid = _controller.MeasureSpiralScan(_rLineSpacing,
                                            _rPointSpacing,
                                            _rRadialOffset,
                                            _rStartAngle,
                                            _rTerminationRadius,
                                            _nStacking,
                                            _bDoppler);
            // Only a negative id counts as refusal, and its value is cast straight to ClrError for
            // the event.
            if( _tid < 0 )
            {
                // Removing a newly built delegate works because .NET delegates compare equal when
                // their target and method match, so this detaches the handler added above.
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredSpiralScan);
                controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                ClrError code = (ClrError)_tid;
                // The error event carries line index 0 and the still empty point list.
                ScanActionData eventData = new ScanActionData(Label, 0, _actionPoints, code, ErrorLookup.ErrorToString(code));
                FireEventDone(eventData);
            }
        }

        /// <summary>
        /// Reacts to any stop the controller raises, without comparing transaction ids, and ends
        /// the action as cancelled with whatever points were gathered so far.
        /// </summary>
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            _tid = 0;
            if (_controller != null)
            {
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredSpiralScan);
                _controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }
            ScanActionData eventData = new ScanActionData(Label, 0, _actionPoints, ClrError.CANCELLED, ErrorLookup.ErrorToString(ClrError.CANCELLED));
            FireEventDone(eventData);
        }
        // scan data has been returned
        void controller_OnMeasuredSpiralScan(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // A failed or empty batch is skipped without a progress event. No transaction id is
            // checked here, so any scan data raised while the handlers are attached is collected.
            if (!e.Success || e.Txn == null || e.Txn.ScanData == null)
                return;

            // collect the points of sufficient quality and report the progress
            MList<AzElRangeQuality> progressPoints = new MList<AzElRangeQuality>();
            AzElRangeQuality azElr;
            foreach(AzElRangeVectorQuality azElRV in e.Txn.ScanData)
            {
                // For example, with the default 30.0, a batch holding points of quality 45 and 30
                // gives one accepted point, which is added to both lists.
                if( azElRV.Quality > _rRequiredQuality )
                {
                    azElr = new AzElRangeQuality(azElRV.Point, azElRV.Quality);
                    _actionPoints.Add(azElr);
                    progressPoints.Add(azElr);
                }
            }
            // The line index is 0 for every progress event of this scan, and the error code and
            // text come from the batch's transaction.
            ScanActionData eventData = new ScanActionData(Label, 0, progressPoints, e.Error.ErrorCode, e.Error.ErrorString);
            FireEventProgress(eventData);
        }

        // the scan transaction has completed
        void controller_OnScanDone(object sender, ClrEventArgs e)
        {

            // Done events for any other transaction are ignored.
            if (_tid != e.TransID)
                return;

            _tid = 0;
            if (_controller != null)
            {
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredSpiralScan);
                _controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }

            // The final event carries every point accepted over the whole scan, with the done
            // event's error code and text.
            ScanActionData eventData = new ScanActionData(Label, 0, _actionPoints, e.Error.ErrorCode, e.Error.ErrorString);
            FireEventDone(eventData);

        }

        /// <summary>
        /// Reads a split command in which index 0 is not read and index 1 is the label. Indexes 2
        /// to 6 hold line spacing, point spacing, radial offset, start angle and termination radius
        /// in user units; 7 holds stacking, 8 doppler and 9 required quality. Fewer than 10 entries
        /// returns false and changes nothing.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            bool bRes = false;
            if (substrs.Length >= 10)
            {
                bRes = true;
                try
                {
                    double d = Convert.ToDouble(substrs[2]);
                    double e = Convert.ToDouble(substrs[3]);
                    double f = Convert.ToDouble(substrs[4]);
                    double g = Convert.ToDouble(substrs[5]);
                    double h = Convert.ToDouble(substrs[6]);
                    double i = Convert.ToDouble(substrs[9]);
                    int j = Convert.ToInt32(substrs[7]);
                    bool k = Convert.ToBoolean(substrs[8]);

                    _rLineSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(d);
                    _rPointSpacing =DisplayFormat.TheInstance.UserUnitsToAngularUnits(e);
                    _rRadialOffset = DisplayFormat.TheInstance.UserUnitsToAngularUnits(f);
                    _rStartAngle = DisplayFormat.TheInstance.UserUnitsToAngularUnits(g);
                    _rTerminationRadius = DisplayFormat.TheInstance.UserUnitsToAngularUnits(h);
                    _nStacking = j;
                    _bDoppler = k;
                    // Required quality is stored as given, without the unit conversion applied to
                    // the five angles.
                    _rRequiredQuality = i;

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
