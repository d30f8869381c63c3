/*
 * Shows a modal dialog for choosing a controller host, either from a list fed by a broadcast
 * listener or as a typed IP address and port, and hands the result back through SelectedHost and
 * ByIPAddress. The constructor starts the listener, builds the controls, gives the listener to the
 * list control, then restores the last radio choice, address and port from the current user's
 * registry key. Selection events, radio changes and text edits all drive btnConnect.Enabled, and
 * _validSelectedHost carries the list verdict across radio switches. On click, the button's text
 * picks the mode. Select mode only validates and sets DialogResult. Connect mode also refuses
 * hosts in use, shows messages and writes the registry.
 */
#region

using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6.Properties;

#endregion

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Modal dialog for choosing a controller host, either from hosts found by the broadcast
    /// listener or by a typed IP address and port. It runs in one of two modes, chosen by the
    /// connect button's text. When the text equals Resources.HostSelect, it only records the host.
    /// Otherwise it checks availability and saves the choice to the registry.
    /// </summary>
    internal class SelectHostForm : Form
    {
        /// <summary>
        /// Owned by the form: started in the constructor, shared with hostsCtrl, and stopped in
        /// SelectHostForm_FormClosing.
        /// </summary>
        private HostBroadcastListener _listener;
        private IContainer components;
        /// <summary>
        /// Stays null until a click accepts a host; the select-mode IP path resets it to null
        /// first, so a failed check leaves no stale host.
        /// </summary>
        private ClrHost _selectedHost;
        private bool _byIPAddress;

        /// <summary>
        ///     Constructs and Initializes the select host form.
        /// </summary>
        public SelectHostForm()
        {
            // The listener runs for the form's lifetime and is stopped in
            // SelectHostForm_FormClosing.
            _listener = new HostBroadcastListener();
            _listener.Start();
            InitializeComponent();
            // Must follow InitializeComponent, which creates hostsCtrl and sets its Listener to
            // null.
            hostsCtrl.Listener = _listener;
            hostsCtrl.OnSelectedHostChanged += OnSelectedHostChanged;
            // Runs after InitializeComponent because it writes into the controls it creates.
            LoadFromReg();
            // Syncs control enable states once with the radio choice restored from the registry.
            // The handler ignores its arguments, so null is accepted.
            radioCheckChanged(null, EventArgs.Empty);
            // Subscribed only after the registry restore. If setting Address raises OnChange, the
            // restore does not reach this handler, and the explicit radioCheckChanged call above
            // sets the starting button state instead.
            nacIPAddress.OnChange += nacIPAddress_OnChange;
        }

        /// <summary>
        /// Port text only has to parse as an int to enable the button. For example, "0" and "70000"
        /// both enable it, and the 1 to 65534 range is checked only in select mode's click path.
        /// </summary>
        private void nacIPAddress_OnChange(object sender, EventArgs e)
        {
            if (radioBtnByHostIP.Checked)
            {
                int port;
                btnConnect.Enabled = nacIPAddress.IsAddressValid && int.TryParse(txtHostPort.Text, out port);
            }
        }

        /// <summary>
        /// Starts true so list mode enables the connect button before any host is picked.
        /// </summary>
        private bool _validSelectedHost = true;

        /// <summary>
        /// Sets the cached list verdict, which radioCheckChanged restores when the user switches
        /// back to list mode.
        /// </summary>
        private void OnSelectedHostChanged(object sender, SelectedHostChangedEventArgs e)
        {
            // In select mode the button stays enabled whatever the host status, so busy or invalid
            // hosts can still be picked.
            if (btnConnect.Text != Resources.HostSelect)
            {
                // Status is a flag set, and any one of these three flags refuses the host.
                if ((e.HostSel.Status & (ClrHost.HostStatus.InUse |
                     ClrHost.HostStatus.Selected |
                     ClrHost.HostStatus.Invalid)) > 0)
                {
                    btnConnect.Enabled = false;
                    _validSelectedHost = false;
                }
                else
                {
                    btnConnect.Enabled = true;
                    _validSelectedHost = true;
                }
            }
            // Copies the picked host into the manual fields, so switching to IP mode or saving to
            // the registry keeps it.
            nacIPAddress.Address = e.HostSel.IPAddr.ToString();
            txtHostPort.Text = e.HostSel.Port.ToString();
        }

        /// <summary>
        ///     Returns the selected host as a ClrHost object.
        /// </summary>
        public ClrHost SelectedHost
        {
            get { return _selectedHost; }
        }

        /// <summary>
        /// True when the last connect went through the typed IP address, false when it went through
        /// the list. It is only set in connect mode.
        /// </summary>
        public bool ByIPAddress
        {
            get { return _byIPAddress; }
        }

        /// <summary>
        /// Wired only to radioBtnByHostIP.CheckedChanged. The two radios are siblings, so checking
        /// either one changes this button's state and reaches the handler.
        /// </summary>
        private void radioCheckChanged(object sender, EventArgs e)
        {
            nacIPAddress.Enabled =
                txtHostPort.Enabled = radioBtnByHostIP.Checked;
            hostsCtrl.Enabled = radioBtnFromList.Checked;
            if (radioBtnFromList.Checked)
            {
                btnConnect.Enabled = _validSelectedHost;
            }
            if (radioBtnByHostIP.Checked)
            {
                int port;
                btnConnect.Enabled = nacIPAddress.IsAddressValid && int.TryParse(txtHostPort.Text, out port);
            }
        }

        /// <summary>
        /// Branches on the button text. In select mode it validates and sets DialogResult. In
        /// connect mode it shows messages, saves to the registry and closes on success.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            // Every path below must end in SetFormEnableState(true), or the form stays locked with
            // a wait cursor.
            SetFormEnableState(false);
            if (btnConnect.Text == Resources.HostSelect)
            {
                if (radioBtnFromList.Checked)
                {
                    _selectedHost = hostsCtrl.SelectedHost;
                }
                else
                {
                    bool valid = true;
                    _selectedHost = null;
                    // Built before validation and dropped if either the address or the port check
                    // fails.
                    var hostIP = new ClrHost();
                    // validate ip address
                    if (nacIPAddress.IsAddressValid)
                    {
                        hostIP.IPAddr = IPAddress.Parse(nacIPAddress.Address);
                    }
                    else
                    {
                        valid = false;
                    }
                    // validate the port
                    int port=0;
                    if (valid)
                    {
                        valid = int.TryParse(txtHostPort.Text, out port);
                        // A failed parse leaves port at 0, which this range check rejects. The
                        // accepted range is 1 to 65534.
                        valid = (port > 0 && port < 65535);
                        if (valid)
                        {
                            hostIP.Port = port;
                        }
                    }
                    if (valid)
                    {
                        _selectedHost = hostIP;
                    }
                }
                if (_selectedHost != null)
                {
                    // On a modal form, a result other than None closes the dialog, and None keeps
                    // it open. Select mode never writes the registry.
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.None;
                }
                SetFormEnableState(true);
                return;
            }

            #region Existing connection prompt
            // Connect mode from the list sets _byIPAddress to false before any check, even if the
            // check then refuses the host.
            if (radioBtnFromList.Checked)
            {
                _byIPAddress = false;
                if (hostsCtrl.SelectedHost != null)
                {
                    // The host's status is re-read here through HostsListViewCtrl.StatusOf at
                    // click time, not taken from the cached _validSelectedHost.
                    _selectedHost = hostsCtrl.SelectedHost;
                    // Only InUse is checked here, because Selected and Invalid hosts already had
                    // the button disabled.
                    if ((HostsListViewCtrl.StatusOf(_selectedHost) & ClrHost.HostStatus.InUse) == ClrHost.HostStatus.InUse)
                    {
                        MessageBox.Show(Resources.SelectedHostUnavailable, Resources.HostUnavailable,
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        DialogResult = DialogResult.None;
                        SetFormEnableState(true);
                        return;
                    }
                    // In list mode, SaveToReg stores the IP and port that OnSelectedHostChanged
                    // copied into the manual fields, so the picked host is what gets saved.
                    DialogResult = DialogResult.OK;
                    SaveToReg();
                    SetFormEnableState(true);
                    Close();
                }
                else
                {
                    // The form is re-enabled before the prompt, so it is not left locked while the
                    // message box is open. DialogResult is untouched, so the dialog stays open.
                    SetFormEnableState(true);
                    MessageBox.Show(this, Resources.PromptSelectCLR, Resources.SelectCLR, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                // Set before validation, so it reads true even when the typed address or port is
                // refused.
                _byIPAddress = true;
                try
                {
                    // The outer catch only restores the enable state and shows no message, for
                    // example if SaveToReg throws.
                    var hostSel = new ClrHost();
                    try
                    {
                        if (nacIPAddress.IsAddressValid)
                        {
                            hostSel.IPAddr = IPAddress.Parse(nacIPAddress.Address);
                        }
                        else
                        {
                            // Routes an invalid address into the catch below, so both failures
                            // show the same HostUnresolved message.
                            throw (new Exception());
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(this, Resources.HostUnresolved, Resources.SelectCLR, MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                        SetFormEnableState(true);
                        return;
                    }
                    try
                    {
                        // Text that is not a number or overflows int throws and shows InvalidPort.
                        hostSel.Port = int.Parse(txtHostPort.Text);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(this, Resources.InvalidPort, Resources.SelectCLR, MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                        SetFormEnableState(true);
                        return;
                    }
                    _selectedHost = hostSel;
                    DialogResult = DialogResult.OK;
                    SaveToReg();
                    SetFormEnableState(true);
                    Close();
                }
                catch (Exception)
                {
                    SetFormEnableState(true);
                }
            }
            #endregion
        }

        /// <summary>
        /// Runs on every close, including Cancel and successful connects.
        /// </summary>
        private void SelectHostForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _listener.Stop();
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. On a first run the key has none of the three
        /// values, so the designer defaults stay: list mode, an empty address and an empty port.
        /// Each value is cast to string, matching the strings SaveToReg writes.
        /// </summary>
        private void LoadFromReg()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR");
            if (key != null)
            {
                object valToLoad = key.GetValue("HostSelFromList");
                if (valToLoad != null)
                {
                    // Values are stored as the strings "true" and "false". Anything other than
                    // "true" selects IP mode.
                    radioBtnFromList.Checked = ((string) valToLoad == "true");
                    radioBtnByHostIP.Checked = ((string) valToLoad != "true");
                }
                valToLoad = key.GetValue("HostIP");

                if (valToLoad != null)
                {
                    nacIPAddress.Address = ((string) valToLoad);
                }
                valToLoad = key.GetValue("HostPort");
                if (valToLoad != null)
                {
                    txtHostPort.Text = (string) valToLoad;
                }
            }
        }

        /// <summary>
        /// Writes all three values whatever the mode, using the current control text as it is. Only
        /// connect mode calls it.
        /// </summary>
        private void SaveToReg()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR");
            if (key != null)
            {
                key.SetValue("HostSelFromList", (radioBtnFromList.Checked ? "true" : "false"));
                key.SetValue("HostIP", nacIPAddress.Address);
                key.SetValue("HostPort", txtHostPort.Text);
            }
        }

        /// <summary>
        /// Wired to hostsCtrl.DoubleClick, so a double-click on the list acts as a click on the
        /// connect button in either mode.
        /// </summary>
        private void hostsCtrl_DoubleClick(object sender, EventArgs e)
        {
            // Keeps a double-click from connecting to a host the button state has refused.
            if (btnConnect.Enabled)
            {
                btnConnect_Click(sender, e);
            }
        }

        /// <summary>
        /// Toggles only the direct children in Controls, including btnCancel, so Cancel is also
        /// unavailable while a click is being handled.
        /// </summary>
        private void SetFormEnableState(bool enabled)
        {
            Cursor = enabled ? Cursors.Default : Cursors.WaitCursor;

            // lock out the controls
            foreach (Control ctrl in Controls)
            {
                ctrl.Enabled = enabled;
            }
        }

        /// <summary>
        /// Uses the same check as nacIPAddress_OnChange, so editing either field updates the button
        /// in IP mode.
        /// </summary>
        private void txtHostPort_TextChanged(object sender, EventArgs e)
        {
            if (radioBtnByHostIP.Checked)
            {
                int port;
                btnConnect.Enabled = nacIPAddress.IsAddressValid && int.TryParse(txtHostPort.Text, out port);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with list mode checked by default. btnCancel's DialogResult of Cancel
        /// closes the dialog without touching the registry or SelectedHost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectHostForm));
            this.radioBtnFromList = new System.Windows.Forms.RadioButton();
            this.radioBtnByHostIP = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.txtHostPort = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.hostsCtrl = new AlbeNex.LR.UI6.HostsListViewCtrl();
            this.nacIPAddress = new AlbeNex.LR.UI.NetworkAddressCtrl();
            this.SuspendLayout();
            // 
            // radioBtnFromList
            // 
            this.radioBtnFromList.AutoSize = true;
            this.radioBtnFromList.Checked = true;
            this.radioBtnFromList.Location = new System.Drawing.Point(13, 43);
            this.radioBtnFromList.Name = "radioBtnFromList";
            this.radioBtnFromList.Size = new System.Drawing.Size(103, 17);
            this.radioBtnFromList.TabIndex = 0;
            this.radioBtnFromList.TabStop = true;
            this.radioBtnFromList.Text = "Select From List:";
            this.radioBtnFromList.UseVisualStyleBackColor = true;
            // 
            // radioBtnByHostIP
            // 
            this.radioBtnByHostIP.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.radioBtnByHostIP.AutoSize = true;
            this.radioBtnByHostIP.Location = new System.Drawing.Point(13, 246);
            this.radioBtnByHostIP.Name = "radioBtnByHostIP";
            this.radioBtnByHostIP.Size = new System.Drawing.Size(173, 17);
            this.radioBtnByHostIP.TabIndex = 1;
            this.radioBtnByHostIP.Text = "Connect to Host by IP Address:";
            this.radioBtnByHostIP.UseVisualStyleBackColor = true;
            this.radioBtnByHostIP.CheckedChanged += new System.EventHandler(this.radioCheckChanged);
            // 
            // label1
            // 
            this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(162, 272);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Port:";
            // 
            // txtHostPort
            // 
            this.txtHostPort.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.txtHostPort.Location = new System.Drawing.Point(199, 268);
            this.txtHostPort.Name = "txtHostPort";
            this.txtHostPort.Size = new System.Drawing.Size(50, 20);
            this.txtHostPort.TabIndex = 4;
            this.txtHostPort.TextChanged += new System.EventHandler(this.txtHostPort_TextChanged);
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = AnchorStyles.Bottom;
            this.btnConnect.Location = new System.Drawing.Point(147, 316);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(80, 22);
            this.btnConnect.TabIndex = 6;
            this.btnConnect.Text = "Connect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(256, 316);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 22);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(257, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Select or enter the CLR you would like to connect to:";
            // 
            // hostsCtrl
            // 
            this.hostsCtrl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.hostsCtrl.Listener = null;
            this.hostsCtrl.Location = new System.Drawing.Point(30, 66);
            this.hostsCtrl.Margin = new System.Windows.Forms.Padding(4);
            this.hostsCtrl.MinimumSize = new System.Drawing.Size(374, 98);
            this.hostsCtrl.Name = "hostsCtrl";
            this.hostsCtrl.Size = new System.Drawing.Size(440, 168);
            this.hostsCtrl.TabIndex = 5;
            this.hostsCtrl.DoubleClick += new System.EventHandler(this.hostsCtrl_DoubleClick);
            // 
            // nacIPAddress
            // 
            this.nacIPAddress.Address = "";
            this.nacIPAddress.AddressType = AlbeNex.LR.UI.AddressType.IP_Address;
            this.nacIPAddress.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.nacIPAddress.Location = new System.Drawing.Point(199, 247);
            this.nacIPAddress.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.nacIPAddress.Name = "nacIPAddress";
            this.nacIPAddress.Size = new System.Drawing.Size(146, 15);
            this.nacIPAddress.TabIndex = 9;
            // 
            // SelectHostForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(483, 348);
            this.Controls.Add(this.nacIPAddress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.hostsCtrl);
            this.Controls.Add(this.txtHostPort);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioBtnByHostIP);
            this.Controls.Add(this.radioBtnFromList);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(497, 377);
            this.Name = "SelectHostForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select CLR";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectHostForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private RadioButton radioBtnFromList;
        private RadioButton radioBtnByHostIP;
        private Label label1;
        private TextBox txtHostPort;
        private HostsListViewCtrl hostsCtrl;
        /// <summary>
        /// Internal, so code in the same assembly can set its Text to Resources.HostSelect, which
        /// switches every path in this form to select mode.
        /// </summary>
        internal Button btnConnect;
        private Button btnCancel;
        private Label label2;
        private NetworkAddressCtrl nacIPAddress;
    }
}
