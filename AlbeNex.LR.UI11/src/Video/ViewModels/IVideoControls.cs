using System.Net;
using AlbeNex.LR.Comm11.Channels;
using AlbeNex.LR.Mv5Video;

namespace AlbeNex.LR.UI11.Video.ViewModels;

/// <summary>The video view that a video view model starts, stops and zooms.</summary>
internal interface IVideoControls
{
    void Start(VideoQuality resolution, VideoSource source, IPAddress sourceAddress, int udpPort);

    void Restart(VideoQuality resolution, VideoSource source, IPAddress sourceAddress, int udpPort);

    void Stop();

    void Shutdown();

    void SetZoom(double zoomFactor);
}
