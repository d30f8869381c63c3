/*
 * Describes seven kinds of configuration (waveform board, DDC parameters, linearization, camera,
 * DSP helper, network server and red laser) by registering each expected entry on a CfgGeneric
 * through LoadEntity. Each entry names a section, a key, an initial text, a description and a CLR
 * type, and every call here passes doubleType.Unknown, false and true as its last three arguments.
 * Every method starts by registering a root-level CfgName whose quoted literal names the
 * configuration kind, then adds the section entries in the order written. The methods are static,
 * keep no state of their own and do not call one another.
 */
using System;
using System.Xml.Schema;

namespace AlbeNex.LR.Core5
{
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Fills cfg with the waveform board layout: board and sweep trigger settings, diagnostics,
        /// DSP and FPGA image files, DDC and linearization file references, dynamic range
        /// parameters and a large Debug section. Every third argument except CfgName's is empty.
        /// </summary>
        private static void LoadWaveform(CfgGeneric cfg)
        {
            // The empty section string places CfgName outside any section. Its third argument
            // keeps the double quotes inside the string, so the registered text is "waveform" with
            // the quote characters included, not the bare word.
            cfg.LoadEntity("", "CfgName", "\"waveform\"", "Configuration Type", typeof (string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Waveform Board", "Revision", "", "Waveform board revision number", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // Description text is the only place the numeric codes are spelled out: 0 selects a
            // samples file (WaveformFile) and 1 selects a DC level (WaveformValDC).
            cfg.LoadEntity("Waveform Board", "WaveformSource", "", "Waveform source (0 = file, 1 = DC)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Waveform Board", "WaveformValDC", "", "DC Waveform value", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Waveform Board", "WaveformFile", "", "Waveform samples file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Waveform Board", "BackupWaveformFile", "", "Backup waveform samples file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // Up and down sweeps each get a trigger sample and a length as ints. The linearization
            // layout registers the same four key names under its own section.
            cfg.LoadEntity("Waveform Board", "UpSweepTrigger", "", "Up sweep trigger sample", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Waveform Board", "UpSweepLength", "", "Up sweep trigger length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Waveform Board", "DownSweepTrigger", "", "Down sweep trigger sample", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Waveform Board", "DownSweepLength", "", "Down sweep trigger length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // Key names can repeat across sections. Status here and Status in the red laser layout
            // share a key, both typed uint and both described as read only.
            cfg.LoadEntity("Diagnostics", "LinearityBroadcast", "", "Enable broadcasting", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Diagnostics", "LinearityBroadcastDelay", "", "Broadcast delay (msec)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Diagnostics", "Status", "", "Status (read only)", typeof(uint), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // ImageFile and MapFile are plain string paths. No file existence or format is checked
            // at registration.
            cfg.LoadEntity("DSP", "ImageFile", "", "Waveform board DSP image file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("DSP", "MapFile", "", "Waveform board DSP map file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("DSP", "Debug", "", "Debug level", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);

            // The FPGA section's description ties loading to board revision 2.0 or higher, which
            // relates it to the double Revision entry above. Nothing in this method links the two
            // values.
            cfg.LoadEntity("FPGA", "Enable", "", "Load FPGA (rev 2.0 or higher)", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // PortAddress is typed string rather than int, so any address notation stays as text
            // in the entry.
            cfg.LoadEntity("FPGA", "PortAddress", "", "FPGA ISA address", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("FPGA", "CodeFile", "", "FPGA code file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);

            // SettingsFile appears under both DDC Information and Linearization. Only the section
            // string tells the two apart, so it must not be changed on either.
            cfg.LoadEntity("DDC Information", "InputChannel", "", "DDC input channel", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("DDC Information", "MixingFrequency", "", "DDC mixing frequency (MHz)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("DDC Information", "SettingsFile", "", "DDC settings file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Linearization", "SettingsFile", "", "Linearization settings file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // The descriptions record the special zero meanings: 0 turns the reference arm
            // frequency update off, and Sigma 0 applies no correction.
            cfg.LoadEntity("DynamicRangeParameters", "RefArmMeasFreqUpdatePeriod", "", "(msec) [0 = off]", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("DynamicRangeParameters", "Sigma", "", "for RefArmMeasFreq [0 = no correction]", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("DynamicRangeParameters", "FftSize", "", "FFT length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // Debug entries are mostly bool switches plus two int periods in milliseconds
            // (ChartUpdatePeriod and LogUpdatePeriod).
            cfg.LoadEntity("Debug", "ChartUpdatePeriod", "", "Chart update period (msec)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "ChartIFMs", "", "Chart IFMs", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "ChartSweeps", "", "Chart Sweeps", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "ChartAutoVlo", "", "Chart Ref. Arm Auto-VLO Up and Dn", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "QualityIsMeanPower", "", "for Ref. Arm Auto-VLO", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // PercentFftBinsToDisplay is typed int, so a percentage is held as a whole number.
            cfg.LoadEntity("Debug", "PercentFftBinsToDisplay", "", "(for Ref. Arm Auto-VLO", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "LogUpdatePeriod", "", "Log update period (msec)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "LogLinearity", "", "Log linearity values", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "LogEnvironment", "", "Log environmental values", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "LogRefArmMeasFreq", "", "Log Reference Arm Measured Frequency", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "LogUpSweeps", "", "Log up sweeps", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "LogDnSweeps", "", "Log down sweeps", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "RefArmMeasFreqOffset", "", "Reference Arm Frequency Offset", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Debug", "LogDspTaskComm", "", "Log communication with dsp task", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
        }

        /// <summary>
        /// Builds the DDC parameter layout: three root-level numeric settings, a Control_Registers
        /// section with 28 indexed register keys and a FIR section with 128 indexed coefficient
        /// keys. The slot counts are fixed here and do not depend on the Control_regs or
        /// FIR_coefficients values.
        /// </summary>
        private static void LoadWaveformDdcParms(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"DdcParms\"", "Configuration Type", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // These three sit in the root section alongside CfgName, with empty section names
            // rather than a named section.
            cfg.LoadEntity("", "Decimation", "", "Decimation factor", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("", "Sample_Freq", "", "Sampling frequency (MHz)", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("", "Cutoff_Freq", "", "Filter Width (MHz)", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);

            // Control_regs holds how many registers are actually used. Order is a free-form
            // string, and nothing here parses or checks it against the register keys.
            cfg.LoadEntity("Control_Registers", "Control_regs", "", "Number of control regs to set", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Control_Registers", "Order", "", "Order control registers are loaded", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // Always registers 28 slots, indices 0 to 27, whatever Control_regs holds. Raising a
            // count above 28 needs this bound raised as well.
            for (int iter = 0; iter < 28; iter++)
            {
                // The d2 format zero-pads the index to two digits. For example, iter 5 gives
                // "Register[05]" and iter 27 gives "Register[27]", so keys must use that exact
                // padded text.
                string reg = string.Format("Register[{0:d2}]", iter);
                // Register values are typed string, so control words stay as text in whatever
                // notation the file uses.
                cfg.LoadEntity("Control_Registers", reg, "", "DDC control word", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            }

            // FIR_coefficients is the count in use. The loop below registers the full 128-tap set
            // regardless.
            cfg.LoadEntity("FIR", "FIR_coefficients", "", "Number of coefficients to use", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // Registers taps 0 to 127. A filter longer than 128 taps has no key slots unless this
            // bound changes.
            for (int iter = 0; iter < 128; iter++)
            {
                // The d3 format pads to three digits. For example, iter 7 gives "Coefficient[007]"
                // and iter 127 gives "Coefficient[127]".
                string coef =string.Format("Coefficient[{0:d3}]", iter);
                cfg.LoadEntity("FIR", coef, "", "FIR tap", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            }
        }

        /// <summary>
        /// Builds the linearization layout: convergence limits, sweep triggers, stacking and IFM
        /// averaging, transition smoothing and tapering, and a Step Response section. It is the
        /// only layout here that gives many entries non-empty initial texts.
        /// </summary>
        private static void LoadLinearization(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Linearization\"", "Configuration Type", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);

            // ErrorCriterion and CurrentError share MHz units, while LinValueThreshold below is in
            // kHz, so comparing them needs a factor of 1000.
            cfg.LoadEntity("Linearization", "ErrorCriterion", "", "Error Criterion (MHz)", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "ErrorNorm", "", "Error Norm", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "CurrentError", "", "Current Error (MHz)", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "MaxAuxCycles", "", "Maximum number of extra inversion cycles", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "InTolIterations", "", "Number of in tolerance iterations", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "MaxIterations", "", "Maximum number of iterations", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "LinValueThreshold", "", "Lin Deviation Threshold(kHz)", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // EnableBL is the first entry with a non-empty third argument, lowercase "false".
            // Later bool entries use "True" or "False" capitalised, so both casings occur as
            // initial text.
            cfg.LoadEntity("Linearization", "EnableBL", "false", "Enable Background Linearization", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "UpSweepTrigger", "", "Up sweep trigger sample", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "UpSweepLength", "", "Up sweep trigger length", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // Same four sweep keys as the waveform board's Waveform Board section, registered here
            // under Linearization as a separate set.
            cfg.LoadEntity("Linearization", "DownSweepTrigger", "", "own sweep trigger sample", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "DownSweepLength", "", "Down sweep trigger length", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "WaveformFilter", "", "Waveform low-pass filter", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "PlotWaveform", "", "Plot waveform", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "NumStack", "", "Number of sweeps per stack", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "PhaseLength", "", "Stacking phase estimation length", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "NumIFMAverage", "", "Number of IFMs averaged", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "NumIFMFilter", "", "Number of points in IFM box filter", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "PlotIFM", "", "Plot IFM", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);

            // From here on the third arguments carry numeric or bool text such as "1", "1.0700"
            // and "25". The verbatim literals contain no escapes, so @ changes nothing about their
            // content.
            cfg.LoadEntity("Linearization", "SmoothIterations", @"1", "Number of iterations for smoothing", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // Double initial texts are written with four decimal places, for example "1.0700" and
            // "0.1000". They are parsed only by CfgGeneric, not here.
            cfg.LoadEntity("Linearization", "TransitionFitBoundary", @"1.0700", "Size of fitting bound", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "Taper", @"True", "Taper Linearization region", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "LinearizationTaper", @"1.0000", "Minimum weight for linearization taper", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // TransitionTaperLength counts samples as an int, while LinearizationTaper and
            // TransitionWeight are double weights.
            cfg.LoadEntity("Linearization", "TransitionTaperLength", @"25", "Number of samples for taper to zero", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "TransitionWeight", @"0.1000", "Weight for the smoothed transition replacement", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "ErrTransitionMode", @"2", "Mode for filling err transition", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "WriteDataFiles", @"False", "Write Data Files from linearization process", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "PostCorrectionSmoothing", @"True", "Smooth transitions after each correction", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // The key is used exactly as spelled. Anything reading or writing this entry must
            // match that spelling letter for letter.
            cfg.LoadEntity("Linearization", "PreLinearaiztionTransitionSmoothing", @"False", "Smooth transitions before linearization", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // SmoothFrequency counts linearization iterations between smoothing passes, 50 by its
            // initial text, and sits alongside SmoothIterations, which is 1.
            cfg.LoadEntity("Linearization", "SmoothFrequency", @"50", "Number of linearizations iterations between smoothing", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Linearization", "Log", @"False", "Write to the lin log file", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
         	// UpdateWeight of "1.0000" applies the full correction, and smaller fractions scale it
         	// down. It is the last entry with initial text.
         	cfg.LoadEntity("Linearization", "UpdateWeight", @"1.0000", "Fraction of linearization correction to use", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);

            // The Step Response section returns to empty initial texts. StepResponse is a string
            // while the other step fields are numeric or bool.
            cfg.LoadEntity("Step Response", "StepStart", "", "First step starting position", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Step Response", "StepHeight", "", "Step height", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Step Response", "StepLength", "", "Step length", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Step Response", "StepStride", "", "Step starting position stride", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Step Response", "NumSteps", "", "Number of steps", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Step Response", "PlotStep", "", "Plot step response", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Step Response", "StepResponse", "", "Step response", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
        }

        /// <summary>
        /// Registers the camera layout with every entry in the root section, without named
        /// sections.
        /// </summary>
        private static void LoadCamera(CfgGeneric cfg)
        {

            cfg.LoadEntity("", "CfgName", "\"camera\"", "Configuration Type", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("", "Enable", "", "Enable camera", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // PortNumber is an int serial port number, and RetryDelay is in milliseconds.
            cfg.LoadEntity("", "PortNumber", "", "Serial port", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("", "RetryDelay", "", "Time between communication retry attempts (msec)", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // The description lists the two accepted model codes, 0 and 1. Nothing here checks the
            // stored int against them.
            cfg.LoadEntity("", "CameraModel", "", "0 - EVI401, 1 - FCBIX45A", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("", "CameraFocusOffset", "", "Camera Offset Factor", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("", "CameraFocusScaleFactor", "", "Camera Scale Factor", typeof(double),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
        }

        /// <summary>
        /// Registers the DSP helper layout: last known scanner position and focus limits, laser
        /// focus state and two Debug switches.
        /// </summary>
        private static void LoadDsphelper(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"dsphelper\"", "Configuration Type", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // Position and FocusLimits are kept as strings, so any compound value stays as a
            // single text entry.
            cfg.LoadEntity("Scanner Parameters", "Position", "", "Last scanner position.", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Scanner Parameters", "FocusLimits", "", "Last focus limits.", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Scanner Parameters", "LatchVersion", "", "Latch version", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Laser Parameters", "RedFocus", "", "Enable switching from IR to infiber red laser", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Laser Parameters", "LaserFocus", "", "Last laser focus.", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Debug", "FocusDelay", "", "Enable delay after laser focus switch", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // AutoFocusPlot is registered with an empty description, the only such entry in this
            // file.
            cfg.LoadEntity("Debug", "AutoFocusPlot", "", "", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);

        }

        /// <summary>
        /// Registers the network server layout, where two sections each define a key named Type
        /// with different code tables.
        /// </summary>
        private static void LoadNetserver(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"netserver\"", "Configuration Type", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // The host Type codes in the description are powers of two (4, 8, 16, 32), while the
            // scanner Type codes below run sequentially from 0 to 6.
            cfg.LoadEntity("Host Information", "Type", "", "CLR100b = 4, MV200 = 8, MV250 = 16, MV300 = 32", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Scanner Information", "Type", "", "MV200=0,MV200_60M=1,MV250=2,MV330=3,MV350=4,MV331=5,MV351=6", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Scanner Information", "MceRev", "", "Revision of the MCE code", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
        }

        /// <summary>
        /// Registers the red laser layout: hardware port and enable settings, infiber laser
        /// intensity limits, collimated laser mode and installation, and a read-only status.
        /// </summary>
        private static void LoadRedLaser(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"redlaser\"", "Configuration Type", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // Both I/O port entries are strings, like FPGA PortAddress, so address notation is
            // kept as written.
            cfg.LoadEntity("Hardware", "ControlPort", "", "I/O port for control word", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Hardware", "InfiberLaserPort", "", "I/O port for infiber red laser", typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Hardware", "Enabled", "", "Enable collimated/infiber red laser", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // Intensity sits alongside MinIntensity and MaxIntensity, but registration does not
            // clamp it to that range.
            cfg.LoadEntity("Infiber Laser", "Intensity", "", "Current laser intensity", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Infiber Laser", "MinIntensity", "", "Minimum laser intensity", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Infiber Laser", "MaxIntensity", "", "Maximum laser intensity", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // The description embeds a tab character between REDLASER_OFF and "= 0", listing modes
            // 0 (off) and 1 (on).
            cfg.LoadEntity("Collimated Laser", "Mode", "", "REDLASER_OFF\t= 0, REDLASER_ON = 1", typeof(int),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            cfg.LoadEntity("Collimated Laser", "Installed", "", "Collimated red laser installed on system", typeof(bool),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
            // Status is typed uint, matching the waveform board's Diagnostics Status entry.
            cfg.LoadEntity("Diagnostics", "Status", "", "Status (read only)", typeof(uint),CfgGeneric.CfgEntry.doubleType.Unknown,false,true);
        }
    }
}
