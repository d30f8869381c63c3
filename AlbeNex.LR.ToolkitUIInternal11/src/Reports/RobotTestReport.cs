/*
 * Builds a PDF report from one or more Automeasure plan files taken at different instrument
 * orientations. GenerateReport runs each file through AnalyzeFile. AnalyzeFile loads the plan,
 * derives a tilt angle from the IMU accelerations, and turns the first 13 tooling-ball
 * measurements into 12 consecutive segment lengths. It then compares every run of those segments
 * with the summed certified distances. The per-file FileAnalysis results are checked for a shared
 * system name and shared ball names, sorted by angle, and rendered as a summary table plus two
 * scatter plots each. Both plots take their points from GetComparisonPoints, so the two always
 * show the same measurement pairs.
 */
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Models;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;
using ScottPlot.Plottables;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ImageFormat = ScottPlot.ImageFormat;
using Proto = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using Unit = MigraDocCore.DocumentObjectModel.Unit;

namespace AlbeNex.LR.ToolkitUIInternal11.Reports;

internal partial class RobotTestReport(
  string[] amFileNames,
  double[] certifiedDistancesMeters,
  string certifiedDistancesImportInfo) : BaseReport
{
  /// <summary>
  /// Per-file results built by AnalyzeFile and read by the report sections; the nullable fields
  /// stay null when the plan has no data for them.
  /// </summary>
  private class FileAnalysis
  {
    public required string FileName;
    /// <summary>
    /// Indexed [start segment, end segment]. Only cells with end &gt;= start are filled. Each holds
    /// the deviation in meters for the span from ball start to ball end + 1, or null when any
    /// segment in that span is missing.
    /// </summary>
    public required double?[,] Deviations;
    /// <summary>
    /// Measured range of each of the NumBalls balls, null where the ball had no successful
    /// measurement; GetAvgRangeMeters averages two of these.
    /// </summary>
    public required double?[] BallRanges;
    public required string[] BallNames;
    /// <summary>
    /// Mean angle in degrees between the IMU acceleration vector and straight down; null when the
    /// plan has fewer than two IMU entries.
    /// </summary>
    public double? AngleDeg;
    public required string SystemName;
    public DateTime? CollectionStart;
    public DateTime? CollectionEnd;
    public double? MinAirTempC;
    public double? MaxAirTempC;
    public double? MinHeadTempC;
    public double? MaxHeadTempC;
    public double? MinLrmTempC;
    public double? MaxLrmTempC;
    public double? MinFiberTempC;
    public double? MaxFiberTempC;
    public double? MinTecBaseTempC;
    public double? MaxTecBaseTempC;
    public double? MinIoaBottomTempC;
    public double? MaxIoaBottomTempC;

  }

  /// <summary>
  /// The first 13 tooling-ball targets form a chain, and adjacent pairs give NumSegments = 12
  /// segments.
  /// </summary>
  private const           int    NumBalls                        = 13;
  private const           int    NumSegments                     = NumBalls - 1;
  /// <summary>
  /// Largest allowed spread (max minus min) of the per-entry IMU angles, in degrees, before a file
  /// is rejected as unstable.
  /// </summary>
  private const           double MaxImuVarianceDeg               = 2;
  private const           double MetersToMicrons                 = 1e6;
  private const           double MetersToMillimeters             = 1000;

  // Per-request: drop the embedded source/pairwise data tables for a leaner report.
  private const           bool   IncludeDataTables               = false;
  /// <summary>
  /// Plot image size in pixels; every font and marker size is converted from page points relative
  /// to ImgWidth.
  /// </summary>
  private const           int    ImgWidth                        = 1600;
  private const           int    ImgHeight                       = 600;
  private const           double TitlePagePoints                 = 14;   // readable at typical page-body magnification
  private const           double AxisTitlePagePoints             = 10;   // X-axis label: bumped for legibility
  private const           double YAxisTitlePagePoints            = 9;    // Y-axis label: kept slightly smaller so it fits the vertical span
  private const           double TickLabelPagePoints             = 9;
  private const           double LegendPagePoints                = 10;
  private const           double MarkerDiameterPagePoints        = 6;

  /// <summary>
  /// Holds the constructor's amFileNames; GenerateReport analyzes each entry in this order.
  /// </summary>
  private readonly        string[] vc = amFileNames;
  /// <summary>
  /// Holds certifiedDistancesMeters. GetDeviations reads entries 0 through NumSegments − 1, and
  /// entry i is paired with measured segment i.
  /// </summary>
  private readonly        double[] vd = certifiedDistancesMeters;
  /// <summary>
  /// Holds certifiedDistancesImportInfo, printed after "Source:" below the nominal-distances table.
  /// </summary>
  private readonly        string ve = certifiedDistancesImportInfo;

  /// <summary>
  /// Every file is analyzed before any section is added, and the first file that fails returns its
  /// error, so no PDF is written. Any exception, including ones thrown during analysis or output,
  /// is logged and its message returned with Success false.
  /// </summary>
  public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
  {
    try
    {
      SetTitle("Robot Test Report");

      var analyses = new List<FileAnalysis>();
      foreach (var fileName in vc)
      {
        var (analysis, error) = AnalyzeFile(fileName);
        if (error != null)
          return (false, error);
        analyses.Add(analysis!);
      }

      var (systemName, systemError) = GetCommonSystemName(analyses);
      if (systemError is { })
        return (false, systemError);

      var (ballNames, ballNamesError) = GetCommonBallNames(analyses);
      if (ballNamesError is { })
        return (false, ballNamesError);

      // OrderBy is stable, so files with equal angles keep their input order. Files without an
      // angle map to double.MaxValue and come last.
      var sortedAnalyses = analyses.OrderBy(a => a.AngleDeg ?? double.MaxValue).ToList();

      AddHeaderInfo(systemName, sortedAnalyses.Count);

      AddText("Note: deviation values (measured − nominal) in the tables below are expressed in microns (µm). " +
              "Each orientation's plots show the MPE (Maximum Permissible Error) upper and lower limits for this device.", false, 8);
      AddSpace(Unit.FromInch(.1));

      // Orientation numbers in the headings follow this sorted order starting at 1, not the order
      // of the input file names.
      for (int iOrientation = 0; iOrientation < sortedAnalyses.Count; iOrientation++)
      {
        var analysis = sortedAnalyses[iOrientation];
        AddHeading2($"Orientation {iOrientation + 1}: {GetOrientationDisplayLabel(analysis.AngleDeg)}");
        AddFileMiniHeader(analysis);
        AddErrorVsRangePlot(analysis);
        AddPercentMpePlot(analysis);
      }

      AddHeading2("Koba Nominal Distances");
      AddCertifiedDistancesTable(ballNames);
      AddText($"Source: {ve}", false, 8);
      AddSpace(Unit.FromInch(.1));

      AddSoftwareVersionInfo();
      AddDisclaimerText(null);
      
      // Writing happens only after every section has been added; an exception here is reported
      // through the catch below.
      WriteToFile(pdfFilename);
      return (true, string.Empty);
    }
    catch (Exception ex)
    {
      ExceptionHelper.Log(ex);
      return (false, ex.Message);
    }
  }

  // All the am files are expected to be from the same system. If they're not, this will return
  // an error.
  private static (string systemName, string? error) GetCommonSystemName(List<FileAnalysis> analyses)
  {
    // Skip whitespace names so a receiver with no name on one file doesn't read as a conflict.
    var names = analyses
      .Select(a => a.SystemName)
      .Where(s => !string.IsNullOrWhiteSpace(s))
      .Distinct()
      .ToList();

    // Distinct uses ordinal string equality, so names that differ only in case count as two
    // systems. Example: names "A", "", "A" reduce to one name and pass.
    if (names.Count > 1)
    {
      return (
        string.Empty,
        "The Automeasure files were collected from different systems (" +
        string.Join(", ", names) +
        "). All files must be from the same system.");
    }

    // When every file has a blank name the list is empty and the report shows "Unknown".
    return (names.FirstOrDefault() ?? "Unknown", null);
  }

  // Every file must identify a given ball by the same name. The per-orientation tables are
  // expected to identify balls by the same name. Conflicting names are reported as errors.
  // Balls unnamed in every file fall back to "Ball N".
  private static (string[] ballNames, string? error) GetCommonBallNames(List<FileAnalysis> analyses)
  {
    var names = new string[NumBalls];
    for (int iBall = 0; iBall < NumBalls; iBall++)
    {
      // Indexes line up across files because GetBallNames returns NumBalls entries taken in target
      // order.
      var distinct = analyses
        .Select(a => a.BallNames[iBall])
        .Where(n => !string.IsNullOrWhiteSpace(n))
        .Distinct()
        .ToList();

      if (distinct.Count > 1)
      {
        return (
          Array.Empty<string>(),
          $"Ball {iBall} has conflicting names across the Automeasure files " +
          $"({string.Join(", ", distinct)}). All files must identify each ball the same way.");
      }

      // Example: ball 3 named "A" in one file and blank in another yields "A"; blank everywhere
      // yields "Ball 3". The number is the zero-based index.
      names[iBall] = distinct.FirstOrDefault() ?? $"Ball {iBall}";
    }

    return (names, null);
  }

  private void AddHeaderInfo(string systemName, int numOrientations)
  {
    // The clock is read once so the date and time parts come from the same instant.
    var now = DateTime.Now;

    var grid = AddTable(
      new double[] { 2.0, 3.0 },
      null,
      new[,]
      {
        { "System:", systemName },
        { "Number of Orientations:", $"{numOrientations}" },
        { "Analysis Performed On:", $"{now.ToLongDateString()} {now.ToLongTimeString()}" }
      },
      true);

    // KeepTogether stops this small table from splitting across a page break.
    if (grid != null)
      grid.Format.KeepTogether = true;

    AddSpace(Unit.FromInch(.125));
  }

  /// <summary>
  /// Files ending in .am, in any case, go to the AutoMeasurePlan constructor. Every other extension
  /// is read through FileIO.Load and must report the type "AutoMeasurePlan". Failures throw, and
  /// AnalyzeFile turns them into an error message that names the file.
  /// </summary>
  private static AutoMeasurePlan LoadPlan(string fileName)
  {
    // Whether it's an .am zip file or a .ami json file, accept both
    if (Path.GetExtension(fileName).Equals(".am", StringComparison.OrdinalIgnoreCase))
    {
      return new AutoMeasurePlan(fileName);
    }
    else
    {
      JToken token;
      (string type, token) = FileIO.Load(fileName);

      if (type != "AutoMeasurePlan" || token is null)
        throw new Exception("'" + fileName + "' is not a valid Automeasure Plan file.");

      return AutoMeasurePlan.FromJson(token) ?? throw new Exception(
        "'" + fileName + "' could not be parsed as an Automeasure Plan file.");
    }
  }

  /// <summary>
  /// Only the first NumBalls tooling-ball targets, in plan order, are used, and any extras are
  /// ignored. Each slot holds that target's last successful measured location, or null if it has
  /// none.
  /// </summary>
  private static Geom11.AzElRangeQuality?[] GetBallMeasurements(AutoMeasurePlan plan)
  {
    var ballMeasurements = plan.Plan.Targets
      .Where(t => t.DetailCase == Proto.Target.DetailOneofCase.Tb)
      .ToList();

    // AnalyzeFile does not catch this exception, so it reaches GenerateReport's catch and its
    // message becomes the report error.
    if (ballMeasurements.Count < NumBalls)
    {
      throw new Exception($"Expected at least {NumBalls} tooling ball targets, but found {ballMeasurements.Count}.");
    }

    var measurements = new Geom11.AzElRangeQuality?[NumBalls];

    for (int i = 0; i < NumBalls; i++)
      measurements[i] = ballMeasurements[i].Tb.LastSuccessfulMeasuredLocation();

    return measurements;
  }

  /// <summary>
  /// Targets are selected the same way as in GetBallMeasurements, so name i belongs to measurement
  /// i. Null names become empty and whitespace is trimmed, which lets the blank-name checks treat
  /// them as unnamed.
  /// </summary>
  private static string[] GetBallNames(AutoMeasurePlan plan)
  {
    var ballTargets = plan.Plan.Targets
      .Where(t => t.DetailCase == Proto.Target.DetailOneofCase.Tb)
      .ToList();

    if (ballTargets.Count < NumBalls)
    {
      throw new Exception($"Expected at least {NumBalls} tooling ball targets, but found {ballTargets.Count}.");
    }

    var names = new string[NumBalls];
    for (int i = 0; i < NumBalls; i++)
      names[i] = (ballTargets[i].Name ?? string.Empty).Trim();

    return names;
  }

  /// <summary>
  /// Converts each measurement through AzElRange into a Vector3D and keeps null for balls without a
  /// successful measurement, so the indexes stay aligned.
  /// </summary>
  private static Vector3D?[] GetBallPositions(Geom11.AzElRangeQuality?[] ballMeasurements) =>
    ballMeasurements.Select(m => m.HasValue ? new Vector3D((AzElRange)m.Value) : (Vector3D?)null).ToArray();

  /// <summary>
  /// Keeps only the range value of each ball; a missing measurement stays null.
  /// </summary>
  private static double?[] GetBallRanges(Geom11.AzElRangeQuality?[] ballMeasurements) =>
    ballMeasurements.Select(m => (m?.Range)).ToArray();

  /// <summary>
  /// Segment i joins ball i and ball i + 1, so 13 balls give 12 straight-line distances. A segment
  /// is null when either end ball is missing, so one missing ball voids both segments that touch
  /// it.
  /// </summary>
  private static double?[] GetSegmentDistances(Vector3D?[] ballPositions)
  {
    var segmentDistances = new double?[NumSegments];
    for (int i = 0; i < NumSegments; i++)
    {
      var start = ballPositions[i];
      var end = ballPositions[i + 1];
      segmentDistances[i] = start.HasValue && end.HasValue
        ? Vector3D.Distance(start.Value, end.Value)
        : null;
    }
    return segmentDistances;
  }

  /// <summary>
  /// Requires vd to hold at least NumSegments entries; a shorter array throws
  /// IndexOutOfRangeException, which is reported through GenerateReport's catch.
  /// </summary>
  private double?[,] GetDeviations(double?[] measuredSegments)
  {
    // Deviations holds, for each span from ball start to ball end + 1, the summed measured
    // segment lengths minus the summed certified distances.
    var deviations = new double?[NumSegments, NumSegments];

    for (int start = 0; start < NumSegments; start++)
    {
      // The measured sum starts at zero and turns null for good at the first missing segment, so
      // every longer span from the same start is null too. The certified sum keeps growing
      // regardless.
      double? currentMeasuredDistance = 0;
      double currentCertifiedDistance = 0;

      for (int insideEnd = start; insideEnd < NumSegments; insideEnd++)
      {
        currentMeasuredDistance = currentMeasuredDistance != null && measuredSegments[insideEnd] != null
          ? currentMeasuredDistance + measuredSegments[insideEnd]
          : null;
        currentCertifiedDistance = currentCertifiedDistance + vd[insideEnd];

        // Example: measured segments 1.0001 and 0.9998 with certified distances 1 and 1 give
        // deviations[0,0] = 0.0001 and deviations[0,1] = 1.9999 − 2 = −0.0001 meters.
        deviations[start, insideEnd] = currentMeasuredDistance is not null
          ? currentMeasuredDistance - currentCertifiedDistance
          : null;
      }
    }

    return deviations;
  }

  private static (double? angleDeg, string? error) GetImuAngle(AutoMeasurePlan plan, string fileName)
  {
    var imuLogEntries = plan.Plan.ImuLogEntries;

    // With fewer than two IMU entries there is no angle and no error, so the file is kept and
    // sorted after the files that have an angle.
    if (imuLogEntries.Count < 2)
      return (null, null);

    var downDirection = new Geom11.Vector3D(0, 0, -1);

    // Each entry's acceleration vector is measured against (0, 0, −1) and converted from radians
    // to degrees; 0° means the vector points straight down.
    var angles = imuLogEntries
      .Select(e => new Vector3D(e.LinearAccelerationXMps2, e.LinearAccelerationYMps2, e.LinearAccelerationZMps2).AngleTo(downDirection) *
                   180.0 / Math.PI)
      .ToList();

    // The spread is max minus min. Example: angles 89.2 and 91.5 give 2.3 degrees, which is above
    // MaxImuVarianceDeg, so the file is rejected.
    var variance = angles.Max() - angles.Min();
    if (variance > MaxImuVarianceDeg)
    {
      return (null,
        $"Automeasure file {Path.GetFileName(fileName)} did not have a stable LR position. " +
        $"It varied by {variance:F1} degrees during measurement.");
    }

    // The reported angle is the plain mean of all entry angles.
    return (angles.Average(), null);
  }

  // Summarize collection start/end time and environmental ranges from the tooling-ball results.
  // Times come from the plan-level events when available and otherwise from the per-ball results.
  private static (DateTime? collectionStart, DateTime? collectionEnd,
                  double? minAirTempC, double? maxAirTempC,
                  double? minHeadTempC, double? maxHeadTempC,
                  double? minLrmTempC, double? maxLrmTempC,
                  double? minFiberTempC, double? maxFiberTempC,
                  double? minTecBaseTempC, double? maxTecBaseTempC,
                  double? minIoaBottomTempC, double? maxIoaBottomTempC)
    GetEnvSummary(AutoMeasurePlan plan)
  {
    // Prefer the plan-level collection start/end events.
    var startEvent = plan.Plan.ImuLogEntries.FirstOrDefault(e => e.EventType == Proto.ImuLogEventType.Start);
    // Taking the first Start event and the last Stop event makes repeated start/stop pairs span
    // the whole log.
    var endEvent = plan.Plan.ImuLogEntries.LastOrDefault(e => e.EventType == Proto.ImuLogEventType.Stop);

    // Per-ball environment readings and collection times for the fallback.
    var toolingBallResults = plan.Plan.Targets
      .Where(t => t.DetailCase == Proto.Target.DetailOneofCase.Tb)
      .SelectMany(t => t.Tb.Results)
      .ToList();

    var collectionStart = startEvent?.Time.ToDateTime();
    var collectionEnd = endEvent?.Time.ToDateTime();

    // Only a missing bound is filled, because ??= keeps an event time that was found. Start may
    // therefore come from an event while end comes from the ball results.
    if (collectionStart is null || collectionEnd is null)
    {
      var ballTimes = toolingBallResults
        .Select(r => r.Time?.ToDateTime())
        .Where(t => t.HasValue)
        .Select(t => t!.Value)
        .ToList();

      // With no event and no timestamped result a bound stays null, and the file header shows
      // "Unknown".
      collectionStart ??= ballTimes.Count > 0 ? ballTimes.Min() : null;
      collectionEnd ??= ballTimes.Count > 0 ? ballTimes.Max() : null;
    }

    // Pull the environment readings off each ball reading. They're spread across several
    // sensors, and the min/max for each is gathered separately below.
    var envs = toolingBallResults
      .Select(r => r.Env)
      .Where(e => e is not null)
      .ToList();

    // Every result of every tooling-ball target that carries an Env contributes, not only the
    // first NumBalls targets or their last successful measurement. An empty list gives null for
    // every bound.
    double? minAirTempC = envs.Count > 0 ? envs.Min(e => (double?)e.AirTemp) : null;
    double? maxAirTempC = envs.Count > 0 ? envs.Max(e => (double?)e.AirTemp) : null;
    double? minHeadTempC = envs.Count > 0 ? envs.Min(e => (double?)e.HeadTemp) : null;
    double? maxHeadTempC = envs.Count > 0 ? envs.Max(e => (double?)e.HeadTemp) : null;
    double? minLrmTempC  = envs.Count > 0 ? envs.Min(e => (double?)e.LrmModuleTemp) : null;
    double? maxLrmTempC  = envs.Count > 0 ? envs.Max(e => (double?)e.LrmModuleTemp) : null;
    double? minFiberTempC = envs.Count > 0 ? envs.Min(e => (double?)e.FiberTemp) : null;
    double? maxFiberTempC = envs.Count > 0 ? envs.Max(e => (double?)e.FiberTemp) : null;

    double? minTecBaseTempC = envs.Count > 0 ? envs.Min(e => (double?)e.LrmTecBaseTemp) : null;
    double? maxTecBaseTempC = envs.Count > 0 ? envs.Max(e => (double?)e.LrmTecBaseTemp) : null;
    
    double? minIoaBottomTempC = envs.Count > 0 ? envs.Min(e => (double?)e.IoaBottomTemp) : null;
    double? maxIoaBottomTempC = envs.Count > 0 ? envs.Max(e => (double?)e.IoaBottomTemp) : null;

    return (
      collectionStart, collectionEnd,
      minAirTempC, maxAirTempC,
      minHeadTempC, maxHeadTempC,
      minLrmTempC, maxLrmTempC,
      minFiberTempC, maxFiberTempC,
      minTecBaseTempC, maxTecBaseTempC,
      minIoaBottomTempC, maxIoaBottomTempC);
  }

  /// <summary>
  /// Steps run in a fixed chain: load, angle check, ball measurements, positions, segments,
  /// deviations, then the environment summary. Only a load failure or an unstable angle returns an
  /// error here; later exceptions propagate to GenerateReport.
  /// </summary>
  private (FileAnalysis? analysis, string? error) AnalyzeFile(string fileName)
  {
    AutoMeasurePlan plan;
    try
    {
      plan = LoadPlan(fileName);
    }
    catch (Exception ex)
    {
      return (null, $"Unable to load Automeasure file '{fileName}': {ex.Message}");
    }

    var (angleDeg, angleError) = GetImuAngle(plan, fileName);
    if (angleError is not null)
    {
      return (null, angleError);
    }

    var ballMeasurements = GetBallMeasurements(plan);
    var ballPositions = GetBallPositions(ballMeasurements);
    var ballRanges = GetBallRanges(ballMeasurements);
    var ballNames = GetBallNames(plan);
    var measuredSegments = GetSegmentDistances(ballPositions);
    // GetDeviations reads the instance field vd, which is why this method is not static.
    var deviations = GetDeviations(measuredSegments);
    var (collectionStart, collectionEnd,
         minAirTempC, maxAirTempC, minHeadTempC, maxHeadTempC,
         minLrmTempC, maxLrmTempC, minFiberTempC, maxFiberTempC,
         minTecBaseTempC, maxTecBaseTempC, minIoaBottomTempC, maxIoaBottomTempC) = GetEnvSummary(plan);

    return (new FileAnalysis
    {
      FileName = fileName,
      Deviations = deviations,
      BallRanges = ballRanges,
      BallNames = ballNames,
      AngleDeg = angleDeg,
      SystemName = plan.Plan.SystemName ?? string.Empty,
      CollectionStart = collectionStart,
      CollectionEnd = collectionEnd,
      MinAirTempC = minAirTempC,
      MaxAirTempC = maxAirTempC,
      MinHeadTempC = minHeadTempC,
      MaxHeadTempC = maxHeadTempC,
      MinLrmTempC = minLrmTempC,
      MaxLrmTempC = maxLrmTempC,
      MinFiberTempC = minFiberTempC,
      MaxFiberTempC = maxFiberTempC,
      MinTecBaseTempC = minTecBaseTempC,
      MaxTecBaseTempC = maxTecBaseTempC,
      MinIoaBottomTempC = minIoaBottomTempC,
      MaxIoaBottomTempC = maxIoaBottomTempC
    }, null);
  }

  private static string GetOrientationDescriptor(double? angleDeg)
  {
    if (angleDeg is not { } angle)
    {
      return string.Empty;
    }

    // The ranges leave gaps: angles from 5 up to 85 and above 95 up to 175 get no word. Example:
    // 3.0 gives "Vertical", 90.0 gives "Horizontal", 120.0 gives an empty string.
    var text = angle switch
    {
      < 5         => "Vertical",
      >= 85 and <= 95 => "Horizontal",
      > 175       => "Inverted",
      _           => string.Empty
    };

    return text;
  }

  private static string GetOrientationDisplayLabel(double? angleDeg)
  {
    if (angleDeg is not double angle)
    {
      return "Unknown";
    }

    // The word is chosen from the unrounded angle, so 4.97 prints as "Vertical (5.0°)" even though
    // 5.0 itself gets no word.
    var description = GetOrientationDescriptor(angle);
    if (!string.IsNullOrEmpty(description))
    {
      return $"{description} ({angle:F1}°)";
    }

    return $"{angle:F1}°";
  }

  /// <summary>Short orientation label for plot legends and titles, e.g. "Vertical", "Horizontal",
  /// "Inverted". Falls back to a numeric angle or "Unknown".</summary>
  private static string GetOrientationShortLabel(double? angleDeg)
  {
    if (angleDeg is not double angle)
    {
      return "Unknown";
    }

    // Unlike GetOrientationDisplayLabel, the angle is dropped whenever a word applies, which keeps
    // plot titles and legend entries short.
    var description = GetOrientationDescriptor(angle);
    if (!string.IsNullOrEmpty(description))
    {
      return description;
    }

    return $"{angle:F1}°";
  }

  /// <summary>Formats a min/max temperature (stored in °C) as "min / max unit" in the user's display
  /// units. Returns "N/A" if either bound is missing.</summary>
  private static string FormatTempRangeC(double? minC, double? maxC)
  {
    if (minC is null || maxC is null)
    {
      return "N/A";
    }

    // Both bounds are converted to the user's units before being rounded to one decimal.
    var abbrev = UnitsHelper.TemperatureAbbrev;
    var min = UnitsHelper.TemperatureToUser(minC.Value);
    var max = UnitsHelper.TemperatureToUser(maxC.Value);
    return $"{min:F1} / {max:F1} {abbrev}";
  }

  private void AddFileMiniHeader(FileAnalysis analysis)
  {
    // Only the file name is shown, without its folder.
    var fileName = Path.GetFileName(analysis.FileName);

    // Max absolute percent-of-MPE across all measurement pairs, shown alongside the per-file summary.
    var maxPercentMpe = GetMaxAbsPercentMpe(analysis);

    // Times are converted with ToLocalTime and printed in the current culture's short "g" pattern;
    // missing times print "Unknown". Maximum MPE keeps its sign, so −120.0% means the largest
    // relative deviation was negative.
    var grid = AddTable(
      new double[] { 2.2, 3.0 },
      null,
      new[,]
      {
        { "File:", fileName },
        { "Collection Start:", analysis.CollectionStart?.ToLocalTime().ToString("g") ?? "Unknown"},
        { "Collection End:", analysis.CollectionEnd?.ToLocalTime().ToString("g") ?? "Unknown" },
        { "Ambient Temp (Min / Max):", FormatTempRangeC(analysis.MinAirTempC,    analysis.MaxAirTempC    ) },
        { "Head Temp (Min / Max):",    FormatTempRangeC(analysis.MinHeadTempC,   analysis.MaxHeadTempC   ) },
        { "LRM Temp (Min / Max):",     FormatTempRangeC(analysis.MinLrmTempC,    analysis.MaxLrmTempC    ) },
        { "Fiber Temp (Min / Max):",   FormatTempRangeC(analysis.MinFiberTempC,  analysis.MaxFiberTempC  ) },
        { "TEC Base Temp (Min / Max):",FormatTempRangeC(analysis.MinTecBaseTempC,analysis.MaxTecBaseTempC) },
        { "IOA Bottom Temp (Min / Max):",FormatTempRangeC(analysis.MinIoaBottomTempC,analysis.MaxIoaBottomTempC) },
        { "Maximum MPE:", maxPercentMpe is { } mp ? $"{mp:F1}%" : "N/A" }
      },
      true);

    // KeepTogether keeps the per-orientation summary on one page.
    if (grid != null)
      grid.Format.KeepTogether = true;

    AddSpace(Unit.FromInch(.1));
  }

  private void AddDeviationTable(FileAnalysis analysis)
  {
    var headers = new string[NumBalls];
    headers[0] = "Start \\ End";
    for (int i = 0; i < NumSegments; i++)
      headers[i + 1] = $"{i + 1}";

    var content = new string[NumSegments, NumBalls];

    var fillColors = new Dictionary<Tuple<int, int>, MigraDocCore.DocumentObjectModel.Color>();

    for (int iStart = 0; iStart < NumSegments; iStart++)
    {
      content[iStart, 0] = $"{iStart}";
      for (int iEnd = 0; iEnd < NumSegments; iEnd++)
      {
        if (iEnd < iStart)
        {
          // Within an individual measurement, cannot measure across gaps
          content[iStart, iEnd + 1] = string.Empty;
        }
        else if (analysis.Deviations[iStart, iEnd] is { } dev)
        {
          // The data is available
          content[iStart, iEnd + 1] = $"{dev * MetersToMicrons:F1}";
        }
        else
        {
          content[iStart, iEnd + 1] = "N/A";
          fillColors[Tuple.Create(iStart, iEnd + 1)] = CellColorWarn;
        }
      }
    }

    var columnWidths = new double[NumBalls];
    columnWidths[0] = .55;
    for (int i = 1; i <= NumSegments; i++)
      columnWidths[i] = .455;

    var deviationTable = AddTable(columnWidths, headers, content, true, fillColors);
    if (deviationTable != null)
      deviationTable.Format.KeepTogether = true;
    AddSpace(Unit.FromInch(.125));
  }

  private static double GetMpeMicrons(double avgRangeMeters)
  {
    // All MPE values in the header and both plots come through this call, which takes a range in
    // meters.
    return Geom11.Mpe.MicronsAtRange(avgRangeMeters);
  }

  /// <summary>Returns the pair-average measurement range (meters) for the comparison at
  /// <paramref name="start"/> → <paramref name="end"/>; both endpoints must be valid.</summary>
  private static double? GetAvgRangeMeters(FileAnalysis analysis, int start, int end)
  {
    // Segment index end finishes at ball end + 1, hence the offset. Example: start 2, end 4
    // compares balls 2 and 5, and ranges 3.0 and 4.0 give 3.5 m.
    var start0 = analysis.BallRanges[start];
    var end0   = analysis.BallRanges[end + 1];
    return start0 is not null && end0 is not null ? (start0.Value + end0.Value) / 2.0 : null;
  }

  /// <summary>Shared comparison-point extraction: every valid (end, start) pair with both a
  /// deviation and a measured range becomes one (avg range in meters, deviation in microns)
  /// pair. One map feeds both the µm plot and the %-MPE plot so the two can never go out of
  /// sync.</summary>
  private static (double[] ranges, double[] devicesMicrons) GetComparisonPoints(FileAnalysis analysis)
  {
    var avgMeters = new List<double>();
    var devicesMicrons = new List<double>();

    // Anchor (Start) from outer to inner
    for (int startIndex = 0; startIndex < NumSegments; startIndex++)
    {
      // Endpoint (End) from inner to outer
      for (int endIndex = startIndex; endIndex < NumSegments; endIndex++)
      {
        // Pairs with end < start are never visited, and pairs missing a deviation or either range
        // are skipped, so the two returned arrays stay equal in length and index-aligned.
        if (analysis.Deviations[startIndex, endIndex] is not { } dev)
          continue;

        var avgRangeM = GetAvgRangeMeters(analysis, startIndex, endIndex);
        if (avgRangeM is null)
          continue;

        avgMeters.Add(avgRangeM.Value);
        devicesMicrons.Add(dev * MetersToMicrons);
      }
    }

    return (avgMeters.ToArray(), devicesMicrons.ToArray());
  }

  // Percent of MPE = 100 * deviation / MPE. Returns the value with the largest magnitude.
  private static double? GetMaxAbsPercentMpe(FileAnalysis analysis)
  {
    var (ranges, devicesMicrons) = GetComparisonPoints(analysis);
    if (ranges.Length == 0)
      return null;

    double? max = null;
    for (int i = 0; i < ranges.Length; i++)
    {
      var mpe = 100.0 * devicesMicrons[i] / GetMpeMicrons(ranges[i]);
      // Magnitudes are compared but the sign is kept. Example: −120 and 80 percent give −120. On a
      // tie the earlier point stays.
      if (max is null || Math.Abs(mpe) > Math.Abs(max.Value))
        max = mpe;
    }
    return max;
  }

  /// <summary>Small left/right pad (5% of x-range) around the plotted measurements, with a
  /// fallback pad when all ranges are equal and a floor preventing a negative lower bound.</summary>
  private static (double min, double max) GetPlotXRange(double[] avgRangeMeters)
  {
    // Min and Max throw on an empty array, so both plot methods call this only when there is at
    // least one point.
    var min = avgRangeMeters.Min();
    var max = avgRangeMeters.Max();
    var pad = (max - min) * .05;
    // Example: ranges from 2 to 6 give a pad of 0.2 and bounds 1.8 to 6.2. All ranges at 3 give a
    // pad of 0.3, and all ranges at 0.2 give the 0.05 minimum pad.
    if (pad <= 0)
      pad = Math.Max(min * .1, .05);
    // The lower bound is floored at zero, so a small range never produces a negative x value.
    return (Math.Max(0, min - pad), max + pad);
  }

  private void AddErrorVsRangePlot(FileAnalysis analysis)
  {
    var (ranges, devicesMicrons) = GetComparisonPoints(analysis);

    var plot = new Plot();
    plot.XLabel("Avg. Range (m)");
    plot.YLabel($"Error, µm");
    plot.Title($"Error vs. Avg. Range — {GetOrientationShortLabel(analysis.AngleDeg)}");

    // With no comparison points the plot keeps its labels and title but has no points or limit
    // lines.
    if (ranges.Length != 0)
    {
      var scatter = plot.Add.ScatterPoints(ranges, devicesMicrons);
      scatter.LegendText  = GetOrientationShortLabel(analysis.AngleDeg);
      scatter.MarkerSize  = (float)PagePointsToImagePixels(ImgWidth, MarkerDiameterPagePoints);

      // MPE limits: two dashed lines sharing one legend entry.
      var (minX, maxX) = GetPlotXRange(ranges);
      // MPE is evaluated only at the two ends of the x range, and the dashed line joins those two
      // values.
      var posLine = plot.Add.Line(minX, GetMpeMicrons(minX), maxX, GetMpeMicrons(maxX));
      posLine.Color = Color.FromColor(System.Drawing.Color.Red);
      posLine.LinePattern = LinePattern.Dashed;
      posLine.LegendText = "MPE";

      // The lower line gets no LegendText, so the legend shows a single MPE entry.
      var negLine = plot.Add.Line(minX, -GetMpeMicrons(minX), maxX, -GetMpeMicrons(maxX));
      negLine.Color = Color.FromColor(System.Drawing.Color.Red);
      negLine.LinePattern = LinePattern.Dashed;
    }

    // AutoScale runs after every plottable is added, so both the points and the limit lines fall
    // inside the axes.
    plot.Axes.AutoScale();
    plot.ShowLegend();
    ApplyPlotStyle(plot);

    // The PNG is rendered at ImgWidth × ImgHeight, and AddImage receives the same size.
    var bytes = plot.GetImageBytes(ImgWidth, ImgHeight, ImageFormat.Png);
    AddImage(ImgWidth, ImgHeight, bytes);
  }

  private void AddPercentMpePlot(FileAnalysis analysis)
  {
    var (ranges, devicesMicrons) = GetComparisonPoints(analysis);

    var plot = new Plot();
    plot.XLabel($"Avg. Range (m)");
    plot.YLabel($"% MPE");
    plot.Title($"% MPE vs. Avg. Range — {GetOrientationShortLabel(analysis.AngleDeg)}");

    if (ranges.Length != 0)
    {
      // Percent of MPE = 100 * deviation / MPE. Compare against a ±100% MPE limit.
      var devicesPercentMpe = new double[ranges.Length];
      for (int i = 0; i < ranges.Length; i++)
      {
        // Example: a 30 µm deviation where MPE is 60 µm gives 50%. The limits sit at a fixed ±100
        // because each point is already scaled by its own MPE.
        devicesPercentMpe[i] = 100.0 * devicesMicrons[i] / GetMpeMicrons(ranges[i]);
      }

      var scatter = plot.Add.ScatterPoints(ranges, devicesPercentMpe);
      scatter.LegendText  = GetOrientationShortLabel(analysis.AngleDeg);
      scatter.MarkerSize  = (float)PagePointsToImagePixels(ImgWidth, MarkerDiameterPagePoints);

      // MPE limits: two dashed lines sharing one legend entry.
      var (minX, maxX) = GetPlotXRange(ranges);
      var plusMpe = plot.Add.Line(minX, 100, maxX, 100);
      plusMpe.Color = Color.FromColor(System.Drawing.Color.Red);
      plusMpe.LinePattern = LinePattern.Dashed;
      plusMpe.LegendText = "MPE";

      var minusMpe = plot.Add.Line(minX, -100, maxX, -100);
      minusMpe.Color = Color.FromColor(System.Drawing.Color.Red);
      minusMpe.LinePattern = LinePattern.Dashed;
    }

    plot.Axes.AutoScale();
    plot.ShowLegend();
    ApplyPlotStyle(plot);

    var bytes = plot.GetImageBytes(ImgWidth, ImgHeight, ImageFormat.Png);
    AddImage(ImgWidth, ImgHeight, bytes);
  }

  /// <summary>
  /// Scale title, axis, tick and legend font sizes from page points to image pixels so they stay
  /// legible once the plot image is scaled down to fit the PDF page.
  /// </summary>
  private void ApplyPlotStyle(Plot plot)
  {
    // The bottom (X) axis label uses AxisTitlePagePoints; the left (Y) axis label is held at
    // YAxisTitlePagePoints so it fits its narrow vertical span.
    plot.Axes.Title.Label.FontSize       = (float)PagePointsToImagePixels(ImgWidth, TitlePagePoints);
    plot.Axes.Bottom.Label.FontSize      = (float)PagePointsToImagePixels(ImgWidth, AxisTitlePagePoints);
    plot.Axes.Left.Label.FontSize        = (float)PagePointsToImagePixels(ImgWidth, YAxisTitlePagePoints);
    plot.Axes.Bottom.TickLabelStyle.FontSize = (float)PagePointsToImagePixels(ImgWidth, TickLabelPagePoints);
    plot.Axes.Left.TickLabelStyle.FontSize   = (float)PagePointsToImagePixels(ImgWidth, TickLabelPagePoints);
    // Both plot methods call this before GetImageBytes, so these sizes reach the rendered image;
    // the legend size is set after ShowLegend has enabled it.
    plot.Legend.FontSize                     = (float)PagePointsToImagePixels(ImgWidth, LegendPagePoints);
  }

  private void AddSoftwareVersionInfo()
  {
    // KeepWithNext keeps the heading on the same page as the version table.
    AddHeading2("Software Version Info").Format.KeepWithNext = true;

    var grid = AddTable(
      new double[] { 2.2, 4.0 },
      null,
      new[,]
      {
        { "Toolkit Software Version:",ClrNetInfo.VersionInfo },
        { "Toolkit Build Details:", ClrNetInfo.BuildDetails }
      },
      false);

    // When AddTable returns null there is nothing to format.
    if (grid == null) return;
    grid.Format.KeepTogether = true;
  }
}
