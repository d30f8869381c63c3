using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Displays associated motion data
    /// </summary>
    internal interface IMotionChart
    {
        /// <summary>
        /// Occurs when the chart is closed
        /// </summary>
        event FormClosedEventHandler FormClosed;

        /// <summary>
        /// The coordinates of the upper-left corner of the chart in screen coordinates
        /// </summary>
        Point Location { get; set; }

        /// <summary>
        /// Size of the chart
        /// </summary>
        Size Size { get; set; }

        /// <summary>
        /// Specifies the axes for which to update the chart
        /// </summary>
        AxisType Axis { set; }

        /// <summary>
        /// General settings for the chart
        /// </summary>
        MotionSettings MotionSettings { set; }

        /// <summary>
        /// Time stamp on first value in the data stream
        /// </summary>
        long InitialTimeStamp { set; }

        /// <summary>
        /// Closes the chart
        /// </summary>
        void Close();

        /// <summary>
        /// Removes all series and removes them from the Chart
        /// </summary>
        void ClearChart();

        /// <summary>
        /// Displays the settlings time on the chart
        /// </summary>
        void DisplaySettlingTime();

        /// <summary>
        /// Shows the chart
        /// </summary>
        void Show();

        /// <summary>
        /// Updates the chart with the given data
        /// </summary>
        void UpdateChartData( MeiTimeMotionData data );

        /// <summary>
        /// Updates the chart with the given data
        /// </summary>
        void UpdateChartData( ITxnClrPositionStream data );
    }
}
