/*
 * Runs a front/back flip test on a background thread as a state machine. Each step sends one
 * request to the controller and returns. The matching reply handler records the result, moves
 * _state on and signals _eventProceed to release the worker. The test moves to the target,
 * measures it, moves to the flipped back-sight pose, measures again and returns to the starting
 * position. It then reads the elevation-home calibration, shifts it by half the front/back
 * elevation difference and writes it back. Every request carries the LR lock taken by the worker,
 * and FireStatus reports each step with a snapshot of the measurements.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller6.Properties;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using FlipTestResultsState = AlbeNex.LR.Controller.FlipTestResultsState;

namespace AlbeNex.LR.Controller6
{
    internal class FlipTest : AlbeNex.LR.Controller.IFlipTest
    {
        private AlbeNex.LR.Controller.IClrController _controller;
        /// <summary>
        /// Held while a request is sent and its id stored, so its reply is raised only once the id is known.
        /// </summary>
        private object ReplyGate { get { ClrController c = _controller as ClrController; return c != null ? c.ReplyGate : this; } }
        /// <summary>
        /// Position read just before the move to the target; MoveToStart sends the instrument back
        /// here.
        /// </summary>
        private AlbeNex.LR.MathLib.AzElRange _start = new AlbeNex.LR.MathLib.AzElRange();
        private AlbeNex.LR.MathLib.AzElRange _target = new AlbeNex.LR.MathLib.AzElRange();
        private double _radius = 0.0;
        /// <summary>
        /// Chooses the measuring path: false uses a tooling-ball measurement, true uses a sphere
        /// fit through the IClrControllerMV300 interface.
        /// </summary>
        private bool _isMatte = false;
        private FlipTestResultsState _state = FlipTestResultsState.Init;
        private Thread _thread = null;
        /// <summary>
        /// Set by a reply handler, or by a step that ends the run, to release the worker's wait
        /// after each step.
        /// </summary>
        private AutoResetEvent _eventProceed = new AutoResetEvent(false);
        /// <summary>
        /// Transaction id of the single outstanding request; handlers ignore replies whose TransID
        /// differs. A negative value returned by a send is an error code.
        /// </summary>
        private int _id = -1;
        private bool _userCancel = true;
        /// <summary>
        /// Cleared by a step that could not send its request, or by a handler whose reply reported
        /// failure; the worker stops at its next check.
        /// </summary>
        private bool _continue = true;
        private CfgGeneric _cfg = null;
        private AzElRangeQuality _frontMeasurement = null;
        private AzElRangeQuality _backMeasurement = null;
        private AlbeNex.LR.MathLib.AzElRange _frontBackDifference = null;
        /// <summary>
        /// Amount added to the stored elevation-home value; GetElHomeOffset sets it to half the
        /// front/back elevation difference.
        /// </summary>
        private double _elHomeAdj = double.NaN;
        private bool _timedOut = false;
        private string _errorMessage = null;
        private AlbeNex.LR.Comm.ILRLock _lck = null;
        /// <summary>
        /// ERR_UNKNOWN stands for "no error recorded"; any other value left at the end makes
        /// EndFlipTest report failure.
        /// </summary>
        private AlbeNex.LR.Core.ClrError _err = AlbeNex.LR.Core.ClrError.ERR_UNKNOWN;

        public event EventHandler<AlbeNex.LR.Controller.FlipTestStatusEventArgs> OnStatus;

        public FlipTest(AlbeNex.LR.Controller.IClrController controller, AlbeNex.LR.MathLib.AzElRange target, double radius, bool isMatte)
        {
            _controller = controller;
            _target = target;
            _radius = radius;
            _isMatte = isMatte;
        }

        /// <summary>
        /// Starts a run only when none is active and returns false otherwise. The worker clears
        /// _thread only after it has sent its final status.
        /// </summary>
        public bool Run()
        {
            if (_thread == null)
            {
                _thread = new Thread(FlipTestWorker);
                _thread.IsBackground = true;
                _thread.Start();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only raises the cancel flag. The worker sees it after its current wait ends, either on
        /// the pending reply or on the timeout, so the request already sent still completes.
        /// </summary>
        public bool Stop()
        {
            if (_thread != null)
            {
                _userCancel = true;
                return true;
            }

            return false;
        }

        public bool Running
        {
            get { return (_thread != null); }
        }

        private delegate bool BoolFunc();
        /// <summary>
        /// Looks up the step for the current state and calls it. After a step that returns true, it
        /// waits up to GeneralTimeout for a handler to move _state and signal. The loop ends on
        /// reaching Success, on a step returning false, on a timeout or on a cancel, and the lock
        /// is released before the final status.
        /// </summary>
        private void FlipTestWorker()
        {
            Dictionary<FlipTestResultsState, BoolFunc> stateFuncDict = new Dictionary<FlipTestResultsState, BoolFunc>()
            {
                { FlipTestResultsState.Init, null },
                { FlipTestResultsState.MovingToTarget, MoveToTarget },
                { FlipTestResultsState.MeasuringFront, MeasureFront },
                { FlipTestResultsState.MovingToBack, MoveToBack },
                { FlipTestResultsState.MeasuringBack, MeasureBack },
                { FlipTestResultsState.MovingToStart, MoveToStart },
                { FlipTestResultsState.GetElHome, GetElHomeOffset },
                { FlipTestResultsState.SetElHome, SetElHomeOffset }
            };

            // Runs begin at MovingToTarget. The flags, the error, the measurements and a signal left
            // by a step that ended the run are reset here so an earlier run does not end or feed
            // this one.
            _state = FlipTestResultsState.MovingToTarget;
            _continue = true;
            _timedOut = false;
            _userCancel = false;
            _err = AlbeNex.LR.Core.ClrError.ERR_UNKNOWN;
            _frontMeasurement = null;
            _backMeasurement = null;
            _frontBackDifference = null;
            _eventProceed.Reset();

            try
            {
                // All steps need this lock; if it is not free within 5 seconds, no step runs and
                // the run ends as timed out.
                _lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5), null);

                if (_lck != null)
                {
                    _errorMessage = null;

                    do
                    {
                        _continue = stateFuncDict[_state].Invoke();

                        if (_continue)
                        {
                            // WaitOne returns false when the timeout passes without a signal, so
                            // _timedOut records that no reply came in time.
                            _timedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);
                        }

                        // _continue is read again here because a reply handler may have cleared it
                        // during the wait.
                        if (!_continue || _timedOut || _userCancel)
                        {
                            break;
                        }

                    } while (_state != FlipTestResultsState.Success);
                }
                else
                {
                    // Time out if we could not aquire the lock after 5 seconds.
                    _timedOut = true;
                }
            }
            finally
            {
                // Released in finally, so a step that throws still frees the lock for other users.
                if (_lck != null)
                    _lck.Release();
                _lck = null;
            }

            // The final status ends the caller's wait, so it goes out once the LR is unlocked.
            EndFlipTest();

            _thread = null;
        }

        /// <summary>
        /// Records the current position before moving, so the run can end where it began. It then
        /// sends the move and leaves OnPosition to advance the state.
        /// </summary>
        private bool MoveToTarget()
        {
            _start = _controller.SynchronousCallWrapper.GetPosition(null, _lck);
            // The handler is attached before the request is sent, so a reply arriving straight
            // after the send is not missed.
            _controller.OnPosition += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);
            lock (ReplyGate) _id = _controller.SetPosition(_target.Range, _target.Az, _target.El, _lck);

            if (_id < 0)
            {
                // A failed send produces no reply, so the handler is detached here.
                _controller.OnPosition -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);

                // The negative id is itself the error code, so it is cast straight into ClrError.
                _err = (AlbeNex.LR.Core.ClrError)_id;
                _errorMessage = string.Format("{0} Code: {1}", Resources.UnableToMove, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool MeasureFront()
        {
            return MeasureToollingBall();
        }

        /// <summary>
        /// Shared by the front and back steps; the handlers decide by _state whether the result
        /// fills _frontMeasurement or _backMeasurement.
        /// </summary>
        private bool MeasureToollingBall()
        {
            if (!_isMatte)
            {
                _controller.OnMeasuredToolingBall += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrMeasure>>(OnMeasuredToolingBall);
                lock (ReplyGate) _id = _controller.MeasureToolingBall(_radius, _lck);
            }
            else
            {
                ((AlbeNex.LR.Controller.IClrControllerMV300)_controller).OnMeasuredSphereFit += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrMeasureSphereFit>>(OnMeasuredSphereFit);

                // Matte mode needs the controller to implement IClrControllerMV300, otherwise the
                // cast throws InvalidCastException. The sphere fit is started at the current
                // position.
                AlbeNex.LR.MathLib.AzElRange pos;

                pos = _controller.SynchronousCallWrapper.GetPosition(null, _lck);

                lock (ReplyGate) _id = ((AlbeNex.LR.Controller.IClrControllerMV300)_controller).MeasureSphereFit(pos, _radius, 4, 50, _lck);
            }

            // On a failed send, the handler attached for this path is the one removed.
            if (_id < 0)
            {
                if (!_isMatte)
                {
                    _controller.OnMeasuredToolingBall -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrMeasure>>(OnMeasuredToolingBall);
                }
                else
                {
                    ((AlbeNex.LR.Controller.IClrControllerMV300)_controller).OnMeasuredSphereFit -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrMeasureSphereFit>>(OnMeasuredSphereFit);
                }

                _err = (AlbeNex.LR.Core.ClrError)_id;
                _errorMessage = string.Format("{0} Code: {1}", Resources.FailedToMeasureTB, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Handles the sphere-fit reply on the matte path. It detaches itself once its own
        /// transaction arrives, so a later measurement must subscribe again.
        /// </summary>
        private void OnMeasuredSphereFit(Object sender, AlbeNex.LR.Controller.ClrEventArgsTxn<ITxnClrMeasureSphereFit> e)
        {
            if (_id == e.TransID)
            {
                ((AlbeNex.LR.Controller.IClrControllerMV300)_controller).OnMeasuredSphereFit -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrMeasureSphereFit>>(OnMeasuredSphereFit);

                // A reply counts as a measurement only when it succeeded and its quality is at
                // least 50; a quality of 49 goes to the failure branch.
                if (e.Success && e.Txn.Quality >= 50)
                {
                    FireStatus(Resources.MeasuredToolingBall);

                    // Any state other than MeasuringFront, in practice MeasuringBack, stores the
                    // back result.
                    if (_state == FlipTestResultsState.MeasuringFront)
                        _frontMeasurement = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                    else
                        _backMeasurement = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);

                    // Advances to the next FlipTestResultsState value, which assumes the enum
                    // lists the states in run order.
                    _state += 1;
                }
                else
                {
                    // A failed or low-quality measurement does not stop the loop; the next step
                    // returns the instrument to its start position. The quality value is kept as
                    // the error code, so EndFlipTest reports failure.
                    _state = FlipTestResultsState.MovingToStart;
                    _err = (AlbeNex.LR.Core.ClrError)e.Txn.Quality;
                    _errorMessage = string.Format("{0}  Quality: {1}", Resources.UnableToMeasureToolingBall, (int)e.Txn.Quality);
                    FireStatus(_errorMessage);
                }
                _eventProceed.Set();
            }
        }

        /// <summary>
        /// Same logic as OnMeasuredSphereFit, for the tooling-ball reply on the non-matte path.
        /// </summary>
        private void OnMeasuredToolingBall(Object sender, AlbeNex.LR.Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (_id == e.TransID)
            {
                _controller.OnMeasuredToolingBall -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrMeasure>>(OnMeasuredToolingBall);

                if (e.Success && e.Txn.Quality >= 50)
                {
                    FireStatus(Resources.MeasuredToolingBall);

                    if (_state == FlipTestResultsState.MeasuringFront)
                        _frontMeasurement = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                    else
                        _backMeasurement = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);

                    _state += 1;
                }
                else
                {
                    _state = FlipTestResultsState.MovingToStart;
                    _err = (AlbeNex.LR.Core.ClrError)e.Txn.Quality;
                    _errorMessage = string.Format("{0}  Quality: {1}", Resources.UnableToMeasureToolingBall, (int)e.Txn.Quality);
                    FireStatus(_errorMessage);
                }
                _eventProceed.Set();
            }
        }

        /// <summary>
        /// Turns the instrument to the flipped sight of the front measurement. Without a front
        /// measurement it cannot compute that pose, so it sets the event itself and returns false.
        /// </summary>
        private bool MoveToBack()
        {
            if (_frontMeasurement == null)
            {
                _state = FlipTestResultsState.MovingToStart;
                _errorMessage = Resources.UnknownError ?? "";
                FireStatus(_errorMessage);
                _eventProceed.Set();
                return false;
            }

            _controller.OnPosition += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);

            // end of az should align with start of front azimuth before rotationally flipped
            double azimuth = _frontMeasurement.Az < 0 ? //ternary
                _frontMeasurement.Az + Math.PI:
                _frontMeasurement.Az - Math.PI;

            // el of flipped tooling ball is -180 - front el
            double elevation = -Math.PI - _frontMeasurement.El;

            // Example: a front Az of 0.5 gives -2.6416, a front Az of -0.5 gives 2.6416, and a
            // front El of 0.2 gives -3.3416.
            lock (ReplyGate) _id = _controller.MoveTo(azimuth, elevation, _lck);
            if (_id < 0)
            {
                _controller.OnPosition -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);

                _err = (AlbeNex.LR.Core.ClrError)_id;
                _errorMessage = string.Format("{0} Code: {1}", Resources.UnableToMove, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Shared by the moves to target, back sight and start. On success it advances _state by
        /// one. On failure it clears _continue, so the worker stops after this wait.
        /// </summary>
        private void OnPosition(Object sender, AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition> e)
        {
            if (_id == e.TransID)
            {
                _controller.OnPosition -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);
                if (e.Success)
                {
                    // Only the back-sight move has its own message; the moves to the target and to
                    // the start both report MovedToFrontSight.
                    FireStatus((_state == FlipTestResultsState.MovingToBack) ? Resources.MovedToBackSight : Resources.MovedToFrontSight);
                    _state += 1;
                }
                else
                {
                    _err = e.Error.ErrorCode;
                    _errorMessage = string.Format("{0} Code: {1}", Resources.UnableToMove, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_err));
                    FireStatus(_errorMessage);
                    _continue = false;
                }
                _eventProceed.Set();
            }
        }

        private bool MeasureBack()
        {
            return MeasureToollingBall();
        }

        /// <summary>
        /// Returns the instrument to the position recorded in MoveToTarget. The same path is taken
        /// after a failed measurement.
        /// </summary>
        private bool MoveToStart()
        {
            _controller.OnPosition += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);
            lock (ReplyGate) _id = _controller.SetPosition(_start.Range, _start.Az, _start.El, _lck);

            if (_id < 0)
            {
                _controller.OnPosition -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);

                _err = (AlbeNex.LR.Core.ClrError)_id;
                _errorMessage = string.Format("{0} Code: {1}", Resources.UnableToMove, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Compares the two measurements, stores the difference for status reports, derives
        /// _elHomeAdj, and then requests the current elevation-home configuration.
        /// </summary>
        private bool GetElHomeOffset()
        {

            // Both measurements are needed. If either is missing, the state is set to Success and
            // the step returns false, so the loop ends here.
            if (_frontMeasurement == null || _backMeasurement == null)
            {
                _state = FlipTestResultsState.Success;
                _errorMessage = Resources.UnknownError ?? "";
                FireStatus(_errorMessage);
                _eventProceed.Set();
                return false;
            }

            double frontAz = CorrectAngle(_frontMeasurement.Az);

            AlbeNex.LR.MathLib.AzElRange backRngAzEl = _backMeasurement;
            double backAz = CorrectAngle(backRngAzEl.Az + Math.PI);
            double az = CorrectAngle(frontAz - backAz);
            // The back Az is turned by pi, and the back El by the -pi - El used in MoveToBack,
            // before subtracting. Example: front El 0.2 and back El -3.3400 give el 0.00159 and an
            // adjustment of 0.000796.
            double el = _frontMeasurement.El - (-Math.PI - _backMeasurement.El);
            double r = _frontMeasurement.Range - _backMeasurement.Range;
            _frontBackDifference = new AlbeNex.LR.MathLib.AzElRange(az, el, r);

            // Half the el difference is the amt to adjust el home.
            _elHomeAdj = _frontBackDifference.El / 2.0;

            ((AlbeNex.LR.Controller.IClrControllerInternal)_controller).OnConfiguration += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrConfiguration>>(OnConfiguration);
            // Reply arrives on OnConfiguration while _state is GetElHome.
            lock (ReplyGate) _id = ((AlbeNex.LR.Controller.IClrControllerInternal)_controller).GetConfig(AlbeNex.LR.Core.ConfigType.CAL_ELEVATION_HOME, true, _lck);

            if (_id < 0)
            {
                ((AlbeNex.LR.Controller.IClrControllerInternal)_controller).OnConfiguration -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrConfiguration>>(OnConfiguration);

                _err = (AlbeNex.LR.Core.ClrError)_id;
                _errorMessage = string.Format("{0} Code: {1}", Resources.UnableToGetConfig, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Wraps an angle into the range (-pi, pi]. Example: 4.0 becomes 4.0 - 6.2832 = -2.2832,
        /// and -pi becomes pi.
        /// </summary>
        private double CorrectAngle(double az)
        {
            while (az > Math.PI)
                az -= 2 * Math.PI;

            while (az <= -Math.PI)
                az += 2 * Math.PI;

            return az;
        }

        /// <summary>
        /// Serves both the read and the write of the elevation-home configuration, telling them
        /// apart by _state. It accepts only replies to its own transaction that carry the
        /// CAL_ELEVATION_HOME type.
        /// </summary>
        private void OnConfiguration(Object sender, AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrConfiguration> e)
        {
            if (_id == e.TransID && e.Txn.Type == AlbeNex.LR.Core.ConfigType.CAL_ELEVATION_HOME)
            {
                ((AlbeNex.LR.Controller.IClrControllerInternal)_controller).OnConfiguration -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrConfiguration>>(OnConfiguration);
                if (e.Success)
                {
                    if (_state == FlipTestResultsState.GetElHome)
                    {
                        // The configuration is kept so SetElHomeOffset can edit and resend it.
                        _cfg = e.Txn.ConfigData as AlbeNex.LR.Core6.CfgGeneric;
                        FireStatus(Resources.ReceivedElHomeOffset);
                        _state = FlipTestResultsState.SetElHome;
                    }
                    else if (_state == FlipTestResultsState.SetElHome)
                    {
                        FireStatus(Resources.UpdatedElHomeOffset);
                        _state = FlipTestResultsState.Success;
                    }
                }
                else
                {
                    if (_state == FlipTestResultsState.GetElHome)
                    {
                        _errorMessage = string.Format("{0} Code: {1}", Resources.UnableToGetElHomeOffset, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    }
                    else if (_state == FlipTestResultsState.SetElHome)
                    {
                        _errorMessage = string.Format("{0} Code: {1}", Resources.UnableToSetElHomeOffset, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    }
                    _err = e.Error.ErrorCode;
                    FireStatus(_errorMessage);
                    // Clearing _continue stops the worker after this wait, and the recorded error
                    // makes the run report failure.
                    _continue = false;
                }
                _eventProceed.Set();
            }
        }

        /// <summary>
        /// Parses the stored ElHome value with the invariant culture, adds the adjustment and
        /// writes it back with the round-trip "R" format so no precision is lost. Example: "0.0123"
        /// plus 0.0008 becomes "0.0131". The reply then sets the state to Success.
        /// </summary>
        private bool SetElHomeOffset()
        {
            double currentElHomeOffset = double.Parse(_cfg["Position", "ElHome"], CultureInfo.InvariantCulture);

            currentElHomeOffset += _elHomeAdj;
            _cfg["Position", "ElHome"] = currentElHomeOffset.ToString("R", CultureInfo.InvariantCulture);

            ((AlbeNex.LR.Controller.IClrControllerInternal)_controller).OnConfiguration += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrConfiguration>>(OnConfiguration);
            lock (ReplyGate) _id = ((AlbeNex.LR.Controller.IClrControllerInternal)_controller).SetConfig(_cfg, _lck);

            if (_id < 0)
            {
                ((AlbeNex.LR.Controller.IClrControllerInternal)_controller).OnConfiguration -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrConfiguration>>(OnConfiguration);

                _err = (AlbeNex.LR.Core.ClrError)_id;
                _errorMessage = string.Format("{0} Code: {1}", Resources.UnableToSetConfig, AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            else
            {
                return true;
            }
        }

        private void EndFlipTest()
        {
            // Every final status carries the Success state whatever the outcome; the outcome
            // itself is in the message and the flags.
            _state = FlipTestResultsState.Success;

            // Cancel takes precedence over a timeout or an error, and success is reported only
            // when neither occurred.
            if (_userCancel)
            {
                FireStatus(Resources.FinishedAborted);
            }
            else if (_timedOut || _err != AlbeNex.LR.Core.ClrError.ERR_UNKNOWN)
            {
                // A timeout records no message of its own, and the results read as successful
                // while ErrorMessage is empty.
                if (_timedOut && _errorMessage == null)
                    _errorMessage = Resources.TIMEOUT;
                FireStatus(Resources.FinishedFailed);
            }
            else
            {
                FireStatus(Resources.FinishedSuccess);
            }
        }

        /// <summary>
        /// Builds a fresh results object on each call with the current state, flags, message and
        /// measurements. It does nothing when no one is subscribed.
        /// </summary>
        private void FireStatus(string str)
        {
            if (OnStatus != null)
            {
                AlbeNex.LR.Controller.FlipTestStatusEventArgs e = new AlbeNex.LR.Controller.FlipTestStatusEventArgs(new FlipTestResults(str, _state, _userCancel, _timedOut, _errorMessage));

                FlipTestResults ftr = e.Results as FlipTestResults;

                ftr.FrontMeasurement = _frontMeasurement;
                ftr.BackMeasurement = _backMeasurement;
                ftr.FrontBackDifference = _frontBackDifference;

                OnStatus(this, e);
            }
        }
    }
}
