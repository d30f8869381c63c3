using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller6
{
    /// <summary>
    /// The generation-6 controller, the sibling of AlbeNex.LR.Controller5.ClrController: it owns the
    /// Comm6 session, sends one transaction per command and raises the typed events when the replies
    /// come back. Its wrappers, actions and target catalog are the ones of this assembly.
    /// </summary>
    internal partial class ClrController : IClrControllerMV400Internal, IClrControllerMV300Internal, IClrControllerMV300, IClrControllerInternal, IClrController
    {
        private static readonly ILog callLog = LogManager.GetLogger("CallLog.ClrController6");

        private readonly Session _sess;
        private readonly ITargetCatalog _targCatalog = new DiscoverableTargets.TargetCatalog();
        private readonly Actions.ActionFactory _actionFactory = new Actions.ActionFactory();
        private readonly object syncObject = new object();
        /// <summary>
        /// The call wrappers hold it while they send a command and store its id; replies wait for it.
        /// </summary>
        internal readonly object ReplyGate = new object();
        private SynchronousCallWrapper _blockingCallWrapper;
        private AsyncCallWrapper _asyncCallWrapper;

        /// <summary>
        /// Which public entry point last sent a box measurement, so its reply reaches the matching event.
        /// </summary>
        private enum PVIRouting { PVI, SVI, SurfacePointEnhanced }
        private PVIRouting _pviRouting;

        /// <summary>
        /// Ids of the measurements sent by MeasureSurfaceEx; their replies go to OnMeasuredSurface.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<int> _surfaceTxnIds = new System.Collections.Generic.HashSet<int>();

        public ClrController()
        {
            _sess = new Session();
            Init();
        }

        private void Init()
        {
            _sess.OnReceivedTransaction += OnReceivedTransaction;

            // Targets of this assembly first, then those of the interface assembly; the count of
            // both is the embedded mark. Plug-ins and listed DLLs come after it.
            int loadedCount;
            _targCatalog.LoadTargetsInAssembly(System.Reflection.Assembly.GetExecutingAssembly(), out loadedCount);
            _targCatalog.LoadTargetsInAssembly(typeof(IClrController).Assembly, out loadedCount);
            _targCatalog.EmbeddedMark = _targCatalog.LoadedTargets.Length;
            _targCatalog.LoadLocalTargets(_sess.Prefs.DiscoverableTargetsPlugInDllMask);
            foreach (string t in _sess.Prefs.Targets_DllLoadList)
            {
                _targCatalog.LoadTargetsInAssembly(t, out loadedCount);
            }
        }

        #region Properties

        public ITargetCatalog TargetCatalog { get { return _targCatalog; } }

        public ISession Session { get { return _sess; } }

        public ILockManager LockManager { get { return _sess.LockManager; } }

        public IActionFactory ActionFactory { get { return _actionFactory; } }

        public ISynchronousCallWrapperMV300 SynchronousCallWrapper
        {
            get
            {
                lock (syncObject)
                {
                    if (_blockingCallWrapper == null)
                        _blockingCallWrapper = new SynchronousCallWrapper(this);
                    return _blockingCallWrapper;
                }
            }
        }

        public IAsyncCallWrapper AsyncCallWrapper
        {
            get
            {
                lock (syncObject)
                {
                    if (_asyncCallWrapper == null)
                        _asyncCallWrapper = new AsyncCallWrapper(this);
                    return _asyncCallWrapper;
                }
            }
        }

        #endregion

        #region Sending

        /// <summary>
        /// The checks every command makes before it sends: a connection, and either the caller's lock
        /// being the current one, or no caller's lock being held other than a group's. Without a lock
        /// the session takes (or joins) its own single-transaction lock when it sends.
        /// </summary>
        private ClrError PreconditionCheck(ILRLock lockLR)
        {
            lock (syncObject)
            {
                if (!_sess.Connection.Connected)
                {
                    return ClrError.ClrServerNotConnected;
                }

                ILockManagerInternal lockMgr = LockManager as ILockManagerInternal;
                ILRLockInternal currLock = lockMgr.CurrentLock;
                if (lockLR == null)
                {
                    // The session's own single-transaction locks release themselves with their
                    // replies; only a caller's lock outside a group keeps others out.
                    if (currLock != null && !currLock.IsInGroup && currLock.LockType != LRLock.LRLockType.AutoRelease)
                    {
                        return ClrError.ClrServerClrDeviceBusy;
                    }
                }
                else if (lockLR != currLock)
                {
                    return ClrError.ClrServerClrDeviceBusy;
                }
                return ClrError.ClrServerClrOk;
            }
        }

        /// <summary>
        /// Returns the transaction id (positive) or the ClrError that kept it from being sent.
        /// </summary>
        private int Send(ITxn txn, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.Send {0}", txn.ClrCode); }

            ClrError e = PreconditionCheck(lockLR);
            if (e != ClrError.ClrServerClrOk)
            {
                return (int)e;
            }
            return _sess.SendTxn(txn);
        }

        /// <summary>
        /// A command that carries nothing but its code.
        /// </summary>
        private int SendCode(ClrCode code, ILRLock lockLR)
        {
            return Send(new TxnUnknown(code), lockLR);
        }

        /// <summary>
        /// The box measurements (PVI, surface vector intersection, enhanced surface point): a search
        /// centre, a second point, the box size, stacking, point count and quality threshold.
        /// </summary>
        private int MeasureBox(TargetType target, double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1,
            double rBoxDimension, int nStacking, int nNumPoints, double rQualityThreshold, ILRLock lockLR)
        {
            var txn = new TxnClrMeasurePatternMetrology(ClrCode.MEASURE, target);
            txn.Range1 = rR; txn.Az1 = rAz; txn.El1 = rEl;
            txn.Range2 = rR1; txn.Az2 = rAz1; txn.El2 = rEl1;
            txn.ShortSegmentLength = rBoxDimension;
            txn.Stacking = nStacking;
            txn.PointsPerSegment = nNumPoints;
            txn.QualityThreshold = (float)rQualityThreshold;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        #endregion

        [Obsolete("This method is no longer supported. Instead, use StopAll()")]
        public int Stop(int nStopTID)
        {
            // Stopping needs only a live connection, not the lock, so it can end work started
            // under another caller's lock.
            if (!_sess.Connection.Connected) return (int)ClrError.ClrServerNotConnected;
            return _sess.ForceStop();
        }
    }
}
