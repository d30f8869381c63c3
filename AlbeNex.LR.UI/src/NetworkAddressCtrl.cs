/*
 * Provides a four-field WinForms editor for an IPv4 address or subnet mask. Each octet has its own
 * text box, from txtByte3 on the left (first octet) to txtByte0 on the right (last octet). Key and
 * text-change handlers limit each box to digits up to 255, move focus between boxes, and raise
 * OnChange on each text change. Every getter that reads the address first re-parses the boxes
 * through GetAddressFromFields, so results follow the current text rather than the last value set.
 * Addresses are checked against reject and allow rule lists, and static helpers convert between
 * prefix lengths, masks and classful address classes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AlbeNex.LR.UI
{
  /// <summary>
  /// A control for entering an IPv4 address or subnet mask
  /// </summary>
  internal class NetworkAddressCtrl : ClrCtrlBase
  {
    /// <summary>
    /// Result of the last parse; it is refreshed by GetAddressFromFields or the Address setter.
    /// </summary>
    private bool _validAddress;
    private IPAddress _address;
    private AddressType _addressType;

    /// <summary>
    /// Reject rules are checked before allow rules, each list in the order the rules were added.
    /// </summary>
    private List<IPv4AddressRule> _rejectRules = new List<IPv4AddressRule>();
    private List<IPv4AddressRule> _allowRules = new List<IPv4AddressRule>();

    private IContainer components;
    /// <summary>
    /// txtByte3 holds the first octet and txtByte0 the last, so the numbering runs right to left on
    /// screen.
    /// </summary>
    private TextBox txtByte2;
    private TextBox txtByte3;
    private TextBox txtByte1;
    private TextBox txtByte0;
    private TextBox txtDot1;
    private TextBox txtDot2;
    private TextBox txtDot3;

    /// <summary>
    /// The Address Type. An IPv4 address or a Subnet Mask
    /// </summary>
    public AddressType AddressType
    {
      get { return _addressType; }
      set { _addressType = value; }
    }

    /// <summary>
    /// An event that is triggered when the address changes
    /// </summary>
    public event EventHandler OnChange;

    /// <summary>
    /// The network address
    /// </summary>
    public string Address
    {
      get
      {
        // Re-reads the boxes, so text typed after a set replaces the value that was set.
        GetAddressFromFields();
        if (_validAddress)
          return _address.ToString();

        return string.Empty;
      }

      set
      {
        if (value == null)
          value = string.Empty;

        // On failure _address becomes null and the fields are cleared below. Setting box texts
        // raises their TextChanged handlers, so OnChange fires for each field whose text changes.
        _validAddress = IPAddress.TryParse(value, out _address);
        if (_validAddress)
        {
          // Text that parses but is not four dotted parts, such as an IPv6 address, leaves the
          // fields unchanged (see SetAddressToFields).
          SetAddressToFields();
          return;
        }

        txtByte0.Text = txtByte1.Text =
        txtByte2.Text = txtByte3.Text = string.Empty;
      }
    }

    /// <summary>
    /// A .Net IPAddress object for the address
    /// </summary>
    public IPAddress IPAddress
    {
      get
      {
        GetAddressFromFields();
        if (_validAddress)
          return new IPAddress(_address.GetAddressBytes());

        return null;
      }
    }

    /// <summary>
    /// Check if address is valid
    /// </summary>
    public bool IsAddressValid
    {
      get
      {
        GetAddressFromFields();
        return _validAddress;
      }
    }

    /// <summary>
    /// Check if address is valid and in correct address scope
    /// AddressType must be IPAddress
    /// </summary>
    public AddressRuleResult IsValidIPv4Address
    {
      get
      {
        GetAddressFromFields();
        // Rules apply only to the address type; a valid mask reports Invalid.
        if (_validAddress && _addressType == AddressType.IPAddress)
        {
          // A matching reject rule wins even if an allow rule also matches.
          foreach (IPv4AddressRule rejectRule in _rejectRules)
          {
            if (rejectRule.IsAddressIncluded(_address))
              return AddressRuleResult.Reject;
          }

          bool inAllowed = false;
          foreach (IPv4AddressRule allowRule in _allowRules)
          {
            if (allowRule.IsAddressIncluded(_address))
              inAllowed = true;
          }

          // With no allow rules at all, every address that is not rejected yields Warn.
          if (!inAllowed)
            return AddressRuleResult.Warn;
          else
            return AddressRuleResult.Valid;
        }

        return AddressRuleResult.Invalid;
      }
    }

    /// <summary>
    /// Check if valid address can be mapped to a valid subnet mask
    /// AddressType must be SubnetMask
    /// </summary>
    public bool IsValidSubnetMask
    {
      get
      {
        GetAddressFromFields();
        if (_validAddress && _addressType == AddressType.SubnetMask)
        {
          // Starts from /32, which is not accepted as a mask.
          byte[] testMask = new byte[4] { 255, 255, 255, 255 };
          if (_address.Equals(new IPAddress(testMask)))
            return false;

          for (int i = 0; i < 31; i++)
          {
            if (testMask[3] != 0)
              testMask[3] = (byte)((testMask[3] << 1) & 255);
            else if (testMask[2] != 0)
              testMask[2] = (byte)((testMask[2] << 1) & 255);
            else if (testMask[1] != 0)
              testMask[1] = (byte)((testMask[1] << 1) & 255);
            else if (testMask[0] != 0)
              testMask[0] = (byte)((testMask[0] << 1) & 255);

            if (_address.Equals(new IPAddress(testMask)))
              return true;
          }

          // The all-zero mask (/0) is checked separately because the loop stops at /1.
          testMask = new byte[4] { 0, 0, 0, 0 };
          if (_address.Equals(new IPAddress(testMask)))
            return true;
        }

        return false;
      }
    }

    /// <summary>
    /// An output string representing all rejected addresses
    /// </summary>
    public string RejectedAddresses
    {
      get
      {
        string retVal = string.Empty;
        // Joins each rule's "base to broadcast" text with newlines; the result is empty when there
        // are no rules.
        foreach (IPv4AddressRule rejectRule in _rejectRules)
        {
          retVal += string.IsNullOrEmpty(retVal) ? string.Empty : Environment.NewLine;
          retVal += rejectRule.ToString();
        }

        return retVal;
      }
    }

    /// <summary>
    /// An output string representing all allowed addresses
    /// </summary>
    public string AllowedAddresses
    {
      get
      {
        string retVal = string.Empty;
        foreach (IPv4AddressRule allowRule in _allowRules)
        {
          retVal += string.IsNullOrEmpty(retVal) ? string.Empty : Environment.NewLine;
          retVal += allowRule.ToString();
        }

        return retVal;
      }
    }

    /// <summary>
    /// Check if address has ending byte of 0 or 255
    /// AddressType must be IPAddress
    /// </summary>
    public bool EndingIs0or255
    {
      get
      {
        GetAddressFromFields();

        if (_validAddress && _addressType == AddressType.IPAddress)
        {
          byte[] bytes = _address.GetAddressBytes();
          return bytes[3] == 0 || bytes[3] == 255;
        }

        return false;
      }
    }

    private void GetAddressFromFields()
    {
      // Joins the fields first to last as txtByte3.txtByte2.txtByte1.txtByte0; an empty field
      // leaves an empty part in the string.
      _validAddress = IPAddress.TryParse(
        DecimalOctet(txtByte3.Text) + "." +
        DecimalOctet(txtByte2.Text) + "." +
        DecimalOctet(txtByte1.Text) + "." +
        DecimalOctet(txtByte0.Text), out _address);
    }

    private static string DecimalOctet(string text)
    {
      // Leading zeros are dropped so the parser reads the field as decimal.
      string trimmed = text.TrimStart('0');
      // "007" becomes "7", "000" becomes "0" because trimming emptied non-empty text, and "" stays
      // "" so an empty field stays empty.
      return (trimmed.Length == 0 && text.Length != 0) ? "0" : trimmed;
    }

    private void SetAddressToFields()
    {
      // Only the dotted IPv4 form splits into four tokens; any other form leaves the fields as
      // they are.
      string[] tokens = _address.ToString().Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
      if (tokens.Length == 4)
      {
        txtByte3.Text = tokens[0].ToString();
        txtByte2.Text = tokens[1].ToString();
        txtByte1.Text = tokens[2].ToString();
        txtByte0.Text = tokens[3].ToString();
      }
    }

    /// <summary>
    /// Create the control
    /// </summary>
    public NetworkAddressCtrl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Create the control
    /// </summary>
    public NetworkAddressCtrl(string address)
    {
      InitializeComponent();
      Address = address;
      if (_address != null)
        SetAddressToFields();
    }

    /// <summary>
    /// Create the control
    /// </summary>
    public NetworkAddressCtrl(IPAddress address)
    {
      InitializeComponent();
      // _validAddress is not set here; the next getter recomputes it from the fields filled below.
      _address = address;
      SetAddressToFields();
    }

    /// <summary>
    /// Handles the first octet. Unlike the other fields, it replaces non-numeric text with 255
    /// rather than 0.
    /// </summary>
    private void txtByte3_TextChanged(object sender, EventArgs e)
    {
      if (txtByte3.Text.Length == 0)
      {
        FireChange();
        return;
      }

      int val;
      if (!int.TryParse(txtByte3.Text, out val))
      {
        MessageBox.Show(Properties.Resources.ValueInvalidByte, Properties.Resources.Warning);
        // Assigning Text raises TextChanged again, and that call then takes the normal path with
        // 255.
        txtByte3.Text = 255.ToString();
        FireChange();
        return;
      }

      if (val > 255)
      {
        MessageBox.Show(Properties.Resources.ValueWarningByte, Properties.Resources.Warning);
        txtByte3.Text = 255.ToString();
        FireChange();
        return;
      }

      // A value over 99 has three digits, so with the caret at the end the field is full and focus
      // moves on, for example after typing "192".
      if (val > 99 && txtByte3.SelectionStart == txtByte3.Text.Length)
      {
        // Moves forward over tab stops only, with no wrap, so the dot boxes are skipped and the
        // last field keeps focus.
        SelectNextControl(txtByte3, true, true, true, false);
      }

      FireChange();
    }

    private void txtByte_TextChanged(object sender, EventArgs e)
    {
      TextBox box = (TextBox)sender;
      if (box.Text.Length == 0)
      {
        FireChange();
        return;
      }

      int val;
      if (!int.TryParse(box.Text, out val))
      {
        MessageBox.Show(Properties.Resources.ValueInvalidByte, Properties.Resources.Warning);
        box.Text = 0.ToString();
        FireChange();
        return;
      }

      if (val > 255)
      {
        MessageBox.Show(Properties.Resources.ValueWarningByte, Properties.Resources.Warning);
        box.Text = 255.ToString();
        FireChange();
        return;
      }

      if (val > 99 && box.SelectionStart == box.Text.Length)
      {
        SelectNextControl(box, true, true, true, false);
      }

      FireChange();
    }

    private void txtByte_KeyPress(object sender, KeyPressEventArgs e)
    {
      TextBox box = (TextBox)sender;
      // Only digits and backspace (char 8) reach the box; other characters, the dot included, are
      // suppressed.
      if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8)
        e.Handled = true;

      if (char.IsDigit(e.KeyChar))
      {
        int val;
        int.TryParse(box.Text, out val);

        // A field above 99 already holds three digits, so another digit is dropped unless some
        // text is selected to be replaced.
        if (val > 99 && box.SelectionLength == 0)
          e.Handled = true;

        if (box.SelectionStart > 2)
          SelectNextControl(box, true, true, true, false);
      }
    }

    private void txtByte_KeyDown(object sender, KeyEventArgs e)
    {
      TextBox box = (TextBox)sender;
      if (e.Control && e.KeyCode == Keys.X)
        box.Cut();

      if (e.Control && e.KeyCode == Keys.C)
        box.Copy();

      // Replaces the whole field only when the clipboard holds digits alone, such as "168" but not
      // "10.0".
      if (e.Control && e.KeyCode == Keys.V && Clipboard.ContainsText())
      {
        Regex rg = new Regex(@"^[0-9]+$");
        if (rg.IsMatch(Clipboard.GetText()))
        {
          box.SelectAll();
          box.Paste();
        }
      }

      if (e.KeyCode == Keys.Space)
      {
        if (box.SelectionStart > 0 &&
            box.SelectionStart == box.Text.Length)
          SelectNextControl(box, true, true, true, false);
      }

      // Up and Left at the start move back a field; Down and Right at the end move forward.
      if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Left)
      {
        if (box.SelectionStart == 0)
          SelectNextControl(box, false, true, true, false);
      }

      if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Right)
      {
        if (box.SelectionStart == box.Text.Length)
          SelectNextControl(box, true, true, true, false);
      }

      // Backspace in an empty field moves to the previous field and re-sends the key so the field
      // that now has focus handles it.
      if (e.KeyCode == Keys.Back && box.Text.Length == 0)
      {
        SelectNextControl(box, false, true, true, false);
        SendKeys.Send("{BACKSPACE}");
      }

      // A dot typed after a non-empty field jumps to the next one; KeyPress then blocks the dot
      // character itself.
      if (e.KeyCode == Keys.Decimal || e.KeyCode == Keys.OemPeriod)
      {
        if (box.Text.Length != 0 && box.SelectionLength == 0 &&
            box.SelectionStart == box.Text.Length)
          SelectNextControl(box, true, true, true, false);
      }
    }

    private void FireChange()
    {
      if (OnChange != null)
        OnChange(this, null);
    }

    /// <summary>
    /// Add an IPv4 address rule. Addresses in the specified scope will be allowed or rejected.
    /// AddressType must be IPAddress
    /// </summary>
    public void AddIPv4AddressRule(IPv4AddressRule rule, AddressRuleType type)
    {
      // Rules are appended without a duplicate check; any other rule type is ignored.
      if (type == AddressRuleType.Reject)
        _rejectRules.Add(rule);

      if (type == AddressRuleType.Allow)
        _allowRules.Add(rule);
    }

    /// <summary>
    /// Get the subnet mask as a 'System.Net.IPAddress' from the CIDR value provided
    /// </summary>
    public static IPAddress CIDRtoMask(int cidr)
    {
      byte[] ret = new byte[4];

      for (int i = 0; i < 4; i++)
      {
        for (int y = 7; y >= 0; y--)
        {
          if (cidr > 0)
          {
            byte ipbyte = (byte)Math.Pow((double)2, y);
            ret[i] += ipbyte;
            cidr--;
          }
        }
        ret[i] = ret[i];
      }

      return new IPAddress(ret);
    }

    /// <summary>
    /// Get the CIDR value from the provided subnet mask
    /// </summary>
    public static int MasktoCIDR(IPAddress mask)
    {
      if (mask.AddressFamily != AddressFamily.InterNetwork)
        return 0;

      int cidr = 0;

      var bits = mask.GetAddressBytes();

      foreach (var octect in bits)
      {
        int remain = octect;
        for (int i = 7; i >= 0; i--)
        {
          if (remain > 0)
            cidr++;
          remain -= (int)Math.Pow((double)2, i);
        }
      }

      return cidr;
    }

    /// <summary>
    /// First bit 0 gives A (0 to 127) and leading bits 10 give B (128 to 191). All else is C,
    /// including 224 and above and null or non-IPv4 input, which no rule includes.
    /// </summary>
    public static CIDRClass DetermineClassFromAddress(IPAddress address)
    {
      IPv4AddressRule ruleA = new IPv4AddressRule(IPAddress.Parse("0.0.0.0"), IPAddress.Parse("128.0.0.0"));
      if (ruleA.IsAddressIncluded(address))
        return CIDRClass.A;

      IPv4AddressRule ruleB = new IPv4AddressRule(IPAddress.Parse("128.0.0.0"), IPAddress.Parse("192.0.0.0"));
      if (ruleB.IsAddressIncluded(address))
        return CIDRClass.B;

      return CIDRClass.C;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Places the octet boxes left to right at x 2, 49, 96 and 143 with TabIndex 0 to 3, so focus
    /// moves from first octet to last. txtByte3 has its own TextChanged handler, the others share
    /// txtByte_TextChanged, and all share the key handlers.
    /// </summary>
    private void InitializeComponent()
    {
      this.txtByte2 = new TextBox();
      this.txtByte3 = new TextBox();
      this.txtByte1 = new TextBox();
      this.txtByte0 = new TextBox();
      this.txtDot1 = new TextBox();
      this.txtDot2 = new TextBox();
      this.txtDot3 = new TextBox();
      this.SuspendLayout();
      //
      // txtByte2
      //
      this.txtByte2.BorderStyle = BorderStyle.None;
      this.txtByte2.Location = new Point(49, 2);
      this.txtByte2.Margin = new Padding(0);
      this.txtByte2.Name = "txtByte2";
      this.txtByte2.Size = new Size(37, 15);
      this.txtByte2.TabIndex = 1;
      this.txtByte2.TextAlign = HorizontalAlignment.Center;
      this.txtByte2.TextChanged += new EventHandler(this.txtByte_TextChanged);
      this.txtByte2.KeyDown += new KeyEventHandler(this.txtByte_KeyDown);
      this.txtByte2.KeyPress += new KeyPressEventHandler(this.txtByte_KeyPress);
      //
      // txtByte3
      //
      this.txtByte3.BorderStyle = BorderStyle.None;
      this.txtByte3.Location = new Point(2, 2);
      this.txtByte3.Margin = new Padding(0);
      this.txtByte3.Name = "txtByte3";
      this.txtByte3.Size = new Size(37, 15);
      this.txtByte3.TabIndex = 0;
      this.txtByte3.TextAlign = HorizontalAlignment.Center;
      this.txtByte3.TextChanged += new EventHandler(this.txtByte3_TextChanged);
      this.txtByte3.KeyDown += new KeyEventHandler(this.txtByte_KeyDown);
      this.txtByte3.KeyPress += new KeyPressEventHandler(this.txtByte_KeyPress);
      //
      // txtByte1
      //
      this.txtByte1.BorderStyle = BorderStyle.None;
      this.txtByte1.Location = new Point(96, 2);
      this.txtByte1.Margin = new Padding(0);
      this.txtByte1.Name = "txtByte1";
      this.txtByte1.Size = new Size(37, 15);
      this.txtByte1.TabIndex = 2;
      this.txtByte1.TextAlign = HorizontalAlignment.Center;
      this.txtByte1.TextChanged += new EventHandler(this.txtByte_TextChanged);
      this.txtByte1.KeyDown += new KeyEventHandler(this.txtByte_KeyDown);
      this.txtByte1.KeyPress += new KeyPressEventHandler(this.txtByte_KeyPress);
      //
      // txtByte0
      //
      this.txtByte0.BorderStyle = BorderStyle.None;
      this.txtByte0.Location = new Point(143, 2);
      this.txtByte0.Margin = new Padding(0);
      this.txtByte0.Name = "txtByte0";
      this.txtByte0.Size = new Size(37, 15);
      this.txtByte0.TabIndex = 3;
      this.txtByte0.TextAlign = HorizontalAlignment.Center;
      this.txtByte0.TextChanged += new EventHandler(this.txtByte_TextChanged);
      this.txtByte0.KeyDown += new KeyEventHandler(this.txtByte_KeyDown);
      this.txtByte0.KeyPress += new KeyPressEventHandler(this.txtByte_KeyPress);
      //
      // txtDot1
      //
      this.txtDot1.BackColor = Color.White;
      this.txtDot1.BorderStyle = BorderStyle.None;
      this.txtDot1.Enabled = false;
      this.txtDot1.Location = new Point(133, 2);
      this.txtDot1.Margin = new Padding(0);
      this.txtDot1.Name = "txtDot1";
      this.txtDot1.Size = new Size(10, 15);
      this.txtDot1.TabIndex = 6;
      this.txtDot1.TabStop = false;
      this.txtDot1.Text = ".";
      this.txtDot1.TextAlign = HorizontalAlignment.Center;
      //
      // txtDot2
      //
      this.txtDot2.BackColor = Color.White;
      this.txtDot2.BorderStyle = BorderStyle.None;
      this.txtDot2.Enabled = false;
      this.txtDot2.Location = new Point(86, 2);
      this.txtDot2.Margin = new Padding(0);
      this.txtDot2.Name = "txtDot2";
      this.txtDot2.Size = new Size(10, 15);
      this.txtDot2.TabIndex = 5;
      this.txtDot2.TabStop = false;
      this.txtDot2.Text = ".";
      this.txtDot2.TextAlign = HorizontalAlignment.Center;
      //
      // txtDot3
      //
      this.txtDot3.BackColor = Color.White;
      this.txtDot3.BorderStyle = BorderStyle.None;
      this.txtDot3.Enabled = false;
      this.txtDot3.Location = new Point(39, 2);
      this.txtDot3.Margin = new Padding(0);
      this.txtDot3.Name = "txtDot3";
      this.txtDot3.Size = new Size(10, 15);
      this.txtDot3.TabIndex = 4;
      this.txtDot3.TabStop = false;
      this.txtDot3.Text = ".";
      this.txtDot3.TextAlign = HorizontalAlignment.Center;
      //
      // NetworkAddressCtrl
      //
      this.AutoScaleDimensions = new SizeF(8F, 16F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.txtDot3);
      this.Controls.Add(this.txtDot2);
      this.Controls.Add(this.txtDot1);
      this.Controls.Add(this.txtByte0);
      this.Controls.Add(this.txtByte1);
      this.Controls.Add(this.txtByte3);
      this.Controls.Add(this.txtByte2);
      this.Name = "NetworkAddressCtrl";
      this.Size = new Size(182, 19);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
