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
using LR.Tests.Shared;
using Xunit;

namespace PlugIns.Tests
{
    public class QnxOsInstallerTests
    {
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
        /// The installer window as the Toolkit's entry opens it, on the Toolkit's LR, with the LR
        /// device stand-in running QNX 6.6 at that address: it connects, finds the OS, and the
        /// install of 7.0 backs up the LR's files and stops where its upgrade boot image would be
        /// uploaded (the images are not part of the product here).
        /// </summary>
        [Fact]
        public void InstallFromTheToolkitStopsAtTheMissingBootImage()
        {
            string fs = Path.Combine(Path.GetTempPath(), "qnxfs_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(fs, "root/mv300g/bin/settings"));
            Directory.CreateDirectory(Path.Combine(fs, "etc"));
            Directory.CreateDirectory(Path.Combine(fs, ".boot"));
            File.WriteAllText(Path.Combine(fs, "etc/net.cfg"), "net");
            File.WriteAllText(Path.Combine(fs, "root/mv300g/bin/G3Waveform1.txt"), "wf");
            File.WriteAllText(Path.Combine(fs, "root/mv300g/bin/settings/a.cfg"), "s");
            File.WriteAllText(Path.Combine(fs, ".boot/old.ifs"), "old");
            try
            {
                using (var toolkit = new ToolkitHost())
                using (new LrDeviceStandIn(fs, "6.6.0"))
                using (var form = new QnxOsInstallerForm(new QnxOsInstallerContext(toolkit.Main.Context)))
                {
                    form.Show();
                    var log = (ListView)form.Controls.Find("listViewLog", true).Single();
                    Func<string[]> messages = () => log.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    ToolkitHost.WaitUntil(() => messages().Contains("Select installation to install."));
                    Assert.Contains("Determined Current QNX OS Version: 6.6.0", messages());

                    ((RadioButton)form.Controls.Find("radioButtonQnx70", true).Single()).Checked = true;
                    ((Button)form.Controls.Find("buttonInstall", true).Single()).PerformClick();
                    ToolkitHost.WaitUntil(() => messages().Contains("Check the log messages for further information."));

                    Assert.Contains("Laser Radar waveform file downloaded.", messages());
                    Assert.Contains("Unable to upload the new OS upgrade image file.", messages());
                }
                Assert.True(File.Exists(Path.Combine(fs, ".boot/old.ifs")));
            }
            finally
            {
                Directory.Delete(fs, true);
            }
        }

        /// <summary>
        /// The installer sizes and removes the old OS files through the LR's shell, one name each:
        /// a name with a space is not taken as two. It removes a copy's source only when the copy
        /// succeeds, so a copy that fails is reported, whatever its count of messages.
        /// </summary>
        [Fact]
        public void ShellCommandsTakeANameWithASpaceAsOneAndReportAFailedCopy()
        {
            string root = Path.Combine(Path.GetTempPath(), "qnxfs_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "fs/settings"));
            Directory.CreateDirectory(Path.Combine(root, "fs/old os"));
            File.WriteAllBytes(Path.Combine(root, "fs/old os/image"), new byte[200 * 1024]);
            foreach (string name in new[] { "a.cfg", "b.cfg" })
            {
                File.WriteAllText(Path.Combine(root, "fs/settings", name), "s");
                Directory.CreateDirectory(Path.Combine(root, "fs/old/settings", name));
            }
            try
            {
                using (new LrDeviceStandIn(root, "6.6.0"))
                {
                    var telnet = new AlbeNex.LR.FileTransfer.TelnetHelper(100, 1);
                    Assert.True(telnet.Connect("127.0.0.1"));
                    Assert.True(telnet.DiskUsage("/fs/old os", out string error) >= 200, error);
                    Assert.True(telnet.RemoveRecursive("/fs/old os", out error), error);
                    // a copy that fails on more than one file is a failure, so its source is kept
                    Assert.False(telnet.CopyRecursive("/fs/settings/", "/fs/old", out error));
                    Assert.Contains("cp:", error);
                }
                Assert.False(Directory.Exists(Path.Combine(root, "fs/old os")));
                Assert.True(Directory.Exists(Path.Combine(root, "fs/old")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
