using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AlbeNex.LR.UI10.VibrationAnalysis.ViewModel;

namespace AlbeNex.LR.UI10.VibrationAnalysis.View
{
    /// <summary>
    /// The vibration analysis window: start/stop, reset and logging buttons bound to the view
    /// model's commands, and two plots (acceleration over time, and the averaged spectrum) drawn
    /// as polylines scaled to the data. It is the view model's PlotSink.
    /// </summary>
    internal class VibrationAnalysisWindow : Window, IPlot
    {
        private readonly Canvas _acc = new Canvas { Height = 200, Background = Brushes.White };
        private readonly Canvas _fft = new Canvas { Height = 200, Background = Brushes.White };
        private readonly VibrationAnalysisViewModel _vm;

        public VibrationAnalysisWindow(VibrationAnalysisViewModel vm)
        {
            _vm = vm;
            DataContext = vm;
            Title = "Vibration Analysis";
            Width = 800;
            Height = 560;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
            buttons.Children.Add(CommandButton("Start/Stop", vm.StartStopStreamingCommand));
            buttons.Children.Add(CommandButton("Reset", vm.ResetStatsCommand));
            buttons.Children.Add(CommandButton("Log", vm.StartStopLoggingCommand));
            buttons.Children.Add(CommandButton("Log Display", vm.LogCurrentDisplayCommand));
            buttons.Children.Add(CommandButton("Log Folder", vm.ShowLogFolderCommand));
            var panel = new StackPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(new TextBlock { Text = "Acceleration", Margin = new Thickness(4) });
            panel.Children.Add(_acc);
            panel.Children.Add(new TextBlock { Text = "Spectrum (dB)", Margin = new Thickness(4) });
            panel.Children.Add(_fft);
            Content = panel;
            vm.PlotSink = this;
            Closing += (s, e) => e.Cancel = !_vm.OnClosing();
        }

        private static Button CommandButton(string text, System.Windows.Input.ICommand command)
        {
            return new Button { Content = text, Command = command, Margin = new Thickness(2), Padding = new Thickness(6, 2, 6, 2) };
        }

        public void PlotAcc(IEnumerable<double> accData)
        {
            double[] y = accData.ToArray();
            Draw(_acc, Enumerable.Range(0, y.Length).Select(i => (double)i).ToArray(), y, Brushes.Blue);
        }

        public void PlotFft(IEnumerable<double> span, IEnumerable<double> mag)
        {
            Draw(_fft, span.ToArray(), mag.ToArray(), Brushes.DarkGreen);
        }

        public void ShowLogDirectoryInExplorer(string directory)
        {
            Process.Start(directory);
        }

        public MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Asterisk)
        {
            return MessageBox.Show(this, messageBoxText, caption, button, icon);
        }

        private static void Draw(Canvas canvas, double[] x, double[] y, Brush brush)
        {
            canvas.Children.Clear();
            int n = System.Math.Min(x.Length, y.Length);
            if (n < 2)
            {
                return;
            }
            double w = canvas.ActualWidth > 0 ? canvas.ActualWidth : 760;
            double h = canvas.ActualHeight > 0 ? canvas.ActualHeight : canvas.Height;
            double x0 = x.Take(n).Min(), x1 = x.Take(n).Max(), y0 = y.Take(n).Min(), y1 = y.Take(n).Max();
            if (x1 <= x0) x1 = x0 + 1;
            if (y1 <= y0) y1 = y0 + 1;
            var line = new Polyline { Stroke = brush, StrokeThickness = 1 };
            for (int i = 0; i < n; i++)
            {
                line.Points.Add(new Point((x[i] - x0) / (x1 - x0) * w, h - (y[i] - y0) / (y1 - y0) * h));
            }
            canvas.Children.Add(line);
        }
    }
}
