/*
 * Lets the user enter a device address, connect, choose QNX 6.6 or 7.0 and run the install, with
 * the helper's progress shown in a log list and a progress bar. Connect and install each run
 * QnxOsInstallerHelper on a BackgroundWorker. The helper's events are subscribed only while that
 * work runs, and the handlers marshal them back to the UI thread. _lastValid records the address
 * of the last usable connect, and Install stays disabled unless the address still equals it. When
 * the toolkit already has a live connection, the form takes its address, locks the field and
 * connects at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.QnxOsInstallerTKPlugIn.Properties;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.QnxOsInstallerTKPlugIn
{
    public class QnxOsInstallerForm : Form
    {
        private static readonly ILog _log = LogManager.GetLogger();

        /// <summary>
        /// Copy of the last address whose connect produced install information; null means there is
        /// no usable connection, and NacIPAddress_OnChange compares edits against it.
        /// </summary>
        private IPAddress _lastValid;
        private QnxOsInstallerContext _context;
        /// <summary>
        /// True when the toolkit supplied a connected endpoint; the address field and Connect then
        /// stay locked after connecting.
        /// </summary>
        private bool _validContext;
        private QnxOsInstallerHelper _qnxOsInstallerHelper;

        private IContainer components;
        private Label labelIPAddress;
        private NetworkAddressCtrl nacIPAddress;
        private Button buttonConnect;
        private Button buttonInstall;
        private ListView listViewLog;
        private ColumnHeader columnHeader1;
        private ProgressBar progressBar;
        private Label labelProgBar;
        private GroupBox groupBoxQnxVersion;
        private RadioButton radioButtonQnx70;
        private RadioButton radioButtonQnx66;

        internal QnxOsInstallerForm(QnxOsInstallerContext context = null)
        {
            _context = context;
            _qnxOsInstallerHelper = new QnxOsInstallerHelper();
            // The helper deletes and recreates the local working folder here, so files left from
            // an earlier run are gone before any download.
            _qnxOsInstallerHelper.SetupAppDataDirectory();
            InitializeComponent();
            buttonConnect.Enabled = false;
            buttonInstall.Enabled = false;
            groupBoxQnxVersion.Enabled = false;
            progressBar.Hide();
            labelProgBar.Hide();
            if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                @"AlbeNex\QnxInstaller\")))
            {
                Directory.CreateDirectory(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    @"AlbeNex\QnxInstaller\"));
            }

            // Each link from context to endpoint is checked in turn, so a missing controller,
            // session, connection or endpoint gives false instead of throwing.
            _validContext = _context != default(QnxOsInstallerContext) && _context.Controller != default(IClrController) &&
                            _context.Controller.Session != default(ISession) && _context.Controller.Session.Connection != default(IConnection) &&
                            _context.Controller.Session.Connection.ConnectedEndPoint != default(EndPoint);

            if (_validContext)
            {
                nacIPAddress.Address = _context.Controller.Session.Connection.ConnectedEndPoint.Address.ToString();
                nacIPAddress.Enabled = false;
                buttonConnect.Enabled = false;
                // Connects at once with the toolkit's address; the handler reads neither the
                // sender nor the null event args.
                ButtonConnect_Click(this, null);
            }
        }

        #region Events

        /// <summary>
        /// Connect is enabled whenever the address parses. Install and the version choice are
        /// enabled only when the address equals _lastValid, so changing the address after a connect
        /// requires a new connect.
        /// </summary>
        private void NacIPAddress_OnChange(object sender, EventArgs e)
        {
            buttonConnect.Enabled = nacIPAddress.IsAddressValid;

            if (_lastValid != default(IPAddress) && nacIPAddress.IsAddressValid && nacIPAddress.IPAddress.Equals(_lastValid))
            {
                buttonInstall.Enabled = true;
                groupBoxQnxVersion.Enabled = true;
            }
            else
            {
                buttonInstall.Enabled = false;
                groupBoxQnxVersion.Enabled = false;
            }
        }

        private void RadioButtonQnx_CheckedChanged(object sender, EventArgs e)
        {
            // This only enables Install and never disables it.
            if (radioButtonQnx66.Checked || radioButtonQnx70.Checked)
            {
                buttonInstall.Enabled = true;
            }
        }

        private void ButtonConnect_Click(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            // Runs on a worker thread, where the helper raises its events; the handlers Invoke
            // back to the UI thread before touching controls.
            worker.DoWork += (s, args) =>
            {
                _qnxOsInstallerHelper.OnUpdateProgress += OnUpdateProgress;
                _qnxOsInstallerHelper.OnTransferProgress += OnTransferProgress;
                // Connect returns false on any failed step; the bool becomes Result and is unboxed
                // in RunWorkerCompleted.
                args.Result = _qnxOsInstallerHelper.Connect(nacIPAddress.IPAddress);
                _qnxOsInstallerHelper.OnUpdateProgress -= OnUpdateProgress;
                _qnxOsInstallerHelper.OnTransferProgress -= OnTransferProgress;
            };

            worker.RunWorkerCompleted += (s, eventArgs) =>
            {
                if ((bool)eventArgs.Result)
                {
                    // A new IPAddress is built from the bytes, so the stored value is separate
                    // from the control's instance.
                    _lastValid = new IPAddress(nacIPAddress.IPAddress.GetAddressBytes());

                    // Without both an identified OS and an install type the connect is treated as
                    // unusable, and _lastValid is cleared again.
                    if (_qnxOsInstallerHelper.OsTypeCurrent != OsType.Unknown && _qnxOsInstallerHelper.InstallType != InstallType.None)
                    {
                        groupBoxQnxVersion.Enabled = true;
                    }
                    else
                    {
                        AddLogMessage("Unable to determine installation information.");
                        _lastValid = null;
                    }

                    // For an install already in progress, the radio for the current OS is checked.
                    // Its CheckedChanged enables Install, and the group is then locked so the
                    // version cannot change.
                    if (_qnxOsInstallerHelper.InstallType == InstallType.Continue)
                    {
                        buttonInstall.Text = @"Continue";
                        AddLogMessage("Detected installation in progress.");

                        if (_qnxOsInstallerHelper.OsTypeCurrent == OsType.Qnx66)
                        {
                            radioButtonQnx66.Checked = true;
                        }
                        if (_qnxOsInstallerHelper.OsTypeCurrent == OsType.Qnx70)
                        {
                            radioButtonQnx70.Checked = true;
                        }
                        groupBoxQnxVersion.Enabled = false;
                    }
                    else
                    {
                        buttonInstall.Text = @"Install";
                        AddLogMessage("Select installation to install.");
                        // With both radios cleared, Install stays disabled, as SetFormBusy left
                        // it, until the user picks a version.
                        radioButtonQnx66.Checked = radioButtonQnx70.Checked = false;
                        groupBoxQnxVersion.Enabled = _qnxOsInstallerHelper.OsTypeCurrent != OsType.Unknown && _qnxOsInstallerHelper.InstallType != InstallType.None;
                    }
                }

                // With a toolkit-supplied connection, the address and Connect stay locked after
                // connecting.
                if (!_validContext)
                {
                    buttonConnect.Enabled = true;
                    nacIPAddress.Enabled = true;
                }

                // Application.UseWaitCursor is application-wide, so it is reset here whatever the
                // outcome.
                Application.UseWaitCursor = false;
            };

            AddLogMessage(string.Format("Connecting via FTP and Telnet to {0}", nacIPAddress.IPAddress));
            SetFormBusy();
            Application.UseWaitCursor = true;
            worker.RunWorkerAsync();
        }

        private void OnUpdateProgress(object sender, UpdateProgressArgs e)
        {
            // Helper events arrive on the worker thread; Invoke re-runs this handler on the UI
            // thread and blocks the worker until it finishes.
            if (InvokeRequired)
            {
                Invoke(new EventHandler<UpdateProgressArgs>(OnUpdateProgress), sender, e);
                return;
            }

            // A plain status message ends any transfer display, so the bar and its label are
            // hidden.
            progressBar.Hide();
            labelProgBar.Hide();

            AddLogMessage(e.Message ?? "");
        }

        private void OnTransferProgress(object sender, TransferProgressArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<TransferProgressArgs>(OnTransferProgress), sender, e);
                return;
            }

            // ProgressBar.Value throws outside 0-100; both senders in the helper keep their values
            // in that range.
            progressBar.Value = e.Progress;
            labelProgBar.Text = e.Message;
            progressBar.Show();
            labelProgBar.Show();
        }

        private void OnNotifyUser(object sender, UpdateProgressArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<UpdateProgressArgs>(OnNotifyUser), sender, e);
                return;
            }

            // Raised while the helper waits for the device after a restart. Because Invoke is
            // synchronous and the box is modal, the worker pauses until the user closes it.
            MessageBox.Show(e.Message, @"Manual Reset Required", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the message to the log and appends it to the list, scrolling to the new row. It
        /// touches controls, so it must run on the UI thread.
        /// </summary>
        private void AddLogMessage(string message)
        {
            _log.Info(message);
            var lvi = new ListViewItem
            {
                Text = message,
            };
            listViewLog.Items.Add(lvi);
            listViewLog.EnsureVisible(lvi.Index);
        }

        /// <summary>
        /// Disables every input; the connect completion, FinishInstall or the cancelled repair
        /// prompt turn the needed ones back on.
        /// </summary>
        private void SetFormBusy()
        {
            Application.UseWaitCursor = true;
            buttonConnect.Enabled = false;
            buttonInstall.Enabled = false;
            groupBoxQnxVersion.Enabled = false;
            nacIPAddress.Enabled = false;
        }

        private void ButtonInstall_Click(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();

            worker.DoWork += (s, args) =>
            {
                _qnxOsInstallerHelper.OnUpdateProgress += OnUpdateProgress;
                _qnxOsInstallerHelper.OnTransferProgress += OnTransferProgress;
                _qnxOsInstallerHelper.OnNotifyUser += OnNotifyUser;
                // The backup folder comes from the session's host name; null is passed when the
                // form has no context, controller or session.
                args.Result = _qnxOsInstallerHelper.Install(nacIPAddress.IPAddress,
                    LRLogFiles.BackupLogFolder(_context?.Controller?.Session?.HostName));
                _qnxOsInstallerHelper.OnUpdateProgress -= OnUpdateProgress;
                _qnxOsInstallerHelper.OnTransferProgress -= OnTransferProgress;
                _qnxOsInstallerHelper.OnNotifyUser -= OnNotifyUser;
            };

            worker.RunWorkerCompleted += FinishInstall;

            // A fast install onto the OS version already running is treated as a repair. Cancel
            // restores the controls and stops, while OK turns it into a full install.
            if (_qnxOsInstallerHelper.InstallType == InstallType.Fast &&
                ((_qnxOsInstallerHelper.OsTypeCurrent == OsType.Qnx66 && radioButtonQnx66.Checked) ||
                 (_qnxOsInstallerHelper.OsTypeCurrent == OsType.Qnx70 && radioButtonQnx70.Checked)))
            {
                if (MessageBox.Show(
                        @"The installation type matches the installation on the system." + Environment.NewLine +
                        @"If you would like to repair, select OK, otherwise select Cancel to cancel the installation.",
                        @"Repair Installation or Cancel", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    Application.UseWaitCursor = false;
                    nacIPAddress.Enabled = true;
                    buttonConnect.Enabled = true;
                    buttonInstall.Enabled = true;
                    groupBoxQnxVersion.Enabled = true;
                    return;
                }

                _qnxOsInstallerHelper.InstallType = InstallType.Full;
            }

            // The helper ignores the target OS when it holds no install information.
            if (radioButtonQnx66.Checked)
            {
                _qnxOsInstallerHelper.OsTypeInstall = OsType.Qnx66;
            }

            if (radioButtonQnx70.Checked)
            {
                _qnxOsInstallerHelper.OsTypeInstall = OsType.Qnx70;
            }

            SetFormBusy();
            AddLogMessage("Starting the installation process of " +
                          EnumHelper.GetDescription(_qnxOsInstallerHelper.OsTypeInstall));
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread after Install. Result is read only when Error is null, because
        /// reading Result after an exception throws.
        /// </summary>
        private void FinishInstall(object s, RunWorkerCompletedEventArgs eventArgs)
        {
            progressBar.Hide();
            labelProgBar.Hide();

            if (eventArgs.Error == null && (bool) eventArgs.Result)
            {
                // After a successful install, the toolkit's own connection to the device is
                // force-disconnected if it is connected and implements IConnectionInternal.
                if (_context?.Controller?.Session?.Connection?.Connected == true)
                {
                    IConnectionInternal conn = _context.Controller.Session.Connection as IConnectionInternal;
                    if (conn != null)
                    {
                        conn.ForceDisconnect();
                    }
                }

                AddLogMessage("Install Complete.");
                AddLogMessage("It is recommended to run the Configuration Checker utility from within Toolkit to ensure that the current settings are up to date.");
            }
            else
            {
                AddLogMessage("Unable to complete the install process.");
                AddLogMessage("Check the log messages for further information.");
            }

            // Whatever the outcome, the address is cleared and _lastValid reset, so another
            // install needs a new connect.
            Application.UseWaitCursor = false;
            nacIPAddress.Address = string.Empty;
            nacIPAddress.Enabled = true;
            buttonInstall.Enabled = false;
            groupBoxQnxVersion.Enabled = false;
            radioButtonQnx66.Checked = radioButtonQnx70.Checked = false;
            _lastValid = null;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: builds the controls and wires the handlers for the address, Connect,
        /// Install and version radios.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QnxOsInstallerForm));
            labelIPAddress = new Label();
            buttonConnect = new Button();
            buttonInstall = new Button();
            listViewLog = new ListView();
            columnHeader1 = new ColumnHeader();
            progressBar = new ProgressBar();
            labelProgBar = new Label();
            nacIPAddress = new NetworkAddressCtrl();
            groupBoxQnxVersion = new GroupBox();
            radioButtonQnx70 = new RadioButton();
            radioButtonQnx66 = new RadioButton();
            groupBoxQnxVersion.SuspendLayout();
            SuspendLayout();
            //
            // labelIPAddress
            //
            labelIPAddress.AutoSize = true;
            labelIPAddress.Location = new Point(11, 17);
            labelIPAddress.Margin = new Padding(2, 0, 2, 0);
            labelIPAddress.Name = "labelIPAddress";
            labelIPAddress.Size = new Size(61, 13);
            labelIPAddress.TabIndex = 6;
            labelIPAddress.Text = "IP Address:";
            //
            // buttonConnect
            //
            buttonConnect.Location = new Point(326, 12);
            buttonConnect.Name = "buttonConnect";
            buttonConnect.Size = new Size(75, 23);
            buttonConnect.TabIndex = 8;
            buttonConnect.Text = "Connect";
            buttonConnect.UseVisualStyleBackColor = true;
            buttonConnect.Click += ButtonConnect_Click;
            //
            // buttonInstall
            //
            buttonInstall.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonInstall.Location = new Point(326, 103);
            buttonInstall.Name = "buttonInstall";
            buttonInstall.Size = new Size(75, 23);
            buttonInstall.TabIndex = 10;
            buttonInstall.Text = "Install";
            buttonInstall.UseVisualStyleBackColor = true;
            buttonInstall.Click += ButtonInstall_Click;
            //
            // listViewLog
            //
            listViewLog.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
            listViewLog.Dock = DockStyle.Bottom;
            listViewLog.FullRowSelect = true;
            listViewLog.Location = new Point(0, 187);
            listViewLog.Name = "listViewLog";
            listViewLog.Size = new Size(414, 254);
            listViewLog.TabIndex = 12;
            listViewLog.UseCompatibleStateImageBehavior = false;
            listViewLog.View = View.Details;
            //
            // columnHeader1
            //
            columnHeader1.Text = "Event";
            columnHeader1.Width = 410;
            //
            // progressBar
            //
            progressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            progressBar.Location = new Point(12, 141);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(388, 23);
            progressBar.TabIndex = 13;
            //
            // labelProgBar
            //
            labelProgBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelProgBar.AutoSize = true;
            labelProgBar.Location = new Point(13, 171);
            labelProgBar.Name = "labelProgBar";
            labelProgBar.Size = new Size(49, 13);
            labelProgBar.TabIndex = 14;
            labelProgBar.Text = "message";
            //
            // nacIPAddress
            //
            nacIPAddress.Address = "";
            nacIPAddress.AddressType = default(AddressType);
            nacIPAddress.Location = new Point(76, 15);
            nacIPAddress.Margin = new Padding(2, 2, 2, 2);
            nacIPAddress.Name = "nacIPAddress";
            nacIPAddress.Size = new Size(136, 15);
            nacIPAddress.TabIndex = 7;
            nacIPAddress.OnChange += NacIPAddress_OnChange;
            //
            // groupBoxQnxVersion
            //
            groupBoxQnxVersion.Controls.Add(radioButtonQnx70);
            groupBoxQnxVersion.Controls.Add(radioButtonQnx66);
            groupBoxQnxVersion.Location = new Point(12, 49);
            groupBoxQnxVersion.Name = "groupBoxQnxVersion";
            groupBoxQnxVersion.Size = new Size(112, 77);
            groupBoxQnxVersion.TabIndex = 15;
            groupBoxQnxVersion.TabStop = false;
            groupBoxQnxVersion.Text = "QNX Version";
            //
            // radioButtonQnx70
            //
            radioButtonQnx70.AutoSize = true;
            radioButtonQnx70.Location = new Point(15, 51);
            radioButtonQnx70.Name = "radioButtonQnx70";
            radioButtonQnx70.Size = new Size(40, 17);
            radioButtonQnx70.TabIndex = 1;
            radioButtonQnx70.TabStop = true;
            radioButtonQnx70.Text = "7.0";
            radioButtonQnx70.UseVisualStyleBackColor = true;
            radioButtonQnx70.CheckedChanged += RadioButtonQnx_CheckedChanged;
            //
            // radioButtonQnx66
            //
            radioButtonQnx66.AutoSize = true;
            radioButtonQnx66.Location = new Point(16, 28);
            radioButtonQnx66.Name = "radioButtonQnx66";
            radioButtonQnx66.Size = new Size(40, 17);
            radioButtonQnx66.TabIndex = 0;
            radioButtonQnx66.TabStop = true;
            radioButtonQnx66.Text = "6.6";
            radioButtonQnx66.UseVisualStyleBackColor = true;
            radioButtonQnx66.CheckedChanged += RadioButtonQnx_CheckedChanged;
            //
            // QnxOsInstallerForm
            //
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(414, 441);
            Controls.Add(groupBoxQnxVersion);
            Controls.Add(labelProgBar);
            Controls.Add(progressBar);
            Controls.Add(listViewLog);
            Controls.Add(buttonInstall);
            Controls.Add(buttonConnect);
            Controls.Add(labelIPAddress);
            Controls.Add(nacIPAddress);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(430, 480);
            Name = "QnxOsInstallerForm";
            Text = "QNX OS Installer";
            groupBoxQnxVersion.ResumeLayout(false);
            groupBoxQnxVersion.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
