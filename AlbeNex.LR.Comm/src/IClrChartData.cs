using Core = AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Serialize and Deserialize data to better display data in charts.
    /// </summary>
    internal interface IClrChartData
    {
        /// <summary>
        /// Gets the title for a chart. The full title is a combination line 1 (Chart Title) and line 2
        /// (Source File) if it is set.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the label for the X axis.
        /// </summary>
        string XLabel { get; }

        /// <summary>
        /// Gets the label for the Y axis for charts that have a different Y axis.
        /// </summary>
        string YLabel { get; }

        /// <summary>
        /// Gets the Ymin value for charts that are automatically ordered on the Y axis.
        /// </summary>
        double YMin { get; }

        /// <summary>
        /// Gets the Ymax values for charts that are automatically ordered on the Y axis.
        /// </summary>
        double YMax { get; }

        /// <summary>
        /// Gets a value indicating whether charts are ordered by ChartDataTypeDynamic.
        /// </summary>
        bool AutoScale { get; }

        /// <summary>
        /// Gets the ChartType for a given chart.
        /// </summary>
        Core.ChartType ChartType { get; }

        /// <summary>
        /// Gets the X data.
        /// </summary>
        float[] X { get; }

        /// <summary>
        /// Gets the Y data.
        /// </summary>
        float[] Y { get; }
    }
}
