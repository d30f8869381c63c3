/*
 * Adds Multiplot helpers that create empty subplots, fetch one by index, and render the whole
 * multiplot to encoded image bytes. GetImageBytes renders through the private GetImage, which
 * draws onto a new Skia RGBA surface sized to the requested pixels. The intermediate image is
 * disposed once it has been encoded.
 */
using System;
using ScottPlot;

namespace AlbeNex.LR.ToolkitUIInternal11.Reports
{
    internal static class MultiplotExtensions
    {
        /// <summary>Adds count new, empty plots to the multiplot (ScottPlot 5.0's AddPlots).</summary>
        public static void AddPlots(this Multiplot p, int count)
        {
            for (int i = 0; i < count; i++)
                p.Subplots.Add(new Plot());
        }

        /// <summary>The plot at the index, in the order the plots were added (ScottPlot 5.0's GetPlot).</summary>
        public static Plot GetPlot(this Multiplot p, int index) => p.Subplots.GetPlot(index);

        public static byte[] GetImageBytes(this Multiplot p, int width, int height, ImageFormat format = ImageFormat.Png)
        {
            using var image = p.GetImage(width, height);
            return image.GetImageBytes(format);
        }

        private static Image GetImage(this Multiplot p, int width, int height)
        {
            // Both sizes must be at least 1 pixel, so a zero or negative size throws before any
            // surface is allocated.
            if (width < 1)
                throw new ArgumentException("width must be greater than 0");
            if (height < 1)
                throw new ArgumentException("height must be greater than 0");

            using var surface = SkiaSharp.SKSurface.Create(new SkiaSharp.SKImageInfo(width, height, SkiaSharp.SKColorType.Rgba8888, SkiaSharp.SKAlphaType.Premul)) ??
                                throw new NullReferenceException("invalid SKImageInfo");
            // The rect runs left 0 to right width and bottom height to top 0, so the layout fills
            // the whole surface.
            p.Render(surface.Canvas, new PixelRect(0, width, height, 0));
            return new Image(surface);
        }
    }
}
