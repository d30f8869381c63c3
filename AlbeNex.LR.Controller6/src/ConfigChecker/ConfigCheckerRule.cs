using System;
using System.Linq;
using System.Text;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using System.Globalization;
#if CONTROLLER6
using AlbeNex.LR.Core6;
using AlbeNex.LR.Comm6;

namespace AlbeNex.LR.Controller6.ConfigChecker
#else
using AlbeNex.LR.Core5;
using AlbeNex.LR.Comm5;

namespace AlbeNex.LR.Controller5.ConfigChecker
#endif
{
	/// <summary>
	/// One check of a single config entry against RuleValue. The operator names the condition that
	/// fails, so Passed means the entry does not meet it. Fix writes the recommended value, or a
	/// value computed from a placeholder token, back into the cached config.
	/// </summary>
	internal class ConfigCheckerRule
	{
		/// <summary>
		/// Each model has its own bit, and the group values are unions, so a rule can target a
		/// whole family. For example, MV300 matches any of four models.
		/// </summary>
		[Flags]
		public enum RuleHardwareMask
		{
			None = 0,
			MV224 = 1,
			MV260 = 2,
			MV330 = 4,
			MV350 = 8,
			MV331 = 16,
			MV351 = 32,
			MV430 = 64,
			MV450 = 128,

			MV200 = MV224 | MV260,
			MV300 = MV330 | MV350 | MV331 | MV351,
			MV300_G3 = MV330 | MV331,
			MV300_G3MP = MV350 | MV351,
			MV400 = MV430 | MV450,
		}

		public enum RuleOperator
		{
			LessThan = 0,
			GreaterThan = 1,
			LessThanEqual = 2,
			GreaterThanEqual = 3,
			Equal = 4,
			NotEqual = 5,
			BitSet = 6,
			BitClear = 7
		}

		public enum RuleSeverity
		{
			Warn = 0
		}

		public RuleHardwareMask Hardware;
		public ConfigType ConfigFile;
		public string SectionName;
		public string EntryName;
		public int Index;
		public RuleOperator Operator;
		public string RuleValue;
		public string RecommendedValue;
        public RuleSeverity Severity;
        public string Message;
		private ICfgGenericInternal _cfg;

        public ConfigCheckerRule()
        {
            // Rules apply to these three models unless Hardware is set otherwise.
            this.Hardware = RuleHardwareMask.MV330 | RuleHardwareMask.MV430 | RuleHardwareMask.MV450;
			this.ConfigFile = (ConfigType)(-1);
			this.SectionName = null;
			this.EntryName = null;
			this.Index = -1;
			this.Operator = RuleOperator.Equal;
			this.RuleValue = null;
			this.RecommendedValue = null;
            this.Severity = RuleSeverity.Warn;
            this.Message = null;
        }

		public bool IsHardwareMatch(ScannerType scanner)
		{
			RuleHardwareMask scannerMask = RuleHardwareMask.None;
            switch (scanner)
            {
                case (ScannerType.MV224):
                    scannerMask = RuleHardwareMask.MV224;
                    break;
                case (ScannerType.MV260):
                    scannerMask = RuleHardwareMask.MV260;
                    break;
                case (ScannerType.MV330_G3):
                    scannerMask = RuleHardwareMask.MV330;
                    break;
                case (ScannerType.MV350_G3MP):
                    scannerMask = RuleHardwareMask.MV350;
                    break;
                case (ScannerType.MV331_G3):
                    scannerMask = RuleHardwareMask.MV331;
                    break;
                case (ScannerType.MV351_G3MP):
                    scannerMask = RuleHardwareMask.MV351;
                    break;
                case (ScannerType.MV430_G4):
                    scannerMask = RuleHardwareMask.MV430;
                    break;
                case (ScannerType.MV450_G4MP):
                    scannerMask = RuleHardwareMask.MV450;
                    break;
            }

			// Scanner types not listed above keep None and never match any rule.
			return (Hardware & scannerMask) != RuleHardwareMask.None;
		}

		public string CurrentValue
		{
			get
			{
                if (_cfg != null)
				{
					return _cfg[SectionName, EntryName];
				}
				return "<??>";
			}
		}

		public string CurrentValueUserUnits(DisplayFormat df)
		{
			return ValueUserUnits(CurrentValue, SectionName, EntryName, df);
		}

		/// <summary>
		/// Builds the failing condition in user units, for example "&lt;= 5" or "BitSet(0x04)".
		/// </summary>
		public string FailIfDescription(DisplayFormat df)
		{
			StringBuilder fidr = new StringBuilder();
			switch (this.Operator)
			{
				case RuleOperator.LessThan:
					fidr.Append("< ");
					break;
				case RuleOperator.GreaterThan:
					fidr.Append("> ");
					break;
				case RuleOperator.LessThanEqual:
					fidr.Append("<= ");
					break;
				case RuleOperator.GreaterThanEqual:
					fidr.Append(">= ");
					break;
				case RuleOperator.Equal:
					fidr.Append("== ");
					break;
				case RuleOperator.NotEqual:
					fidr.Append("!= ");
					break;
                case RuleOperator.BitSet:
                    fidr.Append("BitSet(");
                    break;
                case RuleOperator.BitClear:
                    fidr.Append("BitClear(");
                    break;
			}
			fidr.Append(RuleValueUserUnits(df));

			switch (this.Operator)
			{
				case RuleOperator.BitSet:
				case RuleOperator.BitClear:
					fidr.Append(")");
					break;
			}

			return fidr.ToString();
		}

		private string RuleValueUserUnits(DisplayFormat df)
		{
			return ValueUserUnits(RuleValue, SectionName, EntryName, df);
		}

		private string ValueUserUnits(string val, string sectionName, string entryName, DisplayFormat df)
		{
			string ret = val;

            // If this started as a number, try to convert it
            double displayValue;
            if (_cfg != null)
            {
                // Only double entries are converted. Any other type, or a value that does not
                // parse with the invariant culture, is returned as given, and without _cfg nothing
                // is converted.
                if (_cfg.GetEntryType(sectionName, entryName) == typeof(double))
                {
                    if (double.TryParse(val, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out displayValue))
                    {
                        ConfigValueType vt;
                        var cfgDbType = _cfg.GetEntryDoubleType(sectionName, entryName, out vt);
                        // Number has no unit and keeps the raw text.
                        switch (cfgDbType)
                        {
                            case CfgEntryDoubleType.Number:
                                break;
                            case CfgEntryDoubleType.LinearDistance:
                                if (vt == ConfigValueType.tEnglish)
                                {
                                    // tEnglish values are multiplied by 25.4/1000 before
                                    // conversion, which takes inches to metres. For example, 2
                                    // becomes 0.0508.
                                    displayValue = df.LinearUnitsToUserUnits(displayValue * 25.4 / 1000);
                                }
                                else
                                {
                                    displayValue = df.LinearUnitsToUserUnits(displayValue);
                                }
                                ret = string.Format("{0} {1}", df.FormatLinearToString(displayValue), df.LinearUnitsSuffix);
                                break;
                            case CfgEntryDoubleType.AngularDistance:
                                if (vt == ConfigValueType.tRadians)
                                {
                                    // Under tRadians the stored number is multiplied by π/180
                                    // before conversion. For example, 180 becomes 3.14159.
                                    displayValue = df.AngularUnitsToUserUnits(displayValue * System.Math.PI / 180.0);
                                }
                                else
                                {
                                    displayValue = df.AngularUnitsToUserUnits(displayValue);
                                }
                                ret = string.Format("{0} {1}", df.FormatAngleToString(displayValue), df.AngularUnitsSuffix);
                                break;
                            case CfgEntryDoubleType.NumberPerDistance:
                                if (vt == ConfigValueType.tEnglish)
                                {
                                    // The count per distance is divided by the user-unit linear
                                    // factor, and tEnglish also folds in 25.4/1000. For example, a
                                    // value of 10 with factor 1000 gives 10 / (1000 × 0.0254) =
                                    // 0.3937.
                                    displayValue /= df.LinearConversionToUserUnits * 25.4 / 1000;
                                }
                                else
                                {
                                    displayValue /= df.LinearConversionToUserUnits;
                                }
                                ret = string.Format("{0} per {1}", df.FormatLinearToString(displayValue), df.LinearUnitsSuffix);
                                break;
                        }
                    }
                }
            }

			return ret;
		}

		public string RecommendedValueUserUnits(string sectionName, string entryName, DisplayFormat df)
		{
			return ValueUserUnits(RecommendedValue, sectionName, entryName, df);
		}

		public string RecommendedValueDescription(ConfigCheckerResult.PassedStatus passed)
		{
			return RecommendedValueDescriptionHelper(RecommendedValue, passed);
		}

		public string RecommendedValueDescriptionUserUnits(ConfigCheckerResult.PassedStatus passed, DisplayFormat df)
		{
			return RecommendedValueDescriptionHelper(RecommendedValueUserUnits(SectionName, EntryName, df), passed);
		}

        // Perform {fix} actions
        private string RecommendedValueDescriptionHelper(string sVal, ConfigCheckerResult.PassedStatus passed)
        {
            string ret = sVal;

            // {R2D} is a placeholder. A passing entry is shown as it is; a failing one is shown as
            // its current value converted from radians to degrees, so 3.14159265 becomes about
            // 180. The result uses ToString without a culture, so the decimal separator follows
            // the current culture. If the current value does not parse, the token text itself is
            // returned.
            if (ret.ToUpper() == "{R2D}")
            {
                if (passed == ConfigCheckerResult.PassedStatus.Passed)
                {
                    ret = CurrentValue;
                }
                else
                {
                    double origValue;
                    if (double.TryParse(CurrentValue, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out origValue))
                    {
                        origValue = origValue * (180.0 / System.Math.PI);
                        ret = origValue.ToString();
                    }
                }
            }
            else if (ret.ToUpper() == "{CLEARBIT}" || ret.ToUpper() == "{SETBIT}")
            {
                int origValue;
                bool parsed = false;

                // HexNumber rejects a "0x" prefix, so the prefix is stripped first. Values without
                // it are read as decimal.
                if (CurrentValue.ToUpper().StartsWith("0X"))
                {
                    parsed = int.TryParse(CurrentValue.Substring(2), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out origValue);
                }
                else
                {
                    parsed = int.TryParse(CurrentValue, out origValue);
                }

                // If either value fails to parse, the token text is returned unchanged.
                if (parsed)
                {
                    parsed = false;

                    int ruleValue;
                    if (RuleValue.ToUpper().StartsWith("0X"))
                    {
                        parsed = int.TryParse(RuleValue.Substring(2), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ruleValue);
                    }
                    else
                    {
                        parsed = int.TryParse(RuleValue, out ruleValue);
                    }

                    if (parsed)
                    {
                        // Example: current 0x10 and RuleValue 0x03 give 0x00000013 for {SETBIT}
                        // and 0x00000010 for {CLEARBIT}.
                        int modifiedValue = ret.ToUpper() == "{CLEARBIT}" ? origValue & ~ruleValue : origValue | ruleValue;
                        ret = "0x" + modifiedValue.ToString("X8");
                    }
                }
            }

            return ret;
        }

		public string MessageUserUnits(DisplayFormat df)
		{
			string ret = Message;
			// Text between a tag pair is converted using this rule's own entry type and replaces
			// the tags as well. The tag name only marks the span; it does not choose angular or
			// linear conversion.
			string[] fTokens = new string[] {"<angle>", "<linear>"};
			string[] rTokens = new string[] {"</angle>", "</linear>"};

			int si = 0, ei = 0;

			for (int idx = 0; idx < fTokens.Length; ++idx)
			{
				si = ret.IndexOf(fTokens[idx]);

				while (si > 0)
				{
					int startPos = (si + fTokens[idx].Length);
					ei = ret.IndexOf(rTokens[idx], startPos);

					if (ei > si)
					{
						string val = ret.Substring(startPos, ei - startPos);
						val = ValueUserUnits(val, SectionName, EntryName, df);

                        string front = ret.Substring(0, si);
                        string back = ret.Substring(ei + rTokens[idx].Length);

                        ret = front + val + back;
					}
					else
					{
						break;
					}

					// The search restarts from the beginning after each replacement. An opening
					// tag without a matching closing tag stops the loop for that tag.
					si = ret.IndexOf(fTokens[idx]);
				}
			}
			return ret;
		}

		internal bool Check(ConfigCheckerContext context, out ConfigCheckerRuleResult result)
		{
			result = new ConfigCheckerRuleResult();
			result.Rule = this;

			try
			{
                if (!context.LRConfigs.ContainsKey(this.ConfigFile))
                {
					result.Error = string.Format(Properties.Resources.ConfigChecker_ErrorNecessaryConfigFileNotPresent, this.ConfigFile);
					return false;
				}

                ICfgGeneric cfg = context.LRConfigs[this.ConfigFile];
                // The config is cached on the rule. Recheck, CurrentValue, the unit conversions
                // and Fix all read this field, so Check must run before them. Until it does,
                // CurrentValue shows "<??>".
                _cfg = cfg as ICfgGenericInternal;
			}
			catch (Exception ex)
			{
				MError.Dismiss("Exception ocurred during config file rule check", ex);
				result.Error = ex.Message;
			}

			return this.Recheck(result);
		}

		internal bool Recheck(ConfigCheckerRuleResult result)
		{
			try
			{
				// Passed starts as Error, so every return below that does not reach a RuleCheck
				// method reports Error.
				result.Error = null;
				result.Passed = ConfigCheckerResult.PassedStatus.Error;

                string val = _cfg[this.SectionName, this.EntryName];
				if (val == null)
				{
					result.Error = Properties.Resources.ConfigCheckerError_UnknownEntry;
					return false;
				}

                Type entryType = _cfg.GetEntryType(this.SectionName, this.EntryName);
				if (entryType == null)
				{
					result.Error = string.Format(Properties.Resources.ConfigCheckerError_UnknownEntry, this.ConfigFile, this.SectionName, this.EntryName);
						return false;
				}

				// convert GetEntryType its proper type
				if ((entryType == typeof(int)) ||
					(entryType == typeof(uint)) ||
					(entryType == typeof(short)) ||
					(entryType == typeof(ushort)) ||
					(entryType == typeof(long)) ||
					(entryType == typeof(ulong)))
				{
					// An empty entry counts as Failed rather than Error. The fix methods treat an
					// empty entry as zero.
					if (val == null || val.Length == 0)
					{
						result.Passed = ConfigCheckerResult.PassedStatus.Failed;
						return false;
					}

					// long and ulong entries are still parsed as Int32, so values outside its
					// range are reported as not integer.
					int intVal;

					// could not parse int value
					if (!int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out intVal))
					{
						result.Error = string.Format(Properties.Resources.ConfigCheckerError_EntryNotInteger, this.ConfigFile, this.SectionName, this.EntryName);
						return false;
					}

					return RuleCheckInt(intVal, result);
				}
				else if ((entryType == typeof(double)) ||
							(entryType == typeof(float)))
				{
					if (val == null || val.Length == 0)
					{
						result.Passed = ConfigCheckerResult.PassedStatus.Failed;
						return false;
					}

					double dblVal;

					// could not parse double value
					if (!double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out dblVal))
					{
						result.Error = string.Format(Properties.Resources.ConfigCheckerError_EntryNotFloat, this.ConfigFile, this.SectionName, this.EntryName);
						return false;
					}

					return RuleCheckDouble(dblVal, result);
				}
				else if (entryType == typeof(string))
				{
					return RuleCheckString(val, result);
				}
				else if (entryType == typeof(bool))
				{
					if (val == null || val.Length == 0)
					{
						result.Passed = ConfigCheckerResult.PassedStatus.Failed;
						return false;
					}

					bool boolVal;

					// could not parse bool value
					if (!bool.TryParse(val, out boolVal))
					{
						result.Error = string.Format(Properties.Resources.ConfigCheckerError_EntryNotBoolean, this.ConfigFile, this.SectionName, this.EntryName);
						return false;
					}
					return RuleCheckBool(boolVal, result);
				}
				result.Error = string.Format(Properties.Resources.ConfigCheckerError_UnknownEntryType, this.ConfigFile, this.SectionName, this.EntryName, entryType.ToString());
			}
			catch (Exception ex)
			{
				MError.Dismiss("Exception ocurred during config file rule check", ex);
				result.Error = ex.Message;
			}

			return false;
		}

		private bool RuleCheckInt(int i, ConfigCheckerRuleResult result)
		{
			int val;

			// could not parse rule value
            if (!int.TryParse(this.RuleValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out val))
			{
				result.Error = string.Format(Properties.Resources.ConfigCheckerError_RuleValueNotInteger, this.RuleValue);
				return false;
			}

			bool passed = false;

			// Each case inverts its operator. With LessThan and rule 10, entry 5 fails and entry
			// 10 passes.
			switch (this.Operator)
			{
				case RuleOperator.BitClear:
					// BitClear fails only when none of RuleValue's bits are set. Rule 4 with entry
					// 6 gives 6 & 4 = 4 and passes; with entry 2 it gives 0 and fails.
					passed = (i & val) != 0;
					break;
				// BitSet fails only when every bit of RuleValue is set. Rule 0x05 with entry 0x0D
				// fails; with entry 0x09 it passes, because 0x09 & 0x05 = 0x01.
				case RuleOperator.BitSet:
					passed = !((i & val) == val);	// check if bit(s) are all set
					break;
				case RuleOperator.Equal:
					passed = (i != val);
					break;
				case RuleOperator.GreaterThan:
					passed = (i <= val);
					break;
				case RuleOperator.GreaterThanEqual:
					passed = (i < val);
					break;
				case RuleOperator.LessThan:
					passed = (i >= val);
					break;
				case RuleOperator.LessThanEqual:
					passed = (i > val);
					break;
				case RuleOperator.NotEqual:
					passed = (i == val);
					break;
			}

			result.Passed = passed ? ConfigCheckerResult.PassedStatus.Passed : ConfigCheckerResult.PassedStatus.Failed;

			return passed;
		}

		private bool RuleCheckDouble(double d, ConfigCheckerRuleResult result)
		{
			double val;

			// could not parse rule value
			if (!double.TryParse(this.RuleValue, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
			{
				result.Error = string.Format(Properties.Resources.ConfigCheckerError_RuleValueNotFloat, this.RuleValue);
				return false;
			}

			bool? passed = false;

			switch (this.Operator)
			{
				case RuleOperator.BitClear:
				case RuleOperator.BitSet:
					result.Error = string.Format(Properties.Resources.ConfigCheckerError_BitwiseOperationsNotAllowedOnFloats, this.RuleValue);
					break;
				case RuleOperator.Equal:
					// Equality uses an absolute tolerance of 1e-10, so 0.30000000001 and 0.3 count
					// as equal. The tolerance does not scale with the size of the values.
					passed = !(System.Math.Abs(d - val) <= 0.0000000001);
					break;
				case RuleOperator.GreaterThan:
					passed = !(d > val);
					break;
				case RuleOperator.GreaterThanEqual:
					passed = !(d >= val);
					break;
				case RuleOperator.LessThan:
					passed = !(d < val);
					break;
				case RuleOperator.LessThanEqual:
					passed = !(d <= val);
					break;
				case RuleOperator.NotEqual:
					passed = !(System.Math.Abs(d - val) > 0.0000000001);
					break;
			}

			if (passed == null)
			{
				result.Passed = ConfigCheckerResult.PassedStatus.Error;
			}
			else
			{
				if (passed == true)
				{
					result.Passed = ConfigCheckerResult.PassedStatus.Passed;
				}
				else
				{
					result.Passed = ConfigCheckerResult.PassedStatus.Failed;
				}
			}
			return (passed == true);
		}

		private bool RuleCheckString(string s, ConfigCheckerRuleResult result)
		{
			bool? passed = null;

			if (this.Index >= 0)
			{
				// Index selects one comma-separated element; an Index of -1, the default, compares
				// the whole text. An element containing '.' is compared as a double, otherwise as
				// an int. If the element does not parse, Passed stays at the Error set in Recheck
				// and no message is given.
				string[] vals = s.Split(new Char[] { ',' });

				if ((this.Index) > vals.Length - 1)
				{
					result.Error = string.Format(Properties.Resources.ConfigCheckerError_IndexOutOfBounds, this.Index);
					return false;
				}


				if (vals[this.Index].Trim().Contains("."))
				{
					double dblVal;
					if (!double.TryParse(vals[this.Index].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dblVal))
					{
						return false;
					}
                    return RuleCheckDouble(dblVal, result);
				}
				else
				{
					int intVal;
					if (!int.TryParse(vals[this.Index].Trim(), out intVal))
					{
						return false;
					}
                    return RuleCheckInt(intVal, result);
				}
			}
			else
			{
				switch (this.Operator)
				{
					case RuleOperator.BitClear:
					case RuleOperator.BitSet:
						{
							int stringVal;
							// Bitwise checks on strings need both the entry and RuleValue to start
							// with "0x"; otherwise an Error is reported.
							if (s.Substring(0, 2).ToLower() == "0x" && int.TryParse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out stringVal))
							{
								int ruleValue;
								if (this.RuleValue.Substring(0, 2).ToLower() == "0x" && int.TryParse(this.RuleValue.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ruleValue))
								{
									if (this.Operator == RuleOperator.BitClear)
									{
										passed = (stringVal & ruleValue) != 0;
									}
									else if (this.Operator == RuleOperator.BitSet)
									{
										passed = !((stringVal & ruleValue) == ruleValue);	// check if bit(s) are all set
									}
								}
								else
								{
									result.Error = string.Format(Properties.Resources.ConfigCheckerError_RuleValueNotHexNumber, this.RuleValue);
								}
							}
							else
							{
								result.Error = string.Format(Properties.Resources.ConfigCheckerError_OperationsNotAllowedOnStrings, this.RuleValue);
							}
						}
						break;
					case RuleOperator.Equal:
						passed = !(s == this.RuleValue);
						break;
					case RuleOperator.GreaterThan:
						// CompareTo is culture-sensitive, not numeric, so "9" sorts after "10".
						passed = (s.CompareTo(this.RuleValue) <= 0);
						break;
					case RuleOperator.GreaterThanEqual:
						passed = (s.CompareTo(this.RuleValue) < 0);
						break;
					case RuleOperator.LessThan:
						passed = (s.CompareTo(this.RuleValue) >= 0);
						break;
					case RuleOperator.LessThanEqual:
						passed = (s.CompareTo(this.RuleValue) > 0);
						break;
					case RuleOperator.NotEqual:
						passed = !(s != this.RuleValue);
						break;
				}

				if (passed == null)
				{
					result.Passed = ConfigCheckerResult.PassedStatus.Error;
				}
				else
				{
					if (passed == true)
					{
						result.Passed = ConfigCheckerResult.PassedStatus.Passed;
					}
					else
					{
						result.Passed = ConfigCheckerResult.PassedStatus.Failed;
					}
				}
				return (passed == true);
			}
		}

		private bool RuleCheckBool(bool b, ConfigCheckerRuleResult result)
		{
			bool val;

			// could not parse rule value
			if (!bool.TryParse(this.RuleValue, out val))
			{
				// bool is sometimes represented as an integer
				int intVal;
				if (!int.TryParse(this.RuleValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out intVal))
				{
					result.Error = string.Format(Properties.Resources.ConfigCheckerError_RuleValueNotBoolean, this.RuleValue);
					result.Passed = ConfigCheckerResult.PassedStatus.Error;
					return false;
				}
				// Any nonzero integer counts as true, for example "2".
				val = intVal != 0;
			}

			bool? passed = null;

			switch (this.Operator)
			{
				case RuleOperator.LessThan:
				case RuleOperator.GreaterThan:
				case RuleOperator.LessThanEqual:
				case RuleOperator.GreaterThanEqual:
				case RuleOperator.BitSet:
				case RuleOperator.BitClear:
					result.Error = string.Format(Properties.Resources.ConfigCheckerError_OperationsNotAllowedOnBool, this.RuleValue);
					break;
				case RuleOperator.Equal:
					passed = !(b == val);
					break;
				case RuleOperator.NotEqual:
					passed = (b == val);
					break;
			}

			if (passed == null)
			{
				result.Passed = ConfigCheckerResult.PassedStatus.Error;
			}
			else
			{
				if (passed == true)
				{
					result.Passed = ConfigCheckerResult.PassedStatus.Passed;
				}
				else
				{
					result.Passed = ConfigCheckerResult.PassedStatus.Failed;
				}
			}
			return (passed == true);
		}

		/// <summary>
		/// Needs a prior Check so that _cfg is set; without it, Fix returns Error with a message.
		/// </summary>
		internal ConfigCheckerResult.PassedStatus Fix(out string message)
		{
			message = null;
			ConfigCheckerResult.PassedStatus status = ConfigCheckerResult.PassedStatus.Error;

			try
			{
                if (this._cfg == null)
                {
                    message = Properties.Resources.ConfigCheckerRule_CannotFixNoCfg;
                    return ConfigCheckerResult.PassedStatus.Error;
                }

                string entryVal = _cfg[this.SectionName, this.EntryName];
				if (entryVal == null)
				{
					message = Properties.Resources.ConfigCheckerError_UnknownEntry;
					return ConfigCheckerResult.PassedStatus.Error;
				}

                Type entryType = _cfg.GetEntryType(this.SectionName, this.EntryName);
				if (entryType == null)
				{
					message = string.Format(Properties.Resources.ConfigCheckerError_UnknownEntry, this.ConfigFile, this.SectionName, this.EntryName);
					return ConfigCheckerResult.PassedStatus.Error;
				}

				// convert GetEntryType its proper type
				if ((entryType == typeof(int)) ||
					(entryType == typeof(uint)) ||
					(entryType == typeof(short)) ||
					(entryType == typeof(ushort)) ||
					(entryType == typeof(long)) ||
					(entryType == typeof(ulong)))
				{
					// Each RuleFix method returns the text to store, and the write happens
					// whatever the status. All four return the
					// original text on their error paths, so in those cases the entry keeps its
					// value.
					this._cfg[this.SectionName, this.EntryName] = this.RuleFixInt(entryVal, out status, out message);
				}
				else if ((entryType == typeof(double)) ||
							(entryType == typeof(float)))
				{
					this._cfg[this.SectionName, this.EntryName] = this.RuleFixDouble(entryVal, out status, out message);
				}
				else if (entryType == typeof(string))
				{
					this._cfg[this.SectionName, this.EntryName] = this.RuleFixString(entryVal, out status, out message);
				}
				else if (entryType == typeof(bool))
				{
					this._cfg[this.SectionName, this.EntryName] = this.RuleFixBool(entryVal, out status, out message);
				}
				else
				{
					message = string.Format(Properties.Resources.ConfigCheckerError_UnknownEntryType, this.ConfigFile, this.SectionName, this.EntryName, entryType.ToString());
					status = ConfigCheckerResult.PassedStatus.Error;
				}
			}
			catch (Exception ex)
			{
				MError.Dismiss("Exception ocurred during config file rule check", ex);
				message = ex.Message;
				status = ConfigCheckerResult.PassedStatus.Error;
			}

			return status;
		}

		private string RuleFixInt(string val, out ConfigCheckerResult.PassedStatus status, out string message)
		{
			string newVal = val;
			message = null;
			status = ConfigCheckerResult.PassedStatus.Error;

			int intVal;

			if (val == null || val.Length == 0)
			{
				// treat missing entries as zero
				intVal = 0;
			}
				// could not parse int value
			else if (!int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out intVal))
			{
				message = string.Format(Properties.Resources.ConfigCheckerError_EntryNotInteger, this.ConfigFile, this.SectionName, this.EntryName);
				return newVal;
			}

			// RuleValue, not RecommendedValue, supplies the bit mask for {SETBIT} and {CLEARBIT}.
			// It must parse as an integer even when RecommendedValue is a plain number. For
			// example, an empty entry with {SETBIT} and RuleValue 4 stores "4".
			int recommendedVal;

			// could not parse rule value
			if (!int.TryParse(this.RuleValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out recommendedVal))
			{
				message = string.Format(Properties.Resources.ConfigCheckerError_RuleValueNotInteger, this.RuleValue);
				return newVal;
			}

			// Perform Special case fix operations
			if (this.RecommendedValue.ToUpper() == "{R2D}")
			{
				message = string.Format(Properties.Resources.ConfigCheckerError_CannotConvertIntegerFromRadiansToDegrees, this.RuleValue);
				status = ConfigCheckerResult.PassedStatus.Error;
			}
			else if (this.RecommendedValue.ToUpper() == "{SETBIT}")
			{
				int result = intVal | recommendedVal;

				message = string.Format(Properties.Resources.ConfigCheckerFix_SetBit, val, result, recommendedVal, this.ConfigFile, this.SectionName, this.EntryName);
				status = ConfigCheckerResult.PassedStatus.Updated;

				// The result is written in decimal, unlike the string fix, which writes "0x" plus
				// eight hex digits.
				newVal = result.ToString(CultureInfo.InvariantCulture);
			}
			else if (this.RecommendedValue.ToUpper() == "{CLEARBIT}")
			{
				int result = intVal & ~recommendedVal;

				message = string.Format(Properties.Resources.ConfigCheckerFix_ClearedBit, val, result, recommendedVal, this.ConfigFile, this.SectionName, this.EntryName);
				status = ConfigCheckerResult.PassedStatus.Updated;

				newVal = result.ToString(CultureInfo.InvariantCulture);
			}
			else
			{
				int result;
				if (int.TryParse(this.RecommendedValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				{
					message = string.Format(Properties.Resources.ConfigCheckerFix_SetVal, val, result, this.ConfigFile, this.SectionName, this.EntryName);
					status = ConfigCheckerResult.PassedStatus.Updated;

					newVal = result.ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					message = string.Format(Properties.Resources.ConfigCheckerError_RecommendedValueNotInteger, this.RecommendedValue);
					status = ConfigCheckerResult.PassedStatus.Error;
				}
			}

			return newVal;
		}

		private string RuleFixDouble(string val, out ConfigCheckerResult.PassedStatus status, out string message)
		{
			string newVal = val;
			message = null;
			status = ConfigCheckerResult.PassedStatus.Error;

			double dblVal;

			if (val == null || val.Length == 0)
			{
				// treat missing entries as zero
				dblVal = 0.0;
			}
			// could not parse double value
			else if (!double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out dblVal))
			{
				message = string.Format(Properties.Resources.ConfigCheckerError_EntryNotInteger, this.ConfigFile, this.SectionName, this.EntryName);
				return newVal;
			}

			double recommendedVal;

			// could not parse rule value
			if (!double.TryParse(this.RuleValue, NumberStyles.Float, CultureInfo.InvariantCulture, out recommendedVal))
			{
				message = string.Format(Properties.Resources.ConfigCheckerError_RuleValueNotInteger, this.RuleValue);
				return newVal;
			}

			if (this.RecommendedValue.ToUpper() == "{SETBIT}" || this.RecommendedValue.ToUpper() == "{CLEARBIT}")
			{
				message = Properties.Resources.ConfigCheckerError_BitwiseOperationsNotAllowedOnFloats;
				status = ConfigCheckerResult.PassedStatus.Error;
			}
			else if (this.RecommendedValue.ToUpper() == "{R2D}")
			{
				// Converts the stored radians to degrees, so 1.5707963 becomes about 90. The
				// result is written with the invariant culture.
				double result = dblVal * 180.0 / System.Math.PI;

				message = string.Format(Properties.Resources.ConfigCheckerFix_ConvertedRadiansToDegrees, val, result, this.ConfigFile, this.SectionName, this.EntryName);
				status = ConfigCheckerResult.PassedStatus.Updated;

				newVal = result.ToString(CultureInfo.InvariantCulture);
			}
			else
			{
				double result;

				if (double.TryParse(this.RecommendedValue, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				{
					message = string.Format(Properties.Resources.ConfigCheckerFix_SetVal, val, result, this.ConfigFile, this.SectionName, this.EntryName);
					status = ConfigCheckerResult.PassedStatus.Updated;

					newVal = result.ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					message = string.Format(Properties.Resources.ConfigCheckerError_RecommendedValueNotFloat, this.RecommendedValue);
					status = ConfigCheckerResult.PassedStatus.Error;
				}
			}

			return newVal;
		}

		private string RuleFixString(string val, out ConfigCheckerResult.PassedStatus status, out string message)
		{
			if (this.Index >= 0)
			{
				// The element at Index is replaced and the list is rejoined with ", ". For
				// example, "1,2,3" with Index 1 and RecommendedValue 5 becomes "1, 5, 3". An Index
				// past the end throws, and Fix reports that as Error.
				string[] vals = val.Split(new Char[] { ',' });

				vals[Index] = this.RecommendedValue;

				string result = vals[0];
				for (int i = 1; i < vals.Length; ++i)
				{
					result += ", " + vals[i];
				}

				message = string.Format(Properties.Resources.ConfigCheckerFix_SetVal, val, result, this.ConfigFile, this.SectionName, this.EntryName);
				status = ConfigCheckerResult.PassedStatus.Updated;

				return result;
			}
			else if (this.RecommendedValue.ToUpper() == "{SETBIT}" || this.RecommendedValue.ToUpper() == "{CLEARBIT}")
			{
                int intVal;
                int result = 0;
				if (!(val.Substring(0, 2).ToLower() == "0x" && int.TryParse(val.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out intVal)))
				{
					message = string.Format(Properties.Resources.ConfigChecker_CannotFixRuleError, val, this.RecommendedValue, this.ConfigFile, this.SectionName, this.EntryName);
					status = ConfigCheckerResult.PassedStatus.Error;
                    return val;
				}

                int recommendedVal;
                // The mask is taken from RuleValue, which must be "0x" plus hex digits. It is
                // combined with the entry below.
                if (this.RuleValue.Substring(0, 2).ToLower() == "0x" && int.TryParse(this.RuleValue.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out recommendedVal))
                {
                    if (this.RecommendedValue.ToUpper() == "{SETBIT}")
                    {
                        result = intVal | recommendedVal;
                    }
                    if (this.RecommendedValue.ToUpper() == "{CLEARBIT}")
                    {
                        result = intVal & ~recommendedVal;
                    }
                }
                else
                {
                    message = string.Format(Properties.Resources.ConfigChecker_CannotFixRuleError, val, this.RecommendedValue, this.ConfigFile, this.SectionName, this.EntryName);
                    status = ConfigCheckerResult.PassedStatus.Error;
                    return val;
                }

				message = string.Format(Properties.Resources.ConfigCheckerFix_SetVal, val, this.RecommendedValue, this.ConfigFile, this.SectionName, this.EntryName);
				status = ConfigCheckerResult.PassedStatus.Updated;
                return "0x" + result.ToString("X8", CultureInfo.InvariantCulture);
			}
			else
			{
				message = string.Format(Properties.Resources.ConfigCheckerFix_SetVal, val, this.RecommendedValue, this.ConfigFile, this.SectionName, this.EntryName);
				status = ConfigCheckerResult.PassedStatus.Updated;

				return this.RecommendedValue;
			}
		}

		private string RuleFixBool(string val, out ConfigCheckerResult.PassedStatus status, out string message)
		{
			if (this.RecommendedValue.ToUpper() == "{SETBIT}" || this.RecommendedValue.ToUpper() == "{CLEARBIT}" || this.RecommendedValue.ToUpper() == "{R2D}")
			{
				message = Properties.Resources.ConfigCheckerError_OperationsNotAllowedOnBool;
				status = ConfigCheckerResult.PassedStatus.Error;
				return val;
			}
			else
			{
				message = string.Format(Properties.Resources.ConfigCheckerFix_SetVal, val, this.RecommendedValue, this.ConfigFile, this.SectionName, this.EntryName);
				status = ConfigCheckerResult.PassedStatus.Updated;

				bool result = false;
				// A RecommendedValue other than "true" or "false" counts as true unless it is
				// exactly "0". The entry is always written in lower case.
				if (!bool.TryParse(this.RecommendedValue, out result))
				{
					result = this.RecommendedValue != "0";
				}

                if (!result)
				{
                    return "false";
				}

                return "true";
			}
		}
	}
}
