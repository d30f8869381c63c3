/*
 * Pixel layouts and encoding a snapshot image can carry, each tied by OriginalName to its protobuf
 * enum value name, with Unspecified as the zero default.
 */
namespace AlbeNex.LR.Grpc;

/// <summary>
/// Format of a snapshot image
/// </summary>
internal enum SnapshotImageFormat
{
    [Google.Protobuf.Reflection.OriginalName("SNAPSHOT_IMAGE_FORMAT_UNSPECIFIED")]
    Unspecified = 0,
    [Google.Protobuf.Reflection.OriginalName("SNAPSHOT_IMAGE_FORMAT_RGB")]
    Rgb = 1,
    [Google.Protobuf.Reflection.OriginalName("SNAPSHOT_IMAGE_FORMAT_BGR")]
    Bgr = 2,
    [Google.Protobuf.Reflection.OriginalName("SNAPSHOT_IMAGE_FORMAT_JPG")]
    Jpg = 3,
}
