using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6;

namespace AlbeNex.LR.ToolkitUI6
{
    internal partial class HostConfigurationForm : UI.CLRFormBase
    {
        // MV300 Controller Object
        private IClrControllerMV300Internal _controllerMV300;
        // Configuration Arguments
        private HostConfigurationArgs _args = new HostConfigurationArgs();
        // Flag to disable Form
        private bool _formEnabled = true;
        // Set Subnet Mask
        private IPAddress _setNetMask;
        // Actual Subnet Mask
        private IPAddress _actualNetMask;
        // Flag for a disconnect request from this form
        private bool _userDisconnect;
        // Validation Flag
        private ValidateHostsFileResult _validateHostsFileResult;


        /// <summary>
        /// The starting address is saved before Load so the hosts checks and change detection can
        /// compare against it.
        /// </summary>
        public HostConfigurationForm(IPAddress ipAddress)
            : base()
        {
            InitializeComponent();

            _args.OldIPAddress = ipAddress;
        }

        /// <summary>
        /// Returns how the hosts file lists the address. Exceptions from reading it reach the
        /// caller.
        /// </summary>
        public static ValidateHostsFileResult ValidateHostsFile(IPAddress ipAddress)
        {
            HostFileUtility fileUtility = new HostFileUtility(ipAddress);
            return fileUtility.ValidateHostsFile(ipAddress);
        }

        public static bool IsFormLoadable(IPAddress ipAddress)
        {
            try
            {
                ValidateHostsFile(ipAddress);
            }
            catch
            {
                // Any exception from hosts file validation makes the form unloadable. The
                // validation result itself is ignored here.
                return false;
            }

            return true;
        }

        /// <summary>
        /// A method to create a LRFileUtilty object to read a QNX versios without a
        /// a host file containing the IP address or node number.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public static bool IsHostQnx4(IPAddress ipAddress)
        {
            // Create LR File Utitility
            LRFileUtility lrFileUtility = new LRFileUtility();
            // Set LR File Utiliaty IP address
            lrFileUtility.LRAddress = ipAddress;
            // Username/Password Check
            lrFileUtility.SetupUsernamePassword();
            // If the username is root, return false.
            if (lrFileUtility.FtpUsername == "root")
                return false;
            // Otherwise return true
            return true;
        }

        /// <summary>
        /// Loads Host Configuration form.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">EventArgs</param>
        private void HostConfigurationForm_Load(object sender, EventArgs e)
        {
            // Flag to determine if the node number is enabled
            bool bEnableNodeNumber = false;
            // Load Configuration Arguments
            _args.Connected = Connected;
            // Set IP Address from the Arguments
            nacIPAddress.Address = _args.OldIPAddress.ToString();

            // Configure Rules for IP Address entry
            SetupNetworkAddressCtrlRules();

            _args.FileUtility = new HostFileUtility(_args.OldIPAddress);

            // Controller Object
            if (Connected)
            {
                // If the controller is not an MV300, Scripts stays unset.
                _controllerMV300 = Controller as IClrControllerMV300Internal;
                if (_controllerMV300 != null)
                    _args.Scripts = new HostScripts(_controllerMV300);
            }

            try
            {
                // Check host file for address and node number
                _validateHostsFileResult = ValidateHostsFile(_args.OldIPAddress);

                // Not connected and IP found in hosts file
                if (!Connected && _validateHostsFileResult != ValidateHostsFileResult.AddressNotInHostsFile)
                {
                    bEnableNodeNumber = false;
                    // Not connected but the address is in the hosts file: the changes are made by
                    // replacement, and the node number stays disabled.
                    _args.AdjustIPAddressbyReplacement = true;
                }
                // IP Address Not Found in hosts file
                if (_validateHostsFileResult == ValidateHostsFileResult.AddressNotInHostsFile)
                {
                    // Inform the user to configure by discovery
                    MessageBox.Show(this, Properties.Resources.AddressNotInHostsFile,
                        Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Set to flag to disable node number in the form
                    bEnableNodeNumber = false;
                    // Disable the form
                    DisableForm(-1, false, false, false);
                }

                //IP Matched more than one entry in hosts file
                if (_formEnabled && Connected && _validateHostsFileResult == ValidateHostsFileResult.MultipleAddressInHostsFile)
                {
                    // With several hosts entries for the address, the install file node number is
                    // taken as authoritative.
                    bEnableNodeNumber = MultipleAddressNodeNumberCheck();
                }

                // Check node number in control
                if (_formEnabled && Connected && _validateHostsFileResult == ValidateHostsFileResult.Valid)
                {
                    bEnableNodeNumber = SingleAddressNodeNumberCheck();
                }

                // Update Node number
                txtNodeNumber.Enabled = (bEnableNodeNumber && Connected && Session.CurrentUserLevel == UserLevel.Administrator);
                // An OldNodeNumber of -1 means no node number was determined, so the text shows
                // Unknown instead of "-1".
                txtNodeNumber.Text = (_args.OldNodeNumber != -1) ? _args.OldNodeNumber.ToString() : Properties.Resources.Unknown;
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                MessageBox.Show(this, Properties.Resources.ExceptionInHostsFile + Environment.NewLine + MError.GetFullMessage(ex), Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Disable form
                DisableForm(-1, false, false, false);
            }

            // The mask is prepared only when the hosts checks left the form enabled.
            if (_formEnabled)
            {
                try
                {
                    // Get Set Net Mask from TCPIP File
                    _setNetMask = _args.FileUtility.GetTcpIpFileNetMask(_args.OldNodeNumber);
                }
                catch (Exception ex)
                {
                    MError.Dismiss(ex);
                    MessageBox.Show(this, Properties.Resources.ExceptionInTcpIpFile + Environment.NewLine + MError.GetFullMessage(ex), Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Disable Form
                    DisableForm(true, false, false);
                }

                // The actual mask is queried only when connected and not in replacement mode. The
                // node number checks above can switch to replacement mode, so they must run before
                // this step.
                if (_formEnabled && Connected && !_args.AdjustIPAddressbyReplacement)
                {
                    try
                    {
                        // Request Actual Net Mask from Control
                        string actualNetMask = _args.Scripts.RequestNetMaskScript();
                        // Parse Actual Net Mask
                        _actualNetMask = _args.FileUtility.GetScriptedNetMask(actualNetMask);
                    }
                    catch (Exception ex)
                    {
                        MError.Dismiss(ex);
                        MessageBox.Show(this, Properties.Resources.ActualNetMaskRequestError + Environment.NewLine + MError.GetFullMessage(ex),
                            Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // If the controller cannot report its mask, the form falls back to
                        // replacement mode and takes the mask from the set value or the address
                        // class below.
                        _args.AdjustIPAddressbyReplacement = true;
                    }
                    
                }

                // Initialize Net Mask
                if (_formEnabled)
                {
                    // Actual Net Mask was unable to be retrieved
                    if (_actualNetMask == null)
                    {
                        // Set Net Mask is known
                        if (_setNetMask != null)
                        {
                            // Determine CIDR value for IP Address
                            CIDRClass classOfAddress = NetworkAddressCtrl.DetermineClassFromAddress(nacIPAddress.IPAddress);

                            // CIDR of the set Net Mask is greater than CIDR determined from IP address
                            if (NetworkAddressCtrl.MasktoCIDR(_setNetMask) > (int)classOfAddress)
                            {
                                // Set GUI Mask to that of the CIDR value determined from IP address
                                nacSubnetMask.Address = NetworkAddressCtrl.CIDRtoMask((int)classOfAddress).ToString();

                            }
                            // CIDR of the set Net Mask is less than CIDR determined from IP address
                            else
                            {
                                // Use current set Net Mask
                                nacSubnetMask.Address = _setNetMask.ToString();
                            }
                        }
                        // Set Net Mask is not known
                        else
                        {
                            // Determine class of IP address
                            CIDRClass classOfAddress = NetworkAddressCtrl.DetermineClassFromAddress(nacIPAddress.IPAddress);
                            // Set GUI Mask to that of the CIDR value determined from IP address
                            nacSubnetMask.Address = NetworkAddressCtrl.CIDRtoMask((int)classOfAddress).ToString();
                        }
                    }
                    // Actual Net Mask was able to be retrieved
                    else
                    {
                        // Set Net Mask is known
                        if (_setNetMask != null)
                        {
                            // Use actual Net Mask
                            nacSubnetMask.Address = _actualNetMask.ToString();
                        }
                        // Set Net Mask is not known
                        else
                        {
                            // Use actual Net Mask
                            nacSubnetMask.Address = _actualNetMask.ToString();
                        }
                    }   
                }

                // Net mask configure box is checked if no set Net Mask is detected
                chkUseDefaultQNXNetMask.Checked = (_setNetMask == null);
                
                // Show net mask configuration only if the form is enabled
                labelSubnetMask.Visible = nacSubnetMask.Visible = _formEnabled;
                // Both the mask controls and the default checkbox are hidden when the form is
                // disabled. OnChange checks visibility before using them.
                chkUseDefaultQNXNetMask.Visible = _formEnabled;
            }

            // Show adjust date/time control only if connected and the form is enabled
            chkAdjustDateTime.Visible = Connected && _formEnabled;
            
            // Disable Configure button to start
            btnConfigure.Enabled = false;
            // Form complete, repoint events
            nacIPAddress.OnChange += new EventHandler(OnChange);
            // Handlers are attached only after the controls hold their initial values, so filling
            // the form does not fire OnChange or enable Configure.
            nacSubnetMask.OnChange += new EventHandler(OnChange);

            // The disconnect handler is subscribed only when connected; btnCancel_Click and
            // Connection_OnDisconnect remove it again.
            if (Connected)
                Session.Connection.OnDisconnect += new EventHandler(Connection_OnDisconnect);
        }

        /// <summary>
        /// Takes the install file node number as the old value and rewrites the hosts entry to
        /// match it. Returns false and switches to replacement mode if the host name request fails
        /// or the number has no matching tcpip file or hosts entry.
        /// </summary>
        private bool MultipleAddressNodeNumberCheck()
        {
            // Host file information for Install file node number
            int installFileNodeNumber = _args.FileUtility.GetInstallFileNodeNumber();
            // Host name information for Install file node number
            int hostNameNodeNumber = -1;
            
            // Request host name from machic
            try
            {
                // The controller's host name is fetched only to warn when it disagrees with the
                // install file.
                hostNameNodeNumber = _args.FileUtility.GetScriptedNodeNumber(_args.Scripts.RequestHostNameScript());
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                MessageBox.Show(this, Properties.Resources.ActualHostNameRequestError + Environment.NewLine + MError.GetFullMessage(ex),
                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _args.AdjustIPAddressbyReplacement = true;
                return false;
            }

            // Use Install file value for old Value
            _args.OldNodeNumber = installFileNodeNumber;

            // Check node number value matches expected tcpip#####.cfg file, and matches host file
            if (_args.FileUtility.CheckForTcpIpFile(installFileNodeNumber) &&
                _args.FileUtility.CheckHostsFileNodeNumber(_args.OldIPAddress, installFileNodeNumber))
            {
                // Host name value does not match install file node number
                if (hostNameNodeNumber != installFileNodeNumber)
                {
                    // A mismatch only warns; it does not stop the form.
                    MessageBox.Show(this, Properties.Resources.WarnReset, Properties.Resources.Warning,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Set the host file node number to match the install file node number
                _args.FileUtility.SetHostsFileIPAddressNodeNumber(_args.OldIPAddress, _args.OldNodeNumber);
            }
            else
            {
                MessageBox.Show(this, Properties.Resources.NodeNumberError, Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                _args.AdjustIPAddressbyReplacement = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Like the multiple-address check, but requires the single hosts entry to equal the
        /// install file number. It never writes the hosts file.
        /// </summary>
        private bool SingleAddressNodeNumberCheck()
        {
            // Host file information for for node number by IP address
            int hostFileNodeNumber = _args.FileUtility.GetHostsFileNodeNumber(_args.OldIPAddress);
            // Host file information for Install file node number
            int installFileNodeNumber = _args.FileUtility.GetInstallFileNodeNumber();
            // Host name information for Install file node number
            int hostNameNodeNumber = -1;
            
            // Request host name from machic
            try
            {
                hostNameNodeNumber = _args.FileUtility.GetScriptedNodeNumber(_args.Scripts.RequestHostNameScript());
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                MessageBox.Show(this, Properties.Resources.ActualHostNameRequestError + Environment.NewLine + MError.GetFullMessage(ex),
                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _args.AdjustIPAddressbyReplacement = true;
                return false;
            }

            // Use Install file value for old Value
            _args.OldNodeNumber = installFileNodeNumber;

            // Check node number value matches expected tcpip#####.cfg file, and matches host file
            if (_args.FileUtility.CheckForTcpIpFile(installFileNodeNumber) &&
                installFileNodeNumber == hostFileNodeNumber)
            {
                // Host name value does not match install file node number
                if (hostNameNodeNumber != installFileNodeNumber)
                {
                    // A host name mismatch only warns; configuration can still go ahead.
                    MessageBox.Show(this, Properties.Resources.WarnReset, Properties.Resources.Warning,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show(this, Properties.Resources.NodeNumberError, Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                _args.AdjustIPAddressbyReplacement = true;
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Called when the form is closed.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">FormClosingEventArgs</param>
        private void HostConfigurationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Remove events from Network Address controls
            nacIPAddress.OnChange -= new EventHandler(OnChange);
            nacSubnetMask.OnChange -= new EventHandler(OnChange);
        }

        /// <summary>
        /// Sets up the validation rules for the IP Address control.
        /// </summary>
        private void SetupNetworkAddressCtrlRules()
        {
            // Add a range of IP addresses that are not allowed to use
            nacIPAddress.AddIPv4AddressRule(
                new IPv4AddressRule(
                    IPAddress.Parse("0.0.0.0"), IPAddress.Parse("255.0.0.0")),
                     AddressRuleType.RejectedAddress);

            nacIPAddress.AddIPv4AddressRule(
                new IPv4AddressRule(
                    IPAddress.Parse("127.0.0.0"), IPAddress.Parse("255.0.0.0")),
                     AddressRuleType.RejectedAddress);

            nacIPAddress.AddIPv4AddressRule(
                new IPv4AddressRule(
                    IPAddress.Parse("169.254.0.0"), IPAddress.Parse("255.255.0.0")),
                     AddressRuleType.RejectedAddress);

            nacIPAddress.AddIPv4AddressRule(
                new IPv4AddressRule(
                    IPAddress.Parse("255.255.255.255"), IPAddress.Parse("255.255.255.255")),
                     AddressRuleType.RejectedAddress);

            // Add a range of IP addresses that are not recommended to use
            nacIPAddress.AddIPv4AddressRule(
                new IPv4AddressRule(
                    IPAddress.Parse("10.0.0.0"), IPAddress.Parse("255.0.0.0")),
                     AddressRuleType.NotPreferredAddress);

            // Private ranges are allowed but prompt for confirmation when configuring.
            nacIPAddress.AddIPv4AddressRule(
                new IPv4AddressRule(
                    IPAddress.Parse("172.16.0.0"), IPAddress.Parse("255.240.0.0")),
                     AddressRuleType.NotPreferredAddress);

            nacIPAddress.AddIPv4AddressRule(
                new IPv4AddressRule(
                    IPAddress.Parse("192.168.0.0"), IPAddress.Parse("255.255.0.0")),
                     AddressRuleType.NotPreferredAddress);
        }

        /// <summary>
        /// Disconnect event handler.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void Connection_OnDisconnect(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // Use the original event to do the "work" of event handling on the main thread
                BeginInvoke(new EventHandler(Connection_OnDisconnect), sender, e);
                return;
            }
            // Remove disconnect event
            Session.Connection.OnDisconnect -= new EventHandler(this.Connection_OnDisconnect);

            // Adjustment Disconnect
            if (!_userDisconnect)
            {
                // Disable Form
                DisableForm(txtNodeNumber.Visible, nacSubnetMask.Visible, false);
            }
            else // Method called do to pass/fail
            {
                // Close the form
                this.Close();
            }
        }

        /// <summary>
        /// Called when the values in the controls change.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void OnChange(object sender, EventArgs e)
        {
            // By default, the Configure button is disabled
            btnConfigure.Enabled = false;

            // Check that values are changed, if so enable the Configure button
            if (nacIPAddress.IsAddressValid)
            {
                // Configure starts enabled only when the typed address differs from the old one.
                // The |= steps below can add other changes, and the &= steps at the end can veto
                // them.
                btnConfigure.Enabled = !nacIPAddress.IPAddress.Equals(_args.OldIPAddress);
            }

            int newNodeNumber;
            btnConfigure.Enabled |= ((Int32.TryParse(txtNodeNumber.Text, out newNodeNumber)) && (newNodeNumber != _args.OldNodeNumber));

            if (nacSubnetMask.Visible)
            {
                // Check for a change in the Use Default QNX control
                btnConfigure.Enabled |= ((_setNetMask != null) && chkUseDefaultQNXNetMask.Checked);

                if (chkUseDefaultQNXNetMask.Checked)
                {
                    // Update QNX Address to match determined CIDR
                    CIDRClass determinedCIDRClass = NetworkAddressCtrl.DetermineClassFromAddress(nacIPAddress.IPAddress);
                    // Remove event to disable clear
                    nacSubnetMask.OnChange -= new EventHandler(OnChange);
                    // Set address to match determined CIDR class
                    nacSubnetMask.Address = NetworkAddressCtrl.CIDRtoMask((int)determinedCIDRClass).ToString();
                    // Replace events
                    nacSubnetMask.OnChange += new EventHandler(OnChange);
                }
                else if (nacSubnetMask.IsValidSubnetMask)
                {
                    // With no set mask, any valid typed mask counts as a change.
                    btnConfigure.Enabled |= ((_setNetMask == null) || (!nacSubnetMask.IPAddress.Equals(_setNetMask)));
                }

                // Test for enabling network address
                nacSubnetMask.Enabled = !chkUseDefaultQNXNetMask.Checked;
            }

            btnConfigure.Enabled |= chkAdjustDateTime.Checked;

            // The final gates need a valid address, a node number from 1 to 65536 and, when the
            // mask is shown, a valid mask. Otherwise Configure stays disabled whatever changed.
            btnConfigure.Enabled &= nacIPAddress.IsAddressValid;
            int num;
            btnConfigure.Enabled &= (Int32.TryParse(txtNodeNumber.Text, out num) && (num >= 1 && num <= 65536));
            if (nacSubnetMask.Visible)
            {
                btnConfigure.Enabled &= (nacSubnetMask.IsValidSubnetMask);
            }
        }

        /// <summary>
        /// Called on key press.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyPressEventArgs</param>
        private void txtNodeNumber_KeyPress(object sender, KeyPressEventArgs  e)
        {
            // Limit the user to numbers only
            if (!Char.IsDigit(e.KeyChar) && (e.KeyChar != '\b'))
            {
                e.Handled = true;
            }

            // Restrict length to 5.
            if (Char.IsDigit(e.KeyChar))
            {
                // Values over 5 digits are out of range
                int inputValue;
                Int32.TryParse(txtNodeNumber.Text, out inputValue);

                // Once the text already exceeds 9999, for example "12345", another digit is
                // refused unless a selection will be replaced. This caps input at five digits.
                if (inputValue > 9999 && txtNodeNumber.SelectionLength == 0)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Called on key press.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyEventArgs</param>
        private void txtNodeNumber_KeyDown(object sender, KeyEventArgs e)
        {
            // Detect use of Keyboard shortcuts for Cut, Copy and Paste.
            if (e.Control && e.KeyCode == Keys.X)
                txtNodeNumber.Cut();
            if (e.Control && e.KeyCode == Keys.C)
                txtNodeNumber.Copy();
            // For Paste, make sure we can and there is only one number on clipboard.
            if (e.Control && e.KeyCode == Keys.V)
                if (Clipboard.ContainsText() && Regex.IsMatch(Clipboard.GetText(), "^[0-9]+$"))
                    txtNodeNumber.Paste();
        }

        /// <summary>
        /// Called on Configuration button click.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void btnConfigure_Click(object sender, EventArgs e)
        {
            EnableAllControls(false);
            this.Cursor = Cursors.WaitCursor;

            // Check New IP Address
            if (nacIPAddress.IsAddressValid && !nacIPAddress.IPAddress.Equals(_args.OldIPAddress))
            {
                // The rule result is read once and drives the ending check, the rejection and the
                // not-preferred prompt below.
                AddressRuleResult result = nacIPAddress.IsValidIPv4Address;

                // Check for CIDR > 24 in Net Mask
                if (((result == AddressRuleResult.Allowed) || (result == AddressRuleResult.NotPreferredAddress)))
                {
                    // The ending-in-0-or-255 check applies only when the mask is /24 or longer, or
                    // the address class is Class24. Other addresses are not rejected for their
                    // last octet here.
                    if ((NetworkAddressCtrl.MasktoCIDR(nacSubnetMask.IPAddress) >= 24) ||
                        ((NetworkAddressCtrl.DetermineClassFromAddress(nacIPAddress.IPAddress)) == CIDRClass.Class24))
                    {
                        // Check for ending in 0 or 255
                        if (nacIPAddress.EndingIs0or255)
                        {
                            MessageBox.Show(this, string.Format(Properties.Resources.EndingIs0or255Error, nacIPAddress.Address),
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            EnableAllControls(true);
                            this.Cursor = Cursors.Default;
                            return;
                        }
                    }
                }

                // Check for Rejected Address
                if (result == AddressRuleResult.RejectAddress)
                {
                    MessageBox.Show(this, string.Format(Properties.Resources.RejectedAddress, nacIPAddress.Address) + Environment.NewLine +
                        Properties.Resources.RejectedAddressList + Environment.NewLine + Environment.NewLine +
                        nacIPAddress.RejectedAddresses, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EnableAllControls(true);
                    this.Cursor = Cursors.Default;
                    return;
                }

                // Check for Not Preferred address
                if (result == AddressRuleResult.NotPreferredAddress)
                {
                    // Answering No leaves the form editable and applies nothing.
                    if (MessageBox.Show(this, string.Format(Properties.Resources.NotPreferredAddress, nacIPAddress.Address) + Environment.NewLine +
                        Properties.Resources.PreferredAddressList + Environment.NewLine + Environment.NewLine + nacIPAddress.AllowedAddresses +
                        Environment.NewLine + Properties.Resources.ContinuePrompt, Properties.Resources.Warning,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        EnableAllControls(true);
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }
            }
            
            // Adjust IP Address
            _args.AdjustIPAddress = nacIPAddress.IsAddressValid && !(nacIPAddress.Address.Equals(_args.OldIPAddress.ToString()));
            {
                if (_args.AdjustIPAddress)
                {
                    _args.NewIPAddress = IPAddress.Parse(nacIPAddress.Address);
                }
                else
                {
                    _args.NewIPAddress = _args.OldIPAddress;
                }
            }

            // Determine new Node Number if valid, default to match old value
            int newNodeNumber = -1;
            // If the text does not parse, AdjustNodeNumber keeps the value _args already holds.
            if (Int32.TryParse(txtNodeNumber.Text, out newNodeNumber))
            {
                _args.AdjustNodeNumber = !(newNodeNumber == _args.OldNodeNumber);
            }

            if (_args.AdjustNodeNumber)
            {
                _args.NewNodeNumber = newNodeNumber;
            }
            else
            {
                _args.NewNodeNumber = _args.OldNodeNumber;
            }

            // Network Mask Adjustment
            _args.RemoveNetMask = false;
            if (nacIPAddress.IsAddressValid && nacSubnetMask.IsValidSubnetMask)
            {
                // Remove Net Mask
                if (chkUseDefaultQNXNetMask.Checked && _setNetMask != null)
                {
                    // Default box checked while a set mask exists: the set mask is removed instead
                    // of written.
                    _args.AdjustNetMask = false;
                    _args.RemoveNetMask = true;
                }
                // Test if Net Mask is Default
                else if (!chkUseDefaultQNXNetMask.Checked)
                {
                    // Adjust Net Mask
                    if ((_setNetMask != null && !nacSubnetMask.IPAddress.Equals(_setNetMask)) || _setNetMask == null)
                    {
                        // Test for Classless Interdomain Routing values
                        _args.NewNetMask = IPAddress.Parse(nacSubnetMask.Address);

                        _args.AdjustNetMask = true;
                        _args.RemoveNetMask = false;
                        
                        // Determine CIDR values for IP Address and Mask
                        CIDRClass addressCIDR = NetworkAddressCtrl.DetermineClassFromAddress(nacIPAddress.IPAddress);
                        int maskCIDR = NetworkAddressCtrl.MasktoCIDR(nacSubnetMask.IPAddress);

                        // New mask CIDR is less than old mask CIDR, may cause failure after reboot
                        if (maskCIDR < (int)addressCIDR)
                        {
                            // A mask shorter than the address class's prefix can fail after
                            // reboot. For example, /16 on an address whose class gives 24 triggers
                            // this prompt.
                            using (HostConfigPromptForm promptForm = new HostConfigPromptForm())
                            {
                                promptForm.Label = String.Format(Properties.Resources.CIDRLow,
                                    NetworkAddressCtrl.CIDRtoMask((int)addressCIDR).ToString()) +
                                    Environment.NewLine + Properties.Resources.CIDRLowPrompt;
                                promptForm.ShowDialog();

                                // Abort configure request
                                if (promptForm.DialogResult == DialogResult.Abort)
                                {
                                    EnableAllControls(true);
                                    this.Cursor = Cursors.Default;
                                    return;
                                }

                                // Don't adjust Net Mask
                                if (promptForm.DialogResult == DialogResult.Cancel)
                                {
                                    _args.AdjustNetMask = false;
                                    // Cancel keeps the default mask, which means removing the set
                                    // mask only when one exists.
                                    _args.RemoveNetMask = (_setNetMask != null);
                                    // Set UI back to matching default
                                    chkUseDefaultQNXNetMask.Checked = true;
                                }
                            }
                        }

                        // New Mask CIDR is greater than 24, two machics won't see each other
                        if (maskCIDR > 24)
                        {
                            using (HostConfigPromptForm promptForm = new HostConfigPromptForm())
                            {
                                promptForm.Label = String.Format(Properties.Resources.CIDRHigh,
                                    NetworkAddressCtrl.CIDRtoMask(24).ToString()) +
                                    Environment.NewLine + Properties.Resources.CIDRHighPrompt;
                                promptForm.ShowDialog();

                                // Abort configure request
                                if (promptForm.DialogResult == DialogResult.Abort)
                                {
                                    EnableAllControls(true);
                                    this.Cursor = Cursors.Default;
                                    return;
                                }

                                // Don't adjust Net Mask
                                if (promptForm.DialogResult == DialogResult.Cancel)
                                {
                                    _args.AdjustNetMask = false;
                                    _args.RemoveNetMask = (_setNetMask != null);
                                    // Set UI back to matching default
                                    chkUseDefaultQNXNetMask.Checked = true;
                                }
                            }
                        }
                    }
                }
            }

            // Toggle date/time setting flag
            _args.AdjustDateTime = chkAdjustDateTime.Checked;
            
            // Prompt user with a list of changes, or show error
            if (!ContinueAdjustmentPrompt())
            {
                EnableAllControls(true);
                this.Cursor = Cursors.Default;
                return;
            }

            // Start configuration of Host network parameters
            using (HostConfigurationProgressForm progressForm = new HostConfigurationProgressForm())
            {
                progressForm.Args = _args;
                this.Cursor = Cursors.Default;
                if (progressForm.ShowDialog(this) == DialogResult.Yes)
                {
                    // Machic sets up writeable files that will otherwise result in a Capture Fault
                    _userDisconnect = true;
                    Controller.Session.Connection.Disconnect();
                }
                else
                {
                    // Any result other than Yes from the progress dialog closes this form without
                    // disconnecting.
                    btnCancel_Click(this, null);
                }
            }            
        }

        /// <summary>
        /// Called when the Cancel button is clicked.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Stop listening to disconnect events
            if (Connected || _userDisconnect)
            {
                // The handler is removed before closing so a later disconnect does not touch a
                // closed form.
                Session.Connection.OnDisconnect -= new EventHandler(this.Connection_OnDisconnect);
            }
            this.Close();
        }

        private void txtNodeNumber_Validating(object sender, CancelEventArgs e)
        {
            int value;

            // Node number must be between 0 and 65535
            if ((!Int32.TryParse(txtNodeNumber.Text, out value)) ||
                (value < 0 || value > 65535))
            {
                    // Cancelling validation keeps focus in the node number box. The Cancel button
                    // has CausesValidation off, so the dialog can still be closed.
                    e.Cancel = true;
                    MessageBox.Show(this, Properties.Resources.ErrorInValueEntered + Properties.Resources.NodeNumberNotInRange,
                        Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the given node number, for example -1, into the text box, then disables the form.
        /// </summary>
        private void DisableForm(int nodeNumber, bool showNodeNumber, bool showNetMask, bool showAdjustDateTime)
        {
            txtNodeNumber.Text = nodeNumber.ToString();
            DisableForm(showNodeNumber, showNetMask, showAdjustDateTime);
        }

        private void DisableForm(bool showNodeNumber, bool showNetMask, bool showAdjustDateTime)
        {
            // Disable host configuration controls
            labelNodeNumber.Visible = txtNodeNumber.Visible = showNodeNumber;
            txtNodeNumber.Enabled = false;
            nacIPAddress.Enabled = false;
            labelSubnetMask.Visible = nacSubnetMask.Visible = showNetMask;
            nacSubnetMask.Enabled = false;
            chkUseDefaultQNXNetMask.Visible = showNetMask;
            chkUseDefaultQNXNetMask.Enabled = false;
            chkAdjustDateTime.Visible = showAdjustDateTime;
            chkAdjustDateTime.Enabled = false;
            btnConfigure.Enabled = false;
            btnCancel.Enabled = true;
            // Cleared so later load steps and OnChange treat the form as read-only. Only Cancel
            // stays usable.
            _formEnabled = false;
        }

        private bool ContinueAdjustmentPrompt()
        {
            // Adjustment count
            int adjustmentCount = 0;

            // List of adjustments
            List<string> adjustmentList = new List<string>();

            // Adjust IP Address
            if (_args.AdjustIPAddress)
            {
                // The running count doubles as the item number in each listed line, for example 1,
                // 2, 3.
                adjustmentCount++;
                adjustmentList.Add(String.Format(Properties.Resources.AdjustIPAddressInfo, adjustmentCount, _args.NewIPAddress));
            }

            // Adjust subnet mask
            if (_args.AdjustNetMask)
            {
                adjustmentCount++;
                adjustmentList.Add(String.Format(Properties.Resources.AdjustNetMaskInfo, adjustmentCount, _args.NewNetMask));
            }

            // Remove Subnet Mask
            if (_args.RemoveNetMask)
            {
                adjustmentCount++;
                adjustmentList.Add(String.Format(Properties.Resources.RemoveNetMaskInfo, adjustmentCount));
            }

            // Adjust node number
            if (_args.AdjustNodeNumber)
            {
                adjustmentCount++;
                adjustmentList.Add(String.Format(Properties.Resources.AdjustNodeNumberInfo, adjustmentCount, _args.NewNodeNumber));
            }
            
            // Adjust date/time
            if (_args.AdjustDateTime)
            {
                adjustmentCount++;
                adjustmentList.Add(String.Format(Properties.Resources.AdjustDateTimeInfo, adjustmentCount));
            }

            // No adjustments to make, show error
            if (adjustmentCount == 0)
            {
                // Pressing Configure with nothing to change ends here, and the form is re-enabled
                // by the caller.
                MessageBox.Show(this, Properties.Resources.NoAdjustmentsError, Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Build prompt message
            string promptMessage = Properties.Resources.AdjustmentInfo + Environment.NewLine + Environment.NewLine;
            foreach(string adjustment in adjustmentList)
            {
                promptMessage = promptMessage + adjustment + Environment.NewLine;
            }
            promptMessage = promptMessage + Environment.NewLine + Properties.Resources.AdjustmentPrompt;

            // Answering No returns false, and the caller restores the controls.
            if(DialogResult.No == MessageBox.Show(this, promptMessage, Properties.Resources.AdjustmentCaption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return false;
            }

            return true;
        }

        public override void EnableAllControls(bool bEnable)
        {
            base.EnableAllControls(bEnable);
            // After the base call, node number editing depends only on the connection and
            // administrator level, not on the earlier load checks.
            txtNodeNumber.Enabled = (Connected && Session.CurrentUserLevel == UserLevel.Administrator);
        }
    }
}
