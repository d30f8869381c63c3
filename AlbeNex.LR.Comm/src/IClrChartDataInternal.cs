namespace AlbeNex.LR.Comm
{
    using Core = AlbeNex.LR.Core;

    /// <summary>
    /// For internal implementation of the <see cref="IClrChartData"/> interface the uses in an internal implementation of
    /// the <see cref="LRTarget"/> library.
    /// </summary>
    internal interface IClrChartDataInternal : IClrChartData
    {
        /// <summary>
        /// Sets the title for a chart.
        /// </summary>
        /// <param name="title">The title full title is a combination line 1 (Chart Title) and line 2 (Source File) if it is set.</param>
        void SetTitle(string title);

        /// <summary>
        /// Sets the label for the X axis.
        /// </summary>
        /// <param name="label">The X axis label</param>
        void SetXLabel(string label);

        /// <summary>
        /// Sets the label for the Y axis for charts that have a different Y axis.
        /// </summary>
        /// <param name="label">The Y axis label</param>
        void SetYLabel(string label);

        /// <summary>
        /// Sets the Ymin value for charts that are automatically ordered on the Y axis.
        /// </summary>
        /// <param name="val">The min Y value</param>
        void SetYMin(double val);

        /// <summary>
        /// Sets the Ymax values for charts that are automatically ordered on the Y axis.
        /// </summary>
        /// <param name="val">The max Y val</param>
        void SetYMax(double val);

        /// <summary>
        /// Sets the flag indicating whether charts are ordered by ChartDataTypeDynamic.
        /// </summary>
        /// <param name="autoScale">A flag indicating whether to automatically scale the charts</param>
        void SetAutoScale(bool autoScale);

        /// <summary>
        /// Sets the ChartType for a given chart.
        /// </summary>
        /// <param name="type">The chart type</param>
        void SetChartType(Core.ChartType type);

        /// <summary>
        /// Sets the X data.
        /// </summary>
        /// <param name="vals">The float values for the X Axis of the chart</param>
        void SetXData(float[] vals);

        /// <summary>
        /// Sets the Y data.
        /// </summary>
        /// <param name="vals">The float values for the Y axis of the charts</param>
        void SetYData(float[] vals);
    }
}
