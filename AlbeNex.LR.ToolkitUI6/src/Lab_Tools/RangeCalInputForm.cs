/*
 * Dialog that edits the interferometer automation settings held in a RangeCalPrefs object. The
 * constructor copies the stored flag and host into the controls. The check box enables or disables
 * the host group. OK writes both values back and persists them through SaveToReg. Cancel closes
 * without touching the prefs object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal class RangeCalInputForm : AlbeNex.LR.UI.CLRFormBase
    {
        public RangeCalInputForm(RangeCalPrefs prefs)
        {
            _prefs = prefs;

            InitializeComponent();

            checkUseInterferometer.Checked = _prefs.UseInterferometerAutomation;
            // Setting Checked raises CheckedChanged only when the value actually changes, so an
            // unchecked preference would leave the group enabled; calling the handler directly
            // syncs the group either way.
            checkUserInterferometer_CheckedChanged(this, EventArgs.Empty);

            txtHost.Text = _prefs.InterferometerAutomationHost;
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }

        public string GetLocalStr(string strID)
        {
            return Localizer.GetLocalStr(strID);
        }

        private void btnSelectHost_Click(object sender, EventArgs e)
        {
            string szSelected = AlbeNex.LR.Common.PlatformUtility.BrowseForComputer(ToolkitUI6.Properties.Resources.SelectInterferometerHost, Handle);
            // A null result leaves the host text as it was.
            if (szSelected != null)
                txtHost.Text = szSelected;
        }

        private void checkUserInterferometer_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxInterferometer.Enabled = checkUseInterferometer.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _prefs.UseInterferometerAutomation = checkUseInterferometer.Checked;
            // The host is stored even when automation is unchecked, so it is kept for later use.
            _prefs.InterferometerAutomationHost = txtHost.Text;
            _prefs.SaveToReg();

            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RangeCalInputForm));
            checkUseInterferometer = new CheckBox();
            groupBoxInterferometer = new GroupBox();
            btnSelectHost = new Button();
            label1 = new Label();
            txtHost = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            groupBoxInterferometer.SuspendLayout();
            SuspendLayout();
            //
            // checkUseInterferometer
            //
            checkUseInterferometer.AutoSize = true;
            checkUseInterferometer.Location = new Point(13, 13);
            checkUseInterferometer.Name = "checkUseInterferometer";
            checkUseInterferometer.Size = new Size(169, 17);
            checkUseInterferometer.TabIndex = 0;
            checkUseInterferometer.Text = "Use Interferometer Automation";
            checkUseInterferometer.UseVisualStyleBackColor = true;
            checkUseInterferometer.CheckedChanged += new EventHandler(checkUserInterferometer_CheckedChanged);
            //
            // groupBoxInterferometer
            //
            groupBoxInterferometer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxInterferometer.Controls.Add(btnSelectHost);
            groupBoxInterferometer.Controls.Add(label1);
            groupBoxInterferometer.Controls.Add(txtHost);
            groupBoxInterferometer.Location = new Point(13, 36);
            groupBoxInterferometer.Name = "groupBoxInterferometer";
            groupBoxInterferometer.Size = new Size(286, 69);
            groupBoxInterferometer.TabIndex = 1;
            groupBoxInterferometer.TabStop = false;
            groupBoxInterferometer.Text = "Interferometer";
            //
            // btnSelectHost
            //
            btnSelectHost.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectHost.Location = new Point(242, 25);
            btnSelectHost.Name = "btnSelectHost";
            btnSelectHost.Size = new Size(29, 23);
            btnSelectHost.TabIndex = 2;
            btnSelectHost.Text = "...";
            btnSelectHost.UseVisualStyleBackColor = true;
            btnSelectHost.Click += new EventHandler(btnSelectHost_Click);
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new Point(22, 30);
            label1.Name = "label1";
            label1.Size = new Size(32, 13);
            label1.TabIndex = 0;
            label1.Text = "Host:";
            //
            // txtHost
            //
            txtHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtHost.Location = new Point(60, 27);
            txtHost.Name = "txtHost";
            txtHost.Size = new Size(176, 20);
            txtHost.TabIndex = 1;
            //
            // btnOK
            //
            btnOK.Anchor = AnchorStyles.Top;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(76, 112);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            //
            // btnCancel
            //
            btnCancel.Anchor = AnchorStyles.Top;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(158, 112);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            //
            // RangeCalInputForm
            //
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(309, 144);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(groupBoxInterferometer);
            Controls.Add(checkUseInterferometer);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(325, 178);
            Name = "RangeCalInputForm";
            ShowInTaskbar = false;
            Text = "Input";
            groupBoxInterferometer.ResumeLayout(false);
            groupBoxInterferometer.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private RangeCalPrefs _prefs;
        private IContainer components;
        private CheckBox checkUseInterferometer;
        private GroupBox groupBoxInterferometer;
        private Button btnSelectHost;
        private Label label1;
        private TextBox txtHost;
        private Button btnOK;
        private Button btnCancel;
    }
}
