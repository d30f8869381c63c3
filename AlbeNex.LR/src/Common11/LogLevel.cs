namespace AlbeNex.LR.Common11;

/// <summary>
/// Severity of a log line, from Off (nothing) to All (everything). The upper-case names are the
/// log4net spellings of the same levels; the other extra names are the message kinds the UI uses,
/// logged at the level they stand for.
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
    All,

    OFF = Off,
    FATAL = Fatal,
    ERROR = Error,
    WARN = Warn,
    INFO = Info,
    DEBUG = Debug,

    Critical = Fatal,
    ErrorException = Error,
    Warning = Warn,
    Information = Info,
    Notification = Info,
    Event = Info,
    Display = Info,
    MSG = Info,
    Normal = Info,
    Debug1 = Debug,
}
