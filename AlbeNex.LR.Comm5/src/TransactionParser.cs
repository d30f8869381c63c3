/*
 * Reads 144-byte transaction headers from a stream, plus any auxiliary bytes a header announces,
 * and turns each completed frame into a typed ITxn. The stream may deliver a frame over several
 * calls to DataAvailable, which moves between two states over one buffer. When a frame is
 * complete, FireTxn builds the transaction through CreateTxn, caches version and scanner-info
 * replies to derive a FirmwareVersion, and queues the transaction. Each queued transaction gets
 * its own thread-pool work item, and an auto-reset event lets only one worker raise
 * OnParsedTransaction at a time. The Stream setter must be assigned before DataAvailable runs.
 */
using System;

using System.Collections.Generic;



using System.IO;
using System.Threading;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;





namespace AlbeNex.LR.Comm5
{
	/// <summary>
	/// Parses binary data from CLR.NET into Transactions (ITxn).
	/// </summary>
	internal class TransactionParser
	{
		/// <summary>
		/// Raised when a new transaction is parsed from the input.
		/// </summary>
		internal event EventHandler<TxnEventArgs> OnParsedTransaction;

		/// <summary>
		/// ReadingTxn fills the fixed header; ReadingAux fills the auxiliary payload that the
		/// header announces.
		/// </summary>
		private enum State { ReadingTxn, ReadingAux };

		/// <summary>
		/// Every frame starts with a header of this size; the offsets below are byte positions
		/// inside it.
		/// </summary>
		private const int c_nTxnSize = 144;
		/// <summary>
		/// An aux count of 56 read here makes a frame of 144 + 56 = 200 bytes.
		/// </summary>
		private const int c_nOfsAuxByteCount = 136;
		private const int c_nOfsHresult = 0;
		private const int c_nOfsMpsId = 4;
		private const int c_nOfsTargetType = 84;

		private static ILog _log = LogManager.GetLogger();

		private Stream _stm;
		/// <summary>
		/// Number of bytes of the current frame received so far, which is also where the next Read
		/// writes.
		/// </summary>
		private int _nBufferPos;
		/// <summary>
		/// Grows to fit large aux payloads and never shrinks, so later frames reuse the larger
		/// array.
		/// </summary>
		private byte[] _txnBuffer;
		private int _nAuxByteCount;

		private State _state;

		/// <summary>
		/// Starts as the constructor's value and is replaced once both a version reply and a
		/// scanner-info reply have arrived.
		/// </summary>
		private FirmwareVersion _firmwareVersion = new FirmwareVersion();
		ITxnClrScannerInfo _txnScannerInfo;
		ITxnVersion _txnVersion;
		bool _firmwareVersionSet = false;

		Queue<ITxn> _incomingTxnQueue = new Queue<ITxn>();
		/// <summary>
		/// Starts signalled, so the first worker does not block.
		/// </summary>
		AutoResetEvent _eventTxnAvailable = new AutoResetEvent(true);

		/// <summary>
		/// Repointed at _txnBuffer before each peek, because the buffer array can be replaced.
		/// </summary>
		private BytePeeker _bp = new BytePeeker(null);

		/// <summary>
		/// Construct a new instance of the transaction parser
		/// </summary>
		public TransactionParser(FirmwareVersion firmwareVersion)
		{
			_txnBuffer = new byte[c_nTxnSize];
			_firmwareVersion = firmwareVersion;
		}

		public FirmwareVersion FirmwareVersion { get { return _firmwareVersion; } }


		/// <summary>
		/// Resets the parser for new input.
		/// </summary>
		public void Reset()
		{
			// Takes the same lock as DataAvailable, so a reset cannot interleave with a partial
			// read.
			lock(this)
			{
				_nBufferPos = 0;
				_state = State.ReadingTxn;
			}
		}

		///<summary>
		/// Invoked when a Connection is established with CLR.NET
		///</summary>
		internal void OnConnect()
		{
			// Clearing the cached replies lets the next version and scanner-info pair rebuild the
			// firmware version.
			_txnVersion = null;
			_txnScannerInfo = null;
			_firmwareVersionSet = false;
			_firmwareVersion = new FirmwareVersion();
		}

		/// <summary>
		/// Data is available from the clr.net device.  Attempt to read
		/// it into a buffer, and if this is successful build the
		/// transaction object.
		/// </summary>
		public void DataAvailable()
		{
			lock(this)
			{
				if (_state == State.ReadingTxn)
				{
					// Read a transaction off the port and package it up.
					int nReadCount = _stm.Read(_txnBuffer, _nBufferPos, c_nTxnSize - _nBufferPos);
					// Read may return fewer bytes than requested, so the position accumulates
					// across calls until the header is full.
					_nBufferPos += nReadCount;

					if (_nBufferPos == c_nTxnSize)
					{
						// Done reading the basic packet.
						_bp.Set(_txnBuffer);
						_nAuxByteCount = _bp.PeekInt(c_nOfsAuxByteCount);
						// The upper bound keeps _nAuxByteCount + c_nTxnSize from overflowing an
						// int.
						if (_nAuxByteCount < 0 || _nAuxByteCount > int.MaxValue - c_nTxnSize)
						{
							// Invalid aux size.  Discard the packet.
							if (_log.IsDebugEnabled)
								_log.DebugFormat("Discarded transaction with invalid aux byte count {0}", _nAuxByteCount);
							// Drops the header and stays in ReadingTxn, so the next bytes are read
							// as a new header.
							_nBufferPos = 0;
							_nAuxByteCount = 0;
						}
						else if (_nAuxByteCount == 0)
						{
							// No Aux data.  Do the callback.
							FireTxn();
							_nBufferPos = 0;
						}
						else
						{
							// Check to see if we need to expand the buffer.
							if (_txnBuffer.Length < _nAuxByteCount + c_nTxnSize)
							{
								// With an aux count of 56, the new 200-byte array receives the 144
								// header bytes, and the aux bytes go after them.
								byte[] arrBuffer = new byte[_nAuxByteCount + c_nTxnSize];
								Array.Copy(_txnBuffer, arrBuffer, c_nTxnSize);
								_txnBuffer = arrBuffer;
							}
							// The ReadingAux block below runs in this same call, so the aux read
							// starts at once.
							_state = State.ReadingAux;
						}
					}
				}

				if (_state == State.ReadingAux)
				{
					// Read the auxillary data now.
					int nReadCount = _stm.Read(_txnBuffer, _nBufferPos, _nAuxByteCount + c_nTxnSize - _nBufferPos);
					_nBufferPos += nReadCount;

					// The frame is complete at header plus aux length, for example 144 + 56 = 200.
					if (_nBufferPos == c_nTxnSize + _nAuxByteCount)
					{
						FireTxn();
						_nBufferPos = 0;
						_nAuxByteCount = 0;
						_state = State.ReadingTxn;
					}
				}
			}
		}


		/// <summary>
		/// Delegate for Transmit Stream
		/// </summary>
		public Stream Stream
		{
			set
			{
				_stm = value;
				// A new stream always starts at a fresh frame boundary.
				Reset();
			}
		}


		void FireTxn()
		{
			ITxn txn = CreateTxn();
			if (txn == null)
				return;

			if (_log.IsDebugEnabled)
				_log.DebugFormat("Received {0} (id={1})", txn.ClrCode.ToString(), txn.Id);


			// Runs before the transaction is queued, so FirmwareVersion already reflects a version
			// reply before subscribers see that reply.
			HandleFirmwareVersionMessages(txn);

			lock (_incomingTxnQueue)
			{
				_incomingTxnQueue.Enqueue(txn);
			}

			// Each work item dequeues one transaction, so one item is queued per enqueued
			// transaction.
			ThreadPool.QueueUserWorkItem(ParsedTransactionWorker); // fire EventHandler
		}

		/// <summary>
		/// Handle specail messages that contain firmware version
		/// </summary>
		/// <param name="txn"></param>
		private void HandleFirmwareVersionMessages(ITxn txn)
		{
			if (txn.ClrCode == ClrCode.ClrScannerInfo)
				_txnScannerInfo = txn as ITxnClrScannerInfo;

			if (txn.ClrCode == ClrCode.Version)
				_txnVersion = txn as ITxnVersion;

			// The two replies can arrive in either order, and the version is built only once per
			// connection.
			if (!_firmwareVersionSet && _txnScannerInfo != null && _txnVersion != null)
			{
				_firmwareVersion = new FirmwareVersion(
					_txnScannerInfo.ScannerType, _txnVersion.MajorVersion,
					_txnVersion.MinorVersion, _txnVersion.Revision,
					_txnVersion.VerType);

				_firmwareVersionSet = true;
			}
		}

		/// <summary>
		/// Takes the next parsed transaction from the queue and raises
		/// OnParsedTransaction on a thread pool thread.
		/// </summary>
		private void ParsedTransactionWorker(object prm)
		{
			// Blocks until the previous worker has raised its event.
			_eventTxnAvailable.WaitOne();

			ITxn txn = null;
			lock (_incomingTxnQueue)
			{
				if (_incomingTxnQueue.Count > 0)
					txn = _incomingTxnQueue.Dequeue();
			}

			if (txn != null && OnParsedTransaction != null)
				OnParsedTransaction(this, new TxnEventArgs(txn));

			// Lets the next waiting worker proceed.
			_eventTxnAvailable.Set();
		}


		ITxn CreateTxn()
		{
			_bp.Set(_txnBuffer);
			ITxn txn = null;

			try
			{
				// Create the correct transaction as determined by the clrCode field.
				int nHresult = _bp.PeekInt(c_nOfsHresult);
				// Both the code and the success flag are derived from the header's first integer.
				ClrCode code = ClrTransaction.ClrCodeFromHresult(nHresult);
				// A failure result gives a TxnError whatever the code is.
				if (!ClrTransaction.SuccessFromHresult(nHresult))
				{
					txn = new TxnError();
				}
				else switch (code)
				{
					// Cases that map onto Position Transactions
					case ClrCode.Go:
					case ClrCode.GoSafe:
					case ClrCode.IsReady:
					case ClrCode.Focus:
					case ClrCode.QuerySafe:
					case ClrCode.SetTurnTable:
						txn = new TxnClrPosition(code);
						break;

					// Cases that map onto Measurement Transactions
					case ClrCode.Measure:
						// The transaction type is chosen by the target type stored at byte 84 of
						// the header.
						TargetType target = (TargetType)_bp.PeekEnum(c_nOfsTargetType);		
						switch (target)
						{
							case TargetType.TRI_40MM: txn = new TxnClrMeasureTrihedral(); break;
							case TargetType.SPIRAL: txn = new TxnClrMeasureSpiral(code, target); break;
							case TargetType.USER_PATTERN_METROLOGY: txn = new TxnClrMeasureUserPatternMetrology(code, target); break;
							case TargetType.RETRO_REFLECTOR: txn = new TxnClrMeasureRetroReflector(); break;
							default: txn = new TxnClrMeasure(); break;
						}
						break;
						
					case ClrCode.MeasureState:
						TargetType targetMeasState = (TargetType)_bp.PeekEnum(c_nOfsTargetType);		
						switch (targetMeasState)
						{
							case TargetType.TAPE: txn = new TxnClrMeasureTape(); break;
							default: txn = new TxnClrMeasure(code, targetMeasState); break;
						}
						break;
					// Cases that map uniquely onto a transaction
					case ClrCode.Version:							txn = new TxnVersion(); break;
					case ClrCode.Configuration:
					// Receives the current firmware version, which is still the initial or default
					// value until both version replies have been seen.
					case ClrCode.ConfigurationDefault:				txn = new TxnClrConfiguration(_firmwareVersion); break;
					case ClrCode.Scan:
					case ClrCode.ScanSafe:							txn = new TxnClrScan(_firmwareVersion); break;
					case ClrCode.SectionCut:						txn = new TxnClrSectionCut(); break;
					case ClrCode.FocusLimits:
					case ClrCode.MotionSoftLimits:					txn = new TxnClrFocusLimits(); break;
					case ClrCode.Linearization:
					case ClrCode.LinearizationExt:					txn = new TxnClrLinearization(); break;
					case ClrCode.ConfigIds:							txn = new TxnConfigIds(); break;
					case ClrCode.FocusPos:
					case ClrCode.LaserIntensity:					txn = new TxnLaserIntensity(code); break;
					case ClrCode.SigProc:
					case ClrCode.SigProcExt:						txn = new TxnClrSigProc(); break;
					case ClrCode.Environment:
					case ClrCode.EnvironmentExt:					txn = new TxnClrEnvironment(); break;
					case ClrCode.ExternalProbe1:
					case ClrCode.ExternalProbes:					txn = new TxnClrExtProbes(); break;
	
					case ClrCode.Camera_Focus:
					case ClrCode.Camera_FocusQuery:					txn = new TxnClrCameraFocus(); break;
					case ClrCode.Camera_Zoom:
					case ClrCode.Camera_ZoomQuery:					txn = new TxnClrCameraZoom(); break;
					case ClrCode.Camera_AutoFocus:					txn = new TxnClrCameraAutoFocus(); break;
					case ClrCode.Camera_ZoomFactor:					txn = new TxnClrCameraZoomFactor(); break;
					case ClrCode.ClrScannerInfo:					txn = new TxnClrScannerInfo(); break;
					case ClrCode.GenerateSR:
					case ClrCode.Get_Metology_Image:				txn = new TxnClrGenerateSR(); break;
	
					case ClrCode.GenerateChart:					txn = new TxnClrChart(); break;
					case ClrCode.AddProbe:						txn = new TxnClrScanData(); break;
					case ClrCode.StareScan:						txn = new TxnClrStareScanData(); break;
					case ClrCode.EmbeddedDiskSpace:				txn = new TxnClrEmbeddedDiskSpace(); break;
					case ClrCode.Text:							txn = new TxnClrText(); break;
					case ClrCode.MotionFile:					txn = new TxnClrMotionFile(); break;
					case ClrCode.EnableRedLaserFocus:			txn = new TxnClrEnableRedLaserFocus(); break;
					case ClrCode.GetFocusPos:
					case ClrCode.SetFocusPos:
					case ClrCode.MoveFocusStage:
					case ClrCode.HomeFocusStage:				txn = new TxnClrFocusStage(); break;
					case ClrCode.GetSimulatedMetData:			txn = new TxnClrMotionData(); break;
					case ClrCode.ClrMotionControlVersion:		txn = new TxnClrMotionControlVersion(); break;

					// Unrecognised codes still yield a transaction, so the result is never left
					// unset here.
					default:										txn = new TxnUnknown(code); break;
				}

				// The constructed object is discarded; the call is made for what the constructor
				// does with txn and the buffer.
				new ClrTransaction(txn, _txnBuffer);
			}
			catch (Exception x)
			{
				// Any failure while building or unpacking replaces the result with a
				// communication-failure error.
				txn = new TxnError(
					ClrError.ClrErrorCommFail, 
					"CLR.NET Error Parsing Transaction (check log for details)");

				try
				{
					// This nested try means a second failure while reading the header still
					// returns the generic error.
					TxnError txnError = txn as TxnError;
					int nHresult = _bp.PeekInt(c_nOfsHresult);
					txnError.Success = ClrTransaction.SuccessFromHresult(nHresult);
					txnError.ClrCode = ClrTransaction.ClrCodeFromHresult(nHresult);
					// Copies the id from the header so the error can be matched to its request.
					txnError.Id = _bp.PeekInt(c_nOfsMpsId);
				}
				catch (Exception ex)
				{
					MError.Dismiss("Error parsing details from error transaction!", ex);
				}
				MError.Dismiss("Error parsing transaction!", x);
			}

			return txn;
		}
	}
}
