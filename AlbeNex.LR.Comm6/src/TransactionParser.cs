/*
 * Turns the byte stream from the scanner connection into typed transaction objects and hands them
 * to OnParsedTransaction subscribers on thread-pool threads. DataAvailable collects a fixed-size
 * header, then any ancillary bytes that header announces, and a transaction may take several calls
 * to arrive. Once a transaction is complete, FireTxn has CreateTxn pick a concrete transaction
 * class from the header's result code and fill it from the buffer. Scanner-info and version
 * replies are also watched so the firmware version can be fixed once per connection, and later
 * configuration and scan replies are parsed with that version. Parsed transactions are queued and
 * delivered one at a time, in the order they arrived.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

using System.IO;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Comm6
{
    internal class TransactionParser
    {
        private static ILog _log = LogManager.GetLogger();
        /// <summary>
        /// Reads header fields straight out of the receive buffer: the result code, the ancillary
        /// byte count and the transaction id. It is pointed at the buffer again before each use,
        /// because the buffer can be replaced by a larger one.
        /// </summary>
        BytePeeker _bp = new BytePeeker(null);

        /// <summary>
        /// Parsed transactions waiting for delivery. It is guarded by its own lock because the
        /// parsing thread enqueues while pool threads dequeue.
        /// </summary>
        Queue<ITxn> _incomingTxnQueue = new Queue<ITxn>();
        /// <summary>
        /// Starts signalled and acts as a one-at-a-time gate. Each delivery worker waits on it,
        /// dequeues, raises the event and then sets it again, so handlers never run concurrently
        /// and transactions leave the queue in arrival order.
        /// </summary>
        AutoResetEvent _eventTxnAvailable = new AutoResetEvent(true);

        /// <summary>
        /// Replaced when a version is detected and again on OnConnect, so callers should read the
        /// property each time rather than keep the returned reference.
        /// </summary>
        FirmwareVersion _firmwareVersion = new FirmwareVersion();
        public FirmwareVersion FirmwareVersion { get { return _firmwareVersion; } }

        // firmware version parsing variables
        ITxnVersion _txnVersion;
        /// <summary>
        /// The newest scanner-info and version replies seen since OnConnect; the firmware version
        /// is built once both are present.
        /// </summary>
        ITxnClrScannerInfo _txnScannerInfo;
        /// <summary>
        /// Set once the firmware version has been built. After that, later scanner-info and version
        /// replies are still remembered but do not rebuild it, until OnConnect clears this flag.
        /// </summary>
        bool _firmwareVersionSet;

        // parsing vars
        private Stream _stm;
        /// <summary>
        /// Bytes of the current transaction received so far, counting the header and the ancillary
        /// bytes together.
        /// </summary>
        private int _nBufferPos;
        /// <summary>
        /// Receive buffer reused for every transaction. It starts at header size and only ever
        /// grows, to fit the largest transaction received.
        /// </summary>
        private byte[] _txnBuffer;
        /// <summary>
        /// Ancillary byte count taken from the current header.
        /// </summary>
        int _nAuxByteCount;
        /// <summary>
        /// ReadingTxn collects the fixed header; ReadingAux collects the ancillary bytes the header
        /// announced.
        /// </summary>
        enum State { ReadingTxn, ReadingAux };
        private State _state;

        public TransactionParser(FirmwareVersion firmwareVersion)
        {
            // Sized for the header alone; DataAvailable enlarges it when a transaction carries
            // ancillary data.
            _txnBuffer = new byte[ClrTransaction.c_nBinarySize];
            _firmwareVersion = firmwareVersion;
        }

        /// <summary>
        /// Discards any partly received transaction, so the next bytes are taken as the start of a
        /// header. It takes the same lock as DataAvailable, so it cannot interleave with a read in
        /// progress.
        /// </summary>
        public void Reset()
        {
            lock (this)
            {
                _nBufferPos = 0;
                _state = State.ReadingTxn;
            }
        }

        /// <summary>
        /// Forgets what was learned about the firmware on a previous connection, so the version is
        /// detected again from the new connection's replies. Until then, transactions are parsed
        /// with a default FirmwareVersion.
        /// </summary>
        internal void OnConnect()
        {
            _txnVersion = null;
            _txnScannerInfo = null;
            _firmwareVersionSet = false;
            _firmwareVersion = new FirmwareVersion();
        }

        /// <summary>
        /// Each call reads as many bytes as the stream returns, up to what the current stage still
        /// needs. The stream must have been set through the Stream property first.
        /// </summary>
        public void DataAvailable()
        {
            lock (this)
            {
                if (_state == State.ReadingTxn)
                {
                    // Asks only for the bytes still missing from the header. A short read just
                    // advances the position, and the rest arrives on a later call.
                    int n = _stm.Read(_txnBuffer, _nBufferPos, ClrTransaction.c_nBinarySize - _nBufferPos);
                    _nBufferPos += n;

                    if (_nBufferPos == ClrTransaction.c_nBinarySize)
                    {
                        _bp.Set(_txnBuffer);
                        _nAuxByteCount = _bp.PeekInt(ClrTransaction.c_nOffsetAuxByteSize); //ClrStandardMod data ANcillaryByteCount
                        // Rejects a negative count, and any count so large that adding the header
                        // size would overflow int, before the count is used to size the buffer.
                        if (_nAuxByteCount < 0 || _nAuxByteCount > int.MaxValue - ClrTransaction.c_nBinarySize)
                        {
                            // The position is cleared before throwing, so the next call starts a
                            // fresh header instead of appending to this one. The exception
                            // propagates to whoever called DataAvailable.
                            int nBadCount = _nAuxByteCount;
                            _nBufferPos = 0;
                            _nAuxByteCount = 0;
                            throw new InvalidDataException("Invalid ancillary byte count " + nBadCount + " in transaction header");
                        }
                        // A header-only transaction is already complete. The position is cleared
                        // only after FireTxn, because parsing reads from the buffer.
                        if (_nAuxByteCount == 0)
                        {
                            FireTxn();
                            _nBufferPos = 0;
                        }
                        else
                        {
                            // Grows the buffer only when it is too small, copying the header
                            // across. For example, an ancillary count of 100 needs header size
                            // plus 100 bytes.
                            if (_txnBuffer.Length < _nAuxByteCount + ClrTransaction.c_nBinarySize)
                            {
                                byte[] arrTemp = new byte[_nAuxByteCount + ClrTransaction.c_nBinarySize];
                                Array.Copy(_txnBuffer, arrTemp, ClrTransaction.c_nBinarySize);
                                _txnBuffer = arrTemp;
                            }
                            // No return here. The ReadingAux branch below runs in this same call
                            // and reads whatever ancillary bytes are already available.
                            _state = State.ReadingAux;
                        }
                    }
                }
                if (_state == State.ReadingAux)
                {
                    // Asks for at most the bytes still missing up to header size plus ancillary
                    // count, so bytes belonging to the next transaction stay in the stream.
                    int n = _stm.Read(_txnBuffer, _nBufferPos, _nAuxByteCount + ClrTransaction.c_nBinarySize - _nBufferPos);
                    _nBufferPos += n;

                    // When the whole transaction is in, it is parsed, and the parser goes back to
                    // waiting for a header.
                    if (_nBufferPos == ClrTransaction.c_nBinarySize + _nAuxByteCount)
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
        /// Attaching a stream also discards any partial transaction left from a previous stream.
        /// </summary>
        public Stream Stream { set { _stm = value; Reset(); } }

        /// <summary>
        /// Parses the buffered transaction, updates firmware detection, queues the result and
        /// schedules one pool work item, so each queued transaction gets its own worker. It runs
        /// under the lock taken in DataAvailable.
        /// </summary>
        void FireTxn()
        {
            ITxn txn = CreateTxn();
            if (txn == null)
                return;

            if (_log.IsDebugEnabled)
            {
                string str = txn.GetType().ToString();
                // Keeps only the part of the type name after the last dot for the log line.
                str = str.Substring(str.LastIndexOf('.') + 1);
                _log.DebugFormat("Received {0} {1} (id={2})", txn.ClrCode.ToString(), str, txn.Id);
            }

            // Runs before the transaction is queued, so any transaction later in the stream is
            // parsed with the updated firmware version.
            HandleFirmwareVersionMessages(txn);

            lock (_incomingTxnQueue)
            {
                _incomingTxnQueue.Enqueue(txn);
            }

            ThreadPool.QueueUserWorkItem(ParsedTransactionWorker);
        }

        /// <summary>
        /// Remembers the newest scanner-info and version replies. Once both have arrived, it builds
        /// the firmware version a single time. It prefers the features XML of the scanner-info
        /// reply; otherwise it combines the scanner type with the version's major, minor, revision
        /// and version type.
        /// </summary>
        private void HandleFirmwareVersionMessages(ITxn txn)
        {
            if (txn.ClrCode == ClrCode.ClrScannerInfo)
                _txnScannerInfo = txn as ITxnClrScannerInfo;
            if (txn.ClrCode == ClrCode.ClrVersion)
                _txnVersion = txn as ITxnVersion;

            if (_firmwareVersionSet)
                return;
            if (_txnScannerInfo == null || _txnVersion == null)
                return;

            ITxnClrScannerInfo6 txnScannerInfo6 = (ITxnClrScannerInfo6)_txnScannerInfo;

            if (txnScannerInfo6 != null && txnScannerInfo6.FeaturesXml != null)
            {
                _firmwareVersion = new ScannerInfoParser(txnScannerInfo6.FeaturesXml).FirmwareVersion;
                _log.Info("TransactionParser found firmware version to be " + _firmwareVersion.VersionLongString + " from ScannerInfo xml");
            }
            else
            {
                _firmwareVersion = new FirmwareVersion(
                    _txnScannerInfo.ScannerType,
                    _txnVersion.MajorVersion,
                    _txnVersion.MinorVersion,
                    _txnVersion.Revision,
                    _txnVersion.VerType); //this is VerType!  not BLPType
                _log.Info("TransactionParser found firmware version to be " + _firmwareVersion.VersionLongString + " from TxnVersion");
            }
            _firmwareVersionSet = true;
        }

        /// <summary>
        /// Each work item delivers at most one transaction. The gate is taken before dequeuing, so
        /// whichever item dequeues first also raises its event first, which keeps delivery order
        /// equal to queue order.
        /// </summary>
        void ParsedTransactionWorker(object prm)
        {
            try
            {
                _eventTxnAvailable.WaitOne();
                try
                {
                    ITxn txn = null;
                    lock (_incomingTxnQueue)
                    {
                        if (_incomingTxnQueue.Count > 0)
                        {
                            txn = _incomingTxnQueue.Dequeue();
                        }
                    }

                    // With no handler attached, nothing is raised and the dequeued transaction is
                    // dropped.
                    if (txn != null && OnParsedTransaction != null)
                    {
                        OnParsedTransaction(this, new TxnEventArgs(txn));
                    }
                }
                finally
                {
                    // Reopens the gate even when a handler throws, so later workers are not
                    // blocked forever.
                    _eventTxnAvailable.Set();
                }
            }
            catch (Exception ex)
            {
                // Handler exceptions are reported here instead of escaping on a pool thread.
                MError.Dismiss("Exception in ParsedTransactionWorker!", ex);
            }


        }

        // Main txn parsing routine.
        ITxn CreateTxn()
        {
            // Re-points the peeker, because DataAvailable may have swapped in a larger buffer
            // after its own Set call. The method always returns a transaction: a matching class,
            // TxnUnknown for an unlisted code, or TxnError when parsing throws.
            _bp.Set(_txnBuffer);

            ITxn txn = null;

            try
            {
                // The header's result code yields both the command code and the success flag.
                int iHResult = _bp.PeekInt(ClrTransaction.c_nOffsetHresult);
                ClrCode clrCode = ClrTransaction.ClrCodeFromHresult(iHResult);
                bool bSuccess = ClrTransaction.SuccessFromHresult(iHResult);

                switch (clrCode)
                {
                    case ClrCode.ClrVersion: txn = new TxnVersion(); break;

                    // New config
                    case ClrCode.ClrConfigure:
                    // Configuration and scan replies take the firmware version known so far. Until
                    // both scanner-info and version replies have arrived on this connection, that
                    // is the default from OnConnect or the constructor.
                    case ClrCode.ClrGetConfiguration: txn = new TxnClrConfiguration(_firmwareVersion); break;

                    // Mods with X, Y, Z
                    case ClrCode.ClrGoto:
                    case ClrCode.ClrAlign:
                    case ClrCode.ClrGetStatus:
                    case ClrCode.ClrReset:
                    case ClrCode.ClrMove:
                    case ClrCode.ClrNull:
                    // The pointing moves and the autofocus are answered with the position reached as well.
                    case ClrCode.POINT:
                    case ClrCode.MOVE_INCREMENTAL:
                    case ClrCode.AUTOFOCUS:
                    case ClrCode.ClrSetFilterReposition: txn = new TxnClrPosition(clrCode); break;

                    // Mods with target types that have individual parsers
                    case ClrCode.ClrMeasure:
                        // Measure replies are split further by the target type stored at byte
                        // offset 84 of the buffer.
                        TargetType targetType = (TargetType)_bp.PeekEnum(84);
                        switch (targetType)
                        {
                            case TargetType.SpiralScan: txn = new TxnClrMeasureSpiral(clrCode, targetType); break;
                            case TargetType.TrihedralFixture: txn = new TxnClrMeasureTrihedral(); break;
                            case TargetType.UserPatternMetrology: txn = new TxnClrMeasureUserPatternMetrology(clrCode, targetType); break;
                            case TargetType.RetroReflector: txn = new TxnClrMeasureRetroReflector(); break;
                            default: txn = new TxnClrMeasure(); break;
                        }
                        break;

                    // Mods with target types that have individual parsers
                    case ClrCode.ClrMeasureSimple:
                        // Reads the same offset as ClrMeasure but maps it differently. Standard
                        // targets and unlisted types both get the generic measure class, which
                        // carries the code and the target type.
                        TargetType targetType2 = (TargetType)_bp.PeekEnum(84);
                        switch (targetType2)
                        {
                            case TargetType.PositioningTarget:
                            case TargetType.CrossPattern:
                            case TargetType.CircularBarStyle:
                            case TargetType.MultiDirectionScaleBar:
                            case TargetType.SingleDirectionScaleBar:
                                txn = new TxnClrMeasure(clrCode, targetType2);
                                break;
                            case TargetType.FeatureHole: txn = new TxnClrMeasureTape(); break;
                            case TargetType.SphereFit: txn = new TxnClrMeasureSphereFit(); break;
                            case TargetType.ScanPath: txn = new TxnClrMeasureScanPath(); break;
                            case TargetType.ToolingBallDefocus: txn = new TxnClrMeasureToolingBallDefocus(); break;
                            case TargetType.TRIHEDRAL: txn = new TxnClrMeasureTrihedral(); break;
                            case TargetType.RETROREFLECTR: txn = new TxnClrMeasureRetroReflector(); break;
                            default: txn = new TxnClrMeasure(clrCode, targetType2); break;
                        }
                        break;

                    // Scan
                    case ClrCode.ClrScan:
                    // Scan replies are also parsed with the current firmware version.
                    case ClrCode.ClrSimpleScan: txn = new TxnClrScan(_firmwareVersion); break;

                    // Section cut
                    case ClrCode.ClrSectionCut: txn = new TxnClrSectionCut(); break;

                    // Focus limits
                    case ClrCode.ClrGetFocusLimits:
                    case ClrCode.GET_FOCUS_RANGE:
                    case ClrCode.ClrSetFocusLimits: txn = new TxnClrFocusLimits(); break;

                    // Chart
                    case ClrCode.ClrChart: txn = new TxnClrChart(); break;

                    // Measured Scan Data
                    case ClrCode.ClrScanData: txn = new TxnClrScanData(); break;
                    case ClrCode.ClrStareScanData: txn = new TxnClrStareScanData(); break;
    				case ClrCode.ClrDopplerAccelerationStreamData: txn = new TxnClrDopplerAccelerationStreamData(); break;

                    // Linearization
                    case ClrCode.ClrLinearize:
                    case ClrCode.ClrLinearization:
                    case ClrCode.ClrLinearizeTargetDetector:
                        txn = new TxnClrLinearization();
                        break;

                    // Config Ids
                    case ClrCode.ClrGetProbeList: txn = new TxnConfigIds(); break;

                        // Laser Intensity(voltage)
                    case ClrCode.ClrGetLaserIntensity:
                    case ClrCode.ClrSetLaserIntensity:
                        txn = new TxnLaserIntensity(clrCode);
                        break;

                    // Optics Setup
                    case ClrCode.ClrGetSignalProcessing:
                    case ClrCode.SigProc:
                    case ClrCode.ClrGetLensConfiguration:
                    case ClrCode.ClrGetPmac2LensConfiguration:
                        txn = new TxnClrSigProc();
                        break;

                    // Environment
                    case ClrCode.ClrGetEnvironment:
                    case ClrCode.ClrGetEnvironment2:
                    case ClrCode.ClrGetEnvironment2MC:
                        txn = new TxnClrEnvironment();
                        break;

                    case ClrCode.ClrGetEnvironmentEx:
                        txn = new TxnClrEnvironmentGeneric();
                        break;

                    case ClrCode.ClrWideFieldCameraGetEnv:
                        txn = new TxnClrEnvironmentGeneric();
                        break;

                    // External Probes
                    case ClrCode.ClrGetExternalProbes:
                    case ClrCode.ClrGetProbeCacheStatus:
                        txn = new TxnClrExtProbes();
                        break;

                    // Camera Set/Get Focus
                    case ClrCode.ClrCameraGetFocus:
                    case ClrCode.ClrCameraSetFocus:
                        txn = new TxnClrCameraFocus();
                        break;

                    // Camera Set/Get Zoom
                    case ClrCode.ClrCameraGetZoom:
                    case ClrCode.ClrCameraSetZoom:
                        txn = new TxnClrCameraZoom();
                        break;

                    // Camera get auto focus
                    case ClrCode.ClrGetAutoFocus:
                        txn = new TxnClrCameraAutoFocus();
                        break;

                    // Camera set zoom (new) factor.
                    case ClrCode.ClrCameraSetZoomFactor:
                        txn = new TxnClrCameraZoomFactor();
                        break;

                    case ClrCode.ClrScannerInfo:
                        txn = new TxnClrScannerInfo();
                        break;

                    case ClrCode.ClrSetHostName:
                        txn = new TxnClrHostName();
                        break;

                    case ClrCode.ClrEnableRedLaserFocus:
                        txn = new TxnClrEnableRedLaserFocus();
                        break;

                    case ClrCode.ClrFocusStageLateralMove:
                    case ClrCode.ClrSimpleFocusStageLateralMove:
                    case ClrCode.ClrFocusStageMove:
                    case ClrCode.ClrFocusStageHomeAction:
                    case ClrCode.GET_FOCUS: case ClrCode.GET_FOCUS_MAXRANGE:
                        txn = new TxnClrFocusStage();
                        break;

                    // Embedded Disk Space
                    case ClrCode.ClrEmbeddedDiskSpace:
                        txn = new TxnClrEmbeddedDiskSpace();
                        break;

                    // Generate System Report/Generate System Snapshot
                    case ClrCode.ClrGenerateSystemReport:
                    case ClrCode.ClrGenerateSystemSnapshot:
                        txn = new TxnClrGenerateSR();
                        break;

                    // Default response
                    case ClrCode.ClrText:
                        txn = new TxnClrText();
                        break;

                    // Measured Motion Data
                    case ClrCode.ClrMotion:
                        txn = new TxnClrMotionData();
                        break;

                    // Measured Motion File
                    case ClrCode.ClrMotionSaveFile:
                        txn = new TxnClrMotionFile();
                        break;

                    // Motion Control Version
                    case ClrCode.ClrMotionControlVersion:
                        txn = new TxnClrMotionControlVersion();
                        break;

                    // Get Hardware State
                    case ClrCode.ClrGetHardwareState:
                        txn = new TxnHardwareState();
                        break;

                    // Measured Position Data
                    case ClrCode.ClrPositionStream:
                        txn = new TxnClrPositionStream();
                        break;

                    // Amplifier switched, axis homed (the axis number is read from the body)
                    case ClrCode.SetAmp: txn = new TxnClrSetAmp(); break;
                    case ClrCode.CLR_HOME_AXIS: txn = new TxnClrHomeAxis(AxisType.AXIS_Y); break;

					// Get Read Head Separation
                    case ClrCode.ClrGetReadHeadSeparation:
                        txn = new TxnClrReadHeadSeparation();
                        break;

                    // Json Encapsulated Clr Transaction
                    case ClrCode.ClrHome:
                        txn = new TxnClrHome();
                        break;
                    case ClrCode.ClrJson:
                    case ClrCode.ClrGenericJson:
                        txn = new TxnClrJson(clrCode);
                        break;
                    case ClrCode.ClrSecure:
                        txn = new TxnClrSecure();
                        break;
                    case ClrCode.ClrJsonEx:
                    case ClrCode.ClrGenericJsonEx:
                        txn = new TxnClrJson(clrCode);
                        break;
                    case ClrCode.ClrCameraJson: txn = new TxnClrCameraJson(); break;
                    
                    case ClrCode.ClrGetFanStatus:
                    case ClrCode.ClrGetSensorPower:
                    case ClrCode.ClrSetSensorPower:
                        txn = new TxnClrFanStatus(clrCode);
                        break;

                    // DEFAULT
                    default:
                        // Unlisted codes still produce a transaction, so the reply is delivered
                        // rather than lost.
                        txn = new TxnUnknown(clrCode);
                        break;
                }

                ((Txn)txn).Success = bSuccess;
                // Fills the chosen object from the receive buffer.
                ClrTransaction.FillTxnFromBuffer(txn, _txnBuffer);
            }
            catch (Exception ex)
            {
                // On any parsing failure the caller still gets a transaction: an error carrying
                // the command code, success flag and transaction id peeked from the header.
                txn = new TxnError(ClrError.ECR_NET_PARSER_EXCEPTION, "CLR.NET Error Parsing Transaction (check log for details)");
                try
                {
                    TxnError te = txn as TxnError;
                    int iHResult = _bp.PeekInt(ClrTransaction.c_nOffsetHresult);
                    te.Success = ClrTransaction.SuccessFromHresult(iHResult);
                    te.ClrCode = ClrTransaction.ClrCodeFromHresult(iHResult);
                    te.Id = _bp.PeekInt(ClrTransaction.c_nOffsetTransId);
                }
                catch (Exception ex2)
                {
                    // A failure while peeking those header fields is reported on its own and
                    // leaves the error with whatever fields were already set.
                    MError.Dismiss("Error parsing details from error transaction!", ex2);
                }

                // The original parsing exception is reported after the error transaction has been
                // prepared.
                MError.Dismiss("Error parsing transaction!", ex);
            }


            return txn;
        }

        /// <summary>
        /// Raised on a pool thread, one transaction at a time in arrival order, not on the thread
        /// that called DataAvailable.
        /// </summary>
        internal event EventHandler<TxnEventArgs> OnParsedTransaction;
    }
}
