/*
 * Extension methods that log an exception at a chosen level through a logger picked by the calling
 * method's declaring type, then return it so a caller can log and rethrow in one expression.
 * Dismiss only logs. Both Cascade overloads wrap the exception as the inner exception of a new
 * one, log that new one, and return it.
 */
using System;
using System.Diagnostics;

namespace AlbeNex.LR.Common11
{
    internal static class ExceptionHelper
    {
        public static Exception Log(this Exception ex, string logMessage = null,
            LogLevel logLevel = LogLevel.Error)
        {
            var stackTrace = new StackTrace();

            // If 1st frame, we need to go up one level after skipping
            // this method (e.g. Log()) below to find out the who
            // called us
            //
            int skip = Math.Min(1, stackTrace.FrameCount);
            StackFrame sf = stackTrace.GetFrame(skip);

            // A null frame skips logging, but the exception is still returned.
            if (sf != null)
            {
                // The logger is keyed by the declaring type of the method that called Log.
                ILog log = LogManager.GetLogger(sf.GetMethod()?.DeclaringType);

                // Each branch checks its level first and turns a null message into an empty
                // string; a level outside these five cases logs nothing.
                switch (logLevel)
                {
                    case LogLevel.Debug:
                        if (log.IsDebugEnabled)
                        {
                            log.Debug(logMessage ?? string.Empty, ex);
                        }
                        break;
                    case LogLevel.Info:
                        if (log.IsInfoEnabled)
                        {
                            log.Info(logMessage ?? string.Empty, ex);
                        }
                        break;
                    case LogLevel.Warn:
                        if (log.IsWarnEnabled)
                        {
                            log.Warn(logMessage ?? string.Empty, ex);
                        }
                        break;
                    case LogLevel.Error:
                        if (log.IsErrorEnabled)
                        {
                            log.Error(logMessage ?? string.Empty, ex);
                        }
                        break;
                    case LogLevel.Fatal:
                        if (log.IsFatalEnabled)
                        {
                            log.Fatal(logMessage ?? string.Empty, ex);
                        }
                        break;
                }
            }

            return ex;
        }

        public static void Dismiss(this Exception exception, string msg = "Dismissing Exception",
            LogLevel logLevel = LogLevel.Error)
        {
            exception.Log(msg, logLevel);
        }

        public static Exception Cascade(this Exception innerException, string msg)
        {
            var ex = new Exception(msg, innerException);
            // The new wrapper is the one logged, with innerException attached.
            return ex.Log("Cascading Exception");
        }

        public static Exception Cascade(this Exception innerException, string msg,
            params object[] keyValuePairs)
        {
            var ex = new Exception(msg, innerException);
            // Arguments are read as key, value pairs: ("id", 7, "op", "read") sets Data["id"]=7
            // and Data["op"]="read". A repeated key keeps the last value, and an odd count throws
            // IndexOutOfRangeException.
            for (int i = 0; i < keyValuePairs.Length; i += 2)
            {
                ex.Data[keyValuePairs[i]] = keyValuePairs[i + 1];
            }

            ex.Log("Cascading Exception");

            return ex;
        }
    }
}
