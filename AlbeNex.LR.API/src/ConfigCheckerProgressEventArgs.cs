namespace AlbeNex.LR.API
{
  /// <summary> Args for events that give progress information on the ConfigChecker.RunConfigCheckTest call. </summary>
  /// <seealso cref="API.ConfigCheckerMessageEventArgs" />
  public class ConfigCheckerProgressEventArgs : ConfigCheckerMessageEventArgs
  {
    /// <summary> Percentage complete. </summary>
    /// <value> The percent complete of the ConfigChecker.RunConfigCheckTest progress. </value>
    public int PercentComplete { get; private set; }

    /// <summary> Constructor. </summary>
    /// <param name="percentComplete"> Percentage complete indicator</param>
    /// <param name="message"> Textual message descriptor</param>
    internal ConfigCheckerProgressEventArgs(int percentComplete, string message)
      : base(message)
    {
      // The value is stored as given, with no clamping to 0..100, so callers see whatever the
      // checker reported.
      this.PercentComplete = percentComplete;
    }
  }
}
