/*
 * Wraps a StressTestStat in EventArgs for event handlers; the constructor only stores it in Stats.
 */
using System;

using System.Windows.Forms;
using System.Drawing.Printing;

using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI;

namespace AlbeNex.LR.ToolkitUI6
{
    class StressTestStatEventArgs : EventArgs { public StressTestStat Stats; public StressTestStatEventArgs(StressTestStat stat) { Stats = stat; } }
}
