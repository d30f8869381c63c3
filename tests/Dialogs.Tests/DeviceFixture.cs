using System;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI6;
using HostSimSelector;
using Simulator;

namespace Dialogs.Tests
{
    /// <summary>
    /// A HostSim device (the real Server and the gen-6 simulator, firmware 8) on the first free port pair from
    /// 8400, and the SDK's UI (ClrUI over a Controller6 ClrController) connected to it through
    /// IClrUI.Connect, with a host window as its parent.
    /// </summary>
    public sealed class DeviceFixture : IDisposable
    {
        internal Server Server { get; }
        internal ISimulator Simulator { get; }
        internal AlbeNex.LR.Controller6.ClrController Controller { get; }
        internal ClrUI UI { get; }
        internal Form Host { get; }
        internal bool Connected { get; }

        public DeviceFixture()
        {
            // from 8400: clear of the HostSims that other runs start from 8000
            Server = new Server(new ServerStartupParameters { Port = 8400 });
            if (!Server.InitializeServer())
                throw new InvalidOperationException("no free port pair from 8400");
            // firmware 8: the device sends the generic environment, the one the environment dialog lists
            Simulator = SimulatorFactory.Create(ScannerType.MV430, Server, 8);
            Simulator.Options = new SimulatorOptions { NoDelay = true };
            Controller = new AlbeNex.LR.Controller6.ClrController();
            UI = new ClrUI(Controller);
            Host = new Form { Text = "Host" };
            Host.Show();
            UI.SetParentWindowFromHWND(Host.Handle);
            Connected = UI.Connect("127.0.0.1", Server.Port, 10000);
        }

        public void Dispose()
        {
            // (ClrUI.CloseAllForms goes through FormTracker, which needs WPF: not under Mono)
            Controller.Session.Connection.Disconnect();
            UI.Dispose();
            Host.Close();
            Simulator.Dispose();
        }
    }
}
