/*
 * Extension methods that log an exception through MError and return it, or wrap it in a new
 * MException and log that wrapper, plus a fixed lookup list of executable paths built once by a
 * static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.Common
{
    internal static class ExceptionHelper
    {
        /// <summary>
        /// Returns the same exception so a caller can write throw ex.Log() and log and throw in one
        /// statement.
        /// </summary>
        public static Exception Log(this Exception ex, string logMessage = null, LogLevel level = LogLevel.Error)
        {
            MError.Log(ex, logMessage, level);
            return ex;
        }
        /// <summary>
        /// Logs and discards: nothing is returned or rethrown, so the caller carries on.
        /// </summary>
        public static void Dismiss(this Exception exception, string msg = "Dismissing Exception", LogLevel level =LogLevel.Error)
        {
            Log(exception, msg, level);
        }
        public static Exception Cascade(this Exception innerException, string msg)
        {
           // The new MException keeps the original as its inner exception and is logged under a
           // fixed message before being returned; the caller still has to throw it.
           return new MException(msg, innerException).Log("Cascading Exception");
        }
        public static Exception Cascade(this Exception innerException, string msg, params object[] keyValuePairs)
        {
           return new MException(msg, innerException, keyValuePairs).Log("Cascading Exception");
        }
        /// <summary>
        /// msg is a composite format string whose placeholders must match args, or string.Format
        /// throws before anything is logged.
        /// </summary>
        public static Exception CascadeFormat(this Exception innerException, string msg, params object[] args)
        {
            return new MException(string.Format(msg, args), innerException).Log("Cascading Exception");
        }
    }

    internal static class EmbeddedExecutableList
    {
        private static List<string> _executableList;

        /// <summary>
        /// Builds every combination once: 3 paths × 17 names = 51 entries, each path followed
        /// directly by a name, such as the first path followed by camera.
        /// </summary>
        static EmbeddedExecutableList()
        {
            _executableList = new List<string>();
            List<string> localPaths = new List<string> { "/root/mv300m/bin/", "/root/mv300g/bin/", "/root/mv400/bin/" };
            List<string> localFiles = new List<string> { "camera", "camera_usb", "compensation", "driver", "dsp", "dsphelper", "environment", "gaugingengine",
                                                                 "netbroadcast", "netinput", "netoutput", "netserver", "redlaser", "Target", "target", "test", "waveform" };
            foreach (string path in localPaths)
            {
                foreach (string file in localFiles)
                {
                    _executableList.Add(path + file);
                }
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive, so only a full path is found; a bare name such as
        /// camera returns false.
        /// </summary>
        public static bool Contains(string name)
        {
            return _executableList.Contains(name);
        }
    }
}
