/*
 * Static logging facade for the gauging engine: every call ends in one logger fetched lazily from
 * LogManager under the name "GaugingEngine" and kept in a static field. The severity overloads
 * only dispatch to the matching level method, and the GE variants first prepend pose and LR
 * identifiers to the message.
 */
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    internal class GaugingLogger
    {
        /// <summary>
        /// Null until the first log call of any level fetches it; after that, all levels share it.
        /// </summary>
        private static ILog _log = null;
        /// <summary>
        /// Maps a severity to the prefixed GE methods. A value not listed falls to default and
        /// nothing is logged.
        /// </summary>
        public static void GELog(ResultLogSeverity severity, string pose, string LR, string message)
        {
            switch (severity)
            {
                case ResultLogSeverity.Debug:
                    GaugingLogger.GEDebugLog(pose, LR, message);
                    break;
                case ResultLogSeverity.Info:
                    GaugingLogger.GELog(pose, LR, message);
                    break;
                case ResultLogSeverity.Warn:
                    GaugingLogger.GEWarnLog(pose, LR, message);
                    break;
                case ResultLogSeverity.Error:
                    GaugingLogger.GEErrorLog(pose, LR, message);
                    break;
                case ResultLogSeverity.Fatal:
                    GaugingLogger.GEFatalLog(pose, LR, message);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds one string before logging. For example, pose "P1", LR "A" and message "done" give
        /// "P=P1;LR=A;done", and a null part becomes empty. The string is passed as the argument to
        /// "{0}", so braces inside the message are not read as format items.
        /// </summary>
        public static void GELog(string pose, string LR, string message)
        {
            GaugingLogger.Log("{0}", "P=" + pose + ";LR=" + LR + ";" + message);
        }
        public static void GEWarnLog(string pose, string LR, string message)
        {
            GaugingLogger.WarnLog("{0}", "P=" + pose + ";LR=" + LR + ";" + message);
        }
        public static void GEErrorLog(string pose, string LR, string message)
        {
            GaugingLogger.ErrorLog("{0}", "P=" + pose + ";LR=" + LR + ";" + message);
        }
        public static void GEFatalLog(string pose, string LR, string message)
        {
            GaugingLogger.FatalLog("{0}", "P=" + pose + ";LR=" + LR + ";" + message);
        }
        public static void GEDebugLog(string pose, string LR, string message)
        {
            GaugingLogger.DebugLog("{0}", "P=" + pose + ";LR=" + LR + ";" + message);
        }

        /// <summary>
        /// Same dispatch for plain messages. Here message is a format string, filled from args by
        /// the logger's Format methods.
        /// </summary>
        public static void Log(ResultLogSeverity severity, string message, params object[] args)
        {
            switch (severity)
            {
                case ResultLogSeverity.Debug:
                    GaugingLogger.DebugLog(message, args);
                    break;
                case ResultLogSeverity.Info:
                    GaugingLogger.Log(message, args);
                    break;
                case ResultLogSeverity.Warn:
                    GaugingLogger.WarnLog(message, args);
                    break;
                case ResultLogSeverity.Error:
                    GaugingLogger.ErrorLog(message, args);
                    break;
                case ResultLogSeverity.Fatal:
                    GaugingLogger.FatalLog(message, args);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Logs at Info level. Each level method repeats the lazy fetch, so any of them can be the
        /// first call.
        /// </summary>
        public static void Log(string message, params object[] args)
        {
            if (null == _log)
            {
                _log = LogManager.GetLogger("GaugingEngine");
            }
            _log.InfoFormat(message, args);
        }
        public static void WarnLog(string message, params object[] args)
        {
            if (null == _log)
            {
                _log = LogManager.GetLogger("GaugingEngine");
            }
            _log.WarnFormat(message, args);
        }
        public static void ErrorLog(string message, params object[] args)
        {
            if (null == _log)
            {
                _log = LogManager.GetLogger("GaugingEngine");
            }
            _log.ErrorFormat(message, args);
        }
        public static void FatalLog(string message, params object[] args)
        {
            if (null == _log)
            {
                _log = LogManager.GetLogger("GaugingEngine");
            }
            _log.FatalFormat(message, args);
        }
        public static void DebugLog(string message, params object[] args)
        {
            if (null == _log)
            {
                _log = LogManager.GetLogger("GaugingEngine");
            }
            _log.DebugFormat(message, args);
        }
    }
}
