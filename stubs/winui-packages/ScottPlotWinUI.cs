// Stand-in for the ScottPlot.WinUI control (WinUIPlot), which is not on the package registry this project
// builds from. It draws its ScottPlot.Plot (ScottPlot 5 core) into an image at the control's size on each
// Refresh; it has no mouse interaction and no context menu, so its response and menu lists stay empty.
using System.Runtime.InteropServices.WindowsRuntime;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using Windows.Storage.Streams;

namespace ScottPlot.WinUI
{
    public class WinUIPlot : UserControl
    {
        private readonly Microsoft.UI.Xaml.Controls.Image _image = new() { Stretch = Microsoft.UI.Xaml.Media.Stretch.None };

        public WinUIPlot()
        {
            Content = _image;
            SizeChanged += (_, _) => Refresh();
        }

        public Plot Plot { get; } = new();

        /// <summary>Context-menu items of the control; the stand-in shows none.</summary>
        public PlotMenu Menu { get; } = new();

        /// <summary>User-input responses of the control; the stand-in has none.</summary>
        public PlotInputResponses UserInputProcessor { get; } = new();

        public void Refresh()
        {
            var width = (int)ActualWidth;
            var height = (int)ActualHeight;
            if (width <= 0 || height <= 0)
                return;
            var bytes = Plot.GetImageBytes(width, height, ImageFormat.Png);
            _ = ShowAsync(bytes);
        }

        private async Task ShowAsync(byte[] png)
        {
            using var stream = new InMemoryRandomAccessStream();
            await stream.WriteAsync(png.AsBuffer());
            stream.Seek(0);
            var bitmap = new BitmapImage();
            await bitmap.SetSourceAsync(stream);
            _image.Source = bitmap;
        }
    }

    /// <summary>Named context-menu actions of a <see cref="WinUIPlot"/>.</summary>
    public class PlotMenu
    {
        public List<(string Label, Action<Plot> Action)> Items { get; } = [];

        public void Clear() => Items.Clear();
    }

    /// <summary>User-input responses of a <see cref="WinUIPlot"/>, by type.</summary>
    public class PlotInputResponses
    {
        public List<object> Responses { get; } = [];

        public void RemoveAll<T>() => Responses.RemoveAll(r => r is T);
    }
}
