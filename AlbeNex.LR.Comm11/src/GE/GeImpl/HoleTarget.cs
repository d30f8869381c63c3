using Newtonsoft.Json.Linq;
using AlbeNex.LR.Comm11.GE;
using AlbeNex.LR.Comm11.Utils;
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
    /// The API name "Hole" is what Type returns, and GetLibFelFeature uses it to pick the LibFel
    /// feature descriptor, so it must match a descriptor name.
    /// </summary>
    [GeApiTarget("Hole"), GeApiTargetResultType(typeof(HoleTargetResult))]
    internal class HoleTarget : ITarget
    {
        // title NominalPoint            POINT	A reasonable estimate of the center of the hole in the plane of the target's Normal.
        // title NominalNormal           DIRECTION	A reasonable estimate of the outward pointing normal to the target.
        // title NominalRadius           REAL	A reasonable estimate of the radius of the target.
        // title ChamferDepth            REAL	A reasonable estimate of how far the chamfer recedes below the target's normal plane.
        // title ChamferAngle            ANGLE	A reasonable estimate of the angle of the chamfer measured from the target's normal plane to the chamfer surface.
        // title ClearanceZone           REAL	The zone around the target informing LENZ that the target has neighbors in its immediate zone so LENZ can adjust its scan paths appropriately.
        // title Stacking                INTEGER	Data rate multiplier. [2, 4, 8]
        // title IDCMethod               INTEGER	Enhanced data rate mode. [SLOW, AUTO, FAST, OPTIMIZED]
        // Note: Stacking and IDCMethod are deprecated -- to be removed at a future date

        [GeApiInputGeometry("Location"), GeOptimizationPoint, LinearValue]
        public Vector3D NominalPoint { get; set; } = new(new AzElRange(0, 0, 2.0000));

        [GeApiInputGeometry("Normal")]
        public Vector3D NominalNormal { get; set; } = new(0, 0, -1);

        [GeApiInputGeometry("Radius"), LinearValue]
        public double NominalRadius { get; set; } = 0.010;

        [GeApiMeasurementSetting("ClearanceZone"), LinearValue]
        public double ClearanceZone { get; set; }

        [GeApiMeasurementSetting("NumScanLines")]
        public int NumScanLines { get; set; }

        [GeApiMeasurementSetting("ScanPointSpacing"), LinearValue]
        public double PointSpacing { get; set; }

        [GeApiMeasurementSetting("ScanQualityThreshold")]
        public double QualityThreshold { get; set; }

        [GeApiInputGeometry("ChamferDepth"), LinearValue]
        public double ChamferDepth { get; set; }

        [GeApiInputGeometry("ChamferAngle"), AngularValue]
        public double ChamferAngle { get; set; }

        [GeApiMeasurementSetting("Stacking"), GeApiDeprecated]
        public int Stacking { get; set; } = 4;

        [GeApiMeasurementSetting("IDCMethod"), GeApiDeprecated]
        public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

        /// <summary>
        /// The base constructor runs first and sets Name from Type. Application settings then
        /// replace the property defaults, and CreateInstance can overwrite both from the client's
        /// JSON.
        /// </summary>
        public HoleTarget() : base()
        {
            SettingsViewTargetHole vals = Context.Instance.ApplicationSettings.TargetHole;
            ClearanceZone = vals.ClearanceZone;
            NumScanLines = vals.NumberOfScanLines;
            PointSpacing = vals.ScanPointSpacing;
            QualityThreshold = vals.ScanQualityThreshold;
            ChamferDepth = vals.ChamferDepth;
            ChamferAngle = vals.ChamferAngle;
        }

        public override GeometryHint? GetGeometryHint()
        {
            // The hint sends the front-sight form of the nominal position, while Extract compares
            // ranges against the nominal point as given.
            AzElRange nominalAer = NominalPoint.ToAzElRange().ToFrontSight(true);
            GeometryHint hints = new()
            {
                GeomType = "Hole"
            };
            hints.Values.Add("CenterAz", nominalAer.Az);
            hints.Values.Add("CenterEl", nominalAer.El);
            hints.Values.Add("CenterRange", nominalAer.Range);

            hints.Values.Add("NormalI", NominalNormal.I);
            hints.Values.Add("NormalJ", NominalNormal.J);
            hints.Values.Add("NormalK", NominalNormal.K);

            hints.Values.Add("Radius", NominalRadius);
            hints.Values.Add("ChamferDepth", ChamferDepth);
            hints.Values.Add("ChamferAngle", ChamferAngle);
            return hints;
        }

        public override TargetResult Extract()
        {
            using var tm = new ScopedTimer(LogManager.GetLogger(), LogLevel.Debug, nameof(Extract));

            Feature hole = GetLibFelFeature();
            AzElRange nominalAer = new(NominalPoint);

            var numScanPointsIn = ScanData.Count;
            // Points are kept only within ±4 nominal radii of the nominal range. With the default
            // radius 0.010 and range 2.0, the window is 0.04, so ranges strictly between 1.96 and
            // 2.04 survive. Quality must also be at least the threshold, so an equal value is
            // kept.
            const double numberOfNominalRadiiAllowance = 4.0;
            var rangeAllowance = numberOfNominalRadiiAllowance * NominalRadius;

            var filteredPoints = ScanData
                .Where(p => Math.Abs(p.Range - nominalAer.Range) < rangeAllowance
                    && p.Quality >= QualityThreshold)
                .ToList();

            // Logging the before and after counts shows how many points the filter dropped. An
            // empty result still goes on to the fit.
            tm.Checkpoint($"Hole Range & Quality filtering, num points before={numScanPointsIn}, after={filteredPoints.Count}");

            WriteFilteredPointsLog("LastHoleFilteredPoints.csv",
                filteredPoints.ToCsv("R", ','));

            // The spacing output of SetRawData is discarded, and wasSet is only logged, so
            // analysis runs even when it is false.
            bool wasSet = hole.SetRawData(filteredPoints.Select(p => (AzElRangeQualityIndex)p), out IEnumerable<AzElRangeSpacing> _);
            LogManager.GetLogger().Debug($"Hole.Extract.SetRawData wasSet={wasSet}");

            hole.AnalyzeFeature();

            string resultsJson = hole.GetResult();

            // The result carries only the filtered points, not the full ScanData.
            HoleTargetResult result = new()
            {
                TargetName = Name,
                TargetGuid = Guid,
                ScanData = filteredPoints
            };

            // A malformed results string makes JObject.Parse throw, which propagates out of
            // Extract.
            result.FillFromLibFel(JObject.Parse(resultsJson));

            tm.Checkpoint($"Measured GE Hole: Xyz={result.MeasuredPoint}, Ijk={result.MeasuredNormal}, R={result.MeasuredRadius}, Q={result.Quality}, Err='{result.Message}'");

            return result;
        }

        protected override Feature GetLibFelFeature() => base.GetLibFelFeature();
    }

    internal class HoleTargetResult : TargetResult
    {
        [GeApiOutputGeometry("Radius"), LinearValue]
        public double MeasuredRadius { get; set; }

        [GeApiOutputGeometry("Location"), LinearValue]
        public Vector3D MeasuredPoint { get; set; }

        [GeApiOutputGeometry("Normal")]
        public Vector3D MeasuredNormal { get; set; }

        /// <summary>
        /// Quality stays NaN unless a successful result fills it.
        /// </summary>
        [GeApiOutputGeometry("Quality")]
        public double Quality { get; set; } = double.NaN;

        public void FillFromLibFel(JObject json)
        {
            // A missing "Success" reads as false, so such results are treated as failures.
            if (json.Value<bool>("Success"))
            {
                Success = true;
                Message = $"Measured target '{TargetName}'";
                // A missing or non-array Location or Normal becomes a NaN vector rather than an
                // exception.
                double[] location = (json["Location"] as JArray)?.Values<double>().ToArray();
                location ??= [double.NaN, double.NaN, double.NaN];
                MeasuredPoint = new Vector3D(location);
                double[] normal = (json["Normal"] as JArray)?.Values<double>().ToArray();
                normal ??= [double.NaN, double.NaN, double.NaN];
                MeasuredNormal = new Vector3D(normal);
                // A missing Radius or Quality reads as 0.
                MeasuredRadius = json.Value<double>("Radius");
                Quality = json.Value<double>("Quality");
            }
            else
            {
                Success = false;
                // A missing error message becomes empty so Message is never null.
                Message = json.Value<string>("ErrorMessage") ?? string.Empty;
            }
        }
    }
}
