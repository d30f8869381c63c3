using System;
using System.Linq;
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
            Assert.False(entry.Visible);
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
    }
}
