/*
 * Exposes a linearization configuration as typed properties over the string entries of CfgGeneric,
 * reading and writing them through its section/key indexer. Getters parse or unquote the stored
 * text, and setters format values back into text. Entries sit in three sections: "Linearization",
 * "Step Response" and "G3Linearization". The "G3Linearization" properties touch storage only when
 * the firmware's scanner type is Ruby or later; otherwise their getters return fixed defaults and
 * their setters do nothing.
 */
using System;
using System.Globalization;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5
{
	class CfgLinearization : CfgGeneric
	{
		#region Constructors
		/// <summary>
		/// Passes the base a fixed configuration type code together with the firmware version.
		/// </summary>
		public CfgLinearization(FirmwareVersion firmwareVersion)
			: base((ConfigType)1010, firmwareVersion)
		{
		}
		#endregion

		#region Properties
		[CsvExcludedAttribute]
		public float ErrorCriterion
		{
			// Floats are written in "E3" form, keeping four significant digits, so 0.001234f is
			// stored as "1.234E-003" and reads back as 0.001234; any digits beyond the fourth are
			// lost on a round trip.
			get { return float.Parse(this["Linearization", "ErrorCriterion"], CultureInfo.InvariantCulture); }
			set { this["Linearization", "ErrorCriterion"] = value.ToString("E3", CultureInfo.InvariantCulture); }
		}
		[CsvExcludedAttribute]
		public Int32 ErrorNorm
		{
			// Integers are parsed with Int32.Parse, so a missing or non-numeric entry throws
			// instead of falling back to a default.
			get { return Int32.Parse(this["Linearization", "ErrorNorm"]); }
			set { this["Linearization", "ErrorNorm"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		[CsvExcludedAttribute]
		public float CurrentError
		{
			get { return float.Parse(this["Linearization", "CurrentError"], CultureInfo.InvariantCulture); }
			set { this["Linearization", "CurrentError"] = value.ToString("E3", CultureInfo.InvariantCulture); }
		}
		public Int32 MaxAuxCycles
		{
			get { return Int32.Parse(this["Linearization", "MaxAuxCycles"]); }
			set { this["Linearization", "MaxAuxCycles"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 InTolIterations
		{
			get { return Int32.Parse(this["Linearization", "InTolIterations"]); }
			set { this["Linearization", "InTolIterations"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 MaxIterations
		{
			get { return Int32.Parse(this["Linearization", "MaxIterations"]); }
			set { this["Linearization", "MaxIterations"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public float LinValueThreshold
		{
			get { return float.Parse(this["Linearization", "LinValueThreshold"], CultureInfo.InvariantCulture); }
			set { this["Linearization", "LinValueThreshold"] = value.ToString("E3", CultureInfo.InvariantCulture); }
		}
		public Int32 UpSweepTrigger
		{
			get { return Int32.Parse(this["Linearization", "UpSweepTrigger"]); }
			set { this["Linearization", "UpSweepTrigger"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 UpSweepLength
		{
			get { return Int32.Parse(this["Linearization", "UpSweepLength"]); }
			set { this["Linearization", "UpSweepLength"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 DownSweepTrigger
		{
			get { return Int32.Parse(this["Linearization", "DownSweepTrigger"]); }
			set { this["Linearization", "DownSweepTrigger"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 DownSweepLength
		{
			get { return Int32.Parse(this["Linearization", "DownSweepLength"]); }
			set { this["Linearization", "DownSweepLength"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public string WaveformFilter
		{
			// The stored text carries surrounding double quotes, which the getter removes by
			// dropping the first and last characters: a stored "\"lowpass\"" reads as lowpass. An
			// entry shorter than two characters makes Substring throw.
			get { return (this["Linearization", "WaveformFilter"]).Substring(1, (this["Linearization", "WaveformFilter"]).Length - 2); }
			// Wraps the value in quotes so the getter's stripping returns it unchanged; quotes
			// inside the value are not escaped.
			set { this["Linearization", "WaveformFilter"] = "\"" + value + "\""; }
		}
		public bool PlotWaveform
		{
			get { return bool.Parse(this["Linearization", "PlotWaveform"]); }
			// bool.ToString writes "True" or "False", which bool.Parse reads back regardless of
			// case.
			set { this["Linearization", "PlotWaveform"] = value.ToString(); }
		}
		public Int32 NumStack
		{
			get { return Int32.Parse(this["Linearization", "NumStack"]); }
			set { this["Linearization", "NumStack"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 PhaseLength
		{
			get { return Int32.Parse(this["Linearization", "PhaseLength"]); }
			set { this["Linearization", "PhaseLength"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 NumIFMAverage
		{
			get { return Int32.Parse(this["Linearization", "NumIFMAverage"]); }
			set { this["Linearization", "NumIFMAverage"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 NumIFMFilter
		{
			get { return Int32.Parse(this["Linearization", "NumIFMFilter"]); }
			set { this["Linearization", "NumIFMFilter"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public bool PlotIFM
		{
			get { return bool.Parse(this["Linearization", "PlotIFM"]); }
			set { this["Linearization", "PlotIFM"] = value.ToString(); }
		}
		public Int32 StepStart
		{
			get { return Int32.Parse(this["Step Response", "StepStart"]); }
			set { this["Step Response", "StepStart"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public float StepHeight
		{
			get { return float.Parse(this["Step Response", "StepHeight"], CultureInfo.InvariantCulture); }
			// Uses one decimal place, so 2.37f is stored as "2.4", and later reads return the
			// rounded value.
			set { this["Step Response", "StepHeight"] = value.ToString("F1", CultureInfo.InvariantCulture); }
		}
		public Int32 StepLength
		{
			get { return Int32.Parse(this["Step Response", "StepLength"]); }
			set { this["Step Response", "StepLength"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 StepStride
		{
			get { return Int32.Parse(this["Step Response", "StepStride"]); }
			set { this["Step Response", "StepStride"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public Int32 NumSteps
		{
			get { return Int32.Parse(this["Step Response", "NumSteps"]); }
			set { this["Step Response", "NumSteps"] = value.ToString(CultureInfo.InvariantCulture); }
		}
		public bool PlotStep
		{
			get { return bool.Parse(this["Step Response", "PlotStep"]); }
			set { this["Step Response", "PlotStep"] = value.ToString(); }
		}
		public string StepResponse
		{
			get
			{
				// Reads the entry once and strips the surrounding quotes the same way
				// WaveformFilter does.
				string temp = this["Step Response", "StepResponse"];
				return temp.Substring(1, temp.Length - 2);
			}
			set { this["Step Response", "StepResponse"] = "\"" + value + "\""; }
		}

		[NineHarmonicsFirmwarePropertyAttribute()]
		public bool IterateTimeConstant
		{
			get
			{
				// On earlier firmware the entry is never read, so the key may be absent from the
				// section without causing an error.
				if (!IsMV330Firmware) return false;
				return bool.Parse(this["G3Linearization", "IterateTimeConstant"]);
			}
			set
			{
				// On earlier firmware the assignment is dropped silently, and the getter keeps
				// returning false.
				if (IsMV330Firmware) this["G3Linearization", "IterateTimeConstant"] = value.ToString();
			}
		}
		[NineHarmonicsFirmwarePropertyAttribute()]
		public bool IterateInitialValue
		{
			get
			{
				if (!IsMV330Firmware) return false;
				return bool.Parse(this["G3Linearization", "IterateInitialValue"]);
			}
			set
			{
				if (IsMV330Firmware) this["G3Linearization", "IterateInitialValue"] = value.ToString();
			}
		}
		[NineHarmonicsFirmwarePropertyAttribute()]
		public bool Linearize
		{
			get
			{
				// The fallback here is true, unlike the other two gated properties, so earlier
				// firmware always reports that linearization is on.
				if (!IsMV330Firmware) return true;
				return bool.Parse(this["G3Linearization", "Linearize"]);
			}
			set
			{
				if (IsMV330Firmware) this["G3Linearization", "Linearize"] = value.ToString();
			}
		}
		bool IsMV330Firmware
		{
			// Relies on ScannerType values being ordered, so every scanner type declared at or
			// after Ruby counts as passing this check.
			get { return FirmwareVersion.ScannerType >= ScannerType.Ruby; }
		}
		#endregion Properties

	}//End Class CFGLinearization

	/// <summary>
	/// A marker attribute with no members or data; in this file it tags only the three properties
	/// gated on IsMV330Firmware.
	/// </summary>
	class NineHarmonicsFirmwarePropertyAttribute : System.Attribute
	{
		public NineHarmonicsFirmwarePropertyAttribute()
		{
		}
	}//End Class NineHarmonicsFirmwarePropertyAttribute
}//End Namespace
