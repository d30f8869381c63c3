/*
 * Reads a text stream of config-checker rules, one comma-separated rule per line, into
 * ConfigCheckerRule objects. Parse goes through the stream line by line, skips blank lines and '#'
 * comments, and hands each field in turn to a Parse* helper that fills the rule or produces a
 * line-numbered error. The first bad field ends parsing and no rules are returned. An optional
 * list of config types keeps only the rules for those files. The helpers read _curLine for their
 * messages, so it is meaningful only during a Parse call.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Core;
using System.IO;
using AlbeNex.LR.Controller6.Properties;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    class ConfigCheckerRulesParser
    {
        /// <summary>
        /// One-based number of the line being read, reset by each Parse; blank and comment lines
        /// are counted too, so it matches the line numbers in the file.
        /// </summary>
        private int _curLine;

        public bool Parse(Stream s, out List<ConfigCheckerRule> rules, out string error)
        {
            return Parse(s, out rules, out error, null);
        }

        /// <summary>
        /// rules stays null on any failure; on success it holds every kept rule in file order and
        /// may be empty.
        /// </summary>
        public bool Parse(Stream s, out List<ConfigCheckerRule> rules, out string error, List<ConfigType> constrainingList)
        {
            List<ConfigCheckerRule> rulesList = new List<ConfigCheckerRule>();
            rules = null;
            error = null;
            _curLine = 0;

            try
            {
                StreamReader sr = new StreamReader(s);
                string thisLine;

                while ((thisLine = sr.ReadLine()) != null)
                {
                    _curLine++;
                    thisLine = thisLine.Trim();
                    if ((thisLine.Length == 0) || (thisLine[0] == '#'))
                    {
                        continue;
                    }
                    // The line is split on every comma. The fields in order are hardware, config
                    // ID, section, entry, an optional [index], operator, rule value, recommended
                    // value, severity and message, so nine pieces is the minimum without an index.
                    string[] pieces = thisLine.Split(new char[] { ',' });
                    if (pieces.Length < 9)
                    {
                        error = String.Format(Resources.InvalidConfigRuleFormatNotEnoughFields, _curLine);
                        return false;
                    }
                    ConfigCheckerRule thisRule = new ConfigCheckerRule();
                    
                    int index = 0;
                    if (!ParseHardware(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }
                    if (!ParseConfigID(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }
                    if (!ParseSectionName(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }
                    if (!ParseEntryName(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }

                    // The next rule element (Index) is optional, so we 
                    // need to increment or decrement the iterator index 
                    // if we parse or don't parse a ParseIndex entry from 
                    // the string.
                    
                    if (!ParseIndex(pieces, index++, thisRule, out error))
                    {
                        // Undoes the advance so the operator is read from the slot the absent
                        // index would have used; a rule with an index therefore needs ten pieces.
                        index--;
                    }

                    if (!ParseOperator(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }
                    if (!ParseRuleValue(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }
                    if (!ParseRecommendedValue(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }
                    if (!ParseSeverity(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }
                    if (!ParseMessage(pieces, index++, thisRule, out error))
                    {
                        return false;
                    }
                    // With no constraining list every rule is kept; otherwise rules for other
                    // config files are dropped silently rather than reported as errors.
                    if (constrainingList == null) // Don't filter, include all rules from file.
                    {
                        rulesList.Add(thisRule);
                    }
                    else if (constrainingList.Contains(thisRule.ConfigFile))
                    {
                        rulesList.Add(thisRule);
                    }
                }

            }
            catch (Exception e)
            {
                // An exception from reading the stream also ends parsing, with its message as the
                // error and rules left null.
                error = e.Message;
                MError.Dismiss("Config checker file parsing error", e);
                return false;
            }

            rules = rulesList;
            return true;
        }

        private bool ParseHardware(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            // Names separated by '|' are upper-cased, parsed as flags and OR-ed into a mask that
            // starts from None.
            string[] hardwareEntries = pieces[index].Split(new char[] { '|' });
            rule.Hardware = ConfigCheckerRule.RuleHardwareMask.None;
            foreach (string hardwareEntry in hardwareEntries)
            {
                ConfigCheckerRule.RuleHardwareMask newRtEntry;
                try
                {
                    newRtEntry = (ConfigCheckerRule.RuleHardwareMask)Enum.Parse(typeof(ConfigCheckerRule.RuleHardwareMask), hardwareEntry.ToUpper());
                }
                catch (Exception)
                {
                    error = String.Format(Resources.InvalidConfigRuleEntryHardware, _curLine, hardwareEntry);
                    return false;
                }
                rule.Hardware |= newRtEntry;
            }
            return true;
        }

        private bool ParseConfigID(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            try
            {
                // Upper-casing makes the file's spelling case-insensitive, but Enum.Parse is
                // case-sensitive, so only enum names written in upper case can match.
                rule.ConfigFile = (ConfigType)Enum.Parse(typeof(ConfigType), pieces[index].ToUpper());
            }
            catch (Exception)
            {
                error = String.Format(Resources.InvalidConfigRuleEntryConfigID, _curLine, pieces[index]);
                return false;
            }
            return true;
        }

        private bool ParseSectionName(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            // Kept untrimmed, unlike the entry name, so a space after the comma becomes part of
            // the section name.
            rule.SectionName = pieces[index];
            return true;
        }

        private bool ParseEntryName(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            // An entry made only of spaces trims to empty and is rejected as an error.
            string entryName = pieces[index].Trim();
            if (entryName.Length == 0)
            {
                error = String.Format(Resources.InvalidConfigRuleEntryNameEmpty, _curLine);
                return false;
            }
            rule.EntryName = entryName;
            return true;
        }


        private bool ParseIndex(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;

            // An empty field, or one not starting with '[', means no index was given. Returning
            // false here is not an error, and Parse treats it as absence; "[3]" gives 3.
            string indexStr = pieces[index].Trim();
            if (indexStr.Length == 0)
            {
                return false;
            }

            if (indexStr.StartsWith("["))
            {
                indexStr = indexStr.Replace("[", "");
                indexStr = indexStr.Replace("]", "");
                // If TryParse fails it leaves 0 in rule.Index, and the caller then reads this same
                // field as the operator.
                return Int32.TryParse(indexStr, out rule.Index);
            }

            return false;
        }

        private bool ParseOperator(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            string val = pieces[index].Trim();
            // The trimmed text must match exactly, including case for the braced bit forms. "="
            // and "==" both mean Equal, and "<>", "!=" and "< >" all mean NotEqual.
            switch(val)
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
                case "==":
                case "=":
                    rule.Operator = ConfigCheckerRule.RuleOperator.Equal;
                    break;
                case "<>":
                case "!=":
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
                    error = String.Format(Resources.InvalidConfigRuleEntryOperator, _curLine, pieces[index]);
                    return false;
            }
            return true;
        }

        private bool ParseRuleValue(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            // Kept as raw, untrimmed text; no numeric check is made while parsing.
            rule.RuleValue = pieces[index];
            return true;
        }

        private bool ParseRecommendedValue(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            rule.RecommendedValue = pieces[index];
            return true;
        }

        private bool ParseSeverity(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            try
            {
                // Unlike the hardware and config fields, the severity is not upper-cased, so its
                // case must match an enum name exactly.
                rule.Severity = (ConfigCheckerRule.RuleSeverity)Enum.Parse(typeof(ConfigCheckerRule.RuleSeverity), pieces[index]);
            }
            catch (Exception)
            {
                error = String.Format(Resources.InvalidConfigRuleEntryConfigID, _curLine, pieces[index]);
                return false;
            }
            return true;
        }

        private bool ParseMessage(string[] pieces, int index, ConfigCheckerRule rule, out string error)
        {
            error = null;
            rule.Message = "";
            // Rejoins every remaining piece with commas, so a message may itself contain commas:
            // "Speed too low, check axis" is split in two and comes back whole. If no pieces
            // remain, the message is empty.
            for (int i = index; i < pieces.Length; i++)
            {
                if (i > index)
                {
                    rule.Message += ",";
                }
                rule.Message += pieces[i];
                
            }
            return true;
        }


    }
}
