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

        /// <summary>
        /// Closes the modal dialogs a job raises: answers the interferometer environment dialog
        /// with its defaults, records and closes any message box.
        /// </summary>
        private static Timer AnswerDialogs(System.Collections.Generic.List<string> messages)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    if (f is AlbeNex.LR.ToolkitUI6.Lab_Tools.EnvironmentForm)
                        ((Button)f.Controls.Find("btnOK", true).Single()).PerformClick();
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add(f.Text);
                        f.Close();
                    }
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void RangeCalibrationStepsTheRailAndReadsTheInterferometer()
        {
            // automation on, rail and interferometer on this machine (the options dialog's settings)
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR"))
            {
                key.SetValue("RangeCalUseInterferometerAutomation", "True");
                key.SetValue("RangeCalInterferometerAutomationHost", "127.0.0.1");
            }
            try
            {
                var rail = new RailStandIn.RailController(System.Net.IPAddress.Loopback, 2345, 3, 500.0);
                rail.Start();
                var railRun = System.Threading.Tasks.Task.Run(() => rail.ServeOne());
                var messages = new System.Collections.Generic.List<string>();
                Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
                _main.Context.ToolkitUI.ShowRangeCalForm();
                var form = Application.OpenForms.OfType<AlbeNex.LR.ToolkitUI6.Lab_Tools.RangeCalForm>().Single();

                using (AnswerDialogs(messages))
                    ((Button)form.Controls.Find("btnAutoMeasure", true).Single()).PerformClick();
                railRun.Wait(5000);
                rail.Stop();

                Assert.Empty(messages);
                Assert.Equal(3, rail.Acknowledged);
                var state = (AlbeNex.LR.ToolkitUI6.Lab_Tools.RangeCalState)typeof(AlbeNex.LR.ToolkitUI6.Lab_Tools.RangeCalForm)
                    .GetField("_state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                Assert.Equal(3, state.CurrentNumLO1Measurements);
                // each step's measurements are logged with the interferometer's travel (m) at that rail position
                var travel = System.IO.File.ReadAllLines(state.LogFileName).Skip(1)
                    .Select(l => double.Parse(l.Split(',')[3], System.Globalization.CultureInfo.InvariantCulture)).Distinct();
                Assert.Equal(new[] { 0.0, 0.5, 1.0 }, travel);
            }
            finally
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR"))
                {
                    key.DeleteValue("RangeCalUseInterferometerAutomation", false);
                    key.DeleteValue("RangeCalInterferometerAutomationHost", false);
                }
            }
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
