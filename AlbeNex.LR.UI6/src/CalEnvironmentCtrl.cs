/*
 * Shows the environment calibration step as a three-column list of property, current value and
 * ideal range, with session rows and environment rows in separate groups. On activation FillData
 * builds the rows from a CalEnvironmentData. While the step is editable, a one-second timer pulls
 * the session's latest sensor readings into that data, and RefreshData rewrites the same rows in
 * place. Rows outside their range are painted salmon, and leaving with commit asks for
 * confirmation if any exist. A committed exit switches the data to read-only, so later visits show
 * frozen values with no refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;


namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Calibration step CalEnvironmentCtrl
    /// </summary>
    internal class CalEnvironmentCtrl : CalCtrl
    {
        /// <summary>
        /// Container that owns timerRefresh, so disposing the control also disposes the timer.
        /// </summary>
        private IContainer components;
        private ListView listViewEnv;
        private Label label1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private Label label2;
        private Timer timerRefresh;

        /// <summary>
        /// Background for in-range rows and the reference color OnDeactivating compares against;
        /// any row whose BackColor differs from it is counted as out of range.
        /// </summary>
        private readonly Color _clrValid = SystemColors.Window;
        /// <summary>
        /// Set only on rows checked by IsInRange that fail, so the session rows without a range
        /// check never receive it.
        /// </summary>
        private readonly Color _clrInvalid = Color.Salmon;

        /// <summary>
        /// Constructor
        /// </summary>
        public CalEnvironmentCtrl()
        {
            InitializeComponent();
        }

        #region CalStepControl Methods

        /// <summary>
        /// 手順説明文字列
        /// </summary>
        public override string Description
        {
            // Read-only means the step was already committed, so a review description is shown
            // instead of the data-entry one.
            get {
                if (! CalData.IsReadOnly)
                    return Properties.Resources.EnvironmentDesc;
                else
                    return Properties.Resources.EnvironmentSetDesc;
            }
        }

        /// <summary>
        /// Rows must exist before the timer starts because RefreshData addresses them by index; in
        /// read-only mode the timer stays off, so stored values are not overwritten by live
        /// readings.
        /// </summary>
        public override void OnActivating()
        {
            base.OnActivating();
            FillData();
            if (! CalData.IsReadOnly) {
                timerRefresh.Enabled = true;
            }
        }

        /// <summary>
        /// ステップから抜ける。
        /// </summary>
        /// <param name="bCommitting">trueの時、完了で抜ける</param>
        /// <returns>trueが返るとステップから出られる</returns>
        public override bool OnDeactivating(bool bCommitting)
        {
            // The range check runs only when completing an editable step; cancelling, or leaving a
            // read-only step, goes straight to the base handler.
            if (bCommitting && ! CalData.IsReadOnly) {
                // Check environment data range.
                int nOutOfRangeCount = 0;
                // Counts salmon rows; for example two failing temperature rows give 2, which is
                // inserted into the warning text.
                foreach (ListViewItem lvItem in listViewEnv.Items) {
                    if (lvItem.BackColor != _clrValid)
                        ++nOutOfRangeCount;
                }
                if (nOutOfRangeCount > 0) {
                    string msg = string.Format(Properties.Resources.WarningOutOfRangeFields, nOutOfRangeCount);
                    // No is the default button, so pressing Enter keeps the user in the step;
                    // answering No returns false and blocks leaving.
                    DialogResult res = MessageBox.Show(this, msg, Properties.Resources.CLRWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                    if (res == DialogResult.No)
                        return false;
                }
            }
            
            return base.OnDeactivating(bCommitting);
        }

        /// <summary>
        /// ステップから抜けた直後
        /// </summary>
        /// <param name="bCommit">trueの時コミット</param>
        public override void OnDeactivated(bool bCommit)
        {
            // The timer is stopped first so no tick can change the data after the step is left.
            timerRefresh.Enabled = false;

            // Step終了と同時に読み取りモード
            if (bCommit) {
                // Committing freezes the data: the next activation shows the review description,
                // skips the timer and skips the range prompt.
                CalData.IsReadOnly = true;
            }
            base.OnDeactivated(bCommit);
        }

        /// <summary>
        /// Typed view of the base CalData; the cast throws InvalidCastException if this step is
        /// bound to another CalData type.
        /// </summary>
        private CalEnvironmentData EnvData
        {
            get { return (CalEnvironmentData) CalData; }
        }

        #endregion // CalStepControl Methods

        /// <summary>
        /// Clears and rebuilds the rows in a fixed order: six session rows at indexes 0 to 5, five
        /// environment rows at 6 to 10, and an outer oven row at 11 unless the scanner type reports
        /// IsG4Plus. RefreshData depends on this order, so adding or moving a row needs the same
        /// change there. Range text comes from GetValidRangeFor and color from IsInRange, both
        /// keyed by the same string names.
        /// </summary>
        private void FillData()
        {
            DisplayFormat df = Controller.Session.Prefs.DisplayFormat;

            listViewEnv.Items.Clear();

            ListViewItem item;

            // Date
            item = new ListViewItem(Properties.Resources.Date);
            item.SubItems.Add(EnvData.StartTime.ToShortDateString());
            item.SubItems.Add(EnvData.GetValidRangeFor("Date", df));
            item.Group = listViewEnv.Groups["SessionData"];
            listViewEnv.Items.Add(item);

            // Start time
            item = new ListViewItem(CalData.ParentData != null && CalData.ParentData.Environment != null && CalData.ParentData.Environment != CalData ? Properties.Resources.EndTime : Properties.Resources.StartTime);
            item.SubItems.Add(EnvData.StartTime.ToShortTimeString());
            item.SubItems.Add(EnvData.GetValidRangeFor("StartTime", df));
            item.Group = listViewEnv.Groups["SessionData"];
            listViewEnv.Items.Add(item);

            // Operator name
            item = new ListViewItem(Properties.Resources.OperatorName);
            item.SubItems.Add(EnvData.OperatorName);
            item.SubItems.Add(EnvData.GetValidRangeFor("OperatorName", df));
            item.Group = listViewEnv.Groups["SessionData"];
            listViewEnv.Items.Add(item);

            // Scanner name
            item = new ListViewItem(Properties.Resources.ScannerName);
            item.SubItems.Add(EnvData.ScannerName);
            item.SubItems.Add(EnvData.GetValidRangeFor("ScannerName", df));
            item.Group = listViewEnv.Groups["SessionData"];
            listViewEnv.Items.Add(item);

            // Linearity
            item = new ListViewItem(Properties.Resources.Linearity);
            // Stored linearity is scaled by 1000 and shown with three decimals, so 0.0125 reads
            // "12.500 kHz"; NaN shows the unknown text, and IsInRange fails it, so the row turns
            // salmon.
            item.SubItems.Add(double.IsNaN(EnvData.Linearity) ? Properties.Resources.LinUnknown : string.Format("{0:F3} kHz", EnvData.Linearity * 1000.0));
            item.BackColor = EnvData.IsInRange("Linearity") ? _clrValid : _clrInvalid;
            item.SubItems.Add(EnvData.GetValidRangeFor("Linearity", df));
            item.Group = listViewEnv.Groups["SessionData"];
            listViewEnv.Items.Add(item);

            // Self test flag
            item = new ListViewItem(Properties.Resources.SelfTest);
            item.SubItems.Add(EnvData.SelfTestDone ? Properties.Resources.Done : Properties.Resources.NotDone);
            item.SubItems.Add(EnvData.GetValidRangeFor("SelfTest", df));
            item.BackColor = EnvData.IsInRange("SelfTest") ? _clrValid : _clrInvalid;
            item.Group = listViewEnv.Groups["SessionData"];
            listViewEnv.Items.Add(item);

            // Head temp
            item = new ListViewItem(Properties.Resources.HeadTemp);
            // DisplayFormat converts the stored temperature to the user's chosen units before
            // formatting, then the matching suffix is appended.
            item.SubItems.Add(string.Format("{0} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(EnvData.HeadTemp)), df.TemperatureUnitsSuffix));
            item.SubItems.Add(EnvData.GetValidRangeFor("HeadTemp", df));
            item.BackColor = EnvData.IsInRange("HeadTemp") ? _clrValid : _clrInvalid;
            item.Group = listViewEnv.Groups["EnvironmentData"];
            listViewEnv.Items.Add(item);

            // Air pressure
            item = new ListViewItem(Properties.Resources.AirPressure);
            item.SubItems.Add(string.Format("{0} {1}", df.FormatPressureToString(df.PressureUnitsToUserUnits(EnvData.AirPressure)), df.PressureUnitsSuffix));
            item.SubItems.Add(EnvData.GetValidRangeFor("AirPressure", df));
            item.BackColor = EnvData.IsInRange("AirPressure") ? _clrValid : _clrInvalid;
            item.Group = listViewEnv.Groups["EnvironmentData"];
            listViewEnv.Items.Add(item);

            // Air humidity
            item = new ListViewItem(Properties.Resources.AirHumidity);
            item.SubItems.Add(string.Format("{0}%", EnvData.AirHumidity));
            item.SubItems.Add(EnvData.GetValidRangeFor("AirHumidity", df));
            item.BackColor = EnvData.IsInRange("AirHumidity") ? _clrValid : _clrInvalid;
            item.Group = listViewEnv.Groups["EnvironmentData"];
            listViewEnv.Items.Add(item);

            // Air temp
            item = new ListViewItem(Properties.Resources.AirTemp);
            item.SubItems.Add(string.Format("{0} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(EnvData.AirTemp)), df.TemperatureUnitsSuffix));
            item.SubItems.Add(EnvData.GetValidRangeFor("AirTemp", df));
            item.BackColor = EnvData.IsInRange("AirTemp") ? _clrValid : _clrInvalid;
            item.Group = listViewEnv.Groups["EnvironmentData"];
            listViewEnv.Items.Add(item);

            // Inner oven temp
            item = new ListViewItem(Properties.Resources.InnerOvenTemp);
            item.SubItems.Add(string.Format("{0} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(EnvData.InnerOvenTemp)), df.TemperatureUnitsSuffix));
            item.SubItems.Add(EnvData.GetValidRangeFor("InnerOvenTemp", df));
            item.BackColor = EnvData.IsInRange("InnerOvenTemp") ? _clrValid : _clrInvalid;
            item.Group = listViewEnv.Groups["EnvironmentData"];
            listViewEnv.Items.Add(item);

            // RefreshData tests the same condition, so index 11 is written only when this row was
            // created.
            if (! Controller.Session.FirmwareVersion.ScannerType.IsG4Plus())
            {
                // Outer oven temp
                item = new ListViewItem(Properties.Resources.OuterOvenTemp);
                item.SubItems.Add(string.Format("{0} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(EnvData.OuterOvenTemp)), df.TemperatureUnitsSuffix));
                item.SubItems.Add(EnvData.GetValidRangeFor("OuterOvenTemp", df));
                item.BackColor = EnvData.IsInRange("OuterOvenTemp") ? _clrValid : _clrInvalid;
                item.Group = listViewEnv.Groups["EnvironmentData"];
                listViewEnv.Items.Add(item);
            }
        }

        /// <summary>
        /// Updates the text and colors of existing rows by index without clearing the list.
        /// FillData must have run first under the same scanner type, or an index such as 11 is out
        /// of range and throws. The date and time rows change too, because each LoadEnvironment
        /// restamps StartTime.
        /// </summary>
        private void RefreshData()
        {
            DisplayFormat df = Controller.Session.Prefs.DisplayFormat;

            ListViewItem item;

            // Date
            item = listViewEnv.Items[0];
            item.SubItems[1].Text = EnvData.StartTime.ToShortDateString();
            item.SubItems[2].Text = EnvData.GetValidRangeFor("Date", df);

            // Time
            item = listViewEnv.Items[1];
            item.SubItems[1].Text = EnvData.StartTime.ToShortTimeString();
            item.SubItems[2].Text = EnvData.GetValidRangeFor("StartTime", df);

            // Operator name
            item = listViewEnv.Items[2];
            item.SubItems[1].Text = EnvData.OperatorName;
            item.SubItems[2].Text = EnvData.GetValidRangeFor("OperatorName", df);

            // Scanner name
            item = listViewEnv.Items[3];
            item.SubItems[1].Text = EnvData.ScannerName;
            item.SubItems[2].Text = EnvData.GetValidRangeFor("ScannerName", df);

            // Linearity
            item = listViewEnv.Items[4];
            item.SubItems[1].Text = double.IsNaN(EnvData.Linearity) ? Properties.Resources.LinUnknown : string.Format("{0:F3} kHz", EnvData.Linearity * 1000.0);
            item.BackColor = EnvData.IsInRange("Linearity") ? _clrValid : _clrInvalid;
            item.SubItems[2].Text = EnvData.GetValidRangeFor("Linearity", df);

            // Self test flag
            item = listViewEnv.Items[5];
            item.SubItems[1].Text = EnvData.SelfTestDone ? Properties.Resources.Done : Properties.Resources.NotDone;
            item.SubItems[2].Text = EnvData.GetValidRangeFor("SelfTest", df);
            item.BackColor = EnvData.IsInRange("SelfTest") ? _clrValid : _clrInvalid;

            // Head Temp
            item = listViewEnv.Items[6];
            item.SubItems[1].Text = string.Format("{0} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(EnvData.HeadTemp)), df.TemperatureUnitsSuffix);
            item.SubItems[2].Text = EnvData.GetValidRangeFor("HeadTemp", df);
            item.BackColor = EnvData.IsInRange("HeadTemp") ? _clrValid : _clrInvalid;

            // Air pressure
            item = listViewEnv.Items[7];
            item.SubItems[1].Text = string.Format("{0} {1}", df.FormatPressureToString(df.PressureUnitsToUserUnits(EnvData.AirPressure)), df.PressureUnitsSuffix);
            item.SubItems[2].Text = EnvData.GetValidRangeFor("AirPressure", df);
            item.BackColor = EnvData.IsInRange("AirPressure") ? _clrValid : _clrInvalid;

            // Air humidity
            item = listViewEnv.Items[8];
            item.SubItems[1].Text = string.Format("{0:F1}%", EnvData.AirHumidity);
            item.SubItems[2].Text = EnvData.GetValidRangeFor("AirHumidity", df);
            item.BackColor = EnvData.IsInRange("AirHumidity") ? _clrValid : _clrInvalid;

            // Air temp
            item = listViewEnv.Items[9];
            item.SubItems[1].Text = string.Format("{0} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(EnvData.AirTemp)), df.TemperatureUnitsSuffix);
            item.SubItems[2].Text = EnvData.GetValidRangeFor("AirTemp", df);
            item.BackColor = EnvData.IsInRange("AirTemp") ? _clrValid : _clrInvalid;

            // Inner oven temp
            item = listViewEnv.Items[10];
            item.SubItems[1].Text = string.Format("{0} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(EnvData.InnerOvenTemp)), df.TemperatureUnitsSuffix);
            item.SubItems[2].Text = EnvData.GetValidRangeFor("InnerOvenTemp", df);
            item.BackColor = EnvData.IsInRange("InnerOvenTemp") ? _clrValid : _clrInvalid;

            // Outer oven temp
            if (! Controller.Session.FirmwareVersion.ScannerType.IsG4Plus())
            {
                item = listViewEnv.Items[11];
                item.SubItems[1].Text = string.Format("{0} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(EnvData.OuterOvenTemp)), df.TemperatureUnitsSuffix);
                item.SubItems[2].Text = EnvData.GetValidRangeFor("OuterOvenTemp", df);
                item.BackColor = EnvData.IsInRange("OuterOvenTemp") ? _clrValid : _clrInvalid;
            }
        }

        /// <summary>
        /// Fires every 1000 ms while the step is editable: loads the session's most recent
        /// environment and linearity plus external probes, then redraws. A null environment leaves
        /// the previous values in place, so the rows stay unchanged.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            EnvData.LoadEnvironment(Controller.Session.MostRecentEnvironment, Controller.Session.MostRecentLinearity);
            EnvData.LoadExtProbes(Controller.Session.MostRecentExtProbes);
            RefreshData();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not on the finalizer
            // path where disposing is false.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The group names SessionData and EnvironmentData set here are the keys FillData looks up,
        /// so renaming a group needs the same change there.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ListViewGroup listViewGroup1 = new ListViewGroup("Session Data", HorizontalAlignment.Left);
            ListViewGroup listViewGroup2 = new ListViewGroup("Environment Data", HorizontalAlignment.Left);
            ListViewGroup listViewGroup3 = new ListViewGroup("External Sensors", HorizontalAlignment.Left);
            this.listViewEnv = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.label1 = new Label();
            this.label2 = new Label();
            this.timerRefresh = new Timer(this.components);
            this.SuspendLayout();
            // 
            // listViewEnv
            // 
            this.listViewEnv.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.listViewEnv.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            listViewGroup1.Header = "Session Data";
            listViewGroup1.Name = "SessionData";
            listViewGroup2.Header = "Environment Data";
            listViewGroup2.Name = "EnvironmentData";
            listViewGroup3.Header = "External Sensors";
            listViewGroup3.Name = "ExternalSensors";
            this.listViewEnv.Groups.AddRange(new ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3});
            this.listViewEnv.Location = new Point(13, 19);
            this.listViewEnv.Margin = new Padding(2, 2, 2, 2);
            this.listViewEnv.Name = "listViewEnv";
            this.listViewEnv.Size = new Size(402, 235);
            this.listViewEnv.TabIndex = 0;
            this.listViewEnv.UseCompatibleStateImageBehavior = false;
            this.listViewEnv.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Property";
            this.columnHeader1.Width = 139;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 115;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Ideal Range";
            this.columnHeader3.Width = 225;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 3);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(104, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Environment Values:";
            // 
            // label2
            // 
            this.label2.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 256);
            this.label2.Margin = new Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(237, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Values outside the ideal range are flagged in red.";
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += new EventHandler(this.timerRefresh_Tick);
            // 
            // CalEnvironmentCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listViewEnv);
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = "CalEnvironmentCtrl";
            this.Size = new Size(426, 273);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
