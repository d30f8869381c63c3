namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Sections of a device configuration the UI edits by name.
    /// </summary>
    internal enum ConfigSection
    {
        Debug
    }

    /// <summary>
    /// Keys of the Debug section of the tooling-ball configuration.
    /// </summary>
    internal enum ConfigDebug
    {
        FullBallData,
        DebugFilesFlag
    }
}
