/*
 * Runs the data-acquisition step for focus constants. Each measurement is a range, the IR focus
 * stage found by a find-focus run, and the red focus stage at the time it was taken.
 * btnMeasure_Click starts the run on a thread-pool worker. OnMeasurementFinished checks the result
 * on the UI thread and fills the text boxes. btnAdd_Click validates those boxes, appends the
 * entry, rewrites the log file and steps the red stage. A FileSystemWatcher spots outside edits to
 * that log file, and controller position and focus events keep the current-stage box up to date.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;

#pragma warning disable 1591

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
	internal class FocusConstantsForm : CLRFormBase
	{
		#region uninteresting private details
		/// <summary>
		/// Default stage limits, used until the Shown handler reads the real ones from the controller.
		/// </summary>
		private int _minFocusStage = 0;
		private int _maxFocusStage = 6500;
		/// <summary>
		/// Set by the Cancel click. The worker reads it to skip the IR stage read, and
		/// OnMeasurementFinished reads it to report a cancellation rather than a result.
		/// </summary>
		private bool _cancelled = false;
		private TargetType _targetType = TargetType.ToolingBall;
		/// <summary>
		/// In-memory list that is written to _logFileName after every change. Imports and reloads
		/// replace the whole instance rather than editing it.
		/// </summary>
		private FocusConstantMeasurementList _measurements = new FocusConstantMeasurementList();
		private string _logFileName = "";
		/// <summary>
		/// Stamp of the form's own last write. fileSystemWatcher_Changed compares against it to
		/// tell outside edits from the form's own writes.
		/// </summary>
		private DateTime _logFileLastWriteTime = DateTime.MinValue;
		/// <summary>
		/// Starts as NaN, and NaN compares unequal to every value. So the first position event
		/// always counts as a range change.
		/// </summary>
		private double _rangeLast = double.NaN;
		/// <summary>
		/// Set when the current-stage box needs a refresh. It is cleared by
		/// Controller_OnFocusStage, or left set after a busy reply so Session_OnAvailable retries.
		/// </summary>
		private bool _getFocusStageQueued = false;

		private static ILog log = LogManager.GetLogger();
		/// <summary>
		/// True only while the worker is inside its controller calls. UpdateCurrentFocusStageUI
		/// then holds back its own GetFocusStage requests.
		/// </summary>
		private bool _measuring = false;
		/// <summary>
		/// These charts are marked suppressed on connect and unmarked on disconnect.
		/// </summary>
		private readonly LRChart[] c_chartsToSuppress = new LRChart[] { LRChart.XAxisRadialIr, LRChart.XAxisTangentialIr, LRChart.XAxisRadialRed, LRChart.XAxisTangentialRed };
		/// <summary>
		/// Measurements with a Quality below this value are rejected. For example, a quality of
		/// 42.5 turns the LED red and leaves the result boxes unfilled.
		/// </summary>
		private const double c_rQualityThreshold = 50.0;

		#endregion

		public FocusConstantsForm()
		{
			InitializeComponent();

			// Each menu item's Tag holds its TargetType, and measurementMenuChoice_Click reads the
			// type back from the clicked item.
			toolingBallToolStripMenuItem.Tag = TargetType.ToolingBall;
			toolingBallToolStripMenuItem.Checked = true;
			surfaceToolStripMenuItem.Tag = TargetType.Surface;
			surfaceToolStripMenuItem.Checked = false;

			SetMeasureButtonTooltip();

			this.fileSystemWatcher.EnableRaisingEvents = false;	// we'll enable this
			// once we've opened the log file

			stoplightLEDCtrl.State = StoplightLEDState.Red;

		}

		public override System.Resources.ResourceManager GetResources()
		{
			// Resources are looked up under the named base in the assembly that holds
			// SignalProcessingFormMV300.
			return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", typeof(SignalProcessingFormMV300).Assembly);
		}

		protected override void OnControllerConnect()
		{
			base.OnControllerConnect();
			// Every subscription here has a matching removal in OnControllerDisconnect. Keep the
			// two lists in step, or handlers will outlive the connection.
			this.Controller.OnPosition += this.Controller_OnPosition;
			this.Controller.OnFocusStage += this.Controller_OnFocusStage;
			this.Controller.OnActiveFocus += this.Controller_OnActiveFocus;
			this.Controller.OnUpdateChart += this.Controller_OnUpdateChart;
            this.Controller.Session.OnAvailable += Session_OnAvailable;
            foreach(var chart in c_chartsToSuppress)
			    UI.SetOverrideSuppressChartForm(ChartInfo.ChartTitle(chart), true);
		}

		protected override void OnControllerDisconnect()
		{
			base.OnControllerDisconnect();
			this.Controller.OnPosition -= this.Controller_OnPosition;
			this.Controller.OnFocusStage -= this.Controller_OnFocusStage;
			this.Controller.OnActiveFocus -= this.Controller_OnActiveFocus;
			this.Controller.OnUpdateChart -= this.Controller_OnUpdateChart;
			this.Controller.Session.OnAvailable -= Session_OnAvailable;
			foreach(var chart in c_chartsToSuppress)
			    UI.SetOverrideSuppressChartForm(ChartInfo.ChartTitle(chart), false);
		}

		// Shown, not Load: under Mono, Load runs before the form records its UI thread, so replies would be handled off it.
		private void FocusConstantsForm_Shown(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.AppStarting;

				// A fresh log file name is taken for the session's host each time the form is
				// shown.
				_logFileName = LRLogFiles.GetFocusConstantLogFileName(Controller.Session.HostName);

				// The still-empty list is written before its stamp is read and the watcher is
				// aimed at the file. The watcher is switched on last, so this first write cannot
				// prompt the user.
				_measurements.Write(_logFileName, false /* don't write summary block */);
				_logFileLastWriteTime = new FileInfo(_logFileName).LastWriteTime;

				lblLogFile.Text = this.PathEllipsisString(_logFileName, lblLogFile);
				toolTip.SetToolTip(lblLogFile, String.Format(AlbeNex.LR.ToolkitUI6.Properties.Resources.LogFileToolTip, _logFileName));

				this.fileSystemWatcher.Path = Path.GetDirectoryName(_logFileName);
				this.fileSystemWatcher.Filter = Path.GetFileName(_logFileName);
				this.fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
				this.fileSystemWatcher.EnableRaisingEvents = true;
		
				ISynchronousCallWrapperMV300 sync = Controller.SynchronousCallWrapper;
				sync.GetPosition();

				// The controller's stage limits replace the 0..6500 defaults. Both the red-stage
				// box and the current-position box start at the current stage.
				int currentFocusStage = sync.GetFocusStage(out _minFocusStage, out _maxFocusStage);
				txtRedStage.Text = txtFocusStagePosition.Text = currentFocusStage.ToString();

				int focusStageIncrement = 300;
				txtFocusStageIncrement.Text = focusStageIncrement.ToString();

				tsStatus.Text = Resources.StatusMeasure;
			}
			catch (Exception ex)
			{
				MessageBox.Show(Resources.ErrorLoadingForm + MError.GetFullMessage(ex), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				MError.Dismiss("error presented to user", ex);
				this.Close();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void Controller_OnFocusStage(object sender, ClrEventArgsTxn<ITxnClrFocusStage> e)
		{
			if (this.InvokeRequired)
				this.BeginInvoke(
					new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(this.Controller_OnFocusStage),
					sender,
					e);
			else
			{
				// This completes the request made in UpdateCurrentFocusStageUI, so the pending
				// flag is cleared here.
				txtFocusStagePosition.Text = e.Txn.CurrentFocus.ToString();
				_getFocusStageQueued = false;
			}
		}

		private void btnCalculate_Click(object sender, EventArgs e)
		{
			// At least three entries are required before the results form is opened. That form
			// reads the log file by name, so it sees whatever WriteLogFile last wrote.
			if (_measurements.Count < 3)
			{
				MessageBox.Show(Resources.NotEnoughMeasurements, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			try
			{
				FocusConstantsCalcResultsForm form = new FocusConstantsCalcResultsForm(_logFileName);
				form.Controller = this.Controller;	// OnControllerConnect has already
				// been called, so the event handlers
				// not be hooked up.
				form.Show();
			}
			catch (Exception ex)
			{
				MessageBox.Show(MError.GetFullMessage(ex));
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void measurementMenuChoice_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			// Re-clicking the already selected type does nothing. Otherwise exactly the clicked
			// item in the drop-down ends up checked.
			if (_targetType != (TargetType)item.Tag)
			{
				_targetType = (TargetType)item.Tag;
				foreach (ToolStripMenuItem mi in this.measurementTypeToolStripMenuItem.DropDownItems)
					mi.Checked = (mi == item);

				SetMeasureButtonTooltip();
				SetChartAxisLabel();
			}
		}

		private void SetMeasureButtonTooltip()
		{
			toolTip.SetToolTip(btnMeasure, String.Format(
				AlbeNex.LR.ToolkitUI6.Properties.Resources.MeasureToolTip,
				_targetType == TargetType.ToolingBall ? AlbeNex.LR.ToolkitUI6.Properties.Resources.ToolingBall : AlbeNex.LR.ToolkitUI6.Properties.Resources.Surface));
		}

		private void SetChartAxisLabel()
		{
			// The Y label is Width for a tooling ball and Power for a surface.
			chartFindFocus.YAxisLabel = this._targetType == TargetType.ToolingBall ? AlbeNex.LR.ToolkitUI6.Properties.Resources.Width : AlbeNex.LR.ToolkitUI6.Properties.Resources.Power;
			chartFindFocus.ResetChart((int)MeasurementType.FindFocusSurface);
		}

		private void focusStageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			FocusStageForm form = new FocusStageForm();
			form.UI = this.UI;	// OnControllerConnect has already
			// been called, so the event 
			// handlers not be hooked up.
			form.Controller = this.Controller;
			form.Show(this);	// this modeless dialog should be closed
			// when we close
		}

		private void lblLogFile_Click(object sender, EventArgs e)
		{
			// The path is quoted so that a path containing spaces reaches notepad as a single
			// argument.
			Process.Start("notepad", "\"" + _logFileName + "\"");
		}

		private string PathEllipsisString(string str, Control ctrl)
		{
			// A separate instance is needed because ModifyString writes into the string passed in,
			// and that must not alter _logFileName.
			string str2 = string.Copy(str);

			TextRenderer.MeasureText(
				 str2,
				 ctrl.Font,
				 new Size(ctrl.Width, 0),
				 TextFormatFlags.ModifyString | TextFormatFlags.PathEllipsis
				 );                                          // the MeasureText 'truncates' str2 
																													// by replacing the middle 
																													// characters with '\0', so let's chop
																													// the string at the first '\0'.

			int i = str2.IndexOf('\0');
			// When no '\0' is found, IndexOf gives -1 and the whole string is returned unchanged.
			if (i > 0) str2 = str2.Substring(0, i);
			return str2;

		}

		private void FocusConstantsForm_Resize(object sender, EventArgs e)
		{
			// The ellipsis is recomputed because the label's width changes with the form.
			lblLogFile.Text = this.PathEllipsisString(_logFileName, lblLogFile);
		}

		private void importToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (openFileDialogImport.ShowDialog() != DialogResult.OK) return;

			string newFilename = this._logFileName;

			// With an empty list there is no question and the current log file is overwritten. Yes
			// keeps the old file and sends the import to a new file name, No overwrites the
			// current file, and Cancel aborts.
			if (_measurements.Count > 0)
			{
				switch (MessageBox.Show(
					Resources.AskOverwriteFocusConstantsLogFile, Resources.Import,
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question))
				{
					case DialogResult.Yes:
						newFilename = LRLogFiles.GetFocusConstantLogFileName(Controller.Session.HostName);
						break;
					case DialogResult.No:
						break;
					case DialogResult.Cancel:
						return;
				}
			}

			FocusConstantMeasurementList l = this.ImportMeasurements(openFileDialogImport.FileName);
			// The file name and list are replaced only after a successful read. A failed import
			// leaves the form's state untouched.
			if (l != null)
			{
				_logFileName = newFilename;
				_measurements = l;
				lblLogFile.Text = this.PathEllipsisString(_logFileName, lblLogFile);
				listViewMeasurements.Items.Clear();
				foreach (FocusConstantMeasurement mr in l)
					this.AddMeasurementLVI(mr);
				// The imported entries are written straight away, so the log file matches the
				// list.
				this.WriteLogFile();
				tabControl1.SelectTab(tabPageMeasurements);
			}
		}

		private FocusConstantMeasurementList ImportMeasurements(string filename)
		{
			try
			{
				FocusConstantMeasurementList l = new FocusConstantMeasurementList();
				// Any read error is shown to the user and turns into a null return, which both
				// callers treat as "keep the current list".
				l.Read(filename, false);
				return l;
			}
			catch (Exception ex)
			{
				MessageBox.Show(MError.GetFullMessage(ex));
				return null;
			}
		}

		private void AddMeasurementLVI(FocusConstantMeasurement measurement)
		{
			ListViewItem lvi = new ListViewItem();
			lvi.Text = string.Format("{0:F6}", measurement.Range);
			lvi.SubItems.Add(measurement.IRStage.ToString());
			lvi.SubItems.Add(measurement.RedStage.ToString());
			// The Tag keeps the very instance stored in _measurements, so the delete handler can
			// remove it from the list.
			lvi.Tag = measurement;
			listViewMeasurements.Items.Add(lvi);
		}

		private void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			lock (this)
			{	// fileSystemWatcher will fire on both a file attribute change and
				// a file modification change.  We get called the same number of times
				// for both, so we need to check, if possible, to ignore the attribute
				// change, since there's no change to the file's contents
				DateTime newTimeStamp = new FileInfo(_logFileName).LastWriteTime;
				// Besides ignoring attribute changes, this also ignores the form's own writes.
				// WriteLogFile stores the stamp read back after writing, so the difference is
				// about zero. An outside save five seconds later exceeds one second, which stores
				// the new stamp and prompts.
				if ((newTimeStamp - _logFileLastWriteTime) > new TimeSpan(0, 0, 1))
				{
					_logFileLastWriteTime = newTimeStamp;
					this.OnLogFileChangedExternally();
				}
			}
		}

		private void OnLogFileChangedExternally()
		{
			DialogResult result = MessageBox.Show(
				this,
				Resources.FctLogFileChanged,
				Resources.FctLogFileChangedTitle,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question);
			if (result == DialogResult.Yes)
			{
				// If the reload fails, the method simply ends. The list stays as it was and
				// nothing is rewritten.
				FocusConstantMeasurementList l = this.ImportMeasurements(_logFileName);
				if (l != null)
				{
					_measurements = l;
					listViewMeasurements.Items.Clear();
					foreach (FocusConstantMeasurement mr in l)
						this.AddMeasurementLVI(mr);
					tabControl1.SelectTab(tabPageMeasurements);
					return;
				}
			}
			else
			{
				// We need to (re)write the log file, because if the FCT file
				// was open in another application like Excel, closing it will
				// erase the entire file!
				WriteLogFile();
			}
		}

		private void btnMeasure_Click(object sender, EventArgs e)
		{
			// The same button serves as Cancel while a run is active. StopAll ends the controller
			// work, and the worker's result then reaches OnMeasurementFinished, which reports the
			// cancellation.
			if (btnMeasure.Text == Resources.Cancel)
			{
				_cancelled = true;
				Controller.StopAll();
				return;
			}

			// A green LED means a good result that has not been added yet. Measuring again would
			// overwrite it, so the user must confirm.
			if (stoplightLEDCtrl.State == StoplightLEDState.Green)
				if (MessageBox.Show(
					this,
					Resources.PreviousMeasurementNotAdded,
					Resources.Measure,
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.No)
					return;

			this.Cursor = Cursors.AppStarting;

			// A tooling ball plots radial find-focus data, and a surface plots surface data.
			MeasurementType measType = _targetType == TargetType.ToolingBall ? MeasurementType.FindFocusRadial : MeasurementType.FindFocusSurface;
			try
			{
				log.Debug("Going to switch tab");
				tabControl1.SelectTab(tabPagePlot);
				log.Debug("switched tab");

				stoplightLEDCtrl.State = StoplightLEDState.Yellow;	// in progress
				tsStatus.Text = Resources.StatusWait;

				// The repaint is forced so the tab switch, yellow LED and status text show before
				// the work starts.
				this.Refresh();

				this.txtRange.Text = this.txtIRStage.Text = "";

				log.Debug("Going to Reset plot");
				chartFindFocus.ResetChart((int)measType);
				log.Debug("Reset plot");

				if (!ThreadPool.QueueUserWorkItem(new WaitCallback(this.StartMeasurement)))
					MError.Throw("UnableToStartMeasurement");

				_cancelled = false;

				btnMeasure.Text = Resources.Cancel;

				EnableAllControls(false);
				// Everything is disabled first, then only what a running measurement needs is
				// turned back on: the button so it can cancel, and the plot tab so live chart
				// updates stay visible.
				groupBoxMeasurements.Enabled = stoplightLEDCtrl.Enabled = btnMeasure.Enabled = tabControl1.Enabled = tabPagePlot.Enabled = true;
			}
			catch (Exception ex)
			{
				log.Debug("In Exception Handler");
				MessageBox.Show( // our timeout, or some other CLR error
					Resources.ErrorMeasuringToFindFocus + "\n\n" + MError.GetFullMessage(ex),
					Resources.Error,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				stoplightLEDCtrl.State = StoplightLEDState.Red;	// failed
				tsStatus.Text = Resources.StatusMeasuredFailed;
				EnableAllControls(true);
				log.Debug("Finished Exception Handler");
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread and must not touch controls. Its result, or the exception
		/// it caught, is always posted back to the UI thread through BeginInvoke.
		/// </summary>
		private void StartMeasurement(object state)
		{
			Exception threadException = null;
			AzElRangeQuality measurement = null;
			int irFocus = 0;

			_measuring = true;
			try
			{
				ISynchronousCallWrapperMV300 sync = Controller.SynchronousCallWrapper;
				if (_targetType == TargetType.ToolingBall)
					measurement = sync.MeasureToolingBallFindFocus(0, TimeSpan.FromMilliseconds(90000));
				else
					measurement = sync.MeasureSurfaceFindFocus();

				if (!_cancelled)
					irFocus = sync.GetFocusStage();
				// Do NOT Debug.WriteLine inside the try block w/o finally to
				// set _measuring = false;
			}
			catch (Exception ex)
			{
				MError.Dismiss("Measurement failed, passing on to UI", ex);
				threadException = ex;
			}
			finally
			{
				_measuring = false;
			}
			this.BeginInvoke(
				new MeasurementFinishedHandler(this.OnMeasurementFinished),
				measurement,
				irFocus,
				threadException);
		}
		private delegate void MeasurementFinishedHandler(AzElRangeQuality measurement, int irFocus, Exception error);

		private void OnMeasurementFinished(AzElRangeQuality measurement, int irFocus, Exception error)
		{
			// Cancellation takes precedence over an error. After that, the quality check decides
			// between a red and a green LED. Only the green path fills txtRange and txtIRStage,
			// which btnAdd_Click later parses.
			if (_cancelled || error != null)
			{
				if (_cancelled)
				{
					MessageBox.Show(Resources.MeasurementCancelled, Resources.Cancel,
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					tsStatus.Text = Resources.StatusMeasuredCancelled;
				}
				else
				{
					MessageBox.Show(
						 Resources.MeasurementFailed + "\n\n" + MError.GetFullMessage(error),
						 Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					tsStatus.Text = Resources.StatusMeasuredFailed;
				}
				this.txtRange.Text = this.txtIRStage.Text = "";
				stoplightLEDCtrl.State = StoplightLEDState.Red;
			}
			else if (measurement.Quality < c_rQualityThreshold)
			{
				tsStatus.Text = Resources.StatusMeasuredLowQuality;
				stoplightLEDCtrl.State = StoplightLEDState.Red;
				MessageBox.Show(String.Format(Resources.MeasurementFailedLowQuality, measurement.Quality), Resources.Error,
						 MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				double range = measurement.Range;
				this.txtRange.Text = range.ToString("F6");
				this.txtIRStage.Text = irFocus.ToString();

				stoplightLEDCtrl.State = StoplightLEDState.Green;
				tsStatus.Text = Resources.StatusMeasuredSuccess;
			}

			// These closing steps run on every path, restoring the Measure text, the controls and
			// the cursor.
			btnMeasure.Text = Resources.Measure;
			EnableAllControls(true);
			this.Cursor = Cursors.Default;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// A red LED means there is no successful unadded result. The user may still add the
			// values in the boxes, which they can type by hand, after confirming.
			if (stoplightLEDCtrl.State == StoplightLEDState.Red)
			{
				if (MessageBox.Show(Resources.MeasurementHasNotBeenTakenSuccessfully,
								Resources.AddMeasurement, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			}

			this.Cursor = Cursors.AppStarting;

			try
			{
				// Each check below either passes or throws. A parse failure or any out-of-range
				// value ends in the catch block with nothing added. The rules are range in (0,
				// 60], both stages within the controller limits, and an increment within ±15000
				// that is not zero.
				double range = double.Parse(txtRange.Text);
				if (range <= 0 || range > 60.0)
				{
					MError.Throw("InvalidValue", "name", "range", "value", range, "min", 0, "max", 60);
				}

				int irFocus = int.Parse(txtIRStage.Text);
				if (irFocus < _minFocusStage || irFocus > _maxFocusStage)
				{
					MError.Throw("InvalidValue", "name", "IR stage", "value", irFocus, "min", _minFocusStage, "max", _maxFocusStage);
				}

				int redFocus = int.Parse(txtRedStage.Text);
				if (redFocus < _minFocusStage || redFocus > _maxFocusStage)
				{
					MError.Throw("InvalidValue", "name", "red stage", "value", redFocus, "min", _minFocusStage, "max", _maxFocusStage);
				}

				int increment = int.Parse(txtFocusStageIncrement.Text);
				if (increment < -15000 || increment > 15000)
				{
					MError.Throw("InvalidValue", "name", "increment value for red stage", "value", increment, "min", -15000, "max", 15000);
				}
				if (increment == 0)
				{
					MError.Throw("InvalidValue2", "name", "increment value for red stage", "value", increment, "val", 0);
				}

				tabControl1.SelectTab(tabPageMeasurements);
				FocusConstantMeasurement measurement = new FocusConstantMeasurement(range, irFocus, redFocus);
				_measurements.Add(measurement);
				// The log file is rewritten before the list view is updated, so the file always
				// holds the full list.
				this.WriteLogFile();

				this.AddMeasurementLVI(measurement);

				// Both limits are strict. With red stage 3000 and increment 300 the stage moves to
				// 3300. From 6400 the sum 6700 is not below the maximum of 6500, so the user is
				// warned and the stage stays put.
				if (redFocus + increment < _maxFocusStage && redFocus + increment > _minFocusStage)
				{
					redFocus = redFocus + increment;
					ISynchronousCallWrapperMV300 sync = Controller.SynchronousCallWrapper;
					sync.SetFocusStage(redFocus);
					this.txtRedStage.Text = redFocus.ToString();
				}
				else
				{
					this.Cursor = Cursors.Default;
					MessageBox.Show(Resources.CannotIncrementRedStage, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				this.Cursor = Cursors.Default;
				MessageBox.Show(Resources.ErrorAddingMeasurement + "\n\n" + MError.GetFullMessage(ex),
								Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
			// This runs even after an error, so the same values cannot be added again without
			// going through the red-LED confirmation.
			stoplightLEDCtrl.State = StoplightLEDState.Red;
			tsStatus.Text = Resources.StatusMeasure;
		}

		private void listViewMeasurements_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Delete && e.KeyCode != Keys.Back) return;

			int removalCount = 0;
			// The first selected item is taken each time because every removal shrinks
			// SelectedItems. The loop ends once the selection is empty.
			while (listViewMeasurements.SelectedItems.Count > 0)
			{
				ListViewItem lvi = listViewMeasurements.SelectedItems[0];
				_measurements.Remove(lvi.Tag as FocusConstantMeasurement);
				listViewMeasurements.Items.Remove(lvi);
				++removalCount;
			}

			// The file is rewritten once, and only when at least one entry was removed.
			if (removalCount > 0) this.WriteLogFile();
		}

		private void WriteLogFile()
		{
			// The final stamp is read back from disk, so this write's own change event falls
			// inside fileSystemWatcher_Changed's one-second window.
			_logFileLastWriteTime = DateTime.Now;
			_measurements.Write(_logFileName, false /* don't write summary block */);
			_logFileLastWriteTime = new FileInfo(_logFileName).LastWriteTime;
		}



		private void Controller_OnUpdateChart(object sender, ClrEventArgsTxn<ITxnClrChart> e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrChart>>(this.Controller_OnUpdateChart), sender, e);
				return;
			}
			// Only the radial and surface signal charts feed the find-focus plot. Other chart
			// updates are ignored.
			if (e.Txn.Title == ChartInfo.ChartTitle(LRChart.SignalRadial) || e.Txn.Title == ChartInfo.ChartTitle(LRChart.SignalSurface))
			{
				log.DebugFormat("Measuring - OnUpdateChart '{0}'", e.Txn.Title);
				if (e.Txn.ChartType == ChartType.Cloud)
					Array.Sort(e.Txn.X, e.Txn.Y);

				if (_targetType == TargetType.Surface) FilterZeroPowerFromData(e.Txn);
				this.chartFindFocus.SetData(e.Txn);
			}
		}

		/// <summary>
		/// Surface points with Y at or below 0.5 are dropped from the transaction in two passes.
		/// The first counts the points to keep and returns early if all of them stay. The second
		/// copies the kept pairs in their original order. For example, Y = {0, 3, 0.2, 5} keeps
		/// indices 1 and 3 and yields arrays of length 2.
		/// </summary>
		private void FilterZeroPowerFromData(ITxnClrChart itxn)
		{
			// The concrete type is needed because new X and Y arrays are assigned back onto the
			// transaction.
			TxnClrChart txn = itxn as TxnClrChart;
			int cDataPoints = 0;
			for (int i = 0; i < txn.Y.Length; ++i)
				if (txn.Y[i] > 0.5) ++cDataPoints;
				else Trace.WriteLine(String.Format("Caught a zero power at index {0}.", i));

			if (cDataPoints == txn.Y.Length) return;

			float[] X = new float[cDataPoints];
			float[] Y = new float[cDataPoints];
			int j = 0;
			for (int i = 0; i < txn.Y.Length; ++i)
			{
				if (txn.Y[i] > 0.5)
				{
					X[j] = txn.X[i];
					Y[j] = txn.Y[i];
					++j;
				}
			}
			txn.X = X;
			txn.Y = Y;
		}


		private void Controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
		{
			// Only a change of range queues a stage refresh. Repeated events with the same range
			// are ignored.
			if (e.Txn.Range != _rangeLast)
			{
				_rangeLast = e.Txn.Range;
				_getFocusStageQueued = true;
				this.UpdateCurrentFocusStageUI();
			}
		}


		private void Controller_OnActiveFocus(object sender, ClrEventArgsTxn<ITxnClrFocusStage> e)
		{
			_getFocusStageQueued = true;
			this.UpdateCurrentFocusStageUI();
		}

		private void UpdateCurrentFocusStageUI()
		{
			// Calls from controller threads are re-posted to the UI thread, so the checks and the
			// flag update below always run there.
			if (this.InvokeRequired) BeginInvoke(new VoidFunc(UpdateCurrentFocusStageUI));
			else
			{
				// The request is sent only while the session is idle, a refresh is pending and no
				// measurement is running. The answer arrives later through
				// Controller_OnFocusStage.
				if (!Controller.Session.IsBusy && _getFocusStageQueued && !_measuring)
				{
					int ifs = Controller.GetFocusStage();	// raise an OnFocusStage event
					_getFocusStageQueued = (ifs == -10003);	// busy, so we'll want to do it again shortly, once not busy.
																									// See the event handler below for the "why."
																									// -10003 denotes a busy error
				}
			}
		}
		private delegate void VoidFunc();

		private void Session_OnAvailable(object sender, EventArgs e)
		{
			// This is the retry path for a refresh that was held back or refused as busy.
			if (_getFocusStageQueued && !Controller.Session.IsBusy && !_measuring) UpdateCurrentFocusStageUI();
		}

		private void FocusConstantsForm_FormClosed(object sender, FormClosedEventArgs e)
		{
		   // The watcher is stopped before disposal, so no change prompt can appear after the form
		   // has closed.
		   fileSystemWatcher.EnableRaisingEvents = false;
			fileSystemWatcher.Dispose();
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBoxMeasurements;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.TextBox txtRedStage;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtIRStage;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtRange;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button btnMeasure;
		private System.Windows.Forms.ListView listViewMeasurements;
		private System.Windows.Forms.Button btnCalculate;
		private System.Windows.Forms.TextBox txtFocusStageIncrement;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ColumnHeader columnHeaderRange;
		private System.Windows.Forms.ColumnHeader columnHeaderStageIR;
		private System.Windows.Forms.ColumnHeader columnHeaderStageRed;
		private System.Windows.Forms.TextBox txtFocusStagePosition;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem measurementTypeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolingBallToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem surfaceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem focusStageToolStripMenuItem;
		private System.Windows.Forms.OpenFileDialog openFileDialogImport;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel lblLogFile;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel tsStatus;
		/// <summary>
		/// The designer gives this watcher SynchronizingObject = this, which raises its Changed
		/// events on the UI thread. The constructor switches it off until the Shown handler has set
		/// its path.
		/// </summary>
		private System.IO.FileSystemWatcher fileSystemWatcher;
		private StoplightLEDCtrl stoplightLEDCtrl;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageMeasurements;
		private System.Windows.Forms.TabPage tabPagePlot;
		private AlbeNex.LR.UI.ChartCtrl chartFindFocus;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FocusConstantsForm));
			this.groupBoxMeasurements = new System.Windows.Forms.GroupBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageMeasurements = new System.Windows.Forms.TabPage();
			this.listViewMeasurements = new System.Windows.Forms.ListView();
			this.columnHeaderRange = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderStageIR = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderStageRed = new System.Windows.Forms.ColumnHeader();
			this.tabPagePlot = new System.Windows.Forms.TabPage();
			this.chartFindFocus = new AlbeNex.LR.UI.ChartCtrl();
			this.stoplightLEDCtrl = new StoplightLEDCtrl();
			this.btnMeasure = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.txtRedStage = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtIRStage = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txtRange = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.txtFocusStagePosition = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.txtFocusStageIncrement = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.btnCalculate = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.measurementTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolingBallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.surfaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.focusStageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialogImport = new System.Windows.Forms.OpenFileDialog();
			this.label1 = new System.Windows.Forms.Label();
			this.lblLogFile = new System.Windows.Forms.LinkLabel();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.fileSystemWatcher = new System.IO.FileSystemWatcher();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxMeasurements.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageMeasurements.SuspendLayout();
			this.tabPagePlot.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxMeasurements
			// 
			this.groupBoxMeasurements.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right);
			this.groupBoxMeasurements.Controls.Add(this.tabControl1);
			this.groupBoxMeasurements.Controls.Add(this.stoplightLEDCtrl);
			this.groupBoxMeasurements.Controls.Add(this.btnMeasure);
			this.groupBoxMeasurements.Controls.Add(this.btnAdd);
			this.groupBoxMeasurements.Controls.Add(this.txtRedStage);
			this.groupBoxMeasurements.Controls.Add(this.label4);
			this.groupBoxMeasurements.Controls.Add(this.txtIRStage);
			this.groupBoxMeasurements.Controls.Add(this.label5);
			this.groupBoxMeasurements.Controls.Add(this.txtRange);
			this.groupBoxMeasurements.Controls.Add(this.label6);
			this.groupBoxMeasurements.Location = new System.Drawing.Point(16, 100);
			this.groupBoxMeasurements.Name = "groupBoxMeasurements";
			this.groupBoxMeasurements.Size = new System.Drawing.Size(347, 241);
			this.groupBoxMeasurements.TabIndex = 2;
			this.groupBoxMeasurements.TabStop = false;
			this.groupBoxMeasurements.Text = "Measurements";
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right);
			this.tabControl1.Controls.Add(this.tabPageMeasurements);
			this.tabControl1.Controls.Add(this.tabPagePlot);
			this.tabControl1.Location = new System.Drawing.Point(109, 19);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(232, 216);
			this.tabControl1.TabIndex = 9;
			// 
			// tabPageMeasurements
			// 
			this.tabPageMeasurements.Controls.Add(this.listViewMeasurements);
			this.tabPageMeasurements.Location = new System.Drawing.Point(4, 22);
			this.tabPageMeasurements.Name = "tabPageMeasurements";
			this.tabPageMeasurements.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageMeasurements.Size = new System.Drawing.Size(224, 190);
			this.tabPageMeasurements.TabIndex = 0;
			this.tabPageMeasurements.Text = "Measurements";
			this.tabPageMeasurements.UseVisualStyleBackColor = true;
			// 
			// listViewMeasurements
			// 
			this.listViewMeasurements.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderRange,
				this.columnHeaderStageIR,
				this.columnHeaderStageRed});
			this.listViewMeasurements.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewMeasurements.HideSelection = false;
			this.listViewMeasurements.Location = new System.Drawing.Point(3, 3);
			this.listViewMeasurements.Name = "listViewMeasurements";
			this.listViewMeasurements.Size = new System.Drawing.Size(218, 184);
			this.listViewMeasurements.TabIndex = 9;
			this.toolTip.SetToolTip(this.listViewMeasurements, "The list of measurements to be used to calculate focus constants.");
			this.listViewMeasurements.UseCompatibleStateImageBehavior = false;
			this.listViewMeasurements.View = System.Windows.Forms.View.Details;
			this.listViewMeasurements.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewMeasurements_KeyUp);
			// 
			// columnHeaderRange
			// 
			this.columnHeaderRange.Text = "Range";
			// 
			// columnHeaderStageIR
			// 
			this.columnHeaderStageIR.Text = "Stage IR";
			this.columnHeaderStageIR.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderStageIR.Width = 65;
			// 
			// columnHeaderStageRed
			// 
			this.columnHeaderStageRed.Text = "Stage Red";
			this.columnHeaderStageRed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderStageRed.Width = 72;
			// 
			// tabPagePlot
			// 
			this.tabPagePlot.Controls.Add(this.chartFindFocus);
			this.tabPagePlot.Location = new System.Drawing.Point(4, 22);
			this.tabPagePlot.Name = "tabPagePlot";
			this.tabPagePlot.Padding = new System.Windows.Forms.Padding(3);
			this.tabPagePlot.Size = new System.Drawing.Size(224, 190);
			this.tabPagePlot.TabIndex = 1;
			this.tabPagePlot.Text = "Measurement Plot";
			this.tabPagePlot.UseVisualStyleBackColor = true;
			// 
			// chartFindFocus
			// 
			this.chartFindFocus.BackColor = System.Drawing.SystemColors.Window;
			this.chartFindFocus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chartFindFocus.Location = new System.Drawing.Point(3, 3);
			this.chartFindFocus.Markers = false;
			this.chartFindFocus.MinXAxisMax = 0D;
			this.chartFindFocus.Name = "chartFindFocus";
			this.chartFindFocus.Size = new System.Drawing.Size(218, 184);
			this.chartFindFocus.TabIndex = 16;
			this.chartFindFocus.Title = "Find Focus Data";
			this.chartFindFocus.XAxisLabel = "Stage";
			this.chartFindFocus.XAxisLimitsBuffer = 0D;
			this.chartFindFocus.YAxisLabel = "Width";
			// 
			// stoplightLEDCtrl
			// 
			this.stoplightLEDCtrl.Location = new System.Drawing.Point(10, 55);
			this.stoplightLEDCtrl.MaximumSize = new System.Drawing.Size(26, 26);
			this.stoplightLEDCtrl.MinimumSize = new System.Drawing.Size(26, 26);
			this.stoplightLEDCtrl.Name = "stoplightLEDCtrl";
			this.stoplightLEDCtrl.Size = new System.Drawing.Size(26, 26);
			this.stoplightLEDCtrl.State = StoplightLEDState.None;
			this.stoplightLEDCtrl.StoplightStyle = StoplightLEDStyle.SingleLight;
			this.stoplightLEDCtrl.TabIndex = 1;
			this.toolTip.SetToolTip(this.stoplightLEDCtrl, "displays measurement progress, success, and failure.");
			// 
			// btnMeasure
			// 
			this.btnMeasure.Location = new System.Drawing.Point(10, 19);
			this.btnMeasure.Name = "btnMeasure";
			this.btnMeasure.Size = new System.Drawing.Size(76, 33);
			this.btnMeasure.TabIndex = 0;
			this.btnMeasure.Text = "Measure";
			this.toolTip.SetToolTip(this.btnMeasure, "Measure the target type selected in the 'Measurement' menu, determining the optimal IR focus.");
			this.btnMeasure.UseVisualStyleBackColor = true;
			this.btnMeasure.Click += new System.EventHandler(this.btnMeasure_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(10, 212);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(76, 23);
			this.btnAdd.TabIndex = 8;
			this.btnAdd.Text = "Add -->";
			this.toolTip.SetToolTip(this.btnAdd, "Add the current measurement values to the list of measurements.");
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// txtRedStage
			// 
			this.txtRedStage.Location = new System.Drawing.Point(10, 186);
			this.txtRedStage.Name = "txtRedStage";
			this.txtRedStage.Size = new System.Drawing.Size(76, 20);
			this.txtRedStage.TabIndex = 7;
			this.toolTip.SetToolTip(this.txtRedStage, "The value of the red focus stage when the current measurement was initiated.");
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(7, 169);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(58, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "Red Stage";
			// 
			// txtIRStage
			// 
			this.txtIRStage.Location = new System.Drawing.Point(10, 146);
			this.txtIRStage.Name = "txtIRStage";
			this.txtIRStage.Size = new System.Drawing.Size(76, 20);
			this.txtIRStage.TabIndex = 5;
			this.toolTip.SetToolTip(this.txtIRStage, "The optimal IR stage of the last measurement.");
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(7, 129);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(49, 13);
			this.label5.TabIndex = 4;
			this.label5.Text = "IR Stage";
			// 
			// txtRange
			// 
			this.txtRange.Location = new System.Drawing.Point(10, 106);
			this.txtRange.Name = "txtRange";
			this.txtRange.Size = new System.Drawing.Size(76, 20);
			this.txtRange.TabIndex = 3;
			this.toolTip.SetToolTip(this.txtRange, "The range of the last measurement");
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(7, 89);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(39, 13);
			this.label6.TabIndex = 2;
			this.label6.Text = "Range";
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right);
			this.groupBox3.Controls.Add(this.txtFocusStagePosition);
			this.groupBox3.Controls.Add(this.label14);
			this.groupBox3.Controls.Add(this.txtFocusStageIncrement);
			this.groupBox3.Controls.Add(this.label15);
			this.groupBox3.Location = new System.Drawing.Point(16, 27);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(347, 67);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Focus Stage";
			// 
			// txtFocusStagePosition
			// 
			this.txtFocusStagePosition.Location = new System.Drawing.Point(16, 32);
			this.txtFocusStagePosition.Name = "txtFocusStagePosition";
			this.txtFocusStagePosition.ReadOnly = true;
			this.txtFocusStagePosition.Size = new System.Drawing.Size(88, 20);
			this.txtFocusStagePosition.TabIndex = 1;
			this.toolTip.SetToolTip(this.txtFocusStagePosition, "The current location of the LR focus stage.");
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(12, 16);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(81, 13);
			this.label14.TabIndex = 0;
			this.label14.Text = "Current Position";
			// 
			// txtFocusStageIncrement
			// 
			this.txtFocusStageIncrement.Location = new System.Drawing.Point(171, 32);
			this.txtFocusStageIncrement.Name = "txtFocusStageIncrement";
			this.txtFocusStageIncrement.Size = new System.Drawing.Size(88, 20);
			this.txtFocusStageIncrement.TabIndex = 4;
			this.toolTip.SetToolTip(this.txtFocusStageIncrement, "The amount by which to increment the focus stage after each measurement is added to the list.");
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(169, 16);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(140, 13);
			this.label15.TabIndex = 3;
			this.label15.Text = "Increment Per Measurement";
			// 
			// btnCalculate
			// 
			this.btnCalculate.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right);
			this.btnCalculate.Location = new System.Drawing.Point(12, 347);
			this.btnCalculate.Name = "btnCalculate";
			this.btnCalculate.Size = new System.Drawing.Size(351, 32);
			this.btnCalculate.TabIndex = 3;
			this.btnCalculate.Text = "Calculate";
			this.toolTip.SetToolTip(this.btnCalculate, "Calculate focus constants based on measurements in the measurement list.");
			this.btnCalculate.UseVisualStyleBackColor = true;
			this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(288, 385);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 24);
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "Close";
			this.toolTip.SetToolTip(this.btnClose, "Close this focus constants form.");
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileToolStripMenuItem,
				this.measurementTypeToolStripMenuItem,
				this.toolsToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(374, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.importToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// importToolStripMenuItem
			// 
			this.importToolStripMenuItem.Name = "importToolStripMenuItem";
			this.importToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
			this.importToolStripMenuItem.Text = "Import Measurements...";
			this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
			// 
			// measurementTypeToolStripMenuItem
			// 
			this.measurementTypeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolingBallToolStripMenuItem,
				this.surfaceToolStripMenuItem});
			this.measurementTypeToolStripMenuItem.Name = "measurementTypeToolStripMenuItem";
			this.measurementTypeToolStripMenuItem.Size = new System.Drawing.Size(92, 20);
			this.measurementTypeToolStripMenuItem.Text = "Measurement";
			// 
			// toolingBallToolStripMenuItem
			// 
			this.toolingBallToolStripMenuItem.Checked = true;
			this.toolingBallToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolingBallToolStripMenuItem.Name = "toolingBallToolStripMenuItem";
			this.toolingBallToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.toolingBallToolStripMenuItem.Text = "Tooling Ball";
			this.toolingBallToolStripMenuItem.Click += new System.EventHandler(this.measurementMenuChoice_Click);
			// 
			// surfaceToolStripMenuItem
			// 
			this.surfaceToolStripMenuItem.Name = "surfaceToolStripMenuItem";
			this.surfaceToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.surfaceToolStripMenuItem.Text = "Surface";
			this.surfaceToolStripMenuItem.Click += new System.EventHandler(this.measurementMenuChoice_Click);
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.focusStageToolStripMenuItem});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
			this.toolsToolStripMenuItem.Text = "Tools";
			// 
			// focusStageToolStripMenuItem
			// 
			this.focusStageToolStripMenuItem.Name = "focusStageToolStripMenuItem";
			this.focusStageToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
			this.focusStageToolStripMenuItem.Text = "Focus Stage...";
			this.focusStageToolStripMenuItem.Click += new System.EventHandler(this.focusStageToolStripMenuItem_Click);
			// 
			// openFileDialogImport
			// 
			this.openFileDialogImport.DefaultExt = "fct";
			this.openFileDialogImport.Filter = "Focus Constants|*.fct|All files|*.*";
			this.openFileDialogImport.Title = "Select Focus Constants File";
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 390);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(47, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "Log File:";
			// 
			// lblLogFile
			// 
			this.lblLogFile.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right);
			this.lblLogFile.Location = new System.Drawing.Point(65, 390);
			this.lblLogFile.Name = "lblLogFile";
			this.lblLogFile.Size = new System.Drawing.Size(218, 13);
			this.lblLogFile.TabIndex = 5;
			this.lblLogFile.TabStop = true;
			this.lblLogFile.Text = "C:\\blah\\blah\\blah.fct";
			this.lblLogFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLogFile_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsStatus});
			this.statusStrip1.Location = new System.Drawing.Point(0, 415);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(374, 22);
			this.statusStrip1.TabIndex = 7;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// tsStatus
			// 
			this.tsStatus.Name = "tsStatus";
			this.tsStatus.Size = new System.Drawing.Size(236, 17);
			this.tsStatus.Text = "Status Here, i.e. Click 'Measure' to measure.";
			// 
			// fileSystemWatcher
			// 
			this.fileSystemWatcher.EnableRaisingEvents = true;
			this.fileSystemWatcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
			this.fileSystemWatcher.SynchronizingObject = this;
			this.fileSystemWatcher.Changed += new System.IO.FileSystemEventHandler(this.fileSystemWatcher_Changed);
			// 
			// FocusConstantsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(374, 437);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.lblLogFile);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBoxMeasurements);
			this.Controls.Add(this.btnCalculate);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.MinimumSize = new System.Drawing.Size(390, 471);
			this.Name = "FocusConstantsForm";
			this.ShowInTaskbar = false;
			this.Text = "Focus Constants Data Acquisition";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FocusConstantsForm_FormClosed);
			this.Shown += new System.EventHandler(this.FocusConstantsForm_Shown);
			this.Resize += new System.EventHandler(this.FocusConstantsForm_Resize);
			this.groupBoxMeasurements.ResumeLayout(false);
			this.groupBoxMeasurements.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPageMeasurements.ResumeLayout(false);
			this.tabPagePlot.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
