using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.ToolkitUI6;
using AlbeNex.LR.ToolkitUI6.InField_Diagnostics.Diagnostic_Tool;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// The measurement tools of the Tools menu against HostSim: Target Measurement (with its stress
    /// test), Diagnostic Tool, Amplifier Control and Blocked Beam Check.
    /// </summary>
    public sealed partial class ToolkitJobTests
    {
        private static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        private TargetMeasurementForm OpenTargetMeasurement()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            _main.Context.ToolkitUI.ShowTargetMeasurementForm();
            var form = Application.OpenForms.OfType<TargetMeasurementForm>().Single();
            See(form);
            return form;
        }

        /// <summary>Measures the target chosen in the list; the quality shown, null when none is shown.</summary>
        private static string Measure(TargetMeasurementForm form, string target)
        {
            var quality = Find<TextBox>(form, "textBoxQual");
            quality.Text = "";
            Find<ListBox>(form, "listBoxTargets").SelectedItem = target;
            Find<Button>(form, "buttonMeasure").PerformClick();
            return WaitFor(() => quality.Text != "" ? quality.Text : null);
        }

        [Fact]
        public void TargetMeasurementShowsThePositionAndEachTargetsResult()
        {
            var form = OpenTargetMeasurement();
            // the reply to the position request the form sends on opening
            var range = Find<TextBox>(form, "textBoxRg");
            Assert.NotNull(WaitFor(() => range.Text != "" ? range.Text : null));

            var targets = new[] { "Tooling Ball", "Sphere Fit", "Trihedral", "Surface", "Mirror", "Reference Arm", "Retroreflector" };
            Assert.Equal(targets, targets.Where(t => Measure(form, t) != null));
        }

        [Fact]
        public void StressTestMovesAndMeasuresUntilStopped()
        {
            var form = OpenTargetMeasurement();
            StressTestForm stress = null;
            var until = DateTime.Now.AddSeconds(30);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                stress = stress ?? Application.OpenForms.OfType<StressTestForm>().FirstOrDefault();
                if (stress == null || !stress.Visible)
                    return;
                See(stress);
                if (int.Parse(Find<Label>(stress, "lblMeasurements").Text) >= 2)
                    Find<Button>(stress, "btnStop").PerformClick();
                if (Find<Button>(stress, "btnClose").Enabled || DateTime.Now > until)
                    stress.Close();
            };
            using (timer)
            {
                timer.Start();
                Find<ListBox>(form, "listBoxTargets").SelectedItem = "Tooling Ball";
                Find<Button>(form, "buttonStressTest").PerformClick();
            }

            Assert.True(int.Parse(Find<Label>(stress, "lblMovements").Text) >= 2);
            Assert.True(int.Parse(Find<Label>(stress, "lblMeasurements").Text) >= 2);
        }

        [Fact]
        public void DiagnosticToolWritesTheDiagnosticPackage()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            _main.Context.ToolkitUI.ShowDiagnosticToolForm();
            var form = Application.OpenForms.OfType<DiagnosticToolForm>().Single();
            See(form);
            var run = Find<Button>(form, "btnRun");
            var title = Find<Label>(form, "lblUITitle");

            run.PerformClick();
            // it asks for a target; measure it
            Assert.NotNull(WaitFor(() => run.Text == "Measure" ? run : null));
            run.PerformClick();
            Assert.NotNull(WaitFor(() => title.Text == "Data Collection Complete" ? title : null));

            var worker = Field<DiagWorker>(form, "_diagWorker");
            try
            {
                Assert.True(new FileInfo(worker.PackageFile).Length > 0);
                // what the package's Diagnostics.txt holds
                var report = Field<object>(worker, "_report").ToString();
                Assert.Contains("[Environment]", report);
                Assert.Contains("[SurfaceMeasurement]", report);
            }
            finally
            {
                File.Delete(worker.PackageFile);
            }
        }

        [Fact]
        public void AmpControlSetCompletes()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            _main.Context.ToolkitUI.ShowAmpControlForm();
            var form = Application.OpenForms.OfType<AmpControlForm>().Single();
            See(form);
            var messages = new System.Collections.Generic.List<string>();

            // the synchronous set returns with the LR's reply; a timeout shows an error box
            using (AnswerMessages(messages, f => { }))
                Find<Button>(form, "btnAzOff").PerformClick();

            Assert.Empty(messages);
            Assert.True(Find<Button>(form, "btnAzOn").Enabled);
        }

        [Fact]
        public void BlockedBeamCheckCompletesAndWritesItsResults()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            // stares at the device's pace, not flooded, and the samples of the last one up to its end
            _simulator.Options.NoDelay = false;
            int samples = 0, lastStare = 0;
            _main.Context.Controller.OnStareScanData += (s, e) => samples += e.Txn != null ? e.Txn.ScanData.Length : 1;
            _main.Context.Controller.OnMeasuredStare += (s, e) => { lastStare = samples; samples = 0; };
            BlockedBeamCheckForm form = null;
            string[] status = null;
            var until = DateTime.Now.AddSeconds(60);
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                if (form == null && (form = Application.OpenForms.OfType<BlockedBeamCheckForm>().FirstOrDefault(f => f.Visible)) != null)
                {
                    See(form);
                    Find<TextBox>(form, "txtIterations").Text = "2";
                    form.BeginInvoke(new Action(Find<Button>(form, "btnStart").PerformClick));
                    return;
                }
                if (form == null)
                    return;
                var lines = Find<ListView>(form, "listViewStatus").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
                if (lines.Contains("Blocked Beam Check Complete") || DateTime.Now > until)
                {
                    status = lines;
                    form.Close();
                }
            };
            using (timer)
            {
                timer.Start();
                _main.Context.ToolkitUI.ShowBlockedBeamCheckForm();
            }

            Assert.DoesNotContain(status, l => l.StartsWith("Exception") || l.StartsWith("Error"));
            string results = Field<string>(form, "_dataFile");
            try
            {
                var check = System.Xml.Linq.XDocument.Parse(File.ReadAllText(results));
                Assert.Equal(2, check.Descendants("measurement").Count());
                // each quality is the mean of HostSim's stare samples, [90, 100): over the 35 dB threshold, a fail
                Assert.All(check.Descendants("qual"), q => Assert.InRange(double.Parse(q.Value, System.Globalization.CultureInfo.InvariantCulture), 90, 100));
                Assert.Equal("True", check.Descendants("failed").Single().Value);
                Assert.Contains(status, l => l.StartsWith("Fail: At least one return point"));
                // the last quality is the mean of the last stare's samples, not of both stares' (about twice as many)
                Assert.InRange(Field<AlbeNex.LR.MathLib.AsiStat>(form, "_stat").Count, 1, lastStare * 3 / 2);
            }
            finally
            {
                File.Delete(results);
            }
        }
    }
}
