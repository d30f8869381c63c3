/*
 * Service contract for the video screen: stream start and stop, orientation and zoom inputs, frame
 * capture and saving, crosshair scaling, and a colour picker.
 */
using AlbeNex.LR.Core;
using System.Drawing;
using System.Windows;
using System.Windows.Threading;

namespace AlbeNex.LR.UI10.Video.View
{
    /// <summary>
    /// Represents a high-level service for the video screen data source and sensor (camera).
    /// </summary>
    internal interface IVideoServices
    {
        /// <summary>
        /// streamSource is optional and defaults to null.
        /// </summary>
        void StartStream(string streamIdentifier, string streamSource = null);
        void StopStream(string streamIdentifier, string streamSource = null);

        void SetCurrentAzimuth(double az);

        void SetRotationOffset(double ro);

        void SetCurrentZoomFactor(double z);

        Bitmap GetVideoFrame();

        Bitmap GetVideoFrameRaw();

        bool IsStreaming { get; }

        Dispatcher Dispatcher { get; }

        bool SaveVideoFrameRawToDisk(string location);

        void SaveVideoSegmentRawToDisk(string fileName, int duration);

        double GetTBCrosshairScale(double rpp, double rg, double tb);

        /// <summary>
        /// The colour is passed by ref, so selectedColor carries both the starting colour and the
        /// chosen one; the bool return reports the dialog result.
        /// </summary>
        bool ShowColorDialog(string title, ref System.Windows.Media.Color selectedColor);

    }
}
