/*
 * Contract for a vibration-analysis view. It plots acceleration samples and an FFT given as paired
 * span and magnitude sequences, opens a log directory, shows message boxes, and exposes its
 * Dispatcher for calls from other threads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace AlbeNex.LR.UI10.VibrationAnalysis.View
{
    public interface IPlot
    {
        void PlotAcc(IEnumerable<double> accData);
        void PlotFft(IEnumerable<double> span, IEnumerable<double> mag);
        Dispatcher Dispatcher { get; }
        void ShowLogDirectoryInExplorer(string directory);
        MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Asterisk);
    }
}
