/*
 * Buffers log text for one action in memory and, when the action finishes, writes it to a new text
 * file under the user's local application data if a per-class registry switch allows it.
 * Subclasses append through Log and may override the OnActionStarted and OnScanData hooks.
 * OnActionDone checks Enabled, which reads the registry once and caches the answer, and then
 * WriteToFile picks an unused file name stamped with the start time.
 */
using System;
using System.Text;
using System.Globalization;
using AlbeNex.LR.Controller.Actions;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Controller6.Actions
{
    /// <summary>
    /// This class provides means to log actions such as tool packs and scan pathes
    /// so that errors and behavior can be evaluated.
    /// </summary>
    class ActionLogger
    {
      
        private StringBuilder _log = new StringBuilder();
        /// <summary>
        /// Captured at construction and used in the file name, so the stamp is when the logger was
        /// created, not when it writes.
        /// </summary>
        private DateTime _startTime = DateTime.Now;
       
        /// <summary>
        /// Null until Enabled first runs; afterwards it holds the cached setting, so the registry
        /// is read at most once per instance.
        /// </summary>
        private bool? _enabled;
        private readonly string ActionClassName;

       protected ActionLogger(string actionClassName)
        {
            this.ActionClassName = actionClassName;
        }

        protected void Log(string str)
        {
            _log.Append(str);
        }

        /// <summary>
        /// Invariant culture keeps decimal points and dates in the log the same whatever the
        /// machine's locale.
        /// </summary>
        protected void Log(string str, params object[] prms)
        {
            _log.Append(string.Format(CultureInfo.InvariantCulture, str, prms));
        }

        protected DateTime StartTime
        {
            get
            {
                return _startTime;
            }
        }

        public bool Enabled
        {
            get
            {
                try
                {
                    if (!_enabled.HasValue)
                    {
                        // Set to false before the registry is touched, so if anything below
                        // throws, later calls return false without retrying.
                        _enabled = false;
                        // Create a subkey that will not be deleted
                        // upon uninstall, if it does not yet exist.
                        using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR"))
                        {
                            object val = regKey.GetValue("Log" + ActionClassName);
                            bool b;

                            // Only a string value that bool.TryParse accepts, such as "True" or
                            // "false", sets the flag; any other type or text leaves logging off.
                            if (val != null && val is string && bool.TryParse((string)val, out b))
                            {
                                Trace.WriteLine(string.Format("Log{0}.Enabled={1}", ActionClassName, b));
                                _enabled = b;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MError.Dismiss(ex);
                }
                return _enabled == true;
            }
        }

        public virtual void OnActionStarted(IAction action)
        {
            
        }

        public virtual void OnScanData(params object[] prms)
        {
           
        }

        public virtual void OnActionDone()
        {
            if (!Enabled)
            {
                return;
            }

            WriteToFile();
        }

        protected string GenerateLogFileName()
        {
            string sufix = "";
            int seed = 1;
            string fullFilePath = null;
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            path = Path.Combine(path, @"AlbeNex\Laser Radar\Application");

            // Tries the plain stamped name first, then appends -1, -2 and so on until no file has
            // that name; a second log in the same millisecond gets "...-123-1.txt".
            do
            {
                // The date and time fields are not zero-padded, so 9:05 appears as "-9-5-".
                string fileName = string.Format("ScanPathAction-{0}-{1}-{2}-{3}-{4}-{5}-{6}{7}.txt",
                                _startTime.Year,
                                _startTime.Month,
                                _startTime.Day,
                                _startTime.Hour,
                                _startTime.Minute,
                                _startTime.Second,
                                _startTime.Millisecond,
                                sufix);
                fullFilePath = Path.Combine(path, fileName);
                sufix = string.Format("-{0}", seed++);
            }
            while (File.Exists(fullFilePath));

            return fullFilePath;
        }

        protected void WriteToFile()
        {
            try
            {
                string str = GenerateLogFileName();
                // Any exception from naming or writing goes to MError.Dismiss instead of
                // propagating to the caller.
                File.WriteAllText(str, _log.ToString());
                Trace.WriteLine(string.Format("Wrote ScanPathAction Log file to '{0}'", str));
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
            }
        }
    }
}
