/*
 * Models the outcome of a single config check and how to repair it. Every result carries a status
 * and an error text, and Fix returns user-facing text through its out message. A rule result
 * passes the repair to its rule, but only while its status is Failed. A baseline comparison result
 * reads one section/entry pair from a baseline config and from an LR config, and grades it in Eval
 * as soon as it is built. Its Fix copies the baseline value over the LR value.
 */
using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller5;
using AlbeNex.LR.Controller5.Properties;
namespace AlbeNex.LR.Controller5.ConfigChecker
{
  abstract class ConfigCheckerResult
  {
    public enum PassedStatus
    {
      /// <summary>
      /// this configuration parameter caused an error of some sort, hopefully 
      /// the error message explains the problem
      /// </summary>
      Error = 0,
      Failed = 1,
      Passed = 2,
      Updated = 3,
    };

    /// <summary>
    /// Implementations put user-facing text into message, which may be left null, and a repair may
    /// change Passed.
    /// </summary>
    internal abstract void Fix(out string message);

    public string Error;

    private PassedStatus _passed;

    public PassedStatus Passed
    {
      get
      {
        return _passed;
      }
      set
      {
        _passed = value;
      }
    }
  }

  class ConfigCheckerRuleResult : ConfigCheckerResult
  {
    public ConfigCheckerRule Rule;

    internal override void Fix(out string message)
    {
      message = null;
      // Only Failed calls into the rule, and the status becomes whatever the rule's Fix returns.
      // Error, Passed and Updated only set a message saying why nothing was done. Any other value
      // leaves message null.
      switch (Passed)
      {
        default:
          return;
        case PassedStatus.Error:
          message = Resources.ConfigChecker_CannotFixRuleError;
          return;
        case PassedStatus.Failed:
          Passed = Rule.Fix(out message);
          break;
        case PassedStatus.Passed:
          message = Resources.ConfigChecker_RuleAlreadyPasses;
          return;
        case PassedStatus.Updated:
          message = Resources.ConfigChecker_RuleAlreadyFixed;
          return;
      }
    }
  }

  class ConfigCheckerBaselineComparisonResult : ConfigCheckerResult
  {
    public string Section;
    public string Entry;

    /// <summary>
    /// Returns null instead of throwing when the lookup fails, including when CfgBaseline is null.
    /// Eval treats that null as an Error status.
    /// </summary>
    public string BaselineValue
    {
      get
      {
        try
        {
          return CfgBaseline[Section, Entry];
        }
        catch (Exception e)
        {
          MError.Dismiss("baseline comparison error passed on to UI", e);
        }
        return null;
      }
    }

    public string LRValue
    {
      get
      {
        try
        {
          return CfgLR[Section, Entry];
        }
        catch (Exception e)
        {
          MError.Dismiss("baseline comparison error passed on to UI", e);
        }
        return null;
      }
    }

    public AlbeNex.LR.Core.ICfgGeneric CfgBaseline;
    public AlbeNex.LR.Core.ICfgGeneric CfgLR;

    public ConfigCheckerBaselineComparisonResult(AlbeNex.LR.Core.ICfgGeneric cfgBaseline, AlbeNex.LR.Core.ICfgGeneric cfgLR, string section, string entry)
    {
      CfgBaseline = cfgBaseline;
      CfgLR = cfgLR;
      Section = section;
      Entry = entry;
      // Grades the entry straight away, so Passed and Error hold meaningful values as soon as the
      // object exists.
      Eval();
    }

    /// <summary>
    /// Can be run again after either config changes. Error is cleared first so that an old message
    /// does not outlive a later pass.
    /// </summary>
    public void Eval()
    {
      string valueBaseline = BaselineValue;
      string valueLR = LRValue;

      Error = null;

      // A null from either getter means the value could not be read. The status becomes Error, and
      // the message names the config type, or "??" when that config object is null.
      if (valueBaseline == null)
      {
        Passed = PassedStatus.Error;
        Error = string.Format(Resources.ConfigChecker_ErrorRetrievingBaselineVal, ((CfgBaseline != null) ? CfgBaseline.ConfigType.ToString() : "??"), Section, Entry);
        return;
      }
      if (valueLR == null)
      {
        Passed = PassedStatus.Error;
        Error = string.Format(Resources.ConfigChecker_ErrorRetrievingLRVal, ((CfgLR != null) ? CfgLR.ConfigType.ToString() : "??"), Section, Entry);
        return;
      }

      // This is exact, case-sensitive string equality, so "1.0" against "1" counts as Failed.
      if (valueBaseline == valueLR)
        Passed = PassedStatus.Passed;
      else
        Passed = PassedStatus.Failed;
    }

    internal override void Fix(out string message)
    {
      message = "";
      try
      {
        // Reads the baseline again, so it copies the value as it is now. If the read or the write
        // throws, Passed keeps its old value and the error text goes into both Error and message.
        CfgLR[Section, Entry] = CfgBaseline[Section, Entry];
        Passed = PassedStatus.Updated;
        message = string.Format(Resources.ConfigChecker_RevertedToBaseline, CfgBaseline.ConfigType.ToString(), Section, Entry, CfgBaseline[Section, Entry]);
      }
      catch (Exception e)
      {
        Error = string.Format(Resources.ConfigChecker_UnableToRevertToBaseline, CfgLR == null ? "??" : CfgLR.ConfigType.ToString(), Section, Entry, e.Message);
        message = Error;
      }
    }
  }
}
