using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Selector;
using AlbeNex.LR.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.Core;
using AlbeNex.LR.API.DiscoverableTargets;

namespace AlbeNex.LR.API
{
    public class LRController : IDisposable
    {
        // done event for async measurement operations
        AsyncAutoResetEvent _doneEvent = new AsyncAutoResetEvent(false);

        // progress event for async measurement operations
        AsyncAutoResetEvent _progressEvent = new AsyncAutoResetEvent(false);

        // lock for data list
        object _lock = new object();

        IProgress<IEnumerable<AzElRangeQualityIndex>> _progressVisionScan; // progress event pointer for visionscan operation
        /// <summary>
        /// These are the only stacking values accepted for metrology scan segments: powers of two
        /// from 1 to 128.
        /// </summary>
        private static readonly int[] ValidStackingValues = new int[] { 1, 2, 4, 8, 16, 32, 64, 128 };

        LRError _error;
        string _errorString;
        List<AzElRangeVectorQualityIndex> _scanVectors;
        bool _success;

        private ILog _log = LogManager.GetLogger("APIAppender");

        #region Internal Constructors
        /// <summary>
        /// Everything below depends on the controller. A null argument is rejected before any
        /// helper is built. Action objects are created once here and shared by the non-awaitable
        /// scan and calibration calls.
        /// </summary>
        internal LRController(IClrController controller)
        {
            _log.InfoFormat("LRController.LRController()");

            if (controller == null)
            {
                throw ExceptionHelper.Log(new System.ArgumentException("Invalid Argument"));
            }

            // The cast gives null if the controller is not an MV300. The calls below then fail
            // with NullReferenceException.
            IController = controller as IClrControllerMV300;
            IUI = ClrUIFactory.Create(IController);
            UI = new LRUI(IUI);
            CfgChecker = new LRConfigChecker(this);
            ConnectionInfo = new LRConnectionInfo(IController);
            HardwareInfo = new LRHardwareInfo(IController);
            Synchronous = new SynchronousCallWrapper(this);
            TargetCatalog = new TargetCatalog(IController.TargetCatalog);

            // Routing starts as Normal so surface events received before any surface call go to
            // OnMeasuredSurfacePoint.
            LastSurfacePointMethod = SurfacePointRouting.Normal;

            if (IController != null)
            {
                LoadAngleCalParamFileAction = (ILoadAngleCalibrationParameterFileAction)IController.ActionFactory.Create("LoadAngleCalibrationParameterFileAction");
            }
            VisionScanAction = (IVisionScanAction)IController.ActionFactory.Create("VisionScanAction");
            MetrologyScanAction = (IUserScanAction)IController.ActionFactory.Create("UserScanAction");

            PVIGroupHelper = new MeasurePVIGroupHelper(this);
            RBQuickCal = new LRRobotQuickCal(this);

            // Subscription comes last, so every handler target (actions, helper) already exists.
            SubscribeEvents(true);
        }
        #endregion Internal Constructors

        #region Private Methods

        /// <summary>
        /// This attaches or detaches the same handler set. Both branches must list identical
        /// handlers so Dispose removes everything it added.
        /// </summary>
        private void SubscribeEvents(bool sub)
        {
            if (sub)
            {
                // Scaffold events from Controller to API
                IController.OnPosition += IController_OnPosition;
                IController.OnMeasuredToolingBall += IController_OnMeasuredToolingBall;
                IController.OnMeasuredSphereFit += IController_OnMeasuredSphereFit;
                IController.OnMeasuredPVI += IController_OnMeasuredPVI;
                IController.OnMeasuredTrihedral += IController_OnMeasuredTrihedral;
                IController.OnMeasuredSurface += IController_OnMeasuredSurface;
                IController.OnMeasuredRetroreflector += IController_OnMeasuredRetroReflector;
                IController.OnMeasuredEdgeSearch += IController_OnMeasuredEdgeSearch;
                IController.OnCameraAutoFocusEnable += IController_OnCameraAutoFocusEnabled;
                IController.OnRedLaserIntensity += IController_OnRedLaserIntensity;
                IController.OnEnableRedLaserFocus += IController_OnEnableRedLaserFocus;
                IController.OnFocusLimits += IController_OnFocusLimits;
                IController.OnCameraFocus += IController_OnCameraFocus;
                IController.OnActiveFocus += IController_OnActiveFocus;
                IController.OnEnvironment += IController_OnEnvironment;
                IController.OnStop += IController_OnStop;
                IController.OnSNRUpdate += IController_OnSNRUpdate;
                IController.Session.OnAvailable += Session_OnAvailable;
                IController.Session.OnBusy += Session_OnBusy;
                IController.Session.Connection.OnConnect += Connection_OnConnect;
                IController.Session.Connection.OnDisconnect += Connection_OnDisconnect;
                IController.OnGeneralNotification += IController_OnGeneralNotification;

                // Automation errors exist only on MV300 sessions. Other sessions are skipped.
                if (IController.Session is ISessionMV300)
                {
                    ((ISessionMV300)IController.Session).OnAutomationError += LRController_OnAutomationError;
                }

                if( LoadAngleCalParamFileAction != null )
                    LoadAngleCalParamFileAction.OnActionComplete += LoadAngleCalParamFileAction_OnActionComplete;
                VisionScanAction.OnActionProgress += VisionScanAction_OnActionProgress;
                VisionScanAction.OnActionComplete += VisionScanAction_OnActionComplete;
                MetrologyScanAction.OnActionProgress += MetrologyScanAction_OnActionProgress;
                MetrologyScanAction.OnActionComplete += MetrologyScanAction_OnActionComplete;
                PVIGroupHelper.OnGroupDone += PVIGroupHelper_OnGroupDone;
            }
            else
            {
                // Un-scaffold events from Controller to API
                IController.OnPosition -= IController_OnPosition;
                IController.OnMeasuredToolingBall -= IController_OnMeasuredToolingBall;
                IController.OnMeasuredSphereFit -= IController_OnMeasuredSphereFit;
                IController.OnMeasuredPVI -= IController_OnMeasuredPVI;
                IController.OnMeasuredTrihedral -= IController_OnMeasuredTrihedral;
                IController.OnMeasuredSurface -= IController_OnMeasuredSurface;
                IController.OnMeasuredRetroreflector -= IController_OnMeasuredRetroReflector;
                IController.OnMeasuredEdgeSearch -= IController_OnMeasuredEdgeSearch;
                IController.OnCameraAutoFocusEnable -= IController_OnCameraAutoFocusEnabled;
                IController.OnRedLaserIntensity -= IController_OnRedLaserIntensity;
                IController.OnEnableRedLaserFocus -= IController_OnEnableRedLaserFocus;
                IController.OnFocusLimits -= IController_OnFocusLimits;
                IController.OnCameraFocus -= IController_OnCameraFocus;
                IController.OnActiveFocus -= IController_OnActiveFocus;
                IController.OnEnvironment -= IController_OnEnvironment;
                IController.OnStop -= IController_OnStop;
                IController.OnSNRUpdate -= IController_OnSNRUpdate;
                IController.Session.OnAvailable -= Session_OnAvailable;
                IController.Session.OnBusy -= Session_OnBusy;
                IController.Session.Connection.OnConnect -= Connection_OnConnect;
                IController.Session.Connection.OnDisconnect -= Connection_OnDisconnect;
                IController.OnGeneralNotification -= IController_OnGeneralNotification;
                if (IController.Session is ISessionMV300)
                {
                    ((ISessionMV300)IController.Session).OnAutomationError -= LRController_OnAutomationError;
                }

                if( LoadAngleCalParamFileAction != null )
                    LoadAngleCalParamFileAction.OnActionComplete -= LoadAngleCalParamFileAction_OnActionComplete;
                VisionScanAction.OnActionProgress -= VisionScanAction_OnActionProgress;
                VisionScanAction.OnActionComplete -= VisionScanAction_OnActionComplete;
                MetrologyScanAction.OnActionProgress -= MetrologyScanAction_OnActionProgress;
                MetrologyScanAction.OnActionComplete -= MetrologyScanAction_OnActionComplete;
                PVIGroupHelper.OnGroupDone -= PVIGroupHelper_OnGroupDone;
            }
        }

        private void Connection_OnConnect(object sender, EventArgs e)
        {
            if (OnConnect != null)
            {
                OnConnect(this, e);
            }
        }

        private void Connection_OnDisconnect(object sender, EventArgs e)
        {
            if (OnDisconnect != null)
            {
                OnDisconnect(this, e);
            }
        }

        private void Session_OnAvailable(object sender, EventArgs e)
        {
            if (OnAvailable != null)
            {
                OnAvailable(this, e);
            }
        }

        private void Session_OnBusy(object sender, EventArgs e)
        {
            if (OnBusy != null)
            {
                OnBusy(this, e);
            }
        }

        private void IController_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // The handler is copied before the null test so a concurrent unsubscribe cannot null
            // it between the test and the call.
            var temp = OnPosition;
            if (temp != null)
            {
                LRPointEventArgs temp2 = new LRPointEventArgs(new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range), e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void PVIGroupHelper_OnGroupDone(object sender, LREventArgs e)
        {
            var temp = OnSVIntersectionGroupDone;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        /// <summary>
        /// The handler is passed in as a value, so it is read at the point of the call. Only the
        /// first point and the quality are forwarded.
        /// </summary>
        private void FireMeasuredPointEvent<T>(EventHandler<LRMeasuredPointEventArgs> func, ClrEventArgsTxn<T> e)
            where T : class, ITxnClrMeasure
        {
            var temp = func;
            if (temp != null)
            {
                LRMeasuredPointEventArgs temp2 = new LRMeasuredPointEventArgs(new AzElRangeQuality(e.Txn.Az1, e.Txn.El1, e.Txn.Range1, e.Txn.Quality), e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        /// <summary>
        /// Both endpoints and the quality are forwarded, as used by surface-vector intersection and
        /// the enhanced surface point.
        /// </summary>
        private void FireMeasuredVectorEvent<T>(EventHandler<LRMeasuredVectorEventArgs> func, ClrEventArgsTxn<T> e)
            where T : class, ITxnClrMeasure
        {
            var temp = func;
            if (temp != null)
            {
                LRMeasuredVectorEventArgs temp2 = new LRMeasuredVectorEventArgs(
                    new AzElRangeVectorQuality(
                        new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1),
                        new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2),
                        e.Txn.Quality),
                    e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void FireBoolEvent<T>(EventHandler<LRBoolEventArgs> func, bool val, ClrEventArgsTxn<T> e)
            where T : class, ITxn
        {
            var temp = func;
            if (temp != null)
            {
                LRBoolEventArgs temp2 = new LRBoolEventArgs(val, e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void IController_OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            FireMeasuredPointEvent(OnMeasuredToolingBall, e);
        }

        private void IController_OnMeasuredSphereFit(object sender, ClrEventArgsTxn<ITxnClrMeasureSphereFit> e)
        {
            FireMeasuredPointEvent(OnMeasuredSphereFit, e);
        }

        private void IController_OnMeasuredPVI(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            FireMeasuredVectorEvent(OnMeasuredSVIntersection, e);
        }

        private void IController_OnMeasuredTrihedral(object sender, ClrEventArgsTxn<ITxnClrMeasureTrihedral> e)
        {
            var temp = OnMeasuredTrihedral;
            if (temp != null)
            {
                LRMeasuredFrameEventArgs temp2 = new LRMeasuredFrameEventArgs(new FrameQuality(e.Txn.Az, e.Txn.El, e.Txn.Range,
                    e.Txn.Alpha, e.Txn.Beta, e.Txn.Gamma, e.Txn.Quality), e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        /// <summary>
        /// The surface measurement event carries no method of its own, so it is routed by the last
        /// surface call that returned a positive transaction id. If a normal and an enhanced
        /// measurement overlap, the later call decides the routing for both.
        /// </summary>
        private void IController_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            switch (LastSurfacePointMethod)
            {
                case SurfacePointRouting.Normal:
                    FireMeasuredPointEvent(OnMeasuredSurfacePoint, e);
                    break;
                default:
                    FireMeasuredVectorEvent(OnMeasuredSurfacePointEnhanced, e);
                    break;
            }
        }

        private void IController_OnMeasuredRetroReflector(object sender, ClrEventArgsTxn<ITxnClrMeasureRetroReflector> e)
        {
            FireMeasuredPointEvent(OnMeasuredRetroReflector, e);
        }

        private void IController_OnMeasuredEdgeSearch(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            FireMeasuredPointEvent(OnMeasuredEdgeSearch, e);
        }

        private void IController_OnCameraAutoFocusEnabled(object sender, ClrEventArgsTxn<ITxnClrCameraAutoFocus> e)
        {
            FireBoolEvent(OnCameraAutoFocusEnabled, e.Txn.AutoFocusEnabled, e);
        }

        private void IController_OnRedLaserIntensity(object sender, ClrEventArgsTxn<ITxnLaserIntensity> e)
        {
            var temp = OnRedLaserIntensity;
            if (temp != null)
            {
                LRIntEventArgs temp2 = new LRIntEventArgs(e.Txn.Intensity, e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void IController_OnEnableRedLaserFocus(object sender, ClrEventArgsTxn<ITxnClrEnableRedLaserFocus> e)
        {
            FireBoolEvent(OnEnableRedLaserFocus, e.Txn.Enable, e);
        }

        private void IController_OnFocusLimits(object sender, ClrEventArgsTxn<ITxnClrFocusLimits> e)
        {
            var temp = OnFocusLimits;
            if (temp != null)
            {
                LRFocusLimitsEventArgs temp2 = new LRFocusLimitsEventArgs(e.Txn.MinLimit, e.Txn.MaxLimit, e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void IController_OnCameraFocus(object sender, ClrEventArgsTxn<ITxnClrCameraFocus> e)
        {
            var temp = OnCameraFocus;
            if (temp != null)
            {
                LRDoubleEventArgs temp2 = new LRDoubleEventArgs(e.Txn.CameraFocus, e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void IController_OnActiveFocus(object sender, ClrEventArgsTxn<ITxnClrFocusStage> e)
        {
            var temp = OnActiveFocus;
            if (temp != null)
            {
                LRLaserTypeEventArgs temp2 = new LRLaserTypeEventArgs(e.Txn.LaserType.ToAPI(), e.Txn.Id, e.Success,
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void IController_OnEnvironment(object sender, ClrEventArgsTxn<ITxnClrEnvironment> e)
        {
            var temp = OnEnvironment;
            if( temp != null )
            {
                LREnvironmentEventArgs temp2 = new LREnvironmentEventArgs(new LREnvironmentData(e.Txn), e.Txn.Id, e.Success, 
                    e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void IController_OnStop(object sender, ClrEventArgs e)
        {
            var temp = OnStop;
            if (temp != null)
            {
                LREventArgs temp2 = new LREventArgs(e.TransID, e.Success, e.Error.ErrorCode.ToAPI());
                temp(this, temp2);
            }
        }

        private void IController_OnSNRUpdate(object sender, Controller.SNREventArgs e)
        {
            var temp = OnSNRUpdate;
            if (temp != null)
            {
                temp(this, new SNREventArgs(e));
            }
        }

        private void IController_OnGeneralNotification(object sender, GeneralNotificationArgs e)
        {
            var temp = OnNotification;
            if (temp != null)
            {
                temp(this, new NotificationEventArgs(e.Level.ToAPI(), e.Message));
            }
        }

        private void LRController_OnAutomationError(object sender, AutomationErrorEventArgs e)
        {
            var temp = OnNotification; //Convert from Automation error to Notification
            if (temp != null)
            {
                // Severities other than Fatal map to AutomationWarning.
                NotificationWarningLevel temp2 = NotificationWarningLevel.AutomationWarning;
                switch (e.Severity)
                {
                    case AutomationErrorEventArgs.AutomationErrorSeverity.Warning:
                        { temp2 = NotificationWarningLevel.AutomationWarning; break; }
                    case AutomationErrorEventArgs.AutomationErrorSeverity.Fatal:
                        { temp2 = NotificationWarningLevel.AutomationFatal; break; }
                    default:
                        break;
                }
                temp(this, new NotificationEventArgs(temp2, e.Message));
            }
        }

        private void LoadAngleCalParamFileAction_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            var temp = OnLoadedAngleCalibrationParameterFile;
            if (temp != null)
            {
                // This cast throws InvalidCastException if the action returns data of another
                // type.
                LoadAngleCalibrationParameterFileActionData dat = (LoadAngleCalibrationParameterFileActionData)e.Data;
                // The transaction id is fixed at 1, and success means exactly error code -10000.
                temp(this, new LREventArgs(1, (int)e.Data.ErrorCode == -10000, e.Data.ErrorCode.ToAPI(), e.Data.ErrorString));
            }
        }

        /// <summary>
        /// When a progress packet carries one line number per point, it is split into one event per
        /// distinct line, raised in ascending line order. For example, line numbers [3,1,3] over
        /// points A,B,C give the events (1:[B]) and (3:[A,C]).
        /// </summary>
        private void VisionScanAction_OnActionProgress(object sender, ActionDataEventArgs e)
        {
            var temp = OnVisionScanData;
            if (temp != null)
            {
                ScanActionData dat = (ScanActionData)e.Data;
                // If the per-point line numbers are missing or do not match the point count, the
                // whole packet goes out as a single event tagged with the packet's single
                // ScanLineNumber.
                if (dat.ScanLineNumbers != null && dat.ScanData.Count == dat.ScanLineNumbers.Count)
                {
                    List<int> lineNumbers = dat.ScanLineNumbers.Distinct().OrderBy(i => i).ToList();
                    foreach (int index in lineNumbers)
                    {
                        LRVisionScanDataEventArgs temp2 = new LRVisionScanDataEventArgs(
                            dat.ScanData.Zip(dat.ScanLineNumbers, (pt, idx) => Tuple.Create(pt, idx)).Where(t => t.Item2 == index).Select(t => t.Item1.ToApiAERQ()), index,
                            1, (int)e.Data.ErrorCode == -10000, e.Data.ErrorCode.ToAPI(), e.Data.ErrorString);
                        temp(this, temp2);
                    }
                }
                else
                {
                    LRVisionScanDataEventArgs temp2 = new LRVisionScanDataEventArgs(
                        dat.ScanData.Select(pt => pt.ToApiAERQ()), dat.ScanLineNumber,
                        1, (int)e.Data.ErrorCode == -10000, e.Data.ErrorCode.ToAPI(), e.Data.ErrorString);
                    temp(this, temp2);
                }
            }
        }

        private void VisionScanAction_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            var temp = OnVisionScanComplete;
            if (temp != null)
            {
                temp(this, new LREventArgs(1, (int)e.Data.ErrorCode == -10000, e.Data.ErrorCode.ToAPI(), e.Data.ErrorString));
            }
        }

        void MetrologyScanAction_OnActionProgress(object sender, ActionDataEventArgs e)
        {
            var temp = OnMetrologyScanData;
            if (temp != null)
            {
                MetrologyScanActionData dat = (MetrologyScanActionData)e.Data;

                LRMetrologyScanDataEventArgs temp2 = new LRMetrologyScanDataEventArgs(
                    dat.ScanData.Select(vec => new AzElRangeVectorQualityIndex(vec.ToApiAERVQ(), dat.ScanLineNumber)),
                    1, (int)e.Data.ErrorCode == -10000, e.Data.ErrorCode.ToAPI(), e.Data.ErrorString);
                temp(this, temp2);
            }
        }

        void MetrologyScanAction_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            var temp = OnMetrologyScanComplete;
            if (temp != null)
            {
                temp(this, new LREventArgs(1, (int)e.Data.ErrorCode == -10000, e.Data.ErrorCode.ToAPI(), e.Data.ErrorString));
            }
        }

        /// <summary>
        /// A linear search of eight values. 4 passes, while 3, 0 and 256 fail.
        /// </summary>
        private bool ParamCheckStacking(int stacking)
        {
            // stacking must be a power of 2 in the range [1..128]
            return Array.FindIndex(ValidStackingValues, cur => cur == stacking) >= 0;
        }

        #endregion Private Methods

        #region Internal Methods

        public async Task<AzElRange> GetPositionAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aer = await IController.AsyncCallWrapper.GetPositionAsync(timeout, null);
                return controller_aer.ToApiAER();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<AzElRange> MovePositionAsync(AzElRange aer, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(aer, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aer = await IController.AsyncCallWrapper.SetPositionAsync(aer.ToInternalAER(), timeout, null);
                return controller_aer.ToApiAER();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task SetActiveFocusAsync(LaserType laserType, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(laserType, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                await IController.AsyncCallWrapper.SetActiveFocusAsync(laserType.ToInternal(), timeout, null);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<LaserType> GetActiveFocusAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_lt = await IController.AsyncCallWrapper.GetActiveFocusAsync(timeout, null);
                return controller_lt.ToAPI();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<AzElRangeQuality> MeasureToolingBallAsync(double radius, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(radius, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aerq = await IController.AsyncCallWrapper.MeasureToolingBallAsync(radius, timeout, null);
                return controller_aerq.ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<Tuple<AzElRangeQuality, double>> MeasureSphereFitAsync(AzElRange nomCenterPoint, double radius, int stacking, double qualityThreshold, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(nomCenterPoint, radius, stacking, qualityThreshold, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var curv_aer = new MathLib.AzElRange(nomCenterPoint.Az, nomCenterPoint.El, nomCenterPoint.Range);
                var controller_axy = await IController.AsyncCallWrapper.MeasureSphereFitAsync(curv_aer, radius, stacking, qualityThreshold, timeout, null);
                return new Tuple<AzElRangeQuality, double>(controller_axy.Item1.ToApiAERQ(), controller_axy.Item2);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<AzElRangeQuality> MeasureSurfacePointAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aerq = await IController.AsyncCallWrapper.MeasureSurfaceAsync(timeout, null);
                return controller_aerq.ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<AzElRangeVectorQuality> MeasureSurfacePointEnhancedAsync(AzElRange nominalLocation, double boxDimension, int stacking, int numPoints, double qualityThreshold = 0.0, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(nominalLocation, boxDimension, stacking, numPoints, qualityThreshold, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aerv = await IController.AsyncCallWrapper.MeasureSurfacePointEnhancedAsync(nominalLocation.ToInternalAER(), boxDimension, stacking, numPoints, qualityThreshold, timeout, null);
                return controller_aerv.ToApiAERVQ();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task MeasureVisionScanAsync(IProgress<IEnumerable<AzElRangeQualityIndex>> progress, IEnumerable<AzElRange> points, double pointSpacing, TimeSpan? timeout = null, int stacking = 4)
        {
            try
            {
                // A null collection becomes an empty array only so the log call can take its
                // length. The null case is still rejected below.
                AzElRange[] pts = points == null ? new AzElRange[0] : points.ToArray();
                this._log.InfoLogThisMethod(pts.Length, pointSpacing, stacking);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                if (points == null)
                    throw new ArgumentException("points array cannot be null", "points");
                if (pts.Length < 2)
                    throw new ArgumentException("There must be at least 2 points", "points");
                // The spacing must lie in (0, 1.0]. Zero, negative values and NaN-free values
                // above 1 are all rejected.
                if (pointSpacing <= 0.0 || pointSpacing > 1.0)
                    throw new ArgumentException("pointSpacing must be greater than zero and less than 1.0m", "pointSpacing");

                VisionScanSegment[] segs = new[] { new VisionScanSegment(pts, pointSpacing) };
                await this.MeasureVisionScanAsync(progress, segs, timeout, stacking);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task MeasureVisionScanAsync(IProgress<IEnumerable<AzElRangeQualityIndex>> progress, IEnumerable<VisionScanSegment> segments, TimeSpan? timeout = null, int stacking = 4, double qualityThreshold = 50.0)
        {
            try
            {
                this._log.InfoLogThisMethod(segments, progress, timeout, stacking, qualityThreshold);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                ScanHelper scanhelp = new ScanHelper(IController);
                scanhelp.CheckVisionScanInputs(segments, stacking, qualityThreshold);

                // Segments are converted lazily. The enumerable is evaluated by the call below,
                // after CheckVisionScanInputs has validated it.
                var controller_segs = segments.Select(s => new Tuple<IEnumerable<MathLib.AzElRange>, double>(s.Points.Select(p => p.ToInternalAER()), s.PointSpacing));
                // This is stored before the scan starts so that the first progress packet already
                // finds the caller's callback.
                _progressVisionScan = progress;
                Progress<ActionData> prog = new Progress<ActionData>(VisionScanProgress);
                await IController.AsyncCallWrapper.MeasureVisionScanAsync(controller_segs, prog, timeout, stacking, qualityThreshold);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        /// <summary>
        /// This is run by Progress&lt;T&gt;, which posts to the synchronization context captured
        /// when it was created, so the caller's IProgress is invoked on that context.
        /// </summary>
        void VisionScanProgress(ActionData data)
        {
            // This holds the callback of the most recent awaitable vision scan. A second scan
            // started on this instance redirects progress from the first.
            var temp = _progressVisionScan;
            if (temp != null)
            {
                ScanActionData dat = data as ScanActionData;
                if (dat != null)
                {
                    // Per-point line numbers are used when they match the point count one-to-one.
                    // Otherwise every point gets the packet's single line number.
                    if (dat.ScanLineNumbers != null && dat.ScanData.Count == dat.ScanLineNumbers.Count)
                    {
                        // Zip and Select are lazy. The reported enumerable converts points each
                        // time it is enumerated.
                        var temp2 = dat.ScanData.Zip(dat.ScanLineNumbers,
                                (pt, idx) => new AzElRangeQualityIndex(pt.ToApiAERQ(), idx));
                        temp.Report(temp2);
                    }
                    else
					{
                        var temp2 = dat.ScanData.Select(pt => new AzElRangeQualityIndex(pt.ToApiAERQ(), dat.ScanLineNumber));
                        temp.Report(temp2);
                    }
                }
            }
        }

        /// <summary>
        /// The index is the position in the caller's sequence, so the message names the offending
        /// segment.
        /// </summary>
        private void ParamCheckMetrologyScanSegment(MetrologyScanSegment segment, int index)
        {
            // The spacing is accepted from 0 to 1.0 inclusive. NaN and infinities are rejected
            // explicitly, because comparisons with NaN are always false.
            if (segment.PointSpacing < 0.0 || segment.PointSpacing > 1.0 || double.IsNaN(segment.PointSpacing) || double.IsInfinity(segment.PointSpacing))
            {
                throw new ArgumentException(String.Format("segments[{0}].PointSpacing is invalid. It must be greater than zero and less than 1.0", index), "segments");
            }
            if (ParamCheckStacking(segment.SVIStacking) == false)
            {
                throw new ArgumentException(String.Format("segments[{0}].Stacking is invalid. It must be between 1 and 128 (inclusive), and be a power of 2", index), "segments");
            }
            // The box dimension is accepted in [0, 1.0], with NaN and infinities rejected.
            if (segment.SVIBoxDimension < 0.0 || segment.SVIBoxDimension > 1.0 || double.IsNaN(segment.SVIBoxDimension) || double.IsInfinity(segment.SVIBoxDimension))
            {
                throw new ArgumentException(String.Format("segments[{0}].SVIBoxDimension is invalid. It must be greater than zero and less than 1.0", index), "segments");
            }
            // The number of points must be 1 to 1000 inclusive.
            if (segment.SVINumPoints <= 0 || segment.SVINumPoints > 1000)
            {
                throw new ArgumentException(String.Format("segments[{0}].SVINumPoints is invalid. It must be between 1-1000", index), "segments");
            }
            // The quality threshold has no upper bound, but it must be non-negative and finite.
            if (segment.SVIQualityThreshold < 0.0 || double.IsNaN(segment.SVIQualityThreshold) || double.IsInfinity(segment.SVIQualityThreshold))
            {
                throw new ArgumentException(String.Format("segments[{0}].SVIQualityThreshold is invalid. It must be greater than or equal to zero", index), "segments");
            }
        }

        public async Task<IEnumerable<AzElRangeVectorQualityIndex>> MeasureMetrologyScanAsync(IEnumerable<MetrologyScanSegment> segments, TimeSpan? timeout = null)
        {
            // The action is created per call so its handlers can be detached in finally, even when
            // validation or Execute throws.
            IUserScanAction action = null;

            try
            {
                // A null sequence becomes empty, so it is reported below as "at least one segment"
                // and not as a null reference.
                MetrologyScanSegment[] segs = segments == null ? new MetrologyScanSegment[0] : segments.ToArray();
                this._log.InfoLogThisMethod(segs.Count());

                if (ModalFormOpen) throw new LRDeviceBusyException();

                // ensure at least one segment has been supplied
                if (segs.Count() == 0)
                {
                    throw new System.ArgumentException("you must supply at least one segment", "segments");
                }

                // param check all of the segments
                int segmentIndex = 0;
                foreach (MetrologyScanSegment segment in segs)
                {
                    ParamCheckMetrologyScanSegment(segment, segmentIndex++);
                }

                // setup post-async return properties                            
                _error = LRError.None;
                _errorString = null;
                _success = true;
                _scanVectors = new List<AzElRangeVectorQualityIndex>();

                // setup the events
                _doneEvent.Reset();
                action = (IUserScanAction)IController.ActionFactory.Create("UserScanAction");
                action.OnActionComplete += MetrologyScanAction_OnScanActionComplete;
                action.OnActionProgress += MetrologyScanAction_OnMetrologyScanActionProgress;
                // Disconnect is forwarded to OnDisconnect while the scan runs. It is always
                // removed again in finally.
                IController.Session.Connection.OnDisconnect += Connection_OnDisconnect;

                // setup the data list
                _scanVectors = new List<AzElRangeVectorQualityIndex>();

                // prepare the metrology scan
                ScanHelper scanhelp = new ScanHelper(IController);
                scanhelp.PrepMetrologyScan(action, segments);

                // execute the action
                action.Execute(IController);

                // wait for signal or timeout
                TimeSpan ts = timeout ?? TimeSpan.FromMilliseconds(-1);
                // The complete handler sets _success, _error and _errorString before signalling,
                // so they are valid once this wait returns true.
                if (!await _doneEvent.WaitAsync(ts.ToTimeoutValue()))
                {
                    throw new System.TimeoutException();
                }
                if (_success)
                {
                    return _scanVectors;
                }
                else
                {
                    throw LRErrorSupport.BuildAPIException(_error, _errorString);
                }
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
            finally
            {
                if (action != null)
                {
                    action.OnActionComplete -= MetrologyScanAction_OnScanActionComplete;
                    action.OnActionProgress -= MetrologyScanAction_OnMetrologyScanActionProgress;
                }
                IController.Session.Connection.OnDisconnect -= Connection_OnDisconnect;
            }
        }

        public async Task<LRError> MeasureMetrologyScanAsync(IProgress<IEnumerable<AzElRangeVectorQualityIndex>> progress, IEnumerable<MetrologyScanSegment> segments, TimeSpan? timeout = null)
        {
            IUserScanAction action = null;

            try
            {
                MetrologyScanSegment[] segs = segments == null ? new MetrologyScanSegment[0] : segments.ToArray();
                this._log.InfoLogThisMethod(segs.Count());

                if (ModalFormOpen) throw new LRDeviceBusyException();

                // ensure at least one segment has been supplied
                if (segs.Count() == 0)
                {
                    throw new System.ArgumentException("you must supply at least one segment", "segments");
                }

                // param check all of the segments
                int segmentIndex = 0;
                foreach (MetrologyScanSegment segment in segs)
                {
                    ParamCheckMetrologyScanSegment(segment, segmentIndex++);
                }

                // setup post-async return properties                            
                _error = LRError.None;
                _errorString = null;
                _success = true;
                _scanVectors = new List<AzElRangeVectorQualityIndex>();

                // setup the events
                _progressEvent.Reset();
                _doneEvent.Reset();
                action = (IUserScanAction)IController.ActionFactory.Create("UserScanAction");
                action.OnActionComplete += MetrologyScanAction_OnScanActionComplete;
                action.OnActionProgress += MetrologyScanAction_OnMetrologyScanActionProgress;
                IController.Session.Connection.OnDisconnect += Connection_OnDisconnect;

                // setup the data list
                _scanVectors = new List<AzElRangeVectorQualityIndex>();

                // prepare the metrology scan
                ScanHelper scanhelp = new ScanHelper(IController);
                scanhelp.PrepMetrologyScan(action, segments);

                // execute the action
                action.Execute(IController);

                // wait for signal or timeout
                TimeSpan ts = timeout ?? TimeSpan.FromMilliseconds(-1);

                // A negative timeout (-1 ms when none is given) is passed through ToTimeoutValue
                // and means wait without limit.
                Task<bool> taskFinished = _doneEvent.WaitAsync(ts.ToTimeoutValue());

                Task<bool> taskProgress;
                Task<bool> taskCompleted;

                // Each pass waits for either new progress data or the finish signal. The same
                // finish task is reused across passes, so its timeout runs from the start of the
                // scan and not from the last progress event.
                do
                {
                    taskProgress = _progressEvent.WaitAsync();

                    // send progress for any available scan lines
                    taskCompleted = await Task.WhenAny(taskProgress, taskFinished);  //block until any task is completed
                    // The progress handler appends to _scanVectors under this lock from the
                    // action's thread. Swapping in a fresh list here hands the reported batch to
                    // the caller without it being changed afterwards.
                    lock (_lock)
                    {
                        // This can report an empty batch when the finish signal arrives with no
                        // data pending.
                        progress.Report(_scanVectors);
                        _scanVectors = new List<AzElRangeVectorQualityIndex>();
                    }

                } while (taskCompleted != taskFinished);
                //this while condition avoids 'taskFinished'.Result being blocked until a progress event comes in

                if (taskFinished.Result)
                {
                    // Success here means only that the scan finished in time. A device error is
                    // returned as a value instead of being thrown, unlike the overload that
                    // returns the vectors.
                    return _error;
                }
                else
                {
                    throw ExceptionHelper.Log(new System.TimeoutException());
                }
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
            finally
            {
                if (action != null)
                {
                    action.OnActionComplete -= MetrologyScanAction_OnScanActionComplete;
                    action.OnActionProgress -= MetrologyScanAction_OnMetrologyScanActionProgress;
                }
                IController.Session.Connection.OnDisconnect -= Connection_OnDisconnect;
            }
        }

        /// <summary>
        /// This runs on the action's progress thread. It collects lines for whichever awaitable
        /// metrology scan is waiting, and then wakes its loop.
        /// </summary>
        private void MetrologyScanAction_OnMetrologyScanActionProgress(object sender, ActionDataEventArgs e)
        {
            MetrologyScanActionData dat = (MetrologyScanActionData)e.Data;
            var translated = dat.ScanData.Select(vec => new AzElRangeVectorQualityIndex(vec.ToApiAERVQ(), dat.ScanLineNumber));
            lock (_lock)
            {
                _scanVectors.AddRange(translated);
            }
            _progressEvent.Set();
        }

        /// <summary>
        /// The results are stored before _doneEvent is set, because the waiter reads them as soon
        /// as it wakes.
        /// </summary>
        private void MetrologyScanAction_OnScanActionComplete(object sender, ActionDataEventArgs e)
        {
            _error = e.Data.ErrorCode.ToAPI();
            _errorString = e.Data.ErrorString;
            // Any error code other than None counts as failure. The awaitable overload then throws
            // it as an API exception.
            _success = (_error == LRError.None);
            _doneEvent.Set();
        }

        public async Task<AzElRangeQuality> MeasureEdgeSearchAsync(AzElRange start, AzElRange end, double tolerance, double clearanceZone, int stacking, int maxIterations, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(start, end, tolerance, clearanceZone, stacking, maxIterations);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aerq = await IController.AsyncCallWrapper.MeasureEdgeSearchAsync(
                    start.ToInternalAER(),
                    end.ToInternalAER(),
                    tolerance,
                    clearanceZone,
                    stacking,
                    maxIterations,
                    timeout,
                    null);
                return controller_aerq.ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<AzElRangeVectorQuality> MeasureSVIntersectionAsync(AzElRangeVector nominal, double boxDimension, int stacking, int numScanPoints, double qualityThreshold = 0.0, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(nominal, boxDimension, stacking, numScanPoints, qualityThreshold, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aerv = await IController.AsyncCallWrapper.MeasurePVIAsync(nominal.ToInternalAERV(), boxDimension, stacking, numScanPoints, qualityThreshold, timeout, null);
                return controller_aerv.ToApiAERVQ();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }


        /// <summary>
        /// A separate group helper is created per call and disposed afterwards, so the shared
        /// PVIGroupHelper and its OnSVIntersectionGroupDone event are not involved.
        /// </summary>
        public async Task<IEnumerable<Tuple<LRError, AzElRangeVectorQuality>>> MeasureSVIntersectionAsync(IEnumerable<AzElRangeVector> nominals, double boxDimension, int stacking, int numScanPoints, double qualityThreshold = 0.0, TimeSpan? timeout = null)
        {
            try
            {
                AzElRangeVector[] noms = nominals == null ? new AzElRangeVector[0] : nominals.ToArray();
                this._log.InfoLogThisMethod(noms.Count(), boxDimension, stacking, numScanPoints, qualityThreshold);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                using (MeasurePVIGroupHelper helper = new MeasurePVIGroupHelper(this))
                {
                    return await helper.MeasurePVIAsync(noms.ToArray(), boxDimension, stacking, numScanPoints, qualityThreshold, timeout);
                }
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task MeasureSVIntersectionAsync(IProgress<Tuple<LRError, AzElRangeVectorQuality>> progress, IEnumerable<AzElRangeVector> nominals, double boxDimension, int stacking, int numScanPoints, double qualityThreshold = 0.0, TimeSpan? timeout = null)
        {
            try
            {
                AzElRangeVector[] noms = nominals == null ? new AzElRangeVector[0] : nominals.ToArray();
                this._log.InfoLogThisMethod(noms.Count(), boxDimension, stacking, numScanPoints, qualityThreshold);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                using (MeasurePVIGroupHelper helper = new MeasurePVIGroupHelper(this))
                {
                    await helper.MeasurePVIAsync(progress, noms.ToArray(), boxDimension, stacking, numScanPoints, qualityThreshold, timeout);
                }
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<FrameQuality> MeasureTrihedralAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_fq = await IController.AsyncCallWrapper.MeasureTrihedralAsync(timeout, null);
                return controller_fq.ToApiFrameQuality();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<AzElRangeQuality> MeasureRetroReflectorAsync(double radius, bool isSpherical, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(radius, isSpherical, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aerq = await IController.AsyncCallWrapper.MeasureRetroReflectorAsync(radius, isSpherical, timeout, null);
                return controller_aerq.ToApiAERQ();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<double[]> GetFocusLimitsAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return await IController.AsyncCallWrapper.GetFocusLimitsAsync(timeout, null);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<double[]> SetFocusLimitsAsync(double min, double max, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(min, max, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return await IController.AsyncCallWrapper.SetFocusLimitsAsync(min, max, timeout, null);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<int> GetRedLaserIntensityAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return await IController.AsyncCallWrapper.GetRedLaserIntensityAsync(timeout);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task SetRedLaserIntensityAsync(int intensity, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(intensity, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                await IController.AsyncCallWrapper.SetRedLaserIntensityAsync(intensity, timeout);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task EnableRedLaserFocusAsync(bool enable, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(enable, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                await IController.AsyncCallWrapper.EnableRedLaserFocusAsync(enable, timeout);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<AzElRange> AutoFocusAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_aer = await IController.AsyncCallWrapper.AutoFocusAsync(timeout);
                return controller_aer.ToApiAER();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<double> GetCameraFocusAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return await IController.AsyncCallWrapper.GetCameraFocusAsync(timeout, null);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task SetCameraFocusAsync(double cameraFocus, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(cameraFocus);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                await IController.AsyncCallWrapper.SetCameraFocusAsync(cameraFocus, timeout, null);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task SetCameraAutoFocusEnabledAsync(bool enable, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(enable, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                await IController.AsyncCallWrapper.SetCameraAutoFocusEnabledAsync(enable, timeout, null);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<SelfTestResults> SelfTestAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_results = await IController.AsyncCallWrapper.SelfTestAsync(timeout, null);
                return controller_results.ToApiSelfTestResults();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<FlipTestResults> FlipTestAsync(AzElRange target, double radius, bool isMatte, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                var controller_results = await IController.AsyncCallWrapper.FlipTestAsync(target.ToInternalAER(), radius, isMatte, timeout, null);
                return controller_results.ToApiFlipTestResults();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<IEnumerable<MCMHeader>> GetAllMcmCalibrationsAsync(bool distinct = true, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(distinct, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                MCMDBFindAllMcmsCommand command = new MCMDBFindAllMcmsCommand(distinct);
                JsonCommand response = await IController.AsyncCallWrapper.SendMCMDBCommandAsync(command, timeout);
                // A failed database response is surfaced as an Internal error carrying the
                // device's message.
                if (response.Success == false)
                {
                    throw new LRErrorException(LRError.Internal, response.Error);
                }

                return MCMDBFindAllMcmsCommand.MCMs(response).Select(m => new MCMHeader(m));
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<MCMHeader> GetActiveMcmCalibrationAsync(TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                MCMDBGetActiveMcmCommand command = new MCMDBGetActiveMcmCommand();
                JsonCommand response = await IController.AsyncCallWrapper.SendMCMDBCommandAsync(command, timeout);
                if (response.Success == false)
                {
                    throw new LRErrorException(LRError.Internal, response.Error);
                }

                // A null header tells the caller that no MCM is active.
                if (MCMDBCommand.IsActiveMCM(response) == true)
                {
                    return new MCMHeader(MCMDBCommand.ActiveMCM(response));
                }
                else
				{
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<MCMHeader> ActivateMcmCalibrationAsync(long id, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(id, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                // When disconnected, the MCM database is assumed to be present. The capability is
                // checked only on a live connection.
                bool MCMDBSupported = (IsConnected == false || HardwareInfo.IsCapabilitySupported(HardwareCapabilities.MCMDatabase));
                if (MCMDBSupported)
                {
                    MCMDBActivateMcmCommand command = new MCMDBActivateMcmCommand(id);

                    JsonCommand response = await IController.AsyncCallWrapper.SendMCMDBCommandAsync(command, timeout);
                    if (response.Success == false)
                    {
                        throw new LRErrorException(LRError.Internal, response.Error);
                    }

                    Comm.MCMHeader activeMCM = MCMDBCommand.ActiveMCM(response);
                    // The response may carry no active MCM, and then null is returned instead of
                    // an empty header.
                    return activeMCM == null ? null : new MCMHeader(activeMCM);
                }
                else
                { 
                    throw new LRErrorException(LRError.FeatureNotAvailable, "MCM Database not present on this firmware. Activate MCM by supplying full calibration filename.");
                }
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<MCMHeader> ActivateMcmCalibrationAsync(string name, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(name, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                // Without the MCM database, the name is treated as a calibration file path and
                // loaded directly, and a header is returned that holds only that name.
                bool MCMDBSupported = (IsConnected == false || HardwareInfo.IsCapabilitySupported(HardwareCapabilities.MCMDatabase));
                if (MCMDBSupported)
                {
                    MCMDBActivateMcmCommand command = new MCMDBActivateMcmCommand(name);

                    JsonCommand response = await IController.AsyncCallWrapper.SendMCMDBCommandAsync(command, timeout);
                    if (response.Success == false)
                    {
                        throw new LRErrorException(LRError.Internal, response.Error);
                    }

                    Comm.MCMHeader activeMCM = MCMDBCommand.ActiveMCM(response);
                    return activeMCM == null ? null : new MCMHeader(activeMCM);
                }
                else
                {
                    await IController.AsyncCallWrapper.LoadAngleCalibrationParameterFileAsync(name, timeout);
                    return new MCMHeader { Name = name };
                }
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public async Task<MCMHeader> ActivateMcmCalibrationAsync(double[] robotFrame, TimeSpan? timeout = null)
        {
            try
            {
                this._log.InfoLogThisMethod(robotFrame, timeout);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                bool MCMDBSupported = (IsConnected == false || HardwareInfo.IsCapabilitySupported(HardwareCapabilities.MCMDatabase));
                if (MCMDBSupported)
                {
                    // An all-zero 4x4 frame (16 values) selects the boolean form of the command.
                    // Any non-zero entry sends the frame itself. The array must have at least 16
                    // elements, or indexing throws.
                    bool robotFrameIsZeroArray = true;
                    for (int i = 0; i < 16; i++) robotFrameIsZeroArray &= (robotFrame[i] == 0.0);
                    MCMDBActivateMcmCommand command = robotFrameIsZeroArray ? new MCMDBActivateMcmCommand(true) : new MCMDBActivateMcmCommand(robotFrame);

                    JsonCommand response = await IController.AsyncCallWrapper.SendMCMDBCommandAsync(command, timeout);
                    if (response.Success == false)
                    {
                        throw new LRErrorException(LRError.Internal, response.Error);
                    }

                    // A successful response with no active MCM means the factory calibration is in
                    // use. This is logged, and null is returned.
                    if (MCMDBCommand.IsActiveMCM(response) == true)
                    {
                        Comm.MCMHeader activeMCM = MCMDBCommand.ActiveMCM(response);
                        return new MCMHeader(activeMCM);
                    }
                    else
                    {
                        _log.Info("The factory calibration was activated (no MCM) because: " + response.Error);
                        return null;
                    }
                }
                else
                {
                    throw new LRErrorException(LRError.FeatureNotAvailable, "MCM Database not present on this firmware. Activate MCM by supplying full calibration filename.");
                }
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        #endregion Internal Methods

        #region Internal Properties

        internal IClrControllerMV300 IController { get; private set; }

        private IClrUI IUI { get; set; }
        /// <summary>
        /// Every device call checks this first and throws LRDeviceBusyException while a modal form
        /// from this UI is open.
        /// </summary>
        private bool ModalFormOpen => ((IClrUIInternal)IUI).ClrFormTracker.ModalFormOpen;

        private ILoadAngleCalibrationParameterFileAction LoadAngleCalParamFileAction { get; set; }
        private IVisionScanAction VisionScanAction { get; set; }
        private IUserScanAction MetrologyScanAction { get; set; }
        private MeasurePVIGroupHelper PVIGroupHelper { get; set; }
        private LRConfigChecker CfgChecker { get; set; }
        private LRRobotQuickCal RBQuickCal { get; set; }
        private SurfacePointRouting LastSurfacePointMethod { get; set; }

        private enum SurfacePointRouting
        {
            Normal,
            Enhanced
        }
        #endregion Internal Properties

        #region Public Events
        /// <summary>
        /// Data Event that indicates the LR finished connecting
        /// </summary>
        public event System.EventHandler OnConnect;
        /// <summary>
        /// Control Event that indicates the LR is waiting for user interaction
        /// </summary>
        public event System.EventHandler OnAvailable;
        /// <summary>
        /// Control Event that indicates the LR is busy
        /// </summary>
        public event System.EventHandler OnBusy;
        /// <summary>
        /// Data Event that indicates the LR disconnected
        /// </summary>
        public event System.EventHandler OnDisconnect;
        /// <summary>
        /// Data Event for current focus limits
        /// </summary>
        public event System.EventHandler<LRFocusLimitsEventArgs> OnFocusLimits;
        /// <summary>
        /// Data Event for current position (AZ/EL/Range)
        /// </summary>
        public event System.EventHandler<LRPointEventArgs> OnPosition;
        /// <summary>
        /// Data Event for the current data for the Vision Scan
        /// </summary>
        public event System.EventHandler<LRVisionScanDataEventArgs> OnVisionScanData;
        /// <summary>
        /// Data Event that indicates the Vision Scan has completed
        /// </summary>
        public event System.EventHandler<LREventArgs> OnVisionScanComplete;
        /// <summary>
        /// Data Event for the current data for the Metrology Scan
        /// </summary>
        public event System.EventHandler<LRMetrologyScanDataEventArgs> OnMetrologyScanData;
        /// <summary>
        /// Data Event that indicates the Metrology Scan has completed
        /// </summary>
        public event System.EventHandler<LREventArgs> OnMetrologyScanComplete;
        /// <summary>
        /// Data Event for the current red laser intensity
        /// </summary>
        public event System.EventHandler<LRIntEventArgs> OnRedLaserIntensity;
        /// <summary>
        /// Data Event about the state of the red laser
        /// </summary>
        public event System.EventHandler<LRBoolEventArgs> OnEnableRedLaserFocus;
        /// <summary>
        /// Data Event for a measured tooling ball point
        /// </summary>
        public event System.EventHandler<LRMeasuredPointEventArgs> OnMeasuredToolingBall;
        /// <summary>
        /// Data Event for a measured sphere fit point
        /// </summary>
        public event System.EventHandler<LRMeasuredPointEventArgs> OnMeasuredSphereFit;
        /// <summary>
        /// Data Event for a measured trihedral point
        /// </summary>
        public event System.EventHandler<LRMeasuredFrameEventArgs> OnMeasuredTrihedral;
        /// <summary>
        /// Data Event for a edge search point
        /// </summary>
        public event System.EventHandler<LRMeasuredPointEventArgs> OnMeasuredEdgeSearch;
        /// <summary>
        /// Data Event for a measured surface-vector intersection point
        /// </summary>
        public event System.EventHandler<LRMeasuredVectorEventArgs> OnMeasuredSVIntersection;
        /// <summary>
        /// Data Event that indicates the current group is done with all work, called once after the last callback in that group.
        /// </summary>
        public event System.EventHandler<LREventArgs> OnSVIntersectionGroupDone;
        /// <summary>
        /// Data Event for a measured retroreflector
        /// </summary>
        public event System.EventHandler<LRMeasuredPointEventArgs> OnMeasuredRetroReflector;
        /// <summary>
        /// Data Event for a measured surface point
        /// </summary>
        public event System.EventHandler<LRMeasuredPointEventArgs> OnMeasuredSurfacePoint;
        /// <summary>
        /// Data Event for a measured surface point
        /// </summary>
        public event System.EventHandler<LRMeasuredVectorEventArgs> OnMeasuredSurfacePointEnhanced;
        /// <summary>
        /// Data Event for environment data
        /// </summary>
        public event System.EventHandler<LREnvironmentEventArgs> OnEnvironment;
        /// <summary>
        /// Data Event that indicates the Controller is being stopped (request to clear transaction ids)
        /// </summary>
        public event System.EventHandler<LREventArgs> OnStop;
        /// <summary>
        /// Data Event for the current camera focus
        /// </summary>
        public event System.EventHandler<LRDoubleEventArgs> OnCameraFocus;
        /// <summary>
        /// Data Event for if the auto focus is enabled
        /// </summary>
        public event System.EventHandler<LRBoolEventArgs> OnCameraAutoFocusEnabled;
        /// <summary>
        /// Data Event for active focus laser type
        /// </summary>
        public event System.EventHandler<LRLaserTypeEventArgs> OnActiveFocus;
        /// <summary>
        /// Data Event for if the SNR changes
        /// </summary>
        public event System.EventHandler<SNREventArgs> OnSNRUpdate;
        /// <summary>
        /// Data Event that indicates an ADVOCAL finished
        /// </summary>
        public event EventHandler<LREventArgs> OnLoadedAngleCalibrationParameterFile;
        /// <summary>
        /// Control Event that is how the lower level controller notifies the upper level API user interface about a notification (failed Status check or otherwise)
        /// </summary>
        public event System.EventHandler<NotificationEventArgs> OnNotification;

        #endregion Public Events

        #region Public Connection Methods
        #region Async Methods
        #endregion Async Methods

        #region Sync Methods

        public DiscoverableTargets.TargetCatalog TargetCatalog { get; private set; }
        /// <summary>
        /// Using this method connects to the r-Track server, and starts up the CLR scanner library.
        /// Note that this connect by default waits 30 seconds for the connection to complete
        /// </summary>
        /// <param name="ipaddressOrDnsHostname">DNS hostname or IP-Address to connect to</param>
        /// <param name="port">The port to connect to</param>
        /// <param name="timeout">The amount of time to wait for the connection to complete</param>
        public LRError Connect(string ipaddressOrDnsHostname, int port = 8000, TimeSpan? timeout = null)
        {
            this._log.InfoLogThisMethod(ipaddressOrDnsHostname, timeout);

            try
            {
                // The default wait is 30 s. The value goes through ToTimeoutValue and then to
                // whole milliseconds for the UI layer.
                TimeSpan ts = timeout ?? TimeSpan.FromMilliseconds(30000);
                // The UI layer answers false when the connection did not come up.
                return IUI.Connect(ipaddressOrDnsHostname, port, (int)ts.ToTimeoutValue().TotalMilliseconds) ? LRError.None : LRError.NoConnection;
            }
            catch (System.Exception ex)
            {
                // Connection failures are returned as error codes instead of being thrown.
                return ex.ToLRError();
            }
        }
        /// <summary>
        /// Using this method connects to the r-Track server, and starts up the CLR scanner library
        /// Note that this connect by default waits 30 seconds for the connection to complete
        /// </summary>
        /// <param name="ipaddress">IP-Address to connect to</param>
        /// <param name="port">The port to connect to</param>
        /// <param name="timeout">The amount of time to wait for the connection to complete</param>
        public LRError Connect(System.Net.IPAddress ipaddress, int port = 8000, TimeSpan? timeout = null)
        {
            this._log.InfoLogThisMethod(ipaddress, port, timeout);

            try
            {
                TimeSpan ts = timeout ?? TimeSpan.FromMilliseconds(30000);
                return IUI.Connect(ipaddress.ToString(), port, (int)ts.ToTimeoutValue().TotalMilliseconds) ? LRError.None : LRError.NoConnection;
            }
            catch (System.Exception ex)
            {
                return ex.ToLRError();
            }
        }
        /// <summary>
        /// Using this method disconnect from the r-Track server.
        /// </summary>
        public void Disconnect()
        {
            this._log.InfoLogThisMethod();

            try
            {
                this.IController.Session.Connection.Disconnect();
            }
            catch (Exception ex)
            {
                // Errors are swallowed so that Dispose can go on with unsubscribing and cleanup.
                MError.Dismiss("Exception caught in API.Disconnect.", ex);
            }
        }

        /// <summary>
        /// Get a translated string from the error code
        /// </summary>
        /// <param name="errorCode">The error code to interrogate</param>
        /// <returns>The text description for the given error code</returns>
        public static String ErrorLookup(LRError errorCode)
        {
            return AlbeNex.LR.Controller.ErrorLookup.ErrorToString(errorCode.ToInternal());
        }

        /// <summary>
        /// Get the internal status checks result based on a test
        /// </summary>
        /// <param name="test">The test to perform</param>
        /// <param name="strStatusTip">Assigned a user-facing message describing the outcome of the test.</param>
        /// <returns>OK if the check was a success, a Fail otherwise, false if something bizarre happened that must be manually dealt with.</returns>
        public AdviseStatusState GetAdviseStatus(AdviseStatusTest test, out String strStatusTip)
        {
            this._log.InfoLogThisMethod(test);

            try
            {
                // method uses byref observer design, once assinged calling delegate out pattern doesnt work since variable will be out of scope change to single call
                return IUI.GetAdviseStatus(test.ToInternal(), out strStatusTip).ToAPI();
            }
            catch (Exception ex)
            {
                MError.Dismiss("Exception caught in API.GetAdviseStatus", ex);
                // The out parameter must be assigned on every path, so the error path gives a
                // fixed message.
                strStatusTip = "An internal error occurred retrieving the status";
                return AdviseStatusState.Unknown;
            }
        }

        /// <summary>
        /// Property representing if we are currently connected to the r-Track or not
        /// </summary>
        public bool IsConnected
        {
            get
            {
                this._log.InfoLogThisMethod();

                return this.IController.Session.Connection.Connected;
            }
        }

        /// <summary>
        /// Property representing if the r-Track is currently linearized or not
        /// </summary>
        public bool IsLinearized
        {
            get
            {
                this._log.InfoLogThisMethod();

                try
                {
                    string strStatusTip;
                    return (this.GetAdviseStatus(AdviseStatusTest.Linearization, out strStatusTip) == AdviseStatusState.OK);
                }
                catch (Exception ex)
                {
                    MError.Dismiss(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Provides the current r-Track scanner state without the overhead of having an event
        /// </summary>
        public ScannerState ScannerState
        {
            get
            {
                this._log.InfoLogThisMethod();

                try
                {
                    // The order matters. Disconnected takes precedence over not initialized, which
                    // takes precedence over busy.
                    if (!IsConnected)
                    {
                        return ScannerState.Disconnected;
                    }
                    else if (!IController.Session.Connection.Initialized)
                    {
                        return ScannerState.Initializing;
                    }
                    else if (IController.Session.IsBusy)
                    {
                        return ScannerState.Busy;
                    }
                    else
                    {
                        return ScannerState.Available;
                    }
                }
                catch (Exception ex)
                {
                    MError.Dismiss(ex);
                    return ScannerState.Unknown;
                }
            }
        }

        /// <summary>
        /// Gets the most recent environment data from the r-Track (e.g. air temp, pressure, ...)
        /// </summary>
        public LREnvironmentData MostRecentEnvironmentData
        {
            get
            {
                this._log.InfoLogThisMethod();

                try
                {
                    // Any failure reading the environment yields null instead of an exception.
                    return new LREnvironmentData(this.IController.Session.MostRecentEnvironment);
                }
                catch (Exception ex)
                {
                    MError.Dismiss(ex);
                    return null;
                }
            }
        }

        #endregion Sync Methods

        #endregion Public Connection Methods

        #region Public Device/Scanner Action Methods

        #region Async Methods
        #endregion Async Methods

        #region Sync Methods
        /// <summary>
        /// Commands the r-Track to go to the given coordinate
        /// </summary>
        /// <param name="position">The coordinate to move to</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MovePosition(AzElRange position)
        {
            try
            {
                this._log.InfoLogThisMethod(position);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                // A NaN range means "angles only". The beam moves without changing the focus
                // distance.
                if (double.IsNaN(position.Range))
                {
                    return IController.MoveTo(position.Az, position.El);
                }
                else
                {
                    // The controller takes range first, then az and el. The API value's order is
                    // swapped here.
                    return IController.SetPosition(position.Range, position.Az, position.El);
                }
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to go to the given angle increments
        /// </summary>
        /// <param name="deltaAz">The azimuth increment</param>
        /// <param name="deltaEl">The elevation increment</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MoveIncrement(Double deltaAz, Double deltaEl)
        {
            try
            {
                this._log.InfoLogThisMethod(deltaAz, deltaEl);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.MoveIncrement(deltaAz, deltaEl);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Gets the current location of the lr. The current position is returned as an event.
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 GetPosition()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.GetPosition();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Sets the active focus of the r-Track to one of the supported laser types. This allows switching from an IFM to XFM etc.
        /// </summary>
        /// <param name="lt">The laser type to make active</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 SetActiveFocus(LaserType lt)
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.SetActiveFocus(lt.ToInternal());
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Gets the active focus of the r-Track. 
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 GetActiveFocus()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.GetActiveFocus();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Auto focuses the camera and the active laser onto the object/surface being scanned on.
        /// The new AzElRange will be reported by in the next call to GetPosition().
        /// </summary>
        /// <returns>An int indicating the success or failure of the action</returns>
        public Int32 AutoFocus()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.AutoFocus();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to set the focus limits to the specified values
        /// </summary>
        /// <param name="minLimit">The min limit to set</param>
        /// <param name="maxLimit">The max limit to set</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 SetFocusLimits(Double minLimit, Double maxLimit)
        {
            try
            {
                this._log.InfoLogThisMethod(minLimit, maxLimit);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.SetFocusLimits(minLimit, maxLimit);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Gets the current focus limits per Az/El axis. The current focus limits are returned in an event.
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 GetFocusLimits()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.GetFocusLimits();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Gets the camera focus. The current camera focus is returned in an event.
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 GetCameraFocus()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.GetCameraFocus();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Sets the camera focus. This will disable the automatic focus feature.
        /// </summary>
        /// <param name="cameraFocus">The camera focus. Should be between 0.0 and 1.0.</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 SetCameraFocus(Double cameraFocus)
        {
            try
            {
                this._log.InfoLogThisMethod(cameraFocus);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.SetCameraFocus(cameraFocus);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Sets whether or not the camera automatic focussing is enabled.
        /// </summary>
        /// <param name="enable">True to enable automatic camera focus</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 SetCameraAutoFocusEnabled(bool enable)
        {
            try
            {
                this._log.InfoLogThisMethod(enable);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.SetCameraAutoFocusEnable(enable);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Gets the red laser intensity. The red laser intensity value is returned in an event.
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 GetRedLaserIntensity()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.GetRedLaserIntensity();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Sets the red laser intensity. This will disable the automatic focus feature.
        /// </summary>
        /// <param name="val">The intensity value. Valid values are 1, 2, 4, 8, 16, 32, 64, 128, and 255.</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 SetRedLaserIntensity(Int32 val)
        {
            try
            {
                this._log.InfoLogThisMethod(val);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.SetRedLaserIntensity(val);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Enables or disables the red laser focus feature. If disabled, the visible red laser is not drawn. If being used in conjunction with the active laser, both will turn off.
        /// </summary>
        /// <param name="enable">True to enable the red laser focus</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 EnableRedLaserFocus(bool enable)
        {
            try
            {
                this._log.InfoLogThisMethod(enable);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.EnableRedLaserFocus(enable);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to get updated environmental data
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 GetEnvironmentData()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.GetEnvironment();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        #endregion Sync Methods

        #endregion Public Device/Scanner Action Methods

        #region Public Measurements

        #region Async Methods

        #endregion Async Methods

        #region Sync Methods
        /// <summary>
        /// Commands the r-Track to find the given surface or object
        /// </summary>
        /// <param name="radius">The radius of the tooling ball</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MeasureToolingBall(double radius)
        {
            try
            {
                this._log.InfoLogThisMethod(radius);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.MeasureToolingBall(radius);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to measure a sphere fit at the given location with a given stacking
        /// </summary>
        /// <param name="nomCenterPoint">The nominal center points to measure</param>
        /// <param name="radius">The radius of the tooling ball</param>
        /// <param name="stacking">The stacking value to use when measuring the given location</param>
        /// <param name="qualityThreshold">The lowest allowed acceptable quality</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MeasureSphereFit(AzElRange nomCenterPoint, Double radius, Int32 stacking, Double qualityThreshold)
        {
            try
            {
                this._log.InfoLogThisMethod(nomCenterPoint, radius, stacking, qualityThreshold);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.MeasureSphereFit(new MathLib.AzElRange(nomCenterPoint.Az, nomCenterPoint.El, nomCenterPoint.Range), radius, stacking, qualityThreshold);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to find the trihedral
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MeasureTrihedral()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.MeasureTrihedral();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to find the edge of something starting with a given search start and working towards a target
        /// </summary>
        /// <param name="start">an AzElRange indicating where to start</param>
        /// <param name="end">an AzElRange indicating where to finish</param>
        /// <param name="tolerance">a minimum distance for searching for an edge. originally, this value was proposed to be 75 microns.</param>
        /// <param name="clearanceZone">decribes the zone that defines the area where the spheres must be do not measure</param>
        /// <param name="stacking">the number of scans taken at each point</param>
        /// <param name="maxIterations">the maximum number of splits to perform before the data is considered failing</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MeasureEdgeSearch(AzElRange start, AzElRange end, double tolerance, double clearanceZone, int stacking, int maxIterations)
        {
            try
            {
                this._log.InfoLogThisMethod(start, end, tolerance, clearanceZone, stacking, maxIterations);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                // Coordinates are passed to the controller as range, az, el for each endpoint.
                return IController.MeasureEdgeSearch(start.Range, start.Az, start.El, end.Range, end.Az, end.El, tolerance, clearanceZone, stacking, maxIterations);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to find an AzElRange threshold quality indexs pair between a surface and a vector, providing a scan quality index (SNR) and a stacking index
        /// </summary>
        /// <param name="nominal">The nominal</param>
        /// <param name="boxDimension">A parameter that describes the area to draw the box</param>
        /// <param name="stacking">The stacking value to use when measuring the given location [1-128]</param>
        /// <param name="numScanPoints">A parameter to describe the amount of points to scan within the box</param>
        /// <param name="qualityThreshold">The lowest allowed acceptable quality</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MeasureSVIntersection(AzElRangeVector nominal, double boxDimension, int stacking, int numScanPoints, double qualityThreshold = 0.0)
        {
            try
            {
                this._log.InfoLogThisMethod(nominal, boxDimension, stacking, numScanPoints, qualityThreshold);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                if( IController != null )
                    return IController.MeasurePVI(nominal.Point.Range, nominal.Point.Az, nominal.Point.El,
                        nominal.Point2.Range, nominal.Point2.Az, nominal.Point2.El, boxDimension, stacking, numScanPoints, qualityThreshold, null);
                else
                    return IController.MeasurePVI(nominal.Point.Range, nominal.Point.Az, nominal.Point.El,
                        nominal.Point2.Range, nominal.Point2.Az, nominal.Point2.El, boxDimension, stacking, numScanPoints);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to measure multiple intersection points. This call is blocking, and will return an array of results
        /// </summary>
        /// <param name="nominals">A collection of AzElRangeVectors to measure</param>
        /// <param name="boxDimension">A parameter that describes the area to draw the box</param>
        /// <param name="stacking">The stacking value to use when measuring the given location [1-128]</param>
        /// <param name="numScanPoints">A parameter to describe the amount of points to scan within the box</param>
        /// <param name="qualityThreshold">The lowest allowed acceptable quality</param>
        /// <returns>An array of ints indicating the success or failure of each SVIntersection. The order of this array is the same as the input points, returns null if the array of SVIntersections is null or empty</returns>
        public int[] MeasureSVIntersection(IEnumerable<AzElRangeVector> nominals, double boxDimension, int stacking, int numScanPoints, double qualityThreshold = 0.0)
        {
            AzElRangeVector[] noms = nominals == null ? new AzElRangeVector[0] : nominals.ToArray();
            try
            {
                this._log.InfoLogThisMethod(noms, boxDimension, stacking, numScanPoints, qualityThreshold);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return this.PVIGroupHelper.MeasurePVI(noms, boxDimension, stacking, numScanPoints, qualityThreshold);
            }
            catch (Exception ex)
            {
                // When the group call throws, every nominal gets the same error code, so the array
                // still lines up with the input. An empty input gives an empty array.
                return ( noms == null ? null : Enumerable.Repeat((int)ex.ToLRError(), noms.Count()).ToArray() );
            }
        }

        /// <summary>
        /// Commands the r-Track to measure multiple intersection points. This call is blocking, and will return an array of results
        /// </summary>
        /// <param name="nominals">A collection of SVIntersectionParameters to measure</param>
        /// <returns>An array of ints indicating the success or failure of each SVIntersection. The order of this array is the same as the input points, returns null if the array of SVIntersections is null or empty</returns>
        public int[] MeasureSVIntersection(IEnumerable<SVIntersectionParameters> nominals)
        {
            SVIntersectionParameters[] noms = nominals == null ? new SVIntersectionParameters[0] : nominals.ToArray();
            try
            {
                this._log.InfoLogThisMethod(noms);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return this.PVIGroupHelper.MeasurePVI(noms);
            }
            catch (Exception ex)
            {
                // Here the null test is on the original argument: a null input gives null, and
                // otherwise one error per element.
                return (nominals == null ? null : Enumerable.Repeat((int)ex.ToLRError(), noms.Count()).ToArray());
            }
        }


        /// <summary>
        /// Commands the r-Track to find a retroreflector at a location. This call will assume the previous astate of the red laser
        /// </summary>
        /// <param name="radius">The radius of the ball the retro is on</param>
        /// <param name="isSpherical">if true it is a spherical retroreflector (SMR) vs an SV retroreflector</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MeasureRetroReflector(double radius, bool isSpherical)
        {
            try
            {
                this._log.InfoLogThisMethod(radius, isSpherical);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.MeasureRetroReflector(radius, isSpherical);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to measure a surface. The 2D quality is gotten from a lookup table using the laser type and object type.
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 MeasureSurfacePoint()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                Int32 tid = IController.MeasureSurface();
                // Only a positive transaction id means the command was issued. Errors come back as
                // non-positive values and leave the routing unchanged.
                if (tid > 0)
                {
                    LastSurfacePointMethod = SurfacePointRouting.Normal;
                }
                return tid;
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to stop all active laser tracker actions.
        /// </summary>
        /// <returns>A value indicating the success or failure of the action</returns>
        public Int32 Stop()
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                return IController.StopAll();
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to measure a surface. This uses a SVIntersection behind the scenes and requires more processing time.
        /// </summary>
        /// <param name="nominalLocation">The nominal location.</param>
        /// <param name="boxDimension">A parameter that describes the area to draw the box.</param>
        /// <param name="stacking">The stacking value to use when measuring the given location [1-128].</param>
        /// <param name="numPoints">The number points.</param>
        /// <param name="qualityThreshold">The lowest allowed acceptable quality</param>
        /// <returns>
        /// A value indicating the success or failure of the action
        /// </returns>
        public Int32 MeasureSurfacePointEnhanced(AzElRange nominalLocation, double boxDimension, int stacking, int numPoints, double qualityThreshold = 0.0)
        {
            try
            {
                this._log.InfoLogThisMethod();

                if (ModalFormOpen) throw new LRDeviceBusyException();

                Int32 tid = 0;
                if( IController != null )
                    tid = IController.MeasureSurfacePointEnhanced(nominalLocation.Range, nominalLocation.Az, nominalLocation.El,
                        boxDimension, stacking, numPoints, qualityThreshold, null);
                else
                    tid = IController.MeasureSurfacePointEnhanced(nominalLocation.Range, nominalLocation.Az, nominalLocation.El,
                        boxDimension, stacking, numPoints);

                // The enhanced result arrives as a vector, so later surface events must be fired
                // on OnMeasuredSurfacePointEnhanced.
                if (tid > 0)
                {
                    LastSurfacePointMethod = SurfacePointRouting.Enhanced;
                }
                return tid;
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        #endregion Sync Methods

        #endregion Public Measurements

        #region Public Scans

        #region Async Methods
        #endregion Async Methods

        #region Sync Methods
        /// <summary>
        /// Commands the r-Track to scan over the points specified. Works on one segment. Note: not the same as the measure point grid function.
        /// </summary>
        /// <param name="points">The points to scan.</param>
        /// <param name="pointSpacing">Determines the spacing between two points in the scan.</param>
        /// <param name="stacking">The stacking. [1-128]</param>
        /// <returns> A value indicating the success or failure of the action </returns>
        public int MeasureVisionScan(IEnumerable<AzElRange> points, double pointSpacing, int stacking = 4)
        {
            try
            {
                AzElRange[] pts = points == null ? new AzElRange[0] : points.ToArray();
                this._log.InfoLogThisMethod(pts.Length, pointSpacing, stacking);

                // An empty or null point list returns this code directly, without raising the busy
                // check or an exception.
                if (pts == null || pts.Length == 0) return -10008;
                if (ModalFormOpen) throw new LRDeviceBusyException();

                // The original sequence is passed on, not the copy, so the sequence is enumerated
                // again.
                return MeasureVisionScan(new VisionScanSegment[] { new VisionScanSegment(points, pointSpacing) }, stacking);
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to scan over the points specified. Works on any number of segments. Note: not the same as the measure point grid function.
        /// </summary>
        /// <param name="segments">VisionScanSegment[] defines a series of arrays to scan over.</param>
        /// <param name="stacking">The stacking value, [1-128]</param>
        /// <returns>A value indicating the success or failure of the action</returns>
        public int MeasureVisionScan(IEnumerable<VisionScanSegment> segments, int stacking = 4, double qualityThreshold = 50.0)
        {
            try
            {
                VisionScanSegment[] segs = segments == null ? new VisionScanSegment[0] : segments.ToArray();
                this._log.InfoLogThisMethod(segs.Count(), stacking, qualityThreshold);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                ScanHelper scanhelp = new ScanHelper(IController);
                scanhelp.PrepVisionScan(VisionScanAction, segs, stacking, qualityThreshold);
                VisionScanAction.Execute(IController);

                // function currently always returns a success
                return 1;
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Commands the r-Track to scan over the points specified. Works on any number of segments. Note: not the same as the measure point grid function.
        /// </summary>
        /// <param name="segments">MetrologyScanSegment[] defines a series of arrays to scan over.</param>
        /// <returns>
        /// A value indicating the success or failure of the action
        /// </returns>
        public int MeasureMetrologyScan(IEnumerable<MetrologyScanSegment> segments)
        {
            try
            {
                MetrologyScanSegment[] segs = segments == null ? new MetrologyScanSegment[0] : segments.ToArray();
                this._log.InfoLogThisMethod(segs);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                ScanHelper scanhelp = new ScanHelper(IController);
                scanhelp.PrepMetrologyScan(MetrologyScanAction, segments);
                MetrologyScanAction.Execute(IController);

                // function currently always returns a success
                return 1;
            }
            catch (Exception ex)
            {
                return (int)ex.ToLRError();
            }
        }

        /// <summary>
        /// Loads an angle calibration parameter file
        /// </summary>
        /// <param name="parameterFile">The path to the .ADVCAL file</param>
        /// <returns>A value indicating the success or failure of the action </returns>
        public int LoadAngleCalibrationParameterFile(string parameterFile)
        {
            try
            {
                this._log.InfoLogThisMethod(parameterFile);

                if (ModalFormOpen) throw new LRDeviceBusyException();

                // This is the opposite default to the Activate methods: when disconnected, the
                // file path is used.
                bool MCMDBSupported = (IsConnected == true && HardwareInfo.IsCapabilitySupported(HardwareCapabilities.MCMDatabase));
                if (MCMDBSupported == false)
                {
                    if (LoadAngleCalParamFileAction == null)
                    {
                        // The action could not be created for this controller, so a raw error code
                        // is returned.
                        return -10015;
                    }

                    LoadAngleCalParamFileAction.ParameterFile = parameterFile;
				    // Precheck runs before Execute, so a bad file is rejected synchronously. The
				    // result of loading comes later through OnLoadedAngleCalibrationParameterFile.
				    LRError prechk = LoadAngleCalParamFileAction.Precheck(IController).ToAPI();
				    if( prechk != LRError.None )
				    {
				        throw LRErrorSupport.BuildAPIException(prechk);
				    }

				    LoadAngleCalParamFileAction.Execute(IController);
                }
                else
				{
                    throw LRErrorSupport.BuildAPIException(LRError.FeatureNotAvailable, "Firmware with MCM Database does not support loading a calibration parameters file.");
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Error loading angle calibration parameters file.", ex);
                return (int)ex.ToLRError();
            }

            // 1 means the load was started, not that it finished.
            return 1;
        }
        #endregion Sync Methods

        #endregion Public Scans

        #region Public Helper Methods

        /// <summary>
        /// Returns object that performs tests on the current r-Track setup.
        /// </summary>
        public LRConfigChecker ConfigChecker
        {
            get
            {
                this._log.InfoLogThisMethod();

                return this.CfgChecker;
            }
        }

        internal LRRobotQuickCal RobotQuickCal
        {
            get
            {
                this._log.InfoLogThisMethod();

                return this.RBQuickCal;
            }
        }

        #endregion Public Helper Methods

        public LRUI UI { get; private set; }
        public void AssignKeyboardHook()
        {
            IUI.KeyboardHook.SetAsActiveUI();
        }

        public void RemoveKeyboardHook()
        {
            IUI.KeyboardHook.RemoveUI();
        }

        public LRConnectionInfo ConnectionInfo { get; private set; }
        public LRHardwareInfo HardwareInfo { get; private set; }
        public SynchronousCallWrapper Synchronous { get; private set; }

        #region IDisposable Support
        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            this._log.InfoLogThisMethod(disposing);

            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Disconnecting comes first, while handlers are still attached, so
                    // OnDisconnect can still reach subscribers. The handlers are detached after
                    // that.
                    Disconnect();
                    SubscribeEvents(false);
                    CfgChecker.Dispose();
                    RobotQuickCal.Dispose();
                    PVIGroupHelper.Dispose();
                    this.UI.Cleanup();
                }

                // Repeated Dispose calls do nothing after the first.
                _disposedValue = true;
            }
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            this._log.InfoLogThisMethod();

            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
