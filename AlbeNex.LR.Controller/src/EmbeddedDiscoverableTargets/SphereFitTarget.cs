/*
 * Runs a sphere-fit measurement for a group of azimuth, elevation and range points on a background
 * thread and reports the results through three events. Callers set InputGeometry and the settings,
 * then call BeginExecute, which validates the input and starts MeasureTargets. That worker takes
 * the controller lock, opens a group, issues one MeasureSphereFit per point, closes the group and
 * waits on _eventContinue. The controller's OnMeasuredSphereFit and OnGroupDone handlers send
 * progress data and signal that event. Every ending, good or failed, goes through EndMeasTargets,
 * which raises OnTargetFinished and clears _bExecuting and _bKeepExecuting.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;


namespace AlbeNex.LR.Controller.EmbeddedDiscoverableTargets
{
	internal class SphereFitTarget : ITarget
	{
		#region Constants

		/// <summary>
		/// OnMeasuredSphereFit reads these output switches. They are false until SetSettingValue
		/// sets PointOutput or VectorOutput.
		/// </summary>
		bool _pointOutput = false;
		bool _vectorOutput = false;

		#endregion

		#region Fields

		static AlbeNex.LR.Common.ILog _log = LogManager.GetLogger();

		/// <summary>
		/// Both fields refer to the same controller object. _controllerMV300 is null when that
		/// object lacks the MV300 interface, and MeasureTargets then ends with a failure.
		/// </summary>
		IClrController _controller;
		IClrControllerMV300 _controllerMV300;

		bool _bExecuting = false;

		Thread _threadWorker = null;

		TargetInputGeometry _inputGeom = null;

		/// <summary>
		/// Radius, stacking and quality threshold go unchanged into every MeasureSphereFit call.
		/// They change only through SetSettingValue or Reset.
		/// </summary>
		double _radius = 0.01905; // in meters.
		int _stacking = 4;
		double _qualityThreshold = 50; // In percent.

		bool _circleOutput = true;

		/// <summary>
		/// Only EndMeasTargets sets this to false, and the worker checks it after each step to
		/// decide whether to return.
		/// </summary>
		bool _bKeepExecuting = true;
		/// <summary>
		/// _syncObj serializes BeginExecute against the InputGeometry setter. Both controller
		/// handlers signal _eventContinue to wake the worker's wait loop; as an AutoResetEvent,
		/// each signal releases one wait.
		/// </summary>
		object _syncObj = new object();
		AutoResetEvent _eventContinue = new AutoResetEvent(false);

		/// <summary>
		/// _curMeasCount is the 1-based number of the next expected result and _totMeasCount is the
		/// point count. _inGroup stays true until OnGroupDone. _curCmd holds the last controller
		/// return code or reported error, where a negative value means failure.
		/// </summary>
		int _curMeasCount = 0;
		int _totMeasCount = 0;
		bool _inGroup = false;
		int _curCmd = 0;

		/// <summary>
		/// All instances share this one descriptor; its Settings list drives Reset.
		/// </summary>
		static SphereFitTargetDescriptor s_desc = new SphereFitTargetDescriptor();

		#endregion

		#region Constructors / Destructors

		public SphereFitTarget()
		{
		}

		#endregion

		#region ITarget Members

		/// <summary>
		/// Returns a descriptor for this type of target.
		/// </summary>
		public ITargetDescriptor TargetDescriptor
		{
			get
			{
				return s_desc;
			}
		}

		/// <summary>
		/// Cause the target to begin executing using the given controller.
		/// </summary>
		/// <param name="controller">The <see cref="IClrController"/> used for executing the target.</param>
		public void BeginExecute(IClrController controller)
		{
			// The checks run under _syncObj so the input cannot be swapped between validation and
			// thread start. The two throws before the try reach the caller. An ArgumentException
			// from triage is caught and reported through OnTargetFinished instead, and no thread
			// is started.
			lock (_syncObj)
			{
				if (_bExecuting)
					throw new Exception(Properties.Resources.AlreadyExecuting);

				if (_inputGeom == null)
					throw new Exception(Properties.Resources.InvalidInput);

				try
				{
					_controller = controller;
					_controllerMV300 = _controller as IClrControllerMV300;

					if (controller != null)
					{
						// The cast holds because the InputGeometry setter only ever stores an
						// InputGeometryPointGroup. With a null controller, triage is skipped and
						// the worker later ends with LRErrTargetOperationFailed.
						TriageParameters tp = new TriageParameters(controller, TargetType.PointGroup, TriageParameters.CheckAll, ((InputGeometryPointGroup)InputGeometry).Points);

						if (!tp.IsGood)
						{
							throw new ArgumentException(Properties.Resources.InvalidParameterInput);
						}
					}

					// The flags are set before the thread starts, so IsExecuting reports true at
					// once and the setters reject changes.
					_bExecuting = true;
					_bKeepExecuting = true;
					_threadWorker = new Thread(MeasureTargets);
					_threadWorker.Start();
				}
				catch (ArgumentException aex)
				{
					EndMeasTargets((int)ClrError.LRErrMeasInvalidParam, aex.Message);
				}
			}
		}

		private void MeasureTargets()
		{
			if (_controllerMV300 == null)
			{
				EndMeasTargets((int)ClrError.LRErrTargetOperationFailed, null);
				return;
			}

			try
			{
				ILRLock measureLock;

				// GeneralTimeout is used as milliseconds. A null lock means it was not obtained
				// within that time, and the using block disposes a held lock on every exit.
				using (measureLock = _controller.LockManager.AcquireLock(new TimeSpan(0, 0, 0, 0, _controller.Session.Prefs.GeneralTimeout)))
				{
					if (measureLock == null)
					{
						// Failed to acquire lock.
						EndMeasTargets((int)ClrError.LRErrLockFailed, null);
						return;
					}

					// The handlers are attached only while the lock is held, and the finally block
					// removes them.
					_controllerMV300.OnMeasuredSphereFit += OnMeasuredSphereFit;
					_controllerMV300.OnGroupDone += OnGroupDone;

					InputGeometryPointGroup inputgeomPG = _inputGeom as InputGeometryPointGroup;
					// An empty point list skips measuring and goes straight to the completion
					// report.
					if (inputgeomPG != null && inputgeomPG.Points.Count > 0)
					{
						_curMeasCount = 1;
						_totMeasCount = inputgeomPG.Points.Count;
						_inGroup = true;

						// Check if it's already in a group.
						if (_controller.Session.InGroup)
						{
							// A nested group is refused. EndMeasTargets always clears
							// _bKeepExecuting, so the check below returns.
							_curCmd = (int)ClrError.LRErrNestedGroups;

							EndMeasTargets(_curCmd, null);

							if (!_bKeepExecuting)
							{
								return;
							}
						}

						// A negative return from StartGroup ends execution. As after every
						// EndMeasTargets call here, the following _bKeepExecuting check then
						// returns.
						_curCmd = _controller.StartGroup(measureLock);

						if (_curCmd < 0)
						{
							EndMeasTargets(_curCmd, null);
						}

						if (!_bKeepExecuting)
						{
							return;
						}

						foreach (AzElRange a in inputgeomPG.Points)
						{
							// Each point is queued with the same radius, stacking and threshold,
							// and its result arrives later through OnMeasuredSphereFit. On a
							// negative return, all controller activity stops before the failure is
							// reported.
							_curCmd = _controllerMV300.MeasureSphereFit(a, _radius, _stacking, _qualityThreshold, measureLock);

							if (_curCmd < 0)
							{
								_controller.StopAll();
								EndMeasTargets(_curCmd, null);

								if (!_bKeepExecuting)
								{
									return;
								}
							}
						}

						SendStatus(string.Format(Properties.Resources.MeasuringStatusSphereFit, _curMeasCount, _totMeasCount));

						_controller.EndGroup(measureLock);

						// Each signal from a result or from OnGroupDone wakes this loop once. The
						// loop checks _curCmd, then waits again until OnGroupDone clears _inGroup.
						// If 120 seconds pass with no signal, the controller is stopped and
						// execution ends with LRErrMeasNoData. A negative _curCmd from a failed
						// result ends execution, and the loop returns after StopAll.
						while (_inGroup)
						{
							if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(60.0 * 2.0), true))
							{
								// Timed out, something went wrong.
								_controller.StopAll();
								_curCmd = (int)ClrError.LRErrMeasNoData;
								EndMeasTargets(_curCmd, null);

								if (!_bKeepExecuting)
								{
									return;
								}
							}

							if (_curCmd < 0)
							{
								EndMeasTargets(_curCmd, null);
							}

							if (!_bKeepExecuting)
							{
								_controller.StopAll();
								return;
							}
						}
					}

					// This point is reached only when nothing ended execution early. It reports
					// the point count and finishes with LRErrNone.
					SendStatus(string.Format(Properties.Resources.MeasurementCompleteSphereFit, inputgeomPG.Points.Count));

					EndMeasTargets((int)ClrError.LRErrNone, null);
				}
			}
			catch (Exception ex)
			{
				// Any exception, including one from the controller calls, is reported as
				// LRErrTargetOperationFailed with its message.
				EndMeasTargets((int)ClrError.LRErrTargetOperationFailed, ex.Message);
			}
			finally
			{
				_controllerMV300.OnMeasuredSphereFit -= OnMeasuredSphereFit;
				_controller.OnGroupDone -= OnGroupDone;
			}
		}

		/// <summary>
		/// Clearing _inGroup before Set lets the worker's loop exit on this wake.
		/// </summary>
		private void OnGroupDone(object sender, ClrEventArgs e)
		{
			_inGroup = false;
			_eventContinue.Set();
		}

		private void OnMeasuredSphereFit(object sender, ClrEventArgsTxn<ITxnClrMeasureSphereFit> e)
		{
			// A failed result stores its error code for the worker's loop to report, and no output
			// is sent.
			if (!e.Success)
			{
				_curCmd = (int)e.Error.ErrorCode;
				_eventContinue.Set();
				return;
			}

			SendStatus(string.Format(Properties.Resources.MeasuredStatusSphereFit, _curMeasCount, _totMeasCount));

			#region Circle Output
			if (_circleOutput)
			{
				_log.InfoFormat(
					"SphereFit,SendMeasurementCircle(Az1: {0}, El1: {1}, Range1: {2}, Az2: {3}, El2: {4}, Range2: {5}, Quality: {6}, Radius: {7})",
					e.Txn.Az1,
					e.Txn.El1,
					e.Txn.Range1,
					e.Txn.Az2,
					e.Txn.El2,
					e.Txn.Range2,
					e.Txn.Quality,
					e.Txn.Radius
					);

				// The circle output joins both endpoints and the quality into one vector and adds
				// the fitted radius.
				SendMeasurement(new CircleOutputGeometry(
				   new AzElRangeVectorQuality(
				      new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1),
				      new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2),
				      e.Txn.Quality),
				   e.Txn.Radius));
			}
			#endregion

			#region Point and Vector Output, for Debugging Purposes
			// Should output points and vectors to visualization plane for debugging purposes.
			if (_pointOutput)
			{
				_log.InfoFormat(
					"SphereFit,SendMeasurementPoint(Az1: {0}, El1: {1}, Range1: {2}, Quality: {3})",
					e.Txn.Az1,
					e.Txn.El1,
					e.Txn.Range1,
					e.Txn.Quality
					);

				// This AzElRangeQuality is built with range first, then azimuth, elevation and
				// quality.
				SendMeasurement(new SinglePointOutputGeometry(
					new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality)
					));
			}

			if (_vectorOutput)
			{
				_log.InfoFormat(
					"SphereFit,SendMeasurementVector(Az1: {0}, El1: {1}, Range1: {2}, Az2: {3}, El2: {4}, Range2: {5}, Quality: {6})",
					e.Txn.Az1,
					e.Txn.El1,
					e.Txn.Range1,
					e.Txn.Az2,
					e.Txn.El2,
					e.Txn.Range2,
					e.Txn.Quality
					);

				SendMeasurement(new SingleVectorOutputGeometry(
					   new AzElRangeVectorQuality(
						  new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1),
						  new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2),
						  e.Txn.Quality)
					));
			}
			#endregion

			// Example with 3 points: the counter starts at 1 and becomes 2 after the first result,
			// which sends a status for 2 of 3. After the third result it becomes 4, which is past
			// the total, so no further status is sent.
			_curMeasCount++;

			if (_curMeasCount <= _totMeasCount)
			{
				SendStatus(string.Format(Properties.Resources.MeasuringStatusSphereFit, _curMeasCount, _totMeasCount));
			}

			// This wakes the worker so it can check _curCmd and keep waiting for OnGroupDone.
			_eventContinue.Set();
		}

		/// <summary>
		/// Returns true if the target is currently executing, false otherwise.
		/// </summary>
		public bool IsExecuting
		{
			get { return _bExecuting; }
		}

		/// <summary>
		/// Cause the executing target to cancel execution.
		/// </summary>
		public void CancelExecution()
		{
			// This only calls StopAll and leaves the flags alone, so IsExecuting stays true until
			// EndMeasTargets runs.
			if (!_bExecuting)
				return;

			_controller.StopAll();
		}

		/// <summary>
		/// Reset all properties to their default values.
		/// </summary>
		public void Reset()
		{
			if (_bExecuting)
				throw new Exception(Properties.Resources.CannotChangePropertiesWhileExecuting);

			// Each descriptor setting goes through SetSettingValue. So every setting name must
			// match a case there, and every default must be boxed as the exact type that case
			// unboxes.
			foreach (SettingDescriptor sd in TargetDescriptor.Settings)
			{
				SetSettingValue(sd.Name, sd.DefaultValue);
			}
		}

		/// <summary>
		/// Gets or sets the target's <see cref="TargetInputGeometry"/>.
		/// </summary> 
		/// <remarks>
		/// A target cannot be executed until its input details are set.
		/// <para/>
		/// This target only accepts <see cref="InputGeometryPointGroup"/> and <see cref="InputGeometryPoint"/>. Attempting to pass any other type, throws an exception.
		/// </remarks>
		public TargetInputGeometry InputGeometry
		{
			get
			{
				return _inputGeom;
			}
			set
			{
				lock (_syncObj)
				{
					if (_bExecuting)
						throw new Exception(Properties.Resources.CannotChangePropertiesWhileExecuting);

					if (value == null)
					{
						_inputGeom = null;
						return;
					}

					// IsAssignableFrom also accepts types derived from InputGeometryPointGroup. A
					// single point is wrapped into a one-element group, so the rest of the class
					// handles only groups.
					if (typeof(InputGeometryPointGroup).IsAssignableFrom(value.GetType()))
					{
						_inputGeom = value;
					}
					else if (typeof(InputGeometryPoint).IsAssignableFrom(value.GetType()))
					{
						List<AzElRange> pts = new List<AzElRange>();
						pts.Add(((InputGeometryPoint)value).Point);
						_inputGeom = new InputGeometryPointGroup(pts);
					}
					else
					{
						throw new Exception(Properties.Resources.InvalidInput);
					}
				}
			}
		}

		/// <summary>
		/// Sets a property's value according to its name.
		/// </summary>
		/// <param name="strName">The name of the setting to set.</param>
		/// <param name="value">The value to set the setting to.</param>
		public void SetSettingValue(string strName, object value)
		{
			if (_bExecuting)
				throw new Exception(Properties.Resources.CannotChangePropertiesWhileExecuting);

			switch (strName)
			{
				// Unboxing needs the exact type: an int passed for Radius, or a double passed for
				// Stacking, throws InvalidCastException.
				case "Radius":
					_radius = (double)value;
					break;
				case "Stacking":
					_stacking = (int)value;
					break;
				case "QualityThreshold":
					_qualityThreshold = (double)value;
					break;
				case "CircleOutput":
					_circleOutput = (bool)value;
					break;
				case "PointOutput":
					_pointOutput = (bool)value;
					break;
				case "VectorOutput":
					_vectorOutput = (bool)value;
					break;
				default:
					throw new Exception(Properties.Resources.UnknownProperty);
			}
		}

		/// <summary>
		/// Gets a property's value by its name.
		/// </summary>
		/// <param name="strName">The name of the setting to get.</param>
		/// <returns>The setting's value.</returns>
		public object GetSettingValue(string strName)
		{
			// Each name returns its value boxed as the same type that SetSettingValue expects for
			// it.
			switch (strName)
			{
				case "Radius":
					return _radius;
				case "Stacking":
					return _stacking;
				case "QualityThreshold":
					return _qualityThreshold;
				case "CircleOutput":
					return _circleOutput;
				case "PointOutput":
					return _pointOutput;
				case "VectorOutput":
					return _vectorOutput;
				default:
					throw new Exception(Properties.Resources.UnknownProperty);
			}
		}

		#endregion

		#region Support for handling events

		public event EventHandler<TargetStatusEventArgs> OnTargetStatus;
		public event EventHandler<TargetOutputGeometry> OnTargetProgress;
		public event EventHandler<TargetOutputGeometry> OnTargetFinished;

		/// <summary>
		/// Handlers run on whichever thread calls this: the worker thread, or the thread that
		/// raises the controller's measurement event.
		/// </summary>
		private void SendStatus(string str)
		{
			_log.InfoFormat("SphereFitTarget,SendStatus('{0}')", str);

			if (OnTargetStatus != null)
				OnTargetStatus(this, new TargetStatusEventArgs(str));
		}

		private void SendFinished(VectorOutputGeometry vod)
		{
			_log.InfoFormat("SphereFitTarget,SendFinished");

			if (OnTargetFinished != null)
				OnTargetFinished(this, vod);
		}

		private void SendProgressData(TargetOutputGeometry tog)
		{
			_log.InfoFormat("SphereFitTarget,SendProgressData");

			if (OnTargetProgress != null)
				OnTargetProgress(this, tog);
		}

		/// <summary>
		/// Each measured geometry goes out through OnTargetProgress, with one call for each enabled
		/// output kind.
		/// </summary>
		private void SendMeasurement(TargetOutputGeometry geomOut)
		{
			_log.InfoFormat("SphereFitTarget,SendMeasurement");

			if (OnTargetProgress != null)
				OnTargetProgress(this, geomOut);
		}

		/// <summary>
		/// This builds a bare TargetOutputGeometry that holds the code, and a given string replaces
		/// the looked-up text. The flags are cleared even with no subscriber, which lets the
		/// worker's _bKeepExecuting checks stop it.
		/// </summary>
		private void EndMeasTargets(int n, string str)
		{
			if (OnTargetFinished != null)
			{
				TargetOutputGeometry og = new TargetOutputGeometry();
				og.Error = (ClrError)n;

				if (str == null)
				{
					og.ErrorString = (n == (int)ClrError.LRErrNone) ? ErrorLookup.ErrorToString(ClrError.LRErrUnknown) : ErrorLookup.ErrorToString((ClrError)n);
				}
				else
				{
					og.ErrorString = str;
				}

				OnTargetFinished(this, og);
			}

			_bExecuting = false;
			_bKeepExecuting = false;
		}

		#endregion
	}
}
