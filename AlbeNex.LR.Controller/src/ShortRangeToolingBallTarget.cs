namespace AlbeNex.LR.Controller
{
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Controller.DiscoverableTargets;
    using AlbeNex.LR.Core;
    using System;
    using System.Threading;

    /// <summary>
    /// An IDiscoverableTarget to operate an LR in Short Range Tooling Ball mode.
    /// </summary>
    internal class ShortRangeToolingBallTarget : ITarget
    {
        #region Private Members
        /// <summary>
        /// This target's singleton target descriptor.
        /// </summary>
        private static ShortRangeToolingBallTargetDescriptor s_desc = null;

        /// <summary>
        /// Target settings
        /// </summary>
        private double _rDiameter = ShortRangeToolingBallTargetDescriptor.DEFAULT_TB_DIAMETER;

        /// <summary>
        /// The input geometry.
        /// </summary>
        private InputGeometryPointGroup _inputPoints;

        /// <summary>
        /// The controller on which to perform the target.
        /// </summary>
        private IClrController _controller;

        /// <summary>
        /// Is the executing target currently executing?
        /// </summary>
        private bool _bExecuting;

        /// <summary>
        /// true to keep executing.
        /// </summary>
        private bool _bKeepExecuting = true;

        /// <summary>
        /// The worker thread.
        /// </summary>
        private Thread _threadWorker;

        /// <summary>
        /// The command id we are currently waiting on.
        /// </summary>
        private int _nCurCmd;

        /// <summary>
        /// Gets signalled when the controller has reported a target stop.
        /// </summary>
        private AutoResetEvent _eventStopped = new AutoResetEvent(false);

        /// <summary>
        /// Gets signalled when the target has performed the next step of its execution.
        /// </summary>
        private AutoResetEvent _eventContinue = new AutoResetEvent(false);
        #endregion Private Members

        #region ITarget implementation
        /// <summary>
        /// Gets the ITargetDescriptor describing this ITarget
        /// </summary>
        public ITargetDescriptor TargetDescriptor
        {
            get
            {
                // Lazy creation without a lock; two threads racing here may each build a
                // descriptor, and the last write wins.
                if (s_desc == null)
                {
                    s_desc = new ShortRangeToolingBallTargetDescriptor();
                }
                return s_desc;
            }
        }

        /// <summary>
        /// Gets whether the target is executing.
        /// </summary>
        public bool IsExecuting
        {
            get { return _bExecuting; }
        }

        /// <summary>
        /// Begins executing this target on the specified controller.
        /// </summary>
        /// <param name="controller">
        /// The controller on which to execute this target.
        /// </param>
        public void BeginExecute(IClrController controller)
        {
            // A second BeginExecute while the worker runs is refused, so one target drives only
            // one measurement loop at a time.
            if (_bExecuting)
            {
                throw new Exception(Properties.Resources.AlreadyExecuting);
            }

            // Input must be set before starting; an empty point group passes this check and goes
            // straight to completion.
            if (_inputPoints == null)
            {
                throw new Exception(Properties.Resources.InvalidInput);
            }

            try
            {
                _controller = controller;
                // With a null controller, triage is skipped and the worker later fails on its
                // first controller call. That failure is reported through the catch in MeasureTbs.
                if (_controller != null)
                {
                    // The ball radius is taken from the same diameter used later, so triage checks
                    // the points with the values actually sent.
                    TriageParameters tp = new TriageParameters(_controller, Core.TargetType.Unknown, TriageParameters.CheckAll,
                        ((InputGeometryPointGroup)InputGeometry).Points, _rDiameter);
                    if (!tp.IsGood)
                    {
                        throw new ArgumentException(Properties.Resources.InvalidParameterInput);
                    }
                }

                // The flags are set before the thread starts so IsExecuting is already true when
                // BeginExecute returns.
                _bExecuting = true;
                _bKeepExecuting = true;

                // The stale stop signal is cleared so CancelExecution waits for this run's worker
                // rather than an earlier one.
                _eventStopped.Reset();

                _threadWorker = new Thread(MeasureTbs);
                _threadWorker.Start();
            }
            catch (ArgumentException e)
            {
                // Only ArgumentException is turned into a finished event. Other exceptions, such
                // as the already-executing one, reach the caller.
                EndMeasTbs((int)ClrError.Parameter, e.Message);            
            }
        }

        /// <summary>
        /// Cancels execution of this target.
        /// </summary>
        public void CancelExecution()
        {
            if (!_bExecuting)
            {
                return;
            }

            try
            {
                // Clearing this first lets the worker exit at its next check instead of issuing
                // another command.
                _bKeepExecuting = false;

                _controller.StopAll();

                // The worker sets _eventStopped in its finally, so this waits up to 120 s for it
                // to unwind. After a timeout it proceeds anyway.
                _eventStopped.WaitOne(TimeSpan.FromSeconds(120), true);

                EndMeasTbs((int)ClrError.Cancelled, Properties.Resources.UserCancelled);
            }
            finally
            {
                // This unsubscribes OnClrStop, which this class never subscribes; the worker sets
                // _eventStopped directly.
                _controller.OnStop -= new EventHandler<ClrEventArgs>(OnClrStop);
                _bExecuting = false;
            }
        }

        /// <summary>
        /// EventHandler triggerd when _controller.OnStop is invoked.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void OnClrStop(object sender, ClrEventArgs e)
        {
            _eventStopped.Set();
        }

        /// <summary>
        /// Resets the target to default state.
        /// </summary>
        public void Reset()
        {
            if (_bExecuting)
            {
                throw new Exception(Properties.Resources.CannotChangePropertiesWhileExecuting);
            }

            // Reset goes through SetSettingValue, so every descriptor setting must be one it
            // accepts, currently only Diameter.
            foreach (SettingDescriptor desc in TargetDescriptor.Settings)
            {
                SetSettingValue(desc.Name, desc.DefaultValue);
            }
        }

        /// <summary>
        /// The ITarget's InputGeometry.
        /// </summary>
        public TargetInputGeometry InputGeometry
        {
            get { return _inputPoints; }
            set
            {
                if (_bExecuting)
                {
                    throw new Exception(Properties.Resources.CannotChangePropertiesWhileExecuting);
                }

                if (value != null)
                {
                    // Subclasses of InputGeometryPointGroup are accepted, since IsAssignableFrom
                    // allows derived types.
                    if (!typeof(InputGeometryPointGroup).IsAssignableFrom(value.GetType()))
                    {
                        throw new Exception(Properties.Resources.InvalidInputGeometryType);
                    }

                    _inputPoints = value as InputGeometryPointGroup;
                }
                else
                {
                    _inputPoints = null;
                }
            }
        }

        /// <summary>
        /// Sets a setting on the target.
        /// </summary>
        /// <param name="strName">
        /// The setting's name.
        /// </param>
        /// <param name="value">
        /// The setting's value.
        /// </param>
        public void SetSettingValue(string strName, object value)
        {
            if (_bExecuting)
            {
                throw new Exception(Properties.Resources.CannotChangePropertiesWhileExecuting);
            }

            // The key must match the descriptor's "Diameter" exactly; the comparison is
            // case-sensitive.
            if (strName == "Diameter")
            {
                if (!(value is double))
                {
                    throw new Exception(Properties.Resources.DiameterPropMustBeDouble);
                }

                double d = (double)value;
                // Zero is allowed and gives a radius of 0, so positions and measurements use the
                // raw range.
                if (d < 0)
                {
                    throw new Exception(Properties.Resources.DiameterPropMustBeDouble);
                }

                _rDiameter = d;
            }
            else
            {
                throw new Exception(Properties.Resources.UnknownProperty);
            }
        }

        /// <summary>
        /// Gets a setting on the ITarget.
        /// </summary>
        /// <param name="strName">
        /// The setting's name.
        /// </param>
        /// <returns>
        /// The setting's value.
        /// </returns>
        public object GetSettingValue(string strName)
        {
            if (strName == "Diameter")
            {
                return _rDiameter;
            }

            throw new Exception(Properties.Resources.UnknownProperty);
        }

        /// <summary>
        /// This event is invoked to signal a status update.
        /// </summary>
        public event EventHandler<TargetStatusEventArgs> OnTargetStatus;

        /// <summary>
        /// This event is invoked to signal progress on this target.
        /// Not all targets invoke OnTargetProgress.
        /// </summary>
        public event EventHandler<TargetOutputGeometry> OnTargetProgress;

        /// <summary>
        /// This event is invoked to signal that this target is finished executing.
        /// </summary>
        public event EventHandler<TargetOutputGeometry> OnTargetFinished;
        #endregion ITarget implementation

        #region Private Methods
        /// <summary>
        /// Sends a status update.
        /// </summary>
        /// <param name="str">
        /// The update's status.
        /// </param>
        private void SendStatus(string str)
        {
            // The event is raised on the worker thread, so handlers must marshal to a UI thread
            // themselves.
            if (OnTargetStatus != null)
            {
                OnTargetStatus(this, new TargetStatusEventArgs(str));
            }
        }

        /// <summary>
        /// Sends a measurement.
        /// </summary>
        /// <param name="ap">
        /// A point to add to the output measurements.
        /// </param>
        private void SendMeasurement(AzElRangeQuality ap)
        {
            if (OnTargetProgress != null)
            {
                PointOutputGeometry pts = new PointOutputGeometry();
                pts.Points.Add(ap);

                OnTargetProgress(this, pts);
            }
        }

        /// <summary>
        /// The worker function.
        /// </summary>
        private void MeasureTbs()
        {
            try
            {
                // Handlers are attached per run and removed in the finally, so repeated runs do
                // not stack subscriptions.
                _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                _controller.OnMeasuredToolingBall += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);

                int n = 1;
                foreach (MathLib.AzElRange ap in _inputPoints.Points)
                {
                    if (!_bKeepExecuting)
                    {
                        return;
                    }

                    SendStatus(string.Format(Properties.Resources.MovingToTb, n, _inputPoints.Points.Count));
                    // The instrument is aimed at the ball's near surface. For example, a 0.0127
                    // diameter at range 2.0 gives 2.0 - 0.00635 = 1.99365.
                    _nCurCmd = _controller.SetPosition(ap.Range - (_rDiameter / 2), ap.Az, ap.El);
                    // A negative id means the command was rejected. EndMeasTbs clears
                    // _bKeepExecuting, so the next check exits the loop.
                    if (_nCurCmd < 0)
                    {
                        EndMeasTbs(_nCurCmd);
                    }
                    if (!_bKeepExecuting)
                    {
                        return;
                    }

                    // After a 120 s timeout without a reply the run ends instead of going on as if
                    // the move finished.
                    if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true) && _bKeepExecuting)
                        { EndMeasTbs((int)ClrError.TIMEOUT, null); return; }

                    // The OnPosition handler may have replaced the id with a negative error code
                    // to report failure here.
                    if (_nCurCmd < 0)
                    {
                        EndMeasTbs(_nCurCmd);
                    }
                    if (!_bKeepExecuting)
                    {
                        return;
                    }

                    SendStatus(string.Format(Properties.Resources.MovedToTb, n, _inputPoints.Points.Count));
                    SendStatus(string.Format(Properties.Resources.MeasuringTb, n, _inputPoints.Points.Count));

                    // The ball radius is passed, half the configured diameter.
                    _nCurCmd = _controller.MeasureToolingBall(_rDiameter / 2);
                    if (_nCurCmd < 0)
                    {
                        EndMeasTbs(_nCurCmd);
                    }
                    if (!_bKeepExecuting)
                    {
                        return;
                    }

                    if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true) && _bKeepExecuting)
                        { EndMeasTbs((int)ClrError.TIMEOUT, null); return; }

                    // OnMeasuredToolingBall may have stored an error code, or ended the run on a
                    // low quality reading.
                    if (_nCurCmd < 0)
                    {
                        EndMeasTbs(_nCurCmd);
                    }
                    if (!_bKeepExecuting)
                    {
                        return;
                    }

                    SendStatus(string.Format(Properties.Resources.MeasuredTb, n, _inputPoints.Points.Count));
                    n++;
                }

                SendStatus(string.Format(Properties.Resources.CompletedMeasurement, _inputPoints.Points.Count));

                // A code of 0 yields the NoTargetMeasured text as ErrorString, even on success.
                EndMeasTbs(0);
            }
            catch (Exception e)
            {
                // Any unexpected exception is reported as Cancelled with its message, not
                // rethrown.
                EndMeasTbs((int)ClrError.Cancelled, e.Message);
            }
            finally
            {
                if (_controller != null)
                {
                    _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                    _controller.OnMeasuredToolingBall -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);
                }

                // This releases CancelExecution's wait on every exit path, including early
                // returns.
                _eventStopped.Set();
            }
        }

        /// <summary>
        /// Ends execution of this ITarget
        /// </summary>
        /// <param name="n">
        /// The error code to return with target done.
        /// </param>
        /// <param name="str">
        /// The error string to return with target done.
        /// </param>
        private void EndMeasTbs(int n, string str = null)
        {
            if (OnTargetFinished != null)
            {
                TargetOutputGeometry og = new TargetOutputGeometry();
                og.Error = (ClrError)n;
                if (str == null)
                {
                    // With no message given, the text comes from the error code, and NoError maps
                    // to the NoTargetMeasured text.
                    og.ErrorString = (n == (int)ClrError.NoError) ? ErrorLookup.ErrorToString(ClrError.NoTargetMeasured) : ErrorLookup.ErrorToString((ClrError)n);
                }
                else
                {
                    og.ErrorString = str;
                }

                OnTargetFinished(this, og);
            }

            // The flags are cleared even with no listeners, so a failed run can be restarted.
            _bExecuting = false;
            _bKeepExecuting = false;
        }

        /// <summary>
        /// OnPosition signal returns from _controller.SetPosition.
        /// </summary>
        /// <param name="sender">
        /// The sender of this event.
        /// </param>
        /// <param name="e">
        /// The position event args.
        /// </param>
        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Matching on the transaction id drops replies to commands other than the one awaited.
            if (_nCurCmd == e.TransID)
            {
                if (!e.Success)
                {
                    _nCurCmd = (int)e.Error.ErrorCode;
                }
                _eventContinue.Set();
            }
        }

        /// <summary>
        /// OnMeasuredToolingBall signal returns from _controller.MeasureToolingBall.
        /// </summary>
        /// <param name="sender">
        /// The sender of this event.
        /// </param>
        /// <param name="e">
        /// The measure event args.
        /// </param>
        private void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (_nCurCmd == e.TransID)
            {
                if (!e.Success)
                {
                    _nCurCmd = (int)e.Error.ErrorCode;
                }
                else if (e.Txn.Quality < 50)
                {
                    EndMeasTbs((int)ClrError.NoTargetMeasured);
                }
                else
                {
                    // Only good readings are emitted, one point per progress event.
                    SendMeasurement(new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality));
                }
                _eventContinue.Set();
            }
        }
        #endregion
    }
}
