using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.QnxOsInstallerTKPlugIn;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.UI;
using Xunit;

namespace PlugIns.Tests
{
    public class QnxOsInstallerTests
    {
        private class MenuItem : ToolStripMenuItem
        {
            public MenuItem(string text) : base(text) { }
            public void Open() { OnDropDownShow(EventArgs.Empty); }
        }

        private class Context : IToolkitContextInternal
        {
            public event EventHandler OnContextChanging { add { } remove { } }
            public event EventHandler OnContextChanged { add { } remove { } }
            public IClrController Controller => null;
            public IClrUI UI => null;
            public MenuStrip MainMenu { get; } = new MenuStrip();
            public IToolkitUI ToolkitUI => null;
        }

        /// <summary>
        /// The installer's entry goes under Tests > Service and stays hidden without an LR.
        /// </summary>
        [Fact]
        public void EntryIsAddedUnderTestsServiceAndHiddenWithoutLR()
        {
            var context = new Context();
            var tests = new ToolStripMenuItem("Tests");
            var service = new MenuItem("Service");
            tests.DropDownItems.Add(service);
            context.MainMenu.Items.Add(tests);

            new PlugInQnxOsInstaller().OnLoad(context);

            var entry = service.DropDownItems.Cast<ToolStripItem>().Single();
            Assert.Equal("QNX OS Installer...", entry.Text);
            service.Open();
            Assert.False(entry.Available);
        }

        /// <summary>
        /// uname output names the installed QNX; 4.2.5 is told apart from the versions it contains.
        /// </summary>
        [Fact]
        public void CurrentOsIsTakenFromTheVersionText()
        {
            Assert.Equal(OsType.Qnx66, new QnxInfo("QNX lr 6.6.0 2014/02/22-18:29:34EST x86pc x86").OsTypeCurrent);
            Assert.Equal(OsType.Qnx425, new QnxInfo("QNX 1 G 424 PCI 32 425").OsTypeCurrent);
            Assert.Equal(OsType.Unknown, new QnxInfo("Linux 5.10").OsTypeCurrent);
        }

        /// <summary>
        /// Against the LR device stand-in running QNX 6.6: the installer finds a full install to
        /// do, backs up the network file, the waveform and the settings, and stops where its
        /// upgrade boot image would be uploaded (the images are not part of the product here).
        /// </summary>
        [Fact]
        public void InstallBacksUpAndStopsAtTheMissingBootImage()
        {
            string fs = Path.Combine(Path.GetTempPath(), "qnxfs_" + Guid.NewGuid().ToString("N"));
            string backup = fs + "_backup";
            Directory.CreateDirectory(Path.Combine(fs, "root/mv300g/bin/settings"));
            Directory.CreateDirectory(Path.Combine(fs, "etc"));
            Directory.CreateDirectory(Path.Combine(fs, ".boot"));
            Directory.CreateDirectory(backup);
            File.WriteAllText(Path.Combine(fs, "etc/net.cfg"), "net");
            File.WriteAllText(Path.Combine(fs, "root/mv300g/bin/G3Waveform1.txt"), "wf");
            File.WriteAllText(Path.Combine(fs, "root/mv300g/bin/settings/a.cfg"), "s");
            File.WriteAllText(Path.Combine(fs, ".boot/old.ifs"), "old");
            var messages = new List<string>();
            try
            {
                using (Device(fs, "6.6.0"))
                {
                    var helper = new QnxOsInstallerHelper();
                    helper.SetupAppDataDirectory();
                    helper.OnUpdateProgress += (s, e) => messages.Add(e.Message);

                    Assert.True(helper.Connect(IPAddress.Loopback));
                    Assert.Equal(OsType.Qnx66, helper.OsTypeCurrent);
                    Assert.Equal(InstallType.Full, helper.InstallType);

                    helper.OsTypeInstall = OsType.Qnx70;
                    Assert.False(helper.Install(IPAddress.Loopback, backup));
                }
                Assert.Equal("Unable to upload the new OS upgrade image file.", messages.Last());
                Assert.Equal("wf", File.ReadAllText(Path.Combine(backup, "G3Waveform1.txt")));
                Assert.True(File.Exists(Path.Combine(fs, ".boot/old.ifs")));
            }
            finally
            {
                Directory.Delete(fs, true);
                Directory.Delete(backup, true);
            }
        }

        /// <summary>
        /// Starts stubs/lrdevice/lrdevice.py on the file system; disposing stops it.
        /// </summary>
        private static IDisposable Device(string fs, string qnx)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/lrdevice/lrdevice.py")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            var psi = new ProcessStartInfo("/usr/bin/python3",
                "\"" + Path.Combine(dir, "stubs/lrdevice/lrdevice.py") + "\" --root \"" + fs + "\" --qnx " + qnx)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            Process device = Process.Start(psi);
            if (device.StandardOutput.ReadLine() != "ready")
            {
                device.WaitForExit();
                throw new InvalidOperationException("LR device stand-in did not start (ports 21/23 on 127.0.0.1 need root)");
            }
            return new Stopper(device);
        }

        private sealed class Stopper : IDisposable
        {
            private readonly Process _process;

            public Stopper(Process process)
            {
                _process = process;
            }

            public void Dispose()
            {
                _process.Kill();
                _process.WaitForExit();
                _process.Dispose();
            }
        }
    }
}
