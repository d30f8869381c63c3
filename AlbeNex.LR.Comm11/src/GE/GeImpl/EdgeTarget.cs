/*
 * Models an edge target described by a nominal surface point, a surface normal and an edge point,
 * and measures it by passing filtered scan points to the LibFel feature analysis. The constructor
 * takes spacing, quality, clearance and nominal-offset defaults from the application settings.
 * GetGeometryHint reports the nominal geometry in front-sight az/el/range. Extract filters
 * ScanData by range and quality, writes the kept points to a CSV log, runs the analysis and turns
 * its JSON result into an EdgeTargetResult.
 */
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.UI11.Geom;
using System;
using System.Linq;
namespace AlbeNex.LR.Comm11.GE.GeImpl;

[GeApiTargetResultType(typeof(EdgeTargetResult))]
[GeApiTarget("Edge")]
internal class EdgeTarget : ITarget
{

  [GeApiMeasurementSetting("Stacking")]
  [GeApiDeprecated]
  public int Stacking { get; set; } = 4;

  [GeApiMeasurementSetting("IDCMethod")]
  [GeApiDeprecated]
  public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

  [LinearValue]
  [GeApiInputGeometry("SurfacePoint")]
  public Vector3D NominalSurfacePoint { get; set; } = new Vector3D(new AzElRange(0, 0.01, 2));

  [GeApiInputGeometry("SurfaceNormal")]
  public Vector3D NominalSurfaceNormal { get; set; } = new Vector3D(-1.0, 0, 0);

  [LinearValue]
  [GeApiInputGeometry("EdgePoint")]
  [GeOptimizationPoint]
  public Vector3D NominalEdgePoint { get; set; } = new Vector3D(new AzElRange(0, 0, 2));

  [LinearValue]
  [GeApiMeasurementSetting("ScanPointSpacing")]
  public double PointSpacing { get; set; }

  [GeApiMeasurementSetting("ScanQualityThreshold")]
  public double QualityThreshold { get; set; }

  [LinearValue]
  [GeApiMeasurementSetting("ClearanceZone")]
  public double ClearanceZone { get; set; }

  [GeApiMeasurementSetting("UseNominalOffset")]
  public bool UseNominalOffset { get; set; }

  /// <summary>
  /// Defaults come from the TargetEdge application settings. Every instantiation reads
  /// Context.Instance, including the one the target catalog makes through Activator.
  /// </summary>
  public EdgeTarget()
  {
    var appSettings = Context.Instance.ApplicationSettings;
    var targetEdgeSettings = appSettings.TargetEdge;
    PointSpacing = targetEdgeSettings.ScanPointSpacing;
    QualityThreshold = targetEdgeSettings.ScanQualityThreshold;
    ClearanceZone = targetEdgeSettings.ClearanceZone;
    UseNominalOffset = targetEdgeSettings.UseNominalOffset;
  }

  /// <summary>
  /// Converts both nominal points to front-sight az/el/range before adding them. The surface normal
  /// is added as raw I, J, K components without conversion.
  /// </summary>
  public override GeometryHint GetGeometryHint()
  {
    var sp_fs = NominalSurfacePoint.ToAzElRange().ToFrontSight(true);
    var ep_fs = NominalEdgePoint.ToAzElRange().ToFrontSight(true);
    var hint = new GeometryHint() { GeomType = "Edge" };
    hint.Values.Add("SurfaceAz", sp_fs.Az);
    hint.Values.Add("SurfaceEl", sp_fs.El);
    hint.Values.Add("SurfaceRange", sp_fs.Range);
    hint.Values.Add("EdgeAz", ep_fs.Az);
    hint.Values.Add("EdgeEl", ep_fs.El);
    hint.Values.Add("EdgeRange", ep_fs.Range);
    hint.Values.Add("SurfaceNormalI", NominalSurfaceNormal.I);
    hint.Values.Add("SurfaceNormalJ", NominalSurfaceNormal.J);
    hint.Values.Add("SurfaceNormalK", NominalSurfaceNormal.K);

    return hint;
  }

  public override TargetResult Extract()
  {
    using var w = new ScopedTimer(LogManager.GetLogger(), Common11.LogLevel.Info, "Extract");

    var f = GetLibFelFeature();

    // Apply filters for ScanPoints considered during extraction

    var nominalSurface = new AzElRange(NominalSurfacePoint);
    var nominalEdgePoint = new AzElRange(NominalEdgePoint);

    var orignalCount = ScanData.Count;
    // Only points within this range window around the nominal surface range are kept, and only if
    // their Quality is at least QualityThreshold. The window widens to the surface-to-edge range
    // difference when that exceeds ClearanceZone. Example: ClearanceZone 0.005 with equal nominal
    // ranges gives 0.02, keeping points strictly within ±0.02 of the surface range. With
    // ClearanceZone 0 and equal ranges, the window is 0 and no point passes.
    var rangeAllowance = 4.0 * Math.Max(ClearanceZone, Math.Abs(nominalSurface.Range - nominalEdgePoint.Range));

    // lets do some filtering and remove many of the points to ensure we do not do a bogus feature analysis.
    // the filtering will be generally based on the Quality and an estimated Range ( in front sight specifically )
    // note that the Additional points we've been asking for are viewed as less reliable so getting less quality is not unexpected.

    var filteredPoints = ScanData
        .Where(p => (Math.Abs(p.Range - nominalSurface.Range) < rangeAllowance && p.Quality >= QualityThreshold))
        .ToList();

    // Logging the before and after counts shows how many points the filter removed. The same
    // filtered list is later stored in the result's ScanData.
    w.Checkpoint($"Edge Range & Quality filtering, num points before={orignalCount}, after={filteredPoints.Count}");

    var fileLogContent = filteredPoints.ToCsv("R");
    WriteFilteredPointsLog("LastEdgeFilteredPoints.csv", fileLogContent);

    // Pass the filtered scanpoints to libfel for the analysis
    var wasSet = f.SetRawData(filteredPoints.Select(p => (AzElRangeQualityIndex)p), out var _);
    // wasSet is only written to the debug log; AnalyzeFeature runs whether or not the raw data was
    // accepted.
    LogManager.GetLogger().Debug($"Edge.Extract.SetRawData wasSet={wasSet}");
    f.AnalyzeFeature();

    // Get feature analysis results.
    var res = f.GetResult();         // THIS is the json we need to parse to get the new feature state

    var edgeres = new EdgeTargetResult
    {
      TargetName = Name,
      TargetGuid = Guid,
      ScanData = filteredPoints,
    };

    // Success, MeasuredPoint and Message all come from the parsed LibFel JSON, and JObject.Parse
    // throws if the result string is not valid JSON.
    edgeres.FillFromLibFel(JObject.Parse(res));

    w.Checkpoint($"Measured GE Edge: Xyz={edgeres.MeasuredPoint}, Q={edgeres.Quality}, Err='{edgeres.Message}'");

    return edgeres;
  }

  /// <summary>
  /// Adds nothing to the base feature lookup.
  /// </summary>
  protected override Feature GetLibFelFeature()
  {
    return base.GetLibFelFeature();
  }
}

internal class EdgeTargetResult : TargetResult
{
  [GeApiOutputGeometry("Location")]
  [LinearValue]
  public Vector3D MeasuredPoint { get; set; }

  [GeApiOutputGeometry("Quality")]
  public double Quality { get; set; } = double.NaN;

  /// <summary>
  /// On success, builds MeasuredPoint from the Location array and leaves Quality as NaN; if
  /// Location is missing or not a JSON array, it falls back to three NaNs. On failure, copies
  /// ErrorMessage (or an empty string) into Message and leaves MeasuredPoint unset.
  /// </summary>
  public void FillFromLibFel(JObject json)
  {
    Success = json.Value<bool>("Success");
    if (Success)
    {
      Message = $"Measured target '{TargetName}'";

      var jarr = json["Location"] as JArray ?? null;
      var jarrDoubles = jarr != null ? jarr.Values<double>().ToArray() : null;
      double[] arr = jarrDoubles != null ? jarrDoubles : [double.NaN, double.NaN, double.NaN];
      MeasuredPoint = new Vector3D(arr);
      Quality = double.NaN;
    }
    else
    {
      Message = json.Value<string>("ErrorMessage") ?? string.Empty;
    }
  }

}
