using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Text;

namespace AlbeNex.LR.Common
{
  // This exception checks the resources of the throwing assembly to see if
  // the message can be localized. If no localized string is found, the
  // message ID is used as the message.
  //
  // Format of localized error strings:
  // "Error message with a position ${param1} and a direction ${param2}"
  // Note that the localized string only pulls matching key/values from the
  // table.

  internal class MException : Exception
  {
    #region Fields
    /// <summary>
    /// Used for the warnings and errors raised while formatting the message.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger();

    // To cache the FormatString, key is the assembly and value is the ResourceManager
    private static Dictionary<Assembly, ResourceManager> s_assemblyToErrorResourceHint = new Dictionary<Assembly, ResourceManager>();

    // This is either the formatted string or the message ID if not localized
    private string _messageFormatted = "";
    // This is the "message ID" but in this case it also returns the "fall back"
    // string if the localized string does not exist
    private string _messageID = "";
    #endregion

    #region Constructor and Destructor
    internal MException()
    {
    }

    internal MException(string msg) :
      base(msg)
    {
      _messageID = msg;
      FormatMessage();
    }

    internal MException(string msg, Exception inner) :
      base(msg, inner)
    {
      _messageID = msg;
      FormatMessage();
    }

    internal MException(string msg, params object[] keyValuePairs) :
      base(msg)
    {
      _messageID = msg;
      LoadParams(keyValuePairs);
      FormatMessage();
    }

    internal MException(string msg, Exception inner, params object[] keyValuePairs) :
      base(msg, inner)
    {
      _messageID = msg;
      LoadParams(keyValuePairs);
      FormatMessage();
    }

    private void LoadParams(params object[] keyValuePairs)
    {
      // Pairs are taken two at a time, so an odd trailing key is ignored. Data.Add throws on a
      // duplicate key or a null key.
      for (int i = 0; i < keyValuePairs.Length / 2; i++)
      {
        // Non-serializable values are stored as their ToString text, since Data only accepts
        // serializable values.
        if (keyValuePairs[i * 2 + 1] == null || keyValuePairs[i * 2 + 1].GetType().IsSerializable)
        {
          Data.Add(keyValuePairs[i * 2], keyValuePairs[i * 2 + 1]);
        }
        else
        {
          Data.Add(keyValuePairs[i * 2], keyValuePairs[i * 2 + 1].ToString());
        }
      }
    }
    #endregion

    #region Properties
    public override string Message
    {
      // Message is overridden, so base.Message, the raw ID, only shows up through MessageID.
      get { return _messageFormatted; }
    }

    public string MessageID
    {
      get { return _messageID; }
    }
    #endregion

    /// <summary>
    /// In the absence of a localized resource string, reformat the message ID and hope for the best.
    /// </summary>
    void FormatMessage()
    {
      // Fallback on the message ID
      _messageFormatted = _messageID;

      try
      {
        Assembly throwingAssembly = GetThrowingAssembly();
        if (throwingAssembly == null)
        {
          if (log.IsWarnEnabled)
            log.WarnFormat("Unable to find throwing assembly for exception: {0}", ToString());

          return;
        }

        bool foundString = false;
        string testMessage = "";

        // Try to find a matching resource file in the calling assembly
        ResourceManager errRes;
        // The cached manager is tried first. If it lacks this ID, every resource is scanned again
        // and the cache entry is replaced.
        if (s_assemblyToErrorResourceHint.ContainsKey(throwingAssembly))
        {
          foundString = TryLoadMessage(s_assemblyToErrorResourceHint[throwingAssembly], _messageID, out testMessage);
        }

        if (!foundString)
        {
          // Otherwise look for a matching resource file
          // Strings ending in .RESOURCES are found by the CLR in the right culture.
          // Remove the extra so they aren't visible to the rest of the program.
          string[] resources = throwingAssembly.GetManifestResourceNames();
          for (int i = 0; i < resources.Length && !foundString; i++)
          {
            string resString = resources[i];
            if (resString.EndsWith(".resources"))
            {
              // 10 is the length of ".resources". ResourceManager expects the base name without
              // that suffix.
              resString = resString.Substring(0, resString.Length - 10);
              errRes = new ResourceManager(resString, throwingAssembly);

              // Lookup the message
              foundString = TryLoadMessage(errRes, _messageID, out testMessage);

              // If we found a string then cache the ResourceManager
              if (foundString)
              {
                s_assemblyToErrorResourceHint.Remove(throwingAssembly);
                s_assemblyToErrorResourceHint.Add(throwingAssembly, errRes);
                break;
              }
            }
          }
        }

        // If we found a localized string and it needs to have parameters expanded
        if (foundString)
        {
          // Placeholders are only expanded in localized text. An unlocalized ID keeps any ${...}
          // text exactly as written.
          foreach (DictionaryEntry p in Data)
          {
            string paramName = "${" + p.Key.ToString() + "}";
            string paramValue = (p.Value != null ? p.Value.ToString() : "<null>");
            testMessage = testMessage.Replace(paramName, paramValue);
          }

          // Copy the localized string to the formatted string
          _messageFormatted = testMessage;
        }
        else
        {
          log.ErrorFormat("No localized error message found for messageID '{0}'", _messageID);
        }
      }
      catch (Exception ex)
      {
        MError.Dismiss("Error producing formatted error string for exception.", ex);
      }
    }




    private bool TryLoadMessage(ResourceManager res, string msgLookup, out string msg)
    {
      msg = "";
      try
      {
        string testMessage = res.GetString(msgLookup);
        // GetString returns null for a missing key, so the method reports false and leaves msg
        // empty.
        msg = testMessage == null ? "" : testMessage;
        return testMessage != null;
      }
      catch (Exception ex)
      {
        MError.Dismiss(string.Format("String '{0}' not found in resource '{1}'", msgLookup, res.ToString()), ex);
      }
      return false;
    }
    

    // Go through the stack trace to find the assembly of the first type
    // that is neither this exception nor MError.

    private Assembly GetThrowingAssembly()
    {
      // Get the current exception stack trace
      StackTrace stackTrace = new StackTrace();

      foreach (StackFrame sf in stackTrace.GetFrames())
      {
        Type t = sf.GetMethod().DeclaringType;
        // Frames belonging to MException and MError are skipped, so the assembly found is that of
        // the code which raised the error.
        if (t != this.GetType() && t != typeof(MError))
        {
          return t.Assembly;
        }
      }

      return null;
    }
    
    /// <summary>
    /// To string overload to view the exception inner exception and data.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Walk back up to the inner exceptions
      StringBuilder sb = new StringBuilder();

      // Walk to the bottom
      Stack<Exception> reverseExceptionList = new Stack<Exception>();
      for (Exception ex = this; ex != null; ex = ex.InnerException)
      {
        for (int i = 0; i < reverseExceptionList.Count; i++) sb.Append("-");
        if (reverseExceptionList.Count > 0) sb.Append("> ");
        reverseExceptionList.Push(ex);

        // Construct prefix
        StringBuilder sbPrefixBuilder = new StringBuilder(" "); // One space after the exception level
        if (reverseExceptionList.Count > 1) sbPrefixBuilder.Append(" "); // Right-Justify exceptions on the +1-st level
        for (int i = 0; i < reverseExceptionList.Count; i++) sbPrefixBuilder.Append(" "); // Second space pad each line
        String sbPrefix = sbPrefixBuilder.ToString();

        sb.AppendFormat("{0}: {1}", ex.GetType().FullName, ex.Message);
        if (ex.Data.Count == 0)
        {
          sb.Append(" (No Parameters)");
        }
        else
        {
          sb.AppendFormat("\r\n{0}Parameters:", sbPrefix);
          foreach (DictionaryEntry p in ex.Data)
          {
            string paramName = p.Key != null ? p.Key.ToString() : "<null>";
            string paramValue = p.Value != null ? p.Value.ToString() : "<null>";
            sb.AppendFormat("\r\n{0}[{1}]:[{2}]", sbPrefix, paramName, paramValue);
          }
        }

        // Finish the params
        sb.Append("\r\n");
      }

      // Print the inner stack traces
      sb.Append("Stack Trace:\r\n");
      // The stack pops the innermost exception first, so its trace is printed first, as in the
      // framework's own format.
      while (reverseExceptionList.Count > 0)
      {
        Exception ex = reverseExceptionList.Pop();
        if (ex.StackTrace != null)
          sb.Append(ex.StackTrace.ToString());

        // Separate different inners
        if (reverseExceptionList.Count > 0)
          sb.Append("\r\n--- End of inner exception stack trace ---\r\n");
      }
      return sb.ToString();
    }
  } // class MException
}
