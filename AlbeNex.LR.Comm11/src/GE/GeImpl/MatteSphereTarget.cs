/*
 * Describes a matte sphere target for the geometry-extraction API. Attributes expose its nominal
 * radius and location as inputs, along with scan settings whose values the constructor copies from
 * the application's matte sphere settings. GetGeometryHint turns the nominal center into a
 * front-sight azimuth, elevation and range, and adds the radius. Extract configures a LibFel
 * feature and filters the inherited ScanData by drive point, range and quality. It then hands the
 * surviving points to the feature, analyzes it and parses the JSON result into a
 * MatteSphereTargetResult. FillFromLibFel maps that JSON onto the measured location, radius,
 * quality and fit count, or onto an error message.
 */
using System;
using System.Linq;
using Google.Protobuf.Collections;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.LibFel;
using LogLevel = AlbeNex.LR.Common11.LogLevel;
using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    [GeApiTargetResultType(typeof(MatteSphereTargetResult))]
    [GeApiTarget("MatteSphere")]
    class MatteSphereTarget : ITarget
    {
        /// <summary>
        /// Extract also sizes its range filter from this value: the default 0.0127 gives a window
        /// of ±0.0508 around the nominal range.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Radius")]
        public double NominalRadius { get; set; } = 0.0127;

        /// <summary>
        /// The default center lies at azimuth 0, elevation 0 and range 2, built through AzElRange.
        /// Extract converts it back to read only its range.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Location")]
        [GeOptimizationPoint]
        public Vector3D NominalPoint { get; set; } = new Vector3D(new AzElRange(0, 0, 2));

        [GeApiMeasurementSetting("BoxDimensionRatio")]
        public double BoxDimensionRatio { get; set; }

        [GeApiMeasurementSetting("NumPointsPerLine")]
        public int NumPointsPerLine { get; set; }

        [GeApiMeasurementSetting("ScanLines")]
        public int ScanLines { get; set; }

        [GeApiMeasurementSetting("ScanQualityThreshold")]
        public double QualityThreshold { get; set; }

        [GeApiMeasurementSetting("IDCMethod")]
        [GeApiDeprecated]
        public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

        [GeApiMeasurementSetting("Stacking")]
        [GeApiDeprecated]
        public int Stacking { get; set; } = 4;

        public MatteSphereTargetScanPattern ScanPattern { get; set; }

        public MatteSphereTargetWscanDirection WscanDirection { get; set; }

        public bool IsBacksight { get; set; } = false;

        /// <summary>
        /// The settings are copied once, at construction, so later changes to the application
        /// settings do not reach an existing target. IDCMethod and Stacking keep their
        /// initializers.
        /// </summary>
        public MatteSphereTarget()
        {
            SettingsViewTargetMatteSphere tms = Context.Instance.ApplicationSettings.TargetMatteSphere;
            BoxDimensionRatio = tms.BoxDimensionRatio;
            ScanLines = tms.NumberOfScanLines;
            NumPointsPerLine = tms.NumberOfScanPoints;
            QualityThreshold = tms.ScanQualityThreshold;
            ScanPattern = tms.ScanPattern;
            WscanDirection = tms.WscanDirection;
        }

        public override GeometryHint GetGeometryHint()
        {
            // The hint is given in front-sight terms, so the nominal point goes through
            // ToFrontSight before its angles and range are read.
            var aer = NominalPoint.ToAzElRange().ToFrontSight();

            var hint = new GeometryHint { GeomType = "Sphere" };
            hint.Values.Add("CenterAz", aer.Az);
            hint.Values.Add("CenterEl", aer.El);
            hint.Values.Add("CenterRange", aer.Range);
            hint.Values.Add("Radius", NominalRadius);

            return hint;
        }

        public override TargetResult Extract()
        {
            using var st = new ScopedTimer(Common11.LogManager.GetLogger(), LogLevel.Trace, nameof(Extract));
            var feature = GetLibFelFeature();

            var drivePts = feature.GetDrivePoints(true);
            Common11.LogManager.GetLogger().Debug($"MatteSphereTarget.Extract DrivePoints (scan={ScanPattern})");
            int i = 0;
            foreach (var aerq in drivePts)
            {
                Common11.LogManager.GetLogger().Debug($"{i++}: {aerq}");
            }

            // Keeps only points whose Index addresses an existing drive point with positive
            // PointSpacing. A point with Index 7 is dropped when there are 7 or fewer drive
            // points, or when drivePts[7].PointSpacing is 0 or less.
            var filteredPoints =
                ScanData
                    .Where(p =>
                        p.Index < drivePts.Count && drivePts[p.Index].PointSpacing > 0
                        )
                    .ToList();

            var nominal = new AzElRange(NominalPoint);
            int numBefore = filteredPoints.Count;
            // A point survives only if its range lies strictly within 4 × NominalRadius of the
            // nominal range and its quality is at least QualityThreshold. With radius 0.0127 and
            // nominal range 2, ranges between 1.9492 and 2.0508 (exclusive) pass.
            filteredPoints = filteredPoints.Where(p => Math.Abs(p.Range - nominal.Range) < 4 * NominalRadius && p.Quality >= QualityThreshold)
                .ToList();
            st.Checkpoint($"Range & Quality filtering, num points before={numBefore}, after={filteredPoints.Count}");

            WriteFilteredPointsLog("LastTbFilteredPoints.csv", filteredPoints.ToCsv("R"));

            // The returned flag is only logged, and the out value is discarded. AnalyzeFeature
            // runs whether or not the data was set.
            var wasSet = feature.SetRawData(
                filteredPoints.Select(p => ((AzElRangeQualityIndex)p)), out _);
            Common11.LogManager.GetLogger().Debug($"MatteSphere.Extract.SetRawData wasSet={wasSet}");

            feature.AnalyzeFeature();

            var json = feature.GetResult();
            var result = new MatteSphereTargetResult
            {
                TargetName = Name,
                TargetGuid = Guid,
                ScanData = filteredPoints
            };
            // The result carries the filtered points, so callers see the same set that was handed
            // to the feature.
            result.FillFromLibFel(JObject.Parse(json));
            st.Checkpoint($"Measured GE MatteSphere: Xyz={result.MeasuredPoint}, Q={result.Quality}, Err='{result.Message}'");
            return result;
        }

        protected override Feature GetLibFelFeature()
        {
            var feature = base.GetLibFelFeature();
            // Turns the two enum choices into the boolean settings the feature reads. Only Star
            // and Elevation give true; any other value gives false.
            feature.SetSetting<bool>("StarScanPattern", ScanPattern == MatteSphereTargetScanPattern.Star);
            feature.SetSetting<bool>("ScanElevation", WscanDirection == MatteSphereTargetWscanDirection.Elevation);
            return feature;
        }
    }

    /// <summary>
    /// Holds the measured outcome of a matte sphere fit. Radius and quality default to NaN and
    /// FinalFitcount to 0, and they keep these values on failure because FillFromLibFel writes them
    /// only on success.
    /// </summary>
    class MatteSphereTargetResult : TargetResult
    {
        [LinearValue]
        [GeApiOutputGeometry("Radius")]
        public double MeasuredRadius { get; set; } = double.NaN;

        [LinearValue]
        [GeApiOutputGeometry("Location")]
        public Vector3D MeasuredPoint { get; set; }

        [GeApiOutputGeometry("Quality")]
        public double Quality { get; set; } = double.NaN;

        [GeApiOutputGeometry("FinalFitcount")]
        public int FinalFitcount { get; set; } = 0;

        public void FillFromLibFel(JObject json)
        {
            // Newtonsoft's Value<bool> returns false for a missing Success key, so a missing key
            // counts as a failure.
            if (json.Value<bool>("Success"))
            {
                Success = true;
                Message = $"Measured target '{TargetName}'";
                // A Location that is absent or not a JSON array gives null here, and the measured
                // point becomes NaN instead of the code throwing.
                double[] xyz = (json["Location"] as JArray)?.Values<double>().ToArray();
                if (xyz == null)
                {
                    xyz = new[] { double.NaN, double.NaN, double.NaN };
                }
                MeasuredPoint = new Vector3D(xyz);
                MeasuredRadius = json.Value<double>("Radius");
                Quality = json.Value<double>("Quality");
                FinalFitcount = json.Value<int>("FinalFitcount");
            }
            else
            {
                Success = false;
                // On failure, the message comes from ErrorMessage, or is an empty string when that
                // key is missing.
                Message = json.Value<string>("ErrorMessage") ?? string.Empty;
            }
        }
    }
}
