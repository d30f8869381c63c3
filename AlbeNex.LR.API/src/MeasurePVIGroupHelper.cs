/*
 * Runs a batch of SVIntersection (PVI) measurements as one controller group and gathers their
 * results. MeasurePVI opens a group under a busy lock, submits one measurement per parameter set,
 * closes the group and returns the transaction IDs followed by the group ID, or the same error
 * code in every slot. The async, progress and sync wrappers first validate parameters and then
 * subscribe to the controller's measured-PVI and disconnect events. IController_OnMeasuredPVI
 * stores each result by transaction ID and, for the async paths, in an ordered progress list. The
 * group-done or disconnect handler signals the waits that end a call. The handlers and the calls
 * share this state, so only one batch runs per helper at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Class to support Grouping SVIntersection calls
    /// </summary>
    /// <remarks>
    /// Cannot be Grouped on MV200 hardware
    /// </remarks>
    internal class MeasurePVIGroupHelper : IDisposable
    { 
        /// <summary>
        /// Set just before EndGroup so that the next group-done event is forwarded to OnGroupDone
        /// subscribers. It is cleared once forwarded.
        /// </summary>
        private bool _expectedGroupDone;

        /// <summary>
        /// Set by group-done and disconnect to release the awaiting async overloads. _done below
        /// plays the same role for MeasurePVISync.
        /// </summary>
        private AsyncAutoResetEvent _doneAsync = new AsyncAutoResetEvent(false);
        /// <summary>
        /// Set after each measured-PVI event while a progress list exists, so the progress loop
        /// wakes and reports what has arrived.
        /// </summary>
        private AsyncAutoResetEvent _progressAsync = new AsyncAutoResetEvent(false);
        /// <summary>
        /// Guards _measurements and the filling of the progress list against the measured-PVI
        /// handler.
        /// </summary>
        private object _lock = new object();
        private AutoResetEvent _done = new AutoResetEvent(false);
        /// <summary>
        /// Results keyed by transaction ID. A repeated ID overwrites the earlier entry.
        /// </summary>
        private Dictionary<int, Tuple<LRError, AzElRangeVectorQuality>> _measurements = new Dictionary<int, Tuple<LRError, AzElRangeVectorQuality>>();
        /// <summary>
        /// One entry per submitted nominal, in submission order. It is non-null only during an
        /// async call, and the handler uses that to decide whether to wait and update it.
        /// </summary>
        private List<MeasurementInfo> _measurementsAsyncProgress;
        /// <summary>
        /// Per-nominal slot that starts with a placeholder measurement of quality -1.0, or with an
        /// error if submission failed, and is filled in when that transaction's measured event
        /// arrives.
        /// </summary>
        private class MeasurementInfo
        {
            public int TransID;
            public LRError Error;
            public AzElRangeVectorQuality Measurement;
        }

        /// <summary>
        /// Manual reset: once an async call has filled the progress list and set this, every later
        /// handler call passes without blocking until the next Reset.
        /// </summary>
        ManualResetEvent _readyToStartEvent = new ManualResetEvent(false);

        /// <summary>
        /// Event raised when all measurements in a group have finished
        /// </summary>
        public event EventHandler<LREventArgs> OnGroupDone;

        /// <summary>
        /// The LR Controller
        /// </summary>
        private LRController Controller { get; set; }

        /// <summary>
        /// The LR IController from the Controller
        /// </summary>
        private AlbeNex.LR.Controller.IClrController IController
        {
            get
            {
                return Controller.IController;
            }
        }

        /// <summary>
        /// Constructor that also initializes the OnGroupDone EventHandler;
        /// </summary>
        /// <param name="controller"></param>
        public MeasurePVIGroupHelper(LRController controller)
        {
            Controller = controller;

            // Subscribed once for the helper's lifetime and removed in Dispose. Every group-done
            // event releases the waits, whether or not this helper expected it.
            IController.OnGroupDone += IController_OnGroupDone; 
        }

        /// <summary>
        /// Measures the point of intersection with the last kalman stats (sync)
        /// </summary>
        /// <param name="nominals">Array of nomainals from the MeasurePVI methods</param>
        /// <param name="boxDim">Box Dimension for the nominals</param>
        /// <param name="stacking">Stacking for the nominals</param>
        /// <param name="numScanPoints">Number of Scanpoints for the nominals</param>
        /// <param name="qualityThreshold">Quality Threshold for the nominals</param>
        /// <returns>Array of Command IDs, or errors</returns>
        public int[] MeasurePVI(AzElRangeVector[] nominals,
                                            double boxDim, int stacking, int numScanPoints, double qualityThreshold= 0.0)
        {
            if (nominals == null || nominals.Length == 0)
                return null;

            // Every nominal vector gets the same box dimension, stacking, scan point count and
            // threshold. This overload does no ParamCheckPVIParameter validation; the async and
            // sync entry points do that.
            return MeasurePVI(nominals.Select(aer =>
                new SVIntersectionParameters(aer, boxDim, stacking, numScanPoints, qualityThreshold)).ToArray());
        }

        /// <summary>
        /// Accepts ranges in (0, max], where max depends on the connected scanner type. For
        /// example, 45 passes on MV330 (max 60) and on VANTAGE (max 50), but fails on NONE and
        /// MV330Y35 (max 30). Infinity fails the upper bound.
        /// </summary>
        private bool ParamCheckRange(double range)
        {
            // NaN is rejected before the session is queried. A NaN comparison would also fail the
            // bounds below.
            if (double.IsNaN(range))
                return false;

            ScannerType scannerType = IController.Session.ScannerType.ToAPI();

            switch (scannerType)
            {
                case ScannerType.NONE:
                    return range > 0 && range <= 30.0; // max MV300 system 30
                case ScannerType.TESTSCANNER:
                    return range > 0 && range <= 24.0; // max MV350 system 24 
                case ScannerType.MV330:
                    return range > 0 && range <= 60.0; // max MV330 system 60
                case ScannerType.MV330Y35:
                    return range > 0 && range <= 30.0; // max MV330 y off system 30
                case ScannerType.VANTAGE:
                case ScannerType.VANTAGE_LASER:
                case ScannerType.SIXD:
                    return range > 0 && range <= 50.0; // Vantage system 50
                default:
                    return range > 0 && range <= 30.0;
            }
        }

        private bool ParamCheckStacking(int stacking)
        {
            // Only the listed powers of two match. For example, 3 or 256 gives index -1 and fails.
            return (Array.FindIndex(ValidStackingValues, cur => cur == stacking) >= 0);
        }

        private static readonly int[] ValidStackingValues = new[] { 1, 2, 4, 8, 16, 32, 64, 128 };

        /// <summary>
        /// Performs various validation on the User parameters
        /// </summary>
        /// <param name="parameter"></param>
        private void ParamCheckPVIParameter(SVIntersectionParameters parameter, int index)
        {
            if (double.IsNaN(parameter.Nominal.Point.Az) || double.IsInfinity(parameter.Nominal.Point.Az))
                throw new ArgumentException(String.Format("nominals[{0}].Nominal.Point.Az must be a real number", index), "nominals");
            if (double.IsNaN(parameter.Nominal.Point.El) || double.IsInfinity(parameter.Nominal.Point.El))
                throw new ArgumentException(String.Format("nominals[{0}].Nominal.Point.El must be a real number", index), "nominals");
            if (!ParamCheckRange(parameter.Nominal.Point.Range))
                throw new ArgumentException(String.Format("nominals[{0}].Nominal.Point.Range must be positive and less than the range of the connected system", index), "nominals");
            if (double.IsNaN(parameter.Nominal.Point2.Az) || double.IsInfinity(parameter.Nominal.Point2.Az))
                throw new ArgumentException(String.Format("nominals[{0}].Nominal.Point2.Az must be a real number", index), "nominals");
            if (double.IsNaN(parameter.Nominal.Point2.El) || double.IsInfinity(parameter.Nominal.Point2.El))
                throw new ArgumentException(String.Format("nominals[{0}].Nominal.Point2.El must be a real number", index), "nominals");
            if (!ParamCheckRange(parameter.Nominal.Point2.Range))
                throw new ArgumentException(String.Format("nominals[{0}].Nominal.Point.Range must be positive and less than the range of the connected system", index), "nominals");
            if ((parameter.BoxDimension < 0) || (parameter.BoxDimension > 1) || (double.IsNaN(parameter.BoxDimension)))
                throw new ArgumentException(String.Format("nominals[{0}].BoxDimension must be positive and less than 1.0", index), "nominals");
            if (!ParamCheckStacking(parameter.Stacking))
                throw new ArgumentException(String.Format("nominals[{0}].Stacking must be 1-128 and a power of 2", index), "nominals");
            if ((parameter.NumScanPoints < 1) || (parameter.NumScanPoints > 1000))
                throw new ArgumentException(String.Format("nominals[{0}].NumScanPoints must be 1-1000", index), "nominals");
            if (double.IsNaN(parameter.QualityThreshold) || double.IsInfinity(parameter.QualityThreshold) ||
                (parameter.QualityThreshold < 0))
                throw new ArgumentException(String.Format("nominals[{0}].QualityThreshold must be greater than or equal to zero", index), "nominals");
        }

        /// <summary>
        /// Measures the point of intersection with the last kalman stats (sync)
        /// </summary>
        /// <param name="nominals">Array of PVI parameters from the MeasurePVI methods</param>
        /// <returns>Array of Command IDs followed by the group ID, or errors</returns>
        public int[] MeasurePVI(SVIntersectionParameters[] nominals)
        {
            // The result layout is one slot per nominal plus a final group ID slot. For example,
            // three nominals give [t1, t2, t3, group]. Positive values are IDs and values ≤ 0 are
            // error codes.
            if (nominals == null || nominals.Length ==0)
                return null;

            IClrControllerMV300 mv300Controller = Controller.IController;
            if (mv300Controller == null)
            {
                // No Group support on MV200 hardware. Return errors for all trackers
                return Enumerable.Repeat((int)ClrError.GROUPS_NOT_SUPPORTED_ON_MV200, nominals.Length + 1).ToArray();
            }

            if (!IController.Session.Connection.Connected)
            {
                return Enumerable.Repeat((int)ClrError.COM_OPERATION_FAIL_NOT_CONNECTED, nominals.Length + 1).ToArray();
            }

            if (IController.Session.IsBusy)
            {
                return Enumerable.Repeat((int)ClrError.COM_OPERATION_FAIL_BUSY, nominals.Length + 1).ToArray();
            }

            int[] txnIDs = new int[nominals.Length + 1];

            // Waits up to 20 seconds for exclusive use of the controller. The lock is released
            // when the using block exits, after EndGroup or on any early return.
            using (ILRLock busyLock = IController.LockManager.AcquireLock(TimeSpan.FromSeconds(20)))
            {
                if (busyLock == null)
                {
                    return Enumerable.Repeat(Controller.IsConnected 
                        ? (int)ClrError.COM_OPERATION_FAIL_BUSY 
                        : (int)ClrError.COM_OPERATION_FAIL_NOT_CONNECTED, nominals.Length).ToArray();
                }

                // StartGroup and EndGroup bracket the per-nominal calls so the controller treats
                // them as one group. A result ≤ 0 is an error code.
                int groupID = IController.StartGroup(busyLock);
                if (groupID <= 0)
                {
                    // always lead with errors
                    return Enumerable.Repeat(groupID, nominals.Length + 1).ToArray();
                }

                for (int i = 0; i < nominals.Length; i++)
                {
                    // Each call yields a positive transaction ID or a non-positive error. A
                    // failing nominal does not stop the loop, so the array can mix IDs and errors.
                    txnIDs[i] = mv300Controller.MeasurePVI(nominals[i].Nominal.Point.Range,
                        nominals[i].Nominal.Point.Az, nominals[i].Nominal.Point.El,
                        nominals[i].Nominal.Point2.Range, nominals[i].Nominal.Point2.Az, nominals[i].Nominal.Point2.El,
                        nominals[i].BoxDimension, nominals[i].Stacking, nominals[i].NumScanPoints, nominals[i].QualityThreshold,
                        busyLock);
                }

                // This must be set before EndGroup, because the group-done event may arrive as
                // soon as the group is closed.
                _expectedGroupDone = true; // expecting a Group event after we bracket the grouping with the following call
                groupID = IController.EndGroup();

                if (groupID <= 0)
                {
                    // When closing the group fails, all queued work is stopped and the per-nominal
                    // IDs are discarded in favour of the error.
                    IController.StopAll();
                    // always lead with errors
                    return Enumerable.Repeat(groupID, nominals.Length + 1).ToArray();
                }

                txnIDs[nominals.Length] = groupID;
                return txnIDs;
            }
        }

        /// <summary>
        /// Receive OnGroupDone event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IController_OnGroupDone(object sender, AlbeNex.LR.Controller.ClrEventArgs e)
        {
            _done.Set();
            _doneAsync.Set();

            // Forwarded once per grouping made by MeasurePVI. The flag is cleared after the raise,
            // so a second group-done event only releases waits.
            if (_expectedGroupDone && OnGroupDone != null)
            {
                OnGroupDone(this, new LREventArgs(e.TransID, e.Success, e.Error.ErrorCode.ToAPI(), e.Error.ErrorString));
                _expectedGroupDone = false;
            }
        }

        private void Connection_OnDisconnect(object sender, EventArgs e)
        { 
            // A disconnect ends the waits early. Nominals whose results never arrived then get
            // NoConnection in MeasurePVISync.
            _done.Set();
            _doneAsync.Set();
        }

        /// <summary>
        /// Receive OnMeasuredPVI event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IController_OnMeasuredPVI(object sender, AlbeNex.LR.Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Converts the controller error only on failure. Successful events record
            // LRError.None.
            LRError error = e.Success ? LRError.None : e.Error.ErrorCode.ToAPI();

            // The wait happens before taking _lock because the async caller takes _lock to fill
            // the list before setting the ready event. Waiting inside _lock would block that
            // caller. The wait guarantees Find locates this TransID.
            if (_measurementsAsyncProgress != null)
            {
                // make sure the async thread is set up to receive event
                _readyToStartEvent.WaitOne();
            }

            lock (_lock)
            {
                // Both endpoints and the quality come from the transaction, even when the event
                // reports failure.
                AzElRangeVectorQuality meas = new AzElRangeVectorQuality(new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1),
                    new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2), e.Txn.Quality);

                _measurements[e.TransID] = new Tuple<LRError,AzElRangeVectorQuality>(error, meas);

                if (_measurementsAsyncProgress != null)
                {
                    lock (_measurementsAsyncProgress)
                    {
                        MeasurementInfo info = _measurementsAsyncProgress.Find(m => m.TransID == e.TransID);
                        info.Error = error;
                        info.Measurement = meas;
                    }
                    // Raised outside the list lock but inside _lock, after the entry is updated,
                    // so the progress loop sees the new data.
                    _progressAsync.Set();
                }
            }
        }

        public async Task<IEnumerable<Tuple<LRError, AzElRangeVectorQuality>>> MeasurePVIAsync(AzElRangeVector[] nominals,
            double boxDim, int stacking, int numScanPoints, double qualityThreshold = 0.0, TimeSpan? timeout = null)
        {

            if (nominals == null || nominals.Length == 0)
            {
                throw new ArgumentException("No nominal locations specified", "nominals");
            }

            // Expands the shared settings into one parameter set per nominal and defers to the
            // parameter-array overload.
            return await MeasurePVIAsync(nominals.Select(aer =>
                new SVIntersectionParameters(aer, boxDim, stacking, numScanPoints, qualityThreshold)).ToArray(), timeout);
        }

        public async Task MeasurePVIAsync(IProgress<Tuple<LRError, AzElRangeVectorQuality>> progress,
            AzElRangeVector[] nominals, double boxDim, int stacking, int numScanPoints, double qualityThreshold = 0.0, TimeSpan? timeout = null)
        {

            if (nominals == null || nominals.Length == 0)
            {
                throw new ArgumentException("No nominal locations specified", "nominals");
            }

            await MeasurePVIAsync(progress, nominals.Select(aer =>
                new SVIntersectionParameters(aer, boxDim, stacking, numScanPoints, qualityThreshold)).ToArray(), timeout);
        }

        /// <summary>
        /// Returns one (error, measurement) pair per nominal, in submission order, once the group
        /// completes or the connection drops. Validation failures throw before any hardware call.
        /// </summary>
        public async Task<IEnumerable<Tuple<LRError, AzElRangeVectorQuality>>> MeasurePVIAsync(SVIntersectionParameters[] nominals, TimeSpan? timeout = null)
        {

            if (nominals == null || nominals.Length == 0)
            {
                throw new ArgumentException("No nominal locations specified", "nominals");
            }

            int index = 0;
            foreach (SVIntersectionParameters parameter in nominals)
            {
                ParamCheckPVIParameter(parameter, index++);
            }

            // Subscribing before submission means results of fast transactions are not missed. The
            // finally block removes both handlers on every exit path, including the exceptions
            // thrown below.
            IController.OnMeasuredPVI += IController_OnMeasuredPVI;
            IController.Session.Connection.OnDisconnect += Connection_OnDisconnect;

            try
            {
                // Reset so measured events block until this call has filled the progress list with
                // its transaction IDs.
                _readyToStartEvent.Reset();
                _measurementsAsyncProgress = new List<MeasurementInfo>();

                _measurements.Clear();

                _doneAsync.Reset();

                _expectedGroupDone = false;

                int measurementCount = 0;
                int[] transIDs = MeasurePVI(nominals);

                if ((transIDs != null) && (transIDs.Length > 0))
                {
                    // MeasurePVI fills every slot with the same code for these failures, so index
                    // 0 decides. Other error codes, such as a failed StartGroup, fall through and
                    // become per-entry errors.
                    if (transIDs[0] == (int)ClrError.GROUPS_NOT_SUPPORTED_ON_MV200)
                    {
                        throw new NotSupportedException("Grouping of SVIntersection calls is not supported on MV200 hardware. Make each SVIntersection call individually");
                    }
                    else if (transIDs[0] == (int)ClrError.COM_OPERATION_FAIL_NOT_CONNECTED)
                    {
                        throw LRErrorSupport.BuildAPIException(LRError.NoConnection);
                    }
                    else if (transIDs[0] == (int)ClrError.COM_OPERATION_FAIL_BUSY)
                    {
                        throw LRErrorSupport.BuildAPIException(LRError.DeviceBusy);
                    }
                }

                lock (_lock)
                {
                    // The loop stops one short of the end to skip the trailing group ID. Failed
                    // submissions carry their converted error. Successful ones get the -1.0
                    // quality placeholder that marks them as pending.
                    for (int i = 0; i < transIDs.Length - 1; i++)
                    {
                        _measurementsAsyncProgress.Add(new MeasurementInfo { TransID = transIDs[i], Error = transIDs[i] > 0 ? LRError.None : ((ClrError)transIDs[i]).ToAPI(),
                            Measurement = new AzElRangeVectorQuality(AzElRange.Origin, AzElRange.Origin, -1.0) });
                        if (transIDs[i] > 0)
                        {
                            measurementCount++;
                        }
                    }
                }

                if (measurementCount == 0)
                {
                    //return to prevent exception on DoneAsync.WaitAsync
                    return transIDs.Select(n => new Tuple<LRError, AzElRangeVectorQuality>(
                        ((ClrError)n).ToAPI(), default(AzElRangeVectorQuality))).ToArray();
                }

                _readyToStartEvent.Set();

                // Ends on group-done or disconnect. A false result means the timeout elapsed
                // first, which is reported as TimeoutException.
                bool doneSuccess = await _doneAsync.WaitAsync(GetTimeoutForCall(timeout));
                if (!doneSuccess)
                    throw ExceptionHelper.Log(new TimeoutException());

                // Read from the progress list, so order matches the nominals. Entries never
                // updated keep the placeholder measurement.
                return _measurementsAsyncProgress.Select(m => new Tuple<LRError, AzElRangeVectorQuality>(m.Error, m.Measurement));
            }
            finally
            {                
                IController.OnMeasuredPVI -= IController_OnMeasuredPVI;
                IController.Session.Connection.OnDisconnect -= Connection_OnDisconnect;
            }
        }

        private void ProcessAsyncProgress(IProgress<Tuple<LRError, AzElRangeVectorQuality>> progressCallback)
        {
            // Reports completed entries strictly from the front and removes them. Reporting stops
            // at the first entry that is still pending, meaning no error and quality not above 0.
            // For example, with [A pending, B done], nothing is reported until A arrives, and then
            // A and B are reported together.
            lock (_measurementsAsyncProgress)
            {
                while (_measurementsAsyncProgress.Count > 0)
                {
                    MeasurementInfo front = _measurementsAsyncProgress[0];
                    if ((front.Error == LRError.None) && !(front.Measurement.Quality > 0.0))
                    {
                        break;
                    }

                    progressCallback.Report(new Tuple<LRError, AzElRangeVectorQuality>(front.Error, front.Measurement));
                    _measurementsAsyncProgress.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Reports each nominal's result through progressCallback in submission order as results
        /// arrive. The task completes when the group finishes or the connection drops, and throws
        /// TimeoutException if the timeout passes first.
        /// </summary>
        public async Task MeasurePVIAsync(IProgress<Tuple<LRError, AzElRangeVectorQuality>> progressCallback,
            SVIntersectionParameters[] nominals, TimeSpan? timeout = null)
        {
            if (progressCallback == null)
            {
                throw new ArgumentException("progressCallback cannot be null");
            }

            if (nominals == null || nominals.Length == 0)
            {
                throw new ArgumentException("No nominal locations specified", "nominals");
            }

            int index = 0;
            foreach (SVIntersectionParameters parameter in nominals)
            {
                ParamCheckPVIParameter(parameter, index++);
            }

            IController.OnMeasuredPVI += IController_OnMeasuredPVI;
            IController.Session.Connection.OnDisconnect += Connection_OnDisconnect;

            try
            {
                // Same setup as the result-returning overload. _progressAsync is also reset so an
                // old signal does not wake the first loop pass.
                _readyToStartEvent.Reset();
                _measurementsAsyncProgress = new List<MeasurementInfo>();

                _doneAsync.Reset();
                _progressAsync.Reset();

                _expectedGroupDone = false;

                int measurementCount = 0;
                int[] transIDs = MeasurePVI(nominals);

                if ((transIDs != null) && (transIDs.Length > 0))
                {
                    if (transIDs[0] == (int)ClrError.GROUPS_NOT_SUPPORTED_ON_MV200)
                    {
                        throw new NotSupportedException("Grouping of SVIntersection calls is not supported on MV200 hardware. Make each SVIntersection call individually");
                    }
                    else if (transIDs[0] == (int)ClrError.COM_OPERATION_FAIL_NOT_CONNECTED)
                    {
                        throw LRErrorSupport.BuildAPIException(LRError.NoConnection);
                    }
                    else if (transIDs[0] == (int)ClrError.COM_OPERATION_FAIL_BUSY)
                    {
                        throw LRErrorSupport.BuildAPIException(LRError.DeviceBusy);
                    }
                }

                lock (_lock)
                {
                    for (int i = 0; i < transIDs.Length - 1; i++)
                    {
                        _measurementsAsyncProgress.Add(new MeasurementInfo
                        {
                            TransID = transIDs[i],
                            Error = transIDs[i] > 0 ? LRError.None : ((ClrError)transIDs[i]).ToAPI(),
                            Measurement = new AzElRangeVectorQuality(AzElRange.Origin, AzElRange.Origin, -1.0)
                        });
                        if (transIDs[i] > 0)
                        {
                            measurementCount++;
                        }
                    }
                }

                // Submission failures are reported at once. If every nominal failed, the list is
                // empty and there is nothing to wait for.
                ProcessAsyncProgress(progressCallback);
                if (_measurementsAsyncProgress.Count == 0)
                {
                    return;
                }

                _readyToStartEvent.Set();

                // The done wait is created once with the overall timeout. Each loop pass adds a
                // fresh untimed progress wait and reports whatever arrived, and the loop ends only
                // when the done task is the one that completes.
                Task<bool> taskFinished = _doneAsync.WaitAsync(GetTimeoutForCall(timeout));

                Task<bool> taskFinishedOrProgress;
                do
                {
                    Task<bool> taskWaitProgress = _progressAsync.WaitAsync(null);

                    taskFinishedOrProgress = await Task.WhenAny(taskWaitProgress, taskFinished);

                    ProcessAsyncProgress(progressCallback);
                }
                while (taskFinishedOrProgress != taskFinished);

                // True means group-done or disconnect signalled. False means the timeout won.
                if (taskFinished.Result)
                    return;

                throw ExceptionHelper.Log(new TimeoutException());
            }
            finally
            {
                // Clearing the list lets later measured events skip the ready wait and the
                // progress update.
                _measurementsAsyncProgress = null;
                
                IController.OnMeasuredPVI -= IController_OnMeasuredPVI;
                IController.Session.Connection.OnDisconnect -= Connection_OnDisconnect;
            }
        }

        /// <summary>
        /// Measures the point of intersection with the last kalman stats (sync)
        /// </summary>
        /// <param name="nominals">Array of nomainals from the MeasurePVI methods</param>
        /// <param name="boxDim">Box Dimension for the nominals</param>
        /// <param name="stacking">Stacking for the nominals</param>
        /// <param name="numScanPoints">Number of Scanpoints for the nominals</param>
        /// <param name="qualityThreshold">Quality Threshold for the nominals</param>
        /// <returns>Array of errors and measurements, one per nominal</returns>
        public Tuple<LRError, AzElRangeVectorQuality>[] MeasurePVISync(AzElRangeVector[] nominals,
                                            double boxDim, int stacking, int numScanPoints, double qualityThreshold = 0.0)
        {
            if (nominals == null || nominals.Length == 0)
            {
                throw new ArgumentException("No nominal locations specified", "nominals");
            }

            return MeasurePVISync(nominals.Select(aer =>
                new SVIntersectionParameters(aer, boxDim, stacking, numScanPoints, qualityThreshold)).ToArray());
        }

        /// <summary>
        /// Measures the point of intersection with the last kalman stats (sync)
        /// </summary>
        /// <param name="nominals">Array of PVI parameters from the MeasurePVI methods</param>
        /// <returns>Array of errors and measurements, one per nominal</returns>
        public Tuple<LRError, AzElRangeVectorQuality>[] MeasurePVISync(SVIntersectionParameters[] nominals)
        {
            // Blocks until group-done or disconnect, or until the synchronous wrapper's timeout,
            // then returns one pair per nominal in submission order.
            if (nominals == null || nominals.Length == 0)
            {
                throw new ArgumentException("No nominal locations specified", "nominals");
            }

            int index = 0;
            foreach (SVIntersectionParameters parameter in nominals)
            {
                ParamCheckPVIParameter(parameter, index++);
            }

            IController.OnMeasuredPVI += IController_OnMeasuredPVI;
            IController.Session.Connection.OnDisconnect += Connection_OnDisconnect;

            try
            {
                // With no progress list, the handler neither waits on the ready event nor updates
                // progress entries. It only records into _measurements.
                _measurementsAsyncProgress = null;
                _measurements.Clear();

                _done.Reset();

                _expectedGroupDone = false;

                int measurementCount = 0;
                int[] transIDs = MeasurePVI(nominals);

                lock (_lock)
                {
                    // Counts the positive transaction IDs, skipping the trailing group ID. With
                    // none, no measured event is coming, so the wait is skipped.
                    for (int i = 0; i < transIDs.Length - 1; i++)
                    {
                        if (transIDs[i] > 0)
                        {
                            measurementCount++;
                        }
                    }
                }

                if (measurementCount == 0)
                {
                    return transIDs.Select(n => new Tuple<LRError, AzElRangeVectorQuality>(
                        ((ClrError)n).ToAPI(), default(AzElRangeVectorQuality))).ToArray();
                }

                bool success = _done.WaitOne(IController.SynchronousCallWrapper.Timeout.ToTimeoutValue());

                // Each slot is resolved in order: a recorded result; otherwise the submission
                // error for a negative ID; otherwise Timeout if the wait expired; otherwise
                // NoConnection, as after a disconnect. For example, [12, -e, 14, group] with 12
                // recorded and a timeout gives [result 12, error e, Timeout].
                Tuple<LRError, AzElRangeVectorQuality>[] result = new Tuple<LRError, AzElRangeVectorQuality>[transIDs.Length - 1];
                for (int i = 0; i < transIDs.Length - 1; i++)
                {
                    if (_measurements.ContainsKey(transIDs[i]))
                    {
                        result[i] = _measurements[transIDs[i]];
                    }
                    else if (transIDs[i] < 0)
                    {
                        result[i] = new Tuple<LRError, AzElRangeVectorQuality>(((ClrError)transIDs[i]).ToAPI(), default(AzElRangeVectorQuality));
                    }
                    else if (!success)
                    {
                        result[i] = new Tuple<LRError, AzElRangeVectorQuality>(LRError.Timeout, default(AzElRangeVectorQuality));
                    }
                    else
                    {
                        result[i] = new Tuple<LRError, AzElRangeVectorQuality>(LRError.NoConnection, default(AzElRangeVectorQuality));
                    }
                }
                return result;
            }
            finally
            {
                IController.OnMeasuredPVI -= IController_OnMeasuredPVI;
                IController.Session.Connection.OnDisconnect -= Connection_OnDisconnect;
            }
        }

        private TimeSpan GetTimeoutForCall(TimeSpan? timeout)
        {
            // A null timeout means InfiniteTimeSpan, which is -1 ms and falls through to the
            // negative branch below.
            TimeSpan effectiveTimeout = !timeout.HasValue ? Timeout.InfiniteTimeSpan : timeout.Value;
            TimeSpan maxTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
            // Values longer than int.MaxValue milliseconds, about 24.8 days, are clamped to that
            // maximum. Any negative value becomes infinite; for example, -5 seconds waits without
            // limit.
            if (effectiveTimeout > maxTimeout)
            {
                return maxTimeout;
            }
            if (effectiveTimeout.TotalMilliseconds < 0.0)
            {
                return Timeout.InfiniteTimeSpan;
            }
            return effectiveTimeout;
        }

        #region IDisposable Support
        /// <summary>
        /// Makes Dispose idempotent, so the group-done handler is removed only once.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Removes the subscription taken in the constructor, so the controller no
                    // longer calls into this helper.
                    IController.OnGroupDone -= IController_OnGroupDone; 
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
