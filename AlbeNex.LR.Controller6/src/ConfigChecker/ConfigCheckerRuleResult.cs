/*
 * Pairs a config rule with its check status. Fix acts only on a Failed rule, by delegating to the
 * rule itself, and for every other status returns a message saying why nothing was done.
 */
using AlbeNex.LR.Controller6.Properties;
using System.Resources;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    class ConfigCheckerRuleResult : ConfigCheckerResult
    {
        public ConfigCheckerRule Rule;

        internal override void Fix(out string message)
        {
            
            message = null;

            switch (Passed)
            {
                case PassedStatus.Error:
                    message = Resources.ConfigChecker_CannotFixRuleError;
                    break;
                case PassedStatus.Failed:
                    // The rule's own Fix supplies both the message and the new status, which
                    // replaces Failed.
                    Passed = Rule.Fix(out message);
                    
                    break;
                case PassedStatus.Passed:
                    message = Resources.ConfigChecker_RuleAlreadyPasses;
                    break;
                case PassedStatus.Updated:
                    message = Resources.ConfigChecker_RuleAlreadyFixed;
                    break;
            }
           

        }
    }
}
