/*
 * Shows azimuth, elevation and focus-stage parameter objects from an injected worker in three
 * property grids, and runs apply, restore, commit and config download on background workers so the
 * UI stays responsive. Setting ControlParameterWorker creates the four BackgroundWorkers and binds
 * the grids; until then every public action does nothing. Each DoWork calls the worker off the UI
 * thread, and each RunWorkerCompleted shows any thrown exception's message in an error box. The
 * Commit button chains two steps: apply runs first, and its completion starts commit only if apply
 * raised no error.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI.Properties;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// The component that allows user to see and change the LR active parameter values.
    /// </summary>
    internal partial class ParameterControl : ClrCtrlBase
    {
        #region Private Members

        /// <summary>
        /// Null until ControlParameterWorker is set; every action method checks it, which also
        /// keeps them from touching the BackgroundWorker fields before those exist.
        /// </summary>
        private IControlParameterWorker _paramWorker;
        private BackgroundWorker _dlFileWorker;
        private BackgroundWorker _applyWorker;
        private BackgroundWorker _restoreWorker;
        private BackgroundWorker _commitWorker;
        /// <summary>
        /// Set by the Commit button and read and cleared by the apply completion handler, so the
        /// flag lasts for exactly one apply run.
        /// </summary>
        private bool _commitAfterApply;

        #endregion Private Members

        #region Constructors & Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterControl"/> class.
        /// </summary>
        public ParameterControl()
        {
            InitializeComponent();
        }

        #endregion Constructors & Destructor

        #region Private Methods (Event Handling)

        private void ParameterControl_Load(object sender, EventArgs e)
        {
            // Checked once, when Load fires; assigning a different worker afterwards does not
            // change whether the button is shown.
            buttonDownloadINI.Visible = _paramWorker is MeiControlParameterWorker;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            Apply();
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            Restore();
        }

        private void btnCommit_Click(object sender, EventArgs e)
        {
            // The busy check keeps a second click from queuing another commit while an apply is
            // still running; the commit itself starts from the apply completion handler.
            if (_paramWorker != null && !_applyWorker.IsBusy)
            {
                _commitAfterApply = true;
                Apply();
            }
        }

        private void buttonDownloadINI_Click(object sender, EventArgs e)
        {
            DownloadMvConfigIni();
        }

        #endregion Private Methods (Event Handling)

        #region Private Methods

        internal IControlParameterWorker ControlParameterWorker
        {
            set
            {
                // Each non-null assignment builds new BackgroundWorkers and rebinds the grids,
                // collapsing their categories as on a first load. Assigning null leaves the old
                // workers in place, but every action method then returns without doing anything.
                _paramWorker = value;
                if (_paramWorker != null)
                {
                    SetupControlParameterBackgroundWorkers();
                    LoadParameters(true);
                }
            }
        }

        /// <summary>
        /// Apply parameters in overlay
        /// </summary>
        public void Apply()
        {
            if (_paramWorker != null && !_applyWorker.IsBusy)
            {
                // RunWorkerAsync throws InvalidOperationException if this worker is still busy
                // from an earlier click, so a call made while it is busy is ignored.
                _applyWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Restore applied parameters to any committed value or firmware default.
        /// </summary>
        public void Restore()
        {
            if (_paramWorker != null)
            {
                _restoreWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Commit applied parameters to be persistent
        /// </summary>
        public void Commit()
        {
            if (_paramWorker != null)
            {
                _commitWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Get mv_config.ini file from the LR devices and save it into local file
        /// </summary>
        public void DownloadMvConfigIni()
        {
            if (_paramWorker != null)
            {
                _dlFileWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Binds each grid to the worker's current parameter object and redraws it, so changes made
        /// by the worker show up; collapseAll is true for a fresh binding and false after a
        /// restore, which keeps whatever the user had expanded.
        /// </summary>
        private void LoadParameters(bool collapseAll)
        {
            propertyGridAzParameters.SelectedObject = _paramWorker.AzParam;
            propertyGridElParameters.SelectedObject = _paramWorker.ElParam;
            propertyGridFsParameters.SelectedObject = _paramWorker.FsParam;
            propertyGridAzParameters.Refresh();
            propertyGridElParameters.Refresh();
            propertyGridFsParameters.Refresh();
            if (collapseAll)
            {
                propertyGridAzParameters.CollapseAllGridItems();
                propertyGridElParameters.CollapseAllGridItems();
                propertyGridFsParameters.CollapseAllGridItems();
            }
        }

        /// <summary>
        /// Must run before any RunWorkerAsync call, because the action methods use these fields
        /// directly once a worker is set.
        /// </summary>
        private void SetupControlParameterBackgroundWorkers()
        {
            _dlFileWorker = new BackgroundWorker();
            _dlFileWorker.DoWork += _dlFileWorker_DoWork;
            _dlFileWorker.RunWorkerCompleted += _dlFileWorker_RunWorkerCompleted;
            _applyWorker = new BackgroundWorker();
            _applyWorker.DoWork += _applyWorker_DoWork;
            _applyWorker.RunWorkerCompleted += _applyWorker_RunWorkerCompleted;
            _restoreWorker = new BackgroundWorker();
            _restoreWorker.DoWork += _restoreWorker_DoWork;
            _restoreWorker.RunWorkerCompleted += _restoreWorker_RunWorkerCompleted;
            _commitWorker = new BackgroundWorker();
            _commitWorker.DoWork += _commitWorker_DoWork;
            _commitWorker.RunWorkerCompleted += _commitWorker_RunWorkerCompleted;
        }

        private void _dlFileWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // When the worker lacks this interface, e.Result stays null and the completion handler
            // shows nothing.
            if (_paramWorker is IControlParameterWorkerMei controlParameterWorkerMei)
            {
                e.Result = controlParameterWorkerMei.GetMeiCfgFile();
            }
        }

        private void _dlFileWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A null or empty result, for example from a worker without the config interface,
            // skips the confirmation; otherwise the returned string fills the resource format for
            // the message.
            if (!string.IsNullOrEmpty(e.Result as string))
            {
                MessageBox.Show(this, string.Format(Resources.CfgFileDownload, e.Result as string), Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void _applyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _paramWorker.ApplyParameters();
        }

        private void _applyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The flag is cleared before the error check, so a failed apply also drops the pending
            // commit and a later plain Apply will not commit.
            bool commit = _commitAfterApply;
            _commitAfterApply = false;
            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (commit)
            {
                Commit();
            }
        }

        private void _restoreWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread and the grids must be updated on the UI thread,
            // so LoadParameters is marshalled through Invoke with collapseAll false.
            _paramWorker.RestoreCommittedParameters();
            //update the screen after the return
            Invoke(new LoadParametersDelegate(LoadParameters), false);            
        }

        private void _restoreWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void _commitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _paramWorker.CommitParameters();
        }

        private void _commitWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion Private Methods

        #region Private Types

        /// <summary>
        /// Matches the LoadParameters signature so it can be passed to Control.Invoke.
        /// </summary>
        private delegate void LoadParametersDelegate(bool collapseAll);

        #endregion Private Types
    }
}
