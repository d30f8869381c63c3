/*
 * A dialog that shows the session's current user level and lets the operator switch to Normal,
 * Advanced or Service by passing the typed password to the controller session's ChangeUserLevel.
 * Load refreshes the level label and password menu from the session, preselects the requested
 * level when InSitu is set, and then runs the password-reset check for both levels. That check
 * reads and retires binary values under the machine-wide registry key and uses a per-user flag so
 * the warning appears at most once. The radio-button handlers keep only the chosen level's
 * password box enabled. The menu, enabled only at Service level, opens a password-change dialog
 * for Advanced or Service.
 */
using Microsoft.Win32;
using AlbeNex.LR.Common;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Security.Principal;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    internal class UserLevelForm : CLRFormBase
    {
        private IContainer components;

        private Label lblCurrentLevel;

        private GroupBox groupBox1;

        private GroupBox groupBox2;

        private Button btnClose;

        private Button btnChange;

        private Label label3;

        private Label label2;

        private MaskedTextBox txtPwdAdvanced;

        private Label label1;

        private MaskedTextBox txtPwdService;

        private RadioButton radioService;

        private RadioButton radioAdvanced;

        private RadioButton radioNormal;

        private MenuStrip menuStrip1;

        private ToolStripMenuItem securityToolStripMenuItem;

        private ToolStripMenuItem changeAdvancedPasswordToolStripMenuItem;

        private ToolStripMenuItem changeServicePasswordToolStripMenuItem;

        /// <summary>
        /// When true, Load preselects the requested level and a successful change closes the form
        /// instead of leaving it open.
        /// </summary>
        private bool _inSitu;

        /// <summary>
        /// Read only in Load and only when InSitu is set; a value of Normal selects no radio
        /// button.
        /// </summary>
        private AlbeNex.LR.Core.UserLevel _requestedLevel;

        public bool InSitu
        {
            get
            {
                return this._inSitu;
            }
            set
            {
                this._inSitu = value;
            }
        }

        /// <summary>
        /// Must be set before the form loads, because only Load reads it.
        /// </summary>
        public AlbeNex.LR.Core.UserLevel RequestedLevel
        {
            get
            {
                return this._requestedLevel;
            }
            set
            {
                this._requestedLevel = value;
            }
        }

        public UserLevelForm()
        {
            // Service is the default; Load only uses this when InSitu is set.
            this._requestedLevel = AlbeNex.LR.Core.UserLevel.Service;
            this.InitializeComponent();
        }

        /// <summary>
        /// Maps the checked radio button to a level and sends that level's own password box text,
        /// so text typed in the other box is ignored. If no radio button is checked, no call is
        /// made and success stays true, so the form behaves as after a successful change.
        /// </summary>
        private void btnChange_Click(object sender, EventArgs e)
        {
            // Stays true for Normal, which needs no password and whose result is not checked.
            bool success = true;
            if (this.radioNormal.Checked)
            {
                // The empty password and the ignored return value mean this branch never reaches
                // the failure message.
                base.Controller.Session.ChangeUserLevel(AlbeNex.LR.Core.UserLevel.Normal, "");
            }
            else if (!this.radioAdvanced.Checked)
            {
                if (this.radioService.Checked)
                {
                    success = base.Controller.Session.ChangeUserLevel(AlbeNex.LR.Core.UserLevel.Service, this.txtPwdService.Text);
                }
            }
            else
            {
                success = base.Controller.Session.ChangeUserLevel(AlbeNex.LR.Core.UserLevel.Advanced, this.txtPwdAdvanced.Text);
            }
            // Refreshed before the failure message so the label and menu match the session's level
            // whatever the outcome.
            this.UpdateCurrentUserLevelUI();
            if (!success)
            {
                System.Windows.Forms.MessageBox.Show(Resources.IncorrectPasswordSupplied, Resources.UserLevelChangeDenied, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Both password boxes are cleared on failure, not only the one that was used.
                MaskedTextBox maskedTextBox = this.txtPwdAdvanced;
                MaskedTextBox maskedTextBox1 = this.txtPwdService;
                string str = "";
                maskedTextBox1.Text = str;
                maskedTextBox.Text = str;
                return;
            }
            // In-situ use closes the dialog once the level is granted; otherwise it stays open for
            // further changes.
            if (this.InSitu)
            {
                base.Close();
            }
            else
            {
                this.btnClose.Focus();
            }
        }

        /// <summary>
        /// The child dialog gets this form's UI and Controller plus the level whose password it
        /// edits; the using block disposes it once the modal ShowDialog returns.
        /// </summary>
        private void changeAdvancedPasswordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (ChangePasswordForm form = new ChangePasswordForm())
            {
                form.UI = base.UI;
                form.Controller = this.Controller;
                form.UserLevel = AlbeNex.LR.Core.UserLevel.Advanced;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Same pattern as the Advanced handler, differing only in the level passed to the dialog.
        /// </summary>
        private void changeServicePasswordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (ChangePasswordForm form = new ChangePasswordForm())
            {
                form.UI = base.UI;
                form.Controller = this.Controller;
                form.UserLevel = AlbeNex.LR.Core.UserLevel.Service;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Returns true only when a password for this level still sits as a binary value under the
        /// machine-wide key and no non-default password exists for it in the current store. A
        /// binary old value is deleted even when false is returned, so the notice can trigger at
        /// most once per level.
        /// </summary>
        private static bool CheckNeedToNotifyPasswordReset(AlbeNex.LR.Core.UserLevel lvl)
        {
            // Set only by the read below. It controls both the delete step and the final result,
            // so a read failure means nothing is deleted and false is returned.
            bool needToRetire = false;
            try
            {
                // Opened read-only first, so the check itself needs no write access to HKLM.
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\AlbeNex\\LR"))
                {
                    // When the value is absent, GetValueKind throws; the catch below then leaves
                    // needToRetire false, so nothing is deleted or reported.
                    needToRetire = regKey != null && regKey.GetValueKind(lvl.ToString()) == RegistryValueKind.Binary;
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Error retrieving old location password for user level {0}.", lvl.ToString()), ex);
            }
            if (needToRetire)
            {
                try
                {
                    // Opening HKLM for writing can fail without elevated rights; the catch reports
                    // it and the result is still computed from the read above.
                    using (RegistryKey regKey1 = Registry.LocalMachine.OpenSubKey("Software\\AlbeNex\\LR", true))
                    {
                        // The value name is the level's enum name, matching the name checked by
                        // GetValueKind above.
                        regKey1.DeleteValue(lvl.ToString());
                    }
                }
                catch (Exception ex1)
                {
                    MError.Dismiss(string.Format("Failed to delete old location password for user level {0}.", lvl.ToString()), ex1);
                }
            }
            // Stays false when the lookup throws. Example: binary old value found and the lookup
            // fails gives needToRetire true and newExists false, so the method returns true.
            bool newExists = false;
            try
            {
                newExists = AlbeNex.LR.Core.ChangeUserLevel.NonDefaultPasswordExists(lvl);
            }
            catch (Exception ex2)
            {
                MError.Dismiss(string.Format("Error retrieving new location password for user level {0}.", lvl.ToString()), ex2);
            }
            // Equivalent to needToRetire && !newExists.
            return (!needToRetire ? false : !newExists);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads the per-user flag and then always sets it to 1, so any later call returns true.
        /// Calling this marks the notice as shown.
        /// </summary>
        private bool HasPasswordResetWarningBeenShownPreviously()
        {
            // Stays false if the registry access throws, so in that case the warning is shown on
            // every Load that detects a reset.
            bool alreadyShown = false;
            try
            {
                // CreateSubKey opens the key or creates it under the current user's hive, so the
                // flag can be written even on a first run.
                using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR"))
                {
                    if (regKey != null)
                    {
                        object value = regKey.GetValue("HaveShownPasswordResetWarning");
                        // Only a nonzero DWORD counts as shown; a missing value or one of another
                        // type is treated as not shown.
                        alreadyShown = (value == null || value.GetType() != typeof(int) ? false : (int)value != 0);
                        // Written after the read, so the value returned reflects the state before
                        // this call.
                        regKey.SetValue("HaveShownPasswordResetWarning", 1, RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Error retrieving 'HaveShownPasswordResetWarning'", ex);
            }
            return alreadyShown;
        }

        /// <summary>
        /// Designer layout. btnChange is the AcceptButton, so Enter in a password box triggers the
        /// change. btnClose is the CancelButton with DialogResult OK, so Escape or Close ends a
        /// modal showing with OK. All three radios share one CheckedChanged handler. The
        /// placeholder label text "Normal" is replaced from resources on Load.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(UserLevelForm));
            this.lblCurrentLevel = new Label();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.btnChange = new Button();
            this.label3 = new Label();
            this.label2 = new Label();
            this.txtPwdAdvanced = new MaskedTextBox();
            this.label1 = new Label();
            this.txtPwdService = new MaskedTextBox();
            this.radioService = new RadioButton();
            this.radioAdvanced = new RadioButton();
            this.radioNormal = new RadioButton();
            this.btnClose = new Button();
            this.menuStrip1 = new MenuStrip();
            this.securityToolStripMenuItem = new ToolStripMenuItem();
            this.changeAdvancedPasswordToolStripMenuItem = new ToolStripMenuItem();
            this.changeServicePasswordToolStripMenuItem = new ToolStripMenuItem();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            base.SuspendLayout();
            this.lblCurrentLevel.AutoSize = true;
            this.lblCurrentLevel.Location = new Point(17, 26);
            this.lblCurrentLevel.Name = "lblCurrentLevel";
            this.lblCurrentLevel.Size = new System.Drawing.Size(40, 13);
            this.lblCurrentLevel.TabIndex = 1;
            this.lblCurrentLevel.Text = "Normal";
            this.groupBox1.Controls.Add(this.lblCurrentLevel);
            this.groupBox1.Location = new Point(12, 35);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(283, 56);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Current Permission Level";
            this.groupBox2.Controls.Add(this.btnChange);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.txtPwdAdvanced);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.txtPwdService);
            this.groupBox2.Controls.Add(this.radioService);
            this.groupBox2.Controls.Add(this.radioAdvanced);
            this.groupBox2.Controls.Add(this.radioNormal);
            this.groupBox2.Location = new Point(12, 97);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(283, 164);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Desired Permission Level";
            this.btnChange.Location = new Point(20, 121);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(243, 23);
            this.btnChange.TabIndex = 8;
            this.btnChange.Text = "Change Permission Level";
            this.btnChange.UseVisualStyleBackColor = true;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            this.label3.AutoSize = true;
            this.label3.Location = new Point(101, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(122, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "(No Password Required)";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(101, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Password:";
            this.txtPwdAdvanced.Location = new Point(163, 57);
            this.txtPwdAdvanced.Name = "txtPwdAdvanced";
            this.txtPwdAdvanced.PasswordChar = '*';
            this.txtPwdAdvanced.Size = new System.Drawing.Size(100, 20);
            this.txtPwdAdvanced.TabIndex = 5;
            this.txtPwdAdvanced.UseSystemPasswordChar = true;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(101, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Password:";
            this.txtPwdService.Location = new Point(163, 88);
            this.txtPwdService.Name = "txtPwdService";
            this.txtPwdService.PasswordChar = '*';
            this.txtPwdService.Size = new System.Drawing.Size(100, 20);
            this.txtPwdService.TabIndex = 3;
            this.txtPwdService.UseSystemPasswordChar = true;
            this.radioService.AutoSize = true;
            this.radioService.Location = new Point(20, 89);
            this.radioService.Name = "radioService";
            this.radioService.Size = new System.Drawing.Size(61, 17);
            this.radioService.TabIndex = 2;
            this.radioService.TabStop = true;
            this.radioService.Text = "&Service";
            this.radioService.UseVisualStyleBackColor = true;
            this.radioService.CheckedChanged += new System.EventHandler(this.radioLevel_CheckChanged);
            this.radioService.Enter += new System.EventHandler(this.radioService_Enter);
            this.radioAdvanced.AutoSize = true;
            this.radioAdvanced.Location = new Point(20, 58);
            this.radioAdvanced.Name = "radioAdvanced";
            this.radioAdvanced.Size = new System.Drawing.Size(74, 17);
            this.radioAdvanced.TabIndex = 1;
            this.radioAdvanced.TabStop = true;
            this.radioAdvanced.Text = "&Advanced";
            this.radioAdvanced.UseVisualStyleBackColor = true;
            this.radioAdvanced.CheckedChanged += new System.EventHandler(this.radioLevel_CheckChanged);
            this.radioAdvanced.Enter += new System.EventHandler(this.radioAdvanced_Enter);
            this.radioNormal.AutoSize = true;
            this.radioNormal.Location = new Point(20, 26);
            this.radioNormal.Name = "radioNormal";
            this.radioNormal.Size = new System.Drawing.Size(58, 17);
            this.radioNormal.TabIndex = 0;
            this.radioNormal.TabStop = true;
            this.radioNormal.Text = "&Normal";
            this.radioNormal.UseVisualStyleBackColor = true;
            this.radioNormal.CheckedChanged += new System.EventHandler(this.radioLevel_CheckChanged);
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new Point(116, 271);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.securityToolStripMenuItem });
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(307, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            this.securityToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.changeAdvancedPasswordToolStripMenuItem, this.changeServicePasswordToolStripMenuItem });
            this.securityToolStripMenuItem.Name = "securityToolStripMenuItem";
            this.securityToolStripMenuItem.Size = new System.Drawing.Size(118, 20);
            this.securityToolStripMenuItem.Text = "Change Passwords";
            this.changeAdvancedPasswordToolStripMenuItem.Name = "changeAdvancedPasswordToolStripMenuItem";
            this.changeAdvancedPasswordToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
            this.changeAdvancedPasswordToolStripMenuItem.Text = "Change 'Advanced' Password...";
            this.changeAdvancedPasswordToolStripMenuItem.Click += new System.EventHandler(this.changeAdvancedPasswordToolStripMenuItem_Click);
            this.changeServicePasswordToolStripMenuItem.Name = "changeServicePasswordToolStripMenuItem";
            this.changeServicePasswordToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
            this.changeServicePasswordToolStripMenuItem.Text = "Change 'Service' Password...";
            this.changeServicePasswordToolStripMenuItem.Click += new System.EventHandler(this.changeServicePasswordToolStripMenuItem_Click);
            base.AcceptButton = this.btnChange;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnClose;
            base.ClientSize = new System.Drawing.Size(307, 308);
            base.Controls.Add(this.btnClose);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.menuStrip1);
            base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            base.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(323, 342);
            base.Name = "UserLevelForm";
            base.ShowInTaskbar = false;
            this.Text = "User Permission Level";
            base.Load += new System.EventHandler(this.UserLevelForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Returns whether the current Windows identity is in the built-in Administrators role; any
        /// exception while querying the identity yields false rather than propagating.
        /// </summary>
        private static bool IsRunningAsOSAdmin()
        {
            bool flag;
            try
            {
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                flag = (new WindowsPrincipal(current)).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                flag = false;
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Moving focus onto the Advanced radio button passes it on to the matching password box,
        /// so keyboard users land straight in the field they need.
        /// </summary>
        private void radioAdvanced_Enter(object sender, EventArgs e)
        {
            this.txtPwdAdvanced.Focus();
        }

        /// <summary>
        /// Bound to all three radio buttons and fires for both the cleared and the newly checked
        /// one, so it reads the current state instead of the sender.
        /// </summary>
        private void radioLevel_CheckChanged(object sender, EventArgs e)
        {
            if (this.radioAdvanced.Checked)
            {
                this.txtPwdAdvanced.Focus();
                this.txtPwdAdvanced.Enabled = true;
                this.txtPwdService.Enabled = false;
                return;
            }
            if (this.radioService.Checked)
            {
                this.txtPwdService.Focus();
                this.txtPwdAdvanced.Enabled = false;
                this.txtPwdService.Enabled = true;
                return;
            }
            // Both boxes are disabled, but any text already typed stays in them; btnChange_Click
            // does not read it for Normal.
            if (this.radioNormal.Checked)
            {
                this.txtPwdAdvanced.Enabled = false;
                this.txtPwdService.Enabled = false;
            }
        }

        /// <summary>
        /// Counterpart of radioAdvanced_Enter for the Service password box.
        /// </summary>
        private void radioService_Enter(object sender, EventArgs e)
        {
            this.txtPwdService.Focus();
        }

        /// <summary>
        /// Builds a new ResourceManager on each call, naming the UI6 resources base explicitly.
        /// </summary>
        public override ResourceManager GetResources()
        {
            // Strings come from the assembly that contains ClrUI, not necessarily this form's own
            // assembly.
            return new ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
        }

        /// <summary>
        /// The password menu is enabled only at Service level. An unknown level leaves the label
        /// and menu as they were.
        /// </summary>
        private void UpdateCurrentUserLevelUI()
        {
            // Called from Load and after every change attempt, so the label and menu always
            // reflect the session's level rather than the level the user asked for.
            switch (base.Controller.Session.CurrentUserLevel)
            {
                case AlbeNex.LR.Core.UserLevel.Normal:
                    {
                        this.lblCurrentLevel.Text = Resources.UserLevelNormal;
                        this.securityToolStripMenuItem.Enabled = false;
                        break;
                    }
                case AlbeNex.LR.Core.UserLevel.Advanced:
                    {
                        this.lblCurrentLevel.Text = Resources.UserLevelAdvanced;
                        this.securityToolStripMenuItem.Enabled = false;
                        break;
                    }
                case AlbeNex.LR.Core.UserLevel.Service:
                    {
                        this.lblCurrentLevel.Text = Resources.UserLevelService;
                        this.securityToolStripMenuItem.Enabled = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void UserLevelForm_Load(object sender, EventArgs e)
        {
            // Without a controller session both groups are disabled and the password-reset check
            // is skipped.
            if (base.Controller == null || base.Controller.Session == null)
            {
                this.lblCurrentLevel.Text = "";
                this.groupBox1.Enabled = false;
                this.groupBox2.Enabled = false;
                return;
            }
            this.UpdateCurrentUserLevelUI();
            // The radio is selected before its password box so focus ends in the box; a requested
            // level of Normal leaves the initial selection untouched.
            if (this.InSitu)
            {
                if (this._requestedLevel == AlbeNex.LR.Core.UserLevel.Advanced)
                {
                    this.radioAdvanced.Select();
                    this.txtPwdAdvanced.Select();
                }
                else if (this._requestedLevel == AlbeNex.LR.Core.UserLevel.Service)
                {
                    this.radioService.Select();
                    this.txtPwdService.Select();
                }
            }
            // Both checks run as separate statements so the old values for both levels are retired
            // even when the first already returns true.
            bool oldAdvancedPasswordReset = UserLevelForm.CheckNeedToNotifyPasswordReset(AlbeNex.LR.Core.UserLevel.Advanced);
            bool oldServicePasswordReset = UserLevelForm.CheckNeedToNotifyPasswordReset(AlbeNex.LR.Core.UserLevel.Service);
            // The short-circuit means the shown-flag is only written when a reset was actually
            // detected.
            if ((oldAdvancedPasswordReset || oldServicePasswordReset) && !this.HasPasswordResetWarningBeenShownPreviously())
            {
                // Uses the form's own title as the caption; the message is shown once per user
                // because the flag was set by the call in the condition.
                System.Windows.Forms.MessageBox.Show(Resources.PasswordHasBeenResetWarning, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
    }
}
