namespace AlbeNex.LR.UI11.EventArguments;

/// <summary>
/// Status of a long file operation; the user sets IsCancelRequested to stop it.
/// </summary>
internal class StatusUpdateEventArgs : EventArgs
{
    public bool IsCancelRequested { get; set; }
}

/// <summary>
/// Receives the completion fraction (0..1) of a named file operation.
/// </summary>
internal class ProgressHandler
{
    private readonly Action<string, double> _onUpdate;

    public ProgressHandler(Action<string, double> onUpdate) => _onUpdate = onUpdate;

    public void Update(string fileName, double fraction) => _onUpdate(fileName, fraction);
}
