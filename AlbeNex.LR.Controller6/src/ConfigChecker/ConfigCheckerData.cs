/*
 * Defines plain data carriers: an event payload pairing a status text with a completion
 * percentage, and a results holder with two lists.
 */
using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    internal class ConfigCheckerProgressEventArgs : EventArgs
    {
        public string Status;
        public int PercentComplete;

        public ConfigCheckerProgressEventArgs(string status, int percentComplete)
        {
            Status = status;
            PercentComplete = percentComplete;
        }
    }

    internal class ConfigCheckerResults
    {
        /// <summary>
        /// Both lists are created with the object, so they start empty rather than null.
        /// </summary>
        public List<ConfigCheckerRuleResult> RuleResults = new List<ConfigCheckerRuleResult>();
        public List<ConfigCheckerBaselineComparisonResult> BaselineResults = new List<ConfigCheckerBaselineComparisonResult>();
    }

}
