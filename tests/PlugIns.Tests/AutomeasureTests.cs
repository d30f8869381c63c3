using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlbeNex.LR.AutomeasureTKPlugIn;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using Xunit;

namespace PlugIns.Tests
{
    public class AutomeasureTests
    {
        private static MeasurementPlanTarget Ball(double az, double el, double range)
        {
            return new MeasurementPlanTarget { TargetType = AutomeasureTargetType.ToolingBall, Azimuth = az, Elevation = el, Range = range, Quality = 90, Radius = 0.00635 };
        }

        /// <summary>
        /// Auto-measure from the Toolkit's Plug-ins menu on the Toolkit's LR: the plan editor
        /// measures two tooling balls, the run goes three iterations, the output viewer shows the
        /// statistics of each ball and writes the HTML report.
        /// </summary>
        [Fact]
        public void ThreeIterationsOfTwoBallsGiveStatisticsAndReport()
        {
            using (var toolkit = new ToolkitHost())
            {
                toolkit.Menu("plugInsToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Automeasure...").PerformClick();
                var form = ToolkitHost.WaitFor(() => Application.OpenForms.OfType<AutoMeasureForm>().FirstOrDefault());
                var context = form.Context;
                var plan = form.Session.MeasurementPlan;
                var measureTB = Find(form, "toolStripButtonMeasureTB");
                ToolkitHost.WaitUntil(() => measureTB.Enabled);
                measureTB.PerformClick();
                ToolkitHost.WaitUntil(() => plan.Count == 1);
                // the LR turned to the second ball
                Assert.Equal(ClrError.Success, context.SetPosition(new AzElRange(plan[0].Azimuth + 0.2, plan[0].Elevation - 0.05, plan[0].Range + 1.0)));
                measureTB.PerformClick();
                ToolkitHost.WaitUntil(() => plan.Count == 2);
                Assert.Equal(plan[0].Range + 1.0, plan[1].Range, 9);

                ((RadioButton)form.Controls.Find("radioButtonFixedIterations", true).Single()).Checked = true;
                ((NumericUpDown)form.Controls.Find("numericUpDownLoopIterations", true).Single()).Value = 3;
                ((Button)form.Controls.Find("btnStartStop", true).Single()).PerformClick();
                ToolkitHost.WaitUntil(() => context.Worker.Running, 10);
                ToolkitHost.WaitUntil(() => !context.Worker.Running);
                ToolkitHost.WaitUntil(() => form.Session.AutomeasureData.MeasurementCount == 6, 5);
                Assert.Equal(6, form.Session.AutomeasureData.MeasurementCount);
                // the run was started without its self test
                Assert.Equal("Not Performed", form.Session.AutomeasureData.SelfTestResultsDetail);

                ((Button)form.Controls.Find("btnOutputViewer", true).Single()).PerformClick();
                var viewer = ToolkitHost.WaitFor(() => Application.OpenForms.OfType<AutoMeasureOutputViewerForm>().FirstOrDefault());
                var table = viewer.Controls.Find("dataGridView", true).OfType<DataGridView>().First(g => g.Parent is MeasurementStatTableCtrl);
                Application.DoEvents();
                Assert.Equal(new[] { "T1 3", "T2 3" }, table.Rows.Cast<DataGridViewRow>()
                    .Select(r => r.Cells["Target"].FormattedValue + " " + r.Cells["Number"].FormattedValue).ToArray());

                var generate = typeof(AutoMeasureOutputViewerForm).GetMethod("GenerateReport", BindingFlags.Instance | BindingFlags.NonPublic);
                string text = File.ReadAllText((string)generate.Invoke(viewer, new object[] { false }));
                Assert.Contains("<html", text);
                Assert.Contains("T2", text);
                Assert.Contains("Stop after 3 iteration(s)", text);
                Assert.Contains("<h2>Statistics", text);
                Assert.Contains("data:image/png;base64,", text);
            }
        }

        private static ToolStripItem Find(Control parent, string name)
        {
            return AllControls(parent).OfType<ToolStrip>().Select(s => Find(s.Items, name)).FirstOrDefault(i => i != null);
        }

        private static ToolStripItem Find(ToolStripItemCollection items, string name)
        {
            foreach (ToolStripItem item in items)
            {
                var found = item.Name == name ? item : item is ToolStripDropDownItem ? Find(((ToolStripDropDownItem)item).DropDownItems, name) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var d in AllControls(c))
                    yield return d;
            }
        }

        /// <summary>
        /// A saved plan reads back with its targets and the scale bar between them.
        /// </summary>
        [Fact]
        public void PlanWithScaleBarSurvivesSaveAndLoad()
        {
            var plan = new MeasurementPlan();
            var a = Ball(0.1, 0.2, 2.0);
            var b = Ball(0.2, 0.2, 2.5);
            plan.Add(a);
            plan.Add(b);
            var sbd = new ScaleBarDefinition(System.Drawing.Color.Red, System.Drawing.Color.Green, 1.0);
            Assert.True(plan.IsCandidateScaleBar(a, b, sbd));
            plan.AddScaleBar(sbd, a, b);
            Assert.False(plan.IsCandidateScaleBar(a, b, sbd));
            string file = Path.Combine(Path.GetTempPath(), "plan_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                plan.Save(file);
                Assert.False(plan.Dirty);
                var loaded = new MeasurementPlan();
                loaded.Load(file);
                Assert.Equal(2, loaded.Count);
                Assert.Equal(2.5, loaded[1].Range, 12);
                Assert.Equal(b.Guid, loaded[1].Guid);
                Assert.Single(loaded.ScaleBarAssignments);
                Assert.Same(loaded[0], loaded.ScaleBarAssignments[0].Target1);
                Assert.Equal(1.0, loaded.ScaleBarAssignments[0].Length, 12);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
