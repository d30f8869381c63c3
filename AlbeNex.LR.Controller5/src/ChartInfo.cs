/*
 * Looks up localized titles, descriptions and category names for chart identifiers. Titles and
 * descriptions are found by prefixing the chart's enum name. Categories first map the chart to a
 * category through a fixed table filled once in the static constructor, and then localize the
 * category name.
 */
using System.Collections.Generic;

using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Controller5
{
    class ChartInfo
    {
        /// <summary>
        /// Maps many charts onto a few shared categories. Example: the four IRPower charts all map
        /// to IRPower_MV200.
        /// </summary>
        private static Dictionary<LRChart, LRChartCategory> _dictChartCategory;
        private ChartInfo() { }

        /// <summary>
        /// The table is filled once, before first use, and each chart key may be added only once,
        /// because Dictionary.Add throws on a duplicate key.
        /// </summary>
        static ChartInfo()
        {
            _dictChartCategory = new Dictionary<LRChart, LRChartCategory>();

            _dictChartCategory.Add(LRChart.Autofocus_MV200, LRChartCategory.AutoFocus_MV200);
            _dictChartCategory.Add(LRChart.IRPowerPU_MV200, LRChartCategory.IRPower_MV200);
            _dictChartCategory.Add(LRChart.IRPowerPD_MV200, LRChartCategory.IRPower_MV200);
            _dictChartCategory.Add(LRChart.IRPowerAU_MV200, LRChartCategory.IRPower_MV200);
            _dictChartCategory.Add(LRChart.IRPowerAD_MV200, LRChartCategory.IRPower_MV200);
            _dictChartCategory.Add(LRChart.FindFocusData_MV200, LRChartCategory.FindFocus_MV200);
            _dictChartCategory.Add(LRChart.FindFocusDataAz_MV200, LRChartCategory.FindFocus_MV200);
            _dictChartCategory.Add(LRChart.FindFocusDataEl_MV200, LRChartCategory.FindFocus_MV200);
            _dictChartCategory.Add(LRChart.FindFocusDataBoth_MV200, LRChartCategory.FindFocus_MV200);
            _dictChartCategory.Add(LRChart.TrihedralCircle_MV200, LRChartCategory.Trihedral_MV200);
            _dictChartCategory.Add(LRChart.TrihedralRange_MV200, LRChartCategory.Trihedral_MV200);
            _dictChartCategory.Add(LRChart.TrihedralQuality_MV200, LRChartCategory.Trihedral_MV200);
            _dictChartCategory.Add(LRChart.StepResponse_MV200, LRChartCategory.Linearization_MV200);
            _dictChartCategory.Add(LRChart.Waveform_MV200, LRChartCategory.Linearization_MV200);
            _dictChartCategory.Add(LRChart.UpSweepIFMLin_MV200, LRChartCategory.Linearization_MV200);
            _dictChartCategory.Add(LRChart.DownSweepIFMLin_MV200, LRChartCategory.Linearization_MV200);
            _dictChartCategory.Add(LRChart.UpSweepIFMWaveform_MV200, LRChartCategory.Waveform_MV200);
            _dictChartCategory.Add(LRChart.DownSweepIFMWaveform_MV200, LRChartCategory.Waveform_MV200);
            _dictChartCategory.Add(LRChart.UpSweepAmplitude_MV200, LRChartCategory.Linearization_MV200);
            _dictChartCategory.Add(LRChart.DownSweepAmplitude_MV200, LRChartCategory.Linearization_MV200);

        }

        /// <summary>
        /// Example: a chart whose enum name is Waveform_MV200 is looked up with the key
        /// "ChartTitle_Waveform_MV200".
        /// </summary>
        public static string ChartTitle(LRChart chart)
        {
            return Controller5Localizer.GetLocalStr("ChartTitle_" + chart.ToString());
        }

        /// <summary>
        /// Uses the "ChartDesc_" prefix; unlike ChartCategory, it needs no table entry.
        /// </summary>
        public static string ChartDescription(LRChart chart)
        {
            return Controller5Localizer.GetLocalStr("ChartDesc_" + chart.ToString());
        }

        public static string ChartCategory(LRChart chart)
        {
            // A chart missing from the table raises KeyNotFoundException. Example:
            // StepResponse_MV200 gives the key "ChartCategory_Linearization_MV200".
            return Controller5Localizer.GetLocalStr("ChartCategory_" + _dictChartCategory[chart].ToString());
        }
    }
}
