/*
 * Runs the TMV analysis page: the user picks a flip CSV, a room environment text file, a
 * calibration JSON and a reprocessing JSON, and Analyze turns them into a PDF report and an
 * updated calibration file. LoadData reads the room data first, because FlipData interpolates room
 * readings onto every flip timestamp in its constructor. It then loads the flip rows, the
 * ScannerModel and the reprocessing values. ProcessTmv changes both the FlipData deltas and the
 * ScannerModel in place: it drops outlier rows, may refit A2 and A2_s against head temperature,
 * and, when too many flips are out of spec, recompensates the raw measurements and fits again. The
 * JSON saved afterwards therefore carries whatever parameter changes that processing made.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
// ReSharper disable NotAccessedField.Local

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

internal partial class TmvAnalysisPageViewModel : ControllerViewModel, INavigationAware
{
    #region nested classes
    /// <summary>
    /// Each value picks both a dialog filter from FileFilters and the path property that GetFile
    /// fills.
    /// </summary>
    internal enum FileType { Flip, RoomEnv, Parameter, Reprocessing }

    internal enum SensorLocation { LR, Room }

    internal enum SensorType { AirTemperature, Pressure, Humidity, HeadTemperature }

    /// <summary>
    /// This is a value type, so UpdateResults takes it by ref so that its writes reach the caller's
    /// copy. The Pct fields hold fractions, not percentages; ProcessTmv compares them against 0.01.
    /// </summary>
    internal struct TmvResults(string lrName, string operatorName, DateTime start, DateTime stop)
    {
        /// <summary>
        /// Limit that UpdateResults compares against the absolute azimuth and elevation deltas, in
        /// the units of the raw CSV delta columns, before FlipResult's scaling by a million.
        /// </summary>
        public static double CustomerSpec => 3.490658503988659e-05;

        public string       LrName                 { get; } = lrName;
        public string       OperatorName           { get; } = operatorName;
        public DateTime     AnalysisDateTime       { get; init; } = DateTime.Now;
        public DateTime     DataCollectionStart    { get; } = start;
        public DateTime     DataCollectionStop     { get; } = stop;
        public int          FlipTotalCount         { get; set; } = 0;
        public int          FlipFailCount          { get; set; } = 0;
        public int          AzOutSpecCount         { get; set; } = 0;
        public int          ElOutSpecCount         { get; set; } = 0;
        public double       AzOutFailSpecPct       { get; set; } = 0;
        public double       ElOutFailSpecPct       { get; set; } = 0;
        public double       AzOutSpecPct           { get; set; } = 0;
        public double       ElOutSpecPct           { get; set; } = 0;
    }

    /// <summary>
    /// Holds one row per flip: front and back measurements and deltas (columns azimuth, elevation,
    /// range), the scanner environment (head temperature, air temperature, pressure, humidity) and
    /// room readings interpolated to each flip time. RemoveOutliers, ComputeAndApplyNewA2AndSlope
    /// and ReprocessData all rewrite Deltas in place, so the order in which they are called changes
    /// the results.
    /// </summary>
    internal class FlipData
    {
        private readonly DateTime[] _timestamps;

        private readonly double[,] _front;
        private readonly double[,] _back;

        /// <summary>
        /// Every matrix must have one row per timestamp, and the timestamps must not be empty,
        /// because Start and Stop index the first and last entries.
        /// </summary>
        public FlipData(DateTime[] timestamps, string[] names, double[,] front, double[,] back, double[,] deltas, double[,] env, RoomData roomData)
        {
            _timestamps = timestamps;
            Names = names;
            _front = front;
            _back = back;
            Deltas = deltas;
            Env = env;
            RoomEnv = InterpolateRoomEnv(roomData);
        }

        /// <summary>
        /// For each flip time, the code takes the two room rows nearest in time and interpolates
        /// linearly between them. For example, with room rows at 10:00 (20.0) and 10:10 (22.0) and
        /// a flip at 10:04, d1 = 240 and d2 = 600, so the value is 20.0 + 2.0 × 0.4 = 20.8. A flip
        /// outside the room span is extrapolated from its two nearest rows.
        /// </summary>
        private double[,] InterpolateRoomEnv(RoomData roomData)
        {
            var interpolated = new double[_timestamps.Length, 3];
            for (var i = 0; i < _timestamps.Length; i++)
            {
                // Pairs each room index with its absolute tick distance from this flip, sorts by
                // that distance and keeps the two closest indices.
                var indices = roomData.Timestamps
                    .Select((dt, idx) => new { Index = idx, Diff = Math.Abs((dt - _timestamps[i]).Ticks) })
                    .OrderBy(x => x.Diff)
                    .Take(2)
                    .Select(x => x.Index).ToArray();

                // An exact time match copies the room row unchanged and skips the division.
                if (roomData.Timestamps[indices[0]] == _timestamps[i])
                {
                    interpolated.SetRow(i, roomData.Env.GetRow(indices[0]));
                }
                else
                {
                    // Sorting by index puts the earlier file row first. d1 can then be negative or
                    // larger than d2, and the same formula extrapolates.
                    Array.Sort(indices);
                    var d1 = (_timestamps[i] - roomData.Timestamps[indices[0]]).TotalSeconds;
                    var d2 = (roomData.Timestamps[indices[1]] - roomData.Timestamps[indices[0]]).TotalSeconds;
                    // Two room rows with the same timestamp make d2 zero. The exception aborts
                    // construction, and LoadFlipData then returns null.
                    if (d2 == 0)
                    {
                        throw new DivideByZeroException();
                    }

                    interpolated.SetRow(i, Elementwise.Add(roomData.Env.GetRow(indices[0]),
                        Elementwise.Multiply(Elementwise.Subtract(roomData.Env.GetRow(indices[1]),
                            roomData.Env.GetRow(indices[0])), d1 / d2)));
                }
            }

            return interpolated;
        }

        public string[] Names { get; }
        private double[,] Deltas { get; }
        public double[,] Env { get; }
        private double[,] RoomEnv { get; }

        /// <summary>
        /// Returns the azimuth or elevation delta column multiplied by a million. NaN rows stay
        /// NaN, and any other axis string gives an empty array.
        /// </summary>
        public double[] FlipResult(string axis)
        {
            return axis switch
            {
                "Azimuth" => Deltas.GetCol(0).Select(d => d * 1e6).ToArray(),
                "Elevation" => Deltas.GetCol(1).Select(d => d * 1e6).ToArray(),
                _ => [],
            };
        }

        /// <summary>
        /// LR columns follow the Env layout built in LoadFlipData. Room columns follow
        /// LoadRoomData's order (air temperature, pressure, humidity), so HeadTemperature and any
        /// unknown combination give an empty array.
        /// </summary>
        public double[] SensorData(SensorLocation location, SensorType sensor)
        {
            switch (location)
            {
                case SensorLocation.LR:
                    switch (sensor)
                    {
                        case SensorType.HeadTemperature:
                            return Env.GetCol(0);
                        case SensorType.AirTemperature:
                            return Env.GetCol(1);
                        case SensorType.Pressure:
                            return Env.GetCol(2);
                        case SensorType.Humidity:
                            return Env.GetCol(3);
                        default:
                            return [];
                    }
                case SensorLocation.Room:
                    switch (sensor)
                    {
                        case SensorType.AirTemperature:
                            return RoomEnv.GetCol(0);
                        case SensorType.Pressure:
                            return RoomEnv.GetCol(1);
                        case SensorType.Humidity:
                            return RoomEnv.GetCol(2);
                        default:
                            return [];
                    }
                default:
                    return [];
            }
        }

        /// <summary>
        /// These read the first and last rows in file order, not the minimum and maximum times.
        /// </summary>
        public DateTime Start => _timestamps[0];
        public DateTime Stop => _timestamps[^1];
        public double DataCollectionTime => (Stop - Start).TotalHours;

        public double[] TimestampHours => _timestamps.Select(dt => (dt - Start).TotalHours).ToArray();
        private int TotalAttempt => _timestamps.Length;
        /// <summary>
        /// A flip counts as a success when its azimuth delta is not NaN, so rows blanked by
        /// RemoveOutliers count as failures.
        /// </summary>
        private int TotalSuccess => TotalAttempt - Deltas.GetCol(0).Count(double.IsNaN);

        private double HeadTempRange => Elementwise.Spread(Env.GetCol(0));

        /// <summary>
        /// Both conditions must hold. For example, 900 successes with a head temperature spread of
        /// 3 give false, and the fit is skipped.
        /// </summary>
        public bool A2SlopeSolvable => TotalSuccess > 800 && HeadTempRange > 4;

        /// <summary>
        /// Fits elevation delta / 4 against head temperature minus model.Tc over the rows where the
        /// elevation delta is not NaN. It adds the fitted offset and slope to A2 and A2_s, then
        /// subtracts four times the fitted line from the elevation deltas. Each call adds to the
        /// model again, so calling it twice applies two corrections.
        /// </summary>
        public void ComputeAndApplyNewA2AndSlope(ScannerModel model)
        {
            var xData = Env.GetCol(0);
            var yData = Deltas.GetCol(1);
            var successIndices = yData.Select((value, index) => new { value, index })
                .Where(x => !double.IsNaN(x.value))
                .Select(x => x.index)
                .ToArray();
            // The x values are head temperature relative to Tc, and the y values are the quartered
            // elevation deltas of the successful rows only.
            var reg = new ScottPlot.Statistics.LinearRegression(successIndices.Select(i => xData[i] - model.Tc).ToArray(),
                successIndices.Select(i => yData[i] / 4).ToArray());
            model.A2 += reg.Offset;
            model.A2_s += reg.Slope;
            // With offset 1e-6, slope 2e-7 and head temperature Tc + 3, the subtracted value is 4
            // × (1e-6 + 6e-7) = 6.4e-6. The factor of 4 undoes the division by 4 used in the fit.
            var relativeToThermalDataCenter = Env.GetCol(0).Select(ht => 4 * (reg.Offset + reg.Slope * (ht - model.Tc))).ToArray();
            // NaN rows stay NaN, because subtracting from NaN gives NaN.
            Deltas.SetCol(1, Elementwise.Subtract(yData, relativeToThermalDataCenter));
        }

        /// <summary>
        /// A row is marked as failed when the standard deviation of its three deltas exceeds six
        /// times the mean of the non-NaN row deviations. For example, with a mean of 2e-5 the
        /// threshold is 1.2e-4.
        /// </summary>
        public void RemoveOutliers()
        {
            var standardDeviations = Enumerable.Range(0, Deltas.NumRows()).Select(r => Deltas.GetRow(r).StandardDeviation()).ToArray();
            // If every row deviation is NaN, the threshold becomes NaN. Every comparison against
            // it is then false, so no row is removed.
            var threshold = 6 * standardDeviations.Where(s => !double.IsNaN(s)).DefaultIfEmpty(double.NaN).Average();
            for (var r = 0; r < Deltas.NumRows(); r++)
            {
                if (standardDeviations[r] > threshold)
                {
                    // All three columns are set to NaN, so TotalSuccess and the fit both treat the
                    // row as failed.
                    Deltas.SetRow(r, [double.NaN, double.NaN, double.NaN]);
                }
            }
        }

        /// <summary>
        /// An empty dictionary leaves everything untouched. Otherwise the code strips the model's
        /// compensation from the raw front and back rows, applies the new parameter values,
        /// compensates again with head temperature, and rebuilds every delta row.
        /// </summary>
        public void ReprocessData(ScannerModel model, Dictionary<string, double> reprocessInfo)
        {
            if (reprocessInfo.Count == 0)
            {
                return;
            }

            // Uncompensation uses the model's current parameters, which is why ProcessTmv restores
            // the original A2 and A2_s before calling this method.
            for (var i = 0; i < _timestamps.Length; i++)
            {
                _front.SetRow(i, model.UnCompensate(_front.GetRow(i), Env[i, 0]));
                _back.SetRow(i, model.UnCompensate(_back.GetRow(i), Env[i, 0]));
            }

            // The keys come straight from the reprocessing JSON and are passed to
            // ScannerModel.SetValue by name.
            foreach (var kvp in reprocessInfo)
            {
                model.SetValue(kvp.Key, kvp.Value);
            }

            for (var i = 0; i < _timestamps.Length; i++)
            {
                _front.SetRow(i, model.Compensate(_front.GetRow(i), Env[i, 0]));
                _back.SetRow(i, model.Compensate(_back.GetRow(i), Env[i, 0]));
            }

            // Deltas are rebuilt completely from front and back. Rows that RemoveOutliers set to
            // NaN, and the earlier elevation detrending, are overwritten by the new values.
            for (var i = 0; i < _front.NumRows(); i++)
            {
                Deltas.SetRow(i, Elementwise.Subtract(_front.GetRow(i), FlipSight(_back.GetRow(i))));
            }
        }

        /// <summary>
        /// Maps a back-sight angle pair onto the front-sight frame. Azimuth moves by π toward the
        /// other side, and elevation becomes -π - el, so az -1.0 gives 2.1416 and el 0.1 gives
        /// -3.2416. Range is unchanged, and the copy leaves the caller's row intact.
        /// </summary>
        private static double[] FlipSight(double[] aer)
        {
            var flipped = Elementwise.Copy(aer);
            flipped[0] += (flipped[0] < 0) ? Math.PI : -Math.PI;
            flipped[1] = -Math.PI - flipped[1];
            return flipped;
        }

        public void UpdateResults(ref TmvResults results)
        {
            results.FlipTotalCount = TotalAttempt;
            results.FlipFailCount = TotalAttempt - TotalSuccess;
            // NaN deltas never compare greater than the spec, so failed flips are not counted as
            // out of spec.
            results.AzOutSpecCount = Deltas.GetCol(0).Count(d => Math.Abs(d) > TmvResults.CustomerSpec);
            results.ElOutSpecCount = Deltas.GetCol(1).Count(d => Math.Abs(d) > TmvResults.CustomerSpec);
            // These fractions are taken over all attempts and include the failures. For example,
            // 1000 attempts, 50 failures and 10 azimuth outliers give (50 + 10) / 1000 = 0.06.
            results.AzOutFailSpecPct = (1.0 * results.FlipFailCount + results.AzOutSpecCount) / TotalAttempt;
            results.ElOutFailSpecPct = (1.0 * results.FlipFailCount + results.ElOutSpecCount) / TotalAttempt;
            // These fractions are taken over successes only, so the same case gives 10 / 950 ≈
            // 0.0105. With zero successes, the double division gives NaN or infinity rather than
            // throwing.
            results.AzOutSpecPct = (1.0 * results.AzOutSpecCount) / TotalSuccess;
            results.ElOutSpecPct = (1.0 * results.ElOutSpecCount) / TotalSuccess;
        }
    }

    /// <summary>
    /// The parameterless constructor gives zero timestamps, which LoadData treats as a failed room
    /// load.
    /// </summary>
    internal class RoomData(DateTime[] timestamps, double[,] env)
    {
        public RoomData() : this([], new double[0, 0]) { }
        public DateTime[] Timestamps { get; } = timestamps;
        public double[,] Env { get; } = env;
    }
    #endregion

    #region Tools
    /// <summary>
    /// The navigation service is not kept. The UI service is stored for file dialogs, and every
    /// bound string starts empty, so CanAnalyze stays false until all four files are chosen.
    /// </summary>
    public TmvAnalysisPageViewModel(INavigationService _, IUiService uiService)
    {
        nk = uiService;
        InfoBar = new NmInfoBarViewModel();
        LrName = string.Empty;
        OperatorName = string.Empty;
        FlipFile = string.Empty;
        RoomEnvFile = string.Empty;
        ParameterFile = string.Empty;
        ReprocessingFile = string.Empty;
        _reprocessInfo = [];
        _pdfFilename = string.Empty;
    }
    #endregion

    #region Data Bindings
    public NmInfoBarViewModel InfoBar { get; }

    [ObservableProperty]
    private string lrName;

    [ObservableProperty]
    private string operatorName;

    [ObservableProperty]
    private string flipFile;

    [ObservableProperty]
    private string roomEnvFile;

    [ObservableProperty]
    private string parameterFile;

    [ObservableProperty]
    private string reprocessingFile;

    [ObservableProperty]
    private bool canAnalyze;

    [ObservableProperty]
    private bool reportAvailable;
    #endregion
    #region UI Callbacks

    /// <summary>
    /// When the LR name field is still empty, it is filled from the connected controller's host
    /// name. A name the user typed is left as it is.
    /// </summary>
    public void OnNavigatedTo(object parameter)
    {
        base.OnActivated();
        if (string.IsNullOrEmpty(LrName) && Controller.IsConnected)
        {
            LrName = Controller.HostName;
        }
    }

    public void OnNavigatedFrom()
    {
        base.OnDeactivated();
    }

    [RelayCommand]
    private async Task GetFlipFile()
    {
        await GetFile(FileType.Flip);
    }

    [RelayCommand]
    private async Task GetRoomEnvFile()
    {
        await GetFile(FileType.RoomEnv);
    }

    [RelayCommand]
    private async Task GetParameterFile()
    {
        await GetFile(FileType.Parameter);
    }

    [RelayCommand]
    private async Task GetReprocessingFile()
    {
        await GetFile(FileType.Reprocessing);
    }

    [RelayCommand]
    private async Task Analyze()
    {
        // The flag is cleared before loading, so a failed run does not leave an earlier report
        // marked as available.
        ReportAvailable = false;
        var data = await LoadData();
        if (data == null)
        {
            return;
        }

        var (flipData, model) = data.Value;

        // compute results
        try
        {
            // Both output files go into the host's calibration folder and share one timestamp, so
            // each report and its parameter file can be paired.
            var folder = PathHelper.CalibrationFolder(Controller.HostName);
            Directory.CreateDirectory(folder);
            var timestamp = $"{DateTime.Now:yyyyMMdd_HHmmss}";
            _pdfFilename = Path.Combine(folder, $"TMV_{timestamp}_Report.pdf");
            // ProcessTmv changes the model, so the JSON saved below contains the refitted and
            // reprocessed parameters.
            var results = ProcessTmv(flipData, model);
            var report = new Reports.TmvAnalysisReport(results, flipData);
            report.GenerateReport(_pdfFilename);

            var jsonFilename = Path.Combine(folder, $"TMV_{timestamp}_UpdatedParam.json");
            // The model is written in the "Calibration" form that LoadScannerModel can read back.
            FileIO.Save(jsonFilename, model.ToCalibration(), "Calibration");

            ReportAvailable = true;
            InfoBar.SetSuccess("TMV analysis complete.");
            await OpenReportFile();
        }
        catch (Exception ex)
        {
            // Any failure in processing, report generation or saving ends here. ReportAvailable
            // then stays false.
            ex.Dismiss();
            InfoBar.SetError("Unable to process TMV data or generate a report.", ex.Message);
        }

        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task OpenReportFolder()
    {
        try
        {
            // Explorer is launched with the calibration folder as its argument.
            Process.Start(new ProcessStartInfo
            {
                Arguments = PathHelper.CalibrationFolder(Controller.HostName),
                FileName = "explorer.exe"
            });
        }
        catch(Exception ex)
        {
            InfoBar.SetError($"Unable to open calibration log folder: {ex.Message}");
            ex.Dismiss($"Unable to open calibration log folder: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task OpenReportFile()
    {
        try
        {
            // Shell execution lets the operating system open the PDF with its associated
            // application. Before the first analysis, _pdfFilename is empty, and the resulting
            // error is shown in the InfoBar.
            Process.Start(new ProcessStartInfo
            {
                FileName = _pdfFilename,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            InfoBar.SetError($"Unable to open report file: {ex.Message}");
            ex.Dismiss($"Unable to open report file: {ex.Message}");
        }
        await Task.CompletedTask;
    }
    #endregion
    #region Private Helpers

    /// <summary>
    /// Filter strings in "label|pattern" form, one for each FileType. GetFile indexes this table
    /// directly.
    /// </summary>
    private static readonly Dictionary<FileType, string> FileFilters = new ()
    {
        { FileType.Flip, "Automeasure Flip CSV File (*.csv)|*.csv" },
        { FileType.RoomEnv, "Room Env Text File (*.txt)|*.txt" },
        { FileType.Parameter, "Current Calibration JSON File (*.json)|*.json" },
        { FileType.Reprocessing, "Matlab Reprocessing Info JSON File (*.json)|*.json" }
    };

    /// <summary>
    /// Holds the UI service that shows the open-file dialog.
    /// </summary>
    private readonly IUiService nk;
    /// <summary>
    /// LoadData fills this on each analysis, and ProcessTmv reads it. When it is empty, ProcessTmv
    /// skips parameter restoring, and ReprocessData changes nothing.
    /// </summary>
    private Dictionary<string, double> _reprocessInfo;
    private string _pdfFilename;

    /// <summary>
    /// CanAnalyze is dropped while the dialog is open and recomputed only after a file is chosen.
    /// </summary>
    private async Task GetFile(FileType fileType)
    {
        CanAnalyze = false;
        var filename = await nk.OpenFile(new OpenFileDialogOptions
        {
            Folder = PathHelper.UserMeasurementsFolder(Controller.HostName),
            Filters = [FileFilters[fileType]]
        });
        // A cancelled dialog returns here, so CanAnalyze stays false until another file is picked.
        if (filename ==  string.Empty) return;
        switch (fileType)
            {
                case FileType.Flip:
                    FlipFile = filename;
                    break;
                case FileType.RoomEnv:
                    RoomEnvFile = filename;
                    break;
                case FileType.Parameter:
                    ParameterFile = filename;
                    break;
                case FileType.Reprocessing:
                    ReprocessingFile = filename;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fileType), fileType, null);
            }
        // Analysis is enabled only when all four paths are non-empty.
        CanAnalyze =
            !string.IsNullOrEmpty(FlipFile) && 
            !string.IsNullOrEmpty(RoomEnvFile) &&
            !string.IsNullOrEmpty(ParameterFile) &&
            !string.IsNullOrEmpty(ReprocessingFile);
    }

    /// <summary>
    /// The tag returned by FileIO.Load selects how the file is read. A calibration object is
    /// converted through FromCalibration, a ScannerModel is deserialized directly, and any other
    /// tag throws.
    /// </summary>
    private ScannerModel LoadScannerModel()
    {
        return FileIO.Load(ParameterFile).Item1 switch
        {
            "Calibration" => ScannerModel.FromCalibration(FileIO.Load<Newtonsoft.Json.Linq.JObject>(ParameterFile, "Calibration")),
            "ScannerModel" => FileIO.Load<ScannerModel>(ParameterFile),
            _ => throw new ArgumentException("invalid calibration file")
        };
    }

    /// <summary>
    /// Loads the room data first, because the FlipData constructor interpolates it, then the flip
    /// data, the model and the reprocessing values. Each failure writes its own InfoBar error and
    /// returns null, so Analyze stops without processing.
    /// </summary>
    private async Task<(FlipData flipData, ScannerModel model)?> LoadData()
    {
        var roomData = await LoadRoomData();
        if (roomData.Timestamps.Length == 0)
        {
            InfoBar.SetError("Unable to load room environment data.", $"No timestamps found in '{RoomEnvFile}'.");
            return null;
        }

        var flipData = await LoadFlipData(roomData);
        if (flipData == null)
        {
            InfoBar.SetError("Unable to load flip data.", $"See log for details. File: '{FlipFile}'.");
            return null;
        }
        ScannerModel model;
        try
        {
            model = LoadScannerModel();
        }
        catch (Exception ex)
        {
            ex.Dismiss();
            InfoBar.SetError("Unable to load scanner model/calibration file.", ex.Message);
            return null;
        }

        try
        {
            // The dictionary is cleared first, so an empty or null JSON result, or a parse
            // failure, leaves no values from an earlier run.
            _reprocessInfo.Clear();
            var reprocessing = JsonConvert.DeserializeObject<Dictionary<string, double>>(await File.ReadAllTextAsync(ReprocessingFile));
            if (reprocessing is { Count: > 0 })
            {
                _reprocessInfo = reprocessing;
            }
        }
        catch (Exception ex)
        {
            ex.Dismiss();
            InfoBar.SetError("Unable to load reprocessing file.", ex.Message);
            return null;
        }

        return (flipData, model);
    }

    /// <summary>
    /// Parses the flip CSV on a thread-pool task. Any missing column, bad number, bad time or
    /// interpolation error is logged and turned into null.
    /// </summary>
    private async Task<FlipData?> LoadFlipData(RoomData roomData)
    {
        try
        {
            return await Task.Run(() =>
            {
                var flip = new CsvReader(FlipFile, true);
                var timestamps = flip.StringCol("Time").Select(DateTime.Parse).ToArray();
                var names = flip.StringCol("Name").ToArray();
                var front = new double[flip.Count, 3];
                var back = new double[flip.Count, 3];
                var deltas = new double[flip.Count, 3];
                var env = new double[flip.Count, 4];
                front.SetCol(0, flip.DoubleCol("FsMeasAz").ToArray());
                front.SetCol(1, flip.DoubleCol("FsMeasEl").ToArray());
                front.SetCol(2, flip.DoubleCol("FsMeasRg").ToArray());
                back.SetCol(0, flip.DoubleCol("BsMeasAz").ToArray());
                back.SetCol(1, flip.DoubleCol("BsMeasEl").ToArray());
                back.SetCol(2, flip.DoubleCol("BsMeasRg").ToArray());
                deltas.SetCol(0, flip.DoubleCol("deltaAz").ToArray());
                deltas.SetCol(1, flip.DoubleCol("deltaEl").ToArray());
                deltas.SetCol(2, flip.DoubleCol("deltaRg").ToArray());
                env.SetCol(0, flip.DoubleCol("HeadTemp").ToArray());
                env.SetCol(1, flip.DoubleCol("AirTemp").ToArray());
                // Pressure is divided by 100 before it is stored in the Env column.
                env.SetCol(2, flip.DoubleCol("AirPressure").Select(p => p / 100).ToArray());
                env.SetCol(3, flip.DoubleCol("Humidity").ToArray());

                return new FlipData(timestamps, names, front, back, deltas, env, roomData);
            });
        }
        catch (Exception ex)
        {
            ex.Dismiss();
            return null;
        }
    }

    /// <summary>
    /// The first field of the room line is parsed as both day/month and month/day, and the code
    /// returns the format whose result lies nearer the first flip timestamp. This settles lines
    /// where day and month can be swapped.
    /// </summary>
    private async Task<string> DetermineDateTimeString(string line, string delimiter)
    {
        // ReSharper disable once StringLiteralTypo
        string[] dateFormats = ["dd/MM/yyyy HH:mm:ss", "MM/dd/yyyy HH:mm:ss"];
        // FlipFile is read again here, and only its first Time entry is used as the reference.
        var flip = new CsvReader(FlipFile, true);
        var timestamps = flip.StringCol("Time").Select(DateTime.Parse).ToArray();
        var fields = line.Trim().Split($@"""{delimiter}""");
        var europeanParsed = DateTime.TryParseExact(fields[0].Replace("_", " ").Replace("\"", "").Replace("'", ":").Trim(),
            dateFormats[0],
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None,
            out DateTime europeanDate);
        var americanParsed = DateTime.TryParseExact(fields[0].Replace("_", " ").Replace("\"", "").Replace("'", ":").Trim(),
            dateFormats[1],
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None,
            out DateTime americanDate);
        await Task.CompletedTask;
        if(europeanParsed || americanParsed)
        {
            // A failed TryParseExact leaves DateTime.MinValue, which is far from the flip start,
            // so the parse that succeeded is normally chosen.
            return Math.Abs((europeanDate - timestamps[0]).TotalSeconds) < Math.Abs((americanDate - timestamps[0]).TotalSeconds) ? dateFormats[0] : dateFormats[1];
        }

        throw new Exception("unknown date format");
    }

    /// <summary>
    /// Parses the room environment text file into timestamps and rows of temperature, pressure and
    /// humidity. A short file, an unreadable delimiter or any exception gives an empty RoomData.
    /// </summary>
    private async Task<RoomData> LoadRoomData()
    {
        try
        {
            using var reader = new StreamReader(RoomEnvFile);
            // The first four lines are skipped as a header. A file that ends within them yields no
            // data.
            for (var i = 0; i < 4; i++)
            {
                if (await reader.ReadLineAsync() == null)
                {
                    return new RoomData();
                }
            }

            var lineNullable = await reader.ReadLineAsync();
            string delimiter;
            if (lineNullable != null)
            {
                // Skipping the first character drops the opening quote, so the first quoted span
                // found is the delimiter between fields. For example, "a","b" becomes a","b, which
                // captures a comma.
                var match = Regex.Match(lineNullable.Length > 0 ? lineNullable[1..] : lineNullable, @""""+"([^\"]*)\"");
                delimiter = match.Success ? match.Groups[1].Value : string.Empty;
            }
            else
            {
                return new RoomData();
            }

            if (string.IsNullOrEmpty(delimiter))
            {
                return new RoomData();
            }

            // The first data line alone sets the date format used for every later row.
            var dateFormat = await DetermineDateTimeString(lineNullable, delimiter);
            var timestamps = new List<DateTime>();
            var env = new List<double[]>();
            var line = lineNullable;
            do
            {
                // Only the first space is replaced. The underscore is turned back into a space
                // when fields[0] is parsed, and apostrophes become colons there.
                var idx = line.IndexOf(' ');
                if (idx != -1)
                {
                    line = line[..idx] + "_" + line[(idx + 1)..];
                }

                // Splitting on the quoted delimiter (for example "," ) removes the inner quotes,
                // and the Replace calls strip the outer ones.
                var fields = line.Trim().Split($@"""{delimiter}""");
                // Rows with fewer than five fields, or with temperature, pressure or humidity that
                // does not parse, are skipped without an error.
                if (fields.Length > 4 &&
                    double.TryParse(fields[2].Replace("\"", "").Trim(), out var temp) && 
                    double.TryParse(fields[3].Replace("\"", "").Trim(), out var pressure) && 
                    double.TryParse(fields[4].Replace("\"", "").Trim(), out var humidity))
                {
                    timestamps.Add(DateTime.ParseExact(fields[0].Replace("_", " ").Replace("\"", "").Replace("'", ":").Trim(), 
                        dateFormat, System.Globalization.CultureInfo.InvariantCulture));
                    // The temperature is converted from Fahrenheit to Celsius. For example, 68
                    // gives (68 - 32) / 1.8 = 20.
                    env.Add([(temp - 32) / 1.8, pressure, humidity]);
                }
                
                line = await reader.ReadLineAsync();
            } while (line != null);
            var envMatrix = new double[env.Count, 3];
            for (var i = 0; i < env.Count; i++)
            {
                envMatrix.SetRow(i, env[i]);
            }

            return new RoomData(timestamps.ToArray(), envMatrix);
        }
        catch (Exception ex)
        {
            // Parse errors, including an unknown date format, are logged here. LoadData then
            // reports the empty result as a room-load failure.
            ex.Dismiss();
            return new RoomData();
        }
    }

    /// <summary>
    /// Outliers are removed first, so they neither skew the fit nor count as successes. The spec
    /// counts are taken after the first fit and taken again at the end.
    /// </summary>
    private TmvResults ProcessTmv(FlipData flipData, ScannerModel model)
    {
        var results = new TmvResults(LrName, OperatorName, flipData.Start, flipData.Stop);
        flipData.RemoveOutliers();
        // The original A2 and A2_s are saved, so reprocessing can start from the parameters the
        // data was compensated with.
        var a2 = model.A2;
        var a2S = model.A2_s;
        if (flipData.A2SlopeSolvable)
        {
            flipData.ComputeAndApplyNewA2AndSlope(model);
        }
        flipData.UpdateResults(ref results);
        // Reprocessing runs when more than 1% of the successful flips are out of spec on either
        // axis.
        if (results.AzOutSpecPct > 0.01 || results.ElOutSpecPct > 0.01)
        {
            // The first fit is undone only when there are values to apply. Otherwise the fitted
            // parameters stay, and ReprocessData leaves Deltas unchanged.
            if (_reprocessInfo.Count > 0)
            {
                model.A2 = a2;
                model.A2_s = a2S;
            }
            flipData.ReprocessData(model, _reprocessInfo);
            if (flipData.A2SlopeSolvable)
            {
                flipData.ComputeAndApplyNewA2AndSlope(model);
            }
        }
        // The second call overwrites every count and fraction, so the report shows the final state
        // only.
        flipData.UpdateResults(ref results);
        return results;
    }
    #endregion
}
