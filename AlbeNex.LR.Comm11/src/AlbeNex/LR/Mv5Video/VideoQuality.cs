namespace AlbeNex.LR.Mv5Video;

/// <summary>
/// Quality of the video stream
/// </summary>
internal enum VideoQuality
{
    /// <summary>
    /// OriginalName maps each value to its protobuf enum name; the numbers must match the schema.
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("VIDEO_QUALITY_UNSPECIFIED")]
    Unspecified = 0,
    [Google.Protobuf.Reflection.OriginalName("VIDEO_QUALITY_HD")]
    Hd = 1,
    [Google.Protobuf.Reflection.OriginalName("VIDEO_QUALITY_FOURK")]
    Fourk = 2,
}
