using System;

#if COMMON11
namespace AlbeNex.LR.Common11
#else
namespace AlbeNex.LR.Common
#endif
{
  /// <summary>
  /// Logging facade used across the library, with level checks, plain and formatted messages, and
  /// per-method logging.
  /// </summary>
  internal interface ILog
  {
    #region Properties
    bool IsDebugEnabled { get; }

    bool IsInfoEnabled { get; }

    bool IsWarnEnabled { get; }

    bool IsErrorEnabled { get; }

    bool IsFatalEnabled { get; }

    #endregion

    #region Methods
#if COMMON11
    bool IsLevelEnabled(LogLevel level);

    void Log(LogLevel level, object message);

#endif
    void Debug(object message);

    void Info(object message);

    void Warn(object message);

    void Error(object message);

    void Fatal(object message);

    void Debug(object message, Exception t);

    void Info(object message, Exception t);

    void Warn(object message, Exception t);

    void Error(object message, Exception t);

    void Fatal(object message, Exception t);

    void DebugFormat(string format, params object[] args);

    void InfoFormat(string format, params object[] args);

    void WarnFormat(string format, params object[] args);

    /// <summary>
    /// The Format methods take composite format strings such as "{0}".
    /// </summary>
    void ErrorFormat(string format, params object[] args);
    void FatalFormat(string format, params object[] args);

    void DebugFormat(IFormatProvider provider, string format, params object[] args);

    void InfoFormat(IFormatProvider provider, string format, params object[] args);

    void WarnFormat(IFormatProvider provider, string format, params object[] args);

    void ErrorFormat(IFormatProvider provider, string format, params object[] args);

    void FatalFormat(IFormatProvider provider, string format, params object[] args);

    /// <summary>
    /// The parameters are values to be logged along with the current method.
    /// </summary>
    void DebugLogThisMethod(params object[] parameters);

    void InfoLogThisMethod(params object[] parameters);

    void WarnLogThisMethod(params object[] parameters);

    void ErrorLogThisMethod(params object[] parameters);
    void FatalLogThisMethod(params object[] parameters);
    #endregion
  }
}
