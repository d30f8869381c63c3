/*
 * Queues raw request buffers from clients and answers them one at a time on a worker thread,
 * acting as a simulated instrument. AddTaskToList and RemoveTxnID change a list guarded by a
 * static lock. StartProcessingTaskList runs a worker that takes buffers from the head of the list,
 * oldest first, until the list is empty or a stop is requested. Each buffer is decoded by its
 * leading code and applied to the LaserRadar instance, and the reply goes out through
 * OnSendResponse. Long operations such as scans, measurements and linearization are handed to
 * LaserRadar with the request's ID and code and get no reply here.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Simulator5
{
    internal class TxnHandler
    {
        /// <summary>
        /// One logger shared by every instance, used to trace queued, processed, stopped and
        /// removed requests and to record failures.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger();

        /// <summary>
        /// Static, so every TxnHandler in the process shares this one lock on its own task list,
        /// not just this instance.
        /// </summary>
        private static Object _taskListLock = new Object();

        /// <summary>
        /// Volatile, so a stop set by StopProcessingTaskList or StopLaserRadar on another thread is
        /// seen by the worker's loop check without a lock.
        /// </summary>
        private volatile bool _stopTaskListProcessing;

        /// <summary>
        /// Reference to the Simulator instance.
        /// </summary>
        private LaserRadar _laserRadar;

        /// <summary>
        /// Holds only the most recently started worker, the one StopProcessingTaskList joins; null
        /// when none was started or after a stop.
        /// </summary>
        private Thread _processTaskListThread;

        /// <summary>
        /// Raised on the worker thread, inside the processing lock, once for each reply;
        /// subscribers must not block for long or later requests wait.
        /// </summary>
        public event EventHandler<SendResponseArgs> OnSendResponse;

        /// <summary>
        /// A snapshot read without the list lock, so a concurrent add or take can change it right
        /// after it returns.
        /// </summary>
        public bool TaskListEmpty
        {
            get
            {
                // Returns true when no request is left waiting; a request the worker has already
                // taken is no longer counted.
                return _taskList.Count == 0;
            }
        }

        /// <summary>
        /// Starts with no buffer and is pointed at each request with Set before any read; every
        /// read in ProcessTransaction goes through it.
        /// </summary>
        private BytePeeker _bp = new BytePeeker( null );
        /// <summary>
        /// Serializes ProcessTransaction across worker threads, since all of them share the one
        /// peeker above.
        /// </summary>
        private readonly object _processLock = new object();

        /// <summary>
        /// Requests wait here oldest first: AddTaskToList appends at the end and the worker takes
        /// index 0.
        /// </summary>
        private List<byte[]> _taskList = new List<byte[]>();
        
        /// <summary>
        /// The handler does not own the simulator; every request is applied to the instance passed
        /// in here.
        /// </summary>
        public TxnHandler( LaserRadar laserRadar )
        {
            _laserRadar = laserRadar;
        }

        public void AddTaskToList( byte[] task )
        {
            // The first four bytes hold an HRESULT-style value that encodes the command code. Here
            // it is decoded only for logging, with a peeker of its own: this runs on the receive
            // thread while a worker may be reading the shared one.
            ClrCode code = ClrTransaction.ClrCodeFromHresult( new BytePeeker( task ).PeekInt( 0 ) );
            _log.InfoFormat( "AddTaskToList( code: {0} )", code );

            lock ( _taskListLock )
            {
                // Appended without any check on the ID, so two requests with the same ID can both
                // wait in the list.
                _taskList.Add( task );
            }
        }

        /// <summary>
        /// Worker body: it exits once the list is empty, so StartProcessingTaskList has to be
        /// called again for requests added after that.
        /// </summary>
        private void ProcessTaskList()
        {
            // Clearing the flag here means a stop set before this worker began is discarded and
            // does not end it.
            _stopTaskListProcessing = false;

            // Stops between requests, never during one: a request already handed to
            // ProcessTransaction always runs to its end.
            while ( _taskList.Count > 0 && !_stopTaskListProcessing )
            {
                byte[] txnBuffer;
                // Taking the head and removing it happen under the lock, so RemoveTxnID can never
                // drop a buffer that is already being handled. The count is read again there:
                // RemoveTxnID or another worker may have emptied the list since the check above.
                lock ( _taskListLock )
                {
                    if ( _taskList.Count == 0 )
                        break;
                    txnBuffer = _taskList[0];
                    // Removing at index 0 shifts the rest down, so requests are handled in the
                    // order they were added.
                    _taskList.RemoveAt( 0 );
                }

                // Workers started by earlier calls may still run; they take turns, since the
                // transaction is read through the shared peeker.
                lock ( _processLock )
                {
                    _bp.Set( txnBuffer );
                    ProcessTransaction( txnBuffer );
                }
            }
        }

        public void StartProcessingTaskList()
        {
            // Each call starts a new thread and replaces the stored reference; only the newest one
            // is joined on stop.
            _processTaskListThread = new Thread( ProcessTaskList );
            _processTaskListThread.Start();
        }

        public void StopProcessingTaskList()
        {
            // With no worker started, or after an earlier stop cleared the reference, this does
            // nothing.
            if ( _processTaskListThread != null )
            {
                _stopTaskListProcessing = true;
                // Blocks the caller until the worker finishes the request it holds and leaves its
                // loop.
                _processTaskListThread.Join();
                _processTaskListThread = null;
            }
        }

        /// <summary>
        /// Process the command in message buffer and send reply.
        /// </summary>
        private void ProcessTransaction( byte[] txnBuffer )
        {
            // Set again here, so the peeker holds this buffer even when this method is reached by
            // another path than ProcessTaskList.
            _bp.Set( txnBuffer );
            try
            {
                // Any exception from a short buffer or a failed decode goes to the catch below,
                // which still answers the client.
                int hresult = _bp.PeekInt( 0 );
                ClrCode code = ClrTransaction.ClrCodeFromHresult( hresult );
                int id = _bp.PeekInt( 4 );
                _log.InfoFormat( "ProcessTransaction( code: {0}, id: {1} )", code, id );                

                // Capture current transaction ID.
                _laserRadar.CurrentTxnID = _bp.PeekInt( 4 );
                
                // A default reply object; every case that reaches the send replaces it, so this
                // one is only a placeholder.
                ClrTransaction response = new ClrTransaction();
                switch ( code )
                {
                    case ClrCode.AveragingSet:
                    case ClrCode.AveragingGet:
                    case ClrCode.EnableLaserScanSet:
                    case ClrCode.EnableLaserScanGet:
                    case ClrCode.EnableSaveLaserPointsSet:
                    case ClrCode.EnableSaveLaserPointsGet:
                    case ClrCode.LaserScanIsEnabledGet:
                    case ClrCode.LaserPointsSaveIsEnabledGet:
                        // These codes do nothing but pass the ID back.
                        TxnUnknown txnUnknown = new TxnUnknown( code );
                        txnUnknown.Id = id;
                        response = new ClrTransaction( txnUnknown );
                        break;

                    case ClrCode.TemperatureSensorInfoGet:
                        TxnClrScannerInfo scannerInfo = new TxnClrScannerInfo();
                        scannerInfo.ScannerType = _laserRadar.FirmwareVersion.ScannerType;

                        // The MCE revision is taken from the TemperatureProbes configuration, key
                        // MceRev in section Scanner Information.
                        ICfgGeneric mceConfig = _laserRadar.GetConfigObj( ConfigType.TemperatureProbes );
                        int mceRev = 2;
                        // MceRev is set only when the stored text parses as an integer; otherwise
                        // scannerInfo keeps the value its own constructor gave it.
                        if ( int.TryParse( mceConfig["Scanner Information", "MceRev"], out mceRev ) )
                        {
                            scannerInfo.MceRev = mceRev;
                        }
                        scannerInfo.Id = id;
                        response = new ClrTransaction( scannerInfo );
                        break;

                    case ClrCode.GetVersion:
                        // The reply is built from LaserRadar's FirmwareVersion and given the
                        // request's code, so the client can match the reply.
                        TxnVersion versionInfo = new TxnVersion( _laserRadar.FirmwareVersion );
                        versionInfo.ClrCode = code;
                        versionInfo.Id = id;
                        response = new ClrTransaction( versionInfo );
                        break;

                    case ClrCode.GetMotionControlVersion:
                        TxnClrMotionControlVersion motionControlVersion = new TxnClrMotionControlVersion( _laserRadar.MotionControlVersion );
                        motionControlVersion.Id = id;
                        response = new ClrTransaction( motionControlVersion );
                        break;

                    case ClrCode.MountGet:
                        // The position reply is created with the current code, so cases that goto
                        // this label answer with their own code, not MountGet.
                        TxnClrPosition currentPosition = new TxnClrPosition( code );
                        // Set takes range first, then az and el, unlike the AzElRange constructor
                        // used below, which takes az, el, range.
                        currentPosition.Set( _laserRadar.Position.Range, _laserRadar.Position.Az, _laserRadar.Position.El );
                        currentPosition.Id = id;
                        response = new ClrTransaction( currentPosition );
                        break;

                    case ClrCode.AmpSet:
                        ITxn transaction = new TxnClrSetAmp();
                        // The two-argument ClrTransaction is built from the request buffer around
                        // the empty transaction object, and the code then reads the request's
                        // values from that same object. The same pattern is used by every case
                        // below that decodes a request.
                        ClrTransaction clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrSetAmp setAmp = transaction as TxnClrSetAmp;
                        setAmp.Id = id;
                        // The decoded request object becomes the reply, so its values go back to
                        // the client together with the ID.
                        response = new ClrTransaction( setAmp );                        
                        break;
                        
                    case ClrCode.LinearizationStart:
                    case ClrCode.QuickLinearizationStart:
                        // Call linearize.
                        _laserRadar.Linearize( id, code );
                        // Don't send response.
                        return;

                    case ClrCode.LaserIntensitySet:
                        transaction = new TxnLaserIntensity( code );
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnLaserIntensity txnLaserIntensity = transaction as TxnLaserIntensity;
                        // Applied before the reply is built, so a get that follows sees the new
                        // intensity.
                        _laserRadar.LaserIntensity = txnLaserIntensity.Intensity;
                        txnLaserIntensity.Id = id;
                        response = new ClrTransaction( txnLaserIntensity );
                        break;

                    case ClrCode.LaserIntensityGet:
                        txnLaserIntensity = new TxnLaserIntensity( code );
                        txnLaserIntensity.Intensity = _laserRadar.LaserIntensity;
                        txnLaserIntensity.Id = id;
                        response = new ClrTransaction( txnLaserIntensity );
                        break;

                    case ClrCode.MotionDataSet:
                        transaction = new TxnClrMotionData();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrMotionData motionData = transaction as TxnClrMotionData;
                        motionData.Id = id;
                        // As with AmpSet, the decoded motion data is echoed back with the ID.
                        response = new ClrTransaction( motionData );
                        break;
                    
                    case ClrCode.MotionDataSetFromFile:
                        transaction = new TxnClrMotionFile();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrMotionFile motionFile = transaction as TxnClrMotionFile;
                        motionFile.Id = id;
                        response = new ClrTransaction( motionFile );
                        break;

                    case ClrCode.SigProcTempMeasurements:
                        // Answers from the environment data LaserRadar last holds; no new reading
                        // is taken, and the object gets this request's code and ID.
                        TxnClrEnvironment txnEnv = _laserRadar.MostRecentEnv;
                        txnEnv.ClrCode = code;
                        txnEnv.Id = id;
                        response = new ClrTransaction( txnEnv );
                        break;

                    case ClrCode.ExtProbeTemp:
                        TxnClrExtProbes txnExtProbes = _laserRadar.MostRecentExtProbes;
                        txnExtProbes.Id = id;
                        response = new ClrTransaction( txnExtProbes );
                        break;

                    case ClrCode.SigProcSet:
                        transaction = new TxnClrSigProc();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrSigProc sigProc = transaction as TxnClrSigProc;
                        // The Set flag chooses the direction: true writes the request into the
                        // simulator, false fills the object from it.
                        if ( sigProc.Set )
                        {
                            _laserRadar.SetSigProc( sigProc );
                        }
                        else
                        {
                            _laserRadar.GetSigProc( sigProc );
                        }
                        // The flag is inverted in the reply; for example, a request with Set true
                        // was applied and comes back with Set false.
                        sigProc.Set = !sigProc.Set;
                        sigProc.Id = id;
                        response = new ClrTransaction( sigProc );
                        break;
                    
                    case ClrCode.ConfigurationGet:
                        // Need to get the type of configuration concerned.
                        ConfigType configType = (ConfigType)_bp.PeekEnum( 8 );

                        // Wraps the stored configuration object for that type and sends it back
                        // with the request's code and ID.
                        TxnClrConfiguration txnClrConfig = new TxnClrConfiguration( _laserRadar.GetConfigObj( configType ) );
                        txnClrConfig.ClrCode = code;
                        txnClrConfig.Id = id;
                        response = new ClrTransaction( txnClrConfig );
                        break;

                    case ClrCode.ConfigurationSet:
                        // Need to get the type of configuration concerned.
                        configType = (ConfigType)_bp.PeekEnum( 8 );
                        // Takes the object now stored for this type; the received text is loaded
                        // into it and it is then stored back.
                        CfgGeneric cfgGeneric = _laserRadar.GetConfigObj( configType ) as CfgGeneric;
                        
                        // Built with the firmware version before the request buffer is decoded
                        // into it.
                        transaction = new TxnClrConfiguration( _laserRadar.FirmwareVersion );
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        txnClrConfig = transaction as TxnClrConfiguration;
                        txnClrConfig.ClrCode = code;
                        // The received configuration arrives as text in ConfigData and is parsed
                        // by FromString into the stored object.
                        cfgGeneric.FromString( txnClrConfig.ConfigData.ToString() );
                        // Set the new configuration object.
                        _laserRadar.SetConfigObj( configType, cfgGeneric );
                        response = new ClrTransaction( txnClrConfig );
                        break;

                    case ClrCode.ConfigurationIdsGet:
                        TxnConfigIds txnConfigIds = new TxnConfigIds();
                        // The reply carries a copy of every configuration ID in the simulator's
                        // list, in list order.
                        txnConfigIds.ConfigIds.AddRange( _laserRadar.ConfigIdList );
                        txnConfigIds.Id = id;
                        response = new ClrTransaction( txnConfigIds );
                        break;

                    case ClrCode.CameraEnableAutoFocusSet:
                        transaction = new TxnClrCameraAutoFocus();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrCameraAutoFocus txnClrAutofocus = transaction as TxnClrCameraAutoFocus;
                        // The received autofocus flag is stored on the simulator, and the decoded
                        // request is echoed back with the ID.
                        _laserRadar.CameraEnableAutofocus = txnClrAutofocus.AutoFocusEnabled;
                        txnClrAutofocus.Id = id;
                        response = new ClrTransaction( txnClrAutofocus );    
                        break;

                    case ClrCode.CameraSetFocusSet:
                        transaction = new TxnClrCameraFocus();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrCameraFocus txnClrCameraFocus = transaction as TxnClrCameraFocus;
                        // The new focus is stored, and the reply below reads it back from the
                        // simulator rather than echoing the request object.
                        _laserRadar.CameraFocus = txnClrCameraFocus.CameraFocus;

                        TxnClrCameraFocus txnClrCameraFocusResponse = new TxnClrCameraFocus();
                        txnClrCameraFocusResponse.CameraFocus = _laserRadar.CameraFocus;
                        txnClrCameraFocusResponse.ClrCode = code;
                        txnClrCameraFocusResponse.Id = id;
                        response = new ClrTransaction( txnClrCameraFocusResponse );
                        break;

                    // Reports the focus the simulator holds now, stamped with this get's code and
                    // ID.
                    case ClrCode.CameraSetFocusGet:
                        TxnClrCameraFocus txnClrCameraFocusGet = new TxnClrCameraFocus();
                        txnClrCameraFocusGet.CameraFocus = _laserRadar.CameraFocus;
                        txnClrCameraFocusGet.ClrCode = code;
                        txnClrCameraFocusGet.Id = id;
                        response = new ClrTransaction( txnClrCameraFocusGet );
                        break;

                    case ClrCode.CameraSetZoomSet:
                        transaction = new TxnClrCameraZoom();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrCameraZoom txnClrCameraZoom = transaction as TxnClrCameraZoom;
                        // Same pattern as focus: store the zoom, then reply with the zoom read
                        // back from the simulator.
                        _laserRadar.CameraZoom = txnClrCameraZoom.CameraZoom;

                        TxnClrCameraZoom txnClrCameraZoomResponse = new TxnClrCameraZoom();
                        txnClrCameraZoomResponse.CameraZoom = _laserRadar.CameraZoom;
                        txnClrCameraZoomResponse.ClrCode = code;
                        txnClrCameraZoomResponse.Id = id;
                        response = new ClrTransaction( txnClrCameraZoomResponse );
                        break;

                    // Reports the zoom the simulator holds now, stamped with this get's code and
                    // ID.
                    case ClrCode.CameraSetZoomGet:
                        TxnClrCameraZoom txnClrCameraZoomGet = new TxnClrCameraZoom();
                        txnClrCameraZoomGet.CameraZoom = _laserRadar.CameraZoom;
                        txnClrCameraZoomGet.ClrCode = code;
                        txnClrCameraZoomGet.Id = id;
                        response = new ClrTransaction( txnClrCameraZoomGet );
                        break;

                    case ClrCode.CameraSetZoomFactorSet:
                        transaction = new TxnClrCameraZoomFactor();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrCameraZoomFactor txnClrCameraZoomFactor = transaction as TxnClrCameraZoomFactor;
                        // The factor scales the current zoom rather than replacing it; for
                        // example, zoom 2 with factor 1.5 becomes 3.
                        _laserRadar.CameraZoom = _laserRadar.CameraZoom * txnClrCameraZoomFactor.CameraZoomFactor;

                        // The reply uses the plain zoom transaction carrying the resulting zoom,
                        // under the factor request's code.
                        TxnClrCameraZoom txnClrCameraZoomFactorResponse = new TxnClrCameraZoom();
                        txnClrCameraZoomFactorResponse.CameraZoom = _laserRadar.CameraZoom;
                        txnClrCameraZoomFactorResponse.ClrCode = code;
                        txnClrCameraZoomFactorResponse.Id = id;
                        response = new ClrTransaction( txnClrCameraZoomFactorResponse );

                        break;
                    case ClrCode.SetFocusLimits:
                        transaction = new TxnClrFocusLimits();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrFocusLimits txnFocusLimits = transaction as TxnClrFocusLimits;
                        // The new limits are applied, and the goto then answers with the limits
                        // read back, under the SetFocusLimits code.
                        _laserRadar.SetFocusLimits( txnFocusLimits.MinLimit, txnFocusLimits.MaxLimit );                       
                        goto case ClrCode.GetFocusLimits;

                    case ClrCode.GetFocusLimits:
                        // Built with the current code, so cases that goto this label answer with
                        // their own code.
                        TxnClrFocusLimits txnFocusLimitsGet = new TxnClrFocusLimits( code );
                        txnFocusLimitsGet.MinLimit = _laserRadar.MinFocusLimit;
                        txnFocusLimitsGet.MaxLimit = _laserRadar.MaxFocusLimit;
                        txnFocusLimitsGet.Id = id;
                        response = new ClrTransaction( txnFocusLimitsGet );
                        break;
                    case ClrCode.CameraSetRedLaserFocusEnabledSet:
                        transaction = new TxnClrEnableRedLaserFocus();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrEnableRedLaserFocus txnEnableRedLaserFocus = transaction as TxnClrEnableRedLaserFocus;
                        // The received enable flag is stored on the simulator, and the decoded
                        // request is echoed back with the ID.
                        _laserRadar.EnableRedLaserFocus = txnEnableRedLaserFocus.Enable;
                        txnEnableRedLaserFocus.Id = id;
                        response = new ClrTransaction( txnEnableRedLaserFocus );
                        break;

                    case ClrCode.SetFocusStageValue:
                        transaction = new TxnClrFocusStage();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrFocusStage txnFocusStage = transaction as TxnClrFocusStage;
                        // Only the laser type is taken from this request; the goto replies with
                        // the full focus stage state.
                        _laserRadar.ActiveFocus = txnFocusStage.LaserType;
                        goto case ClrCode.GetFocusStageValue;

                    case ClrCode.SetCurrentFocusStageValue:
                        transaction = new TxnClrFocusStage();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrFocusStage txnCurrentFocusStage = transaction as TxnClrFocusStage;
                        // Only the current focus is taken from this request; the reply again comes
                        // from the GetFocusStageValue builder.
                        _laserRadar.FocusPosition = txnCurrentFocusStage.CurrentFocus;
                        goto case ClrCode.GetFocusStageValue;

                    case ClrCode.GetCurrentFocusStageValue:
                        // Answers with the same focus stage reply as GetFocusStageValue, but under
                        // this request's code.
                        goto case ClrCode.GetFocusStageValue;             

                    case ClrCode.RunAutofocus:
                        // Call autofocus
                        _laserRadar.Autofocus();
                        goto case ClrCode.MountGet;

                    case ClrCode.MountSet:
                        transaction = new TxnClrPosition();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrPosition newPosition = transaction as TxnClrPosition;
                        // Absolute move: az, el and range all come from the request.
                        AzElRange newAzElRange = new AzElRange( newPosition.Az, newPosition.El, newPosition.Range );
                        _laserRadar.MoveLaserRadar( newAzElRange, newPosition.Speed );
                        goto case ClrCode.MountGet;
                    
                    case ClrCode.MountIncrement:
                        transaction = new TxnClrPosition();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrPosition adjustPosition = transaction as TxnClrPosition;
                        // Relative move: the request's az and el are offsets added to the current
                        // position, and the range stays as it is. For example, current az 10 and
                        // el 5 with offsets 2 and -1 give a target of az 12, el 4.
                        AzElRange adjustAzElRange = new AzElRange( _laserRadar.Position.Az + adjustPosition.Az, 
                                                                   _laserRadar.Position.El + adjustPosition.El, 
                                                                   _laserRadar.Position.Range);
                        _laserRadar.MoveLaserRadar( adjustAzElRange, adjustPosition.Speed );
                        goto case ClrCode.MountGet;
                    
                    case ClrCode.MountToolChange:
                        transaction = new TxnClrPosition();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrPosition changeToolPosition = transaction as TxnClrPosition;
                        // Absolute az and el from the request, with the current range kept.
                        AzElRange changeToolAzElRange = new AzElRange( changeToolPosition.Az, changeToolPosition.El, _laserRadar.Position.Range );
                        _laserRadar.MoveLaserRadar( changeToolAzElRange, changeToolPosition.Speed );
                        goto case ClrCode.MountGet;
                    
                    case ClrCode.PreparePseudoVision:
                        transaction = new TxnClrScan();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrScan scanData = transaction as TxnClrScan;
                        // The scan gets the ID and code, and the return skips the reply and the
                        // CurrentTxnID reset.
                        _laserRadar.ScanPseudoVision( id, code, scanData );
                        // Dont' send response.  Instead we signal ScanComplete.
                        return;
                    
                    case ClrCode.PrepareMetrology:
                        transaction = new TxnClrScan();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        scanData = transaction as TxnClrScan;
                        // Same handoff as the pseudo-vision scan, but through ScanMetrology.
                        _laserRadar.ScanMetrology( id, code, scanData );
                        
                        // Dont' send response.  Instead we signal ScanComplete.
                        return;

                    case ClrCode.PrepareSectionCut:
                        transaction = new TxnClrSectionCut();
                        clrTransaction = new ClrTransaction( transaction, txnBuffer );
                        TxnClrSectionCut section = transaction as TxnClrSectionCut;
                        // The section cut is decoded with its own transaction type and handed over
                        // with the ID and code.
                        _laserRadar.ScanSectionCut( id, code, section );

                        // Dont' send response.  Instead we signal ScanComplete.
                        return;

                    case ClrCode.SetTargetType:
                        // The target type is read straight from byte offset 84 of the request,
                        // before any measure decoding, since the decoding to use depends on it.
                        TargetType targetType = (TargetType)_bp.PeekEnum( 84 );
                        switch ( targetType )
                        {
                            // TrackTape needs no move first; every other target type moves the
                            // instrument to the first point of the measure request.
                            case TargetType.TrackTape:
                                break;

                            default:
                                transaction = new TxnClrMeasure();
                                clrTransaction = new ClrTransaction( transaction, txnBuffer );
                                TxnClrMeasure txnClrMeasure = transaction as TxnClrMeasure;
                                // The move uses the two-argument form, with no speed given.
                                _laserRadar.MoveLaserRadar( new AzElRange( txnClrMeasure.Az1, txnClrMeasure.El1, txnClrMeasure.Range1 ) );
                                break;
                        }
                        // Don't send response.  Instead we signal ScanComplete.
                        goto case ClrCode.MeasureGeneric;

                    case ClrCode.MeasureGeneric:
                        targetType = (TargetType)_bp.PeekEnum( 84 );
                        // Each variable starts with its own instance, so whichever one the second
                        // switch passes on is never null. Only the one for the request's target
                        // type is replaced by the decoded request.
                        TxnClrMeasure txnMeasure = new TxnClrMeasure();
                        TxnClrMeasureRetroReflector txnRR = new TxnClrMeasureRetroReflector();
                        TxnClrMeasureTape txnTape = new TxnClrMeasureTape();
                        TxnClrMeasureUserPatternMetrology txnUserPatternMetrology = new TxnClrMeasureUserPatternMetrology();
                        TxnClrMeasureTrihedral txnTrihedral = new TxnClrMeasureTrihedral();
                        switch ( targetType )
                        {
                            case TargetType.RetroReflector:
                                transaction = new TxnClrMeasureRetroReflector();
                                clrTransaction = new ClrTransaction( transaction, txnBuffer );
                                txnRR = transaction as TxnClrMeasureRetroReflector;
                                // txnMeasure stays undecoded for these four types; its TargetType
                                // is set only so the second switch can choose the handler.
                                txnMeasure.TargetType = TargetType.RetroReflector;
                                break;
                            case TargetType.MagneticSphericalMount:
                                transaction = new TxnClrMeasureTape();
                                clrTransaction = new ClrTransaction( transaction, txnBuffer );
                                txnTape = transaction as TxnClrMeasureTape;
                                txnMeasure.TargetType = TargetType.MagneticSphericalMount;
                                break;
                            case TargetType.UserPatternMetrology:
                                transaction = new TxnClrMeasureUserPatternMetrology();
                                clrTransaction = new ClrTransaction( transaction, txnBuffer );
                                txnUserPatternMetrology = transaction as TxnClrMeasureUserPatternMetrology;
                                txnMeasure.TargetType = TargetType.UserPatternMetrology;
                                break;
                            case TargetType.Trihedral:
                                transaction = new TxnClrMeasureTrihedral();
                                clrTransaction = new ClrTransaction( transaction, txnBuffer );
                                txnTrihedral = transaction as TxnClrMeasureTrihedral;
                                txnMeasure.TargetType = TargetType.Trihedral;
                                break;
                            default:
                                transaction = new TxnClrMeasure();
                                clrTransaction = new ClrTransaction( transaction, txnBuffer );
                                // For every other target type, the generic decode also sets
                                // txnMeasure.TargetType, which drives the switch below.
                                txnMeasure = transaction as TxnClrMeasure;
                                break;
                        }

                        // For example, a buffer holding RetroReflector at offset 84 is decoded
                        // into txnRR, txnMeasure.TargetType becomes RetroReflector, and
                        // MeasureRetroReflector gets txnRR. Every branch returns, so no
                        // measurement gets a reply here.
                        switch ( txnMeasure.TargetType )
                        {
                            case TargetType.Mirror:
                                _laserRadar.MeasureMirror( id, code, txnMeasure );
                                return;

                            case TargetType.Hole:
                                _laserRadar.MeasureHole( id, code, txnMeasure );
                                return;

                            case TargetType.SVIntersection:
                            case TargetType.SVIntersectionMetrology:
                                _laserRadar.MeasureSVIntersection( id, code, txnMeasure );
                                return;
                            
                            case TargetType.SurfaceData:
                            case TargetType.SurfaceDataMetrology:
                                _laserRadar.MeasureSurfaceData( id, code, txnMeasure );
                                return;

                            case TargetType.EnhancedSurfaceData:
                                _laserRadar.MeasureEnhancedSurfaceData( id, code, txnMeasure );
                                return;

                            case TargetType.ToolingBall:
                                _laserRadar.MeasureToolingBall( id, code, txnMeasure );
                                return;

                            case TargetType.SurfacePatch:
                                _laserRadar.MeasureSurfacePatch( id, code, txnMeasure );
                                return;

                            case TargetType.RetroReflector:
                                // Gets the retroreflector object decoded above, not txnMeasure.
                                _laserRadar.MeasureRetroReflector( id, code, txnRR );
                                return;

                            case TargetType.Trihedral:
                                _laserRadar.MeasureTrihedral( id, code, txnTrihedral );
                                return;

                            case TargetType.TemperatureProbe:
                                _laserRadar.MeasureGenericTarget( id, code, txnMeasure );
                                return;

                            case TargetType.Edge:
                                _laserRadar.MeasureEdge( id, code, txnMeasure );
                                return;

                            case TargetType.MagneticSphericalMount:
                                // Gets the tape transaction decoded for the MagneticSphericalMount
                                // type.
                                _laserRadar.MeasureTrackTape( id, code, txnTape );
                                return;

                            case TargetType.UserPatternMetrology:
                                _laserRadar.MeasureUserPatternMetrology( id, code, txnUserPatternMetrology );
                                return;


                            case TargetType.PlugProbe3:
                            case TargetType.PlugProbe6:
                            case TargetType.TriangulationProbe:
                            case TargetType.ReflectorlessTape:
                            // These named probe types and any type not listed share the generic
                            // handler, which TemperatureProbe also uses above.
                            default:
                                _laserRadar.MeasureGenericTarget( id, code, txnMeasure );
                                return;
                        }

                    case ClrCode.LinearizationGet:
                        TxnClrLinearization txnClrLinearization = new TxnClrLinearization();
                        // The reply carries the LinearizationComplete code rather than the
                        // request's code.
                        txnClrLinearization.ClrCode = ClrCode.LinearizationComplete;
                        // Only the current linearity is reported, narrowed to float; the
                        // in-tolerance and iteration counts are zero and the status text is empty.
                        txnClrLinearization.CurDeviation = (float)_laserRadar.CurrentLinearity;
                        txnClrLinearization.CurInTol = 0;
                        txnClrLinearization.CurIteration = 0;
                        txnClrLinearization.Status = String.Empty;
                        response = new ClrTransaction( txnClrLinearization );
                        break;

                    case ClrCode.GetFocusStageValue:                        
                        // The reply uses the current code, so the set cases and
                        // GetCurrentFocusStageValue that goto here answer with their own code.
                        TxnClrFocusStage txnFocusStageResponse = new TxnClrFocusStage( code );
                        txnFocusStageResponse.CurrentFocus = _laserRadar.FocusPosition;
                        txnFocusStageResponse.LaserType = _laserRadar.ActiveFocus;
                        txnFocusStageResponse.MinFocus = _laserRadar.MinFocusPosition;
                        txnFocusStageResponse.MaxFocus = _laserRadar.MaxFocusPosition;
                        txnFocusStageResponse.Id = id;
                        response = new ClrTransaction( txnFocusStageResponse );
                        break;
                    
                    // Unknown codes still get a reply: the code and ID passed back.
                    default:
                        // The reply has only the request's code and ID, with nothing decoded from
                        // the request.
                        TxnUnknown txnDefault = new TxnUnknown( code );
                        txnDefault.Id = id;
                        response = new ClrTransaction( txnDefault );
                        break;
                }

                // Cleared only on the reply path; a return from a handoff case skips this, so
                // CurrentTxnID keeps that request's ID.
                _laserRadar.CurrentTxnID = -1;
                // Send reply
                if ( OnSendResponse != null )
                {
                    // Without a subscriber the reply is built and then dropped.
                    OnSendResponse( this, new SendResponseArgs( response ) );
                }
            }
            catch ( Exception e )
            {
                // A request that fails here is logged and still answered, as an unknown code is,
                // with its code and ID, so the client does not wait for it.
                _log.Error( "ProcessTransaction failed", e );
                _laserRadar.CurrentTxnID = -1;
                // The code and ID are read again from the peeker, which still holds this request
                // because Set was called at the top.
                TxnUnknown txnFailed = new TxnUnknown( ClrTransaction.ClrCodeFromHresult( _bp.PeekInt( 0 ) ) );
                txnFailed.Id = _bp.PeekInt( 4 );
                if ( OnSendResponse != null )
                {
                    OnSendResponse( this, new SendResponseArgs( new ClrTransaction( txnFailed ) ) );
                }
            }
        }

        /// <summary>
        /// Unlike StopProcessingTaskList, this does not wait for the worker; it only asks the loop
        /// and the simulator to stop.
        /// </summary>
        public void StopLaserRadar(int ID)
        {
            _log.InfoFormat( "StopLaserRadar({0})", ID );

            // The worker ends after the request it holds now; the requests still waiting stay in
            // the list.
            _stopTaskListProcessing = true;
            // The ID is passed on to LaserRadar.Stop.
            _laserRadar.Stop( ID );
        }

        /// <summary>
        /// Drops a request that is still waiting; a request the worker has already taken is no
        /// longer in the list and is not affected.
        /// </summary>
        public void RemoveTxnID( int ID )
        {
            _log.InfoFormat( "RemoveTxnID({0})", ID );

            int id;
            lock ( _taskListLock )
            {
                // Compares the ID at byte offset 4 of each waiting buffer, oldest first.
                foreach ( byte[] task in _taskList )
                {
                    id = new BytePeeker( task ).PeekInt( 4 );
                    if ( id == ID )
                    {
                        // Removes only the first match; a later buffer with the same ID stays
                        // queued.
                        _taskList.Remove( task );
                        // The return right after the removal is needed: going on with the foreach
                        // over a list that has just changed would throw.
                        return;
                    }
                }
            }
        }
    }
}
