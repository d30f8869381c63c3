/*
 * Registers the entry layout for a "DdcParms" configuration on the given CfgGeneric: four
 * top-level entries, then a "Control_Registers" group and a "FIR" group, each holding a count
 * entry followed by a fixed block of indexed entries.
 */
using AlbeNex.LR.Core;
using System;

namespace AlbeNex.LR.Core6
{
	internal partial class CfgLoaderEntryMap
	{
		private static void LoadDdcParms(CfgGeneric cfg)
		{
			// Of the entries loaded here, this is the only one whose third argument is not empty;
			// it is the quoted literal "DdcParms".
			cfg.LoadEntity("", "CfgName", "\"DdcParms\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			cfg.LoadEntity("", "Decimation", "", "Decimation factor", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			cfg.LoadEntity("", "Sample_Freq", "", "Sampling frequency (MHz)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			cfg.LoadEntity("", "Cutoff_Freq", "", "Filter Width (MHz)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			cfg.LoadEntity("Control_Registers", "Control_regs", "", "Number of control regs to set", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			cfg.LoadEntity("Control_Registers", "Order", "", "Order control registers are loaded", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			// Exactly 28 register entries are always loaded, whatever the Control_regs count says.
			for (int i = 0; i < 28; i++)
			{
				// The two-digit format gives names from "Register[00]" to "Register[27]".
				string subGroup= string.Format("Register[{0:d2}]", i);
				cfg.LoadEntity("Control_Registers", subGroup, "", "DDC control word", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			}
			cfg.LoadEntity("FIR", "FIR_coefficients", "", "Number of coefficients to use", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			// Exactly 128 tap entries are always loaded, whatever the FIR_coefficients count says.
			for (int j = 0; j < 128; j++)
			{
				// The three-digit format gives names from "Coefficient[000]" to
				// "Coefficient[127]".
				string subGroup2 = string.Format("Coefficient[{0:d3}]", j);
				cfg.LoadEntity("FIR", subGroup2, "", "FIR tap", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.None, null, false, "");
			}
		}
	}
}
