/*
 * Runs a repeated autofocus-and-stare measurement on the connected controller, then judges the
 * results and saves them as XML. Pressing Start reads the iteration and stacking inputs and starts
 * a worker thread. The worker saves the signal-processing stacking, the auto camera focus flag and
 * the focus limits, and changes them for the test. It then loops through autofocus, a frequency
 * read and a quality stare, restores the saved values, analyzes a copy of the results and writes
 * the file. Every status line is marshalled to the UI thread through Invoke. The UI thread and the
 * worker share the _checkRunning and _requestStop flags, and the analysis results in _warningCount
 * and _fail.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;

namespace AlbeNex.LR.ToolkitUI6
{
    class BlockedBeamCheckForm : CLRFormBase
    {
        private static ILog log = LogManager.GetLogger();

        /// <summary>
        /// Delegate types used only to marshal worker-thread calls onto the UI thread through
        /// Invoke.
        /// </summary>
        private delegate void stringDelegate(string message);
        private delegate void boolDelegate(bool enable);
        private delegate void voidDelegate();
        private delegate void resultsDelegate(List<DataPoint> results);

        /// <summary>
        /// Set and cleared by the worker thread; btnStart_Click reads it on the UI thread to decide
        /// whether the button means Start or Stop.
        /// </summary>
        private bool _checkRunning;
        /// <summary>
        /// Checked by the worker only after each completed iteration, so a stop request lets the
        /// current autofocus and stare finish first.
        /// </summary>
        private bool _requestStop;
        /// <summary>
        /// Set when a stare begins and compared in OnStareScanData to end the stare after StareTime
        /// seconds.
        /// </summary>
        private DateTime _startStare;
        /// <summary>
        /// Caps the status list; PruneStatusMessageList drops the oldest rows beyond this count.
        /// </summary>
        private int _maxStatusMessages = 100;
        private BlockedBeamCheckSettings _settings;

        /// <summary>
        /// Signalled by OnMeasuredStare and waited on by GetQuality; auto-reset means each Set
        /// releases one wait.
        /// </summary>
        private AutoResetEvent _are = new AutoResetEvent(false);
        /// <summary>
        /// Accumulates the quality samples of the current stare; GetQuality resets it before each
        /// stare.
        /// </summary>
        private AsiStat _stat = new AsiStat();
        /// <summary>
        /// Target XML path; it is set at load so the Open Log Folder item works before any run, and
        /// it is refreshed on each Start.
        /// </summary>
        private string _dataFile;
        /// <summary>
        /// Both are outputs of AnalyzeResults, read later by FiresAnalysisUpdate and
        /// WriteResultsToFile.
        /// </summary>
        private int _warningCount;
        private bool _fail;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblInformation;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtIterations;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbxStacking;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBoxInformation;
        private System.Windows.Forms.Label lblScanner;
        private System.Windows.Forms.Label lblOperator;
        private System.Windows.Forms.TextBox txtScanner;
        private System.Windows.Forms.TextBox txtOperator;
        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem analysisSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openCurrentDataFileFolderToolStripMenuItem;
        private System.Windows.Forms.ListView listViewStatus;
        private System.Windows.Forms.ColumnHeader chDateTime;
        private System.Windows.Forms.ColumnHeader chMessage;

        public BlockedBeamCheckForm()
        {
            InitializeComponent();
        }

        #region Event Handlers
        private void BlockedBeamCheckForm_Load(object sender, EventArgs e)
        {
            _settings = new BlockedBeamCheckSettings();
            txtIterations.Text = _settings.Iterations.ToString();
            // The stacking list holds powers of two in index order, so the index is log2 of the
            // stacking, e.g. a stacking of 8 selects index 3.
            cbxStacking.SelectedIndex = (int)Math.Log(_settings.Stacking, 2);
            _dataFile = LRLogFiles.GetBlockedBeamCheckLogFileName(Controller.Session.HostName);
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // The same button toggles between Start and Stop; while a check is running, a click
            // only requests a stop.
            if (!_checkRunning)
            {
                UpdateUI(false);

                // Relies on txtIterations_Validating having limited the text to an integer from 1
                // to 10.
                _settings.Iterations = int.Parse(txtIterations.Text);
                // Inverse of the mapping made at load: index 3 gives 2^3 = 8.
                _settings.Stacking = (int)Math.Pow(2, cbxStacking.SelectedIndex);

                _dataFile = LRLogFiles.GetBlockedBeamCheckLogFileName(Controller.Session.HostName);

                // Runs on a separate thread so the blocking controller calls do not freeze the
                // form.
                Thread t = new Thread(BlockedBeamCheckThread);
                t.Start();
                return;
            }
            // Only the button text changes here; UpdateUI(true) in the worker's finally block
            // resets it to Start.
            btnStart.Text = "Stopping...";
            _requestStop = true;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// Chooses whether auto camera focus is toggled and which lower focus limit is used.
        /// </summary>
        private bool IsAPDIS { get { return ScannerTypeHelper.IsG4Plus(_session.ScannerType); } }

        private void BlockedBeamCheckThread()
        {
            _requestStop = false;
            _checkRunning = true;

            List<DataPoint> results = new List<DataPoint>();

            _settings.Date = DateTime.Now;

            // Invoke blocks the worker until the UI thread has added the line, so messages appear
            // in order.
            Invoke(new stringDelegate(FireStatusUpdate), "Beginning Blocked Beam Check");
            try
            {
                #region Set Up For Test
                if (IsClrControllerConnected)
                {
                    // Save Off Current Stacking
                    Invoke(new stringDelegate(FireStatusUpdate), "Setting Blocked Beam Check Settings");
                    TxnClrSigProc sigproc = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetSigProc() as TxnClrSigProc;
                    // Saved so the stacking can be restored once the iterations end.
                    uint stacking = sigproc.Stacking;

                    // Change settings for test
                    sigproc.Stacking = (uint)_settings.Stacking;
                    ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetSigProc(sigproc);

                    // Disable AFC if no APDIS
                    ICfgGeneric cfg = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetConfig(ConfigType.conf_apollo);
                    // Meaningful only when not IsAPDIS; the restore step is gated by the same
                    // test, so the default false is never written back.
                    bool afcEnable = false;
                    if (!IsAPDIS)
                    {
                        afcEnable = bool.Parse(cfg["AutoCameraFocus", "Enable"]);
                        cfg["AutoCameraFocus", "Enable"] = false.ToString(CultureInfo.InvariantCulture);
                        ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetConfig(cfg);
                    }

                    // Save off current focus, and then expand focus limits temporarily
                    double limit = ScannerTypeHelper.GetScannerMaxRange(Controller.Session.ScannerType);
                    // Index 0 and index 1 are passed back as the lower and upper limit during
                    // restore.
                    double[] lastLimits = Controller.SynchronousCallWrapper.GetFocusLimits();
                    // Widens the range to run from 0.5 or 1.0 up to the scanner's maximum range,
                    // depending on IsAPDIS.
                    Controller.SynchronousCallWrapper.SetFocusLimits(IsAPDIS ? 0.5 : 1.0, limit);

                    #endregion
                    // Run iterations through the autofocus process
                    for (int i = 0; i < _settings.Iterations; i++)
                    {
                        Invoke(new stringDelegate(FireStatusUpdate), String.Format("Beginning Iteration {0}, Starting Autofocus", i + 1));
                        // Waits for autofocus with a 20 second timeout.
                        Controller.SynchronousCallWrapper.AutoFocus(TimeSpan.FromMilliseconds(20000));
                        // The frequency is read right after autofocus, then a full stare measures
                        // quality for the same data point.
                        results.Add(new DataPoint(GetFreq(), GetQuality()));

                        // The live list is passed, but Invoke is synchronous and FireResultUpdate
                        // reads only the last entry, so the list is not changed during the call.
                        Invoke(new resultsDelegate(FireResultUpdate), results);
                        if (_requestStop)
                            break;
                    }

                    #region Restore Settings
                    // Restore original settings
                    Invoke(new stringDelegate(FireStatusUpdate), "Restoring Blocked Beam Check Settings");
                    // Restore runs after a stop request too, because the loop only breaks and does
                    // not return.
                    Controller.SynchronousCallWrapper.SetFocusLimits(lastLimits[0], lastLimits[1]);
                    sigproc.Stacking = stacking;
                    ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetSigProc(sigproc);

                    if (!IsAPDIS)
                    {
                        cfg["AutoCameraFocus", "Enable"] = afcEnable.ToString(CultureInfo.InvariantCulture);
                        ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetConfig(cfg);
                    }
                    #endregion

                    // A stopped run skips analysis and the file write; the finally block still
                    // reports completion and re-enables the UI.
                    if (_requestStop)
                    {
                        return;
                    }

                    // Analyze Data
                    if (AnalyzeResults((new List<DataPoint>(results))))
                    {
                        // AnalyzeResults was given a copy because it sorts its input, which leaves
                        // results in acquisition order for the file.
                        Invoke(new voidDelegate(FiresAnalysisUpdate));
                    }

                    // Write Results to File
                    WriteResultsToFile(results);
                    // The file lists measurements in acquisition order, even when the analysis
                    // returned false for fewer than two points.
                    Invoke(new stringDelegate(FireStatusUpdate), String.Format("Data and Results Written to {0}", Path.GetFileName(_dataFile)));
                }
                else
                {
                    Invoke(new stringDelegate(FireStatusUpdate), "Error: CLR Not Connected");
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the run with only its message shown in the status list.
                Invoke(new stringDelegate(FireStatusUpdate), "Exception: " + ex.Message);
            }
            finally
            {
                // Runs on every path, including the early return after a stop and the
                // not-connected case.
                Invoke(new stringDelegate(FireStatusUpdate), "Blocked Beam Check Complete");
                Invoke(new boolDelegate(UpdateUI), true); // Enables all the UI stuff
                // Cleared last, after the UI has been re-enabled.
                _checkRunning = false;
            }
        }

        /// <summary>
        /// Counts data points lying in runs of near-equal frequencies and flags failure if any
        /// quality exceeds QualThreshold. It returns false without analysing when there are fewer
        /// than two points, which leaves the counters at 0 and false.
        /// </summary>
        private bool AnalyzeResults(List<DataPoint> results)
        {
            _warningCount = 0;
            _fail = false;
            if (results.Count < 2)
            {
                return false;
            }

            // Sorts with DataPoint's own ordering; the loop below then compares the Freq of
            // neighbouring elements.
            results.Sort();
            bool firstWarning = false;
            for (int i = 0; i < results.Count - 1; i++)
            {
                // Need a frequency difference in kHz
                if (((results[i + 1].Freq - results[i].Freq) * 1000) < _settings.RandomCheckBand)
                {
                    // The first close pair of a run adds 2 to count both points, and each further
                    // close neighbour adds 1. For example, with RandomCheckBand 5 and Freq values
                    // 10.000, 10.002, 10.004, 10.100, the gaps are 2, 2 and 96 kHz, giving 2 + 1 =
                    // 3.
                    if (!firstWarning)
                    {
                        _warningCount += 2;
                        firstWarning = true;
                    }
                    else
                    {
                        _warningCount++;
                    }
                }
                else
                {
                    // A wide gap ends the run, so the next close pair again counts both of its
                    // points.
                    firstWarning = false;
                }
            }

            foreach (var r in results)
            {
                // A strictly greater test: a quality equal to the threshold does not fail.
                if (r.Qual > _settings.QualThreshold)
                {
                    _fail = true;
                }
            }

            return true;
        }

        private void WriteResultsToFile(List<DataPoint> results)
        {
            // Writes a check element holding the settings, then data with one measurement per
            // point, then results with the warning count and pass or fail flag.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineChars = "\r\n";
            settings.NewLineOnAttributes = true;
            // XmlWriter.Create with a file name creates or overwrites the file.
            using (XmlWriter output = XmlWriter.Create(_dataFile, settings))
            {
                output.WriteStartDocument();
                output.WriteStartElement("check");
                _settings.WriteXML(output);
                output.WriteStartElement("data");

                // Measurement numbers are 1-based and follow list order.
                int meas = 0;
                foreach (var r in results)
                {
                    meas++;
                    output.WriteStartElement("measurement");
                    output.WriteAttributeString("meas", meas.ToString());
                    // Invariant culture keeps the decimal point fixed regardless of the machine
                    // locale: 6 decimals for frequency, 2 for quality.
                    output.WriteElementString("freq", r.Freq.ToString("F6", CultureInfo.InvariantCulture));
                    output.WriteElementString("qual", r.Qual.ToString("F2", CultureInfo.InvariantCulture));
                    output.WriteEndElement();
                }

                output.WriteEndElement();
                output.WriteStartElement("results");
                output.WriteElementString("warnings", _warningCount.ToString());
                output.WriteElementString("failed", _fail.ToString());
                output.WriteEndElement();

                output.WriteEndElement();
                output.WriteEndDocument();
            }
        }

        private bool IsClrControllerConnected
        {
            // Checks each link in order so that a missing controller, session or connection reads
            // as not connected instead of throwing.
            get { return (Controller != null && Controller.Session != null && Controller.Session.Connection != null && Controller.Session.Connection.Connected); }
        }

        private void FireResultUpdate(List<DataPoint> results)
        {
            // The list length equals the iteration number, because one point is added per
            // iteration before this runs.
            string newmsg = String.Format("Iteration {0} Returned: Freq: {1} MHz; Qual: {2} dB", results.Count, results[results.Count - 1].Freq, results[results.Count - 1].Qual);
            string[] subItems = new string[] { newmsg }; // Second column doesn't get cut off
            // The timestamp becomes the row text in the first column, and the message is added as
            // the second column.
            listViewStatus.Items.Add(DateTime.Now.ToString("g")).SubItems.AddRange(subItems);
            PruneStatusMessageList();
            listViewStatus.EnsureVisible(listViewStatus.Items.Count - 1);
        }

        private void FireStatusUpdate(string message)
        {
            string[] subItems = new string[] { message }; // Second column doesn't get cut off
            listViewStatus.Items.Add(DateTime.Now.ToString("g")).SubItems.AddRange(subItems);
            PruneStatusMessageList();
            listViewStatus.EnsureVisible(listViewStatus.Items.Count - 1);
        }

        private void FiresAnalysisUpdate()
        {
            // Warning and fail can both be reported; the pass line appears only when neither
            // applies.
            if (_warningCount > 0)
            {
                string message = String.Format("Warning: {0} return points were within the non-random threshold of {1} kHz.", _warningCount, _settings.RandomCheckBand);
                string[] subItems = new string[] { message }; // Second column doesn't get cut off
                listViewStatus.Items.Add(DateTime.Now.ToString("g")).SubItems.AddRange(subItems);
                PruneStatusMessageList();
                listViewStatus.EnsureVisible(listViewStatus.Items.Count - 1);
            }
            if (_fail)
            {
                string message = String.Format("Fail: At least one return point was greater than the quality threshold of {0} dB.", _settings.QualThreshold);
                string[] subItems = new string[] { message }; // Second column doesn't get cut off
                listViewStatus.Items.Add(DateTime.Now.ToString("g")).SubItems.AddRange(subItems);
                PruneStatusMessageList();
                listViewStatus.EnsureVisible(listViewStatus.Items.Count - 1);
            }
            if (_warningCount == 0 && !_fail)
            {
                string[] subItems = new string[] { "Blocked Beam Check Passed" }; // Second column doesn't get cut off
                listViewStatus.Items.Add(DateTime.Now.ToString("g")).SubItems.AddRange(subItems);
                PruneStatusMessageList();
                listViewStatus.EnsureVisible(listViewStatus.Items.Count - 1);
            }
        }

        /// <summary>
        /// Prunes the status messages list to _maxStatusMessages, if _maxStatusMessages is not 0.
        /// </summary>
        private void PruneStatusMessageList()
        {
            // A value of 0 or less turns pruning off; otherwise rows are removed from the top,
            // oldest first.
            if (_maxStatusMessages > 0)
            {
                while (listViewStatus.Items.Count > _maxStatusMessages)
                {
                    listViewStatus.Items.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// btnStart stays enabled so it can act as Stop, while the Settings menu is disabled so
        /// analysis settings cannot change mid-run.
        /// </summary>
        private void UpdateUI(bool enable)
        {
            txtOperator.Enabled = txtScanner.Enabled = enable;
            txtIterations.Enabled = cbxStacking.Enabled = btnClose.Enabled = enable;
            settingsToolStripMenuItem.Enabled = enable;

            btnStart.Text = enable ? "Start" : "Stop";
        }

        /// <summary>
        /// Returns 0 when disconnected; the status message labels this value in MHz.
        /// </summary>
        private double GetFreq()
        {
            if (IsClrControllerConnected)
            {
                TxnClrSigProc sigproc = ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetSigProc() as TxnClrSigProc;
                return sigproc.Sig1MixingFreq;
            }
            return 0;
        }

        /// <summary>
        /// Subscribes to the stare events, starts a stare, and waits up to StareTime + 1 seconds
        /// for the measured-stare signal, e.g. 6000 ms for a StareTime of 5. If the wait times out,
        /// the controller is stopped. Returns 0 when MeasureStare fails or no samples arrived.
        /// </summary>
        private double GetQuality()
        {
            // Each stare's quality is the mean of its own samples only.
            _stat.Reset();

            // The handlers are attached before MeasureStare so that early data is not missed, and
            // they are removed on both exit paths.
            Controller.OnStareScanData += OnStareScanData;
            Controller.OnMeasuredStare += OnMeasuredStare;

            if (Controller.MeasureStare() < 0)
            {
                Controller.OnStareScanData -= OnStareScanData;
                Controller.OnMeasuredStare -= OnMeasuredStare;
                return 0;
            }

            _startStare = DateTime.Now;
            if (!_are.WaitOne((_settings.StareTime + 1) * 1000))
            {
                Controller.StopAll();
            }

            Controller.OnStareScanData -= OnStareScanData;
            Controller.OnMeasuredStare -= OnMeasuredStare;

            return _stat.Count > 0 ? _stat.Mean : 0;
        }

        /// <summary>
        /// Adds each scan point's quality to _stat; an event without data adds a 0 sample, which
        /// lowers the mean. Once more than StareTime seconds have passed since _startStare, the
        /// controller is stopped, which should lead to OnMeasuredStare.
        /// </summary>
        private void OnStareScanData(object sender, ClrEventArgsTxn<ITxnClrStareScanData> e)
        {
            if (e.Txn != null)
            {
                foreach (AzElRangeQuality data in e.Txn.ScanData)
                {
                    _stat.AddValue(data.Quality);
                }
            }
            else
            {
                _stat.AddValue(0);
            }

            if ((DateTime.Now - _startStare).TotalMilliseconds > (_settings.StareTime * 1000))
            {
                Controller.StopAll();
            }
        }

        private void OnMeasuredStare(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Releases the WaitOne in GetQuality.
            _are.Set();
        }

        private void txtIterations_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TextBox txt = sender as TextBox;
            int v;
            // Rejects text that is not an integer or lies outside 1..10, and keeps focus in the
            // box by cancelling.
            if (!int.TryParse(txt.Text, out v) || v < 1 || v > 10)
            {
                MessageBox.Show(this, "Entry must be an integer between 1 and 10.", "Invalid Entry", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
                return;
            }
            // Writes back the parsed value in normal form, e.g. " 07" becomes "7".
            txt.Text = v.ToString();
        }

        private void analysisSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog receives this form's settings object and is modal, so the worker cannot
            // start while it is open.
            using (var settingsForm = new BlockedBeamCheckSettingsForm(_settings))
            {
                settingsForm.ShowDialog();
            }
        }
        #endregion

        private void openCurrentDataFileFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the folder that contains the current data file; any failure is reported in
                // a message box, not thrown.
                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(_dataFile));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format("Unable to open the log folder ({0}) because {1}.", System.IO.Path.GetDirectoryName(_dataFile), ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components is never assigned by InitializeComponent, so only base.Dispose
                // releases the controls.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the layout and wires the handlers; the stacking items 1..64 must stay powers of
        /// two in index order for the log2 mapping used at load and Start.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnStart = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblInformation = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtIterations = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxStacking = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBoxInformation = new System.Windows.Forms.GroupBox();
            this.lblScanner = new System.Windows.Forms.Label();
            this.lblOperator = new System.Windows.Forms.Label();
            this.txtScanner = new System.Windows.Forms.TextBox();
            this.txtOperator = new System.Windows.Forms.TextBox();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openCurrentDataFileFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.analysisSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listViewStatus = new System.Windows.Forms.ListView();
            this.chDateTime = new System.Windows.Forms.ColumnHeader();
            this.chMessage = new System.Windows.Forms.ColumnHeader();
            this.groupBoxInformation.SuspendLayout();
            this.groupBoxSettings.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnStart.Location = new System.Drawing.Point(187, 414);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnClose.Location = new System.Drawing.Point(268, 414);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblInformation
            // 
            this.lblInformation.AutoSize = true;
            this.lblInformation.Location = new System.Drawing.Point(12, 37);
            this.lblInformation.MaximumSize = new System.Drawing.Size(250, 0);
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.Size = new System.Drawing.Size(240, 39);
            this.lblInformation.TabIndex = 3;
            this.lblInformation.Text = "To begin the blocked beam check, please block the instrument beam at or near the aperature and press start to begin.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Stacking";
            // 
            // txtIterations
            // 
            this.txtIterations.Location = new System.Drawing.Point(115, 20);
            this.txtIterations.Name = "txtIterations";
            this.txtIterations.Size = new System.Drawing.Size(125, 20);
            this.txtIterations.TabIndex = 5;
            this.txtIterations.Validating += new System.ComponentModel.CancelEventHandler(this.txtIterations_Validating);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Iterations";
            // 
            // cbxStacking
            // 
            this.cbxStacking.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxStacking.FormattingEnabled = true;
            this.cbxStacking.Items.AddRange(new object[] {
            "1",
            "2",
            "4",
            "8",
            "16",
            "32",
            "64"});
            this.cbxStacking.Location = new System.Drawing.Point(115, 46);
            this.cbxStacking.Name = "cbxStacking";
            this.cbxStacking.Size = new System.Drawing.Size(125, 21);
            this.cbxStacking.TabIndex = 11;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 261);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(83, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = "Status / Results";
            // 
            // groupBoxInformation
            // 
            this.groupBoxInformation.Controls.Add(this.lblScanner);
            this.groupBoxInformation.Controls.Add(this.lblOperator);
            this.groupBoxInformation.Controls.Add(this.txtScanner);
            this.groupBoxInformation.Controls.Add(this.txtOperator);
            this.groupBoxInformation.Location = new System.Drawing.Point(11, 87);
            this.groupBoxInformation.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxInformation.Name = "groupBoxInformation";
            this.groupBoxInformation.Padding = new System.Windows.Forms.Padding(2);
            this.groupBoxInformation.Size = new System.Drawing.Size(314, 74);
            this.groupBoxInformation.TabIndex = 17;
            this.groupBoxInformation.TabStop = false;
            this.groupBoxInformation.Text = "Information";
            // 
            // lblScanner
            // 
            this.lblScanner.AutoSize = true;
            this.lblScanner.Location = new System.Drawing.Point(4, 40);
            this.lblScanner.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblScanner.Name = "lblScanner";
            this.lblScanner.Size = new System.Drawing.Size(47, 13);
            this.lblScanner.TabIndex = 99;
            this.lblScanner.Text = "Scanner";
            // 
            // lblOperator
            // 
            this.lblOperator.AutoSize = true;
            this.lblOperator.Location = new System.Drawing.Point(4, 17);
            this.lblOperator.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblOperator.Name = "lblOperator";
            this.lblOperator.Size = new System.Drawing.Size(48, 13);
            this.lblOperator.TabIndex = 98;
            this.lblOperator.Text = "Operator";
            // 
            // txtScanner
            // 
            this.txtScanner.Location = new System.Drawing.Point(115, 40);
            this.txtScanner.Margin = new System.Windows.Forms.Padding(2);
            this.txtScanner.Name = "txtScanner";
            this.txtScanner.Size = new System.Drawing.Size(125, 20);
            this.txtScanner.TabIndex = 96;
            // 
            // txtOperator
            // 
            this.txtOperator.Location = new System.Drawing.Point(115, 17);
            this.txtOperator.Margin = new System.Windows.Forms.Padding(2);
            this.txtOperator.Name = "txtOperator";
            this.txtOperator.Size = new System.Drawing.Size(125, 20);
            this.txtOperator.TabIndex = 95;
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Controls.Add(this.txtIterations);
            this.groupBoxSettings.Controls.Add(this.label1);
            this.groupBoxSettings.Controls.Add(this.cbxStacking);
            this.groupBoxSettings.Controls.Add(this.label2);
            this.groupBoxSettings.Location = new System.Drawing.Point(11, 166);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new System.Drawing.Size(314, 82);
            this.groupBoxSettings.TabIndex = 18;
            this.groupBoxSettings.TabStop = false;
            this.groupBoxSettings.Text = "Test Settings";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(357, 24);
            this.menuStrip1.TabIndex = 19;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openCurrentDataFileFolderToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openCurrentDataFileFolderToolStripMenuItem
            // 
            this.openCurrentDataFileFolderToolStripMenuItem.Name = "openCurrentDataFileFolderToolStripMenuItem";
            this.openCurrentDataFileFolderToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.openCurrentDataFileFolderToolStripMenuItem.Text = "Open Log Folder";
            this.openCurrentDataFileFolderToolStripMenuItem.Click += new System.EventHandler(this.openCurrentDataFileFolderToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.analysisSettingsToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.settingsToolStripMenuItem.Text = "Settings";
            // 
            // analysisSettingsToolStripMenuItem
            // 
            this.analysisSettingsToolStripMenuItem.Name = "analysisSettingsToolStripMenuItem";
            this.analysisSettingsToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.analysisSettingsToolStripMenuItem.Text = "Analysis Settings...";
            this.analysisSettingsToolStripMenuItem.Click += new System.EventHandler(this.analysisSettingsToolStripMenuItem_Click);
            // 
            // listViewStatus
            // 
            this.listViewStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chDateTime,
            this.chMessage});
            this.listViewStatus.Location = new System.Drawing.Point(7, 277);
            this.listViewStatus.Name = "listViewStatus";
            this.listViewStatus.Size = new System.Drawing.Size(334, 131);
            this.listViewStatus.TabIndex = 20;
            this.listViewStatus.UseCompatibleStateImageBehavior = false;
            this.listViewStatus.View = System.Windows.Forms.View.Details;
            // 
            // chDateTime
            // 
            this.chDateTime.Text = "Date Time";
            this.chDateTime.Width = 93;
            // 
            // chMessage
            // 
            this.chMessage.Text = "Message";
            this.chMessage.Width = 235;
            // 
            // BlockedBeamCheckForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(357, 447);
            this.Controls.Add(this.listViewStatus);
            this.Controls.Add(this.groupBoxSettings);
            this.Controls.Add(this.groupBoxInformation);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblInformation);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "BlockedBeamCheckForm";
            this.Text = "Blocked Beam Check";
            this.Load += new System.EventHandler(this.BlockedBeamCheckForm_Load);
            this.groupBoxInformation.ResumeLayout(false);
            this.groupBoxInformation.PerformLayout();
            this.groupBoxSettings.ResumeLayout(false);
            this.groupBoxSettings.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
