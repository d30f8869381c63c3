/*
 * Runs backup, restore and log-archive jobs against a device at a typed IPv4 address, using one
 * LRFileUtility for file transfer and, for some jobs, a telnet session. A button handler picks a
 * .cab path in a dialog and calls StartTask, which queues DoFileTask on the thread pool; the
 * worker runs the job and hands its exception, or null, back through Invoke to OnTaskFinished on
 * the UI thread, which reports the outcome, offers a reset after a restore, saves the address and
 * re-enables controls. The flags _processing, _cancel and _closeOnComplete are shared between the
 * UI thread and the job: progress events return _cancel to the utility as e.Cancel, and closing
 * during a job becomes a cancel followed by a close once the job ends. The status bar is shared
 * between hover tooltips taken from control Tags and progress messages.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.ToolkitUI6.Properties;
using System.Threading;
using System.IO;
using System.Diagnostics;

namespace AlbeNex.LR.ToolkitUI6
{
    internal partial class BackupRestoreForm : Form
    {
        /// <summary>
        /// Job kinds that DoFileTask switches on and that OnTaskFinished uses to pick its success
        /// handling.
        /// </summary>
        private enum FileTask
        {
            BackupFull,
            BackupSettings,
            BackupLogger,
            ArchiveLog,
            Restore,
            CreateDistributable,
            CreateDistributableSettings
        }

        /// <summary>
        /// State object handed to the thread-pool worker: the job kind, the local .cab path chosen
        /// in a dialog, and whether to open a telnet session before the job.
        /// </summary>
        private class FileTaskInfo
        {
            public FileTask Task;
            public string FileName;
            /// <summary>
            /// Set true only by the Full and Logger handlers, and only when the firmware major
            /// version is 9 or more.
            /// </summary>
            public bool UseTelnet;

            public FileTaskInfo(FileTask task, string fileName, bool useTelnet = false)
            {
                Task = task;
                FileName = fileName;
                UseTelnet = useTelnet;
            }
        }

        private IPreferences _prefs;
        /// <summary>
        /// The status text that shows whenever no tooltip is showing; hovering saves the current
        /// text here and leaving puts it back.
        /// </summary>
        private string _statusText = string.Empty;
        /// <summary>
        /// True between entering and leaving a control that has a string Tag, so UpdateStatusText
        /// then only stores new text instead of showing it.
        /// </summary>
        private bool _showingTooltip;
        /// <summary>
        /// Set by the Cancel button on the UI thread, cleared by StartTask, and passed to the
        /// utility on each progress event.
        /// </summary>
        private bool _cancel;
        /// <summary>
        /// Set when the user confirms closing during a job; OnTaskFinished then closes the form.
        /// </summary>
        private bool _closeOnComplete;
        /// <summary>
        /// True from a successful queueing in StartTask until OnTaskFinished; drives the enabled
        /// states and the close prompt.
        /// </summary>
        private bool _processing;

        /// <summary>
        /// The high-order bit of the returned short is set while the key is down, so shifting right
        /// by 8 leaves a nonzero value for a held key.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetKeyState", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern short GetKeyState(int nVirtKey);

        private const int VK_LCONTROL = 0xA2;
        private const int VK_RCONTROL = 0xA3;

        /// <summary>
        /// One instance for the form's life; it holds the target address and FTP timeout, and its
        /// progress and restored-file events are handled below.
        /// </summary>
        private LRFileUtility _fileUtility = new LRFileUtility();
        /// <summary>
        /// Signature used to marshal a finished job from the worker thread back to OnTaskFinished.
        /// </summary>
        private delegate void TaskFinishedHandler(Exception ex, FileTask task);

        /// <summary>
        /// Hover text is kept in each control's Tag; buttonBackupLogger gets no Tag, so hovering it
        /// leaves the status bar unchanged.
        /// </summary>
        public BackupRestoreForm()
        {
            InitializeComponent();
            txtHostAddress.Tag = Resources.HostAddressTooltip;
            btnBackupFull.Tag = Resources.BackupFullTooltip;
            btnBackupSettings.Tag = Resources.BackupSettingsTooltip;
            btnRestore.Tag = Resources.RestoreTooltip;
            btnArchiveLog.Tag = Resources.ArchiveTooltip;
            btnCancelOperation.Tag = Resources.CancelTooltip;
            _fileUtility.TransferProgress += new EventHandler<LRCabProgressEventArgs>(OnBackupRestoreTransferProgress);
            _fileUtility.RestoredFileAvailable += new EventHandler<RestoredFileAvailableEventArgs>(OnRestoredFileAvailable);
        }

        /// <summary>
        /// May be null, in which case Load skips the saved address and timeout and OnTaskFinished
        /// skips saving the address.
        /// </summary>
        public IPreferences LRPreferences
        {
            get
            {
                return _prefs;
            }
            set
            {
                _prefs = value;
            }
        }

        /// <summary>
        /// Read by VisitControls and the Full and Logger handlers, so set it before the form loads.
        /// </summary>
        public FirmwareVersion FirmwareVersion { get; set; }

        /// <summary>
        /// Assigning the saved address raises TextChanged when it differs from the current text,
        /// which parses it into LRAddress before the states are set.
        /// </summary>
        private void BackupRestoreForm_Load(object sender, EventArgs e)
        {
            if (LRPreferences != null)
            {
                txtHostAddress.Text = LRPreferences.LastBackupRestoreLRAddress;
                _fileUtility.FtpConnectTimeout = LRPreferences.FtpConnectTimeout;
            }
            // Walks the whole tree, including controls nested in group boxes, so hover handlers
            // reach every button and text box once.
            VisitControls(this, new ControlVisitorHandler(AttachMouseHandlers));
            UpdateControlStates();
        }

        private void UpdateControlStates()
        {
            VisitControls(this, new ControlVisitorHandler(SetControlEnabledState));
        }

        /// <summary>
        /// Cancel and the progress bar are usable only during a job, the address box only when
        /// idle, and every other button needs a parsed address and no running job; labels and group
        /// boxes are left alone.
        /// </summary>
        private void SetControlEnabledState(Control c)
        {
            if (c == btnCancelOperation || c == progressBar)
            {
                c.Enabled = _processing;
            }
            else if (c == txtHostAddress)
            {
                c.Enabled = !_processing;
            }
            else if (c is Button)
            {
                c.Enabled = _fileUtility.LRAddress != null && !_processing;
            }
        }

        /// <summary>
        /// Depth-first: the callback runs on a control before its children, and the logger rule
        /// below runs after each level, so it wins over whatever the callback set.
        /// </summary>
        private void VisitControls(Control c, ControlVisitorHandler callback)
        {
            callback.Invoke(c);
            foreach (Control c2 in c.Controls)
            {
                VisitControls(c2, callback);
            }
            // The logger button stays disabled unless firmware major is 9 or more, or 0; for
            // example major 8 disables it even with an address and no job.
            buttonBackupLogger.Enabled = buttonBackupLogger.Enabled && (FirmwareVersion.Major >= 9 || FirmwareVersion.Major == 0);
        }

        /// <summary>
        /// Only buttons and text boxes get hover handlers; one without a string Tag still restores
        /// _statusText on leave.
        /// </summary>
        private void AttachMouseHandlers(Control c)
        {
            if (c is Button || c is TextBox)
            {
                c.MouseEnter += OnControlMouseOver;
                c.MouseLeave += OnControlMouseLeave;
            }
        }

        private void OnControlMouseOver(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                string text = control.Tag as string;
                if (text != null)
                {
                    _showingTooltip = true;
                    _statusText = tsStatus.Text;
                    tsStatus.Text = text;
                }
            }
        }

        /// <summary>
        /// Restores _statusText, which may have been replaced by progress text while the tooltip
        /// was shown.
        /// </summary>
        private void OnControlMouseLeave(object sender, EventArgs e)
        {
            _showingTooltip = false;
            tsStatus.Text = _statusText;
        }

        /// <summary>
        /// The four-part check is needed because IPAddress.TryParse also accepts short forms; for
        /// example "10.1" parses, but it splits into 2 parts, so LRAddress becomes null and the job
        /// buttons are disabled.
        /// </summary>
        private void txtHostAddress_TextChanged(object sender, EventArgs e)
        {
            string[] array = txtHostAddress.Text.Split('.');
            IPAddress lrAddress;
            if (array.Length != 4 || !IPAddress.TryParse(txtHostAddress.Text, out lrAddress))
            {
                _fileUtility.LRAddress = null;
            }
            else
            {
                _fileUtility.LRAddress = lrAddress;
            }
            UpdateControlStates();
        }

        /// <summary>
        /// Always records the latest status so it reappears when a tooltip ends.
        /// </summary>
        private void UpdateStatusText(string value)
        {
            _statusText = value;
            if (!_showingTooltip)
            {
                tsStatus.Text = _statusText;
            }
        }

        /// <summary>
        /// Holding either Ctrl key while clicking turns a full backup into CreateDistributable; the
        /// telnet flag is still set from the firmware version, though only the BackupFull branch
        /// uses the session.
        /// </summary>
        private void btnBackupFull_Click(object sender, EventArgs e)
        {
            FileTask task = FileTask.BackupFull;
            if ((GetKeyState(VK_LCONTROL) | GetKeyState(VK_RCONTROL)) >> 8 != 0)
            {
                task = FileTask.CreateDistributable;
            }

            // The save dialog is shared by three handlers, so each sets its own title before
            // showing it.
            saveFileDialog.Title = Resources.BackupFullLocationTitle;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                StartTask(new FileTaskInfo(task, saveFileDialog.FileName, (FirmwareVersion.Major >= 9)));
            }
        }

        private void btnBackupSettings_Click(object sender, EventArgs e)
        {
            FileTask task = FileTask.BackupSettings;

            saveFileDialog.Title = Resources.BackupSettingsLocationTitle;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                StartTask(new FileTaskInfo(task, saveFileDialog.FileName));
            }
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                StartTask(new FileTaskInfo(FileTask.Restore, openFileDialog.FileName));
            }
        }

        private void btnArchiveLog_Click(object sender, EventArgs e)
        {
            saveFileDialog.Title = Resources.LogLocationTitle;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                StartTask(new FileTaskInfo(FileTask.ArchiveLog, saveFileDialog.FileName));
            }
        }

        /// <summary>
        /// Click handler for button to Backup logger
        /// </summary>
        private void ButtonBackupLogger_Click(object sender, EventArgs e)
        {
            FileTask task = FileTask.BackupLogger;

            saveFileDialog.Title = Resources.LogLocationTitle;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                StartTask(new FileTaskInfo(task, saveFileDialog.FileName, (FirmwareVersion.Major >= 9)));
            }
        }

        /// <summary>
        /// Both flags are cleared before queueing so a previous cancel or close request cannot
        /// affect the new job. If queueing throws, the error is shown and the form stays idle.
        /// </summary>
        private void StartTask(FileTaskInfo info)
        {
            _cancel = false;
            _closeOnComplete = false;
            try
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(DoFileTask), info);
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                MessageBox.Show(Resources.StartTaskFailed + MError.GetFullMessage(ex));
                return;
            }
            // This runs on the UI thread, and the worker reports back through a blocking Invoke,
            // so OnTaskFinished cannot run before _processing is set here.
            _processing = true;
            UpdateControlStates();
            UpdateStatusText(Resources.GatheringInformation);
            Cursor = Cursors.AppStarting;
        }

        /// <summary>
        /// The worker is not stopped directly; the flag reaches the utility on its next progress
        /// event, and the button is disabled so the request is made once.
        /// </summary>
        private void btnCancelOperation_Click(object sender, EventArgs e)
        {
            _cancel = true;
            UpdateStatusText(Resources.Cancelling);
            btnCancelOperation.Enabled = false;
        }

        /// <summary>
        /// Runs on the UI thread after every job. On success a restore checks the device firmware
        /// over telnet before offering a reset; other jobs just report success. Cleanup below runs
        /// for success, cancel and failure alike.
        /// </summary>
        private void OnTaskFinished(Exception ex, FileTask task)
        {
            Cursor = Cursors.Default;
            if (ex == null)
            {
                if (task == FileTask.Restore)
                {
                    TelnetHelper telnetHelper = new TelnetHelper(250, 3);
                    bool connectWasSuccessfull = telnetHelper.Connect(_fileUtility.LRAddress);
                    uint major, minor, build;
                    string servicePack;
                    if (connectWasSuccessfull && telnetHelper.GetFwVersion(out major, out minor, out build, out servicePack))
                    {
                        // Builds a comparable version from the values read over telnet; the
                        // service pack string is not used.
                        var firmwareVersion = new FirmwareVersion(ScannerType.G3, major, minor, build, FirmwareReleaseType._Unset);

                        // For example 10.5.5 gets only the UnableToReset warning with no prompt,
                        // while 10.5.6 or 11.0.0 gets the reset prompt.
                        if (firmwareVersion < new FirmwareVersion(ScannerType.G3, 10, 5, 6, FirmwareReleaseType._Unset))
                        {
                            MessageBox.Show(Resources.UnableToReset, Resources.Finished, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            string diagMessage;
                            if (DialogResult.Yes == MessageBox.Show(Resources.OperationSuccess + Environment.NewLine + Environment.NewLine +
                                Resources.ResetRequiredBeforeContinue + Environment.NewLine + Environment.NewLine +
                                Resources.RunConfigChecker + Environment.NewLine + Environment.NewLine +
                                Resources.PromptReset, Resources.Finished,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                            {
                                // see if we can interface with the cabinet before attempting to issue reset command
                                if (!connectWasSuccessfull || !telnetHelper.StartLR(out diagMessage))
                                {
                                    MessageBox.Show(Resources.UnableToReset, Resources.Finished, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                        }
                    }
                    else if (DialogResult.Yes == MessageBox.Show(Resources.OperationSuccess + Environment.NewLine + Environment.NewLine +
                                Resources.ResetRequiredBeforeContinue + Environment.NewLine + Environment.NewLine +
                                Resources.RunConfigChecker + Environment.NewLine + Environment.NewLine + 
                                Resources.PromptReset, Resources.Finished, 
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        // see if we can interface with the cabinet before attempting to issue reset command
                        string diagMessage;
                        // This branch is reached when the connection or the version read failed,
                        // so a failed connection goes straight to the warning without calling
                        // StartLR.
                        if (!connectWasSuccessfull || !telnetHelper.StartLR(out diagMessage))
                        {
                            MessageBox.Show(Resources.UnableToReset, Resources.Finished, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }                        
                    }
                    UpdateStatusText(Resources.OperationSuccess);
                }
                else
                {
                    MessageBox.Show(Resources.OperationSuccess, Resources.Finished, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    UpdateStatusText(Resources.OperationSuccess);
                }
                // The address is saved only after a successful job and only when it changed; the
                // cast assumes the preferences object is a Preferences.
                if (LRPreferences != null && LRPreferences.LastBackupRestoreLRAddress != txtHostAddress.Text)
                {
                    LRPreferences.LastBackupRestoreLRAddress = txtHostAddress.Text;
                    ((Preferences)LRPreferences).SaveToReg();
                }
            }
            else if (ex is MUserCancelledException)
            {
                UpdateStatusText(Resources.UserCancelled);
            }
            else
            {
                MessageBox.Show(Resources.OperationFailedDetails + Environment.NewLine + MError.GetFullMessage(ex, "\r\n\r\n"), Resources.Finished, MessageBoxButtons.OK, MessageBoxIcon.Error);
                UpdateStatusText(Resources.OperationFailedDetails);
            }
            // The bar is reset after the states are updated, which disables it along with Cancel.
            _processing = false;
            UpdateControlStates();
            progressBar.Value = 0;           
            // Closing waits until here so the form stays open while the worker still needs Invoke.
            if (_closeOnComplete)
            {
                Close();
            }
        }

        /// <summary>
        /// Runs on a thread pool thread. Credentials are set up first, then the optional telnet
        /// session, then the device's embedded directory; any exception is caught and passed to
        /// OnTaskFinished, and Invoke blocks this thread until the UI has handled it.
        /// </summary>
        private void DoFileTask(object state)
        {
            Exception ex = null;
            FileTaskInfo i = (FileTaskInfo)state;
            try
            {
                if (!_fileUtility.SetupUsernamePassword())
                {
                    MError.Throw("UnableToOpenFtpSession", "address", _fileUtility.LRAddress);
                }

                bool connectWasSuccessful = false;
                // The helper is always created, but it connects only when the task asked for
                // telnet; otherwise connectWasSuccessful stays false and the slog2 steps are
                // skipped.
                var telnetHelper = new TelnetHelper(100, 1);
                if (i.UseTelnet)
                {
                    connectWasSuccessful = telnetHelper.Connect(_fileUtility.LRAddress.ToString());
                }

                string embeddedDirectory = null;
                // Restore does not need the embedded directory; every other job fails with
                // NoFirmwareInstalled when it cannot be found.
                if (i.Task != FileTask.Restore)
                {
                    embeddedDirectory = _fileUtility.GetEmbeddedDirectory();
                    if (embeddedDirectory == null)
                    {
                        MError.Throw("NoFirmwareInstalled");
                    }
                }
                switch (i.Task)
                {
                    // When telnet is up and a logger directory exists, an slog2 info file is
                    // written into it before packing and removed afterwards, so the backup carries
                    // it.
                    case FileTask.BackupFull:                        
                        if (connectWasSuccessful && _fileUtility.LRDirectoryExists(embeddedDirectory + "/logger"))
                        {
                            string strFilePathToCreateOnG3;
                            telnetHelper.WriteSlog2InfoToFile(embeddedDirectory + "/logger", out strFilePathToCreateOnG3);
                        }

                        // Network info is copied in before the tree is packed and deleted after,
                        // bracketing the backup.
                        _fileUtility.CopyG3NetworkInfo();
                        _fileUtility.BackupDirectory(embeddedDirectory, i.FileName, false);
                        _fileUtility.DeleteNetworkInfo();

                        if (connectWasSuccessful && _fileUtility.LRDirectoryExists(embeddedDirectory + "/logger"))
                        {
                            string strFilePathToCreateOnG3;
                            telnetHelper.RemoveSlog2InfoFile(embeddedDirectory + "/logger", out strFilePathToCreateOnG3);
                        }

                        break;
                    case FileTask.BackupSettings:
                        _fileUtility.CopyG3NetworkInfo();
                        _fileUtility.BackupDirectory(embeddedDirectory + "/bin/settings", i.FileName, false);
                        _fileUtility.DeleteNetworkInfo();
                        break;
                    case FileTask.Restore:
                        // The follow-up steps run in this order after the archive is unpacked,
                        // with network info deleted last.
                        _fileUtility.Restore(i.FileName, true);
                        _fileUtility.UpdateG3LoadFileSettings();
                        _fileUtility.ForceG3PressureScale();
                        _fileUtility.DeleteNetworkInfo();
                        break;
                    case FileTask.ArchiveLog:
                        // The only job that passes true as the third argument.
                        _fileUtility.BackupDirectory(embeddedDirectory + "/bin/log", i.FileName, true);
                        break;
                    case FileTask.BackupLogger:
                        if (connectWasSuccessful && _fileUtility.LRDirectoryExists(embeddedDirectory + "/logger"))
                        {
                            string strFilePathToCreateOnG3;
                            telnetHelper.WriteSlog2InfoToFile(embeddedDirectory + "/logger", out strFilePathToCreateOnG3);
                        }

                        _fileUtility.BackupDirectory(embeddedDirectory + "/logger", i.FileName, false);

                        if (connectWasSuccessful && _fileUtility.LRDirectoryExists(embeddedDirectory + "/logger"))
                        {
                            string strFilePathToCreateOnG3;
                            telnetHelper.RemoveSlog2InfoFile(embeddedDirectory + "/logger", out strFilePathToCreateOnG3);
                        }
                        break;
                    // Unlike BackupFull, network info is deleted first and never copied, and no
                    // slog2 file is written.
                    case FileTask.CreateDistributable:
                        _fileUtility.DeleteNetworkInfo();
                        _fileUtility.BackupDirectory(embeddedDirectory, i.FileName, false);
                        break;
                    case FileTask.CreateDistributableSettings:
                        _fileUtility.DeleteNetworkInfo();
                        _fileUtility.BackupDirectory(embeddedDirectory + "/bin/settings", i.FileName, false);
                        break;
                }
            }
            catch (Exception ex2)
            {
                MError.Dismiss("Task ended with error, error returned to user", ex2);
                ex = ex2;
            }

            Invoke(new TaskFinishedHandler(OnTaskFinished), ex, i.Task);
        }

        /// <summary>
        /// Truncates toward zero: 3 of 8 gives 37. Callers check that total is nonzero before
        /// calling.
        /// </summary>
        private int ProgressCalc(int completed, int total)
        {
            return (int)(((double)completed / (double)total) * 100);
        }

        /// <summary>
        /// May be raised on the worker thread; the blocking Invoke reruns it on the UI thread so
        /// the control updates and the e.Cancel write happen before the utility continues.
        /// </summary>
        private void OnBackupRestoreTransferProgress(object sender, LRCabProgressEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<LRCabProgressEventArgs>(OnBackupRestoreTransferProgress), sender, e);
            }
            else
            {
                // Overall percent uses cab bytes when the size is known, else the file count, else
                // shows complete.
                int percent = 0;
                if (e.CabSize > 0)
                {
                    percent = ProgressCalc(e.CabProgress, e.CabSize);
                }
                else if (e.TotalFileCount != 0)
                {
                    percent = ProgressCalc(e.CurrentFileNum, e.TotalFileCount);
                }
                else
                {
                    percent = 100;
                }
                
                progressBar.Value = percent;
                // Skipped while cancelling so the Cancelling message stays in the status bar.
                if (!_cancel)
                {

                    // A zero-length current file counts as 100 percent to avoid dividing by zero.
                    int currentFile = e.CurrentFileSize == 0 ? 100 : ProgressCalc(e.CurrentFileProgress, e.CurrentFileSize);
                    string status = string.Format(Resources.StatusBar, Path.GetFileName(e.CurrentFileName), currentFile);
                    UpdateStatusText(status);
                }
                // Written on every event, so a cancel reaches the utility at its next progress
                // report.
                e.Cancel = _cancel;
            }
        }

        /// <summary>
        /// While a job runs, this close is always stopped; answering Yes requests a cancel and a
        /// close once OnTaskFinished runs, answering No just keeps the form open.
        /// </summary>
        private void BackupRestoreForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_processing)
            {
                DialogResult dialogResult = MessageBox.Show(Resources.OperationInProcessWarning, Resources.ConfirmClose, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Yes)
                {
                    if (!_processing || dialogResult != DialogResult.Yes)
                    {
                        return;
                    }
                    btnCancelOperation_Click(this, EventArgs.Empty);
                    _closeOnComplete = true;
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called for each restored file: names in EmbeddedExecutableList are deleted through the
        /// utility, and a name containing release.doc is copied to local app data and opened.
        /// Errors are logged and never rethrown.
        /// </summary>
        private void OnRestoredFileAvailable(object sender, RestoredFileAvailableEventArgs e)
        {
            if (EmbeddedExecutableList.Contains(e.StoredName))
            {
                _fileUtility.DeleteFile(e.StoredName);
            }
            if (e.StoredName.Contains("release.doc"))
            {
                try
                {
                    var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    folder = Path.Combine(folder, @"AlbeNex\Laser Radar\Application");

                    try
                    {
                        Directory.CreateDirectory(folder);
                    }
                    catch (Exception ex)
                    {
                        // If the folder cannot be created the notes are not copied or shown.
                        MError.Dismiss(string.Format("Cannot create dir '{0}': ", folder), ex);
                        return;
                    }

                    string destFilePath = Path.Combine(folder, "LREmbeddedReleaseNotes.txt");

                    if (File.Exists(destFilePath))
                    {
                        // File.Copy without overwrite throws when the destination exists, so an
                        // older copy is removed first.
                        File.Delete(destFilePath);
                    }

                    File.Copy(e.TempRestoredFileName, destFilePath);

                    // Opens the .txt file with whatever program the shell associates with it.
                    Process.Start(destFilePath);
                }
                catch (Exception ex)
                {
                    MError.Dismiss("Could not show embedded release notes file.", ex);
                }
            }
        }
    }
}
