/*
 * Estimates depth of field for a range as the smaller of two terms: an optical one that grows with
 * the square of the range, and a digital one built from configuration. OnConfig fills the digital
 * inputs from two configuration types. Until both have arrived, Initialized is false, and the
 * digital term, and so DOF, stay NaN. Reset returns to that state.
 */
using System;
using System.Globalization;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
	internal class DOFCalculator
	{
		public void Reset()
		{
			_decimation = 132;
			_mixingFrequency = double.NaN;
			_referenceLength = double.NaN;
		}

		public double DOF(double range)
		{
			double optical = OpticalDOF(range);
			double digital = DigitalDOF(range);

			// Math.Min returns NaN when either argument is NaN, so an uninitialized calculator
			// yields NaN here rather than the optical value.
			return Math.Min(optical, digital);
		}

		public double OpticalDOF(double range)
		{
			return c_OpticalDOFConstant * range * range;
		}

		public double DigitalDOF(double range)
		{
			if (Initialized)
			{
				// The digital term does not depend on range; e.g. decimation 132, reference length
				// 2 and mixing frequency 4 give (160/132)*2/4 ≈ 0.606.
				return (c_SampleFrequency / _decimation) * _referenceLength / _mixingFrequency;
			}
			else
				return double.NaN;
		}

		public bool Initialized
		{ get { return !double.IsNaN(_mixingFrequency) && !double.IsNaN(_referenceLength); } }

		public void OnConfig(ITxnClrConfiguration cfg)
		{
			try
			{
				switch (cfg.ConfigData.ConfigType)
				{
				case ConfigType.SpecifyLaserMix:
					_referenceLength = ParseReferenceLength(cfg.ConfigData["Hardware", "FiberLengths"]); ;
					break;
				case ConfigType.SpecifyFieldProgrammableGateArray:
					_decimation = ParseDecimation(cfg.ConfigData["DSP Settings", "Decimation"]);
					// Decimation is assigned first, so if the mixing-frequency parse then fails,
					// the new decimation is kept while the mixing frequency keeps its earlier
					// value.
					_mixingFrequency = ParseMixingFrequency(cfg.ConfigData["DSP Settings", "Mixing_frequencies"]);
					break;
				}
			}
			catch (Exception e)
			{
				MError.Dismiss("Error initializing DOFCalculator", e);
			}
		}

		private static double ParseMixingFrequency(string v)
		{
			string[] f = v.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 3)
				MError.Throw("Error parsing mixing frequency.", "frequencies", v);
			// Takes the third space- or comma-separated field, e.g. "1.0, 2.0, 3.5" gives 3.5; the
			// invariant culture keeps '.' as the decimal separator.
			return double.Parse(f[2], CultureInfo.InvariantCulture);
		}

		private static double ParseDecimation(string v)
		{
			return int.Parse(v, CultureInfo.InvariantCulture);
		}

		private static double ParseReferenceLength(string v)
		{
			string[] f = v.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 1)
				MError.Throw("Error parsing fiber length.", "fiberlengths", v);

			return double.Parse(f[0], CultureInfo.InvariantCulture); // ref length is MC fiber length
		}

		private readonly double c_OpticalDOFConstant = 0.011134691536426544;
		private readonly double c_SampleFrequency = 160.0;

		private double _referenceLength = double.NaN;
		private double _mixingFrequency = double.NaN;
		private double _decimation = 132;               // 132
	}
}
