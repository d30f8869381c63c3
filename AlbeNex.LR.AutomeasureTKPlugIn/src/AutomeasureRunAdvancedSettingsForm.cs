/*
 * Shows a fixed-size dialog with "Behavior" and "Timing" tabs, each filled by a settings control.
 * The context constructor gives one shared context to both controls. The reset button restores
 * only the advanced run settings on that context, then has both controls reload their display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal class AutomeasureRunAdvancedSettingsForm : System.Windows.Forms.Form
    {
        AutomeasureContext _context;
        private System.ComponentModel.IContainer components;
        private AutomeasureRunAdvancedSettingsCtrl advancedSettingsCtrl;
        private System.Windows.Forms.Button btnResetDefaults;
        private TabControl tabControl1;
        private TabPage tabPageBehavior;
        private TabPage tabPageTiming;
        private AutomeasureRunAdvancedSettingsTimingCtrl advancedSettingsTimingCtrl;

        /// <summary>
        /// Leaves _context and both controls' Context unset.
        /// </summary>
        public AutomeasureRunAdvancedSettingsForm()
        {
            InitializeComponent();

        }
        public AutomeasureRunAdvancedSettingsForm(AutomeasureContext context)
        {
            _context = context;
            // Must come first: InitializeComponent creates both controls and sets their Context to
            // null, which would overwrite any earlier assignment.
            InitializeComponent();
            advancedSettingsCtrl.Context = context;
            advancedSettingsTimingCtrl.Context = context;
        }

        private void btnResetDefaults_Click(object sender, EventArgs e)
        {
            _context.AutomeasureSession.RunSettings.ResetAdvancedOnly();

            // Both tabs are refreshed, including the one not on screen, because the reset changes
            // settings underneath both controls.
            advancedSettingsCtrl.UpdateUI();
            advancedSettingsTimingCtrl.UpdateUI();
        }
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            btnResetDefaults = new Button();
            tabControl1 = new TabControl();
            tabPageBehavior = new TabPage();
            advancedSettingsCtrl = new AutomeasureRunAdvancedSettingsCtrl();
            tabPageTiming = new TabPage();
            advancedSettingsTimingCtrl = new AutomeasureRunAdvancedSettingsTimingCtrl();
            tabControl1.SuspendLayout();
            tabPageBehavior.SuspendLayout();
            tabPageTiming.SuspendLayout();
            SuspendLayout();
            // 
            // btnResetDefaults
            // 
            btnResetDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnResetDefaults.Location = new Point(19, 309);
            btnResetDefaults.Margin = new System.Windows.Forms.Padding(2);
            btnResetDefaults.Name = "btnResetDefaults";
            btnResetDefaults.Size = new Size(109, 23);
            btnResetDefaults.TabIndex = 1;
            btnResetDefaults.Text = "Reset to defaults";
            btnResetDefaults.UseVisualStyleBackColor = true;
            btnResetDefaults.Click += btnResetDefaults_Click;
            // 
            // tabControl1
            // 
            tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl1.Controls.Add(tabPageBehavior);
            tabControl1.Controls.Add(tabPageTiming);
            tabControl1.Location = new Point(0, 0);
            tabControl1.Margin = new System.Windows.Forms.Padding(2);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(317, 302);
            tabControl1.TabIndex = 2;
            // 
            // tabPageBehavior
            // 
            tabPageBehavior.Controls.Add(advancedSettingsCtrl);
            tabPageBehavior.Location = new Point(4, 22);
            tabPageBehavior.Margin = new System.Windows.Forms.Padding(2);
            tabPageBehavior.Name = "tabPageBehavior";
            tabPageBehavior.Padding = new System.Windows.Forms.Padding(2);
            tabPageBehavior.Size = new Size(309, 276);
            tabPageBehavior.TabIndex = 0;
            tabPageBehavior.Text = "Behavior";
            tabPageBehavior.UseVisualStyleBackColor = true;
            // 
            // advancedSettingsCtrl
            // 
            advancedSettingsCtrl.Context = null;
            advancedSettingsCtrl.Dock = DockStyle.Fill;
            advancedSettingsCtrl.Location = new Point(2, 2);
            advancedSettingsCtrl.Margin = new System.Windows.Forms.Padding(1);
            advancedSettingsCtrl.MinimumSize = new Size(304, 275);
            advancedSettingsCtrl.Name = "advancedSettingsCtrl";
            advancedSettingsCtrl.Size = new Size(305, 275);
            advancedSettingsCtrl.TabIndex = 0;
            // 
            // tabPageTiming
            // 
            tabPageTiming.Controls.Add(advancedSettingsTimingCtrl);
            tabPageTiming.Location = new Point(4, 22);
            tabPageTiming.Margin = new System.Windows.Forms.Padding(2);
            tabPageTiming.Name = "tabPageTiming";
            tabPageTiming.Padding = new System.Windows.Forms.Padding(2);
            tabPageTiming.Size = new Size(309, 276);
            tabPageTiming.TabIndex = 1;
            tabPageTiming.Text = "Timing";
            tabPageTiming.UseVisualStyleBackColor = true;
            // 
            // advancedSettingsTimingCtrl
            // 
            advancedSettingsTimingCtrl.Context = null;
            advancedSettingsTimingCtrl.Dock = DockStyle.Fill;
            advancedSettingsTimingCtrl.Location = new Point(2, 2);
            advancedSettingsTimingCtrl.Margin = new System.Windows.Forms.Padding(1);
            advancedSettingsTimingCtrl.MinimumSize = new Size(304, 275);
            advancedSettingsTimingCtrl.Name = "advancedSettingsTimingCtrl";
            advancedSettingsTimingCtrl.Size = new Size(305, 275);
            advancedSettingsTimingCtrl.TabIndex = 0;
            // 
            // AutomeasureRunAdvancedSettingsForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(325, 340);
            Controls.Add(tabControl1);
            Controls.Add(btnResetDefaults);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new System.Windows.Forms.Padding(2);
            Name = "AutomeasureRunAdvancedSettingsForm";
            ShowInTaskbar = false;
            Text = "Advanced Settings";
            tabControl1.ResumeLayout(false);
            tabPageBehavior.ResumeLayout(false);
            tabPageTiming.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
