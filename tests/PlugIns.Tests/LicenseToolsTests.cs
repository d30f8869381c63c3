using System;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.LicenseTKPlugIn.ViewModels;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.UI;
using Xunit;

namespace PlugIns.Tests
{
    public class LicenseToolsTests
    {
        private class Context : IToolkitContext
        {
            public event EventHandler OnContextChanging { add { } remove { } }
            public event EventHandler OnContextChanged { add { } remove { } }
            public IClrController Controller => null;
            public IClrUI UI => null;
        }

        /// <summary>
        /// Reading the key in License Tools reports the refused licence: no feature is licensed
        /// and the summary carries the refusal instead of a successful read.
        /// </summary>
        [Fact]
        public void ReadLicenseReportsTheRefusedLicence()
        {
            Workspace ws = Workspace.Instance;
            ws.Context = new Context();

            ws.ReadLicense();

            string summary = ws.LRIDSummary;
            Assert.False(ws.LastKeyOperationSuccess);
            Assert.DoesNotContain("Successfully read key.", summary);
            Assert.All(ws.Features, f => Assert.NotEqual(true, f.IsLicensed));
            Assert.Contains(" GE License:    <Not Connected>", summary);
        }
    }
}
