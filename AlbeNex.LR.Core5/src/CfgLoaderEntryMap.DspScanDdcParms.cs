/*
 * Declares the expected contents of three configuration files by registering each key on a
 * CfgGeneric: LoadDspParms covers DSP settings, LoadScanParms covers scanner motion and focus, and
 * LoadDdcParms covers DDC filter setup. Each method is static, keeps no state of its own and only
 * calls cfg.LoadEntity, so everything it defines lives in the cfg object the caller passes in.
 * Every call gives a section name, empty for top-level keys, then a key, a third string, a
 * description and a .NET type, and some double entries add a unit kind. Each method registers
 * CfgName first, with its quoted configuration name as the third string.
 */
using System;
using System.Linq;
using System.IO;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5
{
    partial class CfgLoaderEntryMap
    {
        #region Config Load Map

        #region DspParms

        /// <summary>
        /// Registers the DspParms layout on cfg in order: top-level keys, then the Boot_up, Files,
        /// Debug, NoiseTol and LoSwitch sections. The third argument is empty for every key except
        /// CfgName, so only that entry carries text in that slot.
        /// </summary>
        private static void LoadDspParms(CfgGeneric cfg)
        {
            // Make sure to use the right cfg file
            cfg.LoadEntity("", "CfgName", "\"DspParms\"", "Configuration Type", typeof(string));

            // Keys from here to Triggers sit at top level, marked by the empty section argument.
            cfg.LoadEntity("", "Hardware", "", "Is the hardware attached", typeof(bool));
            cfg.LoadEntity("", "Decimation", "", "Decimation", typeof(int));
            cfg.LoadEntity("", "Samples_per_sweep", "", "Samples", typeof(int));
            // A_D_sources, Mixing_frequencies and the two phase keys are each declared as one
            // string, even though their descriptions name several items, so the entry itself holds
            // the whole list as a single value.
            cfg.LoadEntity("", "A_D_sources", "", "Primary, Secondary, Ref", typeof(string));
            cfg.LoadEntity("", "Mixing_frequencies", "", "DDC mix", typeof(string));
            // Sweeps_per_peak is an int count; its description says the sweeps are averaged per
            // peak.
            cfg.LoadEntity("", "Sweeps_per_peak", "", "average", typeof(int));
            cfg.LoadEntity("", "Phase_starts", "", "phase estimation", typeof(string));
            cfg.LoadEntity("", "Phase_lengths", "", "phase estimation", typeof(string));
            cfg.LoadEntity("", "VLO_mode", "", "1 or both", typeof(string));
            // Window_Type is an int although its description names window kinds, so the choice is
            // stored as a number, and this method defines no mapping from number to window.
            cfg.LoadEntity("", "Window_Type", "", "Hann, Hamm, black", typeof(int));
            // FFT_size is a plain int, and the sizes listed in the description are text only;
            // nothing in this call restricts the value to them.
            cfg.LoadEntity("", "FFT_size", "", "512, 1024, 2048, 4096", typeof(int));
            // This top-level Debug string is a different entry from the Debug section further
            // down, because the two calls differ in their section argument: empty here, "Debug"
            // below.
            cfg.LoadEntity("", "Debug", "", "see dspstrct.h", typeof(string));
            cfg.LoadEntity("", "QualityIsMeanPower", "", "Quality is mean power", typeof(bool));
            cfg.LoadEntity("", "OpParms", "", "see dspstrct.h", typeof(string));
            cfg.LoadEntity("", "Triggers", "", "triggers", typeof(string));

            // Boot_up
            cfg.LoadEntity("Boot_up", "Boot_Order", "", "ID code of range-board CPU chip, arranged in boot order", typeof(string));
            // NumToSync is an int in the same Boot_up section as Boot_Order, which holds all the
            // chip IDs in one string in boot order.
            cfg.LoadEntity("Boot_up", "NumToSync", "", "Resync DSP 1 to N", typeof(int));

            // Files
            cfg.LoadEntity("Files", "DSP_A", "", "Code image booted 1st", typeof(string));
            // DSP_A through DSP_F give six image slots, one for each boot position from first to
            // sixth.
            cfg.LoadEntity("Files", "DSP_B", "", "Code image booted 2nd", typeof(string));
            cfg.LoadEntity("Files", "DSP_C", "", "Code image booted 3rd", typeof(string));
            cfg.LoadEntity("Files", "DSP_D", "", "Code image booted 4th", typeof(string));
            cfg.LoadEntity("Files", "DSP_E", "", "Code image booted 5th", typeof(string));
            cfg.LoadEntity("Files", "DSP_F", "", "Code image booted 6th", typeof(string));
            cfg.LoadEntity("Files", "Map_File", "", "Map file", typeof(string));
            cfg.LoadEntity("Files", "DDC_Config", "", "DDC configuration", typeof(string));
            cfg.LoadEntity("Files", "DataFilePath", "", "Path for intermediated data files", typeof(string));

            // Debug
            cfg.LoadEntity("Debug", "GenFiles", "", "Write debug files for intermediate sig proc data", typeof(bool));
            // The five WriteXToExtMem flags are separate bools, one for each stream: up sweep,
            // down sweep, primary, secondary and reference.
            cfg.LoadEntity("Debug", "WriteUpSweepToExtMem", "", "see m_DspParms.ulDebug", typeof(bool));
            cfg.LoadEntity("Debug", "WriteDnSweepToExtMem", "", "see m_DspParms.ulDebug", typeof(bool));
            cfg.LoadEntity("Debug", "WritePriToExtMem", "", "see m_DspParms.ulDebug", typeof(bool));
            cfg.LoadEntity("Debug", "WriteSecToExtMem", "", "see m_DspParms.ulDebug", typeof(bool));
            cfg.LoadEntity("Debug", "WriteRefToExtMem", "", "see m_DspParms.ulDebug", typeof(bool));
            // WriteExtMemSeconds is the only DspParms entry given a unit kind, tagged Time, while
            // the NoiseTol doubles below pass none.
            cfg.LoadEntity("Debug", "WriteExtMemSeconds", "", "this many seconds between file writes or appends (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
            // PercentFftBinsToDisplay is declared as int, so a fractional percentage cannot be
            // expressed in this entry.
            cfg.LoadEntity("Debug", "PercentFftBinsToDisplay", "", "display this percent of the FFT bins", typeof(int));
            cfg.LoadEntity("Debug", "WriteRefArmTS", "", "Write this file at reg. intervals", typeof(bool));
            cfg.LoadEntity("Debug", "AutoFocus", "", "Write autofocus file and print messages", typeof(bool));
            cfg.LoadEntity("Debug", "TimeScannerCmds", "", "Time scanner commands", typeof(string));

            // NoiseTol
            cfg.LoadEntity("NoiseTol", "Exclusion_Freq", "", "Exclusion Region Freq", typeof(double));
            cfg.LoadEntity("NoiseTol", "Tol_Resolve", "", "DDC mix", typeof(double));

            // LoSwitch
            cfg.LoadEntity("LoSwitch", "ControlPort", "", "I/O port for control word", typeof(string));
            // The ports and ISA registers in LoSwitch are declared as strings, not ints.
            cfg.LoadEntity("LoSwitch", "DigInISAReg", "", "I port for Digital Input", typeof(string));
            cfg.LoadEntity("LoSwitch", "DigOutISAReg", "", "O port for Digital OutPut", typeof(string));
            // Mode is an int whose description gives 0 for off and 1 for on, while SwitchEnable
            // below is a separate bool entry.
            cfg.LoadEntity("LoSwitch", "Mode", "", "LOSWITCH_OFF\t= 0, LOSWITCH_ON = 1", typeof(int));
            cfg.LoadEntity("LoSwitch", "SwitchEnable", "", "false:disabled  true:enabled", typeof(bool));
        }

        #endregion

        #region ScannerParms

        /// <summary>
        /// Registers the ScannerParms layout: Position, Focus, three ten-key control sections for
        /// AZ, EL and Focus, then Special_Mods and TimeOut. Apart from CfgName, every key sits in a
        /// named section.
        /// </summary>
        private static void LoadScanParms(CfgGeneric cfg)
        {
            // Make sure to use the right cfg file
            cfg.LoadEntity("", "CfgName", "\"ScannerParms\"", "Configuration Type", typeof(string));

            // Position
            cfg.LoadEntity("Position", "AzHome", "", "Azmith home position (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            // Each angle-valued double in Position is tagged Angular, including Velocity, whose
            // description is angle per second, while TimeTol, a duration, is tagged Time.
            cfg.LoadEntity("Position", "ElHome", "", "Elevation home position (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "Velocity", "", "Move Velocity (angle / sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "Az", "", "Current Az position (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "El", "", "Current El position (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "AngleTol", "", "Angle distance from goal (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "TimeTol", "", "Seconds in angle tol for goal", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
            // MaxAz and MaxEl are described as limits on the absolute angle, so one value bounds
            // both directions: a MaxAz of 170 would mean -170 to +170.
            cfg.LoadEntity("Position", "MaxAz", "", "Max for the absolute value of the angle (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "MaxEl", "", "Max for the absolute value of the angle (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            // EncoderType and MCEType are ints, and their descriptions give the meaning of each
            // code.
            cfg.LoadEntity("Position", "EncoderType", "", "0=Transmissive, 1=Mercury", typeof(int));
            cfg.LoadEntity("Position", "MCEType", "", "0=MEI", typeof(int));

            // Focus
            cfg.LoadEntity("Focus", "MaxFocus", "", "Max focus range (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            // MaxFocus and MinFocus are the only Linear-tagged entries in this file, while
            // MaxStage, MinStage and Current count stage positions as ints.
            cfg.LoadEntity("Focus", "MinFocus", "", "Min focus range (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Focus", "MaxStage", "", "Max focus stage position", typeof(int));
            cfg.LoadEntity("Focus", "MinStage", "", "Min focus stage position", typeof(int));
            cfg.LoadEntity("Focus", "Current", "", "Current stage position", typeof(int));
            // The Ir and in-fiber red focus constants form two parallel sets of three untagged
            // doubles.
            cfg.LoadEntity("Focus", "IrFocusConst1", "", "Ir Focus Constant 1", typeof(double));
            cfg.LoadEntity("Focus", "IrFocusConst2", "", "Ir Focus Constant 2", typeof(double));
            cfg.LoadEntity("Focus", "IrFocusConst3", "", "Ir Focus Constant 3", typeof(double));
            cfg.LoadEntity("Focus", "RedFocusConst1", "", "In-fiber red Focus Constant 1", typeof(double));
            cfg.LoadEntity("Focus", "RedFocusConst2", "", "In-fiber red Focus Constant 2", typeof(double));
            cfg.LoadEntity("Focus", "RedFocusConst3", "", "In-fiber red Focus Constant 3", typeof(double));

            // AZ Parms
            cfg.LoadEntity("Control_Parameters_AZ", "Az0", "", "Proportional Gain", typeof(int));
            // The AZ, EL and Focus sections each register ten int keys with suffixes 0 to 9, and
            // each suffix has the same role in all three: Az2, El2 and Focus2 are each the
            // differentiator gain.
            cfg.LoadEntity("Control_Parameters_AZ", "Az1", "", "Interator Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_AZ", "Az2", "", "Differentiator Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_AZ", "Az3", "", "Acceleration feedforward Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_AZ", "Az4", "", "Velocity feedforward Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_AZ", "Az5", "", "Integrator limit", typeof(int));
            cfg.LoadEntity("Control_Parameters_AZ", "Az6", "", "Voltage offsetn", typeof(int));
            cfg.LoadEntity("Control_Parameters_AZ", "Az7", "", "Limit parameter", typeof(int));
            // Index 8 is described as a shift factor, where a value n divides by 2^n, so n = 3
            // means divide by 8.
            cfg.LoadEntity("Control_Parameters_AZ", "Az8", "", "Shift factor (2^n divisor)", typeof(int));
            cfg.LoadEntity("Control_Parameters_AZ", "Az9", "", "Friction feed forward", typeof(int));

            // El Parms
            cfg.LoadEntity("Control_Parameters_EL", "El0", "", "Proportional Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El1", "", "Interator Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El2", "", "Differentiator Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El3", "", "Acceleration feedforward Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El4", "", "Velocity feedforward Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El5", "", "Integrator limit", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El6", "", "Voltage offsetn", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El7", "", "Limit parameter", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El8", "", "Shift factor (2^n divisor)", typeof(int));
            cfg.LoadEntity("Control_Parameters_EL", "El9", "", "Friction feed forward", typeof(int));

            // Focus Parms
            cfg.LoadEntity("Control_Parameters_Focus", "Focus0", "", "Proportional Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus1", "", "Interator Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus2", "", "Differentiator Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus3", "", "Acceleration feedforward Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus4", "", "Velocity feedforward Gain", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus5", "", "Integrator limit", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus6", "", "Voltage offsetn", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus7", "", "Limit parameter", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus8", "", "Shift factor (2^n divisor)", typeof(int));
            cfg.LoadEntity("Control_Parameters_Focus", "Focus9", "", "Friction feed forward", typeof(int));

            // Special Mods
            cfg.LoadEntity("Special_Mods", "Fake_Range_Measurement", "", "Range is last one set", typeof(bool));
            // The Special_Mods switches are bools apart from MoveToDebugLevel.
            cfg.LoadEntity("Special_Mods", "ScannerConnected", "", "Is the scanner connecteds", typeof(bool));
            // MoveToDebugLevel is an int; its description gives 0 as off and 5 as most verbose.
            cfg.LoadEntity("Special_Mods", "MoveToDebugLevel", "", "0 off - 5 verbose", typeof(int));
            cfg.LoadEntity("Special_Mods", "MoveLensWithUserPattern", "", "Should the lens be moved?", typeof(bool));
            cfg.LoadEntity("Special_Mods", "UserPatternMessages", "", "User pattern messges", typeof(bool));

            // Time Out Parameters
            cfg.LoadEntity("TimeOut", "JitterBand", "", "Number of counts the scanner jitters (largest axis)", typeof(int));
            // JitterFactor and TimeOutFactor are untagged doubles used as scale factors, and
            // MinTimeout is the only Time-tagged entry in TimeOut. JitterBand counts jitter counts
            // and MinJitterTime counts angle packets, both as ints.
            cfg.LoadEntity("TimeOut", "JitterFactor", "", "Scale factor for extending the time to exceed jitter", typeof(double));
            cfg.LoadEntity("TimeOut", "MinJitterTime", "", "Number of angle packets to wait", typeof(int));
            cfg.LoadEntity("TimeOut", "MinTimeout", "", "Minimum amount of time to wait for the scanner to settle (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
            cfg.LoadEntity("TimeOut", "TimeOutFactor", "", "Scale factor for the settling time", typeof(double));
        }

        #endregion

        #region DdcParms

        /// <summary>
        /// Registers the DdcParms layout: three top-level numbers, then a Control_Registers section
        /// with a count, a load order and 28 register slots, then a FIR section with a count and
        /// 128 coefficient slots. Both loops register every slot whatever value Control_regs or
        /// FIR_coefficients holds, so the slot count is fixed. Names are zero-padded by the format
        /// string: {0:d2} makes i = 5 into "Register[05]" and the last into "Register[27]", and
        /// {0:d3} makes i = 7 into "Coefficient[007]" and the last into "Coefficient[127]".
        /// </summary>
        private static void LoadDdcParms(CfgGeneric cfg)
        {
            //
            // Make sure to use the right cfg file
            //
            cfg.LoadEntity("", "CfgName", "\"DdcParms\"", "Configuration Type", typeof(string));

            //
            // Load base information
            //
            cfg.LoadEntity("", "Decimation", "", "Decimation factor", typeof(int));
            // Sample_Freq and Cutoff_Freq are untagged doubles, in MHz according to their
            // descriptions, unlike the unit-tagged doubles among the scanner settings.
            cfg.LoadEntity("", "Sample_Freq", "", "Sampling frequency (MHz)", typeof(double));
            cfg.LoadEntity("", "Cutoff_Freq", "", "Filter Width (MHz)", typeof(double));


            /////////////////////////////////////////////////////////////////////////
            //  Control_Registers
            /////////////////////////////////////////////////////////////////////////

            // Number of control registers to load
            cfg.LoadEntity("Control_Registers", "Control_regs", "", "Number of control regs to set", typeof(int));

            // The order the registers should be loaded
            cfg.LoadEntity("Control_Registers", "Order", "", "Order control registers are loaded", typeof(string));

            // Number of control registers to load
            for (int i = 0; i < 28; ++i)
            {
                // Generate name based on i
                string name = string.Format("Register[{0:d2}]", i);

                // Add to the list of avalable configuration items
                cfg.LoadEntity("Control_Registers", name, "", "DDC control word", typeof(string));
            }

            /////////////////////////////////////////////////////////////////////////
            //  FIR Coefficients
            /////////////////////////////////////////////////////////////////////////

            // Number of FIR coefficients to load
            cfg.LoadEntity("FIR", "FIR_coefficients", "", "Number of coefficients to use", typeof(int));

            // Number of FIR coefficients to load
            for (int i = 0; i < 128; ++i)
            {
                // Generate name based on i
                string name = string.Format("Coefficient[{0:d3}]", i);

                // Add to the list of avalable configuration items
                cfg.LoadEntity("FIR", name, "", "FIR tap", typeof(double));
            }
        }

        #endregion

        #endregion
    }
}
