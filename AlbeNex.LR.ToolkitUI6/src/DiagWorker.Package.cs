using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.Diagnostic_Tool
{
    /// <summary>
    /// The Diagnostic Tool's data collection: scanner information, environment, position and focus,
    /// a surface measurement on a target the user points the LR at, then everything together with
    /// the application logs packed into a Diagnostic Package (.zip) in the log folder. Progress and
    /// questions go to the form through OnUpdate; Cancel stops between steps.
    /// </summary>
    class DiagWorker
    {
        private readonly IClrUIInternal _ui;
        private readonly DiagnosticToolForm _form;
        private readonly StringBuilder _report = new StringBuilder();

        public DiagWorker(IClrUIInternal ui, DiagnosticToolForm form)
        {
            _ui = ui;
            _form = form;
        }

        public event EventHandler<DiagWorkerUpdateArgs> OnUpdate;

        public event EventHandler OnComplete;

        public volatile bool Cancel;

        /// <summary>The Diagnostic Package of the last completed run.</summary>
        public string PackageFile { get; private set; }

        private ISynchronousCallWrapper Sync => _ui.Controller.SynchronousCallWrapper;

        public void Run()
        {
            _report.Clear();
            try
            {
                Step("Scanner Information", "Reading the scanner information.", 5, () => Record("Scanner", Sync.GetScannerInfo()));
                Step("Environment", "Reading the environment sensors.", 20, () => Record("Environment", Sync.GetEnvironment()));
                Step("Position and Focus", "Reading the position and the focus stage.", 35, () =>
                {
                    Record("Position", Sync.GetPosition());
                    _report.AppendLine("FocusStage=" + Sync.GetFocusStage());
                    _report.AppendLine("FocusLimits=" + string.Join(", ", Sync.GetFocusLimits()));
                });

                if (!Cancel && Ask("Measure a Target",
                        "Point the LR at a surface target about 2 m away, then press Measure; press Skip to go on without a measurement.",
                        50, "Measure", "Skip") == DialogResult.Yes)
                {
                    Update(new DiagWorkerUpdateArgs("Measuring", "Measuring the target.", "Measuring surface target", 55, true));
                    Record("SurfaceMeasurement", Sync.MeasureSurface());
                }

                if (!Cancel)
                {
                    Update(new DiagWorkerUpdateArgs("Diagnostic Package", "Packing the collected data and the logs.", "Writing package", 80));
                    PackageFile = WritePackage();
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Diagnostic data collection failed", ex);
                _report.AppendLine("Error: " + MError.GetFullMessage(ex));
                Cancel = true;
            }

            OnComplete?.Invoke(this, EventArgs.Empty);
        }

        private void Step(string title, string message, int percent, Action work)
        {
            if (Cancel)
                return;
            Update(new DiagWorkerUpdateArgs(title, message, title, percent));
            work();
        }

        /// <summary>Asks the form a yes/no question and waits for the answer (No when cancelled).</summary>
        private DialogResult Ask(string title, string message, int percent, string yes, string no)
        {
            var args = new DiagWorkerUpdateArgs(title, message, title, percent, yes, no) { Response = DialogResult.None };
            Update(args);
            while (args.Response == DialogResult.None && !Cancel)
                Thread.Sleep(100);
            return args.Response;
        }

        private void Update(DiagWorkerUpdateArgs args) => OnUpdate?.Invoke(this, args);

        /// <summary>Writes every public property of a reply under its heading.</summary>
        private void Record(string heading, object reply)
        {
            _report.AppendLine("[" + heading + "]");
            if (reply == null)
            {
                _report.AppendLine("(none)");
                return;
            }

            foreach (var p in reply.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
            {
                object value;
                try
                {
                    value = p.GetValue(reply);
                }
                catch (Exception ex)
                {
                    value = ex.GetBaseException().Message;
                }

                _report.AppendLine(p.Name + "=" + (value is IEnumerable e && !(value is string) ? string.Join(", ", e.Cast<object>()) : value));
            }
        }

        private string WritePackage()
        {
            string logFolder = LRLogFiles.ApplicationLogFolder();
            Directory.CreateDirectory(logFolder);
            string package = Path.Combine(logFolder, "DiagnosticPackage_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip");
            using (var zip = ZipFile.Open(package, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("Diagnostics.txt").Open()))
                    writer.Write(_report.ToString());
                foreach (var log in Directory.GetFiles(logFolder).Where(f => !f.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)))
                {
                    try
                    {
                        using (var source = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (var target = zip.CreateEntry("logs/" + Path.GetFileName(log)).Open())
                            source.CopyTo(target);
                    }
                    catch (IOException ex)
                    {
                        MError.Dismiss("Log left out of the package", ex);
                    }
                }
            }

            return package;
        }
    }
}
