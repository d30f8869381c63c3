/*
 * Collects focus-calibration measurements, each a range, an IR width, an IR stage and a red stage.
 * It keeps them in one sorted list, plots IR width against range with a fit line, and rewrites an
 * XML data file after every change. Load caches the device's sig-proc transaction and system
 * config. Initialize pushes test settings and sets _initialized, which unlocks data input. Get
 * Range, Add, Edit and Remove feed the list through UpdateDataObjects, and UpdateDisplay syncs
 * menus and check marks from _initialized, the list count and the two cached settings objects.
 * Restore Default undoes the test settings, and Close warns while they are still active.
 */
namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Comm6;
    using AlbeNex.LR.ToolkitUI;
    using AlbeNex.LR.UI;
    using AlbeNex.LR.UI6;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.Core6;
    using AlbeNex.LR.Controller;

    #endregion

    /// <summary>
    /// Description of OIFocusConstantsForm.
    /// </summary>
    internal class OIFocusConstantsForm : CLRFormBase
    {
        #region Constants
        /// <summary>
        /// These are the two DC levels the DC Level menu writes into WaveformValDC as decimal
        /// strings. irOff is sent as "32767" and irMax as "32768", and UpdateDisplay checks an item
        /// only on an exact match.
        /// </summary>
        private const int irOff = 0x7fff;
        private const int irMax = 0x8000;
        #endregion

        #region Private Members

        /// <summary>
        /// Every save goes to this path. Load, Import and Export set it, and UpdateDataObjects
        /// either writes it or deletes it.
        /// </summary>
        private string _dataFile;
        /// <summary>
        /// The list view Tags point at these same objects, so edit and remove can find entries by
        /// reference.
        /// </summary>
        private OIFocusConstantMeasurementList _measurements = new OIFocusConstantMeasurementList();
        /// <summary>
        /// Holds the operator, scanner and date written at the head of the XML file and shown in
        /// the Information box.
        /// </summary>
        private OIFocusConstantsInformation _information = new OIFocusConstantsInformation();
        /// <summary>
        /// Holds two entries, written under &lt;ir&gt; and &lt;red&gt; in that order. Load fills
        /// them with empty placeholders, and Solve replaces the whole array.
        /// </summary>
        private OIFocusConstants[] _results = new OIFocusConstants[2];
        /// <summary>
        /// True only between a successful Initialize and a successful Restore. It gates the data
        /// input box, which of Initialize or Restore is enabled, and the warning on Close.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Holds the last sig-proc transaction read from or returned by the device. Initialize and
        /// Restore change a clone of it, never this object.
        /// </summary>
        ITxnClrSigProc _sigProcTxn = null;
        /// <summary>
        /// Holds the system config, indexed by section and key with string values. After each
        /// SetConfig it is replaced by a fresh GetConfig.
        /// </summary>
        ICfgGeneric _waveformCfg = null;

        #endregion

        #region Constructors
        /// <summary>
        /// Nothing here touches the controller. All device reads wait for the Load handler.
        /// </summary>
        public OIFocusConstantsForm()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }
        #endregion

        #region Form Events
        private void OIFocusConstantsForm_Load(object sender, EventArgs e)
        {
            // The legend labels follow series order: raw points first, then the fit. This matches
            // the two AddXYData calls in UpdateDataObjects.
            Bitmap legendBitmap = chartWidthIR.GenerateLegendBitmap(new string[]{"Raw Data","Fit"});
            pictureBoxLegend.Image = legendBitmap;
            pictureBoxLegend.Size = legendBitmap.Size;

            // The name is derived from the session host name with a "Data" suffix. No file exists
            // until the first measurement is added.
            _dataFile = LRLogFiles.GetOIFocusConstantLogFileName(Controller.Session.HostName, "Data");
            txtFile.Text = _dataFile.ToString();

            txtDate.Text = _information.DateToString;
            
            // These placeholders let UpdateDataObjects write a results section before Solve has
            // run.
            _results[0] = new OIFocusConstants();
            _results[1] = new OIFocusConstants();

            // Each empty while loop spins on the calling thread until the session stops reporting
            // busy. Only then is the next synchronous call made.
            try
            {
                //Make sure it's not busy
                while (Controller != null && Controller.Session != null && Controller.Session.IsBusy) ;
                // Both reads are kept only so UpdateDisplay can set the waveform, DC level and
                // autofocus check marks.
                _sigProcTxn = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetSigProc(null);

                while (Controller != null && Controller.Session != null && Controller.Session.IsBusy) ;
                _waveformCfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.Sys, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error getting system settings: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // If loading fails, both cached settings objects may stay null. UpdateDisplay is
                // skipped, and the menu items keep their designer defaults until something else
                // refreshes them.
                return;
            }

			// _initialized is still false here. So data input starts disabled and only Initialize
			// is enabled in the Settings menu.
			UpdateDisplay();
		}
        #endregion

        #region Button Events
        /// <summary>
        /// Parses the four fields in screen order and stops at the first failure, leaving all text
        /// as typed. For example, "12.5" in the IR Width box passes the range check but fails
        /// int.TryParse, so nothing is added.
        /// </summary>
        void btnAddMeasurement_Click(object sender, EventArgs e)
        {
            double x;
            int stageIR;
            int stageRed;
            int widthIR;

            if (!double.TryParse(txtRange.Text, out x))
            {
                MessageBox.Show(this, "Invalid Range Field.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!int.TryParse(txtStageIR.Text, out stageIR))
            {
                MessageBox.Show(this, "Invalid IR Stage Field.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!int.TryParse(txtStageRed.Text, out stageRed))
            {
                MessageBox.Show(this, "Invalid Red Stage Field.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
			if (!int.TryParse(txtWidthIR.Text, out widthIR))
			{
				MessageBox.Show(this, "Invalid IR Width Field.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// The constructor takes range, then IR width, IR stage and red stage. This differs
			// from the order of the text boxes.
			OIFocusConstantMeasurement measurement = new OIFocusConstantMeasurement(x,widthIR,stageIR,stageRed);
            _measurements.Add(measurement);
            // The list is kept sorted after every add or edit. The plot, the fit and the saved
            // file all take points in list order.
            _measurements.Sort();

            // UpdateDataObjects writes the file first. UpdateDisplay then re-counts, so Solve
            // becomes enabled when the third point arrives.
            UpdateDataObjects();
            UpdateDisplay();

            // The boxes are cleared only after a successful add, so a rejected entry stays on
            // screen for correction.
            txtRange.Text = string.Empty;
            txtStageIR.Text = string.Empty;
            txtStageRed.Text = string.Empty;
            txtWidthIR.Text = string.Empty;
        }

        /// <summary>
        /// The prompt appears only while the test settings are active. Otherwise the form closes at
        /// once.
        /// </summary>
        void btnClose_Click(object sender, EventArgs e)
        {
            if (_initialized)
            {
                switch (MessageBox.Show(this, "Settings were not restored to defaults\n\nWould you like to restore now (Yes) or close without restoring(No) or cancel?", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                {
                    case DialogResult.Yes:
                        restoreDefaultToolStripMenuItem_Click(this, null);
                        // The restore handler reports its own errors and leaves _initialized true
                        // on failure. Returning here keeps the form open rather than closing with
                        // the test settings still active.
                        if (_initialized) return;
                        break;
                    case DialogResult.Cancel:
                        return;
                    // No, and any other result, closes the form with the test settings left on the
                    // device.
                    default:
                        break;
                }
            }

            Close();
        }

        void btnGetRange_Click(object sender, EventArgs e)
        {
			try
			{
				// Source "0" is the one the stare measurement runs against. The config is read
				// back after SetConfig because the device may refuse the change, and the
				// comparison then throws.
				_waveformCfg["Waveform Board","WaveformSource"] = "0";
				((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetConfig(_waveformCfg, null);
				_waveformCfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.Sys,null);
				if(_waveformCfg["Waveform Board","WaveformSource"] != "0") MError.Throw("Failed to set waveform settings");
				
				// This refresh runs before the wait, so the Waveform Source check marks show the
				// newly read source while the dialog counts down.
				UpdateDisplay();
				// The wait is a fixed 60 seconds and does not poll. The range reading taken right
				// after it assumes the switch has finished by then.
				WaitForm.ShowDialog("Please Wait","Please wait while the waveform switches from DC to Waveform.  This typically takes about 1 minute.",60);
				
				// The stare form gets the same UI and Controller. Its average range fills txtRange
				// only when accepted, so cancelling keeps the old text.
				OIStareForm mForm = new OIStareForm();
				mForm.UI = UI;
				mForm.Controller = Controller;
				mForm.ShowDialog();
				// Six decimals are kept. For example, an AvgRange of 12.3456789 becomes
				// "12.345679".
				if(mForm.IsAccepted) txtRange.Text = mForm.AvgRange.ToString("F6");

				
				// This puts back the source "1" that Initialize selects for the test. The check on
				// the next line only reads the local copy, so it passes whenever the assignment
				// did. Only the read-back after SetConfig shows the device state.
				_waveformCfg["Waveform Board","WaveformSource"] = "1";
				if(_waveformCfg["Waveform Board","WaveformSource"] != "1") MError.Throw("Failed to set waveform settings");
				((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetConfig(_waveformCfg, null);
				_waveformCfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.Sys,null);
				
				UpdateDisplay();
			}
			catch(MException ex)
			{
				// Only MException is caught here. The refresh runs before the message so the check
				// marks show the last config read back.
				UpdateDisplay();
				MessageBox.Show(this, "Error setting system settings: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// If the device is not back on source "1" after an error, the test setup no longer
				// holds. Clearing _initialized locks data input until Initialize is run again.
				if(_waveformCfg["Waveform Board","WaveformSource"] != "1") _initialized = false;
			}
        }

        /// <summary>
        /// Fills the IR stage box with the current focus stage position, formatted as an integer
        /// string.
        /// </summary>
        void btnSaveStageIR_Click(object sender, EventArgs e)
        {
            try
            {
                // Red and IR use the same stage query. Which value gets stored depends only on
                // which button was pressed after the operator positioned the stage.
                txtStageIR.Text = _controller.SynchronousCallWrapper.GetFocusStage(null).ToString();
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                MessageBox.Show(this, "Error During Get Focus Stage: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // An empty box then fails int.TryParse in Add with "Invalid IR Stage Field", so a
                // stale stage cannot be submitted.
                txtStageIR.Text = string.Empty;
            }
        }
        /// <summary>
        /// Works the same way as the IR stage button but fills the red box. On failure it clears
        /// that box, so Add rejects it.
        /// </summary>
        void btnSaveStageRed_Click(object sender, EventArgs e)
        {
            try
            {
                txtStageRed.Text = _controller.SynchronousCallWrapper.GetFocusStage(null).ToString();
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                MessageBox.Show(this, "Error During Get Focus Stage: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtStageRed.Text = string.Empty;
            }
        }
        #endregion

        #region TxtBox Events
        void txtOperator_Validated(object sender, EventArgs e)
        {
            // Validated only fires when focus leaves the box, so UpdateDataObjects also copies
            // these fields before each save.
            _information.Operator = txtOperator.Text;
        }

        /// <summary>
        /// Like the operator handler, this fires only when focus leaves the box.
        /// </summary>
        void txtScanner_Validated(object sender, EventArgs e)
        {
            _information.Scanner = txtScanner.Text;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This rebuilds the list view and chart from _measurements and also rewrites _dataFile on
        /// every call. With an empty list, the file is deleted. Any caller that changes the
        /// measurements therefore persists or erases data on disk.
        /// </summary>
        private void UpdateDataObjects()
        {
            // The text boxes are copied first so the header written below matches what is on
            // screen.
            _information.Operator = txtOperator.Text;
            _information.Scanner = txtScanner.Text;

            // Every rebuild switches back to the Measurements tab, so the plot tab is left
            // whenever data changes.
            tabControlData.SelectTab(tabPageMeasurements);

            // The list view is rebuilt from scratch in list order, so its rows always follow the
            // sorted list.
            listViewMeasurements.Items.Clear();
            foreach (OIFocusConstantMeasurement m in _measurements)
            {
                ListViewItem lvi = new ListViewItem();
                // The six-decimal format affects only the display. The stored double is unchanged.
                lvi.Text = string.Format("{0:F6}", m.Range);
                lvi.SubItems.Add(m.IRWidth.ToString());
                lvi.SubItems.Add(m.IRStage.ToString());
                lvi.SubItems.Add(m.RedStage.ToString());
                lvi.Tag = m;//Assign the object reference
                listViewMeasurements.Items.Add(lvi);
            }

            // The chart is cleared on every call. With fewer than two points it stays empty.
            chartWidthIR.ResetChart(2);
            // At least two points are needed before a width fit is drawn. The AIR value from the
            // fit is only used for plotting and is discarded.
            if (_measurements.Count > 1)
            {
                // The arrays are parallel: index i holds the range and width of the i-th
                // measurement. The integer width becomes a float, and the double range is narrowed
                // to float.
                float[] width = new float[_measurements.Count];
                float[] range = new float[_measurements.Count];

                for (int i = 0; i < _measurements.Count; i++)
                {
                    width[i] = _measurements[i].IRWidth;
                    range[i] = (float)(_measurements[i].Range);
                }

                // The raw points are added first and the fit second, the series order the legend
                // bitmap from Load expects.
                chartWidthIR.AddXYData(range, width, true);

                //Attempt to calculate the constant
                double AIR;
                // The fit values are plotted against the same range array as the raw points.
                float[] fitLine = _measurements.CalculateWidthFit(out AIR);

                chartWidthIR.AddXYData(range, fitLine, true);
            }

            // For example, removing the only remaining measurement makes the count 0, and the
            // branch below deletes the file.
            if (_measurements.Count > 0)
            {
                // The output is indented, uses CRLF line ends, and puts each attribute on its own
                // line.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.NewLineChars = "\r\n";
                settings.NewLineOnAttributes = true;

                // XmlWriter.Create replaces any existing file at this path. The using block
                // flushes and closes it even if a WriteXML call throws.
                using (XmlWriter xmlWriter = XmlWriter.Create(_dataFile, settings))
                {
                    xmlWriter.WriteStartDocument();
                    // The layout is <test>, then information, then measurements, then <results>
                    // holding <ir> and <red>. Import reads the root, information and measurements
                    // in this same order.
                    xmlWriter.WriteStartElement("test");

                    _information.WriteXML(xmlWriter);
                    _measurements.WriteXML(xmlWriter);

                    xmlWriter.WriteStartElement("results");
                    xmlWriter.WriteStartElement("ir");
                    // _results[0] is written under <ir> and _results[1] under <red>. This relies
                    // on CalculateConstants returning an array in that same order.
                    _results[0].WriteXML(xmlWriter);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("red");
                    _results[1].WriteXML(xmlWriter);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                }
            }
            else if (File.Exists(_dataFile))
            {
                File.Delete(_dataFile);
            }
        }

        /// <summary>
        /// Recomputes all enable states, check marks and Information text from current state. Reads
        /// no controls except through the cached objects.
        /// </summary>
        private void UpdateDisplay()
        {
            // Counts map to menus like this: 0 measurements leaves Solve and Clear disabled, 1 or
            // 2 enables only Clear, and 3 or more enables both.
            groupBoxDataInput.Enabled = _initialized;

            initializeToolStripMenuItem.Enabled = !_initialized;
            restoreDefaultToolStripMenuItem.Enabled = _initialized;

            // Solve needs at least three measurements, one more than the plot needs for its fit.
            solveToolStripMenuItem.Enabled = _measurements.Count > 2;
            clearToolStripMenuItem.Enabled = _measurements.Count > 0;

            if(_waveformCfg != null)
            {
				// These parse the config strings as integers each time. A non-numeric value makes
				// int.Parse throw and escape UpdateDisplay.
				fileWFToolStripMenuItem.Checked = int.Parse(_waveformCfg["Waveform Board","WaveformSource"]) == 0;
				dCWFToolStripMenuItem.Checked = int.Parse(_waveformCfg["Waveform Board","WaveformSource"]) == 1;
				int valDC = int.Parse(_waveformCfg["Waveform Board","WaveformValDC"]);
				// irMax (0x8000) and irOff (0x7fff) are compared exactly against WaveformValDC.
				// The value 0 that Initialize writes matches neither, so both items are unchecked
				// after initialization.
				irMaxToolStripMenuItem.Checked = valDC == irMax;
				irOffToolStripMenuItem.Checked = valDC == irOff;
			}

			if(_sigProcTxn != null)
			{
				// The autofocus items only reflect the cached _sigProcTxn. They are disabled in
				// the designer and serve as indicators, not controls.
				enabledAFToolStripMenuItem.Checked = !((_sigProcTxn.Debug & (1 << 7)) == (1 << 7));
				disabledAFToolStripMenuItem.Checked = (_sigProcTxn.Debug & (1 << 7)) == (1 << 7);
			}

            // Any text typed but not yet copied into _information is replaced here. Callers that
            // must keep typed values copy them first, as UpdateDataObjects does.
            txtOperator.Text = _information.Operator;
            txtScanner.Text = _information.Scanner;
            // After an import this shows the date read from the file rather than the current one.
            txtDate.Text = _information.DateToString;
        }
        #endregion

        #region Menu Strip Events

        #region File Menu Strip
        /// <summary>
        /// Reads another data file and, only if the whole read succeeds, adopts its information and
        /// measurements and saves them to the chosen target file.
        /// </summary>
        void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Integration Focus Constants Data File|*.xml|All files|*.*";
            openFileDialog.DefaultExt = "xml";
            openFileDialog.Title = "Select Integration Focus Constants Data File";
            // The dialog opens in the folder of the current data file.
            openFileDialog.InitialDirectory = Path.GetDirectoryName(_dataFile);
            if (openFileDialog.ShowDialog() != DialogResult.OK) return;

            // The default target is the current file. With an empty list there is nothing to lose,
            // so no question is asked.
            string dataFileToUse = _dataFile;
            // The question is asked only when measurements are already loaded. Otherwise the
            // import goes into the current data file.
            if (_measurements.Count > 0)
            {
                switch (MessageBox.Show("Would you like to start a new data file for the imported measurements?\n\n(Yes = start new data file\n No = overwrite current measurements in existing data file)", "Import", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.No:
                        break;//Use existing data file
                    case DialogResult.Yes:
                        // A new file name is used for an import started fresh. This call differs
                        // from the one used at load, which passes a "Data" suffix.
                        dataFileToUse = LRLogFiles.GetFocusConstantLogFileName(Controller.Session.HostName);
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            XmlReader xmlReader = XmlReader.Create(openFileDialog.FileName, settings);

            // The file is read into fresh objects, so the form's current data stays untouched
            // until the whole read succeeds.
            OIFocusConstantsInformation information = new OIFocusConstantsInformation();
            OIFocusConstantMeasurementList measurements = new OIFocusConstantMeasurementList();
            try
            {
                // The file must start with a <test> root, followed by the information and
                // measurement sections as UpdateDataObjects writes them.
                xmlReader.ReadStartElement("test");

                information.ReadXML(xmlReader);
                measurements.ReadXML(xmlReader);

                xmlReader.ReadEndElement();
                xmlReader.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error Reading File: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                measurements = null;
            }

            // measurements is null only when reading failed; the current information, list and data
            // file are then kept. The reader is left open after a failure.
            if (measurements != null)
            {
                // The target path is committed only here, after a good read. A failed read keeps
                // the old file name.
                _dataFile = dataFileToUse;
                txtFile.Text = _dataFile.ToString();
                _information = information;
                _measurements = measurements;

                // UpdateDisplay runs before UpdateDataObjects here, so the Solve and Clear enable
                // states come from the new list. UpdateDataObjects then copies the text boxes back
                // into _information, overwriting the operator and scanner values that were just
                // read. Those values come from the file, so they match.
                UpdateDisplay();
                UpdateDataObjects();
            }
        }
        /// <summary>
        /// Picks a new save path and writes the current data there at once through
        /// UpdateDataObjects.
        /// </summary>
        void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Integration Focus Constants|*.xml|All files|*.*";
            saveFileDialog.DefaultExt = "xml";
            saveFileDialog.Title = "Save Integration Focus Constants Data File";
            saveFileDialog.InitialDirectory = Path.GetDirectoryName(_dataFile);
            if (saveFileDialog.ShowDialog() != DialogResult.OK) return;

            // Export only retargets _dataFile. The write itself happens in UpdateDataObjects, and
            // later edits keep saving to this new path.
            _dataFile = saveFileDialog.FileName;
            txtFile.Text = _dataFile.ToString();

            UpdateDataObjects();
            UpdateDisplay();
        }
        void openFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The folder comes from _dataFile, so after Import or Export it follows the new path.
            Process.Start(Path.GetDirectoryName(_dataFile));
        }
        #endregion

        #region Tools Menu Strip
        void beamPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UI.ShowBeamPositionFormModal(true);
        }
        void focusLimitsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UI.ShowFocusLimitsFormModal(true);
        }
        /// <summary>
        /// This form is shown modeless and owned by this form. The operator can keep moving the
        /// stage while using the Save IR Stage and Save Red Stage buttons.
        /// </summary>
        void focusStageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FocusStageForm focusStageForm = new FocusStageForm();
            focusStageForm.UI = UI;
            focusStageForm.Controller = Controller;
            focusStageForm.Show(this);

        }
        /// <summary>
        /// The values 0, 50 and 100 match the 0%, 50% and 100% menu texts.
        /// </summary>
        void rl0ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.SetRedLaserIntensity(0);
        }
        void rl50ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.SetRedLaserIntensity(50);
        }
        void rl100ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Controller.SetRedLaserIntensity(100);

        }
        #endregion

        #region Measurements Menu Strip
        /// <summary>
        /// Edit and Remove in the menu bar act on the list view selection. They are enabled only
        /// when a row is selected, and MultiSelect is off.
        /// </summary>
        void measurementsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            editToolStripMenuItem1.Enabled = listViewMeasurements.SelectedItems.Count > 0;
            removeToolStripMenuItem1.Enabled = listViewMeasurements.SelectedItems.Count > 0;
        }
        /// <summary>
        /// Solve is enabled only with three or more measurements. The new results are saved to the
        /// file before the results form opens.
        /// </summary>
        void solveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _results = _measurements.CalculateConstants();
            UpdateDataObjects();

            // The results form gets the same array and list objects, not copies made here, and is
            // shown modally.
            OIFocusConstantsResultsForm resultsForm = new OIFocusConstantsResultsForm(_results, _measurements);
            resultsForm.UI = UI;
            resultsForm.Controller = Controller;
            resultsForm.ShowDialog();
        }
        /// <summary>
        /// After Clear empties the list, UpdateDataObjects deletes the data file. That is what
        /// makes the deletion permanent.
        /// </summary>
        void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(this, "Clearing will permanently delete the data, do you wish to continue?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                _measurements.Clear();
                UpdateDataObjects();
                UpdateDisplay();
            }
        }
        /// <summary>
        /// The menu bar item forwards to the context menu handler. That handler uses only the list
        /// view selection, so the null arguments are harmless.
        /// </summary>
        void editToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            editToolStripMenuItem_Click(this, null);
        }
        void removeToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            removeToolStripMenuItem_Click(this, null);
        }
        #endregion

        #region Settings Menu Strip
        /// <summary>
        /// Writes "32767" into WaveformValDC, sends the config, and reads it back. The 0% item is
        /// checked only if the device reports that exact value.
        /// </summary>
        void irOffToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if(_waveformCfg != null)
			{
				// When _waveformCfg is null, SetConfig below gets null and its failure is reported
				// through the message box.
				_waveformCfg["Waveform Board","WaveformValDC"] = irOff.ToString();
			}

			try
			{
				((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetConfig(_waveformCfg, null);
				// The read-back replaces the local object, so check marks show the device's value
				// rather than the request.
				_waveformCfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.Sys,null);
			}
			catch(Exception ex)
			{
				MessageBox.Show(this, "Error setting system settings: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			UpdateDisplay();
        }
        /// <summary>
        /// Writes "32768" into WaveformValDC. It then sends and reads back the config the same way
        /// as the 0% item.
        /// </summary>
        void irMaxToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if(_waveformCfg != null)
			{
				_waveformCfg["Waveform Board","WaveformValDC"] = irMax.ToString();
			}

			try
			{
				((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetConfig(_waveformCfg, null);
				_waveformCfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.Sys,null);
			}
			catch(Exception ex)
			{
				MessageBox.Show(this, "Error setting system settings: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			UpdateDisplay();
        }
        /// <summary>
        /// Puts the device into test settings and unlocks data input. It succeeds only if both the
        /// sig-proc and the config calls complete.
        /// </summary>
        void initializeToolStripMenuItem_Click(object sender, EventArgs e)
        {
			try
			{
                //Make sure it's not busy
                while (Controller != null && Controller.Session != null && Controller.Session.IsBusy) ;
                // Fresh reads replace the Load caches, so the clone below starts from the device's
                // current state.
                _sigProcTxn = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetSigProc(null);
				_waveformCfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.Sys,null);
				// These are the test settings: source "1" and a DC level of 0. They are sent only
				// after the sig-proc change below succeeds. If that change throws, the config
				// edits stay in the local object and never reach the device.
				_waveformCfg["Waveform Board","WaveformSource"] = "1";
				_waveformCfg["Waveform Board","WaveformValDC"] = "0";

				// The clone is modified so the cached _sigProcTxn keeps the device's last known
				// state if SetSigProc throws. The returned transaction is cloned again so the
				// cache does not alias the object the controller handed back.
				TxnClrSigProc sp = (TxnClrSigProc)_sigProcTxn.Clone();
				sp.Set = true;
				// Both Initialize and Restore set Stacking to 4. Restore then checks the read-back
				// for 4.
				sp.Stacking = 4;
				// Bit 7 of Debug set means autofocus is disabled, the same test UpdateDisplay uses
				// to check the Disabled item. The compound "|=" also changes sp.Debug before the
				// assignment, so the outer assignment adds nothing.
				sp.Debug = sp.Debug |= (1 << 7);//Turn off AF
				ITxnClrSigProc txnSigProc = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).SetSigProc(sp, null);
				// UpdateDisplay's autofocus check marks read this returned transaction.
				_sigProcTxn = txnSigProc.Clone() as ITxnClrSigProc;
			
				((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetConfig(_waveformCfg, null);
				_waveformCfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.Sys,null);
				
				// The flag is set only after both device calls returned without throwing.
				_initialized = true;
				UpdateDisplay();
			}
			catch(Exception ex)
			{
				_initialized = false;
				UpdateDisplay();
				MessageBox.Show(this, "Error getting system settings: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
        }
        /// <summary>
        /// Sends source "0" and turns autofocus back on. _initialized is cleared only after the
        /// read-back checks pass.
        /// </summary>
        void restoreDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
			try
			{
                //Make sure it's not busy
                while (Controller != null && Controller.Session != null && Controller.Session.IsBusy) ;
                // WaveformValDC is not touched here, so it keeps whatever Initialize or the DC
                // Level items last wrote.
                _waveformCfg["Waveform Board","WaveformSource"] = "0";

				TxnClrSigProc sp = (TxnClrSigProc)_sigProcTxn.Clone();
				sp.Set = true;
				sp.Stacking = 4;
				// Clearing bit 7 turns autofocus back on. The mask is built from an unsigned
				// literal, and the check further down treats a still-set bit as a failure.
				sp.Debug = sp.Debug &= ~(1u << 7);//Turn ON AF
				ITxnClrSigProc txnSigProc = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).SetSigProc(sp, null);
				_sigProcTxn = txnSigProc.Clone() as ITxnClrSigProc;
			
				((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetConfig(_waveformCfg, null);
				_waveformCfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.Sys,null);
				if(_waveformCfg["Waveform Board","WaveformSource"] != "0") MError.Throw("Failed to set waveform settings");
				// The settings are read back from the device rather than trusted from the request.
				// Restore only counts as done when the source reads "0", Stacking reads 4 and the
				// autofocus bit reads clear. Any mismatch throws, so the form stays in the
				// initialized state.
				if(_sigProcTxn.Stacking != 4 || ((_sigProcTxn.Debug & (1 << 7)) == (1 << 7))) MError.Throw("Failed to set sig proc settings");
				
				// With _initialized false, data input locks again and Initialize is re-enabled.
				_initialized = false;
				UpdateDisplay();
			}
			catch(Exception ex)
			{
				// On failure the form stays initialized, so Close keeps warning and Restore
				// Default stays enabled for another try.
				_initialized = true;
				UpdateDisplay();
				MessageBox.Show(this, "Error setting system settings: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
        }
        #endregion

        #region Measurements Context Menu Strip
        /// <summary>
        /// Opens the selected row in an edit form. The accepted copy replaces the original in the
        /// list.
        /// </summary>
        void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listViewMeasurements.SelectedItems.Count > 0)
            {
                // The Tag holds the same object reference stored in _measurements, so Remove finds
                // it by reference. The edited measurement is a separate object from the edit form,
                // and it replaces the old one only when the edit is accepted.
                OIFocusConstantMeasurement oldMeas = (OIFocusConstantMeasurement)listViewMeasurements.SelectedItems[0].Tag;
                OIFocusConstantEditMeasForm editMeasForm = new OIFocusConstantEditMeasForm(oldMeas);
                editMeasForm.ShowDialog();
                if (editMeasForm.IsAccepted)
                {
                    _measurements.Remove(oldMeas);
                    _measurements.Add(editMeasForm.Measurement);
                    // The list is sorted again because an edited range can move the point to a new
                    // position.
                    _measurements.Sort();
                }

                // This runs even when the edit was cancelled, so the data file is rewritten either
                // way.
                UpdateDataObjects();
                UpdateDisplay();
            }
        }
        /// <summary>
        /// Deletes the selected measurement after confirmation and rewrites or deletes the data
        /// file.
        /// </summary>
        void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listViewMeasurements.SelectedItems.Count > 0 && DialogResult.Yes == MessageBox.Show(this, "This will permanently delete this measurement, do you wish to continue?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                // MultiSelect is off, so index 0 is the one selected row.
                OIFocusConstantMeasurement measurement = (OIFocusConstantMeasurement)listViewMeasurements.SelectedItems[0].Tag;
                _measurements.Remove(measurement);
                UpdateDataObjects();
                UpdateDisplay();
            }
        }
        #endregion

        #endregion

        #region Windows Forms Designer

        /// <summary>
        /// The designer container, which Dispose releases. The context menu strip is created with
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBoxDataInput;
        private ListView listViewMeasurements;
        private ColumnHeader columnHeaderRange;
        private ColumnHeader columnHeaderWidth;
        private ColumnHeader columnHeaderStageIR;
        private ColumnHeader columnHeaderStageRed;
        private Button btnSaveStageIR;
        private Button btnGetRange;
        private TextBox txtRange;
        private TextBox txtStageIR;
        private TextBox txtStageRed;
        private Label lblWidthIR;
        private TextBox txtWidthIR;
        private Button btnSaveStageRed;
        private Button btnAddMeasurement;
        private TabControl tabControlData;
        private TabPage tabPageMeasurements;
        private TabPage tabPagePlot;
        /// <summary>
        /// The chart plots range in metres on X against IR width in micrometres on Y, with markers
        /// off.
        /// </summary>
        private ChartCtrl chartWidthIR;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        /// <summary>
        /// The menu item shown as "Import" is this field. It is wired to the import handler.
        /// </summary>
        private ToolStripMenuItem loadDataFileToolStripMenuItem;
        /// <summary>
        /// The menu item shown as "Export" is this field. It is wired to the export handler.
        /// </summary>
        private ToolStripMenuItem saveDataFileToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem beamPositionToolStripMenuItem;
        private ToolStripMenuItem focusLimitsToolStripMenuItem;
        private ToolStripMenuItem focusStageToolStripMenuItem;
        private GroupBox groupBoxInformation;
        private Button btnClose;
        private Label lblLegend;
        private PictureBox pictureBoxLegend;
        private ContextMenuStrip contextMenuStripManipulateMeasurements;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        private Label lblFile;
        private TextBox txtFile;
        private ToolStripMenuItem openCurrentDataFileFolderToolStripMenuItem;
        private ToolStripMenuItem measurementsToolStripMenuItem;
        private ToolStripMenuItem solveToolStripMenuItem;
        private ToolStripMenuItem clearToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem1;
        private ToolStripMenuItem removeToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem initializeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem waveformSourceToolStripMenuItem;
        /// <summary>
        /// These are disabled in the designer and only display the waveform source through
        /// UpdateDisplay.
        /// </summary>
        private ToolStripMenuItem fileWFToolStripMenuItem;
        private ToolStripMenuItem dCWFToolStripMenuItem;
        private ToolStripMenuItem dCLevelToolStripMenuItem;
        /// <summary>
        /// The menu text shows "0%" for irOff and "100%" for irMax. Both write WaveformValDC when
        /// clicked.
        /// </summary>
        private ToolStripMenuItem irOffToolStripMenuItem;
        private ToolStripMenuItem irMaxToolStripMenuItem;
        private ToolStripMenuItem moveLensOnAFToolStripMenuItem;
        /// <summary>
        /// Enabled and Disabled are designer-disabled indicators that mirror bit 7 of the cached
        /// sig-proc Debug value.
        /// </summary>
        private ToolStripMenuItem enabledAFToolStripMenuItem;
        private ToolStripMenuItem disabledAFToolStripMenuItem;
        private ToolStripMenuItem restoreDefaultToolStripMenuItem;
        private Label lblDate;
        private Label lblScanner;
        private Label lblOperator;
        private TextBox txtDate;
        private TextBox txtScanner;
        private TextBox txtOperator;
        /// <summary>
        /// The two unit labels sit beside the IR width and range boxes.
        /// </summary>
        private Label label5;
        private Label label4;
        private ToolStripMenuItem redLaserIntensityToolStripMenuItem;
        private ToolStripMenuItem rl0ToolStripMenuItem;
        private ToolStripMenuItem rl50ToolStripMenuItem;
        private ToolStripMenuItem rl100ToolStripMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are released here. The cached settings objects and the data
            // file are not touched.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out every control and wires all event handlers, including the Load
        /// handler that performs the device reads. The Validated handlers copy operator and scanner
        /// text, and DropDownOpening refreshes the Edit and Remove items in the Measurements menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBoxDataInput = new GroupBox();
            this.label5 = new Label();
            this.label4 = new Label();
            this.btnAddMeasurement = new Button();
            this.txtRange = new TextBox();
            this.txtStageIR = new TextBox();
            this.txtStageRed = new TextBox();
            this.lblWidthIR = new Label();
            this.txtWidthIR = new TextBox();
            this.btnSaveStageRed = new Button();
            this.btnSaveStageIR = new Button();
            this.btnGetRange = new Button();
            this.listViewMeasurements = new ListView();
            this.columnHeaderRange = new ColumnHeader();
            this.columnHeaderWidth = new ColumnHeader();
            this.columnHeaderStageIR = new ColumnHeader();
            this.columnHeaderStageRed = new ColumnHeader();
            this.contextMenuStripManipulateMeasurements = new ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.removeToolStripMenuItem = new ToolStripMenuItem();
            this.tabControlData = new TabControl();
            this.tabPageMeasurements = new TabPage();
            this.tabPagePlot = new TabPage();
            this.lblLegend = new Label();
            this.chartWidthIR = new ChartCtrl();
            this.pictureBoxLegend = new PictureBox();
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.loadDataFileToolStripMenuItem = new ToolStripMenuItem();
            this.saveDataFileToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.openCurrentDataFileFolderToolStripMenuItem = new ToolStripMenuItem();
            this.toolsToolStripMenuItem = new ToolStripMenuItem();
            this.beamPositionToolStripMenuItem = new ToolStripMenuItem();
            this.focusLimitsToolStripMenuItem = new ToolStripMenuItem();
            this.focusStageToolStripMenuItem = new ToolStripMenuItem();
            this.redLaserIntensityToolStripMenuItem = new ToolStripMenuItem();
            this.rl0ToolStripMenuItem = new ToolStripMenuItem();
            this.rl50ToolStripMenuItem = new ToolStripMenuItem();
            this.rl100ToolStripMenuItem = new ToolStripMenuItem();
            this.measurementsToolStripMenuItem = new ToolStripMenuItem();
            this.solveToolStripMenuItem = new ToolStripMenuItem();
            this.clearToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.editToolStripMenuItem1 = new ToolStripMenuItem();
            this.removeToolStripMenuItem1 = new ToolStripMenuItem();
            this.settingsToolStripMenuItem = new ToolStripMenuItem();
            this.initializeToolStripMenuItem = new ToolStripMenuItem();
            this.restoreDefaultToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.waveformSourceToolStripMenuItem = new ToolStripMenuItem();
            this.fileWFToolStripMenuItem = new ToolStripMenuItem();
            this.dCWFToolStripMenuItem = new ToolStripMenuItem();
            this.dCLevelToolStripMenuItem = new ToolStripMenuItem();
            this.irOffToolStripMenuItem = new ToolStripMenuItem();
            this.irMaxToolStripMenuItem = new ToolStripMenuItem();
            this.moveLensOnAFToolStripMenuItem = new ToolStripMenuItem();
            this.enabledAFToolStripMenuItem = new ToolStripMenuItem();
            this.disabledAFToolStripMenuItem = new ToolStripMenuItem();
            this.groupBoxInformation = new GroupBox();
            this.lblDate = new Label();
            this.lblScanner = new Label();
            this.lblOperator = new Label();
            this.txtDate = new TextBox();
            this.txtScanner = new TextBox();
            this.txtOperator = new TextBox();
            this.lblFile = new Label();
            this.txtFile = new TextBox();
            this.btnClose = new Button();
            this.groupBoxDataInput.SuspendLayout();
            this.contextMenuStripManipulateMeasurements.SuspendLayout();
            this.tabControlData.SuspendLayout();
            this.tabPageMeasurements.SuspendLayout();
            this.tabPagePlot.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.groupBoxInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDataInput
            // 
            this.groupBoxDataInput.Controls.Add(this.label5);
            this.groupBoxDataInput.Controls.Add(this.label4);
            this.groupBoxDataInput.Controls.Add(this.btnAddMeasurement);
            this.groupBoxDataInput.Controls.Add(this.txtRange);
            this.groupBoxDataInput.Controls.Add(this.txtStageIR);
            this.groupBoxDataInput.Controls.Add(this.txtStageRed);
            this.groupBoxDataInput.Controls.Add(this.lblWidthIR);
            this.groupBoxDataInput.Controls.Add(this.txtWidthIR);
            this.groupBoxDataInput.Controls.Add(this.btnSaveStageRed);
            this.groupBoxDataInput.Controls.Add(this.btnSaveStageIR);
            this.groupBoxDataInput.Controls.Add(this.btnGetRange);
            this.groupBoxDataInput.Location = new Point(12, 201);
            this.groupBoxDataInput.Name = "groupBoxDataInput";
            this.groupBoxDataInput.Size = new Size(323, 184);
            this.groupBoxDataInput.TabIndex = 0;
            this.groupBoxDataInput.TabStop = false;
            this.groupBoxDataInput.Text = "Data Input";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(255, 116);
            this.label5.Name = "label5";
            this.label5.Size = new Size(27, 17);
            this.label5.TabIndex = 10;
            this.label5.Text = "um";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(252, 26);
            this.label4.Name = "label4";
            this.label4.Size = new Size(48, 17);
            this.label4.TabIndex = 9;
            this.label4.Text = "UOLM";
            // 
            // btnAddMeasurement
            // 
            this.btnAddMeasurement.Location = new Point(95, 151);
            this.btnAddMeasurement.Name = "btnAddMeasurement";
            this.btnAddMeasurement.Size = new Size(132, 23);
            this.btnAddMeasurement.TabIndex = 8;
            this.btnAddMeasurement.Text = "Add Measurement";
            this.btnAddMeasurement.UseVisualStyleBackColor = true;
            this.btnAddMeasurement.Click += new EventHandler(this.btnAddMeasurement_Click);
            // 
            // txtRange
            // 
            this.txtRange.Location = new Point(145, 21);
            this.txtRange.Name = "txtRange";
            this.txtRange.Size = new Size(100, 22);
            this.txtRange.TabIndex = 7;
            // 
            // txtStageIR
            // 
            this.txtStageIR.Location = new Point(145, 52);
            this.txtStageIR.Name = "txtStageIR";
            this.txtStageIR.Size = new Size(100, 22);
            this.txtStageIR.TabIndex = 6;
            // 
            // txtStageRed
            // 
            this.txtStageRed.Location = new Point(145, 80);
            this.txtStageRed.Name = "txtStageRed";
            this.txtStageRed.Size = new Size(100, 22);
            this.txtStageRed.TabIndex = 5;
            // 
            // lblWidthIR
            // 
            this.lblWidthIR.AutoSize = true;
            this.lblWidthIR.Location = new Point(64, 112);
            this.lblWidthIR.Name = "lblWidthIR";
            this.lblWidthIR.Size = new Size(61, 17);
            this.lblWidthIR.TabIndex = 4;
            this.lblWidthIR.Text = "IR Width";
            // 
            // txtWidthIR
            // 
            this.txtWidthIR.Location = new Point(145, 112);
            this.txtWidthIR.Name = "txtWidthIR";
            this.txtWidthIR.Size = new Size(100, 22);
            this.txtWidthIR.TabIndex = 3;
            // 
            // btnSaveStageRed
            // 
            this.btnSaveStageRed.Location = new Point(6, 79);
            this.btnSaveStageRed.Name = "btnSaveStageRed";
            this.btnSaveStageRed.Size = new Size(119, 23);
            this.btnSaveStageRed.TabIndex = 2;
            this.btnSaveStageRed.Text = "Save Red Stage";
            this.btnSaveStageRed.UseVisualStyleBackColor = true;
            this.btnSaveStageRed.Click += new EventHandler(this.btnSaveStageRed_Click);
            // 
            // btnSaveStageIR
            // 
            this.btnSaveStageIR.Location = new Point(6, 50);
            this.btnSaveStageIR.Name = "btnSaveStageIR";
            this.btnSaveStageIR.Size = new Size(119, 23);
            this.btnSaveStageIR.TabIndex = 1;
            this.btnSaveStageIR.Text = "Save IR Stage";
            this.btnSaveStageIR.UseVisualStyleBackColor = true;
            this.btnSaveStageIR.Click += new EventHandler(this.btnSaveStageIR_Click);
            // 
            // btnGetRange
            // 
            this.btnGetRange.Location = new Point(6, 21);
            this.btnGetRange.Name = "btnGetRange";
            this.btnGetRange.Size = new Size(119, 23);
            this.btnGetRange.TabIndex = 0;
            this.btnGetRange.Text = "Get Range";
            this.btnGetRange.UseVisualStyleBackColor = true;
            this.btnGetRange.Click += new EventHandler(this.btnGetRange_Click);
            // 
            // listViewMeasurements
            // 
            this.listViewMeasurements.Columns.AddRange(new ColumnHeader[] {
                this.columnHeaderRange,
                this.columnHeaderWidth,
                this.columnHeaderStageIR,
                this.columnHeaderStageRed});
            this.listViewMeasurements.ContextMenuStrip = this.contextMenuStripManipulateMeasurements;
            this.listViewMeasurements.Dock = DockStyle.Fill;
            this.listViewMeasurements.Location = new Point(4, 4);
            this.listViewMeasurements.MultiSelect = false;
            this.listViewMeasurements.Name = "listViewMeasurements";
            this.listViewMeasurements.Size = new Size(399, 308);
            this.listViewMeasurements.TabIndex = 1;
            this.listViewMeasurements.UseCompatibleStateImageBehavior = false;
            this.listViewMeasurements.View = View.Details;
            // 
            // columnHeaderRange
            // 
            this.columnHeaderRange.Text = "Range";
            this.columnHeaderRange.Width = 100;
            // 
            // columnHeaderWidth
            // 
            this.columnHeaderWidth.Text = "IR Width";
            this.columnHeaderWidth.Width = 75;
            // 
            // columnHeaderStageIR
            // 
            this.columnHeaderStageIR.Text = "IR Stage";
            this.columnHeaderStageIR.Width = 100;
            // 
            // columnHeaderStageRed
            // 
            this.columnHeaderStageRed.Text = "Red Stage";
            this.columnHeaderStageRed.Width = 100;
            // 
            // contextMenuStripManipulateMeasurements
            // 
            this.contextMenuStripManipulateMeasurements.Items.AddRange(new ToolStripItem[] {
                this.editToolStripMenuItem,
                this.removeToolStripMenuItem});
            this.contextMenuStripManipulateMeasurements.Name = "contextMenuStripManipulateMeasurements";
            this.contextMenuStripManipulateMeasurements.Size = new Size(133, 52);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(132, 24);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new EventHandler(this.editToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new Size(132, 24);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // tabControlData
            // 
            this.tabControlData.Anchor = AnchorStyles.None;
            this.tabControlData.Controls.Add(this.tabPageMeasurements);
            this.tabControlData.Controls.Add(this.tabPagePlot);
            this.tabControlData.Location = new Point(342, 40);
            this.tabControlData.Margin = new Padding(4);
            this.tabControlData.Name = "tabControlData";
            this.tabControlData.SelectedIndex = 0;
            this.tabControlData.Size = new Size(415, 345);
            this.tabControlData.TabIndex = 10;
            // 
            // tabPageMeasurements
            // 
            this.tabPageMeasurements.Controls.Add(this.listViewMeasurements);
            this.tabPageMeasurements.Location = new Point(4, 25);
            this.tabPageMeasurements.Margin = new Padding(4);
            this.tabPageMeasurements.Name = "tabPageMeasurements";
            this.tabPageMeasurements.Padding = new Padding(4);
            this.tabPageMeasurements.Size = new Size(407, 316);
            this.tabPageMeasurements.TabIndex = 0;
            this.tabPageMeasurements.Text = "Measurements";
            this.tabPageMeasurements.UseVisualStyleBackColor = true;
            // 
            // tabPagePlot
            // 
            this.tabPagePlot.Controls.Add(this.lblLegend);
            this.tabPagePlot.Controls.Add(this.chartWidthIR);
            this.tabPagePlot.Controls.Add(this.pictureBoxLegend);
            this.tabPagePlot.Location = new Point(4, 25);
            this.tabPagePlot.Margin = new Padding(4);
            this.tabPagePlot.Name = "tabPagePlot";
            this.tabPagePlot.Padding = new Padding(4);
            this.tabPagePlot.Size = new Size(407, 316);
            this.tabPagePlot.TabIndex = 1;
            this.tabPagePlot.Text = "IR Width Plot";
            this.tabPagePlot.UseVisualStyleBackColor = true;
            // 
            // lblLegend
            // 
            this.lblLegend.AutoSize = true;
            this.lblLegend.Location = new Point(238, 270);
            this.lblLegend.Name = "lblLegend";
            this.lblLegend.Size = new Size(56, 17);
            this.lblLegend.TabIndex = 19;
            this.lblLegend.Text = "Legend";
            // 
            // chartWidthIR
            // 
            this.chartWidthIR.BackColor = SystemColors.Window;
            this.chartWidthIR.Dock = DockStyle.Top;
            this.chartWidthIR.Location = new Point(4, 4);
            this.chartWidthIR.Margin = new Padding(5);
            this.chartWidthIR.Markers = false;
            this.chartWidthIR.Name = "chartWidthIR";
            this.chartWidthIR.Size = new Size(399, 261);
            this.chartWidthIR.TabIndex = 16;
            this.chartWidthIR.Title = "IR Width vs. Range";
            this.chartWidthIR.XAxisLabel = "Range, m";
            this.chartWidthIR.XAxisLimitsBuffer = 0D;
            this.chartWidthIR.YAxisLabel = "IR Width, um";
            // 
            // pictureBoxLegend
            // 
            this.pictureBoxLegend.BorderStyle = BorderStyle.Fixed3D;
            this.pictureBoxLegend.Location = new Point(300, 272);
            this.pictureBoxLegend.Name = "pictureBoxLegend";
            this.pictureBoxLegend.Size = new Size(100, 37);
            this.pictureBoxLegend.TabIndex = 18;
            this.pictureBoxLegend.TabStop = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.toolsToolStripMenuItem,
                this.measurementsToolStripMenuItem,
                this.settingsToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(766, 28);
            this.menuStrip1.TabIndex = 13;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.loadDataFileToolStripMenuItem,
                this.saveDataFileToolStripMenuItem,
                this.toolStripSeparator2,
                this.openCurrentDataFileFolderToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(44, 24);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // loadDataFileToolStripMenuItem
            // 
            this.loadDataFileToolStripMenuItem.Name = "loadDataFileToolStripMenuItem";
            this.loadDataFileToolStripMenuItem.Size = new Size(160, 24);
            this.loadDataFileToolStripMenuItem.Text = "Import";
            this.loadDataFileToolStripMenuItem.Click += new EventHandler(this.importToolStripMenuItem_Click);
            // 
            // saveDataFileToolStripMenuItem
            // 
            this.saveDataFileToolStripMenuItem.Name = "saveDataFileToolStripMenuItem";
            this.saveDataFileToolStripMenuItem.Size = new Size(160, 24);
            this.saveDataFileToolStripMenuItem.Text = "Export";
            this.saveDataFileToolStripMenuItem.Click += new EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(157, 6);
            // 
            // openCurrentDataFileFolderToolStripMenuItem
            // 
            this.openCurrentDataFileFolderToolStripMenuItem.Name = "openCurrentDataFileFolderToolStripMenuItem";
            this.openCurrentDataFileFolderToolStripMenuItem.Size = new Size(160, 24);
            this.openCurrentDataFileFolderToolStripMenuItem.Text = "Open Folder";
            this.openCurrentDataFileFolderToolStripMenuItem.Click += new EventHandler(this.openFolderToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.beamPositionToolStripMenuItem,
                this.focusLimitsToolStripMenuItem,
                this.focusStageToolStripMenuItem,
                this.redLaserIntensityToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new Size(57, 24);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // beamPositionToolStripMenuItem
            // 
            this.beamPositionToolStripMenuItem.Name = "beamPositionToolStripMenuItem";
            this.beamPositionToolStripMenuItem.Size = new Size(201, 24);
            this.beamPositionToolStripMenuItem.Text = "Beam Position...";
            this.beamPositionToolStripMenuItem.Click += new EventHandler(this.beamPositionToolStripMenuItem_Click);
            // 
            // focusLimitsToolStripMenuItem
            // 
            this.focusLimitsToolStripMenuItem.Name = "focusLimitsToolStripMenuItem";
            this.focusLimitsToolStripMenuItem.Size = new Size(201, 24);
            this.focusLimitsToolStripMenuItem.Text = "Focus Limits...";
            this.focusLimitsToolStripMenuItem.Click += new EventHandler(this.focusLimitsToolStripMenuItem_Click);
            // 
            // focusStageToolStripMenuItem
            // 
            this.focusStageToolStripMenuItem.Name = "focusStageToolStripMenuItem";
            this.focusStageToolStripMenuItem.Size = new Size(201, 24);
            this.focusStageToolStripMenuItem.Text = "Focus Stage...";
            this.focusStageToolStripMenuItem.Click += new EventHandler(this.focusStageToolStripMenuItem_Click);
            // 
            // redLaserIntensityToolStripMenuItem
            // 
            this.redLaserIntensityToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.rl0ToolStripMenuItem,
                this.rl50ToolStripMenuItem,
                this.rl100ToolStripMenuItem});
            this.redLaserIntensityToolStripMenuItem.Name = "redLaserIntensityToolStripMenuItem";
            this.redLaserIntensityToolStripMenuItem.Size = new Size(201, 24);
            this.redLaserIntensityToolStripMenuItem.Text = "Red Laser Intensity";
            // 
            // rl0ToolStripMenuItem
            // 
            this.rl0ToolStripMenuItem.Name = "rl0ToolStripMenuItem";
            this.rl0ToolStripMenuItem.Size = new Size(114, 24);
            this.rl0ToolStripMenuItem.Text = "0%";
            this.rl0ToolStripMenuItem.Click += new EventHandler(this.rl0ToolStripMenuItem_Click);
            // 
            // rl50ToolStripMenuItem
            // 
            this.rl50ToolStripMenuItem.Name = "rl50ToolStripMenuItem";
            this.rl50ToolStripMenuItem.Size = new Size(114, 24);
            this.rl50ToolStripMenuItem.Text = "50%";
            this.rl50ToolStripMenuItem.Click += new EventHandler(this.rl50ToolStripMenuItem_Click);
            // 
            // rl100ToolStripMenuItem
            // 
            this.rl100ToolStripMenuItem.Name = "rl100ToolStripMenuItem";
            this.rl100ToolStripMenuItem.Size = new Size(114, 24);
            this.rl100ToolStripMenuItem.Text = "100%";
            this.rl100ToolStripMenuItem.Click += new EventHandler(this.rl100ToolStripMenuItem_Click);
            // 
            // measurementsToolStripMenuItem
            // 
            this.measurementsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.solveToolStripMenuItem,
                this.clearToolStripMenuItem,
                this.toolStripSeparator1,
                this.editToolStripMenuItem1,
                this.removeToolStripMenuItem1});
            this.measurementsToolStripMenuItem.Name = "measurementsToolStripMenuItem";
            this.measurementsToolStripMenuItem.Size = new Size(117, 24);
            this.measurementsToolStripMenuItem.Text = "Measurements";
            this.measurementsToolStripMenuItem.DropDownOpening += new EventHandler(this.measurementsToolStripMenuItem_DropDownOpening);
            // 
            // solveToolStripMenuItem
            // 
            this.solveToolStripMenuItem.Name = "solveToolStripMenuItem";
            this.solveToolStripMenuItem.Size = new Size(132, 24);
            this.solveToolStripMenuItem.Text = "Solve";
            this.solveToolStripMenuItem.Click += new EventHandler(this.solveToolStripMenuItem_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new Size(132, 24);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(129, 6);
            // 
            // editToolStripMenuItem1
            // 
            this.editToolStripMenuItem1.Name = "editToolStripMenuItem1";
            this.editToolStripMenuItem1.Size = new Size(132, 24);
            this.editToolStripMenuItem1.Text = "Edit";
            this.editToolStripMenuItem1.Click += new EventHandler(this.editToolStripMenuItem1_Click);
            // 
            // removeToolStripMenuItem1
            // 
            this.removeToolStripMenuItem1.Name = "removeToolStripMenuItem1";
            this.removeToolStripMenuItem1.Size = new Size(132, 24);
            this.removeToolStripMenuItem1.Text = "Remove";
            this.removeToolStripMenuItem1.Click += new EventHandler(this.removeToolStripMenuItem1_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.initializeToolStripMenuItem,
                this.restoreDefaultToolStripMenuItem,
                this.toolStripSeparator3,
                this.waveformSourceToolStripMenuItem,
                this.dCLevelToolStripMenuItem,
                this.moveLensOnAFToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new Size(74, 24);
            this.settingsToolStripMenuItem.Text = "Settings";
            // 
            // initializeToolStripMenuItem
            // 
            this.initializeToolStripMenuItem.Name = "initializeToolStripMenuItem";
            this.initializeToolStripMenuItem.Size = new Size(196, 24);
            this.initializeToolStripMenuItem.Text = "Initialize Settings";
            this.initializeToolStripMenuItem.Click += new EventHandler(this.initializeToolStripMenuItem_Click);
            // 
            // restoreDefaultToolStripMenuItem
            // 
            this.restoreDefaultToolStripMenuItem.Name = "restoreDefaultToolStripMenuItem";
            this.restoreDefaultToolStripMenuItem.Size = new Size(196, 24);
            this.restoreDefaultToolStripMenuItem.Text = "Restore Default";
            this.restoreDefaultToolStripMenuItem.Click += new EventHandler(this.restoreDefaultToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(193, 6);
            // 
            // waveformSourceToolStripMenuItem
            // 
            this.waveformSourceToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.fileWFToolStripMenuItem,
                this.dCWFToolStripMenuItem});
            this.waveformSourceToolStripMenuItem.Name = "waveformSourceToolStripMenuItem";
            this.waveformSourceToolStripMenuItem.Size = new Size(196, 24);
            this.waveformSourceToolStripMenuItem.Text = "Waveform Source";
            // 
            // fileWFToolStripMenuItem
            // 
            this.fileWFToolStripMenuItem.Enabled = false;
            this.fileWFToolStripMenuItem.Name = "fileWFToolStripMenuItem";
            this.fileWFToolStripMenuItem.Size = new Size(101, 24);
            this.fileWFToolStripMenuItem.Text = "File";
            // 
            // dCWFToolStripMenuItem
            // 
            this.dCWFToolStripMenuItem.Enabled = false;
            this.dCWFToolStripMenuItem.Name = "dCWFToolStripMenuItem";
            this.dCWFToolStripMenuItem.Size = new Size(101, 24);
            this.dCWFToolStripMenuItem.Text = "DC";
            // 
            // dCLevelToolStripMenuItem
            // 
            this.dCLevelToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.irOffToolStripMenuItem,
                this.irMaxToolStripMenuItem});
            this.dCLevelToolStripMenuItem.Name = "dCLevelToolStripMenuItem";
            this.dCLevelToolStripMenuItem.Size = new Size(196, 24);
            this.dCLevelToolStripMenuItem.Text = "DC Level";
            // 
            // irOffToolStripMenuItem
            // 
            this.irOffToolStripMenuItem.Name = "irOffToolStripMenuItem";
            this.irOffToolStripMenuItem.Size = new Size(114, 24);
            this.irOffToolStripMenuItem.Text = "0%";
            this.irOffToolStripMenuItem.Click += new EventHandler(this.irOffToolStripMenuItem_Click);
            // 
            // irMaxToolStripMenuItem
            // 
            this.irMaxToolStripMenuItem.Name = "irMaxToolStripMenuItem";
            this.irMaxToolStripMenuItem.Size = new Size(114, 24);
            this.irMaxToolStripMenuItem.Text = "100%";
            this.irMaxToolStripMenuItem.Click += new EventHandler(this.irMaxToolStripMenuItem_Click);
            // 
            // moveLensOnAFToolStripMenuItem
            // 
            this.moveLensOnAFToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.enabledAFToolStripMenuItem,
                this.disabledAFToolStripMenuItem});
            this.moveLensOnAFToolStripMenuItem.Name = "moveLensOnAFToolStripMenuItem";
            this.moveLensOnAFToolStripMenuItem.Size = new Size(196, 24);
            this.moveLensOnAFToolStripMenuItem.Text = "Move Lens on AF";
            // 
            // enabledAFToolStripMenuItem
            // 
            this.enabledAFToolStripMenuItem.Enabled = false;
            this.enabledAFToolStripMenuItem.Name = "enabledAFToolStripMenuItem";
            this.enabledAFToolStripMenuItem.Size = new Size(137, 24);
            this.enabledAFToolStripMenuItem.Text = "Enabled";
            // 
            // disabledAFToolStripMenuItem
            // 
            this.disabledAFToolStripMenuItem.Enabled = false;
            this.disabledAFToolStripMenuItem.Name = "disabledAFToolStripMenuItem";
            this.disabledAFToolStripMenuItem.Size = new Size(137, 24);
            this.disabledAFToolStripMenuItem.Text = "Disabled";
            // 
            // groupBoxInformation
            // 
            this.groupBoxInformation.Controls.Add(this.lblDate);
            this.groupBoxInformation.Controls.Add(this.lblScanner);
            this.groupBoxInformation.Controls.Add(this.lblOperator);
            this.groupBoxInformation.Controls.Add(this.txtDate);
            this.groupBoxInformation.Controls.Add(this.txtScanner);
            this.groupBoxInformation.Controls.Add(this.txtOperator);
            this.groupBoxInformation.Controls.Add(this.lblFile);
            this.groupBoxInformation.Controls.Add(this.txtFile);
            this.groupBoxInformation.Location = new Point(12, 40);
            this.groupBoxInformation.Name = "groupBoxInformation";
            this.groupBoxInformation.Size = new Size(323, 155);
            this.groupBoxInformation.TabIndex = 16;
            this.groupBoxInformation.TabStop = false;
            this.groupBoxInformation.Text = "Information";
            // 
            // lblDate
            // 
            this.lblDate.AutoSize = true;
            this.lblDate.Location = new Point(6, 76);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new Size(38, 17);
            this.lblDate.TabIndex = 100;
            this.lblDate.Text = "Date";
            // 
            // lblScanner
            // 
            this.lblScanner.AutoSize = true;
            this.lblScanner.Location = new Point(6, 47);
            this.lblScanner.Name = "lblScanner";
            this.lblScanner.Size = new Size(61, 17);
            this.lblScanner.TabIndex = 99;
            this.lblScanner.Text = "Scanner";
            // 
            // lblOperator
            // 
            this.lblOperator.AutoSize = true;
            this.lblOperator.Location = new Point(6, 18);
            this.lblOperator.Name = "lblOperator";
            this.lblOperator.Size = new Size(69, 17);
            this.lblOperator.TabIndex = 98;
            this.lblOperator.Text = "Operator:";
            // 
            // txtDate
            // 
            this.txtDate.Location = new Point(132, 76);
            this.txtDate.Name = "txtDate";
            this.txtDate.ReadOnly = true;
            this.txtDate.Size = new Size(165, 22);
            this.txtDate.TabIndex = 97;
            // 
            // txtScanner
            // 
            this.txtScanner.Location = new Point(132, 47);
            this.txtScanner.Name = "txtScanner";
            this.txtScanner.Size = new Size(165, 22);
            this.txtScanner.TabIndex = 96;
            this.txtScanner.Validated += new EventHandler(this.txtScanner_Validated);
            // 
            // txtOperator
            // 
            this.txtOperator.Location = new Point(132, 18);
            this.txtOperator.Name = "txtOperator";
            this.txtOperator.Size = new Size(165, 22);
            this.txtOperator.TabIndex = 95;
            this.txtOperator.Validated += new EventHandler(this.txtOperator_Validated);
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new Point(6, 106);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new Size(119, 17);
            this.lblFile.TabIndex = 94;
            this.lblFile.Text = "Current Data File:";
            // 
            // txtFile
            // 
            this.txtFile.Location = new Point(132, 104);
            this.txtFile.Name = "txtFile";
            this.txtFile.ReadOnly = true;
            this.txtFile.Size = new Size(165, 22);
            this.txtFile.TabIndex = 93;
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(682, 399);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 17;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // OIFocusConstantsForm
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(766, 434);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.groupBoxInformation);
            this.Controls.Add(this.tabControlData);
            this.Controls.Add(this.groupBoxDataInput);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "OIFocusConstantsForm";
            this.Text = "Integration Focus Constants";
            this.Load += new EventHandler(this.OIFocusConstantsForm_Load);
            this.groupBoxDataInput.ResumeLayout(false);
            this.groupBoxDataInput.PerformLayout();
            this.contextMenuStripManipulateMeasurements.ResumeLayout(false);
            this.tabControlData.ResumeLayout(false);
            this.tabPageMeasurements.ResumeLayout(false);
            this.tabPagePlot.ResumeLayout(false);
            this.tabPagePlot.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBoxInformation.ResumeLayout(false);
            this.groupBoxInformation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
