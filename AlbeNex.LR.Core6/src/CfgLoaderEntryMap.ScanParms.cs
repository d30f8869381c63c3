/*
 * Registers the scanner-parameter entries of a configuration on a CfgGeneric, picking which
 * entries by the firmware version that object already carries. LoadEntity is called in a fixed
 * order, one call per entry. Each call names a section, a key, a third string argument, a
 * description and the value's CLR type. Double entries with units also get an Angular, Linear or
 * Time tag. Whole blocks are switched in or out by tests on FirmwareVersion.Major and Minor, by
 * FirmwareVersion comparisons, and by whether the build number matches cfg.Revision. Nothing is
 * kept in this class; every result lands in cfg.
 */
using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    internal partial class CfgLoaderEntryMap
    {
        #region "Loader"
        /// <summary>
        /// Reads cfg.FirmwareVersion and cfg.Revision but never sets them, so both must hold the
        /// target scanner's values before the call. The resulting entry set depends only on those
        /// two values. Sections are always registered in this order: the header, Position, Focus,
        /// the control-loop blocks, Special_Mods, IMU Override, then TimeOut.
        /// </summary>
        static private void LoadScanParms(CfgGeneric cfg)
        {
            // This is the only entry with an empty section name and the only one whose third
            // argument is not empty. The verbatim string's doubled quotes make that value the word
            // ScannerParms with its surrounding double quotes included.
            cfg.LoadEntity("", "CfgName", @"""ScannerParms""", "Configuration Type", typeof(string));
            // Every angle in Position carries the Angular tag. The home positions, the current
            // Az/El positions, the velocity and the limits all share this one section.
            cfg.LoadEntity("Position", "AzHome", "", "Azmith home position (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "ElHome", "", "Elevation home position (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "Velocity", "", "Move Velocity (angle / sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "Az", "", "Current Az position (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "El", "", "Current El position (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "AngleTol", "", "Angle distance from goal (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            // TimeTol sits in Position with the angle entries but is tagged Time, not Angular. By
            // its description it pairs with AngleTol: how long the axis must stay within AngleTol
            // of the goal.
            cfg.LoadEntity("Position", "TimeTol", "", "Seconds in angle tol for goal", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
            // The descriptions say MaxAz and MaxEl bound the absolute value of the angle. So, for
            // example, a MaxAz of 3.0 stands for the range -3.0 to 3.0, not a one-sided maximum.
            cfg.LoadEntity("Position", "MaxAz", "", "Max for the absolute value of the angle (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Position", "MaxEl", "", "Max for the absolute value of the angle (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            // The test is for Major equal to exactly 10, not 10 or above. Firmware 10.x gets the
            // three entries below and no EncoderType. Version 6.x, 7.x or 11.x falls to the else
            // branch and gets only EncoderType.
            if (cfg.FirmwareVersion.Major == 10)
            {
                // The encoder types are plain ints whose code meanings live only in the
                // description string. No range check is passed to LoadEntity.
                cfg.LoadEntity("Position", "AngEncoderType", "", "0 = Transmissive, 1 = Mercury, 2=Renishaw", typeof(int));
                cfg.LoadEntity("Position", "LinEncoderType", "", "0 = LIA, 1 = New", typeof(int));
                // LinSpeedFactor is a bare double with no unit tag, as a scale factor rather than
                // a distance or angle.
                cfg.LoadEntity("Position", "LinSpeedFactor", "", "Scale speed of linear stage", typeof(double));
            }
            else
            {
                // This is the single encoder-type key for every major version other than 10. Its
                // description lists two codes where the version-10 AngEncoderType lists three.
                cfg.LoadEntity("Position", "EncoderType", "", "0=Transmissive, 1=Mercury", typeof(int));
            }
            // From here on the Position entries are registered for every firmware version, after
            // whichever encoder branch ran.
            cfg.LoadEntity("Position", "MCEType", "", "0=MEI; 1=G3+", typeof(int));
            // By the description, a MaxJumpAttempts of 0 turns the jump-off attempts off entirely.
            cfg.LoadEntity("Position", "MaxJumpAttempts", "", "Max number of times to attempt jumping off, zero to disable", typeof(int));
            // JumpFactor and JumpCheckFactor are untagged doubles because they are multiples of
            // AngleTol, not angles. For example, a JumpFactor of 2 with an AngleTol of 0.001 gives
            // a threshold of 0.002 by that description.
            cfg.LoadEntity("Position", "JumpFactor", "", "Multiple of angle tolerance to use as a determination", typeof(double));
            cfg.LoadEntity("Position", "JumpCheckFactor", "", "Multiple of angle tolerance to use as a determination after jump", typeof(double));
            // JumpSize, unlike the two factors above, is an angle and so carries the Angular tag.
            cfg.LoadEntity("Position", "JumpSize", "", "Jump size in radians, (max of 5.0 deg)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);

            // The focus range limits are distances and carry the Linear tag.
            cfg.LoadEntity("Focus", "MaxFocus", "", "Max focus range (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Focus", "MinFocus", "", "Min focus range (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            // The stage limits and the current stage position are ints with no unit tag. They are
            // kept apart from the Linear-tagged focus distances above.
            cfg.LoadEntity("Focus", "MaxStage", "", "Max focus stage position", typeof(int));
            cfg.LoadEntity("Focus", "MinStage", "", "Min focus stage position", typeof(int));
            cfg.LoadEntity("Focus", "Current", "", "Current stage position", typeof(int));
            // The three IR and three in-fiber red focus constants are registered for every
            // version. The slope entries under the next test match them one to one, by number and
            // colour.
            cfg.LoadEntity("Focus", "IrFocusConst1", "", "Ir Focus Constant 1", typeof(double));
            cfg.LoadEntity("Focus", "IrFocusConst2", "", "Ir Focus Constant 2", typeof(double));
            cfg.LoadEntity("Focus", "IrFocusConst3", "", "Ir Focus Constant 3", typeof(double));
            cfg.LoadEntity("Focus", "RedFocusConst1", "", "In-fiber red Focus Constant 1", typeof(double));
            cfg.LoadEntity("Focus", "RedFocusConst2", "", "In-fiber red Focus Constant 2", typeof(double));
            cfg.LoadEntity("Focus", "RedFocusConst3", "", "In-fiber red Focus Constant 3", typeof(double));
            // The test needs Major exactly 10 and Minor above 0. For example, 10.0 gets no slope
            // entries, 10.1 and 10.5 get them, and 11.2 does not because its major is not 10.
            if (cfg.FirmwareVersion.Major == 10 && cfg.FirmwareVersion.Minor > 0)
            {
                // The enable flag is registered together with the slopes it switches, so a version
                // that has one has all of them.
                cfg.LoadEntity("Focus", "EnableFocusConstantSlopes", "", "Enable Focus Constant Slope", typeof(bool));
                cfg.LoadEntity("Focus", "IrFocusConstSlope1", "", "Ir Focus Constant Slope 1", typeof(double));
                cfg.LoadEntity("Focus", "IrFocusConstSlope2", "", "Ir Focus Constant Slope 2", typeof(double));
                cfg.LoadEntity("Focus", "IrFocusConstSlope3", "", "Ir Focus Constant Slope 3", typeof(double));
                cfg.LoadEntity("Focus", "RedFocusConstSlope1", "", "In-fiber red Focus Constant Slope 1", typeof(double));
                cfg.LoadEntity("Focus", "RedFocusConstSlope2", "", "In-fiber red Focus Constant Slope 2", typeof(double));
                cfg.LoadEntity("Focus", "RedFocusConstSlope3", "", "In-fiber red Focus Constant Slope 3", typeof(double));
                // The calibration temperature is in degrees C according to its description. It
                // carries no Time or Linear tag, since neither fits a temperature.
                cfg.LoadEntity("Focus", "FocusConstantCalTemp", "", "Focus Constants Calibration Temperature [C]", typeof(double));
            }

            // This block runs only when Major is exactly 6, while the PID blocks below need Major
            // 7 or above. A 6.x scanner gets 30 keys here, Az0–Az9, El0–El9 and Focus0–Focus9. A
            // 10.x scanner gets none of these. A major below 6 gets neither kind of control block.
            if (cfg.FirmwareVersion.Major == 6)
            {
                // Begin: V-6 AZ Control_Parameters
                cfg.LoadEntity("Control_Parameters_AZ", "Az0", "", "Proportional Gain", typeof(int));
                // The keys are numbered 0–9 in each axis section, and the meaning of each index is
                // given only by its description. Az1 here matches El1 and Focus1 below.
                cfg.LoadEntity("Control_Parameters_AZ", "Az1", "", "Interator Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_AZ", "Az2", "", "Differentiator Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_AZ", "Az3", "", "Acceleration feedforward Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_AZ", "Az4", "", "Velocity feedforward Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_AZ", "Az5", "", "Integrator limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_AZ", "Az6", "", "Voltage offsetn", typeof(int));
                cfg.LoadEntity("Control_Parameters_AZ", "Az7", "", "Limit parameter", typeof(int));
                // The shift factor is described as a 2^n divisor. For example, a value of 3
                // divides by 8.
                cfg.LoadEntity("Control_Parameters_AZ", "Az8", "", "Shift factor (2^n divisor)", typeof(int));
                cfg.LoadEntity("Control_Parameters_AZ", "Az9", "", "Friction feed forward", typeof(int));
                // End: V-6 AZ Control_Parameters
                // Begin: V-6 EL Control_Parameters
                cfg.LoadEntity("Control_Parameters_EL", "El0", "", "Proportional Gain", typeof(int));
                // The EL list repeats the AZ list index for index. Changing one axis's entries
                // means editing each block separately.
                cfg.LoadEntity("Control_Parameters_EL", "El1", "", "Interator Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_EL", "El2", "", "Differentiator Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_EL", "El3", "", "Acceleration feedforward Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_EL", "El4", "", "Velocity feedforward Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_EL", "El5", "", "Integrator limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_EL", "El6", "", "Voltage offsetn", typeof(int));
                cfg.LoadEntity("Control_Parameters_EL", "El7", "", "Limit parameter", typeof(int));
                cfg.LoadEntity("Control_Parameters_EL", "El8", "", "Shift factor (2^n divisor)", typeof(int));
                cfg.LoadEntity("Control_Parameters_EL", "El9", "", "Friction feed forward", typeof(int));
                // End: V-6 EL Control_Parameters
                // Begin: V-6 Focus Control_Parameters
                cfg.LoadEntity("Control_Parameters_Focus", "Focus0", "", "Proportional Gain", typeof(int));
                // The focus-axis list uses the same ten indices and descriptions as the Az and El
                // lists.
                cfg.LoadEntity("Control_Parameters_Focus", "Focus1", "", "Interator Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_Focus", "Focus2", "", "Differentiator Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_Focus", "Focus3", "", "Acceleration feedforward Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_Focus", "Focus4", "", "Velocity feedforward Gain", typeof(int));
                cfg.LoadEntity("Control_Parameters_Focus", "Focus5", "", "Integrator limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_Focus", "Focus6", "", "Voltage offsetn", typeof(int));
                cfg.LoadEntity("Control_Parameters_Focus", "Focus7", "", "Limit parameter", typeof(int));
                cfg.LoadEntity("Control_Parameters_Focus", "Focus8", "", "Shift factor (2^n divisor)", typeof(int));
                cfg.LoadEntity("Control_Parameters_Focus", "Focus9", "", "Friction feed forward", typeof(int));
                // End: V-6 Focus Control_Parameters
            }

            // This condition matches the one on the Special_Mods block further down. A 7.x or 10.x
            // scanner therefore gets both, and a 6.x scanner gets neither.
            if (cfg.FirmwareVersion.Major >= 7)
            {
                // Begin: V-7 AZ Control_Parameters_PID_AZ
                cfg.LoadEntity("Control_Parameters_PID_AZ", "PID_Filter_Enable", "", "PID Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "P", "", "PID Filter P", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "I", "", "PID Filter I", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "D", "", "PID Filter D", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Lead_Filter_Enable", "", "Lead Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Lead_Zero", "", "Lead Filter Zero", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Lead_Pole", "", "Lead Filter Pole", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "LowPass_Filter_Enable", "", "Low Pass Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Cut_OFF_Freq", "", "Low Pass Filter Cutoff Frequency", typeof(int));
                // There are five notch filters, numbered 0 to 4. Each one gets five entries: an
                // enable flag, then low and high frequency, then low and high depth.
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch0_Enable", "", "Notch Filter 0 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch0_LowFreq", "", "Notch Filter 0 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch0_HighFreq", "", "Notch Filter 0 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch0_LowDepth", "", "Notch Filter 0 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch0_HighDepth", "", "Notch Filter 0 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch1_Enable", "", "Notch Filter 1 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch1_LowFreq", "", "Notch Filter 1 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch1_HighFreq", "", "Notch Filter 1 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch1_LowDepth", "", "Notch Filter 1 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch1_HighDepth", "", "Notch Filter 1 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch2_Enable", "", "Notch Filter 2 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch2_LowFreq", "", "Notch Filter 2 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch2_HighFreq", "", "Notch Filter 2 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch2_LowDepth", "", "Notch Filter 2 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch2_HighDepth", "", "Notch Filter 2 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch3_Enable", "", "Notch Filter 3 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch3_LowFreq", "", "Notch Filter 3 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch3_HighFreq", "", "Notch Filter 3 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch3_LowDepth", "", "Notch Filter 3 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch3_HighDepth", "", "Notch Filter 3 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch4_Enable", "", "Notch Filter 4 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch4_LowFreq", "", "Notch Filter 4 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch4_HighFreq", "", "Notch Filter 4 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch4_LowDepth", "", "Notch Filter 4 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Notch4_HighDepth", "", "Notch Filter 4 High Depth", typeof(int));
                // The feed-forward group follows the notch filters, with a bool enable and four
                // int terms.
                cfg.LoadEntity("Control_Parameters_PID_AZ", "FeedFwd_Enabled", "", "Feed Forward Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "FeedFwd_Gravity", "", "Feed Forward Filter Gravity", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "FeedFwd_Friction", "", "Feed Forward Filter Friction", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "FeedFwd_Velocity", "", "Feed Forward Filter Velocity", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "FeedFwd_Acc", "", "Feed Forward Filter Acceleration", typeof(int));
                // FeedBck_Option is an int whose description names two choices. No codes for those
                // choices are given here.
                cfg.LoadEntity("Control_Parameters_PID_AZ", "FeedBck_Option", "", "Feed Back Option, Single vs. Double", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Error_Limit", "", "Error Limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "Drive_Limit", "", "Drive Limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_AZ", "InternalHomeOffset", "", "Internal Home Offset", typeof(int));
                // End: V-7 AZ Control_Parameters_PID_AZ

                // Begin: V-7 EL Control_Parameters_PID_EL
                cfg.LoadEntity("Control_Parameters_PID_El", "PID_Filter_Enable", "", "PID Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "P", "", "PID Filter P", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "I", "", "PID Filter I", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "D", "", "PID Filter D", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Lead_Filter_Enable", "", "Lead Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "Lead_Zero", "", "Lead Filter Zero", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Lead_Pole", "", "Lead Filter Pole", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "LowPass_Filter_Enable", "", "Low Pass Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "Cut_OFF_Freq", "", "Low Pass Filter Cutoff Frequency", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch0_Enable", "", "Notch Filter 0 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch0_LowFreq", "", "Notch Filter 0 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch0_HighFreq", "", "Notch Filter 0 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch0_LowDepth", "", "Notch Filter 0 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch0_HighDepth", "", "Notch Filter 0 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch1_Enable", "", "Notch Filter 1 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch1_LowFreq", "", "Notch Filter 1 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch1_HighFreq", "", "Notch Filter 1 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch1_LowDepth", "", "Notch Filter 1 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch1_HighDepth", "", "Notch Filter 1 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch2_Enable", "", "Notch Filter 2 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch2_LowFreq", "", "Notch Filter 2 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch2_HighFreq", "", "Notch Filter 2 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch2_LowDepth", "", "Notch Filter 2 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch2_HighDepth", "", "Notch Filter 2 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch3_Enable", "", "Notch Filter 3 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch3_LowFreq", "", "Notch Filter 3 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch3_HighFreq", "", "Notch Filter 3 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch3_LowDepth", "", "Notch Filter 3 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch3_HighDepth", "", "Notch Filter 3 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch4_Enable", "", "Notch Filter 4 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch4_LowFreq", "", "Notch Filter 4 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch4_HighFreq", "", "Notch Filter 4 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch4_LowDepth", "", "Notch Filter 4 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Notch4_HighDepth", "", "Notch Filter 4 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "FeedFwd_Enabled", "", "Feed Forward Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_El", "FeedFwd_Gravity", "", "Feed Forward Filter Gravity", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "FeedFwd_Friction", "", "Feed Forward Filter Friction", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "FeedFwd_Velocity", "", "Feed Forward Filter Velocity", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "FeedFwd_Acc", "", "Feed Forward Filter Acceleration", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "FeedBck_Option", "", "Feed Back Option, Single vs. Double", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Error_Limit", "", "Error Limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "Drive_Limit", "", "Drive Limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_El", "InternalHomeOffset", "", "Internal Home Offset", typeof(int));
                // End: V-7 EL Control_Parameters_PID_EL

                // Begin: V-7 Focus Control_Parameters_PID_Focus
                cfg.LoadEntity("Control_Parameters_PID_Focus", "PID_Filter_Enable", "", "PID Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "P", "", "PID Filter P", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "I", "", "PID Filter I", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "D", "", "PID Filter D", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Lead_Filter_Enable", "", "Lead Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Lead_Zero", "", "Lead Filter Zero", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Lead_Pole", "", "Lead Filter Pole", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "LowPass_Filter_Enable", "", "Low Pass Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Cut_OFF_Freq", "", "Low Pass Filter Cutoff Frequency", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch0_Enable", "", "Notch Filter 0 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch0_LowFreq", "", "Notch Filter 0 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch0_HighFreq", "", "Notch Filter 0 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch0_LowDepth", "", "Notch Filter 0 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch0_HighDepth", "", "Notch Filter 0 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch1_Enable", "", "Notch Filter 1 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch1_LowFreq", "", "Notch Filter 1 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch1_HighFreq", "", "Notch Filter 1 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch1_LowDepth", "", "Notch Filter 1 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch1_HighDepth", "", "Notch Filter 1 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch2_Enable", "", "Notch Filter 2 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch2_LowFreq", "", "Notch Filter 2 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch2_HighFreq", "", "Notch Filter 2 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch2_LowDepth", "", "Notch Filter 2 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch2_HighDepth", "", "Notch Filter 2 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch3_Enable", "", "Notch Filter 3 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch3_LowFreq", "", "Notch Filter 3 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch3_HighFreq", "", "Notch Filter 3 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch3_LowDepth", "", "Notch Filter 3 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch3_HighDepth", "", "Notch Filter 3 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch4_Enable", "", "Notch Filter 4 Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch4_LowFreq", "", "Notch Filter 4 Low Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch4_HighFreq", "", "Notch Filter 4 High Freq", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch4_LowDepth", "", "Notch Filter 4 Low Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Notch4_HighDepth", "", "Notch Filter 4 High Depth", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "FeedFwd_Enabled", "", "Feed Forward Filter Enable", typeof(bool));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "FeedFwd_Gravity", "", "Feed Forward Filter Gravity", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "FeedFwd_Friction", "", "Feed Forward Filter Friction", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "FeedFwd_Velocity", "", "Feed Forward Filter Velocity", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "FeedFwd_Acc", "", "Feed Forward Filter Acceleration", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "FeedBck_Option", "", "Feed Back Option, Single vs. Double", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Error_Limit", "", "Error Limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "Drive_Limit", "", "Drive Limit", typeof(int));
                cfg.LoadEntity("Control_Parameters_PID_Focus", "InternalHomeOffset", "", "Internal Home Offset", typeof(int));
                // End: V-7 Focus Control_Parameters_PID_Focus
            }

            /// Special Modes
            cfg.LoadEntity("Special_Mods", "Fake_Range_Measurement", "", "Range is last one set", typeof(bool));
            cfg.LoadEntity("Special_Mods", "ScannerConnected", "", "Is the scanner connecteds", typeof(bool));
            // The 0–5 range for MoveToDebugLevel appears only in the description text. LoadEntity
            // is given no bounds here.
            cfg.LoadEntity("Special_Mods", "MoveToDebugLevel", "", "0 off - 5 verbose", typeof(int));
            // The entry is still registered for all versions, even though its description says the
            // firmware always treats it as false.
            cfg.LoadEntity("Special_Mods", "MoveLensWithUserPattern", "", "Deprecated: Firmware will always treat flag as if it is false.", typeof(bool));
            cfg.LoadEntity("Special_Mods", "UserPatternMessages", "", "User pattern messges", typeof(bool));

            // The homing and drive flags here are added for major 7 and above, following the
            // integer rule used for the PID blocks.
            if (cfg.FirmwareVersion.Major >= 7)
            {
                cfg.LoadEntity("Special_Mods", "HomeOnStart", "", "Home On Start", typeof(bool));
                cfg.LoadEntity("Special_Mods", "CalibrateOnHome", "", "Calibrate On Home", typeof(bool));
                cfg.LoadEntity("Special_Mods", "OutsideIndex", "", "Elevation Index on Outside", typeof(bool));
                cfg.LoadEntity("Special_Mods", "InvertElevationDrive", "", "Invert Elevation Drive", typeof(bool));
                // This comparison runs only inside the Major >= 7 block. It uses the >= operator
                // that FirmwareVersion defines. How the scanner type argument affects that
                // operator is decided by FirmwareVersion, not by this code.
                if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Tracker6b, 8, 2, 8))
                {
                    // The index-pass flags come in an Az and El pair, as do the restart and retry
                    // limits that follow.
                    cfg.LoadEntity("Special_Mods", "EnsureInitialAzHomeIndexPass", "", "Ensure a full cycle pass is made over encoder disk before homing", typeof(bool));
                    cfg.LoadEntity("Special_Mods", "EnsureInitialElHomeIndexPass", "", "Ensure a full cycle pass is made over encoder disk before homing", typeof(bool));
                    // The restart limits, which count ghost indices, and the retry limits, which
                    // count home retries, are separate int entries for each axis.
                    cfg.LoadEntity("Special_Mods", "AzHomeRestartLimit", "", "Limit on number of ghost indices before home is stopped", typeof(int));
                    cfg.LoadEntity("Special_Mods", "ElHomeRestartLimit", "", "Limit on number of ghost indices before home is stopped", typeof(int));
                    cfg.LoadEntity("Special_Mods", "AzHomeRetryLimit", "", "Limit on number of home retries", typeof(int));
                    cfg.LoadEntity("Special_Mods", "ElHomeRetryLimit", "", "Limit on number of home retries", typeof(int));
                }
            }
            // This test sits outside the Major >= 7 block, so it is checked for every version.
            // Whether BodyLedOperationMode is added depends only on FirmwareVersion's comparison.
            if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Tracker10, 10, 5, 6))
            {
                // BodyLedOperationMode is a uint with three codes given in its description.
                cfg.LoadEntity("Special_Mods", "BodyLedOperationMode", "", "0 = Off; 1 = Normal Operation; 2 = Solid Green", typeof(uint));
            }
            // When the build number equals cfg.Revision, the current-limit thresholds are compared
            // against one pair of build-specific versions. Otherwise they are compared against a
            // different pair. Both branches register the same key names; only the build numbers
            // passed to the constructors differ.
            if (cfg.FirmwareVersion.Build == cfg.Revision)
            {
                // The newer threshold is tested first so that versions at or above it get the
                // three per-axis keys and never the single CurrentLimitThreshold. Swapping the two
                // tests would give those versions the single key instead. Each constructor call
                // also receives DateTime.Now; whether that takes part in the comparison is decided
                // by FirmwareVersion.
                if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Tracker10, 10, 5, 8, 6508, FirmwareReleaseType.Release, false, DateTime.Now))
                {
                    // The thresholds are uint counts of consecutive over-current events, so
                    // negative values cannot be expressed. A value of 0 disables the check,
                    // according to the descriptions.
                    cfg.LoadEntity("Special_Mods", "AzCurrentLimitThreshold", "", "Number of consecutive over current events before disabling azimuth motor, 0 disables the check", typeof(uint));
                    cfg.LoadEntity("Special_Mods", "ElCurrentLimitThreshold", "", "Number of consecutive over current events before disabling elevation motor, 0 disables the check", typeof(uint));
                    cfg.LoadEntity("Special_Mods", "FsCurrentLimitThreshold", "", "Number of consecutive over current events before disabling focus stage motor, 0 disables the check", typeof(uint));
                }
                else if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Tracker10, 10, 5, 6, 6404, FirmwareReleaseType.Release, false, DateTime.Now))
                {
                    // This single threshold is used only between the two compared versions, and
                    // its description names the elevation motor. Versions below both comparisons
                    // get no current-limit key at all.
                    cfg.LoadEntity("Special_Mods", "CurrentLimitThreshold", "", "Number of consecutive over current events before disabling elevation motor, 0 disables the check", typeof(uint));
                }
            }
            else
            {
                // This branch follows the same newer-first order as the branch above, using the
                // other pair of build numbers.
                if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Tracker10, 10, 5, 8, 1901, FirmwareReleaseType.Release, false, DateTime.Now))
                {
                    cfg.LoadEntity("Special_Mods", "AzCurrentLimitThreshold", "", "Number of consecutive over current events before disabling azimuth motor, 0 disables the check", typeof(uint));
                    cfg.LoadEntity("Special_Mods", "ElCurrentLimitThreshold", "", "Number of consecutive over current events before disabling elevation motor, 0 disables the check", typeof(uint));
                    cfg.LoadEntity("Special_Mods", "FsCurrentLimitThreshold", "", "Number of consecutive over current events before disabling focus stage motor, 0 disables the check", typeof(uint));
                }
                else if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Tracker10, 10, 5, 6, 1808, FirmwareReleaseType.Release, false, DateTime.Now))
                {
                    // This is the older single-key form, matching the one in the Revision-matched
                    // branch.
                    cfg.LoadEntity("Special_Mods", "CurrentLimitThreshold", "", "Number of consecutive over current events before disabling elevation motor, 0 disables the check", typeof(uint));
                }
            }
            // The IMU Override section appears only at or above this comparison version.
            // OverrideImu is the bool switch, and X, Y and Z are untagged doubles.
            if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Tracker6b, 10, 1, 0))
            {
                cfg.LoadEntity("IMU Override", "OverrideImu", "", "Internal override of IMU", typeof(bool));
                cfg.LoadEntity("IMU Override", "OverrideImuX", "", "Override IMU X Value", typeof(double));
                cfg.LoadEntity("IMU Override", "OverrideImuY", "", "Override IMU Y Value", typeof(double));
                cfg.LoadEntity("IMU Override", "OverrideImuZ", "", "Override IMU Z Value", typeof(double));
            }
            /// Timeout
            cfg.LoadEntity("TimeOut", "JitterBand", "", "Number of counts the scanner jitters (largest axis)", typeof(int));
            // JitterFactor and TimeOutFactor are untagged scale factors. MinJitterTime is an int
            // count of angle packets, not seconds.
            cfg.LoadEntity("TimeOut", "JitterFactor", "", "Scale factor for extending the time to exceed jitter", typeof(double));
            cfg.LoadEntity("TimeOut", "MinJitterTime", "", "Number of angle packets to wait", typeof(int));
            // Of the TimeOut entries, only MinTimeout is in seconds and carries the Time tag.
            cfg.LoadEntity("TimeOut", "MinTimeout", "", "Minimum amount of time to wait for the scanner to settle (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
            cfg.LoadEntity("TimeOut", "TimeOutFactor", "", "Scale factor for the settling time", typeof(double));
        }
        #endregion
    }
}
