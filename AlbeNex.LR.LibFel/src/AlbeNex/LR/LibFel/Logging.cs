using System;

namespace AlbeNex.LR.LibFel
{
    /// <summary>
    /// Severity of a LibFel log message (the native severity number).
    /// </summary>
    public enum LogLevel
    {
        Off = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Debug = 4,
    }

    public class LogMessageEventArgs : EventArgs
    {
        public LogMessageEventArgs(string logName, LogLevel severity, string message)
        {
            LogName = logName;
            Severity = severity;
            Message = message;
        }

        /// <summary>
        /// The native module that logged, e.g. "Hole".
        /// </summary>
        public string LogName { get; }

        public LogLevel Severity { get; }

        public string Message { get; }
    }

    /// <summary>
    /// Routes the native library's log messages to managed subscribers.
    /// </summary>
    public sealed class LogHandler
    {
        private static readonly LogHandler _instance = new LogHandler();

        private LogHandler()
        {
        }

        public static LogHandler Instance() => _instance;

        public event EventHandler<LogMessageEventArgs> OnLogMessage;

        public void RaiseOnLogMessage(string logName, LogLevel severity, string message)
        {
            OnLogMessage?.Invoke(this, new LogMessageEventArgs(logName, severity, message));
        }
    }
}
