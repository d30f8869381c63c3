/*
 * Two protobuf-mapped enums, each member tied by OriginalName to its wire name: IMU log event
 * kinds (start, stop) and stop-condition modes, where UserStop is the zero default.
 */
namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;

internal enum ImuLogEventType
{
    [Google.Protobuf.Reflection.OriginalName("ImuLogEventTypeUnspecified")]
    Unspecified = 0,
    [Google.Protobuf.Reflection.OriginalName("ImuLogEventTypeStart")]
    Start = 1,
    [Google.Protobuf.Reflection.OriginalName("ImuLogEventTypeStop")]
    Stop = 2,
}

internal enum StopConditionMode
{
    [Google.Protobuf.Reflection.OriginalName("UserStop")]
    UserStop = 0,
    [Google.Protobuf.Reflection.OriginalName("IterationCount")]
    IterationCount = 1,
    [Google.Protobuf.Reflection.OriginalName("Duration")]
    Duration = 2,
}
