using System;
using System.Diagnostics;
using log4net;
using log4net.Appender;
using log4net.Util;
using Encoding = System.Text.Encoding;

#if COMMON11
namespace AlbeNex.LR.Common11
#else
namespace AlbeNex.LR.Common
#endif
{
    internal class Logger : ILog
    {
        private readonly log4net.ILog _logger;

        internal Logger(log4net.ILog logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// An undefined level value reports disabled instead of throwing.
        /// </summary>
        public bool IsLevelEnabled(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    return this.IsDebugEnabled;
                case LogLevel.Info:
                    return this.IsInfoEnabled;
                case LogLevel.Warn:
                    return this.IsWarnEnabled;
                case LogLevel.Error:
                    return this.IsErrorEnabled;
                case LogLevel.Fatal:
                    return this.IsFatalEnabled;
            }

            return false;
        }

        public bool IsDebugEnabled => _logger.IsDebugEnabled;

        public bool IsInfoEnabled => _logger.IsInfoEnabled;

        public bool IsWarnEnabled => _logger.IsWarnEnabled;

        public bool IsErrorEnabled => _logger.IsErrorEnabled;

        public bool IsFatalEnabled => _logger.IsFatalEnabled;

        /// <summary>
        /// An undefined level value is silently dropped.
        /// </summary>
        public void Log(LogLevel level, object message)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    this.Debug(message); break;
                case LogLevel.Info:
                    this.Info(message); break;
                case LogLevel.Warn:
                    this.Warn(message); break;
                case LogLevel.Error:
                    this.Error(message); break;
                case LogLevel.Fatal:
                    this.Fatal(message); break;
            }
        }

        public void Debug(object message)
        {
            Write(this.IsDebugEnabled, logger => logger.Debug(message));
        }

        public void Info(object message)
        {
            Write(this.IsInfoEnabled, logger => logger.Info(message));
        }

        public void Warn(object message)
        {
            Write(this.IsWarnEnabled, logger => logger.Warn(message));
        }

        public void Error(object message)
        {
            Write(this.IsErrorEnabled, logger => logger.Error(message));
        }

        public void Fatal(object message)
        {
            Write(this.IsFatalEnabled, logger => logger.Fatal(message));
        }

        public void Debug(object message, Exception t)
        {
            Write(this.IsDebugEnabled, logger => logger.Debug(message, t));
        }

        public void Info(object message, Exception t)
        {
            Write(this.IsInfoEnabled, logger => logger.Info(message, t));
        }

        public void Warn(object message, Exception t)
        {
            Write(this.IsWarnEnabled, logger => logger.Warn(message, t));
        }

        public void Error(object message, Exception t)
        {
            Write(this.IsErrorEnabled, logger => logger.Error(message, t));
        }

        public void Fatal(object message, Exception t)
        {
            Write(this.IsFatalEnabled, logger => logger.Fatal(message, t));
        }

        public void DebugFormat(string format, params object[] args)
        {
            Write(this.IsDebugEnabled, logger => logger.DebugFormat(format, args));
        }

        public void InfoFormat(string format, params object[] args)
        {
            Write(this.IsInfoEnabled, logger => logger.InfoFormat(format, args));
        }

        public void WarnFormat(string format, params object[] args)
        {
            Write(this.IsWarnEnabled, logger => logger.WarnFormat(format, args));
        }

        public void ErrorFormat(string format, params object[] args)
        {
            Write(this.IsErrorEnabled, logger => logger.ErrorFormat(format, args));
        }

        public void FatalFormat(string format, params object[] args)
        {
            Write(this.IsFatalEnabled, logger => logger.FatalFormat(format, args));
        }

        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            Write(this.IsDebugEnabled, logger => logger.DebugFormat(provider, format, args));
        }

        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            Write(this.IsInfoEnabled, logger => logger.InfoFormat(provider, format, args));
        }

        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            Write(this.IsWarnEnabled, logger => logger.WarnFormat(provider, format, args));
        }

        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            Write(this.IsErrorEnabled, logger => logger.ErrorFormat(provider, format, args));
        }

        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            Write(this.IsFatalEnabled, logger => logger.FatalFormat(provider, format, args));
        }

        public void DebugLogThisMethod(params object[] parameters)
        {
            // Checking the level first avoids the cost of building a stack trace when the level is
            // off.
            if (this.IsDebugEnabled)
            {
                var st = new StackTrace();
                // Frame 1 is the method that called *LogThisMethod, so the log line names the
                // caller and not this wrapper.
                StackFrame sf = st.GetFrame(1);
                Debug(LogManager.LogLineFor(sf, parameters));
            }
        }

        public void InfoLogThisMethod(params object[] parameters)
        {
            if (this.IsInfoEnabled)
            {
                var st = new StackTrace();
                StackFrame sf = st.GetFrame(1);
                Info(LogManager.LogLineFor(sf, parameters));
            }
        }

        public void WarnLogThisMethod(params object[] parameters)
        {
            if (this.IsWarnEnabled)
            {
                var st = new StackTrace();
                StackFrame sf = st.GetFrame(1);
                Warn(LogManager.LogLineFor(sf, parameters));
            }
        }

        public void ErrorLogThisMethod(params object[] parameters)
        {
            if (this.IsErrorEnabled)
            {
                var st = new StackTrace();
                StackFrame sf = st.GetFrame(1);
                Error(LogManager.LogLineFor(sf, parameters));
            }
        }

        public void FatalLogThisMethod(params object[] parameters)
        {
            if (this.IsFatalEnabled)
            {
                var st = new StackTrace();
                StackFrame sf = st.GetFrame(1);
                Fatal(LogManager.LogLineFor(sf, parameters));
            }
        }

        /// <summary>
        /// Every public write goes through here so disabled levels skip the call; format arguments
        /// are still evaluated by the caller.
        /// </summary>
        private void Write(bool isEnabled, Action<log4net.ILog> write)
        {
            if (!isEnabled)
            {
                return;
            }

            write(_logger);
        }
    }
}
