using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

/// <summary>
/// Defaults apply for keys left out of pma-tests.json; ApplySettingsOverrides then replaces the
/// tolerance.
/// </summary>
internal class HomingConfig
{
    public int FlipRotateIterations { get; set; } = 3;
    /// <summary>Az/El Read Head Separation tolerance (deg) — see <c>ScannerAdjustment.UpdateSystem</c>.</summary>
    public double ReadHeadSepToleranceDeg { get; set; } = 1.0;
}

/// <summary>
/// One entry per backlash subtest; the list order in the JSON file is the order shown and run.
/// </summary>
internal class BacklashTestConfig
{
    /// <summary>Short name shown in results grid.</summary>
    public string Name { get; set; } = string.Empty;
    public BacklashTestMotionType MotionType { get; set; }
    /// <summary>Number of CW/CCW forward/backward iterations.</summary>
    public int Iterations { get; set; } = 50;
    /// <summary>
    /// Given in degrees here, while the results keep MovementRad.
    /// </summary>
    public double MovementDeg { get; set; }
    /// <summary>Per-axis pass/fail threshold (arcsec). Null = no limit applied.</summary>
    public double? SpecArcsec { get; set; }
}

internal class HomeRepeatConfig
{
    public int Iterations { get; set; } = 10;
    /// <summary>
    /// Default in arcsec; ApplySettingsOverrides always replaces it when settings are available.
    /// </summary>
    public double SpecArcsec { get; set; } = 0.4;
}

internal class RandomRepeatConfig
{
    public int Iterations { get; set; } = 10;
    /// <summary>Dual = Az then El in same iteration; Separate = Az 10×, then El 10×.</summary>
    public RepeatMotionType MotionType { get; set; } = RepeatMotionType.Dual;
    // Azimuth/elevation ranges default to UO's static PmaBase.MINTHETA/MAXTHETA (−180/+180, −450/+270 deg),
    // where Az is wrapped at the call site via UoMath.ToXPlusMinusPi.
    public double MinAzDeg { get; set; } = -180.0;
    /// <summary>
    /// The Az range is one full turn; the El range spans two turns (−450 to +270 deg).
    /// </summary>
    public double MaxAzDeg { get; set; } =  180.0;
    public double MinElDeg { get; set; } = -450.0;
    public double MaxElDeg { get; set; } =  270.0;
    /// <summary>Inner/range/outer circle thresholds in arcsec (arcmin * 60).</summary>
    public double SpecArcsec { get; set; } = 1.031;
}

internal class RepeatabilityConfig
{
    public HomeRepeatConfig HomeRepeat { get; set; } = new();
    public RandomRepeatConfig RandomRepeat { get; set; } = new();
}

internal class AccuracyTestConfig
{
    public string Name { get; set; } = string.Empty;
    public AccuracyMotionType MotionType { get; set; }
    /// <summary>
    /// Total samples per step is MeasPerLine × LinesToMeas, which is 600 with the defaults.
    /// </summary>
    public int MeasPerLine { get; set; } = 100;
    /// <summary>Number of measurement lines to sample around the disk.</summary>
    public int LinesToMeas { get; set; } = 6;
    /// <summary>Total measuring-disk lines.</summary>
    public int LinesPerDisk { get; set; } = 18000;
    /// <summary>Pass/fail threshold (arcsec). Null = no limit applied.</summary>
    public double? SpecArcsec { get; set; }
}

internal class Alpha3TestConfig
{
    /// <summary>
    /// A separate limit from SpecMdeg; the settings panel overrides both of them.
    /// </summary>
    public double A1A3SpecMdeg { get; set; } = 15.0;
    /// <summary>Step size for A1/A3 snapshot positions in degrees (default 30°).</summary>
    public double StepSizeDeg { get; set; } = 30.0;
    /// <summary>Pass/fail threshold for A1-A3 spread (mdeg).</summary>
    public double SpecMdeg { get; set; } = 5.0;
}

internal class WobbleTestConfig
{
    public int TravelDeg { get; set; } = 360;
    public bool BothDirections { get; set; } = true;
    public WobbleInitialDirection InitialDirection { get; set; }
    /// <summary>
    /// With the defaults this is 1 measurement per degree: 360 over 360°.
    /// </summary>
    public int MeasurementCount { get; set; } = 360;
    /// <summary>Max residual threshold after fitting (arcsec).</summary>
    public double MaxResidualSpecArcsec { get; set; } = 3.0;
    /// <summary>Std residual threshold after fitting (arcsec).</summary>
    public double StdResidualSpecArcsec { get; set; } = 0.4;
    /// <summary>Tolerance deviation allowed from planned travel (deg).</summary>
    public double MinTravelToleranceDeg { get; set; } = 2.0;
}

/// <summary>
/// Root of pma-tests.json. Sections missing from the file keep the defaults created here.
/// </summary>
internal class PmaTestsConfig
{
    public HomingConfig Homing { get; set; } = new();
    public List<BacklashTestConfig> Backlash { get; set; } = [];
    public RepeatabilityConfig Repeatability { get; set; } = new();
    public List<AccuracyTestConfig> Accuracy { get; set; } = [];
    public Alpha3TestConfig Alpha3 { get; set; } = new();
    public WobbleTestConfig Wobble { get; set; } = new();

    /// <summary>
    /// Matching is case-insensitive and enums are read as names, so the JSON can say "Elevation"
    /// and not a number.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOpts = new()
    {
        WriteIndented = true,
        PropertyNameCaseInsensitive = true,
        Converters = { new JsonStringEnumConverter() }
    };

    private static string GetConfigPath()
    {
        string appDir = AppContext.BaseDirectory;
        string path = Path.Combine(appDir, "ScannerTester", "Config", "pma-tests.json");
        // The nested Config folder is tried first, then the app directory; only the second path is
        // returned even if it is absent.
        return File.Exists(path) ? path : Path.Combine(appDir, "pma-tests.json");
    }

    public static PmaTestsConfig? TryLoad()
    {
        string path = GetConfigPath();
        // A missing file gives null, not defaults, so callers have to supply their own fallback.
        if (!File.Exists(path)) return null;
        try
        {
            PmaTestsConfig? cfg = JsonSerializer.Deserialize<PmaTestsConfig>(File.ReadAllText(path), JsonOpts);
            if (cfg != null) ApplySettingsOverrides(cfg);
            return cfg;
        }
        catch { return null; }
    }

    /// <summary>Overrides spec limits from the Settings.ScannerTester panel (microrad → arcsec).</summary>
    private static void ApplySettingsOverrides(PmaTestsConfig config)
    {
        SettingsViewScannerTester st;
        try
        {
            st = Context.Instance.ApplicationSettings.ScannerTester;
        }
        catch
        {
            // Settings service not yet initialized (e.g. called from a test context before startup).
            return;
        }

        // Always replaced from settings; the JSON value only survives when the settings service is
        // unavailable.
        config.Homing.ReadHeadSepToleranceDeg = st.HomingReadHeadSepToleranceDeg;
        config.Accuracy.ForEach(c =>
        {
            // A null spec in the JSON means no limit and stays null; only entries that had a limit
            // get the settings value.
            if (c.SpecArcsec != null)
                c.SpecArcsec = Angle.UradToArcsec(c.MotionType == AccuracyMotionType.Elevation
                    ? st.AccuracyElevationSpecUrad
                    : st.AccuracyAzimuthSpecUrad);
        });
        config.Backlash.ForEach(c =>
        {
            if (c.SpecArcsec != null)
                c.SpecArcsec = Angle.UradToArcsec(c.Name.Contains("Large", StringComparison.OrdinalIgnoreCase)
                    ? st.BacklashLargeSpecUrad : st.BacklashSmallSpecUrad);
        });
        config.Alpha3.SpecMdeg = st.Alpha3SpecMdeg;
        config.Alpha3.A1A3SpecMdeg = st.A1A3SpecMdeg;
        config.Repeatability.HomeRepeat.SpecArcsec = Angle.UradToArcsec(st.HomeRepeatabilitySpecUrad);
        config.Repeatability.RandomRepeat.SpecArcsec = Angle.UradToArcsec(st.RandomRepeatabilitySpecUrad);
        config.Wobble.MaxResidualSpecArcsec = Angle.UradToArcsec(st.WobbleMaxResidualSpecUrad);
        config.Wobble.StdResidualSpecArcsec = Angle.UradToArcsec(st.WobbleStdResidualSpecUrad);
        config.Wobble.MinTravelToleranceDeg = st.WobbleMinTravelToleranceDeg;
    }
}
