/*
 * Measures tooling balls from the back side. BeginExecute checks the input points, then starts a
 * worker thread that runs MeasureTbs. For each point the worker sends a move command and then a
 * measure command to the controller. After each command it blocks on _eventContinue until
 * OnPosition or OnMeasuredToolingBall sees the reply whose transaction id matches _nCurCmd.
 * _bKeepExecuting is the shared stop flag. It is read by the worker and cleared by EndMeasTbs,
 * which raises OnTargetFinished and is reached on success, error, timeout or cancel.
 */
using System;
using System.Threading;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Controller.Properties;

namespace AlbeNex.LR.Controller
{
    class BackSideToolingBallTarget : ITarget
    {
        public event EventHandler<TargetStatusEventArgs> OnTargetStatus;
        public event EventHandler<TargetOutputGeometry> OnTargetProgress;
        public event EventHandler<TargetOutputGeometry> OnTargetFinished;

        private static BackSideToolingBallTargetDescriptor s_desc;
        /// <summary>
        /// The descriptor is created on first use and then shared by every instance through the
        /// static field.
        /// </summary>
        public ITargetDescriptor TargetDescriptor { get { if (s_desc == null) s_desc = new BackSideToolingBallTargetDescriptor(); return s_desc; } }

        /// <summary>
        /// Ball diameter in the controller's length units. The measure call is given half of it as
        /// the radius, for example 0.0127 / 2 = 0.00635.
        /// </summary>
        private double _rDiameter = 0.0127;
        private InputGeometryPointGroup _inputPoints;

        private IClrController _controller;
        private bool _bExecuting;
        private bool _bKeepExecuting = true;
        /// <summary>
        /// MeasureTbs sets this in its finally block, so CancelExecution can wait for the worker to
        /// unsubscribe and exit.
        /// </summary>
        AutoResetEvent _eventStopped = new AutoResetEvent(false);
        /// <summary>
        /// Auto-reset, so each Set from a reply handler releases exactly one wait in the worker
        /// loop.
        /// </summary>
        AutoResetEvent _eventContinue = new AutoResetEvent(false);
        Thread _threadWorker;
        /// <summary>
        /// Holds the transaction id of the outstanding command. A handler overwrites it with the
        /// controller's error code when the reply fails, so a negative value after a wait means the
        /// command failed.
        /// </summary>
        int _nCurCmd;

        public bool IsExecuting { get { return _bExecuting; } }

        public void BeginExecute(IClrController controller)
        {
            if (_bExecuting)
                throw new Exception(Resources.AlreadyExecuting);

            if (_inputPoints == null)
                throw new Exception(Resources.InvalidInput);
            try
            {
                _controller = controller;
                if(controller != null)
                {
                    // Triage runs only when a controller is given. It checks every input point
                    // against the chosen diameter before any thread starts.
                    var triageParams = new TriageParameters(controller, TargetType.BackSideToolingBall, TriageParameters.CheckAll, _inputPoints.Points, _rDiameter);
                    if (!triageParams.IsGood)
                        throw new ArgumentException(Resources.InvalidParameterInput);
                }
                _bExecuting = true;
                _bKeepExecuting = true;
                _threadWorker = new Thread(MeasureTbs);
                _threadWorker.Start();
            }
            catch (ArgumentException ae)
            {
                // Only ArgumentException is turned into a finished event. Any other exception from
                // the checks above reaches the caller.
                EndMeasTbs((int)ClrError.InvalidArgument, ae.Message);
            }
        }

        public void CancelExecution()
        {
            if (!_bExecuting)
                return;

            try
            {
                _bKeepExecuting = false;
                _controller.StopAll();
                // Waits up to 120 s for the worker's finally block, then reports AbortedByUser
                // whether or not the worker has stopped.
                _eventStopped.WaitOne(TimeSpan.FromSeconds(120), true);
                EndMeasTbs((int)ClrError.AbortedByUser, Resources.UserCancelled);
            }
            finally
            {
                _bExecuting = false;
            }
        }

        public void Reset()
        {
            if (_bExecuting)
                throw new Exception(Resources.CannotChangePropertiesWhileExecuting);

            // Restores each descriptor setting through SetSettingValue, so the same checks apply;
            // any setting other than "Diameter" would throw.
            foreach (var setting in this.TargetDescriptor.Settings)
                this.SetSettingValue(setting.Name, setting.DefaultValue);
        }

        public TargetInputGeometry InputGeometry
        {
            get
            {
                return _inputPoints;
            }
            set
            {
                if (_bExecuting)
                    throw new Exception(Resources.CannotChangePropertiesWhileExecuting);

                if (value != null)
                {
                    // Accepts InputGeometryPointGroup or any subclass of it. A null value clears
                    // the input, and BeginExecute then refuses to run.
                    if (!typeof(InputGeometryPointGroup).IsAssignableFrom(value.GetType()))
                        throw new Exception(Resources.InvalidInputGeometryType);
                    else
                        _inputPoints = value as InputGeometryPointGroup;
                }
                else
                    _inputPoints = null;
            }
        }

        public void SetSettingValue(string strName, object value)
        {
            if (_bExecuting)
                throw new Exception(Resources.CannotChangePropertiesWhileExecuting);

            if (strName != "Diameter")
                throw new Exception(Resources.UnknownProperty);

            // A boxed int fails the "is double" test and is rejected, so callers must pass a
            // double such as 0.0127, not 0.
            if (!(value is double) || ((double)value) < 0.0)
                throw new Exception(Resources.DiameterPropMustBeDouble);

            _rDiameter = (double)value;
        }

        public object GetSettingValue(string strName)
        {
            if (strName != "Diameter")
                throw new Exception(Resources.UnknownProperty);
            return _rDiameter;
        }

        private void SendStatus(string str)
        {
            if (OnTargetStatus != null)
                OnTargetStatus(this, new TargetStatusEventArgs(str));
        }


        private void SendMeasurement(AzElRangeQuality ap)
        {
            if (OnTargetProgress != null)
            {
                var apog = new PointOutputGeometry();
                apog.Points.Add(ap);
                OnTargetProgress(this, apog);
            }
        }

        private void MeasureTbs()
        {
            int n;
            try
            {
                _eventStopped.Reset();
                // The handlers are attached on the worker thread before the first command is sent,
                // so no reply can arrive unheard. The finally block detaches them.
                _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                _controller.OnMeasuredToolingBall += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);

                n = 1;
                foreach (var point in _inputPoints.Points)
                {
                    if (!_bKeepExecuting)
                        return;
                    SendStatus(string.Format(Resources.MovingToTb, n, _inputPoints.Points.Count));
                    // Turns the point's direction round by π in azimuth, keeping the result within
                    // ±π. For example Az 0.5 becomes 0.5 − π ≈ −2.64 and Az −0.5 becomes ≈ 2.64.
                    // Elevation 0.2 becomes −π − 0.2 ≈ −3.34.
                    double az = point.Az < 0 ? point.Az + Math.PI : point.Az - Math.PI;
                    double el = -Math.PI - point.El;
                    _nCurCmd = _controller.SetPosition(point.Range, az, el);
                    // A negative return means the command was refused. EndMeasTbs then clears
                    // _bKeepExecuting, so the check just below leaves the loop.
                    if (_nCurCmd < 0)
                        EndMeasTbs(_nCurCmd, null);
                    if (!_bKeepExecuting)
                        return;

                    // The timeout is reported only if no cancel is in progress. A cancelled run
                    // returns quietly and CancelExecution reports it.
                    if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true) && _bKeepExecuting)
                        { EndMeasTbs((int)ClrError.TIMEOUT, null); return; }

                    // Catches a failure that OnPosition wrote into _nCurCmd while the worker was
                    // waiting.
                    if (_nCurCmd < 0)
                        EndMeasTbs(_nCurCmd, null);
                    if (!_bKeepExecuting)
                        return;

                    SendStatus(string.Format(Resources.MovedToTb, n, _inputPoints.Points.Count));

                    SendStatus(string.Format(Resources.MeasuringTb, n, _inputPoints.Points.Count));
                    _nCurCmd = _controller.MeasureToolingBall(_rDiameter / 2.0);
                    if (_nCurCmd < 0)
                        EndMeasTbs(_nCurCmd, null);
                    if (!_bKeepExecuting)
                        return;


                    // OnMeasuredToolingBall may already have ended the run for low quality. In
                    // that case _bKeepExecuting is false and the check below returns.
                    if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true) && _bKeepExecuting)
                        { EndMeasTbs((int)ClrError.TIMEOUT, null); return; }

                    if (_nCurCmd < 0)
                        EndMeasTbs(_nCurCmd, null);
                    if (!_bKeepExecuting)
                        return;

                    SendStatus(string.Format(Resources.MeasuredTb, n, _inputPoints.Points.Count));
                    n++;
                }
                SendStatus(string.Format(Resources.CompletedMeasurement, _inputPoints.Points.Count));
                EndMeasTbs(0, null);
                return;
            }
            catch(Exception ex)
            {
                // Any exception in the loop is reported as AbortedByUser, carrying the exception's
                // message.
                EndMeasTbs((int)ClrError.AbortedByUser, ex.Message);
                return;
            }
            finally
            {
                if (_controller != null)
                {
                    // Delegates compare equal by target and method, so these new instances remove
                    // the handlers added above.
                    _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                    _controller.OnMeasuredToolingBall -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);
                }
                _eventStopped.Set();
            }
        }

        private void EndMeasTbs(int n, string str)
        {
            if (OnTargetFinished != null)
            {
                var tog = new TargetOutputGeometry();
                // When str is null, the error string comes from ErrorLookup: the NoError text for
                // n == 0, otherwise the text for n.
                tog.Error = (ClrError)n;
                if (str == null)
                    tog.ErrorString = (n == 0) ? ErrorLookup.ErrorToString(ClrError.NoError) : ErrorLookup.ErrorToString((ClrError)n);
                else
                    tog.ErrorString = str;
                OnTargetFinished(this, tog);
            }
            // Clearing both flags here is what stops the worker loop and lets IsExecuting report
            // false.
            _bExecuting = false;
            _bKeepExecuting = false;
        }

        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Replies for any other transaction are ignored, so a late or stale reply cannot
            // release the current wait.
            if (_nCurCmd == e.TransID)
            {
                if (!e.Success)
                    _nCurCmd = (int)e.Error.ErrorCode;
                _eventContinue.Set();
            }
        }

        private void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (_nCurCmd == e.TransID)
            {
                if (!e.Success)
                    _nCurCmd = (int)e.Error.ErrorCode;
                else if (e.Txn.Quality < 50.0)
                {
                    // When quality is under 50, the run ends with NoTargetMeasured and no
                    // measurement is sent.
                    EndMeasTbs((int)ClrError.NoTargetMeasured, null);
                }
                else
                {
                    SendMeasurement(new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality));
                }
                _eventContinue.Set();
            }
        }
    }
}
