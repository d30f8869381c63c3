/*
 * Collects focus-constant measurements. Each Measure run asks the controller, on a thread-pool
 * thread, to find focus on a tooling ball or a surface, and the result is posted back to the UI
 * thread for a quality check. Accepted range and IR-stage pairs go into an in-memory list, which
 * is rewritten to a per-host log file after every change, and the focus stage is then stepped by
 * the chosen increment. A file watcher reloads or overwrites the list when someone else writes the
 * log file. Controller events keep the displayed focus stage and the live plot current while
 * connected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;
using AlbeNex.LR.ToolkitUI6.Properties;

namespace AlbeNex.LR.ToolkitUI10.Lab_Tools
{
	partial class FocusConstantsForm : AlbeNex.LR.UI.CLRFormBase
	{
		/// <summary>
		/// Signature used with BeginInvoke to carry a finished measurement, the IR focus read after
		/// it, and any error from the worker thread back to the UI thread.
		/// </summary>
		delegate void MeasurementFinishedHandler(AzElRangeQuality measurement, int irFocus, Exception error);

		private static ILog log = LogManager.GetLogger();
		private delegate void VoidFunc();
		/// <summary>
		/// Set from the Measurement menu; it selects which controller find-focus call runs, the
		/// plot's series count and Y-axis label, and whether zero-power points are filtered from
		/// chart data.
		/// </summary>
		private TargetType _targetType = TargetType.ToolingBall;
		/// <summary>
		/// In-memory copy of the measurements; every change to it is followed by WriteLogFile so
		/// the log file matches the list.
		/// </summary>
		private FocusConstantMeasurementList _measurements = new FocusConstantMeasurementList();
		private string _logFileName = "";
		/// <summary>
		/// Time of this form's own last write to the log file, compared by the watcher handler to
		/// tell its own writes from outside ones.
		/// </summary>
		private DateTime _logFileLastWriteTime = DateTime.MinValue;
		/// <summary>
		/// Both limits are replaced in Load by values from the controller; they bound the IR stage
		/// that Add accepts and the stepping after it.
		/// </summary>
		private int _minFocusStage;
		private int _maxFocusStage = 235000;

		/// <summary>
		/// Set by the Cancel button and read by the worker and by OnMeasurementFinished to choose
		/// the cancelled outcome.
		/// </summary>
		private bool _cancelled;

		// to update focus stage displayed in UI once per PositionHasChanged events
		private bool _measuring;
		/// <summary>
		/// True while a focus-stage readback is still wanted; set by position and active-focus
		/// events, cleared when a read succeeds or the OnFocusStage event arrives.
		/// </summary>
		private bool _getFocusStageQueued;
		/// <summary>
		/// Starts as NaN so the first OnPosition event always counts as a change, since NaN
		/// compares unequal to every value.
		/// </summary>
		private double _rangeLast = double.NaN;

		// doing measurement
		const double c_rQualityThreshold = 50.0;	// Require a quality of at least 50

		/// <summary>
		/// Hidden while connected and restored on disconnect; Cone and Spiral data is instead drawn
		/// in this form's own plot by Controller_OnUpdateChart.
		/// </summary>
		readonly LRChart[] c_chartsToSuppress = new[]
		{
			LRChart.Cone,
			LRChart.ImageOutOfFocus,
			LRChart.ImageInFocus,
			LRChart.Spiral
		};

		public FocusConstantsForm()
		{
			InitializeComponent();
			// Each Tag holds the TargetType its menu item selects, which
			// measurementMenuChoice_Click reads back.
			toolingBallToolStripMenuItem.Tag = TargetType.ToolingBall;
			toolingBallToolStripMenuItem.Checked = true;
			surfaceToolStripMenuItem.Tag = TargetType.Surface;
			surfaceToolStripMenuItem.Checked = false;
			SetMeasureButtonTooltip();
			// Kept off until Load has pointed the watcher at the log file; the designer turns it
			// on.
			fileSystemWatcher.EnableRaisingEvents = false;
			stoplightLEDCtrl.State = StoplightLEDState.Ready;
		}

		public override System.Resources.ResourceManager GetResources()
		{
			return Properties.Resources.ResourceManager;
		}

		protected override void OnControllerConnect()
		{
			base.OnControllerConnect();

			// These subscriptions must match the removals in OnControllerDisconnect.
			Controller.OnPosition += Controller_OnPosition;
			Controller.OnFocusStage += Controller_OnFocusStage;
			Controller.OnActiveFocus += Controller_OnActiveFocus;
			Controller.OnUpdateChart += Controller_OnUpdateChart;
			Controller.Session.OnAvailable += Session_OnAvailable;

			foreach (LRChart chartToSuppress in c_chartsToSuppress)
				UI.SetOverrideSuppressChartForm(ChartInfo.ChartTitle(chartToSuppress), true);
		}

		protected override void OnControllerDisconnect()
		{
			base.OnControllerDisconnect();
			Controller.OnPosition -= Controller_OnPosition;
			Controller.OnFocusStage -= Controller_OnFocusStage;
			Controller.OnActiveFocus -= Controller_OnActiveFocus;
			Controller.OnUpdateChart -= Controller_OnUpdateChart;
			Controller.Session.OnAvailable -= Session_OnAvailable;

			foreach (LRChart chartToSuppress in c_chartsToSuppress)
				UI.SetOverrideSuppressChartForm(ChartInfo.ChartTitle(chartToSuppress), false);
		}

		private void FocusConstantsForm_Load(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.AppStarting;
				// Writes the still-empty list to the per-host log file and records its write time,
				// so the watcher does not treat this write as an outside change.
				_logFileName = LRLogFiles.GetFocusConstantLogFileName(Controller.Session.HostName);
				_measurements.Write(_logFileName, false);
				_logFileLastWriteTime = new FileInfo(_logFileName).LastWriteTime;
				lblLogFile.Text = PathEllipsisString(_logFileName, lblLogFile);
				toolTip.SetToolTip(lblLogFile, string.Format(ToolkitUI6.Properties.Resources.LogFileToolTip, _logFileName));

				fileSystemWatcher.Path = Path.GetDirectoryName(_logFileName);
				fileSystemWatcher.Filter = Path.GetFileName(_logFileName);
				fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
				// Watches only the log file itself, and only for last-write changes.
				fileSystemWatcher.EnableRaisingEvents = true;

				AlbeNex.LR.Controller.ISynchronousCallWrapperMV300 scw = Controller.SynchronousCallWrapper;
				scw.GetPosition();

				// Also overwrites the stage limits used by Add; the current stage prefills both
				// the IR stage box and the position box.
				int currentStage = scw.GetFocusStage(out _minFocusStage, out _maxFocusStage);
				txtIRStage.Text = txtFocusStagePosition.Text = currentStage.ToString();

				// Default step in stage units; it equals the lower bound that Add accepts.
				int increment = -15000;	//stage units
				txtFocusStageIncrement.Text = increment.ToString();

				tsStatus.Text = ToolkitUI6.Properties.Resources.StatusMeasure;
			}
			catch (Exception ex)
			{
				// Any failure while loading is reported and the form closes.
				MessageBox.Show(ToolkitUI6.Properties.Resources.ErrorLoadingForm + MError.GetFullMessage(ex), ToolkitUI6.Properties.Resources.Error,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				MError.Dismiss("error presented to user", ex);
				this.Close();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}


		/// <summary>
		/// Raised off the UI thread, so it re-posts itself through BeginInvoke; the readback has
		/// then arrived, which clears the queued flag.
		/// </summary>
		private void Controller_OnFocusStage(object sender, ClrEventArgsTxn<Comm.ITxnClrFocusStage> e)
		{
			if (InvokeRequired)
			{
				BeginInvoke((EventHandler<ClrEventArgsTxn<Comm.ITxnClrFocusStage>>)Controller_OnFocusStage, sender, e);
				return;
			}

			txtFocusStagePosition.Text = e.Txn.CurrentFocus.ToString();
			_getFocusStageQueued = false;
		}

		private void btnCalculate_Click(object sender, EventArgs e)
		{
			// At least three measurements are required; the results form is given the log file
			// name, so it works from what WriteLogFile last stored.
			if (_measurements.Count < 3)
			{
				MessageBox.Show(ToolkitUI6.Properties.Resources.NotEnoughMeasurements, ToolkitUI6.Properties.Resources.Error,
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			try
			{
				FocusConstantsCalcResultsForm frm = new FocusConstantsCalcResultsForm(_logFileName);
				frm.Controller = Controller;
				frm.Show();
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
			// Clicking the type that is already selected does nothing; otherwise only the clicked
			// item is checked, and the tooltip, axis label and plot are updated.
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (_targetType != (TargetType)mi.Tag)
			{
				_targetType = (TargetType)mi.Tag;
				foreach (ToolStripMenuItem childMI in measurementTypeToolStripMenuItem.DropDownItems)
					childMI.Checked = (childMI == mi);
				SetMeasureButtonTooltip();
				SetChartAxisLabel();
			}
		}

		private void SetMeasureButtonTooltip()
		{
			toolTip.SetToolTip(
				btnMeasure,
				string.Format(ToolkitUI6.Properties.Resources.MeasureToolTip,
				_targetType == TargetType.ToolingBall ? ToolkitUI6.Properties.Resources.ToolingBall : ToolkitUI6.Properties.Resources.Surface));
		}

		private void SetChartAxisLabel()
		{
			chartFindFocus.YAxisLabel = (_targetType == TargetType.ToolingBall) ?
				ToolkitUI6.Properties.Resources.Width :
				ToolkitUI6.Properties.Resources.Power;

			// Clears the plot to one series; Measure resets it to two series for a tooling ball.
			chartFindFocus.ResetChart(1);
		}

		private void focusStageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ToolkitUI6.Lab_Tools.FocusStageForm frm = new ToolkitUI6.Lab_Tools.FocusStageForm();
			frm.UI = this.UI;
			frm.Controller = this.Controller;
			frm.Show(this);
		}

		private void lblLogFile_Click(object sender, EventArgs e)
		{
			Process.Start("notepad", _logFileName);
		}

		string PathEllipsisString(string str, Control ctrl)
		{
			// MeasureText with ModifyString writes the shortened path into the string buffer in
			// place, so a copy keeps the source string (such as _logFileName) unchanged.
			string strEllip = string.Copy(str);
			TextRenderer.MeasureText(strEllip, ctrl.Font,
				new Size(ctrl.Width, 0),
				TextFormatFlags.PathEllipsis | TextFormatFlags.ModifyString);

			// The shortened text ends at a null character inside the buffer, so the string is cut
			// there; for example a long directory path becomes its root, an ellipsis and the file
			// name.
			int i = strEllip.IndexOf('\x00');
			if (i > 0)
				strEllip = strEllip.Substring(0, i);

			return strEllip;
		}

		private void FocusConstantsForm_Resize(object sender, EventArgs e)
		{
			lblLogFile.Text = PathEllipsisString(_logFileName, lblLogFile);
		}

		private void importToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// get file name
			if (openFileDialogImport.ShowDialog() != DialogResult.OK)
				return;

			// default output file is existing file from controller, to modify it.
			string logFileNameNew = _logFileName;

			// ask user if he wants to overwrite existing log file just to be safe
			if (_measurements.Count > 0)
			{
				// Asked only when the list is not empty: No keeps the current log file name, Yes
				// uses the default per-host name, and Cancel aborts the import.
				switch (MessageBox.Show(ToolkitUI6.Properties.Resources.AskOverwriteFocusConstantsLogFile, 
						ToolkitUI6.Properties.Resources.Import, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
				{
					case DialogResult.No: break;
					// rename file imported to default name and use that file
					case DialogResult.Yes:
						logFileNameNew = LRLogFiles.GetFocusConstantLogFileName(Controller.Session.HostName);
						break;
					case DialogResult.Cancel: 
						return;
				}
			}

			// A null result means the read failed and was already reported, and the current list
			// and log file stay as they are.
			FocusConstantMeasurementList measurementList = ImportMeasurements(openFileDialogImport.FileName);
			if (measurementList != null)
			{
				// set new 
				_logFileName = logFileNameNew;
				_measurements = measurementList;

				lblLogFile.Text = PathEllipsisString(_logFileName, lblLogFile);
				listViewMeasurements.Items.Clear();

				foreach (FocusConstantMeasurement measurement in measurementList)
					AddMeasurementLVI(measurement);

				// The imported list replaces the old one in the list view and is then written to
				// the log file name chosen above.
				WriteLogFile();
				tabControl1.SelectTab(tabPageMeasurements);
			}
		}

		/// <summary>
		/// Shows any read error itself and returns null, which callers treat as "keep the current
		/// list".
		/// </summary>
		FocusConstantMeasurementList ImportMeasurements(string filename)
		{
			try
			{
				FocusConstantMeasurementList list = new FocusConstantMeasurementList();
				list.Read(filename, false);
				return list;
			}
			catch (Exception ex)
			{
				MessageBox.Show(MError.GetFullMessage(ex));
				return null;
			}
		}

		void AddMeasurementLVI(FocusConstantMeasurement measurement)
		{
			ListViewItem mLVI = new ListViewItem();
			mLVI.Text = string.Format("{0:F6}", measurement.Range);
			mLVI.SubItems.Add(measurement.IRStage.ToString());
			mLVI.SubItems.Add(measurement.RedStage.ToString());
			// The Tag keeps the measurement object so that deleting the row can remove the same
			// object from _measurements.
			mLVI.Tag = measurement;
			listViewMeasurements.Items.Add(mLVI);
		}

		private void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			// The watcher's SynchronizingObject is this form, so the handler runs on the UI
			// thread.
			lock (this)
			{
				DateTime lastWriteTime = new FileInfo(_logFileName).LastWriteTime;
				// One write can raise several events, and WriteLogFile records its own time; only
				// a file time more than one second newer counts as an outside change. For example,
				// recorded t, file t+0.7 s is ignored and file t+1.5 s is handled.
				if (lastWriteTime - _logFileLastWriteTime > new TimeSpan(0, 0, 1))
				{
					_logFileLastWriteTime = lastWriteTime;
					OnLogFileChangedExternally();
				}
			}
		}

		void OnLogFileChangedExternally()
		{
			DialogResult result = MessageBox.Show(this, 
				ToolkitUI6.Properties.Resources.FctLogFileChanged, 
				ToolkitUI6.Properties.Resources.FctLogFileChangedTitle,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question);

			// Yes reloads the list from the file; No rewrites the file from the in-memory list,
			// which undoes the outside change.
			if (result == DialogResult.Yes)
			{
				FocusConstantMeasurementList measurementList = ImportMeasurements(_logFileName);
				if (measurementList != null)
				{
					_measurements = measurementList;
					listViewMeasurements.Items.Clear();

					foreach (FocusConstantMeasurement measurement in measurementList)
						AddMeasurementLVI(measurement);

					tabControl1.SelectTab(tabPageMeasurements);
				}
			}
			else
			{
				WriteLogFile();
			}
		}

		#region Measurement

		private void btnMeasure_Click(object sender, EventArgs e)
		{
			// cancel measurement
			if (btnMeasure.Text == ToolkitUI6.Properties.Resources.Cancel)
			{
				_cancelled = true;
				Controller.StopAll();
				return;
			}


			// A green (Success) LED means the last result was never added, so the user confirms
			// before it is discarded.
			if (stoplightLEDCtrl.State == StoplightLEDState.Success && 
				MessageBox.Show(this, 
					ToolkitUI6.Properties.Resources.PreviousMeasurementNotAdded,
					ToolkitUI6.Properties.Resources.Measure, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;

			this.Cursor = Cursors.AppStarting;
			try
			{
				log.Debug("Going to switch tab");
				tabControl1.SelectTab(tabPagePlot);
				log.Debug("switched tab");
				stoplightLEDCtrl.State = StoplightLEDState.Measuring;
				tsStatus.Text = ToolkitUI6.Properties.Resources.StatusWait;
				this.Refresh();
				txtRange.Text = txtIRStage.Text = "";

				log.Debug("Going to Reset plot");
				// Two series for a tooling ball, one for a surface.
				chartFindFocus.ResetChart((_targetType == TargetType.ToolingBall) ? 2 : 1);
				log.Debug("Reset plot");

				// Queues the worker; if it cannot be queued, the error goes to the catch below and
				// the form is reset.
				if (!ThreadPool.QueueUserWorkItem(StartMeasurement))
					MError.Throw("UnableToStartMeasurement");

				_cancelled = false;

				btnMeasure.Text = ToolkitUI6.Properties.Resources.Cancel;
				// Everything is disabled, then the chain of containers down to the Measure button
				// and plot tab is re-enabled so Cancel and the live plot stay usable.
				EnableAllControls(false);
				groupBoxMeasurements.Enabled = stoplightLEDCtrl.Enabled = btnMeasure.Enabled = tabControl1.Enabled = tabPagePlot.Enabled = true;
			}
			catch (Exception ex)
			{
				log.Debug("In Exception Handler");
				MessageBox.Show(ToolkitUI6.Properties.Resources.ErrorMeasuringToFindFocus + "\n\n" + MError.GetFullMessage(ex), ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				stoplightLEDCtrl.State = StoplightLEDState.Ready;
				tsStatus.Text = ToolkitUI6.Properties.Resources.StatusMeasuredFailed;
				EnableAllControls(true);
				log.Debug("Finished Exception Handler");
			}
		}

		/// <summary>
		/// Runs on a pool thread; _measuring holds off focus-stage readbacks until the controller
		/// call returns.
		/// </summary>
		private void StartMeasurement(object state)
		{
			Exception error = null;
			AzElRangeQuality measurementInfo = null;
			int irFocus = 0;

			_measuring = true;
			try
			{
				AlbeNex.LR.Controller.ISynchronousCallWrapperMV300 scw = Controller.SynchronousCallWrapper;
				if (_targetType == TargetType.ToolingBall)
					measurementInfo = scw.MeasureToolingBallFindFocus(0, TimeSpan.FromMilliseconds(90000));
				else
					measurementInfo = scw.MeasureSurfaceFindFocus();
				// The IR focus is read only when not cancelled; otherwise it stays 0.
				if (!_cancelled)
					irFocus = scw.GetFocusStage();
			}
			catch (Exception ex)
			{
				MError.Dismiss("Measurement failed, passing on to UI", ex);
				error = ex;
			}
			finally
			{
				_measuring = false;
			}
			// Always posts the outcome to the UI thread, with the error if one was caught.
			BeginInvoke(
				(MeasurementFinishedHandler)OnMeasurementFinished,
				measurementInfo, irFocus, error);
		}

		private void OnMeasurementFinished(AzElRangeQuality measurement, int irFocus, Exception error)
		{
			// Cancellation takes precedence over an error; both clear the result fields and return
			// the LED to Ready.
			if (_cancelled || error != null)
			{
				if (_cancelled)
				{
					MessageBox.Show(
						ToolkitUI6.Properties.Resources.MeasurementCancelled,
						ToolkitUI6.Properties.Resources.Cancel,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					tsStatus.Text = ToolkitUI6.Properties.Resources.StatusMeasuredCancelled;
				}
				else
				{
					MessageBox.Show(
						ToolkitUI6.Properties.Resources.MeasurementFailed + "\n\n" + MError.GetFullMessage(error),
						ToolkitUI6.Properties.Resources.Error,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					tsStatus.Text = ToolkitUI6.Properties.Resources.StatusMeasuredFailed;
				}
				txtRange.Text = txtIRStage.Text = "";
				stoplightLEDCtrl.State = StoplightLEDState.Ready;
			}
			else if (measurement.Quality < c_rQualityThreshold)
			{
				// A quality below 50 discards the result and leaves the LED at Ready, so Add will
				// ask before using typed values.
				tsStatus.Text = ToolkitUI6.Properties.Resources.StatusMeasuredLowQuality;
				stoplightLEDCtrl.State = StoplightLEDState.Ready;
				MessageBox.Show(
					string.Format(
						ToolkitUI6.Properties.Resources.MeasurementFailedLowQuality,
						measurement.Quality),
					ToolkitUI6.Properties.Resources.Error,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
			else
			{
				double range = measurement.Range;
				txtRange.Text = range.ToString("F6");
				txtIRStage.Text = irFocus.ToString();
				// Success is the state that makes Measure ask before overwriting and lets Add
				// proceed without asking.
				stoplightLEDCtrl.State = StoplightLEDState.Success;
				tsStatus.Text = ToolkitUI6.Properties.Resources.StatusMeasuredSuccess;
			}
			btnMeasure.Text = ToolkitUI6.Properties.Resources.Measure;
			EnableAllControls(true);
			this.Cursor = Cursors.Default;
		}
		#endregion

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// A Ready LED means no successful measurement is pending, so the user confirms adding
			// values typed into the boxes.
			if (stoplightLEDCtrl.State == StoplightLEDState.Ready &&
				MessageBox.Show(ToolkitUI6.Properties.Resources.MeasurementHasNotBeenTakenSuccessfully, ToolkitUI6.Properties.Resources.AddMeasurement, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;

			this.Cursor = Cursors.AppStarting;
			try 
			{
				FocusConstantMeasurement measurement;
				// Accepted: a range above 0 and at most 60, an IR stage within the controller
				// limits, and a nonzero increment from -15000 to 15000; a parse failure lands in
				// the catch below and nothing is added.
				double range = double.Parse(txtRange.Text);
				if (range <= 0 || range > 60)
					MError.Throw("InvalidValue", "name", "range", "value", range, "min", 0, "max", 60);
				int irStagePosition = int.Parse(txtIRStage.Text);
				if (irStagePosition < _minFocusStage || irStagePosition > _maxFocusStage)
					MError.Throw("InvalidValue", "name", "IR stage", "value", irStagePosition, "min", _minFocusStage, "max", _maxFocusStage);
				int increment = int.Parse(txtFocusStageIncrement.Text);
				if (increment < -15000 || increment > 15000)
					MError.Throw("InvalidValue", "name", "increment value for focus stage", "value", increment, "min", -15000, "max", 15000);
				if( increment == 0)
					MError.Throw("InvalidValue2", "name", "increment value for focus stage", "value", increment, "val", 0);

				tabControl1.SelectTab(tabPageMeasurements);

				// The IR stage position is passed for both stage arguments.
				measurement = new FocusConstantMeasurement(range, irStagePosition, irStagePosition);
				_measurements.Add(measurement);

				// The log file is rewritten before the row is shown, keeping the file in step with
				// the list.
				WriteLogFile();

				AddMeasurementLVI(measurement);

				// Steps only when the next position is strictly inside the limits; for example,
				// stage 20000 with increment -15000 moves to 5000 if the minimum is below 5000.
				if (irStagePosition + increment < _maxFocusStage && irStagePosition + increment > _minFocusStage)
				{
					irStagePosition = irStagePosition + increment;
					Controller.SynchronousCallWrapper.SetFocusStage(irStagePosition);
					txtIRStage.Text = irStagePosition.ToString();
				}
				else
				{
					this.Cursor = Cursors.Default;
					MessageBox.Show(Properties.Resources.CannotIncrementIRStage, ToolkitUI6.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				this.Cursor = Cursors.Default;
				MessageBox.Show(ToolkitUI6.Properties.Resources.ErrorAddingMeasurement + "\n\n" + MError.GetFullMessage(ex), 
					ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			// Whether adding succeeded or not, the LED returns to Ready and the status prompts for
			// the next measurement.
			stoplightLEDCtrl.State = StoplightLEDState.Ready;
			tsStatus.Text = ToolkitUI6.Properties.Resources.StatusMeasure;
		}

		private void listViewMeasurements_KeyUp(object sender, KeyEventArgs e)
		{
			// Delete or Backspace removes every selected row, each from the view and, by its Tag,
			// from the list; the log file is rewritten once, and only if something was removed.
			if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
			{
				int nDeleted = 0;
				while( listViewMeasurements.SelectedItems.Count > 0 )
				{
					ListViewItem lvi = listViewMeasurements.SelectedItems[0];
					_measurements.Remove((FocusConstantMeasurement)lvi.Tag);
					listViewMeasurements.Items.Remove(lvi);
					nDeleted ++;
				}

				if( nDeleted > 0 )
					WriteLogFile();
			}
		}

		private void WriteLogFile()
		{
			// Set to Now before writing so watcher events raised during the write are within a
			// second and ignored; afterwards it takes the file's actual write time.
			_logFileLastWriteTime = DateTime.Now;
			_measurements.Write(_logFileName, false);
			_logFileLastWriteTime = new FileInfo(_logFileName).LastWriteTime;
		}

		private void Controller_OnUpdateChart(object sender, ClrEventArgsTxn<Comm.ITxnClrChart> e)
		{
			if (InvokeRequired)
			{
				BeginInvoke((EventHandler<ClrEventArgsTxn<Comm.ITxnClrChart>>)Controller_OnUpdateChart, sender, e);
				return;
			}

			// Only the Cone and Spiral charts go into the find-focus plot.
			if (e.Txn.Title == ChartInfo.ChartTitle(LRChart.Cone) ||
				e.Txn.Title == ChartInfo.ChartTitle(LRChart.Spiral))
			{
				log.DebugFormat("Measuring - OnUpdateChart '{0}'", e.Txn.Title);
				if (e.Txn.ChartType == ChartType.HistogramBased)
				{
					// Sorts X ascending and reorders Y along with it, so each point keeps its
					// pair.
					Array.Sort(e.Txn.X, e.Txn.Y);
				}
				if (_targetType == TargetType.Surface)
				{
					FilterZeroPowerFromData(e.Txn);
				}
				chartFindFocus.SetData(e.Txn);
			}
		}

		/// <summary>
		/// Remove entries from X (stage position) and Y (power) that have a zero power.
		/// </summary>
		private void FilterZeroPowerFromData(Comm.ITxnClrChart itxn)
		{
			// The first pass counts entries whose Y is above 0.5; if every entry passes, the
			// arrays are left alone.
			Comm6.TxnClrChart txn = itxn as Comm6.TxnClrChart;
			int countTossed = 0;
			for (int i = 0; i < txn.Y.Length; i++)
			{
				if (txn.Y[i] > 0.5f)
				{
					countTossed++;
				}
				else
				{
					Trace.WriteLine(string.Format("Caught a zero power at index {0}.", i));
				}
			}
			if (countTossed == txn.Y.Length)
			{
				// no entries to toss
				return;
			}
			// The second pass copies the passing pairs in order; for example Y = {3, 0, 2} keeps
			// indexes 0 and 2, giving two-entry X and Y arrays.
			float[] newX = new float[countTossed];
			float[] newY = new float[countTossed];
			int j = 0;
			for (int i = 0; i < txn.Y.Length; i++)
			{
				if (txn.Y[i] > 0.5f)
				{
					newX[j] = txn.X[i];
					newY[j] = txn.Y[i];
					j++;
				}
			}
			txn.X = newX;
			txn.Y = newY;
		}

		private void Controller_OnPosition(object sender, ClrEventArgsTxn<Comm.ITxnClrPosition> e)
		{
			// Only a change in range queues a readback; repeated positions at the same range are
			// ignored.
			if (e.Txn.Range != _rangeLast)
			{
				_rangeLast = e.Txn.Range;
				_getFocusStageQueued = true;
				UpdateCurrentFocusStageUI();
			}
		}

		private void Controller_OnActiveFocus(object sender, ClrEventArgsTxn<Comm.ITxnClrFocusStage> e)
		{
			// Any active-focus event queues a readback.
			_getFocusStageQueued = true;
			UpdateCurrentFocusStageUI();
		}

		private void UpdateCurrentFocusStageUI()
		{
			// Marshals to the UI thread, then reads only when a readback is queued, the session is
			// not busy and no measurement is running.
			if (InvokeRequired)
			{
				BeginInvoke((VoidFunc)UpdateCurrentFocusStageUI);
			}
			else
			{
				// If controller is measuring, defer getFocusStage until after it completes
				if (!Controller.Session.IsBusy && _getFocusStageQueued && !_measuring)
				{
					int stage = Controller.GetFocusStage();
					// A result of -10003 leaves the readback queued so that Session_OnAvailable
					// tries again later.
					_getFocusStageQueued = (stage == -10003);
				}
			}
		}

		private void Session_OnAvailable(object sender, EventArgs e)
		{
			// Retries a queued readback once the session is free and no measurement is running.
			if (_getFocusStageQueued && !Controller.Session.IsBusy && !_measuring)
			{
				UpdateCurrentFocusStageUI();
			}
		}

		private void FocusConstantsForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Stopping and disposing the watcher keeps change events from reaching the closed
			// form.
			this.fileSystemWatcher.EnableRaisingEvents = false;
			this.fileSystemWatcher.Dispose();
		}
	}
}
