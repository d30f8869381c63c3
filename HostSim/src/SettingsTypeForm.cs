/*
 * Modal dialog for choosing among cabinet-file, folder and internal system settings. The
 * constructor checks the radio button matching the caller's current type, OK copies the checked
 * choice into the field exposed by SettingsType, and Cancel leaves that field at the constructor's
 * value. Callers read SettingsType after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Simulator;

namespace HostSim
{
    class SettingsTypeForm : Form
    {
        /// <summary>
        /// Starts as the constructor argument and is overwritten only in btnOK_Click.
        /// </summary>
        SystemSettingsType _settingsType;
        public SystemSettingsType SettingsType
        {
            get { return _settingsType; }
        }

        private IContainer components = null;
        private RadioButton radioBaselineCabinet;
        private RadioButton radioBaselineFolder;
        private Button btnOK;
        private RadioButton radioBaselineInternal;
        private Button btnCancel;

        public SettingsTypeForm(SystemSettingsType currentType)
        {
            InitializeComponent();

            _settingsType = currentType;

            // Any other value leaves the Cabinet button checked by InitializeComponent, while
            // _settingsType keeps the passed value.
            switch (currentType)
            {
                case (SystemSettingsType.Cabinet): radioBaselineCabinet.Checked = true; break;
                case (SystemSettingsType.Folder): radioBaselineFolder.Checked = true; break;
                case (SystemSettingsType.Internal): radioBaselineInternal.Checked = true; break;
            }

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // These buttons share one container and exclude each other, so at most one branch
            // assigns.
            if (radioBaselineCabinet.Checked)
            {
                _settingsType = SystemSettingsType.Cabinet;
            }
            if (radioBaselineFolder.Checked)
            {
                _settingsType = SystemSettingsType.Folder;
            }
            if (radioBaselineInternal.Checked)
            {
                _settingsType = SystemSettingsType.Internal;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsTypeForm));
            radioBaselineCabinet = new RadioButton();
            radioBaselineFolder = new RadioButton();
            btnOK = new Button();
            radioBaselineInternal = new RadioButton();
            btnCancel = new Button();
            SuspendLayout();

            radioBaselineCabinet.AutoSize = true;
            radioBaselineCabinet.Checked = true;
            radioBaselineCabinet.Location = new Point(12, 12);
            radioBaselineCabinet.Name = "radioBaselineCabinet";
            radioBaselineCabinet.Size = new Size(122, 17);
            radioBaselineCabinet.TabIndex = 16;
            radioBaselineCabinet.TabStop = true;
            radioBaselineCabinet.Text = "Select a Cabinet File";
            radioBaselineCabinet.UseVisualStyleBackColor = true;

            radioBaselineFolder.AutoSize = true;
            radioBaselineFolder.Location = new Point(12, 35);
            radioBaselineFolder.Name = "radioBaselineFolder";
            radioBaselineFolder.Size = new Size(96, 17);
            radioBaselineFolder.TabIndex = 15;
            radioBaselineFolder.Text = "Select a Folder";
            radioBaselineFolder.UseVisualStyleBackColor = true;

            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Location = new Point(65, 99);
            btnOK.Margin = new Padding(2);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 17;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);

            radioBaselineInternal.AutoSize = true;
            radioBaselineInternal.Location = new Point(12, 58);
            radioBaselineInternal.Name = "radioBaselineInternal";
            radioBaselineInternal.Size = new Size(123, 17);
            radioBaselineInternal.TabIndex = 18;
            radioBaselineInternal.TabStop = true;
            radioBaselineInternal.Text = "Use Internal Settings";
            radioBaselineInternal.UseVisualStyleBackColor = true;

            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Location = new Point(145, 99);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 19;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            ClientSize = new Size(232, 134);
            ControlBox = false;
            Controls.Add(btnCancel);
            Controls.Add(radioBaselineInternal);
            Controls.Add(btnOK);
            Controls.Add(radioBaselineCabinet);
            Controls.Add(radioBaselineFolder);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsTypeForm";
            Text = "Select System Settings Type";
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
