/*
 * Runs a scan path on the connected controller, collects the measured points and exports them to
 * files. Start clears old data, asks the selected scan path type's settings view model for a
 * trajectory, and packs its points into an N×4 Cartesian array for MeasureGeTargetsAsync. Each
 * progress event from the measurement goes to Report, which appends the points to four parallel
 * lists under DataLock and sends a NewData message. When the measurement ends, Start writes a
 * summary string and the export files while holding the same lock, then resets IsExecuting.
 * Starting and Stopping messages mark the beginning and end of each run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.GE.GeImpl;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.ToolkitUI11.ScanPath.Pages;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Geom;
using AlbeNex.LR.UI11.ViewModels;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels
{
    /// <summary>
    /// Provides a view model for the Scan Path page.
    /// </summary>
    internal partial class ScanPathPageViewModel : ControllerViewModel, INavigationAware, IProgress<IReadOnlyList<ScanPoint>>, IScanPathData
    {
        #region Constructor
        /// <summary>
        /// Each scan path type pairs a display name and a page type with a settings view model that
        /// is created once, here, and reused on every run.
        /// </summary>
        public ScanPathPageViewModel()
            : base()
        {
            // Holds every value of the enum, in declaration order.
            MeasurementModes = Enum.GetValues<MeasurementModeType>();
            AzValues = [];
            ElValues = [];
            RangeValues = [];
            IndexValues = new List<int>();
            // A plain object used only as a monitor by Report, ClearData and the export step in
            // Start.
            DataLock = new object();

            // Non-nullable fields start empty; the export file names get real values at each
            // Start.
            lastScanTimeStr = string.Empty;
            _filenameXyz = string.Empty;
            _filenamePwXyz = string.Empty;
            _filenamePwPsl = string.Empty;

            // The order of these Add calls sets the list order, and index 0 (Box Scan) becomes the
            // default selection below.
            ObservableCollection<ScanPathType> collection = new ObservableCollection<ScanPathType>();
            collection.Add(new ScanPathType("Box Scan", typeof(BoxScanPathSettingsPage), new BoxScanPathSettingsViewModel()));
            collection.Add(new ScanPathType("Polygon Perimeter Scan", typeof(PolygonPerimeterScanPathSettingsPage), new PolygonPerimeterScanPathSettingsViewModel()));
            collection.Add(new ScanPathType("Spiral Scan", typeof(SpiralScanPathSettingsPage), new SpiralScanPathSettingsViewModel()));
            collection.Add(new ScanPathType("W-Scan", typeof(WScanPathSettingsPage), new WScanPathSettingsViewModel()));
            collection.Add(new ScanPathType("Star", typeof(StarScanPathSettingsPage), new StarScanPathSettingsViewModel()));
            collection.Add(new ScanPathType("From File", typeof(FromFileScanPathSettingsPage), new FromFileScanPathSettingsViewModel()));
            this.ScanPathTypes = collection;

            // Choose scan path type
            this.SelectedScanPathType = this.ScanPathTypes[0];
            // Replaces the enum's default value with the mode set in application settings.
            MeasurementMode = Context.Instance.ApplicationSettings.Targets.DefaultMeasurementMode;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets whether data is being acquired
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CanClearData))]
        [NotifyPropertyChangedFor(nameof(CanStop))]
        [NotifyPropertyChangedFor(nameof(CanStart))]
        bool isExecuting;

        /// <summary>
        /// The available measurement modes
        /// </summary>
        public IReadOnlyList<MeasurementModeType> MeasurementModes { get; }

        /// <summary>
        /// Gets the measured azimuth coordinates
        /// </summary>
        public List<double> AzValues { get; }

        /// <summary>
        /// Gets the measured elevation coordinates
        /// </summary>
        public List<double> ElValues { get; }

        /// <summary>
        /// Gets the measured range coordinates
        /// </summary>
        public List<double> RangeValues { get; }

        /// <summary>
        /// Gets the measured index values
        /// </summary>
        public List<int> IndexValues { get; }

        /// <summary>
        /// Lock that inhibits concurrent updates; must be acquired when reading or writing the Az, El, and Range values
        /// </summary>
        public object DataLock { get; }

        /// <summary>
        /// Gets the available scan path types
        /// </summary>
        internal ObservableCollection<ScanPathType> ScanPathTypes { get; }

        /// <summary>
        /// Gets/sets the selected scan path type
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(SelectedScanPathTypeName))]
        ScanPathType selectedScanPathType;

        /// <summary>
        /// Get the selected scan path type name
        /// </summary>
        public string SelectedScanPathTypeName => SelectedScanPathType.Name;

        /// <summary>
        /// Gets whether a scan path can be started
        /// </summary>
        public bool CanStart => IsAvailable && !IsExecuting;

        /// <summary>
        /// Gets whether a scan path can be stopped
        /// </summary>
        public bool CanStop => IsExecuting;

        /// <summary>
        /// Gets whether data can be cleared
        /// </summary>
        public bool CanClearData => !IsExecuting;

        /// <summary>
        /// Gets/sets the last scan time string
        /// </summary>
        [ObservableProperty]
        string lastScanTimeStr;

        /// <summary>
        /// Gets/sets the measurement mode
        /// </summary>
        [ObservableProperty]
        MeasurementModeType measurementMode;
        #endregion

        #region Commands

        /// <summary>
        /// Stops streaming
        /// </summary>
        [RelayCommand]
        void Stop()
        {
            // This only asks the controller to stop; IsExecuting is reset only by the finally
            // block in Start.
            Controller.Stop();
        }

        /// <summary>
        /// Starts streaming
        /// </summary>
        [RelayCommand]
        async Task Start()
        {
            // Raising this before the first await updates CanStart, CanStop and CanClearData
            // through their NotifyPropertyChangedFor attributes.
            IsExecuting = true;
            try
            {
                // Clear data
                await ClearData();
                // ClearData sends its own Starting and Stopping pair; this Starting opens the real
                // run, and the finally block sends the matching Stopping.
                SendMessage<ScanPathDataChangedMessage>(new ScanPathDataChangedMessage(ScanPathDataChangedMessage.ChangeType.Starting));

                // Get trajectory
                var traj = this.SelectedScanPathType.SettingsPageViewModel.GenerateTrajectory(this.Controller, out var preMoveToFirstPoint, out var postMoveToFirstPoint);
                // Spaces in the type name become underscores, and the helper builds a name that
                // ends in ".csv".
                var fileNameBase = PathHelper.LrLogFileNameWithDate(this.SelectedScanPathType.Name.Replace(' ', '_'), ".csv", PathHelper.LrFilePath.Measurements, Controller.HostName, false);
                // Removes the four-character ".csv" suffix, so "Box_Scan_….csv" becomes
                // "Box_Scan_…".
                var fileNameNoExt = fileNameBase.Substring(0, fileNameBase.Length - 4);
                // All three outputs share one base name; they differ only in suffix and extension.
                _filenameXyz = fileNameNoExt + "_Xyz.csv";
                _filenamePwXyz = fileNameNoExt + "_PwXyz.txt";
                _filenamePwPsl = fileNameNoExt + "_PwXyz.psl";
                // The timer starts after trajectory generation and file naming, so the reported
                // time covers measurement and collection only.
                var stopwatch = Stopwatch.StartNew();

                // "Measure" the trajectory
                {
                    var points = traj.Points;
                    var N = points.Count;
                    // Columns 0 to 2 hold X, Y and Z converted from Az/El/Range, and column 3
                    // holds the spacing of the next point. With N=3, row 0 gets
                    // points[1].PointSpacing, row 1 gets points[2].PointSpacing, and row 2 gets 0.
                    var test = new double[N, 4];
                    for (var i = 0; i < N; ++i)
                    {
                        var xyz = new AzElRange(points[i].Az, points[i].El, points[i].Range).ToPoint3D();
                        test[i, 0] = xyz.X;
                        test[i, 1] = xyz.Y;
                        test[i, 2] = xyz.Z;
                        test[i, 3] = i < N - 1 ? points[i + 1].PointSpacing : 0;
                    }

                    var geTarget = new ScanPathTarget { ScanPathArray = test };
                    // Task.Run moves the call off the caller's thread, and each progress event
                    // passes its ScanData to Report, which takes DataLock itself.
                    await Task.Run(() => Controller.MeasureGeTargetsAsync([geTarget], MeasurementMode, onProgress: e => Report(e.Result.ScanData)));
                }

                // Get that sweet sweet xyz data
                lock (DataLock)
                {
                    // The count is read under the lock; "n0" adds thousands separators and "F3"
                    // gives three decimals, e.g. "Last Scan: 1,234 point(s) in 12.345 seconds".
                    LastScanTimeStr = $"Last Scan: {AzValues.Count:n0} point(s) in {stopwatch.Elapsed.TotalSeconds:F3} seconds";
                    // With no matrix file this export uses the identity transform, so points stay
                    // in the controller's frame.
                    ExportToXyz(_filenameXyz);
                    // This export and the next read the same matrix file, and each returns without
                    // writing if that file does not exist.
                    ExportToXyz(_filenamePwXyz, @"c:\temp\matrix.txt");
                    ExportToPwPsl(_filenamePwPsl, @"c:\temp\matrix.txt");
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown; the finally block still runs.
                ExceptionHelper.Log(ex, "Error executing scan path", LogLevel.Error);
            }
            finally
            {
                // Sent on success and on failure, so every Starting from this method is paired
                // with a Stopping.
                SendMessage<ScanPathDataChangedMessage>(new ScanPathDataChangedMessage(ScanPathDataChangedMessage.ChangeType.Stopping));
                IsExecuting = false;
            }
        }

        /// <summary>
        /// Reads the data lists without locking, so the caller must hold DataLock, as Start does.
        /// </summary>
        private void ExportToXyz(string outputFilename, string? pwMatrixFilename = null)
        {
            try
            {
                var tfm = Transform3D.Identity;
                if (pwMatrixFilename != null && pwMatrixFilename.Length > 0)
                {
                    // A missing matrix file means nothing is written and nothing is logged.
                    if (!File.Exists(pwMatrixFilename))
                        return;
                    var a = Transform3D.LoadPolyWorksMatrixFile(pwMatrixFilename);
                    // Composes the loaded matrix with LrToPolyWorks and a scale factor of 1000.
                    tfm = a * Transform3D.LrToPolyWorks * Transform3D.Scale(1000);
                }
                // Zip pairs the three lists by position and stops at the shortest one; Report
                // keeps them the same length. Each triple becomes a Vector3D, is transformed, and
                // the whole sequence becomes CSV text.
                var csv = AzValues.Zip(ElValues, RangeValues).Select(aer => tfm * new Vector3D(new AzElRange(aer.Item1, aer.Item2, aer.Item3))).ToCsv();
                System.IO.File.WriteAllText(outputFilename, csv);
            }
            catch (Exception e)
            {
                // Failures are logged at Info and swallowed, so one failed export does not stop
                // the others or Start.
                LogManager.GetLogger().Info("Unable to export scan data to XYZ because: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the lists without locking, so the caller must hold DataLock. Points are split into
        /// scan lines each time IndexValues rises above the current line index. For example,
        /// indices 0,0,1,1,3 give three lines of 2, 2 and 1 points.
        /// </summary>
        private void ExportToPwPsl(string outputFilename, string pwMatrixFilename)
        {
            try
            {
                if (string.IsNullOrEmpty(pwMatrixFilename) || !File.Exists(pwMatrixFilename))
                    return;
                var a = Transform3D.LoadPolyWorksMatrixFile(pwMatrixFilename);
                var tfm = a * Transform3D.LrToPolyWorks * Transform3D.Scale(1000);
                // The image of the origin under tfm; subtracting it from each point removes the
                // transform's translation before the direction sum.
                var t = tfm * Vector3D.Origin;
                var pslFile = new PwPslFile() { Comment = "NM Toolkit ScanPath " + this.SelectedScanPathTypeName };
                var pass = new PwPslFile.PwPslPass();
                pslFile.Passes.Add(pass);
                int lineIndex = 0;
                PwPslFile.PwPslScanLine line = new PwPslFile.PwPslScanLine();
                var runningSum = new double[3];
                for (int i = 0; i < AzValues.Count; ++i)
                {
                    // The test is strictly greater-than, so an equal or lower index keeps adding
                    // points to the current line.
                    if (IndexValues[i] > lineIndex)
                    {
                        // Stops an empty line from being added when the first index is above 0.
                        if (line.Points.Count > 0)
                        {
                            // The line direction is the unit vector of the summed offsets from t,
                            // i.e. the mean direction of its points as seen from the transformed
                            // origin.
                            line.Ijk = new Vector3D(runningSum).Unit();
                            pass.ScanLines.Add(line);
                            line = new PwPslFile.PwPslScanLine();
                            // Resetting the sum makes each line's direction depend only on its own
                            // points.
                            Elementwise.Fill(runningSum, 0);
                        }
                        lineIndex = IndexValues[i];
                    }
                    var pt = tfm * new Vector3D(new AzElRange(AzValues[i], ElValues[i], RangeValues[i]));
                    // Adds the offset into runningSum in place; the third argument is the
                    // destination.
                    Elementwise.Add(runningSum, (pt - t).Values, runningSum);
                    line.Points.Add(pt);
                }
                // The loop never closes the last line, so it is added here.
                if (line.Points.Count > 0)
                {
                    line.Ijk = new Vector3D(runningSum).Unit();
                    pass.ScanLines.Add(line);
                }

                pslFile.Write(outputFilename);
            }
            catch (Exception e)
            {
                LogManager.GetLogger().Info("Unable to export scan data to PW XYZ because: " + e.Message);
            }
        }

        // IProgress<IReadOnlyList<ScanPoint>> -- the scan path points have arrived
        public void Report(IReadOnlyList<ScanPoint> pts)
        {
            lock (DataLock)
            {
                AzValues.AddRange(pts.Select(p => p.Az));
                ElValues.AddRange(pts.Select(p => p.El));
                RangeValues.AddRange(pts.Select(p => p.Range));
                IndexValues.AddRange(pts.Select(p => p.Index));
            }
            SendMessage<ScanPathDataChangedMessage>(new ScanPathDataChangedMessage(ScanPathDataChangedMessage.ChangeType.NewData));
        }

        [RelayCommand]
        async Task ClearData()
        {
            // The text is cleared outside the lock because it is not one of the locked lists.
            LastScanTimeStr = string.Empty;

            lock (DataLock)
            {
                AzValues.Clear();
                ElValues.Clear();
                RangeValues.Clear();
                IndexValues.Clear();
            }

            // Sends the same pair of messages that brackets a run, one right after the other, with
            // no data in between.
            SendMessage<ScanPathDataChangedMessage>(new ScanPathDataChangedMessage(ScanPathDataChangedMessage.ChangeType.Starting));
            SendMessage<ScanPathDataChangedMessage>(new ScanPathDataChangedMessage(ScanPathDataChangedMessage.ChangeType.Stopping));

            // Lets the method satisfy its async Task signature while it completes synchronously.
            await Task.CompletedTask;
        }

        [RelayCommand]
        async Task OpenLogFolder()
        {
            try
            {
                // Locate the folder to open
                var logFolder = PathHelper.MeasurementsFolder(Controller.HostName);

                // Open the folder
                var info = new ProcessStartInfo() { FileName = "explorer.exe", Arguments = logFolder };
                // Opens the folder by passing its path as the argument to explorer.exe; failures
                // are dismissed and logged at Error level.
                Process.Start(info);
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Unable to open measurements log folder: " + e.Message, LogLevel.Error);
            }
            await Task.CompletedTask;
        }
        #endregion

        #region INavigationAware Members
        /// <summary>
        /// Called when entering the page.
        /// </summary>
        /// <param name="parameter"></param>
        public void OnNavigatedTo(object parameter)
        {
            // First raise the 'activated' message
            OnActivated();
        }

        /// <summary>
        /// Called when leaving the page.
        /// </summary>
        public void OnNavigatedFrom()
        {
            // Raise the 'deactivated' message
            OnDeactivated();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Raised when the state property of the connected LR project controller changes
        /// </summary>
        /// <param name="oldState">The previous state of the LR project controller</param>
        /// <param name="newState">The new state of the LR project controller</param>
        protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
        {
            // CanStart also reads IsAvailable, which the attributes on isExecuting do not cover,
            // so its change is raised here on each state change.
            base.OnControllerStateChanged(oldState, newState);

            // Update RelayCommand CanExecute()
            OnPropertyChanged(nameof(CanStart));
        }

        #endregion

        /// <summary>
        /// These are set at each Start before measuring and name the files written by the most
        /// recent run.
        /// </summary>
        string _filenameXyz;
        string _filenamePwXyz;
        string _filenamePwPsl;
    }
}
