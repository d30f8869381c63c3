using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Google.Protobuf;
using AlbeNex.LR.Mv5Video;
using ImageFormat = AlbeNex.LR.Mv5Video.ImageFormat;

namespace AlbeNex.LR.Comm11.Channels
{
    /// <summary>
    /// Generates a synthetic "camera frame" that can be handed back instead of real captured data.
    /// Marks itself with a diagonal watermark plus an info box so it can't be mistaken for genuine
    /// captured imagery.
    /// </summary>
    internal static class SyntheticVideoFrame
    {
        /// <summary>
        /// Only the 4K quality uses the 3120 side; every other value, including any added later,
        /// falls back to 1080.
        /// </summary>
        private static int RawSideForQuality(VideoQuality quality) =>
            quality == VideoQuality.Fourk ? 3120 : 1080;

        /// <summary>
        /// Pure dimension math, separated out so a test can verify it without rendering any pixels.
        /// A "4K" frame is 3120 pixels per side, any other quality 1080 pixels per side; both are square.
        /// The raw stream uses the full side, the processed stream the full side divided by sqrt(2).
        /// </summary>
        internal static (int width, int height) ComputeDimensions(VideoQuality quality, bool raw)
        {
            var side = RawSideForQuality(quality);
            if (raw)
                return (side, side);                         // raw stream: full width x full height
            // Floor keeps the side an integer, e.g. 1080 / 1.4142 = 763.67 gives 763, and 3120
            // gives 2206.
            var half = (int)Math.Floor(side / Math.Sqrt(2)); // processed stream: full width / sqrt(2)
            return (half, half);
        }

        /// <summary>
        /// Always reports success and stamps the current UTC time; width and height come only from
        /// quality and the raw flag, never from the source.
        /// </summary>
        internal static CaptureSnapshotResponse Generate(
            VideoQuality quality, bool raw, ImageFormat format, bool metadataOnly, 
            VideoSource source)
        {
            var (width, height) = ComputeDimensions(quality, raw);
            var response = new CaptureSnapshotResponse
            {
                Timestamp = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                Success = true,
                ErrorMessage = string.Empty,
                ImageFormat = format,
                Width = (uint)width,
                Height = (uint)height,
            };

            if (metadataOnly)
            {
                // Stride is set the same way as in the full path so a metadata-only reply
                // describes the frame that would have been sent: 0 for JPEG, three bytes per pixel
                // otherwise.
                response.Stride = (uint)(format == ImageFormat.Jpg ? 0 : width * 3);
                return response; // deliberately omit ImageData entirely
            }

            using var bitmap = RenderFrame(width, height, source.ToString(), DateTime.UtcNow);

            if (format == ImageFormat.Jpg)
            {
                using var ms = new MemoryStream();
                // The bitmap is 32-bit ARGB while JPEG has no alpha, so the encoder drops the
                // transparency here.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                response.ImageData = ByteString.CopyFrom(ms.ToArray());
                response.Stride = 0;
            }
            else
            {
                // Non-JPEG formats are always delivered as packed BGR24.
                var packedRgb = ToPackedBgr24(bitmap);
                response.ImageData = ByteString.CopyFrom(packedRgb);
                // Stride equals width times 3 because ToPackedBgr24 strips the row padding that
                // GDI+ adds, so rows sit back to back.
                response.Stride = (uint)(width * 3);
            }

            return response;
        }

        private static Bitmap RenderFrame(int width, int height, string source, DateTime timestampUtc)
        {
            var bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using var g = Graphics.FromImage(bitmap);
            g.SmoothingMode = SmoothingMode.AntiAlias; // diagonal watermark edges
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // Base: dark gray hatched background.
            using (var hatch = new HatchBrush(HatchStyle.DiagonalCross,
                       Color.FromArgb(255, 90, 90, 90), Color.FromArgb(255, 60, 60, 60)))
            {
                g.FillRectangle(hatch, 0, 0, width, height);
            }

            DrawDiagonalWatermark(g, width, height, "SIMULATED VIDEO FRAME");
            DrawInfoBox(g, width, height, source, timestampUtc);
            return bitmap;
        }

        private static void DrawDiagonalWatermark(Graphics g, int width, int height, string text)
        {
            // The font scales with frame height but never drops below 18 points, e.g. 67.5 points
            // at 1080 and 195 at 3120.
            using var font = new Font(FontFamily.GenericSansSerif, Math.Max(18f, height / 16f), System.Drawing.FontStyle.Bold);
            using var brush = new SolidBrush(Color.FromArgb(90, Color.OrangeRed));
            var textSize = g.MeasureString(text, font);

            var state = g.Save();
            g.TranslateTransform(width / 2f, height / 2f);
            g.RotateTransform(-30f);

            // tile the text well beyond the (pre-rotation) view bounds so it covers the whole frame
            float stepX = textSize.Width + 60f;
            float stepY = textSize.Height + 60f;
            // Two extra tiles on each side, with rows and columns running from minus to plus the
            // count, cover the corners that the -30 degree rotation swings into view.
            int tilesX = (int)Math.Ceiling(width / stepX) + 2;
            int tilesY = (int)Math.Ceiling(height / stepY) + 2;
            for (int row = -tilesY; row <= tilesY; row++)
            {
                for (int col = -tilesX; col <= tilesX; col++)
                {
                    g.DrawString(text, font, brush, col * stepX - textSize.Width / 2f, row * stepY - textSize.Height / 2f);
                }
            }

            // Restoring the saved state undoes the translate and rotate so the info box is drawn
            // unrotated.
            g.Restore(state);
        }

        private static void DrawInfoBox(Graphics g, int width, int height, string source, DateTime timestampUtc)
        {
            var lines = new[]
            {
                "SIMULATED FRAME (not a real capture)",
                $"Source={source}",
                $"{width}x{height}  {timestampUtc:yyyy-MM-dd HH:mm:ss}Z",
            };

            var margin = 8f;
            var availableWidth = width - margin * 2;

            // Pick the largest font size that keeps the longest line (plus its padding) on one line
            // inside the frame — shrink until it fits, with a small floor so it never disappears.
            float fontSize = Math.Max(8f, height / 45f);
            Font font;
            while (true)
            {
                font = new Font(FontFamily.GenericMonospace, fontSize, System.Drawing.FontStyle.Bold);
                var widest = lines.Max(l => g.MeasureString(l, font).Width);
                // The 8-point floor ends the loop even if the longest line still does not fit, so
                // the box may then be clipped by its width limit.
                if (widest <= availableWidth || fontSize <= 8f) break;
                font.Dispose();
                fontSize -= 1f;
            }

            using (font)
            {
                float lineHeight = font.GetHeight(g);
                float boxHeight = lineHeight * lines.Length + margin;
                // The 12-point allowance covers the 6-point left text inset plus a matching right
                // pad, capped at the frame width.
                float boxWidth = Math.Min(width, lines.Max(l => g.MeasureString(l, font).Width) + 12f);

                using var bg = new SolidBrush(Color.FromArgb(190, Color.Black));
                g.FillRectangle(bg, 0, 0, boxWidth, boxHeight);

                for (int i = 0; i < lines.Length; i++)
                {
                    g.DrawString(lines[i], font, Brushes.White, 6f, margin / 2 + i * lineHeight);
                }
            }
        }

        private static byte[] ToPackedBgr24(Bitmap bitmap)
        {
            var width = bitmap.Width;
            var height = bitmap.Height;
            var packed = new byte[width * height * 3];
            var rect = new Rectangle(0, 0, width, height);
            // Locking as 24bpp RGB makes GDI+ convert from ARGB, giving B, G, R byte order in
            // memory and dropping alpha.
            var data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            try
            {
                int srcStride = data.Stride;
                int rowBytes = width * 3;
                for (int y = 0; y < height; y++)
                {
                    // Each row is copied on its own because the source stride is padded to a
                    // multiple of 4 bytes and may exceed width times 3.
                    Marshal.Copy(IntPtr.Add(data.Scan0, y * srcStride), packed, y * rowBytes, rowBytes);
                }
            }
            finally
            {
                // Unlocking in finally releases the lock even if a copy throws, before the caller
                // disposes the bitmap.
                bitmap.UnlockBits(data);
            }
            return packed;
        }
    }
}
