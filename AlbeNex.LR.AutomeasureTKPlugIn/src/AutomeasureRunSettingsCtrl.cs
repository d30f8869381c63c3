/*
 * Ties the run settings panel to the session held by an AutomeasureContext, and turns the worker's
 * events into stored session data. Setting AutomeasureContext subscribes this control to the
 * worker and refreshes the UI. The Start button resets and stamps the session data, runs the
 * optional self test and linearization, then starts the worker. While a run is active, each
 * measurement goes to the session data and the legacy log, and raises _backupPending, which the
 * Application.Idle handler flushes to disk. The stopped event unhooks Idle, saves one last time
 * and reports the outcome. RunSettings dereferences the context, so the context must be set before
 * any settings handler runs.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal partial class AutomeasureRunSettingsCtrl : UserControl
    {
        /// <summary>
        /// The context whose worker events this control handles; it is only replaced through the
        /// AutomeasureContext property, which moves the event subscriptions over.
        /// </summary>
        private AutomeasureContext _context;
        /// <summary>
        /// The one open output viewer window, or null; it is cleared when that window closes, so
        /// the button can create a new one.
        /// </summary>
        private AutoMeasureOutputViewerForm _outputForm;
        /// <summary>
        /// Created when a run starts and set back to null when it stops; measurements are appended
        /// to it only during a run.
        /// </summary>
        private LegacyLogFileAppender _legacyLogAppender = null;
        /// <summary>
        /// Measurements added since the last idle-time backup; Application_Idle saves only when
        /// this is above zero, then resets it to zero.
        /// </summary>
        private int _backupPending = 0;
        /// <summary>
        /// An ILog instance for recording logging information.
        /// </summary>
        private ILog _log;

        /// <summary>
        /// The logger is fetched before InitializeComponent, so it exists before any designer-wired
        /// handler can run.
        /// </summary>
        public AutomeasureRunSettingsCtrl()
        {
            _log = LogManager.GetLogger();
            InitializeComponent();
        }

        /// <summary>
        /// Swapping the context moves every worker and connection subscription from the old context
        /// to the new one, so events from a replaced context no longer reach this control.
        /// </summary>
        public AutomeasureContext AutomeasureContext
        {
            get { return _context; }
            set
            {                
                // Assigning the same context again does nothing, so handlers are never subscribed
                // twice.
                if (_context != value)
                {
                    if (_context != null)
                    {

                        // AutomeasureContext still returns the old context here because _context
                        // is reassigned only afterwards, so these lines detach from the old
                        // worker.
                        AutomeasureContext.Worker.OnAutomeasureStarted -= new EventHandler(Worker_OnAutomeasureStarted);
                        AutomeasureContext.Worker.OnAutomeasureStopped -= new EventHandler<AutomeasureStoppedEventArgs>(Worker_OnAutomeasureStopped);
                        AutomeasureContext.Worker.OnMeasurement -= new EventHandler<AutomeasureMeasurementEventArgs>(Worker_OnMeasurement);
                        AutomeasureContext.Worker.OnEnvironment -= new EventHandler<AutomeasureEnvironmentEventArgs>(Worker_OnEnvironment);
                        AutomeasureContext.Worker.OnVideoFrame -= new EventHandler<AutomeasureVideoFrameEventArgs>(Worker_OnVideoFrame);
                        AutomeasureContext.Worker.OnProgress -= new EventHandler<AutomeasureProgressEventArgs>(Worker_OnProgress);
                        AutomeasureContext.OnLRConnectedChanged -= new EventHandler(AutomeasureContext_OnLRConnectedChanged);
                    }
                    _context = value;
                    if (_context != null)
                    {
                        // The UI is filled from the new session's RunSettings before the handlers
                        // are attached; setting those control values raises their change handlers,
                        // which write the same values back.
                        UpdateStoppingConditionUI();
                        UpdateRunningUI();
                        AutomeasureContext.Worker.OnAutomeasureStarted += new EventHandler(Worker_OnAutomeasureStarted);
                        AutomeasureContext.Worker.OnAutomeasureStopped += new EventHandler<AutomeasureStoppedEventArgs>(Worker_OnAutomeasureStopped);
                        AutomeasureContext.Worker.OnMeasurement += new EventHandler<AutomeasureMeasurementEventArgs>(Worker_OnMeasurement);
                        AutomeasureContext.Worker.OnEnvironment += new EventHandler<AutomeasureEnvironmentEventArgs>(Worker_OnEnvironment);
                        AutomeasureContext.Worker.OnVideoFrame += new EventHandler<AutomeasureVideoFrameEventArgs>(Worker_OnVideoFrame);
                        AutomeasureContext.Worker.OnProgress += new EventHandler<AutomeasureProgressEventArgs>(Worker_OnProgress);
                        AutomeasureContext.OnLRConnectedChanged += new EventHandler(AutomeasureContext_OnLRConnectedChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Worker events may arrive off the UI thread; each handler re-posts itself with
        /// BeginInvoke and returns, so the work below always runs on the control's thread.
        /// </summary>
        private void Worker_OnProgress(object sender, AutomeasureProgressEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<AutomeasureProgressEventArgs>(Worker_OnProgress), sender, e);
                return;
            }

            UpdateProgressLabels(e.ActivityMessage, e.TimeRemainingMessage);

        }

        /// <summary>
        /// When extraInfo is given, the time label shows a clickable "more info" link and keeps the
        /// details in Tag for linkLabelTimeRemaining_LinkClicked; when it is null, the label is
        /// plain text and Tag is cleared.
        /// </summary>
        private void UpdateProgressLabels(string activity, string timeRemaining,string extraInfo=null)
        {
            labelCurrentOperation.Text = activity;

            // Old link ranges are removed first; otherwise a range kept from a longer earlier text
            // could point past the new text.
            linkLabelTimeRemaining.Links.Clear();
            if (extraInfo == null)
            {
                linkLabelTimeRemaining.Text = timeRemaining;
                linkLabelTimeRemaining.Tag = null;
            }
            else
            {
                linkLabelTimeRemaining.Text = timeRemaining + " ("+Properties.Resources.MoreInfo+")";
                linkLabelTimeRemaining.Tag = extraInfo;
                // The link starts just after the text and the two characters " (" that follow it.
                // For "Done", which is 4 characters long, the link starts at index 6 and covers
                // the resource's MoreInfo text.
                linkLabelTimeRemaining.Links.Add(timeRemaining.Length + 2, Properties.Resources.MoreInfo.Length);
            }
        }

        /// <summary>
        /// Stores each measurement in the session data and in the legacy log, then marks a backup
        /// as pending. An exception is passed to MError.Dismiss rather than thrown out of the
        /// event.
        /// </summary>
        void Worker_OnMeasurement(object sender, AutomeasureMeasurementEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<AutomeasureMeasurementEventArgs>(Worker_OnMeasurement), sender, e);
                return;
            }
            try
            {
                AutomeasureContext.AutomeasureSession.AutomeasureData.AddMeasurement(e.Measurement);
                PerfTimer timer = new PerfTimer(true);
                _legacyLogAppender.Append(e.Measurement);
                // The append time is written only to the debug log.
                double legacyAppendTime = timer.Stop();
                String debugLongString = string.Format("Legacy Append took {0}", legacyAppendTime);
                _log.DebugFormat(debugLongString);
                // Counted only after both appends succeed, so a failed measurement does not by
                // itself trigger an idle-time save.
                _backupPending++;                
            }
            catch (Exception exc)
            {
                MError.Dismiss("Error adding new measurement.", exc);
            }
        }

        /// <summary>
        /// Video frames are stored against their target in the session data; they do not count
        /// toward the pending backup.
        /// </summary>
        void Worker_OnVideoFrame(object sender, AutomeasureVideoFrameEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<AutomeasureVideoFrameEventArgs>(Worker_OnVideoFrame), sender, e);
                return;
            }
            try
            {
                AutomeasureContext.AutomeasureSession.AutomeasureData.AddVideoImage(e.Target, e.VideoFrame);
            }
            catch (Exception exc)
            {
                MError.Dismiss("Error recording video frame to measured data", exc);
            }
        }

        /// <summary>
        /// Unlike the other data handlers, this one has no try/catch, so an exception from
        /// AddEnvironment is not caught here.
        /// </summary>
        void Worker_OnEnvironment(object sender, AutomeasureEnvironmentEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<AutomeasureEnvironmentEventArgs>(Worker_OnEnvironment), sender, e);
                return;
            }
            AutomeasureContext.AutomeasureSession.AutomeasureData.AddEnvironment(e.Environment);
        }


        /// <summary>
        /// A change in connection state only affects whether Start/Stop is enabled, so a UI refresh
        /// is all that is needed.
        /// </summary>
        void AutomeasureContext_OnLRConnectedChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(AutomeasureContext_OnLRConnectedChanged), sender, e);
                return;
            }

            UpdateRunningUI();
        }

        /// <summary>
        /// The order matters: idle backups are unhooked before the data is stopped and saved, so no
        /// idle save runs during the final saves. The legacy file gets a last save before the
        /// appender is dropped.
        /// </summary>
        void Worker_OnAutomeasureStopped(object sender, AutomeasureStoppedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<AutomeasureStoppedEventArgs>(Worker_OnAutomeasureStopped), sender, e);
                return;
            }
            UpdateRunningUI();
            Application.Idle -= new EventHandler(Application_Idle);
            AutomeasureContext.AutomeasureSession.AutomeasureData.Stop();
            AutomeasureContext.AutomeasureSession.AutoSave();
            //Save legacy one last time before we close off the file
            AutomeasureContext.AutomeasureSession.SaveLegacy(null);
            //Finished with log file.
            _legacyLogAppender = null;

            // A user cancel is reported first, even if an exception is also set; otherwise a null
            // exception means the run completed.
            string mainMessage;
            if (e.UserCancel)
            {
                mainMessage = Properties.Resources.FinishedUserCancelled;
            }
            else
            {
                if (e.Exception == null)
                {
                    mainMessage = Properties.Resources.RanToCompletion;
                }
                else
                {
                    mainMessage = Properties.Resources.StoppedBecauseErrorOccurred;

                }
            }
            // Passing the exception message as extraInfo makes the time label show a link that
            // opens that message.
            UpdateProgressLabels(Properties.Resources.AutomeasureFinished, mainMessage, e.Exception != null ? e.Exception.Message : null);
        }

        /// <summary>
        /// A new legacy appender is created for each run, and the idle backup handler is attached
        /// for the length of the run; Worker_OnAutomeasureStopped detaches it again.
        /// </summary>
        void Worker_OnAutomeasureStarted(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(Worker_OnAutomeasureStarted), sender, e);
                return;
            }

            UpdateRunningUI();
            _legacyLogAppender = new LegacyLogFileAppender(AutomeasureContext.AutomeasureSession);            
            Application.Idle += new EventHandler(Application_Idle);
            AutomeasureContext.AutomeasureSession.AutomeasureData.Start();
        }

        /// <summary>
        /// Start/Stop is enabled only with a context whose controller is connected. Settings and
        /// stopping condition are locked while the worker runs, and the button caption switches
        /// between Start and Stop.
        /// </summary>
        private void UpdateRunningUI()
        {
            btnStartStop.Enabled = AutomeasureContext != null && AutomeasureContext.LRConnected;
            bool running = AutomeasureContext != null ? AutomeasureContext.Worker.Running : false;
            groupBoxRunSettings.Enabled = !running;
            groupBoxStoppingCondition.Enabled = !running;
            btnStartStop.Text = running ? Properties.Resources.StopStr : Properties.Resources.Start;
        }

        /// <summary>
        /// No null check is made: reading this before a context is assigned throws.
        /// </summary>
        public AutomeasureRunSettings RunSettings
        {
            get { return AutomeasureContext.AutomeasureSession.RunSettings; }
        }

        /// <summary>
        /// Each stopping-condition radio button stores its StoppingCondition value in Tag, set in
        /// the designer. Only the newly checked button acts; the unchecked event from the button
        /// losing its check is ignored.
        /// </summary>
        private void radioButtonStoppingCondition_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rd = sender as RadioButton;
            if (rd != null && rd.Checked)
            {
                StoppingCondition condition = (StoppingCondition)rd.Tag;
                RunSettings.StoppingCondition = condition;
                Trace.WriteLine("Stopping Condition = " + condition.ToString() + "\n");
                // Inside this refresh, setting Checked on the other buttons to false raises this
                // handler again, but the Checked test above makes those calls do nothing.
                UpdateStoppingConditionUI();
            }
        }

        /// <summary>
        /// Mirrors RunSettings into the controls. Exactly one radio button is checked, and only the
        /// input for the chosen condition is enabled. The numeric inputs keep their values while
        /// disabled.
        /// </summary>
        private void UpdateStoppingConditionUI()
        {
            radioButtonFixedIterations.Checked = RunSettings.StoppingCondition == StoppingCondition.TotalIterations;
            numericUpDownLoopIterations.Enabled = RunSettings.StoppingCondition == StoppingCondition.TotalIterations;
            radioButtonFixedDuration.Checked = RunSettings.StoppingCondition == StoppingCondition.ElapsedTime;
            timeSpanPickerStopAfter.Enabled = RunSettings.StoppingCondition == StoppingCondition.ElapsedTime;
            radioButtonInfinite.Checked = RunSettings.StoppingCondition == StoppingCondition.UserHalt;

            // Both numeric inputs are limited to 1 to 9999 in the designer; NumericUpDown throws
            // ArgumentOutOfRangeException if a stored value is outside that range.
            numericUpDownLoopIterations.Value = RunSettings.RunIterations;
            numericUpDownTargetRepeats.Value = RunSettings.TargetRepeats;
            timeSpanPickerStopAfter.Value = RunSettings.RunDuration;
        }

        /// <summary>
        /// The advanced settings dialog is modal and is not disposed here.
        /// </summary>
        private void btnAdvancedSettings_Click(object sender, EventArgs e)
        {
            AutomeasureRunAdvancedSettingsForm frmSettings = new AutomeasureRunAdvancedSettingsForm(AutomeasureContext);
            frmSettings.ShowDialog();
        }

        /// <summary>
        /// Acts as a toggle: while the worker runs it asks the worker to stop; otherwise it
        /// prepares the session and starts a run. With no context it does nothing.
        /// </summary>
        private void btnStartStop_Click(object sender, EventArgs e)
        {
            if (AutomeasureContext == null)
            {
                return;
            }
            if (AutomeasureContext.Worker != null ? AutomeasureContext.Worker.Running : false)
            {
                AutomeasureContext.Worker.Stop();
            }
            else
            {
                // The data is reset and stamped with operator, host, version and starting
                // linearity before the startup tests, so the test results written later go into
                // the fresh data.
                AutomeasureContext.AutomeasureSession.ResetData();
                AutomeasureContext.AutomeasureSession.AutomeasureData.Operator = AutomeasureContext.Operator;
                AutomeasureContext.AutomeasureSession.AutomeasureData.LRHostName = AutomeasureContext.LRHostName;
                AutomeasureContext.AutomeasureSession.AutomeasureData.FirmwareVersion = AutomeasureContext.FirmwareVersion.ToString();
                AutomeasureContext.AutomeasureSession.AutomeasureData.ToolkitVersion = AutomeasureContext.ToolkitVersion.ToString();
                AutomeasureContext.AutomeasureSession.AutomeasureData.LinearityAtStart = AutomeasureContext.CurrentLinearity;

                // The worker starts only if the startup tests pass or the user chooses to
                // continue.
                if (PerformStartupTests())
                {
                    AutomeasureContext.Worker.Start();
                }
            }
        }

        /// <summary>
        /// Runs while a run is active. Each time the message loop goes idle with measurements
        /// pending, it saves the session and then copies the internal backup file over the
        /// auto-save file.
        /// </summary>
        void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                //Only if completed iterations are changes since last save do we save.
                if (_backupPending > 0)
                {

                    PerfTimer timer = new PerfTimer(true);
                    AutomeasureContext.AutomeasureSession.Save(null);
                    double internalBackupTime = timer.Stop();
                    // The third argument, true, lets File.Copy overwrite an existing auto-save
                    // file.
                    File.Copy(AutomeasureContext.AutomeasureSession.InternalBackupFileName, AutomeasureContext.AutomeasureSession.AutoSaveFileName, true);
                    // The second timer reading minus the save time is logged as the copy time.
                    double externalBackupTime = timer.Stop() - internalBackupTime;
                    string debugLongString = string.Format("Application_Idle_BackingUp {0} {1} {2} {3} ", _backupPending, internalBackupTime, externalBackupTime, internalBackupTime + externalBackupTime);
                    _log.DebugFormat(debugLongString);
                    // Reset only after both the save and the copy succeed; if either throws, the
                    // count stays and the next idle event tries again.
                    _backupPending = 0;
                }

            }
            catch (Exception exc)
            {
                MError.Dismiss("Error saving measurements.", exc);
            }
        }

        /// <summary>
        /// Runs the optional self test, then the optional linearization, and records each result in
        /// the session data. It returns false only when a check fails and the user answers No; a
        /// skipped check is recorded as not performed.
        /// </summary>
        private bool PerformStartupTests()
        {
            if (RunSettings.PerformSelfTestAtStart)
            {
                ISelfTestResults result = null;
                bool success = AutomeasureContext.PerformSelfTest(out result);
                // The pass/fail result is recorded even if the user later chooses to abort.
                AutomeasureContext.AutomeasureSession.AutomeasureData.SelfTestPassed = success;
                if (!success)
                {
                    string msg = null;
                    // A null result means the test could not run, which is reported differently
                    // from a test that ran and failed.
                    if (result == null)
                    {
                        msg = "The Self Test could not be performed. Would you like to continue with the measurement run?";
                        AutomeasureContext.AutomeasureSession.AutomeasureData.SelfTestResultsDetail = Properties.Resources.NotPerformed;
                    }
                    else
                    {
                        List<string> componentsFailed = new List<string>();
                        // Compared with != true, so any value other than true counts as a failure,
                        // including null if the property is nullable.
                        if (result.PassedRefArmQuality != true)
                        {
                            componentsFailed.Add("Reference Arm Measurement Quality");
                        }
                        if (result.PassedMirrorOffsetDelta != true)
                        {
                            componentsFailed.Add("Mirror Offset Delta");
                        }
                        if (result.PassedMirrorOffsetStdDev != true)
                        {
                            componentsFailed.Add("Mirror Offset Standard Deviation");
                        }
                        if (result.PassedMirrorMeanQuality != true)
                        {
                            componentsFailed.Add("Mirror Offset Mean Quality");
                        }
                        // One failure list builds two texts: a multi-line prompt for the user, and
                        // a one-line summary such as "Failed (Mirror Offset Delta, Mirror Offset
                        // Mean Quality)" that is stored with the data.
                        System.Text.StringBuilder componentFailString = new System.Text.StringBuilder();
                        componentFailString.Append("The Self Test failed because the following component(s) of the test did not pass:\r\n");
                        foreach (string _component in componentsFailed)
                        {
                            componentFailString.Append("\t" + _component + "\r\n");
                        }
                        componentFailString.Append("\r\nWould you like to continue with the measurment run?");

                        msg = componentFailString.ToString();

                        componentFailString.Clear();
                        componentFailString.Append("Failed (");
                        for (int i = 0; i < componentsFailed.Count; i++)
                        {
                            componentFailString.Append(componentsFailed[i]);
                            if (i < componentsFailed.Count - 1)
                            {
                                componentFailString.Append(", ");
                            }
                        }
                        componentFailString.Append(")");

                        AutomeasureContext.AutomeasureSession.AutomeasureData.SelfTestResultsDetail = componentFailString.ToString();
                    }
                    // Answering Yes carries on to the linearization step despite the failure.
                    if (DialogResult.No == MessageBox.Show(msg, "Self Test Failure", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Null, not false, marks a self test that was not requested, so it can be told
                // apart from a failed one.
                AutomeasureContext.AutomeasureSession.AutomeasureData.SelfTestPassed = null;
                AutomeasureContext.AutomeasureSession.AutomeasureData.SelfTestResultsDetail = Properties.Resources.NotPerformed;
            }

            // Here a skipped linearization and a failed one are both stored as false.
            if (RunSettings.PerformLinearizationAtStart)
            {
                bool success = AutomeasureContext.PerformLinearization();
                AutomeasureContext.AutomeasureSession.AutomeasureData.LinearizationPerformed = success;
                if (!success)
                {
                    if (DialogResult.No == MessageBox.Show("Linearization could not be performed. Would you like to continue with the measurement run?", "Linearization Failure", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        return false;
                    }
                }
            }
            else
            {
                AutomeasureContext.AutomeasureSession.AutomeasureData.LinearizationPerformed = false;
            }

            return true;
        }

        /// <summary>
        /// These three handlers write each edit straight into the session's RunSettings; they also
        /// fire when UpdateStoppingConditionUI sets the values.
        /// </summary>
        private void numericUpDownLoopIterations_ValueChanged(object sender, EventArgs e)
        {
            RunSettings.RunIterations = (int)numericUpDownLoopIterations.Value;
        }

        private void numericUpDownTargetRepeats_ValueChanged(object sender, EventArgs e)
        {
            RunSettings.TargetRepeats = (int)numericUpDownTargetRepeats.Value;
        }

        private void timeSpanPickerStopAfter_ValueChanged(object sender, EventArgs e)
        {
            RunSettings.RunDuration = timeSpanPickerStopAfter.Value;
        }

        /// <summary>
        /// Only one viewer is kept open: a second click brings the existing window to the front
        /// instead of opening another.
        /// </summary>
        private void btnOutputViewer_Click(object sender, EventArgs e)
        {
            if (_outputForm == null)
            {
                _outputForm = new AutoMeasureOutputViewerForm(_context);
                _outputForm.FormClosed += new FormClosedEventHandler(_outputForm_FormClosed);
                _outputForm.Show();
            }
            else
            {
                _outputForm?.Focus();
            }
        }

        /// <summary>
        /// Detaches and forgets the closed viewer so the next click builds a new one.
        /// </summary>
        void _outputForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_outputForm != null)
            {
                _outputForm.FormClosed -= _outputForm_FormClosed;
                _outputForm = null;
            }
        }

        /// <summary>
        /// The parent form is hooked at load time because ParentForm is not available in the
        /// constructor.
        /// </summary>
        private void AutomeasureRunSettingsCtrl_Load(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
            {
                this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
                this.ParentForm.FormClosed += new FormClosedEventHandler(ParentForm_FormClosed);
            }
        }

        /// <summary>
        /// Leaves an earlier cancellation untouched. Otherwise it blocks closing while a run is
        /// active, and closes the viewer only when the form will really close.
        /// </summary>
        void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }
            if(AutomeasureContext.Worker.Running)
            {
                e.Cancel = true;
                MessageBox.Show(Properties.Resources.CantCloseAutomeasureInProgress, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if(!e.Cancel && _outputForm!=null)
            {
                _outputForm.Close();
            }
        }

        /// <summary>
        /// Detaches from the parent form, then clears the context, which unsubscribes from all
        /// worker and connection events.
        /// </summary>
        void ParentForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.ParentForm != null)
            {
                this.ParentForm.FormClosing -= new FormClosingEventHandler(ParentForm_FormClosing);
                this.ParentForm.FormClosed -= new FormClosedEventHandler(ParentForm_FormClosed);
            }
            AutomeasureContext = null;
        }

        /// <summary>
        /// Tag holds the error details set by UpdateProgressLabels; an empty or missing value shows
        /// nothing.
        /// </summary>
        private void linkLabelTimeRemaining_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string details = linkLabelTimeRemaining.Tag as string;
            if (details != null && details.Length > 0)
            {
                MessageBox.Show(details, Properties.Resources.Automeasure, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
