namespace AlbeNex.LR.UI
{
    /// <summary>
    /// An HTML log written by the UI (self test, flip test, LO separation).
    /// </summary>
    internal interface IHtmlLogFile
    {
        string LogfileName { get; set; }

        string LogfileTitle { get; set; }

        bool IncludeTOC { get; set; }

        string NodeName { get; set; }

        /// <summary>
        /// Writes the current results into the log file.
        /// </summary>
        bool UpdateLogFile();
    }

    /// <summary>
    /// The self-test HTML log (ClrUI.NewSelfTestLogFile).
    /// </summary>
    internal interface ISelfTestLogFile : IHtmlLogFile
    {
        AlbeNex.LR.Controller.ISelfTestResults Results { get; set; }
    }
}
