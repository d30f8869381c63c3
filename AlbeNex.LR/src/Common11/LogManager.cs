/*
 * Configures log4net once, in the static constructor, before any logger is handed out. It loads a
 * per-executable config file found beside this assembly and points its file appenders at a usable
 * log file; without that file it builds a rolling-file config, or a console config if no file is
 * usable. Global context properties are set first, and a header and the loaded assemblies are
 * logged once configuration is done. The GetLogger overloads return wrapped log4net loggers, and
 * BeginScope tags lines with logical-thread properties until its result is disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using log4net;
using log4net.Config;
using log4net.Util;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.Common11;

internal class LogManager
{
    private const string GlobalContextValue = "GLOBAL";

    /// <summary>
    /// Runs once, before the first use of any LogManager member, so every GetLogger call meets an
    /// already configured log4net.
    /// </summary>
    static LogManager()
    {
        // Done before Configure, so lines logged outside any BeginScope show GLOBAL in the device
        // column.
        SetGlobalContextProperties();

        var execDir = Path.GetDirectoryName(typeof(LogManager).Assembly.Location) ?? "";
        // With no process path exeName is empty, so the names become ".CLR.NET.log4net.config" and
        // ".CLR.NET.log".
        var exeName = Path.GetFileNameWithoutExtension(Environment.ProcessPath) ?? string.Empty;
        // Enforce only C# components to end in CLR.NET.
        var optionalLogConfigPlatformName = exeName.StartsWith("AlbeNex") ? "" : ".CLR.NET";
        // Example: for exe "Tool" the file looked for is "Tool.CLR.NET.log4net.config" next to
        // this assembly. An exe whose name starts with "AlbeNex" gets "AlbeNexX.log4net.config"
        // instead.
        var configFileName = Path.Combine(execDir, $"{exeName}{optionalLogConfigPlatformName}.log4net.config");

        if (File.Exists(configFileName))
        {
            var fullPath = new FileInfo(configFileName);
            using Stream stream = GenerateStreamFromString(PatchFileAppenderPath(File.ReadAllText(fullPath.FullName)));
            XmlConfigurator.Configure(stream);
            GetLogger().Info($"Logging configured using '{fullPath.FullName}'");
            Console.WriteLine($"Logging configured using '{fullPath.FullName}'");
        }
        else
        {
            // If no configuration file is specified then one is synthesized.
            // The synthesized configuration will attempt to find an available log file.
            // If one is not available then the log messages will be directed to the console.
            var logPath = FindAvailableLogPath(Path.Combine(LogDir(), $"{exeName}{optionalLogConfigPlatformName}.log"));
            using Stream stream = GenerateStreamFromString(logPath != null ? DefaultFileConfig(logPath) : DefaultConsoleConfig());
            XmlConfigurator.Configure(stream);
            GetLogger().Info($"Logging configured using dynamically generated configuration because no config file '{configFileName}' was found");
            Console.WriteLine($"Logging configured using dynamically generated configuration because no config file '{configFileName}' was found");
        }
        // Written after Configure so the header and module list land in the log chosen above.
        LogHeader();
        LogSoftwareVersion();
    }

    /// <summary>
    /// The writer is not disposed because that would also close the MemoryStream; flushing and
    /// rewinding to 0 lets log4net read from the start.
    /// </summary>
    private static Stream GenerateStreamFromString(string s)
    {
        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        writer.Write(s);
        writer.Flush();
        stream.Position = 0;
        return stream;
    }

    private static string LogDir()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlbeNex", "Laser Radar", "Application");
    }

    /// <summary>
    /// Tries the path as given, then with _A to _Z before the extension, and returns the first
    /// usable one. Example: "Tool.CLR.NET.log" is followed by "Tool.CLR.NET_A.log", then
    /// "Tool.CLR.NET_B.log"; after 27 failures the result is null.
    /// </summary>
    private static string? FindAvailableLogPath(string basePath)
    {
        if (TryReserveLogFile(basePath))
            return basePath;

        var directory  = Path.GetDirectoryName(basePath) ?? ".";
        var name = Path.GetFileNameWithoutExtension(basePath);
        var extension = Path.GetExtension(basePath);

        for (char letter = 'A'; letter <= 'Z'; letter++)
        {
            var candidate = Path.Combine(directory, $"{name}_{letter}{extension}");
            if (TryReserveLogFile(candidate))
                return candidate;
        }

        return null;
    }

    /// <summary>
    /// A missing file counts as usable; an existing one must open for writing with read sharing,
    /// which fails while another handle conflicts. Any exception, from creating the directory or
    /// opening, gives false. The handle is closed at once, so the answer holds only at the moment
    /// of the check.
    /// </summary>
    private static bool TryReserveLogFile(string path)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path) ?? ".");

            if (!File.Exists(path))
                return true; // RollingFileAppender will create it

            // File already exists — check if we can get an exclusive lock on it
            using var _ = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.Read);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Replaces the value of each file element whose path is in use, so a second process with the
    /// same config writes to a lettered file. Any exception, including unparseable XML, returns the
    /// text as given.
    /// </summary>
    private static string PatchFileAppenderPath(string configXml)
    {
        try
        {
            var doc = XDocument.Parse(configXml);
            var changed = false;

            foreach (var fileEl in doc.Descendants("file"))
            {
                var value = (string?)fileEl.Attribute("value");
                if (value == null) continue;

                // Expand log4net-style ${VAR} patterns so FindAvailableLogPath sees a real
                // absolute path for log4net's native ${VAR} expansion.
                var expanded = ExpandLog4NetPath(value);
                var resolved = FindAvailableLogPath(expanded);

                // When the first candidate is free, or none is, the attribute stays as written,
                // ${VAR} tokens included, for log4net to expand.
                if (resolved != null && resolved != expanded)
                {
                    // Replace the expanded path, not the original ${VAR} token, so the
                    // config contains a literal absolute path log4net can open directly.
                    fileEl.SetAttributeValue("value", resolved);
                    changed = true;
                }
            }

            // Re-serializing only after a change keeps the original text and formatting when
            // nothing was replaced.
            return changed ? doc.ToString() : configXml;
        }
        catch (Exception)
        {
            return configXml; // return original if parsing fails
        }
    }

    /// <summary>Expands log4net-style ${VAR} environment variable tokens.</summary>
    private static string ExpandLog4NetPath(string path)
        => Regex.Replace(path, @"\$\{(\w+)\}",
            m => Environment.GetEnvironmentVariable(m.Groups[1].Value) ?? m.Value).Replace(@"\\", @"\");

    /// <summary>Constructs a default log config if no configuration file is specified.</summary>
    private static string DefaultFileConfig(string logPath)
    {
        // Doubled braces become single ones, giving the layout %date{yyyy-MM-dd HH:mm:ss.fff} and
        // %property{device}; the appender does not append to an existing file and rolls by size,
        // keeping up to ten 200MB backups.
        return $@"<log4net>
	<appender name=""File"" type=""log4net.Appender.RollingFileAppender"" >
		<file value=""{logPath}"" />
		<appendToFile value=""false"" />
		<rollingStyle value=""Size"" />
		<preserveLogFileNameExtension value=""True""/>
		<maxSizeRollBackups value=""10"" />
		<maximumFileSize value=""200MB"" />
		<layout type=""log4net.Layout.PatternLayout"">
			<conversionPattern value=""%date{{yyyy-MM-dd HH:mm:ss.fff}},%level,%thread,%property{{device}},%logger,%message%newline"" />
		</layout>
	</appender>
	<root>
		<level value=""DEBUG"" />
		<appender-ref ref=""File"" />
	</root>
</log4net>";
    }

    /// <summary>Constructs a default log config if no configuration file is specified and no log path could be found. </summary>
    private static string DefaultConsoleConfig()
    {
        return $@"<log4net>
	<appender name=""Console"" type=""log4net.Appender.ConsoleAppender"">
		<layout type=""log4net.Layout.PatternLayout"">
			<conversionPattern value=""%date{{yyyy-MM-dd HH:mm:ss.fff}},%level,%thread,%property{{device}},%logger,%message%newline"" />
		</layout>
	</appender>
	<root>
		<level value=""DEBUG"" />
		<appender-ref ref=""Console"" />
	</root>
</log4net>";
    }

    /// <summary>
    /// Frame 1 is the method that called GetLogger, so the logger is named after that caller's
    /// declaring type; called from LogHeader it yields the LogManager logger. Without a frame or
    /// declaring type the name is "unknown".
    /// </summary>
    internal static ILog GetLogger()
    {
        var stackFrame = new StackTrace().GetFrame(1);
        Type? callingType = stackFrame?.GetMethod()?.DeclaringType;
        var logger = callingType != null ? log4net.LogManager.GetLogger(callingType) : log4net.LogManager.GetLogger("unknown");
        return ReturnLogger(logger);
    }

    /// <summary>
    /// Any null or whitespace argument throws before a property changes. Dispose the result,
    /// typically with using; nested scopes restore their values properly when disposed innermost
    /// first.
    /// </summary>
    internal static IDisposable BeginScope(string lrHandle, string device, string operation, string operationId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(lrHandle);
        ArgumentException.ThrowIfNullOrWhiteSpace(device);
        ArgumentException.ThrowIfNullOrWhiteSpace(operation);
        ArgumentException.ThrowIfNullOrWhiteSpace(operationId);

        return new Log4NetPropertyScope(new LogContext(
            LrHandle: lrHandle,
            Device: device,
            Operation: operation,
            OperationId: operationId));
    }

    internal static ILog GetLogger(string name)
    {
        var logger = log4net.LogManager.GetLogger(name);
        return ReturnLogger(logger);
    }

    internal static ILog GetLogger(Type type)
    {
        // A null type falls back to the LogManager type.
        var logger = log4net.LogManager.GetLogger(type ?? typeof(LogManager));
        return ReturnLogger(logger);
    }

    /// <summary>
    /// Every GetLogger overload returns this wrapper rather than the raw log4net logger.
    /// </summary>
    private static ILog ReturnLogger(log4net.ILog log)
        => new Logger(log);

    private static void SetGlobalContextProperties()
    {
        // These act as defaults, since log4net looks up logical-thread properties, set by
        // BeginScope, before global ones.
        var properties = GlobalContext.Properties;
        properties["lr_handle"] = GlobalContextValue;
        properties["device"] = GlobalContextValue;
        properties["operation"] = GlobalContextValue;
        properties["operation_id"] = GlobalContextValue;
    }

    private static void LogHeader()
    {
        var thisLogger = LogManager.GetLogger();

        // Include our build version/timestamp
        thisLogger.InfoFormat("Process start time: {0}", DateTime.Now.ToString("o"));
        thisLogger.InfoFormat("Build version: {0}", ClrNetInfo.FullBuildVersion);
        thisLogger.InfoFormat("PC Name: {0}", Environment.MachineName);
        thisLogger.InfoFormat("User Name: {0}", Environment.UserName);

        // Arguments with a space are quoted so the logged line shows where each begins and ends.
        var args = Environment.GetCommandLineArgs().Select(s => s.Contains(' ') ? $"\"{s}\"" : s);
        thisLogger.InfoFormat("Command Line: {0}", string.Join(' ', args));
        // Appears only when the configured level lets Debug through.
        thisLogger.Debug("DEBUG log level is enabled");
    }

    // Log all the managed code assemblies in use
    public static void LogSoftwareVersion()
    {
        // Don't treat a logging error as fatal
        try
        {
            var logger = GetLogger();
            logger.Info("CLR.NET software modules:");

            // Order the modules alphabetically first
            List<string> modVers = new List<string>();

            // Only assemblies loaded at the moment of the call are listed, each as name, version,
            // image runtime version and first module file name.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var assemblyName = assembly.FullName != null ? new AssemblyName(assembly.FullName) : null;
                var name = assemblyName?.Name ?? "Unknown";
                var version = assemblyName?.Version?.ToString() ?? "Unknown";
                var dlName = assembly.GetModules()[0].Name!;

                // Get the runtime version
                var runtimeVersion = assembly.ImageRuntimeVersion;

                modVers.Add($"{name} {version} {runtimeVersion} {dlName}");
            }
            // Each entry begins with the assembly name, so the default string sort orders the list
            // by name.
            modVers.Sort();
            foreach (var modVer in modVers)
            {
                logger.Info($"  {modVer}");
            }

            logger.Info("End listing of CLR.NET Software Modules");
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Formats a call as Class.Method(args) from a stack frame and values. Example: a frame for
    /// Foo.Bar with ("x", 1.5, null, 3) gives Foo.Bar("x", 1.5, null, 3); a null frame gives
    /// UnknownClass.UnknownMethod().
    /// </summary>
    public static string LogLineFor(StackFrame frame, params object[] parameters)
    {
        string className = frame?.GetMethod()?.DeclaringType?.Name ?? "UnknownClass";
        string methodName = frame?.GetMethod()?.Name ?? "UnknownMethod";
        var sb = new StringBuilder(className + "." + methodName + "(");
        var comma = string.Empty;
        foreach (var param in parameters)
        {
            sb.Append(comma);
            switch (param)
            {
                case null:
                    sb.Append("null");
                    break;
                case string s:
                    sb.Append("\"" + s + "\"");
                    break;
                case double d:
                    // Invariant culture keeps "." as the decimal separator on any locale, so 1.5
                    // never prints as 1,5.
                    sb.Append(d.ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    sb.Append(param);
                    break;
            }

            // The separator is empty before the first argument and ", " after it, so no trailing
            // comma appears.
            comma = ", ";
        }

        sb.Append(")");
        return sb.ToString();
    }

    private sealed record LogContext(
        string LrHandle,
        string Device,
        string Operation,
        string OperationId);

    /// <summary>
    /// Saves the current logical-thread values of the four keys, replaces them with the context's,
    /// and puts the saved ones back on Dispose. These properties flow with the async call context,
    /// so awaited code inside the scope logs the same values.
    /// </summary>
    private sealed class Log4NetPropertyScope : IDisposable
    {
        private readonly object? _lrHandle;
        private readonly object? _device;
        private readonly object? _operation;
        private readonly object? _operationId;
        private bool _disposed;

        internal Log4NetPropertyScope(LogContext context)
        {
            var properties = LogicalThreadContext.Properties;
            _lrHandle = properties["lr_handle"];
            _device = properties["device"];
            _operation = properties["operation"];
            _operationId = properties["operation_id"];

            properties["lr_handle"] = context.LrHandle;
            properties["device"] = context.Device;
            properties["operation"] = context.Operation;
            properties["operation_id"] = context.OperationId;
        }

        public void Dispose()
        {
            // A second Dispose does nothing, so the saved values are restored only once.
            if (_disposed)
                return;

            var properties = LogicalThreadContext.Properties;
            Restore(properties, "lr_handle", _lrHandle);
            Restore(properties, "device", _device);
            Restore(properties, "operation", _operation);
            Restore(properties, "operation_id", _operationId);
            _disposed = true;
        }

        /// <summary>
        /// A null saved value means the key was unset before the scope, so it is removed, letting
        /// the GLOBAL default show again.
        /// </summary>
        private static void Restore(LogicalThreadContextProperties properties, string name, object? value)
        {
            if (value == null)
            {
                properties.Remove(name);
                return;
            }

            properties[name] = value;
        }
    }
}
