/*
 * Builds a PDF report for one PMA test session from a PmaTestSession, the spec limits in
 * PmaTestsConfig, and CSV and PNG files in the session folder. GenerateReport calls the section
 * builders in a fixed order. Each builder turns session values into rows of strings, colors
 * pass/fail or status cells through a (row, column) map, and passes the rows to the inherited
 * AddTable. The Alpha3, Accuracy and Wobble sections also re-read their saved CSVs and draw
 * ScottPlot charts that are embedded as bitmap images. A missing session section produces a short
 * "No ... recorded." line instead of a table, and any exception during generation is turned into a
 * failed result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Converters;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Reports {
    /// <summary>
    /// Report for one PMA test session, built on BaseLrReport's document helpers (headings, tables,
    /// images, file output). Each instance holds one session and one config snapshot, and
    /// GenerateReport is meant to be called once per instance to produce one file.
    /// </summary>
    internal class PmaTestReport : BaseLrReport {

        #region Data Members

        /// <summary>
        /// Source of every measured value, file name and status in the report. Many of its sections
        /// may be null or empty, and each builder checks its own section before using it.
        /// </summary>
        private PmaTestSession _session;
        /// <summary>
        /// Used only when the session has no stored scanner info, to read system information live
        /// for the scanner table.
        /// </summary>
        private Controller _controller;
        /// <summary>
        /// Snapshot of the PMA Test Suite spec values (tolerances, spec thresholds)
        /// presented alongside each measured result, loaded when the report is created.
        /// </summary>
        private readonly PmaTestsConfig _config;

        #endregion Data Members

        #region Constructor

        public PmaTestReport(PmaTestSession session, Controller controller) {
            _session = session;
            _controller = controller;
            // If TryLoad returns null, a default-constructed config is used, so the spec lookups
            // below never run against a null config.
            _config = PmaTestsConfig.TryLoad() ?? new PmaTestsConfig();
        }

        #endregion Constructor

        #region Generate

        /// <summary>
        /// Emits the sections in report order: session info, summary, page break, the seven
        /// per-test sections, scanner info, page break, glossary, disclaimer, then writes the PDF.
        /// Returns (true, "") on success. On any exception it logs the exception at Warning level
        /// and returns (false, message). A failure partway through stops all later sections,
        /// including the file write.
        /// </summary>
        public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename) {
            try {
                SetTitle($"PMA Test Suite Report — {_session.SerialNumber}");

                AddHeading2("Test Session Information");
                AddSessionHeader();

                AddHeading2("Summary");
                AddSummaryResults();

                PageBreak();

                AddHeading2("Homing Test Results");
                AddHomingResults();

                AddHeading2("Alpha3 Test Results");
                AddAlpha3Results();

                AddHeading2("|A1-A3| Test Results");
                AddA1A3Results();

                AddHeading2("Backlash Test Results");
                AddBacklashResults();

                AddHeading2("Repeatability Test Results");
                AddRepeatabilityResults();

                AddHeading2("Accuracy Test Results");
                AddAccuracyResults();

                AddHeading2("Wobble Test Results");
                AddWobbleResults();

                // The source items are copied into a new dictionary so that the two CLR.NET
                // entries can be set without changing the session's own collection. If the session
                // has no stored items, they are read live from the controller.
                Dictionary<string, string> scannerInfo = new Dictionary<string, string>(
                    _session.ScannerInfoItems ?? SystemInfo.SystemInfoItems(_controller));
                // The indexer adds these keys, or overwrites them if the source already has
                // entries with the same names.
                scannerInfo["CLR.NET Version"] = ClrNetInfo.VersionInfo;
                scannerInfo["CLR.NET Details"] = ClrNetInfo.BuildDetails;
                AddScannerInfoTable(scannerInfo);

                PageBreak();
                AddHeading2("Reference: Analysis Glossary");
                AddGlossary();

                AddDisclaimerText();

                WriteToFile(pdfFilename);
                return (true, string.Empty);
            } catch (Exception ex) {
                ex.Dismiss("Dismissing Exception", LogLevel.Warning);
                return (false, ex.Message);
            }
        }

        #endregion Generate

        #region Summary

        /// <summary>
        /// One-table overview of every test in this session, compared against the
        /// current config specs. Tests that were not run, or whose value is missing,
        /// are still listed with their "Result" cell flagged as Incomplete
        /// (CellColorWarn); other rows get green/red (CellColorGood/CellColorBad)
        /// pass/fail coloring.
        /// </summary>
        private void AddSummaryResults() {
            // Converts a nullable arcsecond value to urad and keeps null as null, so a missing
            // spec or result still reaches AddRow as "no value".
            static double? ToUrad(double? asec) => asec.HasValue ? Angle.ArcsecToUrad(asec.Value) : null;
            var rows = new List<string[]>();
            var colors = new Dictionary<Tuple<int, int>, Color>();
            // Appends one five-column row (Description, Units, Spec, Value, Result). The color key
            // uses rows.Count before the Add, which is the index the new row will get, and column
            // 4 (Result). A null value becomes an "Incomplete" row with the warning color. A null
            // spec shows "—" for both spec and result and leaves the cell uncolored.
            void AddRow(string description, string units, double? specValue, double? value) {
                string specStr = specValue.HasValue ? specValue.Value.ToString("F3") : "—";
                if (!value.HasValue) {
                    colors[Tuple.Create(rows.Count, 4)] = CellColorWarn;
                    rows.Add(new[] { description, units, specStr, "", "Incomplete" });
                    return;
                }
                string valueStr = value.Value.ToString("F3");
                string resultStr = "—";
                if (specValue.HasValue) {
                    // The magnitude of the value is compared against the spec, inclusive. For
                    // example, a value of -2.5 against a spec of 2.0 gives 2.5 > 2.0, which is a
                    // Fail. A value exactly equal to the spec passes.
                    bool withinSpec = Math.Abs(value.Value) <= specValue.Value;
                    resultStr = withinSpec ? "Pass" : "Fail";
                    colors[Tuple.Create(rows.Count, 4)] = withinSpec ? CellColorGood : CellColorBad;
                }
                rows.Add(new[] { description, units, specStr, valueStr, resultStr });
            }
            /// <summary>
            /// Displays a counts value with no spec and no result; an empty string is
            /// shown in the Value column when there is no value.
            /// </summary>
            void AddInfoRow(string description, string units, int? value) {
                // Info rows never add a color entry, so their Result cell stays uncolored.
                rows.Add(new[] { description, units, "—", value.HasValue ? value.Value.ToString() : "", "—" });
            }
            AddInfoRow("Azimuth Home Index", "counts", _session.Homing?.AzHomeIndexCounts);
            AddInfoRow("Elevation Home Index", "counts", _session.Homing?.ElHomeIndexCounts);
            double toleranceDeg = _config.Homing.ReadHeadSepToleranceDeg;
            // The shown error is the distance of the measured separation from 180°. For example,
            // 180.02° gives 0.02°, which is then checked against the read-head tolerance. A null
            // separation or a null Homing section yields an Incomplete row.
            AddRow("Azimuth Read Head Separation Error", "deg", toleranceDeg, _session.Homing?.AzReadHeadSepDeg is double az ? Math.Abs(az - 180.0) : null);
            AddRow("Elevation Read Head Separation Error", "deg", toleranceDeg, _session.Homing?.ElReadHeadSepDeg is double el ? Math.Abs(el - 180.0) : null);
            AddRow("Alpha 3", "mdeg", _config.Alpha3.SpecMdeg, _session.Alpha3?.Alpha3Mdeg);
            // Only the most recent spread snapshot is used. The larger of the X and Y ranges is
            // halved and converted from arcseconds to mdeg. For example, XRange 7.2 and YRange 3.6
            // give 7.2 / 2 = 3.6 asec, then 3.6 / 3600 = 0.001°, which is 1 mdeg. With no
            // snapshots the row is Incomplete.
            double? a1a3config = _session.A1A3SnapshotSpreads.Count > 0
                ? (_session.A1A3SnapshotSpreads[^1] is var s ? Math.Max(s.XRangeAsec, s.YRangeAsec) / 2.0 / 3600.0 * 1000.0 : null)
                : null;
            AddRow("|Alpha 1 – Alpha 3|", "mdeg", _config.Alpha3.A1A3SpecMdeg, a1a3config);
            (string Config, string Label)[] backlash = new[] {
                ("Backlash 1 - Azimuth Small", "Azimuth Small Motion Backlash"),
                ("Backlash 2 - Azimuth Large", "Azimuth Large Motion Backlash"),
                ("Backlash 3 - Elevation Small", "Elevation Small Motion Backlash"),
                ("Backlash 4 - Elevation Large", "Elevation Large Motion Backlash")
            };
            // Each backlash config name produces an X row and a Y row that share one spec. The
            // spec and the result are both found by exact name match. A missing config entry
            // leaves the spec as "—" with no pass/fail. A missing result makes both rows
            // Incomplete.
            foreach ((string configName, string label) in backlash) {
                double? spec = _config.Backlash.FirstOrDefault(c => c.Name == configName)?.SpecArcsec;
                BacklashSubTestResults? r = _session.BacklashResults.FirstOrDefault(x => x.TestName == configName);
                AddRow($"{label} (X)", "urad", ToUrad(spec), ToUrad(r?.XAvgDiffArcsec));
                AddRow($"{label} (Y)", "urad", ToUrad(spec), ToUrad(r?.YAvgDiffArcsec));
            }
            (string TestName, double SpecArcsec)[] repeat = new[] {
                ("Home Repeatability", _config.Repeatability.HomeRepeat.SpecArcsec),
                ("Random Repeatability", _config.Repeatability.RandomRepeat.SpecArcsec)
            };
            // The two repeatability specs come straight from the config, so they are never null
            // here. A missing session result still gives Incomplete rows.
            foreach ((string testName, double specArcsec) in repeat) {
                RepeatabilitySubTestResults? r = _session.RepeatabilityResults.FirstOrDefault(x => x.TestName == testName);
                AddRow($"{testName} (X)", "urad", Angle.ArcsecToUrad(specArcsec), ToUrad(r?.XStdArcsec));
                AddRow($"{testName} (Y)", "urad", Angle.ArcsecToUrad(specArcsec), ToUrad(r?.YStdArcsec));
            }
            // Accuracy rows follow the order of the config list, not the session. A session result
            // whose name has no config entry is not summarized here; it still appears in the
            // Accuracy section.
            foreach (AccuracyTestConfig accConfig in _config.Accuracy) {
                AccuracySubTestResults? r = _session.AccuracyResults.FirstOrDefault(a => a.TestName == accConfig.Name);
                AddRow(accConfig.Name, "urad", ToUrad(accConfig.SpecArcsec), ToUrad(r?.RangeResidualArcsec));
            }
            (string Label, WobbleDirectionResults? Dir)[] wobbleSummaryRows = new[] {
                ("CW", _session.Wobble?.Cw),
                ("CCW", _session.Wobble?.Ccw)
            };
            // A direction is compared only when it was measured and its travel stayed within
            // tolerance. Otherwise a null value is passed, so both of its rows show Incomplete.
            // Only the order-9 residuals are checked against spec.
            foreach ((string direction, WobbleDirectionResults? d) in wobbleSummaryRows) {
                bool directionCompared = d != null && !d.TravelOutOfTolerance;
                AddRow($"Wobble Peak to Peak Residual ({direction})", "urad", Angle.ArcsecToUrad(_config.Wobble.MaxResidualSpecArcsec), directionCompared ? ToUrad(d!.MaxResidualOrder9Asec) : null);
                AddRow($"Wobble Std Residual ({direction})", "urad", Angle.ArcsecToUrad(_config.Wobble.StdResidualSpecArcsec), directionCompared ? ToUrad(d!.StdResidualOrder9Asec) : null);
            }
            if (rows.Count == 0) {
                AddText("No test results recorded.");
                return;
            }
            // The list of row arrays is copied into the rectangular string[,] that AddTable takes.
            // Every row built above has exactly five cells.
            string[,] table = new string[rows.Count, 5];
            for (int i = 0; i < rows.Count; i++) {
                for (int j = 0; j < 5; j++) {
                    table[i, j] = rows[i][j];
                }
            }
            // The five widths line up with the five headers. The colors map keys are (row index,
            // column) pairs into the data rows.
            AddTable(new[] { 2.9, 0.7, 0.8, 0.8, 1.0 }, new[] { "Description", "Units", "Spec", "Value", "Result" }, table, true, colors);
            AddSpace(Unit.FromInch(0.125));
            AddText("See per-test sections below for full detail, and the Reference glossary at the end of this report for definitions of each metric.");
        }

        /// <summary>
        /// Plain-English definitions for the metrics and labels used elsewhere in this
        /// report, rendered as an indented "term — definition" list at the very end.
        /// </summary>
        private void AddGlossary() {
            (string term, string definition)[] entries = new[] {
                ("Homing / Read Head Separation Error",
                 "Angular distance between the two read-heads and the expected 180° separation."),
                ("Alpha 3 Measurement",
                 "Half the mean of the Az flip result at evenly spaced positions around the Az encoder, multiple readings around the disk remove harmonics effects. Angle of mirror normal and El axis orthogonality."),
                ("|Alpha 1 - Alpha 3|",
                 "Max(X Range, Y Range) / 2 while at El = -90°."),
                ("Backlash — Avg Diff (X/Y)",
                 "Mean difference between AC readings taken approaching a target from the forward vs. reverse direction, the measured mechanical backlash."),
                ("Backlash — Std (X/Y)",
                 "Iteration-to-iteration repeatability of the measured backlash value (not noise within a single reading)."),
                ("Stability (X/Y/Az/El)",
                 "Mean of the within-dwell sample standard deviation, averaged across legs/iterations — X/Y from the Autocollimator (AC), Az/El from the Laser Radar (LR). A data-quality/noise indicator, not a repeatability or backlash result."),
                ("LR Az/El Error",
                 "Difference between the LR's own reported return position and the original commanded start position, after moving away and back — flags LR position-return/tuning issues, independent of the AC-measured backlash."),
                ("Repeatability — Mean/Std (Home, Random)",
                 "Std of AC measurements after repeated moves/homes and returning back to the nominal position."),
                ("Accuracy — Interpolation Accuracy",
                 "Subdivisional accuracy or accuracy of system for motion between lines, errors typically caused by interpolation."),
                ("Interpolation Accuracy — Residual",
                 "Difference between the AC reading and the LR's actual reported position at each step, mean-normalized across the whole scan."),
                ("Interpolation Accuracy - Result",
                 "Peak to peak of the mean-normalized residuals across the scan."),
                ("Interpolation Accuracy — Stiction Detected",
                 "Flag raised if the LR's actual position deviated from its commanded target by more than a small threshold at any step, suggesting mechanical stiction."),
                ("Wobble — Max/Std Residual (Order 9)",
                 "After fitting and removing a 9th-harmonic Fourier model of periodic scan error, the remaining residual's max and standard deviation. Lower harmonic orders (4, 6) are reported for informational/diagnostic purposes only, with no spec."),
            };
            foreach ((string term, string definition) in entries) {
                MigraDocCore.DocumentObjectModel.Paragraph p = AddHeading3(term);
                p.Format.LeftIndent = Unit.FromInch(0.2);
                p.Format.SpaceAfter = Unit.FromPoint(2);
                MigraDocCore.DocumentObjectModel.Paragraph d = AddText(definition);
                d.Format.LeftIndent = Unit.FromInch(0.2);
                d.Format.SpaceAfter = Unit.FromPoint(6);
            }
        }

        #endregion Summary

        #region Session Header / Settings

        /// <summary>
        /// Two-column key/value table with no header row. Dwell, accuracy dwell and read times are
        /// added only when the session has Settings. "Report Generated" is the local time at which
        /// this method runs, and both dates use the current culture's full date/short time pattern.
        /// </summary>
        private void AddSessionHeader() {
            List<string[]> rows = new List<string[]>();
            rows.Add(new[] { "PMA Serial Number", _session.SerialNumber });
            rows.Add(new[] { "Test Technician", _session.TechnicianName });
            rows.Add(new[] { "Test Started", _session.StartedAt.ToString("f") });
            rows.Add(new[] { "Report Generated", DateTime.Now.ToString("f") });
            if (_session.Settings != null) {
                rows.Add(new[] { "Dwell Time (sec)", _session.Settings.DwellTimeSec.ToString() });
                rows.Add(new[] { "Accuracy Dwell Time (sec)", _session.Settings.AccuracyDwellTimeSec.ToString() });
                rows.Add(new[] { "Read Time (sec)", _session.Settings.ReadTimeSec.ToString() });
            }
            // Each row has exactly two cells, so only columns 0 and 1 are copied.
            string[,] data = new string[rows.Count, 2];
            for (int i = 0; i < rows.Count; i++) {
                data[i, 0] = rows[i][0];
                data[i, 1] = rows[i][1];
            }
            AddTable(new[] { 2.5, 3.0 }, null, data, true);
            AddSpace(Unit.FromInch(0.125));
        }

        #endregion Session Header / Settings

        #region Homing

        /// <summary>
        /// Lists home offsets, home indices, flip-and-rotate statistics, read-head separations and
        /// status. An offset that was not set is colored with the warning color rather than the bad
        /// color. Missing indices and values show "—".
        /// </summary>
        private void AddHomingResults() {
            string StatusStr(bool v) => v ? "Yes" : "No";
            string OptInt(int? v) => v.HasValue ? v.Value.ToString() : "—";
            HomingTestResults? h = _session.Homing;
            if (h == null) {
                AddText("No homing data recorded.");
                return;
            }
            var colors = new Dictionary<Tuple<int, int>, Color>();
            var rows = new List<string[]>();
            rows.Add(new[] { "Az Home Offset Set", StatusStr(h.AzHomeOffsetSet) });
            // rows.Count - 1 after each Add is the index of the row just appended, which is the
            // row this color applies to.
            colors[Tuple.Create(rows.Count - 1, 1)] = h.AzHomeOffsetSet ? CellColorGood : CellColorWarn;
            rows.Add(new[] { "Az Home Index (counts)", OptInt(h.AzHomeIndexCounts) });
            rows.Add(new[] { "El Home Offset Set", StatusStr(h.ElHomeOffsetSet) });
            colors[Tuple.Create(rows.Count - 1, 1)] = h.ElHomeOffsetSet ? CellColorGood : CellColorWarn;
            rows.Add(new[] { "El Home Index (counts)", OptInt(h.ElHomeIndexCounts) });
            rows.Add(new[] { "Flip & Rotate Iterations", $"{h.FlipIterationsPerformed}" });
            rows.Add(new[] { "Flip & Rotate Avg (mDEG)", um(h.FlipRotateAvgMDeg, "F4") });
            rows.Add(new[] { "Flip & Rotate Std (mDEG)", um(h.FlipRotateStdMDeg, "F4") });
            rows.Add(new[] { "Az Read Head Sep (°)", um(h.AzReadHeadSepDeg, "F4") });
            rows.Add(new[] { "El Read Head Sep (°)", um(h.ElReadHeadSepDeg, "F4") });
            double toleranceDeg = _config.Homing.ReadHeadSepToleranceDeg;
            if (h.AzReadHeadSepDeg is double az) {
                // After both separation rows are appended, the Az row sits at Count - 2 and the El
                // row at Count - 1. This only holds while no row is inserted between them. The
                // pass rule matches the summary: |sep - 180| within tolerance.
                colors[Tuple.Create(rows.Count - 2, 1)] = Math.Abs(az - 180.0) <= toleranceDeg ? CellColorGood : CellColorBad;
            }
            if (h.ElReadHeadSepDeg is double el) {
                colors[Tuple.Create(rows.Count - 1, 1)] = Math.Abs(el - 180.0) <= toleranceDeg ? CellColorGood : CellColorBad;
            }
            // Status coloring comes from StatusColor: complete is good, partial or stopped is
            // warn, error is bad, and any other status is uncolored.
            rows.Add(new[] { "Status", TestStatusToDisplayStringConverter.ToDisplayString(h.Status) });
            colors[Tuple.Create(rows.Count - 1, 1)] = StatusColor(h.Status);

            string[,] data = ToArray(rows);
            AddTable(new[] { 2.5, 3.0 }, null, data, true, colors);
            AddSpace(Unit.FromInch(0.125));
        }

        #endregion Homing

        #region Alpha3

        /// <summary>
        /// Builds the Alpha3 table, then tries to embed a plot drawn from the CSV named in the
        /// result. Alpha3 is colored by its magnitude against the Alpha3 spec in mdeg. The "Data
        /// File" row appears only when a file name exists, which shifts the indices of the rows
        /// after it.
        /// </summary>
        private void AddAlpha3Results() {
            Alpha3Results? a = _session.Alpha3;
            if (a == null) {
                AddText("No Alpha3 data recorded.");
                return;
            }
            double alpha3SpecMdeg = _config.Alpha3.SpecMdeg;
            var colors = new Dictionary<Tuple<int, int>, Color>();
            var rows = new List<string[]>();
            rows.Add(new[] { "Step Size (°)", $"{a.StepSizeDeg:F1}" });
            rows.Add(new[] { "Positions Measured", $"{a.PositionsMeasured}" });
            if (!string.IsNullOrEmpty(a.CsvFileName)) {
                rows.Add(new[] { "Data File", a.CsvFileName });
            }
            rows.Add(new[] { "Status", TestStatusToDisplayStringConverter.ToDisplayString(a.Status) });
            colors[Tuple.Create(rows.Count - 1, 1)] = StatusColor(a.Status);
            // The color key is taken right after this row is added, so it points to the Alpha3
            // value cell whether or not the "Data File" row was present.
            rows.Add(new[] { "Alpha3 (mdeg)", un(a.Alpha3Mdeg) });
            if (a.Alpha3Mdeg is double alpha3) {
                colors[Tuple.Create(rows.Count - 1, 1)] = Math.Abs(alpha3) <= alpha3SpecMdeg ? CellColorGood : CellColorBad;
            }
            rows.Add(new[] { "ΔAz Abs Max (mdeg)", un(a.AzAbsMaxMdeg) });
            rows.Add(new[] { "ΔAz Spread (mdeg)", un(a.AzSpreadMdeg) });
            rows.Add(new[] { "ΔEl Spread (mdeg)", un(a.ElSpreadMdeg) });
            rows.Add(new[] { "Stability X (asec)", un(a.TestStabilityXAsec) });
            rows.Add(new[] { "Stability Y (asec)", un(a.TestStabilityYAsec) });

            string[,] data = ToArray(rows);
            AddTable(new[] { 2.5, 3.0 }, null, data, true, colors);
            AddSpace(Unit.FromInch(0.1));

            // The plot is attempted only when both a file name and a session folder exist and the
            // file is on disk. Any exception while reading or plotting is swallowed, so a bad CSV
            // drops only the image and not the rest of the report.
            if (!string.IsNullOrEmpty(a.CsvFileName) && _session.SessionFolder != null) {
                string csvPath = Path.Combine(_session.SessionFolder, a.CsvFileName);
                if (File.Exists(csvPath)) {
                    try {
                        byte[]? plotBytes = GenerateAlpha3Plot(csvPath);
                        if (plotBytes != null) {
                            AddImage(1200, 400, plotBytes);
                        }
                    } catch {
                        // Skip plot on error
                    }
                }
            }
            AddSpace(Unit.FromInch(0.125));
        }

        /// <summary>
        /// Renders the Alpha3 Az offset (blue, left axis) and El offset (red, right axis)
        /// against azimuth position, read from the saved CSV.
        /// </summary>
        private static byte[]? GenerateAlpha3Plot(string csvPath) {
            // Reads (azimuth, Az offset, El offset) from the first three columns of each CSV line,
            // wraps azimuth into (-180, 180], sorts the points by azimuth, and draws Az on the
            // left axis and El on the right. Returns null with fewer than two usable points.
            List<double> azPositions = new List<double>();
            List<double> azOffsets = new List<double>();
            List<double> elOffsets = new List<double>();
            foreach (string line in File.ReadLines(csvPath)) {
                // Lines beginning with '%' and the "AzPosition" header line are skipped. Lines
                // that are too short or whose first three fields fail invariant-culture parsing
                // are skipped silently.
                if (line.StartsWith('%') || line.StartsWith("AzPosition")) {
                    continue;
                }
                string[] values = line.Split(',');
                if (values.Length < 3 || !double.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double az) || !double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double azOffset) || !double.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double elOffset)) {
                    continue;
                }
                // Wraps the position into (-180, 180]. For example, 270 becomes -90 and 540
                // becomes 180; -180 becomes 180, so both ends of the circle map to one value.
                while (az > 180.0) {
                    az -= 360.0;
                }
                while (az <= -180.0) {
                    az += 360.0;
                }
                azPositions.Add(az);
                azOffsets.Add(azOffset);
                elOffsets.Add(elOffset);
            }
            if (azPositions.Count < 2) {
                return null;
            }
            // Points are sorted by their wrapped azimuth so the connecting lines run left to
            // right. Without this, wrapped points such as 350° (now -10°) would make the line jump
            // across the plot.
            int[] order = azPositions.Select((az, i) => (az, i)).OrderBy(t => t.az).Select(t => t.i).ToArray();
            double[] xs = order.Select(i => azPositions[i]).ToArray();
            double[] azs = order.Select(i => azOffsets[i]).ToArray();
            double[] els = order.Select(i => elOffsets[i]).ToArray();

            var plot = new ScottPlot.Plot();
            plot.FigureBackground.Color = ScottPlot.Colors.White;
            plot.DataBackground.Color = ScottPlot.Colors.White;

            var azPlottable = plot.Add.Scatter(xs, azs);
            azPlottable.LegendText = "Az Offset";
            azPlottable.LineWidth = 1;
            azPlottable.MarkerSize = 6;
            azPlottable.Color = ScottPlot.Colors.Blue;

            var elPlottable = plot.Add.Scatter(xs, els);
            elPlottable.LegendText = "El Offset";
            elPlottable.LineWidth = 1;
            elPlottable.MarkerSize = 6;
            elPlottable.Color = ScottPlot.Colors.Red;
            // Moves the El series onto the right-hand Y axis so it gets its own scale, independent
            // of the Az offsets.
            elPlottable.Axes.YAxis = plot.Axes.Right;

            // The X range is fixed to the full wrapped circle, whatever span the data covers.
            plot.Axes.SetLimitsX(-180.0, 180.0);
            plot.ShowLegend();

            plot.Title("Alpha3 Results");
            plot.XLabel("Azimuth Position (°)");
            plot.YLabel("Az Offset (mdeg)");
            plot.Axes.Left.Label.ForeColor = azPlottable.Color;
            plot.Axes.Right.Label.Text = "El Offset (mdeg)";
            plot.Axes.Right.Label.ForeColor = elPlottable.Color;

            // Rendered at 1200×400, the same size passed to AddImage by the caller.
            return plot.GetImageBytes(1200, 400, ScottPlot.ImageFormat.Bmp);
        }

        #endregion Alpha3

        #region |A1-A3|

        /// <summary>
        /// Embeds the session's latest |A1-A3| chart snapshot along with the derived
        /// |Alpha 1 – Alpha 3| figure, compared in mdeg against
        /// PmaTestsConfig.Alpha3.A1A3SpecMdeg.
        /// </summary>
        private void AddA1A3Results() {
            // Uses only the last snapshot file name and the last spread, so a session with several
            // snapshots reports the latest one. A missing folder, an empty list or a missing file
            // all give the same message and no table.
            if (_session.A1A3SnapshotFileNames.Count == 0 || _session.SessionFolder == null) {
                AddText("No |A1-A3| chart snapshot recorded.");
                return;
            }
            string pngPath = Path.Combine(_session.SessionFolder, _session.A1A3SnapshotFileNames[^1]);
            if (!File.Exists(pngPath)) {
                AddText("No |A1-A3| chart snapshot recorded.");
                return;
            }
            var colors = new Dictionary<Tuple<int, int>, Color>();
            var rows = new List<string[]>();
            double alpha3SpecMdeg = _config.Alpha3.A1A3SpecMdeg;
            // With no spreads the row list stays empty, and ToArray then yields a table with zero
            // rows and two columns. The image is still embedded below it.
            if (_session.A1A3SnapshotSpreads.Count > 0) {
                A1A3SnapshotSpread spread = _session.A1A3SnapshotSpreads[^1];
                // Same conversion as the summary row: max(XRange, YRange) / 2 in arcseconds, then
                // / 3600 to degrees and × 1000 to mdeg. Here the result is compared against
                // A1A3SpecMdeg.
                double a1MinusA3Mdeg = Math.Max(spread.XRangeAsec, spread.YRangeAsec) / 2.0 / 3600.0 * 1000.0;
                rows.Add(new[] { "|Alpha 1 – Alpha 3| (mdeg)", a1MinusA3Mdeg.ToString("F3") });
                colors[Tuple.Create(rows.Count - 1, 1)] = Math.Abs(a1MinusA3Mdeg) <= alpha3SpecMdeg ? CellColorGood : CellColorBad;
            }
            AddTable(new[] { 2.5, 3.0 }, null, ToArray(rows), true, colors);
            AddSpace(Unit.FromInch(0.0625));
            // A failed read of the PNG skips the image but keeps the table and the rest of the
            // report.
            try {
                byte[] bytes = File.ReadAllBytes(pngPath);
                AddImage(1200, 800, bytes);
            } catch {
                // Skip the image on error
            }
            AddSpace(Unit.FromInch(0.125));
        }

        #endregion |A1-A3|

        #region Backlash

        /// <summary>
        /// One titled table per backlash sub-test, in session order. Values stored in arcseconds
        /// are shown in urad through OptDbl. Pass/fail uses the stored arcsecond magnitudes against
        /// the arcsecond spec, so the comparison does not depend on the display conversion. Only
        /// the average X/Y differences are colored.
        /// </summary>
        private void AddBacklashResults() {
            if (_session.BacklashResults.Count == 0) {
                AddText("No backlash data recorded.");
                return;
            }
            foreach (BacklashSubTestResults sub in _session.BacklashResults) {
                AddHeading3(sub.TestName);
                // The spec is matched by exact sub-test name. If no config entry matches, the
                // value rows are shown without coloring.
                double? specArcsec = _config.Backlash
                    .FirstOrDefault(c => c.Name == sub.TestName)?.SpecArcsec;
                var colors = new Dictionary<Tuple<int, int>, Color>();
                var rows = new List<string[]>();
                rows.Add(new[] { "Motion Axis", sub.MotionType.ToString() });
                rows.Add(new[] { "Iterations", $"{sub.IterationsCompleted}" });
                // Movement is stored in radians and displayed in degrees.
                rows.Add(new[] { "Movement (deg)", $"{sub.MovementRad * (180.0 / Math.PI):F4}" });
                if (!string.IsNullOrEmpty(sub.CsvFileName)) {
                    rows.Add(new[] { "Data File", sub.CsvFileName });
                }
                rows.Add(new[] { "Status", TestStatusToDisplayStringConverter.ToDisplayString(sub.Status) });
                colors[Tuple.Create(rows.Count - 1, 1)] = StatusColor(sub.Status);
                rows.Add(new[] { "Backlash X (urad)", OptDbl(sub.XAvgDiffArcsec) });
                if (specArcsec.HasValue && sub.XAvgDiffArcsec.HasValue) {
                    colors[Tuple.Create(rows.Count - 1, 1)] = Math.Abs(sub.XAvgDiffArcsec.Value) <= specArcsec.Value ? CellColorGood : CellColorBad;
                }
                rows.Add(new[] { "Backlash Y (urad)", OptDbl(sub.YAvgDiffArcsec) });
                if (specArcsec.HasValue && sub.YAvgDiffArcsec.HasValue) {
                    colors[Tuple.Create(rows.Count - 1, 1)] = Math.Abs(sub.YAvgDiffArcsec.Value) <= specArcsec.Value ? CellColorGood : CellColorBad;
                }
                rows.Add(new[] { "Backlash Std X (urad)", OptDbl(sub.XStdArcsec) });
                rows.Add(new[] { "Backlash Std Y (urad)", OptDbl(sub.YStdArcsec) });
                rows.Add(new[] { "Stability X (urad)", OptDbl(sub.TestStabilityXAsec) });
                rows.Add(new[] { "Stability Y (urad)", OptDbl(sub.TestStabilityYAsec) });
                rows.Add(new[] { "LR Az Error (urad)", OptDbl(sub.AzMeanArcsec) });
                rows.Add(new[] { "LR El Error (urad)", OptDbl(sub.ElMeanArcsec) });
                rows.Add(new[] { "Stability Az (urad)", OptDbl(sub.SystemStabilityAzAsec) });
                rows.Add(new[] { "Stability El (urad)", OptDbl(sub.SystemStabilityElAsec) });

                AddTable(new[] { 2.5, 3.0 }, null, ToArray(rows), true, colors);
                AddSpace(Unit.FromInch(0.125));
            }

            // Local function declared after its uses, which C# allows. Null values show "—", and
            // present values are converted from arcsec to urad with three decimals.
            string OptDbl(double? v) => v.HasValue ? Angle.ArcsecToUrad(v.Value).ToString("F3") : "—";
        }

        #endregion Backlash

        #region Repeatability

        /// <summary>
        /// One table per repeatability sub-test. The Az/El range rows appear only when set, so the
        /// row indices of the later cells vary and each color key is taken right after its row is
        /// added.
        /// </summary>
        private void AddRepeatabilityResults() {
            string OptDbl(double? v) => v.HasValue ? Angle.ArcsecToUrad(v.Value).ToString("F3") : "—";
            if (_session.RepeatabilityResults.Count == 0) {
                AddText("No repeatability data recorded.");
                return;
            }
            foreach (RepeatabilitySubTestResults sub in _session.RepeatabilityResults) {
                AddHeading3(sub.TestName);
                // Only the two known test names have a spec. Any other name gets null, and its X/Y
                // rows stay uncolored.
                double? specArcsec = sub.TestName == "Home Repeatability" ? _config.Repeatability.HomeRepeat.SpecArcsec
                    : sub.TestName == "Random Repeatability" ? _config.Repeatability.RandomRepeat.SpecArcsec
                    : null;
                var colors = new Dictionary<Tuple<int, int>, Color>();
                var rows = new List<string[]>();
                rows.Add(new[] { "Motion Axis", sub.MotionType.ToString() });
                rows.Add(new[] { "Iterations", $"{sub.IterationsCompleted}" });
                if (sub.MinAzRad != null) {
                    rows.Add(new[] { "Min Az (rad)", $"{sub.MinAzRad.Value:F6}" });
                }
                if (sub.MaxAzRad != null) {
                    rows.Add(new[] { "Max Az (rad)", $"{sub.MaxAzRad.Value:F6}" });
                }
                if (sub.MinElRad != null) {
                    rows.Add(new[] { "Min El (rad)", $"{sub.MinElRad.Value:F6}" });
                }
                if (sub.MaxElRad != null) {
                    rows.Add(new[] { "Max El (rad)", $"{sub.MaxElRad.Value:F6}" });
                }
                if (!string.IsNullOrEmpty(sub.CsvFileName)) {
                    rows.Add(new[] { "Data File", sub.CsvFileName });
                }
                rows.Add(new[] { "Status", TestStatusToDisplayStringConverter.ToDisplayString(sub.Status) });
                colors[Tuple.Create(rows.Count - 1, 1)] = StatusColor(sub.Status);
                rows.Add(new[] { "Repeatability X (urad)", OptDbl(sub.XStdArcsec) });
                if (specArcsec.HasValue && sub.XStdArcsec.HasValue) {
                    // The standard deviation is compared directly against the spec, without a
                    // magnitude, inclusive of equality.
                    colors[Tuple.Create(rows.Count - 1, 1)] = sub.XStdArcsec.Value <= specArcsec.Value ? CellColorGood : CellColorBad;
                }
                rows.Add(new[] { "Repeatability Y (urad)", OptDbl(sub.YStdArcsec) });
                if (specArcsec.HasValue && sub.YStdArcsec.HasValue) {
                    colors[Tuple.Create(rows.Count - 1, 1)] = sub.YStdArcsec.Value <= specArcsec.Value ? CellColorGood : CellColorBad;
                }
                rows.Add(new[] { "Stability X (urad)", OptDbl(sub.TestStabilityXAsec) });
                rows.Add(new[] { "Stability Y (urad)", OptDbl(sub.TestStabilityYAsec) });
                rows.Add(new[] { "Repeatability Az (urad)", OptDbl(sub.AzStdArcsec) });
                rows.Add(new[] { "Repeatability El (urad)", OptDbl(sub.ElStdArcsec) });
                rows.Add(new[] { "Stability Az (urad)", OptDbl(sub.SystemStabilityAzAsec) });
                rows.Add(new[] { "Stability El (urad)", OptDbl(sub.SystemStabilityElAsec) });

                AddTable(new[] { 2.5, 3.0 }, null, ToArray(rows), true, colors);
                AddSpace(Unit.FromInch(0.125));
            }
        }

        #endregion Repeatability

        #region Accuracy

        /// <summary>
        /// One table per accuracy sub-test, followed by an optional residual plot from its CSV.
        /// Only the interpolation result and a detected stiction are colored. Optional metrics are
        /// added only when present, and a missing range result also means no spec coloring.
        /// </summary>
        private void AddAccuracyResults() {
            if (_session.AccuracyResults.Count == 0) {
                AddText("No accuracy data recorded.");
                return;
            }
            foreach (AccuracySubTestResults sub in _session.AccuracyResults) {
                AddHeading3(sub.TestName);
                double? specArcsec = _config.Accuracy.FirstOrDefault(c => c.Name == sub.TestName)?.SpecArcsec;
                var colors = new Dictionary<Tuple<int, int>, Color>();
                var rows = new List<string[]>();
                rows.Add(new[] { "Motion Axis", sub.MotionType.ToString() });
                rows.Add(new[] { "Meas Per Line", $"{sub.MeasPerLine}" });
                rows.Add(new[] { "Lines to Measure", $"{sub.LinesToMeas}" });
                rows.Add(new[] { "Lines Per Disk", $"{sub.LinesPerDisk}" });
                rows.Add(new[] { "Steps Completed", $"{sub.StepsCompleted}" });
                if (!string.IsNullOrEmpty(sub.CsvFileName)) {
                    rows.Add(new[] { "Data File", sub.CsvFileName });
                }
                rows.Add(new[] { "Status", TestStatusToDisplayStringConverter.ToDisplayString(sub.Status) });
                colors[Tuple.Create(rows.Count - 1, 1)] = StatusColor(sub.Status);
                if (sub.RangeResidualArcsec is double range) {
                    rows.Add(new[] { "Interpolation Accuracy Result (urad)", $"{Angle.ArcsecToUrad(range):F3}" });
                    if (specArcsec.HasValue) {
                        // The peak-to-peak range is compared in arcseconds against the matching
                        // config spec, inclusive.
                        colors[Tuple.Create(rows.Count - 1, 1)] = range <= specArcsec.Value ? CellColorGood : CellColorBad;
                    }
                }
                if (sub.MaxErrorArcsec is double maxErr) {
                    rows.Add(new[] { "Max Error (urad)", $"{Angle.ArcsecToUrad(maxErr):F3}" });
                }
                if (sub.RmsErrorArcsec is double rms) {
                    rows.Add(new[] { "RMS Error (urad)", $"{Angle.ArcsecToUrad(rms):F3}" });
                }
                rows.Add(new[] { "Stiction Potentially Detected", sub.StictionDetected ? "Yes" : "No" });
                if (sub.StictionDetected) {
                    // A detected stiction is always marked with the bad color. A "No" answer is
                    // left uncolored rather than marked good.
                    colors[Tuple.Create(rows.Count - 1, 1)] = CellColorBad;
                }
                if (sub.TestStabilityXAsec is double stX) {
                    rows.Add(new[] { "Stability X (urad)", $"{Angle.ArcsecToUrad(stX):F3}" });
                }
                if (sub.TestStabilityYAsec is double stY) {
                    rows.Add(new[] { "Stability Y (urad)", $"{Angle.ArcsecToUrad(stY):F3}" });
                }
                if (sub.TestStabilityAzAsec is double stAz) {
                    rows.Add(new[] { "Stability Az (urad)", $"{Angle.ArcsecToUrad(stAz):F3}" });
                }
                if (sub.TestStabilityElAsec is double stEl) {
                    rows.Add(new[] { "Stability El (urad)", $"{Angle.ArcsecToUrad(stEl):F3}" });
                }
                AddTable(new[] { 2.5, 3.0 }, null, ToArray(rows), true, colors);
                AddSpace(Unit.FromInch(0.1));
                // As with Alpha3, a missing file or any plotting exception just leaves out the
                // image.
                if (!string.IsNullOrEmpty(sub.CsvFileName) && _session.SessionFolder != null) {
                    string csvPath = Path.Combine(_session.SessionFolder, sub.CsvFileName);
                    if (File.Exists(csvPath)) {
                        try {
                            byte[]? plotBytes = GenerateAccuracyPlot(csvPath, sub);
                            if (plotBytes != null) {
                                AddImage(1200, 400, plotBytes);
                            }
                        } catch {
                            // Skip plot on error
                        }
                    }
                }
                AddSpace(Unit.FromInch(0.125));
            }
        }

        /// <summary>
        /// Generates an Accuracy test residual plot from the saved CSV: the
        /// mean-normalized error against the mean-normalized LR actual angle, with
        /// dashed vertical markers at the encoder line spacing.
        /// </summary>
        private byte[]? GenerateAccuracyPlot(string csvPath, AccuracySubTestResults sub) {
            // Reads position columns 2 and 4 and error columns 7 and 9, picks the moving axis from
            // the motion type, and converts that axis's position from radians to arcseconds. Both
            // series are centred on their means before being plotted in urad. Returns null with
            // fewer than two parsed lines.
            string[] lines = File.ReadAllLines(csvPath);
            List<double> azErrors = new List<double>();
            List<double> elErrors = new List<double>();
            bool isAz = sub.MotionType == AccuracyMotionType.Azimuth;
            foreach (string line in lines) {
                if (line.StartsWith('%') || line.StartsWith("Iteration")) {
                    continue;
                }
                string[] values = line.Split(',');
                // Lines with fewer than ten fields, or whose four used fields fail to parse, are
                // skipped. Lines beginning with '%' and the "Iteration" header are skipped before
                // that.
                if (values.Length < 10 || !double.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double azPos) ||
                    !double.TryParse(values[4], NumberStyles.Float, CultureInfo.InvariantCulture, out double elPos) ||
                    !double.TryParse(values[7], NumberStyles.Float, CultureInfo.InvariantCulture, out double azError) ||
                    !double.TryParse(values[9], NumberStyles.Float, CultureInfo.InvariantCulture, out double elError)) {
                    continue;
                }
                double movingErr = isAz ? azError : elError;
                // Radians to arcseconds: × 180/π gives degrees, × 3600 gives arcseconds. For
                // example, 0.001 rad is about 206.26 asec.
                double movingPos = (isAz ? azPos : elPos) * (180.0 / Math.PI) * 3600.0;
                // For azimuth motion the plotted value is the moving error minus the moving
                // position. For any other motion it is the error plus half the position. The value
                // goes into elErrors and the position into azErrors, and these lists are the Y and
                // X series below.
                double stepAz = isAz ? movingErr - movingPos : movingErr + movingPos / 2.0;
                azErrors.Add(movingPos);
                elErrors.Add(stepAz);
            }
            if (azErrors.Count < 2) {
                return null;
            }
            // Subtracting each series' mean puts both axes around zero, which is what the
            // "mean-normalized" axis label refers to.
            double meanAngle = azErrors.Average();
            double meanResidual = elErrors.Average();
            double[] xs = azErrors.Select(a => Angle.ArcsecToUrad(a - meanAngle)).ToArray();
            double[] ys = elErrors.Select(r => Angle.ArcsecToUrad(r - meanResidual)).ToArray();

            var plot = new ScottPlot.Plot();
            plot.FigureBackground.Color = ScottPlot.Colors.White;
            plot.DataBackground.Color = ScottPlot.Colors.White;
            var series = plot.Add.Scatter(xs, ys);
            series.LineWidth = 1;
            series.MarkerSize = 0;
            series.Color = ScottPlot.Colors.Blue;
            // 1296000 arcsec is a full 360° circle, so this is the angular pitch of one encoder
            // line, in urad. For example, 3600 lines per disk give 360 asec per line.
            double encoderLineSpacing = Angle.ArcsecToUrad(1296000.0 / sub.LinesPerDisk);
            double halfRange = encoderLineSpacing * sub.LinesToMeas;
            // Draws LinesToMeas - 1 dashed markers, one pitch apart and centred on zero. For
            // example, with 4 lines measured the markers fall at -1, 0 and +1 pitch, since i × s -
            // 2s for i = 1..3.
            for (int i = 1; i < sub.LinesToMeas; i++) {
                var encoderLine = plot.Add.VerticalLine(encoderLineSpacing * i - halfRange / 2.0);
                encoderLine.Color = ScottPlot.Colors.Gray.WithAlpha(80);
                encoderLine.LinePattern = ScottPlot.LinePattern.Dashed;
                encoderLine.LineWidth = 1;
            }
            plot.Title(sub.TestName);
            plot.XLabel("LR Actual Angle, mean-normalized (urad)");
            plot.YLabel("Error (urad)");
            return plot.GetImageBytes(1200, 400, ScottPlot.ImageFormat.Bmp);
        }

        #endregion Accuracy

        #region Wobble

        /// <summary>
        /// Shows a summary table, then per-direction tables for CW and CCW, then one residual plot.
        /// The section is skipped only when there is no wobble data at all or neither direction was
        /// recorded.
        /// </summary>
        private void AddWobbleResults() {
            WobbleSubTestResults? w = _session.Wobble;
            if (w == null || (w.Cw == null && w.Ccw == null)) {
                AddText("No wobble data recorded.");
                return;
            }
            var colors = new Dictionary<Tuple<int, int>, Color>();
            var sumRows = new List<string[]>();
            sumRows.Add(new[] { "Initial Direction", w.InitialDirection.ToString() });
            sumRows.Add(new[] { "Measurement Count", $"{w.MeasurementCount}" });
            sumRows.Add(new[] { "Travel (°)", $"{w.TravelDeg}" });
            sumRows.Add(new[] { "Both Directions", w.BothDirections ? "Yes" : "No" });
            sumRows.Add(new[] { "Steps Completed", $"{w.StepsCompleted}" });
            if (!string.IsNullOrEmpty(w.CsvFileName)) {
                sumRows.Add(new[] { "Data File", w.CsvFileName });
            }
            sumRows.Add(new[] { "Status", TestStatusToDisplayStringConverter.ToDisplayString(w.Status) });
            colors[Tuple.Create(sumRows.Count - 1, 1)] = StatusColor(w.Status);
            AddTable(new[] { 2.5, 3.0 }, null, ToArray(sumRows), true, colors);
            AddSpace(Unit.FromInch(0.1));

            if (w.Cw != null) {
                AddWobbleDirectionResults("Clockwise (CW)", w.Cw);
            }
            if (w.Ccw != null) {
                AddWobbleDirectionResults("Counter-Clockwise (CCW)", w.Ccw);
            }

            // The plot is drawn from the single wobble CSV, and failures only drop the image.
            if (!string.IsNullOrEmpty(w.CsvFileName) && _session.SessionFolder != null) {
                string csvPath = Path.Combine(_session.SessionFolder, w.CsvFileName);
                if (File.Exists(csvPath)) {
                    try {
                        byte[]? plotBytes = GenerateWobbleResidualPlot(csvPath, w);
                        if (plotBytes != null) {
                            AddImage(1200, 400, plotBytes);
                        }
                    } catch {
                        // Skip plot on error
                    }
                }
            }
            AddSpace(Unit.FromInch(0.125));
        }

        /// <summary>
        /// When travel is out of tolerance, only the actual travel and a red "analysis skipped" row
        /// are shown. Otherwise the present residual and stability metrics are listed in urad,
        /// followed by spec rows for the order-9 max and std.
        /// </summary>
        private void AddWobbleDirectionResults(string label, WobbleDirectionResults d) {
            AddHeading3(label);
            var colors = new Dictionary<Tuple<int, int>, Color>();
            var rows = new List<string[]>();
            rows.Add(new[] { "Actual Travel (°)", $"{d.ActualTravelDeg:F3}" });
            if (d.TravelOutOfTolerance) {
                rows.Add(new[] { "Travel Out of Tolerance", "Yes — analysis skipped" });
                colors[Tuple.Create(rows.Count - 1, 1)] = CellColorBad;
            } else {
                if (d.MaxResidualOrder4Asec is double order4MaxUrad) {
                    rows.Add(new[] { "Max Residual, Order 4 (urad)", $"{Angle.ArcsecToUrad(order4MaxUrad):F3}" });
                }
                if (d.StdResidualOrder4Asec is double order4StdUrad) {
                    rows.Add(new[] { "Std Residual, Order 4 (urad)", $"{Angle.ArcsecToUrad(order4StdUrad):F3}" });
                }
                if (d.MaxResidualOrder6Asec is double order6MaxUrad) {
                    rows.Add(new[] { "Max Residual, Order 6 (urad)", $"{Angle.ArcsecToUrad(order6MaxUrad):F3}" });
                }
                if (d.StdResidualOrder6Asec is double order6StdUrad) {
                    rows.Add(new[] { "Std Residual, Order 6 (urad)", $"{Angle.ArcsecToUrad(order6StdUrad):F3}" });
                }
                if (d.MaxResidualOrder9Asec is double order9MaxUrad) {
                    rows.Add(new[] { "Max Residual, Order 9 (urad)", $"{Angle.ArcsecToUrad(order9MaxUrad):F3}" });
                }
                if (d.StdResidualOrder9Asec is double order9StdUrad) {
                    rows.Add(new[] { "Std Residual, Order 9 (urad)", $"{Angle.ArcsecToUrad(order9StdUrad):F3}" });
                }
                if (d.TestStabilityXAsec is double stX) {
                    rows.Add(new[] { "Stability X (urad)", $"{Angle.ArcsecToUrad(stX):F3}" });
                }
                if (d.TestStabilityYAsec is double stY) {
                    rows.Add(new[] { "Stability Y (urad)", $"{Angle.ArcsecToUrad(stY):F3}" });
                }
                if (d.TestStabilityAzAsec is double stAz) {
                    rows.Add(new[] { "Stability Az (urad)", $"{Angle.ArcsecToUrad(stAz):F3}" });
                }
                if (d.TestStabilityElAsec is double stEl) {
                    rows.Add(new[] { "Stability El (urad)", $"{Angle.ArcsecToUrad(stEl):F3}" });
                }
                WobbleTestConfig wobbleConfig = _config.Wobble;
                if (d.MaxResidualOrder9Asec is double order9Max) {
                    rows.Add(new[] { "Max Residual Spec (urad)", $"{Angle.ArcsecToUrad(wobbleConfig.MaxResidualSpecArcsec):F3}" });
                    // The order-9 rows are found by label because the optional rows before them
                    // shift their indices. The value cell, not the spec row, is colored by
                    // comparing the arcsecond value with the arcsecond spec.
                    int specRowIdx = rows.FindIndex(row => row[0] == "Max Residual, Order 9 (urad)");
                    if (specRowIdx >= 0) {
                        colors[Tuple.Create(specRowIdx, 1)] = order9Max <= wobbleConfig.MaxResidualSpecArcsec ? CellColorGood : CellColorBad;
                    }
                }
                if (d.StdResidualOrder9Asec is double order9Std) {
                    rows.Add(new[] { "Std Residual Spec (urad)", $"{Angle.ArcsecToUrad(wobbleConfig.StdResidualSpecArcsec):F3}" });
                    int specRowIdx = rows.FindIndex(row => row[0] == "Std Residual, Order 9 (urad)");
                    if (specRowIdx >= 0) {
                        colors[Tuple.Create(specRowIdx, 1)] = order9Std <= wobbleConfig.StdResidualSpecArcsec ? CellColorGood : CellColorBad;
                    }
                }
            }
            AddTable(new[] { 2.5, 3.0 }, null, ToArray(rows), true, colors);
            AddSpace(Unit.FromInch(0.125));
        }

        /// <summary>
        /// Generates a wobble residual plot from the saved CSV, one series per direction:
        /// the initially moved direction first, then the reversed one, each with its
        /// Order 9 Fourier fit removed, for every direction that was measured and is not
        /// out of tolerance.
        /// </summary>
        private byte[]? GenerateWobbleResidualPlot(string csvPath, WobbleSubTestResults w) {
            // CSV rows whose direction field equals the initial label go to the initial series.
            // Every other row, whatever its direction text, goes to the reversed series.
            string initial = w.InitialDirection == WobbleInitialDirection.Clockwise ? "CW" : "CCW";
            string reversed = w.InitialDirection == WobbleInitialDirection.Clockwise ? "CCW" : "CW";
            var initialPositionRad = new List<double>();
            var reversedPositionRad = new List<double>();
            var initialRss = new List<double>();
            var reversedRss = new List<double>();
            foreach (string line in File.ReadLines(csvPath)) {
                if (line.StartsWith("Iteration")) {
                    continue;
                }
                string[] values = line.Split(',');
                // Rows need at least 12 fields. The direction is read from field 1, the position
                // in radians from field 2, and the two step values from fields 7 and 9. The
                // "Iteration" header is skipped, and unparsable rows are dropped.
                if (values.Length < 12) {
                    continue;
                }
                string direction = values[1].Trim();
                if (!double.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double posRad) ||
                    !double.TryParse(values[7], NumberStyles.Float, CultureInfo.InvariantCulture, out double stepAz) ||
                    !double.TryParse(values[9], NumberStyles.Float, CultureInfo.InvariantCulture, out double stepEl)) {
                    continue;
                }
                // Each point's value is the root-sum-square of the two step values. For example, 3
                // and 4 give 5.
                double rss = Math.Sqrt(stepAz * stepAz + stepEl * stepEl);
                if (direction == initial) {
                    initialPositionRad.Add(posRad);
                    initialRss.Add(rss);
                } else {
                    reversedPositionRad.Add(posRad);
                    reversedRss.Add(rss);
                }
            }
            // Angle.Unwrap is applied to each direction's positions separately before the fits.
            var initialShifted = Angle.Unwrap(initialPositionRad.ToArray()).ToList();
            var reversedShifted = Angle.Unwrap(reversedPositionRad.ToArray()).ToList();
            double[]? initialOrder9 = null;
            double[]? reversedOrder9 = null;
            // A direction is fitted only with at least 19 points (2·9 + 1) and only when its own
            // result exists and is within travel tolerance, which matches the summary and table
            // rules. The residuals left after removing a 9th-order fit are what gets plotted.
            if (initialShifted.Count >= 19 && (w.InitialDirection == WobbleInitialDirection.Clockwise ? w.Cw : w.Ccw) is WobbleDirectionResults initialDir && !initialDir.TravelOutOfTolerance) {
                initialOrder9 = FourierFit.Residuals(initialShifted, initialRss, 9);
            }
            if (reversedShifted.Count >= 19 && (w.InitialDirection == WobbleInitialDirection.Clockwise ? w.Ccw : w.Cw) is WobbleDirectionResults reversedDir && !reversedDir.TravelOutOfTolerance) {
                reversedOrder9 = FourierFit.Residuals(reversedShifted, reversedRss, 9);
            }
            // With neither direction fitted there is nothing to draw, and the caller then adds no
            // image.
            if (initialOrder9 == null && reversedOrder9 == null) {
                return null;
            }
            // Both series are measured from one origin: the first initial-direction position, or
            // the first reversed one if the initial list is empty. The X axis is the absolute
            // distance from that origin in degrees, so both directions share one 0° start.
            double rStart = initialShifted.Count > 0 ? initialShifted[0] : (reversedShifted.Count > 0 ? reversedShifted[0] : 0.0);
            double[] initialDeg = initialShifted.Select(a => Math.Abs(a - rStart) * (180.0 / Math.PI)).ToArray();
            double[] reversedDeg = reversedShifted.Select(a => Math.Abs(a - rStart) * (180.0 / Math.PI)).ToArray();
            double[]? initialUrad = initialOrder9?.Select(Angle.ArcsecToUrad).ToArray();
            double[]? reversedUrad = reversedOrder9?.Select(Angle.ArcsecToUrad).ToArray();

            var plot = new ScottPlot.Plot();
            plot.FigureBackground.Color = ScottPlot.Colors.White;
            plot.DataBackground.Color = ScottPlot.Colors.White;
            if (initialUrad != null) {
                var initialSeries = plot.Add.Scatter(initialDeg, initialUrad);
                initialSeries.LegendText = $"{initial} Residual (Order 9)";
                initialSeries.LineWidth = 1;
                initialSeries.MarkerSize = 0;
                initialSeries.Color = ScottPlot.Colors.Blue;
            }
            if (reversedUrad != null) {
                var reversedSeries = plot.Add.Scatter(reversedDeg, reversedUrad);
                reversedSeries.LegendText = $"{reversed} Residual (Order 9)";
                reversedSeries.LineWidth = 1;
                reversedSeries.MarkerSize = 0;
                reversedSeries.Color = ScottPlot.Colors.DarkRed;
            }
            plot.ShowLegend();
            plot.Title("Wobble Residuals (AC RSS, Order 9 Fourier Fit Removed)");
            plot.XLabel("Angle (°)");
            plot.YLabel("Residual (urad)");
            return plot.GetImageBytes(1200, 400, ScottPlot.ImageFormat.Bmp);
        }

        #endregion Wobble

        #region Helpers

        /// <summary>
        /// Maps a test status to a cell color: good for Complete, warn for Partial or Stopped, bad
        /// for Error, and no color for any other value.
        /// </summary>
        private Color StatusColor(TestStatus status) => status switch {
            TestStatus.Complete => CellColorGood,
            TestStatus.Partial or TestStatus.Stopped => CellColorWarn,
            TestStatus.Error => CellColorBad,
            _ => CellColorNone,
        };

        /// <summary>
        /// Copies a list of row arrays into a rectangular array sized by the first row. Each later
        /// row must have at least that many cells. An empty list gives a 0×2 array, so AddTable
        /// still receives a two-column shape.
        /// </summary>
        private static string[,] ToArray(List<string[]> rows) {
            int cols = rows.Count > 0 ? rows[0].Length : 2;
            string[,] data = new string[rows.Count, cols];
            for (int i = 0; i < rows.Count; i++) {
                for (int j = 0; j < cols; j++) {
                    data[i, j] = rows[i][j];
                }
            }
            return data;
        }

        /// <summary>
        /// Formats a nullable value with four decimals by default. Null is shown as "—".
        /// </summary>
        internal static string um(double? v, string fmt = "F4") => v.HasValue ? v.Value.ToString(fmt) : "—";

        /// <summary>
        /// Same as um, but the default format is two decimals.
        /// </summary>
        internal static string un(double? v, string fmt = "F2") => v.HasValue ? v.Value.ToString(fmt) : "—";

        #endregion Helpers
    }
}
