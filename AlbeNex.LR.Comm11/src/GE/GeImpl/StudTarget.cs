using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Stud target: a cylinder given by top center, axis, radius, height and bottom offset,
    /// measured by feature extraction.
    /// </summary>
    [GeApiTargetResultType(typeof(StudTargetResult))]
    [GeApiTarget("Stud")]
    internal class StudTarget : ITarget
    {
        #region Input geometry

        /// <summary>
        /// GE nominal cylinder top center.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Location")]
        [GeOptimizationPoint]
        public Vector3D NominalCylinderCenter { get; set; } = new Vector3D(new AzElRange(0, 0, 2));

        /// <summary>
        /// GE nominal axis.
        /// </summary>
        [GeApiInputGeometry("Axis")]
        public Vector3D NominalCylinderAxis { get; set; } = new Vector3D(0, 1, 0);

        /// <summary>
        /// GE nominal radius.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Radius")]
        public double NominalCylinderRadius { get; set; } = 0.01;

        /// <summary>
        /// GE nominal height.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Height")]
        public double NominalCylinderHeight { get; set; } = 0.025;

        /// <summary>
        /// GE nominal bottom offset.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Offset")]
        public double NominalCylinderBottomOffset { get; set; } = 0.001;

        #endregion

        #region Measurement settings

        /// <summary>
        /// Whether to fix the axis direction.
        /// </summary>
        [GeApiMeasurementSetting("FixAxis")]
        public bool FixAxis { get; set; }

        /// <summary>
        /// Whether to fix the radius.
        /// </summary>
        [GeApiMeasurementSetting("FixRadius")]
        public bool FixRadius { get; set; }

        /// <summary>
        /// Stud in-plane point spacing.
        /// </summary>
        [LinearValue]
        [GeApiMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get; set; }

        /// <summary>
        /// Stud axial line spacing.
        /// </summary>
        [LinearValue]
        [GeApiMeasurementSetting("ScanLineSpacing")]
        public double LineSpacing { get; set; }

        /// <summary>
        /// Quality threshold below which not to record points.
        /// </summary>
        [GeApiMeasurementSetting("ScanQualityThreshold")]
        public double QualityThreshold { get; set; }

        /// <summary>
        /// Tolerances are published as input geometry, not measurement settings, though both come
        /// from the stud settings.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("RadiusTolerance")]
        public double RadiusTolerance { get; set; }

        [LinearValue]
        [GeApiInputGeometry("PlaneTolerance")]
        public double PlaneTolerance { get; set; }

        [GeApiMeasurementSetting("IDCMethod")]
        [GeApiDeprecated]
        public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

        [GeApiMeasurementSetting("Stacking")]
        [GeApiDeprecated]
        public int Stacking { get; set; } = 4;

        /// <summary>
        /// Settings and tolerances start from the application-wide stud settings, replacing any
        /// earlier values.
        /// </summary>
        public StudTarget() : base()
        {
            SettingsViewTargetStud targetStudSetting = Context.Instance.ApplicationSettings.TargetStud;
            FixAxis = targetStudSetting.FixAxis;
            FixRadius = targetStudSetting.FixRadius;
            PointSpacing = targetStudSetting.ScanPointSpacing;
            LineSpacing = targetStudSetting.ScanLineSpacing;
            QualityThreshold = targetStudSetting.ScanQualityThreshold;
            RadiusTolerance = targetStudSetting.RadiusTolerance;
            PlaneTolerance = targetStudSetting.PlaneTolerance;
        }

        #endregion

        #region Measurement methods

        /// <summary>
        /// Gets a geometry hint to assist interpreting raw data as part of a multi-part target.
        /// </summary>
        /// <returns>A geometry hint for the measurement.</returns>
        public override GeometryHint GetGeometryHint()
        {
            // The cylinder center is sent as front-sight azimuth, elevation and range.
            var cylinderAer = NominalCylinderCenter.ToAzElRange().ToFrontSight(true);

            // Key names must match what the extraction library reads for a stud.
            var hint = new GeometryHint { GeomType = "Stud" }; // need to match the shape name in libfel

            // Geometric center of the target points
            hint.Values.Add("CenterAz", cylinderAer.Az);
            hint.Values.Add("CenterEl", cylinderAer.El);
            hint.Values.Add("CenterRange", cylinderAer.Range);

            // Normal direction of the target points
            hint.Values.Add("NormalI", NominalCylinderAxis.I);
            hint.Values.Add("NormalJ", NominalCylinderAxis.J);
            hint.Values.Add("NormalK", NominalCylinderAxis.K);

            // Radius of the cylinder
            hint.Values.Add("Radius", NominalCylinderRadius);

            // Height of the cylinder
            hint.Values.Add("Height", NominalCylinderHeight);

            // Offset from centrer to bottom of the cylinder
            hint.Values.Add("Offset", NominalCylinderBottomOffset);

            return hint;
        }

        protected override Feature GetLibFelFeature() => base.GetLibFelFeature();

        public override TargetResult Extract()
        {
            using (var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Info))
            {
                Feature feature = GetLibFelFeature();

                // Filter data.
                AzElRange nominalAer = new AzElRange(NominalCylinderCenter);
                int numPreFilteredPoints = ScanData.Count;
                // The range band is four times the larger of height and diameter. Example: height
                // 0.025 and radius 0.01 give a diameter of 0.02, so the band is plus or minus 0.1.
                double rangeAllowance = 4 * double.Max(NominalCylinderHeight, NominalCylinderRadius * 2);
                var filteredScanData = ScanData.Where(p => Math.Abs(p.Range - nominalAer.Range) < rangeAllowance && p.Quality >= QualityThreshold)
                                               .ToList();
                timer.Checkpoint($"Stud Range & Quality filtering, num points before={numPreFilteredPoints}, after={filteredScanData.Count}");

                // Debugging.
                WriteFilteredPointsLog("LastStudFilteredPoints.csv", filteredScanData.ToCsv());

                // Extract points from libfel.
                bool wasSet = feature.SetRawData(filteredScanData.Select(p => (AzElRangeQualityIndex)p), out IEnumerable<AzElRangeSpacing> _);
                // A false return from SetRawData is only logged; analysis still runs.
                LogManager.GetLogger().Debug($"Stud.Extract.SetRawData wasSet={wasSet}");
                feature.AnalyzeFeature();
                string res = feature.GetResult();

                var ret = new StudTargetResult
                {
                    TargetName = Name,
                    TargetGuid = Guid,
                    ScanData = filteredScanData,
                };
                // Parse throws on text that is not a JSON object.
                ret.FillFromLibFel(JObject.Parse(res));

                // Height and offset are not reported because the result holds no such fields.
                timer.Checkpoint($@"Measured GE Stud: Xyz={ret.MeasuredCylinderCenter}, Ijk={ret.MeasuredCylinderAxis}, R={ret.MeasuredCylinderRadius}, Err='{ret.Message}'");

                return ret;
            }
        }
        #endregion
    }
}
