using System;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    internal partial class DualAxisMotionChart
    {
        public void UpdateChartData(MeiTimeMotionData data)
        {
            // This chart only accepts position streams.
            throw new NotSupportedException();
        }
    }

    internal partial class TripleAxisMotionChart
    {
        public void UpdateChartData(MeiTimeMotionData data)
        {
            // This chart only accepts position streams.
            throw new NotSupportedException();
        }
    }
}
