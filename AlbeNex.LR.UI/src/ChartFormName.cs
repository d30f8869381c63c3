/*
 * Holds the chart names as compile-time string constants. Every FFT name is built from the one
 * shared prefix, so changing that prefix renames all eight FFT charts at once.
 */
namespace AlbeNex.LR.UI
{
    internal sealed class ChartFormName
    {
        /// <summary>
        /// The private constructor stops instances from being created, so the constants are only
        /// read through the type name.
        /// </summary>
        private ChartFormName() { }

        public const string CHART_NAME_FFT_PREFIX = "IR Power";
        /// <summary>
        /// The concatenation happens at compile time: the prefix plus " (P-U)" gives "IR Power
        /// (P-U)".
        /// </summary>
        public const string CHART_NAME_FFT_MV200_PRIMARY_UP = CHART_NAME_FFT_PREFIX + " (P-U)";
        public const string CHART_NAME_FFT_MV200_PRIMARY_DOWN = CHART_NAME_FFT_PREFIX + " (P-D)";
        public const string CHART_NAME_FFT_MV200_ALTERNATE_UP = CHART_NAME_FFT_PREFIX + " (A-U)";
        public const string CHART_NAME_FFT_MV200_ALTERNATE_DOWN = CHART_NAME_FFT_PREFIX + " (A-D)";
        public const string CHART_NAME_MV200_WAVEFORM = "Waveform";
        public const string CHART_NAME_MV200_STEPRESPONSE = "Step Response";
        public const string CHART_NAME_MV200_UPSWEEPIFM = "Up Sweep IFM"; //up sweep IFMs 
        public const string CHART_NAME_MV200_DOWNSWEEPIFM = "Down Sweep IFM"; //down sweep IFMs

        public const string CHART_NAME_MV200_AVESTEPRESPONSE = "Average Step Response";

        public const string CHART_NAME_FFT_MV300_UP_SIGNAL = CHART_NAME_FFT_PREFIX + " (P-U-Signal 1)";
        public const string CHART_NAME_FFT_MV300_DOWN_SIGNAL = CHART_NAME_FFT_PREFIX + " (P-D-Signal 1)";
        public const string CHART_NAME_FFT_MV300_UP_REFERENCE = CHART_NAME_FFT_PREFIX + " (P-U-Reference)";
        public const string CHART_NAME_FFT_MV300_DOWN_REFERENCE = CHART_NAME_FFT_PREFIX + " (P-D-Reference)";

        /// <summary>
        /// This has the same text as the MV200 up sweep name, while the two down sweep names differ
        /// ("Down Sweep IFM" and "Dn Sweep IFM").
        /// </summary>
        public const string CHART_NAME_MV300_UPSWEEPIFM = "Up Sweep IFM"; //up sweep IFMs 
        public const string CHART_NAME_MV300_DOWNSWEEPIFM = "Dn Sweep IFM"; //down sweep IFMs
    }
}
