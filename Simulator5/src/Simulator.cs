/*
 * Acts as the device side of one client session: on each connect it reads fixed-size transactions,
 * plus any auxiliary bytes they announce, from the socket through an asynchronous two-state loop,
 * and hands them on. Stop requests are handled at once, and all other transactions go to
 * TxnHandler either singly or buffered between BeginGroup and EndGroup. LaserRadar events and
 * TxnHandler responses are wrapped in ClrTransaction, sent through the server and reported through
 * OnTransaction. A timer created on connect pushes periodic linearization updates, and each
 * disconnect path stops and disposes it.
 */
using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using ClrCode = AlbeNex.LR.Core.ClrCode;
using SimComm = Simulator;


namespace Simulator5
{	
	// -----------------------------------------------------------------------
	// --- class Simulator
	// -----------------------------------------------------------------------
	internal class Simulator : SimComm.ISimulator, IDisposable
	{   
		// --- ctor
		public Simulator(SimComm.Server server)
		{	
			_server = server;
			// The host is marked unavailable when a client connects and available again when the
			// session ends.
			_host = new Host(server.StartupListeningIPAddress, _server.Port, _server.StartupHostname);
			_server.OnServerConnect += _server_OnServerConnect;

			_broadcaster = new Broadcaster(_host);

			// Sized for one transaction without auxiliary data; ReceiveDataCallback replaces it
			// with a larger array when a transaction announces more bytes, and it is never shrunk.
			_txnBuffer = new byte[AlbeNex.LR.Comm5.ClrTransaction.c_nBinarySize];

			_laserRadar = new LaserRadar();
			// Every handler attached here is detached again in Dispose, so both lists must be kept
			// in step.
			_laserRadar.OnUpdatePosition += _laserRadar_OnUpdatePosition;
			_laserRadar.OnCompleteLinearization += _laserRadar_OnCompleteLinearization;
			_laserRadar.OnUpdateLinearization += _laserRadar_OnUpdateLinearization;
			_laserRadar.OnScanUpdate += _laserRadar_OnScanUpdate;
			_laserRadar.OnScanComplete += _laserRadar_OnScanComplete;
			_laserRadar.OnUserScanComplete += _laserRadar_OnUserScanComplete;
			_laserRadar.OnSectionCutComplete += _laserRadar_OnSectionCutComplete;
			_laserRadar.OnMeasureComplete += _laserRadar_OnMeasureComplete;
			_laserRadar.ConfigMgr.OnReadWrite += ConfigMgr_OnReadWrite;

			_txnHandler = new TxnHandler(_laserRadar);
			_txnHandler.OnSendResponse += _txnHandler_OnSendResponse;
		}
		// --- Dispose
		public void Dispose()
		{
			// Detaches the handlers attached in the constructor so the server, laser radar and
			// transaction handler stop calling into this instance.
			_server.OnServerConnect -= _server_OnServerConnect;

			_laserRadar.OnUpdatePosition -=  _laserRadar_OnUpdatePosition;
			_laserRadar.OnCompleteLinearization -= _laserRadar_OnCompleteLinearization;
			_laserRadar.OnUpdateLinearization -= _laserRadar_OnUpdateLinearization;
			_laserRadar.OnScanUpdate -= _laserRadar_OnScanUpdate;
			_laserRadar.OnScanComplete -= _laserRadar_OnScanComplete;
			_laserRadar.OnUserScanComplete -= _laserRadar_OnUserScanComplete;
			_laserRadar.OnSectionCutComplete -= _laserRadar_OnSectionCutComplete;
			_laserRadar.OnMeasureComplete -= _laserRadar_OnMeasureComplete;
			_laserRadar.ConfigMgr.OnReadWrite -= ConfigMgr_OnReadWrite;
			
			_txnHandler.OnSendResponse -= _txnHandler_OnSendResponse;
		}
		
		// --- _txnHandler_OnSendResponse
		private void _txnHandler_OnSendResponse(object sender, SendResponseArgs e)
		{
			// The response was built by TxnHandler; whether the send succeeded is what gets
			// reported as the success flag.
			bool sent = _server.Send(e.ClrTxn.ToBytes());
			this.FireTransactionUpdate(e.ClrTxn.TransID, sent, e.ClrTxn.ClrCode, "Sent");
		}

		// --- _laserRadar_OnMeasureComplete
		private void _laserRadar_OnMeasureComplete(object sender, OnMeasureCompleteArgs e)
		{
			// The completion events already carry a finished transaction, so it only needs
			// wrapping and sending.
			ClrTransaction txn = new ClrTransaction(e.Txn);
			bool sent = _server.Send(txn.ToBytes());
			this.FireTransactionUpdate(txn.TransID, sent, txn.ClrCode, "Sent");
		}

		// --- _laserRadar_OnScanComplete
		private void _laserRadar_OnScanComplete(object sender, OnScanCompleteArgs e)
		{
			ClrTransaction txn = new ClrTransaction(e.Txn);
			bool sent = _server.Send(txn.ToBytes());
			this.FireTransactionUpdate(txn.TransID, sent, txn.ClrCode, "Sent");
		}
		// --- _laserRadar_OnUserScanComplete
		private void _laserRadar_OnUserScanComplete(object sender, OnUserScanCompleteArgs e)
		{
			ClrTransaction txn = new ClrTransaction(e.Txn);
			bool sent = _server.Send(txn.ToBytes());
			this.FireTransactionUpdate(txn.TransID, sent, txn.ClrCode, "Sent");
		}
		// --- _laserRadar_OnSectionCutComplete
		private void _laserRadar_OnSectionCutComplete(object sender, OnSectionCutCompleteArgs e)
		{
			ClrTransaction txn = new ClrTransaction(e.Txn);
			bool sent = _server.Send(txn.ToBytes());
			this.FireTransactionUpdate(txn.TransID, sent, txn.ClrCode, "Sent");
		}

		// --- _laserRadar_OnScanUpdate
		private void _laserRadar_OnScanUpdate(object sender, OnScanUpdateArgs e)
		{
			// Scan updates arrive as raw measurements, so the transaction is built here with the
			// ScanUpdate code.
			TxnClrScanData txn = new TxnClrScanData();
			txn.ClrCode = ClrCode.ScanUpdate;
			txn.ScanData = e.Measurements;
			ClrTransaction clrTxn = new ClrTransaction(txn);

			bool sent = _server.Send(clrTxn.ToBytes());
			this.FireTransactionUpdate(clrTxn.TransID, sent, clrTxn.ClrCode, "Sent");
		}
		
		// --- _laserRadar_OnCompleteLinearization 
		private void _laserRadar_OnCompleteLinearization(object sender, OnLinearizationArgs e)
		{
			// The completion message takes its code and Id from the event, whereas the periodic
			// update below uses a fixed code and leaves Id unset.
			TxnClrLinearization txn = new TxnClrLinearization();
			txn.ClrCode = e.Code;
			txn.Id = e.Id;
			txn.CurDeviation = (float)e.CurrentLin;
			txn.CurInTol = e.InTolCount;
			txn.CurIteration = e.Iteration;
			txn.Status = e.Status;
			ClrTransaction clrTxn = new ClrTransaction(txn);
			
			bool sent = _server.Send(clrTxn.ToBytes());
			this.FireTransactionUpdate(clrTxn.TransID, sent, clrTxn.ClrCode, "Sent");
		}

		// --- _laserRadar_OnUpdateLinearization
		private void _laserRadar_OnUpdateLinearization(object sender, OnLinearizationArgs e)
		{
			TxnClrLinearization txn = new TxnClrLinearization();
			txn.ClrCode = ClrCode.UpdateLinearizationValues;
			txn.CurDeviation = (float)e.CurrentLin;
			txn.CurInTol = e.InTolCount;
			txn.CurIteration = e.Iteration;
			txn.Status = e.Status;
			ClrTransaction clrTxn = new ClrTransaction(txn);
			
			bool sent = _server.Send(clrTxn.ToBytes());
			this.FireTransactionUpdate(clrTxn.TransID, sent, clrTxn.ClrCode, "Sent");
			// Copied to a local because a disconnect on the receive thread can set _updater to
			// null between the check and the call.
			System.Threading.Timer updater = _updater;
			// Timer-driven calls from OnUpdate pass a null sender, so only real LaserRadar events
			// reschedule the timer: an event at time t moves the next tick to t+2000 ms, followed
			// by one every _updateRate ms.
			if (updater != null && sender != null)
			{
				try
				{
					// The timer may already be disposed by a disconnect after it was copied, so
					// that exception is ignored.
					updater.Change(2000, _updateRate);
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}
		
		// --- Position
		private void _laserRadar_OnUpdatePosition(object sender, EventArgs e)
		{
			TxnClrPosition positionTxn = new TxnClrPosition(ClrCode.PositionUpdate);
			// Reads the laser radar's current position at the time the event is handled.
			positionTxn.Set(_laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El);
			ClrTransaction updatePositionTxn = new ClrTransaction(positionTxn);

			bool sent = _server.Send(updatePositionTxn.ToBytes());
			this.FireTransactionUpdate(updatePositionTxn.TransID, sent, updatePositionTxn.ClrCode, "Sent");
		}

		// --- ConfigMgr_OnReadWrite
		private void ConfigMgr_OnReadWrite(object sender, SimComm.CfgMgrReadWriteEventArgs e)
		{
			if (OnCfgMgrReadWrite != null)
				OnCfgMgrReadWrite(this, new SimComm.CfgMgrReadWriteEventArgs(e.State));
		}

		// --- _server_OnServerConnect
		private void _server_OnServerConnect(object sender, SimComm.ServerConnectArgs e)
		{
			// Resets all receive and group state, so bytes or a half-built group left over from an
			// earlier session are discarded.
			_disconnectCallback = e.DisconnectCallback;
			_bufferPos = 0;
			_auxByteCount = 0;
			_state = State.ReadingTxn;
			_inGroup = false;
			GroupList.Clear();
			// Starts the receive loop by asking for exactly one transaction header.
			e.SocketRcvWorker.BeginReceive(_txnBuffer, 0, ClrTransaction.c_nBinarySize, System.Net.Sockets.SocketFlags.None, new AsyncCallback(ReceiveDataCallback), e.SocketRcvWorker);

			// Send connection response
			TxnConnect connectTxn = new TxnConnect();
			// The connect reply carries the default HostType of Available; its send is not
			// reported through OnTransaction.
			ClrTransaction clrTxn = new ClrTransaction(connectTxn);
			bool sent = _server.Send(clrTxn.ToBytes());

			_host.SetAvailability(false);
			//start updater
			_updater = new System.Threading.Timer(OnUpdate);
			// The first periodic update comes 5000 ms after connecting, then one every _updateRate
			// ms.
			_updater.Change(5000, _updateRate);
		}

		// --- OnUpdate
		private void OnUpdate(object state)
		{
			// Runs on a timer thread; it refreshes the values and then reuses the update handler
			// with a null sender so that handler does not reschedule the timer.
			_laserRadar.UpdateLinearizationValues();
			OnLinearizationArgs oA = new OnLinearizationArgs(0, 
				ClrCode.UpdateLinearizationValues,
				_laserRadar.CurrentLinearity,
				_laserRadar.CurrentMaxDevLinearity,
				0, 
				0, 
				string.Empty);
			_laserRadar_OnUpdateLinearization(null, oA);
		}
		
		// --- ReceiveDataCallback
		private void ReceiveDataCallback(IAsyncResult ar)
		{
			try
			{
				// The socket is passed as the async state so every rearmed receive continues on
				// the same connection.
				System.Net.Sockets.Socket SocketRcvWorker = (System.Net.Sockets.Socket)ar.AsyncState;

				// State machine: start by reading the transaction
				if (_state == State.ReadingTxn)
				{
					// EndReceive may return fewer bytes than requested, so _bufferPos accumulates
					// reads until the header is complete.
					int bytesRead = SocketRcvWorker.EndReceive(ar);
					_bufferPos += bytesRead;

					// When 144 bytes are read the state can change to reading aux data or the transaction is processed and waits for the next
					if (_bufferPos == ClrTransaction.c_nBinarySize)
					{
						// Offset 136 of the header holds the auxiliary byte count; for example, a
						// count of 56 means c_nBinarySize+56 bytes in all, and 56 more are
						// requested at offset c_nBinarySize.
						_bp.Set(_txnBuffer);
						// bad txn or a txn with aux data
						_auxByteCount = _bp.PeekInt(136);
						if (_auxByteCount == 0)
						{
							// _bufferPos is reset only after processing, and the next header read
							// starts at offset 0 of the same buffer.
							PreProcessTransaction();
							_bufferPos = 0;
							SocketRcvWorker.BeginReceive(_txnBuffer, 0, ClrTransaction.c_nBinarySize, System.Net.Sockets.SocketFlags.None, new AsyncCallback(ReceiveDataCallback), SocketRcvWorker);
						}
						else
						{
							if (_txnBuffer.Length < _auxByteCount + ClrTransaction.c_nBinarySize)
							{
								byte[] tempBuffer = new byte[_auxByteCount + ClrTransaction.c_nBinarySize];
								// Only the header bytes already received are kept when the buffer
								// grows.
								Array.Copy(_txnBuffer, tempBuffer, ClrTransaction.c_nBinarySize);
								
								_txnBuffer = tempBuffer;
							}
				
							_state = State.ReadingAux;
							SocketRcvWorker.BeginReceive(_txnBuffer, _bufferPos, _auxByteCount + ClrTransaction.c_nBinarySize - _bufferPos, System.Net.Sockets.SocketFlags.None, new AsyncCallback(ReceiveDataCallback), SocketRcvWorker);
						}
					}

					// No bytes indicates disconnection
					else if (bytesRead == 0)
					{
						// A zero-byte read with the header still incomplete means the peer closed;
						// the loop is not rearmed, so the session's receiving ends here.
						_disconnectCallback();
						_host.SetAvailability(true);
						//stop updater
						if (_updater != null)
						{
							_updater.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
							_updater.Dispose();
							_updater = null;
						}
					}

					// Not enough bytes received to complete the transaction, wait for more
					else
					{
						// Only the rest of the header is requested, so a read never runs into the
						// next transaction's bytes.
						SocketRcvWorker.BeginReceive(_txnBuffer, _bufferPos, ClrTransaction.c_nBinarySize - _bufferPos, System.Net.Sockets.SocketFlags.None, new AsyncCallback(ReceiveDataCallback), SocketRcvWorker);
					}
				}

				// Reading transaction/auxilary
				else if (_state == State.ReadingAux)
				{
					int bytesRead = SocketRcvWorker.EndReceive(ar);
					// No bytes indicates disconnection
					if (bytesRead == 0)
						throw new System.Net.Sockets.SocketException((int)System.Net.Sockets.SocketError.ConnectionReset);
					_bufferPos += bytesRead;

					// When the byte count is read, state can change to reading aux data or the transaction is processed and waits for the next
					if (_bufferPos == ClrTransaction.c_nBinarySize + _auxByteCount)
					{
						// The whole transaction and its auxiliary bytes are in _txnBuffer, which
						// PreProcessTransaction copies before the buffer is reused.
						PreProcessTransaction();
						_bufferPos = 0;
						_auxByteCount = 0;
						_state = State.ReadingTxn;
						SocketRcvWorker.BeginReceive(_txnBuffer, 0, ClrTransaction.c_nBinarySize, System.Net.Sockets.SocketFlags.None, new AsyncCallback(ReceiveDataCallback), SocketRcvWorker);
					}
					else
						SocketRcvWorker.BeginReceive(_txnBuffer, _bufferPos, _auxByteCount + ClrTransaction.c_nBinarySize - _bufferPos, System.Net.Sockets.SocketFlags.None, new AsyncCallback(ReceiveDataCallback), SocketRcvWorker);
				}
			}
			catch
			{
				// Any socket failure ends the session; exceptions from PreProcessTransaction do
				// not get here because it catches its own.
				_disconnectCallback();
				_host.SetAvailability(true);
				//stop updater
				if (_updater != null)
				{
					_updater.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
					_updater.Dispose();
					_updater = null;
				}
			}
		}

		// --- PreProcessTransaction
		// Handle a stop request immediately; queue or group
		// all other transactions for the transaction handler
		private void PreProcessTransaction()
		{
			// Re-pointed each time because _txnBuffer may have been replaced by a larger array.
			_bp.Set(_txnBuffer);
			try
			{
				// Offset 0 holds the result value from which both code and success are derived,
				// and offset 4 holds the transaction ID.
				int result = _bp.PeekInt(0);
				ClrCode code = ClrTransaction.ClrCodeFromHresult(result);
				bool sucess = ClrTransaction.SuccessFromHresult(result);
				int txnID = _bp.PeekInt(4);
				
                // Every incoming transaction is reported before it is routed.
                FireTransactionUpdate(txnID, sucess, code, "Received");

				// A stop is only handled out of band outside a group; inside one it is buffered
				// like any other transaction.
				if (!_inGroup && code == ClrCode.NotForwarded_Stop)
					{
					ITxn txn = new TxnStop();
					ClrTransaction clrTxn = new ClrTransaction(txn, _txnBuffer);

					TxnStop stopTxn = txn as TxnStop;

					//
					// Cancel any linearization or other long running command that could be running
					//
					_txnHandler.StopLaserRadar(stopTxn.StopTID);

					// The task list is paused while the stop is applied and the stopped
					// transaction is removed, then restarted after the confirmation is sent.
					_txnHandler.StopProcessingTaskList();
					_txnHandler.RemoveTxnID(stopTxn.StopTID);
					// Send immediate confirmation
					TxnUnknown txnSuccess = new TxnUnknown(ClrCode.ClrTxnSuccess);

					// For example, a request with ID 17 and StopTID 0 is answered with Id 17,
					// while StopTID 5 gets Id 0.
					txnSuccess.Id = stopTxn.StopTID == 0 ? txnID : 0;

					ClrTransaction successTxn = new ClrTransaction(txnSuccess);

					bool sent = _server.Send(successTxn.ToBytes());
					FireTransactionUpdate(successTxn.TransID, sent, successTxn.ClrCode, "Sent");
					_txnHandler.StartProcessingTaskList();
				}
				else
				{
					if (code == ClrCode.BeginGroup)
					{
						// A second BeginGroup discards the collected group and leaves grouping
						// mode, so that BeginGroup itself is then queued directly to the handler
						// below.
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

					// Buffers are cloned because _txnBuffer is reused by the next receive.
					if (_inGroup)
					{
						//add to list
						GroupList.Add((byte[])_txnBuffer.Clone());
					}
					else
					{
						//
						// Add new task to list of tasks to be executed
						//
						_txnHandler.AddTaskToList((byte[])_txnBuffer.Clone());

						_txnHandler.StartProcessingTaskList();
					}

					//Finish Group
					if (code == ClrCode.EndGroup)
					{
						// EndGroup was already added to GroupList above, so the queued group runs
						// from BeginGroup through EndGroup in order of arrival.
						if (_inGroup)
						{
							foreach (byte[] newArray in GroupList)
							{
								//add the transactions of the group we are currently building
								_txnHandler.AddTaskToList(newArray);
							}
							_txnHandler.StartProcessingTaskList();
						}
						// An EndGroup outside a group was queued normally above, so clearing here
						// changes nothing for it.
						_inGroup = false;
						GroupList.Clear();
					}
				}
			}
			catch (Exception e)
			{
				// Errors are only logged; the receive loop keeps running for the next transaction.
				_log.ErrorFormat("PreProcessTransaction Exception: " + e.Message);
			}
		}

		// --- StartBroadcaster
		public void StartBroadcaster()
		{
			_broadcaster.Start();
		}

		// --- StopBroadcaster
		public void StopBroadcaster()
		{
			_broadcaster.Stop();
		}
		// --- DisconnectServer
		public void DisconnectServer()
		{
			// Only acts while connected, and then does the same cleanup as a socket disconnect.
			if (_server.IsConnected == true)
			{
				_disconnectCallback();
				_host.SetAvailability(true);
				//stop updater
				if (_updater != null)
				{
					_updater.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
					_updater.Dispose();
					_updater = null;
				}
			}
		}
		// --- BroadcasterRunning
		public bool BroadcasterRunning
		{
			get
			{
				return _broadcaster.Running;
			}
		}

		// --- FireTransactionUpdate
		/// <summary>
		/// Fire event to notify observers (ie. SimulatorForm) of a transaction.
		/// </summary>
		/// <param name="ID"></param>
		/// <param name="success"></param>
		/// <param name="code"></param>
		/// <param name="direction"></param>
		private void FireTransactionUpdate(int ID, bool success, ClrCode code, string direction)
		{
			// Raised on whichever thread produced the transaction, stamped with local time.
			if (OnTransaction != null)
				OnTransaction(this, new SimComm.TransactionEventArgs(ID, success, code, direction, System.DateTime.Now));
		}

		// --- LoadConfigMgr
		public void LoadConfigMgr()
		{
			_laserRadar.LoadConfigMgr();
		}

		// --- Options
		public SimComm.SimulatorOptions Options
		{
			set
			{
				_laserRadar.Options = value;
                // The rate comes from the DefaultValue attribute of the chosen enum member, or -1
                // without one, which System.Threading.Timer treats as an infinite period.
                _updateRate = GetEnumDefaultValue(value.UpdateRateMSEC);
                // A running timer fires at once with the new rate.
                if (_updater != null)
                    _updater.Change(0, _updateRate);
			}
			get
			{
				return _laserRadar.Options;
			}
		}

        // --- GetEnumDefaultValue
        public int GetEnumDefaultValue(System.Enum value)
        {
            // Looks up the enum member by its name to read its attributes.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            System.ComponentModel.DefaultValueAttribute[] attributes = (System.ComponentModel.DefaultValueAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), false);
 
            if (attributes != null && attributes.Length > 0)
                return (int)attributes[0].Value;

            return -1;
        }

        #region ISimulator Members

        public HardwareState HardwareStatus
        {
            get
            {
                // Always reports OK, and the setter ignores its value.
                return HardwareState.Status_OK;
            }
            set
            {
            }
        }

        #endregion

        // Private data members
		private int _updateRate = 30000; // ms
		private SimComm.Server _server;
        private Broadcaster _broadcaster;
        private Host _host;
		private SimComm.DisconnectDelegate _disconnectCallback;
		private LaserRadar _laserRadar;
		private TxnHandler _txnHandler;

		/// <summary>
		/// Null while no client is connected.
		/// </summary>
		private System.Threading.Timer _updater;

		private byte[] _txnBuffer;
		private BytePeeker _bp = new BytePeeker(null);
		/// <summary>
		/// Bytes received so far for the current transaction, including auxiliary data.
		/// </summary>
		private int _bufferPos;
		/// <summary>
		/// Auxiliary byte count read from the current header; zero when there is none.
		/// </summary>
		private int _auxByteCount;

		/// <summary>
		/// Current state of transaction reading in ReceiveDataCallback
		/// </summary>
		private enum State
		{
			ReadingTxn,
			ReadingAux,
		};

		private State _state = State.ReadingTxn;

		private static ILog _log = LogManager.GetLogger();

		/// <summary>
		/// Set between BeginGroup and EndGroup; GroupList then holds clones of every transaction
		/// received in that span.
		/// </summary>
		private bool _inGroup = false;
		private System.Collections.Generic.List<byte[]> GroupList = new System.Collections.Generic.List<byte[]>();
		public event System.EventHandler<SimComm.TransactionEventArgs> OnTransaction;
		public event System.EventHandler<SimComm.CfgMgrReadWriteEventArgs> OnCfgMgrReadWrite;
	}

	// -----------------------------------------------------------------------
	// --- Connect txn from simulator
	// -----------------------------------------------------------------------
	class TxnConnect : Txn, SimComm.ITxnConnect
	{
		/// <summary>
		/// The payload is one enum packed as an int.
		/// </summary>
		const int c_nBinarySize = 4;
		
		/// <summary>
		/// Host type value sent from the laser radar to the client.
		/// </summary>
		public HostType HostType
		{
			set
			{
				_hostType = value;
			}
			get
			{
				return _hostType;
			}
		}
		/// <summary>
		/// Defaults to Available, which is what the connect reply sends.
		/// </summary>
		HostType _hostType = HostType.Available;

		/// <summary>
		/// 
		/// </summary>
		public TxnConnect()
		{
			// The code is fixed so every connect reply uses UpdateConnected.
			ClrCode = ClrCode.UpdateConnected;
		}

		/// <summary>
		/// Pack the host type into the transaction buffer.
		/// </summary>
		/// <remarks>
		/// this contains an enum which is packed as an int
		/// </remarks>		
		/// <param name="bp"></param>
		internal override void PackMainData(IBytePacker bp)
		{			
			bp.PackEnum((int)HostType);
		}

		/// <summary>
		/// Nothing is unpacked because this transaction is only ever sent by the simulator.
		/// </summary>
		internal override void UnpackMainData(IByteUnpacker bu)
		{
			// Intentionally empty
		}
	}


} // end namespace
