/*
 * Describes a polygon target for the geometry-extraction API. Attributes expose its nominal
 * location, normal, axis, radius and side count as inputs, along with scan settings whose values
 * the constructor copies from the application's polygon settings. GetGeometryHint packs the
 * front-sight center, the normal, the axis and the radius into a hint. Extract filters the
 * inherited ScanData by range and quality only, passes the survivors to the feature from the base
 * class, analyzes it and parses the JSON into a PolygonTargetResult. FillFromLibFel fills that
 * result with location, normal, axis, radius and quality, or with an error message.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.LibFel;
using LogLevel = AlbeNex.LR.Common11.LogLevel;
using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    [GeApiTargetResultType(typeof(PolygonTargetResult))]
    [GeApiTarget("Polygon")]
    class PolygonTarget : ITarget
    {
        /// <summary>
        /// Besides feeding the hint, this sets the range window in Extract: the default 0.01 keeps
        /// points within 0.04 of the nominal range.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Radius")]
        public double NominalRadius { get; set; } = 0.01;

        [LinearValue]
        [GeApiInputGeometry("Location")]
        [GeOptimizationPoint]
        public Vector3D NominalPoint { get; set; } = new Vector3D(new AzElRange(0, 0, 2));

        /// <summary>
        /// The default normal points along -K and the default axis along +I. GetGeometryHint sends
        /// both as raw components without normalizing them.
        /// </summary>
        [GeApiInputGeometry("Normal")]
        public Vector3D NominalNormal { get; set; } = new Vector3D(0, 0, -1);

        [GeApiInputGeometry("Axis")]
        public Vector3D NominalAxis { get; set; } = new Vector3D(1, 0, 0);

        [GeApiInputGeometry("Sides")]
        public int Sides { get; set; } = 4;

        [LinearValue]
        [GeApiMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get; set; }

        [GeApiMeasurementSetting("ScanQualityThreshold")]
        public double QualityThreshold { get; set; }

        [LinearValue]
        [GeApiMeasurementSetting("ClearanceZone")]
        public double ClearanceZone { get; set; }

        [GeApiMeasurementSetting("ScansPerSide")]
        public int ScansPerSide { get; set; }

        [GeApiMeasurementSetting("IDCMethod")]
        [GeApiDeprecated]
        public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

        [GeApiMeasurementSetting("Stacking")]
        [GeApiDeprecated]
        public int Stacking { get; set; } = 4;

        /// <summary>
        /// Only the four scan settings are copied from the application settings, once, at
        /// construction. The geometry inputs, IDCMethod and Stacking keep their initializers.
        /// </summary>
        public PolygonTarget()
        {
            var p = Context.Instance.ApplicationSettings.TargetPolygon;
            ClearanceZone = p.ClearanceZone;
            ScansPerSide = p.ScansPerSide;
            PointSpacing = p.ScanPointSpacing;
            QualityThreshold = p.ScanQualityThreshold;
        }

        public override GeometryHint GetGeometryHint()
        {
            // Only the center is converted to front sight. The normal and axis are added exactly
            // as they are stored.
            var aer = NominalPoint.ToAzElRange().ToFrontSight();

            var hint = new GeometryHint { GeomType = "Polygon" };
            hint.Values.Add("CenterAz", aer.Az);
            hint.Values.Add("CenterEl", aer.El);
            hint.Values.Add("CenterRange", aer.Range);
            hint.Values.Add("NormalI", NominalNormal.I);
            hint.Values.Add("NormalJ", NominalNormal.J);
            hint.Values.Add("NormalK", NominalNormal.K);
            hint.Values.Add("AxisI", NominalAxis.I);
            hint.Values.Add("AxisJ", NominalAxis.J);
            hint.Values.Add("AxisK", NominalAxis.K);
            hint.Values.Add("Radius", NominalRadius);

            return hint;
        }

        public override TargetResult Extract()
        {
            using var st = new ScopedTimer(Common11.LogManager.GetLogger(), LogLevel.Trace, nameof(Extract));
            var feature = GetLibFelFeature();

            // Only the range of the nominal point is used, as the centre of the filter window
            // below.
            var nominalAer = new AzElRange(NominalPoint);

            // Filter the points to be within acceptable
            // [- 4 nominal size, + 4 nominal size] range of the model.
            int numBefore = ScanData.Count;
            // With radius 0.01, the allowance is 0.04. At nominal range 2, a point at 2.03 passes
            // and one at 1.96 fails, because the test is strict. No drive-point filter is applied
            // here, unlike in the matte sphere target.
            double rangeAllowance = 4 * NominalRadius;
            var pts = ScanData
                .Where(p => Math.Abs(p.Range - nominalAer.Range) < rangeAllowance && p.Quality >= QualityThreshold)
                .ToList();
            st.Checkpoint($"Polygon Range & Quality filtering, num points before={numBefore}, after={pts.Count}");

            // The log receives the points after filtering, so it matches exactly what SetRawData
            // is given.
            WriteFilteredPointsLog("LastPolygonFilteredPoints.csv", pts.ToCsv("R"));

            // The returned flag is only logged, and the analysis proceeds either way.
            var wasSet = feature.SetRawData(
                pts.Select(p => ((AzElRangeQualityIndex)p)), out _);
            Common11.LogManager.GetLogger().Debug($"Polygon.Extract.SetRawData wasSet={wasSet}");

            feature.AnalyzeFeature();
            var json = feature.GetResult();

            var result = new PolygonTargetResult
            {
                TargetName = Name,
                TargetGuid = Guid,
                ScanData = pts
            };
            // The result keeps the filtered points and is then filled from the parsed JSON, which
            // must be valid JSON for JObject.Parse to succeed.
            result.FillFromLibFel(JObject.Parse(json));
            st.Checkpoint($"Measured GE Polygon: Xyz={result.MeasuredPoint}, Ijk={result.MeasuredNormal}, Axis={result.MeasuredAxis}, R={result.MeasuredRadius}, Q={result.Quality}, Err='{result.Message}'");
            return result;
        }

        /// <summary>
        /// No extra settings are applied; the feature comes straight from the base class.
        /// </summary>
        protected override Feature GetLibFelFeature()
        {
            return base.GetLibFelFeature();
        }
    }

    /// <summary>
    /// Holds the measured outcome of a polygon fit. MeasuredRadius has no NaN initializer, so it
    /// stays 0 on failure, while Quality stays NaN.
    /// </summary>
    class PolygonTargetResult : TargetResult
    {
        [LinearValue]
        [GeApiOutputGeometry("Radius")]
        public double MeasuredRadius { get; set; }

        [LinearValue]
        [GeApiOutputGeometry("Location")]
        public Vector3D MeasuredPoint { get; set; }

        [GeApiOutputGeometry("Normal")]
        public Vector3D MeasuredNormal { get; set; }

        [GeApiOutputGeometry("Axis")]
        public Vector3D MeasuredAxis { get; set; }

        [GeApiOutputGeometry("Quality")]
        public double Quality { get; set; } = double.NaN;

        public void FillFromLibFel(JObject json)
        {
            // A missing Success key reads as false, so a missing key is handled as a failure.
            if (json.Value<bool>("Success"))
            {
                Success = true;
                Message = $"Measured target '{TargetName}'";
                // Location, Normal and Axis are each checked on their own. Any one that is missing
                // or not an array becomes a NaN vector, while the others keep their parsed values.
                double[] xyz = (json["Location"] as JArray)?.Values<double>().ToArray();
                if (xyz == null)
                {
                    xyz = new[] { double.NaN, double.NaN, double.NaN };
                }
                MeasuredPoint = new Vector3D(xyz);
                double[] ijk = (json["Normal"] as JArray)?.Values<double>().ToArray();
                if (ijk == null)
                {
                    ijk = new[] { double.NaN, double.NaN, double.NaN };
                }
                MeasuredNormal = new Vector3D(ijk);
                double[] axis = (json["Axis"] as JArray)?.Values<double>().ToArray();
                if (axis == null)
                {
                    axis = new[] { double.NaN, double.NaN, double.NaN };
                }
                MeasuredAxis = new Vector3D(axis);

                MeasuredRadius = json.Value<double>("Radius");
                Quality = json.Value<double>("Quality");
            }
            else
            {
                Success = false;
                // The message falls back to an empty string when ErrorMessage is absent. The
                // measured properties keep their defaults.
                Message = json.Value<string>("ErrorMessage") ?? string.Empty;
            }
        }
    }
}
