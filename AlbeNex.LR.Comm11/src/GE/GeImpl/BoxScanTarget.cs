/*
 * Defines a box-shaped scan target. It turns a Length × Width rectangle, centred on Location and
 * oriented by Tangent and Normal, into a serpentine raster of scan lines. Drive points, scan data
 * and extraction are all handed to an internal ScanPathTarget. GetDrivePoints rebuilds that
 * delegate's path array from the current settings on every call. AddScanData and Extract copy only
 * Name, Guid and the quality threshold before delegating, so they work with the path array built
 * by the last GetDrivePoints.
 */
using AlbeNex.LR.Common11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Geom;

using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Comm11.GE.GeImpl;

[GeApiTargetResultType(typeof(ScanPathTargetResult))]
[GeApiTarget("BoxScan")]
internal class BoxScanTarget : ITarget
{
  /// <summary>
  /// Count of lines at fixed X spread across Length, each spanning the full Width. It defaults to
  /// 0, so by default only the ScanLinesPerWidth raster is built.
  /// </summary>
  [GeApiMeasurementSetting("LinesPerLength")]
  public int ScanLinesPerLength { get; set; }

  public override IReadOnlyList<AzElRangeSpacing> GetDrivePoints()
  {
    _scanPathTarget.ScanPathArray = BuildScanPathArray();

    return _scanPathTarget.GetDrivePoints();
  }

  public override IReadOnlyList<TargetResult> AddScanData(IReadOnlyList<ScanPoint> pts)
  {
    SyncScanPathTarget();

    return _scanPathTarget.AddScanData(pts);
  }

  public override TargetResult Extract()
  {
    SyncScanPathTarget();

    return _scanPathTarget.Extract();
  }

  /// <summary>
  /// Copies this target's Name, Guid and ScanQualityThreshold into the delegate, so the delegate
  /// works with the current values of these three properties.
  /// </summary>
  private void SyncScanPathTarget()
  {
    _scanPathTarget.Name = Name;
    _scanPathTarget.Guid = Guid;
    _scanPathTarget.QualityThreshold = ScanQualityThreshold;
  }

  /// <summary>
  /// Builds the ScanPathTarget array from the BoxScanTarget settings.
  /// </summary>
  /// <returns>An array of rows holding X, Y, Z and point spacing</returns>
  /// <exception cref="ArgumentOutOfRangeException">Invalid parameters</exception>
  /// <exception cref="ArgumentException">Invalid parameters</exception>
  private double[,] BuildScanPathArray()
  {
    // Reject up front anything that isn’t sane
    if (Length < 0.00001)
      throw new ArgumentOutOfRangeException(nameof(Length), "Length must be >= 10 microns");
    if (Width < 0.00001)
      throw new ArgumentOutOfRangeException(nameof(Width), "Width must be >= 10 microns");
    if (PointSpacing < 0.000001) // 1 µm
      throw new ArgumentOutOfRangeException(nameof(PointSpacing), "PointSpacing must be >= 1 micron");
    if (ScanLinesPerWidth < 0)
      throw new ArgumentOutOfRangeException(nameof(ScanLinesPerWidth), "ScanLinesPerWidth must be >= 0");
    if (ScanLinesPerLength < 0)
      throw new ArgumentOutOfRangeException(nameof(ScanLinesPerLength), "ScanLinesPerLength must be >= 0");
    // Both counts at zero would leave the point list empty, so at least one raster is required,
    // though either count may be zero on its own.
    if (ScanLinesPerWidth == 0 && ScanLinesPerLength == 0)
      throw new ArgumentException("At least one of ScanLinesPerWidth or ScanLinesPerLength must be > 0");

    // 1. Build the raster in the local XY-plane
    var localPts = new List<Vector3D>();

    // Width raster
    if (ScanLinesPerWidth > 0)
    {
      // Lines are spread evenly so that the first and last sit on the edges. Max(n-1,1) avoids
      // dividing by zero when there is one line, and that single line lies at Y = -Width/2.
      // Example: Width 0.010 with 5 lines gives spacing 0.0025 and Y = -0.005, -0.0025, 0, 0.0025,
      // 0.005.
      var spacingWid = Width / Math.Max(ScanLinesPerWidth - 1, 1);
      var yStart = -Width / 2.0;
      for (var i = 0; i < ScanLinesPerWidth; i++)
      {
        // The alternating sign makes a serpentine path. Even lines run from -Length/2 to +Length/2
        // and odd lines run back, so each line starts on the side where the previous one ended.
        double sign = ((i % 2) == 0) ? -1.0 : 1.0;
        localPts.Add(new Vector3D(sign * Length / 2.0, yStart, 0.0));
        localPts.Add(new Vector3D(-sign * Length / 2.0, yStart, 0.0));
        yStart = -Width / 2.0 + spacingWid * (i + 1);
      }
    }

    // Length raster (transposed so that length lines are vertical)
    if (ScanLinesPerLength > 0)
    {
      // The same even spacing is used along Length. These lines run in Y at a fixed X, and a
      // single line lies at X = -Length/2.
      var spacingLen = Length / Math.Max(ScanLinesPerLength - 1, 1);
      var xStart = -Length / 2.0;
      for (var i = 0; i < ScanLinesPerLength; i++)
      {
        double sign = ((i % 2) == 0) ? -1.0 : 1.0;
        localPts.Add(new Vector3D(xStart, sign * Width / 2.0, 0.0));
        localPts.Add(new Vector3D(xStart, -sign * Width / 2.0, 0.0));
        xStart = -Length / 2.0 + spacingLen * (i + 1);
      }
    }

    // 2. Transform to the target frame: rotate → translate.
    var T = new Transform3D(Location, Tangent, Normal.Cross(Tangent)); // (X, Y, Z) basis

    // 3. Write the final array (XYZ, and a spacing column)
    var ptsArray = new double[localPts.Count, 4];
    // Each line adds exactly two points, so even indices are line starts and odd indices are line
    // ends. With the defaults (5 width lines, 0 length lines) the array has 10 rows.
    for (int i = 0; i < localPts.Count; ++i)
    {
      var p = T * localPts[i];
      var sp = (i % 2 == 0) ? PointSpacing : 0.0;  // spacing on line starts, 0 on line ends
      ptsArray[i, 0] = p.I;
      ptsArray[i, 1] = p.J;
      ptsArray[i, 2] = p.K;
      ptsArray[i, 3] = sp;
    }
    return ptsArray;
  }

  [GeApiInputGeometry("Normal")]
  public Vector3D Normal { get; set; } = new Vector3D(0, 0, -1);

  [GeApiInputGeometry("Tangent")]
  public Vector3D Tangent { get; set; } = new Vector3D(1, 0, 0);

  [LinearValue]
  [GeApiInputGeometry("Length")]
  public double Length { get; set; } = 0.020;

  [LinearValue]
  [GeApiInputGeometry("Width")]
  public double Width { get; set; } = 0.010;

  [LinearValue]
  [GeApiInputGeometry("Location")]
  [GeOptimizationPoint]
  public Vector3D Location { get; set; } = new Vector3D(new AzElRange(0, 0, 2));

  [LinearValue]
  [GeApiMeasurementSetting("PointSpacing")]
  public double PointSpacing { get; set; } = 0.0001;

  [GeApiMeasurementSetting("LinesPerWidth")]
  public int ScanLinesPerWidth { get; set; } = 5;

  [GeApiMeasurementSetting("ScanQualityThreshold")]
  public double ScanQualityThreshold { get; set; } = 50.0;

  [GeApiMeasurementSetting("Stacking")]
  [GeApiDeprecated]
  public int Stacking { get; set; } = 4;

  [GeApiMeasurementSetting("IDCMethod")]
  [GeApiDeprecated]
  public EnhancedMeasurementMode IDCMethod { get; set; } = EnhancedMeasurementMode.Optimized;

  /// <summary>
  /// The delegate that does the actual scanning and extraction; this class only supplies its path
  /// array and identity.
  /// </summary>
  private readonly ScanPathTarget _scanPathTarget = new ScanPathTarget();

}
