/*
 * Each private static method fills the CfgGeneric it is given with the entries for one
 * configuration type, calling LoadEntity once per key with a section, key, default text,
 * description, value type and unit kind. Every method first registers a CfgName entry in the
 * unnamed section, whose default is a quoted type name. It then calls the shared DSP, scanner and
 * basic debug helpers in that order, and only after that adds the sections specific to its type.
 * The methods keep no state of their own, so everything they register ends up in the cfg passed
 * in. Several types add nothing beyond CfgName and the shared blocks.
 */
using System;
using System.Linq;

namespace AlbeNex.LR.Core5
{
    internal partial class CfgLoaderEntryMap
    {

        /// <summary>
        /// Registers the edge-finding configuration: the shared blocks, then sections for edge
        /// motion, corner, oblivion and step detection, plus one extra debug switch.
        /// </summary>
        private static void LoadFindEdge(CfgGeneric cfg)
        {
            // The default text keeps its escaped quote marks, so the stored value is a quoted
            // string rather than a bare word; every loader in this file follows the same pattern
            // with its own name.
            cfg.LoadEntity("", "CfgName", "\"edge\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // In Edge Parms, entries that hold a length, width or speed pass Linear together with
            // ConfigValueType.Small, while counts and ratios stay Unknown and carry no
            // ConfigValueType.
            cfg.LoadEntity("Edge Parms", "W_Count", "", "Number of Ws (2n-1 lengths)", typeof(Int32), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Edge Parms", "W_Length", "", "Length (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small);
            cfg.LoadEntity("Edge Parms", "W_Width", "", "Width (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small);
            cfg.LoadEntity("Edge Parms", "W_Speed", "", "Speed (distance/second)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small);
            cfg.LoadEntity("Edge Parms", "W_Length_Sec", "", "Length second (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small); ;
            cfg.LoadEntity("Edge Parms", "W_SpeedSec", "", "Speed second (distance/second)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small); ;
            cfg.LoadEntity("Edge Parms", "Position_TotalChecks", "", "Number of times in position tolerance", typeof(Int32), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            // Position_Timeout is the only entry in this file tagged with the Time unit kind;
            // SweepDelay, also described in msec, is an Int32 left as Unknown.
            cfg.LoadEntity("Edge Parms", "Position_Timeout", "", "Time limit to check position tolerance (msec)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Time, false, true);
            // From here on, several entries omit the trailing flags and the ConfigValueType, so
            // they take whatever LoadEntity declares for those arguments. Angle_Total is Angular
            // with no ConfigValueType, while BeamAngle below passes ConfigValueType.Angular
            // explicitly.
            cfg.LoadEntity("Edge Parms", "Angle_Total", "", "Angle tolerance (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular); ;
            cfg.LoadEntity("Edge Parms", "MinIndexRatio", "", "Minimum index ratio", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Edge Parms", "MaxPlaneRefine", "", "Maximum plane refine", typeof(Int32), CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Edge Parms", "BeamAngle", "", "Beam angle (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Angular);
            cfg.LoadEntity("Edge Parms", "SweepDelay", "", "Time between calls to get buffered ranges (msec)", typeof(Int32), CfgGeneric.CfgEntry.doubleType.Unknown);

            // Values described in dB keep the Unknown kind, because the only unit kinds used in
            // this file are Linear, Angular and Time.
            cfg.LoadEntity("Corner Parms", "MaxQualityDropOff", "", "Maximum quality dropoff (dB)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Corner Parms", "MinCornerQual", "", "Minimum corner quality (dB)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);
            // Only the distance and angle entries in Corner Parms pass the full argument list; the
            // two dB quality limits above them use the short form.
            cfg.LoadEntity("Corner Parms", "MaxCornerDist", "", "Maximum corner distance (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small);
            cfg.LoadEntity("Corner Parms", "MinExcRegion", "", "Minimum Exc region (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small);
            cfg.LoadEntity("Corner Parms", "MinLineAngle", "", "Minimum line angle (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Angular);

            cfg.LoadEntity("Oblivion Parms", "MinOblQualDiff", "", "Minimum oblivion quality dropoff (dB)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);
            // MaxCandidateDist and MinStepDist are described as distances and pass
            // ConfigValueType.Small with the Linear unit kind.
            cfg.LoadEntity("Oblivion Parms", "MaxCandidateDist", "", "Maximum candidate distance (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small);
            // Quality tolerance, dropoff and ratio entries in this section are plain unitless
            // doubles registered with the short argument form.
            cfg.LoadEntity("Oblivion Parms", "MinQualTol", "", "Minimum quality tolerance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Oblivion Parms", "RequiredDropOff", "", "Required dropoff", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Oblivion Parms", "MaxOblRatio", "", "Maximum oblivion ration", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);

            // Step Parms follow the same split as the corner section: quality and ratio values are
            // unitless, and MinStepDist is a small linear distance.
            cfg.LoadEntity("Step Parms", "MinStepQual", "", "Minimum step quality", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);
            cfg.LoadEntity("Step Parms", "MinStepDist", "", "Minimum step distance (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Small);
            cfg.LoadEntity("Step Parms", "MinPeak2Ratio", "", "Minimum peak to ratio", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown);

            // WriteFiles is a bool added to the Debug section on top of whatever
            // LoadBasicDebugParameters registers.
            cfg.LoadEntity("Debug", "WriteFiles", "", "Write files", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown);            
        }

        /// <summary>
        /// Registers the SVI configuration: the shared blocks, iteration and tolerance limits, scan
        /// option switches, the QSF entries from the shared helper, and patch-fit settings.
        /// </summary>
        private static void LoadSurfaceVectorIntersect(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"SVI\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            cfg.LoadEntity("SVI Target", "MaxIterations", "", "Max number of iterations", typeof(Int32), CfgGeneric.CfgEntry.doubleType.Unknown); ;
            // Tolerance is given no unit kind, so it is tagged neither as a distance nor as an
            // angle, unlike AngleThreshold below.
            cfg.LoadEntity("SVI Target", "Tolerance", "", "Tolerance", typeof(Double), CfgGeneric.CfgEntry.doubleType.Unknown); ;
            cfg.LoadEntity("SVI Target", "AngleThreshold", "", "Angle threshold (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Angular); ;

            // The UseQsf and UsePVI switches are registered before LoadQSFParameters adds its
            // entries, so in this type the scan switches precede the QSF block.
            cfg.LoadEntity("Scan Options", "UseQsf", "", "Use Qsf", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            cfg.LoadEntity("Scan Options", "UsePVI", "", "Use Patch Scan", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadQSFParameters(cfg);

            // ClusterAngle and FitPointsAngle are Angular but omit the ConfigValueType, unlike
            // AngleThreshold, which passes ConfigValueType.Angular.
            cfg.LoadEntity("Patch Fit", "ClusterAngle", "", "Definition of Clustered points (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular); ;
            cfg.LoadEntity("Patch Fit", "FitPointsNum", "", "number of additional points measured for plane fit", typeof(Int32), CfgGeneric.CfgEntry.doubleType.Unknown); ;
            cfg.LoadEntity("Patch Fit", "FitPointsAngle", "", "locations of addition points measured for plane fit (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular); ;


        }

        /// <summary>
        /// Registers the surface patch configuration. Unlike the SVI loader, it calls
        /// LoadQSFParameters straight after the shared blocks, before any of its own sections.
        /// </summary>
        private static void LoadSurfacePatch(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"SurfacepatchTarget\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            LoadQSFParameters(cfg);

            // PatchSize is Linear with the flags but no ConfigValueType, unlike the small-distance
            // entries in the edge loader.
            cfg.LoadEntity("Surfacepatch Target", "PatchSize", "", "Patch single side length (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true);
            cfg.LoadEntity("Surfacepatch Target", "NumberGridRow", "", "Number of Grid points in N x N", typeof(Int32), CfgGeneric.CfgEntry.doubleType.Unknown); ;
            // AutoFocusEveryPoint is described as a flag but typed Int32, so it is stored as an
            // integer rather than a bool.
            cfg.LoadEntity("Surfacepatch Target", "AutoFocusEveryPoint", "", "Flag for autoFocus on every point", typeof(Int32), CfgGeneric.CfgEntry.doubleType.Unknown); ;

            // dSpeed and dTol are angular values that pass ConfigValueType.Angular. The three bool
            // switches after them use their key names as descriptions.
            cfg.LoadEntity("Scan Options", "dSpeed", "", "Scan Speed (angle/sec)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Angular); ;
            cfg.LoadEntity("Scan Options", "dTol", "", "Scan Tolerance (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Angular); ;
            cfg.LoadEntity("Scan Options", "bWrap", "", "bWrap", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true); ;
            cfg.LoadEntity("Scan Options", "bQuiet", "", "bQuiet", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true); ;
            cfg.LoadEntity("Scan Options", "UseQsf", "", "UseQsf", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true); ;

            // DebugFile is a bool in the Debug section, registered in addition to the basic debug
            // helper's entries.
            cfg.LoadEntity("Debug", "DebugFile", "", "Debug Flag", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);

            // The two return options are bools with the full argument list.
            cfg.LoadEntity("Return Value Options", "PlaneNormalCloseToOrigin", "", "flag for returning plane normal close to origin", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true); ;
            cfg.LoadEntity("Return Value Options", "ErrorDetection", "", "Plane normal error detection", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true); ;
            // ErrorTol is a linear distance, but it omits the trailing flags and ConfigValueType
            // that the bool options above pass.
            cfg.LoadEntity("Return Value Options", "ErrorTol", "", "Plane normal error Tolerance (distance)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear); ;
        }

        /// <summary>
        /// OtherLO registers only CfgName and the three shared blocks. The Reference, Surface and
        /// Scanlines loaders below have the same shape and differ only in their CfgName default.
        /// </summary>
        private static void LoadOtherLO(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"OtherLO\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

        }

        private static void LoadReference(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Reference\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

        }

        /// <summary>
        /// Mirror adds one focus stage entry beyond the shared blocks.
        /// </summary>
        private static void LoadMirror(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Mirror\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // StagePosition is an int with no unit kind and takes LoadEntity's own defaults for
            // the omitted arguments.
            cfg.LoadEntity("Focus Parameters", "StagePosition", "", "Focus Stage", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown); ;
        }

        private static void LoadTargetSurface(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Surface\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

        }

        private static void LoadScanlines(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Scanlines\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

        }

        /// <summary>
        /// Registers the spiral move configuration. All five Spiral entries are Angular and pass
        /// the two flags but no ConfigValueType.
        /// </summary>
        private static void LoadSpiralMove(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"spiral\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);


            cfg.LoadEntity("Spiral", "PointSpacing", "", "Spiral scan point spacing (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true); ;
            cfg.LoadEntity("Spiral", "LineSpacing", "", "Spiral scan line spacing (angle)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true); ;
            cfg.LoadEntity("Spiral", "Radius", "", "Default radius of spiral", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true); ;
            cfg.LoadEntity("Spiral", "StartAngle", "", "Default start angle of spiral", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true); ;
            // RadialOffSet is registered with an empty description, so only its key identifies it.
            cfg.LoadEntity("Spiral", "RadialOffSet", "", "", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true); ;

        }

        /// <summary>
        /// Registers the same CfgName default and the same five Spiral keys as LoadSpiralMove. The
        /// differences are that Radius is Linear here rather than Angular, and the point and line
        /// spacing descriptions change.
        /// </summary>
        private static void LoadTarget(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"spiral\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            cfg.LoadEntity("Spiral", "PointSpacing", "", "Spiral scan point spacing", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true);
            cfg.LoadEntity("Spiral", "LineSpacing", "", "Spiral scan line spacing (deg)", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true);
            cfg.LoadEntity("Spiral", "Radius", "", "Default radius of spiral", typeof(Double), CfgGeneric.CfgEntry.doubleType.Linear, false, true);
            cfg.LoadEntity("Spiral", "StartAngle", "", "Default start angle of spiral", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true);
            cfg.LoadEntity("Spiral", "RadialOffSet", "", "", typeof(Double), CfgGeneric.CfgEntry.doubleType.Angular, false, true);

        }

        /// <summary>
        /// Registers the surface find-focus configuration: the shared blocks, then a
        /// DataAcquisition section with a console text switch and three integer settings.
        /// </summary>
        private static void LoadSurfaceFindFocus(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"Surfaceff\"", "Configuration Type", typeof(String), CfgGeneric.CfgEntry.doubleType.Unknown, false, true);
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            cfg.LoadEntity("DataAcquisition", "ShowText", "", "Display text on local console", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown); ;
            // NearCounts and FarCounts carry identical description text, so only the key tells the
            // two entries apart.
            cfg.LoadEntity("DataAcquisition", "NearCounts", "", "Counts closer to scanner", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown); ;
            cfg.LoadEntity("DataAcquisition", "FarCounts", "", "Counts closer to scanner", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown); ;
            // StepSize is an int with no unit kind, described as the increment used when stepping
            // between the near and far counts.
            cfg.LoadEntity("DataAcquisition", "StepSize", "", "Increments to step from near to far", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown); ;            
        }
    }
}
