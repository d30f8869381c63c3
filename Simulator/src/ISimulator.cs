/*
 * Declares the simulator contract: events for transactions and configuration reads and writes,
 * broadcaster start, stop and running state, server disconnect, configuration loading, options and
 * hardware status, disposable; ITxnConnect adds a settable host type.
 */
using System;
using AlbeNex.LR.Core;

namespace Simulator
{
    internal interface ISimulator : IDisposable
    {
        event EventHandler<TransactionEventArgs> OnTransaction;
        event EventHandler<CfgMgrReadWriteEventArgs> OnCfgMgrReadWrite;
        void StartBroadcaster();
        void StopBroadcaster();
        void DisconnectServer();

        bool BroadcasterRunning { get;}
        void LoadConfigMgr();
        SimulatorOptions Options { get; set; }
        HardwareState HardwareStatus { get; set; }
    }

    internal interface ITxnConnect : AlbeNex.LR.Comm.ITxn
    {
        AlbeNex.LR.Comm.HostType HostType { get; set; }
    }
}
