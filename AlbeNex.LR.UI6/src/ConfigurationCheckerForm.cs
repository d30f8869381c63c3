/*
 * Collects what to check (validation against a rule file, comparison with baseline settings, or
 * both) and the instrument address, then turns those choices into a ConfigCheckerArguments and
 * opens the results form with it. UpdateUI keeps the groups, path boxes and Check button in step
 * with the checkboxes, radio buttons and address text. The address is read back through the
 * IPAddress property, which parses the text box on each read. If UI is set before the form is
 * shown, the load handler fills in and locks the connected instrument's address. PreCheck must
 * pass before the results form opens.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Controller6.ConfigChecker;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6.Properties;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Collects the check options and shows the results in a modal ConfigurationCheckerResultsForm.
    /// </summary>
    internal class ConfigurationCheckerForm : Form
    {
        #region Construction

        public ConfigurationCheckerForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// UpdateUI is called explicitly because the designer sets the default Checked values
        /// before it attaches the CheckedChanged handlers, so no event fires for them. With the
        /// defaults and an empty address, the rule-file group is enabled, the baseline group is
        /// disabled, and Check stays disabled because empty text parses to IPAddress.None.
        /// </summary>
        private void ConfigurationCheckerForm_Load(object sender, EventArgs e)
        {
            // UI may be null; then the operator types the address. When connected, the box is
            // locked so the check targets the connected instrument.
            if (null != UI && UI.Controller.Session.Connection.Connected)
            {
                // use active LR IP
                this.IPAddress = UI.Controller.Session.Connection.ConnectedEndPoint.Address;
                // Assigning IPAddress raises TextChanged, which already runs UpdateUI once.
                // Disabling the box afterwards keeps the address fixed to the connected
                // instrument.
                txtIPAddress.Enabled = false;
            }

            // update control states
            UpdateUI(this, null);
        }

        /// <summary>
        /// Wired to the action checkboxes, the radio buttons and the address text, so Check is
        /// re-evaluated on every edit.
        /// </summary>
        private void UpdateUI(object sender, EventArgs e)
        {
            // panel enabled
            groupBoxRuleFile.Enabled = chkRuleFileAction.Checked;
            // A disabled group box also disables its children, so the radio buttons and path rows
            // inside stay unusable while their action is unchecked, even when their own Enabled
            // flag is true.
            groupBoxBaseline.Enabled = chkBaselineAction.Checked;

            // Only the row for the selected radio button can be edited. The other row keeps its
            // text, which btnCheck_Click still copies into the arguments.
            txtCustomRuleFile.Enabled = radioCustomRuleFile.Checked;
            btnChooseCustomRuleFile.Enabled = radioCustomRuleFile.Checked;

            txtBaselineFolder.Enabled = radioBaselineFolder.Checked;
            btnChooseBaselineFolder.Enabled = radioBaselineFolder.Checked;
            txtBaselineCabinet.Enabled = radioBaselineCabinet.Checked;
            btnChooseBaselineCabinet.Enabled = radioBaselineCabinet.Checked;

            // Reference comparison: it catches the IPAddress.None instance the getter returns when
            // parsing fails.
            btnCheck.Enabled = (chkBaselineAction.Checked || chkRuleFileAction.Checked) &&
                               IPAddress != IPAddress.None;
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            // construct checker
            ConfigCheckerArguments checkerArgs = new ConfigCheckerArguments();
            // Null when opened without a UI; the address is then the only target.
            checkerArgs.Controller = null != UI ? UI.Controller : null;

            checkerArgs.IPAddress = IPAddress;

            if (chkRuleFileAction.Checked)
            {
                // Actions is a flag set, and each checked action ORs in its bit. With both boxes
                // checked the result is ValidateFile | CompareBaseline.
                checkerArgs.Actions |= ConfigCheckerArguments.ConfigCheckerActions.ValidateFile;

                // validate against default or custom rules
                checkerArgs.UseDefaultRules = radioDefaultRules.Checked;
                // Copied even when default rules are chosen; UseDefaultRules decides which
                // applies.
                checkerArgs.CustomRuleFile = txtCustomRuleFile.Text;
            }
            else
            {
                // Clearing the bit explicitly keeps the action off whatever value a new arguments
                // object starts with.
                checkerArgs.Actions &= ~ConfigCheckerArguments.ConfigCheckerActions.ValidateFile;
            }

            if (chkBaselineAction.Checked)
            {
                checkerArgs.Actions |= ConfigCheckerArguments.ConfigCheckerActions.CompareBaseline;

                // compare against baseline folder or cabinet file
                checkerArgs.UseBaselineFolder = radioBaselineFolder.Checked;
                checkerArgs.BaselineFolder = txtBaselineFolder.Text;
                // Both paths are passed; UseBaselineFolder tells which one applies.
                checkerArgs.BaselineCabinetFile = txtBaselineCabinet.Text;
            }
            else
            {
                checkerArgs.Actions &= ~ConfigCheckerArguments.ConfigCheckerActions.CompareBaseline;
            }

            // run precheck
            string sError;
            // On failure this form stays open with the operator's settings intact.
            if (!checkerArgs.PreCheck(out sError))
            {
                // The text from PreCheck is shown unchanged, and Check can be pressed again after
                // the operator edits the settings.
                MessageBox.Show(sError, Resources.ConfigChecker_PrecheckFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // initialize and show results dialog
            using (ConfigurationCheckerResultsForm frm = new ConfigurationCheckerResultsForm())
            {
                // The using block disposes the results form once its modal run ends.
                frm.UI = _ui;
                frm.Arguments = checkerArgs;
                // This call blocks until the results form closes. btnCheck sets no DialogResult,
                // so this form then stays open and another check can be run.
                frm.ShowDialog();
            }
        }

        private void btnChooseCustomRuleFile_Click(object sender, EventArgs e)
        {
            // The path box changes only on OK; cancelling the dialog keeps the earlier text.
            if (DialogResult.OK == openFileDialogCustomRuleFile.ShowDialog())
            {
                txtCustomRuleFile.Text = openFileDialogCustomRuleFile.FileName;
            }
        }

        private void btnChooseBaselineFolder_Click(object sender, EventArgs e)
        {
            // Same as the rule-file chooser: the folder text changes only when the browser returns
            // OK.
            if (DialogResult.OK == folderBrowserDialogBaselineFolder.ShowDialog())
            {
                txtBaselineFolder.Text = folderBrowserDialogBaselineFolder.SelectedPath;
            }
        }

        private void btnChooseBaselineCabinet_Click(object sender, EventArgs e)
        {
            // Same pattern for the cabinet file; its dialog filter offers .cab files first.
            if (DialogResult.OK == openFileDialogBaselineCabinet.ShowDialog())
            {
                txtBaselineCabinet.Text = openFileDialogBaselineCabinet.FileName;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Read by the load handler and passed on to the results form, so it needs to be set before
        /// ShowDialog.
        /// </summary>
        public IClrUI UI
        {
            get { return _ui; }
            set { _ui = value; }
        }
        /// <summary>
        /// Setting this property raises TextChanged on the address box, so the Check button is
        /// re-evaluated straight away.
        /// </summary>
        public IPAddress IPAddress
        {
            // Re-parsed from the text on every read and never throws; IPv4 and IPv6 text are both
            // accepted.
            get { try { return IPAddress.Parse(txtIPAddress.Text); } catch (Exception) { return IPAddress.None; } }
            // value must not be null.
            set { txtIPAddress.Text = value.ToString(); }
        }

        #endregion

        #region Data members

        private IClrUI _ui;

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationCheckerForm));
            this.label1 = new System.Windows.Forms.Label();
            this.radioDefaultRules = new System.Windows.Forms.RadioButton();
            this.radioCustomRuleFile = new System.Windows.Forms.RadioButton();
            this.txtCustomRuleFile = new System.Windows.Forms.TextBox();
            this.btnChooseCustomRuleFile = new System.Windows.Forms.Button();
            this.groupBoxRuleFile = new System.Windows.Forms.GroupBox();
            this.chkRuleFileAction = new System.Windows.Forms.CheckBox();
            this.groupBoxBaseline = new System.Windows.Forms.GroupBox();
            this.radioBaselineCabinet = new System.Windows.Forms.RadioButton();
            this.radioBaselineFolder = new System.Windows.Forms.RadioButton();
            this.btnChooseBaselineCabinet = new System.Windows.Forms.Button();
            this.txtBaselineCabinet = new System.Windows.Forms.TextBox();
            this.btnChooseBaselineFolder = new System.Windows.Forms.Button();
            this.txtBaselineFolder = new System.Windows.Forms.TextBox();
            this.chkBaselineAction = new System.Windows.Forms.CheckBox();
            this.btnCheck = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtIPAddress = new System.Windows.Forms.TextBox();
            this.folderBrowserDialogBaselineFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialogCustomRuleFile = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogBaselineCabinet = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxRuleFile.SuspendLayout();
            this.groupBoxBaseline.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "LR IP Address:";
            // 
            // radioDefaultRules
            // 
            this.radioDefaultRules.AutoSize = true;
            this.radioDefaultRules.Checked = true;
            this.radioDefaultRules.Location = new System.Drawing.Point(25, 20);
            this.radioDefaultRules.Name = "radioDefaultRules";
            this.radioDefaultRules.Size = new System.Drawing.Size(228, 17);
            this.radioDefaultRules.TabIndex = 0;
            this.radioDefaultRules.TabStop = true;
            this.radioDefaultRules.Text = "Check LR configuration using default rules.";
            this.radioDefaultRules.UseVisualStyleBackColor = true;
            this.radioDefaultRules.CheckedChanged += new System.EventHandler(this.UpdateUI);
            // 
            // radioCustomRuleFile
            // 
            this.radioCustomRuleFile.AutoSize = true;
            this.radioCustomRuleFile.Location = new System.Drawing.Point(25, 43);
            this.radioCustomRuleFile.Name = "radioCustomRuleFile";
            this.radioCustomRuleFile.Size = new System.Drawing.Size(260, 17);
            this.radioCustomRuleFile.TabIndex = 1;
            this.radioCustomRuleFile.Text = "Check LR configuration using this custom rule file:";
            this.radioCustomRuleFile.UseVisualStyleBackColor = true;
            this.radioCustomRuleFile.CheckedChanged += new System.EventHandler(this.UpdateUI);
            // 
            // txtCustomRuleFile
            // 
            this.txtCustomRuleFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.txtCustomRuleFile.Location = new System.Drawing.Point(39, 65);
            this.txtCustomRuleFile.Name = "txtCustomRuleFile";
            this.txtCustomRuleFile.Size = new System.Drawing.Size(235, 20);
            this.txtCustomRuleFile.TabIndex = 2;
            // 
            // btnChooseCustomRuleFile
            // 
            this.btnChooseCustomRuleFile.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnChooseCustomRuleFile.Location = new System.Drawing.Point(280, 62);
            this.btnChooseCustomRuleFile.Name = "btnChooseCustomRuleFile";
            this.btnChooseCustomRuleFile.Size = new System.Drawing.Size(24, 23);
            this.btnChooseCustomRuleFile.TabIndex = 3;
            this.btnChooseCustomRuleFile.Text = "...";
            this.btnChooseCustomRuleFile.UseVisualStyleBackColor = true;
            this.btnChooseCustomRuleFile.Click += new System.EventHandler(this.btnChooseCustomRuleFile_Click);
            // 
            // groupBoxRuleFile
            // 
            this.groupBoxRuleFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.groupBoxRuleFile.Controls.Add(this.radioDefaultRules);
            this.groupBoxRuleFile.Controls.Add(this.btnChooseCustomRuleFile);
            this.groupBoxRuleFile.Controls.Add(this.radioCustomRuleFile);
            this.groupBoxRuleFile.Controls.Add(this.txtCustomRuleFile);
            this.groupBoxRuleFile.Location = new System.Drawing.Point(12, 50);
            this.groupBoxRuleFile.Name = "groupBoxRuleFile";
            this.groupBoxRuleFile.Size = new System.Drawing.Size(318, 101);
            this.groupBoxRuleFile.TabIndex = 2;
            this.groupBoxRuleFile.TabStop = false;
            // 
            // chkRuleFileAction
            // 
            this.chkRuleFileAction.AutoSize = true;
            this.chkRuleFileAction.Checked = true;
            this.chkRuleFileAction.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRuleFileAction.Location = new System.Drawing.Point(24, 50);
            this.chkRuleFileAction.Name = "chkRuleFileAction";
            this.chkRuleFileAction.Size = new System.Drawing.Size(212, 17);
            this.chkRuleFileAction.TabIndex = 3;
            this.chkRuleFileAction.Text = "Check LR Configuration against rule file";
            this.chkRuleFileAction.UseVisualStyleBackColor = true;
            this.chkRuleFileAction.CheckedChanged += new System.EventHandler(this.UpdateUI);
            // 
            // groupBoxBaseline
            // 
            this.groupBoxBaseline.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.groupBoxBaseline.Controls.Add(this.radioBaselineCabinet);
            this.groupBoxBaseline.Controls.Add(this.radioBaselineFolder);
            this.groupBoxBaseline.Controls.Add(this.btnChooseBaselineCabinet);
            this.groupBoxBaseline.Controls.Add(this.txtBaselineCabinet);
            this.groupBoxBaseline.Controls.Add(this.btnChooseBaselineFolder);
            this.groupBoxBaseline.Controls.Add(this.txtBaselineFolder);
            this.groupBoxBaseline.Location = new System.Drawing.Point(12, 157);
            this.groupBoxBaseline.Name = "groupBoxBaseline";
            this.groupBoxBaseline.Size = new System.Drawing.Size(318, 134);
            this.groupBoxBaseline.TabIndex = 4;
            this.groupBoxBaseline.TabStop = false;
            // 
            // radioBaselineCabinet
            // 
            this.radioBaselineCabinet.AutoSize = true;
            this.radioBaselineCabinet.Location = new System.Drawing.Point(25, 76);
            this.radioBaselineCabinet.Name = "radioBaselineCabinet";
            this.radioBaselineCabinet.Size = new System.Drawing.Size(222, 17);
            this.radioBaselineCabinet.TabIndex = 6;
            this.radioBaselineCabinet.Text = "Check LR configuration using cabinet file:";
            this.radioBaselineCabinet.UseVisualStyleBackColor = true;
            this.radioBaselineCabinet.CheckedChanged += new System.EventHandler(this.UpdateUI);
            // 
            // radioBaselineFolder
            // 
            this.radioBaselineFolder.AutoSize = true;
            this.radioBaselineFolder.Checked = true;
            this.radioBaselineFolder.Location = new System.Drawing.Point(25, 25);
            this.radioBaselineFolder.Name = "radioBaselineFolder";
            this.radioBaselineFolder.Size = new System.Drawing.Size(236, 17);
            this.radioBaselineFolder.TabIndex = 5;
            this.radioBaselineFolder.TabStop = true;
            this.radioBaselineFolder.Text = "Check LR configuration using settings folder:";
            this.radioBaselineFolder.UseVisualStyleBackColor = true;
            this.radioBaselineFolder.CheckedChanged += new System.EventHandler(this.UpdateUI);
            // 
            // btnChooseBaselineCabinet
            // 
            this.btnChooseBaselineCabinet.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnChooseBaselineCabinet.Location = new System.Drawing.Point(280, 97);
            this.btnChooseBaselineCabinet.Name = "btnChooseBaselineCabinet";
            this.btnChooseBaselineCabinet.Size = new System.Drawing.Size(24, 23);
            this.btnChooseBaselineCabinet.TabIndex = 4;
            this.btnChooseBaselineCabinet.Text = "...";
            this.btnChooseBaselineCabinet.UseVisualStyleBackColor = true;
            this.btnChooseBaselineCabinet.Click += new System.EventHandler(this.btnChooseBaselineCabinet_Click);
            // 
            // txtBaselineCabinet
            // 
            this.txtBaselineCabinet.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.txtBaselineCabinet.Location = new System.Drawing.Point(39, 99);
            this.txtBaselineCabinet.Name = "txtBaselineCabinet";
            this.txtBaselineCabinet.Size = new System.Drawing.Size(235, 20);
            this.txtBaselineCabinet.TabIndex = 3;
            // 
            // btnChooseBaselineFolder
            // 
            this.btnChooseBaselineFolder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnChooseBaselineFolder.Location = new System.Drawing.Point(280, 46);
            this.btnChooseBaselineFolder.Name = "btnChooseBaselineFolder";
            this.btnChooseBaselineFolder.Size = new System.Drawing.Size(24, 23);
            this.btnChooseBaselineFolder.TabIndex = 2;
            this.btnChooseBaselineFolder.Text = "...";
            this.btnChooseBaselineFolder.UseVisualStyleBackColor = true;
            this.btnChooseBaselineFolder.Click += new System.EventHandler(this.btnChooseBaselineFolder_Click);
            // 
            // txtBaselineFolder
            // 
            this.txtBaselineFolder.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.txtBaselineFolder.Location = new System.Drawing.Point(39, 49);
            this.txtBaselineFolder.Name = "txtBaselineFolder";
            this.txtBaselineFolder.Size = new System.Drawing.Size(235, 20);
            this.txtBaselineFolder.TabIndex = 1;
            // 
            // chkBaselineAction
            // 
            this.chkBaselineAction.AutoSize = true;
            this.chkBaselineAction.Location = new System.Drawing.Point(24, 157);
            this.chkBaselineAction.Name = "chkBaselineAction";
            this.chkBaselineAction.Size = new System.Drawing.Size(239, 17);
            this.chkBaselineAction.TabIndex = 5;
            this.chkBaselineAction.Text = "Check LR Configuration against baseline files";
            this.chkBaselineAction.UseVisualStyleBackColor = true;
            this.chkBaselineAction.CheckedChanged += new System.EventHandler(this.UpdateUI);
            // 
            // btnCheck
            // 
            this.btnCheck.Location = new System.Drawing.Point(85, 306);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(75, 23);
            this.btnCheck.TabIndex = 6;
            this.btnCheck.Text = "Check";
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(183, 306);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtIPAddress
            // 
            this.txtIPAddress.Location = new System.Drawing.Point(96, 12);
            this.txtIPAddress.Name = "txtIPAddress";
            this.txtIPAddress.Size = new System.Drawing.Size(119, 20);
            this.txtIPAddress.TabIndex = 1;
            this.txtIPAddress.TextChanged += new System.EventHandler(this.UpdateUI);
            // 
            // folderBrowserDialogBaselineFolder
            // 
            this.folderBrowserDialogBaselineFolder.Description = "Select the folder which contains the baseline settings";
            this.folderBrowserDialogBaselineFolder.ShowNewFolderButton = false;
            // 
            // openFileDialogCustomRuleFile
            // 
            this.openFileDialogCustomRuleFile.Filter = "Text Files|*.txt|All files|*.*";
            this.openFileDialogCustomRuleFile.Title = "Select a configuration verification rule file";
            // 
            // openFileDialogBaselineCabinet
            // 
            this.openFileDialogBaselineCabinet.Filter = "Cabinet Files|*.cab|All files|*.*";
            // 
            // ConfigurationCheckerForm
            // 
            this.AcceptButton = this.btnCheck;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(342, 342);
            this.ControlBox = false;
            this.Controls.Add(this.txtIPAddress);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.chkBaselineAction);
            this.Controls.Add(this.groupBoxBaseline);
            this.Controls.Add(this.chkRuleFileAction);
            this.Controls.Add(this.groupBoxRuleFile);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(357, 313);
            this.Name = "ConfigurationCheckerForm";
            this.Text = "Verify Configuration Files";
            this.Load += new System.EventHandler(this.ConfigurationCheckerForm_Load);
            this.groupBoxRuleFile.ResumeLayout(false);
            this.groupBoxRuleFile.PerformLayout();
            this.groupBoxBaseline.ResumeLayout(false);
            this.groupBoxBaseline.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IContainer components;
        private Label label1;
        private RadioButton radioDefaultRules;
        private RadioButton radioCustomRuleFile;
        private TextBox txtCustomRuleFile;
        private Button btnChooseCustomRuleFile;
        private GroupBox groupBoxRuleFile;
        private CheckBox chkRuleFileAction;
        private GroupBox groupBoxBaseline;
        private Button btnChooseBaselineFolder;
        private TextBox txtBaselineFolder;
        private CheckBox chkBaselineAction;
        private Button btnCheck;
        private Button btnCancel;
        private TextBox txtIPAddress;
        private FolderBrowserDialog folderBrowserDialogBaselineFolder;
        private OpenFileDialog openFileDialogCustomRuleFile;
        private RadioButton radioBaselineCabinet;
        private RadioButton radioBaselineFolder;
        private Button btnChooseBaselineCabinet;
        private TextBox txtBaselineCabinet;
        private OpenFileDialog openFileDialogBaselineCabinet;

        #endregion
    }
}
