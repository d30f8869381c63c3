/*
 * Maps each video quality to a frame width and a GStreamer launch string per video source, and
 * looks up one string for a quality and source. Every pipeline ends in BGRA frames in D3D11 memory
 * delivered to an appsink named video_sink, with elements named video_decoder and video_converter,
 * so code that finds elements by name works the same for every source. GetPipeline fills in the
 * UDP port, which only the laser-radar strings use. JetsonPipeline is empty in both modes.
 */
using AlbeNex.LR.Comm11.Channels;
using AlbeNex.LR.Mv5Video;
using System.Collections.Generic;

namespace AlbeNex.LR.UI11.Video.Models;

internal static class NativeVideoModeCatalog
{
    /// <summary>
    /// Only Hd and Fourk are defined, so GetPipeline returns null for any other quality. Width
    /// matches the square test-pattern and webcam output sizes, 1080 and 3120.
    /// </summary>
    public static readonly IReadOnlyDictionary<VideoQuality, NativeVideoModeInfo> AvailableVideoModes =
        new Dictionary<VideoQuality, NativeVideoModeInfo>
        {
            [VideoQuality.Hd] = new()
            {
                Width = 1080,
                Pipelines = new Dictionary<VideoSource, string>
                {
                    [VideoSource.LaserRadar] =
                        "udpsrc port={udpPort} buffer-size=2097152 ! application/x-rtp,media=video,clock-rate=90000,encoding-name=H264,payload=96,sprop-parameter-sets=\"Z0JAKpZUAiARPLKg,aM48gA==\" ! rtph264depay ! h264parse ! d3d11h264dec name=video_decoder ! d3d11convert name=video_converter ! video/x-raw(memory:D3D11Memory),format=BGRA ! appsink name=video_sink sync=false async=false max-buffers=1 drop=true",
                    [VideoSource.TestPattern] =
                        "videotestsrc ! video/x-raw,format=NV12,width=1080,height=1080,framerate=30/1 ! d3d11upload name=video_decoder ! d3d11convert name=video_converter ! video/x-raw(memory:D3D11Memory),format=BGRA ! appsink name=video_sink emit-signals=false sync=false max-buffers=2 drop=true",
                    [VideoSource.Webcam] =
                        "mfvideosrc device-index=0 ! video/x-raw,width=640,height=480,framerate=30/1 ! videoconvertscale ! video/x-raw,format=NV12,width=1080,height=1080 ! d3d11upload name=video_decoder ! d3d11convert name=video_converter ! video/x-raw(memory:D3D11Memory),format=BGRA ! appsink name=video_sink emit-signals=false sync=false max-buffers=2 drop=true",
                },
                JetsonPipeline = string.Empty,
            },
            [VideoQuality.Fourk] = new()
            {
                Width = 3120,
                Pipelines = new Dictionary<VideoSource, string>
                {
                    [VideoSource.LaserRadar] =
                        "udpsrc port={udpPort} buffer-size=2097152 ! application/x-rtp,media=video,clock-rate=90000,encoding-name=H264,payload=96,sprop-parameter-sets=\"Z0JANJZUAYYDDyA=,aM48gA==\" ! rtph264depay ! h264parse ! d3d11h264dec name=video_decoder ! d3d11convert name=video_converter ! video/x-raw(memory:D3D11Memory),format=BGRA ! appsink name=video_sink sync=false async=false max-buffers=1 drop=true",
                    [VideoSource.TestPattern] =
                        "videotestsrc ! video/x-raw,format=NV12,width=3120,height=3120,framerate=30/1 ! d3d11upload name=video_decoder ! d3d11convert name=video_converter ! video/x-raw(memory:D3D11Memory),format=BGRA ! appsink name=video_sink emit-signals=false sync=false max-buffers=2 drop=true",
                    [VideoSource.Webcam] =
                        "mfvideosrc device-index=0 ! video/x-raw,width=640,height=480,framerate=30/1 ! videoconvertscale ! video/x-raw,format=NV12,width=3120,height=3120 ! d3d11upload name=video_decoder ! d3d11convert name=video_converter ! video/x-raw(memory:D3D11Memory),format=BGRA ! appsink name=video_sink emit-signals=false sync=false max-buffers=2 drop=true",
                },
                JetsonPipeline = string.Empty,
            },
        };

    /// <summary>
    /// Returns null if the quality or the source has no entry; otherwise it returns the template
    /// with "{udpPort}" replaced. For example, Hd with LaserRadar and the default port gives
    /// "udpsrc port=9000 ...". For TestPattern or Webcam, Replace finds no placeholder and the
    /// string is returned unchanged.
    /// </summary>
    public static string? GetPipeline(VideoQuality quality, VideoSource source, int udpPort = 9000)
    {
        if (!AvailableVideoModes.TryGetValue(quality, out var mode))
        {
            return null;
        }

        if (!mode.Pipelines.TryGetValue(source, out var pipeline))
        {
            return null;
        }

        return pipeline.Replace("{udpPort}", udpPort.ToString());
    }
}
