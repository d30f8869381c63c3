/*
 * Declares the full list of entries for five named configurations by calling LoadEntity on the
 * CfgGeneric passed in, one call per entry. Each private static Load method works only through
 * side effects on that object and returns nothing. Each begins with an entry named CfgName with an
 * empty first argument, then adds its remaining entries group by group. The methods share no state
 * and never call one another, so any one can run alone against its own CfgGeneric. Every call
 * passes false, true and ConfigValueType.Directory as its last three arguments; only two entries
 * pass doubleType.Time instead of doubleType.Unknown.
 */
using System;
using System.Xml.Serialization;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5
{
    partial class CfgLoaderEntryMap
    {
        #region Types

        /// <summary>
        /// Has the same shape as every Load method in this file: one CfgGeneric in, nothing out.
        /// Because of that, a method group such as LoadSupervisor converts to this delegate, so a
        /// set of entries can be chosen as a value and invoked later without a switch on its name.
        /// </summary>
        public delegate void LoadEntryHandler(CfgGeneric cfg);

        #endregion

        #region Implementation

        /// <summary>
        /// Loads CameraCal configuration data.
        /// </summary>
        private static void LoadCameraCal(CfgGeneric cfg)
        {
            // Declares 40 entries under three first-argument values: empty (CfgName and Valid),
            // Settings (22 doubles) and CirclePointingModel (an Enable flag and 15 doubles).
            // CfgName is the only one with a non-empty default. Its C# literal holds embedded
            // escaped quotes, so the text passed is cameracal wrapped in double quote characters.
            // The other Load methods use this same quoted form for their CfgName defaults.
            cfg.LoadEntity("", "CfgName", "\"cameracal\"", "Configuration Type", typeof(System.String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // Valid passes an empty default, like every entry in this file except CfgName, so its
            // starting value is whatever LoadEntity gives an empty default.
            cfg.LoadEntity("", "Valid", "", "Valid calibration settings.", typeof(System.Boolean), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // This method writes types as System.Double, System.Boolean and System.String, while
            // the other methods use the double, bool and string keywords. These are the same Type
            // objects, so the two spellings declare identical kinds of entry. For these Settings
            // entries the description simply repeats the key name.
            cfg.LoadEntity("Settings", "InitialOffsetX", "", "InitialOffsetX", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "InitialOffsetY", "", "InitialOffsetY", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // C0 to C3, Z0 to Z3 and F0 to F3 are three runs of four doubles with matching
            // suffixes. Each description is only the key name, so nothing in this call says what a
            // coefficient means.
            cfg.LoadEntity("Settings", "C0", "", "C0", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "C1", "", "C1", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "C2", "", "C2", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "C3", "", "C3", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "Z0", "", "Z0", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "Z1", "", "Z1", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "Z2", "", "Z2", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "Z3", "", "Z3", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "F0", "", "F0", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "F1", "", "F1", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "F2", "", "F2", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "F3", "", "F3", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // FinalSpin, FinalOffsetX and FinalOffsetY pair by name with InitialOffsetX and
            // InitialOffsetY above. All of them are plain doubles with no unit and no default
            // given.
            cfg.LoadEntity("Settings", "FinalSpin", "", "FinalSpin", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "FinalOffsetX", "", "FinalOffsetX", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "FinalOffsetY", "", "FinalOffsetY", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "EllipseAxisX", "", "EllipseAxisX", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "EllipseAxisY", "", "EllipseAxisY", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "AzShift", "", "AzShift", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Settings", "E0", "", "E0", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // The key is passed exactly as written, m_ prefix and casing included, so any
            // name-based match against it has to use this same text.
            cfg.LoadEntity("Settings", "m_dSacDTR", "", "m_dSacDTR", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // The X entries from dDX to dCX and the Y entries from dDY to dCY repeat the same
            // seven descriptions in the same order. To keep the two sets parallel, add or remove a
            // parameter in both at the matching place.
            cfg.LoadEntity("CirclePointingModel", "Enable", "", "Enable the circular pointing model.", typeof(System.Boolean), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dDX", "", "Distance from mirror to zoom intersection", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dZdX", "", "Distance from camera to laser intersection", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dThetaX", "", "Angle between zoom center and red laser", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dPhiX", "", "Field of view for 18x zoom", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // dAX, dBX and dCX share one description text, so only the key name tells the three
            // coefficients apart. The same holds for dAY, dBY and dCY below.
            cfg.LoadEntity("CirclePointingModel", "dAX", "", "Quadratic coefficient for offsets due to zoom", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dBX", "", "Quadratic coefficient for offsets due to zoom", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dCX", "", "Quadratic coefficient for offsets due to zoom", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dDY", "", "Distance from mirror to zoom intersection", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dZdY", "", "Distance from camera to laser intersection", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dThetaY", "", "Angle between zoom center and red laser", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dPhiY", "", "Field of view for 18x zoom", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dAY", "", "Quadratic coefficient for offsets due to zoom", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dBY", "", "Quadratic coefficient for offsets due to zoom", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("CirclePointingModel", "dCY", "", "Quadratic coefficient for offsets due to zoom", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // dRotation is the only CirclePointingModel double with no X or Y twin. It closes the
            // group, giving 16 entries under this first argument.
            cfg.LoadEntity("CirclePointingModel", "dRotation", "", "Angular offset (from azimuth)", typeof(System.Double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
        }

        /// <summary>
        /// Loads Environment task configuration data.
        /// </summary>
        private static void LoadEnvironment(CfgGeneric cfg)
        {
            // Declares 33 entries: four with an empty first argument, three under Hygroclip and 26
            // under ADC. Of the 26 ADC entries, 13 are written out and 13 come from the probe
            // loop. Here CfgName's quoted default is environment.
            cfg.LoadEntity("", "CfgName", "\"environment\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("", "Broadcast", string.Empty, "Enable broadcasting", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // BroadcastDelay and NumAverage are ints. The millisecond unit for the delay appears
            // only in the description text; nothing in this call records or checks it.
            cfg.LoadEntity("", "BroadcastDelay", string.Empty, "Broadcast delay (msec)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("", "NumAverage", string.Empty, "Number of samples to average", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // The key Enable appears both under Hygroclip and under ADC. The two calls differ only
            // in their first argument, so that argument is what separates them.
            cfg.LoadEntity("Hygroclip", "PortNumber", string.Empty, "Port number", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Hygroclip", "Enable", string.Empty, "Enable hygroclip", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // EnvUpdateRate is an int passed with doubleType.Unknown. Unlike the two Time-tagged
            // entries elsewhere in this file, it carries no unit tag.
            cfg.LoadEntity("Hygroclip", "EnvUpdateRate", string.Empty, "Hygcroclip Update Rate", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // Every ADC entry is typed string except Enable, which is bool. That includes the
            // control port and each temperature, PD, current and TEC channel, so none of these
            // values is declared as a number here.
            cfg.LoadEntity("ADC", "ControlPort", string.Empty, "I/O port for control word", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "Enable", string.Empty, "Enable ADC", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "OuterOvenTemp", string.Empty, "Outer oven temperature", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "InnerOvenTemp", string.Empty, "Inner oven temperature", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "HeadTemp", string.Empty, "Head temperature", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "AirPressure", string.Empty, "Air pressure", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "IRLaserPD", string.Empty, "IR laser PD", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "FiberLaserPD", string.Empty, "Fiber laser PD", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "FiberLaserCurrent", string.Empty, "Fiber laser current", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "IRLaserCurrent", string.Empty, "IR laser current", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "IRLaserTEC", string.Empty, "IR laser TEC", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "InnerOvenTEC", string.Empty, "Inner oven TEC", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("ADC", "OuterOvenTEC", string.Empty, "Outer oven TEC", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // Runs 13 times with i from 0 through 12, adding one ADC probe entry on each pass.
            for (int i=0; i<13; i++ )
            {
                // The d2 format pads to two digits, and i + 1 makes the names start at 1. So i = 0
                // gives ExternalProbe01, i = 8 gives ExternalProbe09 and i = 12 gives
                // ExternalProbe13.
                string name = string.Format("ExternalProbe{0:d2}", i + 1);
                // All 13 probe entries share the description "External probe" and the string type;
                // only the generated name differs between them.
                cfg.LoadEntity("ADC", name, string.Empty, "External probe", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            }
        }

        /// <summary>
        /// Loads Environment diagnostic configuation data.
        /// </summary>
        private static void LoadEnvDiagnostics(CfgGeneric cfg)
        {
            // Declares 38 entries: CfgName (default diagnostics), one Environment entry, then six
            // sections with six keys each. Every section repeats Enabled, FilterLength,
            // MinValidValue, MaxValidValue, SettleLength and SettleThreshold in that order with
            // the same types. The section names contain spaces and hyphens, and they are passed
            // exactly as written.
            cfg.LoadEntity("", "CfgName", "\"diagnostics\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // Environment
            cfg.LoadEntity("Environment", "UpdatePeriod", string.Empty, "Envionment update period (msec)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // Air Temperature:
            cfg.LoadEntity("Temperature - Air", "Enabled", string.Empty, "Enable", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // Both window lengths, FilterLength here and SettleLength below, are ints. In every
            // section, Enabled is also declared as int rather than bool.
            cfg.LoadEntity("Temperature - Air", "FilterLength", string.Empty, "Mean window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Air", "MinValidValue", string.Empty, "Minimum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // MinValidValue and MaxValidValue are separate doubles. Nothing in this method
            // requires the minimum to be below the maximum.
            cfg.LoadEntity("Temperature - Air", "MaxValidValue", string.Empty, "Maximum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Air", "SettleLength", string.Empty, "Settle window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // SettleThreshold is a double, while its window length SettleLength is an int. The
            // description "Maximum settle std" is the only statement of what the threshold is
            // compared against.
            cfg.LoadEntity("Temperature - Air", "SettleThreshold", string.Empty, "Maximum settle std", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            
            // Outer Oven Temperature:
            cfg.LoadEntity("Temperature - Outer Oven", "Enabled", string.Empty, "Enable", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // Same six keys, types and order as the Temperature - Air block; only the first
            // argument changes. To add a key across all sections, repeat it in each of the six
            // blocks.
            cfg.LoadEntity("Temperature - Outer Oven", "FilterLength", string.Empty, "Mean window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Outer Oven", "MinValidValue", string.Empty, "Minimum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Outer Oven", "MaxValidValue", string.Empty, "Maximum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Outer Oven", "SettleLength", string.Empty, "Settle window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Outer Oven", "SettleThreshold", string.Empty, "Maximum settle std", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            
            // Inner Oven Temperature:
            cfg.LoadEntity("Temperature - Inner Oven", "Enabled", string.Empty, "Enable", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Inner Oven", "FilterLength", string.Empty, "Mean window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Inner Oven", "MinValidValue", string.Empty, "Minimum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Inner Oven", "MaxValidValue", string.Empty, "Maximum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Inner Oven", "SettleLength", string.Empty, "Settle window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Temperature - Inner Oven", "SettleThreshold", string.Empty, "Maximum settle std", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // TEC - IR laser Temperature:
            cfg.LoadEntity("TEC - IR Laser", "Enabled", string.Empty, "Enable", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // The three TEC sections follow the same six-key pattern as the three temperature
            // sections. Only the first argument changes, from "TEC - IR Laser" through "TEC -
            // Outer Oven".
            cfg.LoadEntity("TEC - IR Laser", "FilterLength", string.Empty, "Mean window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - IR Laser", "MinValidValue", string.Empty, "Minimum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - IR Laser", "MaxValidValue", string.Empty, "Maximum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - IR Laser", "SettleLength", string.Empty, "Settle window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - IR Laser", "SettleThreshold", string.Empty, "Maximum settle std", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            
            // TEC - Inner Oven Temperature:
            cfg.LoadEntity("TEC - Inner Oven", "Enabled", string.Empty, "Enable", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Inner Oven", "FilterLength", string.Empty, "Mean window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Inner Oven", "MinValidValue", string.Empty, "Minimum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Inner Oven", "MaxValidValue", string.Empty, "Maximum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Inner Oven", "SettleLength", string.Empty, "Settle window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Inner Oven", "SettleThreshold", string.Empty, "Maximum settle std", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            
            // TEC - Outer Oven Temperature:
            cfg.LoadEntity("TEC - Outer Oven", "Enabled", string.Empty, "Enable", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Outer Oven", "FilterLength", string.Empty, "Mean window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Outer Oven", "MinValidValue", string.Empty, "Minimum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Outer Oven", "MaxValidValue", string.Empty, "Maximum valid value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("TEC - Outer Oven", "SettleLength", string.Empty, "Settle window length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // This is the last of the 36 per-section entries. With CfgName and Environment
            // UpdatePeriod, it brings the method to 38 calls.
            cfg.LoadEntity("TEC - Outer Oven", "SettleThreshold", string.Empty, "Maximum settle std", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
        }

        /// <summary>
        /// Loads Supervisor task configuration data.
        /// </summary>
        private static void LoadSupervisor(CfgGeneric cfg)
        {
            // Declares 141 entries: CfgName plus seven more with an empty first argument, three
            // under DiskSpaceMonitor, two under Debug and 128 under Tasks. The CfgName default
            // here is Supervisor with a capital S, whereas the other methods use all-lowercase
            // names.
            cfg.LoadEntity("", "CfgName", "\"Supervisor\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // General
            cfg.LoadEntity("", "PingDelay", string.Empty, "Time between pings (msec)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // PingDelay and PingTimeout are both ints, but their descriptions give different
            // units: milliseconds for the delay, seconds for the timeout.
            cfg.LoadEntity("", "PingTimeout", string.Empty, "Time to wait for a response (sec)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // LogFilePath and InstallPath are plain strings with empty defaults; no path form or
            // existence is checked here.
            cfg.LoadEntity("", "LogFilePath", string.Empty, "Path and name of log file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("", "InstallPath", string.Empty, "Path to root install dir", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // TaskFilter and SeverityFilter are declared as strings, so any list or level format
            // they carry is not expressed by this declaration.
            cfg.LoadEntity("", "TaskFilter", string.Empty, "Filters events by task", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("", "SeverityFilter", string.Empty, "Filters events by severity", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("", "ForceStdOut", string.Empty, "Print messages to screen and send to client", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // Disk space
            cfg.LoadEntity("DiskSpaceMonitor", "DriveSizeWarn", string.Empty, "(MB) Warn client when free space on drive is low", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // DriveSizeWarn and DriveSizeError are doubles in megabytes per their descriptions.
            // The warn level describes low space and the error level very low space, but nothing
            // here requires one to be larger than the other.
            cfg.LoadEntity("DiskSpaceMonitor", "DriveSizeError", string.Empty, "(MB) Warn client when free space on drive is very low", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // This is one of only two entries in this file passed doubleType.Time; the other is
            // UpdatePeriod in LoadTargetTask. Here the type is double and the description gives
            // minutes.
            cfg.LoadEntity("DiskSpaceMonitor", "DriveWarnCycle", string.Empty, "Minutes to wait between disk space warnings", typeof(double), CfgGeneric.CfgEntry.doubleType.Time, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // Debug
            cfg.LoadEntity("Debug", "Verbose", string.Empty, "Display debug messages", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // Verbose and LogEvents are the two bool entries under Debug.
            cfg.LoadEntity("Debug", "LogEvents", string.Empty, "Write events to a log file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);

            // Tasks
            for (int i = 0; i < 32; i++)
            {
                // Runs 32 times with i from 0 through 31, adding four Tasks entries per pass for
                // 128 in all. Plain d has no padding, so names run Task0, Task9, Task10 up to
                // Task31, unlike the two-digit probe names.
                string name = string.Format("Task{0:d}", i);
                cfg.LoadEntity("Tasks", name, string.Empty, "Name of Executable", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
                name = string.Format("Dependency{0:d}", i);
                // The Dependency entry shares its index with the Task entry of the same pass; for
                // example, Dependency3 goes with Task3. It is typed string even though its
                // description calls it a bit field, so no bit layout is set here.
                cfg.LoadEntity("Tasks", name, string.Empty, "Bit field describes dependencies to other tasks", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
                name = string.Format("Enabled{0:d}", i);
                // Enabled entries are bools indexed like the Task entries, so Enabled0 to
                // Enabled31 line up with Task0 to Task31.
                cfg.LoadEntity("Tasks", name, string.Empty, "Enabled", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
                name = string.Format("Timeout{0:d}", i);
                // Timeout entries are ints whose description states no unit.
                cfg.LoadEntity("Tasks", name, string.Empty, "Timeout", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            }
        }

        /// <summary>
        /// Loads TargetTask configuration data.
        /// </summary>
        private static void LoadTargetTask(CfgGeneric cfg)
        {
            // Declares four entries: CfgName with default target, then three under Logging.
            cfg.LoadEntity("", "CfgName", "\"target\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            cfg.LoadEntity("Logging", "EnableTarget", string.Empty, "Enable target logging", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // EnableTarget and PseudoVision are independent bool flags; neither call refers to the
            // other.
            cfg.LoadEntity("Logging", "PseudoVision", string.Empty, "Enable PseudoVision parameter logging", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
            // UpdatePeriod here is an int tagged doubleType.Time. It is the second of the two
            // Time-tagged entries in this file, beside the double DriveWarnCycle in
            // LoadSupervisor.
            cfg.LoadEntity("Logging", "UpdatePeriod", string.Empty, "Environment update period", typeof(int), CfgGeneric.CfgEntry.doubleType.Time, false, true, AlbeNex.LR.Core.ConfigValueType.Directory);
        }
        #endregion
    }
}
