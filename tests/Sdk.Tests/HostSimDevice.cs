using System;
using AlbeNex.LR.API;
using Simulator;

namespace Sdk.Tests
{
    /// <summary>
    /// HostSim's own classes on loopback: the server (a TCP port pair from 18000 on) and the
    /// generation-6 simulator of an MV450 answering on it, as HostSim starts them.
    /// </summary>
    public sealed class HostSimDevice : IDisposable
    {
        internal readonly Server Server;
        internal readonly Simulator6.Simulator Simulator;

        public HostSimDevice()
        {
            Server = new Server(new ServerStartupParameters { Port = 18000, IPAddress = System.Net.IPAddress.Loopback });
            if (!Server.InitializeServer())
                throw new InvalidOperationException("no free port pair for the simulator");
            Simulator = new Simulator6.Simulator(Server, AlbeNex.LR.Core.ScannerType.MV450, 10, 0);
            Simulator.LoadConfigMgr();
        }

        public int Port { get { return Server.Port; } }

        /// <summary>
        /// A controller made and connected the way an outside caller does it.
        /// </summary>
        public LRController Connect()
        {
            LRController lr = LRControllerFactory.Create(ScannerType.MV450);
            LRError err = lr.Connect("127.0.0.1", Port, TimeSpan.FromSeconds(20));
            if (err != LRError.None)
            {
                lr.Dispose();
                throw new InvalidOperationException("connect failed: " + err);
            }
            return lr;
        }

        /// <summary>
        /// Disposes a controller. Its UI layer then closes its WPF windows, and WPF cannot load under
        /// Mono; that failure alone is let pass.
        /// </summary>
        public static void Release(LRController lr)
        {
            try
            {
                lr.Dispose();
            }
            catch (System.IO.FileNotFoundException ex) when (ex.Message.Contains("PresentationFramework"))
            {
            }
        }

        public void Dispose()
        {
            Simulator.Dispose();
        }
    }
}
