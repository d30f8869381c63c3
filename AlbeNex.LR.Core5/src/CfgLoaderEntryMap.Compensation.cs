/*
 * Registers the compensation configuration schema on a CfgGeneric object, one entry per LoadEntity
 * call. Each call passes a section and key, a default value string, a description, a CLR value
 * type and a unit category, then two flags that are false and true in every call, and sometimes a
 * ConfigValueType. The one method keeps no state of its own; all its effect is the entries it adds
 * to its argument, in the fixed order written here. Its only branching compares
 * cfg.FirmwareVersion with CfgCompensation.MinNineHarmonicsFirmwareVersion, so FirmwareVersion
 * must already hold the target firmware before this runs. At or above that version, 24 extra
 * harmonic keys are added, each defaulting to "0.0".
 */
using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5 {
	internal partial class CfgLoaderEntryMap {

		#region Compensation

		/// <summary>
		/// Adds every compensation entry to cfg and returns nothing. Because the method is static
		/// and writes only through cfg, each call affects only the object passed in.
		/// FirmwareVersion is read afresh at each of the five gated blocks, so it has to be settled
		/// before the call. Otherwise some harmonic families could get their higher orders and
		/// others not.
		/// </summary>
		private static void LoadCompensation( CfgGeneric cfg ) {
			// The only entry with an empty section argument, and the only ungated entry whose
			// default is not an empty string. The escaped quotes are part of the C# string, so the
			// default text holds the word compensation wrapped in literal quote characters.
			cfg.LoadEntity( "", "CfgName", "\"compensation\"", "Configuration Type", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Four sections, Range Calibration, Quick, Full and Complete Compensation Information,
			// each hold the same pair of string keys, Date and Environment. Keys repeat across
			// sections, so an entry is told apart only by its section and key together. Both
			// values are plain strings with no unit category, so no format is imposed here.
			cfg.LoadEntity( "Range Calibration Information", "Date", "", "Date of last range calibration", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Range Calibration Information", "Environment", "", "Environment at time of range calibration", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Same Date and Environment key pair as the range calibration section, registered
			// under a different section name.
			cfg.LoadEntity( "Quick Compensation Information", "Date", "", "Date of last quick compensation", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Quick Compensation Information", "Environment", "", "Environment at time of quick compensation", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Third use of the Date and Environment pair, under the full compensation section.
			cfg.LoadEntity( "Full Compensation Information", "Date", "", "Date of last full compensation", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Full Compensation Information", "Environment", "", "Environment at time of full compensation", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Last of the four Date and Environment pairs; from here on, sections hold numeric,
			// integer and boolean entries as well.
			cfg.LoadEntity( "Complete Compensation Information", "Date", "", "Date of last complete compensation", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Complete Compensation Information", "Environment", "", "Environment at time of complete compensation", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Environment section: four "Standard" reference values, then four "Calibration"
			// values, in the same pressure, temperature, humidity, head temperature order. All are
			// doubles tagged Unknown, not Linear or Angular. Their units (mbar, C, %) appear only
			// in the description text.
			cfg.LoadEntity( "Environment", "StandardPressure", "", "Standard air pressure (mbar)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Environment", "StandardTemperature", "", "Standard air temperature (C)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Environment", "StandardHumidity", "", "Standard air humidity (%)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Environment", "StandardHeadTemperature", "", "Standard head temperature (C)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Calibration counterparts of the four standard values above, with matching types and
			// unit category.
			cfg.LoadEntity( "Environment", "CalibrationPressure", "", "Air Pressure (mbar) at calibration", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Environment", "CalibrationTemperature", "", "Air Temperature (C) at calibration", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Environment", "CalibrationHumidity", "", "Air Humidity (%) at calibration", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Environment", "CalibrationHeadTemperature", "", "Head temperature (C) at calibration", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Integer entry; the unit category is Unknown, as it is for every entry in this method
			// whose type is not double. The millisecond unit appears only in the description.
			cfg.LoadEntity( "Environment", "UpdatePeriod", "", "Envionment update period (msec)", typeof( int ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// First of five sections that register a key named EnableCompensation. The others are
			// Scanner Model, IR-Red laser alignment, SSG Encoder Model and SSG Kinematics Model.
			// Each is a separate bool entry because its section differs.
			cfg.LoadEntity( "Environment", "EnableCompensation", "", "Enable environment compensation", typeof( bool ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Structure Characteristics mixes categories by what the value measures. Lengths
			// (HeadLength, OutsideFiberLength) are Linear, elevation limits are Angular, and the
			// per-degree expansion coefficients are Unknown.
			cfg.LoadEntity( "Structure Characteristics", "HeadLength", "", "Head length (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			// Thermal expansion is a per-degree coefficient, not a distance, so it is tagged
			// Unknown even though it sits beside Linear lengths.
			cfg.LoadEntity( "Structure Characteristics", "HeadThermalExpansion", "", "Head thermal expansion (/C)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Minimum and maximum head elevation are registered as a pair with the Angular
			// category.
			cfg.LoadEntity( "Structure Characteristics", "HeadMinElevation", "", "Head minimum elevation (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "Structure Characteristics", "HeadMaxElevation", "", "Head maximum elevation (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// Fiber length outside the oven is a distance and so is Linear; the following fiber
			// expansion coefficient is Unknown like the head one.
			cfg.LoadEntity( "Structure Characteristics", "OutsideFiberLength", "", "Outside oven fiber length (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Structure Characteristics", "FiberThermalExpansion", "", "Fiber thermal expansion (/C)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// FiberLengths is plural but is registered as a single string entry. Any splitting
			// into separate lengths is not done here.
			cfg.LoadEntity( "Hardware", "FiberLengths", "", "Fiber lengths", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Sample frequency in MHz is a double with no unit category, unlike the next entry.
			cfg.LoadEntity( "Hardware", "SampleFrequency", "", "Sample frequency (MHz)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// The only entry in this method with the UnknownPerLinear category; its description
			// gives a frequency per distance.
			cfg.LoadEntity( "Hardware", "HzPerMeter", "", "(Read-only) (MHZ / distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.UnknownPerLinear, false, true );
			// Frequency entry with the Unknown category, matching SampleFrequency.
			cfg.LoadEntity( "Hardware", "ReferenceArmFrequency", "", "(Read-only) (MHz)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Scanner Model section. Every Angular entry in this section passes
			// ConfigValueType.InputOutput, from these five misalignment angles through the slopes,
			// all harmonic families and C-. Its Linear and Unknown entries use the shorter call
			// without a ConfigValueType.
			cfg.LoadEntity( "Scanner Model", "A1", "", "Scanner elevation misalignment (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A2", "", "Mirror surface misalignment rotation par el. (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3", "", "Mirror surface misalignment rotation perp el. (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Ax", "", "Laser insertion rotation about X-axis (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Ay", "", "Laser insertion rotation about Y-axis (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// D1, D2, X0 and Y0 are Linear and use the shorter call. The same four keys appear
			// again in SSG Kinematics Model, where they are passed ConfigValueType.InputOnly.
			cfg.LoadEntity( "Scanner Model", "D1", "", "Distance between scanner axes (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Scanner Model", "D2", "", "Distance between el. axis & mirror (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Scanner Model", "X0", "", "Tilt of laser from az. axis along X-axis (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Scanner Model", "Y0", "", "Tilt of laser from az. axis along Y-axis (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			// Entries ending in _s are slopes, one per base term. Their descriptions give angle
			// per F, yet the category is still Angular, so only the angle part of the unit is
			// tagged. D2_s, two lines below, is the distance counterpart and is Linear.
			cfg.LoadEntity( "Scanner Model", "A1_s", "", "A1 Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A2_s", "", "A2 Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_s", "", "A3 Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Ax_s", "", "Ax Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Ay_s", "", "Ay Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// The only slope in Scanner Model that is Linear; like the other Linear entries here
			// it has no ConfigValueType.
			cfg.LoadEntity( "Scanner Model", "D2_s", "", "D2 Slope (distance/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			// A1 harmonic family: A/B coefficient pairs keyed A1_An and A1_Bn. Without the
			// firmware gate, orders 1 to 6 give 12 keys. Slopes exist only for order 2, inserted
			// between orders 2 and 3.
			cfg.LoadEntity( "Scanner Model", "A1_A1", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_B1", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_A2", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_B2", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Slopes for the second-order A1 pair; no other A1 order has a slope entry.
			cfg.LoadEntity( "Scanner Model", "A1_A2_s", "", "A1_A2 Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_B2_s", "", "A1_B2 Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Orders 3 to 6 of A1 continue without slopes.
			cfg.LoadEntity( "Scanner Model", "A1_A3", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_B3", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_A4", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_B4", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_A5", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_B5", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_A6", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A1_B6", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Gate for the higher orders. Since the test is >=, a FirmwareVersion exactly equal to
			// the minimum qualifies. Example: below the minimum A1 ends with 12 harmonic keys; at
			// or above it A1 gets 18, orders 1 to 9. The same test guards five blocks, adding 6 +
			// 4 + 6 + 6 + 2 = 24 keys in all.
			if( cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion ) {
				// Unlike the ungated entries, each gated entry carries an explicit "0.0" default
				// string, while all other defaults except the first entry are empty.
				cfg.LoadEntity( "Scanner Model", "A1_A7", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A1_B7", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A1_A8", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A1_B8", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A1_A9", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A1_B9", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			}
			// A2 family has odd orders only: 1, 3 and 5 here, and 7 and 9 in the gated block. So 6
			// ungated keys, rising to 10 at or above the firmware minimum. No A2 harmonic has a
			// slope entry.
			cfg.LoadEntity( "Scanner Model", "A2_A1", "", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A2_B1", "", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Third-order A2 pair; no even orders are registered for A2.
			cfg.LoadEntity( "Scanner Model", "A2_A3", "", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A2_B3", "", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A2_A5", "", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A2_B5", "", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Second gate, same comparison as the first; it adds only the odd orders 7 and 9 for
			// A2, four keys.
			if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion) {
				// Gated A2 entries keep the same "0.0" default and the InputOutput value type as
				// the other gated harmonics.
				cfg.LoadEntity( "Scanner Model", "A2_A7", "0.0", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A2_B7", "0.0", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A2_A9", "0.0", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A2_B9", "0.0", "Mirror surface misalignment rotation par el. harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			}
			// A3 family repeats the A1 layout exactly: orders 1 to 6, order-2 slopes after order
			// 2, and orders 7 to 9 behind the gate. Its descriptions are the same text as A1's, so
			// only the key tells the two families apart.
			cfg.LoadEntity( "Scanner Model", "A3_A1", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_B1", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_A2", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_B2", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Order-2 slope pair for A3, placed in the same position as the A1 slopes.
			cfg.LoadEntity( "Scanner Model", "A3_A2_s", "", "A3_A2 Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_B2_s", "", "A3_B2 Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_A3", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_B3", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_A4", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_B4", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_A5", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_B5", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_A6", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "A3_B6", "", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Third gate: six A3 keys for orders 7 to 9, mirroring the A1 block.
			if( cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion ) {
				cfg.LoadEntity( "Scanner Model", "A3_A7", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A3_B7", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A3_A8", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A3_B8", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A3_A9", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "A3_B9", "0.0", "Scanner elevation misalignment harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			}
			// D2 harmonics: only orders 1 and 2, no slopes and no gate. As Linear entries they use
			// the shorter call without a ConfigValueType.
			cfg.LoadEntity( "Scanner Model", "D2_A1", "", "Distance between el. axis & mirror harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Scanner Model", "D2_B1", "", "Distance between el. axis & mirror harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Scanner Model", "D2_A2", "", "Distance between el. axis & mirror harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Scanner Model", "D2_B2", "", "Distance between el. axis & mirror harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			// Azimuth family. The first pair has no order digit (Az_AzC, Az_AzS); from the second
			// order on, the digit sits before Az. C and S pairs run through order 6 here, giving
			// 12 harmonic keys plus 2 slopes.
			cfg.LoadEntity( "Scanner Model", "Az_AzC", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_AzS", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Slopes exist only for the first-order azimuth pair.
			cfg.LoadEntity( "Scanner Model", "Az_AzC_s", "", "Az_AzC Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_AzS_s", "", "Az_AzS Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Orders 2 to 6 follow without slopes; the digit prefix marks the order.
			cfg.LoadEntity( "Scanner Model", "Az_2AzC", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_2AzS", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_3AzC", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_3AzS", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_4AzC", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_4AzS", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_5AzC", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_5AzS", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_6AzC", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "Az_6AzS", "", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Fourth gate: azimuth orders 7 to 9, six keys.
			if( cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion ) {
				cfg.LoadEntity( "Scanner Model", "Az_7AzC", "0.0", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "Az_7AzS", "0.0", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "Az_8AzC", "0.0", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "Az_8AzS", "0.0", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "Az_9AzC", "0.0", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "Az_9AzS", "0.0", "Azimuth harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			}
			// Elevation-by-azimuth family has even orders only: 2, 4 and 6 here, and 8 behind the
			// gate. Slopes exist only for the order-2 pair, which gives 8 keys before the gate.
			cfg.LoadEntity( "Scanner Model", "El_2AzC", "", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_2AzS", "", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_2AzC_s", "", "El_2AzC Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_2AzS_s", "", "El_2AzS Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Orders 4 and 6 have no slope entries.
			cfg.LoadEntity( "Scanner Model", "El_4AzC", "", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_4AzS", "", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_6AzC", "", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_6AzS", "", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Fifth and smallest gate: only order 8, two keys, continuing the even-only pattern.
			if( cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion ) {
				cfg.LoadEntity( "Scanner Model", "El_8AzC", "0.0", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
				cfg.LoadEntity( "Scanner Model", "El_8AzS", "0.0", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			}
			// El_ElS and El_ElC are a separate pair from the El_nAz family; the sine key is
			// registered before the cosine one, each followed by a slope entry.
			cfg.LoadEntity( "Scanner Model", "El_ElS", "", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_ElC", "", "Elevation harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_ElS_s", "", "El_ElS Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "El_ElC_s", "", "El_ElC Slope (angle/F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			// Polynomial terms: A+, B+, D+ for one fit and A-, B-, C-, D- for the other. The first
			// fit has no constant term here. All are Unknown doubles without a ConfigValueType
			// except C-, the only one described as an angle.
			cfg.LoadEntity( "Scanner Model", "A+", "", "Polynomial fit FSBS 2nd order (1/rad)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Scanner Model", "B+", "", "Polynomial fit FSBS 1st order", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Scanner Model", "D+", "", "Polynomial fit FSBS 3rd order (1/rad^2)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Scanner Model", "A-", "", "Polynomial fit Interball 2nd order (1/rad)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "Scanner Model", "B-", "", "Polynomial fit Interball 1st order", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// C- is Angular, and so, like every Angular entry in this section, it is passed
			// InputOutput.
			cfg.LoadEntity( "Scanner Model", "C-", "", "Polynomial fit Interball constant (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.InputOutput );
			cfg.LoadEntity( "Scanner Model", "D-", "", "Polynomial fit Interball 3rd order (1/rad^2)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Tc is described in F, the same unit that the slope entries divide by. It is a double
			// tagged Unknown.
			cfg.LoadEntity( "Scanner Model", "Tc", "", "Compensation Temperature (F)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Scanner Model registers two separate enable flags. This one and EnableT_Compensation
			// share the same description text, so only the key distinguishes them.
			cfg.LoadEntity( "Scanner Model", "EnableCompensation", "", "Enable scanner model compensation", typeof( bool ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Second boolean switch for the Scanner Model section, kept as its own key.
			cfg.LoadEntity( "Scanner Model", "EnableT_Compensation", "", "Enable scanner model compensation", typeof( bool ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// MercuryEncoderCorrection uses EnableCorrection, not the EnableCompensation key the
			// other sections use.
			cfg.LoadEntity( "MercuryEncoderCorrection", "EnableCorrection", "", "Enable the encoder correction for the Mercury encoders", typeof( bool ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Line counts for the two discs are integers; each disc gets the same set of keys:
			// lines, offset constant, cosine and sine coefficients.
			cfg.LoadEntity( "MercuryEncoderCorrection", "Az_Lines", "", "Number of lines on the Az disc", typeof( int ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "MercuryEncoderCorrection", "AZ_K", "", "Offset constant", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// The cosine and sine coefficient sets are single string entries, not one double per
			// coefficient as in the Scanner Model harmonics. Any parsing of the string happens
			// elsewhere.
			cfg.LoadEntity( "MercuryEncoderCorrection", "AZ_A", "", "Az Cosine coeffiecients", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "MercuryEncoderCorrection", "AZ_B", "", "Az Sine coeffiecients", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Elevation keys mirror the azimuth keys above in order and type.
			cfg.LoadEntity( "MercuryEncoderCorrection", "El_Lines", "", "Number of lines on the El disc", typeof( int ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "MercuryEncoderCorrection", "EL_K", "", "Offset constant", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "MercuryEncoderCorrection", "EL_A", "", "El Cosine coeffiecients", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			cfg.LoadEntity( "MercuryEncoderCorrection", "EL_B", "", "El Sine coeffiecients", typeof( string ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Boolean switch closing the Mercury encoder section, unrelated to any unit category.
			cfg.LoadEntity( "MercuryEncoderCorrection", "WriteFiles", "", "Write out diagnostic files", typeof( bool ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// IR-Red laser alignment: two Angular doubles and an enable flag. Unlike the Scanner
			// Model angles they use the shorter call without a ConfigValueType.
			cfg.LoadEntity( "IR-Red laser alignment", "AngularOffset", "", "Angular offset of red laser from IR laser (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "IR-Red laser alignment", "PhaseAngle", "", "Angular rotation about the IR laser from Az. zero (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// Fourth EnableCompensation key, scoped to this laser alignment section.
			cfg.LoadEntity( "IR-Red laser alignment", "EnableCompensation", "", "Enable laser alignment compensation", typeof( bool ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Self-test thresholds: quality limits in dB are Unknown, while offsets and deviations
			// in distance are Linear.
			cfg.LoadEntity( "Self test constants", "MirrorQualityThreshold", "", "Min quality for mirror (dB)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Linear like the two distance thresholds that follow.
			cfg.LoadEntity( "Self test constants", "CurrentMirrorOffset", "", "Offset generated at last selftest (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Self test constants", "MirrorOffsetThreshold", "", "Allowable delta from last seftest (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Self test constants", "MirrorStdThreshold", "", "Allowable deviation in measurements (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true );
			cfg.LoadEntity( "Self test constants", "RefArmQualityThreshold", "", "Min Reference arm quality (dB)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// SSG Encoder Model: an enable flag, two home angles, then harmonic pairs for two
			// encoders. All angles here use the shorter call with no ConfigValueType.
			cfg.LoadEntity( "SSG Encoder Model", "EnableCompensation", "", "Enable encoder model compensation", typeof( bool ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Home positions come before the harmonic terms; both are Angular.
			cfg.LoadEntity( "SSG Encoder Model", "AzimuthHome", "", "Azimuth home position (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "ElevationHome", "", "Elevation home position (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// Alpha2 holds the elevation encoder terms, S and C per order from 1 to 4, sine first.
			// That is 8 keys, with no firmware gate.
			cfg.LoadEntity( "SSG Encoder Model", "Alpha2_S1", "", "Elevation encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Alpha2_C1", "", "Elevation encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Alpha2_S2", "", "Elevation encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Alpha2_C2", "", "Elevation encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Alpha2_S3", "", "Elevation encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Alpha2_C3", "", "Elevation encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Alpha2_S4", "", "Elevation encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Alpha2_C4", "", "Elevation encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// Beta2 repeats the Alpha2 layout for the azimuth encoder: orders 1 to 4, sine then
			// cosine, 8 keys.
			cfg.LoadEntity( "SSG Encoder Model", "Beta2_S1", "", "Azimuth encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Beta2_C1", "", "Azimuth encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Beta2_S2", "", "Azimuth encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Beta2_C2", "", "Azimuth encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Beta2_S3", "", "Azimuth encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Beta2_C3", "", "Azimuth encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Beta2_S4", "", "Azimuth encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Encoder Model", "Beta2_C4", "", "Azimuth encoder - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// SSG Kinematics Model. Here every Linear entry passes ConfigValueType.InputOnly, and
			// every Angular entry uses the shorter call, the reverse of how Scanner Model treats
			// its Angular entries.
			cfg.LoadEntity( "SSG Kinematics Model", "EnableCompensation", "", "Enable scanner model compensation", typeof( bool ), CfgGeneric.CfgEntry.doubleType.Unknown, false, true );
			// Same D1 and D2 keys as in Scanner Model, but here they carry InputOnly; the section
			// name keeps them apart.
			cfg.LoadEntity( "SSG Kinematics Model", "D1", "", "Elevation axis offset from azimuth axis (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "D2", "", "Mirror offset from elevation axis (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			// Alpha1 and Alpha3 are the only Alpha keys in this section; Alpha2 terms are in SSG
			// Encoder Model.
			cfg.LoadEntity( "SSG Kinematics Model", "Alpha1", "", "Non-orthogonality of elevation axis and azimuth axis (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Alpha3", "", "Non-orthogonality of azimuth axis and mirror beam axis (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// Terms grouped as one constant (_Con) plus sine and cosine harmonics of orders 1 to
			// 4: nine keys per quantity. The same layout is used for DeltaTheta, Theta, Xi and
			// DeltaZ.
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_Con", "", "Bearing translation error in direction of beam (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_S1", "", "Bearing translation error in direction of beam - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_C1", "", "Bearing translation error in direction of beam - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_S2", "", "Bearing translation error in direction of beam - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_C2", "", "Bearing translation error in direction of beam - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_S3", "", "Bearing translation error in direction of beam - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_C3", "", "Bearing translation error in direction of beam - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_S4", "", "Bearing translation error in direction of beam - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaTheta_C4", "", "Bearing translation error in direction of beam - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			// Theta follows the nine-key layout of DeltaTheta but is Angular, so it has no
			// ConfigValueType.
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_Con", "", "Bearing pitch wobble in direction of beam (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_S1", "", "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_C1", "", "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_S2", "", "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_C2", "", "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_S3", "", "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_C3", "", "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_S4", "", "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Theta_C4", "", "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// Single Linear entry between the Theta and Xi groups, marked InputOnly like the other
			// distances here.
			cfg.LoadEntity( "SSG Kinematics Model", "H", "", "Distance from the wobble origin to the elevation axis (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			// Xi group: nine Angular keys in the same constant-then-sine-then-cosine order.
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_Con", "", "Bearing roll wobble, normal to beam direction (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_S1", "", "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_C1", "", "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_S2", "", "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_C2", "", "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_S3", "", "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_C3", "", "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_S4", "", "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "Xi_C4", "", "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// X0 and Y0 share one description and repeat keys from Scanner Model; here they are
			// InputOnly.
			cfg.LoadEntity( "SSG Kinematics Model", "X0", "", "Laser offset from azimuth axis (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "Y0", "", "Laser offset from azimuth axis (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			// The two direction terms are Angular and so take the shorter call.
			cfg.LoadEntity( "SSG Kinematics Model", "GammaSinBeta", "", "Laser direction cosines (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			cfg.LoadEntity( "SSG Kinematics Model", "GammaCosBeta", "", "Laser direction cosines (angle)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Angular, false, true );
			// DeltaZ is the last nine-key group and is Linear, so every member passes InputOnly.
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_Con", "", "Vertical motion of elevation axis (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_S1", "", "Vertical motion of elevation axis - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_C1", "", "Vertical motion of elevation axis - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_S2", "", "Vertical motion of elevation axis - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_C2", "", "Vertical motion of elevation axis - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_S3", "", "Vertical motion of elevation axis - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_C3", "", "Vertical motion of elevation axis - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_S4", "", "Vertical motion of elevation axis - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );
			// Final entry. Nothing is returned, and no count or check confirms what was added, so
			// cfg holds whatever the calls above registered.
			cfg.LoadEntity( "SSG Kinematics Model", "DeltaZ_C4", "", "Vertical motion of elevation axis - harmonic (distance)", typeof( double ), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.InputOnly );

		}

		#endregion

	}
}
