using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller.ConfigChecker;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Checks the connected scanner's configuration against a rules file and fixes what does not
    /// conform (LRController.ConfigChecker). Progress and errors come as events while it runs.
    /// </summary>
    public class LRConfigChecker : IDisposable
    {
        private readonly LRController _controller;
        private ILog _log = LogManager.GetLogger("APIAppender");

        /// <summary>
        /// Progress of RunConfigCheckTest.
        /// </summary>
        public event EventHandler<ConfigCheckerProgressEventArgs> OnProgress;

        /// <summary>
        /// An error RunConfigCheckTest met.
        /// </summary>
        public event EventHandler<ConfigCheckerMessageEventArgs> OnError;

        internal LRConfigChecker(LRController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Checks the configuration against the rules in rulesFileName (the built-in rules when it is
        /// null or empty) and fixes every rule that fails. The log lists what was checked and fixed.
        /// Returns true when it ended without error.
        /// </summary>
        public bool RunConfigCheckTest(string rulesFileName, out string log)
        {
            _log.InfoLogThisMethod(rulesFileName);

            IConfigChecker checker = _controller.IController.ConfigChecker();
            EventHandler<ProgressEventArgs> progress = (s, e) => OnProgress?.Invoke(this, new ConfigCheckerProgressEventArgs(e.PercentComplete, e.Message));
            EventHandler<StringMessageEventArgs> error = (s, e) => OnError?.Invoke(this, new ConfigCheckerMessageEventArgs(e.Message));
            checker.OnProgress += progress;
            checker.OnError += error;
            try
            {
                return checker.CheckAndFix(rulesFileName, out log);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
            finally
            {
                checker.OnProgress -= progress;
                checker.OnError -= error;
            }
        }

        public void Dispose()
        {
            OnProgress = null;
            OnError = null;
        }
    }
}
