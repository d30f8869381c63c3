namespace AlbeNex.LR.Mv5Video;

/// <summary>
/// Format of the image data
/// </summary>
internal enum ImageFormat
{
    /// <summary>
    /// Format is unspecified.
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("IMAGE_FORMAT_UNSPECIFIED")]
    Unspecified = 0,
    /// <summary>
    /// UYVY interleaved
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("IMAGE_FORMAT_UYVY")]
    Uyvy = 1,
    /// <summary>
    /// Blue-green-red interleaved
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("IMAGE_FORMAT_BGR")]
    Bgr = 2,
    /// <summary>
    /// Red-green-blue interleaved
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("IMAGE_FORMAT_RGB")]
    Rgb = 3,
    /// <summary>
    /// JPEG-encoded frame
    /// </summary>
    [Google.Protobuf.Reflection.OriginalName("IMAGE_FORMAT_JPG")]
    Jpg = 4,
}
