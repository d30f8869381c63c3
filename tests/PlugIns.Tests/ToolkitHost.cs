using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.Toolkit;
using HostSimSelector;
using Simulator;

namespace PlugIns.Tests
{
    /// <summary>
    /// The Toolkit as it starts: its main window with the plug-ins its loader finds beside it
    /// (the *TKPlugIn assemblies of this test's folder), connected to a HostSim device (the real
    /// server and the gen-6 simulator of an MV430) on the first free port pair from 8000.
    /// </summary>
    internal sealed class ToolkitHost : IDisposable
    {
        private readonly Server _server;
        private readonly ISimulator _simulator;

        public ToolkitHost()
        {
            _server = new Server(new ServerStartupParameters());
            if (!_server.InitializeServer())
                throw new InvalidOperationException("no free port pair from 8000");
            _simulator = SimulatorFactory.Create(ScannerType.MV430, _server);
            _simulator.Options = new SimulatorOptions { NoDelay = true };
            Main = new MainForm();
            Main.LoadPlugIns(new PlugInLoader().Load(new[] { AppDomain.CurrentDomain.BaseDirectory }));
            Main.Show();
            if (!Main.Connect("127.0.0.1", _server.Port, 10000))
                throw new InvalidOperationException("Toolkit did not connect to HostSim");
        }

        public MainForm Main { get; }

        public ToolStripMenuItem Menu(string name)
        {
            return Find(Main.MainMenuStrip.Items, name);
        }

        /// <summary>
        /// The entries a menu shows when it opens (a sub menu opens inside its parent).
        /// </summary>
        public string[] Open(params string[] path)
        {
            var menus = path.Select(Menu).ToList();
            menus.ForEach(m => m.ShowDropDown());
            Application.DoEvents();
            var shown = menus.Last().DropDownItems.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Text).ToArray();
            Enumerable.Reverse(menus).ToList().ForEach(m => m.HideDropDown());
            return shown;
        }

        /// <summary>
        /// The test's own setting of the session's level (the Toolkit's menu asks for the level's
        /// password, which the test does not have).
        /// </summary>
        public void UserLevel(UserLevel level)
        {
            ((AlbeNex.LR.Comm.ISessionInternal)Main.Context.Controller.Session).CurrentUserLevel = level;
        }

        public static T WaitFor<T>(Func<T> probe, int seconds = 60) where T : class
        {
            var until = DateTime.Now.AddSeconds(seconds);
            T found;
            while ((found = probe()) == null && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return found;
        }

        public static void WaitUntil(Func<bool> condition, int seconds = 60)
        {
            WaitFor(() => condition() ? string.Empty : null, seconds);
        }

        public void Dispose()
        {
            // disposed, not closed: closing asks whether to keep unsaved work
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != Main).ToList())
                form.Dispose();
            Main.Disconnect();
            Main.Close();
            _simulator.Dispose();
        }

        private static ToolStripMenuItem Find(ToolStripItemCollection items, string name)
        {
            foreach (var item in items.OfType<ToolStripMenuItem>())
            {
                if (item.Name == name)
                    return item;
                var found = Find(item.DropDownItems, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
