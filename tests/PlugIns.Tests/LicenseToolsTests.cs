using System.Linq;
using AlbeNex.LR.LicenseTKPlugIn.ViewModels;
using Xunit;

namespace PlugIns.Tests
{
    public class LicenseToolsTests
    {
        /// <summary>
        /// The Toolkit's entries of the licence tools and the QNX installer: on this G4Plus LR
        /// both show only at service level.
        /// </summary>
        [Fact]
        public void ServiceLevelShowsLicenseToolsAndQnxInstaller()
        {
            using (var toolkit = new ToolkitHost())
            {
                Assert.DoesNotContain("License Tools...", toolkit.Open("settingsToolStripMenuItem"));
                Assert.DoesNotContain("QNX OS Installer...", toolkit.Open("testsToolStripMenuItem", "serviceToolStripMenuItem"));

                toolkit.UserLevel(AlbeNex.LR.Core.UserLevel.Service);

                Assert.Contains("License Tools...", toolkit.Open("settingsToolStripMenuItem"));
                Assert.Contains("QNX OS Installer...", toolkit.Open("testsToolStripMenuItem", "serviceToolStripMenuItem"));
            }
        }

        /// <summary>
        /// What the License Tools window reads when it opens (the window itself is WPF, which
        /// Mono lacks), on the LR of the Toolkit: the LR's details, and the refused licence for
        /// the instrument's gauging engine and the key.
        /// </summary>
        [Fact]
        public void SummaryOfTheConnectedLRShowsTheRefusedLicence()
        {
            using (var toolkit = new ToolkitHost())
            {
                Workspace ws = Workspace.Instance;
                Assert.Same(toolkit.Main.Context, ws.Context);

                ws.ReadLicense();
                ws.ReadUniqueIds();

                string summary = ws.LRIDSummary;
                Assert.Contains(" FW Version:    " + toolkit.Main.Context.Controller.Session.FirmwareVersion, summary);
                Assert.Contains(" GE License:    The licensing system failed its integrity check.", summary);
                Assert.Contains("Read status: Corrupted/tampered licensing subsystem.", summary);
                Assert.False(ws.LastKeyOperationSuccess);
                Assert.All(ws.Features, f => Assert.NotEqual(true, f.IsLicensed));
            }
        }
    }
}
