/*
 * Describes a rectangle target for the geometry-extraction API. Attributes expose its nominal
 * width, length, location, normal and tangent as inputs, along with scan settings whose values the
 * constructor copies from the application's rectangle settings. GetGeometryHint sends the
 * front-sight center together with the normal, tangent, width and length. Extract filters the
 * inherited ScanData by range and quality, using a window sized from the larger of length and
 * width. It then runs the feature from the base class on the survivors and parses its JSON into a
 * RectangleTargetResult that keeps those points.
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
    [GeApiTargetResultType(typeof(RectangleTargetResult))]
    [GeApiTarget("Rectangle")]
    class RectangleTarget : ITarget
    {
        /// <summary>
        /// Width and length feed both the hint and the range window in Extract, which is four times
        /// the larger of the two.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Width")]
        public double NominalWidth { get; set; } = 0.01;

        [LinearValue]
        [GeApiInputGeometry("Length")]
        public double NominalLength { get; set; } = 0.02;
        
        [LinearValue]
        [GeApiInputGeometry("Location")]
        [GeOptimizationPoint]
        public Vector3D NominalPoint { get; set; } = new Vector3D(new AzElRange(0, 0, 2));
        
        /// <summary>
        /// The default normal is -K and the default tangent +I. Both go into the hint without
        /// conversion or normalization.
        /// </summary>
        [GeApiInputGeometry("Normal")]
        public Vector3D NominalNormal { get; set; } = new Vector3D(0, 0, -1);

        [GeApiInputGeometry("Tangent")]
        public Vector3D NominalTangent { get; set; } = new Vector3D(1, 0, 0);

        [LinearValue]
        [GeApiMeasurementSetting("ClearanceZone")]
        public double ClearanceZone { get; set; }

        /// <summary>
        /// Exposed to the API as ScanPerSide but filled from the ScanPassesPerSide application
        /// setting.
        /// </summary>
        [GeApiMeasurementSetting("ScanPerSide")]
        public int ScanPassesPerSide { get; set; }

        [LinearValue]
        [GeApiMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get; set; }

        [GeApiMeasurementSetting("ScanQualityThreshold")]
        public double QualityThreshold { get; set; }

        [GeApiMeasurementSetting("IDCMethod")]
        [GeApiDeprecated]
        public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

        [GeApiMeasurementSetting("Stacking")]
        [GeApiDeprecated]
        public int Stacking { get; set; } = 4;

        /// <summary>
        /// The four scan settings are copied once, at construction. Geometry inputs, IDCMethod and
        /// Stacking keep their initializers.
        /// </summary>
        public RectangleTarget()
        {
            var p = Context.Instance.ApplicationSettings.TargetRectangle;
            ClearanceZone = p.ClearanceZone;
            ScanPassesPerSide = p.ScanPassesPerSide;
            PointSpacing = p.ScanPointSpacing;
            QualityThreshold = p.ScanQualityThreshold;
        }

        public override GeometryHint GetGeometryHint()
        {
            var aer = NominalPoint.ToAzElRange().ToFrontSight();

            var hint = new GeometryHint { GeomType = "Rectangle" };
            hint.Values.Add("CenterAz", aer.Az);
            hint.Values.Add("CenterEl", aer.El);
            hint.Values.Add("CenterRange", aer.Range);
            hint.Values.Add("NormalI", NominalNormal.I);
            hint.Values.Add("NormalJ", NominalNormal.J);
            hint.Values.Add("NormalK", NominalNormal.K);
            hint.Values.Add("TangentI", NominalTangent.I);
            hint.Values.Add("TangentJ", NominalTangent.J);
            hint.Values.Add("TangentK", NominalTangent.K);
            hint.Values.Add("Width", NominalWidth);
            hint.Values.Add("Length", NominalLength);

            return hint;
        }

        public override TargetResult Extract()
        {
            using var st = new ScopedTimer(Common11.LogManager.GetLogger(), LogLevel.Trace, nameof(Extract));
            var feature = GetLibFelFeature();

            // Only the range of the nominal point is used, as the centre of the filter window.
            var nominalAer = new AzElRange(NominalPoint);
            
            // Filter the points to be within acceptable
            // [- 4 nominal size, + 4 nominal size] range of the model.
            int numBefore = ScanData.Count;
            // With the defaults (length 0.02, width 0.01), the allowance is 4 × 0.02 = 0.08. At
            // nominal range 2, a point must lie strictly between 1.92 and 2.08 and also reach
            // QualityThreshold.
            double rangeAllowance = 4*double.Max(NominalLength, NominalWidth);
            var pts = ScanData
                .Where(p => Math.Abs(p.Range - nominalAer.Range) < rangeAllowance && p.Quality >= QualityThreshold)
                .ToList();
            st.Checkpoint($"Rectangle Range & Quality filtering, num points before={numBefore}, after={pts.Count}");

            WriteFilteredPointsLog("LastRectangleFilteredPoints.csv", pts.ToCsv("R"));

            // The returned flag is only logged, and AnalyzeFeature runs regardless.
            var wasSet = feature.SetRawData(
                pts.Select(p => ((AzElRangeQualityIndex)p)), out _);
            Common11.LogManager.GetLogger().Debug($"Rectangle.Extract.SetRawData wasSet={wasSet}");

            feature.AnalyzeFeature();
            var json = feature.GetResult();

            // The result keeps the filtered points, the same set that was handed to the feature.
            var result = new RectangleTargetResult
            {
                TargetName = Name,
                TargetGuid = Guid,
                ScanData = pts
            };
            result.FillFromLibFel(JObject.Parse(json));
            st.Checkpoint($"Measured GE Rectangle: Xyz={result.MeasuredPoint}, Ijk={result.MeasuredNormal}, L={result.MeasuredLength}, W={result.MeasuredWidth}, Err='{result.Message}'");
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
}
