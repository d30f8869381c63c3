/*
 * Contract for a view that plots a range of values and switches its streaming state.
 */
using System.Collections.Generic;
using System.Windows.Threading;

namespace AlbeNex.LR.UI10.Stare.View
{
    public interface IPlot
    {
        Dispatcher Dispatcher { get; }
        void PlotRange(IEnumerable<double> accData);
        void SetIsStreaming(bool isStreaming);
    }
}
