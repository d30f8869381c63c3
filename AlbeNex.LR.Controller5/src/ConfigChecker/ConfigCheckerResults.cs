/*
 * Collects a config check's outcome, with rule results and baseline comparison results kept in
 * separate lists.
 */
using System.Collections.Generic;

namespace AlbeNex.LR.Controller5.ConfigChecker
{
    internal class ConfigCheckerResults
    {
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<ConfigCheckerRuleResult> RuleResults = new List<ConfigCheckerRuleResult>();
        public List<ConfigCheckerBaselineComparisonResult> BaselineResults = new List<ConfigCheckerBaselineComparisonResult>();
    }
}
