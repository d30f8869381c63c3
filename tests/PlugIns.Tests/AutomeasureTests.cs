using System;
using System.IO;
using System.Reflection;
using AlbeNex.LR.AutomeasureTKPlugIn;
using AlbeNex.LR.Core;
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
        /// A plan of two tooling balls, three iterations of measurements, their statistics, and the
        /// HTML report the output viewer writes.
        /// </summary>
        [Fact]
        public void ThreeIterationsOfTwoBallsGiveStatisticsAndReport()
        {
            var context = new AutomeasureContext(null);
            var session = context.AutomeasureSession;
            session.MeasurementPlan.Add(Ball(0.1, 0.2, 2.0));
            session.MeasurementPlan.Add(Ball(-0.3, 0.1, 3.0));
            session.RunSettings.RunIterations = 3;
            session.ResetData();
            var data = session.AutomeasureData;
            data.Start();
            for (int i = 1; i <= 3; i++)
            {
                foreach (MeasurementPlanTarget t in data.MeasurementPlan)
                {
                    data.AddMeasurement(new MeasuredTarget(new AzElRangeQuality(t.Range + 0.001 * i, t.Azimuth, t.Elevation, 88), t.Radius, ClrError.Success, t));
                }
            }
            data.Stop();

            Assert.Equal(6, data.MeasurementCount);
            AMStat range = data.StatisticsFor(data.MeasurementPlan[1], StatisticsField.Range);
            Assert.Equal(3, range.Count);
            Assert.Equal(0.002, range.Mean, 9);
            Assert.Equal(0.001, range.StandardDeviation, 9);

            using (var viewer = new AutoMeasureOutputViewerForm(context))
            {
                var generate = typeof(AutoMeasureOutputViewerForm).GetMethod("GenerateReport", BindingFlags.Instance | BindingFlags.NonPublic);
                string html = (string)generate.Invoke(viewer, new object[] { false });
                string text = File.ReadAllText(html);
                Assert.Contains("<html", text);
                Assert.Contains("T2", text);
                Assert.Contains("Stop after 3 iteration(s)", text);
                Assert.Contains("<h2>Statistics", text);
                Assert.Contains("data:image/png;base64,", text);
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
