/*
 * Decides which settings folder the simulator uses and persists a small settings record. The
 * scanner type comes from a string value in a current-user registry key; substring checks classify
 * it as G3 or G4, which selects the matching folder under local application data. SystemSettings
 * holds folder locations, folder types and a flag; LoadSystemSettings reads it from a file with
 * DataContractSerializer, falling back to defaults, and SaveSystemSettings writes it back.
 * DeleteInternalFiles empties the three internal folders, which the SystemSettings constructor
 * creates when missing.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Simulator
{
    internal static class SystemSettingsHelper
    {
        /// <summary>
        /// Case-insensitive substring test against four listed strings; any single match returns
        /// true, so a longer value containing one also matches. Calling it on a null string throws,
        /// but ScannerTypeFromRegistry never returns null.
        /// </summary>
        public static bool ContainsG3(this string s)
        {
            if (s.ToLower().Contains("mv330") || s.ToLower().Contains("mv350") || s.ToLower().Contains("mv331") || s.ToLower().Contains("mv351"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same substring test, with two listed strings.
        /// </summary>
        public static bool ContainsG4(this string s)
        {
            if (s.ToLower().Contains("mv430") || s.ToLower().Contains("mv450"))
            {
                return true;
            }

            return false;
        }
    }

    internal class SystemSettingsHandler
    {
        /// <summary>
        /// Fixed per Windows user and computed once, when the class is first used.
        /// </summary>
        private static string _settingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlbeNex\\HostSim\\SystemSettings.bin");
        
        public static string InternalG2SettingsFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlbeNex\\HostSim\\G2 Settings"); }
        }

        public static string InternalG3SettingsFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlbeNex\\HostSim\\G3 Settings"); }
        }

        public static string InternalG4SettingsFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlbeNex\\HostSim\\G4 Settings"); }
        }

        public static string InternalSettingsFolder
        {
            get
            {
                // The registry is read on every access. G3 is tested before G4, so a value
                // matching both gives the G3 folder; a value matching neither, including a missing
                // value, gives an empty string, and there is no G2 case here.
                string scannerType = ScannerTypeFromRegistry;

                if (scannerType.ContainsG3())
                {
                    return InternalG3SettingsFolder;
                }
                else if (scannerType.ContainsG4())
                {
                    return InternalG4SettingsFolder;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the registry on each call; IsG3 and IsG4 can both be true for a value containing
        /// strings from both lists.
        /// </summary>
        public static bool IsG3
        {
            get 
            {
                if (ScannerTypeFromRegistry.ContainsG3())
                {
                    return true;
                }
                return false; 
            }
        }

        public static bool IsG4
        {
            get 
            {
                if (ScannerTypeFromRegistry.ContainsG4())
                {
                    return true;
                }
                return false; 
            }
        }

        public static SystemSettings LoadSystemSettings()
        {
            // Starts from defaults, whose constructor also creates the three internal folders; a
            // missing, unreadable or malformed file leaves these defaults in place because all
            // exceptions are swallowed.
            SystemSettings options = new SystemSettings();
            if (File.Exists(_settingsFile))
            {
                try
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(SystemSettings));
                    using (Stream stream = new FileStream(_settingsFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // ReadObject builds a new object without running its constructor, so the
                        // loaded instance replaces the defaults instead of merging with them.
                        options = (SystemSettings)serializer.ReadObject(stream);
                    }
                }
                catch
                { }
            }
            return options;
        }

        public static void SaveSystemSettings(SystemSettings options)
        {
            // Any failure is swallowed, so callers get no sign that a save did not happen.
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(SystemSettings));
                // The parent folder is created first because FileStream cannot create missing
                // directories; FileMode.Create replaces any earlier file.
                Directory.CreateDirectory(Path.GetDirectoryName(_settingsFile));
                using (Stream stream = new FileStream(_settingsFile, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    serializer.WriteObject(stream, options);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Each folder is cleared in its own call with its own try, so a failure in one folder does
        /// not stop the others.
        /// </summary>
        public static void DeleteInternalFiles()
        {
            // The G2, G3 and G4 folders are cleared.
            DeleteFiles(InternalG2SettingsFolder);
            DeleteFiles(InternalG3SettingsFolder);
            DeleteFiles(InternalG4SettingsFolder);
        }

        private static void DeleteFiles(string directory)
        {
            try
            {
                if(Directory.Exists(directory))
                {
                    // Only top-level files are removed and subfolders stay; an error on one file
                    // ends the loop for the rest of this folder.
                    var files = Directory.GetFiles(directory);
                    foreach (var file in files)
                    {
                        // Attributes are reset to Normal first because File.Delete fails on
                        // read-only files.
                        File.SetAttributes(file, FileAttributes.Normal);
                        File.Delete(file);
                    }
                }
            }
            catch { }
        }

        private static string ScannerTypeFromRegistry
        {
            get
            {
                // CreateSubKey opens the key, creating it if absent.
                var rootKey = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\HostSim");
                if (rootKey != null)
                {
                    var obj = rootKey.GetValue("ScannerType");
                    int len = 0;
                    try
                    {
                        // The cast is inside a try so a non-string value leaves len at 0 instead
                        // of throwing.
                        if (obj != null) len = ((string)obj).Length;
                    }
                    catch
                    { }

                    rootKey.Close();
                    // Only a non-empty string is returned; missing, non-string or empty values all
                    // yield an empty string, and the key is closed before either return.
                    if (obj != null && obj is string && len > 0)
                    {
                        return (string)obj;
                    }
                }
                return string.Empty;
            }
        }
    }

    [Serializable]
    internal class SystemSettings
    {
        /// <summary>
        /// Field initializers run at construction, so a new instance records the current internal
        /// folders and, through InternalSettingsFolder, the folder the registry selects at that
        /// moment.
        /// </summary>
        public string G2SettingsLocation = SystemSettingsHandler.InternalG2SettingsFolder;
        public string G3SettingsLocation = SystemSettingsHandler.InternalG3SettingsFolder;
        public string G4SettingsLocation = SystemSettingsHandler.InternalG4SettingsFolder;
        public string SettingsLocation = SystemSettingsHandler.InternalSettingsFolder;
        public bool SendGenericEnvironmentMessage = true;
        public SystemSettingsType G2SettingsType = SystemSettingsType.Internal;
        public SystemSettingsType G3SettingsType = SystemSettingsType.Internal;
        public SystemSettingsType G4SettingsType = SystemSettingsType.Internal;

        /// <summary>
        /// Each folder is created in its own try so one failure does not skip the others; errors
        /// are ignored.
        /// </summary>
        public SystemSettings()
        {
            try
            {
                if (!Directory.Exists(SystemSettingsHandler.InternalG2SettingsFolder))
                {
                    Directory.CreateDirectory(SystemSettingsHandler.InternalG2SettingsFolder);
                }
            }
            catch { }
            try
            {
                if (!Directory.Exists(SystemSettingsHandler.InternalG3SettingsFolder))
                {
                    Directory.CreateDirectory(SystemSettingsHandler.InternalG3SettingsFolder);
                }
            }
            catch
            { }
            try
            {
                if (!Directory.Exists(SystemSettingsHandler.InternalG4SettingsFolder))
                {
                    Directory.CreateDirectory(SystemSettingsHandler.InternalG4SettingsFolder);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Compares all eight fields by value, with strings compared by ordinal ==, so a difference
        /// in path case counts as unequal. It overloads rather than overrides Equals, so only calls
        /// with a SystemSettings-typed argument reach it.
        /// </summary>
        public bool Equals(SystemSettings settings)
        {
            return G2SettingsLocation == settings.G2SettingsLocation &&
                G3SettingsLocation == settings.G3SettingsLocation &&
                G4SettingsLocation == settings.G4SettingsLocation &&
                SettingsLocation == settings.SettingsLocation &&
                G2SettingsType.Equals(settings.G2SettingsType) &&
                G3SettingsType.Equals(settings.G3SettingsType) &&
                G4SettingsType.Equals(settings.G4SettingsType) &&
                SendGenericEnvironmentMessage == settings.SendGenericEnvironmentMessage;
        }
    }

    /// <summary>
    /// Kind of location per generation; a new SystemSettings uses Internal for all three.
    /// </summary>
    internal enum SystemSettingsType
    {
        Cabinet,
        Folder,
        Internal
    }
}
