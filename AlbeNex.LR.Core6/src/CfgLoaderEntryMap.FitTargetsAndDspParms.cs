/*
 * Builds the configuration schemas for three measurement-target types and for a standalone DSP
 * parameter set by registering one entry per setting on a CfgGeneric. Each registration passes a
 * section name, a key, a default-value string, a description, the CLR type, a unit category from
 * doubleType and a ConfigValueType, plus flags and a trailing label. The three target loaders
 * share one shape. Each writes a CfgName entry that names the configuration type, then calls
 * LoadDspParameters, LoadScannerParameters and LoadBasicDebugParameters in that order, then adds
 * its own sections. LoadDspParms calls none of the shared loaders and lists every DSP,
 * hardware-load and debug key itself.
 */
using System;
using AlbeNex.LR.Core;
namespace AlbeNex.LR.Core6
{
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Declares the schema for the fastmetrology target. It adds eight Debug dump switches,
        /// then the long-segment motion limits and the line-fit acceptance statistics, on top of
        /// the shared DSP, scanner and debug entries.
        /// </summary>
        private static void LoadTargetFastMetrology(CfgGeneric cfg)
        {
            // CfgName is the only kind of entry in this file with a non-empty default. The default
            // is a string literal that keeps its quotes, so the stored default text is
            // "fastmetrology" with the quote characters included. Each target loader puts its own
            // literal here.
            cfg.LoadEntity("", "CfgName", "\"fastmetrology\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // The shared groups are registered before the target-specific ones. A key that is also
            // declared inside one of these helpers would therefore be registered a second time by
            // the lines below; how CfgGeneric handles that is decided by LoadEntity, not here.
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            // These eight bool switches, SaveCmdPoints through SaveRangeFitData, extend the Debug
            // section beyond what LoadBasicDebugParameters adds. Each one describes a different
            // intermediate data set to be written to a file.
            cfg.LoadEntity("Debug", "SaveCmdPoints", "", "Write the command pts to a file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "SaveWayPoints", "", "Write the waypoints to a file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "SaveRawPoints", "", "Write the raw data to a file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "SaveShortSegs", "", "Write the short segment data to a file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "SaveRangeStats", "", "Write range fitting info to a file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "SaveRangeData", "", "Write the results of the range fit a file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "SaveDotProducts", "", "Write dot products for short segmend identification to a file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "SaveRangeFitData", "", "Write the data used for range fitting to a file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // LongSegmentTime is tagged doubleType.Time and uses the String value type. The
            // angular limits below use doubleType.Angular with ConfigValueType.Angle, so they
            // carry an angle unit rather than a plain number.
            cfg.LoadEntity("FastMetrologyTarget", "LongSegmentTime", "", "Minimum amount of time for the long segment move (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time, false, true, ConfigValueType.String, null, false, "");

            // The description gives the unit as angle per second, yet the entry is tagged only as
            // Angular. Any per-second scaling is left to the code that reads the value.
            cfg.LoadEntity("FastMetrologyTarget", "LongSegmentMaxVel", "",  "Maximum velocity in the long segment (angle/sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle, null, false, "");

            cfg.LoadEntity("FastMetrologyTarget", "RotationAngle", "",  "Rotation angle to use for repeated command points (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle, null, false, "");
            cfg.LoadEntity("FastMetrologyTarget", "MinimumVelocity", "", "Minimum velocity for scanner motion (angle/sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle, null, false, "");

            // The threshold is compared as a squared distance, so the configured number is the
            // square of the intended radius. For example, a closeness of 0.01 angle units is
            // entered as 0.0001. Unlike the other Angular entries in this section, it is
            // registered with ConfigValueType.String.
            cfg.LoadEntity("FastMetrologyTarget", "CloseThreshSquared", "", "squared distance to be considered at the starting way point (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.String, null, false, "");

            // The FitStats entries carry no unit category (doubleType.Unknown), so they are stored
            // as plain numbers without unit conversion.
            cfg.LoadEntity("FitStats", "SpreadTolerance", "",    "Maximum allowable spread on the line", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("FitStats", "ErrorTolerance", "",     "Maximum error for an individual point", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // MinPts is registered as an int, while the other FitStats tolerances are doubles.
            cfg.LoadEntity("FitStats", "MinPts", "",            "Minimum number of point to use in the fit", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // Expressed in percent, not as a fraction. A value of 80 means keeping the
            // best-quality 80 percent of the points.
            cfg.LoadEntity("FitStats", "PercentQToKeep", "",     "Percentage of the points to keep based on quality (percent)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
        }

        /// <summary>
        /// Declares the schema for the PVI target. After the shared groups it registers three
        /// sections: PVI Target for scan control, Tolerances for angle and filtering limits, and
        /// User Input for scan size and the distance check.
        /// </summary>
        private static void LoadTargetPlaneVectorIntersect(CfgGeneric cfg)
        {
            // The CfgName default here is the quoted literal "PVI". It is the value that
            // distinguishes this schema from the other target schemas.
            cfg.LoadEntity("", "CfgName","\"PVI\"",  "Configuration Type",  typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true, ConfigValueType.String,null,false,"");

            LoadDspParameters(cfg);

            LoadScannerParameters(cfg);

            LoadBasicDebugParameters(cfg);

            // The MinScanTimeOut and ScanElevation keys also appear in the sphere-fit schema, but
            // under a different section name. Changing them here does not affect that schema.
            cfg.LoadEntity("PVI Target", "MaxIterations", "",       "Max number of iterations", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("PVI Target", "MinScanTimeOut", "",       "Min Scan Timeout (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time, false, true, ConfigValueType.String, null, false, "");

            // ScanElevation is a bool. Per its description it selects the w scan direction.
            cfg.LoadEntity("PVI Target", "ScanElevation", "",  "The w scan direction", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");

            // The two angle thresholds are the only Tolerances entries given an angle unit. The
            // remaining four are unitless doubles.
            cfg.LoadEntity("Tolerances", "AngleThreshold", "",    "AngleThreshold (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle, null, false, "");
            cfg.LoadEntity("Tolerances", "Nom2MeasAngCheck", "",  "Nominal 2 measured AngleThreshold (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle, null, false, "");
            cfg.LoadEntity("Tolerances", "PercentFiltered", "",    "Max filtering percent", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Tolerances", "RangeFilterMultiplier", "", "Range Filter Multiplier", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Tolerances", "RangeFilterRatio", "",  "Range Filter Ratio", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // Per its description this value is in dB. It is tagged Unknown, so it is stored
            // without unit conversion.
            cfg.LoadEntity("Tolerances", "QualityFilter", "",    "Quality Filter dB value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");

            // NumScanPts is an int count. BoxDimension, by contrast, is tagged Linear, which gives
            // the patch size a distance unit.
            cfg.LoadEntity("User Input", "NumScanPts", "",       "Number Pts to collect", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("User Input", "BoxDimension", "",     "Dimension on box for patch (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.String, null, false, "");
            // DistanceThreshold is the only entry in this loader whose second-to-last flag is true
            // and whose final argument is a non-empty label, "Distance Threshold". Every other PVI
            // entry passes false with an empty string.
            cfg.LoadEntity("User Input", "DistanceThreshold", "","Distance threshold between measured point and intercept of nominal line and plane (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.String, null, true, "Distance Threshold");
        }

        /// <summary>
        /// Declares the schema for the sphere-fit target. It adds scan-pattern switches, a quality
        /// filter, the tooling-ball Filtering section, and User Input settings for scan density and
        /// final-fit thresholds.
        /// </summary>
        private static void LoadTargetSphereFit(CfgGeneric cfg)
        {
            // Here the CfgName default is the quoted literal "spherefit".
            cfg.LoadEntity("", "CfgName","\"spherefit\"",  "Configuration Type",  typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true, ConfigValueType.String,null,false,"");

            LoadDspParameters(cfg);

            LoadScannerParameters(cfg);

            LoadBasicDebugParameters(cfg);

            // This MinScanTimeOut is a separate key from the PVI one because it lives under the
            // "Sphere Fit Target" section.
            cfg.LoadEntity("Sphere Fit Target", "MinScanTimeOut", "",       "Min Scan Timeout (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time, false, true, ConfigValueType.String, null, false, "");

            // Unlike the PVI ScanElevation, this entry passes true with the label "Scan
            // Elevation". The same key name is therefore registered differently in the two target
            // schemas.
            cfg.LoadEntity("Sphere Fit Target", "ScanElevation", "",  "The w scan direction", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, true, "Scan Elevation");

            // Per its description, StarScanPattern overrides the w scan in favour of a star
            // pattern. It also carries a label, "Star Scan Pattern".
            cfg.LoadEntity("Sphere Fit Target", "StarScanPattern", "", "//Override W-Scan and use star pattern instead", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, true, "Star Scan Pattern");

            cfg.LoadEntity("Tolerances", "QualityFilter", "",    "Quality Filter dB value", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");

            // The Filtering lengths are tagged Linear and their descriptions state metres.
            // DefaultTBDiameter is a diameter, whereas FitTolerance below is compared against the
            // radius.
            cfg.LoadEntity("Filtering", "DefaultTBDiameter","",    "Diameter of the measured tooling ball (m)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Filtering", "AdvancedFilter","",    "Activate advanced filter", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Filtering", "UserFilters","",    "Use static user-defined filter values", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // The two tolerances serve different checks. FitTolerance bounds how far the fitted
            // radius may differ from the input tooling-ball radius. FilterTolerance bounds how far
            // an individual point may lie from the fitted sphere before it is rejected.
            cfg.LoadEntity("Filtering", "FitTolerance","",    "Acceptable deviation from input TB radius (m)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Filtering", "FilterTolerance","",    "Max point distance from fit sphere before rejection (m)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.String, null, false, "");

            // The three labelled User Input entries are NumScanPts, NumScanLines and
            // BoxDimensionRatio. StdMultiplier and WriteScanData pass false with an empty label.
            cfg.LoadEntity("User Input", "NumScanPts", "",       "Number Pts to collect", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, true, "Number of Scan Points");
            cfg.LoadEntity("User Input", "NumScanLines", "",     "Number of scan lines", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, true, "Number of Scan Lines");
            // The ratio is a percentage of the sphere diameter. For example, 150 on a 0.0127 m
            // ball gives a 0.01905 m box. The entry is tagged Unknown, so the number is not
            // unit-converted.
            cfg.LoadEntity("User Input", "BoxDimensionRatio", "","Ratio of diameter for box dimension for scan patch (%)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, true, "Box Dimension Ratio");
            cfg.LoadEntity("User Input", "StdMultiplier", ""	,"Standard deviation multiplier for distance threshold of final fit", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("User Input", "WriteScanData", "",    "Write Scan Data to File", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
        }

        /// <summary>
        /// Declares the DSP parameter schema. It has four sections: DSP Settings for acquisition
        /// and FFT processing, G3 Load Files for firmware and waveform file names, G3 Settings for
        /// run control, and Debug plus Logger for diagnostics.
        /// </summary>
        private static void LoadDspParms(CfgGeneric cfg)
        {
            // The CfgName default is the quoted literal "DspParms". All other entries in this
            // method are registered with an empty default.
            cfg.LoadEntity("", "CfgName","\"DspParms\"",  "Configuration Type",  typeof(string),CfgGeneric.CfgEntry.doubleType.Unknown,false,true, ConfigValueType.String,null,false,"");

            // Hardware is a bool that states whether the DSP hardware is attached.
            cfg.LoadEntity("DSP Settings", "Hardware", "",           "Is the hardware attached", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "Decimation", "",         "Decimation", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "Samples_per_sweep", "",  "Samples", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // Several DSP settings are registered as strings even though their descriptions name
            // several items, for example primary, secondary and reference sources. Splitting them
            // into separate values is left to the code that reads them.
            cfg.LoadEntity("DSP Settings", "A_D_sources", "",        "Primary, Secondary, Ref", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "Mixing_frequencies", "", "DDC mix", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "Sweeps_per_peak", "",    "average", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "Phase_starts", "",       "phase estimation", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "Phase_lengths", "",      "phase estimation", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "VLO_mode", "",           "1 or both", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // Window_Type is an int whose description lists Hann, Hamm and black. The mapping from
            // number to window is not defined here.
            cfg.LoadEntity("DSP Settings", "Window_Type", "",        "Hann, Hamm, black", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // FFT_size is an int. The description lists 512, 1024, 2048 and 4096, but nothing in
            // this registration restricts the value to those sizes.
            cfg.LoadEntity("DSP Settings", "FFT_size", "",           "512, 1024, 2048, 4096", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "Debug", "",              "see dspstrct.h", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "QualityIsMeanPower","",  "Quality is mean power", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "OpParms", "",            "see dspstrct.h", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("DSP Settings", "Triggers", "",           "triggers", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");

            // Every G3 Load Files entry is a string holding a file name.
            cfg.LoadEntity("G3 Load Files", "DDC_FPGA_File", "",     "DDC FPGA File", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Load Files", "Waveform_FPGA_File", "","Waveform FPGA File", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Load Files", "DSP_Hex_File", "",      "DSP Hex File", typeof(	string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Load Files", "Waveform_1","",       "Waveform1", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Load Files", "Waveform_2","",       "Waveform2", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");

            // The G3 Settings entries are all ints, except Do_DSP_Test, which is a bool, and
            // PowerSpecScale, which is a double.
            cfg.LoadEntity("G3 Settings", "Num_DSP_RUNNING", "",     "Number of DSP Running", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Settings", "Do_DSP_Test", "",         "DSP Testing", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Settings", "Master_Slave", "",        "Master Slave Config", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Settings", "Sweep_Cycles", "",        "Sweep Cycles", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Settings", "Up_Start", "",            "Up Start", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Settings", "Dn_Start", "",            "Dn Start", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("G3 Settings", "PowerSpecScale","",     "Power Spec Scale", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");

            // These Debug entries belong to the DSP schema only. The Write*ToExtMem flags share
            // the description referring to m_DspParms.ulDebug.
            cfg.LoadEntity("Debug", "GenFiles","",  "Write debug files for intermediate sig proc data", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "WriteUpSweepToExtMem", "",  "see m_DspParms.ulDebug", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "WriteDnSweepToExtMem", "",  "see m_DspParms.ulDebug", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "WritePriToExtMem", "",      "see m_DspParms.ulDebug", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "WriteSecToExtMem", "",      "see m_DspParms.ulDebug", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "WriteRefToExtMem", "",      "see m_DspParms.ulDebug", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // WriteExtMemSeconds is the only Time-tagged entry in this method. It is the interval
            // in seconds between debug file writes or appends.
            cfg.LoadEntity("Debug", "WriteExtMemSeconds", "",    "this many seconds between file writes or appends (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "PercentFftBinsToDisplay", "","display this percent of the FFT bins", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "WriteRefArmTS","",     "Write this file at reg. intervals", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "AutoFocus", "",             "Write autofocus file and print messages", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "TimeScannerCmds", "",       "Time scanner commands", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            cfg.LoadEntity("Debug", "InhibitLensAfDelay", "",    "// Delay during auto focus Steps while inhibiting the lens.", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
            // LoggerLevel is an int from 0 (trace) to 6 (off), with 2 (info) named as the default
            // in its description. A setting of 3, for example, selects warning.
            cfg.LoadEntity("Logger", "LoggerLevel", "",    "Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.String, null, false, "");
        }
    }
}
