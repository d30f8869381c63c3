/*
 * Measures an SVI feature by passing filtered scan points to a LibFel feature and reading back its
 * JSON verdict. The constructor seeds settings from the application's SVI defaults, and
 * GetGeometryHint reports the nominal point, the normal and the line and point counts. Extract
 * runs a fixed sequence: fetch the drive points, filter ScanData by drive point, range and
 * quality, hand the survivors to the feature, analyse, and parse the result. FillFromLibFel is
 * where this target's Success and Message get set.
 */
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.GE.GeImpl;

[GeApiTargetResultType(typeof(SviTargetResult))]
[GeApiTarget("SVI")]
internal class SviTarget : ITarget
{
    #region GE api properties

    [GeApiMeasurementSetting("BoxDimension")]
    public double BoxDimension { get; set; }

    [GeApiMeasurementSetting("NumberOfPoints")]
    public int NumberOfPoints { get; set; }

    [GeApiMeasurementSetting("NumScanLines")]
    public int NumberOfScanLines { get; set; }

    [GeApiMeasurementSetting("ScanQualityThreshold")]
    public double QualityThreshold { get; set; }

    [GeApiMeasurementSetting("DistanceThreshold")]
    public double DistanceThreshold { get; set; }

    [LinearValue]
    [GeApiInputGeometry("Normal")]
    public Vector3D NominalNormal { get; set; } = new(0, 0, 0);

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

    public SviTarget()
    {
        var s = Context.Instance.ApplicationSettings.TargetSvi;
        BoxDimension = s.BoxDimension;
        NumberOfPoints = s.NumberOfPoints;
        NumberOfScanLines = s.NumberOfScanLines;
        QualityThreshold = s.ScanQualityThreshold;
        DistanceThreshold = s.DistanceThreshold;
    }

    public override Grpc.GeometryHint GetGeometryHint()
    {
        var aer = NominalPoint.ToAzElRange().ToFrontSight(true);
        var hint = new Grpc.GeometryHint()
        {
            GeomType = "Svi",
        };

        hint.Values.Add("CenterAz", aer.Az);
        hint.Values.Add("CenterEl", aer.El);
        hint.Values.Add("CenterRange", aer.Range);
        hint.Values.Add("NormalI", NominalNormal.I);
        hint.Values.Add("NormalJ", NominalNormal.J);
        hint.Values.Add("NormalK", NominalNormal.K);
        hint.Values.Add("NumberOfLines", (double) NumberOfScanLines);
        hint.Values.Add("NumberOfPoints", (double) NumberOfPoints);
        
        return hint;
    }

    public override TargetResult Extract()
    {
        using var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, nameof(Extract));

        // One feature instance is obtained here and used for every LibFel call below, in this
        // order: drive points, raw data, analysis, result.
        var feature = GetLibFelFeature();

        // Starts as an empty list so that the filter below still has a list to index if
        // GetDrivePoints throws.
        IReadOnlyList<AzElRangeSpacing> drivePts = new List<AzElRangeSpacing>(); 
        
        try
        {
            drivePts = feature.GetDrivePoints(true);
        }
        catch (Exception)
        {
            // We intentionally suppress exceptions from calling GetDrivePoints(),
            // we can gracefully handle a 0 length array of drive points and just bypass this filter
        }

        // A point's Index is used as a position in the drive point list. The point is kept only if
        // that position exists and the drive point there has a PointSpacing above zero.
        var points = ScanData.Where(p => p.Index < drivePts.Count && drivePts[p.Index].PointSpacing > 0).ToList();
        AzElRange nominal = new(NominalPoint);
        int numPtsBefore = points.Count;
        // The range window is four box dimensions either side of the nominal range. For example, a
        // BoxDimension of 0.05 keeps ranges within 0.2 of nominal. Quality must also be at least
        // the threshold.
        points = points
            .Where(p => Math.Abs(p.Range  - nominal.Range ) < 4 * BoxDimension && p.Quality >= QualityThreshold)
            .ToList();

        timer.Checkpoint($"Range & Quality filtering, num points before={numPtsBefore}, after={points.Count}");
        
        WriteFilteredPointsLog("LastSviFilteredPoints.csv", points.ToCsv());
        
        // Each ScanPoint is cast to AzElRangeQualityIndex, the element type SetRawData takes. Its
        // success flag is discarded and analysis runs regardless.
        var raw = (from p in points select (AzElRangeQualityIndex) p).ToList();
        feature.SetRawData(raw, out _);
        feature.AnalyzeFeature();
        // The JSON text returned here is read by FillFromLibFel for Success, Location, Normal,
        // Quality and ErrorMessage.
        string json = feature.GetResult();

        // Success and Message are left unset here because FillFromLibFel decides them from the
        // LibFel output.
        var result = new SviTargetResult
        {
            TargetName = Name,
            TargetGuid = Guid,
            ScanData = points,
        };
        result.FillFromLibFel(JObject.Parse(json));
        timer.Checkpoint(
            $"Measured GE Svi: Xyz={result.MeasuredPoint}, Q={result.Quality}, Err='{result.Message}'");

        return result;
    }

    protected override LibFel.Feature GetLibFelFeature()
    {
        return base.GetLibFelFeature();
    }
}

internal class SviTargetResult : TargetResult
{
    [LinearValue]
    [GeApiOutputGeometry("Location")]
    public Vector3D MeasuredPoint { get; set; }
    
    [LinearValue]
    [GeApiOutputGeometry("Normal")]
    public Vector3D MeasuredNormal { get; set; }

    /// <summary>
    /// Copies the LibFel verdict onto this result. On success, a Location or Normal that is missing
    /// or not an array becomes a vector of three NaNs instead of raising an error. On failure, only
    /// Success and Message change, so the measured vectors stay unassigned and Quality keeps its
    /// NaN default on a fresh result.
    /// </summary>
    public void FillFromLibFel(JObject json)
    {
        bool isSuccess = json.Value<bool>("Success");
        if (isSuccess)
        {
            this.Success = true;
            this.Message = $"Measured target '{TargetName}'";
            var coord = json["Location"] as JArray;
            var coordVals = coord?.Values<double>().ToArray() ?? new[] { double.NaN, double.NaN, double.NaN };
            MeasuredPoint = new Vector3D(coordVals);
            var norm = json["Normal"] as JArray;
            var normVals = norm?.Values<double>().ToArray() ?? new[] { double.NaN, double.NaN, double.NaN };
            MeasuredNormal = new Vector3D(normVals);
            Quality = json.Value<double>("Quality");
        }
        else
        {
            this.Success = false;
            // A missing ErrorMessage yields an empty message rather than null.
            this.Message = json.Value<string>("ErrorMessage") ?? string.Empty;
        }
    }
    
    [GeApiOutputGeometry("Quality")]
    public double Quality { get; set; } = double.NaN;
}
