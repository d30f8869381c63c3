using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Comm11.Utils;

internal partial class JsonWrapper<T>
{
    /// <summary>
    /// Wraps a value for FileIO.Save: Type is "LR." plus objectName or the class name, the form
    /// FileIO.Load expects back.
    /// </summary>
    [SetsRequiredMembers]
    public JsonWrapper(T? value, string? objectName = null)
    {
        Type = "LR." + (objectName ?? typeof(T).Name);
        Creator = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name;
        CreationTime = DateTime.Now;
        Data = value;
    }
}
