/*
 * Builds folder and file paths for log output under the user's local application data, in
 * AlbeNex\Laser Radar and then a per-host folder. Each folder method creates its directory before
 * returning it. On failure it passes a message and the exception to MError.Dismiss and returns an
 * empty string instead. The file-name methods pick a folder through these methods. They then
 * either use a fixed name or build a unique one from the current local date (and time for stare
 * tests) plus a counter or letter suffix, checked against files already on disk.
 */
using System;
using AlbeNex.LR.Common;
using System.IO;

namespace AlbeNex.LR.Core5
{
    internal abstract class LRLogFiles
    {
        /// <summary>
        /// An empty hostName leaves the path at the Laser Radar folder itself, because Path.Combine
        /// with an empty second part returns the first; ApplicationLogFolder relies on this.
        /// </summary>
        public static String MainLogFolder(String hostName)
        {
            String path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            path = Path.Combine(path, "AlbeNex\\Laser Radar");
            path = Path.Combine(path, hostName);
            try { Directory.CreateDirectory(path); }
            catch (Exception e)
            {
                MError.Dismiss(String.Format("Cannot create dir '{0}'", path), e);
                path = "";
            }
            return path;
        }

        public static String ApplicationLogFolder()
        {
            String applic = Path.Combine(MainLogFolder(String.Empty), "Application");
            try { Directory.CreateDirectory(applic); }
            catch (Exception e)
            {
                MError.Dismiss(String.Format("Cannot create dir '{0}'", applic), e);
                applic = "";
            }
            return applic;
        }
        
        public static String CalibrationLogFolder(String hostName)
        {
            // When MainLogFolder returns an empty string, Path.Combine yields just "Calibration",
            // a path relative to the current working directory; the other subfolder methods behave
            // the same way.
            String calib = Path.Combine(MainLogFolder(hostName), "Calibration");
            try { Directory.CreateDirectory(calib); }
            catch (Exception e)
            {
                MError.Dismiss(String.Format("Cannot create dir '{0}'", calib), e);
                calib = "";
            }
            return calib;
        }

        public static String MeasurementsLogFolder(String hostName)
        {
            String meas = Path.Combine(MainLogFolder(hostName), "Measurements");
            try { Directory.CreateDirectory(meas); }
            catch (Exception e)
            {
                MError.Dismiss(String.Format("Cannot create dir '{0}'", meas), e);
                meas = "";
            }
            return meas;
        }
        
        public static String ExternalTuningLogFolder(String hostName)
        {
            String path = Path.Combine(MainLogFolder(hostName), "External Tuning");

            try { Directory.CreateDirectory(path); }
            catch (Exception e)
            {
                MError.Dismiss(String.Format("Cannot create dir '{0}'", path), e);
                path = "";
            }
            return path;
        }

        public static String BackupLogFolder(String hostName)
        {
            String backups = Path.Combine(MainLogFolder(hostName), "Backups");
            try { Directory.CreateDirectory(backups); }
            catch (Exception e)
            {
                MError.Dismiss(String.Format("Cannot create dir '{0}'", backups), e);
                backups = "";
            }
            return backups;
        }

        /// <summary>
        /// Names the file from the current local time to the second, as
        /// StareTest-&lt;yyyy&gt;_&lt;MM&gt;_&lt;dd&gt;_&lt;HH&gt;_&lt;mm&gt;_&lt;ss&gt;.csv. If
        /// that name exists, -1, -2 and so on are added before .csv until a free name is found,
        /// with no upper bound on the count. Each try calls MeasurementsLogFolder again, which
        /// recreates the folder if needed.
        /// </summary>
        public static String GetNextStareTestLogFileName(String hostName)
        {
            DateTime dt = DateTime.Now;
            String s0 =
                String.Format("StareTest-{0:D4}_{1:D2}_{2:D2}_{3:D2}_{4:D2}_{5:D2}",
                    dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
            String ret = Path.Combine(MeasurementsLogFolder(hostName), s0 + ".csv");
            for (int i = 1; File.Exists(ret); ++i)
            {
                String s = String.Format("{0}-{1}", s0, i);
                ret = Path.Combine(MeasurementsLogFolder(hostName), s + ".csv");
            }
            return ret;
        }

        /// <summary>
        /// A fixed name, so every call for the same host gives the same path; the same holds for
        /// the flip test and LO separation names below.
        /// </summary>
        public static String GetSelfTestLogFileName(String hostName)
        {
            return Path.Combine(MainLogFolder(hostName), "SelfTestLog.html");
        }

        public static String GetFlipTestLogFileName(String hostName)
        {
            return Path.Combine(MainLogFolder(hostName), "FlipTestLog.html");
        }

        public static String GetLOSeparationLogFileName(String hostName)
        {
            return Path.Combine(MainLogFolder(hostName), "LO_Separation_test_log.html");
        }

        /// <summary>
        /// The caller's suffix gets .txt appended and comes after the host part, and the prefix
        /// takes the place of the name.
        /// </summary>
        public static String GetRangeCalLogFileName(String hostName, String fileNamePrefix, String fileNameSuffix)
        {
            return
                GenerateLogFileName(
                    CalibrationLogFolder(hostName), hostName,
                    fileNamePrefix, fileNameSuffix + ".txt");
        }
       
        public static String GetFocusConstantLogFileName(String hostName)
        {
            return
                GenerateLogFileName(
                    CalibrationLogFolder(hostName), hostName,
                    "FocusConst", ".fct");
        }

        /// <summary>
        /// Uses the overload without a host part, so the host shows only in the folder path.
        /// </summary>
        public static String GetDiagnosticPackageFileName(String hostName)
        {
            return 
                GenerateLogFileName(
                    MainLogFolder(hostName), 
                    "DiagnosticPackage", ".cab");
        }

        public static String GetFullBackupName(String hostName)
        {
            return
                GenerateLogFileName(
                    BackupLogFolder(hostName),
                    "full backup", ".cab");
        }

        /// <summary>
        /// Tries up to 1000 names of the form name_yyyy-MM-dd, then letters, then suffix. The
        /// letters are the (i mod 26)th letter repeated i/26+1 times: i=0 gives "a", i=25 gives
        /// "z", i=26 gives "aa", i=27 gives "bb" and i=53 gives "bbb". The first name not on disk
        /// is returned. If all 1000 exist, the loop ends at i=999 and returns that last name, which
        /// already exists.
        /// </summary>
        private static String GenerateLogFileName(
            String dir, String name,
            String suffix)
        {
            DateTime dt = DateTime.Now;
            String dstr = String.Format("{0:D4}-{1:D2}-{2:D2}",
                dt.Year, dt.Month, dt.Day);
            int i = 0;
            String fname = "";
            for (; i < 1000; i++)
            {
                int n = i / 26;
                int r = i % 26;
                String abc = String.Format("{0}", (char)('a' + r));
                while (n-- > 0)
                {
                    abc += abc.Substring(0, 1);
                }
                fname = String.Format("{0}_{1}{2}{3}", name, dstr, abc, suffix);
                if (!File.Exists(Path.Combine(dir, fname)))
                    break;
            }
            return Path.Combine(dir, fname);
        }

        /// <summary>
        /// Runs the same search as the overload above, with the host added after the letters. For
        /// example, prefix "P", suffix "S.txt" and host "H" give P_&lt;yyyy-MM-dd&gt;a_H_S.txt for
        /// the first free name.
        /// </summary>
        private static String GenerateLogFileName(
            String dir, String hostName, String name,
            String suffix)
        {
            DateTime dt = DateTime.Now;
            String dstr = String.Format("{0:D4}-{1:D2}-{2:D2}",
                dt.Year, dt.Month, dt.Day);
            int i = 0;
            String fname = "";
            for (; i < 1000; i++)
            {
                int n = i / 26;
                int r = i % 26;
                String abc = String.Format("{0}", (char)('a' + r));
                while (n-- > 0)
                {
                    abc += abc.Substring(0, 1);
                }
                fname = String.Format("{0}_{1}{2}_{3}_{4}", name, dstr, abc, hostName, suffix);
                if (!File.Exists(Path.Combine(dir, fname)))
                    break;
            }
            return Path.Combine(dir, fname);
        }

    }
}
