using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace AlbeNex.LR.Controller6.Actions
{
    /// <summary>
    /// Supports performing a scan (vision scan) action.
    /// This action supports only performing contiguous scan segments with the same tracking and scanning profiles between all segments.
    /// </summary>
    class VisionScanAction : IVisionScanAction
    {
        public int Stacking { get; set; }

        public double RequiredQuality { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// Event raised when action completes
        /// </summary>
        public event EventHandler<ActionDataEventArgs> OnActionComplete;

        /// <summary>
        /// Event raised to notify progress
        /// </summary>
        public event EventHandler<ActionDataEventArgs> OnActionProgress;

        #region Private fields

        private static readonly ILog log = LogManager.GetLogger();
        private List<Segment> _segments = new List<Segment>();

        private IAction _action;

        #endregion

        #region Private classes

        private class Segment
        {
            public AzElRange[] Points;
            public double[] PointSpacing;
        }

        #endregion

        public VisionScanAction()
        {
            Label = "VisionScanAction";
            Stacking = 4;
            RequiredQuality = 50;
        }

        /// <summary>
        /// Gets the number of segments added to the scan path.
        /// </summary>
        public int NumberOfSegments
        {
            get
            {
                return _segments.Count;
            }
        }

        /// <summary>
        /// Gets the total number of points on all segments added to the scan path.
        /// </summary>
        public int NumberOfPoints
        {
            get
            {
                int sum = 0;
                foreach (var segment in _segments)
                {
                    // Points shared by neighbouring segments are counted once per segment.
                    sum += segment.Points.Count();
                }
                return sum;
            }
        }

        /// <summary>
        /// Clears the scan path.  Erases all segments that have been added.
        /// </summary>
        public void ClearSegments()
        {
            _segments.Clear();
        }

        /// <summary>
        /// Adds a scan path segments to the scan path.  All segments added share the same scan and tracking profiles.
        /// All points within a segment are spaced a uniform distance apart.
        /// </summary>
        public void AddSegment(AzElRange[] points, double[] spacing)
        {
            // A segment needs two or more points and exactly one spacing per gap, e.g. 3 points
            // take 2 spacings.
            if (points == null || points.Length == 1)
            {
                throw new ArgumentException("There must be at least 2 points", "points");
            }
            if (spacing == null || spacing.Length != points.Length - 1)
            {
                throw new ArgumentException("Spacing array must have exactly one less value than points array", "spacing");
            }

            // The arrays are stored by reference, so later changes by the caller show up in the
            // scan.
            _segments.Add(new Segment() { Points = points, PointSpacing = spacing });
        }

        private void AddSegmentToAction(AzElRange[] points, double[] spacing)
        {
            // A path action takes the whole segment; a user scan action needs one line per
            // consecutive point pair, e.g. 4 points give 3 lines, with spacing[i] used for line i.
            if (_action is IScanPathAction)
            {
                ((IScanPathAction)_action).AddSegment(points, spacing);
            }
            else
            {
                // add a scan line for each point pair
                var userScanAction = (IUserScanAction)_action;
                for (int i = 0; i < (points.Length - 1); i++)
                {
                    IUserScanLine scanLine = userScanAction.NewUserScanLine();

                    // set the the line values to the start and end points.
                    scanLine.Azimuth1 = points[i].Az;
                    scanLine.Elevation1 = points[i].El;
                    scanLine.Range1 = points[i].Range;
                    scanLine.Azimuth2 = points[i + 1].Az;
                    scanLine.Elevation2 = points[i + 1].El;
                    scanLine.Range2 = points[i + 1].Range;
                    scanLine.PointSpacing = spacing[i];
                    scanLine.Stacking = Stacking;
                    scanLine.Doppler = true;
                    // The required quality is passed on as the line's reflection noise floor, so
                    // both paths apply the same threshold.
                    scanLine.ReflectionNoiseFloor = RequiredQuality;
                    userScanAction.ScanLines.Add(scanLine);
                }
            }
        }

        private void _action_OnActionProgress(object sender, ActionDataEventArgs e)
        {
            // Re-raised with this object as the sender, so callers see this action rather than the
            // inner one.
            if (OnActionProgress != null) { OnActionProgress(this, e); }
        }

        private void _action_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            if (OnActionComplete != null) { OnActionComplete(this, e); }
        }

        #region IAction methods

        /// <summary>
        /// Executes the scan path
        /// </summary>
        /// <param name="controller"></param>
        public void Execute(IClrController controller)
        {
            // Short-circuit order matters: the depth-of-field check reads from the session as
            // ISessionMV300, which only runs once the scanning-engine check has succeeded.
            if (UseScanPathRegistrySetting() &&
                IsScanningEngineAvailable(controller) &&
                CheckPassesDOFCheck(_segments, controller))
            {
                // A scanning engine device is attached and the scan path target is available: perform a scan path action
                _action = controller.ActionFactory.Create("ScanPathAction");
                (_action as IScanPathAction).Stacking = Stacking;
                (_action as IScanPathAction).Doppler = true;
                (_action as IScanPathAction).RequiredQuality = RequiredQuality;
            }
            else
            {
                // Otherwise, perform a user scan action
                _action = controller.ActionFactory.Create("UserScanAction");
            }

            if (_action == null)
            {
                throw new Exception("Invalid initialization. Check installation");
            }

            foreach (var segment in _segments)
            {
                AddSegmentToAction(segment.Points, segment.PointSpacing);
            }

            // Handlers are attached before Execute, so events raised while it runs still reach
            // callers.
            _action.OnActionComplete += _action_OnActionComplete;
            _action.OnActionProgress += _action_OnActionProgress;

            _action.Execute(controller);
        }

        public bool SetParameters(string[] substrs)
        {
            return _action.SetParameters(substrs);
        }

        #endregion

        #region Private misc

        private bool UseScanPathRegistrySetting() => LRRegistry.GetRegValueBool("UseScanPathTargetForUserDefinedScan", true);

        private bool IsScanningEngineAvailable(IClrController controller)
        {
            // A null controller, a dropped connection or any exception all mean no scanning
            // engine, so Execute falls back to line scans rather than failing.
            try
            {
                if (controller == null || !controller.Session.Connection.Connected)
                {
                    return false;
                }
                var info = new ScannerInfo(((ISessionMV300)controller.Session).ScannerFeatures);
                return info.IsScanningEngineAvailable;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool CheckPassesDOFCheck(List<Segment> segments, IClrController controller)
        {
            // With the setting off, the range check is skipped and every path passes.
            if (!LRRegistry.GetRegValueBool("ScanPathDOFCheck", false))
            {
                return true;
            }
            // Flattens every segment into one sequence of ranges, sorted ascending, so the first
            // is the nearest point and the last the farthest.
            IOrderedEnumerable<double> sortedRanges = segments
                .Select(s => s.Points.AsEnumerable())
                .Aggregate((x, y) => x.Concat(y))
                .Select(pt => pt.Range)
                .OrderBy(x => x);
            double r_min = sortedRanges.FirstOrDefault();
            double r_max = sortedRanges.LastOrDefault();
            // Midpoint of the range span, e.g. r_min 2 and r_max 6 give r_mid 4; the depth of
            // field is taken at this range.
            double r_mid = (r_min + r_max) / 2;

            double DOF = ((ISessionMV300)controller.Session).GetDOF(r_mid);

            // Passes only when the window r_mid ± DOF/2 covers both ends, i.e. when r_max - r_min
            // <= DOF. With r_mid 4 and DOF 3 the window is 2.5 to 5.5, so r_max 6 falls outside
            // and the line scans are used instead.
            if ((r_mid + DOF / 2 < r_max) ||
                (r_mid - DOF / 2) > r_min)
            {
                log.InfoFormat("Scanning Engine: Scan path exceeds DOF (r_mid={0}, r_min={1}, r_max={2}, DOF={3}). Reverting to UserDefinedScan.", r_mid, r_min, r_max, DOF);
                return false;
            }
            else
            {
                log.InfoFormat("Scanning Engine: Scan path is within DOF (r_mid={0}, r_min={1}, r_max={2}, DOF={3}). Proceeding with Scanning Engine scan.", r_mid, r_min, r_max, DOF);
                return true;
            }
        }

        #endregion
    }
}
