/*
 * Builds a text log of a scan path action in three stages. OnActionStarted writes the action's
 * settings at once and fills a table of the planned scan points. OnScanData adds each measured
 * point to a second table. OnActionDone writes the measured-point count followed by both tables.
 * Every handler does nothing while Enabled is false, and the buffers exist only once
 * OnActionStarted has run with Enabled true.
 */
using System;
using System.Globalization;
using System.Text;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller6.Actions
{
    class ScanPathActionLogger: ActionLogger
    {
        #region Private Variables

        /// <summary>
        /// Counts only the rows OnScanData actually appended. It is reset at each action start.
        /// </summary>
        private int _pointCount;
        
        private StringBuilder _dataPoints;

        private StringBuilder _scanPathPoints;
        #endregion

        #region Constructors

        public ScanPathActionLogger() : base("ScanPathAction") { }

        #endregion

        #region Event Handlers

        public override void OnActionStarted(IAction action)
        {
            if (!Enabled)
                return;
            _dataPoints = new StringBuilder();
            _scanPathPoints = new StringBuilder();
            _pointCount = 0;
            try
            {
                // Any other action type throws here and is dismissed. The settings lines logged so
                // far stay in the log, and the tables stay empty.
                var spa = (ScanPathAction) action;

                Log("ScanPathAction started {0}\r\n", StartTime.ToString());
                Log("{0,-26}\t{1,-24:F3}\r\n", "Label", spa.Label);
                Log("{0,-26}\t{1,-24:F3}\r\n", "RequiredQuality", spa.RequiredQuality);
                Log("{0,-26}\t{1,-24}\r\n", "Stacking", spa.Stacking);
                Log("{0,-26}\t{1,-24}\r\n", "Doppler", spa.Doppler);
                // The R format keeps full round-trip precision for the double values.
                Log("{0,-26}\t{1,-24:R}\r\n", "TravelAngularVelocity", spa.TravelAngularVelocity);
                Log("{0,-26}\t{1,-24:R}\r\n", "DemultiplexerEpsilon", spa.DemultiplexerEpsilon);
                Log("{0,-26}\t{1,-24}\r\n", "DemultiplexMethod", spa.DemultiplexMethod);
                var allScanPoints = spa.Points;
                
                // This is the number of segments, not of points.
                Log("{0,-26}\t{1,-24}\r\n", "NumberOfSegments", allScanPoints.Count);

                _scanPathPoints.Append("Scan Path Points:\r\n");
                _scanPathPoints.AppendFormat(CultureInfo.InvariantCulture, "{0,24}\t{1,24}\t{2,24}\t{3,24}\t{4,24}\t{5,24}\t{6,24}\t{7,5}\r\n", "Az", "El", "Range", "Spacing", "X", "Y", "Z", "Idx");

                // Numbers points across all segments. A segment's first point is skipped and does
                // not advance it.
                int ptIdx = 0;

                AzElRange lastpt = null;
                
                for (var segments = 0; segments < allScanPoints.Count; segments++)
                {
                    var segment = allScanPoints[segments];

                    for (var i = 0; i < segment.Count; i++)
                    {
                        var point = segment[i];
                        var pt = point.Point.ToAsiPoint3D();
                        
                        // Compares against the previous point even across a segment boundary. For
                        // the very first point lastpt is null.
                        bool sameAzEl = AzElRange.SamePoint(lastpt, point.Point);

                        // Spacing column: -1.0 for a point with the same az/el as the previous
                        // one, TravelAngularVelocity for a segment's first point, and the point's
                        // own spacing otherwise. Idx column: -1000, -1 or ptIdx by the same rules.
                        // Example with two segments of three distinct points: Idx reads -1, 0, 1,
                        // then -1, 2, 3.
                        _scanPathPoints.AppendFormat(CultureInfo.InvariantCulture, "{0,24:R}\t{1,24:R}\t{2,24:R}\t{3,24:R}\t{4,24:R}\t{5,24:R}\t{6,24:R}\t{7,5}\r\n",
                            point.Point.Az, point.Point.El, point.Point.Range, sameAzEl ? -1.0 : (i == 0) ? spa.TravelAngularVelocity : point.Spacing, pt.X, pt.Y, pt.Z, sameAzEl ? -1000 : ((i == 0) ? -1 : ptIdx));

                        // A repeated point that is not first in its segment still advances ptIdx,
                        // even though it is printed as -1000.
                        if (i != 0)
                            ptIdx++;

                        lastpt = point.Point;
                    }
                }

                _dataPoints.AppendLine("Scan Data:");
                _dataPoints.AppendFormat(CultureInfo.InvariantCulture, "{0,24}\t{1,24}\t{2,24}\t{3,24}\t{4,24}\t{5,24}\t{6,24}\t{7,5}\r\n", "Az", "El", "Range", "Quality", "X", "Y", "Z", "Idx");
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
            }
        }

        public override void OnScanData(params object[] prms)
        {
            if (!Enabled)
                return;
            try
            {

                // prms must hold an AzElRangeQuality and then an int. Any other shape, or a call
                // before the buffer exists, throws and is dismissed without counting the point.
                var valAzElRQ = (AzElRangeQuality) prms[0];
                var index = (int) prms[1];
                var pt = valAzElRQ.ToAsiPoint3D();

                _dataPoints.AppendFormat(CultureInfo.InvariantCulture, "{0,24:R}\t{1,24:R}\t{2,24:R}\t{3,24:R}\t{4,24:R}\t{5,24:R}\t{6,24:R}\t{7,5}\r\n",
                    valAzElRQ.Az, valAzElRQ.El, valAzElRQ.Range, valAzElRQ.Quality, pt.X, pt.Y, pt.Z, index);

                _pointCount++;
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
            }
        }

        public override void OnActionDone()
        {
            if (!Enabled)
                return;
            // The total excludes any scan data that was dismissed.
            Log("{0,-26}\t{1,-24}\r\n", "TotalDataPoints", _pointCount);
            Log("\r\n");
            Log(_scanPathPoints.ToString());
            Log("\r\n");
            Log(_dataPoints.ToString());
            base.OnActionDone();
        }

        #endregion
    }
}
