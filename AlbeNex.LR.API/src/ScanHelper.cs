/*
 * Validates scan parameters for the connected scanner and copies them into the controller's vision
 * and metrology scan actions. Each preparation first checks every segment and throws an
 * ArgumentException for the first bad segment or point. It then requires a connected session that
 * is not busy, and only after that clears and fills the action. Point ranges are checked against
 * limits chosen by the session's current scanner type, so the same point can pass on one scanner
 * and fail on another.
 */
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;
using System.Linq;


namespace AlbeNex.LR.API
{
    class ScanHelper
    {
        private IClrController IController { get; set; }

        /// <summary>
        /// Stacking must be one of these powers of two; any other value, such as 0, 3 or 256, fails
        /// ParamCheckStacking.
        /// </summary>
        readonly private int[] ValidStackingValues = { 1, 2, 4, 8, 16, 32, 64, 128 };

        public ScanHelper(IClrController controller)
        {
            IController = controller;
        }

        #region parameter check functions
        private bool ParamCheckStacking(int stacking)
        {
            // FindIndex gives -1 when nothing matches, so 64 passes and 100 fails.
            return Array.FindIndex(ValidStackingValues, cur => cur == stacking) >= 0;
        }

        /// <summary>
        /// Az and El only need to be finite, with no angle range checked; Range goes through the
        /// scanner-type limits.
        /// </summary>
        private bool ParamCheckPoint(AzElRange aer)
        {
            if (Double.IsNaN(aer.Az) || Double.IsInfinity(aer.Az))
                return false;
            if (Double.IsNaN(aer.El) || Double.IsInfinity(aer.El))
                return false;
            if (!ParamCheckRange(aer.Range))
                return false;
            return true;
        }

        /// <summary>
        /// Range must be above 0 and at most the scanner's limit in meters. The limit is 24 for
        /// MV330, 60 for MV450, 50 for LUT50, AB1 and LUT130, and 30 for the other listed types.
        /// For example, on an MV330 a range of 25 fails and 24 passes. Unlisted types, including
        /// Unknown, reject every range.
        /// </summary>
        private bool ParamCheckRange(double range)
        {
            if (Double.IsNaN(range))
                return false;
            // The type is read from the session on every call, so the limits follow whichever
            // scanner the session currently reports.
            ScannerType type = IController.Session.ScannerType.ToAPI();
            switch (type)
            {
                case ScannerType.MV300:
                    return (range > 0) && (range <= 30);
                case ScannerType.MV330:
                    return (range > 0) && (range <= 24);
                case ScannerType.MV450:
                    return (range > 0) && (range <= 60);
                case ScannerType.T20:
                    return (range > 0) && (range <= 30);
                case ScannerType.T30:
                case ScannerType.T50:
                case ScannerType.LUT30:
                    return (range > 0) && (range <= 30);
                case ScannerType.LUT50:
                case ScannerType.AB1:
                case ScannerType.LUT130:
                    return (range > 0) && (range <= 50);
                default:
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Connection is checked before busy state, so a disconnected device reports no connection
        /// even if it is also busy.
        /// </summary>
        private void CheckConnection()
        {
            if (!IController.Session.Connection.Connected)
                throw new LRNoConnectionException();
            if (IController.Session.IsBusy)
                throw new LRDeviceBusyException();
        }

        #region vision scan prep function
        /// <summary>
        /// Checks run in this order: stacking, then threshold, then a non-empty segment list, then
        /// each segment's points and spacing, and last the connection. The first failure throws. A
        /// threshold of 0 passes, and spacing must lie in (0, 1.0], so 1.0 passes and 0 fails.
        /// </summary>
        public void CheckVisionScanInputs(IEnumerable<VisionScanSegment> segments, int stacking, double qualityThreshold)
        {
            // validate the parameters
            if (!ParamCheckStacking(stacking))
                throw new ArgumentException("stacking must be 1-128 and be a power of 2", "stacking");
            if (Double.IsNaN(qualityThreshold) || Double.IsInfinity(qualityThreshold) || qualityThreshold < 0)
                throw new ArgumentException("quality threshold must be a non-negative real number", "qualityThreshold");
            // Count() walks the whole sequence. The segments are enumerated again for the
            // per-segment checks and, in PrepVisionScan, for copying.
            if (segments == null || segments.Count() == 0)
                throw new ArgumentException("there must be at least one segment in the segments array", "segments");

            int idx = 0;
            foreach (VisionScanSegment seg in segments)
            {
                // Each segment needs at least two points, because the spacing applies to the gaps
                // between consecutive points.
                if (seg.Points == null || seg.Points.Count < 2)
                    throw new ArgumentException(String.Format("segments[{0}].Points must contain at least 2 points", idx), "segments");

                // The point index restarts for each segment, so a message names both indexes, for
                // example segments[1].Points[3].
                int ptidx = 0;
                foreach (AzElRange pt in seg.Points)
                {
                    if (!ParamCheckPoint(pt))
                        throw new ArgumentException(String.Format("segments[{0}].Points[{1}] is not a valid point", idx, ptidx), "segments");
                    ++ptidx;
                }

                if (Double.IsNaN(seg.PointSpacing) || Double.IsInfinity(seg.PointSpacing) || seg.PointSpacing <= 0 || seg.PointSpacing > 1.0)
                    throw new ArgumentException(String.Format("segments[{0}].PointSpacing must be greater than 0 and less than 1.0", idx), "segments");
                ++idx;
            }
            
            CheckConnection();
        }

        /// <summary>
        /// Every check runs before the action is touched, so a failed check leaves the action's
        /// existing setup in place.
        /// </summary>
        public void PrepVisionScan(IVisionScanAction action,IEnumerable<VisionScanSegment> segments, int stacking, double qualityThreshold)
        {
            // validate the parameters
            CheckVisionScanInputs(segments, stacking, qualityThreshold);

            // now that we're done checking, we can convert the low level structures and assign them to the action
            action.ClearSegments();
            // The segments were cleared just above, so each call replaces the previous setup
            // instead of adding to it.
            action.Stacking = stacking;
            action.RequiredQuality = qualityThreshold;
            foreach (VisionScanSegment seg in segments)
            {
                var points = seg.Points.Select(pt => new MathLib.AzElRange(pt.Az, pt.El, pt.Range));
                // One spacing value is repeated for each gap between points, so a segment of 4
                // points gets an array of 3 equal spacings.
                action.AddSegment(points.ToArray(), Enumerable.Repeat(seg.PointSpacing, seg.Points.Count() - 1).ToArray());
            }
        }
        #endregion

        #region metrology scan prep function
        /// <summary>
        /// Checks each segment's start and end points, spacing in (0, 1], box dimension in [0, 1],
        /// point count from 1 to 1000, stacking and a non-negative threshold. After that it checks
        /// the connection, and only then clears and refills the action's scan lines.
        /// </summary>
        public void PrepMetrologyScan(IUserScanAction action, IEnumerable<MetrologyScanSegment> segments)
        {
            // validate the parameters
            if (segments == null || segments.Count() == 0)
                throw new ArgumentException("you must pass in at least one segment", "segments");

            int i = 0;
            foreach (MetrologyScanSegment seg in segments)
            {
                if (!ParamCheckPoint(seg.Start))
                    throw new ArgumentException(String.Format("segments[{0}].Start point invalid", i), "segments");
                if (!ParamCheckPoint(seg.End))
                    throw new ArgumentException(String.Format("segments[{0}].End point invalid", i), "segments");
                // Comparisons with NaN are false, so only the explicit NaN test rejects it; both
                // infinities already fail the range tests.
                if (seg.PointSpacing <= 0 || seg.PointSpacing > 1 || Double.IsNaN(seg.PointSpacing) || Double.IsInfinity(seg.PointSpacing))
                    throw new ArgumentException(String.Format("segments[{0}].PointSpacing must be greater than zero and less than 1", i), "segments");
                if (seg.SVIBoxDimension < 0 || seg.SVIBoxDimension > 1 || Double.IsNaN(seg.SVIBoxDimension) || Double.IsInfinity(seg.SVIBoxDimension))
                    throw new ArgumentException(String.Format("segments[{0}].SVIBoxDimension must be greater than or equal to zero and less than 1", i), "segments");
                if (seg.SVINumPoints <= 0 || seg.SVINumPoints > 1000)
                    throw new ArgumentException(String.Format("segments[{0}].SVINumPoints must be greater than zero and less than 1000", i), "segments");
                if (!ParamCheckStacking(seg.SVIStacking))
                    throw new ArgumentException(String.Format("segments[{0}].SVIStacking must be 1 to 128 and be a power of 2", i), "segments");
                if (seg.SVIQualityThreshold < 0 || Double.IsNaN(seg.SVIQualityThreshold) || Double.IsInfinity(seg.SVIQualityThreshold))
                    throw new ArgumentException(String.Format("segments[{0}].SVIQualityThreshold must be a non-negative real number", i), "segments");

                ++i;
            }
            
            CheckConnection();
            
            // Existing lines are cleared only after every check and the connection test pass, so a
            // failure leaves them unchanged.
            action.ScanLines.Clear();
            action.IsMetrology = true;
            foreach (MetrologyScanSegment seg in segments)
            {
                // Lines come from the action's own factory method, and each value is copied field
                // by field from the segment.
                IUserScanLine line = action.NewUserScanLine();
                line.Azimuth1 = seg.Start.Az;
                line.Elevation1 = seg.Start.El;
                line.Range1 = seg.Start.Range;
                line.Azimuth2 = seg.End.Az;
                line.Elevation2 = seg.End.El;
                line.Range2 = seg.End.Range;
                // The segment's SVI settings map onto the line's PVIStacking, BoxDimension and
                // NumPoints.
                line.PVIStacking = seg.SVIStacking;
                line.BoxDimension = seg.SVIBoxDimension;
                line.NumPoints = seg.SVINumPoints;
                // Only lines that implement IUserScanLineMV300 take the quality threshold; other
                // lines ignore the checked value.
                if (line is IUserScanLineMV300)
                    ((IUserScanLineMV300)line).QualityThreshold = seg.SVIQualityThreshold;
                line.PointSpacing = seg.PointSpacing;
                // Focus and tracking values are copied without any of the checks above.
                line.Focus = seg.Focus;
                line.FocusValue = seg.FocusValue;
                line.Tracking = seg.Tracking;
                line.TrackingValue = seg.TrackingValue;
                action.ScanLines.Add(line);
            }
        }
        #endregion
    }
}
