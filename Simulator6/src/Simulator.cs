/*
 * Simulates a scanner host over a socket connection. When a host connects, a frame parser is reset
 * and an asynchronous receive loop starts. The loop cuts the byte stream into 144-byte headers,
 * each with an optional auxiliary payload, and queues every frame on a transaction handler; frames
 * between group markers are collected together and stop commands go to the front. Events from the
 * simulated laser radar and from the handler are wrapped in response transactions, sent back
 * through the server and reported through a transaction event. A timer started on connect pushes
 * linearity, hardware state and environment values, and a registry listener and a watched JSON
 * override file can force an extra push.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Common;
using AlbeNex.LR.HostSimRemoteControl;
using Newtonsoft.Json;
using Simulator;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

using ISim = Simulator.ISimulator;

namespace Simulator6
{
  /// <summary>
  /// Parser fields below are shared by the receive loop and reset on every connect, while connect
  /// handling, timer ticks and the override and registry triggers run under one shared lock.
  /// </summary>
  class Simulator : ISim, IDisposable
  {
    #region Declarations

    /// <summary>
    /// The receive loop is in ReadingTxn while it fills the fixed 144-byte header, and in
    /// ReadingAux while it fills the payload whose length the header announced.
    /// </summary>
    enum State : int { ReadingTxn, ReadingAux };
    /// <summary>
    /// Timer period in milliseconds between periodic pushes; it is replaced from the options' enum
    /// default value, and a value of -1 there leaves the timer with no periodic ticks.
    /// </summary>
    int _updateRate = 30000;
    private Broadcaster _broadcaster;
    private Host _host;
    private Server _server;
    /// <summary>
    /// Number of bytes of the current frame already in _txnBuffer; a frame is complete at 144 plus
    /// _auxByteCount.
    /// </summary>
    private int _bufferPos;
    /// <summary>
    /// Payload length read from the header at offset 136; zero means the frame is a header only.
    /// </summary>
    private int _auxByteCount;
    /// <summary>
    /// Supplied by the server on each connect and invoked on every disconnect path in this class.
    /// </summary>
    private DisconnectDelegate _disconnectCallback;

    private LaserRadar _laserRadar;
    private TxnHandler _txnHandler;
    /// <summary>
    /// Created on connect and disposed on disconnect, so a null value means no host is connected;
    /// the registry handler relies on this.
    /// </summary>
    private Timer _updater;
    private static ILog _log = LogManager.GetLogger();

    private readonly FileSystemWatcher _fileSystemWatcher;
    /// <summary>
    /// Optional JSON file of environment override values under the local application data folder,
    /// read at startup and again whenever the watcher reports a change.
    /// </summary>
    private readonly string _debugOverrideValuesFile = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Bellerio Metrology\HostSim\DebugOverrideValues.json");

    /// <summary>
    /// Reads 32-bit values at fixed header offsets; it is pointed at _txnBuffer again before each
    /// read because a resize can replace the buffer.
    /// </summary>
    BytePeeker _bp = new BytePeeker(null);
    /// <summary>
    /// Receive buffer, 144 bytes at first and grown in BeginReceiveAux for large payloads; it is
    /// reused for every frame and never shrinks, so queued tasks get clones of it.
    /// </summary>
    byte[] _txnBuffer;
    State _state;
    /// <summary>
    /// _inGroup and GroupList collect frames from a GroupBegin through the matching GroupEnd so
    /// that they are queued together.
    /// </summary>
    bool _inGroup;
    /// <summary>
    /// Monitor locks are reentrant, so OnUpdate can take this lock again when it is called from a
    /// handler that already holds it.
    /// </summary>
    readonly object _lock = new object();

    List<byte[]> GroupList = new List<byte[]>();

    /// <summary>
    /// Time of the last push caused by the override file, used to drop change notifications that
    /// arrive within 100 ms of it.
    /// </summary>
    private DateTime lastOverrideUpdate_ = DateTime.Now;

    private HostSimRegistry _hostSimRegistryListener;

    #endregion Declarations

    #region Event Declarations

    /// <summary>
    /// Transaction handled within Simulator - Request and Response
    /// </summary>
    public event EventHandler<TransactionEventArgs> OnTransaction;
    /// <summary>
    /// Re-raised from the configuration manager's read and write notifications, with this simulator
    /// as the sender.
    /// </summary>
    public event EventHandler<CfgMgrReadWriteEventArgs> OnCfgMgrReadWrite;

    #endregion

    #region Lifetime

    /// <summary>
    /// Under the lock, wires the host description, broadcaster, simulated laser radar and
    /// transaction handler together, then starts the registry listener and the override file
    /// watcher. The host name given to the laser radar falls back to the machine name when the
    /// server has no startup host name.
    /// </summary>
    public Simulator(Server server, ScannerType scannerType, int fwMajor, int hardwareFeatures)
    {
      lock (_lock)
      {
        _server = server;
        // The host type comes from HostTypeForScanner; for example, Rz160Hv maps to Rz100.
        _host = new Host(server.StartupListeningIPAddress, _server.Port, _server.StartupHostname, HostTypeForScanner(scannerType));
        _host.Port = _server.Port;
        _server.OnServerConnect += _server_OnServerConnect;

        _broadcaster = new Broadcaster(_host);

        // Every frame begins with a 144-byte header, so this is the smallest buffer the receive
        // loop can work with.
        _txnBuffer = new byte[144];

        var hostname = Environment.MachineName;
        if (!String.IsNullOrEmpty(_server.StartupHostname))
        {
          hostname = _server.StartupHostname;
        }

        _laserRadar = new LaserRadar(scannerType, fwMajor, hardwareFeatures, hostname);
        _laserRadar.OnUpdatePosition += new EventHandler(_laserRadar_OnUpdatePosition);
        _laserRadar.OnCompleteLinearization += new EventHandler<OnLinearizationArgs>(_laserRadar_OnCompleteLinearization);
        _laserRadar.OnUpdateLinearization += new EventHandler<OnLinearizationArgs>(_laserRadar_OnUpdateLinearization);
        _laserRadar.OnUpdateHardwareState += new EventHandler<OnHardwareStateArgs>(_laserRadar_OnUpdateHardwareState);
        _laserRadar.OnScanUpdate += new EventHandler<OnScanUpdateArgs>(_laserRadar_OnScanUpdate);
        _laserRadar.OnScanComplete += new EventHandler<OnScanCompleteArgs>(_laserRadar_OnScanComplete);
        _laserRadar.OnUserScanComplete += new EventHandler<OnUserScanCompleteArgs>(_laserRadar_OnUserScanComplete);
        _laserRadar.OnSectionCutComplete += new EventHandler<OnSectionCutCompleteArgs>(_laserRadar_OnSectionCutComplete);
        _laserRadar.OnMeasureComplete += new EventHandler<OnMeasureCompleteArgs>(_laserRadar_OnMeasureComplete);
        _laserRadar.OnJsonTxn += new EventHandler<OnJsonTxnArgs>(_laserRadar_OnJsonComplete);     
        _laserRadar.OnMeasureScanPathComplete += new EventHandler<OnMeasureScanPathCompleteArgs>(_laserRadar_OnMeasureScanPathComplete);
        _laserRadar.ConfigMgr.OnReadWrite += ConfigMgr_OnReadWrite;
        _laserRadar.OnDopplerAccelerationUpdate += _laserRadar_OnDopplerAccelerationUpdate;
        _laserRadar.OnFanStatus += new EventHandler<OnFanStatusArgs>(_laserRadar_OnFanStatus);

        // The handler gets both the laser radar and this simulator; its responses come back
        // through OnSendResponse and are sent on the server.
        _txnHandler = new TxnHandler(_laserRadar, this);
        _txnHandler.OnSendResponse += new EventHandler<SendResponseArgs>(_txnHandler_OnSendResponse);

        _hostSimRegistryListener = new HostSimRegistry();
        _hostSimRegistryListener.OnRegistryChanged +=
          new EventHandler(_hostSimRegistryListener_OnRegistryChanged);
        _hostSimRegistryListener.ListenStart();

        // Loading before the watcher exists applies any overrides already on disk at startup; a
        // missing file is simply skipped.
        if (File.Exists(_debugOverrideValuesFile))
        {
          LoadDebugOverrideValues();
        }

        // The watcher needs its folder to exist.
        Directory.CreateDirectory(Path.GetDirectoryName(_debugOverrideValuesFile));
        // Watches only the one file name: Created covers the file first appearing after startup,
        // and Changed covers later edits.
        _fileSystemWatcher = new FileSystemWatcher
        {
          Path = Path.GetDirectoryName(_debugOverrideValuesFile),
          Filter = Path.GetFileName(_debugOverrideValuesFile)
        };
        _fileSystemWatcher.Changed += OnRuntimeSettingsFileChanged;
        _fileSystemWatcher.Created += OnRuntimeSettingsFileChanged;
        _fileSystemWatcher.EnableRaisingEvents = true;
      }
    }

    /// <summary>
    /// Pushes an update after the override file changes, but only while a host is connected. The
    /// file is reloaded first, so a file that fails to load pushes nothing. A notification within
    /// 100 ms of the last push is dropped after the reload, so two notifications 20 ms apart give
    /// one push but two file reads.
    /// </summary>
    private void OnRuntimeSettingsFileChanged(object sender, FileSystemEventArgs e)
    {
      lock (_lock)
      {
        if (_server?.IsConnected != true) return;
        if (!LoadDebugOverrideValues()) return;
        if (DateTime.Now - lastOverrideUpdate_ <= TimeSpan.FromMilliseconds(100)) return;

        OnUpdate(null);
        lastOverrideUpdate_ = DateTime.Now;
      }
    }

    /// <summary>
    /// Parses the whole file as untyped JSON and hands it to the laser radar; any read, parse or
    /// apply failure is logged and reported as false instead of being thrown.
    /// </summary>
    private bool LoadDebugOverrideValues()
    {
      try
      {
        dynamic jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(_debugOverrideValuesFile));
        _laserRadar.UpdateEnvironmentValuesFromJsonInput(jsonObj);
        return true;
      }
      catch (Exception ex)
      {
        _log.Error($"Unable to read json file, encountered error: {ex.Message}");
      }
      return false;
    }

    /// <summary>
    /// Shuts the transaction handler down first, then detaches event handlers, stops the registry
    /// listener and disposes the file watcher.
    /// </summary>
    public void Dispose()
    {
      _txnHandler.Shutdown();

      _server.OnServerConnect -= _server_OnServerConnect;

      // Removing with a new delegate instance works because delegate equality compares target and
      // method.
      _laserRadar.OnUpdatePosition -= new EventHandler(_laserRadar_OnUpdatePosition);

      _laserRadar.OnCompleteLinearization -= new EventHandler<OnLinearizationArgs>(_laserRadar_OnCompleteLinearization);
      _laserRadar.OnUpdateLinearization -= new EventHandler<OnLinearizationArgs>(_laserRadar_OnUpdateLinearization);
      _laserRadar.OnUpdateHardwareState -= new EventHandler<OnHardwareStateArgs>(_laserRadar_OnUpdateHardwareState);
      _laserRadar.OnScanUpdate -= new EventHandler<OnScanUpdateArgs>(_laserRadar_OnScanUpdate);
      _laserRadar.OnScanComplete -= new EventHandler<OnScanCompleteArgs>(_laserRadar_OnScanComplete);
      _laserRadar.OnUserScanComplete -= new EventHandler<OnUserScanCompleteArgs>(_laserRadar_OnUserScanComplete);
      _laserRadar.OnSectionCutComplete -= new EventHandler<OnSectionCutCompleteArgs>(_laserRadar_OnSectionCutComplete);
      _laserRadar.OnMeasureComplete -= new EventHandler<OnMeasureCompleteArgs>(_laserRadar_OnMeasureComplete);
      _laserRadar.OnJsonTxn -= new EventHandler<OnJsonTxnArgs>(_laserRadar_OnJsonComplete);
      _laserRadar.OnMeasureScanPathComplete -= new EventHandler<OnMeasureScanPathCompleteArgs>(_laserRadar_OnMeasureScanPathComplete);
      _laserRadar.ConfigMgr.OnReadWrite -= ConfigMgr_OnReadWrite;
      _laserRadar.OnDopplerAccelerationUpdate -= _laserRadar_OnDopplerAccelerationUpdate;

      _txnHandler.OnSendResponse -= new EventHandler<SendResponseArgs>(_txnHandler_OnSendResponse);

      _hostSimRegistryListener.OnRegistryChanged -= new EventHandler(_hostSimRegistryListener_OnRegistryChanged);
      _hostSimRegistryListener.ListenStop();

      _fileSystemWatcher.Created -= OnRuntimeSettingsFileChanged;
      _fileSystemWatcher.Changed -= OnRuntimeSettingsFileChanged;
      _fileSystemWatcher.Dispose();
    }

    #endregion Lifetime

    #region Event Handlers

    /// <summary>
    /// Forces an immediate update on a registry change, but only while a host is connected (the
    /// timer exists) and when the remote control asks for the next linearity to be sent now.
    /// </summary>
    void _hostSimRegistryListener_OnRegistryChanged(object sender, EventArgs e)
    {
      lock (_lock)
      {
        if (_updater == null) return;
        if (!HostSimControl.Instance.SendNextLinearityNow) return;

        Trace.WriteLine($"HostSim: OnLinearity due to registry change. Linearity = {_laserRadar.Linearity}");
        OnUpdate(null);
      }
    }

    /// <summary>
    /// Sends a response produced by the transaction handler; the send status becomes the success
    /// flag of the Sent notification.
    /// </summary>
    void _txnHandler_OnSendResponse(object sender, SendResponseArgs e)
    {
      var status = _server.Send(e.ClrTxn.ToBytes());
      FireTransactionUpdate(e.ClrTxn.TransID, status, e.ClrTxn.ClrCode, "Sent");
    }

    /// <summary>
    /// This and the following completion handlers share one pattern: wrap the laser radar's
    /// finished transaction in a ClrTransaction, send its bytes, then report it as Sent with the
    /// send status.
    /// </summary>
    void _laserRadar_OnMeasureComplete(object sender, OnMeasureCompleteArgs e)
    {
      var txnResponse = new ClrTransaction(e.Txn);
      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    void _laserRadar_OnJsonComplete(object sender, OnJsonTxnArgs e)
    {
      var txnResponse = new ClrTransaction(e.Txn);
      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    void _laserRadar_OnFanStatus(object sender, OnFanStatusArgs e)
    {
      var txnResponse = new ClrTransaction(e.Txn);
      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    void _laserRadar_OnMeasureScanPathComplete(object sender, OnMeasureScanPathCompleteArgs e)
    {
      var txnResponse = new ClrTransaction(e.Txn);
      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    void _laserRadar_OnScanComplete(object sender, OnScanCompleteArgs e)
    {
      var txnResponse = new ClrTransaction(e.Txn);
      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    void _laserRadar_OnUserScanComplete(object sender, OnUserScanCompleteArgs e)
    {
      var txnResponse = new ClrTransaction(e.Txn);
      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    void _laserRadar_OnSectionCutComplete(object sender, OnSectionCutCompleteArgs e)
    {
      var txnResponse = new ClrTransaction(e.Txn);
      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    /// <summary>
    /// Scan progress goes out as a ScanDataAsync transaction that carries the measurements and the
    /// index of the scan line they belong to.
    /// </summary>
    void _laserRadar_OnScanUpdate(object sender,  OnScanUpdateArgs e)
    {
      var txnResponse = new ClrTransaction(new TxnClrScanData {ClrCode = ClrCode.ScanDataAsync, ScanData = e.Measurements, ScanLineIndex = e.ScanLineIndex});

      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    /// <summary>
    /// Turns a Doppler event into one of two transactions chosen by its code; any other code builds
    /// nothing and sends nothing.
    /// </summary>
    private void _laserRadar_OnDopplerAccelerationUpdate(object sender, OnDopplerAccelerationUpdateArgs e)
    {
      ClrTransaction txnResponse = null;
      if (e.ClrCode == ClrCode.DopplerStreamingAccelerationAsync)
      {
        var data = new TxnClrDopplerAccelerationStreamData
        {
          ClrCode = ClrCode.DopplerStreamingAccelerationAsync,
          Count = e.Count,
          StreamFlags = e.StreamFlags
        };

        // Copies each stream present in the event into the transaction under the same stream flag
        // key.
        foreach (var s in e.Streams)
        {
          data.Streams[s.Key] = s.Value;
        }

        txnResponse = new ClrTransaction(data);
      }

      if (e.ClrCode == ClrCode.DopplerScanAsync)
      {
        var data = new TxnClrStareScanData {ClrCode = ClrCode.DopplerScanAsync};

        // Builds one point per sample by taking index i from the Range, Az, El and Quality
        // streams, so each of these four streams must hold at least Count values; for Count 3, the
        // second point uses element 1 of each stream.
        var scanData = new AzElRangeQuality[e.Count];
        for (var i = 0; i < e.Count; i++)
        {
          scanData[i] = new AzElRangeQuality(
            e.Streams[DopplerAccelerationStreamFlags.Range][i],
            e.Streams[DopplerAccelerationStreamFlags.Az][i],
            e.Streams[DopplerAccelerationStreamFlags.El][i],
            e.Streams[DopplerAccelerationStreamFlags.Quality][i]);
        }

        data.ScanData = scanData;
        txnResponse = new ClrTransaction(data);
      }

      if (txnResponse != null)
      {
        var status = _server.Send(txnResponse.ToBytes());
        FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
      }
    }

    /// <summary>
    /// Reports the final linearization result with the event's own code and id; ValidLin carries
    /// the outcome, while Success is always set to true.
    /// </summary>
    void _laserRadar_OnCompleteLinearization(object sender, OnLinearizationArgs e)
    {
      var txnLinearization = new TxnClrLinearization
      {
        ClrCode = e.Code,
        Id = e.Id,
        CurDeviation = (float)e.CurrentLin,
        CurMaxDeviation = (float)e.CurrentMaxDev,
        CurInTol = e.InTolCount,
        CurIteration = e.Iteration,
        Status = e.Status,
        ValidLin = e.Success,
        Success = true
      };

      var txnResponse = new ClrTransaction(txnLinearization);

      var status = _server.Send(txnResponse.ToBytes());
      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
      // Moves the next periodic push to 2 s from now and keeps the regular period afterwards; it
      // does nothing while no host is connected.
      _updater?.Change(2000, _updateRate);
    }

    /// <summary>
    /// Progress updates always use the LinearityUpdate code and mark the linearity valid; OnUpdate
    /// also calls this with values read from the laser radar.
    /// </summary>
    void _laserRadar_OnUpdateLinearization(object sender, OnLinearizationArgs e)
    {
      var txnLinearization = new TxnClrLinearization
      {
        ClrCode = ClrCode.LinearityUpdate,
        CurDeviation = (float)e.CurrentLin,
        CurMaxDeviation = (float)e.CurrentMaxDev,
        CurInTol = e.InTolCount,
        CurIteration = e.Iteration,
        Status = e.Status,
        ValidLin = true
      };

      var txnResponse = new ClrTransaction(txnLinearization);

      var status = _server.Send(txnResponse.ToBytes());
      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    /// <summary>
    /// Sends the laser radar's current Range, Az and El as a PositionAsync transaction.
    /// </summary>
    void _laserRadar_OnUpdatePosition(object sender, EventArgs e)
    {
      TxnClrPosition txn = new TxnClrPosition(ClrCode.PositionAsync);
      txn.Set(_laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El);
      var txnResponse = new ClrTransaction(txn);
      var status = _server.Send(txnResponse.ToBytes());

      FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
    }

    /// <summary>
    /// Null arguments are ignored, and nothing is sent unless the server reports a connection, so
    /// the connect handler and the timer can call this without checking first.
    /// </summary>
    void _laserRadar_OnUpdateHardwareState(object sender, OnHardwareStateArgs args)
    {
      if (args == null)
        return;

      if (_server != null && _server.IsConnected)
      {
        var txnState = new TxnHardwareState {State = args.State};
        // Send to host

        var txnResponse = new ClrTransaction(txnState);
        var status = _server.Send(txnResponse.ToBytes());

        FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
      }
    }

    /// <summary>
    /// Sends the environment transaction with the async code that matches its kind: the generic
    /// interface gets EnvironmentAsyncGeneric and anything else gets EnvironmentAsync. Id is forced
    /// to 0 for these unsolicited sends.
    /// </summary>
    void _laserRadar_OnUpdateEnvironment(object sender, OnEnvironmentArgs args)
    {
      if (args == null)
        return;

      if (_server != null && _server.IsConnected)
      {
        Txn txnEnv;
        if (args.Txn is ITxnClrEnvironmentGeneric)
        {
          txnEnv = args.Txn as TxnClrEnvironmentGeneric;
          txnEnv.ClrCode = ClrCode.EnvironmentAsyncGeneric;
        }
        else
        {
          txnEnv = args.Txn as TxnClrEnvironment;
          txnEnv.ClrCode = ClrCode.EnvironmentAsync;
        }

        txnEnv.Id = 0;
        var txnResponse = new ClrTransaction(txnEnv);
          var status = _server.Send(txnResponse.ToBytes());

        FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
      }
    }

    /// <summary>
    /// Re-raises the event with this simulator as sender and a new argument object that carries
    /// only the state.
    /// </summary>
    void ConfigMgr_OnReadWrite(object sender, CfgMgrReadWriteEventArgs e)
    {
      if (OnCfgMgrReadWrite != null)
        OnCfgMgrReadWrite(this, new CfgMgrReadWriteEventArgs(e.State));
    }

    /// <summary>
    /// Runs when a host connects. It resets the frame parser and group state before posting the
    /// first receive, because the callback reads those fields. It then sends the connect
    /// transaction, the current hardware state and the generic environment, marks the host
    /// unavailable and starts the periodic timer with a 5 s first tick.
    /// </summary>
    void _server_OnServerConnect(object sender, ServerConnectArgs e)
    {
      lock (_lock)
      {
        _disconnectCallback = e.DisconnectCallback;
        _bufferPos = 0;
        _auxByteCount = 0;
        _state = State.ReadingTxn;
        _inGroup = false;
        GroupList.Clear();

        _laserRadar.InitAllFansOn();     // initial fans on like real Host

        // Starts the receive loop by asking for one full header; each callback then posts the next
        // receive on the same socket.
        e.SocketRcvWorker.BeginReceive(_txnBuffer, 0, 144, SocketFlags.None, new AsyncCallback(ReceiveDataCallback), e.SocketRcvWorker);

        var txnResponse = new ClrTransaction(new TxnConnect());
        _server.Send(txnResponse.ToBytes());

        // Send hardware state, environment & laserradar config info
        _laserRadar_OnUpdateHardwareState(this, new OnHardwareStateArgs(_laserRadar.HardwareStatus));
        _laserRadar_OnUpdateEnvironment(this, new OnEnvironmentArgs(_laserRadar.MostRecentGenericEnv));

        _host.SetAvailability(false);

        // Timer callbacks run on a thread pool thread, which is why OnUpdate takes the lock.
        _updater = new Timer(new TimerCallback(OnUpdate));
        _updater.Change(5000, _updateRate);
      }
    }

    /// <summary>
    /// Periodic push, also used for forced updates: it refreshes the linearization values, then
    /// sends linearity, hardware state and environment in that order. Firmware at or above Rz100
    /// version 8 gets the generic environment record, and older firmware gets the legacy one.
    /// </summary>
    private void OnUpdate(object state)
    {
      lock (_lock)
      {
        _laserRadar.UpdateLinearizationValues();

        OnLinearizationArgs linArgs = new OnLinearizationArgs(0, ClrCode.LinearityUpdate, _laserRadar.Linearity,
                                                              _laserRadar.CurrentMaxDevLinearity, 0, 0, String.Empty, true);
        Trace.WriteLine($"OnUpdateLinearity. Linearity = {_laserRadar.Linearity}");
        _laserRadar_OnUpdateLinearization(null, linArgs);

        OnHardwareStateArgs hwStateArgs = new OnHardwareStateArgs(HardwareStatus);
        _laserRadar_OnUpdateHardwareState(null, hwStateArgs);

        if (_laserRadar.FirmwareVersion >= new FirmwareVersion(ScannerType.Rz100, 8))
        {
          _laserRadar_OnUpdateEnvironment(null, new OnEnvironmentArgs(_laserRadar.MostRecentGenericEnv));
        }
        else
        {
          _laserRadar_OnUpdateEnvironment(null, new OnEnvironmentArgs(_laserRadar.MostRecentEnv));
        }
      }
    }

    private void TurnOnRangeBdFan()
    {
      if (_laserRadar.FanStatus[SystemFan.RangeBd] != true)
      {
        if (_server?.IsConnected ?? false)
        {
          _laserRadar.FanStatus[SystemFan.RangeBd] = true;
          var txnFanStatus = new TxnClrFanStatus(ClrCode.FanStatusAsync)
          {
            Id = 0,
            Mask = _laserRadar.FanStatus.Mask,
            Status = _laserRadar.FanStatus.Status
          };
          var txnResponse = new ClrTransaction(txnFanStatus);
          var status = _server.Send(txnResponse.ToBytes());

          FireTransactionUpdate(txnResponse.TransID, status, txnResponse.ClrCode, "Sent");
        }
      }
    }

    #endregion Event Handlers

    #region Receive Data Handlers

    /// <summary>
    /// Handles each completed receive as a small state machine. In ReadingTxn it gathers bytes
    /// until the 144-byte header is complete, reads the payload length at offset 136, and then
    /// either processes a header-only frame or switches to ReadingAux. In ReadingAux it gathers
    /// bytes until 144 plus the payload length are in the buffer. Any exception, including a
    /// zero-byte payload read, ends in the catch block's disconnect cleanup.
    /// </summary>
    void ReceiveDataCallback(IAsyncResult ar)
    {
      try
      {
        var sktRcv = (Socket)ar.AsyncState;
        if (_state == State.ReadingTxn)
        {
          int bytesRead = sktRcv.EndReceive(ar);
          // Partial reads are normal on a stream socket, and _bufferPos keeps the running total;
          // for example, reads of 100 and 44 bytes complete a header.
          _bufferPos += bytesRead;
          if (_bufferPos == 144)
          {
            _bp.Set(_txnBuffer);
            _auxByteCount = _bp.PeekInt(136);

            if (_auxByteCount == 0)
            {
              PreProcessTransaction();
              _bufferPos = 0;
              sktRcv.BeginReceive(_txnBuffer, 0, 144, SocketFlags.None,
                new AsyncCallback(ReceiveDataCallback), sktRcv);
            }
            else
            {
              // Negative lengths are rejected, and the upper bound keeps 144 plus the length from
              // overflowing int; the throw lands in the catch below and disconnects.
              if (_auxByteCount < 0 || _auxByteCount > int.MaxValue - 144)
              {
                throw new InvalidDataException($"Invalid auxiliary byte count: {_auxByteCount}");
              }

              _state = State.ReadingAux;
              BeginReceiveAux(sktRcv);
            }
          }
          else if (bytesRead == 0)
          {
            // A zero-byte read before the header is complete means the peer closed the connection:
            // notify the server, mark the host available again, then stop and drop the timer.
            _disconnectCallback();
            _host.SetAvailability(true);
            if (_updater != null)
            {
              _updater.Change(-1, -1);
              _updater.Dispose();
              _updater = null;
            }
          }
          else
          {
            // Resumes filling the header at the current position and asks only for the bytes still
            // missing.
            sktRcv.BeginReceive(_txnBuffer, _bufferPos, 144 - _bufferPos, SocketFlags.None,
              new AsyncCallback(ReceiveDataCallback), sktRcv);
          }
        }
        else if (_state == State.ReadingAux)
        {
          int bytesRead = sktRcv.EndReceive(ar);
          // A closed connection in the middle of a payload is turned into an exception so that the
          // catch block performs the disconnect cleanup.
          if (bytesRead == 0)
            throw new SocketException((int)SocketError.ConnectionReset);
          _bufferPos += bytesRead;
          // Processes the frame only once header and payload are both complete, then returns to
          // header mode at the start of the buffer.
          if (_bufferPos == 144 + _auxByteCount)
          {
            PreProcessTransaction();
            _bufferPos = 0;
            _auxByteCount = 0;
            _state = State.ReadingTxn;
            sktRcv.BeginReceive(_txnBuffer, 0, 144, SocketFlags.None,
              new AsyncCallback(ReceiveDataCallback), sktRcv);
          }
          else
          {
            BeginReceiveAux(sktRcv);
          }
        }
      }
      catch
      {
        // Cleanup after any failure: besides the usual disconnect steps, it also clears the
        // handler's pending task list.
        _disconnectCallback();

        _host.SetAvailability(true);
        _txnHandler.ClearTaskList();
        if (_updater != null)
        {
          _updater.Change(-1, -1);
          _updater.Dispose();
          _updater = null;
        }
      }
    }

    /// <summary>
    /// Posts the next payload read and grows the buffer only when it is full, doubling it up to the
    /// frame length. For a 500-byte payload (a 644-byte frame) the buffer goes from 144 to 288,
    /// then to 576, then to 644. Each read asks for the room left up to the smaller of frame length
    /// and buffer length.
    /// </summary>
    private void BeginReceiveAux(Socket sktRcv)
    {
      int frameLength = _auxByteCount + 144;
      if (_txnBuffer.Length <= _bufferPos)
      {
        var newLength = (int)Math.Min(frameLength, (long)_txnBuffer.Length * 2);
        Array.Resize(ref _txnBuffer, newLength);
      }

      sktRcv.BeginReceive(_txnBuffer, _bufferPos, Math.Min(frameLength, _txnBuffer.Length) - _bufferPos, SocketFlags.None,
        new AsyncCallback(ReceiveDataCallback), sktRcv);
    }

    /// <summary>
    /// Decodes the header just far enough to report the frame as Received, then routes a copy of
    /// the frame to the transaction handler. The first 32-bit value is decoded as an HRESULT into
    /// the code and a success flag, and the second is the transaction id. Stop commands jump the
    /// queue, and other frames are queued in arrival order, either alone or collected into a group.
    /// Exceptions are logged and not rethrown, so the receive loop keeps running.
    /// </summary>
    void PreProcessTransaction()
    {
      _bp.Set(_txnBuffer);        // Reset the start of buffer (always the response buffer)
      try
      {
        int hr = _bp.PeekInt(0);
        ClrCode clrCode = ClrTransaction.ClrCodeFromHresult(hr);
        var success = ClrTransaction.SuccessFromHresult(hr);
        int transId = _bp.PeekInt(4);
        FireTransactionUpdate(transId, success, clrCode, "Received");
        if (clrCode == ClrCode.StopCommand)
        {
          new ClrTransaction(new TxnStop(), _txnBuffer);            // Deserialize the buffer for transaction ID
          _txnHandler.SetStopFlag();

          // Inside an open group, the stop goes first and the collected group is handed over with
          // it; the group is closed either way.
          if (_inGroup)
          {
            GroupList.Insert(0, (byte[])_txnBuffer.Clone());        // Add the Stop to the group list as first one
            _txnHandler.AddTasksToList(GroupList);
            _inGroup = false;
            GroupList.Clear();
          }
          else
          {
            _txnHandler.InsertTaskToList((byte[])_txnBuffer.Clone());       // Immediately add this to front of task list, skipping remaining tasks
          }

          _txnHandler.WaitForTaskListEmpty();              // Do not return until thread is finished, effectively halting receipt of more tasks.
        }
        else
        {
          // group flag logic
          if (clrCode == ClrCode.GroupBegin)
          {
            // A second GroupBegin while a group is open discards the collected frames and leaves
            // group mode, so that GroupBegin is queued alone below. A GroupBegin outside a group
            // opens one and becomes its first member.
            if (_inGroup)
            {
              _inGroup = false;
              GroupList.Clear();
            }
            else
            {
              _inGroup = true;
            }
          }

          // Add transactions to GroupList when inGroup is true
          if (_inGroup)
          {
            // Clones are needed because the next receive overwrites _txnBuffer.
            GroupList.Add((byte[])_txnBuffer.Clone());
          }
          else
          {
            _txnHandler.AddTaskToList((byte[])_txnBuffer.Clone());
          }
 
          // Add GroupList to the Worker task list and clear inGroup when receiving GroupEnd
          if (clrCode == ClrCode.GroupEnd)
          {
            // A GroupEnd inside a group was just added as the last member, so the whole group is
            // handed over here; outside a group it was already queued alone, and only the reset
            // applies.
            if (_inGroup)
            {
              _txnHandler.AddTasksToList(GroupList);
            }

            _inGroup = false;
            GroupList.Clear();
          }
        }
      }
      catch (Exception ex)
      {
        _log.ErrorFormat("PreProcessTransaction Exception: {0}", ex.Message);
      }
    }
    #endregion Receive Data Handlers

    #region Public Functions

    /// <summary>
    /// Starts and stops the broadcaster that the constructor created for this host.
    /// </summary>
    public void StartBroadcaster()
    {
      _broadcaster.Start();
    }

    public void StopBroadcaster()
    {
      _broadcaster.Stop();
    }

    /// <summary>
    /// Host disconnect on request: performs the same server callback, availability change and timer
    /// teardown as the receive loop, and does nothing when no host is connected.
    /// </summary>
    public void DisconnectServer()
    {
      if (_server.IsConnected)
      {
        _disconnectCallback();
        _host.SetAvailability(true);
        if (_updater != null)
        {
          _updater.Change(-1, -1);
          _updater.Dispose();
          _updater = null;
        }
      }
    }

    #endregion Public Functions

    #region Properties

    public bool BroadcasterRunning
    {
      get { return _broadcaster.Running; }
    }

    /// <summary>
    /// Write-only; it changes the port on the host description, not on the server.
    /// </summary>
    public int Port
    {
      set { _host.Port = value; }
    }

    /// <summary>
    /// Raises OnTransaction stamped with the current local time; in this class, direction is either
    /// Sent or Received.
    /// </summary>
    void FireTransactionUpdate(int ID, bool success, ClrCode code, string direction)
    {
      if (OnTransaction != null)
        OnTransaction(this, new TransactionEventArgs(ID, success, code, direction, DateTime.Now));
    }

    public void LoadConfigMgr()
    {
      _laserRadar.LoadConfigMgr();
    }


    /// <summary>
    /// Setting options also rereads the update period from the enum's default value and, while
    /// connected, restarts the timer so that it ticks at once with the new period.
    /// </summary>
    public SimulatorOptions Options
    {
      get { return _laserRadar.Options; }
      set
      {
        _laserRadar.Options = value;
        _updateRate = GetEnumDefaultValue(value.UpdateRateMSEC);

        if (_updater != null)
          _updater.Change(0, _updateRate);
      }
    }

    #endregion Properties

    #region Misc Methods
    /// <summary>
    /// Reads the DefaultValueAttribute on the enum member named by value and casts its value to
    /// int; returns -1 when the member has no such attribute.
    /// </summary>
    public int GetEnumDefaultValue(System.Enum value)
    {
      DefaultValueAttribute[] attributes = (DefaultValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DefaultValueAttribute), false);
      return (attributes != null && attributes.Length > 0) ? (int)attributes[0].Value : -1;
    }

    /// <summary>
    /// Maps scanner types to host types: Rz100, Rz160, Rz160Hv and Rz200 report as Rz100, Rz600 and
    /// Rz600Hv report as Rz600, and every other type reports as Rz6600.
    /// </summary>
    AlbeNex.LR.Comm.HostType HostTypeForScanner(AlbeNex.LR.Core.ScannerType sc)
    {
      switch (sc)
      {
        case ScannerType.Rz100:
        case ScannerType.Rz160:
        case ScannerType.Rz160Hv:
        case ScannerType.Rz200:
          return HostType.Rz100;
        case ScannerType.Rz600:
        case ScannerType.Rz600Hv:
          return HostType.Rz600;
        default:
          return HostType.Rz6600;
      }
    }

    #endregion Misc Methods

    /// <summary>
    /// Passes through to the laser radar; OnUpdate reads it for each periodic hardware state push.
    /// </summary>
    public HardwareState HardwareStatus
    {
      get { return _laserRadar.HardwareStatus; }
      set { _laserRadar.HardwareStatus = value; }
    }
  }
}
