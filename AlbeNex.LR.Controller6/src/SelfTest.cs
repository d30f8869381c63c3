/*
 * Runs a laser radar self-test on a background thread as a state machine whose state methods are
 * chosen from a dispatcher by `_state`. Each state either finishes at once and signals
 * `_eventProceed`, or sends a request to the controller and stores its transaction id. In the
 * second case, the matching event handler later advances `_state`, or marks failure, and signals.
 * The worker loop waits on that event with the session's general timeout and stops on failure,
 * timeout, a `Stop` call, or `Complete`. Along the way the run reads self-test constants, saves
 * and later restores position and compensations, optionally linearizes, measures the reference arm
 * and a mirror, and writes updated constants only on a pass. Every step is reported to subscribers
 * through `OnStatus`.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6.Properties;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller6
{
	/// <summary>
	/// Implementation of ISelfTest.
	/// </summary>
	internal class SelfTest : ISelfTest
	{
		#region Public Constants
		/// <summary>
		/// The number of reference-arm measurements required for a self-test
		/// </summary>
		public const int NUM_REFARM_MEASUREMENTS = 10;
		/// <summary>
		/// The number mirror measurements required for a self-test
		/// </summary>
		public const int NUM_MIRROR_MEASUREMENTS = 10;
		/// <summary>
		/// The number of mirror measurements to discard before acquiring valid measurements
		/// </summary>
		public const int IGNORE_MIRROR_MEASUREMENT_COUNT = 5;

		/// <summary>
		/// Counts successful mirror replies discarded before values are kept; `MeasureMirror` also
		/// reads it, with the range count, to subscribe only on its first pass.
		/// </summary>
		private int _ignoredMeasurements = 0;
		#endregion

		#region Public Events
		/// <summary>
		/// Occurs when the self test has status to report
		/// </summary>
		public event EventHandler<SelfTestStatusEventArgs> OnStatus;
		#endregion

		#region Delegates
		/// <summary>
		/// Signature of each state method: true means the state is under way and the worker must
		/// wait for `_eventProceed`, false means the state failed and the loop ends.
		/// </summary>
		private delegate bool BoolFunc();
		#endregion

		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="controller">The laser radar controller</param>
		public SelfTest(IClrController controller)
		{
			_resources = new ResourceManager("AlbeNex.LR.Controller6.Properties.Resources", typeof(SelfTest).Assembly);
			_controller = controller;
			// A direct cast, so a session of another type throws `InvalidCastException` here; only
			// a null session reaches the check below.
			_sessionMV300 = (ISessionMV300)_controller.Session;
			if (_sessionMV300 == null)
			{
				throw new Exception("The Session object is null. Check the controller!");
			}
		}
		#endregion

		#region ISelfTest Members
		/// <summary>
		/// Invoke the self test if it is not currently running
		/// </summary>
		/// <returns>True if the self test was started, False if one is in progress</returns>
		public bool Run()
		{
			// `_thread` stays non-null from start until the worker's last line clears it, so it
			// doubles as the running flag and a second `Run` meanwhile returns false.
			if (_thread == null)
			{
				_thread = new Thread(SelfTestWorker);
				_thread.IsBackground = true;
				_thread.Start();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Interrupt the self test if it is currently running
		/// </summary>
		/// <returns>True if the self test was interrupted, False if the self test is not running</returns>
		public bool Stop()
		{
 			if (_thread != null)
			{
				// Only a flag: the worker reads it after its current wait on `_eventProceed`
				// returns, so the running state still finishes or times out first, and `Running`
				// stays true until the worker exits.
				_bUserCancel = true;	// will cause SelfTestWorker's loop to exit
				return true;
			}
			return false;
		}
		/// <summary>
		/// Check whether a self test in running
		/// </summary>
		public bool Running
		{
			get { return _thread != null; }
		}
		#endregion

		#region Private Thread and States
		/// <summary>
		/// Thread body: resets per-run data, takes the multi-process lock, runs the dispatch loop,
		/// restores compensations if needed, releases the lock and sends the final status.
		/// </summary>
		private void SelfTestWorker()
		{
			// state dispatcher for state machine
			Dictionary<SelfTestResultsState, BoolFunc> dispatcher = new Dictionary<SelfTestResultsState, BoolFunc>()
			{
				{SelfTestResultsState.Idle			    ,null},
				{SelfTestResultsState.GetSelfTestConsts	,GetSelfTestConstants},
				{SelfTestResultsState.GetPosition       ,GetPosition},
				{SelfTestResultsState.GetCompensations  ,GetCompensations},
				{SelfTestResultsState.SetCompensations  ,SetCompensations	},
				{SelfTestResultsState.Linearize         ,AutoLinearize		},
				{SelfTestResultsState.ReferenceArm		,MeasureReferenceArm	},
				{SelfTestResultsState.Mirror            ,MeasureMirror		},
				{SelfTestResultsState.SetSelfTestConsts	,SetConstants			},
				{SelfTestResultsState.RestoreCompensations,ResetCompensations		},
				{SelfTestResultsState.SetPosition		,SetPosition			}
			};
			// prepare for state machine
			_state = SelfTestResultsState.GetSelfTestConsts;
			// Fresh flags and statistics on every run keep a previous run's samples out of
			// `PassedOverall` and the status reports.
			_bContinue = true;
			_err = ClrError.NotSet;
			_bTimedOut = false;
			_bUserCancel = false;
			_aer = null;
			_statRefArmLength = new AsiStat();
			_statRefArmQuality = new AsiStat();
			_statMirrorRange = new AsiStat();
			_ignoredMeasurements = 0;
			_statMirrorQuality = new AsiStat();
			_bRestoreCompensations = false;
			try
			{	// acquire a lock from the multi-process mutex
				// Waits up to five seconds; a null lock is treated as a timeout, no state runs,
				// and `EndSelfTest` reports aborted because no statistics exist.
				_lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5));
				if (_lck != null)
				{	// state machine loop
					do
					{
						_errorMessage = null;
						// Cleared before each state so an error text from an earlier state is not
						// carried into the next state's reports.
						_bContinue = dispatcher[_state]();	// do the next state
						if (_bContinue) // each state is responsible to call _eventProceed.Set()
						{
							// The signal comes either from the state itself or from its reply
							// handler; a handler may clear `_bContinue` before signalling, and the
							// loop condition re-reads it after the wait.
							_bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);	// wait for the state to finish
						}
					} while (_bContinue && !_bTimedOut && !_bUserCancel && _state != SelfTestResultsState.Complete);
					// The loop can end by failure, timeout or cancel before `ResetCompensations`
					// runs, so the compensations saved by `GetCompensations` are put back here
					// whenever `SetCompensations` changed them.
					if (_bRestoreCompensations)
					{
						_controller.Session.Prefs.Compensations = _compensations;
					}
				}
				else
				{
					_bTimedOut = true;
				}
			}
			finally
			{
				// In `finally` so an exception thrown by a state still frees the lock shared with
				// other processes.
				if (_lck != null)
				{
					_lck.Release();
				}
				_lck = null;
			}
			// end the self test: the final status ends the caller's wait, so it goes out once the
			// LR is unlocked
			EndSelfTest();
			// Cleared only after the final status, so `Run` accepts a new test only once this one
			// has fully ended.
			_thread = null;
		}

		/// <summary>
		/// Subscribes before sending so the reply cannot arrive unobserved; a negative return from
		/// the send is a `ClrError` code.
		/// </summary>
		private bool GetSelfTestConstants()
		{	// state 1
			((IClrControllerInternal)_controller).OnConfiguration += OnCompensationConfig;
			FireStatus(Resources.GettingSelfTestConstants);
			// The send and the storing of its id happen under `ReplyGate`, so the handler's id
			// comparison sees this request's id rather than the previous one.
			lock (ReplyGate) _nIDWaiting = ((IClrControllerInternal)_controller).GetConfig(ConfigType.Compensation, true, _lck);
			if (_nIDWaiting < 0)
			{	// request failed
				((IClrControllerInternal)_controller).OnConfiguration -= OnCompensationConfig;
				_err = (ClrError)_nIDWaiting;
				_errorMessage = String.Format(Resources.SelfTestErrorRetrievingSelfTestConstants, ErrorLookup.ErrorToString(_err));
				FireStatus(_errorMessage);
				return false;
			}
			return true;
		}
		private void OnCompensationConfig(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
		{	// called when the controller receives the CfgCompensation data
			// Shared by `GetSelfTestConstants` and `SetConstants`; `_state` tells which request
			// this reply answers, and replies with another id or config type are ignored and keep
			// the subscription.
			if (_nIDWaiting == e.TransID && e.Txn.Type == ConfigType.Compensation)
			{
				((IClrControllerInternal)_controller).OnConfiguration -= OnCompensationConfig;
				if (e.Success)
				{
					if (_state == SelfTestResultsState.GetSelfTestConsts
						&& e.Txn.ConfigData is CfgCompensation)
					{
						_cfgComp = (CfgCompensation)e.Txn.ConfigData;
						_constants = _cfgComp.SelfTestConstants;
						SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
						FireStatus(Resources.ReceivedSelfTestConstants);
					}
					else if (_state == SelfTestResultsState.SetSelfTestConsts)
					{
						SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
						FireStatus(Resources.SetUpdatedConstants);
					}
				}
				else
				{
					if (_state == SelfTestResultsState.GetSelfTestConsts)
					{
						_errorMessage = String.Format(Resources.SelfTestErrorRetrievingSelfTestConstants, ErrorLookup.ErrorToString(e.Error.ErrorCode));
					}
					if (_state == SelfTestResultsState.SetSelfTestConsts)
					{
						_errorMessage = String.Format(Resources.SelfTestErrorSettingSelfTestConstants, ErrorLookup.ErrorToString(e.Error.ErrorCode));
					}
					FireStatus(_errorMessage);
					// Ends the worker loop, which reads `_bContinue` once the signal below
					// releases its wait.
					_bContinue = false;
				}
				// Signalled on success and failure alike, so a matching reply never leaves the
				// worker waiting for its timeout.
				_eventProceed.Set();
			}
		}

		/// <summary>
		/// Saves the current azimuth, elevation and range into `_aer` so `SetPosition` can return
		/// there at the end.
		/// </summary>
		private bool GetPosition()
		{	// state 2
			_controller.OnPosition += OnPosition;
			FireStatus(Resources.GettingCurrentPosition);
			lock (ReplyGate) _nIDWaiting = _controller.GetPosition(_lck);
			if (_nIDWaiting < 0)
			{	// request failed
				_controller.OnPosition -= OnPosition;
				_err = (ClrError)_nIDWaiting;
				_errorMessage = String.Format(Resources.SelfTestErrorGettingPosition, ErrorLookup.ErrorToString(_err));
				FireStatus(_errorMessage);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Shared by `GetPosition` and `SetPosition`, told apart by `_state`; only the reply to the
		/// stored id is handled.
		/// </summary>
		private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
		{	// called when the controller receives position feedback
			if (_nIDWaiting == e.TransID)
			{
				_controller.OnPosition -= OnPosition;
				if (e.Success)
				{
					if (_state == SelfTestResultsState.GetPosition)
					{
						// `_aer` becomes non-null only after a successful reply; `SetPosition`
						// sends no move while it is null.
						_aer = new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
						SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
						FireStatus(Resources.ReceivedCurrentPosition);
					}	
					else if (_state == SelfTestResultsState.SetPosition)
					{
						FireStatus(Resources.RestoredCLRPosition);
						SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
					}
				}
				else
				{
					_err = e.Error.ErrorCode;
					if (_state == SelfTestResultsState.GetPosition)
					{
						_errorMessage = String.Format(Resources.SelfTestErrorGettingPosition, ErrorLookup.ErrorToString(_err));
					}
					else if (_state == SelfTestResultsState.SetPosition)
					{
						_errorMessage = String.Format(Resources.SelfTestErrorResettingPosition, ErrorLookup.ErrorToString(_err));
					}
					FireStatus(_errorMessage);
					_bContinue = false;
				}
				_eventProceed.Set();
			}
		}

		/// <summary>
		/// Synchronous state: saves the session's compensations and signals at once, so the
		/// worker's wait returns immediately.
		/// </summary>
		private bool GetCompensations()
		{	// state 3
			_compensations = _controller.Session.Prefs.Compensations;
			SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
			_eventProceed.Set();
			return true;
		}

		private bool SetCompensations()
		{	// state 4
			FireStatus(Resources.SettingSelfTestCompensations);
			// Replaces the session compensations with pointing compensation only; the flag set
			// next makes both `ResetCompensations` and the worker put the saved value back.
			_controller.Session.Prefs.Compensations = AlbeNex.LR.Core.Compensation.PointingCompensation;
			_bRestoreCompensations = true;
			FireStatus(Resources.SetSelfTestCompensations);
			SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
			_eventProceed.Set();
			return true;
		}

		/// <summary>
		/// Wraps the session's `MeasurementParameterCheck` preference; `AutoLinearize` turns it off
		/// only while its reference-arm samples are requested.
		/// </summary>
		private bool TriageFlag
		{
			get { return _sessionMV300.Prefs.MeasurementParameterCheck; }
			set { _sessionMV300.Prefs.MeasurementParameterCheck = value; }
		}

		/// <summary>
		/// Decides whether to linearize: a NaN or over-threshold recent linearity or max linearity
		/// forces it; otherwise a reference-arm group is measured and too large a length spread
		/// forces it. A bypass signals at once, while a linearization is finished by
		/// `OnLinearization`.
		/// </summary>
		private bool AutoLinearize()
		{
			bool needsLin = false;

			// AutoLin
			ISynchronousCallWrapperMV300Internal scw = _controller.SynchronousCallWrapper as ISynchronousCallWrapperMV300Internal;
			if (scw != null)
			{
				CfgLinearization cfgLin = scw.GetConfig(ConfigType.Linearization, null, _lck) as CfgLinearization;
				// Check if the MostRecentLinearity should be ignored.
				// If MostRecentLinearity is NaN then a linearization hasn't been performed and isn't valid.
				// -or-
				// If MostRecentLinearity is > the error threshold then a linearization is needed.
				if (double.IsNaN(_controller.Session.MostRecentLinearity)
					|| _controller.Session.MostRecentLinearity > cfgLin.ErrorCriterion)
				{
					needsLin = true;
				}

				// The config value is divided by 1000 before the comparison, so a threshold of 20
				// is compared with a max linearity of 0.02.
				double linValueThreshold = cfgLin.LinValueThreshold/1000.0;
				if (double.IsNaN(((ISessionMV300)_controller.Session).MostRecentMaxLinearity)
					|| ((ISessionMV300)_controller.Session).MostRecentMaxLinearity > linValueThreshold)
				{
					needsLin = true;
				}

				if (!needsLin)
				{
					// Ref Arm Check
					_controller.OnMeasuredReferenceArm += OnLinReferenceCheck;
					_controller.OnGroupDone += OnLinGroupDone;
					FireStatus(Resources.MeasuringReferenceArm);
					// Clears any leftover signal so the wait below returns only for this group.
					_linEventProceed.Reset();
					_controller.StartGroup(_lck);
					// switch triage parameter off
					bool restoreTriageFlag = false;
					// Switched off around the sample requests and restored in `finally`, including
					// when a request fails and the method returns early.
					if (TriageFlag)
					{
						TriageFlag = !TriageFlag;
						restoreTriageFlag = true;
					}
					try
					{
						// These samples go into the same statistics that `MeasureReferenceArm`
						// adds to later, so the reported length and quality mean include them.
						for (int i = 0; i < cfgLin.RefCheckNumberOfSamples; ++i)
						{
							int nResult = _controller.MeasureReferenceArm(_lck);
							if (nResult < 0)
							{
								_controller.StopAll();
								_err = (ClrError) nResult;
								_errorMessage = String.Format(Resources.SelfTestErrorMeasuringRefArm, ErrorLookup.ErrorToString(_err));
								FireStatus(_errorMessage);
								return false;
							}
						}
					}
					finally
					{
						// switch triage parameter back on
						if (restoreTriageFlag)
						{
							TriageFlag = !TriageFlag;
						}
					}

					// Actually wait for the group to finish
					lock (ReplyGate) _nIDWaiting = _controller.EndGroup(_lck);
					if (_nIDWaiting < 0)
					{
						_err = (ClrError) _nIDWaiting;
						_errorMessage = String.Format(Resources.SelfTestErrorMeasuringRefArm, ErrorLookup.ErrorToString(_err));
						FireStatus(_errorMessage);
						return false;
					}

					// This wait has no timeout and is released by OnLinGroupDone, or by
					// OnMeasureRefArmStop when a sample fails.
					_linEventProceed.WaitOne();
					// `_bContinue` is cleared here only by `OnMeasureRefArmStop`, which also set
					// `_eventProceed`; that signal is cleared because the worker will not wait
					// after this false return.
					if (!_bContinue)
					{
						_eventProceed.Reset();
						return false;
					}
					// For example a length standard deviation of 0.003 against a threshold of
					// 0.002 forces linearization.
					if (_statRefArmLength.StandardDeviation > cfgLin.RefChecLengthStdThreshold)
					{
						needsLin = true;
					}
				}
			}
			else
			{	// maybe we're using an MV350 and don't need this...
				// Without the MV300 call wrapper no check can be made, so linearization is always
				// run.
				needsLin = true;	
			}

			// Now actually perform linearization, or log the fact it wasn't necessary
			if (needsLin)
			{
				// Both handlers are subscribed before the request; returning true without a signal
				// leaves the worker waiting until `OnLinearization` matches this id.
				_controller.OnLinearizationUpdate += OnLinearizationUpdate;
				_controller.OnLinearization += OnLinearization;
				IClrControllerMV300Internal controllerMV300 = this._controller as IClrControllerMV300Internal;

				lock (ReplyGate) _nIDWaiting = controllerMV300.AutoLinearize();
				
			}
			else
			{
				// Bypassed: the state advances and signals here, as no reply is awaited.
				FireStatus(Resources.LinearizationBypassed);
				SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
				_eventProceed.Set();
			}

			return true;
		}

		// Linearization Check callbacks
		private void OnLinReferenceCheck(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{
			// Counts every sample reply without an id check; on a failure it unsubscribes, stops
			// all measurement, and leaves `OnMeasureRefArmStop` to report and release both waits.
			if (e.Success)
			{
				_statRefArmLength.AddValue(e.Txn.Range1);
				_statRefArmQuality.AddValue(e.Txn.Quality);
			}
			else
			{
				_controller.OnMeasuredReferenceArm -= OnLinReferenceCheck;
				_controller.OnGroupDone -= OnLinGroupDone;
				_err = e.Error.ErrorCode;
				_errorMessage = String.Format(Resources.SelfTestErrorMeasuringRefArm, ErrorLookup.ErrorToString(_err));
				_controller.OnStop += OnMeasureRefArmStop;
				_controller.StopAll();
			}
		}

		private void OnLinGroupDone(object sender, ClrEventArgs e)
		{
			// Matches the id returned by `EndGroup` and releases only `AutoLinearize`'s own wait,
			// since the worker thread is still inside that method.
			if (_nIDWaiting == e.TransID)
			{
				_controller.OnMeasuredReferenceArm -= OnLinReferenceCheck;
				_controller.OnGroupDone -= OnLinGroupDone;
				FireStatus(Resources.ReceivedReferenceArmLength);
				_linEventProceed.Set();
			}
		}

		private void OnLinearizationUpdate(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
		{
			// Progress replies only feed `OnStatus`; the iteration text is appended when
			// `CurIteration` is above zero.
			if (e.Success)
			{
				TxnClrLinearization txn = e.Txn as TxnClrLinearization;
				if( txn != null
					&& !string.IsNullOrEmpty( txn.Status))
				{
					string msg = txn.Status;

					if( txn.CurIteration > 0)
					{
						msg += ", iteration " + txn.ToString();
					}
					FireStatus(msg);
				}
			}
        }

		private void OnLinearization(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
		{
			// An invalid or failed linearization jumps straight to `RestoreCompensations`; the
			// mirror statistics then stay empty, so `EndSelfTest` reports aborted.
			if (e.TransID == _nIDWaiting)
			{
				_controller.OnLinearizationUpdate -= OnLinearizationUpdate;
				_controller.OnLinearization -= OnLinearization;
				if (e.Success)
				{
					if ((e.Txn as TxnClrLinearization).ValidLin)
					{
						SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
						FireStatus(Resources.LinearizationComplete);
					}
					else
					{
						_state = SelfTestResultsState.RestoreCompensations;
						_err = e.Error.ErrorCode;
						_errorMessage = String.Format(Resources.LinearizationInvalid);
						FireStatus(_errorMessage);
					}
				}
				else
				{
					_state = SelfTestResultsState.RestoreCompensations;
					_err = e.Error.ErrorCode;
					_errorMessage = String.Format(Resources.LinearizationInvalid);
					FireStatus(_errorMessage);
				}
				_eventProceed.Set();
			}
		}

		/// <summary>
		/// Queues ten reference-arm measurements as one group and returns true; the worker then
		/// waits until `OnGroupDone` grades the group or `OnMeasureRefArmStop` ends the run after a
		/// failed sample.
		/// </summary>
		private bool MeasureReferenceArm()
		{	// state 5
			_controller.OnMeasuredReferenceArm += OnMeasuredReferenceArm;
			_controller.OnGroupDone += OnGroupDone;
			FireStatus(Resources.MeasuringReferenceArm);
			_controller.StartGroup(_lck);
			for (int i = 0; i < NUM_REFARM_MEASUREMENTS; ++i)
			{
				int nResult = _controller.MeasureReferenceArm(_lck);
				if (nResult < 0)
				{
					_controller.StopAll();
					_err = (ClrError)nResult;
					_errorMessage = String.Format(Resources.SelfTestErrorMeasuringRefArm, ErrorLookup.ErrorToString(_err));
					FireStatus(_errorMessage);
					return false;
				}
			}
			lock (ReplyGate) _nIDWaiting = _controller.EndGroup(_lck);
			if (_nIDWaiting < 0)
			{	// request failed
				_err = (ClrError)_nIDWaiting;
				_errorMessage = String.Format(Resources.SelfTestErrorMeasuringRefArm, ErrorLookup.ErrorToString(_err));
				FireStatus(_errorMessage);
				return false;
			}
			return true;
		}

		private void OnMeasuredReferenceArm(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{	// called when a reference arm measurement completed
			if (e.Success)
			{	// statistically sum the measurements
				_statRefArmLength.AddValue(e.Txn.Range1);
				_statRefArmQuality.AddValue(e.Txn.Quality);
			}
			else
			{	// measurement failed
				_controller.OnMeasuredReferenceArm -= OnMeasuredReferenceArm;
				_controller.OnGroupDone -= OnGroupDone;
				_err = e.Error.ErrorCode;
				_errorMessage = String.Format(Resources.SelfTestErrorMeasuringRefArm, ErrorLookup.ErrorToString(_err));
				_controller.OnStop += OnMeasureRefArmStop;
				_controller.StopAll();
			}
		}

		private void OnGroupDone(object sender, ClrEventArgs e)
		{
			if (_nIDWaiting == e.TransID)
			{
				_controller.OnMeasuredReferenceArm -= OnMeasuredReferenceArm;
				_controller.OnGroupDone -= OnGroupDone;
				FireStatus(Resources.ReceivedReferenceArmLength);
				// For example a mean quality of 0.6 against a threshold of 0.8 records
				// `LowQuality` and jumps to `RestoreCompensations`, skipping the mirror and
				// constants states.
				if (_statRefArmQuality.Mean < _constants.RefArmQualityThreshold)
				{	// measurement failed
					_state = SelfTestResultsState.RestoreCompensations;
					_err = ClrError.LowQuality;
					_errorMessage = Resources.SelfTestErrorLowRefArmQuality;
					FireStatus(_errorMessage);
				}
				else
				{
					SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
				}
				_eventProceed.Set();	// continue the state machine
			}
		}

		/// <summary>
		/// Runs after `StopAll` reports a stop; it sends the error stored by the failing handler
		/// and sets both events, so either the worker loop or `AutoLinearize` resumes.
		/// </summary>
		private void OnMeasureRefArmStop(object sender, ClrEventArgs e)
		{
			_controller.OnStop -= OnMeasureRefArmStop;
			FireStatus(_errorMessage);
			_bContinue = false;
			_eventProceed.Set();		// continue the state machine
			_linEventProceed.Set();
		}

		/// <summary>
		/// Re-entered by the dispatcher once per mirror reply, since the handler signals without
		/// advancing the state until enough values are kept. It subscribes only on the first entry,
		/// when nothing has been counted or discarded.
		/// </summary>
		private bool MeasureMirror()
		{	// state 6
			if (_statMirrorRange.Count == 0 && _ignoredMeasurements == 0)
			{
				_controller.OnMeasuredMirror += OnMeasuredMirror;
			}
			// Shows the number of the next kept value, so each of the five discarded replies is
			// announced as the first measurement.
			FireStatus(String.Format(Resources.MeasuringMirror, _statMirrorRange.Count + 1, NUM_MIRROR_MEASUREMENTS));
			lock (ReplyGate) _nIDWaiting = _controller.MeasureMirror(_lck);
			if (_nIDWaiting < 0)
			{	// request failed
				_err = (ClrError)_nIDWaiting;
				_errorMessage = String.Format(Resources.SelfTestErrorMirrorMeasurement, ErrorLookup.ErrorToString(_err));
				FireStatus(_errorMessage);
				return false;
			}
			return true;
		}
		
		private void OnMeasuredMirror(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{	// called when a mirror measurement completes
			if (_nIDWaiting == e.TransID)
			{
				if (e.Success)
				{
					// Replies one to five raise `_ignoredMeasurements` to 5; from the sixth reply
					// on values are kept, and the fifteenth successful reply brings the count to
					// ten, unsubscribes and advances.
					if (_ignoredMeasurements >= IGNORE_MIRROR_MEASUREMENT_COUNT)
					{
						_statMirrorRange.AddValue(e.Txn.Range1);
						_statMirrorQuality.AddValue(e.Txn.Quality);
						FireStatus(String.Format(Resources.ReceivedMirrorMeasurement, _statMirrorRange.Count, NUM_MIRROR_MEASUREMENTS));
						if (_statMirrorRange.Count >= NUM_MIRROR_MEASUREMENTS)
						{
							_controller.OnMeasuredMirror -= OnMeasuredMirror;
							SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
						}
					}
					else
					{
						_ignoredMeasurements++;
					}
				}
				else
				{
					_controller.OnMeasuredMirror -= OnMeasuredMirror;
					_err = e.Error.ErrorCode;
					_errorMessage = String.Format(Resources.SelfTestErrorMirrorMeasurement, ErrorLookup.ErrorToString(_err));
					FireStatus(_errorMessage);
					_bContinue = false;
				}
				_eventProceed.Set();
			}
		}

		/// <summary>
		/// Writes the constants only when `PassedOverall` is true, and the reply goes to
		/// `OnCompensationConfig` in the `SetSelfTestConsts` state; a false or undetermined result
		/// unsubscribes, advances and signals at once.
		/// </summary>
		private bool SetConstants()
		{	// state 7
			((IClrControllerInternal)_controller).OnConfiguration += OnCompensationConfig;
			// status message will be fired via FireStatus()
			if (PassedOverall == true)
			{	// send the constants
				FireStatus(Resources.SettingsConstants);
				// Adds the mean mirror range to the stored offset, for example 1.250 plus 0.002
				// gives 1.252, and sends back the whole compensation config read in the first
				// state.
				_constants.MirrorOffset += _statMirrorRange.Mean;
				_cfgComp.SelfTestConstants = _constants;
				lock (ReplyGate) _nIDWaiting = ((IClrControllerInternal)_controller).SetConfig(_cfgComp, _lck);
				if (_nIDWaiting < 0)
				{	// request failed
					((IClrControllerInternal)_controller).OnConfiguration -= OnCompensationConfig;
					_err = (ClrError)_nIDWaiting;
					_errorMessage = String.Format(Resources.SelfTestErrorSettingSelfTestConstants, ErrorLookup.ErrorToString(_err));
					FireStatus(_errorMessage);
					return false;
				}
			}
			else
			{	// don't bother with the constants
				((IClrControllerInternal)_controller).OnConfiguration -= OnCompensationConfig;
				SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
				_eventProceed.Set();
			}
			return true;
		}

		/// <summary>
		/// Synchronous state: puts back the saved compensations only if `SetCompensations` changed
		/// them, then signals at once.
		/// </summary>
		private bool ResetCompensations()
		{	// state 8
			FireStatus(Resources.RestoringCompensations);
			if (_bRestoreCompensations)
			{
				_controller.Session.Prefs.Compensations = _compensations;
			}
			FireStatus(Resources.RestoredCompensations);
			SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
			_eventProceed.Set();
			return true;
		}

		/// <summary>
		/// Moves back to the position saved by `GetPosition`; `OnPosition` handles the reply in the
		/// `SetPosition` state and advances the state.
		/// </summary>
		private bool SetPosition()
		{	// state 9
			_controller.OnPosition += OnPosition;
			if (_aer != null)
			{
				FireStatus(Resources.RestoringPosition);
				lock (ReplyGate) _nIDWaiting = _controller.SetPosition(_aer.Range, _aer.Az, _aer.El, _lck);
				if (_nIDWaiting < 0)
				{	// request failed
					_err = (ClrError)_nIDWaiting;
					_errorMessage = String.Format(Resources.SelfTestErrorResettingPosition, ErrorLookup.ErrorToString(_err));
					FireStatus(_errorMessage);
					return false;
				}
			}
			return true;
		}


		#endregion  

		/// <summary>
		/// Sets `Complete` so the final report carries it, then picks success, failure or aborted
		/// from `PassedOverall`, with aborted when it is null.
		/// </summary>
		private void EndSelfTest()
		{	// last state
			_state = SelfTestResultsState.Complete;
			if (PassedOverall.HasValue)
			{
				if (PassedOverall.Value == true)
				{
					FireStatus(Resources.FinishedSuccess);
				}
				else
				{
					FireStatus(Resources.FinishedFailed);
				}
			}
			else
			{
				FireStatus(Resources.FinishedAborted);
			}
		}

		/// <summary>
		/// Null until reference-arm quality, constants and ten mirror quality values all exist;
		/// then every threshold must pass and no error may be recorded, with the mirror mean
		/// compared by absolute value so -0.004 passes a 0.005 limit.
		/// </summary>
		private bool? PassedOverall
		{	// whether overall self test pased or failed, or can still be determined
			get 
			{
				if (_statRefArmQuality.Count <= 0
					|| _constants == null
					|| _statMirrorQuality.Count < NUM_MIRROR_MEASUREMENTS)
				{
					return null;
				}

				return (_statRefArmQuality.Mean >= _constants.RefArmQualityThreshold
					&& Math.Abs(_statMirrorRange.Mean) < _constants.OffsetDeltaThreshold
					&& _statMirrorRange.StandardDeviation < _constants.OffsetStdDevThreshold
					&& _statMirrorQuality.Mean >= _constants.MeanQualityThreshold
					&& _err == ClrError.NotSet);
			}
		}

		/// <summary>
		/// Builds a snapshot of the current results for subscribers; means are NaN without samples,
		/// and each pass flag is set only once the data it needs exists.
		/// </summary>
		private void FireStatus(string str)
		{
			if (OnStatus != null)
			{
                SelfTestStatusEventArgs args = new SelfTestStatusEventArgs(new SelfTestResults(str, _state, _bUserCancel, _bTimedOut, _errorMessage));
				SelfTestResults results = args.Results as SelfTestResults;
				results.Constants = _constants;
				results.RefArmLength = (_statRefArmLength.Count > 0
					? _statRefArmLength.Mean : Double.NaN);
				results.RefArmQuality = (_statRefArmQuality.Count > 0
					? _statRefArmQuality.Mean : Double.NaN);
				results.MirrorRangeStat = _statMirrorRange;
				results.MirrorQualityStat = _statMirrorQuality;
				if (_statRefArmQuality.Count > 0
					&& _constants != null)
				{
					results.PassedRefArmQuality = (_statRefArmQuality.Mean >= _constants.RefArmQualityThreshold);
				}
				if (_statMirrorRange.Count >= NUM_MIRROR_MEASUREMENTS)
				{
					results.PassedMirrorOffsetDelta = (Math.Abs(_statMirrorRange.Mean) < _constants.OffsetDeltaThreshold);
					results.PassedMirrorOffsetStdDev = (_statMirrorRange.StandardDeviation < _constants.OffsetStdDevThreshold);
					results.PassedMirrorMeanQuality = (_statMirrorQuality.Mean >= _constants.MeanQualityThreshold);
					if (!results.PassedMirrorOffsetDelta.GetValueOrDefault(false))
					{
						// Set after `args` was built, so this mirror failure text appears in the
						// next report rather than this one.
						_errorMessage = String.Format(Resources.SelfTestErrorMirrorOffset);
					}
					else if (!results.PassedMirrorOffsetStdDev.GetValueOrDefault(false))
					{
						_errorMessage = String.Format(Resources.SelfTestErrorMirrorStdDev);
					}
					else if (!results.PassedMirrorMeanQuality.GetValueOrDefault(false))
					{
						_errorMessage = String.Format(Resources.SelfTestErrorMirrorMean);
					}
				}
				OnStatus(this, args);
			}
		}

		#region Private Data Members
		private IClrController _controller;
		/// <summary>
		/// Held while a request is sent and its id stored, so its reply is raised only once the id is known.
		/// </summary>
		private object ReplyGate { get { ClrController c = _controller as ClrController; return c != null ? c.ReplyGate : this; } }
		private ISessionMV300 _sessionMV300;
		private Thread _thread;
		private SelfTestResultsState _state;
		private CfgCompensation _cfgComp;
		/// <summary>
		/// Session compensations saved by `GetCompensations`; the initial value only stands until
		/// that state runs.
		/// </summary>
		private Compensation _compensations = Compensation.All;
		private SelfTestConstants _constants;
		/// <summary>
		/// True only once `SetCompensations` has changed the session compensations, so nothing is
		/// restored if the run ends before that.
		/// </summary>
		private bool _bRestoreCompensations = false;
        private bool _bContinue = true;
        private bool _bTimedOut = false;
		private bool _bUserCancel = true;
        private string _errorMessage = null;
        private ClrError _err = ClrError.NotSet;
		private AzElRange _aer = null;
		private AsiStat _statRefArmLength = new AsiStat();
		private AsiStat _statRefArmQuality = new AsiStat();
		private AsiStat _statMirrorRange = new AsiStat();
		private AsiStat _statMirrorQuality = new AsiStat();
		/// <summary>
		/// Auto-reset handshake between states or handlers and the worker loop: each `Set` releases
		/// exactly one wait.
		/// </summary>
		private AutoResetEvent _eventProceed = new AutoResetEvent(false);
		/// <summary>
		/// Separate from `_eventProceed` so `AutoLinearize` can wait for its reference check on the
		/// worker thread without consuming the main loop's signal.
		/// </summary>
		private AutoResetEvent _linEventProceed = new AutoResetEvent(false);
		/// <summary>
		/// Id of the request currently awaited; handlers compare `e.TransID` against it, and a
		/// negative value returned by a send is a `ClrError` code.
		/// </summary>
		private int _nIDWaiting = -1;
        private ILRLock _lck;
		private ResourceManager _resources;
		#endregion
	}
}
