/*
 * Reads config-check rules from a stream of comma-separated text, one rule per line, and turns
 * them into ConfigCheckerRule objects. Parse walks the lines and skips blank lines and # comments.
 * It hands the split fields to one helper per column in a fixed order; each helper fills part of
 * the rule or reports an error tagged with the line number kept in _curLine. The first bad line
 * stops parsing, and Parse returns false with the error and a null list. On success it returns
 * true and the list, which is empty when the stream holds no rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller5;
using AlbeNex.LR.Controller5.Properties;

namespace AlbeNex.LR.Controller5.ConfigChecker
{
  class ConfigCheckerRulesParser
  {
    /// <summary>
    /// 1 based
    /// </summary>
    private int _curLine;

    /// <summary>This function parses a configuration rules stream, generating a List of rules objects OR an error string.
    /// 
    /// Do not return null lists -- always return either a valid instance of an IList (populated with at least 0 rules) or NULL and an error.
    /// 
    /// This function takes in a stream object instead of a file stream in order to make it easier to vary the origin of the configuration
    /// rules at some time in the future, like, if we decided that instead of a .csv file as the sole/primary rules input we wanted to use
    /// a specialized .xml format, we could still control file quality and formatting issues without replacing the entire rules parser. To implement
    /// you'd have to override this function inside some rules parser derived class with a version that supports XML, etc
    /// </summary>
    public bool Parse(Stream s, out List<ConfigCheckerRule> rules, out string error)
    {
      // Rules are gathered here and handed to the out parameter only at the end, so a failure
      // leaves rules null instead of half filled.
      List<ConfigCheckerRule> rulesTmp = new List<ConfigCheckerRule>();
      rules = null;
      error = null;
      // Reset on each call so that a reused parser numbers lines from 1 again. The count includes
      // blank and comment lines, so error messages point at the physical line in the file.
      _curLine = 0;
      try
      {
        StreamReader reader = new StreamReader(s);
        string line = null;
        while ((line = reader.ReadLine()) != null)
        {
          _curLine++;

          line = line.Trim();

          // The line is already trimmed, so this skips lines whose first non-space character is #.
          // The Length test also keeps line[0] from reading past an empty string.
          if (line.Length == 0 || line[0] == '#') // remove comment
            continue;
          // The split is literal, with no quoting or escaping. Fields keep any inner surrounding
          // spaces unless their own helper trims them.
          string[] pieces = line.Split(new char[] { ',' });

          // Nine is the column count without the optional index: hardware, config, section, entry,
          // operator, rule value, recommended value, severity and message.
          if (pieces.Length < 9)
          {
            error = string.Format(Resources.InvalidConfigRuleFormatNotEnoughFields, _curLine);
            return false;
          }

          ConfigCheckerRule rule = new ConfigCheckerRule();

          // nPiece moves on after each field so that the next helper reads the next column. Every
          // step except the index returns at once with the error it set.
          int nPiece = 0;
          if (!ParseHardware(pieces, nPiece++, rule, out error))
            return false;

          if (!ParseConfigID(pieces, nPiece++, rule, out error))
            return false;
          if (!ParseSectionName(pieces, nPiece++, rule, out error))
            return false;
          if (!ParseEntryName(pieces, nPiece++, rule, out error))
            return false;
          // The index is optional. When this column is empty or not a bracketed number, nPiece
          // steps back so the same piece is read as the operator. A 9-field line that does contain
          // an index has no column left for the message, so the message comes out empty.
          if (!ParseIndex(pieces, nPiece++, rule, out error))
            nPiece--;

          if (!ParseOperator(pieces, nPiece++, rule, out error))
            return false;

          if (!ParseRuleValue(pieces, nPiece++, rule, out error))
            return false;

          if (!ParseRecommendedValue(pieces, nPiece++, rule, out error))
            return false;

          if (!ParseSeverity(pieces, nPiece++, rule, out error))
            return false;

          if (!ParseMessage(pieces, nPiece++, rule, out error))
            return false;

          rulesTmp.Add(rule);
        }
      }
      catch (Exception e)
      {
        // Any exception, such as one from reading the stream, ends parsing with its message as the
        // error, and rules stays null.
        error = e.Message;
        MError.Dismiss("Config checker file parsing error", e);
        return false;
      }

      rules = rulesTmp;

      return true;
    }

    /// <summary>
    /// The field is a |-separated list of names. Each name is upper-cased, parsed as a
    /// RuleHardwareMask and OR-ed into rule.Hardware, starting from None; for example "a|b" yields
    /// the union of A and B. The first unknown name fails the whole line.
    /// </summary>
    private bool ParseHardware(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      string s = pieces[index];
      string[] hds = s.Split(new char[] { '|' });
      rule.Hardware = ConfigCheckerRule.RuleHardwareMask.None;
      foreach (string h in hds)
      {
        try
        {
          ConfigCheckerRule.RuleHardwareMask cfg = (ConfigCheckerRule.RuleHardwareMask)Enum.Parse(typeof(ConfigCheckerRule.RuleHardwareMask), h.ToUpper());
          rule.Hardware = rule.Hardware | cfg;
        }
        catch (Exception)
        {
          error = string.Format(Resources.InvalidConfigRuleEntryHardware, _curLine, h);
          return false;
        }
      }
      return true;
    }

    private bool ParseConfigID(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      try
      {
        // Upper-cased before parsing, unlike the severity column.
        rule.ConfigFile = (AlbeNex.LR.Core.ConfigType)Enum.Parse(typeof(AlbeNex.LR.Core.ConfigType), pieces[index].ToUpper());
      }
      catch (Exception)
      {
        error = string.Format(Resources.InvalidConfigRuleEntryConfigID, _curLine, pieces[index]);
        return false;
      }
      return true;
    }

    private bool ParseSectionName(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      // Stored untrimmed, and may be empty.
      rule.SectionName = pieces[index];
      return true;
    }

    private bool ParseEntryName(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      // Trimmed, and unlike the section name it must not be empty.
      string tmp = pieces[index].Trim();
      if (tmp.Length == 0)
      {
        error = string.Format(Resources.InvalidConfigRuleEntryNameEmpty, _curLine);
        return false;
      }
      rule.EntryName = tmp;
      return true;
    }

    private bool ParseIndex(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      // Accepts text starting with "[", with every bracket removed, so "[3]" gives 3. An empty or
      // unbracketed column returns false with no error, which lets the caller treat it as absent.
      // A bracketed non-number such as "[x]" also returns false, after TryParse has set rule.Index
      // to 0.
      string tmp = pieces[index].Trim();
      if (tmp.Length == 0)
        return false;
      if (tmp.StartsWith("["))
      {
        tmp = tmp.Replace("[", "");
        tmp = tmp.Replace("]", "");
        return int.TryParse(tmp, out rule.Index);
      }
      return false;
    }

    private bool ParseOperator(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      string tmp = pieces[index].Trim();
      // Matches the trimmed text exactly, so the brace keywords are case-sensitive. "=" and "=="
      // give the same operator, as do "!=", "<>" and "< >".
      switch (tmp)
      {
        case "<":
          rule.Operator = ConfigCheckerRule.RuleOperator.LessThan;
          break;
        case ">":
          rule.Operator = ConfigCheckerRule.RuleOperator.GreaterThan;
          break;
        case "<=":
          rule.Operator = ConfigCheckerRule.RuleOperator.LessThanEqual;
          break;
        case ">=":
          rule.Operator = ConfigCheckerRule.RuleOperator.GreaterThanEqual;
          break;
        case "=":
        case "==":
          rule.Operator = ConfigCheckerRule.RuleOperator.Equal;
          break;
        case "!=":
        case "<>":
        case "< >":
          rule.Operator = ConfigCheckerRule.RuleOperator.NotEqual;
          break;
        case "{BitSet}":
          rule.Operator = ConfigCheckerRule.RuleOperator.BitSet;
          break;
        case "{BitClear}":
          rule.Operator = ConfigCheckerRule.RuleOperator.BitClear;
          break;
        default:
          error = string.Format(Resources.InvalidConfigRuleEntryOperator, _curLine, pieces[index]);
          return false;
      }
      return true;
    }

    private bool ParseRuleValue(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      // Kept exactly as written, including any surrounding spaces.
      rule.RuleValue = pieces[index];
      return true;
    }

    private bool ParseRecommendedValue(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      // Stored as written, with no check on the value.
      rule.RecommendedValue = pieces[index];
      return true;
    }

    private bool ParseSeverity(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      try
      {
        // Not upper-cased, unlike the hardware and config columns, so the text must match a
        // RuleSeverity name in case.
        rule.Severity = (ConfigCheckerRule.RuleSeverity)Enum.Parse(typeof(ConfigCheckerRule.RuleSeverity), pieces[index]);
      }
      catch (Exception)
      {
        error = string.Format(Resources.InvalidConfigRuleEntryConfigID, _curLine, pieces[index]);
        return false;
      }
      return true;
    }

    private bool ParseMessage(string[] pieces, int index, ConfigCheckerRule rule, out string error)
    {
      error = null;
      rule.Message = "";
      // Every remaining piece is joined with no separator, so commas inside the message are lost.
      // For example, the pieces "Too low" and " raise it" become "Too low raise it". With no
      // pieces left, the message is empty.
      for (int n = index; n < pieces.Length; n++)
      {
        rule.Message += pieces[n];
      }
      return true;
    }
  }
}
