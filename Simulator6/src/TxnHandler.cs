/*
 * Queues encoded laser radar requests from a host and answers them one at a time on a background
 * worker thread. Callers add byte buffers with AddTaskToList, AddTasksToList or InsertTaskToList;
 * the worker wakes on _taskListAddedEvent, takes buffers from the front of the list under
 * _taskListLock and passes each to ProcessTransaction. That method reads the result code at byte 0
 * and the id at byte 4, then either builds a reply and raises OnSendResponse or hands the request
 * to the LaserRadar, which answers it later. A STOP request or Shutdown sets
 * _stopTaskListProcessing, and until the worker has emptied the queue most replies carry no data
 * and a failed status. WaitForTaskListEmpty lets a sender block until that drain is done.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AlbeNex.LR;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.MathLib;
using Simulator;



namespace Simulator6
{
	internal class TxnHandler
	{
		//----[State/Mode]	
		private static ILog _log = LogManager.GetLogger();

		//----[Private Members]
		private LaserRadar	_laserRadar;
		/// <summary>
		/// May be null; it is used only to disconnect the server after a motion firmware update
		/// request, and that use checks for null.
		/// </summary>
		private ISimulator	_simulator;

		/// <summary>
		/// Written by Shutdown and by the STOP case, read by the worker for each request; it stays
		/// true from a STOP or Shutdown until the worker finds the queue empty.
		/// </summary>
		private volatile bool _stopTaskListProcessing;

		private Thread									_processTaskListThread		   = null;
		/// <summary>
		/// The worker's peeker: ProcessTaskList and ProcessTransaction point it at the request in
		/// progress, and the catch block reads the code and id back from it, so only the worker
		/// thread should move it.
		/// </summary>
		private BytePeeker								_bp							   = new BytePeeker(null);
		/// <summary>
		/// Static, so one lock object serves every TxnHandler instance, while each instance has its
		/// own list.
		/// </summary>
		private static object							_taskListLock				   = new object();
		private List<byte[]>							_taskList					   = new List<byte[]>();
		/// <summary>
		/// Waited on together with the shutdown event: a signal here wakes the worker to drain the
		/// list, a signal on the shutdown event ends it.
		/// </summary>
		private AutoResetEvent							_taskListAddedEvent			   = new AutoResetEvent(false);
		private AutoResetEvent							_taskListShutdownEvent		   = new AutoResetEvent(false);
		/// <summary>
		/// Starts signalled, so a wait before anything is queued returns at once; each add and each
		/// request taken by the worker resets it, and the worker sets it when it finds the list
		/// empty.
		/// </summary>
		private ManualResetEvent						_taskListEmpty				   = new ManualResetEvent(true);

		//----[Constructors/Dispose]
		public TxnHandler(LaserRadar laserRadar, ISimulator simulator)
		{
			this._laserRadar = laserRadar;
			this._simulator  = simulator;
			// The worker starts here, so a request queued before OnSendResponse has a handler is
			// still processed, with its reply dropped.
			Startup();
		}
		/// <summary>
		/// Starts the task list processing.
		/// </summary>
		private void Startup()
		{
			if (_processTaskListThread == null)
			{
				// Clears a leftover shutdown signal so the new worker does not end on its first
				// wait.
				_taskListShutdownEvent.Reset();
				_processTaskListThread			= new Thread(new ThreadStart(this.ProcessTaskList));
				_processTaskListThread.Name		= "ProcessTaskList";
				// A background thread does not keep the process alive on exit.
				_processTaskListThread.IsBackground = true;
				_processTaskListThread.Start();
			}
		}

		/// <summary>
		/// Blocks until the worker thread exits. As after a host's STOP, a request that runs until
		/// stopped (a stream or a stare) ends, and requests still queued are answered as failed.
		/// </summary>
		public void Shutdown()
		{
			// The worker clears the field itself as it ends, so it is read once here.
			Thread worker = _processTaskListThread;
			if (worker != null)
			{
				// Stop the task list thread
				_stopTaskListProcessing = true;
				// The flag makes requests still queued get failed replies; SetStopFlag also sets
				// Stop on the laser radar for a request running until stopped.
				SetStopFlag();
				// The worker only sees this between drains: the request under way finishes and the
				// queued ones are answered first.
				_taskListShutdownEvent.Set();
				worker.Join();
				_processTaskListThread = null;
			}
		}

		#region [Task List Processing]

		public void AddTaskToList(byte[] task)
		{
			// A peeker of its own reads the result code for logging; the worker's peeker is left
			// on the request it is processing.
			BytePeeker bp = new BytePeeker(task);
			// The result code is held as an HRESULT int at offset 0 and mapped to a ClrCode only
			// for the log line.
			ClrCode ccode = ClrTransaction.ClrCodeFromHresult(bp.PeekInt(0));
			_log.InfoFormat("AddTaskToList( code: {0} )", new object[] { ccode });
			lock(_taskListLock)
			{
				_taskList.Add(task);
				// A wait for the queue to drain must not pass on the last batch's signal.
				_taskListEmpty.Reset();
			}
			// Signalled after the lock is released, so the woken worker can take the lock at once.
			_taskListAddedEvent.Set();
		}

		public void AddTasksToList(List<byte[]> tasks)
		{
			ClrCode ccode;
			// The whole batch is added under one lock, so the worker cannot take part of a group,
			// and its requests stay contiguous and in order.
			lock(_taskListLock)
			{
				foreach (byte[] task in tasks)
				{
					BytePeeker bp = new BytePeeker(task);
					ccode = ClrTransaction.ClrCodeFromHresult(bp.PeekInt(0));
					_log.InfoFormat("AddTaskToList( code: {0} )", new object[] { ccode });
					_taskList.Add(task);
				}
				// A stop in a group is queued here, and its sender waits as in InsertTaskToList.
				_taskListEmpty.Reset();
			}
			// One signal covers the whole batch: an AutoResetEvent holds a single signal and the
			// worker drains everything queued when it wakes.
			_taskListAddedEvent.Set();
		}

		public void InsertTaskToList(byte[] task)
		{
			BytePeeker bp = new BytePeeker(task);
			ClrCode ccode = ClrTransaction.ClrCodeFromHresult(bp.PeekInt(0));
			_log.InfoFormat("InsertTaskToList( code: {0} )", new object[] { ccode });
			lock(_taskListLock)
			{
				// At the front, the request is taken next, ahead of all queued ones; the request
				// already in progress still completes first.
				_taskList.Insert(0, task);
				// A stop's sender waits for the queue to drain: the wait must not pass on the last batch's signal.
				_taskListEmpty.Reset();
			}
			_taskListAddedEvent.Set();
		}

		private void ProcessTaskList()
		{
			// WaitAny returns the lowest signalled index, so when both events are set a pending
			// add is served before the shutdown.
			WaitHandle[] handles = new WaitHandle[]{this._taskListAddedEvent,this._taskListShutdownEvent};

			// Index 0 is the add event and keeps the loop running; index 1, the shutdown event,
			// ends it.
			while (WaitHandle.WaitAny(handles) == 0)
			{
				// The count is read outside the lock, and again under it: ClearTaskList and
				// RemoveTxnID may empty the list in between.
				while (_taskList.Count > 0)
				{
					// Reset for each request so a waiter on the empty event cannot pass while a
					// drain is under way.
					_taskListEmpty.Reset();
					// Get the task
					byte[] task = null;
					lock(_taskListLock)
					{
						if (_taskList.Count == 0)
							break;
						task = _taskList[0];
						_bp.Set(task);
						// The request leaves the list before it is processed, so RemoveTxnID and
						// ClearTaskList cannot reach the one in progress.
						_taskList.RemoveAt(0);
					}

					ProcessTransaction(task);
				}
				// Example: a STOP followed by three queued requests gives three failed replies;
				// once the list is empty the waiters are released and the flag clears, so the next
				// batch runs normally.
				_taskListEmpty.Set();
				_stopTaskListProcessing = false;
			}
			// The worker clears its own field as it ends, which is why Shutdown copies it first.
			this._processTaskListThread = null;
		}

		public void ClearTaskList()
		{
			// Does not set the empty event; the worker sets it when it next finds the list empty.
			lock(_taskListLock)
				_taskList.Clear();
		}

		public bool TaskListEmpty
		{
			// Read without the lock, so the answer is only a snapshot.
			get { return _taskList.Count == 0; }
		}

		public void WaitForTaskListEmpty()
		{
			// Waits with no timeout until the worker signals an empty queue.
			_taskListEmpty.WaitOne();
		}
		#endregion

		#region [Transaction Processing]

		public void SetStopFlag()
		{
			// ProcessTransaction overwrites Stop from _stopTaskListProcessing at the start of each
			// request, so this setting lasts only until the next request begins.
			_laserRadar.Stop = true;
		}

		/// <summary>
		/// Decodes one request and sends exactly one reply through OnSendResponse, unless the case
		/// hands the reply off to the laser radar. A request that throws is answered as failed,
		/// and the worker keeps running.
		/// </summary>
		private void ProcessTransaction(byte[] txnBuffer)
		{
			// Pointed at the same buffer as in ProcessTaskList, so the catch block reads this
			// request's code and id.
			_bp.Set(txnBuffer);
			try
			{
				// Reflect the current stop task list flag in the Stop property.
				_laserRadar.Stop = _stopTaskListProcessing;

				bool removeallenteredtxns = false;
				int  ccode = _bp.PeekInt(0);
				ClrCode ccodeClr    = ClrTransaction.ClrCodeFromHresult(ccode);
				// The request id sits at offset 4 and is copied into every reply built here.
				int     id          = _bp.PeekInt(4);
			 	_log.InfoFormat("ProcessTransaction( code: {0}, id: {1} )", new object[] { ccodeClr, id });

				// Reset to -1 only where a reply is sent from this method; cases that return early
				// leave it set for the laser radar while it answers.
				_laserRadar.CurrentTxnID = _bp.PeekInt(4); // Valid while processing a transaction
				ClrTransaction txnRet = new ClrTransaction();
				// Captured before the switch, so the STOP case sets the flag for later requests
				// while its own reply uses the value from before.
				bool success = !_stopTaskListProcessing;
				switch (ccodeClr)
				{
					case ClrCode.STOP:
					{
						_stopTaskListProcessing	= true;
						TxnStop txnStop			= new TxnStop(0);
						txnStop.ClrCode			= ClrCode.STOP_COMP;
						txnStop.Id				= id;
						txnRet					= new ClrTransaction(txnStop);
						break;
					}

					case ClrCode.SHUTDOWN:
					// A group's begin and end are answered like a ping, so the host learns when
					// the group has run.
					case ClrCode.START_GROUP:
					case ClrCode.END_GROUP:
					case ClrCode.PING:
					case ClrCode.PING_COMP:
					case ClrCode.START_DEBUG:
					case ClrCode.CLEAR:
					case ClrCode.RESTART_COMP:
					case ClrCode.INITIALIZE_COMP:
					case ClrCode.CLR_COMPLETE_EXECUTE_SCRIPT:
					{
						// TxnUnknown echoes the request's code and id with no payload.
						TxnUnknown txnUnknown	= new TxnUnknown(ccodeClr);
						txnUnknown.Id			= id;
						txnRet					= new ClrTransaction(txnUnknown);
						break;
					}

					case ClrCode.GET_VERSION:
					{
						TxnClrScannerInfo txnScanner = new TxnClrScannerInfo();
						// Under stop the scanner info is left as constructed, with only the id
						// set.
						if (!_stopTaskListProcessing)
						{
							txnScanner.ScannerType = _laserRadar.FirmwareVersion.ScannerType;
							ICfgGeneric sa			= _laserRadar.GetConfigObj(ConfigType.NetServer);
							// The 2 is overwritten by TryParse; MceRev is assigned only when the
							// config value parses, otherwise it keeps the reply's own default.
							int mceRev				= 2;
							if (int.TryParse(sa["Scanner Information", "MceRev"], out mceRev))
								txnScanner.MceRev	= mceRev;
                            // Example: firmware 8.2 gets the XML with a HostName element, 8.1 gets
                            // it with an empty line in that place, and 7.x gets a null
                            // FeaturesXml.
                            if (_laserRadar.FirmwareVersion.Major >= 8 )
                            {
                                string hostXml = "";
                                if (_laserRadar.FirmwareVersion.Minor >= 2)
                                {
                                    hostXml = "   <HostName type=\"String\">" + _laserRadar.HostName + "</HostName>";
                                }

                                txnScanner.FeaturesXml = string.Join(System.Environment.NewLine, new string[]
                                {
                                    "<ScannerInfo>",
                                    "   <FirmwareVersion>",
                                    "      <Major type=\"Int32\">" + _laserRadar.FirmwareVersion.Major + "</Major>",
                                    "      <Minor type=\"Int32\">" + _laserRadar.FirmwareVersion.Minor + "</Minor>",
                                    "      <Revision type=\"Int32\">" + _laserRadar.FirmwareVersion.Revision + "</Revision>",
                                    "   </FirmwareVersion>",
                                    "   <ScannerType type=\"Int32\">" + (int)_laserRadar.ScannerType + "</ScannerType>",
                                    "   <Environment>",
                                    "      <Version type=\"Int32\">0</Version>",
                                    "   </Environment>",
                                    "   <Oven>",
                                    "      <Model type=\"Int32\">0</Model>",
                                    "   </Oven>",
                                    "   <Camera>",
                                    "      <Model type=\"Int32\">" + _laserRadar.CameraType + "</Model>",
                                    "      <Location type=\"Int32\">1</Location>",
                                    "   </Camera>",
                                    "   <Hardware>",
                                    "      <HardwareFeatures type=\"UInt32\">" + _laserRadar.HardwareFeatures + "</HardwareFeatures>",
                                    "      <RgCpldVersion type=\"UInt32\">139</RgCpldVersion>",
                                    "      <McCpldVersion type=\"UInt32\">14</McCpldVersion>",
                                    "   </Hardware>",
                                    // The simulated LR runs the gauging engine (gauging_engine.cfg,
                                    // batch target measurement); hosts look for this feature name.
                                    "   <GaugingEngine type=\"Boolean\">true</GaugingEngine>",
                                    hostXml,
                                    "</ScannerInfo>"
                                });

                            }
                            else
                            {
                                txnScanner.FeaturesXml	= null;
                            }
						}
						txnScanner.Id			= id;
						txnRet					= new ClrTransaction(txnScanner);
						break;
					}

					case ClrCode.GET_LASER_VERSION:
					{
						// Not gated by the stop flag: the firmware version is reported even while
						// the queue is being stopped.
						TxnVersion txnLaserVer	= new TxnVersion(_laserRadar.FirmwareVersion);
						txnLaserVer.ClrCode		= ccodeClr;
						txnLaserVer.Id			= id;
						txnRet					= new ClrTransaction(txnLaserVer);
						break;
					}
					case ClrCode.GET_HOSTNAME:
                        {
                            TxnClrHostName txnHostName	= new TxnClrHostName();
						    if (!_stopTaskListProcessing)
                            {
                                // Example: 8.2 and 6.7 report the host name; 8.1, 7.5 and 9.0 are
                                // answered with Success false.
                                if ((_laserRadar.FirmwareVersion.Major == 8 && _laserRadar.FirmwareVersion.Minor >= 2) ||
                                    (_laserRadar.FirmwareVersion.Major == 6 && _laserRadar.FirmwareVersion.Minor >= 7))
                                {
                                    txnHostName.Hostname = _laserRadar.HostName;
                                }
                                else
                                {
                                    txnHostName.Success = false;
                                }
                            }
                            else
                            {
                                txnHostName.Success = false;
                            }

						    txnHostName.ClrCode	= ccodeClr;
						    txnHostName.Id	= id;
						    txnRet			= new ClrTransaction(txnHostName);
						    break;
                        }
					case ClrCode.GET_MOTIONCONTROL_VERSION:
					{
						TxnClrMotionControlVersion txnLaserVer	= new TxnClrMotionControlVersion(_laserRadar.MotionControlVersion);
						txnLaserVer.Id							= id;
						txnRet									= new ClrTransaction(txnLaserVer);
						break;
					}
					case ClrCode.GET_POSITION:
					{
						TxnClrPosition txnPos	= new TxnClrPosition(ccodeClr);
						if (!_stopTaskListProcessing)
							txnPos.Set(_laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El);
						txnPos.Id				= id;
						txnRet					= new ClrTransaction(txnPos);
						break;
					}
					case ClrCode.AUTOFOCUS:
					{
						TxnClrPosition txnPos	= new TxnClrPosition(ccodeClr);
						// The autofocus runs even under stop; only the reported position is gated.
						_laserRadar.Autofocus();
						if (!_stopTaskListProcessing)
							txnPos.Set(_laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El);
						txnPos.Id				= id;
						txnRet					= new ClrTransaction(txnPos);
						break;
					}
					case ClrCode.MOVE:
					{
						ITxn tx					= new TxnClrPosition();
						// The constructor is called for its effect on tx: the request's decoded
						// fields are read from tx afterwards and the ClrTransaction itself is
						// dropped.
						new ClrTransaction(tx, txnBuffer);
						TxnClrPosition txnMove	= tx as TxnClrPosition;
						AzElRange destination	= new AzElRange(txnMove.Az, txnMove.El, txnMove.Range);
						TxnClrPosition txnPos	= new TxnClrPosition(ccodeClr);
						// The move is not gated by the stop flag; the reply reports the position
						// reached, not the one requested.
						_laserRadar.MoveLaserRadar(destination, txnMove.Speed);
						if (!_stopTaskListProcessing)
							txnPos.Set(_laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El);
						txnPos.Id				= id;
						txnRet					= new ClrTransaction(txnPos);
						break;
					}
					case ClrCode.MOVE_INCREMENTAL:
					{
						ITxn tx					= new TxnClrPosition();
						new ClrTransaction(tx, txnBuffer);
						TxnClrPosition txnMove	= tx as TxnClrPosition;
						// Example: at az 10, el 5, a request of az 2.5, el -1 moves to az 12.5, el
						// 4, with range unchanged and the request's range ignored.
						AzElRange destination	= new AzElRange(_laserRadar.Position.Az + txnMove.Az, _laserRadar.Position.El + txnMove.El, _laserRadar.Position.Range);
						TxnClrPosition txnPos	= new TxnClrPosition(ccodeClr);
						_laserRadar.MoveLaserRadar(destination, txnMove.Speed);
						if (!_stopTaskListProcessing)
							txnPos.Set(_laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El);
						txnPos.Id				= id;
						txnRet					= new ClrTransaction(txnPos);
						break;
					}
					case ClrCode.POINT:
					{
						ITxn tx					= new TxnClrPosition();
						new ClrTransaction(tx, txnBuffer);
						TxnClrPosition txnMove	= tx as TxnClrPosition;
						// Absolute az and el as in MOVE, but the current range is kept.
						AzElRange destination	= new AzElRange(txnMove.Az, txnMove.El, _laserRadar.Position.Range);
						TxnClrPosition txnPos	= new TxnClrPosition(ccodeClr);
						_laserRadar.MoveLaserRadar(destination, txnMove.Speed);
						if (!_stopTaskListProcessing)
							txnPos.Set(_laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El);
						txnPos.Id				= id;
						txnRet					= new ClrTransaction(txnPos);
						break;
					}
					case ClrCode.SET_AMP:
					{
						ITxn tx		= new TxnClrSetAmp();
						new ClrTransaction(tx, txnBuffer);
						TxnClrSetAmp txnAmp = tx as TxnClrSetAmp;
						// The decoded request is sent back as the reply, with only the id set.
						txnAmp.Id	= id;
						txnRet		= new ClrTransaction(txnAmp);
						break;
					}
					case ClrCode.CLEAN_GLASS:
					case ClrCode.CLR_LINEARIZATION:
					{
						// Returning skips the reset of CurrentTxnID and the reply; the laser radar
						// answers this request itself.
						_laserRadar.Linearize(id, ccodeClr);
						return;
					}
					case ClrCode.HOME_AXIS:
					{
						ITxn tx		= new TxnClrHomeAxis(AxisType.AZIMUTH);
						new ClrTransaction(tx, txnBuffer);	
						TxnClrHomeAxis txnHome = tx as TxnClrHomeAxis;
						txnHome.Id	= id;
						txnRet		= new ClrTransaction(txnHome);
						break;
					}
					case ClrCode.READ_HEAD_SEP:
					{
						ITxn tx					= new TxnClrReadHeadSeparation();
						new ClrTransaction(tx, txnBuffer);
						TxnClrReadHeadSeparation txnHead = tx as TxnClrReadHeadSeparation;
						txnHead.Id				= id;
						// The separation is reported as 0 whatever the request held.
						txnHead.Separation		= 0;
						txnRet					= new ClrTransaction(txnHead);
						break;
					}
					case ClrCode.SET_LASER_INTENSITY:
					{
						ITxn tx				= new TxnLaserIntensity(ccodeClr);
						new ClrTransaction(tx, txnBuffer);
						TxnLaserIntensity txnIntensity = tx as TxnLaserIntensity;
						if (!_stopTaskListProcessing)
							_laserRadar.LaserIntensity = txnIntensity.Intensity;
						txnIntensity.Id		= id;
						txnRet				= new ClrTransaction(txnIntensity);
						break;
					}
					case ClrCode.GET_LASER_INTENSITY:
					{
						TxnLaserIntensity txnIntensity = new TxnLaserIntensity(ccodeClr);
						if (!_stopTaskListProcessing)
							txnIntensity.Intensity = _laserRadar.LaserIntensity;
						txnIntensity.Id			= id;
						txnRet					= new ClrTransaction(txnIntensity);
						break;
					}
					case ClrCode.GET_MOTIONSTATUS:
					{
						ITxn tx			= new TxnClrMotionData();
						new ClrTransaction(tx, txnBuffer);
						TxnClrMotionData txnMotion = tx as TxnClrMotionData;
						txnMotion.Id	= id;
						txnRet			= new ClrTransaction(txnMotion);
						break;
					}
					case ClrCode.GET_MOTION_FIRMWARE_VERSIONS:
					{
						ITxn tx					= new TxnClrMotionFile();
						new ClrTransaction(tx, txnBuffer);
						TxnClrMotionFile txnMotion = tx as TxnClrMotionFile;
						txnMotion.Id			= id;
						txnRet					= new ClrTransaction(txnMotion);
						break;
					}
					case ClrCode.GET_ENV:
					{
						ITxn tx		= new TxnClrEnvironment();
						new ClrTransaction(tx, txnBuffer);
						TxnClrEnvironment txnEnv;
						if (!_stopTaskListProcessing)
						{
							if (_laserRadar.FirmwareVersion.Major >= 8)
							{
								// Firmware 8 and later wraps the generic reading; older firmware
								// sends the MostRecentEnv object, whose ClrCode and Id are then
								// set.
								txnEnv = new TxnClrEnvironment( _laserRadar.MostRecentGenericEnv);
							}
							else
							{
								txnEnv = _laserRadar.MostRecentEnv;
							}
						}
						else
						{
							txnEnv  = new TxnClrEnvironment();
						}
						txnEnv.ClrCode		= ccodeClr;
						txnEnv.Id			= id;
						txnRet				= new ClrTransaction(txnEnv);
						break;
					}
					case ClrCode.READ_ENV:
					{
						TxnClrEnvironment txnEnv;
						if (!_stopTaskListProcessing)
						{
							if (_laserRadar.FirmwareVersion.Major >= 8)
							{
								txnEnv = new TxnClrEnvironment( _laserRadar.MostRecentGenericEnv);
							}
							else
							{
								txnEnv = _laserRadar.MostRecentEnv;
							}
						}
						else
						{
							txnEnv = new TxnClrEnvironment();
						}
						txnEnv.ClrCode		= ccodeClr;
						txnEnv.Id			= id;
						txnRet				= new ClrTransaction(txnEnv);
						break;
					}
					case ClrCode.READ_GENERIC_ENV:
					{
						// Only firmware 8 and later has generic environment data; older firmware
						// gets a bare reply echoing code and id.
						if (_laserRadar.FirmwareVersion.Major >= 8)
						{
                            var txnEnv = _stopTaskListProcessing ? new TxnClrEnvironmentGeneric() : _laserRadar.MostRecentGenericEnv;
							txnEnv.ClrCode		= ccodeClr;
							txnEnv.Id			= id;
							txnRet				= new ClrTransaction(txnEnv);
						}
						else
						{
							TxnUnknown txnUnknown	= new TxnUnknown(ccodeClr);
							txnUnknown.Id			= id;
							txnRet					= new ClrTransaction(txnUnknown);
						}
						break;
					}
					case ClrCode.READ_EXT_PROBES:
					{
						TxnClrExtProbes txnProbes = _stopTaskListProcessing ? new TxnClrExtProbes() : _laserRadar.MostRecentExtProbes;
						txnProbes.Id  = id;
						txnRet		 = new ClrTransaction(txnProbes);
						break;
					}
					case ClrCode.REFRACTI_CORRECTION:
					case ClrCode.SigProc:
					{
						ITxn tx				= new TxnClrSigProc();
						new ClrTransaction(tx, txnBuffer);
						TxnClrSigProc txn	= tx as TxnClrSigProc;
						if (!_stopTaskListProcessing)
						{
							if (txn.Set)
								_laserRadar.SetSigProc(txn);
							else
								_laserRadar.GetSigProc(txn);
							// The reply's Set is the request's flipped: a set request calls
							// SetSigProc and returns Set false. Under stop Set is left as
							// requested.
							txn.Set				= !txn.Set;
						}
						txn.Id					= id;
						txnRet					= new ClrTransaction(txn);
						break;
					}
					case ClrCode.GET_CONFIGURATION:
					{									
						// The configuration type is read as an enum at offset 8 of the request.
						ConfigType cfgtype = (ConfigType)_bp.PeekEnum(8);
						TxnClrConfiguration txnCfg;
						if (_stopTaskListProcessing)
							txnCfg	= new TxnClrConfiguration();
						else
							txnCfg	= new TxnClrConfiguration(_laserRadar.GetConfigObj(cfgtype));
                   
						txnCfg.ClrCode  = ccodeClr;
						txnCfg.Id		= id;
						txnRet			= new ClrTransaction(txnCfg);
						break;
					}
					case ClrCode.SET_CONFIGURATION:
					{									
						ConfigType cfgtype = (ConfigType)_bp.PeekEnum(8);
						// The cast gives null if the stored object is not a CfgGeneric, and
						// FromString would then throw into the catch, which answers the request as
						// failed. The reply carries no id.
						CfgGeneric cfgGeneric = _laserRadar.GetConfigObj(cfgtype) as CfgGeneric;
						ITxn tx				= new TxnClrConfiguration(_laserRadar.FirmwareVersion);
						new ClrTransaction(tx, txnBuffer);	
						TxnClrConfiguration txnCfg = tx as TxnClrConfiguration;
						txnCfg.ClrCode = ccodeClr;
						if (!_stopTaskListProcessing)
						{
							cfgGeneric.FromString(txnCfg.ConfigData.ToString());
							_laserRadar.SetConfigObj(cfgtype, cfgGeneric);
						}
						txnRet = new ClrTransaction(txnCfg);
						break;
					}

					case ClrCode.GET_CONFIG_IDS:
					{
						TxnConfigIds txnIds		= new TxnConfigIds();
						if (!_stopTaskListProcessing)
							txnIds.ConfigIds.AddRange(_laserRadar.ConfigIdList);
						
						txnIds.Id  = id;
						txnRet = new ClrTransaction(txnIds);
						break;
					}

					case ClrCode.ENABLE_CAMERA_AUTO_FOCUS:
					{
						ITxn tx							= new TxnClrCameraAutoFocus();
						new ClrTransaction(tx, txnBuffer);
						TxnClrCameraAutoFocus txnFocus	= tx as TxnClrCameraAutoFocus;
						if (!_stopTaskListProcessing)
							_laserRadar.CameraEnableAutofocus = txnFocus.AutoFocusEnabled;
						txnFocus.Id	= id;
						txnRet				= new ClrTransaction(txnFocus);
						break;
					}
					case ClrCode.SET_CAMERA_FOCUS:
					{
						ITxn tx							= new TxnClrCameraFocus();
						new ClrTransaction(tx,txnBuffer);
						TxnClrCameraFocus txnFocus		= tx as TxnClrCameraFocus;
						if (!_stopTaskListProcessing)
							_laserRadar.CameraFocus		= txnFocus.CameraFocus;
						// Falls into GET_CAMERA_FOCUS so the reply reads back the focus now held,
						// under this request's own code.
						goto case ClrCode.GET_CAMERA_FOCUS;
					}
					case ClrCode.GET_CAMERA_FOCUS:
					{
						TxnClrCameraFocus txnFocus		= new TxnClrCameraFocus();
						if (!_stopTaskListProcessing)
							txnFocus.CameraFocus		= _laserRadar.CameraFocus;
						txnFocus.ClrCode				= ccodeClr;
						txnFocus.Id						= id;
						txnRet							= new ClrTransaction(txnFocus);
						break;
					}

					case ClrCode.MULTIPLY_CAMERA_ZOOM_FACTOR:
					{
						ITxn tx							= new TxnClrCameraZoomFactor();
						new ClrTransaction(tx, txnBuffer);
						TxnClrCameraZoomFactor txnFactor = tx as TxnClrCameraZoomFactor;
						if (!_stopTaskListProcessing)
							_laserRadar.CameraZoom		*= txnFactor.CameraZoomFactor;
						goto case ClrCode.GET_CAMERA_ZOOM;
					}
					case ClrCode.SET_CAMERA_ZOOM:
					{
						ITxn tx							= new TxnClrCameraZoom();
						new ClrTransaction(tx,txnBuffer);
						TxnClrCameraZoom txnZoom		= tx as TxnClrCameraZoom;
						if (!_stopTaskListProcessing)
							_laserRadar.CameraZoom		= txnZoom.CameraZoom;
						goto case ClrCode.GET_CAMERA_ZOOM;
					}
					case ClrCode.GET_CAMERA_ZOOM:
					{
						TxnClrCameraZoom txnZoom		= new TxnClrCameraZoom();
						if (!_stopTaskListProcessing)
							txnZoom.CameraZoom			= _laserRadar.CameraZoom;
						txnZoom.ClrCode					= ccodeClr;
						txnZoom.Id						= id;
						txnRet							= new ClrTransaction(txnZoom);
						break;
					}

					case ClrCode.GET_FOCUS_LIMITS:
					{
						ITxn tx							= new TxnClrFocusLimits();
						new ClrTransaction(tx,txnBuffer);
						TxnClrFocusLimits txnFocus		= tx as TxnClrFocusLimits;	
						TxnClrFocusLimits txnRetFocus	= new TxnClrFocusLimits(ccodeClr);
						if (!_stopTaskListProcessing)
						{
							// Applies the requested limits; the reply that goes out is built under
							// GET_FOCUS_RANGE, with the limits the laser radar now holds.
							_laserRadar.SetFocusLimits(txnFocus.MinLimit,txnFocus.MaxLimit);
							txnRetFocus.MinLimit		= _laserRadar.MinFocusLimit;
							txnRetFocus.MaxLimit		= _laserRadar.MaxFocusLimit;
						}
						txnRetFocus.Id					= id;
						txnRetFocus.Success				= !_stopTaskListProcessing;
						txnRet							= new ClrTransaction(txnRetFocus);
						goto case ClrCode.GET_FOCUS_RANGE;
					}
					case ClrCode.GET_FOCUS_RANGE:
					{
						TxnClrFocusLimits txnRetFocus	= new TxnClrFocusLimits(ccodeClr);
						if (!_stopTaskListProcessing)
						{
							txnRetFocus.MinLimit		= _laserRadar.MinFocusLimit;
							txnRetFocus.MaxLimit		= _laserRadar.MaxFocusLimit;
						}
						txnRetFocus.Id					= id;
						txnRet							= new ClrTransaction(txnRetFocus);
						break;
					}

					case ClrCode.ENABLE_RED_LASER_FOCUS:
					{
						ITxn tx							= new TxnClrEnableRedLaserFocus();
						new ClrTransaction(tx,txnBuffer);
						TxnClrEnableRedLaserFocus txnRlf = tx as TxnClrEnableRedLaserFocus;
						if (!_stopTaskListProcessing)
							_laserRadar.EnableRedLaserFocus = txnRlf.Enable;
						txnRlf.Id						= id;
						txnRet							= new ClrTransaction(txnRlf);
						break;
					}

					case ClrCode.SET_FOCUS:
					{
						ITxn tx							= new TxnClrFocusStage();
						new ClrTransaction(tx, txnBuffer);
						TxnClrFocusStage txnFocus		= tx as TxnClrFocusStage;
						if (!_stopTaskListProcessing)
							_laserRadar.ActiveFocus		= txnFocus.LaserType;
						// Falls into GET_FOCUS so the reply reports the full focus state after the
						// change.
						goto case ClrCode.GET_FOCUS;
					}
					case ClrCode.MOV_FOCUS:
					{
						ITxn tx							= new TxnClrFocusStage();
						new ClrTransaction(tx,txnBuffer);
						TxnClrFocusStage txnFocus		= tx as TxnClrFocusStage;
						if(!_stopTaskListProcessing)
							_laserRadar.FocusPosition   = txnFocus.CurrentFocus;
						goto case ClrCode.GET_FOCUS;
					}
					case ClrCode.GET_FOCUS:
					case ClrCode.GET_FOCUS_MAXRANGE:
					{
						TxnClrFocusStage txnFocusRet	= new TxnClrFocusStage(ccodeClr);
						if (!_stopTaskListProcessing)
						{
							txnFocusRet.CurrentFocus	= _laserRadar.FocusPosition;
							txnFocusRet.LaserType		= _laserRadar.ActiveFocus; 	
							txnFocusRet.MinFocus		= _laserRadar.MinFocusPosition;
							txnFocusRet.MaxFocus		= _laserRadar.MaxFocusPosition;
						}
						txnFocusRet.Id					= id;
						txnRet							= new ClrTransaction(txnFocusRet);
						break;
					}

					case ClrCode.MEASURE:
					{
						// The target type is read as an enum at offset 84 of the request.
						TargetType target = (TargetType)_bp.PeekEnum(84);
                        if (target != TargetType.SCAN_PATH)
                        {
                            ITxn tx		  = new TxnClrMeasure();
                            new ClrTransaction(tx, txnBuffer);
                            TxnClrMeasure txnMeas = tx as TxnClrMeasure;
                            // For every target but a scan path the head first moves to the
                            // request's first point; this move is not gated by the stop flag.
                            _laserRadar.MoveLaserRadar( new AzElRange(txnMeas.Az1, txnMeas.El1, txnMeas.Range1));
                        }
						// MEASURE_ADV decodes the buffer again by target type and dispatches under
						// this request's MEASURE code.
						goto case ClrCode.MEASURE_ADV;
					}
					case ClrCode.MEASURE_ADV:
					{
						TargetType target	= (TargetType)_bp.PeekEnum(84);
						TxnClrMeasure txnMeas				= null;
						TxnClrMeasureRetroReflector txnRR	= null;
						TxnClrMeasureTape txnTape			= null;
						TxnClrMeasureUserPatternMetrology txnUpm				= null;
						TxnClrMeasureTrihedral txnTriHedral = null;
						TxnClrMeasureSphereFit txnSphereFit  = null;
						TxnClrMeasureScanPath  txnScanPath   = null;
						// Targets without a reply type of their own, such as FLIP_MODE, EDGE or
						// HOLE, are decoded as a plain TxnClrMeasure.
						switch(target)
						{
							case TargetType.RETROREFLECTR:
							{
								ITxn tx		= new TxnClrMeasureRetroReflector();
								new ClrTransaction(tx,txnBuffer);
								txnRR		= tx as TxnClrMeasureRetroReflector;
								break;
							}
							case TargetType.TAPE:
							{
								ITxn tx		= new TxnClrMeasureTape();
								new ClrTransaction(tx,txnBuffer);
								txnTape		= tx as TxnClrMeasureTape;
								break;
							}
							case TargetType.USER_PATTERN_METROLOGY:
							{
								ITxn tx		= new TxnClrMeasureUserPatternMetrology();
								new ClrTransaction(tx,txnBuffer);
								txnUpm		= tx as TxnClrMeasureUserPatternMetrology;
								break;
							}
							case TargetType.TRIHEDRAL:
							{
								ITxn tx		= new TxnClrMeasureTrihedral();
								new ClrTransaction(tx,txnBuffer);
								txnTriHedral= tx as TxnClrMeasureTrihedral;
								break;
							}
							case TargetType.SPHEREFIT:
							{
								ITxn tx		= new TxnClrMeasureSphereFit();
								new ClrTransaction(tx,txnBuffer);
								txnSphereFit= tx as TxnClrMeasureSphereFit;
								break;
							}
							case TargetType.SCAN_PATH:
							{
								ITxn tx		= new TxnClrMeasureScanPath();
								new ClrTransaction(tx,txnBuffer);
								txnScanPath	= tx as TxnClrMeasureScanPath;
								break;
							}
							default:
							{
								ITxn tx		    = new TxnClrMeasure();
								new ClrTransaction(tx,txnBuffer);
								txnMeas			= tx as TxnClrMeasure;
								break;
							}
						}

						// Transactions that require the simulator are handled here
						switch(target)
						{
							// Each branch returns, so no reply is sent from here and CurrentTxnID
							// stays set; the laser radar answers with the id and code passed in.
							case TargetType.TRIHEDRAL:					_laserRadar.MeasureTrihedral(id,ccodeClr,txnTriHedral); return;
							case TargetType.USER_PATTERN_METROLOGY:		_laserRadar.MeasureUserPatternMetrology(id,ccodeClr,txnUpm); return;
							case TargetType.FLIP_MODE:
							case TargetType.SV_INTERSECTION:			_laserRadar.MeasureSVIntersection(id,ccodeClr,txnMeas); return;
							case TargetType.DISTANCE_MEASUREMENT:
							case TargetType.SURFACE_DATA:				_laserRadar.MeasureSurfaceData(id,ccodeClr,txnMeas); return;
							case TargetType.SURFACE_PATCH:				_laserRadar.MeasureSurfacePatch(id,ccodeClr,txnMeas); return;
							case TargetType.MIRROR:						_laserRadar.MeasureMirror(id,ccodeClr,txnMeas); return;
							case TargetType.Stare:						_laserRadar.MeasureStare(id,ccodeClr,txnMeas); return;
							case TargetType.RETROREFLECTR:				_laserRadar.MeasureRetroReflector(id,ccodeClr,txnRR); return;
							case TargetType.SPHEREFIT:					_laserRadar.MeasureSphereFit(id,ccodeClr,txnSphereFit); return;
							case TargetType.SCAN_PATH:					_laserRadar.MeasureScanPath(id,ccodeClr,txnScanPath); return;
							case TargetType.TAPE:						_laserRadar.MeasureTrackTape(id,ccodeClr,txnTape); return;
							case TargetType.EDGE:						_laserRadar.MeasureEdge(id,ccodeClr,txnMeas); return;
							case TargetType.HOLE:						_laserRadar.MeasureHole(id,ccodeClr,txnMeas); return;
							case TargetType.ENHANCED_SURFACE_DATA:		_laserRadar.MeasureEnhancedSurfaceData(id,ccodeClr,txnMeas); return;
							case TargetType.TOOLING_BALL:				_laserRadar.MeasureToolingBall(id,ccodeClr,txnMeas); return;
							default:									_laserRadar.MeasureGenericTarget(id,ccodeClr,txnMeas); return;
						}
					}

					case ClrCode.SCAN_PSEUDO_VISION:
					{
						ITxn tx			= new TxnClrScan();
						new ClrTransaction(tx,txnBuffer);
						TxnClrScan txnS	= tx as TxnClrScan;
						// Scans are handed off like measurements and answered by the laser radar.
						_laserRadar.ScanPseudoVision(id, ccodeClr, txnS);
						return;
					}
					case ClrCode.SCAN_METROLOGY:
					{
						ITxn tx			= new TxnClrScan();
						new ClrTransaction(tx,txnBuffer);
						TxnClrScan txnS	= tx as TxnClrScan;
						_laserRadar.ScanMetrology(id, ccodeClr,txnS);						
						return;
					}
					case ClrCode.SCAN_SECTION_CUT:
					{
						ITxn tx				= new TxnClrSectionCut();
						new ClrTransaction(tx,txnBuffer);
						TxnClrSectionCut txnScn = tx as TxnClrSectionCut;
						_laserRadar.ScanSectionCut(id, ccodeClr, txnScn);
						return;
					}

					case ClrCode.QUERY_LINEAR:
					{
						TxnClrLinearization txnLinear = new TxnClrLinearization();
						// The reply code is fixed to QUERY_LINEAR_COMP and no id is set on it.
						txnLinear.ClrCode = ClrCode.QUERY_LINEAR_COMP;
						if (!_stopTaskListProcessing)
						{
							txnLinear.CurDeviation	 = (float)_laserRadar.CurrentLinearity;
							txnLinear.CurMaxDeviation= (float)_laserRadar.CurrentMaxDevLinearity;
							txnLinear.CurInTol		 = 0;
							txnLinear.CurIteration	 = 0;
							txnLinear.Status		 = string.Empty;
							txnLinear.ValidLin		 = true;							
						}
						txnRet = new ClrTransaction(txnLinear);
						break;
					}

					case ClrCode.UPDATE_MOTION_FIRMWARE:
					{
						TxnUnknown txnUnknown = new TxnUnknown(ccodeClr);
						txnUnknown.Id = id;
						txnRet = new ClrTransaction(txnUnknown);
						// Only when not stopping: the queue is cleared and the server disconnected
						// after the reply below has gone out.
						if (!_stopTaskListProcessing) removeallenteredtxns = true;
						break;
					}

					// Requests the laser radar answers itself (through its events).
					case ClrCode.GET_FAN_STATUS:
					case ClrCode.SET_FAN_STATUS:
					{
						ITxn tx				= new TxnClrFanStatus(ccodeClr);
						new ClrTransaction(tx, txnBuffer);
						// Handed off: the laser radar replies through its own events, so no reply
						// is built here.
						_laserRadar.PerformFanStatusCommand(id, tx as TxnClrFanStatus);
						return;
					}
					case ClrCode.CLR_COMPLETE_JSON:
					{
						ITxn tx				= new TxnClrJson(ccodeClr);
						new ClrTransaction(tx, txnBuffer);
						_laserRadar.MeasureJson(id, ccodeClr, tx as TxnClrJson);
						return;
					}
					case ClrCode.CLR_COMPLETE_MCMDB:
					{
						ITxn tx				= new TxnClrJson(ccodeClr);
						new ClrTransaction(tx, txnBuffer);
						_laserRadar.PerformMCMDbCommand(id, ccodeClr, tx as TxnClrJson);
						return;
					}
					case ClrCode.CLR_COMPLETE_CAMERA_JSON:
					{
						ITxn tx				= new TxnClrJson(ccodeClr);
						new ClrTransaction(tx, txnBuffer);
						_laserRadar.PerformCameraJsonCommand(id, ccodeClr, tx as TxnClrJson);
						return;
					}
					case ClrCode.CLR_MEASURE_DOPPLER_ACCELERATION:
					{
						ITxn tx				= new TxnClrMeasureDopplerAcceleration();
						new ClrTransaction(tx, txnBuffer);
						_laserRadar.MeasureDopplerAcc(id, ccodeClr, tx as TxnClrMeasureDopplerAcceleration);
						return;
					}

					default:
						break;
				}
				// Only a reply that claims success is downgraded. Example: a reply with Success
				// true, for a request begun while the stop flag was set, goes out with Success
				// false; a reply already false stays false.
				txnRet.Success			= ((txnRet.Success)? success : txnRet.Success);
				_laserRadar.CurrentTxnID = -1;
				// With no handler attached the reply is dropped.
				if (OnSendResponse != null) OnSendResponse(this, new SendResponseArgs(txnRet));
				// After the reply: requests still queued are discarded without replies, then the
				// server is disconnected.
				if (removeallenteredtxns)
				{
					ClearTaskList();
					if (this._simulator != null)
						this._simulator.DisconnectServer();
				}
			}
			catch (Exception e)
			{
				// A request that fails here is logged and still answered, with its code and id and
				// a failed status, so the host does not wait for it.
				_log.Error("ProcessTransaction failed", e);
				// The code and id are read back through _bp, which still points at the failed
				// request.
				TxnUnknown txnFailed	= new TxnUnknown(ClrTransaction.ClrCodeFromHresult(_bp.PeekInt(0)));
				txnFailed.Id			= _bp.PeekInt(4);
				ClrTransaction txnRet	= new ClrTransaction(txnFailed);
				txnRet.Success			= false;
				_laserRadar.CurrentTxnID = -1;
				if (OnSendResponse != null) OnSendResponse(this, new SendResponseArgs(txnRet));
			}
		}
		#endregion


		#region [Misc]

		public void RemoveTxnID(int ID)
		{
			_log.InfoFormat("RemoveTxnID({0})",new object[]{ID});
			lock (_taskListLock)
			{
				foreach (object task in _taskList)
				{
					if (task is byte[])
					{
						byte[] txnBuffer = (byte[])task;
						BytePeeker bp = new BytePeeker(txnBuffer);
						int txnId	= bp.PeekInt(4);
						if (txnId == ID)
						{
							// Only the first request with a matching id is removed, and the loop
							// ends at once because continuing a foreach over a changed list
							// throws.
							_taskList.Remove(txnBuffer);
							break;
						}
					}
				}
			}
		}
		#endregion

		#region [Add/Remove Asynchronous Receiver Delegate Functions]

		/// <summary>
		/// Raised on the worker thread, once for each reply built in ProcessTransaction.
		/// </summary>
		public event EventHandler<SendResponseArgs> OnSendResponse;
		#endregion
	}
}
