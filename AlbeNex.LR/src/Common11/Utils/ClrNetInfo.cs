using System;
using System.Linq;
using System.Reflection;


// Provides access to service and product build information.
namespace AlbeNex.LR.Common11.Utils
{
    internal abstract class ClrNetInfo
    {
        /// <summary>
        /// Falls back to this assembly when there is no entry assembly, for example under some
        /// hosts.
        /// </summary>
        private static Assembly MetadataAssembly => Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()!;

        /// <summary>
        /// Gets the version information from the embedded assembly metadata.
        /// </summary>
        public static string VersionInfo
        {
            get
            {
                var version = MetadataAssembly.GetName().Version ?? new System.Version(0, 0, 0, 0);
                var buildType = MetadataAssembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false)
                    .Cast<AssemblyMetadataAttribute>().FirstOrDefault(key => key.Key == "Build-Type")?.Value ?? "??";
                return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision} {buildType}";
            }
        }

        /// <summary>
        /// Gets the build details from the embedded assembly metadata.
        /// </summary>
        public static string BuildDetails
        {
            get
            {
                return MetadataAssembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false)
                           .Cast<AssemblyMetadataAttribute>().FirstOrDefault(key => key.Key == "Build-Details")?.Value ?? "??";
            }
        }

        /// <summary>
        /// The trimmed full build and build note as a single line.
        /// </summary>
        public static string FullBuildVersion
        {
            get
            {
                // Trim removes the edge spaces when a part is empty.
                Span<string> both = [VersionInfo, BuildDetails];
                return string.Join(' ', both).Trim();
            }
        }
    }
}
