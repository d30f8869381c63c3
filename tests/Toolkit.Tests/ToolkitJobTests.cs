using System;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Toolkit;
using AlbeNex.LR.ToolkitUI6;
using HostSimSelector;
using Simulator;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// The Toolkit's jobs through its main window and ToolkitUI, against a HostSim device (the real
    /// server and the gen-6 simulator) on the first free port pair from 8000.
    /// </summary>
    public sealed class ToolkitJobTests : IDisposable
    {
        private readonly Server _server;
        private readonly ISimulator _simulator;
        private readonly MainForm _main;

        public ToolkitJobTests()
        {
            _server = new Server(new ServerStartupParameters());
            if (!_server.InitializeServer())
                throw new InvalidOperationException("no free port pair from 8000");
            _simulator = SimulatorFactory.Create(ScannerType.MV430, _server);
            _simulator.Options = new SimulatorOptions { NoDelay = true };
            _main = new MainForm();
            _main.Show();
        }

        public void Dispose()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _main).ToList())
                form.Close();
            _main.Disconnect();
            _main.Close();
            _simulator.Dispose();
        }

        private static T WaitFor<T>(Func<T> probe) where T : class
        {
            var until = DateTime.Now.AddSeconds(10);
            T found;
            while ((found = probe()) == null && DateTime.Now < until)
                Application.DoEvents();
            return found;
        }

        [Fact]
        public void PlugInsAreLoadedIntoTheMainMenu()
        {
            // the plug-ins the Toolkit's build copies beside it
            var folder = System.IO.Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            var toolkitBin = System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, "../../../../../Toolkit/bin/Debug/net48/PlugIns"));
            var plugIns = new PlugInLoader().Load(new[] { toolkitBin });
            _main.LoadPlugIns(plugIns);

            Assert.Contains(_main.PlugIns, p => p.GetType().Name == "AutomeasureTKPlugIn");
            var plugInMenu = _main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Name == "plugInsToolStripMenuItem");
            Assert.NotEmpty(plugInMenu.DropDownItems);
        }

        [Fact]
        public void SignalProcessingFormShowsTheDeviceParameters()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            var device = ((ISynchronousCallWrapperInternal)_main.Context.Controller.SynchronousCallWrapper).GetSigProc(null, null);

            _main.Context.ToolkitUI.ShowSigProcForm();

            var form = WaitFor(() => Application.OpenForms.OfType<SignalProcessingFormMV300>().FirstOrDefault());
            Assert.NotNull(form);
            var mixing = (NumericUpDown)form.Controls.Find("numericUpDownSig1MixingFreq", true).Single();
            WaitFor(() => mixing.Value != 0 ? mixing : null);
            Assert.Equal((decimal)device.Sig1MixingFreq, mixing.Value);
        }
    }
}
