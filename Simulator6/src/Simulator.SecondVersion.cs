/*
 * Runs a simulated laser radar behind a network server. It exchanges fixed-size binary
 * transactions with the connected client. Incoming bytes arrive through a chain of async receive
 * callbacks: a 144-byte header, then any aux bytes it announces. Each complete transaction is
 * cloned and queued with TxnHandler, and transactions between a group start and a group end are
 * held back and queued together. Outgoing data comes from laser-radar events and TxnHandler
 * responses: each is wrapped in a ClrTransaction, sent through the server, and reported through
 * OnTransaction. A timer created on connect pushes periodic status, and each disconnect path stops
 * it and makes the host available again.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Math;
using AlbeNex.LR.Common;

namespace Simulator6
{
   public class Simulator : global::Simulator.ISimulator, IDisposable
   {
      private static ILog _log = LogManager.GetLogger();

      public event EventHandler<global::Simulator.TransactionEventArgs> OnTransaction;
      public event EventHandler<global::Simulator.CfgMgrReadWriteEventArgs> OnCfgMgrReadWrite;

      /// <summary>
      /// Wires the host, broadcaster, laser radar and transaction handler together. The laser radar
      /// is named after the startup hostname when one is set, otherwise after the machine name.
      /// TxnHandler is created last because it needs the laser radar instance.
      /// </summary>
      public Simulator(global::Simulator.Server server, ScannerType scannerType, int fwMajor, HardwareFeatures hardwareFeatures)
      {
         _server = server;
         _host = new Host(server.StartupListeningIPAddress, _server.Port, _server.StartupHostname);
         _host.Port = _server.Port;

         _server.OnServerConnect += new EventHandler<global::Simulator.ServerConnectArgs>(_server_OnServerConnect);

         _broadcaster = new Broadcaster(_host);
         _txnBuffer = new byte[TransactionSize];

         string hostname = System.Environment.MachineName;
         if (_server.StartupHostname != null && _server.StartupHostname.Length > 0)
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
         _laserRadar.OnMeasureScanPathComplete += new EventHandler<OnMeasureScanPathCompleteArgs>(_laserRadar_OnMeasureScanPathComplete);
         _laserRadar.ConfigMgr.OnReadWrite += new EventHandler<global::Simulator.CfgMgrReadWriteEventArgs>(ConfigMgr_OnReadWrite);

         _txnHandler = new TxnHandler(_laserRadar, this);
         _txnHandler.OnSendResponse += new EventHandler<SendResponseArgs>(_txnHandler_OnSendResponse);
      }

      /// <summary>
      /// Shuts the handler down first, then detaches every handler the constructor attached.
      /// Removing with a freshly built delegate works because delegates compare equal when their
      /// target and method match.
      /// </summary>
      public void Dispose()
      {
         _txnHandler.Shutdown();

         _server.OnServerConnect -= new EventHandler<global::Simulator.ServerConnectArgs>(_server_OnServerConnect);

         _laserRadar.OnUpdatePosition -= new EventHandler(_laserRadar_OnUpdatePosition);
         _laserRadar.OnCompleteLinearization -= new EventHandler<OnLinearizationArgs>(_laserRadar_OnCompleteLinearization);
         _laserRadar.OnUpdateLinearization -= new EventHandler<OnLinearizationArgs>(_laserRadar_OnUpdateLinearization);
         _laserRadar.OnUpdateHardwareState -= new EventHandler<OnHardwareStateArgs>(_laserRadar_OnUpdateHardwareState);
         _laserRadar.OnScanUpdate -= new EventHandler<OnScanUpdateArgs>(_laserRadar_OnScanUpdate);
         _laserRadar.OnScanComplete -= new EventHandler<OnScanCompleteArgs>(_laserRadar_OnScanComplete);
         _laserRadar.OnUserScanComplete -= new EventHandler<OnUserScanCompleteArgs>(_laserRadar_OnUserScanComplete);
         _laserRadar.OnSectionCutComplete -= new EventHandler<OnSectionCutCompleteArgs>(_laserRadar_OnSectionCutComplete);
         _laserRadar.OnMeasureComplete -= new EventHandler<OnMeasureCompleteArgs>(_laserRadar_OnMeasureComplete);
         _laserRadar.OnMeasureScanPathComplete -= new EventHandler<OnMeasureScanPathCompleteArgs>(_laserRadar_OnMeasureScanPathComplete);
         _laserRadar.ConfigMgr.OnReadWrite -= new EventHandler<global::Simulator.CfgMgrReadWriteEventArgs>(ConfigMgr_OnReadWrite);
         _txnHandler.OnSendResponse -= new EventHandler<SendResponseArgs>(_txnHandler_OnSendResponse);
      }

      #region Event Handlers

      /// <summary>
      /// Responses built by TxnHandler are already ClrTransactions, so they are sent as they are
      /// and the send result is reported.
      /// </summary>
      void _txnHandler_OnSendResponse(object sender, SendResponseArgs e)
      {
         bool send = _server.Send(e.ClrTxn.ToBytes());
         FireTransactionUpdate(e.ClrTxn.TransID, send, e.ClrTxn.ClrCode, "Sent");
      }

      /// <summary>
      /// This handler and the four completion handlers below it do the same thing: wrap the
      /// finished transaction from the event, send it, and report whether the send succeeded.
      /// </summary>
      void _laserRadar_OnMeasureComplete(object sender, OnMeasureCompleteArgs e)
      {
         ClrTransaction txnToSend = new ClrTransaction(e.Txn);
         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
      }

      void _laserRadar_OnMeasureScanPathComplete(object sender, OnMeasureScanPathCompleteArgs e)
      {
         ClrTransaction txnToSend = new ClrTransaction(e.Txn);
         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
      }

      void _laserRadar_OnScanComplete(object sender, OnScanCompleteArgs e)
      {
         ClrTransaction txnToSend = new ClrTransaction(e.Txn);
         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
      }

      void _laserRadar_OnUserScanComplete(object sender, OnUserScanCompleteArgs e)
      {
         ClrTransaction txnToSend = new ClrTransaction(e.Txn);
         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
      }

      void _laserRadar_OnSectionCutComplete(object sender, OnSectionCutCompleteArgs e)
      {
         ClrTransaction txnToSend = new ClrTransaction(e.Txn);
         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
      }

      /// <summary>
      /// Each scan-line update becomes its own ScanData transaction carrying that line's
      /// measurements and its index.
      /// </summary>
      void _laserRadar_OnScanUpdate(object sender, OnScanUpdateArgs e)
      {
         TxnClrScanData txnScanData = new TxnClrScanData();

         txnScanData.ClrCode = ClrCode.ScanData;
         txnScanData.ScanData = e.Measurements;
         txnScanData.ScanLineIndex = e.ScanLineIndex;

         ClrTransaction txnToSend = new ClrTransaction(txnScanData);

         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
      }

      /// <summary>
      /// Unlike the periodic update, this copies the event's code, Id and Success into the
      /// transaction.
      /// </summary>
      void _laserRadar_OnCompleteLinearization(object sender, OnLinearizationArgs e)
      {
         TxnClrLinearization txnLinValues = new TxnClrLinearization();
         txnLinValues.ClrCode = e.Code;
         txnLinValues.Id = e.Id;
         txnLinValues.CurDeviation = (float)e.CurrentLin;
         txnLinValues.CurMaxDeviation = (float)e.CurrentMaxDev;
         txnLinValues.CurInTol = e.InTolCount;
         txnLinValues.CurIteration = e.Iteration;
         txnLinValues.Status = e.Status;
         txnLinValues.ValidLin = true;
         txnLinValues.Success = e.Success;
         ClrTransaction txnToSend = new ClrTransaction(txnLinValues);

         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");

         // Reschedules the periodic status timer: the next tick comes 2 seconds after completion,
         // then every _updateRate ms.
         if (_updater != null)
         {
            _updater.Change(2000, _updateRate);
         }
      }

      void _laserRadar_OnUpdateLinearization(object sender, OnLinearizationArgs e)
      {
         TxnClrLinearization txnLinValues = new TxnClrLinearization();
         txnLinValues.ClrCode = ClrCode.UpdateLinearization;
         txnLinValues.CurDeviation = (float)e.CurrentLin;
         txnLinValues.CurMaxDeviation = (float)e.CurrentMaxDev;
         txnLinValues.CurInTol = e.InTolCount;
         txnLinValues.CurIteration = e.Iteration;
         txnLinValues.Status = e.Status;
         txnLinValues.ValidLin = true;
         
         ClrTransaction txnToSend = new ClrTransaction(txnLinValues);

         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
      }

      /// <summary>
      /// The position is read from the laser radar's current state, not from the event arguments.
      /// </summary>
      void _laserRadar_OnUpdatePosition(object sender, EventArgs e)
      {
         TxnClrPosition positionTxn = new TxnClrPosition(ClrCode.StreamPosition);
         positionTxn.Set(_laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El);

         ClrTransaction txnToSend = new ClrTransaction(positionTxn);

         bool success = _server.Send(txnToSend.ToBytes());
         FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
      }

      void _laserRadar_OnUpdateHardwareState(object sender, OnHardwareStateArgs args)
      {
         if (args == null)
         {
            return;
         }
         
         // Hardware-state and environment pushes are skipped while no client is connected, because
         // they are also driven by the timer and by connect.
         if (_server != null && _server.IsConnected)
         {
            TxnHardwareState txInfo = new TxnHardwareState();
            txInfo.State = args.State;

            ClrTransaction txnToSend = new ClrTransaction(txInfo);

            bool success = _server.Send(txnToSend.ToBytes());
            FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
         }
      }

      /// <summary>
      /// Not subscribed to any event; it is called directly on connect and by the timer.
      /// </summary>
      void _laserRadar_OnUpdateEnvironment(object sender, OnEnvironmentArgs args)
      {
         if (args == null)
         {
            return;
         }

         if (_server != null && _server.IsConnected)
         {
            Txn txInfo;
            if (args.Txn is ITxnClrEnvironmentGeneric)
            {
               // The cast refers to the same object as args.Txn, so its ClrCode and Id are changed
               // on the laser radar's stored environment transaction itself.
               txInfo = args.Txn as TxnClrEnvironmentGeneric;
               txInfo.ClrCode = ClrCode.UpdateEnvironmentGeneric;
            }
            else
            {
               txInfo = args.Txn as TxnClrEnvironment;
               txInfo.ClrCode = ClrCode.UpdateEnvironment;
            }
            txInfo.Id = 0;

            ClrTransaction txnToSend = new ClrTransaction(txInfo);

            bool success = _server.Send(txnToSend.ToBytes());
            FireTransactionUpdate(txnToSend.TransID, success, txnToSend.ClrCode, "Sent");
         }
      }

      /// <summary>
      /// Re-raises the config manager's event with this simulator as the sender and a fresh args
      /// object carrying the same state.
      /// </summary>
      void ConfigMgr_OnReadWrite(object sender, global::Simulator.CfgMgrReadWriteEventArgs e)
      {
         if (this.OnCfgMgrReadWrite != null)
         {
            this.OnCfgMgrReadWrite(this, new global::Simulator.CfgMgrReadWriteEventArgs(e.State));
         }
      }

      /// <summary>
      /// Resets all receive and group state so nothing left from a previous connection leaks into
      /// this one. The first receive is posted before the connect transaction is sent. The connect
      /// transaction is not reported through OnTransaction.
      /// </summary>
      void _server_OnServerConnect(object sender, global::Simulator.ServerConnectArgs e)
      {
         _disconnectCallback = e.DisconnectCallback;
         _bufferPos = 0;
         _auxByteCount = 0;
         _state = State.ReadingTxn;
         _inGroup = false;
         GroupList.Clear();
         e.SocketRcvWorker.BeginReceive(_txnBuffer, 0, TransactionSize, SocketFlags.None, new AsyncCallback(ReceiveDataCallback), e.SocketRcvWorker);

         // Send a CON txn
         TxnConnect txnConnect = new TxnConnect();
         ClrTransaction txnToSend = new ClrTransaction(txnConnect);
         _server.Send(txnToSend.ToBytes());

         // Gives the new client the current hardware state and generic environment right away,
         // rather than waiting for the first timer tick.
         this._laserRadar_OnUpdateHardwareState(this, new OnHardwareStateArgs(_laserRadar.HardwareStatus));
         this._laserRadar_OnUpdateEnvironment(this, new OnEnvironmentArgs(_laserRadar.MostRecentGenericEnv));

         _host.SetAvailability(false);

         // The first status tick comes after 5 seconds, then one every _updateRate ms; the
         // callback runs on a thread-pool thread.
         _updater = new System.Threading.Timer(new System.Threading.TimerCallback(OnUpdate));
         _updater.Change(5000, _updateRate);
      }


      /// <summary>
      /// Timer callback that recomputes linearization and pushes linearization, hardware state and
      /// environment. It passes a null sender, so the handlers only use their args.
      /// </summary>
      private void OnUpdate(object state)
      {
         // Update linearity
         _laserRadar.UpdateLinearizationValues();

         // Send current linearization values
         OnLinearizationArgs args = new OnLinearizationArgs(0, ClrCode.UpdateLinearization, _laserRadar.CurrentLinearity, _laserRadar.CurrentMaxDevLinearity, 0, 0, string.Empty, true);
         _laserRadar_OnUpdateLinearization(null, args);

         // Send current hardware state
         OnHardwareStateArgs hwStatusargs = new OnHardwareStateArgs(this.HardwareStatus);
         _laserRadar_OnUpdateHardwareState(null, hwStatusargs);

         // Firmware with major version 8 or higher gets the generic environment transaction; older
         // versions get the plain one.
         if (_laserRadar.FirmwareVersion.Major >= 8)
         {
            _laserRadar_OnUpdateEnvironment(null, new OnEnvironmentArgs(_laserRadar.MostRecentGenericEnv));
         }
         else
         {
            _laserRadar_OnUpdateEnvironment(null, new OnEnvironmentArgs(_laserRadar.MostRecentEnv));
         }
      }

      #endregion

      private Broadcaster _broadcaster;
      private Host _host;

      private global::Simulator.Server _server;
      private global::Simulator.DisconnectDelegate _disconnectCallback;

      internal LaserRadar LaserRadar
      {
         get { return this._laserRadar; }
      }
      private LaserRadar _laserRadar;

      internal TxnHandler TxnHandler
      {
         get { return this._txnHandler; }
      }
      private TxnHandler _txnHandler;

      /// <summary>
      /// Period of the status timer in ms; the Options setter replaces it.
      /// </summary>
      private int _updateRate = 30000;
      private System.Threading.Timer _updater;

      /// <summary>
      /// Fixed header length of every incoming transaction; the aux byte count is read from offset
      /// 136 inside it.
      /// </summary>
      private const int TransactionSize = 144;

      /// <summary>
      /// Starts at 144 bytes and is only replaced by a larger copy in NextAuxReceiveSize. It is
      /// never shrunk, so later headers still arrive at offset 0 of a possibly larger buffer.
      /// </summary>
      private byte[] _txnBuffer;
      /// <summary>
      /// Number of bytes of the current transaction received so far, counting header and aux
      /// together.
      /// </summary>
      private int _bufferPos = 0;
      private int _auxByteCount = 0;
      private Simulator.State _state = Simulator.State.ReadingTxn;

      private bool _inGroup; // indicates if we're in a group and waiting for additional transactions
      /// <summary>
      /// Cloned raw transactions collected while _inGroup is set, submitted to TxnHandler as one
      /// batch.
      /// </summary>
      private List<byte[]> GroupList = new List<byte[]>();

      /// <summary>
      /// Reused peeker; Set must be called again before each read because _txnBuffer may have been
      /// replaced by a larger array.
      /// </summary>
      private BytePeeker _bp = new BytePeeker(null);

      private enum State
      {
         ReadingTxn,
         ReadingAux
      };

      public void StartBroadcaster()
      {
         _broadcaster.Start();
      }

      public void StopBroadcaster()
      {
         _broadcaster.Stop();
      }

      /// <summary>
      /// Tears down through the callback captured at connect. Change(-1, -1) disables the timer
      /// before it is disposed, so no further ticks are scheduled.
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

      public bool BroadcasterRunning
      {
         get { return _broadcaster.Running; }
      }

      /// <summary>
      /// Only changes the port the host announces; the server's listening port is untouched.
      /// </summary>
      public int Port
      {
         set { _host.Port = value; }
      }

      /// <summary>
      /// Stamps each event with the local time; does nothing when no one is subscribed.
      /// </summary>
      private void FireTransactionUpdate(int ID, bool success, ClrCode code, string direction)
      {
         if (this.OnTransaction != null)
         {
            this.OnTransaction(this, new global::Simulator.TransactionEventArgs(ID, success, code, direction, DateTime.Now));
         }
      }

      public void LoadConfigMgr()
      {
         _laserRadar.LoadConfigMgr();
      }

      public global::Simulator.SimulatorOptions Options
      {
         get { return _laserRadar.Options; }
         set
         {
            _laserRadar.Options = value;
            // The rate comes from the DefaultValue attribute on the chosen enum member. A member
            // without one yields -1, so Change(0, -1) fires a single immediate tick with no
            // repeat.
            _updateRate = GetEnumDefaultValue(value.UpdateRateMSEC);

            if (_updater != null)
            {
               // A zero due time sends a status update at once with the new rate.
               _updater.Change(0, _updateRate);
            }
         }
      }

      /// <summary>
      /// Looks up the enum member's field by name and returns its DefaultValue as an int. For
      /// example, a member marked DefaultValue(1000) gives 1000, and a member without the attribute
      /// gives -1. The cast requires the attribute value to be a boxed int.
      /// </summary>
      public int GetEnumDefaultValue(System.Enum value)
      {
         var field = value.GetType().GetField(value.ToString());

         var attribute = (System.ComponentModel.DefaultValueAttribute[])field.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), false);

         if (attribute != null && attribute.Length > 0)
         {
            return (int)attribute[0].Value;
         }
         return -1;
      }

      public HardwareState HardwareStatus
      {
         get { return _laserRadar.HardwareStatus; }
         set { _laserRadar.HardwareStatus = value; }
      }

      #region Pure Sim - Transactions from app

      /// <summary>
      /// Drives the receive state machine. Every completed step posts the next BeginReceive, so
      /// reception is a chain of callbacks. The chain ends when a disconnect is detected or when
      /// any exception reaches the catch.
      /// </summary>
      private void ReceiveDataCallback(IAsyncResult ar)
      {
         try
         {
            Socket handler = (Socket)ar.AsyncState;
            switch (_state)
            {
               case State.ReadingTxn:
                  int bytesRead = handler.EndReceive(ar);
                  _bufferPos += bytesRead;

                  // A header is complete only once all 144 bytes are in; TCP may deliver it in
                  // several pieces.
                  if (_bufferPos == TransactionSize)
                  {
                     _bp.Set(_txnBuffer);
                     _auxByteCount = _bp.PeekInt(136);

                     if (_auxByteCount == 0)
                     {
                        this.PreProcessTransaction();
                        _bufferPos = 0;

                        // go ahead and start waiting for the next one
                        handler.BeginReceive(_txnBuffer, 0, TransactionSize, SocketFlags.None, new AsyncCallback(ReceiveDataCallback), handler);
                     }
                     else
                     {
                        // Rejects negative counts and counts whose header-plus-aux total would
                        // overflow int. The throw is caught below, which disconnects the client.
                        if (_auxByteCount < 0 || _auxByteCount > int.MaxValue - TransactionSize)
                        {
                           throw new InvalidOperationException("Invalid aux byte count: " + _auxByteCount);
                        }

                        // Example: an aux count of 200 means 344 bytes in total. The buffer grows
                        // to 288 and 144 bytes are requested, then it grows to 344 and 56 more are
                        // requested.
                        _state = State.ReadingAux;
                        handler.BeginReceive(_txnBuffer, _bufferPos, NextAuxReceiveSize(), SocketFlags.None, new AsyncCallback(ReceiveDataCallback), handler);
                     }
                  }
                  else if (bytesRead == 0)
                  {
                     // assume a disconnect
                     _disconnectCallback();
                     // A zero-byte read means the peer closed. No new receive is posted, the host
                     // becomes available again, and the status timer is stopped.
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
                     // unkown what was sent - only have part of a transaction
                     handler.BeginReceive(_txnBuffer, _bufferPos, TransactionSize - _bufferPos, SocketFlags.None, new AsyncCallback(ReceiveDataCallback), handler);
                  }
                  break;

               case State.ReadingAux:
                  int auxBytesRead = handler.EndReceive(ar);
                  // Zero bytes in the middle of aux data is turned into a socket exception so the
                  // catch below performs the full teardown.
                  if (auxBytesRead == 0)
                  {
                     throw new SocketException((int)SocketError.ConnectionReset);
                  }
                  _bufferPos += auxBytesRead;
                  // Processing waits until header and aux are both complete; PreProcessTransaction
                  // then sees the whole transaction in the buffer.
                  if (_bufferPos == TransactionSize + _auxByteCount)
                  {
                     this.PreProcessTransaction();
                     _bufferPos = 0;
                     _auxByteCount = 0;

                     _state = State.ReadingTxn;
                     handler.BeginReceive(_txnBuffer, 0, TransactionSize, SocketFlags.None, new AsyncCallback(ReceiveDataCallback), handler);
                  }
                  else
                  {
                     handler.BeginReceive(_txnBuffer, _bufferPos, NextAuxReceiveSize(), SocketFlags.None, new AsyncCallback(ReceiveDataCallback), handler);
                  }
                  break;
            }
         }
         catch
         {
            // Any failure, whether a closed socket, an invalid aux count or anything else, ends
            // the connection. Unlike the zero-byte header path, this also clears TxnHandler's
            // queued tasks.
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
      /// Returns how many bytes to request next, never past the end of the current transaction. The
      /// buffer grows only when it is full, by doubling capped at the needed total. The long
      /// arithmetic keeps the doubling from overflowing.
      /// </summary>
      private int NextAuxReceiveSize()
      {
         int total = _auxByteCount + TransactionSize;
         if (_bufferPos >= _txnBuffer.Length && _txnBuffer.Length < total)
         {
            // grow the buffer for aux data as it arrives
            // copy the current into the new buffer
            int newLength = (int)System.Math.Min((long)total, (long)_txnBuffer.Length * 2);
            byte[] newBuffer = new byte[newLength];
            Array.Copy(_txnBuffer, newBuffer, _bufferPos);
            _txnBuffer = newBuffer;
         }
         return System.Math.Min(total, _txnBuffer.Length) - _bufferPos;
      }

      /// <summary>
      /// Reads the status code at offset 0 and the transaction id at offset 4, reports the receipt,
      /// then routes a clone of the raw bytes to TxnHandler. Clones are needed because _txnBuffer
      /// is overwritten by the next receive. Exceptions are only logged, so the receive chain
      /// continues.
      /// </summary>
      private void PreProcessTransaction()
      {
         _bp.Set(_txnBuffer);

         try
         {
            int code = _bp.PeekInt(0);
            ClrCode clrCode = ClrTransaction.ClrCodeFromHresult(code);
            bool success = ClrTransaction.SuccessFromHresult(code);
            int id = _bp.PeekInt(4);

            FireTransactionUpdate(id, success, clrCode, "Received");

            #region STOP TXN

            if (clrCode == ClrCode.Stop)
            {
               ITxn txnStop = new TxnStop();
               new ClrTransaction(txnStop, _txnBuffer);

               // The stop flag is set before the stop task is queued.
               _txnHandler.SetStopFlag();

               // If we're in a group, then we need to stop by clearing out the group list and
               // only putting the stop task in the priority list
               if (_inGroup)
               {
                  // put the group list in the priority list so it can remove the other tasks 
                  // currently in the measurement list
                  GroupList.Insert(0, (byte[])_txnBuffer.Clone());
                  // The Stop transaction goes first in the batch, followed by the group collected
                  // so far; the group is then discarded.
                  _txnHandler.AddTasksToList(GroupList);

                  // Group is done
                  _inGroup = false;
                  GroupList.Clear();
               }
               else
               {
                  _txnHandler.InsertTaskToList((byte[])_txnBuffer.Clone());
               }

               // This routine waits for the list to be clear before returning
               _txnHandler.WaitForTaskListEmpty(); 
            }
            #endregion
            #region Group txn handling (start, cancel, stop, end)

            else
            {
               // Add or cancel group txn
               if (clrCode == ClrCode.StartMaintainTaskGroup) // start txn
               {
                  // A second group start while already in a group cancels it: the collected group
                  // is dropped, and the start itself then falls through and is queued on its own.
                  if (_inGroup) // cancel
                  {
                     _inGroup = false; 
                     GroupList.Clear();
                  }
                  else // start
                  {
                     _inGroup = true; 
                  }
               }

               // While grouping, the group start and everything after it, including the end, go
               // into GroupList. Example: Start, A, B, End is submitted once as [Start, A, B,
               // End].
               if (_inGroup)
               {
                  GroupList.Add((byte[])_txnBuffer.Clone());
               }
               else
               {
                  _txnHandler.AddTaskToList((byte[])_txnBuffer.Clone());
               }

               // End of group
               if (clrCode == ClrCode.EndMaintainTaskGroup)
               {
                  // An end received outside a group has already been queued on its own above; only
                  // an open group is submitted here.
                  if (_inGroup)
                  {
                     _txnHandler.AddTasksToList(GroupList);
                  }

                  // Done
                  _inGroup = false;
                  GroupList.Clear();
               }
            }
            #endregion
         }
         catch (Exception ex)
         {
            _log.ErrorFormat("PreProcessTransaction Exception: " + ex.Message);
         }
      }
      #endregion
   }
}
