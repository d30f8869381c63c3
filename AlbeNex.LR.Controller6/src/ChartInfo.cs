/*
 * Builds localized chart labels by forming a resource key from a fixed prefix plus an enum member
 * name and passing it to Controller6Localizer.GetLocalStr. Category labels first map the chart to
 * its category through a static table, which the static constructor fills once, so several charts
 * share one category text.
 */
using System.Collections.Generic;

namespace AlbeNex.LR.Controller6
{
    internal class ChartInfo
    {
        /// <summary>
        /// Filled only by the static constructor and never changed afterwards; Dictionary.Add
        /// throws on a duplicate key, so each chart can appear at most once.
        /// </summary>
        private static Dictionary<LRChart, LRChartCategory> _dictChartCategory;

        /// <summary>
        /// Private so the class cannot be instantiated; all members are static.
        /// </summary>
        private ChartInfo()
        {
        }

        static ChartInfo()
        {
            _dictChartCategory = new Dictionary<LRChart, LRChartCategory>();

            // Several charts map to one category; AllPower_MV330, IFM_MV330 and Waveform_MV330 all
            // resolve to Linearization_MV330.
            _dictChartCategory.Add(LRChart.AllPower_MV330, LRChartCategory.Linearization_MV330);
            _dictChartCategory.Add(LRChart.IFM_MV330, LRChartCategory.Linearization_MV330);
            _dictChartCategory.Add(LRChart.Waveform_MV330, LRChartCategory.Linearization_MV330);

            _dictChartCategory.Add(LRChart.FindFocusData_MV330, LRChartCategory.FindFocus_MV330);
            _dictChartCategory.Add(LRChart.FindFocusDataAz_MV330, LRChartCategory.FindFocus_MV330);
            _dictChartCategory.Add(LRChart.FindFocusDataEl_MV330, LRChartCategory.FindFocus_MV330);
            _dictChartCategory.Add(LRChart.FindFocusDataBoth_MV330, LRChartCategory.FindFocus_MV330);

            _dictChartCategory.Add(LRChart.TrihedralCircle_MV330, LRChartCategory.Trihedral_MV330);
            _dictChartCategory.Add(LRChart.TrihedralRange_MV330, LRChartCategory.Trihedral_MV330);
            _dictChartCategory.Add(LRChart.TrihedralQuality_MV330, LRChartCategory.Trihedral_MV330);

            _dictChartCategory.Add(LRChart.Autofocus_MV330, LRChartCategory.AutoFocus_MV330);

            _dictChartCategory.Add(LRChart.IRPowerPDRef_MV330, LRChartCategory.IRPower_MV330);
            _dictChartCategory.Add(LRChart.IRPowerPURef_MV330, LRChartCategory.IRPower_MV330);
            _dictChartCategory.Add(LRChart.IRPowerPDSig1_MV330, LRChartCategory.IRPower_MV330);
            _dictChartCategory.Add(LRChart.IRPowerPUSig1_MV330, LRChartCategory.IRPower_MV330);
        }

        public static string ChartTitle(LRChart chart)
        {
            // The key uses the enum member's name, e.g. "ChartTitle_Autofocus_MV330" for
            // LRChart.Autofocus_MV330.
            return Controller6Localizer.GetLocalStr("ChartTitle_" + chart.ToString());
        }

        public static string ChartDescription(LRChart chart)
        {
            return Controller6Localizer.GetLocalStr("ChartDesc_" + chart.ToString());
        }

        public static string ChartCategory(LRChart chart)
        {
            // Throws KeyNotFoundException for a chart not added in the static constructor;
            // FindFocusDataAz_MV330 gives the key "ChartCategory_FindFocus_MV330".
            return Controller6Localizer.GetLocalStr("ChartCategory_" + _dictChartCategory[chart].ToString());
        }
    }
}
