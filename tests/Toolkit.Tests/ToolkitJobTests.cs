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
    /// server and the gen-6 simulator), each test on a port pair of its own from 8000.
    /// </summary>
    public sealed partial class ToolkitJobTests : IDisposable
    {
        private readonly Server _server;
        private readonly ISimulator _simulator;
        private readonly MainForm _main;

        // A server keeps its listening ports, and tries ten port pairs from its first: each test
        // starts after the pair the one before it took.
        private static int _nextPort = 8000;

        public ToolkitJobTests()
        {
            _server = new Server(new ServerStartupParameters { Port = _nextPort });
            if (!_server.InitializeServer())
                throw new InvalidOperationException("no free port pair from " + _nextPort);
            _nextPort = _server.Port + 2;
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
            // Dialogs shown modally are closed but not disposed; left to their finalizers they lay
            // out their owners at unload, when Mono's fonts are gone. The latest go first.
            foreach (var form in _seen.AsEnumerable().Reverse())
                form.Dispose();
        }

        private readonly System.Collections.Generic.List<Form> _seen = new System.Collections.Generic.List<Form>();

        private void See(Form form)
        {
            if (form != _main && !_seen.Contains(form))
                _seen.Add(form);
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
        public void UserLevelMenuAsksForTheLevelsPassword()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            var level = _main.Context.Controller.Session.CurrentUserLevel;
            // the dialog is modal: close it, unanswered, from the message loop
            Form asked = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                asked = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "UserLevelForm");
                if (asked == null)
                    return;
                timer.Stop();
                See(asked);
                asked.Close();
            };
            timer.Start();

            var settings = (ToolStripMenuItem)_main.MainMenuStrip.Items["settingsToolStripMenuItem"];
            ((ToolStripMenuItem)settings.DropDownItems["userLevelToolStripMenuItem"]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Service").PerformClick();

            Assert.NotNull(asked);
            Assert.Equal(level, _main.Context.Controller.Session.CurrentUserLevel);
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

        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Answers the message boxes a job raises with their first button (OK, Yes) and records
        /// their text; every other modal dialog goes to the given handler.
        /// </summary>
        private Timer AnswerMessages(System.Collections.Generic.List<string> texts, Action<Form> dialog)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    See(f);
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        texts.Add(Field<string>(f, "msgbox_text"));
                        Field<Button[]>(f, "buttons").First(b => b != null).PerformClick();
                    }
                    else
                        dialog(f);
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// The interferometer environment dialog: takes its defaults.
        /// </summary>
        private static void AcceptEnvironment(Form dialog)
        {
            if (dialog is AlbeNex.LR.ToolkitUI6.Lab_Tools.EnvironmentForm)
                ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
        }

        /// <summary>
        /// A file dialog: types the file name and clicks Save or Open.
        /// </summary>
        private static void ChooseFile(Form dialog, string file)
        {
            Controls(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList).Text = file;
            Controls(dialog).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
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

                using (AnswerMessages(messages, AcceptEnvironment))
                    ((Button)form.Controls.Find("btnAutoMeasure", true).Single()).PerformClick();
                railRun.Wait(5000);
                rail.Stop();

                Assert.Empty(messages);
                Assert.Equal(3, rail.Acknowledged);
                var state = Field<AlbeNex.LR.ToolkitUI6.Lab_Tools.RangeCalState>(form, "_state");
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

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        [Fact]
        public void BackupSavesTheDeviceSettingsFiles()
        {
            // the LR's file system (an MV300G's settings) served over FTP by stubs/lrdevice on 127.0.0.1
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ToolkitTests_" + Guid.NewGuid().ToString("N"));
            string settings = System.IO.Path.Combine(root, "fs/root/mv300g/bin/settings");
            System.IO.Directory.CreateDirectory(settings);
            System.IO.File.WriteAllText(System.IO.Path.Combine(settings, "environment.cfg"), "[ADC]\nEnable 1\n");
            System.IO.File.WriteAllText(System.IO.Path.Combine(settings, "dspparms.cfg"), "[G3 Load Files]\n");
            string cab = System.IO.Path.Combine(root, "settings.cab");
            LR.Tests.Shared.LrDeviceStandIn device = null;
            try
            {
                device = new LR.Tests.Shared.LrDeviceStandIn(root + "/fs", null);
                Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
                var messages = new System.Collections.Generic.List<string>();
                bool started = false;
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (var f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        See(f);
                        if (f is BackupRestoreForm && messages.Count > 0)
                            f.Close();
                        else if (f is BackupRestoreForm && !started)
                        {
                            // the form offers the connected LR's address; back up its settings
                            started = true;
                            var backup = (Button)f.Controls.Find("btnBackupSettings", true).Single();
                            f.BeginInvoke(new Action(backup.PerformClick));
                        }
                        else if (f.Modal && f.GetType().Name == "MessageBoxForm")
                        {
                            messages.Add(f.Text);
                            f.Close();
                        }
                        else if (f.Modal && !(f is BackupRestoreForm))
                        {
                            // the save dialog: the cabinet's file name
                            ChooseFile(f, cab);
                        }
                    }
                };

                using (timer)
                {
                    timer.Start();
                    _main.Context.ToolkitUI.ShowBackupRestoreForm();
                }

                Assert.Equal(new[] { "Finished" }, messages);
                var listing = new System.Diagnostics.Process { StartInfo = new System.Diagnostics.ProcessStartInfo("gcab", $"-l \"{cab}\"") { UseShellExecute = false, RedirectStandardOutput = true } };
                listing.Start();
                var files = listing.StandardOutput.ReadToEnd();
                Assert.Contains(@"root\mv300g\bin\settings\environment.cfg", files);
                Assert.Contains(@"root\mv300g\bin\settings\dspparms.cfg", files);
            }
            finally
            {
                device?.Dispose();
                System.IO.Directory.Delete(root, true);
            }
        }

        [Fact]
        public void MotionTuningParametersAreReadFromTheDeviceScannerConfiguration()
        {
            // the MEI (firmware 6) tuning worker's read: the scan motion parameters, every axis
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            var cfg = ((ISynchronousCallWrapperInternal)_main.Context.Controller.SynchronousCallWrapper)
                .GetConfig(ConfigType.ScanMotionParams, TimeSpan.FromSeconds(5), null);

            var el = new AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.MeiParameters();
            Assert.True(new AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.MeiParameters().ImportParameters(cfg, AxisType.Azimuth));
            Assert.True(el.ImportParameters(cfg, AxisType.Elevation));
            Assert.True(new AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.MeiParameters().ImportParameters(cfg, AxisType.Focus));
            Assert.Equal(int.Parse(cfg["Control_Parameters_EL", "El0"]), el.P);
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
