using AlbeNex.LR.Controller;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Describes the results the end of a self-test execution.
    /// </summary>
    public class SelfTestResults
    {
        /// <summary>
        /// True if reference arm passed its quality requirements during self-test.
        /// </summary>
        public bool? PassedRefArmQuality { get; private set; }
        
        /// <summary>
        /// True if mirror offset delta went passed its requirements during self-test.
        /// </summary>
        public bool? PassedMirrorOffsetDelta { get; private set; }
        
        /// <summary>
        /// True if mirror offset standard deviation passed its requirements during self-test.
        /// </summary>
        public bool? PassedMirrorOffsetStdDev { get; private set; }
        
        /// <summary>
        /// True if mirror mean quality passed its requirements during self-test.
        /// </summary>
        public bool? PassedMirrorMeanQuality { get; private set; }
        
        /// <summary>
        /// True if the self-test passed overall.
        /// </summary>
        public bool? PassedOverall { get; private set; }
        
        /// <summary>
        /// Error message if an error happened during self-test.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Length of the optical path at end of self-test.
        /// </summary>
        public double RefArmLength { get; private set; } = double.NaN;

        /// <summary>
        /// The quality of the reference arm during self-test. Value is somewhat proprietary, but should be as close to zero as possible,
        /// and definitnely within +-.02 of 0.
        /// </summary>
        public double RefArmQuality { get; private set; } = double.NaN;

        /// <summary>
        /// The mean value of reference arm (distance from tracker to ballbar target during self-test).
        /// </summary>
        public double MirrorRangeMean { get; private set; } = double.NaN;
        
        /// <summary>
        /// The standard deviation of the reference arm (distance from tracker to ballbar target during self-test).
        /// Should be fairly tight group. Since the two ballbar targets are only 0.25m apart, the two ranges should be very close.
        /// </summary>
        public double MirrorRangeStdDev { get; private set; } = double.NaN;

        /// <summary>
        /// The quality index of the reference arm measured from the ballbar targets during self-test.
        /// </summary>
        public double MirrorQualityMean { get; private set; } = double.NaN;

        /// <summary>
        /// The standard deviation of the ball quality during self-test. Should be fairly tight group.
        /// </summary>
        public double MirrorQualityStdDev { get; private set; } = double.NaN;

        /// <summary>
        /// The number of points used to determin standard deviation of the mirror range and quality.
        /// </summary>
        public int MirrorMeasurementCount { get; private set; }

        /// <summary>
        /// A result built only from an error message reports PassedOverall false, while the
        /// detailed pass flags stay null.
        /// </summary>
        internal SelfTestResults(string errorMessage = null)
        {
            PassedOverall = false;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Chains to the error constructor with a null message, so a null source yields
        /// PassedOverall false and all statistics NaN.
        /// </summary>
        internal SelfTestResults(ISelfTestResults from)
            : this()
        {
            if (null == from) return;

            PassedRefArmQuality = from.PassedRefArmQuality;
            PassedMirrorOffsetDelta = from.PassedMirrorOffsetDelta;
            PassedMirrorOffsetStdDev = from.PassedMirrorOffsetStdDev;
            PassedMirrorMeanQuality = from.PassedMirrorMeanQuality;
            PassedOverall = from.PassedOverall;
            ErrorMessage = from.ErrorMessage;
            RefArmLength = from.RefArmLength;
            RefArmQuality = from.RefArmQuality;
            // When a statistics object is missing, its values keep the NaN defaults, and the count
            // stays 0. The measurement count is taken from the range statistics only.
            MirrorRangeMean = (null == from.MirrorRangeStat) ? MirrorRangeMean : from.MirrorRangeStat.Mean;
            MirrorRangeStdDev = (null == from.MirrorRangeStat) ? MirrorRangeStdDev : from.MirrorRangeStat.StandardDeviation;
            MirrorQualityMean = (null == from.MirrorQualityStat) ? MirrorQualityMean : from.MirrorQualityStat.Mean;
            MirrorQualityStdDev = (null == from.MirrorQualityStat) ? MirrorQualityStdDev : from.MirrorQualityStat.StandardDeviation;
            MirrorMeasurementCount = (null == from.MirrorRangeStat) ? MirrorMeasurementCount : from.MirrorRangeStat.Count;
        }
    }
}
