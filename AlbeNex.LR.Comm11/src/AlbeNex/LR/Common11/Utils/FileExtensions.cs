namespace AlbeNex.LR.Common11.Utils;

internal static class FileExtensions
{
    /// <summary>
    /// The folder of the running program (dirOnly) or the full path of its executable.
    /// </summary>
    public static string FindAssemblyPath(bool dirOnly)
    {
        var path = Environment.ProcessPath ?? System.Reflection.Assembly.GetEntryAssembly()?.Location ?? AppContext.BaseDirectory;
        return dirOnly ? Path.GetDirectoryName(path) ?? AppContext.BaseDirectory : path;
    }
}
