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
    /// NM motion worker and exported again (041's worker, data handler, file source and charts).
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
    }
}
