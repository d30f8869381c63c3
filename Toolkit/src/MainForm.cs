using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Selector;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.Toolkit
{
    /// <summary>
    /// The Toolkit's main window: its menu reaches every IToolkitUI tool of the connected LR, holds
    /// the Settings and Tests > Service menus the plug-ins add to, and one entry per IToolkitPlugIn.
    /// </summary>
    internal class MainForm : Form
    {
        private readonly MenuStrip _mainMenu = new MenuStrip();
        private readonly ToolStripMenuItem _settingsMenu = new ToolStripMenuItem("Settings") { Name = "settingsToolStripMenuItem" };
        private readonly ToolStripMenuItem _plugInsMenu = new ToolStripMenuItem("Plug-ins") { Name = "plugInsToolStripMenuItem" };
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel("Not connected");
        private readonly List<ToolStripMenuItem> _connectedOnly = new List<ToolStripMenuItem>();

        public MainForm()
        {
            Text = "LR Toolkit";
            Size = new Size(720, 420);
            Context = new ToolkitContext(_mainMenu);

            var file = new ToolStripMenuItem("File") { Name = "fileToolStripMenuItem" };
            file.DropDownItems.Add(Item("Connect...", () => ConnectDialog(), false));
            file.DropDownItems.Add(Item("Disconnect", Disconnect));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(Item("Exit", Close, false));

            var userLevel = new ToolStripMenuItem("User Level") { Name = "userLevelToolStripMenuItem" };
            userLevel.DropDownItems.Add(Item("Normal", () => SetUserLevel(UserLevel.Normal)));
            userLevel.DropDownItems.Add(Item("Advanced", () => SetUserLevel(UserLevel.Advanced)));
            userLevel.DropDownItems.Add(Item("Service", () => SetUserLevel(UserLevel.Service)));
            _settingsMenu.DropDownItems.Add(userLevel);

            var tools = new ToolStripMenuItem("Tools") { Name = "toolsToolStripMenuItem" };
            tools.DropDownItems.AddRange(new ToolStripItem[]
            {
                Item("Signal Processing...", () => ToolkitUI.ShowSigProcForm()),
                Item("External Tuning...", () => ToolkitUI.ShowExternalTuningForm()),
                Item("Focus Constants...", () => ToolkitUI.ShowFocusConstantsForm()),
                Item("OI Focus Constants...", () => ToolkitUI.ShowOIFocusConstantsForm()),
                Item("Focus Stage...", () => ToolkitUI.ShowFocusStageForm()),
                Item("Amplifier Control...", () => ToolkitUI.ShowAmpControlForm()),
                Item("Diagnostic Tool...", () => ToolkitUI.ShowDiagnosticToolForm()),
                Item("Target Measurement...", () => ToolkitUI.ShowTargetMeasurementForm()),
                Item("Grid Measure...", () => ToolkitUI.ShowGridMeasure()),
                Item("Blocked Beam Check...", () => ToolkitUI.ShowBlockedBeamCheckForm()),
                Item("MCM Database...", () => ToolkitUI.ShowMcmDatabaseFormModal()),
                Item("Video...", () => ToolkitUI.ShowVideoForm()),
                Item("Video Calibration...", () => ToolkitUI.ShowVideoCalForm()),
                Item("Robot Quick Calibration...", () => ToolkitUI.ShowRobotQuickCalWindow()),
            });

            var lab = new ToolStripMenuItem("Lab Tools") { Name = "labToolsToolStripMenuItem" };
            lab.DropDownItems.AddRange(new ToolStripItem[]
            {
                Item("Range Calibration...", () => ToolkitUI.ShowRangeCalForm()),
                Item("Range Verification...", () => ToolkitUI.ShowRangeVerificationForm()),
                Item("Aries Range Calibration...", () => ToolkitUI.ShowAriesRangeCalForm()),
                Item("Aries Oven Range Calibration...", () => ToolkitUI.ShowAriesRangeCalForm(true)),
                Item("Aries Range Verification...", () => ToolkitUI.ShowAriesRangeVerificationForm()),
                Item("Aries Oven Range Verification...", () => ToolkitUI.ShowAriesRangeVerificationForm(true)),
                Item("Automated Range...", () => ToolkitUI.ShowAutomatedRangeForm()),
            });

            var tests = new ToolStripMenuItem("Tests") { Name = "testsToolStripMenuItem" };
            var service = new ToolStripMenuItem("Service") { Name = "serviceToolStripMenuItem" };
            service.DropDownItems.Add(Item("Backup / Restore...", () => ToolkitUI.ShowBackupRestoreForm()));
            service.DropDownItems.Add(Item("Host Configuration...", () => ToolkitUI.ShowHostConfigurationForm(ConnectedAddress)));
            tests.DropDownItems.Add(service);

            _mainMenu.Items.AddRange(new ToolStripItem[] { file, _settingsMenu, tools, lab, tests, _plugInsMenu });
            foreach (ToolStripMenuItem top in _mainMenu.Items)
                top.DropDownOpening += (s, e) => UpdateMenu();

            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(_status);
            Controls.Add(statusStrip);
            Controls.Add(_mainMenu);
            MainMenuStrip = _mainMenu;
            UpdateMenu();
        }

        // Any model gives the generation-6/10 controller; the LR's own type is read once connected.
        // (Unknown is no choice: AlbeNex.LR.Core makes None an alias of Unknown, and None gets no controller.)
        private const ScannerType ControllerModel = ScannerType.MV450;

        internal ToolkitContext Context { get; }

        internal List<object> PlugIns { get; } = new List<object>();

        private IToolkitUI ToolkitUI => Context.ToolkitUI;

        private bool Connected => Context.Controller?.Session?.Connection?.Connected == true;

        private IPAddress ConnectedAddress => Context.Controller?.Session?.Connection?.ConnectedEndPoint?.Address;

        /// <summary>
        /// Calls OnLoad of every internal plug-in and lists every IToolkitPlugIn under Plug-ins.
        /// </summary>
        internal void LoadPlugIns(IEnumerable<object> plugIns)
        {
            foreach (var plugIn in plugIns)
            {
                PlugIns.Add(plugIn);
                (plugIn as IToolkitPlugInInternal)?.OnLoad(Context);
                if (plugIn is IToolkitPlugIn executable)
                    _plugInsMenu.DropDownItems.Add(Item(executable.Name, () => executable.Execute(Context)));
            }

            _plugInsMenu.Visible = _plugInsMenu.DropDownItems.Count > 0;
        }

        /// <summary>
        /// Connects a new controller of the SDK to the LR at host:port and sets up the ToolkitUI of
        /// its generation; false when the LR cannot be reached.
        /// </summary>
        internal bool Connect(string host, int port, int timeoutMsec)
        {
            Disconnect();
            var controller = ControllerFactory.Create(ControllerModel);
            var ui = ClrUIFactory.Create(controller);
            if (ui == null)
                return false;
            ui.ParentWindow = this;
            if (!ui.Connect(host, port, timeoutMsec))
            {
                _status.Text = $"Cannot connect to {host}:{port}";
                return false;
            }

            Attach(controller, ui);
            return true;
        }

        private void ConnectDialog()
        {
            Disconnect();
            var controller = ControllerFactory.Create(ControllerModel);
            var ui = ClrUIFactory.Create(controller);
            if (ui == null)
                return;
            ui.ParentWindow = this;
            if (ui.ConnectDlg() && controller.Session?.Connection?.Connected == true)
                Attach(controller, ui);
        }

        /// <summary>
        /// ToolkitUI10 holds a WPF window (robot quick calibration); where WPF is missing (Mono)
        /// the type cannot load, and the generation-6 ToolkitUI serves the LR instead.
        /// </summary>
        private static IToolkitUI CreateToolkitUI10(IClrUIInternal uiInternal)
        {
            try
            {
                return NewToolkitUI10(uiInternal);
            }
            catch (TypeLoadException)
            {
                return new ToolkitUI6.ToolkitUI(uiInternal);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IToolkitUI NewToolkitUI10(IClrUIInternal uiInternal)
        {
            return new ToolkitUI10.ToolkitUI(uiInternal);
        }

        private void Attach(IClrController controller, IClrUI ui)
        {
            var uiInternal = (IClrUIInternal)ui;
            IToolkitUI toolkitUI = controller.Session.ScannerType.IsG4Plus()
                ? CreateToolkitUI10(uiInternal)
                : new ToolkitUI6.ToolkitUI(uiInternal);
            Context.Change(controller, ui, toolkitUI);
            controller.Session.Connection.OnDisconnect += Connection_OnDisconnect;
            _status.Text = $"Connected to {controller.Session.ScannerType} at {controller.Session.Connection.ConnectedEndPoint}";
            UpdateMenu();
        }

        private void Connection_OnDisconnect(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new Action(() => _status.Text = "Disconnected"));
            else
                _status.Text = "Disconnected";
        }

        internal void Disconnect()
        {
            if (Context.Controller == null)
                return;
            try
            {
                Context.UI?.CloseAllForms();
            }
            catch (System.IO.FileNotFoundException)
            {
                // The form tracker also closes WPF windows; where WPF is missing (Mono) the tool
                // windows are closed here.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != this).ToList())
                    form.Close();
            }
            var connection = Context.Controller.Session?.Connection;
            if (connection != null)
            {
                connection.OnDisconnect -= Connection_OnDisconnect;
                if (connection.Connected)
                    connection.Disconnect();
            }

            Context.Change(null, null, null);
            _status.Text = "Not connected";
            UpdateMenu();
        }

        // The SDK's user-level dialog, which asks for the level's password.
        private void SetUserLevel(UserLevel level)
        {
            Context.UI.ShowChangeUserLevelModal(true, level, false);
        }

        private ToolStripMenuItem Item(string text, Action action, bool needsConnection = true)
        {
            var item = new ToolStripMenuItem(text);
            item.Click += (s, e) =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, text.TrimEnd('.'), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };
            if (needsConnection)
                _connectedOnly.Add(item);
            return item;
        }

        private void UpdateMenu()
        {
            bool connected = Connected && ToolkitUI != null;
            foreach (var item in _connectedOnly)
                item.Enabled = connected;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Disconnect();
            base.OnFormClosing(e);
        }
    }
}
