using System.Windows.Forms.DataVisualization.Charting;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// Provides access to a <see cref="MeasurementStatChartSettings"/>
    /// </summary>
    internal interface IHasMeasurementStatChartSettings
    {
        /// <summary>
        /// Gets or sets the <see cref="MeasurementStatChartSettings"/> of the measurement stat chart.
        /// </summary>
        MeasurementStatChartSettings Settings { get; set; }

        /// <summary>
        /// Provides access to the active canvas.
        /// </summary>
        Chart Chart { get; }
    }
}
