/*
 * Forwards log calls to a log4net logger once the project's LogManager reports it is configured,
 * and until then turns each call into text held in LogManager's shared queue. Every method checks
 * LogManager.IsConfigured on each call, so the same instance moves from queuing to log4net without
 * being recreated. On the log4net path the logger is looked up each time from the repository named
 * by LogManager.SessionName, using the name captured in the constructor. Queued entries take the
 * form LEVEL|LoggerName|message and are guarded by LogManager.QueueLock, which any other code
 * touching the queue must also take.
 */
using System;
using System.Diagnostics;
using log4net.Core;

namespace AlbeNex.LR.Common
{
    internal class ConnectionLogger : ILog
    {
        #region Properties
        private log4net.ILog _logger;

        /// <summary>
        /// The logger name for our logger. split by "." (preferably based on a class name)
        /// </summary>
        private string LoggerName { get; set; }

        /// <summary>
        /// Mirrors LogManager.IsConfigured; the logging methods test that flag directly instead.
        /// </summary>
        private bool IsReady { get { return LogManager.IsConfigured; } }
        #endregion

        private object _lockObj = new object();

        /// <summary>
        /// Member names are written into queued entries through ToString, so renaming one changes
        /// the queued text.
        /// </summary>
        private enum LogLevel
        {
            DEBUG,
            INFO,
            WARN,
            ERROR,
            FATAL
        }

        #region Constructor
        internal ConnectionLogger(log4net.ILog logger)
        {
            _logger = logger;

            // Read once here; every later log4net lookup and queued entry uses this name. A null
            // logger throws NullReferenceException at this point.
            LoggerName = logger.Logger.Name;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Before configuration every Is*Enabled property reports true, so callers that guard on it
        /// still build their message and it reaches the queue. Afterwards the answer comes from
        /// log4net's level for this logger.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return IsReady ? log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).IsDebugEnabled : true; }
        }

        public bool IsInfoEnabled
        {
            get { return IsReady ? log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).IsInfoEnabled : true; }
        }

        public bool IsWarnEnabled
        {
            get { return IsReady ? log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).IsWarnEnabled : true; }
        }

        public bool IsErrorEnabled
        {
            get { return IsReady ? log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).IsErrorEnabled : true; }
        }

        public bool IsFatalEnabled
        {
            get { return IsReady ? log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).IsFatalEnabled : true; }
        }

        /// <summary>
        /// When unconfigured, a null message is still queued, as an entry with empty text after the
        /// second separator, e.g. DEBUG|Name|.
        /// </summary>
        public void Debug(object message)
        {
            if (!LogManager.IsConfigured)
            {
                // Non-string messages are converted with ToString so their text is kept in the queue.
                RouteMessageToQueue(LogLevel.DEBUG, message != null ? message.ToString() : null);
                return;
            }

            // The logger is fetched per call from the repository named by SessionName instead of
            // reusing a stored reference.
            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Debug(message);
        }

        public void Info(object message)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.INFO, message != null ? message.ToString() : null);
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Info(message);
        }

        public void Warn(object message)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.WARN, message != null ? message.ToString() : null);
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Warn(message);
        }

        public void Error(object message)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.ERROR, message != null ? message.ToString() : null);
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Error(message);
        }

        public void Fatal(object message)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.FATAL, message != null ? message.ToString() : null);
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Fatal(message);
        }

        /// <summary>
        /// For message "Saving" and an InvalidOperationException("bad"), the queued text is
        /// "Saving", a newline, "System.InvalidOperationException: bad", a newline, then the frame
        /// list. With t null, st is null and concatenates as empty, leaving "Saving" plus a
        /// newline.
        /// </summary>
        public void Debug(object message, Exception t)
        {
            if (!LogManager.IsConfigured)
            {
                String msg = String.Empty;
                // StackTrace built from the exception keeps only its frames, so the exception's type
                // and message are added to the queued text separately.
                StackTrace st = t != null ? new StackTrace(t) : null;
                // With a null message the queued text stays empty and the exception details are
                // dropped as well.
                if (message != null)
                {
                    msg = message.ToString() + System.Environment.NewLine + (t != null ? t.GetType().FullName + ": " + t.Message + System.Environment.NewLine : String.Empty) + st;
                }
                RouteMessageToQueue(LogLevel.DEBUG, msg);
                return;
            }


            // log4net receives the message and exception separately, so the text built above is
            // used only on the queue path.
            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Debug(message, t);
        }

        public void Info(object message, Exception t)
        {
            if (!LogManager.IsConfigured)
            {
                String msg = String.Empty;
                StackTrace st = t != null ? new StackTrace(t) : null;
                if (message != null)
                {
                    msg = message.ToString() + System.Environment.NewLine + (t != null ? t.GetType().FullName + ": " + t.Message + System.Environment.NewLine : String.Empty) + st;
                }
                RouteMessageToQueue(LogLevel.INFO, msg);
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Info(message, t);
        }

        public void Warn(object message, Exception t)
        {
            if (!LogManager.IsConfigured)
            {
                String msg = String.Empty;
                StackTrace st = t != null ? new StackTrace(t) : null;
                if (message != null)
                {
                    msg = message.ToString() + System.Environment.NewLine + (t != null ? t.GetType().FullName + ": " + t.Message + System.Environment.NewLine : String.Empty) + st;
                }
                RouteMessageToQueue(LogLevel.WARN, msg);
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Warn(message, t);
        }

        public void Error(object message, Exception t)
        {
            if (!LogManager.IsConfigured)
            {
                String msg = String.Empty;
                StackTrace st = t != null ? new StackTrace(t) : null;
                if (message != null)
                {
                    msg = message.ToString() + System.Environment.NewLine + (t != null ? t.GetType().FullName + ": " + t.Message + System.Environment.NewLine : String.Empty) + st;
                }
                RouteMessageToQueue(LogLevel.ERROR, msg);
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Error(message, t);
        }

        /// <summary>
        /// FATAL entries share the same size cap as all others, so an early fatal message can still
        /// be dropped if more than 32768 newer entries follow before configuration.
        /// </summary>
        public void Fatal(object message, Exception t)
        {
            if (!LogManager.IsConfigured)
            {
                String msg = String.Empty;
                StackTrace st = t != null ? new StackTrace(t) : null;
                if (message != null)
                {
                    msg = message.ToString() + System.Environment.NewLine + (t != null ? t.GetType().FullName + ": " + t.Message + System.Environment.NewLine : String.Empty) + st;
                }
                RouteMessageToQueue(LogLevel.FATAL, msg);
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).Fatal(message, t);
        }

        /// <summary>
        /// On the queue path String.Format runs immediately, so a null format or a placeholder
        /// index beyond args throws here. The log4net path hands format and args over unformatted.
        /// </summary>
        public void DebugFormat(string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.DEBUG, String.Format(format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).DebugFormat(format, args);
        }

        public void InfoFormat(string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.INFO, String.Format(format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).InfoFormat(format, args);
        }

        public void WarnFormat(string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.WARN, String.Format(format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).WarnFormat(format, args);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.ERROR, String.Format(format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).ErrorFormat(format, args);
        }

        public void FatalFormat(string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.FATAL, String.Format(format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).FatalFormat(format, args);
        }

        /// <summary>
        /// The provider controls culture-specific formatting: {0:N2} of 1234.5 gives 1,234.50 with
        /// an en-US provider and 1.234,50 with de-DE.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.DEBUG, String.Format(provider, format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).DebugFormat(provider, format, args);
        }

        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.INFO, String.Format(provider, format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).InfoFormat(provider, format, args);
        }

        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.WARN, String.Format(provider, format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).WarnFormat(provider, format, args);
        }

        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.ERROR, String.Format(provider, format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).ErrorFormat(provider, format, args);
        }

        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (!LogManager.IsConfigured)
            {
                RouteMessageToQueue(LogLevel.FATAL, String.Format(provider, format, args));
                return;
            }

            log4net.LogManager.GetLogger(LogManager.SessionName, LoggerName).FatalFormat(provider, format, args);
        }

        /// <summary>
        /// Frame 0 is this method, so frame 1 is its caller. LogManager.LogLineFor is handed that
        /// frame and the parameters, and its result goes through Debug, so it is queued or logged
        /// like any other message.
        /// </summary>
        public void DebugLogThisMethod(params object[] parameters)
        {
            Debug(LogManager.LogLineFor(new StackTrace().GetFrame(1), parameters));
        }

        /// <summary>
        /// Uses the same frame choice as DebugLogThisMethod; calling it through another helper
        /// would record the helper instead of the real caller.
        /// </summary>
        public void InfoLogThisMethod(params object[] parameters)
        {
            Info(LogManager.LogLineFor(new StackTrace().GetFrame(1), parameters));
        }

        public void WarnLogThisMethod(params object[] parameters)
        {
            Warn(LogManager.LogLineFor(new StackTrace().GetFrame(1), parameters));
        }

        public void ErrorLogThisMethod(params object[] parameters)
        {
            Error(LogManager.LogLineFor(new StackTrace().GetFrame(1), parameters));
        }

        public void FatalLogThisMethod(params object[] parameters)
        {
            Fatal(LogManager.LogLineFor(new StackTrace().GetFrame(1), parameters));
        }

        /// <summary>
        /// The lock makes the size check and the enqueue one step across threads. A count above
        /// 32768 drops the oldest entry first, so the queue tops out at 32769: at 32769 entries a
        /// new call dequeues to 32768 and enqueues back to 32769.
        /// </summary>
        private void RouteMessageToQueue(LogLevel level, string message)
        {
            lock (LogManager.QueueLock)
            {
                if (LogManager.LogQueue.Count > 32768)
                    LogManager.LogQueue.Dequeue();

                // Example entry: WARN|MyApp.Worker|disk low.
                LogManager.LogQueue.Enqueue(level.ToString() + "|" + LoggerName + "|" + message);
            }
        }
        #endregion
    }
}
