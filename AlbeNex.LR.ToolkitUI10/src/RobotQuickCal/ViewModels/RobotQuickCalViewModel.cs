/*
 * Runs a robot quick calibration through a set of commands: Initialize builds a
 * RobotQuickCalContext from a drive file or restores one from a JSON log, MeasureView measures
 * views one at a time until at least seven exist, Calculate gets a confidence value, and Apply
 * writes the parameters when that value is positive. The context's progress and view-complete
 * events feed LogMessages, ProgressValue and the view count while a measurement is awaited. Each
 * command's CanExecute predicate enforces this order using the context, the view count, Busy and
 * the applied flag. Each step ends with CommandManager.InvalidateRequerySuggested so the buttons
 * re-evaluate. UIServices must be set before Initialize, Calculate or Apply runs, because they
 * call it.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6.RobotQuickCal;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.ToolkitUI10.RobotQuickCal.Views;
using System;
using System.Linq;
using System.IO;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using AlbeNex.LR.Controller6;

namespace AlbeNex.LR.ToolkitUI10.RobotQuickCal.ViewModels
{
    internal class RobotQuickCalViewModel : ViewModelBase
    {
        #region Constants
        /// <summary>
        /// Minimum number of measured views before Calculate and Apply are enabled. More views may
        /// still be measured after this is reached.
        /// </summary>
        const int REQUIRED_NUM_VIEWS = 7;
        #endregion

        #region Private Variables
        private int _numViewsMeasured=0;
        /// <summary>
        /// Backing field for Busy. It is true only while MeasureView is awaiting a measurement.
        /// </summary>
        private bool _isMeasuring = false;
        /// <summary>
        /// Set only by a successful Apply, and nothing in this class clears it, including Reset.
        /// After an apply, Initialize, MeasureView, Calculate and Apply stay disabled for the life
        /// of this view model.
        /// </summary>
        private bool _applied = false;
        private string _logMessages = string.Empty;
        private RobotQuickCalContext _context;
        private int _progressvalue = 0;
        /// <summary>
        /// -1 means "not calculated or failed". Apply uses this sign to decide whether it must run
        /// Calculate first.
        /// </summary>
        private double _confidence = -1;
        private ClrController _controller;
        private IUIServices _uiServices;
        #endregion


        #region Ctor
        public RobotQuickCalViewModel(ClrController controller)
        {
            Controller = controller;

            ResetCommand = new RelayCommand(Reset,
                () => { return !_isMeasuring; }, false);
            InitializeCommand = new RelayCommand(Initialize,
                () => { return IsConnected && Context == null && !_applied; }, false);
            // Measuring needs a loaded context and no measurement already running. It is not
            // limited by REQUIRED_NUM_VIEWS.
            MeasureViewCommand = new RelayCommand(MeasureView, 
                () => { return IsConnected  && Context != null && !_isMeasuring && !_applied; }, false);
            CalculateCommand = new RelayCommand(Calculate, 
                () => { return IsConnected  && Context != null && _numViewsMeasured >= REQUIRED_NUM_VIEWS && !_isMeasuring && !_applied; }, false);
            ApplyCommand = new RelayCommand(Apply,
                () => { return IsConnected  && Context != null && _numViewsMeasured >= REQUIRED_NUM_VIEWS && !_isMeasuring && !_applied; }, false);
            // Stop is enabled only while a measurement runs, although Stop itself does not check
            // this.
            StopCommand = new RelayCommand(Stop,
                () => { return IsConnected && _isMeasuring; }, false);
        }
        #endregion

        #region Methods and Functions

        /// <summary>
        /// Moves the progress and view-complete handlers from the old context to the new one. The
        /// early return keeps a repeated assignment from subscribing the same handlers twice.
        /// </summary>
        private RobotQuickCalContext Context
        {
            get => _context;
            set
            {
                if (_context == value) return;
                if (_context != null)
                {
                    _context.OnProgress -= _context_OnProgress;
                    _context.OnViewComplete -= _context_OnViewComplete;
                }
                _context = value;
                if (_context != null)
                {
                    _context.OnProgress += _context_OnProgress;
                    _context.OnViewComplete += _context_OnViewComplete;
                }
            }
        }

        public ICommand ResetCommand { get; }
        /// <summary>
        /// A command to initialize the context from a CMP or log file and check if measurements exist
        /// </summary>
        public ICommand InitializeCommand { get; }
        /// <summary>
        /// A command to gather a single measurement
        /// </summary>
        public ICommand MeasureViewCommand { get; }
        /// <summary>
        /// A command to calculate the RQC compensation values from the measured views
        /// </summary>
        public ICommand CalculateCommand { get; }
        /// <summary>
        /// A command to apply the current RQC compensation values to the device
        /// </summary>
        public ICommand ApplyCommand { get; }
        /// <summary>
        /// A command to stop taking RQC measurements
        /// </summary>
        public ICommand StopCommand { get; }


        /// <summary>
        /// Resets the state of the object
        /// </summary>
        public void Reset()
        {
            // Clearing Context through the property unsubscribes its events. With Context null,
            // Initialize becomes available again unless an apply has already happened.
            Context = null;
            _confidence = -1;
            LogMessages = string.Empty;
            NumViewsMeasured = 0;
            ProgressValue = 0;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Finds and reads an existing saved compensation drive file, with or without measurements from an existing measurement
        /// </summary>
        public void Initialize()
        {
            // Returns null when the dialog is cancelled. The extension then picks the load path:
            // ".json" restores a log, and anything else is read as a CalDriveFile.
            string fileName = _uiServices.GetOpenFileName("Select Drive File", "Drive Files|*.mvcmp|Robot Quick Calibration Logs (*.json)|*.json");
            if (fileName == null || !File.Exists(fileName)) return;

            try
            {
                if (Path.GetExtension(fileName).ToLower() == ".json")
                {
                    var json = File.ReadAllText(fileName);
                    Context = RobotQuickCalContext.FromJson(json, Controller);
                    // The view count comes from the views already stored in the log, so measuring
                    // continues from that number. A missing list counts as zero.
                    NumViewsMeasured = Context?.MeasuredViews?.Count ?? 0;
                    LogMessages += $"Restored log file '{fileName}'\n";
                    // Radius is in meters. Dividing by 0.0254 gives inches and doubling gives the
                    // diameter, so a radius of 0.0127 m is logged as 1" diameter.
                    LogMessages += $"Each view contains {Context.Nominals.Count()} {Context.TargetType} targets of radius {Context.Radius:F6} meters ({Context.Radius / 0.0254 * 2}\" Diameter)\n";
                    LogMessages += $"Number of views already measured: {_numViewsMeasured}\n";
                    LogMessages += $"Manually aim LR at trihedral and click 'Measure View...' to measure the first view\n";
                }
                else
                {
                    // load a drive file
                    var driveFile = new CalDriveFile();
                    driveFile.Load(fileName);
                    Context = new RobotQuickCalContext(Controller, driveFile);
                    LogMessages += $"Loaded drive file '{fileName}'\n";
                    LogMessages += $"Each view contains {Context.Nominals.Count()} {Context.TargetType} targets of radius {Context.Radius:F6} meters ({Context.Radius / 0.0254 * 2}\" Diameter)\n";
                    LogMessages += $"Manually aim LR at trihedral and click 'Measure View {NextViewNum} of {REQUIRED_NUM_VIEWS}' to measure the first view\n";
                }
            }
            catch (Exception e)
            {
                LogMessages += $"Error initializing:\n {e.Message}";
                // Load errors go only to the log. Context keeps whatever value it had when the
                // exception was thrown.
                ExceptionHelper.Dismiss(e);
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Takes another RQC view measurement
        /// </summary>
        public async void MeasureView()
        {
            // The method is async void, so every exception must be caught here; none can reach the
            // command.
            try
            {
                LogMessages += $"Measuring view {NextViewNum}...\n";

                Busy = true; // custom flag since we are doing async
                ProgressValue = 0;

                // While this is awaited, the context's events can raise NumViewsMeasured through
                // _context_OnViewComplete. For example, starting from 6 the log shows "Measuring
                // view 7", and afterwards _numViewsMeasured is 7, so the "Click Calculate OR" hint
                // is added.
                await Context.MeasureRobotQuickCalViewAsync();

                LogMessages += $"Successfully measured view {_numViewsMeasured}\n\n";
                if (_numViewsMeasured >= REQUIRED_NUM_VIEWS)
                    LogMessages += $"Click Calculate OR ";
                LogMessages += $"Rotate LR, manually aim at trihedral, and click 'Measure View {NextViewNum} of {REQUIRED_NUM_VIEWS}' to measure the next view\n";
            }
            catch (Exception e)
            {
                LogMessages += $"Error occurred:\n {e.Message}\n";
                ExceptionHelper.Dismiss(e);
            }
            finally
            {
                //guarantee that busy flag gets cleared!
                Busy = false;
                // update our buttons
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Computes the compensation and stores its confidence. On any error the confidence goes
        /// back to -1 and the user sees both a log line and a message box.
        /// </summary>
        public void Calculate()
        {
            try
            {
                _confidence = Context.GetRobotQuickCalConfidenceValue();

                LogMessages += $"Compensation calculation succeeded with a confidence of {_confidence:F2}\n";
                LogMessages += $"Click 'Apply' to apply the new compensation\n";
            }
            catch (Exception e)
            {
                _confidence = -1;
                LogMessages += $"Compensation Calculation Failed! Error was:\n {e.Message}\n";
                UIServices.MessageBox($"Compensation Calculation Failed! Error was:\n {e.Message}\n", "Compensation Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                ExceptionHelper.Dismiss(e);
            }
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Applies the compensation values to the drive
        /// </summary>
        public void Apply()
        {
            try
            {
                // Runs only when no successful calculation exists yet. If the user cancels, the
                // confidence stays negative and nothing is applied.
                if (_confidence < 0.0 && UIServices.MessageBox($"The parameters will be calculated and applied automatically if successful.{Environment.NewLine}Do you wish to continue?", "Continue?", 
                    MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    Calculate();
                }
                // A confidence of exactly zero is treated like a failure and nothing is applied.
                // Calculate may already have reported its own error box at this point.
                if (_confidence > 0.0)
                {
                    Context.ApplyRobotQuickCalParameters();
                    LogMessages += $"New compensation values successfully applied.\n";
                    _applied = true;
                }
            }
            catch (Exception e)
            {
                LogMessages += $"Error applying compensation values. Error was:\n {e.Message}\n";
                ExceptionHelper.Dismiss(e);
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Fires when user clicks the "Stop" button
        /// </summary>
        private void Stop()
        {
            // send stops to the device, even if we aren't measuring
            try
            {
                // StopAll is sent even when nothing is measuring. Because the MeasureView call is
                // still awaiting, Busy is cleared by MeasureView's finally block, not here.
                Controller.SynchronousCallWrapper.StopAll();
            }
            catch (Exception e)
            {
                LogMessages += $"Error issuing Stop command. Error was:\n {e.Message}\n";
                ExceptionHelper.Dismiss(e);
            }
            CommandManager.InvalidateRequerySuggested();
        }

        private void _context_OnViewComplete(object sender, RobotQuickCalEventArgs e)
        {
            LogMessages += " " + e.Message + "\n";
            // Only events flagged ViewComplete advance the count. Other messages are just logged.
            if (e.ViewComplete)
            {
                NumViewsMeasured++;
            }
        }

        private void _context_OnProgress(object sender, RobotQuickCalEventArgs e)
        {
            // log message
            LogMessages += " " + e.Message + "\n";
            // PercentComplete drives the progress bar, which MeasureView resets to 0 at the start
            // of each view.
            ProgressValue = e.PercentComplete;
        }


        #endregion

        #region Properties

        /// <summary>
        /// A string containing all messages displayed to the user during the routine so far.
        /// </summary>
        public string LogMessages
        {
            get => _logMessages;
            set => Set<string>("LogMessages", ref _logMessages, value);
        }

        /// <summary>
        /// Percent complete for the RQC routine, from 0-100
        /// </summary>
        public int ProgressValue
        {
            get => _progressvalue;
            set => Set<int>("ProgressValue", ref _progressvalue, value);
        }

        /// <summary>
        /// Class level bool to handle the composite command's busy flag
        /// </summary>
        public bool Busy
        {
            // Busy wraps _isMeasuring. The window reads a property with this exact name by
            // reflection to block closing, so renaming it breaks that guard.
            get => _isMeasuring;
            set => Set<bool>("Busy", ref _isMeasuring, value);
        }

        /// <summary>
        /// How many views of targets have been measured so far? (Once this reaches 7, you're done)
        /// </summary>
        public int NumViewsMeasured
        {
            get => _numViewsMeasured;
            set
            {
                Set<int>("NumViewsMeasured", ref _numViewsMeasured, value);
                // NextViewNum is derived from the count, so its change must be raised by hand
                // whenever the count changes.
                RaisePropertyChanged("NextViewNum");
            }
        }

        /// <summary>
        /// Which view should the user measure next? (NumViewsMeasured + 1)
        /// </summary>
        public int NextViewNum => _numViewsMeasured + 1;


        /// <summary>
        /// Reference to the Controller object
        /// </summary>
        public ClrController Controller
        {
            get => _controller;
            set
            {
                // Handlers are removed from the old connection before the field changes. Setting
                // this to null detaches the view model from the connection.
                if (Controller != null)
                {
                    WeakEventManager<IConnection, EventArgs>.RemoveHandler(Controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
                    WeakEventManager<IConnection, EventArgs>.RemoveHandler(Controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
                }

                _controller = value;

                if (Controller != null)
                {
                    // Weak event subscriptions let the connection hold these handlers without
                    // keeping the view model alive.
                    WeakEventManager<IConnection, EventArgs>.AddHandler(Controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
                    WeakEventManager<IConnection, EventArgs>.AddHandler(Controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
                }
            }
        }

        protected void Connection_OnConnectionStateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Evaluates to false when the controller, session or connection is null.
        /// </summary>
        public bool IsConnected => Controller?.Session?.Connection?.Connected ?? false;


        public IUIServices UIServices
        {
            get => _uiServices;
            set
            {
                if (_uiServices == value) return;
                _uiServices = value;
                // Invokes the connection-state handler with null event arguments.
                Connection_OnConnectionStateChanged(this, null);
            }
            
        }

        #endregion






    }
}
