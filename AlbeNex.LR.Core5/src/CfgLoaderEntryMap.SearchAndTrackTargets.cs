/*
 * Builds the entry layout for six measurement target configurations by registering, on a
 * CfgGeneric, each entry's section, key, default text, description and value type. Every loader
 * follows the same order: a CfgName entry in the empty section whose default is a quoted target
 * name, then the shared DSP, scanner and basic debug entries, then the target's own entries.
 * Double entries may carry a doubleType tag: Linear for lengths such as radii, spacings and
 * thicknesses, Angular for angles and angular speeds, Time for seconds, and Unknown for dB values
 * and plain factors. A few entries are also marked ConfigValueType.Advanced.
 */
using System;

using AlbeNex.LR.Core;
using System.Diagnostics;
using AlbeNex.LR.Common;
namespace AlbeNex.LR.Core5
{
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Edge search target; after the common blocks, its own entries go into the "EdgeRod
        /// Target" section, with tolerances, radii and widths tagged Linear and counts typed as
        /// int.
        /// </summary>
        private static void LoadTargetEdgeSearch(CfgGeneric cfg)
        {
            // The default text holds literal quote characters, so the stored value is a quoted
            // string rather than a bare word. Every other entry in this file passes empty default
            // text.
            cfg.LoadEntity("", "CfgName", "\"edgesearch\"", "Configuration Type", typeof(string));
            // The DSP, scanner and basic debug blocks load before any target entry, in the same
            // order in every loader here, so each target exposes the common entries ahead of its
            // own.
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("EdgeRod Target", "EdgeTolerance", "", "Edge tolerance (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("EdgeRod Target", "MaxIter", "", "Maximum iteration", typeof(int));
            // MinQuality is a dB value but passes no doubleType tag, while the dB entries of the
            // Tape target pass Unknown explicitly.
            cfg.LoadEntity("EdgeRod Target", "MinQuality", "", "Minimum quality (dB)", typeof(double));
            cfg.LoadEntity("EdgeRod Target", "LineRadius", "", "Line radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("EdgeRod Target", "SearchRadius", "", "Search radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("EdgeRod Target", "NumPreMeasurement", "", "Number of points to collect per search radius", typeof(int));
            cfg.LoadEntity("EdgeRod Target", "Stacking", "", "Stacking", typeof(int));
            cfg.LoadEntity("EdgeRod Target", "MinScanWidth", "", "Minimum scan width (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("EdgeRod Target", "MaxPtsPerScan", "", "Maximum number of points per scan", typeof(int));
            cfg.LoadEntity("EdgeRod Target", "AvgMaxQual", "", "Used if high reflective points exist", typeof(bool));
        }

	    /// <summary>
	    /// W-scan target adds three entries under "Wscan Parms": a stripe line count, a scan speed
	    /// tagged Angular because it is in angle per second, and a plain ratio with no unit tag.
	    /// </summary>
	    private static void LoadTargetWScan(CfgGeneric cfg)
	    {
            cfg.LoadEntity("", "CfgName", "\"wscan\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
		    cfg.LoadEntity("Wscan Parms", "NumLines", "", "Num of stripe Lines", typeof(int));
		    cfg.LoadEntity("Wscan Parms", "ScanSpeed", "", "Angular Speed in (angle/sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
		    cfg.LoadEntity("Wscan Parms", "WidthRatio", "", "Width ratio", typeof(double));
	    }
	    /// <summary>
	    /// Tape target entries all sit in the "Tape Target" section. Distances use Linear, while
	    /// the quality values in dB and the scaling factor pass doubleType.Unknown.
	    /// </summary>
	    private static void LoadTargetTape(CfgGeneric cfg)
	    {
            cfg.LoadEntity("", "CfgName", "\"Tape\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
		    cfg.LoadEntity("Tape Target", "Tol", "", "Point Spacing between Points", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Tape Target", "MinDistOfTwoPts", "", "Minimum Distance between the OnTape and OffTape Points", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Tape Target", "QBandWidth", "", "Quality difference Between the High and Low Qualtiy Points (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown);
		    cfg.LoadEntity("Tape Target", "DensityRatio", "", "Scaling Factor which increases the number of points collected", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown);
		    cfg.LoadEntity("Tape Target", "MinTapeIdentificationThreshold", "", "Minimum tape identification threshold (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown);
		    cfg.LoadEntity("Tape Target", "QualityGapTapeToSurface", "", "Quality gap tape to surface (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown);
		    // Stacking sits in this target's own section even though its description calls it a
		    // DSP parameter.
		    cfg.LoadEntity("Tape Target", "Stacking", "", "Dsp Parameter", typeof(int));
		    cfg.LoadEntity("Tape Target", "TapeThickness", "", "Tape thickness", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Tape Target", "MaxEdgeDistToTape", "", "Maximum edge distance to tape", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
	    }
	    /// <summary>
	    /// Track target, the largest set, splits its entries by processing stage into Scanning,
	    /// Reflection, Prediction, Intersection, Compensation, Interpolation and Debug sections.
	    /// Eight keys (Tol, Stacking, MinDistOfTwoPts, QBandWidth, MinTapeIdentificationThreshold,
	    /// QualityGapTapeToSurface, MaxEdgeDistToTape, TapeThickness) reuse Tape target key names
	    /// but sit in different sections here, so lookups must use this target's section names.
	    /// </summary>
	    private static void LoadTargetTrack(CfgGeneric cfg)
	    {
            cfg.LoadEntity("", "CfgName", "\"Track\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
		    // scanning
		    cfg.LoadEntity("Scanning", "Tol", "", "Minimum accuracy desired by user (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Scanning", "Stacking", "", "Stacking", typeof(int));
            // Resolutionfactor is an untagged double. Its description ties it to the Tol entry
            // above.
            cfg.LoadEntity("Scanning", "Resolutionfactor", "", "Collects denser points than dTol", typeof(double));
		    cfg.LoadEntity("Scanning", "TapeWidth", "", "Width of tape (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Scanning", "MinDistOfTwoPts", "", "Minimun distance of the Start and the End (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Scanning", "Do2ndScan", "", "False to perform only the primary scan", typeof(bool));
            cfg.LoadEntity("Scanning", "MaxScanLength", "", "Maximum distance to track along the tape (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanning", "MaxPointsPerSide", "", "Maximum number of points to collect per side", typeof(int));
		    cfg.LoadEntity("Scanning", "PerpTermThresh", "", "Maximum distance to terminate track (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    // reflections
		    cfg.LoadEntity("Reflection", "QBandWidth", "", "The quality variation on tape (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown);
		    cfg.LoadEntity("Reflection", "MinTapeIdentificationThreshold", "", "The lowest quality on tape (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Reflection", "QualityGapTapeToSurface", "", "The quality difference between tape and parts (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Reflection", "MaxEdgeDistToTape", "", "Max allowable range error to tape (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    // prediction
		    cfg.LoadEntity("Prediction", "MaxSpaceOnLine", "", "Max spacing to the next measurement", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Prediction", "MinSpaceOnLine", "", "Min spacing to the next measurement", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Prediction", "MaxChordHeight", "", "Max allowable chord height", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Prediction", "TrackDirectionToLeft", "", "Track to the left first", typeof(bool));
		    // NumPtforLineFit is an int count of the most recent points used to predict the next
		    // measurement.
		    cfg.LoadEntity("Prediction", "NumPtforLineFit", "", "Num of last points used for prediction of the next measurement", typeof(int));
		    // intersection
		    cfg.LoadEntity("Intersection", "MinLengthForAngle", "", "Min length to perform the angle computation", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Intersection", "MaxLengthForAngle", "", "Max length to perform the angle computation", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    cfg.LoadEntity("Intersection", "MinIntersectionAngle", "", "Min angle two tapes intersects (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
		    // SkipInterSection switches the skip routine on. The next two entries, an untagged
		    // scan-width ratio and a Linear trigger distance, belong to that routine.
		    cfg.LoadEntity("Intersection", "SkipInterSection", "", "Flag to enable the intersection-skip routine", typeof(bool));
		    cfg.LoadEntity("Intersection", "SkipInterSectionScanRatio", "", "for wider scanning at jump", typeof(double));
		    cfg.LoadEntity("Intersection", "SkipInterSectionEnableMinDist", "", "Min length to trigger the angle computation", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    // compensation
            cfg.LoadEntity("Compensation", "TapeThickness", "", "The thickness of tape (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
		    // interpolation
		    cfg.LoadEntity("Interpolation", "NumBsplinePoint", "", "Num of interpolation points inserted in output", typeof(int));
		    // debug
		    cfg.LoadEntity("Debug", "DisplayMeasuredpoints", "", "forces to display Measured-points while Bspline enabled", typeof(bool));
	    }
	    /// <summary>
	    /// Fast metrology target registers eight Debug file-output flags, then motion entries under
	    /// "FastMetrologyTarget" and line-fit limits under "FitStats".
	    /// </summary>
	    private static void LoadTargetFastMetrology(CfgGeneric cfg)
	    {
            cfg.LoadEntity("", "CfgName", "\"fastmetrology\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            // These flags are added after LoadBasicDebugParameters and extend the basic debug
            // entries with per-stage file dumps for this target.
            cfg.LoadEntity("Debug", "SaveCmdPoints", "", "Write the command pts to a file", typeof(bool));
            cfg.LoadEntity("Debug", "SaveWayPoints", "", "Write the waypoints to a file", typeof(bool));
            cfg.LoadEntity("Debug", "SaveRawPoints", "", "Write the raw data to a file", typeof(bool));
            cfg.LoadEntity("Debug", "SaveShortSegs", "", "Write the short segment data to a file", typeof(bool));
            cfg.LoadEntity("Debug", "SaveRangeStats", "", "Write range fitting info to a file", typeof(bool));
            cfg.LoadEntity("Debug", "SaveRangeData", "", "Write the results of the range fit a file", typeof(bool));
            cfg.LoadEntity("Debug", "SaveDotProducts", "", "Write dot products for short segmend identification to a file", typeof(bool));
            cfg.LoadEntity("Debug", "SaveRangeFitData", "", "Write the data used for range fitting to a file", typeof(bool));
            // LongSegmentTime is tagged Time. The velocity, rotation and minimum-velocity entries
            // that follow are Angular and also marked ConfigValueType.Advanced.
            cfg.LoadEntity("FastMetrologyTarget", "LongSegmentTime", "", "Minimum amount of time for the long segment move (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
            cfg.LoadEntity("FastMetrologyTarget", "LongSegmentMaxVel", "", "Maximum velocity in the long segment (angle/sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, ConfigValueType.Advanced);
            cfg.LoadEntity("FastMetrologyTarget", "RotationAngle", "", "Rotation angle to use for repeated command points (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, ConfigValueType.Advanced);
            cfg.LoadEntity("FastMetrologyTarget", "MinimumVelocity", "", "Minimum velocity for scanner motion (angle/sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, ConfigValueType.Advanced);
            // Unlike the three entries above it, CloseThreshSquared is tagged Angular but carries
            // no Advanced marker.
            cfg.LoadEntity("FastMetrologyTarget", "CloseThreshSquared", "", "squared distance to be considered at the starting way point (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            // FitStats entries are untagged doubles and an int point count. The code does not
            // state whether PercentQToKeep is on a 0 to 1 or a 0 to 100 scale.
            cfg.LoadEntity("FitStats", "SpreadTolerance", "", "Maximum allowable spread on the line", typeof(double));
            cfg.LoadEntity("FitStats", "ErrorTolerance", "", "Maximum error for an individual point", typeof(double));
            cfg.LoadEntity("FitStats", "MinPts", "", "Minimum number of point to use in the fit", typeof(int));
            cfg.LoadEntity("FitStats", "PercentQToKeep", "", "Percentage of the points to keep based on quality (percent)", typeof(double));
	    }
	    /// <summary>
	    /// Target registered with CfgName "PVI": iteration and timeout limits first, then filtering
	    /// tolerances, then user-supplied scan size.
	    /// </summary>
	    private static void LoadTargetPlaneVectorIntersect(CfgGeneric cfg)
	    {
            cfg.LoadEntity("", "CfgName", "\"PVI\"", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
		    cfg.LoadEntity("PVI Target", "MaxIterations", "", "Max number of iterations", typeof(int));
		    // MinScanTimeOut is in seconds and tagged Time, matching LongSegmentTime in the fast
		    // metrology target.
		    cfg.LoadEntity("PVI Target", "MinScanTimeOut", "", "Min Scan Timeout (sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time);
		    // ScanElevation is a bool that picks the W scan direction, so only two directions can
		    // be expressed.
		    cfg.LoadEntity("PVI Target", "ScanElevation", "", "The w scan direction", typeof(bool));
		    // tolerances in PVI target
		    cfg.LoadEntity("Tolerances", "AngleThreshold", "", "AngleThreshold (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, ConfigValueType.Advanced);
		    cfg.LoadEntity("Tolerances", "Nom2MeasAngCheck", "", "Nominal 2 measured AngleThreshold (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, ConfigValueType.Advanced);
		    cfg.LoadEntity("Tolerances", "PercentFiltered", "", "Max filtering percent", typeof(double));
		    cfg.LoadEntity("Tolerances", "RangeFilterMultiplier", "", "Range Filter Multiplier", typeof(double));
		    cfg.LoadEntity("Tolerances", "RangeFilterRatio", "", "Range Filter Ratio", typeof(double));
            cfg.LoadEntity("Tolerances", "QualityFilter", "", "Quality Filter dB value", typeof(double));
		    // user input vars in PVI target
		    cfg.LoadEntity("User Input", "NumScanPts", "", "Number Pts to collect", typeof(int));
		    cfg.LoadEntity("User Input", "BoxDimension", "", "Dimension on box for patch (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
	    }
    }
}
