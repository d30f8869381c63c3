using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages;

/// <summary>
/// Form for performing spectrum calibration. The goal is to drive the TDM
/// device, which communicates with the Aries (wavemeter). The resultant spectrum must be saved  within the wavemeter.
/// From there, these values are processed and written to the OFS.
/// </summary>
public sealed partial class SpectrumCalibratePage : Page, IGetPlotImageBytes, IPrompt
{
    internal SpectrumCalibratePageViewModel ViewModel { get; }

    // Number of MHz per histogram bin.
    const double MHzPerBin = 0.0312524;

    private ScottPlot.Plot PlotBefore => ChartBefore.Plot;
    private ScottPlot.Plot PlotAfter => ChartAfter.Plot;

    // ScottPlot default colors.
    readonly Color _colorLaser1 = new Color(31, 119, 180, 255); // blue
    readonly Color _colorLaser2 = new Color(255, 127, 14, 255); // orange

    /// <summary>
    /// Constructor.
    /// </summary>
    public SpectrumCalibratePage()
    {
        ViewModel = ToolkitToolProvider.TkContext.GetService<SpectrumCalibratePageViewModel>();
        // The view model gets the page's dispatcher so that its property changes can be raised on
        // the UI thread, where the chart handlers run.
        ViewModel.DispatcherQueue = DispatcherQueue;

        InitializeComponent();

        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        // Detach on unload so that the service-provided view model no longer calls into a page
        // that is gone.
        Unloaded += (_, _) => ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

        ViewModel.GetPlotImageBytesInterface = this;
        ViewModel.GetPromptInterface = this;

        // The axes and titles are set up before the first PlotSpectrum, so an empty chart still
        // shows its labels.
        InitializePlot(PlotBefore, "Spectrum Before Calibration");
        InitializePlot(PlotAfter, "Spectrum After Calibration");

        // Initialize graphs with whatever data is available (probably nothing).
        PlotSpectrum(nameof(ViewModel.SpectrumBefore));
        PlotSpectrum(nameof(ViewModel.SpectrumAfter));
    }

    private void ViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Plot if either of the two Aries interfaces changed.
        if (e.PropertyName != null)
            PlotSpectrum(e.PropertyName);
    }

    /// <summary>
    /// Gets the most recent spectrum and displays the two lines.
    /// </summary>
    /// <param name="spectrumName">Name of the property that changed.</param>
    private void PlotSpectrum(string spectrumName)
    {
        switch (spectrumName)
        {
            case nameof(ViewModel.SpectrumBefore):
                {
                    // Only plot data if it's provided.
                    var spec = new double[][] { new double[2048], new double[2048] };
                    // When Get reports no data, the previous plot stays as it is and the chart is
                    // not refreshed.
                    if (!ViewModel.SpectrumBefore.Get(spec))
                        break;
                    // Both lasers need at least one nonzero bin to be drawn; if either is all
                    // zero, the old traces are removed so a stale spectrum is not shown.
                    if (spec[0].Any(d => d != 0) && spec[1].Any(d => d != 0))
                        PlotSpectrumData(PlotBefore, spec);
                    else
                        ClearPlotData(PlotBefore);
                    ChartBefore.Refresh();
                    break;
                }
            case nameof(ViewModel.SpectrumAfter):
                {
                    // Only plot data if it's provided.
                    var spec = new double[][] { new double[2048], new double[2048] };
                    if (!ViewModel.SpectrumAfter.Get(spec))
                        break;
                    if (spec[0].Any(d => d != 0) && spec[1].Any(d => d != 0))
                        PlotSpectrumData(PlotAfter, spec);
                    else
                        ClearPlotData(PlotAfter);
                    ChartAfter.Refresh();
                    break;
                }
        }
    }

    /// <summary>
    /// Callback interface for page to provide plot. Returns a scaled PNG image of the current plot.
    /// </summary>
    /// <param name="spectrum">Name of the spectrum whose plot is requested.</param>
    /// <param name="width">Width of the image in pixels.</param>
    /// <param name="height">Height of the image in pixels.</param>
    /// <returns>Plot image as PNG bytes.</returns>
    public byte[] GetPlotImageBytes(string spectrum, int width, int height)
    {
        // The spectrum names match the view model property names, the same keys used for
        // PropertyChanged.
        return spectrum switch
        {
            nameof(ViewModel.SpectrumBefore) => PlotBefore.GetImageBytes(width, height, ImageFormat.Png),
            nameof(ViewModel.SpectrumAfter) => PlotAfter.GetImageBytes(width, height, ImageFormat.Png),
            _ => Array.Empty<byte>(),
        };
    }

    /// <summary>
    /// Prompt the user whether to continue the process, as a prerequisite of the spectrum calibration being continued.
    /// </summary>
    public async Task<bool> PromptToContinue()
    {
        var dialog = new ContentDialog();
        // A ContentDialog in WinUI 3 must have a XamlRoot before ShowAsync, or it cannot be shown.
        dialog.XamlRoot = XamlRoot;
        dialog.Title = "Ensure that beam is blocked before continuing, otherwise cancel.";
        dialog.PrimaryButtonText = "Continue";
        dialog.CloseButtonText = "Cancel";
        dialog.DefaultButton = ContentDialogButton.Primary;
        // Matches the dialog's theme to the page rather than the app default.
        dialog.RequestedTheme = ActualTheme;

        // Only Continue returns true. Cancel, Escape and any other result all count as declining.
        return await dialog.ShowAsync() switch
        {
            ContentDialogResult.None => false,
            ContentDialogResult.Primary => true,
            ContentDialogResult.Secondary => false,
            _ => false,
        };
    }

    // Plot and annotate ScottPlot histogram from spectrum data.
    private void PlotSpectrumData(Plot plot, double[][] spectrum)
    {
        var xx = Enumerable.Range(1, 2048).Select(x => (double)x).ToArray();
        // Overwrites the 1..2048 values so that bin i sits at i × MHzPerBin. Bin 0 is at 0 MHz and
        // bin 100 at ≈3.13 MHz.
        for (int i = 0, ii = xx.Length; i < ii; i++)
            xx[i] = i * MHzPerBin;

        // Clear removes earlier traces and annotations so repeated updates do not stack lines; the
        // title set in InitializePlot is kept.
        plot.Clear();
        plot.AdjustColorsForTheme();

        var sline = plot.Add.SignalXY(xx, spectrum[0]);
        var sline2 = plot.Add.SignalXY(xx, spectrum[1]);
        sline.Color = _colorLaser1;
        sline2.Color = _colorLaser2;
        sline.LegendText = "Laser A";
        sline2.LegendText = "Laser B";

        // The peak frequency uses the same index-to-MHz mapping as the x axis, so the label
        // matches the plotted peak. For example, an ArgMax of 100 gives 3.13 MHz.
        plot.Add.Annotation($"Laser A Peak\n{spectrum[0].Max():F2} dB\n{spectrum[0].ArgMax() * MHzPerBin:F2} MHz", ScottPlot.Alignment.UpperLeft);
        plot.Add.Annotation($"Laser B Peak\n{spectrum[1].Max():F2} dB\n{spectrum[1].ArgMax() * MHzPerBin:F2} MHz", ScottPlot.Alignment.UpperRight);

        // 2048 bins × 0.0312524 MHz = 64.0049152 MHz, which spans the whole histogram. The last
        // bin sits at 2047 × 0.0312524 ≈ 63.97 MHz.
        plot.Axes.SetLimitsX(0, 64.0049152);
        // this must precede setting the label countt (ticks) so quality (in DB) doesn't overlap with frequency (MHz).
        plot.Axes.AutoScaleY();

        plot.Axes.Left.Label.Text = "Quality (dB)";
        plot.Axes.Bottom.Label.Text = "Frequency (MHz)";
    }

    // ScottPlot style setup.
    private static void InitializePlot(Plot plot, string title)
    {
        var xx = Enumerable.Range(1, 2048).Select(x => (double)x).ToArray();
        for (int i = 0, ii = xx.Length; i < ii; i++)
            xx[i] = i * MHzPerBin;

        plot.AdjustColorsForTheme();

        plot.Axes.SetLimitsX(0, 64.0049152);
        // this must precede setting the label countt (ticks) so quality (in DB) doesn't overlap with frequency (MHz).
        plot.Axes.AutoScaleY();

        plot.Axes.Left.Label.Text = "Quality (dB)";
        plot.Axes.Bottom.Label.Text = "Frequency (MHz)";

        plot.Title(title);
    }

    // Clear the plot but keep the plot properties.
    private static void ClearPlotData(Plot plot)
    {
        // Autoscaling after clearing resets the y range left over from the removed data.
        plot.Clear();
        plot.Axes.AutoScaleY();
    }
}
