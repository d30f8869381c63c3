/*
 * Lets the user build a list of drive points by measuring targets one at a time, keeps them in a
 * CalDriveFile whose measurements stay index-aligned with the rows of listViewDrivePts, and
 * supports import and export of that list. Single measurements and moves run on background threads
 * that send their UI changes back through Invoke and the private delegates. Start hands a copy of
 * the list to an AutomeasureWorker on its own thread. The worker's update, stop, linearization and
 * self-test events fill the results view, append rows to a per-run log file and pass a stop
 * request back through the update args. When the list is exactly two tooling balls, each
 * successful pair adds a distance-versus-time sample to an optional drift plot window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using System.Threading;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.ToolkitUI6
{
    internal partial class AutomeasureForm : CLRFormBase
    {
        /// <summary>
        /// Drive points measured or imported by the user. Its Measurements list must stay in the
        /// same order as listViewDrivePts, because handlers use a selected row index or a worker
        /// index directly as a measurement index.
        /// </summary>
        private CalDriveFile _calDriveFile;
        /// <summary>
        /// Maps the display names shown in TargetList to target types. It is filled in
        /// OnControllerConnect, and GetTargetTypeString searches it in reverse.
        /// </summary>
        private Dictionary<string, TargetType> _targetList = new Dictionary<string, TargetType>();

        /// <summary>
        /// Created in the Load handler. Its Settings object is shared with the options dialog, and
        /// its events are subscribed only while a run is active.
        /// </summary>
        private AutomeasureWorker _worker;
        /// <summary>
        /// Path of the current run's log file. It is empty until the first Start, and the Open Log
        /// File menu item stays disabled while it is empty.
        /// </summary>
        private string _logFile = string.Empty;

        /// <summary>
        /// Per-type counters used to build point names such as SP1 or TB2. Each one increases once
        /// per measured or imported point of its type. Only ClearList resets them, so removing a
        /// point does not free its number: after TB1..TB3, removing TB2 and measuring again gives
        /// TB4.
        /// </summary>
        private int _spIdx = 0;
        private int _tbIdx = 0;
        private int _pviIdx = 0;
        private int _triIdx = 0;
        private int _sfIdx = 0;

        /// <summary>
        /// True from a successful Start until the worker's OnStop is handled. It also disables the
        /// Options menu item.
        /// </summary>
        private bool _automeasuring = false;
        /// <summary>
        /// Set by the Stop button and copied into each update's StopRequest, which is how the
        /// worker thread learns it should stop.
        /// </summary>
        private bool _automeasureStop = false;
        /// <summary>
        /// Limit on rows in listViewResults. When a new row makes the count 501, the oldest row is
        /// removed.
        /// </summary>
        private int _maxDisplayedResults = 500;
        /// <summary>
        /// Open drift plot window. It is null when none is open, and its FormClosing handler sets
        /// it back to null.
        /// </summary>
        private AutomeasureDriftPlotForm _driftCheckForm;
        /// <summary>
        /// True only when the drive list holds exactly two points and both are tooling balls. It is
        /// recomputed on Start and whenever the Automeasure menu opens.
        /// </summary>
        private bool _driftCheckable;
        /// <summary>
        /// Cartesian point of the first ball in the current pair. It is set by a successful index-0
        /// update and cleared after every index-1 update, so each drift sample needs a fresh first
        /// measurement.
        /// </summary>
        private AsiPoint3D _pt1 = null;
        /// <summary>
        /// Parallel lists of drift sample times and ball-to-ball distances in metres. Entries are
        /// appended in time order and trimmed from the front.
        /// </summary>
        private List<DateTime> _xDriftPlotData = new List<DateTime>();
        private List<float> _yDriftPlotData = new List<float>();
        /// <summary>
        /// Minutes of drift history shown in the plot. The default of 60 matches the item checked
        /// in the Load handler.
        /// </summary>
        private int _driftWindowMin = 60;
        /// <summary>
        /// Time of the latest index-1 update. UpdateDriftPlot measures each sample's age from this
        /// value, not from the clock.
        /// </summary>
        private DateTime _lastMeas = DateTime.Now;
        /// <summary>
        /// Set on connect. It is null when the controller does not implement the MV300 interface.
        /// </summary>
        private IClrControllerMV300 _controllerMV300;

        /// <summary>
        /// Wires the form to the UI and its controller. Drive points and the worker are created
        /// later, in the Load handler.
        /// </summary>
        public AutomeasureForm(UI.IClrUIInternal ui)
        {
            InitializeComponent();
            UI = ui;
            Controller = ui.Controller as AlbeNex.LR.Controller.IClrControllerInternal;
        }

        /// <summary>
        /// Builds the empty drive-point file and the worker, shows the worker's linearization and
        /// self-test settings in the status strip, and fills TargetList from whatever keys
        /// _targetList holds at this point, selecting the first one.
        /// </summary>
        private void AutomeasureForm_Load(object sender, EventArgs e)
        {
            _calDriveFile = new CalDriveFile();

            _worker = new AutomeasureWorker(UI, this);

            tssLinearization.Text = _worker.Settings.Linearize ? "Automeasure Linearization Enabled" : "Automeasure Linearization Disabled";
            tssSelfTest.Text = _worker.Settings.SelfTest ? "Automeasure Self Test Enabled" : "Automeasure Self Test Disabled";

            string[] targets = new string[_targetList.Count];
            _targetList.Keys.CopyTo(targets, 0);
            TargetList.Items.AddRange(targets);
            TargetList.SelectedIndex = 0;

            driftWindow60.Checked = true;
        }

        /// <summary>
        /// Rebuilds the target names for the new controller. Sphere Fit is dropped when the
        /// controller is not the MV300 kind, so that choice is only offered where MeasureSphereFit
        /// can be reached. The base handler runs last.
        /// </summary>
        protected override void OnControllerConnect()
        {
            _controllerMV300 = _controller as AlbeNex.LR.Controller.IClrControllerMV300;
            CreateTargetList();
            if (null == _controllerMV300)
            {
                _targetList.Remove("Sphere Fit");
            }
            base.OnControllerConnect();
        }

        /// <summary>
        /// Closes the drift plot window first so it does not outlive this form. This button is
        /// disabled during an automeasure run.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if(null != _driftCheckForm)
            {
                _driftCheckForm.Close();
            }

            Close();
        }

        /// <summary>
        /// Looks up the selected display name and measures that target type on a new thread, so the
        /// UI thread is not blocked while the instrument works.
        /// </summary>
        private void btnMeasure_Click(object sender, EventArgs e)
        {
            string target = (string)TargetList.SelectedItem;

            Thread measureThread = new Thread(() => MeasureTargetThread(_targetList[target]));
            measureThread.Start();
        }

        /// <summary>
        /// Runs on a worker thread. It disables the controls, measures the chosen target type,
        /// names the point from its counter, appends it to _calDriveFile, and adds the matching
        /// list row. Every UI call goes through Invoke. If an MException occurs, the user is told,
        /// the error is dismissed and the controls are enabled again. On that path nothing is
        /// added, so file and list stay aligned.
        /// </summary>
        private void MeasureTargetThread(TargetType target)
        {
            Invoke(new enableAllControls(EnableAllControls), new object[] { false });

            try
            {
                Invoke(new updateMeasureStatus(UpdateMeasureStatus), new object[] { "Starting " + GetTargetTypeString(target) + " Measurement" });

                AzElRangeQuality meas = new AzElRangeQuality();
                string name = string.Empty;

                switch(target)
                {
                    case TargetType.ToolingBall:
                        // Each target type sets its own wrapper Timeout before measuring: 30000
                        // for tooling ball and sphere fit, 15000 for trihedral, 5000 for surface
                        // and 10000 for PVI.
                        Controller.SynchronousCallWrapper.Timeout = 30000;
                        meas = Controller.SynchronousCallWrapper.MeasureToolingBall(Controller.Session.Prefs.DefaultToolingBallRadius);
                        _tbIdx++;
                        name = "TB" + _tbIdx;

                        // The measurement is kept, and the user is only warned when the session's
                        // full-ball flag is on.
                        if(Controller.Session.IsFullBallFlagEnabled)
                        {
                            Invoke(new messageBoxShow(MessageBoxShow), new object[] { Properties.Resources.FullBallFlagEnableWarning, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning });
                        }

                        break;
                    case TargetType.SphereFit:
                        Controller.SynchronousCallWrapper.Timeout = 30000;
                        // Sphere fit needs the MV300 wrapper. It starts from the current position
                        // with the default tooling-ball radius passed by ref. If the cast fails,
                        // meas keeps its default value and name stays empty, and the record below
                        // is still added.
                        ISynchronousCallWrapperMV300 mv300Controller = Controller.SynchronousCallWrapper as ISynchronousCallWrapperMV300;
                        if(null != mv300Controller)
                        {
                            double r = Controller.Session.Prefs.DefaultToolingBallRadius;
                            meas = mv300Controller.MeasureSphereFit(Controller.SynchronousCallWrapper.GetPosition(), ref r, 4, 40.0);
                            _sfIdx++;
                            name = "SF" + _sfIdx;
                        }
                        break;
                    case TargetType.EsoTrihedron:
                        Controller.SynchronousCallWrapper.Timeout = 15000;
                        meas = Controller.SynchronousCallWrapper.MeasureTrihedral();
                        _triIdx++;
                        name = "TRI" + _triIdx;
                        break;
                    case TargetType.Surface:
                        Controller.SynchronousCallWrapper.Timeout = 5000;
                        meas = Controller.SynchronousCallWrapper.MeasureSurface();
                        _spIdx++;
                        name = "SP" + _spIdx;
                        break;
                    case TargetType.Pvi:
                        Controller.SynchronousCallWrapper.Timeout = 10000;

                        // PVI is measured at the current position, passed as both ends of the
                        // vector. Only the result's point and quality are kept, as an
                        // AzElRangeQuality.
                        AzElRange currentPosition = Controller.SynchronousCallWrapper.GetPosition();
                        AzElRangeVectorQuality m = Controller.SynchronousCallWrapper.MeasurePVI(new AzElRangeVector(currentPosition, currentPosition), 0.001, 4, 25);
                        meas = new AzElRangeQuality(m.Point, m.Quality);

                        _pviIdx++;
                        name = "PVI" + _pviIdx;
                        break;
                    default:
                        break;
                }

                // The stored measurement keeps Az and El in radians. Only the list row converts
                // them to degrees. For example, Az = π/2 is shown as 90.000000.
                CalDriveFileMeasurement m2 = new CalDriveFileMeasurement();
                m2.TargetType = target;
                m2.TargetName = name;
                m2.Range = meas.Range;
                m2.Az = meas.Az;
                m2.El = meas.El;
                m2.Confidence = meas.Quality;

                _calDriveFile.Measurements.Add(m2);

                Invoke(new updateListViewDrivePt(UpdateListViewDrivePt), new object[] { name, target, meas.Range, meas.Az * 180.0 / Math.PI, meas.El * 180.0 / Math.PI, meas.Quality });
                Invoke(new updateMeasureStatus(UpdateMeasureStatus), new object[] { "Measurement Complete" });
                Invoke(new enableAllControls(EnableAllControls), new object[] { true });
            }
            catch (MException e)
            {
                Invoke(new updateMeasureStatus(UpdateMeasureStatus), new object[] { "Measurement Failed" });
                Invoke(new messageBoxShow(MessageBoxShow), new object[] { "Measurement Failed" + Environment.NewLine + MError.GetFullMessage(e), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error });
                MError.Dismiss("Notified User", e);

                Invoke(new enableAllControls(EnableAllControls), new object[] { true });
            }
        }

        /// <summary>
        /// Adds one drive-point row and scrolls it into view. Range and angles are shown to six
        /// decimals and quality to two.
        /// </summary>
        private void UpdateListViewDrivePt(string name, TargetType type, double rg, double az, double el, double qu)
        {
            listViewDrivePts.Items.Add(new ListViewItem(new string[] { name, GetTargetTypeString(type), rg.ToString("F6"), az.ToString("F6"), el.ToString("F6"), qu.ToString("F2") }));
            listViewDrivePts.Items[listViewDrivePts.Items.Count - 1].EnsureVisible();
        }

        private void UpdateMeasureStatus(string update)
        {
            tssMeasure.Text = update;
        }

        /// <summary>
        /// Shows the message owned by this form. Background threads reach it through the
        /// messageBoxShow delegate and Invoke.
        /// </summary>
        private DialogResult MessageBoxShow(string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(this, msg, title, buttons, icon);
        }

        /// <summary>
        /// Delegate types that let background threads pass these methods to Invoke, so the calls
        /// run on the UI thread.
        /// </summary>
        private delegate void enableAllControls(bool enable);
        private delegate DialogResult messageBoxShow(string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon);
        private delegate void updateListViewDrivePt(string name, TargetType type, double rg, double az, double el, double qu);
        private delegate void updateMeasureStatus(string update);

        /// <summary>
        /// Reads the selected row index on the UI thread. The thread then looks up the measurement
        /// at that index, which relies on list rows and Measurements sharing order, and moves the
        /// instrument to its stored Az, El and Range.
        /// </summary>
        private void btnMoveTo_Click(object sender, EventArgs e)
        {
            if (listViewDrivePts.SelectedItems.Count > 0)
            {
                int selIdx = listViewDrivePts.SelectedIndices[0];

                Thread moveToThread = new Thread(() => MoveToThread(new AzElRange(_calDriveFile.Measurements[selIdx].Az,
                    _calDriveFile.Measurements[selIdx].El,
                    _calDriveFile.Measurements[selIdx].Range)));
                moveToThread.Start();
            }
            else
            {
                MessageBox.Show(this, "No point selected.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs on a worker thread. Controls are disabled for the move. They are enabled again
        /// after the try block, so this happens both after a successful move and after an
        /// MException has been reported and dismissed.
        /// </summary>
        private void MoveToThread(AzElRange aer)
        {
            Invoke(new enableAllControls(EnableAllControls), new object[] { false });

            try
            {
                Controller.SynchronousCallWrapper.SetPosition(aer);
            }
            catch (MException e)
            {
                Invoke(new messageBoxShow(MessageBoxShow), new object[] { "Move To Failed" + Environment.NewLine + MError.GetFullMessage(e), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error });
                MError.Dismiss("Notified User", e);
            }

            Invoke(new enableAllControls(EnableAllControls), new object[] { true });
        }

        /// <summary>
        /// Removes the selected point from both the file and the list at the same index, which
        /// keeps the two aligned. Type counters are not decremented.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (listViewDrivePts.SelectedItems.Count > 0)
            {
                int selIdx = listViewDrivePts.SelectedIndices[0];
                _calDriveFile.Measurements.RemoveAt(selIdx);
                listViewDrivePts.Items.RemoveAt(selIdx);
            }
            else
            {
                MessageBox.Show(this, "No point selected.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the properties dialog modally with the drive-point file, the list view and the
        /// session's display format. It only runs when a row is selected.
        /// </summary>
        private void btnProperties_Click(object sender, EventArgs e)
        {
            if(listViewDrivePts.SelectedItems.Count > 0)
            {
                AutoMeasureTargetPropertiesForm propForm = new AutoMeasureTargetPropertiesForm(_calDriveFile, listViewDrivePts, Controller.Session.Prefs.DisplayFormat);
                propForm.Controller = Controller;
                propForm.ShowDialog(this);
            }
            else
            {
                MessageBox.Show(this, "No point selected.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Asks for confirmation only when points already exist. If the file dialog is cancelled,
        /// nothing changes. Otherwise the old list is cleared and the counters reset, the chosen
        /// file is loaded into a new CalDriveFile, and one row per measurement is added in file
        /// order. The counter for each type is bumped so new points continue numbering: importing
        /// two tooling balls makes the next measured one TB3.
        /// </summary>
        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_calDriveFile.Measurements.Count > 0)
            {
                if (DialogResult.Yes != MessageBox.Show(this, "All data will be lost, are you sure you want to continue?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    return;
                }
            }

            OpenFileDialog fileDialog = new OpenFileDialog();
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                ClearList();

                _calDriveFile = new CalDriveFile();
                _calDriveFile.Load(fileDialog.FileName);

                //fill table
                foreach (CalDriveFileMeasurement cdfm in _calDriveFile.Measurements)
                {
                    string targetType = GetTargetTypeString(cdfm.TargetType);
                    listViewDrivePts.Items.Add(new ListViewItem(new string[] { cdfm.TargetName, targetType, cdfm.Range.ToString("F6"), (cdfm.Az * 180.0 / Math.PI).ToString("F6"), (cdfm.El * 180.0 / Math.PI).ToString("F6"), cdfm.Confidence.ToString("F2") }));

                    switch (cdfm.TargetType)
                    {
                        case TargetType.ToolingBall:
                            _tbIdx++;
                            break;
                        case TargetType.SphereFit:
                            _sfIdx++;
                            break;
                        case TargetType.EsoTrihedron:
                            _triIdx++;
                            break;
                        case TargetType.Surface:
                            _spIdx++;
                            break;
                        case TargetType.Pvi:
                            _pviIdx++;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the whole drive-point list. The dialog's default extension is mvcmp.
        /// </summary>
        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.DefaultExt = "mvcmp";

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                _calDriveFile.Save(fileDialog.FileName);
            }
        }

        /// <summary>
        /// Clears all points only after the user answers Yes.
        /// </summary>
        private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(this, "All data will be lost, are you sure you want to continue?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                ClearList();
            }
        }

        /// <summary>
        /// Resets every name counter and empties both the file's measurements and the list view,
        /// keeping them aligned at zero.
        /// </summary>
        private void ClearList()
        {
            _spIdx = 0;
            _tbIdx = 0;
            _pviIdx = 0;
            _triIdx = 0;
            _sfIdx = 0;

            _calDriveFile.Measurements.Clear();
            listViewDrivePts.Items.Clear();
        }

        /// <summary>
        /// Acts as both Start and Stop. While running, it only raises the stop flag and disables
        /// Start/Stop and Close. OnStop later enables them again once the worker reports that it
        /// has ended.
        /// </summary>
        private void btnAutoMeasure_Click(object sender, EventArgs e)
        {
            if (_automeasuring)
            {
                tssMeasure.Text = "Automeasure Stopping...";
                btnAutoMeasure.Enabled = false;
                btnClose.Enabled = false;

                _automeasureStop = true;
            }
            else
            {
                // Starting: drift state is reset. An open plot is closed if the new list no longer
                // qualifies, and its FormClosing handler then nulls the field, so only a plot that
                // stays open gets cleared. The run is abandoned before anything is locked if the
                // log file cannot be created.
                _driftCheckable = _calDriveFile.Measurements.Count == 2 && _calDriveFile.Measurements[0].TargetType == TargetType.ToolingBall && _calDriveFile.Measurements[1].TargetType == TargetType.ToolingBall;

                _pt1 = null;
                _xDriftPlotData.Clear();
                _yDriftPlotData.Clear();

                if (null != _driftCheckForm && !_driftCheckable)
                {
                    _driftCheckForm.Close();
                }

                if (null != _driftCheckForm)
                {
                    _driftCheckForm.ClearData();
                }

                if (!CreateNewLogFile())
                {
                    return;
                }

                // The worker gets a clone of the list. Update handlers still index _calDriveFile
                // by the worker's index, so the drive-point group and menu are disabled below to
                // keep the two lists the same while the run lasts.
                _worker.DrivePoints = (CalDriveFile)_calDriveFile.Clone();

                _automeasuring = true;
                btnAutoMeasure.Text = "Stop";
                groupBoxDrivePoint.Enabled = false;
                btnClose.Enabled = false;
                drivePointToolStripMenuItem.Enabled = false;

                listViewResults.Items.Clear();
                tssMeasure.Text = "Automeasuring...";

                // Handlers are attached before the thread starts so no early event is missed.
                // OnStop removes them again, so repeated runs do not stack subscriptions.
                _worker.OnUpdate += new EventHandler<AutomeasureUpdateArgs>(_worker_OnUpdate);
                _worker.OnStop += new EventHandler<AutomeasureStopArgs>(_worker_OnStop);
                _worker.OnLinearization += new EventHandler(_worker_OnLinearization);
                _worker.OnSelfTest += new EventHandler<AutomeasureSelfTestArgs>(_worker_OnSelfTest);

                Thread automeasureThread = new Thread(new ThreadStart(_worker.Run));
                automeasureThread.Start();
            }
        }

        /// <summary>
        /// Refreshes item states each time the menu opens. The drift plot item is enabled only for
        /// a two-tooling-ball list when no plot window is open, so at most one plot exists. Options
        /// is disabled during a run.
        /// </summary>
        private void settingsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            _driftCheckable = _calDriveFile.Measurements.Count == 2 && _calDriveFile.Measurements[0].TargetType == TargetType.ToolingBall && _calDriveFile.Measurements[1].TargetType == TargetType.ToolingBall;

            openLogFileToolStripMenuItem.Enabled = !string.IsNullOrEmpty(_logFile);
            optionsToolStripMenuItem.Enabled = !_automeasuring;
            driftCheckModeToolStripMenuItem.Enabled = _driftCheckable && null == _driftCheckForm;
        }

        /// <summary>
        /// Edits the worker's settings in a modal dialog, then refreshes the two status labels from
        /// the possibly changed values.
        /// </summary>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AutomeasureSettingsForm settingsForm = new AutomeasureSettingsForm(_worker.Settings);
            settingsForm.ShowDialog();
            settingsForm.Dispose();

            tssLinearization.Text = _worker.Settings.Linearize ? "Automeasure Linearization Enabled" : "Automeasure Linearization Disabled";
            tssSelfTest.Text = _worker.Settings.SelfTest ? "Automeasure Self Test Enabled" : "Automeasure Self Test Disabled";
        }

        /// <summary>
        /// Opens the measurement log folder for the connected host through the shell.
        /// </summary>
        private void openLogFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(LRLogFiles.MeasurementsLogFolder(_controller.Session.HostName));
        }

        private void openLogFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //open log file
            System.Diagnostics.Process.Start(_logFile);
        }

        /// <summary>
        /// Clears only the results view. The log file and drift data are kept.
        /// </summary>
        private void clearDisplayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            listViewResults.Items.Clear();
        }

        /// <summary>
        /// Raised from the worker thread. The call re-enters itself through Invoke, which waits, so
        /// the StopRequest set here is visible to the worker when the event returns. Each update
        /// adds a results row, trims the view to 500 rows, feeds the drift series and appends a log
        /// row. A log write failure is reported and also requests a stop.
        /// </summary>
        private void _worker_OnUpdate(object sender, AutomeasureUpdateArgs e)
        {
            if (this.InvokeRequired)
            {
                Invoke(new EventHandler<AutomeasureUpdateArgs>(_worker_OnUpdate), new object[] { sender, e });
            }
            else
            {
                //check if stop has been requested
                e.StopRequest = _automeasureStop;

                // distance from the nominal drive point
                double distFromNom = e.Success ? e.MeasValues.ToAsiPoint3D().Distance(_calDriveFile.Measurements[e.Index].AER.ToAsiPoint3D()) : double.NaN;

                //update listview
                listViewResults.Items.Add(new ListViewItem(new string[] 
                {
                    e.Iteration.ToString(),
                    _calDriveFile.Measurements[e.Index].TargetName,
                    GetTargetTypeString(_calDriveFile.Measurements[e.Index].TargetType),
                    e.Success ? "Pass" : "Fail",
                    e.MeasValues.Range.ToString("F6"), 
                    (e.MeasValues.Az * 180.0 / Math.PI).ToString("F6"),
                    (e.MeasValues.El * 180.0 / Math.PI).ToString("F6"),
                    e.MeasValues.Quality.ToString("F2"),
                    (distFromNom * 1000.0).ToString("F4"),
                    e.Time.ToString()
                }));

                //check if listview display is full and shift data as needed
                if (listViewResults.Items.Count > _maxDisplayedResults)
                {
                    // Only one row is removed per update, since each update adds exactly one row.
                    listViewResults.Items.RemoveAt(0);
                }
                listViewResults.Items[listViewResults.Items.Count - 1].EnsureVisible();

                //update drift check plot
                if (_driftCheckable)
                {
                    // Index 0 is the first ball of a pair and index 1 the second. A sample is
                    // added only when both succeed, as the distance between the two Cartesian
                    // points in metres.
                    if(0 == e.Index)
                    {
                        if (e.Success)
                        {
                            _pt1 = new AzElRange(e.MeasValues.Az, e.MeasValues.El, e.MeasValues.Range).ToAsiPoint3D();
                        }
                    }
                    else
                    {
                        if (e.Success && null != _pt1)
                        {
                            _xDriftPlotData.Add(e.Time);
                            _yDriftPlotData.Add((float)_pt1.Distance(new AzElRange(e.MeasValues.Az, e.MeasValues.El, e.MeasValues.Range).ToAsiPoint3D()));
                        }

                        // Samples older than 240 minutes before this update are dropped from the
                        // front, whatever the display window is, so the largest window of 240
                        // always has its data.
                        TimeSpan diff = new TimeSpan();
                        if (_xDriftPlotData.Count > 0)
                        {
                            diff = e.Time - _xDriftPlotData[0];
                        }
                        while (diff.TotalMinutes > 240.0 && _xDriftPlotData.Count > 0)
                        {
                            _xDriftPlotData.RemoveAt(0);
                            _yDriftPlotData.RemoveAt(0);
                            if (_xDriftPlotData.Count > 0)
                            {
                                diff = e.Time - _xDriftPlotData[0];
                            }
                        }

                        // The drift plot is redrawn after every index-1 update, even a failed one,
                        // and _pt1 is cleared so a stale first point is never paired with a later
                        // second one.
                        _lastMeas = e.Time;
                        UpdateDriftPlot();

                        _pt1 = null;
                    }
                }

                //update log file
                try
                {
                    // Each row is opened in append mode, and fields follow the header written by
                    // CreateNewLogFile. Angles are in radians with nine decimals, and there are
                    // six external probe values at indexes 0 to 5.
                    using (StreamWriter file = new StreamWriter(_logFile, true))
                    {
                        file.WriteLine("{0}, {1}, {2}, {3}, {4}, {5:F9}, {6:F9}, {7:F9}, {8:F2}, {9:F2}, {10:F2}, {11:F2}, {12:F2}, {13:F6}, {14:F2}, {15:F2}, {16:F2}, {17:F2}, {18:F2}, {19:F2}",
                            e.Time, e.Iteration, _calDriveFile.Measurements[e.Index].TargetName, GetTargetTypeString(_calDriveFile.Measurements[e.Index].TargetType),
                            e.Success ? "Pass" : "Fail", e.MeasValues.Az, e.MeasValues.El, e.MeasValues.Range, e.MeasValues.Quality,
                            e.EnvValues.TemperatureHead, e.EnvValues.TemperatureAir, e.EnvValues.Humidity, e.EnvValues.AirPressure, _controller.Session.MostRecentLinearity,
                            e.ExtProbeValues.ExtProbeValue(0), e.ExtProbeValues.ExtProbeValue(1), e.ExtProbeValues.ExtProbeValue(2),
                            e.ExtProbeValues.ExtProbeValue(3), e.ExtProbeValues.ExtProbeValue(4), e.ExtProbeValues.ExtProbeValue(5));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, string.Format("Error writing to log file '{0}'.  Exception: {1}", _logFile, ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.StopRequest = true;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread via Invoke. It detaches all four worker handlers, unlocks the
        /// controls and clears both run flags so Start can be used again. The message box appears
        /// only when the worker gives a non-empty reason.
        /// </summary>
        private void _worker_OnStop(object sender, AutomeasureStopArgs e)
        {
            if (this.InvokeRequired)
            {
                Invoke(new EventHandler<AutomeasureStopArgs>(_worker_OnStop), new object[] { sender, e });
            }
            else
            {
                _worker.OnUpdate -= new EventHandler<AutomeasureUpdateArgs>(_worker_OnUpdate);
                _worker.OnStop -= new EventHandler<AutomeasureStopArgs>(_worker_OnStop);
                _worker.OnLinearization -= new EventHandler(_worker_OnLinearization);
                _worker.OnSelfTest -= new EventHandler<AutomeasureSelfTestArgs>(_worker_OnSelfTest);

                btnAutoMeasure.Text = "Start";
                btnAutoMeasure.Enabled = true;
                groupBoxDrivePoint.Enabled = true;
                btnClose.Enabled = true;
                drivePointToolStripMenuItem.Enabled = true;

                _automeasuring = false;
                _automeasureStop = false;

                tssMeasure.Text = "Automeasure Stopped";

                if (!string.IsNullOrEmpty(e.Reason))
                {
                    MessageBox.Show(this, "Automeasure stopped because: " + e.Reason, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Writes a marker row into the current log so linearization events can be found among the
        /// measurement rows.
        /// </summary>
        private void _worker_OnLinearization(object sender, EventArgs e)
        {
            try
            {
                using (StreamWriter file = new StreamWriter(_logFile, true))
                {
                    file.WriteLine("%Linearization");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format("Error writing to log file '{0}'.  Exception: {1}", _logFile, ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes self-test outcome markers into the log. When results are Ready, a timeout adds
        /// one row, and then either the overall pass value or the error message is written. In
        /// other states the error message is written. A null message becomes Unknown Error.
        /// </summary>
        private void _worker_OnSelfTest(object sender, AutomeasureSelfTestArgs e)
        {
            try
            {
                using (StreamWriter file = new StreamWriter(_logFile, true))
                {
                    if (SelfTestResultsState.Ready == e.Results.CurrentState)
                    {
                        if (e.Results.TimedOut)
                        {
                            file.WriteLine("%SelfTest,Error=Timeout");
                        }
                        if (e.Results.PassedOverall.HasValue)
                        {
                            file.WriteLine("%SelfTestResults,PassedOverall=" + (e.Results.PassedOverall.Value ? "true" : "false"));
                        }
                        else
                        {
                            file.WriteLine("%SelfTest,ErrorMessage=" + (e.Results.ErrorMessage ?? "Unknown Error"));
                        }
                    }
                    else
                    {
                        file.WriteLine("%SelfTest,ErrorMessage=}" + (e.Results.ErrorMessage ?? "Unknown Error"));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format("Error writing to log file '{0}'.  Exception: {1}", _logFile, ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Gets a new log name for the host and writes the 20-column header. It returns false after
        /// showing the error, and Start then aborts before locking any controls.
        /// </summary>
        private bool CreateNewLogFile()
        {
            //create new log file
            _logFile = LRLogFiles.GetMeasurementLogName(_controller.Session.HostName, "Automeasure");

            try
            {
                using (StreamWriter file = new StreamWriter(_logFile, true))
                {
                    //add column header
                    file.WriteLine("TimeStamp, Iteration, Target, Type, Success, Az [rad], El [rad], Rg [m], Qu [dB], TempHead [C], TempAir [C], Hum [%], Press [mbar], Lin [MHz], ExtProbe1 [C], ExtProbe2 [C], ExtProbe3 [C], ExtProbe4 [C], ExtProbe5 [C], ExtProbe6 [C]");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format("Error creating log file '{0}'.  Exception: {1}", _logFile, ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens a non-modal drift plot and draws any samples already collected. The menu enable
        /// logic ensures no other plot is open.
        /// </summary>
        private void driftCheckModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _driftCheckForm = new AutomeasureDriftPlotForm();
            _driftCheckForm.FormClosing += new FormClosingEventHandler(_driftCheckForm_FormClosing);
            _driftCheckForm.Show();

            UpdateDriftPlot();
        }

        /// <summary>
        /// Detaches itself and clears the field, which re-enables the menu item and stops
        /// UpdateDriftPlot from drawing to a closed window.
        /// </summary>
        private void _driftCheckForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _driftCheckForm.FormClosing -= new FormClosingEventHandler(_driftCheckForm_FormClosing);
            _driftCheckForm = null;
        }

        /// <summary>
        /// Walks the samples from newest to oldest until one is older than the window, measured
        /// from _lastMeas. Each distance is offset by the oldest retained sample and converted to
        /// mm. The result is reversed into time order with x as minutes since the oldest shown
        /// sample. Example with window 60 and ages 50, 20, 0: x becomes 0, 30, 50.
        /// </summary>
        private void UpdateDriftPlot()
        {
            if(null != _driftCheckForm)
            {
                if(_xDriftPlotData.Count > 0)
                {
                    List<float> xList = new List<float>();
                    List<float> yList = new List<float>();

                    for (int i = _xDriftPlotData.Count - 1; i >= 0; i--)
                    {
                        DateTime func = _xDriftPlotData[i];
                        TimeSpan diff = _lastMeas - func;
                        if (diff.TotalMinutes > _driftWindowMin)
                        {
                            break;
                        }

                        xList.Add((float)diff.TotalMinutes);
                        yList.Add((_yDriftPlotData[i] - _yDriftPlotData[0]) * 1000.0f);
                    }

                    if (xList.Count > 0)
                    {
                        xList.Reverse();
                        yList.Reverse();

                        float first = xList[0];
                        for (int i = 0; i < xList.Count; i++)
                        {
                            xList[i] = first - xList[i];
                        }

                        // _driftWindowMin / 10 is integer division, so for 60 the threshold is 6.
                        // Here first = 50 gives 60, while first = 4 would pass 4 as the final
                        // UpdateData argument.
                        float maxDist = first > _driftWindowMin / 10 ? _driftWindowMin : first;

                        string title = "Normalized Target Distance vs. Time";
                        string xLabel = "Time, min";
                        string yLabel = "Distance, mm";

                        _driftCheckForm.UpdateData(xList.ToArray(), yList.ToArray(), xLabel, yLabel, title, maxDist);
                    }
                    else
                    {
                        _driftCheckForm.ClearData();
                    }
                }
                else
                {
                    _driftCheckForm.ClearData();
                }
            }
        }

        /// <summary>
        /// Fills the display names for each target type. Dictionary.Add throws if a name is already
        /// present.
        /// </summary>
        private void CreateTargetList()
        {
            _targetList.Add("Tooling Ball", TargetType.ToolingBall);
            _targetList.Add("Sphere Fit", TargetType.SphereFit);
            _targetList.Add("Trihedral", TargetType.EsoTrihedron);
            _targetList.Add("Surface", TargetType.Surface);
            _targetList.Add("Enhanced Surface", TargetType.Pvi);
        }

        /// <summary>
        /// Reverse lookup by linear search. It returns an empty string when no name maps to the
        /// type, for example Sphere Fit after it was removed for a non-MV300 controller.
        /// </summary>
        private string GetTargetTypeString(TargetType targetType)
        {
            string targetName = string.Empty;

            foreach (var target in _targetList)
            {
                if (targetType == target.Value)
                {
                    targetName = target.Key;
                    break;
                }
            }

            return targetName;
        }

        /// <summary>
        /// Each window item sets the minutes, unchecks every sibling and checks itself so only one
        /// stays checked, then redraws. Clicking the item that is already checked does nothing.
        /// </summary>
        private void driftWindow10_Click(object sender, EventArgs e)
        {
            if (_driftWindowMin != 10)
            {
                _driftWindowMin = 10;
                foreach (ToolStripMenuItem item in rangeDriftWindowminToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }
                driftWindow10.Checked = true;
                UpdateDriftPlot();
            }
        }

        /// <summary>
        /// The same as the 10-minute item, with a 30-minute window.
        /// </summary>
        private void driftWindow30_Click(object sender, EventArgs e)
        {
            if (_driftWindowMin != 30)
            {
                _driftWindowMin = 30;
                foreach (ToolStripMenuItem item in rangeDriftWindowminToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }
                driftWindow30.Checked = true;
                UpdateDriftPlot();
            }
        }

        /// <summary>
        /// The same pattern with 60 minutes, the default checked at load.
        /// </summary>
        private void driftWindow60_Click(object sender, EventArgs e)
        {
            if (_driftWindowMin != 60)
            {
                _driftWindowMin = 60;
                foreach (ToolStripMenuItem item in rangeDriftWindowminToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }
                driftWindow60.Checked = true;
                UpdateDriftPlot();
            }
        }

        /// <summary>
        /// The same pattern with a 90-minute window.
        /// </summary>
        private void driftWindow90_Click(object sender, EventArgs e)
        {
            if (_driftWindowMin != 90)
            {
                _driftWindowMin = 90;
                foreach (ToolStripMenuItem item in rangeDriftWindowminToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }
                driftWindow90.Checked = true;
                UpdateDriftPlot();
            }
        }

        /// <summary>
        /// The same pattern with a 120-minute window.
        /// </summary>
        private void driftWindow120_Click(object sender, EventArgs e)
        {
            if (_driftWindowMin != 120)
            {
                _driftWindowMin = 120;
                foreach (ToolStripMenuItem item in rangeDriftWindowminToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }
                driftWindow120.Checked = true;
                UpdateDriftPlot();
            }
        }

        /// <summary>
        /// The same pattern with 240 minutes, the largest window. It matches the age limit used
        /// when trimming samples in the update handler.
        /// </summary>
        private void driftWindow240_Click(object sender, EventArgs e)
        {
            if (_driftWindowMin != 240)
            {
                _driftWindowMin = 240;
                foreach (ToolStripMenuItem item in rangeDriftWindowminToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }
                driftWindow240.Checked = true;
                UpdateDriftPlot();
            }
        }
    }
}
