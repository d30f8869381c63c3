using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.Common11.Utils;

/// <summary>
/// Provides helper functions for generating file system paths and file names used by the LR Toolkit application.
/// </summary>
public static class PathHelper
{
    /// <summary>
    /// Enumerates the available LrFilePath options for working with paths in the LR Toolkit.
    /// </summary>
    public enum LrFilePath
    {
        [Description("Windows system application-data folder")]
        SystemAppDataFolder,

        [Description("LightRail measurement-data folder", "@measurementsFolder", true)]
        LightRail,

        /// <summary>
        /// Values from 10 on are explicit; the members after it number upward from 10.
        /// </summary>
        [Description("LightRail Backup-data folder", @"@lightRailFolder\Backup", true)]
        Toolkit_Backup = 10,

        [Description("LightRail Collections-data folder", "@measurementsFolder", true)]
        Toolkit_LightRailCollections,

        [Description("LightRail exported-data folder", @"@lightRailFolder\Export")]
        Toolkit_Exports,

        [Description("LightRail measurement-reports folder", @"@lightRailFolder\Reports")]
        Toolkit_Reports,

        [Description("Toolkit log-file folder", @"@lightRailFolder\Logs", true)]
        Toolkit_Logs,

        [Description("LightRail local working folder", @"@lightRailFolder\Temp")]
        Toolkit_Temp, 
        
        Executable,
        /// <summary>
        /// ExecutableDir is pinned to 2, the same value as Toolkit_Backup's neighbour sequence does
        /// not reach, but any other member numbered 2 would become an alias.
        /// </summary>
        ExecutableDir = 2,
        ExecutableCommonFolder,

        // Folders the callers name; LrFolder maps each onto the per-host data folders.
        ApplicationData = 100,
        ApplicationSettings,
        Settings,
        Documents,
        Measurements,
        MeasurementResults,
        MeasurementsLogsFolder,
        UserCalibration,
        Logs,
        Log,
        UserLogging,
        LRDataLogs,
        Diagnostic,
        IPCAndLambdaRuntimeData,
        Logbook,
        CVStats,
        RealTime,
        Test,
    }

    /// <summary>
    /// Provides the names of the standard data subfolders.
    /// </summary>
    /// <see cref="LrFilePath"/>
    public static class PathKey
    {
        [Description("Folder for measurement data")]
        public const string DataMeasurementsFolder = "Measurements";

        [Description("Folder for calibration data")]
        public const string DataCalibrationFolder = "Calibration";

        [Description("Folder for calibration data (collection)")]
        public const string DataCollectionCalibrationFolder = "CalibCollection";
        
        [Description("Folder for per-measurement PNG plot sidecars")]
        public const string DataPlotsFolder = "Plots";

        [Description("LightRail Backup-data folder", "@lightRailFolder/Backup", true)]
        public const string DataBackupFolder = "Backup";

        [Description("Default LightRail Collections-data folder", "@lightRailFolder/Collections", true)]
        public const string DataCollectionsFolder = "Collections";

        [Description("LightRail Backup-data encrypted folder", @"Backup\Encrypted", true)]
        public const string DataBackupEncryptedFolder = @"Backup\Encrypted";

        [Description("LightRail exported-data folder", "@lightRailFolder/Export")]
        public const string DataExportsFolder = "Export";

        [Description("LightRail measurement-reports folder", "@lightRailFolder/Reports")]
        public const string DataReportsFolder = "Reports";

        [Description("Toolkit log-file folder", "@lightRailFolder/Logs", true)]
        public const string ToolkitLogsFolder = "Logs";

        [Description("LightRail local working folder", "@lightRailFolder/Temp")]
        public const string ToolkitTempFolder = "Temp";
    }

    /// <summary>
    /// Gets the default name of the folder used for application data.
    /// </summary>
    /// <returns>A string containing the default folder name used for application data.</returns>
    public static string GetDefaultFolderName()
    {
        return "AlbeNex";
    }

    /// <summary>
    /// Gets the default directory used for application data.
    /// </summary>
    /// <remarks>Use this method to obtain the standard location for storing application settings, logs, or
    /// other data that should be preserved between sessions. The returned path may vary depending on the operating
    /// system and user profile.</remarks>
    /// <returns>A string containing the absolute path to the default application data directory.</returns>
    public static string GetDefaultFolder() =>
        $"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}" +
        $"\\{PathHelper.GetDefaultFolderName()}" +
        $"\\{(string?)Context.Instance.OSManager.Platform ?? "UNKNOWN"}";

    /// <summary>
    /// Generates the fully qualified path for a preview image associated with the specified measurement name.
    /// </summary>
    /// <param name="measurementName">The name of the measurement for which to generate the preview image path. Cannot be null or empty.</param>
    /// <param name="host">The name of the LightRail controller</param>
    /// <returns>A string containing the full path to the preview image file for the specified measurement.</returns>
    public static string MeasurementPreview(string measurementName, string host) =>
        $@"{DataFolder(host, PathKey.DataPlotsFolder)}\{measurementName}.png";

    /// <summary>
    /// Returns the full path to the per-host measurements folder, creating it if it does not exist.
    /// </summary>
    /// <param name="host">The name of the host for which to retrieve the measurements folder.</param>
    /// <returns>A string containing the full file system path to the host's measurements folder.</returns>
    public static string MeasurementsFolder(string host) => DataFolder(host, Key: PathKey.DataMeasurementsFolder);

    /// <summary>
    /// Returns the full path to the per-host measurement collections folder, creating it if it does not exist.
    /// </summary>
    /// <param name="host">The name of the host for which to retrieve the collections folder.</param>
    /// <returns>A string containing the full path to the host's measurement collections folder.</returns>
    public static string CollectionsFolder(string host) => DataFolder(host, Key: PathKey.DataCollectionsFolder);

    /// <summary>
    /// Retrieves the file system path to the encrypted backup folder for a specified host.
    /// </summary>
    /// <remarks>The returned path points to the subfolder named <c>Backup\Encrypted</c> within the host's
    /// data directory.</remarks>
    /// <param name="host">The network address or identifier of the host whose encrypted backup folder is to be located. Cannot be null or
    /// empty.</param>
    /// <returns>A string containing the full path to the encrypted backup folder for the specified host.</returns>
    public static string EncryptedBackupFolder(string host) =>
                DataFolder(host, Key: PathKey.DataBackupEncryptedFolder);

    /// <summary>
    /// Gets the full path to the exports folder for the specified host.
    /// </summary>
    /// <param name="host">The name of the host for which to retrieve the exports folder path. Cannot be null or empty.</param>
    /// <returns>A string containing the full path to the host's exports folder.</returns>
    public static string ExportsFolder(string host) => DataFolder(host, Key: PathKey.DataExportsFolder);

    /// <summary>
    /// Gets the file system path to the reports folder for the specified host.
    /// </summary>
    /// <param name="host">The name of the host for which to retrieve the reports folder path. Cannot be null or empty.</param>
    /// <returns>A string containing the full path to the host's reports folder.</returns>
    public static string ReportsFolder(string host) => DataFolder(host, Key: PathKey.DataReportsFolder);

    /// <summary>
    /// Gets the full path to the log folder for the specified host.
    /// </summary>
    /// <param name="host">The name of the host for which to retrieve the log folder path. Cannot be null or empty.</param>
    /// <returns>A string containing the absolute path to the host's dedicated log folder.</returns>
    public static string LogFolder(string host) => DataFolder(host, Key: PathKey.ToolkitLogsFolder);

    /// <summary>
    /// Retrieves the file system path to the temporary directory for the specified host.
    /// </summary>
    /// <param name="host">The name of the host for which to locate the temporary directory. Cannot be null or empty.</param>
    /// <returns>A string containing the full path to the host's temporary directory.</returns>
    public static string TempFolder(string host) => DataFolder(host, Key: PathKey.ToolkitTempFolder);

    /// <summary>
    /// Returns the full path to the per-host user-calibration folder, creating it if absent.
    /// </summary>
    /// <param name="host">The name of the host.</param>
    /// <returns>A string containing the full file-system path to the host's calibration folder.</returns>
    public static string UserCalibrationFolder(string host) => DataFolder(host, PathKey.DataCalibrationFolder);

    /// <summary>
    /// Returns the full path to the per-host user backups folder, creating it if absent.
    /// </summary>
    public static string UserBackupsFolder(string host) => DataFolder(host, PathKey.DataBackupFolder);

    /// <summary>
    /// Generates a full file path based on the host name, a specified key for the subfolder, definable extension, filename.
    /// </summary>
    /// <param name="hostName">The name of the host. Cannot be null, empty, or consist solely of white-space characters.</param>
    /// <param name="filename">The name of the file (excluding the extension).</param>
    /// <param name="extension">The file extension to use (e.g., ".lrm"). Cannot be null, empty, or consist solely of white-space characters. default is "LRM.Extension"</param>
    /// <returns>A string representing the full path to the file.</returns>
    public static string HostFilePath(string hostName, string filename, string extension = PathHelper.LRextension) =>
        $@"{DataFolder(hostName)}\{PathHelper.GetFileName(filename, extension)}";

    #region Manage file paths

    // Returns the fixed SSH port.
    public static int SshPort() { return 8021; }

    /// <summary>
    /// Used as the host when no host is given, so files from unnamed hosts collect under this name.
    /// </summary>
    public static readonly string DefaultHostName = $"LightRail-MV5X"; // this gets renamed before use.
    /// <summary>
    /// Static initialisation reads Context.Instance, so the first touch of any PathHelper static
    /// field requires the context to exist.
    /// </summary>
    public static readonly string BackupFolder = $"{AlbeNex.LR.Comm11.Context.Instance.OSManager.SystemAppDataFolder}" +
                                      $"\\{AlbeNex.Wish.Osi_Folder}" +
                                      $"\\{AlbeNex.Wish.ProductShortName}";

    public static readonly string HostBackupFolder = $"{BackupFolder}\\{DefaultHostName}";

    public static void InitHostBackupFolders()
    {
        // Parent first, then the host subfolder; CreateDirectory would also create missing
        // parents.
        if (!Directory.Exists(BackupFolder))
            Directory.CreateDirectory(BackupFolder);
        if (!Directory.Exists(HostBackupFolder))
            Directory.CreateDirectory(HostBackupFolder);
    }

    /// <summary>
    /// Gets the path to a standard LR folder by filePath, relative to the process path.
    /// </summary>
    /// <param name="filePath">The standard LR target path.</param>
    /// <returns>The full path as a string.</returns>
    public static string LrFolder(LrFilePath filePath, string? Host = null)
    {
        // Members without an arm here, such as Toolkit_Exports or Toolkit_Temp, throw
        // ArgumentException.
        return filePath switch
        {
            LrFilePath.LightRail => DataFolder(Host ?? DefaultHostName, PathKey.DataMeasurementsFolder),
            LrFilePath.Toolkit_Backup => UserBackupsFolder(Host ?? DefaultHostName),
            LrFilePath.Toolkit_Reports => DataFolder(Host ?? DefaultHostName, PathKey.DataReportsFolder),
            LrFilePath.Toolkit_Logs => LogFolder(Host ?? DefaultHostName),

            LrFilePath.ExecutableDir => FileExtensions.FindAssemblyPath(true),
            LrFilePath.Executable => FileExtensions.FindAssemblyPath(false),
            LrFilePath.SystemAppDataFolder => Context.Instance.OSManager.SystemAppDataFolder + @"/AlbeNex",

            LrFilePath.ApplicationData => CreatedFolder(GetDefaultFolder()),
            LrFilePath.ApplicationSettings or LrFilePath.Settings => CreatedFolder(Settings.ApplicationSettings.SettingsFolder),
            LrFilePath.Documents => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            LrFilePath.Measurements or LrFilePath.MeasurementResults or LrFilePath.MeasurementsLogsFolder =>
                MeasurementsFolder(Host ?? DefaultHostName),
            LrFilePath.UserCalibration => UserCalibrationFolder(Host ?? DefaultHostName),
            LrFilePath.Logs or LrFilePath.Log or LrFilePath.UserLogging => LogFolder(Host ?? DefaultHostName),
            LrFilePath.LRDataLogs or LrFilePath.Diagnostic or LrFilePath.IPCAndLambdaRuntimeData or LrFilePath.Logbook
                or LrFilePath.CVStats or LrFilePath.RealTime or LrFilePath.Test =>
                DataFolder(Host ?? DefaultHostName, $@"{PathKey.ToolkitLogsFolder}\{filePath}"),
            _ => throw new ArgumentException($"Unknown: {filePath}")
        };
    }

    private static string CreatedFolder(string folder)
    {
        if (!Directory.Exists(folder))
            Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// The per-host root of all data folders, made if missing.
    /// </summary>
    public static string UserRootFolder(string host) => CreatedFolder($@"{GetDefaultFolder()}\{host}");

    public static string UserRootFolder() => CreatedFolder(GetDefaultFolder());

    public static string UserMeasurementsFolder(string host) => MeasurementsFolder(host);

    public static string CalibrationFolder(string host) => UserCalibrationFolder(host);

    public static string MotionControlFolder(string host) => DataFolder(host, "MotionControl");

    /// <summary>
    /// Folder for the dumps written when the application crashes.
    /// </summary>
    public static string AppDumpFolder => CreatedFolder($@"{GetDefaultFolder()}\Dumps");

    /// <summary>
    /// A dated subfolder (name_yyyy-MM-dd_HH-mm-ss_host) of a standard folder, made if missing.
    /// </summary>
    public static string LrFolderWithDate(LrFilePath path, string name, string? HostName = null) =>
        CreatedFolder($@"{LrFolder(path, HostName)}\{NameWithDate(name, Host: HostName)}");

    /// <summary>
    /// The given path when no such file exists, else the path with " (n)" before the extension for
    /// the first n that is free.
    /// </summary>
    public static string MakeFilenameUnique(string path)
    {
        if (!File.Exists(path))
            return path;
        var folder = Path.GetDirectoryName(path) ?? string.Empty;
        var name = Path.GetFileNameWithoutExtension(path);
        var extension = Path.GetExtension(path);
        for (var n = 1; ; n++)
        {
            var candidate = Path.Combine(folder, $"{name} ({n}){extension}");
            if (!File.Exists(candidate))
                return candidate;
        }
    }

    /// <summary>
    /// Returns the full path to the given data subfolder of a host, adding it if not yet created.
    /// </summary>
    /// <param name="host">LightRail host name (hostname.local)</param>
    /// <param name="Key">Folder name as given by PathKey string</param>
    /// <returns></returns>
    public static string DataFolder(string host, string Key = PathKey.DataMeasurementsFolder)
    {
        // Data path, organized into a subfolder by Machine ID
        string folder = $@"{GetDefaultFolder()}\{host}\{Key}";

        // Every call may create folders, so even a path query has a file-system side effect.
        if (!Directory.Exists(folder))
            Directory.CreateDirectory(folder);

        return folder;
    }

    #endregion Manage file paths

    #region Manage file names

    /// <summary>
    /// Extension of the LR backup files (see HostFilePath).
    /// </summary>
    public const string LRextension = ".lrbkp";

    /// <summary>
    /// The file name with its extension; a missing leading dot is added to the extension.
    /// </summary>
    public static string GetFileName(string filename, string extension) =>
        filename + (extension.StartsWith(".") ? "" : ".") + extension;

    /// <summary>
    /// Returns the full path and filename, including extension, as a string.
    /// </summary>
    /// <param name="path">The standard LR target path.</param>
    /// <param name="filename">The filename without an extension.</param>
    /// <param name="extension"></param>
    /// <returns>The full path and filename including extension.</returns>
    public static string PathFilename(LrFilePath path, string filename, string extension)
    {
        // No host is passed, so host-based folders resolve to DefaultHostName.
        return LrFolder(path) + @"\" + GetFileName(filename, extension);
    }

    /// <summary>
    /// Returns the filename (with no extension) and DateTime as a string.
    /// </summary>
    /// <param name="datetime"></param>
    /// <param name="filename">The filename without an extension.</param>
    /// <returns>The filename and DateTime.</returns>
    public static string NameWithDate(string filename, string? Suffix = null, DateTime? Datetime = null,
                    string? Host = null)
    {
        // For "bellerio-backup" at 2024-01-02 03:04:05 on host X with Suffix ".tar" this gives
        // "bellerio-backup_2024-01-02_03-04-05_X.tar".
        return $"{filename}_{(Datetime ?? DateTime.Now):yyyy-MM-dd_HH-mm-ss}_{Host ?? DefaultHostName}" + Suffix ;
    }

    /// <summary>
    /// Returns the full path, filename (with no extension) and DateTime as a string.
    /// </summary>
    /// <param name="path">The standard LR target path.</param>
    /// <param name="datetime"></param>
    /// <param name="filename">The filename without an extension.</param>
    /// <returns>The path, filename and DateTime.</returns>
    public static string PathFilenameWithDate(LrFilePath path, string filename, DateTime? datetime = null,
                        string? Host = null)
    {
        // Resolving the folder creates it for data folders.
        return $"{LrFolder(path, Host)}\\{NameWithDate(filename, Host: Host, Datetime: datetime)}";
    }

    /// <summary>
    /// Returns the full pathname of a log file with date, using the filename given, the datetime, and the file-extension.
    /// </summary>
    /// <param name="path">The standard LR target path.</param>
    /// <param name="filename">The filename without an extension.</param>
    /// <param name="extension"></param>
    /// <param name="datetime"></param>
    /// <returns></returns>
    /// <summary>
    /// filepath\filename.ext in the given standard folder, without a date.
    /// </summary>
    public static string LrLogFileName(string filename, string extension,
        LrFilePath path = LrFilePath.Toolkit_Logs, string? HostName = null) =>
        $@"{LrFolder(path, HostName)}\{GetFileName(filename, extension)}";

    public static string LrLogFileNameWithDate(string filename, string extension,
        LrFilePath path = LrFilePath.Toolkit_Logs, string? HostName = null,
        bool Datedir = false, DateTime? timeStamp = null)
    {
        // filepath\filename_yyyy-mm-dd_HH-mm-ss[.ext]
        string filepath = PathFilenameWithDate(path, filename, timeStamp, Host: HostName);

        // With Datedir the file goes into a yyyy-MM-dd subfolder of the resolved folder.
        if (Datedir)
        {
            // filepath\yyyy-mm-dd\filename_yyyy-mm-dd_HH-mm-ss[.ext]
            string pathname = Path.GetDirectoryName(filepath) ?? throw new ArgumentNullException(nameof(filepath));
            // When datetime is null, DateTime.Now is read again here and in NameWithDate, so a
            // call spanning midnight can put a file named for one day in the next day's folder.
            string datePath = $@"{pathname}\{(timeStamp ?? DateTime.Now):yyyy-MM-dd}";
            {
                if (!Directory.Exists(datePath))
                    Directory.CreateDirectory(datePath);
            }

            // reconstruct filepath within the date folder
            filepath = Path.Combine(pathname, @$"{datePath}\{Path.GetFileNameWithoutExtension(filepath)}");
        }

        // A missing leading dot is added: "lrbkp" and ".lrbkp" both end in ".lrbkp".
        return filepath + (extension.StartsWith(".") ? "" : ".") + extension;
    }

    #endregion Manage file names
}
