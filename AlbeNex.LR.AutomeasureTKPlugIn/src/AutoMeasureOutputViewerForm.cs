/*
 * Shows an Automeasure session's statistics as chart tabs, one chart control per tab page, with
 * that chart's MeasurementStatChartSettings kept in the page's Tag and in the session's
 * OutputViewerFormSettings.Charts list. Session and Settings both come through the context, so
 * without a context they are null and no charts are built. The File menu saves, loads, clears and
 * restores session data. The actions that replace data refuse to run while a measurement run is
 * active, and after a restore they re-link each chart control to the session's chart settings by
 * statistics field. A report is built by writing this form's header section, then each tab's
 * serializable controls, into one XML stream that is handed to ReportGenerator. The settings and
 * chart-chooser windows are kept to one instance each by fields that their FormClosed handlers
 * reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using DisplayFormat = AlbeNex.LR.Core.DisplayFormat;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal partial class AutoMeasureOutputViewerForm : Form, IXmlReportSerializable
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, which makes Session and Settings
        /// return null.
        /// </summary>
        private AutomeasureContext _context;
        /// <summary>
        /// Non-null only while the settings window is open. The FormClosed handler resets it, so
        /// the next menu click creates a fresh window instead of focusing a disposed one.
        /// </summary>
        private MeasurementStatChartSettingsForm _settingsForm;
        private OutputChartChooserForm _chartChooserForm;


        /// <summary>
        /// No context means LoadCharts is not called, so the two placeholder pages from the
        /// designer stay in the tab control.
        /// </summary>
        public AutoMeasureOutputViewerForm()
        {
            InitializeComponent();
            // Wheel input on the form moves focus to the chart on the selected tab.
            this.MouseWheel += new MouseEventHandler(AutoMeasureOutputViewerForm_MouseWheel);
            Init();
        }

        public AutoMeasureOutputViewerForm(AutomeasureContext context)
        {
            _context = context;
            InitializeComponent();
            this.MouseWheel += new MouseEventHandler(AutoMeasureOutputViewerForm_MouseWheel);

            // Must follow InitializeComponent because it clears the designer's placeholder pages
            // and fills tabControl.
            LoadCharts();
            Init();
        }

        private void Init()
        {
            // The path is Documents\AlbeNex\Toolkit\Automeasure2. CreateDirectory does nothing if
            // it already exists, so both dialogs always start in a folder that exists.
            string initialPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.Combine("AlbeNex", @"Toolkit\Automeasure2"));
            Directory.CreateDirectory(initialPath);
            saveFileDialog.InitialDirectory = initialPath;
            openFileDialog.InitialDirectory = initialPath;
        }

        /// <summary>
        /// Null until a context is supplied, so every menu handler that dereferences it assumes the
        /// context constructor was used.
        /// </summary>
        public AutomeasureSession Session
        {
            get 
            {
                if (_context == null)
                    return null;

                return _context.AutomeasureSession;
            }
        }

        public OutputViewerFormSettings Settings
        {
            get
            {
                if (_context == null)
                    return null;

                // Assumes the context always carries a session once it is set.
                return _context.AutomeasureSession.OutputViewerFormSettings;
            }
        }

        public void LoadCharts()
        {
            // Also removes the designer placeholder pages, so only real charts remain.
            tabControl.TabPages.Clear();

            if (Settings != null)
            {
                // An empty list triggers Settings.Reset before the loop. The loop then builds a
                // page for whatever Charts holds after that call.
                if (Settings.Charts.Count == 0)
                    Settings.Reset();

                foreach (MeasurementStatChartSettings chartSettings in Settings.Charts)
                    InsertChart(chartSettings, tabControl.TabPages.Count);
            }
        }

        /// <summary>
        /// The int.MaxValue default means append: with 3 pages it becomes index 3. Any other index
        /// goes straight to Insert, and an out-of-range index or any other failure is reported
        /// through MError.Dismiss instead of being thrown.
        /// </summary>
        public void InsertChart(MeasurementStatChartSettings chartSettings, int index = int.MaxValue)
        {
            try
            {
                Control control = StatisticsFieldHelper.NewControlFor(chartSettings.StatisticsField, Session, chartSettings);
                control.Dock = DockStyle.Fill;
                string name = StatisticsFieldHelper.Title(chartSettings.StatisticsField);

                if (index == int.MaxValue)
                    index = tabControl.TabPages.Count;

                // The page key is the chart title. The next lines reach the new page by its index,
                // since several pages may share a key.
                tabControl.TabPages.Insert(index, name, name);
                tabControl.TabPages[index].Controls.Add(control);
                // RemoveChart matches pages by this reference, not by title.
                tabControl.TabPages[index].Tag = chartSettings;

                // Adds only unseen settings, so charts re-inserted by LoadCharts are not
                // duplicated while new ones from callers are recorded in the session.
                if (!Settings.Charts.Contains(chartSettings))
                {
                    Settings.Charts.Add(chartSettings); 
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Error loading controls for chart", ex);
            }
        }

        /// <summary>
        /// Matches by reference on the page Tag. The break is required because the page collection
        /// is modified inside the foreach. A settings object with no page changes nothing.
        /// </summary>
        public void RemoveChart(MeasurementStatChartSettings chartSettings)
        {
            try
            {
                foreach (TabPage page in tabControl.TabPages)
                {
                    if ((MeasurementStatChartSettings)page.Tag == chartSettings)
                    {
                        tabControl.TabPages.Remove(page);
                        Settings.Charts.Remove(chartSettings);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Error loading controls for chart", ex);
            }
        }

        private void AutoMeasureOutputViewerForm_MouseWheel(object sender, MouseEventArgs e)
        {
            TabPage page = tabControl.SelectedTab;
            if (page == null)
                return;

            Control control = page.Controls.Count > 0 ? page.Controls[0] : null;
            if (control == null)
                return;

            control.Focus();
        }

        /// <summary>
        /// Closes the child windows together with this form. Their FormClosed handlers then clear
        /// the fields.
        /// </summary>
        private void AutoMeasureOutputViewerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_settingsForm != null)
                _settingsForm.Close();

            if (_chartChooserForm != null)
                _chartChooserForm.Close();
        }

        /// <summary>
        /// A second click focuses the existing window rather than opening another one. The window
        /// is bound to the selected chart's settings, or to null when that tab has no chart
        /// control.
        /// </summary>
        private void chartSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_settingsForm != null)
            {
                _settingsForm.Focus();
                return;
            }

            _settingsForm = new MeasurementStatChartSettingsForm();
            _settingsForm.Settings = ActiveOutputViewerControl != null ? ActiveOutputViewerControl.Settings : null;
            _settingsForm.Session = Session;
            _settingsForm.FormClosed += new FormClosedEventHandler(_settingsForm_FormClosed);
            _settingsForm.Show();
        }

        private void chooseChartsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_chartChooserForm != null)
            {
                _chartChooserForm.Focus();
                return;
            }

            // The chooser is given this form through OutputViewerForm.
            _chartChooserForm = new OutputChartChooserForm();
            _chartChooserForm.FormClosed += new FormClosedEventHandler(_chartChooserForm_FormClosed);
            _chartChooserForm.OutputViewerForm = this;
            _chartChooserForm.Show();
        }

        private void _settingsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _settingsForm = null;
        }

        private void _chartChooserForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _chartChooserForm = null;
        }

        /// <summary>
        /// Returns the first control on the selected tab that carries chart settings. It returns
        /// null when no tab is selected or the tab has no such control.
        /// </summary>
        private IHasMeasurementStatChartSettings ActiveOutputViewerControl
        {
            get
            {
                if (tabControl.SelectedTab == null)
                    return null;

                foreach (Control control in tabControl.SelectedTab.Controls)
                {
                    if (control is IHasMeasurementStatChartSettings)
                        return (IHasMeasurementStatChartSettings)control;
                }

                return null;
            }
        }


        /// <summary>
        /// Keeps an open settings window pointed at the chart on the newly selected tab.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_settingsForm != null)
            {
                _settingsForm.Settings = ActiveOutputViewerControl != null ? ActiveOutputViewerControl.Settings : null;
            }
        }

        private void generateReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GenerateReport();
        }

        #region IXmlReportSerializable Members

        public int XmlSerializeVersion
        {
            get { return 1; }
        }

        public string XmlSerializeName
        {
            get { return "AutomeasureRunData"; }
        }

        /// <summary>
        /// Writes the header section in a fixed order: the preamble, run dates and identity values,
        /// starting conditions, run settings, display format, measurement plan, and then the
        /// conclusion. It needs a non-null Session.
        /// </summary>
        public void XmlSerializeReport(ReportSerializationContext context)
        {
            AutomeasureRunData runData = Session.AutomeasureData;

            context.XmlReportSerializePreamble(this);

            context.XmlSerializeValue("Date", runData.StartTime.ToShortDateString());
            context.XmlSerializeValue("StartTime", runData.StartTime.ToShortTimeString());
            context.XmlSerializeValue("EndTime", runData.StopTime.ToShortTimeString());
            // A null or empty string is written as the Unknown resource text rather than as an
            // empty value.
            context.XmlSerializeValue("Operator", runData.Operator != null && runData.Operator.Length > 0 ? runData.Operator : Properties.Resources.Unknown);
            context.XmlSerializeValue("LRHostName", runData.LRHostName != null && runData.LRHostName.Length > 0 ? runData.LRHostName : Properties.Resources.Unknown);
            context.XmlSerializeValue("FirmwareVersion", runData.FirmwareVersion != null && runData.FirmwareVersion.Length > 0 ? runData.FirmwareVersion : Properties.Resources.Unknown);
            context.XmlSerializeValue("ToolkitVersion", runData.ToolkitVersion != null && runData.ToolkitVersion.Length > 0 ? runData.ToolkitVersion : Properties.Resources.Unknown);

            // Starting conditions
            context.Writer.WriteStartElement("StartingConditions");
            WriteSetting(context.Writer, "Self Test", runData.SelfTestResultsDetail);
            WriteSetting(context.Writer, "Linearization", runData.LinearizationPerformed ? Properties.Resources.Performed : Properties.Resources.NotPerformed);
            // NaN means the value is unknown. Otherwise it is scaled by 1000 and printed with
            // three decimals, so 0.0125 becomes "12.500 kHz".
            if (Double.IsNaN(runData.LinearityAtStart))
                WriteSetting(context.Writer, "Linearity at start", Properties.Resources.Unknown);
            else
                WriteSetting(context.Writer, "Linearity at start", (runData.LinearityAtStart * 1000).ToString("F3") + " kHz");
            context.Writer.WriteEndElement();

            // Run Settings
            runData.RunSettings.XmlSerializeReport(context);

            // Display format
            DisplayFormat.TheInstance.XmlSerialize(context.Writer);

            // Measurement Plan
            runData.MeasurementPlan.XmlSerializeReport(context);

            // Conclusion
            context.XmlReportSerializeConclusion();
        }

        /// <summary>
        /// Produces one element of the form &lt;Setting Name="name"&gt;value&lt;/Setting&gt;.
        /// </summary>
        private void WriteSetting(XmlWriter xw, string name, string value)
        {
            xw.WriteStartElement("Setting");
            xw.WriteAttributeString("Name", name);
            xw.WriteValue(value);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Wraps the form's section and then each tab's IXmlReportSerializable controls, in tab
        /// order, in one AutomeasureReport root element. It returns the report path, and show=false
        /// builds the report without opening it, as the email handler does.
        /// </summary>
        private string GenerateReport(bool show = true)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineChars = "\r\n";
            settings.NewLineOnAttributes = true;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter xw = XmlWriter.Create(ms, settings))
                {
                    xw.WriteStartElement("AutomeasureReport");
                    ReportSerializationContext context = new ReportSerializationContext(xw);

                    XmlSerializeReport(context);

                    // Controls that do not implement the interface add nothing, so a tab without a
                    // serializable chart is left out of the report.
                    foreach (var t in tabControl.TabPages)
                    {
                        foreach (var c in ((TabPage)t).Controls)
                        {
                            if (c is IXmlReportSerializable)
                            {
                                ((IXmlReportSerializable)c).XmlSerializeReport(context);
                            }
                        }
                    }

                    xw.WriteEndElement();
                }

                // Runs after the inner using has disposed the writer, which flushes the complete
                // XML into ms before ReportGenerator reads it.
                string reportFile = ReportGenerator.DefaultReportFilename(Session.AutomeasureData);

                ReportGenerator.Generate(ms, reportFile);

                if (show)
                {
                    ReportGenerator.Open(reportFile);
                }

                return reportFile;
            }

        }

        #endregion

        /// <summary>
        /// Auto-saves the current session before restoring the chosen file. If the restore throws,
        /// it falls back to the same Restore(null) used by Load Most Recent Session.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CheckRunning())
                return;

            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;


            try
            {
                Session.AutoSave();
                Session.Restore(openFileDialog.FileName);
                // The restore replaces the session's chart settings, so the chart controls must be
                // re-pointed or they keep editing the old objects.
                UpdateChartSettingsFromSession();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Opening the session failed. The error was: {0}", ex.Message), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Session.Restore(null);
                UpdateChartSettingsFromSession();
            }
        }

        /// <summary>
        /// For each chart control, it assigns the session setting that has the same
        /// StatisticsField. If several settings share a field, the last one in Charts wins, and a
        /// control with no match keeps its current settings.
        /// </summary>
        private void UpdateChartSettingsFromSession() 
        {
            foreach (var t in tabControl.TabPages)
            {
                foreach (var c in ((TabPage)t).Controls)
                {
                    if (c is IHasMeasurementStatChartSettings)
                    {
                        IHasMeasurementStatChartSettings chart = (IHasMeasurementStatChartSettings)c;

                        foreach (var s in Settings.Charts)
                        {
                            if (chart.Settings.StatisticsField == s.StatisticsField)
                                chart.Settings = s;
                        }
                    }
                }
            }
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A name is suggested only while the dialog has none. After that, the last chosen name
            // is offered again.
            if (string.IsNullOrEmpty(saveFileDialog.FileName))
                saveFileDialog.FileName = Session.SuggestedUserFileName;

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                Session.Save(saveFileDialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Saving the session failed. The error was: {0}", ex.Message), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Disables the three items that replace session data while a run is active. CheckRunning
        /// repeats the check when an item is clicked.
        /// </summary>
        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            bool running = Session.AutomeasureData.Running;

            loadMostRecentDataToolStripMenuItem.Enabled = !running;
            clearCurrentDataToolStripMenuItem.Enabled = !running;
            openToolStripMenuItem.Enabled = !running;
        }

        private void clearCurrentDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CheckRunning())
                return;

            // Clears the recorded data and re-initialises it with the session's current plan and
            // run settings.
            Session.AutomeasureData.Reset(Session.MeasurementPlan, Session.RunSettings);
        }

        private void loadMostRecentDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CheckRunning())
                return;

            Session.Restore(null);
            UpdateChartSettingsFromSession();
        }

        /// <summary>
        /// Returns true and shows an information message when a run is active. Callers then return
        /// without acting.
        /// </summary>
        private bool CheckRunning() 
        {
            bool runing = Session.AutomeasureData.Running;

            if (runing)
                MessageBox.Show(Properties.Resources.OperationNotPermitted, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Information);

            return runing;
        }

        private void openReportFolderInExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the default report folder through the shell.
            System.Diagnostics.Process.Start(ReportGenerator.DefaultReportFolder);
        }

        private void emailReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The report is generated without being opened, and its path is handed to
                // WriteMail. The message file uses the same name in the temp folder every time and
                // is opened with its shell handler.
                var reportFile = GenerateReport(false);
                string mailFile = Path.Combine(Path.GetTempPath(), "AutomeasureReportMessage.eml");
                MailUtility.WriteMail(mailFile, "Automeasure Results", "Here are the results of my Automeasure Run", reportFile);
                System.Diagnostics.Process.Start(mailFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error preparing email: {0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void saveLegacyFormatLogFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Works like save-as but with its own dialog and file name, so choices made in the two
            // dialogs do not affect each other.
            if (string.IsNullOrEmpty(saveFileDialogLegacyLog.FileName))
                saveFileDialogLegacyLog.FileName = Session.SuggestedUserFileName;

            if (saveFileDialogLegacyLog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                Session.SaveLegacy(saveFileDialogLegacyLog.FileName);
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and also passed to MError.Dismiss.
                MessageBox.Show(string.Format("Saving the legacy log file failed. The error was: {0}", ex.Message), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                MError.Dismiss(ex);
            }
        }

        private void showLegacyLogFileFolderInExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the session's AutomeasureDirectory through the shell.
            System.Diagnostics.Process.Start(Session.AutomeasureDirectory);
        }

    }
}
