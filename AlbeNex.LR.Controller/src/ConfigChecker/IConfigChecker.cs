using System;

namespace AlbeNex.LR.Controller.ConfigChecker
{
    /// <summary>
    /// Checks the configuration against a rules file and fixes deviations
    /// </summary>
    internal interface IConfigChecker
    {
        /// <summary>
        /// Checks the configuration against the given rules file and fixes it where needed
        /// </summary>
        /// <param name="rulesFileName">The rules file</param>
        /// <param name="log">The resulting log</param>
        bool CheckAndFix(string rulesFileName, out string log);

        /// <summary>
        /// Raised while CheckAndFix runs, to report progress.
        /// </summary>
        event EventHandler<ProgressEventArgs> OnProgress;

        /// <summary>
        /// Errors are reported here as messages; the boolean result from CheckAndFix gives the
        /// overall outcome.
        /// </summary>
        event EventHandler<StringMessageEventArgs> OnError;
    }
}
