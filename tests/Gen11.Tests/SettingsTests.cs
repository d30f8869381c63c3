using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;
using Xunit;

namespace Gen11.Tests;

/// <summary>
/// Application settings persist to their JSON file, raise change events, apply the measurement
/// mode's filter presets and refuse values outside their limits.
/// </summary>
public class SettingsTests
{
    private static readonly object EnvGate = new();

    [Fact]
    public void SettingsSaveLoadAndChangeEvents()
    {
        lock (EnvGate)
        {
            // Settings live under the user's application-data folder; point it at a scratch folder
            // (it must exist, or the folder lookup gives an empty path).
            var previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            var folder = Path.Combine(Path.GetTempPath(), "gen11-settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            try
            {
                var settings = new ApplicationSettings();
                var changed = new List<string>();
                settings.ConfigEntryChanged += (_, e) => changed.Add(e.Path);

                // Fast Scan gets a strong filter; only once it becomes the default mode are its
                // presets written into the robust filter.
                settings.MeasurementModeFastScan.FilterStrength = FilterStrengthPreset.Strong;
                Assert.Equal(15.0, settings.TargetAdvancedFilterRobust.DetectSpikesGlobalFactor);
                settings.Targets.DefaultMeasurementMode = MeasurementModeType.FastScan;

                Assert.Contains("Application/Targets/Default Measurement Mode", changed);
                Assert.Equal(10.0, settings.TargetAdvancedFilterRobust.DetectSpikesGlobalFactor);
                Assert.True(settings.Save());

                var reloaded = new ApplicationSettings();
                Assert.Equal(MeasurementModeType.FastScan, reloaded.Targets.DefaultMeasurementMode);
                Assert.Equal(FilterStrengthPreset.Strong, reloaded.MeasurementModeFastScan.FilterStrength);
                Assert.Equal(10.0, reloaded.TargetAdvancedFilterRobust.DetectSpikesGlobalFactor);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }

    [Fact]
    public void SettingsJsonIsLoadedAndAnEntryMarkedActiveIsRead()
    {
        var root = new ConfigRoot("{\"Name\":\"Desktop\",\"Value\":[{\"Name\":\"Gain\",\"Value\":2.5,\"Inactive\":false}]}", "Desktop", "");

        Assert.Equal(2.5, root.GetDescendantEntry("Desktop/Gain").GetValue<double>());
    }

    [Fact]
    public void ValueOutsideItsLimitsIsRefusedAndLeavesTheEntry()
    {
        var settings = new ApplicationSettings();
        var before = settings.MeasurementModeBalanced.ScanRate;

        Assert.ThrowsAny<ArgumentException>(() => settings.MeasurementModeBalanced.ScanRate = 50.0); // limits [100,20000]
        Assert.ThrowsAny<ArgumentException>(() => settings.Root.GetDescendantEntry("Application/Targets/Measurement Modes/Balanced/Filter Strength").SetValue("Extreme")); // {Light|Standard|Strong}

        Assert.Equal(before, settings.MeasurementModeBalanced.ScanRate);
    }
}
