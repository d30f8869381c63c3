using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    /// <summary>
    /// Scan path target: drives along a supplied list of points and returns the raw points, with no
    /// feature extraction.
    /// </summary>
    [GeApiTargetResultType(typeof(ScanPathTargetResult))]
    [GeApiTarget("ScanPath")]
    internal class ScanPathTarget : ITarget
    {
        #region Input geometry

        /// <summary>
        /// Geometric center of the scan path.
        /// </summary>
        [GeOptimizationPoint]
        public Vector3D Centroid => new Vector3D(ScanPathArray.GetCol<double>(0).Average(),
                                                 ScanPathArray.GetCol<double>(1).Average(),
                                                 ScanPathArray.GetCol<double>(2).Average());

        #endregion

        #region Measurement settings

        /// <summary>
        /// An M-by-4 array comprised of values describing a list of spatial points to be scanned as part of the target. The values in the i'th row are as follows:
        ///  Az[i]: The azimuth of the position for the i'th point in the scan path.
        ///  El[i]: The elevation of the position for the i'th point in the scan path.
        ///  Range[i] : the range of the position for the i'th ponitt in the scan path.
        ///  Feedrate[i]: The feedrate between the position for the i'th point and the position for the (i-1)'th point. The value of Feedrate[0] is unused.
        /// </summary>
        [GeApiMeasurementSetting("ScanPath")]
        public double[,] ScanPathArray { get; set; } = new double[0, 4];

        /// <summary>
        /// Quality threshold below which not to record points.
        /// </summary>
        [GeApiMeasurementSetting("QualityThreshold")]
        public double QualityThreshold { get; set; } = 50;

        [GeApiMeasurementSetting("IDCMethod")]
        [GeApiDeprecated]
        public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

        [GeApiMeasurementSetting("Stacking")]
        [GeApiDeprecated]
        public int Stacking { get; set; } = 4;

        #endregion

        #region Measurement methods

        private int _totalScanPoints;
        /// <summary>
        /// Segment indices are 1-based to match ScanPoint.Index; reset to 1 each time drive points
        /// are requested.
        /// </summary>
        private int _curScanIndex = 1;

        /// <summary>
        /// Builds one drive point per row, so an empty ScanPathArray yields an empty list.
        /// </summary>
        public override IReadOnlyList<AzElRangeSpacing> GetDrivePoints()
        {
            _curScanIndex = 1;
            _totalScanPoints = 0;

            var points = new List<AzElRangeSpacing>();
            // Row i's feedrate applies to the move into row i+1, so each point carries the
            // previous row's value; the first gets NaN. Example: feedrates 5,7,9 give NaN,5,7.
            double lastFeedrate = double.NaN;
            for (int i = 0; i < ScanPathArray.GetLength(0); i++)
            {
                points.Add(new AzElRangeSpacing(new Vector3D(ScanPathArray[i, 0], ScanPathArray[i, 1], ScanPathArray[i, 2]).ToAzElRange(), lastFeedrate));
                lastFeedrate = ScanPathArray[i, 3];
            }
            return points;
        }

        /// <summary>
        /// Points whose Index falls outside 1..row count are dropped without affecting segment
        /// state.
        /// </summary>
        public override IReadOnlyList<TargetResult> AddScanData(IReadOnlyList<ScanPoint> pts)
        {
            var results = new List<TargetResult>();
            foreach (var p in pts)
            {
                if (p.Index >= 1 && p.Index <= ScanPathArray.GetLength(0))
                {
                    // Start the next ScanPath segment?
                    if (p.Index > _curScanIndex)
                    {
                        results.Add(new ScanPathTargetResult
                                        {
                                            Success = true,
                                            TargetName = Name,
                                            TargetGuid = Guid,
                                            IsPartialResult = true,
                                            ScanData = ScanData.ToList(),
                                        });
                        // Counted before ScanData is cleared so the total in Extract covers every
                        // segment.
                        _totalScanPoints += results.Last().ScanData.Count;
                        ScanData.Clear();
                        _curScanIndex = p.Index;
                    }

                    // The segment check runs before the quality test, so a low-quality point can
                    // still close a segment.
                    if (p.Quality >= QualityThreshold)
                    {
                        ScanData.Add(p);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Returns the final, non-partial segment; earlier segments were already returned by
        /// AddScanData.
        /// </summary>
        public override TargetResult Extract()
        {
            using (var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Info))
            {
                var ret = new ScanPathTargetResult
                               {
                                   Success = true,
                                   TargetName = Name,
                                   TargetGuid = Guid,
                                   IsPartialResult = false,
                                   ScanData = ScanData.ToList(),
                               };
                _totalScanPoints += ret.ScanData.Count;
                timer.Checkpoint($@"Measured GE ScanPath: {_totalScanPoints} point(s), Err='{ret.Message}'");
                return ret;
            }
        }

        #endregion
    }
}
