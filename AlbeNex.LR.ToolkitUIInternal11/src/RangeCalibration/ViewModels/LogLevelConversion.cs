using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;

/// <summary>
/// Between the application's log levels and the levels a range-cal data set stores with its log.
/// Levels finer than Debug are stored as Debug; Off and All, which no message carries, as Info.
/// </summary>
internal static class LogLevelConversion
{
    public static LogMessageLevel ToLogMessageLevel(this LogLevel level) => level switch
    {
        LogLevel.Fatal => LogMessageLevel.Fatal,
        LogLevel.Error => LogMessageLevel.Error,
        LogLevel.Warn => LogMessageLevel.Warn,
        LogLevel.Debug or LogLevel.Detail or LogLevel.Trace => LogMessageLevel.Debug,
        _ => LogMessageLevel.Info,
    };

    public static LogLevel ToLogLevel(this LogMessageLevel level) => level switch
    {
        LogMessageLevel.Fatal => LogLevel.Fatal,
        LogMessageLevel.Error => LogLevel.Error,
        LogMessageLevel.Warn => LogLevel.Warn,
        LogMessageLevel.Debug => LogLevel.Debug,
        _ => LogLevel.Info,
    };
}
