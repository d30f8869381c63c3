/*
 * Builds the configuration schema for each kind of measurement target by registering entries on a
 * CfgGeneric. Each LoadTarget method first sets a CfgName entry whose default is the target type.
 * It then calls LoadDspParameters, LoadScannerParameters and LoadBasicDebugParameters, in that
 * order. Last, it registers the entries only that target uses, each with a section, a key, a
 * default, a description and a value type. The methods share no state: everything goes through the
 * cfg argument, so the caller must supply a fresh or suitable CfgGeneric for each target.
 */
using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Registers the retroreflector schema. Its own entries fall into four sections:
        /// Retroreflector, Candidate Scan, Refinement Scan and Data Fit, plus one Debug flag. The
        /// integer entries (MaxCenterIter, FilterLen, MaxRefineIter, MaxFitIter) are typed int, so
        /// iteration counts and filter lengths cannot take fractional values.
        /// </summary>
        static void LoadTargetRetroreflector(CfgGeneric cfg)
        {
            // The verbatim literal @"""Retroreflective""" evaluates to the word wrapped in real
            // double-quote characters. It is the only entry in each method whose default is not
            // empty. The same quoted form is used for every target name in this file, so keep the
            // quotes if a value is edited or a new target is added.
            cfg.LoadEntity("", "CfgName", @"""Retroreflective""", "Configuration Type", typeof(string));
            // The three shared loaders run after CfgName and before any target-specific entry.
            // Every method in this file keeps that order, so a new target should follow it to stay
            // consistent with the others.
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            // Entries tagged doubleType.Linear carry a length and are described as "(distance)".
            // Doubles with no tag are plain numbers such as counts, ratios or dB values.
            // RangePenetration says "(m)" but has no Linear tag, so it is registered like a
            // unitless double.
            cfg.LoadEntity("Retroreflector", "DefaultRadius", "", "Default radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Retroreflector", "RadiusFreedom", "", "Radius Freedom Number", typeof(double));
            cfg.LoadEntity("Retroreflector", "RangePenetration", "", "Penetration in (m)", typeof(double));
            cfg.LoadEntity("Candidate Scan", "MaxCenterIter", "", "Maximum center iteration", typeof(int));
            cfg.LoadEntity("Candidate Scan", "PointSpacing", "", "Point spacing (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Candidate Scan", "FilterLen", "", "Filter length", typeof(int));
            cfg.LoadEntity("Candidate Scan", "MinQualDiff", "", "Minimum quality diff (dB)", typeof(double));
            cfg.LoadEntity("Refinement Scan", "MaxRefineIter", "", "Maximum refinement iteration", typeof(int));
            cfg.LoadEntity("Refinement Scan", "LenSwatch", "", "Length swatch (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Refinement Scan", "SpeedSwatch", "", "Speed Swatch (distance/second)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Refinement Scan", "MinQualTol", "", "Minimum quality tolerance (dB)", typeof(double));
            cfg.LoadEntity("Data Fit", "MaxFitIter", "", "Maximum fit iteration", typeof(int));
            cfg.LoadEntity("Data Fit", "MaxFitErrStd", "", "Maximum fit error standard deviation (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Debug", "DebugData", "", "Generate debug data file", typeof(bool));
        }
        /// <summary>
        /// Registers the metrology schema. This method and pseudovision are the only ones here with
        /// no target-specific entries carrying a Linear tag. The MetrologyScan entries pair an
        /// enable flag with an int trial limit for retrying a low-quality measurement.
        /// </summary>
        static void LoadTargetMetrology(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", @"""Metrology""", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("MetrologyScan", "EnhancedMeasureEnable", "", "Enable Qsf when Metrology returns low Quality", typeof(bool));
            cfg.LoadEntity("MetrologyScan", "MaxEnhancedMeasureTrial", "", "Max Qsf trials when Metrology returns low Quality", typeof(int));
            cfg.LoadEntity("OneDimensional", "EnhancedEnable", "", "Enhanced enabled", typeof(bool));
            cfg.LoadEntity("OneDimensional", "UseAlgorithmOne", "", "Use algorithm one", typeof(bool));
            cfg.LoadEntity("OneDimensional", "QualityPercentage", "", "Quality percentage", typeof(double));
            // These two entries are the only ones in the file that pass the three extra arguments
            // false, true and ConfigValueType.Spherical after the Angular tag. Copying an Angular
            // entry from elsewhere without them would register it differently.
            cfg.LoadEntity("OneDimensional", "TransverseScanDeg", "", "Transverse scan (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Spherical);
            cfg.LoadEntity("OneDimensional", "PseudoVisionVelocity", "", "Pseudo vision velocity (angle per second)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Spherical);
            // This key is literally "Debug" inside the OneDimensional section and is typed int,
            // not bool. It is separate from the Debug section used by the other targets.
            cfg.LoadEntity("OneDimensional", "Debug", "", "Debug", typeof(int));
        }
        /// <summary>
        /// Registers the pseudovision schema. It uses Focus Tracking percentages, a Debug section
        /// of int and bool switches, and two Cluster Filter doubles. None of these entries carries
        /// a Linear or Angular tag.
        /// </summary>
        static void LoadTargetPseudovision(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", @"""pseudovision""", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("Focus Tracking", "PercentOpticalDOF", "", "Maximum deviation within current optical depth of focus (%%)", typeof(double));
            cfg.LoadEntity("Focus Tracking", "PercentDigitalDOF", "", "Maximum deviation within current digital depth of focus (%%)", typeof(double));
            // The 0-to-5 range exists only in the description text. Nothing here limits the int,
            // so any range check must happen wherever the value is read.
            cfg.LoadEntity("Debug", "Verbosity", "", "0 no messages - 5 all messages", typeof(int));
            cfg.LoadEntity("Debug", "Tracking", "", "Addition tracking flags (OR'd with Scan.nTracking)", typeof(int));
            cfg.LoadEntity("Debug", "IgnoreMotionErrors", "", "Do not stop if the scanner does not make it to a point", typeof(bool));
            cfg.LoadEntity("Debug", "IgnoreBufferErrors", "", "Do not stop if a range buffer fails to return data", typeof(bool));
            cfg.LoadEntity("Debug", "IgnoreNetErrors", "", "Do not stop if it cannot send to the output network", typeof(bool));
            cfg.LoadEntity("Debug", "WriteScanPoints", "", "Write the points to be returned to the file pvdata.dat", typeof(bool));
            cfg.LoadEntity("Debug", "SkipInitialDelay", "", "False - delay for lens to settle before starting scan", typeof(bool));
            // ClusterFilter is described as a divider. Nothing here prevents a zero default or a
            // zero user value, so guard for that wherever it is used.
            cfg.LoadEntity("Cluster Filter", "ClusterFilter", "", "Divider to filter cluster points Az,El", typeof(double));
            cfg.LoadEntity("Cluster Filter", "PercentClusterFilter", "", "Percent to increase cluster filter", typeof(double));
        }

        /// <summary>
        /// Registers the trihedral schema. Data_Collection sets a circle of NumPoints points at a
        /// given radius. Data_Refinement holds the thresholds and point counts used to split
        /// qualities and group faces.
        /// </summary>
        static void LoadTargetTrihedral(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", @"""Trihedral""", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("Data_Collection", "Radius", "", "Radius of the circle (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Data_Collection", "NumPoints", "", "Number of points to collect in the circle", typeof(int));
            cfg.LoadEntity("Data_Collection", "SpeedFactor", "", "Angular velocity multiplier", typeof(double));
            cfg.LoadEntity("Data_Refinement", "QualityThreshold", "", "Percentage of spread to divide high/low qualities", typeof(double));
            // FaceAngle is the only Angular entry in this method. Parallelism and StripWidth stay
            // untagged doubles, even though StripWidth describes a width.
            cfg.LoadEntity("Data_Refinement", "FaceAngle", "", "Angle between faces of trihedral (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Data_Refinement", "Parallelism", "", "Parallelness between faces to consolidate as single face", typeof(double));
            cfg.LoadEntity("Data_Refinement", "StripWidth", "", "Min width of stripe", typeof(double));
            cfg.LoadEntity("Data_Refinement", "InCount", "", "Number of points in the current quality level", typeof(int));
            cfg.LoadEntity("Data_Refinement", "OutCount", "", "Number of points allowed out of the current level", typeof(int));
            cfg.LoadEntity("Data_Refinement", "MinCount", "", "Minimum number of points to evaluate", typeof(int));
            cfg.LoadEntity("Debug", "WriteFiles", "", "Create intermediate results files", typeof(bool));
            // RawDataFile and SegmentationDataFile are string-typed paths. They sit beside bool
            // switches that turn file writing and reading on and off.
            cfg.LoadEntity("Debug", "RawDataFile", "", "path and filename for raw data file", typeof(string));
            cfg.LoadEntity("Debug", "SegmentationDataFile", "", "path and filename for segmentation data file", typeof(string));
            cfg.LoadEntity("Debug", "ShowPlots", "", "Generate (az,el), r, q", typeof(bool));
            cfg.LoadEntity("Debug", "ReadRawDataFile", "", "Read r,a,e from file", typeof(bool));
        }

        /// <summary>
        /// Registers the edge-search schema in a single EdgeRod Target section. The tolerance and
        /// the three radius or width entries are Linear distances. Iteration and point limits are
        /// ints, and AvgMaxQual is a bool.
        /// </summary>
        static void LoadTargetEdgeSearch(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", @"""edgesearch""", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("EdgeRod Target", "EdgeTolerance", "", "Edge tolerance (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("EdgeRod Target", "MaxIter", "", "Maximum iteration", typeof(int));
            cfg.LoadEntity("EdgeRod Target", "MinQuality", "", "Minimum quality (dB)", typeof(double));
            cfg.LoadEntity("EdgeRod Target", "LineRadius", "", "Line radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("EdgeRod Target", "SearchRadius", "", "Search radius (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("EdgeRod Target", "NumPreMeasurement", "", "Number of points to collect per search radius", typeof(int));
            // The key Stacking, typed int, also appears in the tape and track methods under
            // different sections. Each registration is made on its own cfg, with its own section
            // name.
            cfg.LoadEntity("EdgeRod Target", "Stacking", "", "Stacking", typeof(int));
            cfg.LoadEntity("EdgeRod Target", "MinScanWidth", "", "Minimum scan width (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("EdgeRod Target", "MaxPtsPerScan", "", "Maximum number of points per scan", typeof(int));
            cfg.LoadEntity("EdgeRod Target", "AvgMaxQual", "", "Used if high reflective points exist", typeof(bool));
        }

        /// <summary>
        /// Registers the wscan schema, the shortest set here: a stripe-line count, an angular scan
        /// speed and a width ratio.
        /// </summary>
        static void LoadTargetWScan(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", @"""wscan""", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("Wscan Parms", "NumLines", "", "Num of stripe Lines", typeof(int));
            // ScanSpeed is a rate in angle per second but uses the plain Angular tag, as for
            // static angles like FaceAngle. It does not use the Spherical form seen in the
            // metrology method.
            cfg.LoadEntity("Wscan Parms", "ScanSpeed", "", "Angular Speed in (angle/sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Wscan Parms", "WidthRatio", "", "Width ratio", typeof(double));
        }

        /// <summary>
        /// Registers the tape schema, with every target-specific entry in the Tape Target section.
        /// Tol, MinDistOfTwoPts, TapeThickness and MaxEdgeDistToTape are Linear. The
        /// quality-related values are dB doubles with no tag.
        /// </summary>
        static void LoadTargetTape(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", @"""Tape""", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("Tape Target", "Tol", "", "Point Spacing between Points", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Tape Target", "MinDistOfTwoPts", "", "Minimum Distance between the OnTape and OffTape Points", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Tape Target", "QBandWidth", "", "Quality difference Between the High and Low Qualtiy Points (dB)", typeof(double));
            cfg.LoadEntity("Tape Target", "DensityRatio", "", "Scaling Factor which increases the number of points collected", typeof(double));
            cfg.LoadEntity("Tape Target", "MinTapeIdentificationThreshold", "", "Minimum tape identification threshold (dB)", typeof(double));
            cfg.LoadEntity("Tape Target", "QualityGapTapeToSurface", "", "Quality gap tape to surface (dB)", typeof(double));
            cfg.LoadEntity("Tape Target", "Stacking", "", "Dsp Parameter", typeof(int));
            cfg.LoadEntity("Tape Target", "TapeThickness", "", "Tape thickness", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Tape Target", "MaxEdgeDistToTape", "", "Maximum edge distance to tape", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
        }

        /// <summary>
        /// Registers the track schema, the largest set in the file. It is split into Scanning,
        /// Reflection, Prediction, Intersection, Compensation, Interpolation and Debug sections.
        /// Many of its keys match tape-target keys, so a change to one of those names may need the
        /// same change here.
        /// </summary>
        static void LoadTargetTrack(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", @"""Track""", "Configuration Type", typeof(string));
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("Scanning", "Tol", "", "Minimum accuracy desired by user (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanning", "Stacking", "", "Stacking", typeof(int));
            cfg.LoadEntity("Scanning", "Resolutionfactor", "", "Collects denser points than dTol", typeof(double));
            cfg.LoadEntity("Scanning", "TapeWidth", "", "Width of tape (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanning", "MinDistOfTwoPts", "", "Minimun distance of the Start and the End (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanning", "Do2ndScan", "", "False to perform only the primary scan", typeof(bool));
            cfg.LoadEntity("Scanning", "MaxScanLength", "", "Maximum distance to track along the tape (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Scanning", "MaxPointsPerSide", "", "Maximum number of points to collect per side", typeof(int));
            cfg.LoadEntity("Scanning", "PerpTermThresh", "", "Maximum distance to terminate track (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            // QBandWidth, MinTapeIdentificationThreshold, QualityGapTapeToSurface and
            // MaxEdgeDistToTape are the same keys the tape method puts under Tape Target. Here
            // they live in the Reflection section, so code reading them must use the section that
            // matches the target.
            cfg.LoadEntity("Reflection", "QBandWidth", "", "The quality variation on tape (dB)", typeof(double));
            cfg.LoadEntity("Reflection", "MinTapeIdentificationThreshold", "", "The lowest quality on tape (dB)", typeof(double));
            cfg.LoadEntity("Reflection", "QualityGapTapeToSurface", "", "The quality difference between tape and parts (dB)", typeof(double));
            cfg.LoadEntity("Reflection", "MaxEdgeDistToTape", "", "Max allowable range error to tape (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            // MaxSpaceOnLine and MinSpaceOnLine are both Linear distances meant as a pair. The
            // schema does not check that the minimum is below the maximum.
            cfg.LoadEntity("Prediction", "MaxSpaceOnLine", "", "Max spacing to the next measurement", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Prediction", "MinSpaceOnLine", "", "Min spacing to the next measurement", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Prediction", "MaxChordHeight", "", "Max allowable chord height", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Prediction", "TrackDirectionToLeft", "", "Track to the left first", typeof(bool));
            cfg.LoadEntity("Prediction", "NumPtforLineFit", "", "Num of last points used for prediction of the next measurement", typeof(int));
            cfg.LoadEntity("Intersection", "MinLengthForAngle", "", "Min length to perform the angle computation", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Intersection", "MaxLengthForAngle", "", "Max length to perform the angle computation", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            // MinIntersectionAngle is the method's only Angular entry. The neighbouring
            // MinLengthForAngle and MaxLengthForAngle are lengths and so take the Linear tag.
            cfg.LoadEntity("Intersection", "MinIntersectionAngle", "", "Min angle two tapes intersects (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular);
            cfg.LoadEntity("Intersection", "SkipInterSection", "", "Flag to enable the intersection-skip routine", typeof(bool));
            cfg.LoadEntity("Intersection", "SkipInterSectionScanRatio", "", "for wider scanning at jump", typeof(double));
            cfg.LoadEntity("Intersection", "SkipInterSectionEnableMinDist", "", "Min length to trigger the angle computation", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            // TapeThickness here sits under Compensation, unlike the tape method, which registers
            // the same key under Tape Target.
            cfg.LoadEntity("Compensation", "TapeThickness", "", "The thickness of tape (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear);
            cfg.LoadEntity("Interpolation", "NumBsplinePoint", "", "Num of interpolation points inserted in output", typeof(int));
            // DisplayMeasuredpoints is the one entry in this method's Debug section. It is
            // described as forcing measured points to show while B-spline output, set by
            // NumBsplinePoint, is in use.
            cfg.LoadEntity("Debug", "DisplayMeasuredpoints", "", "forces to display Measured-points while Bspline enabled", typeof(bool));
        }
    };
}
