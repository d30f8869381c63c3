/*
 * Models a slot-shaped target: its nominal normal, tangent, length, width and location, plus scan
 * settings that the constructor copies from the application's slot settings. GetGeometryHint packs
 * the nominal geometry into a "Slot" hint, giving the center as azimuth, elevation and range.
 * Extract filters the points held in ScanData by range distance from the nominal point and by
 * quality, and writes the survivors to a CSV log. It then passes them to the LibFel feature, runs
 * the analysis, and parses the JSON result into a SlotTargetResult through FillFromLibFel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grpc.Core;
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
    [GeApiTargetResultType(typeof(SlotTargetResult))]
    [GeApiTarget("Slot")]
    internal class SlotTarget : ITarget
    {
        #region Input geometry

        /// <summary>
        /// GE nominal normal.
        /// </summary>
        [GeApiInputGeometry("Normal")]
        public Vector3D NominalNormal { get; set; } = new Vector3D(0, 0, -1);

        /// <summary>
        /// GE nominal tangent.
        /// </summary>
        [GeApiInputGeometry("Tangent")]
        public Vector3D NominalTangent { get; set; } = new Vector3D(1, 0, 0);

        /// <summary>
        /// GE nominal length.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Length")]
        public double NominalLength { get; set; } = 0.02;

        /// <summary>
        /// GE nominal width.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Width")]
        public double NominalWidth { get; set; } = 0.01;

        /// <summary>
        /// GE nominal Slot location.
        /// </summary>
        [LinearValue]
        [GeApiInputGeometry("Location")]
        [GeOptimizationPoint]
        public Vector3D NominalPoint { get; set; } = new Vector3D(new AzElRange(0, 0, 2));

        #endregion

        #region Measurement settings

        /// <summary>
        /// Slot clearance zone.
        /// </summary>
        [LinearValue]
        [GeApiMeasurementSetting("ClearanceZone")]
        public double ClearanceZone { get; set; }

        /// <summary>
        /// Target scan passes per arc.
        /// </summary>
        [GeApiMeasurementSetting("ScanPassesPerArc")]
        public int ScanPassesPerArc { get; set; }

        /// <summary>
        /// Target scan passes per side.
        /// </summary>
        [GeApiMeasurementSetting("ScanPassesPerSide")]
        public int ScanPassesPerSide { get; set; }

        /// <summary>
        /// Target scan point spacing.
        /// </summary>
        [LinearValue]
        [GeApiMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get; set; }

        /// <summary>
        /// Quality threshold below which not to record points.
        /// </summary>
        [GeApiMeasurementSetting("ScanQualityThreshold")]
        public double QualityThreshold { get; set; }

        [GeApiMeasurementSetting("IDCMethod")]
        [GeApiDeprecated]
        public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

        [GeApiMeasurementSetting("Stacking")]
        [GeApiDeprecated]
        public int Stacking { get; set; } = 4;

        /// <summary>
        /// The measurement settings start at zero and get their values here. The values are copied
        /// once, so later changes to the application settings do not reach a target that is already
        /// built.
        /// </summary>
        public SlotTarget() : base()
        {
            // Context.Instance and its ApplicationSettings must be set up before any SlotTarget is
            // constructed, because they are read here.
            SettingsViewTargetSlot targetSlotSetting = Context.Instance.ApplicationSettings.TargetSlot;
            ClearanceZone = targetSlotSetting.ClearanceZone;
            ScanPassesPerArc = targetSlotSetting.ScanPassesPerArc;
            ScanPassesPerSide = targetSlotSetting.ScanPassesPerSide;
            PointSpacing = targetSlotSetting.ScanPointSpacing;
            QualityThreshold = targetSlotSetting.ScanQualityThreshold;
        }

        #endregion

        #region Measurement methods

        public override GeometryHint GetGeometryHint()
        {
            // The nominal Cartesian point becomes az/el/range and then passes through
            // ToFrontSight(true), so the hint's center is in that converted frame.
            var centerAer = NominalPoint.ToAzElRange().ToFrontSight(true);

            var hint = new GeometryHint { GeomType = "Slot" }; // need to match the shape name in libfel
            hint.Values.Add("CenterAz", centerAer.Az);
            hint.Values.Add("CenterEl", centerAer.El);
            hint.Values.Add("CenterRange", centerAer.Range);
            // Normal and tangent go in as the raw I/J/K components of the nominal vectors, with no
            // frame conversion like the one applied to the center.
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

        protected override Feature GetLibFelFeature() => base.GetLibFelFeature();

        public override TargetResult Extract()
        {
            using (var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Info))
            {
                // The feature comes from the base implementation and receives the filtered data
                // below.
                Feature feature = GetLibFelFeature();

                // Filter data.
                AzElRange nominalAer = new AzElRange(NominalPoint);
                int numPreFilteredPoints = ScanData.Count;
                // The allowance is four times the larger nominal dimension. With the defaults
                // (length 0.02, width 0.01) it is 0.08, so against a nominal range of 2 a point at
                // 2.05 is kept and one at 2.09 is dropped.
                double rangeAllowance = 4 * double.Max(NominalLength, NominalWidth);
                // Only range is compared with the nominal point; azimuth and elevation are not.
                // The quality test is inclusive and the range test is strict. An empty list still
                // goes on to LibFel.
                var filteredScanData = ScanData.Where(p => Math.Abs(p.Range - nominalAer.Range) < rangeAllowance && p.Quality >= QualityThreshold)
                                               .ToList();
                timer.Checkpoint($"Slot Range & Quality filtering, num points before={numPreFilteredPoints}, after={filteredScanData.Count}");

                // Debugging.
                WriteFilteredPointsLog("LastSlotFilteredPoints.csv", filteredScanData.ToCsv());

                // Extract points from libfel.
                bool wasSet = feature.SetRawData(filteredScanData.Select(p => (AzElRangeQualityIndex)p), out IEnumerable<AzElRangeSpacing> _);
                // wasSet is only logged, and Extract goes on to the analysis whatever its value;
                // the spacing list returned through the out parameter is discarded.
                LogManager.GetLogger().Debug($"Slot.Extract.SetRawData wasSet={wasSet}");
                feature.AnalyzeFeature();
                // The analysis runs on the data set just above, and GetResult then returns JSON
                // text that is parsed below.
                string res = feature.GetResult();

                // The result keeps the filtered points, not the full ScanData list. Success and
                // Message are left for FillFromLibFel to set.
                var ret = new SlotTargetResult
                {
                    TargetName = Name,
                    TargetGuid = Guid,
                    ScanData = filteredScanData,
                };
                // JObject.Parse throws if the text is not a JSON object. When "Success" is false,
                // the measured fields keep their defaults and Message takes "ErrorMessage".
                ret.FillFromLibFel(JObject.Parse(res));

                // On a failed fit, the logged measured values are the defaults left by
                // FillFromLibFel.
                timer.Checkpoint($@"Measured GE Slot: Xyz={ret.MeasuredPoint}, Ijk={ret.MeasuredNormal}, L={ret.MeasuredLength}, W={ret.MeasuredWidth}, Err='{ret.Message}'");

                return ret;
            }
        }

        #endregion
    }
}
