/*
 * Measures a single surface point. The constructor loads the application's surface point settings,
 * and GetGeometryHint and BuildTrajectory describe where to dwell on the nominal location and for
 * how long. Extract then reduces the ScanData gathered there to one averaged Cartesian point.
 * Extract filters the points by index, range and quality before averaging them, and it returns the
 * result type named in the first attribute. The GeApi attributes expose each property under its
 * quoted name.
 */
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Comm11.DataTypes;
namespace AlbeNex.LR.Comm11.GE.GeImpl;

[GeApiTargetResultType(typeof(SurfacePointTargetResult))]
[GeApiTarget("SurfacePoint")]
internal class SurfacePointTarget : ITarget
{
    #region GE api properties

    [GeApiMeasurementSetting("NumberOfPoints")]
    public int NumberOfPoints { get; set; }

    [GeApiMeasurementSetting("SettleTime")]
    public double SettleTime { get; set; }

    [GeApiMeasurementSetting("ScanQualityThreshold")]
    public double QualityThreshold { get; set; }

    [LinearValue]
    [GeApiInputGeometry("Location")]
    [GeOptimizationPoint]
    public Vector3D NominalPoint { get; set; } = new(new AzElRange(0, 0, 2));
    
    #endregion

    #region Deprecated params
    
    [GeApiMeasurementSetting("IDCMethod")]
    [GeApiDeprecated]
    public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

    [GeApiMeasurementSetting("Stacking")]
    [GeApiDeprecated]
    public int Stacking { get; set; } = 4;

    #endregion

    public SurfacePointTarget()
    {
        // Each new instance starts from the application-wide surface point settings. The public
        // setters let callers override them per instance afterwards.
        var s = Context.Instance.ApplicationSettings.TargetSurfacePoint;
        
        NumberOfPoints = s.NumberOfPoints;
        SettleTime = s.SettleTime;
        QualityThreshold = s.ScanQualityThreshold;
    }

    public override Grpc.GeometryHint GetGeometryHint()
    {
        // The hint carries the nominal point as front-sight azimuth, elevation and range rather
        // than as XYZ.
        var aer = NominalPoint.ToAzElRange().ToFrontSight(true);
        var hint = new Grpc.GeometryHint()
        {
            GeomType = "SurfacePoint",
        };
        hint.Values.Add("CenterAz", aer.Az);
        hint.Values.Add("CenterEl", aer.El);
        hint.Values.Add("CenterRange", aer.Range);
        hint.Values.Add("NumberOfPoints", (double) NumberOfPoints);
        hint.Values.Add("SettleTime", SettleTime);
        
        return hint;
    }

    public override void BuildTrajectory(TrajectoryRequestBuilder trajBuilder, out string error)
    {
        // No path here reports a failure, so error is always empty.
        error = string.Empty;
        // Gathering time is the point count divided by the data rate. For example, 100 points at
        // 50 per second gives a 2 second pause, which follows the settle pause.
        var timeGather = NumberOfPoints / EffectiveDataRate;
        trajBuilder.MoveTo(NominalPoint.ToAzElRange())
            .Pause(TimeSpan.FromSeconds(SettleTime))
            .Pause(TimeSpan.FromSeconds(timeGather))
            .ToTrajectoryRequest();
    }

    public override TargetResult Extract()
    {
        using var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, nameof(Extract));
        
        // Only points whose Index is 2 are kept; every other scan point is dropped before range
        // and quality are checked.
        var points = ScanData.Where(p => p.Index == 2).ToList();
        int numPtsBefore = points.Count;
        double nominalRange = NominalPoint.ToAzElRange().Range;
        // The window is 10% of the nominal range. For a nominal range of 2 the window is 0.2, so
        // ranges strictly between 1.8 and 2.2 pass, and quality must also be at least the
        // threshold.
        double nomWindow = nominalRange * .1;
        points = points.Where(p => Math.Abs(p.Range - nominalRange) < nomWindow && p.Quality >= QualityThreshold).ToList();

        timer.Checkpoint($"Range & Quality filtering, num points before={numPtsBefore}, after={points.Count}");

        WriteFilteredPointsLog("LastSurfPtFilteredPoints.csv", points.ToCsv());

        // If no point passes the filter, a failed result is returned before any averaging.
        if (points.Count == 0)
        {
            return new SurfacePointTargetResult
            {
                Success = false,
                TargetName = Name,
                TargetGuid = Guid,
                ScanData = points,
            };
        }

        // Each point is converted from az/el/range to a Cartesian vector before averaging, so the
        // measured point is the XYZ centroid rather than an average of angles.
        var pointCenter = points.Select(s => new Vector3D(new AzElRange(s.Az, s.El, s.Range))).Average();

        // Message is left at its empty default on success, so the checkpoint below logs an empty
        // Err.
        var result = new SurfacePointTargetResult
        {
            Success = true,
            TargetName = Name,
            TargetGuid = Guid,
            ScanData = points,
            MeasuredPoint = pointCenter,
            Quality = points.Average(p => p.Quality),
        };
        timer.Checkpoint(
            $"Measured GE Surface Point: Xyz={result.MeasuredPoint}, Q={result.Quality}, Err='{result.Message}'");
        return result;
    }

    protected override LibFel.Feature GetLibFelFeature()
    {
        return base.GetLibFelFeature();
    }
}

internal class SurfacePointTargetResult : TargetResult
{
    [LinearValue]
    [GeApiOutputGeometry("Location")]
    public Vector3D MeasuredPoint { get; set; }
    
    /// <summary>
    /// Quality stays NaN on the failure path, because only the success branch assigns it.
    /// </summary>
    [GeApiOutputGeometry("Quality")]
    public double Quality { get; set; } = double.NaN;
}
