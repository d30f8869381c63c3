/*
 * Runs a multi-step diagnostic collection through a DiagWorker on a background thread and mirrors
 * its progress in the form. Worker events are posted back to the UI thread with BeginInvoke. An
 * update can set labels and progress, or ask a question; in that case Run and Close become the two
 * answer buttons, and the chosen DialogResult is written into the update args the worker sent.
 * Flags read across threads go through properties that lock on the form. Chart forms are
 * suppressed when the form loads and released when Close shuts it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.Diagnostic_Tool
{
    internal partial class DiagnosticToolForm : CLRFormBase
    {
        /// <summary>
        /// Created in OnControllerConnect and used by the button handlers and the completion
        /// handler.
        /// </summary>
        DiagWorker _diagWorker;

        /// <summary>
        /// Set when a run starts and cleared in the completion handler; it is only touched on the
        /// UI thread, so it has no locked property.
        /// </summary>
        bool _working;

        /// <summary>
        /// Holds the update args whose question is pending; the button handlers write the answer
        /// into its Response.
        /// </summary>
        DiagWorkerUpdateArgs _responseArgs;

        DiagWorkerUpdateArgs ResponseArgs
        {
            get
            {
                lock (this)
                {
                    return _responseArgs;
                }
            }
            set
            {
                lock (this)
                {
                    _responseArgs = value;
                }
            }
        }

        /// <summary>
        /// True from a ResponseRequired update until Run or Close answers it.
        /// </summary>
        bool _waitingResponse;

        bool WaitingResponse
        {
            get
            {
                lock (this)
                {
                    return _waitingResponse;
                }
            }
            set
            {
                lock (this)
                {
                    _waitingResponse = value;
                }
            }
        }

        /// <summary>
        /// Copied from every update; while true, Run stops the controller instead of cancelling the
        /// run.
        /// </summary>
        bool _measureingTarget;

        bool MeasureingTarget
        {
            get
            {
                lock (this)
                {
                    return _measureingTarget;
                }
            }
            set
            {
                lock (this)
                {
                    _measureingTarget = value;
                }
            }
        }

        /// <summary>
        /// Suppression set for these charts at load is released only when Close actually closes the
        /// form.
        /// </summary>
        private readonly LRChart[] c_chartsToSuppress = { LRChart.GenLive, LRChart.HardwareLive, 
            LRChart.ProbeLive, LRChart.TargetLive };

        public DiagnosticToolForm()
        {
            InitializeComponent();
        }

        private void DiagTool_Load(object sender, EventArgs e)
        {
            //This should only be max width, max height should be based on the form height
            this.lblUIMessage.MaximumSize =
                new System.Drawing.Size(this.ClientSize.Width -
                this.lblUITitle.Margin.Left - this.lblUITitle.Margin.Right, 0);

            // With the designer's client width of 263 and title margins of 2 and 2, the message
            // label wraps at 259 pixels, and a height of 0 lets it grow.
            lblUITitle.Text = "Welcome to the LR Diagnostic Tool.";

            lblUIMessage.Text = "This tool will walk you through a series of data collection steps " +
                "to help diagnose common system issues.";

            // Without a controller, Run stays disabled until OnControllerConnect enables it.
            btnRun.Enabled = Controller != null;
            lblTaskMessage.Text = string.Empty;
            foreach (var chart in c_chartsToSuppress)
            {
                UI.SetOverrideSuppressChartForm(ChartInfo.ChartTitle(chart), true);
            }
        }

        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();

            // Each connection gets a new worker, and its events are wired here.
            _diagWorker = new DiagWorker(UI, this);
            _diagWorker.OnUpdate += new EventHandler<DiagWorkerUpdateArgs>(_diagWorker_OnUpdate);
            _diagWorker.OnComplete += new EventHandler(_diagWorker_OnComplete);
            btnRun.Enabled = true;
        }

        protected override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();

            // Removing with new delegate instances works because delegates compare equal by target
            // and method.
            _diagWorker.OnUpdate -= new EventHandler<DiagWorkerUpdateArgs>(_diagWorker_OnUpdate);
            _diagWorker.OnComplete -= new EventHandler(_diagWorker_OnComplete);
        }

        private void _diagWorker_OnComplete(object sender, EventArgs e)
        {
            // The worker raises this on its own thread, so the call is re-posted to the UI thread
            // without blocking the worker.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                    new EventHandler(
                        _diagWorker_OnComplete)
                        , new object[] { sender, e });
                return;
            }

            progressBar.Value = progressBar.Maximum;

            // Cancel tells a finished run from a stopped one and also decides which folder Open
            // Log Folder opens.
            if (!_diagWorker.Cancel)
            {
                lblTaskMessage.Text = "Data Collection Complete";
                lblUITitle.Text = "Data Collection Complete";
                lblUIMessage.Text = "The data collection is complete.  Please send the " +
                    "Diagnostic Package to a service representative.  The Diagnostic Package can be accessed in the main log folder " +
                    "using the button provided below.";
            }
            else
            {
                lblTaskMessage.Text = "Data Collection Cancelled";
                lblUITitle.Text = "Data Collection Cancelled";
                lblUIMessage.Text = "The data collection was cancelled.  The diagnostic log may have some" +
                    " information for a service representative to review.  The log file can be found in the " +
                    LRLogFiles.ApplicationLogFolder() + " folder.";
            }
            _working = false;
            btnRun.Text = "Run";
            btnClose.Enabled = true;
            btnOpenLogFolder.Visible = true;
        }

        void _diagWorker_OnUpdate(object sender, DiagWorkerUpdateArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                    new EventHandler<DiagWorkerUpdateArgs>(
                        _diagWorker_OnUpdate)
                        , new object[] { sender, e });
                return;
            }

            // Percentages above 100 are clamped so they fit the bar's Maximum of 100.
            if (e.ProgressPercent > 100)
                e.ProgressPercent = 100;

            if (e.ProgressPercent > progressBar.Value)
            {
                // For a rising value, Maximum is raised so percent+1 is legal (100 needs 101). The
                // bar steps one past the target and back, then Maximum returns to 100, so the new
                // value is drawn at once instead of animating toward it.
                progressBar.Maximum = e.ProgressPercent + 1;
                progressBar.Value = e.ProgressPercent + 1;
                progressBar.Value = e.ProgressPercent;
                progressBar.Maximum = 100;
            }
            else
            {
                progressBar.Value = e.ProgressPercent;
            }

            lblUITitle.Text = e.Title;

            lblUIMessage.Text = e.Message;

            lblTaskMessage.Text = e.Task;

            if (e.ResponseRequired)
            {
                // Run and Close now answer the question, using captions supplied by the worker.
                btnRun.Text = e.Label1;
                btnClose.Text = e.Label2;
                btnRun.Enabled = true;
                btnClose.Enabled = true;
                WaitingResponse = true;
                ResponseArgs = e;

            }

            MeasureingTarget = e.MeasuringTarget;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Restoring the working layout before writing No means the worker resumes with the
            // buttons already back to Stop and a disabled Close.
            if (WaitingResponse)
            {
                WaitingResponse = false;
                SetFormWorking();
                ResponseArgs.Response = DialogResult.No;
            }
            else
            {
                foreach (var chart in c_chartsToSuppress)
                {
                    UI.SetOverrideSuppressChartForm(ChartInfo.ChartTitle(chart), false);
                }
                Close();
            }
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            // A new thread runs each collection, and Cancel is reset so an earlier stop does not
            // end it at once.
            if (!_working)
            {
                _working = true;
                SetFormWorking();
                _diagWorker.Cancel = false;
                var worker = new Thread(new ThreadStart(_diagWorker.Run));
                worker.Start();
            }
            else if (_working && WaitingResponse)
            {
                WaitingResponse = false;
                SetFormWorking();
                ResponseArgs.Response = DialogResult.Yes;
            }
            else if (_working && MeasureingTarget)
            {
                MeasureingTarget = false;
                _controller.StopAll();
            }
            else
            {
                // This only requests a stop; the completion handler later restores the Run
                // caption.
                _diagWorker.Cancel = true;
                btnRun.Text = "Stopping...";
            }
        }

        /// <summary>
        /// Close is disabled while running, and the log folder button stays hidden until the run
        /// completes.
        /// </summary>
        private void SetFormWorking()
        {
            if (_working)
            {
                btnRun.Text = "Stop";
            }
            else
            {
                btnRun.Text = "Run";
            }

            btnClose.Text = "Close";
            btnRun.Enabled = true;
            btnClose.Enabled = _working == false;
            btnOpenLogFolder.Visible = false;
            MeasureingTarget = false;
        }

        private void btnOpenLogFolder_Click(object sender, EventArgs e)
        {
            // A completed run opens the folder holding the package file; a cancelled run opens the
            // application log folder.
            if (!_diagWorker.Cancel)
            {
                Process.Start(Path.GetDirectoryName(_diagWorker.PackageFile));
            }
            else
            {
                Process.Start(LRLogFiles.ApplicationLogFolder());
            }
        }
    }
}
