/*
 * Declares two settings nodes: "Application/Stare", with the sample-window sizes for rolling Stare
 * statistics, and "Application/Targets/Advanced Filter", with thresholds, filter windows and
 * step-filter factors for targets. As in the scanner tester view, no property keeps state: each
 * reads and writes through HelperGet and HelperSet with a key string spelled like the property.
 * The attribute on each property gives its path, default, type, description, unit, range text and
 * user levels, and each constructor only forwards the IConfigRoot to the base.
 */
using AlbeNex.LR.Common11.Settings.Config;
using System;

namespace AlbeNex.LR.Common11.Settings
{
	[ConfigNodeDescriptor("Application/Stare", "Stare Settings")]
	internal class SettingsViewStare : SettingsViewBase
	{
		public SettingsViewStare(IConfigRoot root) : base(root)
		{
		}

		/// <summary>
		/// The range "[1,10000]" allows up to ten times the default of 1000 samples.
		/// </summary>
		[ConfigEntryDescriptor("Application/Stare/Window Size", 1000, typeof(int), "Number of the most recent samples included in rolling Stare statistics", UnitType.None, "[1,10000]", UserLevel.Normal, UserLevel.Normal)]
		public int WindowSize
		{
			get => HelperGet<int>("WindowSize");
			set => HelperSet(value, "WindowSize");
		}

		/// <summary>
		/// The default of 24 is already the top of "[1,24]", so it can only be lowered. Per the
		/// description, each value entering the Stare statistics is an average of this many raw
		/// samples.
		/// </summary>
		[ConfigEntryDescriptor("Application/Stare/Filter Window Size", 24, typeof(int), "Number of consecutive raw samples averaged before Stare statistics are calculated", UnitType.None, "[1,24]", UserLevel.Normal, UserLevel.Normal)]
		public int FilterWindowSize
		{
			get => HelperGet<int>("FilterWindowSize");
			set => HelperSet(value, "FilterWindowSize");
		}
	}

	/// <summary>
	/// This second class in the file marks its entries UserLevel.Service, where the Stare entries
	/// use UserLevel.Normal.
	/// </summary>
	[ConfigNodeDescriptor("Application/Targets/Advanced Filter", "Advanced Filter settings")]
	internal class SettingsViewTargetAdvancedFilter : SettingsViewBase
	{
		public SettingsViewTargetAdvancedFilter(IConfigRoot root) : base(root)
		{
		}

		[ConfigEntryDescriptor("Application/Targets/Advanced Filter/Quality Threshold", 40.0, typeof(double), "Quality threshold", UnitType.None, "[0.0,85.0]", UserLevel.Service, UserLevel.Service)]
		public double QualityThreshold
		{
			get => HelperGet<double>("QualityThreshold");
			set => HelperSet(value, "QualityThreshold");
		}

		[ConfigEntryDescriptor("Application/Targets/Advanced Filter/Velocity Threshold", 0.75, typeof(double), "Velocity threshold", UnitType.None, "[0.0,128.0]", UserLevel.Service, UserLevel.Service)]
		public double VelocityThreshold
		{
			get => HelperGet<double>("VelocityThreshold");
			set => HelperSet(value, "VelocityThreshold");
		}

		/// <summary>
		/// This is the only entry in the file with UnitType.Linear rather than UnitType.None, and
		/// its range is "[0.0,12.0]".
		/// </summary>
		[ConfigEntryDescriptor("Application/Targets/Advanced Filter/Range Threshold", 0.25, typeof(double), "Range threshold", UnitType.Linear, "[0.0,12.0]", UserLevel.Service, UserLevel.Service)]
		public double RangeThreshold
		{
			get => HelperGet<double>("RangeThreshold");
			set => HelperSet(value, "RangeThreshold");
		}

		/// <summary>
		/// Zero lies inside "[0,50]" and, per the description, disables this filter. The same holds
		/// for the smoothing and step windows that follow.
		/// </summary>
		[ConfigEntryDescriptor("Application/Targets/Advanced Filter/Outlier Filter Window", 3, typeof(int), "Outlier Filter Size (Zero to Disable)", UnitType.None, "[0,50]", UserLevel.Service, UserLevel.Service)]
		public int OutlierFilterWindow
		{
			get => HelperGet<int>("OutlierFilterWindow");
			set => HelperSet(value, "OutlierFilterWindow");
		}

		[ConfigEntryDescriptor("Application/Targets/Advanced Filter/Smoothing Filter Window", 3, typeof(int), "Smoothing Filter Size (Zero to Disable)", UnitType.None, "[0,50]", UserLevel.Service, UserLevel.Service)]
		public int SmoothingFilterWindow
		{
			get => HelperGet<int>("SmoothingFilterWindow");
			set => HelperSet(value, "SmoothingFilterWindow");
		}

		//
		//	Step filter
		//
		[ConfigEntryDescriptor("Application/Targets/Advanced Filter/Step Window", 3, typeof(int), "Step Filter Size (Zero to Disable)", UnitType.None, "[0,50]", UserLevel.Service, UserLevel.Service)]
		public int StepWindow
		{
			get => HelperGet<int>("StepWindow");
			set => HelperSet(value, "StepWindow");
		}

		/// <summary>
		/// Both step-filter factors share the range "[0.25,4.0]", and the point-spacing default of
		/// 2.0 is twice this default of 1.0.
		/// </summary>
		[ConfigEntryDescriptor("Application/Targets/Advanced Filter/Step Filter Std. Factor", 1.0, typeof(double), "Step Filter Std. Factor", UnitType.None, "[0.25,4.0]", UserLevel.Service, UserLevel.Service)]
		public double StepStdFactor
		{
			get => HelperGet<double>("StepStdFactor");
			set => HelperSet(value, "StepStdFactor");
		}

		[ConfigEntryDescriptor("Application/Targets/Advanced Filter/Step Filter PS Factor", 2.0, typeof(double), "Step Filter Point Spacing Factor", UnitType.None, "[0.25,4.0]", UserLevel.Service, UserLevel.Service)]
		public double StepPsFactor
		{
			get => HelperGet<double>("StepPsFactor");
			set => HelperSet(value, "StepPsFactor");
		}
	}
}
