/*
 * Holds the PC-side application settings: one config root built from a fixed list of settings-view
 * types, loaded and merged from a JSON file under the user's application data folder, and exposed
 * through one view property per section. The constructor loads the file before attaching any
 * handler, then creates the views, and last subscribes a handler that re-applies filter presets
 * when the default measurement mode or one of its five filter knobs changes. Save writes the root
 * to a temporary file and moves it over the settings file. ResetRobustFilterToDefaults hands the
 * active mode's filter selections to AdvancedFilterPresetApplier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    internal sealed class ApplicationSettings : SettingsBase
    {
        private const string RootName = "Application";
        private const string RootDescription = "Client-side settings stored on the PC.";
        private const string FileName = "CLR.NET_Settings.json";
        /// <summary>
        /// Full path of the entry whose change switches the active mode and so triggers a re-apply
        /// of that mode's presets.
        /// </summary>
        private const string DefaultMeasurementModePath = "Application/Targets/Default Measurement Mode";
        /// <summary>
        /// Entries under this prefix have the form prefix, mode name, '/', knob; the trailing slash
        /// keeps the later Substring from starting with a separator.
        /// </summary>
        private const string MeasurementModesPathPrefix = "Application/Targets/Measurement Modes/";
        /// <summary>
        /// Knob names are matched ordinally and case-sensitively against everything after the mode
        /// name; a change to any other entry under a mode is ignored.
        /// </summary>
        private static readonly string[] FilterPresetKnobNames =
        {
            "Filter Strength", "Motion Break Sensitivity", "Smoothing Level",
            "Smooth Angle", "Filter By Range"
        };

        /// <summary>
        /// Passes the root name, description and the list of view types to ConfigRoot; the file's
        /// contents are merged in afterwards.
        /// </summary>
        public ApplicationSettings()
            : base(new ConfigRoot(string.Empty, RootName, RootDescription, new List<Type>
            {
                typeof(SettingsViewUserPreferences),
                typeof(SettingsViewVideo),
                typeof(SettingsViewUnits),
                typeof(SettingsViewToolkitB89),
                typeof(SettingsViewToolkitCalibration),
                typeof(SettingsViewStare),
                typeof(SettingsViewTargets),
                typeof(SettingsViewTargetAdvancedFilter),
                typeof(SettingsViewTargetAdvancedFilterRobust),
                typeof(SettingsViewTargetMatteSphere),
                typeof(SettingsViewTargetEdge),
                typeof(SettingsViewTargetHole),
                typeof(SettingsViewTargetPolygon),
                typeof(SettingsViewTargetSlot),
                typeof(SettingsViewTargetStud),
                typeof(SettingsViewTargetRectangle),
                typeof(SettingsViewTargetThreadedHole),
                typeof(SettingsViewTargetSvi),
                typeof(SettingsViewTargetSurfacePoint),
                typeof(SettingsViewTargetSnapshots),
                typeof(SettingsViewMeasurementModes),
                typeof(SettingsViewMeasurementModeFastFeature),
                typeof(SettingsViewMeasurementModeOptimizedFeature),
                typeof(SettingsViewMeasurementModeFastScan),
                typeof(SettingsViewMeasurementModeOptimizedScan),
                typeof(SettingsViewMeasurementModeBalanced),
                typeof(SettingsViewNetwork),
                typeof(SettingsViewScannerTester),
                typeof(SettingsViewRobotTestReport),
                typeof(SettingsViewDebug)
            }))
        {
            try
            {
                // A missing file is only logged; the root keeps the state ConfigRoot built from
                // the type list.
                if (File.Exists(SettingsFileName))
                {
                    // The file is parsed with ParseWithoutDateParsing and merged into Root; when
                    // Merge returns true the file is rewritten at once so it matches the merged
                    // root.
                    var device = new ConfigRoot(ConfigRoot.ParseWithoutDateParsing(File.ReadAllText(SettingsFileName)));
                    if (Root.Merge(device))
                        Save();
                }
                else
                {
                    LogManager.GetLogger().Warn($"Settings file not found in expected location ({SettingsFileName}).");
                }
            }
            catch (Exception ex)
            {
                // Any read, parse, merge or save failure is logged and dismissed, so construction
                // carries on with whatever Root holds.
                LogManager.GetLogger().Error($"Unable to read settings file '{SettingsFileName}'.");
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Error);
            }

            Root.ConfigEntryChanged += Root_ConfigEntryChanged;
            // Views are constructed over Root after the merge, so they read the merged values.
            UserPreferences = new SettingsViewUserPreferences(Root);
            Units = new SettingsViewUnits(Root);
            Debug = new SettingsViewDebug(Root);
            ToolkitB89 = new SettingsViewToolkitB89(Root);
            ToolkitCalibration = new SettingsViewToolkitCalibration(Root);
            Stare = new SettingsViewStare(Root);
            Network = new SettingsViewNetwork(Root);
            ScannerTester = new SettingsViewScannerTester(Root);
            RobotTestReport = new SettingsViewRobotTestReport(Root);
            TargetAdvancedFilter = new SettingsViewTargetAdvancedFilter(Root);
            TargetAdvancedFilterRobust = new SettingsViewTargetAdvancedFilterRobust(Root);
            Targets = new SettingsViewTargets(Root);
            TargetMatteSphere = new SettingsViewTargetMatteSphere(Root);
            TargetEdge = new SettingsViewTargetEdge(Root);
            TargetHole = new SettingsViewTargetHole(Root);
            TargetPolygon = new SettingsViewTargetPolygon(Root);
            TargetSlot = new SettingsViewTargetSlot(Root);
            TargetStud = new SettingsViewTargetStud(Root);
            TargetRectangle = new SettingsViewTargetRectangle(Root);
            TargetThreadedHole = new SettingsViewTargetThreadedHole(Root);
            TargetSvi = new SettingsViewTargetSvi(Root);
            TargetSurfacePoint = new SettingsViewTargetSurfacePoint(Root);
            TargetSnapshots = new SettingsViewTargetSnapshots(Root);
            Video = new SettingsViewVideo(Root);
            MeasurementModes = new SettingsViewMeasurementModes(Root);
            MeasurementModeFastFeature = new SettingsViewMeasurementModeFastFeature(Root);
            MeasurementModeOptimizedFeature = new SettingsViewMeasurementModeOptimizedFeature(Root);
            MeasurementModeFastScan = new SettingsViewMeasurementModeFastScan(Root);
            MeasurementModeOptimizedScan = new SettingsViewMeasurementModeOptimizedScan(Root);
            MeasurementModeBalanced = new SettingsViewMeasurementModeBalanced(Root);
            // Subscribed last, after loading, so merging the file does not trigger preset
            // application; presets are applied only on later changes or by
            // ResetRobustFilterToDefaults.
            Root.ConfigEntryChanged += OnConfigEntryChangedForFilterPresets;
        }

        /// <summary>
        /// Resolves under Environment.SpecialFolder.ApplicationData and is recomputed on each
        /// access.
        /// </summary>
        public static string SettingsFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"AlbeNex\MV5X Settings");

        private static string SettingsFileName => Path.Combine(SettingsFolder, FileName);

        public SettingsViewUserPreferences UserPreferences { get; }
        public SettingsViewUnits Units { get; }
        public SettingsViewDebug Debug { get; }
        public SettingsViewToolkitB89 ToolkitB89 { get; }
        public SettingsViewToolkitCalibration ToolkitCalibration { get; }
        public SettingsViewStare Stare { get; }
        public SettingsViewNetwork Network { get; }
        public SettingsViewScannerTester ScannerTester { get; }
        public SettingsViewRobotTestReport RobotTestReport { get; }
        public SettingsViewTargetAdvancedFilter TargetAdvancedFilter { get; }
        public SettingsViewTargetAdvancedFilterRobust TargetAdvancedFilterRobust { get; }

        public SettingsViewTargets Targets { get; }
        public SettingsViewTargetMatteSphere TargetMatteSphere { get; }
        public SettingsViewTargetEdge TargetEdge { get; }
        public SettingsViewTargetHole TargetHole { get; }
        public SettingsViewTargetPolygon TargetPolygon { get; }
        public SettingsViewTargetSlot TargetSlot { get; }
        public SettingsViewTargetStud TargetStud { get; }
        public SettingsViewTargetRectangle TargetRectangle { get; }
        public SettingsViewTargetThreadedHole TargetThreadedHole { get; }
        public SettingsViewTargetSvi TargetSvi { get; }
        public SettingsViewTargetSurfacePoint TargetSurfacePoint { get; }
        public SettingsViewTargetSnapshots TargetSnapshots { get; }

        public SettingsViewVideo Video { get; }

        public SettingsViewMeasurementModes MeasurementModes { get; }
        public SettingsViewMeasurementModeFastFeature MeasurementModeFastFeature { get; }
        public SettingsViewMeasurementModeOptimizedFeature MeasurementModeOptimizedFeature { get; }
        public SettingsViewMeasurementModeFastScan MeasurementModeFastScan { get; }
        public SettingsViewMeasurementModeOptimizedScan MeasurementModeOptimizedScan { get; }
        public SettingsViewMeasurementModeBalanced MeasurementModeBalanced { get; }

        /// <summary>
        /// Resets every attributed robust-filter entry to its declared default, then applies the
        /// filter presets of the mode selected by Targets.DefaultMeasurementMode.
        /// </summary>
        public void ResetRobustFilterToDefaults()
        {
            AdvancedFilterPresetApplier.ResetToDefaultsAndReapplyMode(Root, SettingsViewMeasurementModes.GetFilterSettings(Root, Targets.DefaultMeasurementMode));
        }

        /// <summary>
        /// Example: path 'Application/Targets/Measurement Modes/ModeA/Smoothing Level' gives suffix
        /// 'ModeA/Smoothing Level', slash at 5, knob 'Smoothing Level' and mode name 'ModeA', which
        /// is applied only if it names the active mode; a deeper path such as
        /// '.../ModeA/Extra/Smoothing Level' yields knob 'Extra/Smoothing Level' and is ignored.
        /// </summary>
        private void OnConfigEntryChangedForFilterPresets(object? sender, ConfigEntryChangedEventArgs args)
        {
            // A change of the default mode re-applies presets for the newly selected mode with no
            // further checks.
            if (args.Path == DefaultMeasurementModePath)
            {
                ApplyActiveMeasurementModeFilterPresets();
                return;
            }

            if (!args.Path.StartsWith(MeasurementModesPathPrefix, StringComparison.Ordinal))
                return;

            var suffix = args.Path.Substring(MeasurementModesPathPrefix.Length);
            var slash = suffix.IndexOf('/');
            // A path with no segment after the mode name is not a knob and is ignored.
            if (slash < 0)
                return;
            var knobAfterSlash = suffix.Substring(slash + 1);
            if (!FilterPresetKnobNames.Contains(knobAfterSlash))
                return;

            // suffix's first segment is the mode's PathName; compare against the
            // currently-active mode's PathName to filter out non-active modes.
            var modeName = suffix.Substring(0, slash);
            // Mode names compare case-insensitively, while the knob names above compare
            // case-sensitively.
            if (!string.Equals(modeName, SettingsViewMeasurementModes.PathName(Targets.DefaultMeasurementMode), StringComparison.OrdinalIgnoreCase))
                return;
            ApplyActiveMeasurementModeFilterPresets();
        }

        private void ApplyActiveMeasurementModeFilterPresets()
        {
            // If these writes raise ConfigEntryChanged, they re-enter
            // OnConfigEntryChangedForFilterPresets, which returns early unless a path matches the
            // default-mode path or a mode knob.
            AdvancedFilterPresetApplier.ApplyMode(Root, SettingsViewMeasurementModes.GetFilterSettings(Root, Targets.DefaultMeasurementMode));
        }

        /// <summary>
        /// Returns true once the move succeeds and false on any failure, which is logged rather
        /// than thrown.
        /// </summary>
        public bool Save()
        {
            string? tempSettingsFile = null;
            try
            {
                if (!Directory.Exists(SettingsFolder))
                    Directory.CreateDirectory(SettingsFolder);

                // The temp name is dot-prefixed and carries a 32-hex-digit GUID, so concurrent
                // saves do not share a temp file.
                tempSettingsFile = Path.Combine(
                    SettingsFolder,
                    $".{FileName}.{Guid.NewGuid():N}.tmp");
                // The full text goes to the temp file first, so a failure while writing leaves the
                // existing settings file untouched.
                File.WriteAllText(tempSettingsFile, Root.ToString());
                File.Move(tempSettingsFile, SettingsFileName, true);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Error($"Unable to write settings file '{SettingsFileName}'.");
                ExceptionHelper.Log(ex);
                return false;
            }
            finally
            {
                // After a successful move the temp file no longer exists; this cleanup matters
                // only when writing or moving failed, and its own failure is logged without
                // changing the return value.
                if (tempSettingsFile is not null)
                {
                    try
                    {
                        if (File.Exists(tempSettingsFile))
                            File.Delete(tempSettingsFile);
                    }
                    catch (Exception ex)
                    {
                        LogManager.GetLogger().Warn($"Unable to remove temporary settings file '{tempSettingsFile}'.");
                        ExceptionHelper.Log(ex);
                    }
                }
            }
        }
    }
}
