using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using std = System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.ToolkitUI11.Calibration.Models;
using AlbeNex.LR.ToolkitUI11.Helpers;
using Renci.SshNet;
using System.IO.Compression;
using System.Collections.ObjectModel;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUI11.Calibration.ViewModels {
    /// <summary>
    /// This is the main 'document' view model for angle calibrations.  It is
    /// not recorded in JSON files
    /// </summary>
    internal partial class AngleCalDataVm : ControllerViewModel {
        /// <summary>
        /// Residual threshold for measurement points to have a good quality.
        /// </summary>
        public double QualityThreshold { get; private set; } = 30;

        /// <summary>
        /// Residual threshold for the solved Transforms to be considered a good fit.
        /// </summary>
        public double TransformFitThreshold { get; private set; } = 0.05;

        /// <summary>
        /// Residual threshold for the trihedral measurements to have a good quality.
        /// </summary>
        public double TrihedralQualityThreshold { get; private set; }

        /// <summary>
        /// Type of calibration being performed
        /// </summary>
        public AngleCalType AngleCalType { get; private set; }

        /// <summary>
        /// Indicates if this is a FAC
        /// </summary>
        public bool IsFac => AngleCalType == AngleCalType.Fac;

        /// <summary>
        /// Default sneakernet file name (used to import/export AngleCal JSONs
        /// to/from a viewer scanner)
        /// </summary>
        public static string DefaultFileName => "AngleCal";

        /// <summary>
        /// Default names of the data log folders
        /// </summary>
        private static string DefaultLogFolderName => "AngleCalDataLog";

        public DriveFile DriveFile { get; private set; } = new();

        public DriveFile? FbpDriveFile { get; private set; }

        public string VerboseLogFolder {
            get {
                // The folder name is fixed the first time it is read, so the dated name stays
                // stable for the session unless FromModel restores another one.
                if (_verboseLogFolder == string.Empty)
                    _verboseLogFolder = PathHelper.NameWithDate(DefaultLogFolderName);
                return _verboseLogFolder;
            }
            private set => _verboseLogFolder = value;
        }

        public string VerboseLogPath {
            get {
                string filename = VerboseLogFolder;
                // Reading this property creates the folder on disk as a side effect. It requires a
                // controller.
                string folder = Path.Combine(PathHelper.MeasurementsFolder(Controller!.HostName), filename);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Operator name
        /// </summary>
        [ObservableProperty]
        private string _operator = "";

        // Note that we use a HashSet so that each code only shows up once, even if it happened
        // many times.
        private HashSet<ActiveHealthCodeEventArgs> HealthCodes {
            get {
                HashSet<ActiveHealthCodeEventArgs> healthCodes = [];
                foreach (AngleCalViewVm view in Views)
                    healthCodes.UnionWith(view.HealthCodes);
                return healthCodes;
            }
        }

        /// <summary>
        /// If no target is measured, this returns DateTime.MaxValue, and FinishTime returns
        /// DateTime.MinValue. Both values are then saved as they are.
        /// </summary>
        private DateTime StartTime {
            get {
                var startTime = DateTime.MaxValue;
                foreach (AngleCalViewVm view in Views) {
                    foreach (var target in view.Targets) {
                        if (target.IsMeasured && target.MeasurementTime < startTime)
                            startTime = target.MeasurementTime;
                    }
                }

                return startTime;
            }
        }

        private DateTime FinishTime {
            get {
                var finishTime = DateTime.MinValue;
                foreach (AngleCalViewVm view in Views) {
                    foreach (var target in view.Targets) {
                        if (target.IsMeasured && target.MeasurementTime > finishTime)
                            finishTime = target.MeasurementTime;
                    }
                }

                return finishTime;
            }
        }

        /// <summary>
        /// A document with no views counts as incomplete, even though All on an empty set would be
        /// true.
        /// </summary>
        public bool MeasurementsComplete => Views.Count > 0 && Views.All(view => view.Targets.All(target => target.IsMeasured));

        /// <summary>
        /// A flag that reflects whether the solved scanner model is valid (e.g. a valid T0 has been set)
        /// </summary>
        [ObservableProperty]
        private bool _isSolvedValid;

        /// <summary>
        /// Update the set of 50K codes. Once we use a set a 50K code, we don't want it to
        /// be removed. This collects the set of codes since the beginning of the run.
        /// </summary>
        public void UpdateHealthCodes(HashSet<ActiveHealthCodeEventArgs> healthCodes) {
            foreach (ActiveHealthCodeEventArgs codeArgs in Controller!.HealthStatus.GetActiveCodes()) {
                // Only codes above 50000 are kept. The set only grows: codes are added and never
                // removed, so anything seen during the run stays recorded.
                if (codeArgs.Code > 50000)
                    healthCodes.Add(codeArgs);
            }
        }

            /// <summary>
        /// Run the self test routine to ensure the angle cal is able to be run.
        /// </summary>
        public async Task<bool> PerformSelfTest() {
            // A successful result is cached for the session, so the self-test runs again only
            // after a failure or a reload.
            if (SelfTestResults.SelfTestSuccessful)
                return SelfTestResults.SelfTestSuccessful;

            PageVm.PopupInterface?.OpenPopUp();
            try {
                PageVm.AddStatusMessage("Performing Self-Test", "AngleCal", LogLevel.Info);
                Controller!.DesktopSettings.Root.Nodes.TryGetValue("Self Test", out IConfigNode? selfTestSettings);
                SelfTestOperation op = new SelfTestOperation(Controller);
                // Any setting that is missing falls back to the literal default. However, if the "Self
                // Test" node exists but lacks one of these entries, the indexer is used rather than a
                // fallback.
                await op.ExecuteAsync(
                    selfTestSettings?.Entries["Mirror Offset Spread Threshold"].GetValue<double>() ?? 0.000075,
                    selfTestSettings?.Entries["Mirror Offset Std Dev Threshold"].GetValue<double>() ?? 0.000010,
                    selfTestSettings?.Entries["Mirror Mean Quality Threshold"].GetValue<double>() ?? 200,
                    selfTestSettings?.Entries["Mirror Percent Quality Threshold"].GetValue<double>() ?? 0.80,
                    true);

                // The popup is closed on every path, including when ExecuteAsync throws.
                SelfTestResults = new SelfTestResults(op.SelfTestStatus);
            } finally {
                PageVm.PopupInterface?.ClosePopUp();
            }
            return SelfTestResults.SelfTestSuccessful;
        }

        internal readonly ObservableCollection<AngleCalViewVm> Views = [];

        public AngleCalCollectionPageViewModel PageVm { get; }

        internal AngleCalDataVm(AngleCalCollectionPageViewModel pageVm) {
            PageVm = pageVm;
        }

        /// <summary>
        /// Initial scanner model
        ///
        /// This contains the starting point for the calibration. It can be
        /// used to recalculate parameters from the Controller or to take a statring point
        /// from a previous angle cal before solving for new parameters.
        /// </summary>
        private ScannerModel InitialScannerModel { get; } = new();

        /// <summary>
        /// Solved scanner model
        ///
        /// Updated by SolveAngleCalibrationModel as the last step of the calibration
        /// </summary>
        public ScannerModel SolvedScannerModel { get; } = new();

        /// <summary>
        /// Spherical residuals (theta, phi) for the AngleCalibrationData targets
        ///
        /// Used on the Validation page to see BOR error
        /// </summary>
        public double [,] SphericalResiduals { get; private set; } = new double[0, 0];

        /// <summary>
        /// Distance3D residuals for AngleCalibrationData targets
        ///
        /// Used on the Validation page to see BOR error
        ///
        /// length is [num_measurements * 3] flattened ...
        /// </summary>
        public double [] Distance3DResiduals { get; private set; } = System.Array.Empty<double>();

        /// <summary>
        /// Residuals for the solved calibration parameters
        /// </summary>
        public Dictionary<string, double> Results { get; private set; } = new();

        /// <summary>
        /// System info assembled from the controller's diagnostics supplemented with useful information from
        /// the Toolkit and its host system.
        /// </summary>
        public Dictionary<string, string> SystemInfo { get; set; } = new();

        /// <summary>
        /// Results of the angle cal Self Test
        /// </summary>
        private SelfTestResults SelfTestResults { get; set; } = new();

        /// <summary>
        /// Log folder name
        /// </summary>
        private string _verboseLogFolder = string.Empty;

        private AngleCalViewVm? _selectedView;

        private bool? _isCurrentPosBacksight;

        internal AngleCalViewVm? SelectedView {
            get => _selectedView;
            set {
                // The view is notified after every assignment, even when the value did not change,
                // so that a newly selected view picks up the cached side.
                SetProperty(ref _selectedView, value);
                SelectedView?.IsCurrentPosBacksightChanged();
            }
        }

        /// <summary>
        /// Gets a bool indicating whether the current scanner position is backsight.
        ///
        /// This value is cached between moves so that a new target doesn't attempt to
        /// switch views based on the BS/FS determination from the current angle
        /// while a move is in progress.
        /// </summary>
        public bool IsCurrentPosBackSight {
            get => _isCurrentPosBacksight ?? false;
            private set {
                // Only a real change notifies the view. Clearing the cache to null on Rest or
                // Moving makes the next position report notify again.
                if (_isCurrentPosBacksight == value)
                    return;

                _isCurrentPosBacksight = value;
                SelectedView?.IsCurrentPosBacksightChanged();
            }
        }

        protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState) {
            SelectedView?.RefreshUiStatus();
            // The cache is dropped when the device stops or starts moving. While it is null, this
            // reads as false until a position arrives.
            if (newState is DeviceState.Ready or DeviceState.Busy or DeviceState.Scanning)
                _isCurrentPosBacksight = null;
        }

        protected override void OnPositionChanged() {
            IsCurrentPosBackSight = Controller!.CurrentPosition.IsBackSight;
        }

        /// <summary>
        /// Reset Angle Cal (reset to beginning state)
        /// </summary>
        private void Clear() {
            Views.Clear();
            SelectedView = null;
        }

        /// <summary>
        /// Create a new Angle Cal from the give drive file data
        /// </summary>
        /// <param name="angleCalType">Chosen angle cal type from AngleCalTargetSelectionDialog</param>
        /// <param name="angleCalInfo">Chosen angle cal configuration from AngleCalTargetSelectionDialog</param>
        /// <param name="driveFilePath">Path to drive file defining targets</param>
        /// <param name="parameters">ScannerMoodel parameters when file was created</param>
        /// <param name="systemInfo">System info (diagnostics) when file was created</param>
        public void CreateNewAngleCal(AngleCalType angleCalType, (int, bool, bool) angleCalInfo, string driveFilePath, string driveFileFbpPath, ScannerModel parameters, Dictionary<string, string> systemInfo) {
            try {
                AngleCalType = angleCalType;
                var driveFile = DriveFileIO.Import(driveFilePath);
                // The FBP drive file is imported only when the third flag is set. Otherwise its
                // path is ignored and may be empty.
                var driveFileFbp = angleCalInfo.Item3 ? DriveFileIO.Import(driveFileFbpPath) : null;
                // FromModel calls Clear first, so a failure partway through leaves the document
                // partly loaded. The catch below clears it again so no half-built views remain.
                FromModel(new AngleCalData(angleCalType, angleCalInfo, driveFile, driveFileFbp, parameters, systemInfo));
                SelectedView = Views.FirstOrDefault();
            } catch (Exception e) {
                AddStatusMessage("Unable to create new angle calibration from chosen drive file. Error: " + e.Message, LogLevel.Error);
                Clear();
            }
        }

        /// <summary>
        /// Back up the current angle cal data.
        ///
        /// The whole document is serialized into LastAngleCalData.json.  This will allow the
        /// App instance to restore this data if the app crashes, or if the user wants to
        /// resume an angle cal that had already started.
        /// </summary>
        public void Backup() {
            try {
                Save(PathHelper.LrLogFileName("LastAngleCalData", ".json", PathHelper.LrFilePath.Log, Controller!.HostName));
            } catch (Exception e) {
                AddStatusMessage("Unable to back up current angle calibration state. Error: " + e.Message, LogLevel.Error);
            }
        }

        /// <summary>
        /// Restore an angle cal from the backup path.
        /// </summary>
        public bool Restore() {
            var filename = PathHelper.LrLogFileName("LastAngleCalData", ".json", PathHelper.LrFilePath.Log, Controller!.HostName);
            // A missing backup is not an error. The document is reset and false is returned,
            // whereas Load throws for a missing file.
            if (std.File.Exists(filename)) {
                return Load(filename);
            } else {
                Clear();
                return false;
            }
        }

        /// <summary>
        /// Load entire document from a JSON file
        /// </summary>
        /// <param name="filename">file containing JSON doc</param>
        /// <returns></returns>
        public bool Load(string filename) {
            if (!File.Exists(filename))
                throw new ArgumentException("File '" + filename + "' does not exist.");
            var model = FileIO.Load<AngleCalData>(filename);
            if (model == null)
                throw new Exception("Unable to deserialize Angle Cal data from '" + filename + "'.");
            FromModel(model);
            SelectedView = Views.FirstOrDefault();
            return true;
        }

        /// <summary>
        /// Write the entire document to a JSON file.
        /// </summary>
        /// <param name="filename">filename to write the document to.</param>
        public void Save(string filename) {
            FileIO.Save(filename, ToModel());
        }

        private AngleCalData ToModel() {
            AngleCalData model = new() {
                DriveFile = DriveFile,
                FbpDriveFile = FbpDriveFile,
                Views = Views.Select(v => v.ToModel()).ToList(),
                AngleCalType = AngleCalType,
                Distance3dResiduals = Elementwise.Copy(Distance3DResiduals),
                SphericalResiduals = Matrix.Copy(SphericalResiduals),
                Results = new Dictionary<string, double>(Results),
                HealthCodes = HealthCodes,
                StartTime = StartTime,
                FinishTime = FinishTime,
                Operator = Operator,
                VerboseLogFolder = VerboseLogFolder
            };
            // The models are copied rather than shared, so saving leaves no link between the live
            // document and the serialized one.
            model.InitialScannerModel.CopyFrom(InitialScannerModel);
            model.SolvedScannerModel.CopyFrom(SolvedScannerModel);
            model.SystemInfo = new Dictionary<string, string>(SystemInfo);
            
            model.SelfTestResults = new SelfTestResults(SelfTestResults);
            return model;
        }

        private void FromModel(AngleCalData model) {
            // The document must be cleared first, or the views from the previous document would be
            // kept alongside the loaded ones.
            Clear();
            DriveFile = model.DriveFile;
            FbpDriveFile = model.FbpDriveFile;
            AngleCalType = model.AngleCalType;
            foreach (var view in model.Views.Select(v => new AngleCalViewVm(this, v)))
                Views.Add(view);
            InitialScannerModel.CopyFrom(model.InitialScannerModel);
            SolvedScannerModel.CopyFrom(model.SolvedScannerModel);
            SystemInfo = new Dictionary<string, string>(model.SystemInfo);
            Distance3DResiduals = Elementwise.Copy(model.Distance3dResiduals);
            SphericalResiduals = Matrix.Copy(model.SphericalResiduals);
            Results = new Dictionary<string, double>(model.Results);
            // A zero Tc is taken to mean the model was never solved, so a freshly created or
            // unsolved session loads with IsSolvedValid false.
            IsSolvedValid = SolvedScannerModel.Tc != 0.0;
            SelfTestResults = new SelfTestResults(model.SelfTestResults);
            VerboseLogFolder = model.VerboseLogFolder;
            Operator = model.Operator;
        }

        private void AddStatusMessage(string message, LogLevel level = LogLevel.Info) {
            PageVm.AddStatusMessage(message, "AngleCal", level, "");
        }

        /// <summary>
        /// Upload the solved parameters to the Controller.
        /// </summary>
        /// <returns>true iff upload succeeds</returns>
        public async Task<bool> ApplyParameters() {
            try {
                var controller = Controller;

                // The archive and upload happen only when connected with a known address. Any
                // failure in this block is dismissed, so the parameters below are still written to
                // the controller even if archiving failed.
                if (controller is { IsConnected: true, Address: not null }) {
                    var address = Controller.Address.ToString();
                    (var filesystemStatus, var filesystemMessage) = await RemoteFileTransfer.EnsureRemoteFolder(address, 2223, "/home/scanuser/angle_cals/");
                    if (!filesystemStatus)
                        throw new InvalidOperationException($"unable to create folder for storing remote angle calibration: {filesystemMessage}");

                    std.Directory.CreateDirectory(PathHelper.UserCalibrationFolder(Controller.HostName));
                    var localJson = PathHelper.LrLogFileNameWithDate("AngleCalibrationData", ".json", PathHelper.LrFilePath.UserCalibration, Controller.HostName);
                    Save(localJson);
                    var localZip = std.Path.ChangeExtension(localJson, ".zip");
                    // The zip is built off the UI thread. The JSON is deleted whether or not
                    // zipping succeeds, so only the zip outlives this step.
                    await Task.Run(() => {
                        try {
                            using var archive = ZipFile.Open(localZip, std.Compression.ZipArchiveMode.Create);
                            archive.CreateEntryFromFile(localJson, std.Path.GetFileName(localJson));
                        } finally {
                            std.File.Delete(localJson);
                        }
                    });

                    // The local zip is deleted even when the upload fails, so a failed upload
                    // leaves no local archive copy.
                    try {
                        using var sftpClient = RemoteFileTransfer.CreateSftpClient(address, 2223);
                        await using (var uploadStream = File.OpenRead(localZip)) {
                            await RemoteFileTransfer.UploadFileAsync(sftpClient, uploadStream, "/home/scanuser/angle_cals/" + Path.GetFileName(localZip));
                        }
                    } finally {
                        std.File.Delete(localZip);
                    }
                }
            } catch (Exception e) {
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }

            var newConfig = new Dictionary<string, object?>();

            // Every property marked as a scanner model parameter, public or not, becomes one
            // config entry. A name ending "_Minus" or "_Plus" is rewritten to end in "-" or "+".
            // For example, "Foo_Minus" becomes "Foo-". Replace changes every occurrence, not only
            // the suffix.
            foreach (var p in typeof(ScannerModel).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(p => p.GetCustomAttribute<ScannerModelParamAttribute>() != null)) {
                var key = p.Name;
                if (key.EndsWith("_Minus"))
                    key = key.Replace("_Minus", "-");
                if (key.EndsWith("_Plus"))
                    key = key.Replace("_Plus", "+");
                newConfig.Add("DesktopSettings/Compensation/Scanner Model/" + key, SolvedScannerModel.GetValue(p.Name));
            }

            newConfig.Add(DiagnosticsKeys.Calibration.Timestamp, DateTime.UtcNow.ToString("O"));

            // Unmeasured targets and NaN temperatures are left out. If no temperature remains, the
            // air temperature key is not sent at all rather than sent as NaN.
            var temps = Views
                .SelectMany(v => v.Targets)
                .Where(t => t.IsMeasured && !double.IsNaN(t.AirTemp))
                .Select(t => t.AirTemp).ToList();
            if (temps.Count > 0)
                newConfig.Add(DiagnosticsKeys.Calibration.AirTemp, temps.Average());

            return (await Controller!.SetConfigAsync(new SetConfigRequest(newConfig))).Success;
        }

        /// <summary>
        /// Solve the model parameters based on the current calibration data.
        /// </summary>
        /// <returns>error message if there is one</returns>
        public string? SolveAngleCalibrationModel() {
            List<AngleCalibrationView> solveInnerLh = [];
            List<AngleCalibrationView> solveInnerRh = [];
            List<AngleCalibrationView> solveCage = [];
            List<AngleCalibrationView> solveOuterLh = [];
            List<AngleCalibrationView> solveCageCc = [];
            foreach (AngleCalViewVm view in Views) {
                switch (view.ViewType) {
                    case AngleCalView.AngleCalViewType.Inner: {
                        var targetsByBsFs = view.Targets.GroupBy(item => item.IsBackSight).ToList();
                        // Single throws unless the view has exactly one group of foresight targets
                        // and one of backsight targets. An inner view whose targets are all one
                        // side, or an empty view, fails here, before the try block. The exception
                        // is not turned into an error message.
                        solveInnerLh.Add(new AngleCalibrationView(targetsByBsFs.Single(x => !x.Key).Select(x => new AngleCalibrationData(x.MeasuredValue, x.HeadTemp, ParseTbId(x.Name))).ToList()));
                        solveInnerRh.Add(new AngleCalibrationView(targetsByBsFs.Single(x => x.Key).Select(x => new AngleCalibrationData(x.MeasuredValue, x.HeadTemp, ParseTbId(x.Name))).ToList()));
                        break;
                    }
                    case AngleCalView.AngleCalViewType.Outer: {
                        solveOuterLh.Add(new AngleCalibrationView(view.Targets.Select(x => new AngleCalibrationData(x.MeasuredValue, x.HeadTemp, ParseTbId(x.Name))).ToList()));
                        break;
                    }
                    case AngleCalView.AngleCalViewType.FlyingBallPipe: {
                        var targetsByBsFs = view.Targets.GroupBy(item => item.IsBackSight).ToList();
                        // This works the same way as for inner views. The non-backsight targets
                        // feed the cage solve and the backsight targets feed the CC solve, and
                        // both groups must exist.
                        solveCage.Add(new AngleCalibrationView(targetsByBsFs.Single(x => !x.Key).Select(x => new AngleCalibrationData(x.MeasuredValue, x.HeadTemp, ParseTbId(x.Name))).ToList()));
                        solveCageCc.Add(new AngleCalibrationView(targetsByBsFs.Single(x => x.Key).Select(x => new AngleCalibrationData(x.MeasuredValue, x.HeadTemp, ParseTbId(x.Name))).ToList()));
                        break;
                    }
                    default: {
                        throw new ArgumentOutOfRangeException($"unknown view type: {view.ViewType}");
                    }
                }
            }

            string? errorMessage = null;
            try {
                // Each solve starts from the initial model, so running the solve twice gives the
                // same result instead of building on the previous solution.
                SolvedScannerModel.CopyFrom(InitialScannerModel);
                switch (AngleCalType) {
                    case AngleCalType.Fac: {
                        // Only the first outer view is passed. Any further outer views are
                        // collected but ignored, and with none the solver receives null.
                        AngleCalibrationSolver.AngleCalibrationResults res = AngleCalibrationSolver.SolveFullAngleCalibration(solveInnerLh, solveInnerRh, solveOuterLh.FirstOrDefault(), solveCage, solveCageCc, SolvedScannerModel);
                        Distance3DResiduals = res.PoseErr.Item1;
                        SphericalResiduals = res.PoseErr.Item2;
                        Results = res.Results.ToDictionary();
                        return errorMessage;
                    }
                    case AngleCalType.LaserTracker: {
                        AngleCalibrationSolver.AngleCalibrationResults res = AngleCalibrationSolver.SolveInsertionPoint(solveInnerLh, solveInnerRh, SolvedScannerModel);
                        Distance3DResiduals = res.PoseErr.Item1;
                        SphericalResiduals = res.PoseErr.Item2;
                        Results = res.Results.ToDictionary();
                        return errorMessage;
                    }
                    // These types have no solver here. They fall through to the rollback below and
                    // return null, so the caller gets no error message even though nothing was
                    // solved.
                    case AngleCalType.Unknown:
                    case AngleCalType.Trihedral:
                    case AngleCalType.FactoryTcVerification:
                    case AngleCalType.UserTcVerification: {
                        break;
                    }
                    default: {
                        throw new ArgumentOutOfRangeException(nameof(AngleCalType), AngleCalType, $"Error: missing solver for {AngleCalType.GetDescription()}.");
                    }
                }
            } catch (CalibrationSolverException e) {
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
                errorMessage = "Calibration solver error: " + e.Message;
            } catch (Exception e) {
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
                errorMessage = "Calibration solver error: " + e.Message;
            }

            // Every path that does not return early reaches this line: the solver threw, or the
            // type has no solver. It rolls the solved model back to the initial model so that
            // partial solver writes never survive. The Fac and LaserTracker paths return before
            // it, so a successful solve keeps its result.
            SolvedScannerModel.CopyFrom(InitialScannerModel);
            return errorMessage;
        }

        public void UpdatePoseErrors() {
            List<AngleCalibrationView> solveInnerLh = [];
            List<AngleCalibrationView> solveInnerRh = [];
            
            foreach (AngleCalViewVm view in Views) {
                switch (view.ViewType) {
                    case AngleCalView.AngleCalViewType.Inner: {
                        var targetsByBsFs = view.Targets.GroupBy(item => item.IsBackSight).ToList();
                        solveInnerLh.Add(new AngleCalibrationView(targetsByBsFs.Single(x => !x.Key).Select(x => new AngleCalibrationData(x.MeasuredValue, x.HeadTemp, ParseTbId(x.Name))).ToList()));
                        solveInnerRh.Add(new AngleCalibrationView(targetsByBsFs.Single(x => x.Key).Select(x => new AngleCalibrationData(x.MeasuredValue, x.HeadTemp, ParseTbId(x.Name))).ToList()));
                        break;
                    }
                    case AngleCalView.AngleCalViewType.Outer: {
                        break;
                    }
                    case AngleCalView.AngleCalViewType.FlyingBallPipe: {
                        break;
                    }
                    default: {
                        throw new ArgumentOutOfRangeException($"unknown view type: {view.ViewType}");
                    }
                }
            }

            (double[] pose3dErrors, double[,] poseSphericalErrors) = AngleCalibrationSolver.SolvePoseErrors(solveInnerLh, solveInnerRh, SolvedScannerModel);
            Distance3DResiduals = pose3dErrors;
            SphericalResiduals = poseSphericalErrors;
        }

        /// <summary>
        /// Names are expected to have a two-character prefix followed by an integer. For example,
        /// "xx12" gives 12. A name shorter than two characters throws ArgumentOutOfRangeException
        /// from Substring rather than CalibrationSolverException.
        /// </summary>
        private static int ParseTbId(string tbName) {
            if (!int.TryParse(tbName.Substring(2), out var tbId))
                throw new CalibrationSolverException("unable to parse tb id");
            return tbId;
        }
    }
}
