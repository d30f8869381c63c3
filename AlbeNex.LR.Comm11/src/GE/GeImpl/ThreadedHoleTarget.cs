/*
 * Measures a threaded hole modelled as a cylinder. The constructor takes the fit and filter
 * settings from the application's threaded hole defaults, while the nominal cylinder keeps its
 * built-in defaults. GetGeometryHint reports that nominal cylinder. Extract filters ScanData by
 * range and quality, passes the survivors to a LibFel feature for analysis, and parses the JSON
 * into a ThreadedHoleTargetResult whose center, axis and radius are logged at the end. Unlike the
 * SVI target, no drive-point filter is applied.
 */
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.GE.GeImpl;

[GeApiTargetResultType(typeof(ThreadedHoleTargetResult))]
[GeApiTarget("ThreadedHole")]
internal class ThreadedHoleTarget : ITarget
{
    #region GE api properties

    [GeApiMeasurementSetting("FixAxis")]
    public bool FixAxis { get; set; }

    [GeApiMeasurementSetting("FixRadius")]
    public bool FixRadius { get; set; }

    [LinearValue]
    [GeApiMeasurementSetting("ScanPointSpacing")]
    public double PointSpacing { get; set; }

    [LinearValue]
    [GeApiMeasurementSetting("ScanLineSpacing")]
    public double LineSpacing { get; set; }

    [GeApiMeasurementSetting("ScanQualityThreshold")]
    public double QualityThreshold { get; set; }

    [LinearValue]
    [GeApiInputGeometry("RadiusTolerance")]
    public double RadiusTolerance { get; set; }

    [LinearValue]
    [GeApiInputGeometry("PlaneTolerance")]
    public double PlaneTolerance { get; set; }



    [LinearValue]
    [GeApiInputGeometry("Location")]
    [GeOptimizationPoint]
    public Vector3D NominalCylinderCenter { get; set; } = new(new AzElRange(0, 0, 2));

    [GeApiInputGeometry("Axis")]
    public Vector3D NominalCylinderAxis { get; set; } = new(0, 1, 0);

    [LinearValue]
    [GeApiInputGeometry("Radius")]
    public double NominalCylinderRadius { get; set; } = 0.010; // 10 mm radius default

    [LinearValue]
    [GeApiInputGeometry("Height")]
    public double NominalCylinderHeight { get; set; } = 0.025; // 25 mm height default

    [LinearValue]
    [GeApiInputGeometry("Offset")]
    public double NominalCylinderBottomOffset { get; set; } = 0.001; // 1 mm offset default
    
    #endregion

    #region Deprecated params

    [GeApiMeasurementSetting("Stacking")]
    [GeApiDeprecated]
    public int Stacking { get; set; } = 4;

    [GeApiMeasurementSetting("IDCMethod")]
    [GeApiDeprecated]
    public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

    #endregion

    /// <summary>
    /// Property initialisers run before this body, so the nominal cylinder defaults survive while
    /// each setting read here replaces its initial value.
    /// </summary>
    public ThreadedHoleTarget()
    {
        var s = Context.Instance.ApplicationSettings.TargetThreadedHole;
        FixAxis = s.FixAxis;
        FixRadius = s.FixRadius;
        PointSpacing = s.ScanPointSpacing;
        LineSpacing = s.ScanLineSpacing;
        QualityThreshold = s.ScanQualityThreshold;
        RadiusTolerance = s.RadiusTolerance;
        PlaneTolerance = s.PlaneTolerance;
    }

    public override Grpc.GeometryHint GetGeometryHint()
    {
        var aer = NominalCylinderCenter.ToAzElRange().ToFrontSight(true);
        var hint = new Grpc.GeometryHint()
        {
            GeomType = "ThreadedHole",
        };

        hint.Values.Add("CenterAz", aer.Az);
        hint.Values.Add("CenterEl", aer.El);
        hint.Values.Add("CenterRange", aer.Range);
        // The cylinder axis is sent under the Normal keys, the same keys the SVI hint uses for its
        // surface normal.
        hint.Values.Add("NormalI", NominalCylinderAxis.I);
        hint.Values.Add("NormalJ", NominalCylinderAxis.J);
        hint.Values.Add("NormalK", NominalCylinderAxis.K);
        hint.Values.Add("Radius", NominalCylinderRadius);
        hint.Values.Add("Height", NominalCylinderHeight);
        hint.Values.Add("Offset", NominalCylinderBottomOffset);
        
        return hint;
    }

    public override TargetResult Extract()
    {
        using var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, nameof(Extract));

        var feature = GetLibFelFeature();
        AzElRange nominalAer = new(NominalCylinderCenter);
        // Counted over all of ScanData, since no earlier filter runs in this method.
        int numPtsBefore = ScanData.Count;
        // Points must lie within four times the larger of the height and the diameter of the
        // nominal range. With the defaults, max(0.025, 0.020) = 0.025, which gives an allowance of
        // 0.1.
        double rangeAllowance = 4 * double.Max(NominalCylinderHeight, NominalCylinderRadius * 2);
        var points = ScanData
            .Where(p => Math.Abs(p.Range  - nominalAer.Range ) < rangeAllowance && p.Quality >= QualityThreshold)
            .ToList();

        timer.Checkpoint($"Threaded Hole Range & Quality filtering, num points before={numPtsBefore}, after={points.Count}");
        
        WriteFilteredPointsLog("LastThreadedHoleFilteredPoints.csv", points.ToCsv());
        
        var raw = (from p in points select (AzElRangeQualityIndex) p).ToList();
        // The flag from SetRawData is only logged; analysis and result parsing go ahead even when
        // it is false.
        bool wasSet = feature.SetRawData(raw, out _);
        LogManager.GetLogger().Debug($"ThreadedHole.Extract.SetRawData wasSet={wasSet}");
        feature.AnalyzeFeature();
        string json = feature.GetResult();

        var result = new ThreadedHoleTargetResult
        {
            TargetName = Name,
            TargetGuid = Guid,
            ScanData = points,
        };
        // Success, Message and the measured geometry all come from the LibFel JSON; nothing is
        // computed from the points directly here.
        result.FillFromLibFel(JObject.Parse(json));
        timer.Checkpoint($"Measured GE ThreadedHole: Xyz={result.MeasuredCylinderCenter}, Ijk={result.MeasuredCylinderAxis}, R={result.MeasuredCylinderRadius}, Err='{result.Message}'");
        return result;
    }

    protected override LibFel.Feature GetLibFelFeature()
    {
        return base.GetLibFelFeature();
    }
}
