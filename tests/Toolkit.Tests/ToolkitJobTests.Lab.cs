using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.ToolkitUI6;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;
using Xunit;
using Resources = AlbeNex.LR.ToolkitUI6.Properties.Resources;

namespace Toolkit.Tests
{
    /// <summary>
    /// The Lab Tools (range verification, Aries and automated range) and the Tests > Service
    /// tools (backup/restore, host configuration) against HostSim and the LR file-system stand-in.
    /// </summary>
    public sealed partial class ToolkitJobTests
    {
        [Fact]
        public void RangeVerificationListsTheLrRangeAgainstTheInterferometer()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            _main.Context.ToolkitUI.ShowRangeVerificationForm();
            var form = Application.OpenForms.OfType<RangeVerificationForm>().Single();
            See(form);

            var messages = new List<string>();
            using (AnswerMessages(messages, AcceptEnvironment))
                Controls(form).OfType<Button>().Single(b => b.Text == "Measure").PerformClick();

            Assert.Empty(messages);
            var row = Controls(form).OfType<ListView>().Single().Items.Cast<ListViewItem>().Single();
            // the interferometer starts at zero when set up; the error is the LR's range less the expected one
            Assert.Equal(0.0, double.Parse(row.SubItems[1].Text));
            double error = (double.Parse(row.SubItems[2].Text) - double.Parse(row.SubItems[3].Text)) * 1e6;
            Assert.InRange(double.Parse(row.SubItems[4].Text), error - 1, error + 1);
        }

        [Fact]
        public void AriesAndAutomatedRangeToolsSayTheyNeedA32BitProcess()
        {
            Assert.True(Environment.Is64BitProcess);
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            var ui = _main.Context.ToolkitUI;
            var texts = new List<string>();
            using (AnswerMessages(texts, f => { }))
            {
                ui.ShowAriesRangeCalForm();
                ui.ShowAriesRangeCalForm(true);
                ui.ShowAriesRangeVerificationForm();
                ui.ShowAriesRangeVerificationForm(true);
                ui.ShowAutomatedRangeForm();
            }

            Assert.Equal(5, texts.Count(t => t.Contains("32-bit")));
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is AriesRangeCalForm || f is AriesRangeVerificationForm || f is AutomatedRangeForm);
        }

        [Fact]
        public void RestoreInstallsWhatAFullBackupSaved()
        {
            // an MV300G's firmware folder on the LR's file system (stubs/lrdevice, QNX 7 as the cab needs)
            string root = Path.Combine(Path.GetTempPath(), "ToolkitTests_" + Guid.NewGuid().ToString("N"));
            string bin = Path.Combine(root, "fs/root/mv300g/bin");
            Directory.CreateDirectory(Path.Combine(bin, "settings"));
            File.WriteAllText(Path.Combine(bin, "dsp"), "dsp 1");
            // the load files a restore checks dspparms.cfg against
            foreach (var file in new[] { "DDC_FPGA_Ver11.rbf", "G3RangeDSP_N50.hex", "waveform-19.rbf" })
                File.WriteAllText(Path.Combine(bin, file), "x");
            File.WriteAllText(Path.Combine(bin, "settings/dspparms.cfg"), "[G3 Load Files]\n");
            string cab = Path.Combine(root, "full.cab");
            LR.Tests.Shared.LrDeviceStandIn device = null;
            try
            {
                device = new LR.Tests.Shared.LrDeviceStandIn(root + "/fs", "7.0.0");
                Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
                var texts = new List<string>();
                int step = 0;
                Action<Form> dialog = f =>
                {
                    if (!(f is BackupRestoreForm))
                        ChooseFile(f, cab);
                    else if (step == 0 || (step == 1 && texts.Count == 1))
                    {
                        // first the full backup; once it reports, the device's file changes and the cab is installed
                        if (step++ == 1)
                            File.WriteAllText(Path.Combine(bin, "dsp"), "dsp 2");
                        var button = (Button)f.Controls.Find(step == 1 ? "btnBackupFull" : "btnRestore", true).Single();
                        f.BeginInvoke(new Action(button.PerformClick));
                    }
                    else if (texts.Count == 2)
                        f.Close();
                };

                using (AnswerMessages(texts, dialog))
                    _main.Context.ToolkitUI.ShowBackupRestoreForm();

                Assert.Equal(Resources.OperationSuccess, texts[0]);
                Assert.StartsWith(Resources.OperationSuccess, texts[1]);
                Assert.Equal("dsp 1", File.ReadAllText(Path.Combine(bin, "dsp")));
            }
            finally
            {
                device?.Dispose();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ArchiveLogMovesTheDeviceLogsIntoACabinet()
        {
            string root = Path.Combine(Path.GetTempPath(), "ToolkitTests_" + Guid.NewGuid().ToString("N"));
            string log = Path.Combine(root, "fs/root/mv300g/bin/log");
            Directory.CreateDirectory(Path.Combine(log, "old"));
            File.WriteAllText(Path.Combine(log, "lr.log"), "1");
            File.WriteAllText(Path.Combine(log, "old/lr.log"), "0");
            string cab = Path.Combine(root, "log.cab");
            LR.Tests.Shared.LrDeviceStandIn device = null;
            try
            {
                device = new LR.Tests.Shared.LrDeviceStandIn(root + "/fs", null);
                Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
                var texts = new List<string>();
                bool started = false;
                Action<Form> dialog = f =>
                {
                    if (!(f is BackupRestoreForm))
                        ChooseFile(f, cab);
                    else if (texts.Count > 0)
                        f.Close();
                    else if (!started)
                    {
                        started = true;
                        var archive = (Button)f.Controls.Find("btnArchiveLog", true).Single();
                        f.BeginInvoke(new Action(archive.PerformClick));
                    }
                };

                using (AnswerMessages(texts, dialog))
                    _main.Context.ToolkitUI.ShowBackupRestoreForm();

                Assert.Equal(new[] { Resources.OperationSuccess }, texts);
                var listing = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("gcab", $"-l \"{cab}\"") { UseShellExecute = false, RedirectStandardOutput = true });
                var files = listing.StandardOutput.ReadToEnd();
                Assert.Contains(@"root\mv300g\bin\log\lr.log", files);
                Assert.Contains(@"root\mv300g\bin\log\old\lr.log", files);
                Assert.Empty(Directory.GetFiles(log, "*", SearchOption.AllDirectories));
            }
            finally
            {
                device?.Dispose();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void HostConfigurationReadsTheNetworkSettingsAndSetsTheClock()
        {
            // a QNX 6/7 LR's network settings (/etc/net.cfg) and its firmware folder, for the date/time script
            string root = Path.Combine(Path.GetTempPath(), "ToolkitTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "fs/etc"));
            Directory.CreateDirectory(Path.Combine(root, "fs/root/mv300g/bin"));
            File.WriteAllText(Path.Combine(root, "fs/etc/net.cfg"), "hostname=lr5\nmode=manual\nmanual_ip=127.0.0.1\nmanual_netmask=255.0.0.0\n");
            LR.Tests.Shared.LrDeviceStandIn device = null;
            try
            {
                device = new LR.Tests.Shared.LrDeviceStandIn(root + "/fs", null);
                Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
                var texts = new List<string>();
                string node = null;
                Action<Form> dialog = f =>
                {
                    if (f is HostConfigurationFormQnx6 && node == null)
                    {
                        // the node number read from the host name; the date/time is to be set
                        node = f.Controls.Find("txtNodeNumber", true).Single().Text;
                        var configure = (Button)f.Controls.Find("btnConfigure", true).Single();
                        f.BeginInvoke(new Action(configure.PerformClick));
                    }
                };

                using (AnswerMessages(texts, dialog))
                    _main.Context.ToolkitUI.ShowHostConfigurationForm(System.Net.IPAddress.Loopback);

                Assert.Equal("5", node);
                Assert.Equal(Resources.HostConfigComplete, texts.Last());
                Assert.StartsWith("date ", File.ReadAllText(Path.Combine(root, "fs/root/mv300g/bin/datetime.scr")));
            }
            finally
            {
                device?.Dispose();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void HostsFileAddressChangeLeavesLongerAddressesAlone()
        {
            // an LR's hosts file in which the old address begins another line's address
            string root = Path.Combine(Path.GetTempPath(), "ToolkitTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "fs/root/etc"));
            string hosts = Path.Combine(root, "fs/root/etc/hosts");
            File.WriteAllText(hosts, "127.0.0.1 localhost\n192.168.0.1 node1\n192.168.0.10 node10\n");
            LR.Tests.Shared.LrDeviceStandIn device = null;
            try
            {
                device = new LR.Tests.Shared.LrDeviceStandIn(root + "/fs", null);
                new HostFileUtility(System.Net.IPAddress.Loopback).ReplaceHostsFileIPAddress(
                    System.Net.IPAddress.Parse("192.168.0.5"), System.Net.IPAddress.Parse("192.168.0.1"));

                Assert.Equal("127.0.0.1 localhost\n192.168.0.5 node1\n192.168.0.10 node10\n", File.ReadAllText(hosts));
            }
            finally
            {
                device?.Dispose();
                Directory.Delete(root, true);
            }
        }
    }
}
