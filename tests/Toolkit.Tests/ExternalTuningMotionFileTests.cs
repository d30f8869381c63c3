using System;
using System.IO;
using System.Linq;
using System.Threading;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// External tuning of an NM (G3+) motion controller: a recorded motion file is charted by the
    /// NM motion worker and exported again (AlbeNex.LR.ToolkitUI's worker, data handler, file source and charts).
    /// </summary>
    public class ExternalTuningMotionFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ToolkitTests_" + Guid.NewGuid().ToString("N"));

        public ExternalTuningMotionFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static string[] Samples(int count) =>
            Enumerable.Range(0, count).Select(i => string.Join(",", new long[]
            {
                1000 + i, 11, 12, 13, 14, 100 + i, 100, 21, 22, 23, 24, 200 - i, 200, 31, 300 + 2 * i, 300,
            })).ToArray();

        private string WriteFile(string name, string header, string[] samples)
        {
            string file = Path.Combine(_folder, name);
            File.WriteAllLines(file, new[] { header, "# StreamingSampleRate=10000" }.Concat(samples));
            return file;
        }

        private static ClrError OnUiThread(Func<ClrError> action)
        {
            ClrError result = ClrError.ERR_INTERNAL;
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { result = action(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception("motion worker failed", error);
            return result;
        }

        [Fact]
        public void ImportedMotionFileIsChartedAndExportedAgain()
        {
            var samples = Samples(5);
            string input = WriteFile("motion.txt", "# G3PlusMotionFile", samples);
            string output = Path.Combine(_folder, "export.txt");
            var worker = new NmMotionWorker(null, _folder);

            var result = OnUiThread(() =>
            {
                var r = worker.ImportData(input);
                if (worker.DataAvailableForExport)
                    worker.ExportData(output);
                worker.Dispose();
                return r;
            });

            Assert.Equal(ClrError.ERR_SUCCESS, result);
            Assert.Equal(samples, File.ReadAllLines(output).Where(l => !l.StartsWith("#")).ToArray());
        }

        [Fact]
        public void FileWithoutTheMotionFileTagIsRefused()
        {
            string input = WriteFile("other.txt", "# SomethingElse", Samples(3));
            var worker = new NmMotionWorker(null, _folder);

            var result = OnUiThread(() =>
            {
                var r = worker.ImportData(input);
                Assert.False(worker.DataAvailableForExport);
                worker.Dispose();
                return r;
            });

            Assert.Equal(ClrError.ERR_UI_PROCEDURE, result);
        }

        [Fact]
        public void NegativeStepOvershootIsMeasuredPastTheFinalCommand()
        {
            // a focus-stage (axis 2) motion response: a step from 1000 down to 0 counts that swings
            // 50 counts below 0
            var actual = new[] { 1000, 1000, 1000, 500, 0, -50, -20, 0, 0, 0 };
            string input = WriteFile("step.txt", "# MotionResponseFile", new[] { "# Axis=2" }.Concat(
                actual.Select((a, i) => string.Join(",", i, a, i < 3 ? 1000 : 0, 0, 0))).ToArray());

            var data = new AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning.MotionData();
            data.ReadAnalyzeData(input);

            Assert.Equal(50, data.Overshoot);
            Assert.Equal(0.05, data.OvershootPercent, 6);
        }

        [Fact]
        public void MeiMotionFileEndingInABlankLineIsRead()
        {
            string input = Path.Combine(_folder, "mei.txt");
            File.WriteAllLines(input, new[] { "# MotionResponseFile", "# Axis=0", "0,10,11,0,0", "1,20,19,0,0", "" });
            var source = new MeiFileMotionSource(input, new MotionSettings());
            MeiTimeMotionData data = null;
            source.OnMotionSourceUpdate += (s, e) => data = (MeiTimeMotionData)e;

            Assert.True(source.Start());
            Assert.NotNull(data);
        }

        [Fact]
        public void NmNotchDepthKeepsItsStoredValueThroughImportAndExport()
        {
            // only notch 0 is in the store; its depth 29000 is 0.29 in the parameters
            ICfgGeneric cfg = new AlbeNex.LR.Core6.CfgGeneric(ConfigType.ScanMotionParams,
                new FirmwareVersion(ScannerType.MV430, 10, 5, 3, FirmwareReleaseType.Release));
            cfg["Control_Parameters_PID_AZ", "Notch0_Enable"] = "true";
            cfg["Control_Parameters_PID_AZ", "Notch0_LowFreq"] = "100";
            cfg["Control_Parameters_PID_AZ", "Notch0_HighFreq"] = "200";
            cfg["Control_Parameters_PID_AZ", "Notch0_LowDepth"] = "29000";
            cfg["Control_Parameters_PID_AZ", "Notch0_HighDepth"] = "29000";
            var nm = new NmParameters();

            nm.ImportParameters(cfg, AxisType.Azimuth);
            nm.ExportParameters(ref cfg, AxisType.Azimuth);

            Assert.Equal("29000", cfg["Control_Parameters_PID_AZ", "Notch0_LowDepth"]);
        }
    }
}
