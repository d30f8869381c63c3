/*
 * Declares what a chart visibility setter offers: loading and saving settings through a
 * controller, clearing stored overrides, reporting unsaved edits, and getting or setting each
 * chart's visibility.
 */
namespace AlbeNex.LR.Controller5
{
    using AlbeNex.LR.Controller;

    internal interface IChartVisibilitySetter
    {
        void Load(IClrController controller);

        void Save(IClrController controller);

        void ClearChartOverrides(IClrController controller);

        bool IsDirty
        {
            get;
        }

        bool SetVisibility(LRChart chart, bool visible, out LRChart[] otherChartsAffected);

        bool GetVisibility(LRChart chart);

        LRChart[] GetCharts();
    }
}
