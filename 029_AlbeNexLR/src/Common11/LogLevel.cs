namespace AlbeNex.LR.Common11;

/// <summary>
/// Severity of a log line, from Off (nothing) to Trace (everything). The upper-case names are the
/// log4net spellings of the same levels.
/// </summary>
internal enum LogLevel
{
    Off,
    Fatal,
    Error,
    Warn,
    Info,
    Debug,
    Detail,
    Trace,

    OFF = Off,
    FATAL = Fatal,
    ERROR = Error,
    WARN = Warn,
    Warning = Warn,
    INFO = Info,
    DEBUG = Debug,
}
