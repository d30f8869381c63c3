using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// JPEG helpers for the video frames kept with a run.
    /// </summary>
    internal static class ImageExtensions
    {
        /// <summary>
        /// Writes the image to the stream as JPEG of the given quality (0..100).
        /// </summary>
        public static void SaveJpeg(this Image image, Stream stream, long quality)
        {
            ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().FirstOrDefault(c => c.FormatID == ImageFormat.Jpeg.Guid);
            if (codec == null)
            {
                image.Save(stream, ImageFormat.Jpeg);
                return;
            }
            using (var parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                image.Save(stream, codec, parameters);
            }
        }

        /// <summary>
        /// A JPEG copy of the image (its stream stays open, as Image.FromStream needs).
        /// </summary>
        public static Image ToJpeg(this Image image, long quality)
        {
            var ms = new MemoryStream();
            image.SaveJpeg(ms, quality);
            ms.Position = 0;
            return Image.FromStream(ms);
        }
    }
}
