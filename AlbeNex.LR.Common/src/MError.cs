using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace AlbeNex.LR.Common
{
  // Helpers to throw, cascade and dismiss exceptions, logging each of them
  // through the logger of the calling type.

  internal class MError
  {
    /// <summary>
    /// Keys of the values an exception carries in its Data (the SDK reads Data["error"] back).
    /// </summary>
    public static class Token
    {
      public const string error = "error";
      public const string errorstr = "errorstr";
      public const string ret = "ret";
    }

    #region Methods


    // -------------------------------------------------
    // Functions that need to be available to everyone
    // -------------------------------------------------

    // Raise an exception to halt the function
    public static void Throw(Exception ex, string msg = null)
    {
      // Log stuff
      Log(ex, msg);
      // Rethrow
      throw ex;
    }

    /// <summary>
    /// Creates an MException, which looks up a localized message for msg, logs it at Warn through
    /// the caller's logger, and throws it.
    /// </summary>
    public static void Throw(string msg)
    {
      MException ex = new MException(msg);
      // Log stuff
      Log(ex, "Throwing Exception");
      // Throw exception
      throw ex;
    }

    /// <summary>
    /// keyValuePairs alternate key, value, key, value. They become the exception's Data and fill
    /// the ${key} placeholders in the localized text.
    /// </summary>
    public static void Throw(string msg, params object[] keyValuePairs)
    {
      MException ex = new MException(msg, keyValuePairs);
      // Log stuff
      Log(ex, "Throwing Exception");
      // Throw exception
      throw ex;
    }

    // This function raises an exception to halt the function
    public static void Cascade(string msg, Exception innerException)
    {
      // The new exception wraps innerException, so its stack trace and message stay reachable
      // through InnerException.
      MException ex = new MException(msg, innerException);
      // Log stuff
      Log(ex, "Cascading Exception");
      // Throw it again
      throw ex;
    }

    public static void Cascade(string msg, Exception innerException, params object[] keyValuePairs)
    {
      MException ex = new MException(msg, innerException, keyValuePairs);
      // Log
      Log(ex, "Cascading Exception");
      // Throw it again
      throw ex;
    }

    // Cancel the error out of this module without raising an exception
    public static void Dismiss(Exception ex)
    {
      // Logged at Error, although nothing is thrown, so swallowed failures stay visible in the
      // log.
      Log(ex, "Dismissing Exception", LogLevel.Error);
    }

    public static void Dismiss(string reason, Exception ex)
    {
      Log(ex, "Dismissing Exception because " + reason, LogLevel.Error);
    }

    /// <summary>
    /// Get a list of full messages from an exception
    /// </summary>
    /// <param name="exception"></param>
    /// <returns></returns>
    public static string[] GetFullMessageStrings(Exception exception)
    {
      List<string> sList = new List<string>();
      try
      {
        for (Exception ex = exception; ex != null; ex = ex.InnerException)
        {
          sList.Add(ex.Message);
        }
        // Messages are ordered from the outermost exception inward. A null exception gives an
        // empty array.
        return sList.ToArray();
      }
      catch (Exception ex)
      {
        Dismiss("Error constructing full formatted message for exception", ex);
        return null;
      }
    }

    /// <summary>
    /// Get a formatted message from the inner exception of an exception using the default 
    /// separator.
    /// </summary>
    /// <param name="exception"></param>
    /// <returns></returns>
    public static string GetFullMessage(Exception exception)
    {
      return GetFullMessage(exception, "\r\n");
    }

    /// <summary>
    /// Get a formatted message from the inner exception of an exception using the specified 
    /// separator.
    /// </summary>
    /// <param name="exception"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static string GetFullMessage(Exception exception, string separator)
    {
      try
      {
        Exception ex = exception;
        StringBuilder fullMessageSb = new StringBuilder();
        while (ex != null)
        {
          fullMessageSb.Append(ex.Message);
          ex = ex.InnerException;
          if (ex != null)
          {
            fullMessageSb.Append(separator);
          }
        }
        return fullMessageSb.ToString();
      }
      catch (Exception ex)
      {
        Dismiss("Error constructing full formatted message for exception", ex);
        // This fallback dereferences exception, so a null argument here would throw from the
        // catch.
        return exception.Message;
      }
    }

    // Called by Throw, Dismiss, and Cascade to log exceptions.
    public static void Log(Exception ex, string logMsg = null, LogLevel errorLevel = LogLevel.Warn)
    {
      // Get the current exception stack trace
      StackTrace stackTrace = new StackTrace();

      // Do the logging
      int frame = Math.Min(2, stackTrace.FrameCount); // Sometimes it all gets inlined and things don't work right
      // Frame 0 is Log and frame 1 is the helper that called it, so frame 2 is usually the caller
      // of Throw, Cascade or Dismiss, and its type picks the logger. When Log is called directly,
      // frame 2 is one level above the real caller.
      StackFrame sf = stackTrace.GetFrame(frame);
      if (sf != null)
      {
        MethodBase mb = sf.GetMethod();
        ILog log = LogManager.GetLogger(mb.DeclaringType);

        switch (errorLevel)
        {
          case LogLevel.Debug:
            if (log.IsDebugEnabled) log.Debug(logMsg, ex);
            break;
          case LogLevel.Info:
            if (log.IsInfoEnabled) log.Info(logMsg, ex);
            break;
          case LogLevel.Warn:
            if (log.IsWarnEnabled) log.Warn(logMsg, ex);
            break;
          case LogLevel.Error:
            if (log.IsErrorEnabled) log.Error(logMsg, ex);
            break;
          case LogLevel.Fatal:
            if (log.IsFatalEnabled) log.Fatal(logMsg, ex);
            break;
          default:
            break;
        }
      }
    }
    #endregion
  }
}
