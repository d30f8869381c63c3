using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

using AlbeNex.LR.Common;

namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// Helper routines to generate full log file names
    /// </summary>
    internal abstract class LRLogFiles
    {
#region Folders
        /// <summary>
        /// Returns the name of main logging folder for given LR specified by the host name
        /// If the host name is null or empty then 'Unknown' is used
        /// </summary>
        public static string MainLogFolder(string hostName)
        {
            string logFolder = null;
            try
            {
                logFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                logFolder = Path.Combine(logFolder, "AlbeNex\\Laser Radar");

                
                // Empty, null or path-invalid host names fall back to "Unknown" so every caller
                // still gets a folder.
                bool isValidHostName = hostName != null && hostName.Length > 0 && hostName.IndexOfAny(Path.GetInvalidPathChars()) < 0;

                logFolder = Path.Combine(logFolder, isValidHostName ? hostName : "Unknown");
                // CreateDirectory does nothing if the folder already exists, so calling this on
                // every request is harmless.
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(String.Format("Cannot create dir '{0}'", logFolder), ex);
                // Failure is reported through MError.Dismiss and yields an empty string rather
                // than an exception; callers then combine onto an empty folder.
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Returns the name of main application logging folder
        /// </summary>
        public static string ApplicationLogFolder()
        {
            string logFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            logFolder = Path.Combine(logFolder, "AlbeNex\\Laser Radar\\Application");
            
            try { 

                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(String.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Return the name of logging folder where calibration log files are deposited
        /// </summary>
        public static string CalibrationLogFolder(string hostName)
        {
            // The empty string from a failed MainLogFolder makes this a relative path, which
            // CreateDirectory then resolves against the working directory.
            var logFolder = Path.Combine(MainLogFolder(hostName), "Calibration");
            try
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                // Fix for bug 3757 Range Cal gets crash report when there is a calibration log folder failure.
                MError.Dismiss(string.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Return the name of logging folder where measurement log files are deposited
        /// </summary>
        public static string MeasurementsLogFolder(string hostName)
        {
            var logFolder = Path.Combine(MainLogFolder(hostName), "Measurements");
            try
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Return the name of logging folder where external tuning log files are deposited
        /// </summary>
        public static string ExternalTuningLogFolder(string hostName)
        {
            var logFolder = Path.Combine(MainLogFolder(hostName), "External Tuning");
            try
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Return the name of logging folder where backup log files are deposited
        /// </summary>
        public static string BackupLogFolder(string hostName)
        {
            var logFolder = Path.Combine(MainLogFolder(hostName), "Backups");
            try
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Return the name of logging folder where auto power cycle log files are deposited
        /// </summary>
        public static string AutoPowerCycleLogFolder(string hostName)
        {
            var logFolder = Path.Combine(MainLogFolder(hostName), "AutoPowerCycle");
            try
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Return the name of logging folder where PMA Tester files are deposited
        /// </summary>
        public static string PMATesterLogFolder(string hostName)
        {
            var logFolder = Path.Combine(MainLogFolder(hostName), "PMATester");
            try
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Return the name of logging folder where Config Checker files are deposited
        /// </summary>
        public static string ConfigCheckerLogFolder(string hostName)
        {
            var logFolder = Path.Combine(MainLogFolder(hostName), "ConfigChecker");
            try
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }
        /// <summary>
        /// Return the name of logging folder where txn logs are stored
        /// </summary>
        public static string DebugLogFolder(string hostName)
        {
            var logFolder = Path.Combine(MainLogFolder(hostName), "Debug Log");
            try
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Cannot create dir '{0}'", logFolder), ex);
                logFolder = "";
            }
            return logFolder;
        }

#endregion
#region File Names
        /// <summary>
        /// Returns the full path of next stare test log file based on the host name and current time/date
        /// </summary>
        public static string GetNextStareTestLogFileName(string hostName)
        {
            
            // Local time is used, so names follow the machine clock and time zone.
            DateTime now = DateTime.Now;
            // basic time stamp
            string prefix = String.Format("StareTest-{0:D4}_{1:D2}_{2:D2}_{3:D2}_{4:D2}_{5:D2}",
                                                      now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            // full path without additional sequence number
            string fullPath = Path.Combine(MeasurementsLogFolder(hostName), prefix + ".csv");
            //now try to make the file name unique in case of multiple tests in single second
            int nTry = 1;
            // Sequence numbers start at 1 and are added only when the plain time-stamped name is
            // taken.
            while (File.Exists(fullPath))
            {
                // add sequential number to the time stamp and try again
                string fileName = String.Format("{0}-{1}", prefix, nTry++);
                // The folder is looked up again on every retry, creating the directory again each
                // time.
                fullPath = Path.Combine(MeasurementsLogFolder(hostName), fileName + ".csv");
            }

            return fullPath;
        }

        /// <summary>
        /// Returns the name of SelfTest log file name
        /// </summary>
        public static string GetSelfTestLogFileName(string hostName)
        {
            return Path.Combine(MainLogFolder(hostName), "SelfTestLog.html");
        }

        /// <summary>
        /// Returns the name of flip test log file name
        /// </summary>
        public static string GetFlipTestLogFileName(string hostName)
        {
            return Path.Combine(MainLogFolder(hostName), "FlipTestLog.html");
        }

        /// <summary>Returns the rolling name of Config Checker log file based on its prefix</summary>
        public static string GetConfigCheckerRollingLogFileName(string hostName, string fileNamePrefix)
        {
            // No date is added; GenerateRollingLogFileName keeps one fixed name and shifts older
            // copies to numbered names.
            return GenerateRollingLogFileName(ConfigCheckerLogFolder(hostName), fileNamePrefix + "_" + hostName, ".csv");
        }

        /// <summary>Returns the name of Config Checker log file based on its prefix</summary>
        public static string GetConfigCheckerLogFileName(string hostName, string fileNamePrefix)
        {
            return GenerateLogFileName(ConfigCheckerLogFolder(hostName), fileNamePrefix + "_" + hostName, ".csv");
        }

        /// <summary>Returns the name of Range Cal log file based on log check type</summary>
        public static string GetRangeCalLogFileName(string hostName, string fileNamePrefix, string fileNameSuffix)
        {
            return GenerateLogFileName(CalibrationLogFolder(hostName), hostName, fileNamePrefix, fileNameSuffix+".txt");
        }

        /// <summary>Returns the name of FocusConst log file name</summary>
        public static string GetFocusConstantLogFileName(string hostName)
        {
            return GenerateLogFileName(CalibrationLogFolder(hostName), hostName, "FocusConst",".fct");
        }

        /// <summary>Returns the name of OI FocusConst log file name</summary>
        public static string GetOIFocusConstantLogFileName(string hostName, string fileNameSuffix)
        {
            return GenerateLogFileName(CalibrationLogFolder(hostName), hostName, "OIFocusConst", fileNameSuffix + ".xml");
        }

        /// <summary>Returns the name of BlockedBeamCheck log file name</summary>
        public static string GetBlockedBeamCheckLogFileName(string hostName)
        {
            return GenerateLogFileName(MainLogFolder(hostName), hostName, "BlockedBeamCheck", ".xml");
        }

        /// <summary>Returns the name of Diagnostic Package file name</summary>
        public static string GetDiagnosticPackageFileName(string hostName)
        {
            // The host name only picks the folder here; it is not part of the file name.
            return GenerateLogFileName(MainLogFolder(hostName), "DiagnosticPackage", ".cab");
        }

        /// <summary>Returns the name of AutoPowerCycle log file name </summary>
        public static string GetAutoPowerCycleLogName(string hostName, string file)
        {
            return GenerateLogFileName(AutoPowerCycleLogFolder(hostName), file, ".txt");
        }

        public static string GetMeasurementLogName(string hostName, string file)
        {
            return GenerateLogFileName(MeasurementsLogFolder(hostName), file, ".txt");
        }

        /// <summary>Returns the name of Backup Log file</summary>
        public static string GetFullBackupName(string hostName)
        {
            return GenerateLogFileName(BackupLogFolder(hostName), "full backup", ".cab");
        }

        public static string GetTxnLogFileName(string name, string hostName, string txn, string ext)
        {
            // The transaction name follows an underscore after the base name, before the time
            // stamp.
            string txnLogFileName = String.Format("{0}_{1}", name, txn);

            return GenerateTxnLogFileName(DebugLogFolder(hostName), txnLogFileName, ext);
        }

        private static string GenerateRollingLogFileName(string dir, string name, string extension) {
            var filePath = Path.Combine(dir, name + extension); //name of new file

            if (File.Exists(filePath))
            { // build list of old files and increment the counter number in their file name.
                try {

                    const int maxRelevantRollFiles = 10; //only roll 10 or fewer files
                    
                    // Matches only name, an optional dot with at most one digit, then the
                    // extension, so roll numbers above 9 never match.
                    Regex reg = new Regex(name + "[\\.]?[\\d]?\\" + extension + "$");
                    // The search pattern also returns names with longer tails; the regex below
                    // filters those out.
                    string[] rollFilePaths = Directory.GetFiles(dir, name + "*" + extension, SearchOption.TopDirectoryOnly).Select((file) => Path.GetFileName(file)).ToArray();
                    // The live file is renamed to ".0" in this list only, so it sorts and parses
                    // like roll zero; if it were missing, IndexOf would give -1 and this would
                    // throw into the outer catch.
                    rollFilePaths[Array.IndexOf(rollFilePaths, name + extension)] = name + ".0" + extension;
                    // Ordinal-style sort puts name.0 before name.1 and so on, because each roll
                    // number here is a single digit.
                    Array.Sort(rollFilePaths);


                    // Walking from the highest number down frees each target slot before the lower
                    // file moves into it, e.g. .8 to .9 before .7 to .8.
                    foreach (var match in rollFilePaths.Select(f => reg.Match(f)).Where(f => f.Success).Select(x => x.Value).Distinct().ToArray().Reverse())
                    {
                        //files were sorted before increment; oldest file will be first in list.
                        int rollNum = Int32.Parse(match.Replace(name + ".", "").Split(new char[] { '.' })[0]); //gets current increment number

                        // Numbers 0 to 8 roll up by one; number 9 is left in place and gets
                        // overwritten by the .8 file.
                        if (rollNum < maxRelevantRollFiles - 1)
                        {
                            // Roll zero stands for the unnumbered live file, so the real path is
                            // used instead of the ".0" list entry.
                            string oldRollName = rollNum == 0 ? filePath : Path.Combine(dir, match);
                            int nextRoll = rollNum + 1;
                            string newRollName = Path.Combine(dir, name + "." + nextRoll.ToString() + extension);

                            try
                            {
                                // The delete lets Move succeed if the target still exists;
                                // per-file failures are ignored so the remaining files still roll.
                                File.Delete(newRollName);
                                File.Move(oldRollName, newRollName);
                            }
                            catch { }
                        }
                    }

                   
                } catch (Exception ex) {MError.Dismiss("unable to generate rolling log file backup for config checker", ex);}
            }

            // The unnumbered path is always returned, and is free after a successful roll.
            return filePath;
        }

        /// <summary>
        /// Given complete folder, generate unique log file name
        /// </summary>
        private static string GenerateLogFileName(string dir, string name, string suffix)
        {
            DateTime now = DateTime.Now;
            string dateSuffix = String.Format("{0:D4}-{1:D2}-{2:D2}",
                                                      now.Year, now.Month, now.Day);
            // k runs 0 to 999: 0-25 give a..z, 26-51 give aa..zz, 52-77 give aaa..zzz, so k=27
            // gives "bb".
            int k = 0; // alphabetical counter
            string fileName = "";
            // If all 1000 names exist, the loop ends with the last candidate, which names an
            // existing file.
            for (; k < 1000; k++)
            {
                // generate superscript alphabetical index: first for less than 26, and 2 chars for more
                int n26 = k / 26;
                int index = k % 26;
                string alpha = String.Format("{0}", (char)('a' + index));
                while (n26-- > 0)
                    alpha += alpha.Substring(0, 1); // duplicate the first letter

                // add index to the end of the base name
                fileName = String.Format("{0}_{1}{2}{3}", name, dateSuffix, alpha, suffix);
                if (!File.Exists(Path.Combine(dir, fileName)))
                {
                    // new file name found > done
                    break;
                }
            }
            // return fully qualified path
            return Path.Combine(dir, fileName);
        }

        /// <summary>
        /// Given complete folder, generate unique log file name
        /// </summary>
        private static string GenerateLogFileName(string dir, string hostName, string name, string suffix)
        {
            DateTime now = DateTime.Now;
            string dateSuffix = String.Format("{0:D4}-{1:D2}-{2:D2}",
                                                      now.Year, now.Month, now.Day);
            int k = 0; // alphabetical counter
            string fileName = "";
            // Same letter index scheme as the three-argument overload; only the name layout
            // differs.
            for (; k < 1000; k++)
            {
                // generate superscript alphabetical index: first for less than 26, and 2 chars for more
                int n26 = k / 26;
                int index = k % 26;
                string alpha = String.Format("{0}", (char)('a' + index));
                while (n26-- > 0)
                    alpha += alpha.Substring(0, 1); // duplicate the first letter

                // add index to the end of the base name
                fileName = String.Format("{0}_{1}{2}_{3}_{4}", name, dateSuffix, alpha, hostName, suffix);
                if (!File.Exists(Path.Combine(dir, fileName)))
                {
                    // new file name found > done
                    break;
                }
            }
            // return fully qualified path
            return Path.Combine(dir, fileName);
        }

        private static string GenerateTxnLogFileName(string dir, string strName, string ext)
        {
            DateTime now = DateTime.Now;
            // The stamp has second resolution; the counter separates files created in the same
            // second.
            string dateSuffix = String.Format("{0:D4}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}",
                                                      now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            // Numbering starts at 1, so the first file of a second already carries "_1".
            int k = 1;
            string fileName = String.Empty;
            // After 999 taken names the last candidate is returned even though it exists.
            for (; k < 1000; k++)
            {
                // generate one based numeric index
                string index = String.Format("{0}", k);

                // add index to the end of the base name
                fileName = String.Format("{0}_{1}_{2}{3}", strName, dateSuffix, index, ext);
                if (!File.Exists(Path.Combine(dir, fileName)))
                {
                    // new file name found > done
                    break;
                }
            }
            // return fully qualified path
            return Path.Combine(dir, fileName);
        }

#endregion

    }
}
