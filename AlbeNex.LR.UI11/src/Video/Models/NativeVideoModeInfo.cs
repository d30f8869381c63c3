/*
 * Describes a video mode by its width, a required pipeline string for each video source, and an
 * optional Jetson pipeline.
 */
using System.Collections.Generic;
using AlbeNex.LR.Comm11.Channels;

namespace AlbeNex.LR.UI11.Video.Models;

internal sealed class NativeVideoModeInfo
{
    public uint Width { get; init; }
    public required IReadOnlyDictionary<VideoSource, string> Pipelines { get; init; }
    public string JetsonPipeline { get; init; } = string.Empty;
}
