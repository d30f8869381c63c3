using System;
using System.IO;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI6.Properties;

namespace AlbeNex.LR.UI6
{
    internal partial class EnvironmentForm : UI.CLRFormBase
    {
        public override System.Resources.ResourceManager GetResources()
        { // This is required to get our resources, not the resources from the clr interface assembly.
            return new System.Resources.ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
        }
        #region Constructor

        public EnvironmentForm()
        {
            InitializeComponent();
        }

        #endregion

        #region UI Event Handlers
        /// <summary>
        /// Any exception from the backup is passed to MError.Dismiss and its message is shown in a
        /// warning box.
        /// </summary>
        private void btnBackupEnvLog_Click(object sender, EventArgs e)
        {
            try
            {
                ((ISessionMV300Internal)Session).BackupEnvironmentLogFiles();
                MessageBox.Show(Resources.EnvLogBackupSuccessful, Resources.Environment, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                MessageBox.Show(String.Format(Resources.EnvLogBackupFailure, ex.Message), Resources.Environment, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion // UI Event Handlers

        private void InitializeFormData()
        {
            string strNodeName = "";

            // The title uses the host name only while connected. Otherwise the word "Environment"
            // appears twice.
            if (_controller.Session.Connection.Connected)
            {
                strNodeName = Session.Host.HostName;
            }
            else
            {
                strNodeName = Resources.Environment;
            }

            this.Text = Resources.Environment + "- " + strNodeName;
            // Shows the folder of the log file, which is the path Open Log Folder starts.
            txtEnvLog.Text = Path.GetDirectoryName(Session.Prefs.EnvironmentLog);
            // numLogDelay accepts 1 to 1800 seconds. Assigning a stored value outside that range
            // throws.
            numLogDelay.Value = Session.Prefs.EnvironmentLogDelay;
        }

        private void EnvironmentForm_Shown(object sender, EventArgs e)
        {
            InitializeFormData();
            lblTimeStamp.Text = _controller.Session.TimeMostRecentEnvironment.ToString();
            // Subscribed here and removed in FormClosing, so updates stop reaching the form once
            // it closes.
            _controller.OnEnvironment += OnEnvironment;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            //The timer has to be on another thread,  causing our log file manager data structire to not be thread safe
            //On disposal of the log file,  that data gets pretty messed up unless the OnEnvironment handlers have all finished 
            //which may not happen if the timer calls it many times before flow control returns to the calling thread
            //As part of VRN-3456, i decided to  fix that here
            ((ISessionInternal)Session).StopEnvLogTimer();

            int nLogDelay = (int)numLogDelay.Value;
            Session.Prefs.EnvironmentLogDelay = nLogDelay;
            ((Core6.Preferences)Session.Prefs).SaveToReg();
            ((ISessionInternal)Session).InitializeEnvironmentLog();

            //And re-validate it
            ((ISessionInternal)Session).StartEnvLogTimer();
        }
        private void EnvironmentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _controller.OnEnvironment -= OnEnvironment;
        }
        private void OnEnvironment(object sender, ClrEventArgsTxn<ITxnClrEnvironment> e)
        {
            // Updates can arrive off the UI thread. BeginInvoke reposts the same handler on the UI
            // thread without blocking the sender.
            if (this.InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>>(OnEnvironment), new object[] { sender, e });
                return;
            }
            // Shows the local time the update was received, not a time carried by the event.
            lblTimeStamp.Text = "Last Updated: " + System.DateTime.Now.ToString();
        }

        private void btnOpenLogFolder_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(txtEnvLog.Text);
        }
    } // End of class 
} // End of namespace
