namespace AlbeNex.LR.UI
{
    /// <summary>
    /// The dialog a ClrUI is asked to show on its parent window's thread (ShowUIThreadSafe, and
    /// the WParam of its show-dialog window message). MsgBox = 0, BackupProgress = 1,
    /// InstallProgress = 2.
    /// </summary>
    internal enum FormToShowOnUIThread : int
    {
        MsgBox,
        BackupProgress,
        InstallProgress,
        DatabaseEditor,
        EnvironmentAdvanced,
        FocusLimits,
        Linearization,
        ServicePosition,
    }
}
