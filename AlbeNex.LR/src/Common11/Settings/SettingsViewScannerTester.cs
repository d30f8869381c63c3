/*
 * Defines the "Application/Scanner Tester" settings node. It holds three timing values for
 * dwelling at and reading a position, a read-head separation tolerance, and the limits that
 * scanner test results are graded against. No property keeps state of its own: each getter and
 * setter goes through the base helpers HelperGet and HelperSet with a key string spelled like the
 * property. The attribute above each property supplies the config path, default, type,
 * description, unit, range text and two user levels. The constructor only forwards the IConfigRoot
 * to the base.
 */
using AlbeNex.LR.Common11.Settings.Config;
using System;

namespace AlbeNex.LR.Common11.Settings
{
	[ConfigNodeDescriptor("Application/Scanner Tester", "Scanner Tester Settings")]
	internal class SettingsViewScannerTester : SettingsViewBase
	{
		/// <summary>
		/// The root goes straight to SettingsViewBase, and the class declares no fields, so every
		/// value is reached through that root by the helpers.
		/// </summary>
		public SettingsViewScannerTester(IConfigRoot root) : base(root)
		{
		}

		/// <summary>
		/// The range text "[1,300]" contains the default of 5 seconds. The key string
		/// "DwellTimeSec" must be kept in step with the property name by hand if either is renamed,
		/// since nothing here ties them together.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/General Dwell Time", 5, typeof(int), "Seconds to dwell at a position before reading the autocollimator", UnitType.None, "[1,300]", UserLevel.Production, UserLevel.Production)]
		public int DwellTimeSec
		{
			get => HelperGet<int>("DwellTimeSec");
			set => HelperSet(value, "DwellTimeSec");
		}

		/// <summary>
		/// This dwell is a separate entry from the general dwell and defaults to 3 seconds, shorter
		/// than the general 5.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Accuracy Dwell Time", 3, typeof(int), "Seconds to dwell at a position for high-accuracy readings", UnitType.None, "[1,300]", UserLevel.Production, UserLevel.Production)]
		public int AccuracyDwellTimeSec
		{
			get => HelperGet<int>("AccuracyDwellTimeSec");
			set => HelperSet(value, "AccuracyDwellTimeSec");
		}

		/// <summary>
		/// Its range "[1,120]" is narrower than the "[1,300]" allowed for both dwell times.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Read Time", 3, typeof(int), "Seconds to collect autocollimator readings for averaging", UnitType.None, "[1,120]", UserLevel.Production, UserLevel.Production)]
		public int ReadTimeSec
		{
			get => HelperGet<int>("ReadTimeSec");
			set => HelperSet(value, "ReadTimeSec");
		}

		/// <summary>
		/// From here on, every entry has empty range text, so the attribute declares no bounds, and
		/// both user levels are UserLevel.Developer rather than UserLevel.Production. Per the
		/// description, with the default 1.0, a separation between 179° and 181° is within
		/// tolerance.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Homing Read Head Sep Tolerance", 1.0, typeof(double), "Read-head separation tolerance from 180°, in degrees", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double HomingReadHeadSepToleranceDeg
		{
			get => HelperGet<double>("HomingReadHeadSepToleranceDeg");
			set => HelperSet(value, "HomingReadHeadSepToleranceDeg");
		}

		[ConfigEntryDescriptor("Application/Scanner Tester/Alpha3 Spec", 5.0, typeof(double), "Alpha3 spec, in mdeg", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double Alpha3SpecMdeg
		{
			get => HelperGet<double>("Alpha3SpecMdeg");
			set => HelperSet(value, "Alpha3SpecMdeg");
		}

		/// <summary>
		/// The limit applies to an absolute difference: for example, Alpha1 = 2 and Alpha3 = -10
		/// mdeg differ by 12, inside the default of 15.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Alpha1-Alpha3 Spec", 15.0, typeof(double), "|Alpha1 - Alpha3| spec, in mdeg", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double A1A3SpecMdeg
		{
			get => HelperGet<double>("A1A3SpecMdeg");
			set => HelperSet(value, "A1A3SpecMdeg");
		}

		/// <summary>
		/// The specs switch from mdeg to urad here, and the large-angle default of 0.97 is exactly
		/// twice this 0.485.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Backlash Small Angle Spec", 0.485, typeof(double), "Backlash spec (avg diff) for small-angle backlash tests, in urad", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double BacklashSmallSpecUrad
		{
			get => HelperGet<double>("BacklashSmallSpecUrad");
			set => HelperSet(value, "BacklashSmallSpecUrad");
		}

		[ConfigEntryDescriptor("Application/Scanner Tester/Backlash Large Angle Spec", 0.97, typeof(double), "Backlash spec (avg diff) for large-angle backlash tests, in urad", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double BacklashLargeSpecUrad
		{
			get => HelperGet<double>("BacklashLargeSpecUrad");
			set => HelperSet(value, "BacklashLargeSpecUrad");
		}

		/// <summary>
		/// Both repeatability entries limit a standard deviation, not an average difference like
		/// the backlash entries.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Home Repeatability Spec", 1.939, typeof(double), "Home Repeatability spec (std dev), in urad", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double HomeRepeatabilitySpecUrad
		{
			get => HelperGet<double>("HomeRepeatabilitySpecUrad");
			set => HelperSet(value, "HomeRepeatabilitySpecUrad");
		}

		[ConfigEntryDescriptor("Application/Scanner Tester/Random Repeatability Spec", 1.5, typeof(double), "Random Repeatability spec (std dev), in urad", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double RandomRepeatabilitySpecUrad
		{
			get => HelperGet<double>("RandomRepeatabilitySpecUrad");
			set => HelperSet(value, "RandomRepeatabilitySpecUrad");
		}

		/// <summary>
		/// The elevation default of 9.696 is looser than this azimuth default of 5.333.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Azimuth Accuracy Spec", 5.333, typeof(double), "Interpolation Accuracy spec (range residual) for Azimuth, in urad", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double AccuracyAzimuthSpecUrad
		{
			get => HelperGet<double>("AccuracyAzimuthSpecUrad");
			set => HelperSet(value, "AccuracyAzimuthSpecUrad");
		}

		[ConfigEntryDescriptor("Application/Scanner Tester/Elevation Accuracy Spec", 9.696, typeof(double), "Interpolation Accuracy spec (range residual) for Elevation, in urad", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double AccuracyElevationSpecUrad
		{
			get => HelperGet<double>("AccuracyElevationSpecUrad");
			set => HelperSet(value, "AccuracyElevationSpecUrad");
		}

		/// <summary>
		/// Per the descriptions, both wobble limits apply to what remains after an order-9 Fourier
		/// fit is removed. This one bounds the largest absolute residual and the next bounds its
		/// standard deviation.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Wobble Max Residual Spec", 15.0, typeof(double), "Wobble spec — max |residual| (order-9 Fourier fit removed), in urad", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double WobbleMaxResidualSpecUrad
		{
			get => HelperGet<double>("WobbleMaxResidualSpecUrad");
			set => HelperSet(value, "WobbleMaxResidualSpecUrad");
		}

		[ConfigEntryDescriptor("Application/Scanner Tester/Wobble Std Residual Spec", 2.0, typeof(double), "Wobble spec — std dev of residual (order-9 Fourier fit removed), in urad", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double WobbleStdResidualSpecUrad
		{
			get => HelperGet<double>("WobbleStdResidualSpecUrad");
			set => HelperSet(value, "WobbleStdResidualSpecUrad");
		}

		/// <summary>
		/// This entry is a data-quality gate rather than a spec. Per the description, with the
		/// default 2.0, a measured travel of 358° to 362° counts as a full revolution.
		/// </summary>
		[ConfigEntryDescriptor("Application/Scanner Tester/Wobble Min Travel Tolerance", 2.0, typeof(double), "Wobble data-quality gate — actual LR Az travel must be within this many degrees of a full 360° revolution, in degrees", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
		public double WobbleMinTravelToleranceDeg
		{
			get => HelperGet<double>("WobbleMinTravelToleranceDeg");
			set => HelperSet(value, "WobbleMinTravelToleranceDeg");
		}
	}
}
