/*
 * Builds the set of configuration entries for each kind of laser feature or target by calling
 * LoadEntity on a CfgGeneric once per entry. Each call passes a section name, an entry name,
 * default value text, a description, a .NET type, a unit kind and a value category. Every loader
 * follows the same order: it first registers a CfgName entry in the empty section with a quoted
 * type tag, then calls LoadDspParameters, LoadScannerParameters and LoadBasicDebugParameters, and
 * then adds its own sections. The surface vector intersection and surface patch loaders also call
 * LoadQSFParameters. The methods keep no state of their own, and everything they register goes
 * into the cfg passed in.
 */
using System;

namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// Loader entry map for feature types and DUT types.
    /// </summary>
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Load find edge parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadFindEdge(CfgGeneric cfg)
        {
            // Registers the edge type tag, then the shared groups, then the Edge, Corner,
            // Oblivion, Step and Debug sections. The CfgName default is written with embedded
            // quotes, so its default text is a quoted string literal, while every other entry here
            // gets empty default text. Distances and speeds use the Linear unit kind and angles
            // use Angular. Position_Timeout is the only Time entry here, and counts, ratios, dB
            // values and flags use Unknown.
            cfg.LoadEntity("", "CfgName", "\"edge\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            // The three shared groups are registered before any type-specific entry, and every
            // loader in this class opens with the same three calls in the same order.
            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // Per its description, n Ws give 2n-1 lengths, so a W_Count of 3 means 5 lengths. The
            // value is an int with no unit kind. The length, width and speed entries that follow
            // are Linear doubles in the OverrideParameter category.
            cfg.LoadEntity("Edge Parms", "W_Count", "", "Number of Ws (2n-1 lengths)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Edge Parms", "W_Length", "", "Length (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            cfg.LoadEntity("Edge Parms", "W_Width", "", "Width (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            cfg.LoadEntity("Edge Parms", "W_Speed", "", "Speed (distance/second)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            cfg.LoadEntity("Edge Parms", "W_Length_Sec", "", "Length second (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            cfg.LoadEntity("Edge Parms", "W_SpeedSec", "", "Speed second (distance/second)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            // By their descriptions, Position_TotalChecks and Position_Timeout form a pair: the
            // number of times the position must be within tolerance, and the time limit in msec
            // for that check. Only the timeout carries the Time unit kind.
            cfg.LoadEntity("Edge Parms", "Position_TotalChecks", "", "Number of times in position tolerance", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Edge Parms", "Position_Timeout", "", "Time limit to check position tolerance (msec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Time, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // Angle_Total is an Angular tolerance but stays in the Numeric category, unlike
            // BeamAngle below, which is Angular and OverrideOnly.
            cfg.LoadEntity("Edge Parms", "Angle_Total", "", "Angle tolerance (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Edge Parms", "MinIndexRatio", "", "Minimum index ratio", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Edge Parms", "MaxPlaneRefine", "", "Maximum plane refine", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Edge Parms", "BeamAngle", "", "Beam angle (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideOnly);
            // SweepDelay is registered as an int with the Unknown unit kind, so it carries no Time
            // tag even though its description gives msec.
            cfg.LoadEntity("Edge Parms", "SweepDelay", "", "Time between calls to get buffered ranges (msec)", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            // The quality entries in this section are described in dB and use the Unknown unit
            // kind. MaxCornerDist and MinExcRegion are Linear with OverrideParameter, like
            // W_Length, and MinLineAngle is Angular with OverrideOnly, like BeamAngle.
            cfg.LoadEntity("Corner Parms", "MaxQualityDropOff", "", "Maximum quality dropoff (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Corner Parms", "MinCornerQual", "", "Minimum corner quality (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Corner Parms", "MaxCornerDist", "", "Maximum corner distance (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            cfg.LoadEntity("Corner Parms", "MinExcRegion", "", "Minimum Exc region (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            cfg.LoadEntity("Corner Parms", "MinLineAngle", "", "Minimum line angle (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideOnly);

            // Apart from MaxCandidateDist, every entry in this section is a double with the
            // Unknown unit kind in the Numeric category.
            cfg.LoadEntity("Oblivion Parms", "MinOblQualDiff", "", "Minimum oblivion quality dropoff (dB)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // MaxCandidateDist is a distance and is registered with the Linear unit kind.
            cfg.LoadEntity("Oblivion Parms", "MaxCandidateDist", "", "Maximum candidate distance (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            cfg.LoadEntity("Oblivion Parms", "MinQualTol", "", "Minimum quality tolerance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Oblivion Parms", "RequiredDropOff", "", "Required dropoff", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Oblivion Parms", "MaxOblRatio", "", "Maximum oblivion ration", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            // MinStepQual and MinPeak2Ratio are unitless Numeric doubles, while MinStepDist
            // between them is the only Linear entry in the section.
            cfg.LoadEntity("Step Parms", "MinStepQual", "", "Minimum step quality", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // MinStepDist is a distance and is registered with the Linear unit kind.
            cfg.LoadEntity("Step Parms", "MinStepDist", "", "Minimum step distance (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideParameter);
            cfg.LoadEntity("Step Parms", "MinPeak2Ratio", "", "Minimum peak to ratio", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            // WriteFiles is added last, as a bool in the Debug section, after all the shared
            // groups loaded at the start of the method.
            cfg.LoadEntity("Debug", "WriteFiles", "", "Write files", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
        }
        /// <summary>
        /// Load surface vector intersection parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadSurfaceVectorIntersect(CfgGeneric cfg)
        {
            // Registers the SVI type tag, then the shared groups, then the SVI Target, Scan
            // Options, QSF and Patch Fit entries. LoadQSFParameters is called right after the
            // UseQsf and UsePVI flags, so here the QSF group follows the Scan Options flags. In
            // LoadSurfacePatch, by contrast, it directly follows the shared groups.
            cfg.LoadEntity("", "CfgName", "\"SVI\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            //SVI Target
            cfg.LoadEntity("SVI Target", "MaxIterations", "", "Max number of iterations", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // Tolerance has no unit in its description and uses Unknown, while AngleThreshold is
            // the only OverrideOnly entry in this method.
            cfg.LoadEntity("SVI Target", "Tolerance", "", "Tolerance", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("SVI Target", "AngleThreshold", "", "Angle threshold (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideOnly);

            //Scan options
            cfg.LoadEntity("Scan Options", "UseQsf", "", "Use Qsf", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // UsePVI is described as Use Patch Scan. Both scan flags are bools with no unit kind.
            cfg.LoadEntity("Scan Options", "UsePVI", "", "Use Patch Scan", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            LoadQSFParameters(cfg);

            //PatchFit
            cfg.LoadEntity("Patch Fit", "ClusterAngle", "", "Definition of Clustered points (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // FitPointsNum counts the additional points measured for the plane fit, and
            // FitPointsAngle gives their locations. Like ClusterAngle, it is Angular but stays in
            // the Numeric category, unlike AngleThreshold.
            cfg.LoadEntity("Patch Fit", "FitPointsNum", "", "number of additional points measured for plane fit", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Patch Fit", "FitPointsAngle", "", "locations of addition points measured for plane fit (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
        }
        /// <summary>
        /// Load surface patch parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadSurfacePatch(CfgGeneric cfg)
        {
            // Registers the surface patch tag and calls LoadQSFParameters directly after the
            // shared groups. The Surfacepatch Target, Scan Options, Debug and Return Value Options
            // sections follow.
            cfg.LoadEntity("", "CfgName", "\"SurfacepatchTarget\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
            LoadQSFParameters(cfg);

            //surface patch target
            cfg.LoadEntity("Surfacepatch Target", "PatchSize", "", "Patch single side length (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // By its description, NumberGridRow is the N of an N x N grid, so a value of 5
            // describes 25 grid points. AutoFocusEveryPoint is described as a flag but is
            // registered as an int rather than a bool.
            cfg.LoadEntity("Surfacepatch Target", "NumberGridRow", "", "Number of Grid points in N x N", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Surfacepatch Target", "AutoFocusEveryPoint", "", "Flag for autoFocus on every point", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            //Surfacepatch Target Scan Options
            cfg.LoadEntity("Scan Options", "dSpeed", "", "Scan Speed (angle/sec)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideOnly);
            // dSpeed and dTol are Angular OverrideOnly doubles. The bWrap, bQuiet and UseQsf
            // entries after them are bools with no unit kind and reuse their entry names as
            // descriptions.
            cfg.LoadEntity("Scan Options", "dTol", "", "Scan Tolerance (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.OverrideOnly);
            cfg.LoadEntity("Scan Options", "bWrap", "", "bWrap", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Scan Options", "bQuiet", "", "bQuiet", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Scan Options", "UseQsf", "", "UseQsf", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            //Surfacepatch Target Debug
            cfg.LoadEntity("Debug", "DebugFile", "", "Debug Flag", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            //Surfacepatch Target Return Value Options
            cfg.LoadEntity("Return Value Options", "PlaneNormalCloseToOrigin", "", "flag for returning plane normal close to origin", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // ErrorDetection is a bool switch. ErrorTol is a Linear double in the Numeric category
            // and holds the distance tolerance for the plane normal error.
            cfg.LoadEntity("Return Value Options", "ErrorDetection", "", "Plane normal error detection", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Return Value Options", "ErrorTol", "", "Plane normal error Tolerance (distance)", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
        }
        /// <summary>
        /// Load other laser object parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadOtherLO(CfgGeneric cfg)
        {
            // OtherLO registers only its type tag and the three shared groups, with no section of
            // its own.
            cfg.LoadEntity("", "CfgName", "\"OtherLO\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
        }
        /// <summary>
        /// Load reference parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadReference(CfgGeneric cfg)
        {
            // Like LoadOtherLO, this adds nothing beyond the Reference tag and the shared groups.
            cfg.LoadEntity("", "CfgName", "\"Reference\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
        }
        /// <summary>
        /// Load mirror parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadMirror(CfgGeneric cfg)
        {
            // Mirror adds a single Focus Parameters entry on top of the shared groups.
            cfg.LoadEntity("", "CfgName", "\"Mirror\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // StagePosition is an int with the Unknown unit kind, described as the focus stage.
            cfg.LoadEntity("Focus Parameters", "StagePosition", "", "Focus Stage", typeof(int), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
        }
        /// <summary>
        /// Load target parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadTargetSurface(CfgGeneric cfg)
        {
            // Registers only the Surface type tag and the three shared groups.
            cfg.LoadEntity("", "CfgName", "\"Surface\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);
        }
        /// <summary>
        /// Load scan line parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadScanlines(CfgGeneric cfg)
        {
            // Scanlines adds one entry after the shared groups: the bool FocusEachLine in the
            // Scanlines Target section.
            cfg.LoadEntity("", "CfgName", "\"Scanlines\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            cfg.LoadEntity("Scanlines Target", "FocusEachLine", "", "Focus at each scan line", typeof(bool), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

        }
        /// <summary>
        /// Load spiral scan parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadSpiralMove(CfgGeneric cfg)
        {
            // Registers the spiral tag, the shared groups and five Spiral entries. All five are
            // Angular doubles in the Numeric category, Radius included.
            cfg.LoadEntity("", "CfgName", "\"spiral\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            // By their descriptions, PointSpacing and LineSpacing are the spacing between scan
            // points and between scan lines, both given as angles.
            cfg.LoadEntity("Spiral", "PointSpacing", "", "Spiral scan point spacing (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Spiral", "LineSpacing", "", "Spiral scan line spacing (angle)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Spiral", "Radius", "", "Default radius of spiral", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Spiral", "StartAngle", "", "Default start angle of spiral", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // RadialOffSet is registered with empty description text.
            cfg.LoadEntity("Spiral", "RadialOffSet", "", "", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
        }
        /// <summary>
        /// Load spiral scan parameters to the configuration
        /// </summary>
        /// <param name="cfg">configuration for loading</param>
        private static void LoadTarget(CfgGeneric cfg)
        {
            // LoadTarget registers the same "spiral" tag and the same Spiral entry names as
            // LoadSpiralMove, so configurations filled by either method carry the same CfgName
            // default.
            cfg.LoadEntity("", "CfgName", "\"spiral\"", "Configuration Type", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

            LoadDspParameters(cfg);
            LoadScannerParameters(cfg);
            LoadBasicDebugParameters(cfg);

            cfg.LoadEntity("Spiral", "PointSpacing", "", "Spiral scan point spacing", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Spiral", "LineSpacing", "", "Spiral scan line spacing (deg)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // Radius here uses the Linear unit kind, while the other four Spiral entries in this
            // method are Angular.
            cfg.LoadEntity("Spiral", "Radius", "", "Default radius of spiral", typeof(double), CfgGeneric.CfgEntry.doubleType.Linear, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            cfg.LoadEntity("Spiral", "StartAngle", "", "Default start angle of spiral", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);
            // As in LoadSpiralMove, RadialOffSet has empty description text and is the last entry
            // registered.
            cfg.LoadEntity("Spiral", "RadialOffSet", "", "", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, AlbeNex.LR.Core.ConfigValueType.Numeric);

        }
    }
}
