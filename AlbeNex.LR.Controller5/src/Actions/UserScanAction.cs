/*
 * Turns a list of user-defined scan lines into one grouped scan on the controller and reports the
 * results as action events. Execute subscribes to four controller events, opens a group with
 * StartGroup, queues each line with ScanLine and closes the group with EndGroup. Incoming points
 * above the required quality go into two buffers: one is emitted and cleared after each finished
 * line, the other is kept for the final result. The action ends when the matching group-done
 * event, a stop event or a scheduling error fires the done event. SetParameters fills the same
 * settings from text, and UserScanLine converts each line into a controller scan transaction.
 */
using System;
using System.ComponentModel;
using System.Linq;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;

namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>
    /// Scan action that reports either metrology data (full vectors) or ordinary scan data (point
    /// and quality only), chosen by IsMetrology on every result it fires.
    /// </summary>
    class UserScanAction : Action, IUserScanAction
    {
        /// <summary>
        /// Lines are queued in list order by Execute; an empty list makes Execute finish at once
        /// with BadParameter.
        /// </summary>
        private MList<IUserScanLine> _scanLines = new MList<IUserScanLine>();
        private string _sLabel = "UserScan";
        /// <summary>
        /// Points pass only when their quality is strictly above this value.
        /// </summary>
        private double _rRequiredQuality = 30.0;
        /// <summary>
        /// Transaction id of the pending group: positive while a group is scheduled, 0 once it has
        /// finished or stopped, and negative when it holds a controller error code.
        /// </summary>
        private int _tid = 0;
        private IClrController _controller = null;
        /// <summary>
        /// Points of the scan line in progress; emitted and cleared on each successful scan-done
        /// event.
        /// </summary>
        private MList<AzElRangeVectorQuality> _progressPoints;
        /// <summary>
        /// All accepted points of the whole action, emitted once when the group completes.
        /// </summary>
        private MList<AzElRangeVectorQuality> _actionPoints;

        /// <summary>
        /// Count of scan lines finished successfully so far; it is reported as the line number in
        /// progress events and in every done event.
        /// </summary>
        private int _whichScanLine = 0;
        private bool _metrology = false;

        public UserScanAction()
        {
        }

        /// <summary>
        /// The required quality for returned points
        /// </summary>
        [Category("Parameters"), Description("The required quality for returned points")]
        public double RequiredQuality
        {
            get { return _rRequiredQuality; }
            set { _rRequiredQuality = value; }
        }

        /// <summary>
        /// The name for the results
        /// </summary>
        [Category("Parameters"), Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// The scan lines
        /// </summary>
        [Category("Parameters"), Description("The scan lines")]
        public MList<IUserScanLine> ScanLines
        {
            get { return _scanLines; }
            set { _scanLines = value; }
        }

        /// <summary>
        /// True if a metrology scan, else a regular scan
        /// </summary>
        [Category("Parameters"), Description("True if a metrology scan, else a regular scan")]
        public bool IsMetrology
        {
            get { return _metrology; }
            set { _metrology = value; }
        }

        /// <summary>
        /// Creates a line with the UserScanLine defaults, for a caller to fill in and add to
        /// ScanLines.
        /// </summary>
        public IUserScanLine NewUserScanLine()
        {
            return new UserScanLine();
        }

        /// <summary>
        /// Both buffers and the line counter are reset here, so a single instance can run again.
        /// Results arrive asynchronously through the event handlers below, not from this call; done
        /// is fired here only on the empty-list path or a scheduling error.
        /// </summary>
        public override void Execute(IClrController controller)
        {
            _controller = controller;
            _actionPoints = new MList<AzElRangeVectorQuality>();
            _progressPoints = new MList<AzElRangeVectorQuality>();
            _whichScanLine = 0;

            if (_scanLines.Count == 0)
            {
                ClrError e = ClrError.BadParameter; // NO_PARA;
                ActionData data;
                if (IsMetrology)
                {
                    data = new MetrologyScanActionData(Label, 0, new MList<AzElRangeVectorQuality>(),
                        e, ErrorLookup.ErrorToString(e));
                }
                else
                {
                    data = new ScanActionData(Label, 0, new MList<AzElRangeQuality>(),
                        e, ErrorLookup.ErrorToString(e));
                }
                FireEventDone(data);
                return;
            }

            // hook the scan related events
            controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
            controller.OnGroupDone += new EventHandler<ClrEventArgs>(controller_OnGroupDone);
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            controller.OnScanDone += new EventHandler<ClrEventArgs>(controller_OnScanDone);

            // schedule the conventional start-stop
            _tid = _controller.StartGroup();

            // schedule the scan lines.
            if (_tid > 0)
            {
                // Queuing stops at the first failed line, whose error code is kept; EndGroup is
                // still called so the group is closed.
                foreach (UserScanLine scanline in _scanLines)
                {
                    // Each line is converted with the action's metrology flag, so the scan type
                    // and the parameter set follow the action, not the line.
                    _tid = _controller.ScanLine(scanline.ConvertTo(_metrology));
                    if (_tid < 0)
                        break;
                }
                // EndGroup runs even after a failed line. Its id replaces _tid only when no error
                // is held, so the first error code survives. Example: lines return 5, then -3; the
                // loop stops at -3, and EndGroup's result is discarded.
                int endTid = _controller.EndGroup();
                if (_tid >= 0)
                    _tid = endTid;
            }

            // unhook and alert SPG of error
            if (_tid < 0)
            {
                // Handlers are removed before done fires, so no later controller event can reach
                // this action and report a second result.
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);

                // A negative transaction id doubles as the error code here.
                ClrError e = (ClrError)_tid;
                ActionData data;
                if (IsMetrology)
                {
                    data = new MetrologyScanActionData(Label, 0, new MList<AzElRangeVectorQuality>(),
                        e, ErrorLookup.ErrorToString(e));
                }
                else
                {
                    data = new ScanActionData(Label, 0, new MList<AzElRangeQuality>(),
                        e, ErrorLookup.ErrorToString(e));
                }
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Only a successful line emits progress, clears the line buffer and advances the counter.
        /// After a failed line, its points stay buffered and are reported together with the next
        /// successful line under the same line number.
        /// </summary>
        void controller_OnScanDone(object sender, ClrEventArgs e)
        {
            // just finished a scan line
            if (e.Success) // servo may be off or unable to track during this line
            {
                ActionData data;
                if (IsMetrology)
                {
                    // The metrology form passes the buffer itself, and the next step clears that
                    // buffer.
                    data = new MetrologyScanActionData(Label, _whichScanLine, _progressPoints,
                        e.Error.ErrorCode, e.Error.ErrorString);
                }
                else
                {
                    // Non-metrology results keep only each point's position and quality, copied
                    // into a new list.
                    MList<AzElRangeQuality> azElRangeQualities = new MList<AzElRangeQuality>();
                    foreach (AzElRangeVectorQuality vec in _progressPoints)
                    {
                        azElRangeQualities.Add(new AzElRangeQuality(vec.Point, vec.Quality));
                    }
                    data = new ScanActionData(Label, _whichScanLine, azElRangeQualities,
                        e.Error.ErrorCode, e.Error.ErrorString);
                }
                FireEventProgress(data);

                _progressPoints.Clear();
                _whichScanLine++;
            }
        }

        /// <summary>
        /// Any stop ends the action: handlers are detached and done fires with BoardError, an empty
        /// point list and the count of lines finished so far. Points already accepted are not
        /// included.
        /// </summary>
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            // Clearing the id also stops a later group-done event from matching.
            _tid = 0;
            if (_controller != null)
            {
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
            }

            ActionData data;
            if (IsMetrology)
            {
                data = new MetrologyScanActionData(Label, _whichScanLine, new MList<AzElRangeVectorQuality>(),
                    ClrError.BoardError, ErrorLookup.ErrorToString(ClrError.BoardError)); // we got a stop event during scan
            }
            else
            {
                data = new ScanActionData(Label, _whichScanLine, new MList<AzElRangeQuality>(),
                    ClrError.BoardError, ErrorLookup.ErrorToString(ClrError.BoardError)); // we got a stop event during scan
            }
            FireEventDone(data);
        }

        /// <summary>
        /// Points are added only for a successful event that has a transaction with scan data; each
        /// accepted point goes into both the per-line buffer and the whole-action buffer.
        /// </summary>
        void controller_OnMeasuredUserScan(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            if (e.Success && e.Txn != null && e.Txn.ScanData != null)
            {
                foreach (AzElRangeVectorQuality vec in e.Txn.ScanData)
                {
                    // With the default of 30.0, a point of quality 30.0 is dropped and one of 30.1
                    // is kept.
                    if (vec.Quality > _rRequiredQuality)
                    {
                        _actionPoints.Add(vec);
                        _progressPoints.Add(vec);
                    }
                }
            }
        }

        /// <summary>
        /// Final completion path: it handles only the done event for this action's group, and it
        /// reports every accepted point together with the controller's error code and error text.
        /// </summary>
        private void controller_OnGroupDone(object sender, ClrEventArgs e)
        {
            // Group-done events for other transactions are ignored, and so are all events once
            // _tid has been cleared by an earlier completion or a stop.
            if (_tid == e.TransID)
            {
                _tid = 0;
                if (_controller != null)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                    _controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                }

                ActionData data;
                if (IsMetrology)
                {
                    // The count of finished lines is passed here as the line value, not the index
                    // of a particular line.
                    data = new MetrologyScanActionData(Label, _whichScanLine, _actionPoints,
                        e.Error.ErrorCode, e.Error.ErrorString);
                }
                else
                {
                    MList<AzElRangeQuality> azElRangeQualities = new MList<AzElRangeQuality>();
                    foreach (AzElRangeVectorQuality vec in _actionPoints)
                    {
                        azElRangeQualities.Add(new AzElRangeQuality(vec.Point, vec.Quality));
                    }
                    data = new ScanActionData(Label, _whichScanLine, azElRangeQualities,
                        e.Error.ErrorCode, e.Error.ErrorString);
                }
                FireEventDone(data);
            }
        }

        /// <summary>
        /// Expected layout is: entry 1 is the label, 2 the required quality and 3 the metrology
        /// flag, followed by scan-line strings; entry 0 is not read. Exactly four entries gives
        /// true with no lines, which Execute then reports as BadParameter.
        /// </summary>
        public override Boolean SetParameters(string[] substrs)
        {
            Boolean ret = false;

            // we need at least the 4 args below, plus one scanline of 11 substrs
            if (substrs.Length >= 4)
            {
                ret = true;
                try
                {
                    // Quality is parsed first, so a bad number throws before any field changes. A
                    // bad flag throws after the quality and label have already been assigned.
                    double rq = Convert.ToDouble(substrs[2]);

                    _rRequiredQuality = rq;
                    _sLabel = substrs[1];
                    _metrology = Convert.ToBoolean(substrs[3]);

                    // Previous lines are discarded even if parsing later fails; on a false return
                    // the assignments and any lines added so far remain.
                    _scanLines.Clear();

                    // The loop walks from the last entry down to index 4, so lines are added in
                    // reverse order. Example: entries 4, 5 and 6 become list items in the order 6,
                    // 5, 4.
                    for (int i = substrs.Length - 1; i > 3; i--)
                    {
                        // An empty entry ends parsing with success, so only the lines after the
                        // last empty entry are read.
                        if (substrs[i] == "")
                            break;

                        string scanStr = substrs[i];
                        string[] s2 = scanStr.Split(',');

                        // the scan line must be set-up with 11 substrs
                        if (s2.Length >= 11 && s2[0] == "SCAN LINE")
                        {
                            // Comma fields 1 to 10 are az1, el1, range1, az2, el2, range2, point
                            // spacing, stacking, decimation and doppler; fields beyond 10 are
                            // ignored. A parse failure throws to the catch below.
                            double az1 = Convert.ToDouble(s2[1]);
                            double el1 = Convert.ToDouble(s2[2]);
                            double ran1 = Convert.ToDouble(s2[3]);
                            double az2 = Convert.ToDouble(s2[4]);
                            double el2 = Convert.ToDouble(s2[5]);
                            double ran2 = Convert.ToDouble(s2[6]);
                            double ptSp = Convert.ToDouble(s2[7]);
                            int stacking = Convert.ToInt32(s2[8]);
                            int decimation = Convert.ToInt32(s2[9]);
                            bool doppler = Convert.ToBoolean(s2[10]);

                            UserScanLine ul = new UserScanLine();
                            // Angles and point spacing are converted from display units to angular
                            // units, and ranges to linear units, through the shared DisplayFormat
                            // instance.
                            ul.PointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(ptSp);
                            ul.Azimuth1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az1);
                            ul.Elevation1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el1);
                            ul.Range1 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(ran1);
                            ul.Azimuth2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(az2);
                            ul.Elevation2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(el2);
                            ul.Range2 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(ran2);
                            ul.Stacking = stacking;
                            ul.Decimation = decimation;
                            ul.Doppler = doppler;
                            // A zero noise floor makes ConvertTo choose the normal scan type
                            // rather than the reflections type. Filter settings are not parsed, so
                            // their defaults stay.
                            ul.ReflectionNoiseFloor = 0.0;

                            _scanLines.Add(ul);
                        }
                        else
                        {
                            // A non-empty entry that is not a valid scan line fails the whole
                            // call, but lines already added are kept.
                            ret = false;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any conversion error, such as a non-numeric field or a bad boolean, makes
                    // the result false.
                    ret = false;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// A single scan line from a start point to an end point, plus the settings for metrology, PVI
    /// and vision scans. Properties are plain stores, and ConvertTo produces the controller
    /// transaction from them.
    /// </summary>
    class UserScanLine : IUserScanLine
    {
        private double _rAzimuth1 = 0.0; // current setup angle
        private double _rElevation1 = 0.0;
        private double _rRange1 = 0.0;
        private double _rAzimuth2 = 0.0; // demanded position
        private double _rElevation2 = 0.0;
        private double _rRange2 = 0.0;
        private int _nStacking = 1;
        /// <summary>
        /// These defaults reach the controller whenever nothing overrides them. Stacking 1,
        /// decimation 96 and doppler on are overwritten by SetParameters, but the filter defaults
        /// are not.
        /// </summary>
        private int _nDecimation = 96;
        private bool _bDoppler = true;
        private FilterType _eFilterType = FilterType.IIR1;
        private int _nFilterValue = 1;
        private double _rPointSpacing = 0.0;

        //metrology scan params
        private double _rFreq = 0.0;
        private int _nTracking = 0;
        private double _rTrackingValue = 0.0;
        private TargetType _targetType = TargetType.None;
        private int _nFocus = 0;
        private double _rFocusValue = 0.0;

        //metrology-PVI scan params
        private MeasureInputParmsPatternMetrology _pviParams = new MeasureInputParmsPatternMetrology();

        // vision params
        private double _rReflectionNoiseFloor = 0.0;

        public UserScanLine()
        {
        }

        /// <summary>
        /// All geometry and filter settings are copied first, because CalcScanRate reads the ranges
        /// and angles back from the transaction. The metrology values are written as defaults and
        /// then overridden according to the flag.
        /// </summary>
        public ITxnClrScan ConvertTo(bool metrology)
        {
            TxnClrScan cvs = new TxnClrScan();
            cvs.Az1 = _rAzimuth1;
            cvs.Az2 = _rAzimuth2;
            cvs.Decimation = _nDecimation;
            cvs.Doppler = _bDoppler;
            cvs.El1 = _rElevation1;
            cvs.El2 = _rElevation2;
            cvs.FilterType = _eFilterType;
            cvs.FilterValue = _nFilterValue;
            cvs.Range1 = _rRange1;
            cvs.Range2 = _rRange2;
            cvs.Stacking = _nStacking;
            // The scan rate is derived from the copied endpoints, the requested spacing and the
            // transaction's DataRate. With zero spacing it is left unset.
            CalcScanRate(_rPointSpacing, cvs);

            // Metrology scans use the range-vector data model; the branch below replaces it for
            // ordinary scans.
            cvs.ScanType = ScanDataModel.AZ_EL_RANGE_VECTOR;

            // defaults: metrology parameters
            cvs.Freq = _rPointSpacing;
            cvs.Tracking = _nTracking;
            cvs.TrackingValue = _rTrackingValue;
            cvs.TargetType = _targetType;
            cvs.Focus = _nFocus;
            cvs.FocusValue = _rFocusValue;

            // For ordinary scans every tracking, target and focus value is zeroed. A positive
            // noise floor switches to the reflections model and is carried in Freq; otherwise Freq
            // is 0. Example: floor 0.2 gives the reflections type with Freq 0.2.
            if (!metrology) // override defaults with Vision parameters
            {
                cvs.ScanType = ScanDataModel.AZ_EL_RANGE_NORMAL;
                cvs.Freq = 0.0;
                if (_rReflectionNoiseFloor > 0.0)
                {
                    cvs.ScanType = ScanDataModel.AZ_EL_RANGE_REFLECTIONS;
                    cvs.Freq = _rReflectionNoiseFloor;
                }
                cvs.Tracking = 0;
                cvs.TrackingValue = 0.0;
                cvs.TargetType = TargetType.None;
                cvs.Focus = 0;
                cvs.FocusValue = 0.0;
            }
            else if (metrology) // override defaults with PVI parameters
            {
                // Only the three PVI values are copied, and only on the metrology path.
                cvs.PVIParams.BoxDimension = _pviParams.BoxDimension;
                cvs.PVIParams.Stacking = _pviParams.Stacking;
                cvs.PVIParams.PointsPerSegment = _pviParams.PointsPerSegment;
            }
            return cvs;
        }

        /// <summary>
        /// Wraps an angle in radians into the range above 0 and up to 2π. Example: 7.0 gives about
        /// 0.717; 0 and -2π both give 2π.
        /// </summary>
        Double MakeAng0to2PI(double rad)
        {
            double Pi2 = 2.0 * Math.PI;
            while (rad > Pi2)
                rad -= Pi2;
            while (rad <= 0)
                rad += Pi2;
            return rad;
        }

        /// <summary>
        /// The range1 value
        /// </summary>
        [Category("StartPoint"), Description("The range1 value")]
        [TypeConverter(typeof(LinearConverter))]
        public double Range1
        {
            get { return _rRange1; }
            set { _rRange1 = value; }
        }

        /// <summary>
        /// The azimuth1 value
        /// </summary>
        [Category("StartPoint"), Description("The azimuth1 value")]
        [TypeConverter(typeof(AngleConverter))]
        public double Azimuth1
        {
            get { return _rAzimuth1; }
            set { _rAzimuth1 = value; }
        }

        /// <summary>
        /// The elevation1 value
        /// </summary>
        [Category("StartPoint"), Description("The elevation1 value")]
        [TypeConverter(typeof(AngleConverter))]
        public double Elevation1
        {
            get { return _rElevation1; }
            set { _rElevation1 = value; }
        }

        /// <summary>
        /// The range2 value
        /// </summary>
        [Category("EndPoint"), Description("The range2 value")]
        [TypeConverter(typeof(LinearConverter))]
        public double Range2
        {
            get { return _rRange2; }
            set { _rRange2 = value; }
        }

        /// <summary>
        /// The azimuth2 value
        /// </summary>
        [Category("EndPoint"), Description("The azimuth2 value")]
        [TypeConverter(typeof(AngleConverter))]
        public double Azimuth2
        {
            get { return _rAzimuth2; }
            set { _rAzimuth2 = value; }
        }

        /// <summary>
        /// The elevation2 value
        /// </summary>
        [Category("EndPoint"), Description("The elevation2 value")]
        [TypeConverter(typeof(AngleConverter))]
        public double Elevation2
        {
            get { return _rElevation2; }
            set { _rElevation2 = value; }
        }

        /// <summary>
        /// The angular point spacing requested
        /// </summary>
        [Category("Parameters"), Description("The angular point spacing requested")]
        [TypeConverter(typeof(AngleConverter))]
        public double PointSpacing
        {
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }

        /// <summary>
        /// The stacking value
        /// </summary>
        [Category("Parameters"), Description("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        /// <summary>
        /// The decimation value
        /// </summary>
        [Category("Parameters"), Description("The decimation value")]
        public int Decimation
        {
            get { return _nDecimation; }
            set { _nDecimation = value; }
        }

        /// <summary>
        /// Whether or not to use doppler during the scan
        /// </summary>
        [Category("Parameters"), Description("Whether or not to use doppler during the scan")]
        [TypeConverter(typeof(System.ComponentModel.BooleanConverter))]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }

        /// <summary>
        /// The filter type
        /// </summary>
        [Category("Parameters"), Description("The filter type")]
        public FilterType FilterType
        {
            get { return _eFilterType; }
            set { _eFilterType = value; }
        }

        /// <summary>
        /// The filter value
        /// </summary>
        [Category("Parameters"), Description("The filter value")]
        public int FilterValue
        {
            get { return _nFilterValue; }
            set { _nFilterValue = value; }
        }

        /// <summary>
        /// Frequency for metrology scan
        /// </summary>
        [Category("Metrology"), Description("Frequency for metrology scan")]
        public double Freq
        {
            get { return _rFreq; }
            set { _rFreq = value; }
        }

        /// <summary>
        /// Tracking for metrology scan
        /// </summary>
        [Category("Metrology"), Description("Tracking for metrology scan")]
        public int Tracking
        {
            get { return _nTracking; }
            set { _nTracking = value; }
        }

        /// <summary>
        /// Tracking value for metrology scan
        /// </summary>
        [Category("Metrology"), Description("Tracking value for metrology scan")]
        public double TrackingValue
        {
            get { return _rTrackingValue; }
            set { _rTrackingValue = value; }
        }

        /// <summary>
        /// Target type for metrology scan
        /// </summary>
        [Category("Metrology"), Description("Target type for metrology scan")]
        public TargetType TargetType
        {
            get { return _targetType; }
            set { _targetType = value; }
        }

        /// <summary>
        /// Focus for metrology scan
        /// </summary>
        [Category("Metrology"), Description("Focus for metrology scan")]
        public int Focus
        {
            get { return _nFocus; }
            set { _nFocus = value; }
        }

        /// <summary>
        /// Focus value for metrology scan
        /// </summary>
        [Category("Metrology"), Description("Focus value for metrology scan")]
        public double FocusValue
        {
            get { return _rFocusValue; }
            set { _rFocusValue = value; }
        }

        /// <summary>
        /// Box dimension (only valid for metrology and PVI target)
        /// </summary>
        [Category("Metrology-PVI"), Description("Box dimension (only valid for metrology and PVI target)")]
        public double BoxDimension
        {
            // The three PVI properties read and write the shared PVI parameter object directly.
            // Their values reach the controller only on metrology scans.
            get { return _pviParams.BoxDimension; }
            set { _pviParams.BoxDimension = value; }
        }

        /// <summary>
        /// Stacking (only valid for metrology and PVI target)
        /// </summary>
        [Category("Metrology-PVI"), Description("Stacking (only valid for metrology and PVI target)")]
        public int PVIStacking
        {
            get { return _pviParams.Stacking; }
            set { _pviParams.Stacking = value; }
        }

        /// <summary>
        /// Number of points (only valid for metrology and PVI target)
        /// </summary>
        [Category("Metrology-PVI"), Description("Number of points (only valid for metrology and PVI target)")]
        public int NumPoints
        {
            get { return _pviParams.PointsPerSegment; }
            set { _pviParams.PointsPerSegment = value; }
        }

        /// <summary>
        /// Reflection noise floor for determining reflections
        /// </summary>
        [Category("Vision-Scan"), Description("Reflection noise floor for determining reflections")]
        public double ReflectionNoiseFloor
        {
            // Any value above 0 turns an ordinary scan into a reflections scan, and the value
            // becomes the transaction's Freq.
            get { return _rReflectionNoiseFloor; }
            set { _rReflectionNoiseFloor = value; }
        }

        // scan from start to end with spacing (actual spacing may vary from demanded)
        // scanRate contains the ang_vel in [steps/second=rate]

        void CalcScanRate(double pointSpacing, TxnClrScan xscan)
        {
            // Zero spacing returns before the division below would divide by zero.
            if (pointSpacing == 0)
                return;

            // convert the scan start and end to x,y,z
            double x1 = -xscan.Range1 * Math.Cos(xscan.El1) * Math.Sin(xscan.Az1);
            // Spherical to Cartesian conversion of each endpoint: elevation sets the y height,
            // while azimuth splits the horizontal part between negative x and z, so azimuth 0 lies
            // along +z.
            double y1 = xscan.Range1 * Math.Sin(xscan.El1);
            double z1 = xscan.Range1 * Math.Cos(xscan.El1) * Math.Cos(xscan.Az1);
            double x2 = -xscan.Range2 * Math.Cos(xscan.El2) * Math.Sin(xscan.Az2);
            double y2 = xscan.Range2 * Math.Sin(xscan.El2);
            double z2 = xscan.Range2 * Math.Cos(xscan.El2) * Math.Cos(xscan.Az2);

            // dimensions of a line (box) tranversing a sphere
            double boxDepth = x1 - x2;
            double boxHeight = y1 - y2;
            double boxWidth = z1 - z2;
            // The straight-line distance between the two endpoints, which is divided by the
            // spacing to estimate how many points the line needs.
            double boxDiagonal = Math.Sqrt(boxDepth * boxDepth + boxHeight * boxHeight + boxWidth * boxWidth);

            // vector angle between start and end of scan line
            double A2 = x1 * x1 + y1 * y1 + z1 * z1;
            double B2 = x2 * x2 + y2 * y2 + z2 * z2;
            double AdotB = x1 * x2 + y1 * y2 + z1 * z2;
            // Clamping keeps Acos inside its domain when rounding pushes the cosine slightly
            // beyond ±1, which would otherwise yield NaN.
            double theta = Math.Acos(Math.Max(-1.0, Math.Min(1.0, AdotB / Math.Sqrt(A2 * B2))));

            // total number of points required, and estimated measurement time
            int numPoints = (int)Math.Ceiling(boxDiagonal / pointSpacing);
            // Example: both ranges 10, elevation 0, azimuth 0 to 0.1 rad, spacing 0.1 and DataRate
            // 1000. The distance is about 0.999, so 10 points take 0.01 s, and theta 0.1 over 0.01
            // s gives ScanRate 10.
            double measTime = (double)numPoints / xscan.DataRate;

            // resulting theoritical rotational velocity needed to reach for being in the position to measure
            xscan.ScanRate = theta / measTime;
        }
    }
}
