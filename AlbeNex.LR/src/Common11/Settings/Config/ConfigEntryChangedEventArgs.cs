using AlbeNex.LR.Common11.Utils;
namespace AlbeNex.LR.Common11.Settings.Config;

/// <summary>
/// Carries the full slash-delimited path of the entry that changed.
/// </summary>
internal class ConfigEntryChangedEventArgs : EventArgs
{
    /// <summary>
    /// Basic contructor
    /// </summary>
    public ConfigEntryChangedEventArgs(string path)
    {
        // Path is set once here and only read afterwards.
        Path = path;
    }

    /// <summary>
    /// The path to the entry that was changed.
    /// </summary>
    public string Path { get; private set; }
}
