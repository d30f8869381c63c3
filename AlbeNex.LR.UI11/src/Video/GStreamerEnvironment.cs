using AlbeNex.LR.Common11;
using System;
using System.IO;
using System.Linq;

namespace AlbeNex.LR.UI11.Video
{
    /// <summary>
    /// Configures the GStreamer native runtime before any video components are initialized.
    /// </summary>
    public static class GStreamerEnvironment
    {
        private static readonly object ConfigureLock = new object();
        private static bool _configured;

        /// <summary>
        /// Configures <c>PATH</c> and <c>GST_PLUGIN_PATH</c> environment variables for
        /// bundled or system GStreamer MSVC runtime. Safe to call multiple times;
        /// subsequent calls are no-ops.
        /// </summary>
        public static void Configure()
        {
            lock (ConfigureLock)
            {
                // The flag is set on every exit path, including when nothing is found, so the
                // search and warnings happen at most once per process.
                if (_configured)
                {
                    return;
                }

                // 1. Check for bundled GStreamer next to the application
                string baseDir = AppContext.BaseDirectory;
                string bundledBin = Path.Combine(baseDir, "gstreamer", "bin");
                string bundledLib = Path.Combine(baseDir, "gstreamer", "lib", "gstreamer-1.0");

                // A bundled copy wins over any installed one; the plugin path is only set when the
                // bin folder exists too.
                if (Directory.Exists(bundledBin))
                {
                    PrependPath(bundledBin);
                    if (Directory.Exists(bundledLib))
                    {
                        Environment.SetEnvironmentVariable("GST_PLUGIN_PATH", bundledLib);
                    }
                    LogManager.GetLogger().Info($"GStreamer: using bundled MSVC runtime at '{bundledBin}'");
                    _configured = true;
                    return;
                }

                // 2. Check GStreamer 1.x MSVC x86_64 root
                string? gstreamerRoot = Environment.GetEnvironmentVariable("GSTREAMER_1_0_ROOT_MSVC_X86_64");
                // The environment variable takes precedence; the fixed install path is only
                // consulted when it is unset or whitespace.
                if (string.IsNullOrWhiteSpace(gstreamerRoot))
                {
                    // Fallback to default system install path
                    string defaultPath = @"C:\Program Files\gstreamer\1.0\msvc_x86_64";
                    if (Directory.Exists(defaultPath))
                    {
                        gstreamerRoot = defaultPath;
                    }
                }

                if (!string.IsNullOrWhiteSpace(gstreamerRoot))
                {
                    string bin = Path.Combine(gstreamerRoot, "bin");
                    string pluginDir = Path.Combine(gstreamerRoot, "lib", "gstreamer-1.0");

                    // A root whose bin folder is missing falls through to the final log and
                    // warning rather than being used.
                    if (Directory.Exists(bin))
                    {
                        PrependPath(bin);
                        if (Directory.Exists(pluginDir))
                        {
                            Environment.SetEnvironmentVariable("GST_PLUGIN_PATH", pluginDir);
                        }
                        LogManager.GetLogger().Info($"GStreamer: using system MSVC runtime at '{bin}'");
                        _configured = true;
                        return;
                    }
                }

                // The process environment is left untouched here, so whatever GStreamer finds
                // comes from the inherited PATH and GST_PLUGIN_PATH.
                LogManager.GetLogger().Info("GStreamer: no bundled MSVC runtime found; relying on current process PATH and GST_PLUGIN_PATH");
                WarnIfGStreamerNotAvailable();
                _configured = true;
            }
        }

        /// <summary>
        /// Prepends the specified directory to the process <c>PATH</c> environment variable
        /// (if not already present).
        /// </summary>
        /// <param name="directory">The directory to prepend.</param>
        private static void PrependPath(string directory)
        {
            string? path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            // Entries are compared trimmed and case-insensitively, matching Windows path
            // semantics, so repeated calls never stack the same directory.
            if (path.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Any(p => string.Equals(p, directory, StringComparison.OrdinalIgnoreCase)))
            {
                return; // already present
            }
            // Prepending puts this directory ahead of any other copy of the same DLLs already on
            // PATH.
            Environment.SetEnvironmentVariable("PATH", $"{directory};{path}");
        }

        /// <summary>
        /// Logs a warning if the GStreamer MSVC runtime cannot be located.
        /// </summary>
        private static void WarnIfGStreamerNotAvailable()
        {
            // This is a diagnostic only; it never alters the environment or stops startup.
            if (!(Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries).Any(p => File.Exists(Path.Combine(p, "gstreamer-1.0-0.dll"))))
            {
                LogManager.GetLogger().Warn("GStreamer: 'gstreamer-1.0-0.dll' not found on PATH. Video features may not work. Install GStreamer 1.26 msvc_x86_64 or use the Toolkit installer.");
            }

            string? gstPluginPath = Environment.GetEnvironmentVariable("GST_PLUGIN_PATH");
            string? gstreamerRoot = Environment.GetEnvironmentVariable("GSTREAMER_1_0_ROOT_MSVC_X86_64");
            if (string.IsNullOrEmpty(gstPluginPath) && string.IsNullOrEmpty(gstreamerRoot))
            {
                LogManager.GetLogger().Warn("GStreamer: GST_PLUGIN_PATH and GSTREAMER_1_0_ROOT_MSVC_X86_64 are both unset. GStreamer plugins may not be found.");
            }
        }
    }
}
