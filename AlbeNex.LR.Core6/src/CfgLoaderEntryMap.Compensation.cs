 /*
  * Registers every entry of the compensation configuration on a CfgGeneric object. Each entry
  * comes from one LoadEntity call that gives a section name, a key, a value string, a description,
  * the CLR type of the value and a doubleType tag; some calls also pass two flags and a
  * ConfigValueType. The calls run in a single top-to-bottom pass, grouped by section, and nothing
  * is returned or kept here: every effect goes into the cfg argument. The only branching reads
  * cfg.FirmwareVersion against constants on CfgCompensation to decide whether some groups are
  * registered at all. Those are the extra harmonic terms, the range humidity correction and the
  * calibration limits, so FirmwareVersion has to be set on cfg before this runs.
  */
 using AlbeNex.LR.Common;
 using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6 {
    // This class was put in place because the number of load statements, one
    // per configeration entry, is so great as to trigger an internal compiler problem.
    internal partial class CfgLoaderEntryMap {
        #region EntryMap
        /// <summary>
        /// Static, and holds no state of its own, so its whole outcome is the set of LoadEntity
        /// calls made on cfg. Calling it twice on the same object issues every call twice, and what
        /// that does to existing entries is up to LoadEntity. The entries registered vary only with
        /// cfg.FirmwareVersion, which is read again at each gated block instead of being cached. If
        /// a gate constant changes, or FirmwareVersion changes between those reads, the blocks are
        /// decided independently of one another.
        /// </summary>
        private static void LoadCompensation(CfgGeneric cfg) {
            // These first ones are not really compensation entries, but for the Configuration Utility
            cfg.LoadEntity("", "CfgName", "\"compensation\"",
                "Configuration Type", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Compensation general
            cfg.LoadEntity("Range Calibration Information",
                "Date", "",
                "Date of last range calibration", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Both calibration-history keys are typed string, so the date and the environment are
            // held as free text rather than as a DateTime or a number. Nothing in this method
            // parses them or checks their format.
            cfg.LoadEntity("Range Calibration Information",
                "Environment", "",
                "Environment at time of range calibration", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The four history sections (range calibration, quick, full and complete compensation)
            // each reuse the same two keys, Date and Environment. Only the section name separates,
            // for example, the quick compensation date from the full compensation date. Any lookup
            // that ignores the section cannot tell them apart.
            cfg.LoadEntity("Quick Compensation Information",
                "Date", "",
                "Date of last quick compensation", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Same string type and same empty value string as the range calibration pair above.
            // Each history section is registered as a Date then Environment pair, and that order
            // is kept in all four sections.
            cfg.LoadEntity("Quick Compensation Information",
                "Environment", "",
                "Environment at time of quick compensation", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Full compensation history, registered with the same shape as the quick compensation
            // pair.
            cfg.LoadEntity("Full Compensation Information",
                "Date", "",
                "Date of last full compensation", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Full Compensation Information",
                "Environment", "",
                "Environment at time of full compensation", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Complete compensation history closes the four history sections. Like the others,
            // both keys are typed string and tagged Unknown, since neither holds a distance or an
            // angle.
            cfg.LoadEntity("Complete Compensation Information",
                "Date", "",
                "Date of last complete compensation", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Complete Compensation Information",
                "Environment", "",
                "Environment at time of complete compensation", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);

            // Environment
            cfg.LoadEntity("Environment",
                "StandardPressure", "",
                "Standard air pressure (mbar)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The Environment section pairs four Standard values with four Calibration values of
            // the same quantities: pressure in mbar, air temperature in C, humidity in %, and head
            // temperature in C. All eight are double and tagged Unknown, since none of them is a
            // distance or an angle.
            cfg.LoadEntity("Environment",
                "StandardTemperature", "",
                "Standard air temperature (C)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Environment",
                "StandardHumidity", "",
                "Standard air humidity (%)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Environment",
                "StandardHeadTemperature", "",
                "Standard head temperature (C)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The Calibration values start here and mirror the four Standard values above in the
            // same order: pressure, temperature, humidity, head temperature. A new quantity added
            // to one group would need a matching key in the other to keep the pairing.
            cfg.LoadEntity("Environment",
                "CalibrationPressure", "",
                "Air Pressure (mbar) at calibration", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Environment",
                "CalibrationTemperature", "",
                "Air Temperature (C) at calibration", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Environment",
                "CalibrationHumidity", "",
                "Air Humidity (%) at calibration", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Environment",
                "CalibrationHeadTemperature", "",
                "Head temperature (C) at calibration", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Typed int, unlike the doubles around it. Its description gives the unit as
            // milliseconds, so a stored 1000 stands for one update per second and 250 for four per
            // second.
            cfg.LoadEntity("Environment",
                "UpdatePeriod", "",
                "Envionment update period (msec)", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The key EnableCompensation is registered in five sections of this method:
            // Environment, Scanner Model, IR-Red laser alignment, SSG Encoder Model and SSG
            // Kinematics Model. Each is a separate bool, and only the section name decides which
            // switch is read.
            cfg.LoadEntity("Environment",
                "EnableCompensation", "",
                "Enable environment compensation", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown);

            // Structure
            cfg.LoadEntity("Structure Characteristics",
                "HeadLength", "",
                "Head length (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            // The tag follows the unit. HeadLength, a distance, is tagged Linear, while this
            // per-degree-C expansion coefficient is tagged Unknown because it is neither a
            // distance nor an angle.
            cfg.LoadEntity("Structure Characteristics",
                "HeadThermalExpansion", "",
                "Head thermal expansion (/C)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The minimum and maximum head elevation are both tagged Angular. They form a range as
            // a pair, but nothing in this method checks that the minimum lies below the maximum.
            cfg.LoadEntity("Structure Characteristics",
                "HeadMinElevation", "",
                "Head minimum elevation (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Structure Characteristics",
                "HeadMaxElevation", "",
                "Head maximum elevation (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // Another length in this section, so it carries the Linear tag like HeadLength.
            cfg.LoadEntity("Structure Characteristics",
                "OutsideFiberLength", "",
                "Outside oven fiber length (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            // A per-degree coefficient like HeadThermalExpansion, and tagged Unknown for the same
            // reason.
            cfg.LoadEntity("Structure Characteristics",
                "FiberThermalExpansion", "",
                "Fiber thermal expansion (/C)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);

            // Hardware
            cfg.LoadEntity("Hardware",
                "FiberLengths", "",
                "Fiber lengths", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The sample frequency is a double in MHz and tagged Unknown, because the tag marks
            // distances and angles only.
            cfg.LoadEntity("Hardware",
                "SampleFrequency", "",
                "Sample frequency (MHz)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The only entry in this method tagged UnknownPerLinear, which matches its unit of MHz
            // per distance. The read-only marking appears only in the description text; the call's
            // arguments have the same shape as those of the writable Hardware entries.
            cfg.LoadEntity("Hardware",
                "HzPerMeter", "",
                "(Read-only) (MHz / distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.UnknownPerLinear);
            // Marked read-only in its description text only, like HzPerMeter. It is a plain MHz
            // value, so it is tagged Unknown.
            cfg.LoadEntity("Hardware",
                "ReferenceArmFrequency", "",
                "(Read-only) (MHz)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);

            // Scanner Model
            cfg.LoadEntity("Scanner Model",
                "A1", "",
                "Scanner elevation misalignment (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // Every Angular entry in the Scanner Model section, from A1 down to C-, passes the
            // same trailing arguments: false, true, ConfigValueType.Tilt. The Linear and Unknown
            // entries of this section pass none of these. Keep that pattern when adding an angular
            // term, or the new entry will lack the Tilt class that all its neighbours carry.
            cfg.LoadEntity("Scanner Model",
                "A2", "",
                "Mirror surface misalignment rotation par el. (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3", "",
                "Mirror surface misalignment rotation perp el. (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // Ax and Ay follow the same Angular-plus-Tilt form as A1 to A3.
            cfg.LoadEntity("Scanner Model",
                "Ax", "",
                "Laser insertion rotation about X-axis (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Ay", "",
                "Laser insertion rotation about Y-axis (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // D1 is a distance, so it is tagged Linear and passes no trailing arguments, unlike
            // the angular terms around it. The key D1 also appears in SSG Kinematics Model, where
            // it does carry ConfigValueType.Translation, so the two must be told apart by section.
            cfg.LoadEntity("Scanner Model",
                "D1", "",
                "Distance between scanner axes (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanner Model",
                "D2", "",
                "Distance between el. axis & mirror (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            // X0 and Y0 are distances tagged Linear with no trailing arguments. The same two keys
            // are registered again in SSG Kinematics Model, with ConfigValueType.Translation.
            cfg.LoadEntity("Scanner Model",
                "X0", "",
                "Tilt of laser from az. axis along X-axis (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanner Model",
                "Y0", "",
                "Tilt of laser from az. axis along Y-axis (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            // A slope entry's key is its base key plus "_s", so A1_s belongs with A1. The slope is
            // per degree F, the same unit as the Tc entry further down. It takes the same tag and
            // trailing arguments as its base, which here means Angular with Tilt.
            cfg.LoadEntity("Scanner Model",
                "A1_s", "",
                "A1 Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A2_s", "",
                "A2 Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_s", "",
                "A3 Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Ax_s", "",
                "Ax Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Ay_s", "",
                "Ay Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // D2_s follows its base D2 in being Linear with no trailing arguments. It is the only
            // Linear slope in the section.
            cfg.LoadEntity("Scanner Model",
                "D2_s", "",
                "D2 Slope (distance/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            // Harmonic terms of a base coefficient are keyed base_A<n> and base_B<n>, and the A
            // and B keys come in pairs for each index n. For A1, indices 1 to 6 are always
            // registered; indices 7 to 9 depend on the firmware gate below.
            cfg.LoadEntity("Scanner Model",
                "A1_A1", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_B1", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_A2", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_B2", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // In the A1 series, only the index-2 pair has slopes. They are registered straight
            // after A1_B2, before index 3 starts, and they use the same Angular-plus-Tilt form as
            // the pair they follow.
            cfg.LoadEntity("Scanner Model",
                "A1_A2_s", "",
                "A1_A2 Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_B2_s", "",
                "A1_B2 Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_A3", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_B3", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_A4", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_B4", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_A5", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_B5", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // The index-6 pair is the last A1 harmonic registered whatever the firmware version.
            cfg.LoadEntity("Scanner Model",
                "A1_A6", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A1_B6", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);

            // The A1 series goes on to indices 7, 8 and 9 only when cfg.FirmwareVersion is at
            // least CfgCompensation.MinNineHarmonicsFirmwareVersion; the comparison is >=, so a
            // version equal to the constant qualifies. Below it, the A1 series has 12 harmonic
            // keys plus two slopes. At or above it, the series has 18 plus the same two slopes,
            // and the six keys in this block are never loaded on older firmware.
            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion) {
                // Each entry inside a nine-harmonics block passes "0.0" in the value position,
                // where the ungated harmonics pass an empty string. That is the only way these
                // calls differ from the ungated ones.
                cfg.LoadEntity("Scanner Model",
                    "A1_A7", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A1_B7", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A1_A8", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A1_B8", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A1_A9", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A1_B9", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
            }
            // The A2 series uses odd indices only. Indices 1, 3 and 5 are always registered, and 7
            // and 9 are added by the gate below; A2 has no index-2 terms and no slopes for its
            // harmonics.
            cfg.LoadEntity("Scanner Model",
                "A2_A1", "",
                "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A2_B1", "",
                "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A2_A3", "",
                "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A2_B3", "",
                "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A2_A5", "",
                "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A2_B5", "",
                "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);

            // Same firmware gate as the A1 block. For A2 it adds just four keys, for indices 7 and
            // 9, so below the threshold A2 has 6 harmonic keys and at or above it 10.
            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion) {
                cfg.LoadEntity("Scanner Model",
                    "A2_A7", "0.0",
                    "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A2_B7", "0.0",
                    "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A2_A9", "0.0",
                    "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A2_B9", "0.0",
                    "Mirror surface misalignment rotation par el. harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
            }
            // The A3 harmonics use the same description text as the A1 harmonics, so only the key
            // prefix tells the two series apart. Like A1, A3 runs over indices 1 to 6 here, with 7
            // to 9 gated.
            cfg.LoadEntity("Scanner Model",
                "A3_A1", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_B1", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_A2", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_B2", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // As in the A1 series, only the index-2 pair of A3 has slopes, registered right after
            // A3_B2.
            cfg.LoadEntity("Scanner Model",
                "A3_A2_s", "",
                "A3_A2 Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_B2_s", "",
                "A3_B2 Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_A3", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_B3", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_A4", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_B4", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_A5", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_B5", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_A6", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "A3_B6", "",
                "Scanner elevation misalignment harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);

            // This mirrors the A1 block: six keys for indices 7 to 9, each with "0.0" as its value
            // string. Below the threshold A3 ends at A3_B6.
            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion) {
                cfg.LoadEntity("Scanner Model",
                    "A3_A7", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A3_B7", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A3_A8", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A3_B8", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A3_A9", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "A3_B9", "0.0",
                    "Scanner elevation misalignment harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
            }

            // The D2 harmonics are distances: tagged Linear, with no trailing arguments. They
            // cover indices 1 and 2 only, and no firmware gate extends them.
            cfg.LoadEntity("Scanner Model",
                "D2_A1", "",
                "Distance between el. axis & mirror harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanner Model",
                "D2_B1", "",
                "Distance between el. axis & mirror harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanner Model",
                "D2_A2", "",
                "Distance between el. axis & mirror harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanner Model",
                "D2_B2", "",
                "Distance between el. axis & mirror harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            // Azimuth harmonic keys use the form Az_<n>AzC and Az_<n>AzS, and index 1 is written
            // without a digit. So Az_AzC and Az_AzS are the index-1 pair, Az_2AzC and Az_2AzS the
            // index-2 pair, and so on up to index 6 here.
            cfg.LoadEntity("Scanner Model",
                "Az_AzC", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_AzS", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // In the azimuth series, only the index-1 pair has slopes. They are registered right
            // after that pair, before Az_2AzC.
            cfg.LoadEntity("Scanner Model",
                "Az_AzC_s", "",
                "Az_AzC Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_AzS_s", "",
                "Az_AzS Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_2AzC", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_2AzS", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_3AzC", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_3AzS", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_4AzC", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_4AzS", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_5AzC", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_5AzS", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_6AzC", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "Az_6AzS", "",
                "Azimuth harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);

            // Same gate again. For the azimuth series it adds indices 7, 8 and 9, six keys in all,
            // so Az runs from 12 harmonic keys below the threshold to 18 at or above it.
            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion) {
                cfg.LoadEntity("Scanner Model",
                    "Az_7AzC", "0.0",
                    "Azimuth harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "Az_7AzS", "0.0",
                    "Azimuth harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "Az_8AzC", "0.0",
                    "Azimuth harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "Az_8AzS", "0.0",
                    "Azimuth harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "Az_9AzC", "0.0",
                    "Azimuth harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "Az_9AzS", "0.0",
                    "Azimuth harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
            }

            // The elevation-on-azimuth series El_<n>AzC and El_<n>AzS uses even indices only: 2, 4
            // and 6 here. The index-2 pair is the one that has slopes.
            cfg.LoadEntity("Scanner Model",
                "El_2AzC", "",
                "Elevation harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_2AzS", "",
                "Elevation harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_2AzC_s", "",
                "El_2AzC Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_2AzS_s", "",
                "El_2AzS Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_4AzC", "",
                "Elevation harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_4AzS", "",
                "Elevation harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_6AzC", "",
                "Elevation harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_6AzS", "",
                "Elevation harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);

            // In the elevation-on-azimuth series, the nine-harmonics gate adds only index 8, two
            // keys. That keeps the series to even indices, so there is no index 7 or 9.
            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion) {
                cfg.LoadEntity("Scanner Model",
                    "El_8AzC", "0.0",
                    "Elevation harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
                cfg.LoadEntity("Scanner Model",
                    "El_8AzS", "0.0",
                    "Elevation harmonic (angle)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                    ConfigValueType.Tilt);
            }

            // This pair is registered sine first, then cosine, while the azimuth-indexed pairs
            // above put the C key before the S key. Both keys have their own slope entries right
            // after them.
            cfg.LoadEntity("Scanner Model",
                "El_ElS", "",
                "Elevation harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_ElC", "",
                "Elevation harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_ElS_s", "",
                "El_ElS Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "El_ElC_s", "",
                "El_ElC Slope (angle/F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            // The polynomial coefficients are keyed by letter with a sign suffix: "+" for the FSBS
            // fit and "-" for the Interball fit, per their descriptions. Their units, such as
            // 1/rad and 1/rad^2, are neither distances nor angles, so they are tagged Unknown with
            // no trailing arguments.
            cfg.LoadEntity("Scanner Model",
                "A+", "",
                "Polynomial fit FSBS 2nd order (1/rad)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Scanner Model",
                "B+", "",
                "Polynomial fit FSBS 1st order", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Scanner Model",
                "D+", "",
                "Polynomial fit FSBS 3rd order (1/rad^2)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Scanner Model",
                "A-", "",
                "Polynomial fit Interball 2nd order (1/rad)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Scanner Model",
                "B-", "",
                "Polynomial fit Interball 1st order", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // C- is the only polynomial coefficient whose unit is an angle. It alone among them is
            // tagged Angular and so passes the Tilt trailing arguments, in keeping with the rule
            // for every angular Scanner Model entry.
            cfg.LoadEntity("Scanner Model",
                "C-", "",
                "Polynomial fit Interball constant (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular, false, true,
                ConfigValueType.Tilt);
            cfg.LoadEntity("Scanner Model",
                "D-", "",
                "Polynomial fit Interball 3rd order (1/rad^2)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Tc is in degrees F, unlike the Celsius temperatures of the Environment section. The
            // "/F" slopes above are per degree of this same unit.
            cfg.LoadEntity("Scanner Model",
                "Tc", "",
                "Compensation Temperature (F)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Two separate bool switches in Scanner Model share one description text. Only the
            // keys, EnableCompensation and EnableT_Compensation, distinguish them.
            cfg.LoadEntity("Scanner Model",
                "EnableCompensation", "",
                "Enable scanner model compensation", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Scanner Model",
                "EnableT_Compensation", "",
                "Enable scanner model compensation", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // MercuryEncoder Correction
            cfg.LoadEntity("MercuryEncoderCorrection", "EnableCorrection", "",
                "Enable the encoder correction for the Mercury encoders", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The section name MercuryEncoderCorrection has no spaces, unlike most section names
            // here, and must be used exactly as written. Az_Lines is an int count of lines on the
            // azimuth disc.
            cfg.LoadEntity("MercuryEncoderCorrection", "Az_Lines", "",
                "Number of lines on the Az disc", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // Keys in this section mix casing, with Az_Lines beside AZ_K and El_Lines beside EL_K.
            // Read them back exactly as spelled here.
            cfg.LoadEntity("MercuryEncoderCorrection", "AZ_K", "",
                "Offset constant", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);      
            // The cosine and sine coefficients are typed string, so each key holds all the
            // coefficients for an axis as one text value. Nothing in this method checks how that
            // text is laid out.
            cfg.LoadEntity("MercuryEncoderCorrection", "AZ_A", "",
                "Az Cosine coeffiecients", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("MercuryEncoderCorrection", "AZ_B", "",
                "Az Sine coeffiecients", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("MercuryEncoderCorrection", "El_Lines", "",
                "Number of lines on the El disc", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The elevation keys repeat the azimuth set in the same order: line count, offset
            // constant, cosine and sine coefficients. Keep them parallel when one side changes.
            cfg.LoadEntity("MercuryEncoderCorrection", "EL_K", "",
                "Offset constant", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("MercuryEncoderCorrection", "EL_A", "",
                "El Cosine coeffiecients", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("MercuryEncoderCorrection", "EL_B", "",
                "El Sine coeffiecients", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // A bool switch registered at the end of the encoder correction section.
            cfg.LoadEntity("MercuryEncoderCorrection", "WriteFiles", "",
                "Write out diagnostic files", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown);

            // IR-Red laser alignment
            cfg.LoadEntity("IR-Red laser alignment",
                "AngularOffset", "",
                "Angular offset of red laser from IR laser (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // Both alignment angles are tagged Angular but pass no trailing arguments; the Tilt
            // class is used only in Scanner Model.
            cfg.LoadEntity("IR-Red laser alignment",
                "PhaseAngle", "",
                "Angular rotation about the IR laser from Az. zero (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // The third EnableCompensation key in this method, this one for the IR-Red laser
            // alignment section.
            cfg.LoadEntity("IR-Red laser alignment",
                "EnableCompensation", "",
                "Enable laser alignment compensation", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown);

            // Self Test Constants
            cfg.LoadEntity("Self test constants",
                "MirrorQualityThreshold", "",
                "Min quality for mirror (dB)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The self-test section mixes units. The mirror offset and the two deviation
            // thresholds are distances tagged Linear, while the two quality thresholds are in dB
            // and tagged Unknown.
            cfg.LoadEntity("Self test constants",
                "CurrentMirrorOffset", "",
                "Offset generated at last selftest (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Self test constants",
                "MirrorOffsetThreshold", "",
                "Allowable delta from last seftest (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Self test constants",
                "MirrorStdThreshold", "",
                "Allowable deviation in measurements (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear);
            // The reference arm quality threshold is in dB, the same unit as
            // MirrorQualityThreshold.
            cfg.LoadEntity("Self test constants",
                "RefArmQualityThreshold", "",
                "Min Reference arm quality (dB)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown);

            // SSG Encoder Model
            cfg.LoadEntity("SSG Encoder Model",
                "EnableCompensation", "",
                "Enable encoder model compensation", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // The SSG Encoder Model angles, including both home positions, are tagged Angular
            // without trailing arguments.
            cfg.LoadEntity("SSG Encoder Model",
                "AzimuthHome", "",
                "Azimuth home position (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "ElevationHome", "",
                "Elevation home position (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // The elevation encoder harmonics are keyed Alpha2_S<n> and Alpha2_C<n> for n from 1
            // to 4, sine before cosine. No firmware gate extends them; the nine-harmonics gate
            // covers only Scanner Model.
            cfg.LoadEntity("SSG Encoder Model",
                "Alpha2_S1", "",
                "Elevation encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Alpha2_C1", "",
                "Elevation encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Alpha2_S2", "",
                "Elevation encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Alpha2_C2", "",
                "Elevation encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Alpha2_S3", "",
                "Elevation encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Alpha2_C3", "",
                "Elevation encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Alpha2_S4", "",
                "Elevation encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Alpha2_C4", "",
                "Elevation encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // The azimuth encoder harmonics use the same S-then-C layout over indices 1 to 4 with
            // the prefix Beta2, so the section holds eight keys per axis.
            cfg.LoadEntity("SSG Encoder Model",
                "Beta2_S1", "",
                "Azimuth encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Beta2_C1", "",
                "Azimuth encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Beta2_S2", "",
                "Azimuth encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Beta2_C2", "",
                "Azimuth encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Beta2_S3", "",
                "Azimuth encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Beta2_C3", "",
                "Azimuth encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Beta2_S4", "",
                "Azimuth encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Encoder Model",
                "Beta2_C4", "",
                "Azimuth encoder - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);

            // SSG Kinematics Model
            cfg.LoadEntity("SSG Kinematics Model",
                "EnableCompensation", "",
                "Enable scanner model compensation", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown);
            // SSG Kinematics Model reverses the Scanner Model rule. Here every Linear entry passes
            // false, true, ConfigValueType.Translation, while the Angular entries pass no trailing
            // arguments. D1 and D2 here are separate from the Scanner Model keys of the same
            // names.
            cfg.LoadEntity("SSG Kinematics Model",
                "D1", "",
                "Elevation axis offset from azimuth axis (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "D2", "",
                "Mirror offset from elevation axis (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            // Alpha1 and Alpha3 are angles and, in this section, carry no trailing arguments.
            cfg.LoadEntity("SSG Kinematics Model",
                "Alpha1", "",
                "Non-orthogonality of elevation axis and azimuth axis (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Alpha3", "",
                "Non-orthogonality of azimuth axis and mirror beam axis (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // The DeltaTheta, Theta, Xi and DeltaZ series each have a constant term keyed _Con,
            // followed by S and C pairs for indices 1 to 4. That makes nine keys per series,
            // always registered with no firmware gate.
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_Con", "",
                "Bearing translation error in direction of beam (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_S1", "",
                "Bearing translation error in direction of beam - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_C1", "",
                "Bearing translation error in direction of beam - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_S2", "",
                "Bearing translation error in direction of beam - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_C2", "",
                "Bearing translation error in direction of beam - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_S3", "",
                "Bearing translation error in direction of beam - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_C3", "",
                "Bearing translation error in direction of beam - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_S4", "",
                "Bearing translation error in direction of beam - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaTheta_C4", "",
                "Bearing translation error in direction of beam - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            // The Theta series is angular, so unlike DeltaTheta it passes no ConfigValueType.
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_Con", "",
                "Bearing pitch wobble in direction of beam (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_S1", "",
                "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_C1", "",
                "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_S2", "",
                "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_C2", "",
                "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_S3", "",
                "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_C3", "",
                "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_S4", "",
                "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Theta_C4", "",
                "Bearing pitch wobble in direction of beam - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // H is a distance, so it takes the Translation trailing arguments like the other
            // Linear entries of this section.
            cfg.LoadEntity("SSG Kinematics Model",
                "H", "",
                "Distance from the wobble origin to the elevation axis (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            // The Xi series has the same nine-key layout as Theta and is likewise Angular with no
            // trailing arguments.
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_Con", "",
                "Bearing roll wobble, normal to beam direction (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_S1", "",
                "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_C1", "",
                "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_S2", "",
                "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_C2", "",
                "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_S3", "",
                "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_C3", "",
                "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_S4", "",
                "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "Xi_C4", "",
                "Bearing roll wobble, normal to beam direction - harmonic (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // The same key as Scanner Model X0, but here it is registered with
            // ConfigValueType.Translation. Y0 follows with an identical description, so only the
            // key separates them.
            cfg.LoadEntity("SSG Kinematics Model",
                "X0", "",
                "Laser offset from azimuth axis (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "Y0", "",
                "Laser offset from azimuth axis (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            // The two direction terms share one description and are tagged Angular without
            // trailing arguments.
            cfg.LoadEntity("SSG Kinematics Model",
                "GammaSinBeta", "",
                "Laser direction cosines (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("SSG Kinematics Model",
                "GammaCosBeta", "",
                "Laser direction cosines (angle)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Angular);
            // The DeltaZ series is a distance, so all nine of its keys carry Translation, as the
            // DeltaTheta series does.
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_Con", "",
                "Vertical motion of elevation axis (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_S1", "",
                "Vertical motion of elevation axis - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_C1", "",
                "Vertical motion of elevation axis - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_S2", "",
                "Vertical motion of elevation axis - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_C2", "",
                "Vertical motion of elevation axis - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_S3", "",
                "Vertical motion of elevation axis - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_C3", "",
                "Vertical motion of elevation axis - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_S4", "",
                "Vertical motion of elevation axis - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);
            cfg.LoadEntity("SSG Kinematics Model",
                "DeltaZ_C4", "",
                "Vertical motion of elevation axis - harmonic (distance)", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Linear, false, true,
                ConfigValueType.Translation);

            // This gate uses its own constant, MinRangeHumidityCorrectionFirmwareVersion, and is
            // decided separately from the nine-harmonics gate. Firmware that meets only one of the
            // two thresholds gets only that gate's entries. Unlike the harmonic gates, these three
            // entries pass an empty value string.
            if (cfg.FirmwareVersion >= CfgCompensation.MinRangeHumidityCorrectionFirmwareVersion) {
                cfg.LoadEntity("Range Humidity Correction",
                    "CalOvenHumidity", "",
                    "Oven relative humidity at Range Calibration", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                cfg.LoadEntity("Range Humidity Correction",
                    "HumiditySlope", "",
                    "Slope of humidity correction", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                // This bool switch is registered only inside the humidity gate, so on older
                // firmware the key does not exist at all.
                cfg.LoadEntity("Range Humidity Correction",
                    "ApplyHumidityCorrection", "",
                    "Apply correction", typeof(bool),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
            }

            // The calibration limits have a third, separate gate, CalibrationLimitsVersion. It
            // registers twelve entries, and each passes a numeric value string rather than an
            // empty one.
            if (cfg.FirmwareVersion >= CfgCompensation.CalibrationLimitsVersion) {
                // 20.0e-3 is 0.02 in the MHz unit its description names.
                cfg.LoadEntity("CalibrationLimits",
                    "LinearityMax", "20.0e-3",
                    "Max Linearity [MHz]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                // Each limit pair is registered Min then Max, and in every pair here the Min text
                // is below the Max text: head temperature 6.0 to 40.0, pressure 500.0 to 1500.0,
                // humidity 0.0 to 100.0, air temperature 6.0 to 40.0, inner oven 20.0 to 35.0.
                // Nothing in this method enforces that ordering if the values change.
                cfg.LoadEntity("CalibrationLimits",
                    "HeadTempMin", "6.0",
                    "Min Head Temp [C]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                cfg.LoadEntity("CalibrationLimits",
                    "HeadTempMax", "40.0",
                    "Max Head Temp [C]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                // The pressure limits are in mbar, the same unit as the Environment pressure
                // entries.
                cfg.LoadEntity("CalibrationLimits",
                    "AirPressureMin", "500.0",
                    "Min Air Pressure [mbar]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                cfg.LoadEntity("CalibrationLimits",
                    "AirPressureMax", "1500.0",
                    "Max Air Pressure [mbar]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                // The humidity limits span the whole 0 to 100 percent range.
                cfg.LoadEntity("CalibrationLimits",
                    "AirHumidityMin", "0.0",
                    "Min Air Humidity [%]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                cfg.LoadEntity("CalibrationLimits",
                    "AirHumidityMax", "100.0",
                    "Max Air Humidity [%]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                // The air temperature limits reuse the 6.0 to 40.0 C span of the head temperature
                // limits.
                cfg.LoadEntity("CalibrationLimits",
                    "AirTempMin", "6.0",
                    "Min Air Temp [C]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                cfg.LoadEntity("CalibrationLimits",
                    "AirTempMax", "40.0",
                    "Max Air Temp [C]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                // The inner oven range, 20.0 to 35.0 C, is narrower than the air and head ranges.
                cfg.LoadEntity("CalibrationLimits",
                    "InnerOvenTempMin", "20.0",
                    "Min Inner Oven Temp [C]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                cfg.LoadEntity("CalibrationLimits",
                    "InnerOvenTempMax", "35.0",
                    "Max Inner Oven Temp [C]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
                // The only limit with no Min/Max partner. It is a single value of 4.0 C.
                cfg.LoadEntity("CalibrationLimits",
                    "OuterOvenTempRelative", "4.0",
                    "Outer Oven Temp Relative [C]", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown);
            }

            // Registered after every gated block and with no gate of its own, so this is the last
            // entry on every firmware version. The level is an int, and its description lists
            // levels 0 to 6.
            cfg.LoadEntity("Logger",
                "LoggerLevel", "",
                 "Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)", typeof(int),
                 CfgGeneric.CfgEntry.doubleType.Unknown);
        }
        #endregion
    }
}
