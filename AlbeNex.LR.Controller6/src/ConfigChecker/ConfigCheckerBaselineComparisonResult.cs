/*
 * Compares one section/entry value between a baseline configuration and the LR configuration and
 * records the outcome as a config-checker result. The constructor stores both configurations and
 * the key, then runs Eval at once. Eval reads through BaselineValue and LRValue, whose getters
 * turn any lookup exception into null, so a failed read becomes an Error status with a formatted
 * message rather than an exception. Fix copies the baseline value into the LR configuration.
 */
using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller6.Properties;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    class ConfigCheckerBaselineComparisonResult : ConfigCheckerResult
    {
        public string Section; // rather than directly supplying an Entry to CfgBaseline
        public string Entry; // and CfgLR, we typically user other members to

        public ICfgGeneric CfgBaseline; // retrieve entries, to allow for uniform
        public ICfgGeneric CfgLR; // handling of indexing.

        public ConfigCheckerBaselineComparisonResult(ICfgGeneric cfgBaseline, ICfgGeneric cfgLR, string section, string entry) : base()
        {
            CfgBaseline = cfgBaseline;
            CfgLR = cfgLR;
            Section = section;
            Entry = entry;
            Eval();
        }

        public void Eval()
        {
            // Each value is read once; a lookup that threw has already been passed to
            // MError.Dismiss and arrives here as null.
            string baselineVal = BaselineValue, LRVal = LRValue;
            // Cleared so that running Eval again after a successful read drops the message from an
            // earlier failure.
            Error = null;
            if (baselineVal == null)
            {
                Passed = ConfigCheckerResult.PassedStatus.Error;
                Error = string.Format(Resources.ConfigChecker_ErrorRetrievingBaselineVal, CfgBaseline != null ? CfgBaseline.ConfigType.ToString() : "??", Section, Entry);
                return;
            }
            if (LRVal == null)
            {
                Passed = ConfigCheckerResult.PassedStatus.Error;
                Error = string.Format(Resources.ConfigChecker_ErrorRetrievingLRVal, CfgLR != null ? CfgBaseline.ConfigType.ToString() : "??", Section, Entry);
                return;
            }

            // Plain string equality, so "1.0" and "1" differ, as do values differing only in case
            // or spacing.
            if (baselineVal == LRVal)
            {
                Passed = ConfigCheckerResult.PassedStatus.Passed;
            }
            else
            {
                Passed = ConfigCheckerResult.PassedStatus.Failed;
            }
        }

        public string BaselineValue
        {
            get
            {
                string baselineVal;
                try
                {
                    baselineVal = CfgBaseline[Section, Entry];
                }
                catch (Exception ex)
                {
                    MError.Dismiss("baseline comparison error passed on to UI", ex);
                    return null;
                }
                return baselineVal;
            }
        }

        public string LRValue
        {
            get
            {
                string LRVal = null;
                try
                {
                    LRVal = CfgLR[Section, Entry];
                }
                catch (Exception ex)
                {
                    MError.Dismiss("baseline comparison error passed on to UI", ex);
                    return null;
                }
                return LRVal;
            }
        }

        internal override void Fix(out string message)
        {
            message = "";
            try
            {
                // On success the status becomes Updated rather than Passed, so a reverted entry
                // can be told apart from one that already matched; Eval is not rerun. On failure
                // Passed keeps its old value and the exception text goes into Error.
                CfgLR[Section, Entry] = CfgBaseline[Section, Entry];
                Passed = PassedStatus.Updated;
                message = string.Format(Resources.ConfigChecker_RevertedToBaseline, CfgBaseline.ConfigType.ToString(), Section, Entry, CfgBaseline[Section, Entry]);
            }
            catch (Exception ex)
            {
                Error = string.Format(Resources.ConfigChecker_UnableToRevertToBaseline, CfgLR != null ? CfgBaseline.ConfigType.ToString() : "??", Section, Entry, ex.Message);
                message = Error;
                return;
            }
        }
    }
}
