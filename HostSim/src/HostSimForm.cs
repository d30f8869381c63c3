using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.HostSimRemoteControl;
using HostSimSelector;
using Simulator;

namespace HostSim
{
    /// <summary>
    /// HostSim main window: starts the server, the simulator for the scanner type kept in the
    /// HostSim registry value and the broadcaster, and lists the transactions it handles.
    /// </summary>
    class HostSimForm : Form
    {
        private Server _server;
        private ISimulator _simulator;
        private Label _lblStatus;
        private ListBox _lstTransactions;

        public HostSimForm()
        {
            InitializeComponent();
            StartSimulator();
        }

        /// <summary>
        /// The scanner type is the HostSim registry value "ScannerType"; when it is missing or
        /// names no scanner type, MV430 is used and written back.
        /// </summary>
        internal static ScannerType ScannerTypeFromRegistry()
        {
            ScannerType scannerType;
            string name = HostSimRegistry.GetRegValueStr("ScannerType", "");
            if (!Enum.TryParse(name, true, out scannerType))
            {
                scannerType = ScannerType.MV430;
                HostSimRegistry.SetRegValueStr("ScannerType", nameof(ScannerType.MV430));
            }
            return scannerType;
        }

        /// <summary>
        /// The firmware major version the device reports is the HostSim registry value
        /// "FirmwareMajor" (6 to 10; 6 when missing or out of range). From 8 on the device sends
        /// its feature list (camera, hardware, gauging engine) with its scanner information.
        /// </summary>
        internal static int FirmwareMajorFromRegistry()
        {
            int major;
            if (!int.TryParse(HostSimRegistry.GetRegValueStr("FirmwareMajor", "6"), out major) || major < 6 || major > 10)
                major = 6;
            return major;
        }

        private void StartSimulator()
        {
            _server = new Server(new ServerStartupParameters());
            if (!_server.InitializeServer())
            {
                _lblStatus.Text = "No free port pair from 8000 on";
                return;
            }

            var scannerType = ScannerTypeFromRegistry();
            _simulator = SimulatorFactory.Create(scannerType, _server, FirmwareMajorFromRegistry());
            if (_simulator == null)
            {
                _lblStatus.Text = "No simulator for scanner type " + scannerType;
                return;
            }
            _simulator.OnTransaction += Simulator_OnTransaction;
            _simulator.LoadConfigMgr();
            _simulator.StartBroadcaster();
            _lblStatus.Text = string.Format("{0} listening on ports {1}/{2}, broadcasting", scannerType, _server.Port, _server.Port + 1);
        }

        private void Simulator_OnTransaction(object sender, TransactionEventArgs e)
        {
            string line = string.Format("{0:HH:mm:ss.fff} {1} {2} id {3} {4}", e.TimeStamp, e.Direction, e.Code, e.TransID, e.Success ? "" : "failed");
            // Transactions before the window exists (or after it is gone) are not listed.
            if (!IsHandleCreated || IsDisposed) return;
            BeginInvoke(() =>
            {
                _lstTransactions.Items.Add(line);
                _lstTransactions.TopIndex = _lstTransactions.Items.Count - 1;
            });
        }

        /// <summary>
        /// Lets the user pick where the device settings come from (a cabinet file, a folder or
        /// the internal settings folder), saves the choice and reloads the simulator's settings.
        /// </summary>
        private void SettingsType_Click(object sender, EventArgs e)
        {
            SystemSettings settings = SystemSettingsHandler.LoadSystemSettings();
            SystemSettingsType current = SystemSettingsHandler.IsG3 ? settings.G3SettingsType
                : SystemSettingsHandler.IsG4 ? settings.G4SettingsType : settings.G2SettingsType;

            using (var form = new SettingsTypeForm(current))
            {
                if (form.ShowDialog(this) != DialogResult.OK) return;

                string location = SystemSettingsHandler.InternalSettingsFolder;
                if (form.SettingsType == SystemSettingsType.Cabinet)
                {
                    using (var dlg = new OpenFileDialog { Filter = "Cabinet files (*.cab)|*.cab|All files (*.*)|*.*" })
                    {
                        if (dlg.ShowDialog(this) != DialogResult.OK) return;
                        location = dlg.FileName;
                    }
                }
                else if (form.SettingsType == SystemSettingsType.Folder)
                {
                    using (var dlg = new FolderBrowserDialog())
                    {
                        if (dlg.ShowDialog(this) != DialogResult.OK) return;
                        location = dlg.SelectedPath;
                    }
                }

                if (SystemSettingsHandler.IsG3) settings.G3SettingsType = form.SettingsType;
                else if (SystemSettingsHandler.IsG4) settings.G4SettingsType = form.SettingsType;
                else settings.G2SettingsType = form.SettingsType;
                settings.SettingsLocation = location;
                SystemSettingsHandler.SaveSystemSettings(settings);
            }

            if (_simulator != null) _simulator.LoadConfigMgr();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _simulator != null)
            {
                _simulator.StopBroadcaster();
                _simulator.Dispose();
                _simulator = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var menu = new MenuStrip();
            var settingsItem = new ToolStripMenuItem("Settings &Type...", null, SettingsType_Click);
            menu.Items.Add(settingsItem);
            _lblStatus = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
            _lstTransactions = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

            Controls.Add(_lstTransactions);
            Controls.Add(_lblStatus);
            Controls.Add(menu);
            MainMenuStrip = menu;
            ClientSize = new Size(520, 360);
            Text = "HostSim";
        }
    }
}
