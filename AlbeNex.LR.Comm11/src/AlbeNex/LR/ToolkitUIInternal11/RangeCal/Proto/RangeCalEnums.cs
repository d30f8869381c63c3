/*
 * Two protobuf-mapped enums: log message levels numbered from Debug (0) up to Fatal (4), and
 * RangeCalType, where Calibration is the zero default and Verification is 1.
 */
namespace AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto;

internal enum LogMessageLevel
{
    [Google.Protobuf.Reflection.OriginalName("DEBUG")]
    Debug = 0,
    [Google.Protobuf.Reflection.OriginalName("INFO")]
    Info = 1,
    [Google.Protobuf.Reflection.OriginalName("WARN")]
    Warn = 2,
    [Google.Protobuf.Reflection.OriginalName("ERROR")]
    Error = 3,
    [Google.Protobuf.Reflection.OriginalName("FATAL")]
    Fatal = 4,
}

internal enum RangeCalType
{
    [Google.Protobuf.Reflection.OriginalName("CALIBRATION")]
    Calibration = 0,
    [Google.Protobuf.Reflection.OriginalName("VERIFICATION")]
    Verification = 1,
}
