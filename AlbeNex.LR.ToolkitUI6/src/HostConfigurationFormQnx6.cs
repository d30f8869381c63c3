/*
 * Lets the user change the IP address, node number, net mask and firmware date/time of the device
 * at the address passed in. On load it reads and validates that device's netcfg file through
 * HostFileUtilityQnx6, fills the controls, and disables parts of the form when the file is
 * unusable. Each edit runs OnChange, which enables Configure only when something differs and every
 * input is valid. Configure copies the requested changes into the shared
 * HostConfigurationQnx6Args, checks the new address against allow/reject rules, asks for
 * confirmation and passes the args to HostConfigurationQnx6ProgressForm. A Yes result there sets
 * _userDisconnect and disconnects, and the disconnect handler then closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6;

namespace AlbeNex.LR.ToolkitUI6
{
	partial class HostConfigurationFormQnx6 : CLRFormBase
	{
		/// <summary>
		/// Cleared only by DisableForm; once false, Load skips reading the net mask and keeps the
		/// date/time box hidden.
		/// </summary>
		private bool _formEnabled = true;
		/// <summary>
		/// Set only when connected and the controller implements this interface; otherwise
		/// _args.Scripts stays null.
		/// </summary>
		private IClrControllerMV300Internal _controllerMV300;

		/// <summary>
		/// Holds the old values read at load and the changes chosen at Configure; this same object
		/// is handed to the progress form.
		/// </summary>
		HostConfigurationQnx6Args _args = new HostConfigurationQnx6Args();
		/// <summary>
		/// Net mask read from the file at load; stays null when the file did not validate with
		/// NoError or the read failed.
		/// </summary>
		private IPAddress _netMask;
		/// <summary>
		/// Set just before this form disconnects, so Connection_OnDisconnect closes the form
		/// instead of disabling it.
		/// </summary>
		private bool _userDisconnect;
		ValidateNetCfgFileResult _validateNetCfgFileResult;

		/// <summary>
		/// Only stores the address; the file is not read until Load.
		/// </summary>
		public HostConfigurationFormQnx6(IPAddress ipAddress)
		{
			InitializeComponent();
			_args.OldIPAddress = ipAddress;
		}

		/// <summary>Reads the Netcfg file and validates its contents.</summary>
		/// <returns>A <see cref="ValidateNetCfgFileResult"/> which indicates whether the Netcfg file seems valid.</returns>
		public static ValidateNetCfgFileResult ValidateNetCfgFile(IPAddress ipAddress)
		{
			// Builds its own utility for validation, separate from the one Load keeps in
			// _args.FileUtility.
			HostFileUtilityQnx6 fileUtil = new HostFileUtilityQnx6(ipAddress);
			return fileUtil.ValidateNetCfgFile(ipAddress);
		}

		private void HostConfigurationFormQnx6_Load(object sender, EventArgs e)
		{
			// Load shows the address and installs the address rules before touching the file, so
			// the rules apply even when the file fails.
			bool addressInFile = true;
			_args.Connected = Connected;

			nacIPAddress.Address = _args.OldIPAddress.ToString();
			SetupNetworkAddressCtrlRules();

			_args.FileUtility = new HostFileUtilityQnx6(_args.OldIPAddress);
			if (Connected)
			{
				_controllerMV300 = Controller as IClrControllerMV300Internal;
				if (_controllerMV300 != null)
					_args.Scripts = new HostScripts(_controllerMV300);
			}

			try
			{
				_validateNetCfgFileResult = ValidateNetCfgFile(_args.OldIPAddress);
				// A node number of -1 means it could not be read and is shown as
				// Resources.Unknown.
				_args.OldNodeNumber = _args.FileUtility.GetNetCfgFileNodeNumber();

				// Check for more severe errors
				if (!Connected && _validateNetCfgFileResult != ValidateNetCfgFileResult.AddressNotInNetCfgFile)
					_args.AdjustIPAddressbyReplacement = true;

				// When the address is not in the file, the node, mask and date/time controls are
				// hidden and the form is disabled.
				if (_validateNetCfgFileResult == ValidateNetCfgFileResult.AddressNotInNetCfgFile)
				{
					MessageBox.Show(this, Resources.AddressNotInHostsFile, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					addressInFile = false;
					DisableForm(-1, false, false, false);
				}

				// Node number is editable only when the address was found, the connection is live
				// and the user is at Factory level.
				this.txtNodeNumber.Enabled = addressInFile && (Session.Connection.Connected && (Session.CurrentUserLevel == UserLevel.Factory));
				// Runs after DisableForm, so it overwrites the "-1" that DisableForm wrote.
				this.txtNodeNumber.Text = (_args.OldNodeNumber != -1) ? _args.OldNodeNumber.ToString() : Resources.Unknown;
			}
			catch (Exception ex)
			{
				// Any failure while reading the file disables the whole form after showing the
				// full message.
				MError.Dismiss(ex);
				MessageBox.Show(this, Resources.ExceptionInHostsFile + Environment.NewLine + MError.GetFullMessage(ex), Resources.Error, MessageBoxButtons.OK,
								MessageBoxIcon.Error);
				DisableForm(-1, false, false, false);
			}

			if (_formEnabled && _validateNetCfgFileResult == ValidateNetCfgFileResult.NoError)
			{
				try
				{
					_netMask = _args.FileUtility.GetNetCfgFileNetMask();
					nacSubnetMask.Address = _netMask.ToString();
					// The default-mask box starts checked when the mask in the file equals the
					// mask derived from the address class.
					chkUseDefaultQNXNetMask.Checked = _netMask.Equals(NetworkAddressCtrl.CIDRtoMask((int)NetworkAddressCtrl.DetermineClassFromAddress(nacIPAddress.IPAddress)));
				}
				catch (Exception ex)
				{
					MError.Dismiss(ex);
					MessageBox.Show(this, Resources.ActualNetMaskRequestError + Environment.NewLine + MError.GetFullMessage(ex),
									Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					// A failed mask read keeps the node number visible but hides the mask and
					// date/time controls.
					DisableForm(true, false, false);
				}
			}
			// Hidden after any DisableForm call because _formEnabled is then false.
			this.chkAdjustDateTime.Visible = (Session.Connection.Connected) && _formEnabled;

			btnConfigure.Enabled = true;

			// The address controls are subscribed only here, so the Address assignments earlier in
			// Load do not run OnChange; the text box and check boxes are wired in the designer and
			// can fire it during Load.
			nacIPAddress.OnChange += OnChange;
			nacSubnetMask.OnChange += OnChange;
			// Subscribed only when connected; both this handler and btnCancel_Click remove it.
			if (Connected)
				Session.Connection.OnDisconnect += Connection_OnDisconnect;
		}

		private void HostConfigurationForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only the address-control handlers are removed here; the disconnect handler is
			// removed in Connection_OnDisconnect and btnCancel_Click.
			nacIPAddress.OnChange -= OnChange;
			nacSubnetMask.OnChange -= OnChange;
		}

		/// <summary>
		/// Rejects 0/8, loopback 127/8, link-local 169.254/16 and broadcast; allows the private
		/// ranges 10/8, 172.16/12 and 192.168/16. An address matching none gives NoMatch, which
		/// Configure turns into a Yes/No warning.
		/// </summary>
		private void SetupNetworkAddressCtrlRules()
		{
			IPv4AddressRule rule1 = new IPv4AddressRule(IPAddress.Parse("0.0.0.0"), IPAddress.Parse("255.0.0.0"));
			IPv4AddressRule rule2 = new IPv4AddressRule(IPAddress.Parse("127.0.0.0"), IPAddress.Parse("255.0.0.0"));
			IPv4AddressRule rule3 = new IPv4AddressRule(IPAddress.Parse("169.254.0.0"), IPAddress.Parse("255.255.0.0"));
			IPv4AddressRule rule4 = new IPv4AddressRule(IPAddress.Parse("255.255.255.255"), IPAddress.Parse("255.255.255.255"));
			IPv4AddressRule rule5 = new IPv4AddressRule(IPAddress.Parse("10.0.0.0"), IPAddress.Parse("255.0.0.0"));
			IPv4AddressRule rule6 = new IPv4AddressRule(IPAddress.Parse("172.16.0.0"), IPAddress.Parse("255.240.0.0"));
			IPv4AddressRule rule7 = new IPv4AddressRule(IPAddress.Parse("192.168.0.0"), IPAddress.Parse("255.255.0.0"));
			nacIPAddress.AddIPv4AddressRule(rule1, AddressRuleType.Reject);
			nacIPAddress.AddIPv4AddressRule(rule2, AddressRuleType.Reject);
			nacIPAddress.AddIPv4AddressRule(rule3, AddressRuleType.Reject);
			nacIPAddress.AddIPv4AddressRule(rule4, AddressRuleType.Reject);
			nacIPAddress.AddIPv4AddressRule(rule5, AddressRuleType.Allow);
			nacIPAddress.AddIPv4AddressRule(rule6, AddressRuleType.Allow);
			nacIPAddress.AddIPv4AddressRule(rule7, AddressRuleType.Allow);
		}

		/// <summary>
		/// The event can arrive off the UI thread, so it is re-posted with BeginInvoke. It
		/// unsubscribes first so the body runs once; an unexpected disconnect disables the form
		/// with its current visibility.
		/// </summary>
		private void Connection_OnDisconnect(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(Connection_OnDisconnect), sender, e);
			}
			else
			{
				Session.Connection.OnDisconnect -= Connection_OnDisconnect;
				if (!_userDisconnect)
				{
					DisableForm(txtNodeNumber.Visible, nacSubnetMask.Visible, false);
				}
				else
				{

					Close();
				}
			}
		}

		/// <summary>
		/// First ORs together "something differs" checks, then ANDs in validity checks. Example: IP
		/// unchanged, node 5 changed to 7 and date/time unchecked enables Configure via the node;
		/// node text "0" then fails the range check and disables it.
		/// </summary>
		private void OnChange(object sender, EventArgs e)
		{
			btnConfigure.Enabled = false;

			if (nacIPAddress.IsAddressValid)
				btnConfigure.Enabled = !nacIPAddress.IPAddress.Equals(_args.OldIPAddress); // Adjust the OldIP address
			int newNode;
			// Unparsable node text adds nothing here and is rejected by the later range check.
			btnConfigure.Enabled |= int.TryParse(this.txtNodeNumber.Text, out newNode) && (!(newNode == _args.OldNodeNumber)); // Adjust the Node number
			if (nacSubnetMask.Visible)
			{
				// there was a vxworks bug that prevented this from trying to add NETMASK in non-standard circumstances, but
				// qnx doesn't have that bug so we don't use that work-around
				if (chkUseDefaultQNXNetMask.Checked)
				{
					// The handler is detached while the mask is assigned so that the assignment
					// does not re-enter OnChange.
					CIDRClass addresClass = NetworkAddressCtrl.DetermineClassFromAddress(nacIPAddress.IPAddress);
					nacSubnetMask.OnChange -= OnChange;
					nacSubnetMask.Address = NetworkAddressCtrl.CIDRtoMask((int)addresClass).ToString();
					nacSubnetMask.OnChange += OnChange;
				}
				// A null _netMask counts as a change here, but Configure never sets AdjustNetMask
				// in that case.
				btnConfigure.Enabled |= ((_netMask == null) || (!nacSubnetMask.IPAddress.Equals(_netMask))); // Adjust the NetMask
				nacSubnetMask.Enabled = !chkUseDefaultQNXNetMask.Checked;
				}

			// The date/time box starts checked, so with valid inputs Configure is usually enabled
			// even with no other change.
			btnConfigure.Enabled |= (chkAdjustDateTime.Checked); // adjust the date/time

			btnConfigure.Enabled &= nacIPAddress.IsAddressValid;	// Don't allow change if invalid IP Address
			// Accepts node numbers from 1 through 65536.
			btnConfigure.Enabled &= (int.TryParse(this.txtNodeNumber.Text, out newNode)) && (newNode >= 1) && !(newNode > 65536);			// Don't allow change if invalid Node Number
			if (nacSubnetMask.Visible)
				btnConfigure.Enabled &= nacSubnetMask.IsValidSubnetMask;		// Don't allow change if invalid NetMask
		}

		/// <summary>
		/// Suppresses every key except digits and backspace (char 8). A digit is also suppressed
		/// when the current value exceeds 9999 and no text is selected: "12345" blocks a sixth
		/// digit, while "9999" still allows a fifth. Text that does not parse counts as 0, so
		/// digits are allowed.
		/// </summary>
		private void txtNodeNumber_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Allow numeric characters or the Backspace character
			if ((!Char.IsDigit(e.KeyChar)) & (e.KeyChar != 8))
			{
				e.Handled = true;
			}

			// Take control if the KeyPress would result in a device number > 65536
			if (Char.IsDigit(e.KeyChar))
			{
				int prospectiveNewVal;
				int.TryParse(txtNodeNumber.Text, out prospectiveNewVal);
				if ((prospectiveNewVal > 9999) && (txtNodeNumber.SelectionLength == 0))
					e.Handled = true;
			}
		}

		/// <summary>
		/// The clipboard keys are handled explicitly; Paste is called only when the clipboard text
		/// is digits only, matching the KeyPress filter.
		/// </summary>
		private void txtNodeNumber_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.X)
			{
				txtNodeNumber.Cut();
			}
			if (e.Control && e.KeyCode == Keys.C)
			{
				txtNodeNumber.Copy();
			}
			if (e.Control && e.KeyCode == Keys.V)
			{
				if(Clipboard.ContainsText() && new Regex(@"^[0-9]+$").IsMatch(Clipboard.GetText()))
					txtNodeNumber.Paste();
			}
		}

		/// <summary>
		/// Controls stay disabled through the checks below; every early return re-enables them and
		/// restores the cursor.
		/// </summary>
		private void btnConfigure_Click(object sender, EventArgs e)
		{
			// Disable Configure button and Cancel button
			EnableAllControls(false);
			Cursor = Cursors.WaitCursor;

			int newNode;
			if (nacIPAddress.IsAddressValid && !nacIPAddress.IPAddress.Equals(_args.OldIPAddress))
			{
				// Is on the excluded list?
				AddressRuleResult ruleResult = nacIPAddress.IsValidIPv4Address;
				if ((ruleResult == AddressRuleResult.Allowed) || (ruleResult == AddressRuleResult.NoMatch))
				{
					// The last-octet 0/255 check applies only when the mask prefix is at least the
					// ClassC value or the address itself is class C.
					if ((NetworkAddressCtrl.MasktoCIDR(nacSubnetMask.IPAddress) >= (int)CIDRClass.ClassC) ||
						(NetworkAddressCtrl.DetermineClassFromAddress(nacIPAddress.IPAddress) == CIDRClass.ClassC))
					{
						if (nacIPAddress.EndingIs0or255)
						{
							MessageBox.Show(this, string.Format(Resources.EndingIs0or255Error, nacIPAddress.Address), Resources.Error,
											MessageBoxButtons.OK, MessageBoxIcon.Error);
							// Re-enable this form
							EnableAllControls(true);
							Cursor = Cursors.Default;
							return;
						}
					}
				}

				// Potentially allow user to proceed
				if (ruleResult == AddressRuleResult.Rejected)
				{
					// A rejected address cannot be overridden; the message lists the rejected
					// ranges.
					MessageBox.Show(this,
									string.Format(Resources.RejectedAddress, nacIPAddress.Address) + Environment.NewLine +
									Resources.RejectedAddressList + Environment.NewLine + Environment.NewLine + nacIPAddress.RejectedAddresses,
									Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Re-enable this form
					EnableAllControls(true);
					Cursor = Cursors.Default;
					return;
				}
				if (ruleResult == AddressRuleResult.NoMatch)
				{
					// A NoMatch address lists the preferred ranges, and only Yes continues.
					if (MessageBox.Show(this,
										string.Format(Resources.NotPreferredAddress, nacIPAddress.Address) + Environment.NewLine +
										Resources.PreferredAddressList + Environment.NewLine + Environment.NewLine + nacIPAddress.AllowedAddresses +
										Environment.NewLine + Resources.ContinuePrompt,
										Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					{
						// Re-enable this form
						EnableAllControls(true);
						Cursor = Cursors.Default;
						return;
					}
				}
			}

			// Compares the string forms of the two addresses.
			_args.AdjustIPAddress = nacIPAddress.IsAddressValid && !nacIPAddress.Address.Equals(_args.OldIPAddress.ToString());
			if (_args.AdjustIPAddress)
				_args.NewIPAddress = IPAddress.Parse(nacIPAddress.Address);
			else
				_args.NewIPAddress = _args.OldIPAddress;

			newNode = -1;
			if (int.TryParse(this.txtNodeNumber.Text, out newNode))
			{
				_args.AdjustNodeNumber = (!(newNode == _args.OldNodeNumber));
			}

			if (_args.AdjustNodeNumber)
				_args.NewNodeNumber = newNode;
			else
				_args.NewNodeNumber = _args.OldNodeNumber;

			_args.RemoveNetMask = false; // removal of net mask is only needed in instances where vxworks bug makes it erroneously added to the file
			// A mask change is sent only when the file's mask was read and differs from the one
			// entered.
			_args.AdjustNetMask = false;
			if (nacIPAddress.IsAddressValid && nacSubnetMask.IsValidSubnetMask)
			{
				if ((_netMask != null) && (!nacSubnetMask.IPAddress.Equals(_netMask)))
				{
					_args.AdjustNetMask = true;
					_args.NewNetMask = nacSubnetMask.IPAddress;
				}
			}

			_args.AdjustDateTime = this.chkAdjustDateTime.Checked;

			// The prompt returns false when nothing would change or the user declines.
			if (ContinueAdjustmentPrompt() == false)
			{
				// Re-enable this form
				EnableAllControls(true);
				Cursor = Cursors.Default;
				return;
			}

			using (HostConfigurationQnx6ProgressForm progressForm = new HostConfigurationQnx6ProgressForm())
			{
				progressForm.Args = _args;
				Cursor = Cursors.Default;
				// Yes from the progress form marks the disconnect as the user's before
				// disconnecting; any other result closes through btnCancel_Click.
				if (progressForm.ShowDialog(this) == DialogResult.Yes)
				{
					_userDisconnect = true;
					Controller.Session.Connection.Disconnect();
				}
				else
				{
                    btnCancel_Click(this,null);
				}
			}
		}


		private void btnCancel_Click(object sender, EventArgs e)
		{
			// The disconnect handler was subscribed only when connected, so it is removed only in
			// that case.
			if (Connected || _userDisconnect)
			{
				Session.Connection.OnDisconnect -= Connection_OnDisconnect;
			}
            Close();
		}

		/// <summary>
		/// Cancelling keeps focus in the box; btnCancel has CausesValidation off, so Cancel still
		/// works with bad text.
		/// </summary>
		private void txtNodeNumber_Validating(object sender, CancelEventArgs e)
		{
			int node;
			if (!int.TryParse(this.txtNodeNumber.Text, out node) ||
				node < 0 || node > 65535)
			{
				e.Cancel = true;
				MessageBox.Show(this, Resources.ErrorInValueEntered + Resources.NodeNumberNotInRange, Resources.Error, MessageBoxButtons.OK,
								MessageBoxIcon.Error);
			}
		}

		#region Support Functions

		/// <summary>
		/// Disables the form for equipment that is not unset for configuration.
		/// </summary>
		/// <param name="nodeNumber"> </param>
		/// <param name="showNodeNumber"></param>
		/// <param name="showNetMask"></param>
		/// <param name="showAdjustDateTime"></param>
		private void DisableForm(int nodeNumber, bool showNodeNumber, bool showNetMask, bool showAdjustDateTime)
		{
			// Writes the number into the text box, then hides and disables through the overload
			// below.
			this.txtNodeNumber.Text = nodeNumber.ToString();
			this.DisableForm(showNodeNumber, showNetMask, showAdjustDateTime);
		}

		/// <summary>
		/// Labels follow their controls' visibility, Cancel is the only control left enabled, and
		/// _formEnabled is cleared.
		/// </summary>
		private void DisableForm(bool showNodeNumber, bool showNetMask, bool showAdjustDateTime)
		{
			labelNodeNumber.Visible = txtNodeNumber.Visible = showNodeNumber;
			txtNodeNumber.Enabled = false;
			nacIPAddress.Enabled = false;
			labelSubnetMask.Visible = this.nacSubnetMask.Visible = showNetMask;
			nacSubnetMask.Enabled = false;
			this.chkUseDefaultQNXNetMask.Visible = showNetMask;
			this.chkUseDefaultQNXNetMask.Enabled = false;
			this.chkAdjustDateTime.Visible = showAdjustDateTime;
			this.chkAdjustDateTime.Enabled = false;

			btnConfigure.Enabled = false;
			btnCancel.Enabled = true;

			_formEnabled = false;
		}

		/// <summary>
		/// Numbers the items in a fixed order: IP, mask, mask removal, node, date/time. Example:
		/// only node and date/time set gives items 1 and 2. With no items it shows an error and
		/// returns false.
		/// </summary>
		private bool ContinueAdjustmentPrompt()
		{
			int numAdjustments = 0;
			List<string> adjustments = new List<string>();

			if (_args.AdjustIPAddress)
			{
				numAdjustments++;
				adjustments.Add(string.Format(Resources.AdjustIPAddressInfo, numAdjustments, _args.NewIPAddress));
			}

			if (_args.AdjustNetMask)
			{
				numAdjustments++;
				adjustments.Add(string.Format(Resources.AdjustNetMaskInfo, numAdjustments, _args.NewNetMask));
			}

			if (_args.RemoveNetMask)
			{
				numAdjustments++;
				adjustments.Add(string.Format(Resources.RemoveNetMaskInfo, numAdjustments));
			}

			if (_args.AdjustNodeNumber)
			{
				numAdjustments++;
				adjustments.Add(string.Format(Resources.AdjustNodeNumberInfo, numAdjustments, _args.NewNodeNumber));
			}

			if (_args.AdjustDateTime)
			{
				numAdjustments++;
				adjustments.Add(string.Format(Resources.AdjustDateTimeInfo, numAdjustments));
			}

			if (numAdjustments == 0)
			{
				MessageBox.Show(this, Resources.NoAdjustmentsError, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			string info = Resources.AdjustmentInfo + Environment.NewLine + Environment.NewLine;
			foreach (string adjustment in adjustments)
			{
				info += adjustment + Environment.NewLine;
			}

			info += Environment.NewLine + Resources.AdjustmentPrompt;

			if (DialogResult.No == MessageBox.Show(this, info, Resources.AdjustmentCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				return false;
			return true;
		}

		/// <summary>
		/// Enables or disables all controls in the form.
		/// </summary>
		/// <param name="bEnable">Flag to enable (true) or disable (false) the controls.</param>
		public override void EnableAllControls(bool bEnable)
		{
			base.EnableAllControls(bEnable);
			// The node box ignores bEnable and reapplies the connection and Factory-level rule.
			txtNodeNumber.Enabled = Connected && (Session.CurrentUserLevel == UserLevel.Factory);
		}

		#endregion

	}

	/// <summary>
	/// Field bag passed from this form to the progress form; a node number of -1 means unknown.
	/// </summary>
	class HostConfigurationQnx6Args
	{
		public HostFileUtilityQnx6 FileUtility;
		public HostScripts Scripts;
		public bool Connected = false;


		public bool AdjustIPAddress = false;
		/// <summary>
		/// Set at load when not connected and the address was found in the file.
		/// </summary>
		public bool AdjustIPAddressbyReplacement = false;
		public IPAddress OldIPAddress = null;
		public IPAddress NewIPAddress = null;
		public bool AdjustNetMask = false;
		public bool RemoveNetMask = false;
		public IPAddress NewNetMask = null;
		public bool AdjustNodeNumber = false;
		public int OldNodeNumber = -1;
		public int NewNodeNumber = -1;
		public bool AdjustDateTime = false;
		public bool Netmanager = false;
	}
}
