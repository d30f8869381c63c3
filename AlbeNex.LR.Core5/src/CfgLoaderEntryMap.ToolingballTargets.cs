/*
 * Builds the entry tables for several target-specific measurement configurations by calling
 * LoadEntity on a CfgGeneric once per setting. Each call passes section, key, default text,
 * description, value type, unit category, two boolean flags and a ConfigValueType. Each LoadTarget
 * method first registers a CfgName entry whose default is its own quoted target label, then the
 * shared DSP, scanner and basic debug groups, then its own sections. The tooling ball loader and
 * its find-focus variant share one set of groups through LoadToolingBallParams, and the find-focus
 * loader appends data acquisition and diagnostics entries after them. All methods are static, hold
 * no fields, and act only through the cfg argument.
 */
using System;
using System.Linq;
using AlbeNex.LR.Core;
using System.Runtime.CompilerServices;

namespace AlbeNex.LR.Core5
{
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Registers the tooling ball search settings: range measurement, spiral scan, W scan, peak
        /// and halo acceptance criteria, paraboloid fit limits, debug switches and retry behaviour.
        /// Both LoadTargetToolingball and LoadTargetToolingballFindFocus call it, so a change here
        /// affects both configurations. The third argument is empty for every entry, and the unit
        /// category and ConfigValueType are chosen per entry rather than derived from one another,
        /// so set both when adding a setting.
        /// </summary>
        private static void LoadToolingBallParams(CfgGeneric cfg)
        {
            // Keys repeat across sections in this method, for example Timeout under both "Spiral
            // Scan" and "W Scan", so match on section and key together when adding or looking for
            // a setting.
            cfg.LoadEntity("Range Measurement", "NumberRangeMeasurements", "", "Number of averaged range measurements", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // The two unit arguments are set independently: MaxRangeStd pairs Linear with
            // Distance_m, while DefaultRadius below pairs Linear with Count.
            cfg.LoadEntity("Range Measurement", "MaxRangeStd", "", "Maximum range standard deviation (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Distance_m);
            cfg.LoadEntity("Range Measurement", "DefaultRadius", "", "Default radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Range Measurement", "RangeStacking", "", "", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // The spiral spacing entries are angular and tagged Angle_rad, as are most of the
            // angle settings in this method.
            cfg.LoadEntity("Spiral Scan", "PointSpacing", "", "Spiral scan point spacing (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("Spiral Scan", "LineSpacing", "", "Spiral scan line spacing (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("Spiral Scan", "MinMaxQualityTrigger", "", "Minimum/maximum quality difference for candidate (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Spiral Scan", "MinMaxQualitySlope", "", "Range vs minumum/maximum quality slope", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // Timeout is a double with the Time unit category but ConfigValueType.Count; its
            // description gives the unit as seconds.
            cfg.LoadEntity("Spiral Scan", "Timeout", "", "Spiral timeout (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Spiral Scan", "SpiralSearch", "", "Spiral Search (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);
            cfg.LoadEntity("W Scan", "ScanMetrology", "", "use a vision or metrolgy scan", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("W Scan", "NumPasses", "", "Number of passes per W scan", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // PassPattern and SweepPeakAlgorithm are integer codes whose accepted values (0, 1, 2)
            // appear only in their description strings; nothing here restricts the range.
            cfg.LoadEntity("W Scan", "PassPattern", "", "0 - Az, 1 - El, 2 alternate", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("W Scan", "MaxWScans", "", "Maximum number of W scans", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("W Scan", "TolPeakQuality", "", "Peak quality tolerance (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("W Scan", "SweepPeakAlgorithm", "", "0 Mean, 1 Max, 2 Max 9", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // SegmentWidth and SegmentHeight are angles in Angle_rad, while NumSegments and
            // PointsPerSegment are plain integer counts; no relation between them is checked when
            // they are registered.
            cfg.LoadEntity("W Scan", "SegmentWidth", "", "Width of each segment of the W Scan (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("W Scan", "SegmentHeight", "", "Height of the W Scan (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("W Scan", "NumSegments", "", "Number of segments for the W scan", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("W Scan", "PointsPerSegment", "", "Number of points for each segment", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("W Scan", "Timeout", "", "WScan timeout (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time, false, true, ConfigValueType.Count);
            // The criteria mix dB quality tolerances, which use the Unknown category with Count,
            // with angular limits, which use Angular with Angle_rad.
            cfg.LoadEntity("Peak Criterion", "MinPeakQuality", "", "Minimum peak quality (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Peak Criterion", "TolPeakAngle", "", "Peak angle tolerance (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("Peak Criterion", "MinAngleSpread", "", "Minimum angle spread from peak (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("Paraboloid Fit", "MinFitPoints", "", "Minimum number of points to fit parabolic", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Paraboloid Fit", "MaxFitStdPercent", "", "Maximum error standard deviation (percent)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // The four paraboloid scale limits are described as angles but registered with the
            // Unknown unit category and Count, unlike the other angle settings in this method.
            cfg.LoadEntity("Paraboloid Fit", "MinScaleAz", "", "Minimum scale of paraboloid azimuth width (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Paraboloid Fit", "MaxScaleAz", "", "Maximum scale of paraboloid azimuth width (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Paraboloid Fit", "MinScaleEl", "", "Minimum scale of paraboloid elevation width (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Paraboloid Fit", "MaxScaleEl", "", "Maximum scale of paraboloid elevation width (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Halo Criterion", "MinHaloAngle", "", "Minimum halo angle from peak (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("Halo Criterion", "MaxHaloAngle", "", "Maximum halo angle from peak (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("Halo Criterion", "TolHaloQuality", "", "Halo quality tolerance (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Halo Criterion", "MaxHaloPoints", "", "Maximum number of out-of-tolerance halo points", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // FullBallData passes false as its second boolean flag. In this method only it,
            // NumberOfRetries and AutoFocusBeforeRetry do so, and every other entry passes true.
            cfg.LoadEntity("Debug", "FullBallData", "", "Generate fullball data file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, false, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "TimingData", "", "Generate timing log file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "LogFile", "", "Generate log file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "SkipSpiral", "", "Go directly to W-Scan", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "SkipRange", "", "Use nominal range", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "RandomStart", "", "Start spiral from random offset", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // RandomAzOffset and RandomElOffset are angular limits in Angle_rad, while
            // RandomFocusOffset is an integer in stage counts, per its description.
            cfg.LoadEntity("Debug", "RandomAzOffset", "", "Max. azimuth offset (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("Debug", "RandomElOffset", "", "Max. elevation offset (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("Debug", "RandomFocusOffset", "", "Max. focus offset (stage counts)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "MaxScannerRetry", "", "Retry scanner motion for -1 measurements", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "HomeFirst", "", "Home scanner before measuring", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "DefocusBeam", "", "Defocus beam before measuring range", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "FocusOffset", "", "Amount of beam defocusing", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "ReportMeasureQuality", "", "Report average measurement quality instead of confidence", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // Per its description, zero turns retries off; the entry only declares an int, and
            // nothing here rejects negative values.
            cfg.LoadEntity("Retry Attempt", "NumberOfRetries", "", "Number of times to retry (0 to turn off)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, false, ConfigValueType.Count);
            cfg.LoadEntity("Retry Attempt", "AutoFocusHalfWidth", "", "+-Range to autofocus over (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Retry Attempt", "AutoFocusBeforeRetry", "", "Do an autofocus before initial retry", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, false, ConfigValueType.Count);
        }

        /// <summary>
        /// Builds the plain tooling ball configuration: the CfgName entry, then the DSP, scanner
        /// and basic debug groups, then the full tooling ball set, with nothing added after it.
        /// </summary>
        private static void LoadTargetToolingball(CfgGeneric cfg)
        {
            // The default is a string literal that contains its own double quotes, so the text is
            // the label wrapped in quote characters. Every target loader sets its label this way,
            // with an empty section argument.
            cfg.LoadEntity("", "CfgName", "\"Toolingball\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // Every target loader here calls the shared groups in the same order (DSP, scanner,
            // basic debug), so the target-specific entries always come after them.
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            LoadToolingBallParams(cfg);
        }
        /// <summary>
        /// Builds the find-focus variant of the tooling ball configuration. It repeats
        /// LoadTargetToolingball with the label "ToolingballFF" and then adds the focus-search
        /// settings.
        /// </summary>
        private static void LoadTargetToolingballFindFocus(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"ToolingballFF\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            LoadToolingBallParams(cfg);

            // Everything above matches LoadTargetToolingball apart from the label; the entries
            // from here on are unique to the find-focus variant. NearCounts, FarCounts and
            // StepSize are plain integers, and no relation between them, such as order or a
            // nonzero step, is checked when they are registered.
            cfg.LoadEntity("DataAcquisition", "NearCounts", "", "Counts closer to scanner", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("DataAcquisition", "FarCounts", "", "Counts closer to scanner", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("DataAcquisition", "StepSize", "", "Increments to step from near to far", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // Threshold is a number of points on each side of a minimum, per its description, not
            // a quality level.
            cfg.LoadEntity("DataAcquisition", "Threshold", "", "Number of points to right and left of mins", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("DataAcquisition", "UseCenter", "", "Use the center range of the toolingball (not surface)", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);

            // FullSearch chooses between searching the full range and stopping once SAz and SEl
            // grow larger than in the previous stage, as its description states.
            cfg.LoadEntity("Diagnostics", "FullSearch", "", "True to search full range, False to quit when SAz & SEl are larger than previous stage", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Diagnostics", "ShowPlots", "", "Show Az and El spread for each stage", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Diagnostics", "ShowText", "", "Show text on QNX console", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
        }
        /// <summary>
        /// Builds the retroreflector configuration. It does not call LoadToolingBallParams, so none
        /// of the tooling ball sections appear in it; its own settings run from radius through the
        /// candidate, refinement and fit stages to a single debug flag.
        /// </summary>
        private static void LoadTargetRetroreflector(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Retroreflective\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // This DefaultRadius sits under "Retroreflector" and is separate from the tooling ball
            // DefaultRadius under "Range Measurement".
            cfg.LoadEntity("Retroreflector", "DefaultRadius", "", "Default radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Retroreflector", "RadiusFreedom", "", "Radius Freedom Number", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // Each stage caps its iterations with an int (MaxCenterIter, MaxRefineIter,
            // MaxFitIter), and nothing here checks their range.
            cfg.LoadEntity("Candidate Scan", "MaxCenterIter", "", "Maximum center iteration", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Candidate Scan", "PointSpacing", "", "Point spacing (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Candidate Scan", "FilterLen", "", "Filter length", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Candidate Scan", "MinQualDiff", "", "Minimum quality diff (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);

            cfg.LoadEntity("Refinement Scan", "MaxRefineIter", "", "Maximum refinement iteration", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Refinement Scan", "LenSwatch", "", "Length swatch (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);
            // SpeedSwatch is a distance-per-second rate, yet it uses the Linear category, the same
            // as the plain distances LenSwatch and PointSpacing.
            cfg.LoadEntity("Refinement Scan", "SpeedSwatch", "", "Speed Swatch (distance/second)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Refinement Scan", "MinQualTol", "", "Minimum quality tolerance (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);

            cfg.LoadEntity("Data Fit", "MaxFitIter", "", "Maximum fit iteration", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Data Fit", "MaxFitErrStd", "", "Maximum fit error standard deviation (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);

            cfg.LoadEntity("Debug", "DebugData", "", "Generate debug data file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
        }

        /// <summary>
        /// Builds the metrology configuration: the shared groups, then MetrologyScan settings for
        /// the enhanced measurement used when quality is low, then the OneDimensional settings.
        /// </summary>
        private static void LoadTargetMetrology(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Metrology\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // Per the descriptions, MaxEnhancedMeasureTrial limits the trials that
            // EnhancedMeasureEnable turns on. The two are separate entries, and no link between
            // them is enforced here.
            cfg.LoadEntity("MetrologyScan", "EnhancedMeasureEnable", "", "Enable Qsf when Metrology returns low Quality", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("MetrologyScan", "MaxEnhancedMeasureTrial", "", "Max Qsf trials when Metrology returns low Quality", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("OneDimensional", "EnhancedEnable", "", "Enhanced enabled", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("OneDimensional", "UseAlgorithmOne", "", "Use algorithm one", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("OneDimensional", "QualityPercentage", "", "Quality percentage", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // TransverseScanDeg and PseudoVisionVelocity are both Angular with Angle_rad, the
            // second even though its description gives an angle per second.
            cfg.LoadEntity("OneDimensional", "TransverseScanDeg", "", "Transverse scan (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            cfg.LoadEntity("OneDimensional", "PseudoVisionVelocity", "", "Pseudo vision velocity (angle per second)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Angle_rad);
            // Debug in this section is an int, not a bool like the debug switches in the other
            // loaders.
            cfg.LoadEntity("OneDimensional", "Debug", "", "Debug", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
        }

        /// <summary>
        /// Builds the pseudovision configuration: the shared groups, then focus tracking
        /// tolerances, a wider set of debug switches, and cluster filter settings.
        /// </summary>
        private static void LoadTargetPseudovision(CfgGeneric cfg)
        {
            // Unlike the other target labels, this one is all lower case.
            cfg.LoadEntity("", "CfgName", "\"pseudovision\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // The description strings contain "%%", two percent characters, exactly as written in
            // the literal.
            cfg.LoadEntity("Focus Tracking", "PercentOpticalDOF", "", "Maximum deviation within current optical depth of focus (%%)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Focus Tracking", "PercentDigitalDOF", "", "Maximum deviation within current digital depth of focus (%%)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);

            // Per its description, Verbosity runs from 0 (no messages) to 5 (all messages); the
            // range is not enforced here.
            cfg.LoadEntity("Debug", "Verbosity", "", "0 no messages - 5 all messages", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // Per its description, Tracking is OR'd with Scan.nTracking, so its bits can only add
            // tracking flags and never clear any that are already set.
            cfg.LoadEntity("Debug", "Tracking", "", "Addition tracking flags (OR'd with Scan.nTracking)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // Per their descriptions, each Ignore switch lets the scan continue past one kind of
            // failure (scanner motion, range buffer, network output) instead of stopping.
            cfg.LoadEntity("Debug", "IgnoreMotionErrors", "", "Do not stop if the scanner does not make it to a point", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "IgnoreBufferErrors", "", "Do not stop if a range buffer fails to return data", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "IgnoreNetErrors", "", "Do not stop if it cannot send to the output network", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "WriteScanPoints", "", "Write the points to be returned to the file pvdata.dat", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "SkipInitialDelay", "", "False - delay for lens to settle before starting scan", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);

            // ClusterFilter is a divider and PercentClusterFilter a percentage increase. Both are
            // plain doubles with the Unknown category and Count.
            cfg.LoadEntity("Cluster Filter", "ClusterFilter", "", "Divider to filter cluster points Az,El", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Cluster Filter", "PercentClusterFilter", "", "Percent to increase cluster filter", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
        }

        /// <summary>
        /// Builds the trihedral configuration: the shared groups, then circular data collection,
        /// quality-based refinement and file-oriented debug settings.
        /// </summary>
        private static void LoadTargetTrihedral(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Trihedral\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // Radius, NumPoints and SpeedFactor describe one circle of samples; Radius pairs the
            // Linear category with Count.
            cfg.LoadEntity("Data_Collection", "Radius", "", "Radius of the circle (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Data_Collection", "NumPoints", "", "Number of points to collect in the circle", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Data_Collection", "SpeedFactor", "", "Angular velocity multiplier", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);

            cfg.LoadEntity("Data_Refinement", "QualityThreshold", "", "Percentage of spread to divide high/low qualities", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // FaceAngle is Angular but passes ConfigValueType.Count, whereas the angle entries in
            // LoadToolingBallParams that use Angular pass Angle_rad.
            cfg.LoadEntity("Data_Refinement", "FaceAngle", "", "Angle between faces of trihedral (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Data_Refinement", "Parallelism", "", "Parallelness between faces to consolidate as single face", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Data_Refinement", "StripWidth", "", "Min width of stripe", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // InCount, OutCount and MinCount are point counts for the quality levels, and no
            // ordering among them is checked here.
            cfg.LoadEntity("Data_Refinement", "InCount", "", "Number of points in the current quality level", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Data_Refinement", "OutCount", "", "Number of points allowed out of the current level", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Data_Refinement", "MinCount", "", "Minimum number of points to evaluate", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);

            cfg.LoadEntity("Debug", "WriteFiles", "", "Create intermediate results files", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // RawDataFile and SegmentationDataFile are the only string entries in this method
            // besides CfgName. Their default argument is empty, unlike CfgName's quoted label.
            cfg.LoadEntity("Debug", "RawDataFile", "", "path and filename for raw data file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "SegmentationDataFile", "", "path and filename for segmentation data file", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            cfg.LoadEntity("Debug", "ShowPlots", "", "Generate (az,el), r, q", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
            // Per its description, ReadRawDataFile switches the input to r, a and e values read
            // from a file.
            cfg.LoadEntity("Debug", "ReadRawDataFile", "", "Read r,a,e from file", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Count);
        }
    }
}
