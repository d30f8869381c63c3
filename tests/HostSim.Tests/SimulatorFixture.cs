using System;
using AlbeNex.LR.Core;
using HostSimSelector;
using Simulator;

namespace HostSim.Tests
{
    /// <summary>
    /// One HostSim device (the real Server and the simulator SimulatorFactory picks) on this
    /// machine's first free port pair from 8000, with a Comm6 client connected over loopback.
    /// </summary>
    public sealed class SimulatorFixture : IDisposable
    {
        internal Server Server { get; }
        internal ISimulator Simulator { get; }
        internal Comm6Client Client { get; }
        private readonly HostSimSetting _scannerType = new HostSimSetting("ScannerType", "MV430");

        public SimulatorFixture()
        {
            Server = new Server(new ServerStartupParameters());
            if (!Server.InitializeServer())
                throw new InvalidOperationException("no free port pair from 8000");
            Simulator = SimulatorFactory.Create(ScannerType.MV430, Server);
            Simulator.Options = new SimulatorOptions { NoDelay = true };
            Client = new Comm6Client(Server.Port);
        }

        public void Dispose()
        {
            Client.Dispose();
            Simulator.Dispose();
            _scannerType.Dispose();
        }
    }
}
