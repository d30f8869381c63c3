/*
 * Describes to a CfgGeneric the sections and keys that make up each of several configuration
 * types, using one LoadEntity call per key. Each private static method takes the CfgGeneric and
 * registers a root-level CfgName entry naming its configuration type. It then registers its
 * sections in turn. Every method has the void(CfgGeneric) shape of the LoadEntryHandler delegate
 * declared here. Some entries depend on cfg.FirmwareVersion, so that property must already hold
 * the device's version when a method runs. Two methods build numbered keys in loops, and the
 * tooling-ball defocus map adds shared groups through the LoadDspParameters, LoadScannerParameters
 * and LoadBasicDebugParameters helpers.
 */
using AlbeNex.LR.Core;
using System;

// ================================================================================================
/// @class    CfgLoaderEntryMap
/// @brief    Configuration file loader related map to component configurations.
// ================================================================================================

namespace AlbeNex.LR.Core6
{
    internal partial class CfgLoaderEntryMap
    {

        // ============================================================================================
        /// @brief   Load routine handler
        /// @param   [CfgGeneric] cfg Configuration file generic methods.
        // ============================================================================================
        public delegate void LoadEntryHandler(CfgGeneric cfg);

        // ================================================================================================
        /// @fn       LoadEnvironment
        /// @brief    Configuration internal reference to config file.
        /// @param    [CfgGeneric] cfg Generic configuration file.
        /// @remark   The parameters are only set if the configuration file has a matching entry. 
        ///           Otherwise the data field values remain unchanged since initialization. The 
        ///           configuration file values take precedence over the initialization values.
        // ================================================================================================

        private static void LoadEnvironment(CfgGeneric cfg)
        {
            // Each map opens with a root-level CfgName entry, using an empty section name. In this
            // file it is the only entry with a non-empty third argument, and that string carries
            // its own quote characters: the literal passed is the word environment wrapped in
            // double quotes.
            cfg.LoadEntity("", "CfgName", "\"environment\"", "Configuration Type", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // Broadcast, BroadcastDelay and NumAverage sit at root level beside CfgName, because
            // their section argument is also the empty string.
            cfg.LoadEntity("", "Broadcast", "", "Enable broadcasting", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // BroadcastDelay is declared int and described in milliseconds. NumAverage below is
            // likewise an int count of samples.
            cfg.LoadEntity("", "BroadcastDelay", "", "Broadcast delay (msec)", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity("", "NumAverage", "", "Number of samples to average", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // The Hygroclip section begins here. PortNumber and EnvUpdateRate are ints and Enable
            // is a bool. The key name Enable is registered again under ADC, with each call naming
            // its own section.
            cfg.LoadEntity("Hygroclip", "PortNumber", "", "Port number", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity("Hygroclip", "Enable", "", "Enable hygroclip", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity("Hygroclip", "EnvUpdateRate", "", "Hygcroclip Update Rate", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // The ADC section begins here. Apart from Enable, every ADC key in this method is
            // declared as string, including ControlPort, every channel entry and the thirteen
            // ExternalProbe keys.
            cfg.LoadEntity("ADC", "ControlPort", "", "I/O port for control word", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity("ADC", "Enable", "", "Enable ADC", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
	    	cfg.LoadEntity("ADC", "OuterOvenTemp", "", "Outer oven temperature", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
	    	cfg.LoadEntity("ADC", "InnerOvenTemp", "", "Inner oven temperature", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
		    cfg.LoadEntity("ADC", "HeadTemp", "", "Head temperature", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
		    cfg.LoadEntity("ADC", "AirPressure", "", "Air pressure", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
    		cfg.LoadEntity("ADC", "IRLaserPD", "", "IR laser PD", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // A Major version of 8 or more swaps one ADC channel. Firmware 8.x registers
            // InnerOvenHumidity and firmware 7.x registers FiberLaserPD, so exactly one of the two
            // keys exists for a given version. Only Major is compared here, not the full version
            // as in the Warm Up check below.
            if (cfg.FirmwareVersion.Major >= 8u)
            {
                // InnerOvenHumidity stays in the ADC section and keeps the string type of the
                // channel entries.
                cfg.LoadEntity("ADC", "InnerOvenHumidity", "", "Inner Oven Humidity", typeof(string),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            }
            else
            {
			    // Older firmware gets FiberLaserPD in the same slot of the ADC list instead.
			    cfg.LoadEntity("ADC", "FiberLaserPD", "", "Fiber laser PD", typeof(string),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            }
		    // FiberLaserCurrent is outside the firmware branch, so it is registered whatever the
		    // version is.
		    cfg.LoadEntity("ADC", "FiberLaserCurrent", "", "Fiber laser current", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
		    cfg.LoadEntity("ADC", "IRLaserCurrent", "", "IR laser current", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
		    cfg.LoadEntity("ADC", "IRLaserTEC", "", "IR laser TEC", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
		    cfg.LoadEntity("ADC", "InnerOvenTEC", "", "Inner oven TEC", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
		    cfg.LoadEntity("ADC", "OuterOvenTEC", "", "Outer oven TEC", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
		    // Both Hygro coefficient keys are registered under ADC, not under the Hygroclip
		    // section above, even though their descriptions name the HygroClip.
		    cfg.LoadEntity("ADC", "HygroTempCoeff", "", "HygroClip Temp", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
		    cfg.LoadEntity("ADC", "HygroHumidCoeff", "", "HygroClip Humidity", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // Registers thirteen external probe keys. i runs from 0 to 12 and i+1 is formatted
            // with d2, giving ExternalProbe01 through ExternalProbe13. Changing the bound changes
            // how many probe keys exist, and a bound above 99 would produce three-digit names.
            for (int i=0; i < 13; i++)
            {
                // The d2 format pads to two digits, so i = 0 gives ExternalProbe01 and i = 12
                // gives ExternalProbe13.
                string adcName = string.Format("ExternalProbe{0:d2}", i+1);
                // All thirteen probe keys share one description and the string type, so only the
                // generated key name tells them apart.
                cfg.LoadEntity("ADC", adcName, "", "External probe", typeof(string),  
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            }

			// ========================================================================================
	    	// Hardware stability check items
			// ========================================================================================
            if (cfg.FirmwareVersion >= MinEnvironWarmUpTimerFirmwareVersion)
            {
    		    // The Warm Up entries exist only when the full firmware version compares at least
    		    // equal to MinEnvironWarmUpTimerFirmwareVersion. Each passes false as the eighth
    		    // argument, where the other environment entries pass true.
    		    cfg.LoadEntity("Warm Up", "Enable", "", "Enable Stability Check for Stack Light", typeof(bool),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, false, 0, null, false, "");
    		    // StabilityBroadcast is an int rate in milliseconds, per its description, and sits
    		    // in the Warm Up section, not with the root-level Broadcast keys.
    		    cfg.LoadEntity("Warm Up", "StabilityBroadcast", "", "Rate to Broadcast Stability Check (msec)", typeof(int),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, false, 0, null, false, "");
    		    // InnerOvenTempSpread and HeadTempSpread are the two double tolerances of the
    		    // stability check, both described in degrees C.
    		    cfg.LoadEntity("Warm Up", "InnerOvenTempSpread", "", "Inner oven temparture spread tolerance (degrees C)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, false, 0, null, false, "");
    		    cfg.LoadEntity("Warm Up", "HeadTempSpread", "", "Head temperature spread tolerance (degrees C)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, false, 0, null, false, "");
                // StabilityTime is the only Warm Up key tagged doubleType.Time instead of Unknown.
                // Its description gives seconds.
                cfg.LoadEntity("Warm Up", "StabilityTime", "", "Stability time (seconds)", typeof(double),
                    CfgGeneric.CfgEntry.doubleType.Time, false, false, 0, null, false, "");

            }
         
            // A second Major >= 8 check. Range board temperature broadcasting is registered only
            // for those versions, in its own section.
            if (cfg.FirmwareVersion.Major >= 8u)
            {
                // This call alone passes true as the seventh argument and false as the eighth, the
                // reverse of the pattern used by nearly every other entry in the file.
                cfg.LoadEntity("Range Board Temperatures", "Enable", "", "Enable broadcasting of range board temperatures", typeof(bool),
                    CfgGeneric.CfgEntry.doubleType.Unknown, true, false, 0, null, false, "");
            }

			// ========================================================================================
	    	// Logger items 
			// ========================================================================================
		    cfg.LoadEntity("Logger", "LoggerLevel", "", "Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
        }


        // ================================================================================================
        /// @fn       LoadEnvDiagnostics
        /// @brief    Configuration internal reference to config file.
        /// @param    [CfgGeneric] cfg Generic configuration file
        /// @remark   The parameters are only set if the configuration file has a matching entry. 
        ///           Otherwise the data field values remain unchanged since initialization. The 
        ///           configuration file values take precedence over the initialization values.
        // ================================================================================================

        private static void LoadEnvDiagnostics(CfgGeneric cfg)

        {
            // The diagnostics map registers its CfgName, then one Environment section, then six
            // sensor sections that each carry the same six keys.
            cfg.LoadEntity("", "CfgName", "\"diagnostics\"", "Configuration Type", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // **********************************************************************************
			//	Global parameters
			// **********************************************************************************
            string name = "Environment";
            // The section name lives in the local variable name and is reassigned before each
            // block. A block moved above its assignment would register its keys under the previous
            // section instead.
            cfg.LoadEntity(name, "UpdatePeriod", "", "Envionment update period (msec)", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // **********************************************************************************
			//	Temperature - Air
			// **********************************************************************************
            name = "Temperature - Air";
            // In every diagnostics section, Enabled is declared with typeof(int), unlike the bool
            // Enable keys in the environment map.
            cfg.LoadEntity(name, "Enabled", "", "Enable", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // FilterLength and SettleLength are int window lengths. MinValidValue, MaxValidValue
            // and SettleThreshold are doubles.
            cfg.LoadEntity(name, "FilterLength", "", "Mean window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // MinValidValue and MaxValidValue are registered as two separate double keys in each
            // section.
            cfg.LoadEntity(name, "MinValidValue", "", "Minimum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MaxValidValue", "", "Maximum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleLength", "", "Settle window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // SettleThreshold is described as a maximum standard deviation, paired with the
            // SettleLength window just above.
            cfg.LoadEntity(name, "SettleThreshold", "", "Maximum settle std", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // **********************************************************************************
			//	Temperature - Outer Oven
			// **********************************************************************************
            name = "Temperature - Outer Oven";
            // Outer Oven repeats the Air block key for key. Only the section string differs.
            cfg.LoadEntity(name, "Enabled", "", "Enable", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "FilterLength", "", "Mean window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MinValidValue", "", "Minimum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MaxValidValue", "", "Maximum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleLength", "", "Settle window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleThreshold", "", "Maximum settle std", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // **********************************************************************************
			//	Temperature - Inner Oven
            // **********************************************************************************
            name = "Temperature - Inner Oven";
            // Inner Oven again registers the same six keys under its own section string.
            cfg.LoadEntity(name, "Enabled", "", "Enable", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "FilterLength", "", "Mean window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MinValidValue", "", "Minimum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MaxValidValue", "", "Maximum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleLength", "", "Settle window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleThreshold", "", "Maximum settle std", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // **********************************************************************************
			//	TEC - IR Laser
			// **********************************************************************************
            name = "TEC - IR Laser";
            // The TEC sections reuse the six keys of the temperature sections, with identical
            // types and descriptions.
            cfg.LoadEntity(name, "Enabled", "", "Enable", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "FilterLength", "", "Mean window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MinValidValue", "", "Minimum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MaxValidValue", "", "Maximum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleLength", "", "Settle window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleThreshold", "", "Maximum settle std", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // **********************************************************************************
			//	TEC - Inner
            // **********************************************************************************
            name = "TEC - Inner Oven";
            // The section string is the full "TEC - Inner Oven", which is the text the keys are
            // registered under.
            cfg.LoadEntity(name, "Enabled", "", "Enable", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "FilterLength", "", "Mean window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MinValidValue", "", "Minimum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MaxValidValue", "", "Maximum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleLength", "", "Settle window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleThreshold", "", "Maximum settle std", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // **********************************************************************************
			//	TEC - Outer
            // **********************************************************************************
            name = "TEC - Outer Oven";
            // The section string is the full "TEC - Outer Oven". Its six keys mirror the block
            // above.
            cfg.LoadEntity(name, "Enabled", "", "Enable", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "FilterLength", "", "Mean window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MinValidValue", "", "Minimum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "MaxValidValue", "", "Maximum valid value", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity(name, "SettleLength", "", "Settle window length", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // Worked count: 6 sections of 6 keys, plus UpdatePeriod and CfgName, makes 38 entries
            // in this map.
            cfg.LoadEntity(name, "SettleThreshold", "", "Maximum settle std", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
        }

        // ================================================================================================
        /// @fn       LoadSupervisor
        /// @brief    Configuration internal reference to config file.
        /// @param    [CfgGeneric] cfg Generic configuration file
        /// @remark   The parameters are only set if the configuration file has a matching entry. 
        ///           Otherwise the data field values remain unchanged since initialization. The 
        ///           configuration file values take precedence over the initialization values.
        // ================================================================================================
        private static void LoadSupervisor(CfgGeneric cfg)
        {
            // The Supervisor map's CfgName literal is capitalised, unlike the lower-case names
            // passed by the other maps in this file.
            cfg.LoadEntity("", "CfgName", "\"Supervisor\"", "Configuration Type", typeof(string),
            CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // PingDelay is described in milliseconds but PingTimeout in seconds. Both are ints, so
            // the two use different units.
            cfg.LoadEntity("", "PingDelay", "", "Time between pings (msec)", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity("", "PingTimeout", "", "Time to wait for a response (sec)", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // LogFilePath and InstallPath are root-level string keys.
            cfg.LoadEntity("", "LogFilePath", "", "Path and name of log file", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity("", "InstallPath", "", "Path to root install dir", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // TaskFilter and SeverityFilter are root-level strings described as event filters.
            cfg.LoadEntity("", "TaskFilter", "", "Filters events by task", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            cfg.LoadEntity("", "SeverityFilter", "", "Filters events by severity", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // ForceStdOut is a root-level bool.
            cfg.LoadEntity("", "ForceStdOut", "", "Print messages to screen and send to client", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
			// The DiskSpaceMonitor thresholds are doubles in megabytes. DriveSizeWarn is the
			// low-space level and DriveSizeError, just below, the very-low level.
			cfg.LoadEntity("DiskSpaceMonitor", "DriveSizeWarn", "", "(MB) Warn client when free space on drive is low", typeof(double),
			CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
			cfg.LoadEntity("DiskSpaceMonitor", "DriveSizeError", "", "(MB) Warn client when free space on drive is very low", typeof(double),
			CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
			// DriveWarnCycle is tagged doubleType.Time and described in minutes between disk space
			// warnings.
			cfg.LoadEntity("DiskSpaceMonitor", "DriveWarnCycle", "", "Minutes to wait between disk space warnings", typeof(double),
            CfgGeneric.CfgEntry.doubleType.Time, false, true, 0, null, false, "");
			// The Debug section holds two bool switches, Verbose and LogEvents.
			cfg.LoadEntity("Debug", "Verbose", "", "Display debug messages", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
			cfg.LoadEntity("Debug", "LogEvents", "", "Write events to a log file", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // **********************************************************************************
			// Creates entries for all the available tasks
            // **********************************************************************************
            string section = "Tasks";
            // Registers thirty-two task slots, with i running from 0 to 31. Each slot gets four
            // keys, for 128 entries in the Tasks section.
            for (int i=0; i < 32; i++)
            {
                // The plain d format adds no padding, so names run Task0 to Task31, unlike the
                // two-digit probe names. For example, Task9 is one character shorter than Task10.
                string name = string.Format("Task{0:d}", i);
                // The local name is reassigned four times per iteration. Each LoadEntity call must
                // follow the assignment of its own key.
                cfg.LoadEntity(section, name, "", "Name of Executable", typeof(string),
                  CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

                // Dependency keys share the slot index with their Task key, so Dependency5 goes
                // with Task5. The value is a string described as a bit field.
                name = string.Format("Dependency{0:d}", i);
                cfg.LoadEntity(section, name, "", "Bit field describes dependencies to other tasks", typeof(string),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

                // Enabled is a per-slot bool, numbered the same way, for example Enabled0 through
                // Enabled31.
                name = string.Format("Enabled{0:d}", i);
                cfg.LoadEntity(section, name, "", "Enabled", typeof(bool),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

                // Timeout is a per-slot int. Its description states no unit.
                name = string.Format("Timeout{0:d}", i);
                cfg.LoadEntity(section, name, "", "Timeout", typeof(int),
                    CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            }
        }

        // ================================================================================================
        /// <summary>
        /// Configuration internal reference to config file.
        /// </summary>
        /// <param name="cfg">Generic config file</param>
        /// <remarks>
        /// The parameters are only set if the configuration file has a matching entry. 
        /// Otherwise the data field values remain unchanged since initialization. The configuration file
        /// values take precedence over the initialization values.
        /// </remarks>
        // ================================================================================================
        private static void LoadTargetTask(CfgGeneric cfg)
        {
            // The target map registers CfgName, then a Logging section and a Logger section.
            cfg.LoadEntity("", "CfgName", "\"target\"", "Configuration Type", typeof(string),
            CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // *************************************************************************
			// Logging
			// *************************************************************************

			cfg.LoadEntity("Logging", "EnableTarget", "", "Enable target logging", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
			// PseudoVision is a bool toggle beside EnableTarget in the Logging section.
			cfg.LoadEntity("Logging", "PseudoVision", "", "Enable PseudoVision parameter logging", typeof(bool),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
			// UpdatePeriod here is an int tagged doubleType.Time, the only int in this file given
			// that tag.
			cfg.LoadEntity("Logging", "UpdatePeriod", "", "Environment update period", typeof(int),
                CfgGeneric.CfgEntry.doubleType.Time, false, true, 0, null, false, "");

			// ========================================================================================
	    	// Logger items 
			// ========================================================================================
		    cfg.LoadEntity("Logger", "LoggerLevel", "", "Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)", typeof(int),
				CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
        }


        // ================================================================================================
        /// <summary>
        /// Configuration internal reference to config file.
        /// </summary>
        /// <param name="cfg">Generic config file</param>
        /// <remarks>
        /// The parameters are only set if the configuration file has a matching entry. 
        /// Otherwise the data field values remain unchanged since initialization. The configuration file
        /// values take precedence over the initialization values.
        /// </remarks>
        // ================================================================================================
        private static void LoadTargetToolingBallDefocus(CfgGeneric cfg)
        {
            // Configuration Type
            cfg.LoadEntity("", "CfgName", "\"toolingball_defocus\"", "Configuration Type", typeof(string),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");

            // DSP parameters
            LoadDspParameters(cfg);

            // Scanner parameters
            LoadScannerParameters(cfg);

            // Basic Debug parameters
            LoadBasicDebugParameters(cfg);

            // Args
            cfg.LoadEntity("Data Collection", "RangeOffset", "", "Range offset to apply", typeof(double),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // SetupDelay and SampleSize are declared uint, the only unsigned types in this file.
            // RangeOffset just above is a double.
            cfg.LoadEntity("Data Collection", "SetupDelay", "", "Delay for data collection", typeof(uint),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
            // SampleSize is a uint count of samples, registered last, after the helper groups and
            // the other Data Collection keys.
            cfg.LoadEntity("Data Collection", "SampleSize", "", "Number of samples", typeof(uint),
                CfgGeneric.CfgEntry.doubleType.Unknown, false, true, 0, null, false, "");
        }


    }
}
