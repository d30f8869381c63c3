/*
 * Maps LibFel log levels onto the Common11 levels used by the logger.
 */
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Utils;

internal static class LogLevelExtensions
{
    public static Common11.LogLevel ToLog4NetLevel(this LibFel.LogLevel level)
    {
        // Any level without an explicit case, including values outside the enum, becomes ERROR.
        return level switch
        {
            LibFel.LogLevel.Off => Common11.LogLevel.OFF,
            LibFel.LogLevel.Info => Common11.LogLevel.INFO,
            LibFel.LogLevel.Debug => Common11.LogLevel.DEBUG,
            LibFel.LogLevel.Error => Common11.LogLevel.ERROR,
            LibFel.LogLevel.Warning => Common11.LogLevel.WARN,
            _ => Common11.LogLevel.ERROR        // Default
        };
    }
}
