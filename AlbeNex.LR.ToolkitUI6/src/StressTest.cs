/*
 * Drives the controller through a repeating cycle on a background thread: a random move, a return
 * to a reference position, a measurement of the chosen target type, then a self test and a
 * linearization when 600 seconds have passed since each last ran. Each step sends one request and
 * stores its transaction id in _nIDWaiting. The worker then waits on _eventProceed while reply
 * handlers advance _state and set that event. _state indexes the worker's step table, so the order
 * of the State values is the order of the cycle. Stopping sets a cancel flag, and the worker ends
 * with a return move whose reply releases Stop through _eventStopped.
 */
using System;
using System.Threading;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6
{
    class StressTest
    {
		private static ILog _log = LogManager.GetLogger();

        /// <summary>
        /// Values double as indexes into the worker's step table and handlers advance them with ++,
        /// so reordering them changes the cycle; Stopped, at 0, has no step.
        /// </summary>
        public enum State
        {
            Stopped = 0, MoveTo = 1, RestoreSurfMeasPos = 2, MeasuringSurface = 3, SelfTest = 4, Linearizing = 5
        }
        /// <summary>
        /// Raised with the worker's proceed event, which the worker then waits on, so a listener
        /// must set it or the step ends by timeout.
        /// </summary>
        public event EventHandler<StartLinearizeEventArgs> StartLinearize;
		/// <summary>
		/// Raised from the worker thread before each step and once after stopping.
		/// </summary>
		public event EventHandler<StressTestStatEventArgs> UpdateStats;

		private delegate bool BoolFunc();

		private DateTime tStartStressTest = DateTime.Now;
		/// <summary>
		/// Both start times begin at construction, so CheckTimer skips self test and linearization
		/// until 600 seconds have passed; each is reset when its step completes.
		/// </summary>
		private DateTime tSelfTestStartTime = DateTime.Now;
		private DateTime tLinStartTime = DateTime.Now;
		private DateTime tCurrentTime = DateTime.Now;
		/// <summary>
		/// Set by a reply handler or a StartLinearize listener to release the worker's wait for the
		/// current step.
		/// </summary>
		private AutoResetEvent _eventProceed = new AutoResetEvent(false);
		/// <summary>
		/// Set only by the reply to the final return move; Stop waits on it.
		/// </summary>
		private AutoResetEvent _eventStopped = new AutoResetEvent(false);
		private StressTestStat _stats;
		private bool _bTimedOut;
		/// <summary>
		/// Transaction id of the one outstanding request; replies carrying any other id are
		/// ignored.
		/// </summary>
		private int _nIDWaiting = -1;
		private bool _bUserCancel = true;
		private bool _bContinue = true;
		private State _state = State.MoveTo;
		private IClrUI _ui;
		private string _sTargetType = "Tooling Ball";
		private IClrController _controller;
		private Thread _thread;
		private AzElRange _aerNominal;
		private MathLib.Random Random = new MathLib.Random();

		/// <summary>
		/// Subscribes here, so replies are seen from construction on; surface, tooling ball and
		/// mirror replies share one handler.
		/// </summary>
		public StressTest(IClrUI ui, string TargetType)
		{
			_sTargetType = TargetType;
			_ui = ui;
			_controller = ui.Controller;
			_controller.OnPosition += _controller_OnPosition;
			_controller.OnMeasuredSurface += _controller_OnMeasuredSurface;
			_controller.OnLinearization += _controller_OnLinearization;
			_controller.OnMeasuredToolingBall += _controller_OnMeasuredSurface;
			_controller.OnMeasuredMirror += _controller_OnMeasuredSurface;
		}

		/// <summary>
		/// _thread is assigned only here and never cleared, so the worker starts at most once per
		/// instance, later calls return false and Running stays true after the worker ends.
		/// </summary>
		public bool Run()
		{
			if(_thread == null) {
				_thread = new Thread(StressTestWorker);
				_thread.IsBackground = true;
				_thread.Start();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Held while a request is sent and its id stored in _nIDWaiting, so its reply is handled only once the id is known.
		/// </summary>
		private object ReplyGate { get { return ((ClrController)_controller).ReplyGate; } }

		public bool Running { 
			get { return _thread != null; }
		}

		void StressTestWorker()
		{
			try
			{
					tStartStressTest = DateTime.Now;
				// Indexed by (int)_state, so entries must follow the order of the State values.
				BoolFunc[] f = new BoolFunc[]
				{
					null,
					MoveTo,
					RestoreSurfMeasPos,
					MeasureSurface,
					SelfTestMeasure,
					LinearizationMeasure
				};

				_bContinue = true;
				_bUserCancel = false;
				_bTimedOut = false;
				// Counters are zeroed each time the worker starts.
				_stats.Movements = _stats.Measurements = _stats.SelfTests = _stats.Linearizations = 0;

				_log.DebugFormat(@"StressTest, going to GetPosition");
					
				// The first GetPosition's reply (GET_POSITION) stores the reference
				// position in _aerNominal before any random move.
				lock (ReplyGate) _nIDWaiting = _controller.GetPosition();

				_log.DebugFormat(@"GetPosition returned (_nIDWaiting={0})", _nIDWaiting);

				// Waits for the GET_POSITION reply that fills _aerNominal.
				_bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);

				do
				{

						// Runs before the step is chosen, so a SelfTest or Linearizing state may
						// be skipped here.
						CheckTimer();

					_stats.CurrentState = _state;

					if (UpdateStats != null)
					{
						UpdateStats(this, new StressTestStatEventArgs(_stats));
					}

					// Each step only sends its request and returns true; the state change comes
					// from a reply handler before _eventProceed is set.
					_bContinue = f[(int) _state]();

					_log.DebugFormat(@"Waiting for response (state={0})", _state);

					if (_bContinue)
					{
						// With no matching reply within GeneralTimeout, _bTimedOut ends the loop;
						// measurement replies with codes other than MEASURE or MeasurementNoData
						// lead to this too.
						_bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);
					}

					_log.DebugFormat(@"Step Finished (_bTimedOut={0}, _state={1}, _nIDWaiting={2})", _bTimedOut, _state, _nIDWaiting);

				} while(_bContinue && !_bUserCancel && !_bTimedOut);
			}
			catch(Exception e)
			{
				// An exception ends the loop but still falls through to the return move below.
				MError.Dismiss("Error occurred in stress test worker thread", e);
			}

			// Set to Stopped before the return move is sent, so the handler of the move's reply (MOVE) signals
			// _eventStopped and releases Stop() instead of advancing, however soon the reply comes.
			_state = State.Stopped;

			RestoreSurfMeasPos();

			if(UpdateStats != null)
			{
				UpdateStats(this, new StressTestStatEventArgs(_stats));
			}


			_log.DebugFormat(@"Stopped (_bContinue={0}, _bUserCancel={1}, _bTimedOut={2})", _bContinue, _bUserCancel, _bTimedOut);
		}


		/// <summary>
		/// Example: 300 s after the last self test and 700 s after the last linearization, SelfTest
		/// becomes Linearizing, which then runs; at 300 s and 200 s, SelfTest becomes Linearizing
		/// and then MoveTo.
		/// </summary>
		void CheckTimer()
		{
			tCurrentTime = DateTime.Now;

				_log.DebugFormat(@"CheckTimer (tCurrentTime={0}, tSelfTestStartTime={1}, tLinStartTime={2})", tCurrentTime, tSelfTestStartTime, tLinStartTime);

			if (_state == State.SelfTest)
			{
				TimeSpan ts = tCurrentTime - tSelfTestStartTime;
				if (ts.TotalSeconds < 600)
				{
					_log.DebugFormat(@"CheckTimer skipping SelfTest (ts.TotalSeconds={0})", ts.TotalSeconds);
					// This turns SelfTest into Linearizing, which the next check tests against its
					// own timer.
					_state++;
				}

			}
			if (_state == State.Linearizing)
			{
				TimeSpan ts = tCurrentTime - tLinStartTime;
				if (ts.TotalSeconds < 600)
				{
					_log.DebugFormat(@"CheckTimer skipping Linearize (ts.TotalSeconds={0})", ts.TotalSeconds);
					_state = State.MoveTo;
				}

			}

		}

        /// <summary>
        /// Sends a move to random azimuth and elevation between -3.14 and 3.14 and range between
        /// 2.0 and 30.0; its MOVE reply advances to RestoreSurfMeasPos.
        /// </summary>
        private bool MoveTo()
		{
			double az = Random.Rand(-3.14, 3.14);
			double el = Random.Rand(-3.14, 3.14);
			double range = Random.Rand(2.0, 30.0);

            _log.DebugFormat(@"MoveTo: Moving to random location (az={0:F6},el={1:F6},r={2:F6})", az, el, range);

			lock (ReplyGate) _nIDWaiting = _controller.SetPosition(range, az, el);

			_log.DebugFormat(@"MoveTo called(_nIDWaiting={0})", _nIDWaiting);
			return true;
		}
		/// <summary>
		/// Also the final step after the loop; its MOVE reply either advances to MeasuringSurface
		/// or, once _state is Stopped, signals _eventStopped.
		/// </summary>
		public bool RestoreSurfMeasPos()
		{
			_log.DebugFormat(@"RestoreSurfMeasPos: Moving to location (az={0:F6},el={1:F6},r={2:F6})", _aerNominal.Az, _aerNominal.El, _aerNominal.Range);

			lock (ReplyGate) _nIDWaiting = _controller.SetPosition(_aerNominal.Range, _aerNominal.Az, _aerNominal.El);
			_log.DebugFormat(@"RestoreSurfMeasPos called (_nIDWaiting={0})", _nIDWaiting);
			return true;
		}

		private bool MeasureSurface()
		{
			_log.DebugFormat(@"MeasureSurface: Going to measure surface");

			var displayFormat = _controller.Session.Prefs.DisplayFormat;

			// Any unrecognized target type falls back to a surface measurement.
			switch (_sTargetType)
			{
				case "Surface":
					lock (ReplyGate) _nIDWaiting = _controller.MeasureSurface();						
					break;
				case "Tooling Ball":
					lock (ReplyGate) _nIDWaiting = _controller.MeasureToolingBall(_controller.Session.Prefs.DefaultToolingBallRadius);
					break;
				case "Mirror":
					lock (ReplyGate) _nIDWaiting = _controller.MeasureMirror();
					break;
				default:
					lock (ReplyGate) _nIDWaiting = _controller.MeasureSurface();						
					break;
			}

			_log.DebugFormat(@"MeasureSurface called (_nIDWaiting={0})", _nIDWaiting);
			return true;
		}

		private bool SelfTestMeasure()
		{
			SelfTest test = new SelfTest(_controller);
            test.OnStatus += OnStatusSelfTest;

			_log.DebugFormat(@"SelfTestMeasure(): Starting self test");

			// The next step is triggered only from OnStatusSelfTest when the test reports Complete,
			// not by this return.
			test.Run();

			return true;
		}

		private void OnStatusSelfTest(object sender, SelfTestStatusEventArgs e)
		{
			_log.DebugFormat(@"OnStatusSelfTest(): (State={0})", e.Results.CurrentState);

			// Only Complete matters; earlier statuses are only logged.
			if (e.Results.CurrentState == SelfTestResultsState.Complete)
			{
				ISelfTestLogFile test = ((IClrUIInternal)_ui).NewSelfTestLogFile();

				test.LogfileName = LRLogFiles.GetSelfTestLogFileName(_controller.Session.HostName);
				test.NodeName = _controller.Session.Host.HostName;
				test.LogfileTitle = "<title>MetricVision CLR Self-test Log</title>\n";
				test.Results = e.Results;
				test.IncludeTOC = true;
				test.UpdateLogFile();

				// _state advances before _eventProceed is set, so the worker wakes already in
				// Linearizing.
				_state++;
				_stats.SelfTests++;

				_eventProceed.Set();

				// Restarting this timer holds off the next self test for 600 seconds.
				tSelfTestStartTime = DateTime.Now;
			}
		}

		private bool LinearizationMeasure()
		{
			_log.DebugFormat( @"LinearizeMeasure() called.");

			if(StartLinearize != null)
			{
				StartLinearize(this, new StartLinearizeEventArgs(_eventProceed));
			}

			return true;
		}

		void _controller_OnLinearization(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
		{
			_log.DebugFormat(@"_controller_OnLinearization(): (e.Succes={0}, e.Code={1})", e.Success, e.Code);

			// Only a successful CLR_LINEARIZATION reply returns the cycle to MoveTo; it does not
			// set _eventProceed, which is left to the StartLinearize listener.
			if (e.Success && e.Code == ClrCode.CLR_LINEARIZATION)
			{
				_state = State.MoveTo;
				tLinStartTime = DateTime.Now;
				_stats.Linearizations++;

			}
		}

		void _controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{
			_log.DebugFormat(@"_controller_OnMeasuredSurface(): (e.TransID={0}, e.Success={1}, e.Code={2}", e.TransID, e.Success, e.Code);

			if (_nIDWaiting == e.TransID)
			{
				// Both accepted codes advance from MeasuringSurface to SelfTest and count a
				// measurement.
				switch(e.Code)
				{
					case ClrCode.MEASURE:
						_state++;
						_eventProceed.Set();
						_stats.Measurements++;
						break;
					case ClrCode.MeasurementNoData:
						_state++;
						_eventProceed.Set();
						_stats.Measurements++;
						break;
				}
			}
		}

		void _controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
		{
			_log.DebugFormat(@"_controller_OnPosition(): (e.TransID={0}, e.Success={1}, e.Code={2}", e.TransID, e.Success, e.Code);

			if (_nIDWaiting == e.TransID)
			{
				if (e.Success)
				{
					switch (e.Code)
					{
						case ClrCode.MOVE:
							// After the loop the state is Stopped, so this reply releases Stop
							// instead of advancing; random and return moves both count as
							// movements.
							if (_state == State.Stopped){
								_eventStopped.Set();
							}
							else
							{
								_state++;
								_stats.Movements++;
								_eventProceed.Set();
							}

							break;
						// Records the reference position without changing _state.
						case ClrCode.GET_POSITION:
							_aerNominal = new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
							_eventProceed.Set();
							break;
					}
				}
			}
		}

		/// <summary>
		/// Sets the cancel flag, which the worker reads after its current wait ends, then blocks
		/// the caller with no timeout until the return move's reply sets _eventStopped. Returns
		/// false if Run was never called.
		/// </summary>
		public bool Stop()
		{
			_log.DebugFormat(@"Stop()");

			if(_thread != null)
			{
				_bUserCancel = true;
				_eventStopped.WaitOne();

				return true;
			}

			return false;
		}
    }
}
