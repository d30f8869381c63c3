/*
 * Runs a user-defined scan in which each scan line has a start and an end point in azimuth,
 * elevation and range, and all lines are sent to the controller as one group. Execute checks the
 * controller and rewrites the azimuths with UnwrapScanLines. It then subscribes to the scan-data,
 * scan-done and group-done events and issues StartGroup, one ScanLine per line, and EndGroup.
 * Points above RequiredQuality go into two lists: one is reported as progress after each finished
 * line and then replaced, and the other is reported once the group-done event carries the stored
 * transaction id. Each UserScanLine builds its transaction in ConvertTo, which also derives a scan
 * rate from the point spacing, and SetParameters fills the same state from a parsed string array.
 */
using System;

using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;

using System.Windows.Forms;


namespace AlbeNex.LR.Controller6.Actions
{
    using Common = AlbeNex.LR.Common;
    using Core = AlbeNex.LR.Core;
    using Comm6 = AlbeNex.LR.Comm6;
    using Controller = AlbeNex.LR.Controller;
    using Actions = AlbeNex.LR.Controller.Actions;
    using Math = System.Math;

    /// <summary>
    /// The UserScanAction class scans a list of scan lines
    /// representing a contour in la space.
    /// This class derives from Action.
    /// </summary>
    internal class UserScanAction : Action, Actions.IUserScanAction
    {
        #region member variables
        /// <summary>
        /// Holds the latest transaction id, or an error code cast from ClrError when negative;
        /// OnGroupDone fires the done event only when the group-done id equals it, and then resets
        /// it to 0.
        /// </summary>
        int _tid;
        Controller.IClrController _controller;
        /// <summary>
        /// Lock object used while storing the EndGroup id: the controller's own ReplyGate when it
        /// is a ClrController, otherwise this action itself.
        /// </summary>
        private object ReplyGate { get { ClrController c = _controller as ClrController; return c != null ? c.ReplyGate : this; } }
        private string _sLabel = "UserScan";
        /// <summary>
        /// Points must have a quality strictly greater than this to be kept; SetParameters
        /// overwrites it from its third string.
        /// </summary>
        private double _rRequiredQuality = 30.0;
        private MList<Controller.Actions.IUserScanLine> _scanLines = new MList<Actions.IUserScanLine>();
        /// <summary>
        /// Points of the scan line in progress; replaced by a new list after each successful
        /// scan-done event.
        /// </summary>
        MList<AzElRangeVectorQuality> _progressPoints;
        /// <summary>
        /// Every point accepted during the whole group; passed in the final done event.
        /// </summary>
        MList<AzElRangeVectorQuality> _actionPoints;
        /// <summary>
        /// Index reported with progress and done data; it counts only scan-done events that
        /// succeeded.
        /// </summary>
        int _whichScanLine = 0;
        
        /// <summary>
        /// Indicator for metrology scan or a regular scan
        /// </summary>
        private bool _metrology;

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public UserScanAction()
            : base()
        {

        }
        /// <summary>
        /// Gets or sets RequiredQuality.
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The required quality for returned points")]
        public double RequiredQuality
        {
            get { return _rRequiredQuality; }
            set { _rRequiredQuality = value; }
        }

        /// <summary>
        /// Gets or sets the Label.  
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// Gets or sets the ScanLines
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The scan lines")]
        public MList<Actions.IUserScanLine> ScanLines
        {
            // The setter replaces the whole list; UnwrapScanLines and SetParameters change
            // whatever list is current in place.
            get { return _scanLines; }
            set { _scanLines = value; }
        }
        /// <summary>
        /// Gets or sets whether or not this is a metrology scan
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("True if a metrology scan, else a regular scan")]
        public bool IsMetrology
        {
            // Chooses between metrology and regular result data, and is passed to each line's
            // ConvertTo.
            get { return _metrology; }
            set { _metrology = value; }
        }

        #region overriden methods
        /// <summary>
        /// Creates a new user scan line
        /// </summary>
        public Actions.IUserScanLine NewUserScanLine()
        {
            // Returns a line with default settings (stacking 1, decimation 96, Doppler on, average
            // filter of value 1); the line is not added to ScanLines here.
            return new UserScanLine();
        }
        /// <summary>
        /// Executes the action by using the supplied controller.
        /// </summary>
        /// <param name="controller">IClrController</param>
        public override void Execute(Controller.IClrController controller)
        {
            // Each failed check only sets _tid to a negative error code; the error block at the
            // end then fires a done event with an empty result.
            if (controller == null)
            {
                _tid = (int)ClrError.kInvalidParam;
            }
            else if (!controller.Session.Connection.Connected)
            {
                _tid = (int)ClrError.kNotConnected;
            }
            else if (controller.Session.IsBusy)
            {
                _tid = (int)ClrError.kBusy;
            }
            else
            {
                // The controller and both point lists are reset on every run, so points from an
                // earlier Execute do not carry over.
                _controller = controller;
                _actionPoints = new MList<AzElRangeVectorQuality>();
                _progressPoints = new MList<AzElRangeVectorQuality>();
                _whichScanLine = 0;

                // An empty line list ends the run here with kInvalidScanLine; no handlers have
                // been subscribed yet, so none need removing.
                if (ScanLines.Count == 0)
                {
                    Actions.ActionData ret;
                    ClrError error = ClrError.kInvalidScanLine;
                    if (IsMetrology)
                        ret = new Actions.MetrologyScanActionData(Label, 0, new MList<Core.AzElRangeVectorQuality>(),
                            error, ErrorLookup.ErrorToString(error));
                    else
                        ret = new Actions.ScanActionData(Label, 0, new Common.MList<Core.AzElRangeQuality>(),
                            error, ErrorLookup.ErrorToString(error));

                    FireEventDone(ret);
                    return;
                }

                // Azimuths and, in one case, elevations are rewritten in place before any line is
                // converted, so ConvertTo sends the unwrapped values and ScanLines keeps them
                // afterwards.
                UnwrapScanLines();

                // Handlers are attached before the group starts so that no data or completion
                // event of this group is missed; the error block below detaches them when _tid
                // ends negative.
                controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                controller.OnGroupDone += new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                controller.OnScanDone += new EventHandler<ClrEventArgs>(controller_OnScanDone);

                // Scanning goes ahead only for an expert user or when the session reports
                // linearity within threshold; otherwise the run fails with kOutOfLinearityRange.
                if ((controller.Session.CurrentUserLevel == AlbeNex.LR.Core.UserLevel.Expert)||(controller.Session.LinearityInThreshold))
                {
                    // A positive id from StartGroup opens the group; a negative value skips the
                    // lines and goes straight to the error block.
                    _tid = _controller.StartGroup();
                    if (_tid > 0)
                    {
                        try
                        {
                            // Lines are submitted in list order; a negative id from any ScanLine
                            // throws, so the remaining lines are skipped and the catch stops the
                            // controller.
                            foreach (UserScanLine scanLine in ScanLines)
                            {
                                _tid = _controller.ScanLine(scanLine.ConvertTo(_metrology));
                                if (_tid < 0)
                                {
                                    throw new Exception("ScanLine Error");
                                }
                            }

                            // The EndGroup id replaces _tid under ReplyGate; OnGroupDone matches
                            // the group-done event against this value.
                            lock (ReplyGate) _tid = _controller.EndGroup();
                        }
                        catch (Exception)
                        {
                            // StopAll aborts the group. _tid keeps the negative ScanLine code
                            // unless StopAll raises an MException, in which case the error code
                            // carried in that exception is used instead.
                            try
                            {
                                _controller.SynchronousCallWrapper.StopAll();
                            }
                            catch (Common.MException e)
                            {
                                _tid = (int)e.Data["error"];
                            }
                        }
                    }
                }
                else
                {
                            _tid = (int)ClrError.kOutOfLinearityRange;
                }
            }

            // Reached for a failed check or a negative transaction result; a successful start
            // leaves _tid positive, and the result arrives later through OnGroupDone.
            if (_tid < 0)
            {
                if (controller != null)
                {
                    controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                    controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                    controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                }

                // Here _tid is a ClrError value, which ErrorLookup turns into the message sent
                // with the empty result.
                ClrError error = (ClrError)_tid;

                Actions.ActionData ret;
                if (IsMetrology)
                    ret = new Actions.MetrologyScanActionData(Label, 0, new MList<Core.AzElRangeVectorQuality>(),
                        error, ErrorLookup.ErrorToString(error));
                else
                    ret = new Actions.ScanActionData(Label, 0, new Common.MList<Core.AzElRangeQuality>(),
                        error, ErrorLookup.ErrorToString(error));


                FireEventDone(ret);

            }
        }

        /// <summary>
        /// occurs when a scan finishes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controller_OnScanDone(object sender, ClrEventArgs e)
        {
            // A failed scan-done is ignored. The collected points stay in _progressPoints and the
            // index is not advanced, so those points are reported with the next successful line.
            if (!e.Success)
                return;

            Actions.ActionData ret;
            if (IsMetrology)
                ret = new Actions.MetrologyScanActionData(Label, _whichScanLine, _progressPoints, e.Error.ErrorCode, e.Error.ErrorString);
            else
            {
                // Regular scans report AzElRangeQuality values built from each point's Point and
                // Quality only.
                Common.MList<Core.AzElRangeQuality> scanPoints = new Common.MList<Core.AzElRangeQuality>();
                foreach(AzElRangeVectorQuality p in _progressPoints)
                    scanPoints.Add(new Core.AzElRangeQuality(p.Point, p.Quality));
                ret = new Actions.ScanActionData(Label, _whichScanLine, scanPoints, e.Error.ErrorCode, e.Error.ErrorString);
            }

            FireEventProgress(ret);

            // Starts an empty list for the next scan line and moves the index on; the list given
            // to the progress data is left as it was.
            _progressPoints = new MList<AzElRangeVectorQuality>();
            ++_whichScanLine;
        }

        /// <summary>
        /// occurs when a measurement data population is available
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controller_OnMeasuredUserScan(object sender, Controller.ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // Failed transactions and ones carrying no scan data add nothing.
            if (!e.Success || e.Txn == null || e.Txn.ScanData == null)
                return;

            // only add points with quality above the required quality
            foreach (AzElRangeVectorQuality point in e.Txn.ScanData)
            {
                // A point equal to the threshold is dropped, so with the default 30.0 a quality of
                // 30.0 is rejected and 30.1 is kept. Each kept point goes to both the per-line
                // list and the whole-group list.
                if (point.Quality > _rRequiredQuality)
                {
                    _actionPoints.Add(point);
                    _progressPoints.Add(point);
                }

            }


        }
        /// <summary>
        /// occurs when a group is done
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controller_OnGroupDone(object sender, ClrEventArgs e)
        {
            // Setting _tid to 0 right after the match means a repeated group-done event with the
            // same id does not fire a second done event.
            if (_tid == e.TransID)
            {
                _tid = 0;

                if (_controller != null)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnMeasuredUserScan);
                    _controller.OnGroupDone -= new EventHandler<ClrEventArgs>(controller_OnGroupDone);
                    _controller.OnScanDone -= new EventHandler<ClrEventArgs>(controller_OnScanDone);
                }

                // The done result carries every accepted point of the group, the count of
                // successfully finished lines as its index, and the event's error code and text.
                Actions.ActionData ret;
                if (IsMetrology)
                    ret = new Actions.MetrologyScanActionData(Label, _whichScanLine, _actionPoints,
                        e.Error.ErrorCode, e.Error.ErrorString);
                else
                {
                    Common.MList<Core.AzElRangeQuality> scanPoints = new Common.MList<Core.AzElRangeQuality>();
                    foreach (AzElRangeVectorQuality p in _actionPoints)
                        scanPoints.Add(new Core.AzElRangeQuality(p.Point, p.Quality));
                    ret = new Actions.ScanActionData(Label, _whichScanLine, scanPoints, e.Error.ErrorCode, e.Error.ErrorString);
                }

                FireEventDone(ret);
            }

        }
        /// <summary>
        /// Un-Wrap the scan lines
        /// </summary>
        public void UnwrapScanLines()
        {
            // 185 degrees in radians
            double maxAz = 3.2288591161895095;

            // Both ends of every line are mapped into (-π, π] so the checks below see a single
            // range; the lines themselves change only in the two branches at the end.
            var azs = _scanLines.Select(x => new { Az1 = Constrain180(x.Azimuth1), Az2 = Constrain180(x.Azimuth2) }).ToList();

            // The path crosses the ±π seam if the two ends of a line are more than π apart, or,
            // through the Zip of each line with its predecessor, if a line starts more than π away
            // from where the previous one ended.
            bool crossedPI = azs.Any(x => System.Math.Abs(x.Az2 - x.Az1) > Math.PI);
            crossedPI |= azs.Skip(1).Zip(azs, (x, y) => System.Math.Abs(x.Az1 - y.Az2) > Math.PI).Any(b => b);

            // Sum of all endpoint azimuths with negative values moved up by 2π; divided by twice
            // the line count, it gives the mean azimuth that picks the unwrap direction.
            double az_sum = _scanLines.Select(x => Constrain360(x.Azimuth1) + Constrain360(x.Azimuth2)).Sum();

            // front is true when any endpoint lies between π/2 and 2π − maxAz (about 3.05); back
            // is true when any endpoint lies between about −3.05 and −π/2.
            bool front = azs.Any(x => (x.Az1 > (Math.PI / 2) && x.Az1 < (2 * Math.PI - maxAz)) ||
                (x.Az2 > (Math.PI / 2) && x.Az2 < (2 * Math.PI - maxAz)));
            bool back = azs.Any(x => (x.Az1 < -(Math.PI / 2) && x.Az1 > maxAz - 2 * Math.PI) ||
                (x.Az2 < -(Math.PI / 2) && x.Az2 > maxAz - 2 * Math.PI));

            // With endpoints on both sides, every point is mirrored through the pole: its azimuth
            // moves π toward zero and its elevation becomes −el − π. For example, azimuths 2.0 and
            // −2.0 set both flags; they become about −1.14 and 1.14, and an elevation of 0.1
            // becomes about −3.24.
            if (front && back)
            {
                for (int i = 0; i < _scanLines.Count; ++i)
                {
                    _scanLines[i].Azimuth1 += _scanLines[i].Azimuth1 > 0 ? -Math.PI : Math.PI;
                    _scanLines[i].Elevation1 = -_scanLines[i].Elevation1 - Math.PI;

                    _scanLines[i].Azimuth2 += _scanLines[i].Azimuth2 > 0 ? -Math.PI : Math.PI;
                    _scanLines[i].Elevation2 = -_scanLines[i].Elevation2 - Math.PI;
                }
                
            }
            else if (crossedPI)
            {
                // Only need to do this correction when crossing PI.
                int dir = ((az_sum / (2 * _scanLines.Count)) > Math.PI) ? -1 : 1;
                // dir is −1 when the mean azimuth from az_sum exceeds π and 1 otherwise, and each
                // endpoint whose sign differs from dir moves by 2π toward it. For example, a line
                // from 3.1 to −3.08 sets neither flag but crosses the seam. az_sum is 3.1 + 3.2032
                // = 6.3032, giving a mean of 3.1516 > π, so dir is −1 and 3.1 becomes −3.1832,
                // which gives a continuous line from −3.1832 to −3.08.
                for (int i = 0; i < _scanLines.Count; ++i)
                {
                    if (System.Math.Sign(_scanLines[i].Azimuth1) != dir)
                        _scanLines[i].Azimuth1 += _scanLines[i].Azimuth1 > 0 ? -2 * Math.PI : 2 * Math.PI;
                    if (System.Math.Sign(_scanLines[i].Azimuth2) != dir)
                        _scanLines[i].Azimuth2 += _scanLines[i].Azimuth2 > 0 ? -2 * Math.PI : 2 * Math.PI;
                }
            }
        }

        /// <summary>
        /// Adds 2π to a negative azimuth, so −0.5 becomes about 5.78; values at or above zero,
        /// including ones above 2π, are returned unchanged.
        /// </summary>
        private double Constrain360(double az)
        {
            if (az < 0)
                az = 2 * Math.PI + az;
            return az;
        }

        /// <summary>
        /// Shifts the angle by one turn into (-π, π], so −π becomes π and 4.0 becomes about −2.28;
        /// only a single 2π step is taken, so inputs beyond ±3π stay outside that range.
        /// </summary>
        private double Constrain180(double az)
        {
            if (az <= -Math.PI)
                az = 2 * Math.PI + az;
            else if (az > Math.PI)
                az = az - 2 * Math.PI;

            return az;
        }

        /// <summary>
        /// sets the parameters from the parsed strings
        /// </summary>
        /// <param name="substrs">string[]</param>
        /// <returns></returns>
        public override bool SetParameters(string[] substrs)
        {

            // substrs[0] is not read. Entry [1] is the label, [2] the required quality, [3] the
            // metrology flag, and any further entries are scan lines. Fewer than four entries
            // return false without changing anything.
            bool ret = false;
            // at least 4 entries
            if (substrs.Length >= 4)
            {
                ret = true;
                try
                {
                    // Values are assigned as soon as they parse, so a later failure leaves earlier
                    // fields and any lines already added in place while still returning false.
                    // Convert reads number text using the current culture.
                    double TempQuality = Convert.ToDouble(substrs[2]);
                    _rRequiredQuality = TempQuality;
                    _sLabel = substrs[1];
                    _metrology = Convert.ToBoolean(substrs[3]);

                    // Existing lines are discarded even when no new lines follow, so exactly four
                    // entries leave ScanLines empty, and a later Execute then reports
                    // kInvalidScanLine.
                    _scanLines.Clear();

                    // walk through the array going backwards so we can detect end of known populated values
                    for (int i = substrs.Length - 1; i > 3; --i)
                    {
                        // Walking from the end, an empty entry stops the loop, so trailing blanks
                        // are tolerated but any lines before a blank are never read. Lines are
                        // added last-first, so ScanLines ends up in reverse input order.
                        if (substrs[i] == "")
                            break;

                        string[] subSubStrs = substrs[i].Split(new char[] { ',' });
                        // A line needs at least 11 comma-separated fields beginning with the text
                        // SCAN LINE, followed by azimuth1, elevation1, range1, azimuth2,
                        // elevation2, range2, point spacing, stacking, decimation and Doppler. An
                        // example is SCAN LINE,0,0,10,5,0,10,0.1,1,96,true; anything else marks
                        // the input as bad.
                        if (subSubStrs.Length >= 11 && subSubStrs[0] == "SCAN LINE")
                        {
                            TempQuality = Convert.ToDouble(subSubStrs[1]);
                            double temp2 = Convert.ToDouble(subSubStrs[2]);
                            double temp3 = Convert.ToDouble(subSubStrs[3]);
                            double temp4 = Convert.ToDouble(subSubStrs[4]);
                            double temp5 = Convert.ToDouble(subSubStrs[5]);
                            double temp6 = Convert.ToDouble(subSubStrs[6]);
                            double temp7 = Convert.ToDouble(subSubStrs[7]);

                            int Temp8 = Convert.ToInt32(subSubStrs[8]);
                            int Temp9 = Convert.ToInt32(subSubStrs[9]);

                            bool temp10 = Convert.ToBoolean(subSubStrs[10]);

                            UserScanLine scanLine = new UserScanLine();

                            // User units are converted through the shared DisplayFormat: angles
                            // and point spacing to angular units, and ranges to linear units.
                            scanLine.PointSpacing = DisplayFormat.TheInstance.UserUnitsToAngularUnits(temp7);
                            scanLine.Azimuth1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(TempQuality);
                            scanLine.Elevation1 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(temp2);
                            scanLine.Range1 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(temp3);
                            scanLine.Azimuth2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(temp4);
                            scanLine.Elevation2 = DisplayFormat.TheInstance.UserUnitsToAngularUnits(temp5);
                            scanLine.Range2 = DisplayFormat.TheInstance.UserUnitsToLinearUnits(temp6);
                            scanLine.Stacking = Temp8;
                            scanLine.Decimation = Temp9;
                            scanLine.Doppler = temp10;

                            // Parsed lines get no reflection noise floor, so ConvertTo sends them
                            // as plain angular scans when the scan is not metrology.
                            scanLine.ReflectionNoiseFloor = 0.0;

                            _scanLines.Add(scanLine);
                        }
                        else
                        {
                            ret = false; // we had bad data, we won't use it
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    ret = false;
                }

            }

            return ret;

        }
        #endregion // overriden methods
    }

    /// <summary>
    /// This class represents a single scan line for the UserScan action.
    /// This class derives from IUserScanLine.
    /// </summary>
    internal class UserScanLine : Actions.IUserScanLineMV300
    {
        /// <summary>
        /// Start and end point of the line; ConvertTo copies them into the transaction, and
        /// CalcScanRate then reads them back from it.
        /// </summary>
        private double _rAzimuth1;
        private double _rElevation1;
        private double _rRange1;
        private double _rAzimuth2;
        private double _rElevation2;
        private double _rRange2;
        private double _rPointSpacing;

        // for stacking and decimation
        private int _nStacking = 1;
        /// <summary>
        /// Stacking 1 and decimation 96 apply until they are set; lines parsed by SetParameters
        /// always overwrite both.
        /// </summary>
        private int _nDecimation = 96;

        // for doppler
        private bool _bDoppler = true;

        // for the metrology scan
        private double _rFreq;
        /// <summary>
        /// Tracking and focus settings are sent only for metrology scans; ConvertTo zeroes them for
        /// regular scans.
        /// </summary>
        private int _nTracking = 0;
        private double _rTrackingValue;
        /// <summary>
        /// Copied into the transaction and then replaced by ConvertTo: None for regular scans and
        /// LasertrackerPVIAsync for metrology.
        /// </summary>
        private TargetType _targetType = TargetType.None;
        private int _nFocus = 0;
        private double _rFocusValue;

        /// <summary>
        /// A value above zero switches a regular scan to reflection-noise filtering, with this
        /// value sent as Freq.
        /// </summary>
        private double _rReflectionNoiseFloor;

        // for the filter
        private Core.FilterType _eFilterType = Core.FilterType.Average;
        private int _nFilterValue = 1;


        /// <summary>
        /// Holds the PVI settings behind BoxDimension, PVIStacking, NumPoints and QualityThreshold;
        /// ConvertTo copies its four values into the transaction's own PVIParams.
        /// </summary>
        private Comm6.MeasureInputParmsPatternMetrology _pviParams = new Comm6.MeasureInputParmsPatternMetrology();

        public UserScanLine()
        {

        }
        /// <summary>
        /// Converts this _scanLines into a TxnClrScan for passing into the controller along with the measurement point spacing
        /// </summary>
        public ITxnClrScan ConvertTo(bool metrology)
        {
            // Every field is first filled as for a metrology scan; the regular branch below then
            // overrides the scan type, the frequency and the metrology-only values.
            Comm6.TxnClrScan txnscan = new Comm6.TxnClrScan();
            txnscan.Az1 = _rAzimuth1;
            txnscan.Az2 = _rAzimuth2;
            txnscan.Decimation = _nDecimation;
            txnscan.Doppler = _bDoppler;
            txnscan.El1 = _rElevation1;
            txnscan.El2 = _rElevation2;
            txnscan.FilterType = _eFilterType;
            txnscan.FilterValue = _nFilterValue;
            txnscan.Range1 = _rRange1;
            txnscan.Range2 = _rRange2;
            txnscan.Stacking = _nStacking;
            // CalcScanRate reads Az, El and Range from txnscan, so it must run after those fields
            // are assigned.
            CalcScanRate(_rPointSpacing, txnscan);
            txnscan.ScanType = ScanDataModel.kMetrology;
            // The LR reads a metrology scan's Freq as its point spacing.
            txnscan.Freq = _rPointSpacing;
            txnscan.Tracking = _nTracking;
            txnscan.TrackingValue = _rTrackingValue;
            txnscan.TargetType = _targetType;
            txnscan.Focus = _nFocus;
            txnscan.FocusValue = _rFocusValue;


            // use reflection noise filtering only if this is not a metrology scan
            if (!metrology)
            {
                // Regular scans are either angular with Freq 0, or reflection-filtered with Freq
                // set to the noise floor when that floor is positive.
                txnscan.ScanType = ScanDataModel.kAngular;
                txnscan.Freq = 0.0;
                if (_rReflectionNoiseFloor > 0.0)
                {
                    txnscan.ScanType = ScanDataModel.kAngularReflectionNoiseFilter;
                    txnscan.Freq = _rReflectionNoiseFloor;
                }

                // not used except for in metrology
                txnscan.Tracking = 0;
                txnscan.TrackingValue = 0.0;
                txnscan.TargetType = TargetType.None;
                txnscan.Focus = 0;
                txnscan.FocusValue = 0.0;
            }
            else if (metrology)
            {
                // metrology target is really PVI
                txnscan.TargetType = TargetType.LasertrackerPVIAsync;
                // PVI parameters
                txnscan.PVIParams.BoxDimension = _pviParams.BoxDimension;
                txnscan.PVIParams.Stacking = _pviParams.Stacking;
                txnscan.PVIParams.PointsPerSegment = _pviParams.PointsPerSegment;    // the submit value is the number of points per segment
                txnscan.PVIParams.QualityThreshold = _pviParams.QualityThreshold;
            }

            return txnscan;

        }
        /// <summary>
        /// Wraps the angle by whole turns into (0, 2π]: 7.0 becomes about 0.72, −0.5 becomes about
        /// 5.78, and 0 becomes 2π rather than 0.
        /// </summary>
        private double MakeAng0to2PI(double rad)
        {
            double pi2 = 2 * Math.PI;
            while (rad > pi2)
            {
                rad = rad - pi2;
            }
            while (rad <= 0)
            {
                rad = rad + pi2;
            }
            return rad;
        }

        /// <summary>
        /// Gets or sets Range1
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(Controller.LinearConverter)),
        System.ComponentModel.Category("StartPoint"),
        System.ComponentModel.Description("The range1 value")]
        public double Range1
        {
            get { return _rRange1; }
            set { _rRange1 = value; }
        }

        /// <summary>
        /// Gets or sets Azimuth1 
        /// </summary>  
        [System.ComponentModel.TypeConverter(typeof(Controller.AngleConverter)),
        System.ComponentModel.Category("StartPoint"),
        System.ComponentModel.Description("The azimuth1 value")]
        public double Azimuth1
        {
            get { return _rAzimuth1; }
            set { _rAzimuth1 = value; }
        }

        /// <summary>
        /// Gets or sets Elevation1
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(Controller.AngleConverter)),
        System.ComponentModel.Category("StartPoint"),
        System.ComponentModel.Description("The elevation1 value")]
        public double Elevation1
        {
            get { return _rElevation1; }
            set { _rElevation1 = value; }
        }

        /// <summary>
        /// Gets or sets the Range2  
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(Controller.LinearConverter)),
        System.ComponentModel.Category("EndPoint"),
        System.ComponentModel.Description("The range2 value")]
        public double Range2
        {
            get { return _rRange2; }
            set { _rRange2 = value; }
        }

        /// <summary>
        /// Gets or sets Azimuth2
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(Controller.AngleConverter)),
        System.ComponentModel.Category("EndPoint"),
        System.ComponentModel.Description("The azimuth2 value")]
        public double Azimuth2
        {
            get { return _rAzimuth2; }
            set { _rAzimuth2 = value; }
        }

        /// <summary>
        /// Gets or sets Elevation2 
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(Controller.AngleConverter)),
        System.ComponentModel.Category("EndPoint"),
        System.ComponentModel.Description("The elevation2 value")]
        public double Elevation2
        {
            get { return _rElevation2; }
            set { _rElevation2 = value; }
        }

        /// <summary>
        /// Gets or sets PointSpacing  
        /// In arc length units -  
        /// the angular distance between points 
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(Controller.AngleConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The angular point spacing requested")]
        public double PointSpacing
        {
            // A value of zero makes CalcScanRate return early, so ScanRate is not computed for the
            // line.
            get { return _rPointSpacing; }
            set { _rPointSpacing = value; }
        }

        /// <summary>
        /// Gets or sets Stacking
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The stacking value")]
        public int Stacking
        {
            get { return _nStacking; }
            set { _nStacking = value; }
        }

        /// <summary>
        /// Gets or sets Decimation 
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The decimation value")]
        public int Decimation
        {
            get { return _nDecimation; }
            set { _nDecimation = value; }
        }

        /// <summary>
        /// Gets or sets Doppler
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.BooleanConverter)),
        System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("Whether or not to use doppler during the scan")]
        public bool Doppler
        {
            get { return _bDoppler; }
            set { _bDoppler = value; }
        }

        /// <summary>
        /// Gets or sets Filter
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The filter type")]
        public Core.FilterType FilterType
        {
            get { return _eFilterType; }
            set { _eFilterType = value; }
        }

        /// <summary>
        /// Gets or sets value of Filter
        /// </summary>
        [System.ComponentModel.Category("Parameters"),
        System.ComponentModel.Description("The filter value")]
        public int FilterValue
        {
            get { return _nFilterValue; }
            set { _nFilterValue = value; }
        }

        /// <summary>
        /// Gets or sets Freq
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Frequency for metrology scan")]
        public double Freq
        {
            get { return _rFreq; }
            set { _rFreq = value; }
        }

        /// <summary>
        /// Gets or sets Tracking
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Tracking for metrology scan")]
        public int Tracking
        {
            get { return _nTracking; }
            set { _nTracking = value; }
        }

        /// <summary>
        /// Gets or sets TrackingValue
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Tracking value for metrology scan")]
        public double TrackingValue
        {
            get { return _rTrackingValue; }
            set { _rTrackingValue = value; }
        }

        /// <summary>
        /// Gets the TargetType; the metrology target is always PVI
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Target type for metrology scan")]
        public TargetType TargetType
        {
            get
            {
                // Always reports LasertrackerPVIAsync, and the setter discards any value, matching
                // what ConvertTo sends for metrology scans.
                return TargetType.LasertrackerPVIAsync;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets Focus
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Focus for metrology scan")]
        public int Focus
        {
            get { return _nFocus; }
            set { _nFocus = value; }
        }

        /// <summary>
        /// Gets or sets FocusValue
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Focus value for metrology scan")]
        public double FocusValue
        {
            get { return _rFocusValue; }
            set { _rFocusValue = value; }
        }

        /*** PVI ***/

        /// <summary>
        /// PVI
        /// Gets or sets the value of the box dimension to use
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Box dimension (only valid for metrology scan)")]
        public double BoxDimension
        {
            get { return _pviParams.BoxDimension; }
            set { _pviParams.BoxDimension = value; }
        }

        /// <summary>
        /// PVI
        /// Gets or sets the stacking for the PVI target type
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Stacking (only valid for metrology scan)")]
        public int PVIStacking
        {
            get { return _pviParams.Stacking; }
            set { _pviParams.Stacking = value; }
        }

        /// <summary>
        /// Gets or sets the number of points to take per scan line if using a PVI target type
        /// </summary>
        [System.ComponentModel.Category("Metrology"),
        System.ComponentModel.Description("Number of PVI points (only valid for metrology scan)")]
        public int NumPoints
        {
            // Stored as PointsPerSegment in the PVI parameters.
            get { return _pviParams.PointsPerSegment; }
            set { _pviParams.PointsPerSegment = value; }
        }

        /// <summary>
        /// PVI
        /// Gets or sets the quality threshold for the PVI target type
        /// </summary>
        [System.ComponentModel.Category("Metrology-PVI"),
        System.ComponentModel.Description("Quality threshold (only valid for metrology and PVI target)")]
        public double QualityThreshold
        {
            get { return _pviParams.QualityThreshold; }
            // The cast rounds the value to single precision, and it reads back in that rounded
            // form.
            set { _pviParams.QualityThreshold = (float)value; }
        }

        /*** Vision ***/

        /// <summary>
        /// Gets or sets ReflectionNoiseFloor
        /// </summary>
        [System.ComponentModel.Category("Vision-Scan"),
        System.ComponentModel.Description("Reflection noise floor for determining reflections")]
        public double ReflectionNoiseFloor
        {
            get { return _rReflectionNoiseFloor; }
            set { _rReflectionNoiseFloor = value; }
        }

        /// <summary>
        /// Recalculates the scanline for a given angular point spacing
        /// </summary>
        private void CalcScanRate(double pointSpacing, Comm6.TxnClrScan xscan)
        {
            
            // A zero spacing leaves the transaction's ScanRate as it was; any other value replaces
            // it.
            if (pointSpacing == 0.0)
                return;

            // Both endpoints become Cartesian points with x = −r·cos(el)·sin(az), y = r·sin(el)
            // and z = r·cos(el)·cos(az), so azimuth 0, elevation 0 and range 10 give (0, 0, 10).
            double x1 = -xscan.Range1 * Math.Cos(xscan.El1) * Math.Sin(xscan.Az1);
            double y1 = (double)(xscan.Range1) * Math.Sin(xscan.El1);
            double z1 = xscan.Range1 * Math.Cos(xscan.El1) * Math.Cos(xscan.Az1);
            double x2 = -xscan.Range2 * Math.Cos(xscan.El2) * Math.Sin(xscan.Az2);
            double y2 = xscan.Range2 * Math.Sin(xscan.El2);
            double z2 = xscan.Range2 * Math.Cos(xscan.El2) * Math.Cos(xscan.Az2);

            double xd = x1 - x2;
            double yd = y1 - y2;
            double zd = z1 - z2;
            // mag is the straight-line distance between the two endpoints.
            double mag = System.Math.Sqrt(xd * xd + yd * yd + zd * zd);

            double rotationLength = x1 * x1 + y1 * y1 + z1 * z1;
            double rotationLength2 = x2 * x2 + y2 * y2 + z2 * z2;

            // The angle between the two endpoint directions comes from the dot product over the
            // product of the lengths, whose squares were computed above. The result is clamped to
            // [-1, 1] so that rounding cannot push Acos outside its domain.
            double angbetween = Math.Acos(Math.Max(-1.0, Math.Min(1.0, (x1 * x2 + y1 * y2 + z1 * z2) / Math.Sqrt(rotationLength * rotationLength2))));

            // The point count is the chord length divided by the spacing and rounded up, so 1.05 /
            // 0.1 gives 11. Dividing that count by the transaction's DataRate gives the scan time,
            // and the angle over that time gives the scan rate.
            double totaltime = ((int)Math.Ceiling(mag / pointSpacing)) / xscan.DataRate;
            xscan.ScanRate = angbetween / totaltime;
        }

    }
}
