using System;
using System.IO;
using System.Net;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6.Properties;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    /// <summary>
    /// What one config-checker run does and on which scanner: the live controller when connected,
    /// else the address for file transfer; the rules (default or a custom file) and the baseline
    /// (a folder or a cabinet file).
    /// </summary>
    internal class ConfigCheckerArguments
    {
        [Flags]
        internal enum ConfigCheckerActions
        {
            None = 0,
            RuleCheck = 1,
            BaselineCheck = 2,

            // The names the checker dialog uses for the same actions.
            ValidateFile = RuleCheck,
            CompareBaseline = BaselineCheck,
        }

        public IClrController Controller;
        public IPAddress IPAddress;
        public ConfigCheckerActions Actions;
        public bool UseDefaultRules;
        public string CustomRuleFile;
        public bool UseBaselineFolder;
        public string BaselineFolder;
        public string BaselineCabinetFile;

        /// <summary>
        /// Checks the arguments before a run; on failure error holds the reason.
        /// </summary>
        public bool PreCheck(out string error)
        {
            error = null;
            bool doRuleCheck = (Actions & ConfigCheckerActions.RuleCheck) != 0;
            bool doBaselineCheck = (Actions & ConfigCheckerActions.BaselineCheck) != 0;

            if (!doRuleCheck && !doBaselineCheck)
            {
                error = Resources.ConfigChecker_NothingToDo;
            }
            else if (Controller == null)
            {
                error = Resources.ConfigChecker_ControllerNull;
            }
            else if (doRuleCheck && !UseDefaultRules && !File.Exists(CustomRuleFile ?? string.Empty))
            {
                error = Resources.ConfigChecker_CustomRuleFileDoesNotExist;
            }
            else if (doBaselineCheck && UseBaselineFolder && !Directory.Exists(BaselineFolder ?? string.Empty))
            {
                error = Resources.ConfigChecker_BaselineFolderDoesNotExist;
            }
            else if (doBaselineCheck && !UseBaselineFolder && !File.Exists(BaselineCabinetFile ?? string.Empty))
            {
                error = Resources.ConfigChecker_BaselineCabinetDoesNotExist;
            }
            return error == null;
        }
    }
}
