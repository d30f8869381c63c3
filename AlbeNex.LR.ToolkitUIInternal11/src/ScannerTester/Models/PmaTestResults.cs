using System.Text.Json.Serialization;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

/// <summary>Homing test results. Covers ScannerHoming (init: encoders, az/el home sensor deviation) and ScannerAdjustment (adjust encoder offset).</summary>
internal class HomingTestResults
{
    /// <summary>
    /// Each axis pairs a flag saying the home offset was written with the index count used; the
    /// count stays null when homing did not reach that step.
    /// </summary>
    public bool AzHomeOffsetSet { get; set; }
    public int? AzHomeIndexCounts { get; set; }
    public bool ElHomeOffsetSet { get; set; }
    public int? ElHomeIndexCounts { get; set; }

    /// <summary>Number of flip-rotate iterations performed.</summary>
    public int FlipIterationsPerformed { get; set; }

    /// <summary>Average rotation amount during flip-rotate (mdeg).</summary>
    public double? FlipRotateAvgMDeg { get; set; }

    /// <summary>Std rotation during flip-rotate (mdeg).</summary>
    public double? FlipRotateStdMDeg { get; set; }

    /// <summary>
    /// The adjust amount stays null when AdjustOffsetPerformed is false, so readers should check
    /// the flag before the value.
    /// </summary>
    public bool AdjustOffsetPerformed { get; set; }
    public double? AdjustOffsetAmountMDeg { get; set; }
    /// <summary>
    /// Measured read head separation per axis in degrees, compared against
    /// HomingConfig.ReadHeadSepToleranceDeg to set Status below.
    /// </summary>
    public double? AzReadHeadSepDeg { get; set; }
    public double? ElReadHeadSepDeg { get; set; }
    /// <summary>READ_HEAD_SEPARATION test pass/fail. At first param passed: after init homing if ScannerInfo.ReadHeadSeparation isn't set; after adjust homing if A192 is running.</summary>
    public TestStatus Status { get; set; }
}

/// <summary>Backlash test results. Covers Backlash_Small and Backlash_Large.</summary>
internal class BacklashSubTestResults
{
    /// <summary>
    /// Matches BacklashTestConfig.Name, which picks the Large or Small spec override in
    /// PmaTestsConfig.
    /// </summary>
    public string TestName { get; set; } = string.Empty;
    /// <summary>Az or El motion type.</summary>
    public BacklashTestMotionType MotionType { get; set; }
    /// <summary>Number of CW/CCW forward/backward iterations completed.</summary>
    public int IterationsCompleted { get; set; }
    /// <summary>
    /// Stored in radians while the config gives MovementDeg, so the value must be converted when a
    /// result is created from its config.
    /// </summary>
    public double MovementRad { get; set; }

    /// <summary>
    /// All arcsec statistics stay null until at least one iteration is done, which keeps an aborted
    /// test apart from a true zero reading.
    /// </summary>
    public double? XAvgDiffArcsec { get; set; }
    public double? YAvgDiffArcsec { get; set; }
    public double? XStdArcsec { get; set; }
    public double? YStdArcsec { get; set; }
    /// <summary>Test stability: average measurement point-to-point difference (Scan_Test_Stability(x)) from Analyzer/Autocollimator.</summary>
    public double? TestStabilityXAsec { get; set; }
    /// <summary>
    /// Same definition as TestStabilityXAsec, for the Y channel.
    /// </summary>
    public double? TestStabilityYAsec { get; set; }
    /// <summary>Encoder averages after test: GetEncoderAvg(0)=AzMean, GetEncoderAvg(1)=ElMean (rad) — stores as arcsec, matches old UO which averages rad values.</summary>
    public double? AzMeanArcsec { get; set; }
    /// <summary>
    /// Same conversion as AzMeanArcsec, for the elevation encoder.
    /// </summary>
    public double? ElMeanArcsec { get; set; }
    /// <summary>System stability: offset from last measurement to previous data's first (A5S7/A21S4): (AzData[last] - AzMean) + (PrevAzData[0] - PrevAzMean).</summary>
    public double? SystemStabilityAzAsec { get; set; }
    /// <summary>
    /// Same formula as SystemStabilityAzAsec, using the elevation data.
    /// </summary>
    public double? SystemStabilityElAsec { get; set; }
    /// <summary>Raw measurement data references. Stored in CSV (Backlash only, no interpolation). Backlash never updates LastTestedTarget.</summary>
    public string? CsvFileName { get; set; }
    /// <summary>Test pass/fail. In base test class: only X, Y translation errors checked against X_Error_Lim_Translation (Locations.xml). Override in derived tests to include additional checks per test.</summary>
    public TestStatus Status { get; set; }
}

/// <summary>General settings snapshot captured at session start (TestSetup parameters only).</summary>
internal class GeneralSettingsSnapshot
{
    /// <summary>
    /// Whole seconds only, so fractional dwell or read times from settings are lost when the
    /// snapshot is taken.
    /// </summary>
    public int DwellTimeSec { get; set; }
    public int AccuracyDwellTimeSec { get; set; }
    public int ReadTimeSec { get; set; }
}

/// <summary>Repeatability test results. Covers HomeRepeat and Random_Repeat.</summary>
internal class RepeatabilitySubTestResults
{
    /// <summary>
    /// Tells HomeRepeat and Random_Repeat entries apart in the session list.
    /// </summary>
    public string TestName { get; set; } = string.Empty;
    /// <summary>Dual, Az-only, or El-only motion.</summary>
    public RepeatMotionType MotionType { get; set; } = RepeatMotionType.Dual;
    /// <summary>Number of home-and-measure iterations completed.</summary>
    public int IterationsCompleted { get; set; }

    /// <summary>
    /// X/Y are autocollimator readings, while Az/El below are encoder values; the two sets are
    /// computed separately.
    /// </summary>
    public double? XMeanArcsec { get; set; }
    public double? YMeanArcsec { get; set; }
    public double? XStdArcsec { get; set; }
    public double? YStdArcsec { get; set; }
    /// <summary>Encoder stats (AzDataList/ElDataList per-iteration values).</summary>
    public double? AzMeanArcsec { get; set; }
    public double? ElMeanArcsec { get; set; }
    public double? AzStdArcsec { get; set; }
    public double? ElStdArcsec { get; set; }
    /// <summary>System stability: (TotalMean - max) + (max - PrevTotalMean) using AzDataList/PrevAzDataList per
    /// scanner index. This matches the old Unit Operation, not the backlash-style
    /// data[last]-mean + prevData[0]-prevMean variant.</summary>
    public double? SystemStabilityAzAsec { get; set; }
    /// <summary>
    /// Same formula as SystemStabilityAzAsec, for the elevation list.
    /// </summary>
    public double? SystemStabilityElAsec { get; set; }
    /// <summary>Test stability: average point-to-point difference within a single repeatability snapshot
    /// (UoPublic.LowOrderErrors(2)/(3), same as backlash). Feeds into the 0.4 arcsec test filter.</summary>
    public double? TestStabilityXAsec { get; set; }
    /// <summary>
    /// Same definition as TestStabilityXAsec, for the Y channel.
    /// </summary>
    public double? TestStabilityYAsec { get; set; }
    /// <summary>Nominal commanded Min/Max azimuth (rad) across the session — max axis-travel footprint (OLD pg. 50).</summary>
    public double? MinAzRad { get; set; }
    /// <summary>
    /// Paired with MinAzRad; both stay null until a position has been commanded.
    /// </summary>
    public double? MaxAzRad { get; set; }
    /// <summary>Nominal commanded Min/Max elevation (rad) across the session — max axis-travel footprint (OLD pg. 50).</summary>
    public double? MinElRad { get; set; }
    /// <summary>
    /// Paired with MinElRad; the elevation span can exceed one turn, as with the −450/+270 deg
    /// config defaults.
    /// </summary>
    public double? MaxElRad { get; set; }
    /// <summary>Raw measurement data references. Stored in CSV (not interpolated, unlike accuracy). No rx/ry/rz in Repeatability.</summary>
    public string? CsvFileName { get; set; }
    /// <summary>Repeatability never updates LastTested (per call flow). Instead, compares with Target AttitudeMean attribute in Locations.xml.</summary>
    public TestStatus Status { get; set; }
}

/// <summary>Accuracy test results. Covers Accuracy_Azimuth (Backlash_Rotate) and Accuracy_Elevation.</summary>
internal class AccuracySubTestResults
{
    /// <summary>
    /// Matches AccuracyTestConfig.Name; MotionType picks the azimuth or elevation spec override.
    /// </summary>
    public string TestName { get; set; } = string.Empty;
    public AccuracyMotionType MotionType { get; set; }
    /// <summary>
    /// Copied from AccuracyTestConfig so a saved result still records how it was sampled even if
    /// the config changes later.
    /// </summary>
    public int MeasPerLine { get; set; }
    public int LinesToMeas { get; set; }
    public int LinesPerDisk { get; set; }
    /// <summary>Number of position lines measured.</summary>
    public int StepsCompleted { get; set; }

    /// <summary>
    /// Null until at least one step is measured.
    /// </summary>
    public double? MaxErrorArcsec { get; set; }
    public double? RmsErrorArcsec { get; set; }
    public double? RangeResidualArcsec { get; set; }
    /// <summary>True if adjacent steps differ by >0.5 arcsec (stiction detected).</summary>
    public bool StictionDetected { get; set; }
    /// <summary>Test stability: average point-to-point difference (Scan_Test_Stability(x)) from Analyzer/Autocollimator.</summary>
    public double? TestStabilityXAsec { get; set; }
    public double? TestStabilityYAsec { get; set; }
    /// <summary>
    /// Encoder-side stability, kept separate from the autocollimator X/Y values above.
    /// </summary>
    public double? TestStabilityAzAsec { get; set; }
    public double? TestStabilityElAsec { get; set; }
    /// <summary>Raw measurement data references. Stored in CSV with interpolation at nominal positions.</summary>
    public string? CsvFileName { get; set; }
    /// <summary>Test pass/fail. In base test class: only X, Y translation errors checked against X_Error_Lim_Translation (Locations.xml). rx, ry, rz not checked (see maintenance manual). Override in derived tests to include additional checks per test.</summary>
    public TestStatus Status { get; set; }
}

/// <summary>A1/A3 consistency spread at one commanded position across snapshots — mirrors the MainUO
/// spread tracked from ExtremeXa/ExtremeYa.</summary>
internal record A1A3SnapshotSpread(double XRangeAsec, double YRangeAsec);

/// <summary>A1/A3 offset test results. Covers A1A3_Offset.</summary>
internal class Alpha3Results
{
    /// <summary>Max difference between A1 and A3 across all 12 azimuth positions (250-260).</summary>
    public double? Alpha3Mdeg { get; set; }
    /// <summary>
    /// Spread per axis in mdeg, checked against Alpha3TestConfig.SpecMdeg.
    /// </summary>
    public double? AzSpreadMdeg { get; set; }
    public double? ElSpreadMdeg { get; set; }
    /// <summary>Max absolute azimuth across all measured A1/A3 positions (already rad→mdeg converted at
    /// record-time; mirrors OLD <c>ExtremeAzMdeg</c>, displayed under the "Homing range" label).</summary>
    public double? AzAbsMaxMdeg { get; set; }
    public double? TestStabilityXAsec { get; set; }
    public double? TestStabilityYAsec { get; set; }
    /// <summary>
    /// Copied from Alpha3TestConfig.StepSizeDeg. At 30° a full turn gives 12 positions.
    /// </summary>
    public double StepSizeDeg { get; set; }
    public int PositionsMeasured { get; set; }
    public string? CsvFileName { get; set; }
    public TestStatus Status { get; set; }
}

/// <summary>Wobble result in one direction (Initial then opposite).</summary>
internal class WobbleDirectionResults
{
    /// <summary>
    /// Measured travel, checked against the requested WobbleSubTestResults.TravelDeg within
    /// MinTravelToleranceDeg.
    /// </summary>
    public double ActualTravelDeg { get; set; }
    /// <summary>True when actual travel deviates more than MinTravelToleranceDeg from the requested.</summary>
    public bool TravelOutOfTolerance { get; set; }
    /// <summary>Max residual after fitting 4th order NPFF (arcsec).</summary>
    public double? MaxResidualOrder4Asec { get; set; }
    public double? StdResidualOrder4Asec { get; set; }
    /// <summary>Max residual after fitting 6th order NPFF (arcsec).</summary>
    public double? MaxResidualOrder6Asec { get; set; }
    public double? StdResidualOrder6Asec { get; set; }
    /// <summary>Max residual after fitting 9th order NPFF (arcsec).</summary>
    public double? MaxResidualOrder9Asec { get; set; }
    public double? StdResidualOrder9Asec { get; set; }
    /// <summary>
    /// Stability values for this direction only; each direction has its own set.
    /// </summary>
    public double? TestStabilityXAsec { get; set; }
    public double? TestStabilityYAsec { get; set; }
    public double? TestStabilityAzAsec { get; set; }
    public double? TestStabilityElAsec { get; set; }
}

/// <summary>Wobble test results. Covers Wobble.</summary>
internal class WobbleSubTestResults
{
    /// <summary>
    /// Copied from WobbleTestConfig at run time so the saved result shows the settings it ran with.
    /// </summary>
    public int TravelDeg { get; set; } = 360;
    public bool BothDirections { get; set; } = true;
    public WobbleInitialDirection InitialDirection { get; set; }
    public int MeasurementCount { get; set; }
    public int StepsCompleted { get; set; }
    /// <summary>
    /// Either direction may stay null, for example Ccw when BothDirections is false or the run
    /// stops early.
    /// </summary>
    public WobbleDirectionResults? Cw { get; set; }
    public WobbleDirectionResults? Ccw { get; set; }
    public string? CsvFileName { get; set; }
    public TestStatus Status { get; set; }
}

/// <summary>Full PMA session results, written to JSON after each test completes.</summary>
internal class PmaTestSession
{
    /// <summary>
    /// Identifies the unit under test and the operator in the saved JSON.
    /// </summary>
    public string SerialNumber { get; set; } = string.Empty;
    public string TechnicianName { get; set; } = string.Empty;
    /// <summary>
    /// DateTime is serialized with whatever Kind it has, so the offset written depends on how the
    /// value was set.
    /// </summary>
    public DateTime StartedAt { get; set; }
    /// <summary>
    /// Null until the session start captures the settings.
    /// </summary>
    public GeneralSettingsSnapshot? Settings { get; set; }
    public HomingTestResults? Homing { get; set; }
    /// <summary>
    /// Lists start empty, not null, so saved JSON always has arrays and callers can add items
    /// without checks.
    /// </summary>
    public List<BacklashSubTestResults> BacklashResults { get; set; } = [];
    public List<RepeatabilitySubTestResults> RepeatabilityResults { get; set; } = [];
    public List<AccuracySubTestResults> AccuracyResults { get; set; } = [];
    public Alpha3Results? Alpha3 { get; set; }
    /// <summary>A1/A3 snapshot CSV file names in order: N ambient-common position CSVs (peak first, then trough
    /// when present, then interior central CSVs when given) plus one oil temperature CSV per common position.</summary>
    public List<string> A1A3SnapshotFileNames { get; set; } = [];
    /// <summary>
    /// A1A3SnapshotSpreads holds one entry per commanded position and is filled alongside the
    /// snapshot files.
    /// </summary>
    public List<A1A3SnapshotSpread> A1A3SnapshotSpreads { get; set; } = [];
    public WobbleSubTestResults? Wobble { get; set; }
    /// <summary>Key/value items captured from <c>WAutocollimatorInterface.GetInfo()</c>.</summary>
    public Dictionary<string, string>? ScannerInfoItems { get; set; }

    /// <summary>Path to the JSON file this session was last saved to — mirrors UO's iSDK_SS.ScannerTestData.JSONFilePath.</summary>
    [JsonIgnore]
    public string? JsonFilePath { get; set; }

    /// <summary>Folder containing the JSON file — this is where all other test result files are stored.</summary>
    [JsonIgnore]
    public string? SessionFolder => JsonFilePath != null ? Path.GetDirectoryName(JsonFilePath) : null;
}
