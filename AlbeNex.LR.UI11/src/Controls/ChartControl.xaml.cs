/*
 * Wraps a ScottPlot chart with its default context menu cleared and mouse-wheel zoom removed, and
 * exposes the Plot so callers can build the content and then call Refresh. Its own menu handlers
 * export the image: Save As asks the UI service for a path and passes it to SaveToFile, and Copy
 * calls CopyToClipboard at 1600 pixels wide. Both export paths size the image the same way,
 * keeping the on-screen aspect ratio and falling back to 16:9 when the control has no height.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.UI11.Contracts.Services;
using ScottPlot;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;

namespace AlbeNex.LR.UI11.Controls;

/// <summary>
/// Chart control
/// </summary>
public sealed partial class ChartControl : UserControl
{
  /// <summary>
  /// Maps a lower-case file extension to the image format used when saving.
  /// </summary>
  private static readonly Dictionary<string, ScottPlot.ImageFormat> ImageFormatMap = new() {
    { ".png", ScottPlot.ImageFormat.Png },
    { ".bmp", ScottPlot.ImageFormat.Bmp },
    { ".jpg", ScottPlot.ImageFormat.Jpeg },
    { ".svg", ScottPlot.ImageFormat.Svg } };

  /// <summary>
  /// Identifies the <see cref="ChartFileName"/> dependency property.
  /// </summary>
  public static readonly DependencyProperty ChartFileNameProperty =
    DependencyProperty.Register(
      nameof(ChartFileName),
      typeof(string),
      typeof(ChartControl),
      new PropertyMetadata("Chart"));

  /// <summary>
  /// Gets or sets the filename for saving this chart
  /// </summary>
  public string ChartFileName
  {
    get => (string)GetValue(ChartFileNameProperty);
    set => SetValue(ChartFileNameProperty, value);
  }
  /// <summary>
  /// Initializes a new instance of the <see cref="ChartControl"/> class.
  /// </summary>
  public ChartControl()
  {
    InitializeComponent();
    Chart.Menu?.Clear();
    // With this handler removed, scrolling over the chart does not change its zoom.
    Chart.UserInputProcessor.RemoveAll<ScottPlot.Interactivity.UserActionResponses.MouseWheelZoom>();
  }

  /// <summary>
  /// Gets the Scottplot Plot
  /// </summary>
  public Plot Plot => Chart.Plot;

  /// <summary>
  /// Refreshes this control
  /// </summary>
  public void Refresh()
  {
    Chart.Refresh();
  }

  private async void MenuFlyoutSaveAs_Click(object sender, RoutedEventArgs e)
  {
    var uiService = Lib.Host.Services.GetService<IUiService>();
    // The save command cannot run without a registered IUiService.
    if (uiService == null) throw new Exception("Improper initialization");

    string path = await uiService.SaveFile(new PickerConfig
    {
      PreferredLocation = PickerLocationId.DocumentsLibrary,
      FileName = this.ChartFileName,
      FileDescriptor = new() {
            { "Portable Network Graphics (*.png)", new() { ".png" } },
            { "Bitmap (*.bmp)", new() { ".bmp" } },
            { "JPEG (*.jpg)", new() { ".jpg" } },
            { "Scalable Vector Graphics (*.svg)", new() { ".svg" } } },
      FileExtension = ".png"
    });

    // An empty path is taken as no file chosen, and nothing is saved.
    if (path != string.Empty)
    {
      SaveToFile(path);
    }
  }

  private async void MenuFlyoutCopyToClipboard_Click(object sender, RoutedEventArgs e)
  {
    CopyToClipboard(1600);
    await Task.CompletedTask;
  }

  /// <summary>
  /// Saves this chart to a file
  /// </summary>
  public void SaveToFile(string filename, int width = -1, int height = -1)
  {

    // Extensions are lowered before lookup, so ".PNG" matches. An unknown or missing extension
    // saves as PNG with ".png" appended, for example "run.tif" becomes "run.tif.png".
    if (!ImageFormatMap.TryGetValue(Path.GetExtension(filename).ToLower(), out ScottPlot.ImageFormat format))
    {
      format = ScottPlot.ImageFormat.Png;
      filename += ".png";
    }
    if (width == -1)
    {
      // The default width is never below 1600 pixels, even when the control is narrower.
      width = (int)Math.Max(1600, Chart.ActualWidth);
    }
    if (height == -1)
    {
      // The height keeps the control's aspect ratio. For example, width 1600 on an 800×450 control
      // gives a ratio of 1.78 and a height of 900. A zero height gives an infinite ratio, so it is
      // replaced with 16:9.
      var ratio = Chart.ActualWidth / Chart.ActualHeight;
      if (Chart.ActualHeight <= 0) ratio = 16.0 / 9;
      height = (int)(width / ratio);
    }
    Plot.Save(filename, width, height, format: format);
    LogManager.GetLogger().InfoFormat($"Saved chart to file {filename}");
  }

  /// <summary>
  /// Copies this chart image to the clipboard
  /// </summary>
  /// <param name="width">Width of the image</param>
  /// <param name="height">height of the image</param>
  public void CopyToClipboard(int width = -1, int height = -1)
  {
    if (width == -1)
    {
      // Unlike SaveToFile, the default width here has no 1600-pixel minimum and is the control's
      // current width.
      width = (int)Chart.ActualWidth;
    }
    if (height == -1)
    {
      var ratio = Chart.ActualWidth / Chart.ActualHeight;
      if (Chart.ActualHeight <= 0) ratio = 16.0 / 9;
      height = (int)(width / ratio);
    }

    var image = Plot.GetImage(width, height);
    // The image is encoded as BMP bytes and copied into an in-memory stream, which the clipboard
    // takes as a stream reference.
    var bytes = image.GetImageBytes(ScottPlot.ImageFormat.Bmp, 100);
    var stream = new InMemoryRandomAccessStream();
    stream.AsStreamForWrite().Write(bytes);

    DataPackage dataPackage = new();
    dataPackage.SetBitmap(Windows.Storage.Streams.RandomAccessStreamReference.CreateFromStream(stream));
    Clipboard.SetContent(dataPackage);
  }
}
