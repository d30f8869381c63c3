/*
 * Runs a relative tooling-ball calibration, or a validation of the current compensation, on a
 * worker thread and reports the outcome through progress and done events. Execute sizes a
 * per-pass, per-view store and starts MeasureTbs. For each pass, MeasureTbs aims a front-side shot
 * and then a flipped back-side shot at every truth point, issues position and measure commands,
 * and blocks on an AutoResetEvent. The controller event handlers set that event when a reply
 * carrying the current transaction id arrives, and they share _nCurCmd, _pass, _view, _nomPoint
 * and _frontside with the worker. Afterwards the passes are averaged per point and
 * EvaluateRelativeMCM solves and scores new compensation parameters, which are then either sent to
 * the instrument or only judged against a validation threshold.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Resources;
using System.Globalization;
using System.ComponentModel.Design;

using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.Comm5;

using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller5.Properties;

#endregion

namespace AlbeNex.LR.Controller5.Actions
{
	internal class RelativeMCMCalibrationAction : Action, IRelativeMCMCalibrationAction
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public RelativeMCMCalibrationAction()
			: base()
		{
			// The resource manager is built once per action from the named resource set in the
			// assembly that holds SelfTest.
			_resources = new ResourceManager("AlbeNex.LR.Controller5.Properties.Resources", typeof(SelfTest).Assembly);
		}
		#endregion

		#region Field

		private double _rRadius;
		private IClrController _controller;
		/// <summary>
		/// Runs MeasureTbs, so Execute returns at once and results arrive only through the progress
		/// and done events.
		/// </summary>
		private Thread _threadWorker;
		private string _sLabel = "RelativeMCMCalibration";
		/// <summary>
		/// Outer list is one entry per view and inner list the nominal shot directions in that
		/// view. Its shape sets the shape of the collected data and of the per-view front and back
		/// results.
		/// </summary>
		private MList<MList<AzElRange>> _truthPoints = new MList<MList<AzElRange>>();
		/// <summary>
		/// Counts shots within the current side of the current pass, from 1 to the total point
		/// count. It feeds the status text and the final failure branch.
		/// </summary>
		private int _nbAttempts;
		/// <summary>
		/// Cleared by controller_OnStop, CompleteMCM and EndMCMError. The worker loops test it
		/// after every blocking step and break out when it is false.
		/// </summary>
		private bool _bKeepExecuting = true;
		/// <summary>
		/// Signalled by the OnPosition, OnMeasuredToolingBall and OnConfiguration handlers, and
		/// waited on by the worker after each command it sends.
		/// </summary>
		private AutoResetEvent _eventContinue = new AutoResetEvent(false);
		/// <summary>
		/// Holds the transaction id of the command in flight so handlers can ignore unrelated
		/// replies. A negative value from a send, or an error code written in by a handler, is
		/// treated as failure.
		/// </summary>
		private int _nCurCmd;
		private bool _frontside = true;
		/// <summary>
		/// Indexed as [pass][view]. Each view's CalDriveFile receives that view's front-side
		/// measurements first and its back-side measurements after them, in truth-point order.
		/// </summary>
		private MList<MList<CalDriveFile>> _toolingBallData = new MList<MList<CalDriveFile>>();
		private CfgCompensation _cfgCompensationParms;
		/// <summary>
		/// Nominal Cartesian point of the shot in flight. The measure handler clones it into each
		/// record's PointNom.
		/// </summary>
		private AsiPoint3D _nomPoint;
		/// <summary>
		/// While true, configuration replies are acknowledgements of SetConfig and must not
		/// overwrite _cfgCompensationParms.
		/// </summary>
		private bool _settingConfig;
		private ResourceManager _resources;
		/// <summary>
		/// Pass and view indices are fields rather than locals because the measure handler, on the
		/// controller's event thread, uses them to decide where to store each reply.
		/// </summary>
		private int _pass;
		private int _view;
		private bool _validateConfidence;
		private bool _importData;

		#endregion

		#region Properties

		///<summary>
		///The known radius of the tooling ball.
		///</summary>
		///<remarks>The units are in linear meters</remarks>
		[TypeConverter(typeof(LinearConverter))]
		[Description("The known radius of the tooling balls")]
		[Category("Parameters")]
		public double Radius
		{
			get { return _rRadius; }
			set { _rRadius = value; }
		}
		/// <summary>
		/// Label to associate with the results
		/// </summary>
		[Category("Parameters")]
		[Description("The name for the results")]
		public string Label
		{
			get { return _sLabel; }
			set { _sLabel = value; }
		}

		public bool ValidateConfidence
		{
			set { _validateConfidence = value; }
			get { return _validateConfidence; }
		}

		[Category("Parameters")]
		[Description("The nominal location of truth points")]
		public MList<MList<AzElRange>> TruthPoints
		{
			get { return _truthPoints; }
		}
		[Description("Import Data, Bypass Data Collection")]
		[Category("Parameters")]
		public bool ImportData
		{
			get { return _importData; }
			set { _importData = value; }
		}
		#endregion
		#region Methods
		/// <summary>
		/// Executes the Action;
		/// </summary>
		/// <param name="controller">The controller to use</param>
		public override void Execute(IClrController controller)
		{
			_controller = controller;
			_bKeepExecuting = true;

			_toolingBallData.Clear();
			// Validation and calibration read different pass counts from the session preferences.
			// MeasureTbs reads the same preference again, so the two stay equal.
			int nbruns = _validateConfidence ? _controller.Session.Prefs.RelativeMCMValidationPasses : _controller.Session.Prefs.RelativeMCMCalibrationPasses;
			// Pre-creates one empty CalDriveFile per view for every pass. Example: 3 passes and 2
			// views give a 3 by 2 grid that the measure handler can index directly with _pass and
			// _view.
			for (int i = 0; i < nbruns; i++)
			{
				_toolingBallData.Add(new MList<CalDriveFile>());
				foreach (MList<AzElRange> mlist in _truthPoints)
				{
					_toolingBallData[i].Add(new CalDriveFile());
				}
			}
			_view = 0;
			_threadWorker = new Thread(MeasureTbs);
			_threadWorker.Start();
		}



		private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
		{
			// Replies for other transactions are ignored, so only the reply to the worker's own
			// SetPosition releases the wait.
			if (_nCurCmd == e.TransID)
			{
				if (!e.Success)
				{
					// Overwrites the stored id with the error code, and the worker's next < 0 test
					// on _nCurCmd picks it up.
					_nCurCmd = (int)e.Error.ErrorCode;
				}
				_eventContinue.Set();
			}
		}

		private void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
		{
			// Records every reply to the current measure command, good or bad, so each view keeps
			// one entry per shot.
			if (_nCurCmd == e.TransID)
			{
				//here, convert from spherical to cartesian
				AlbeNex.LR.Core.ICalDriveFileMeasurement dfm = new CalDriveFileMeasurement();
				
				dfm.FrontSite = _frontside;
				// Uses the head temperature of the most recent environment reading, or 24.0
				// Celsius when none exists, stored in Fahrenheit.
				dfm.Temperature = DisplayFormat.CelsiusToFahrenheit( _controller.Session.MostRecentEnvironment!=null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
				dfm.MeasurementComplete = true;

				// A failed reply or a quality of 50 or less is stored as a zero direction with
				// confidence 0. The averaging step skips any entry whose confidence is not above
				// 50.
				if (!e.Success || (e.Txn.Quality <= 50))
				{
					dfm.AER = new AzElRange(0, 0, 0);
					dfm.Confidence = 0;
					dfm.Point = dfm.AER.ToAsiPoint3D();
					dfm.PointNom = _nomPoint.Clone() as AsiPoint3D;
				}
				else
				{
					
					dfm.AER = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1);
					dfm.Confidence = e.Txn.Quality;
					dfm.Point = dfm.AER.ToAsiPoint3D();
					dfm.PointNom = _nomPoint.Clone() as AsiPoint3D;
				}

				if (dfm.Confidence <= 50)
				{
					SendStatus(string.Format(_frontside ? Properties.Resources.FailedMCMFrontSide : Properties.Resources.FailedMCMBackSide, _nbAttempts, _truthPoints.Count));
				}
				// Appends to the slot chosen by the worker's current _pass and _view. The worker
				// does not move on until the event below is set, so the indices still match the
				// shot.
				_toolingBallData[_pass][_view].Measurements.Add(dfm);
				_eventContinue.Set();
			}
		}
		/// <summary>
		/// Wraps an angle into the interval (-pi, pi] by whole turns. Example: 4.0 becomes 4.0 -
		/// 2pi ≈ -2.283, and -pi becomes pi.
		/// </summary>
		private double CorrectAngle(double r)
		{
			while (r > Math.PI)
			{
				r -= 2 * Math.PI;
			}
			while (r <= -Math.PI)
			{
				r += 2 * Math.PI;
			}
			return r;
		}
		private void OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
		{
			if (_nCurCmd == e.TransID)
			{
				// Stores the configuration only when it was requested with GetConfig. SetConfig
				// acknowledgements arrive with _settingConfig set and leave the solved parameters
				// in place.
				if (e.Success && !_settingConfig)
				{
					_cfgCompensationParms = e.Txn.ConfigData as CfgCompensation;
				}
				if (!e.Success)
				{
					_nCurCmd = (int)e.Error.ErrorCode;
				}
				_eventContinue.Set();
			}
		}

		private void controller_OnStop(object sender, ClrEventArgs e)
		{
			// Clearing the flag makes the worker leave its loops at the next check, and
			// EndMCMError reports an aborted operation to the listener.
			_bKeepExecuting = false;
			EndMCMError((int)ClrError.ControllerOperationAborted, ErrorLookup.ErrorToString(ClrError.ControllerOperationAborted));
		}

		/// <summary>
		/// Sets the parameters for this action
		/// </summary>
		/// <param name="substrs">An array of strings that represent the parameters</param>
		/// <returns>True if successful</returns>
		public override bool SetParameters(string[] substrs)
		{
			bool bRet = false;
			// Expects at least three strings: index 1 is the label and index 2 the radius in user
			// display units. Fewer strings return false and change nothing.
			if (substrs.Length >= 3)
			{
				bRet = true;
				try
				{
					double d = Convert.ToDouble(substrs[2]);
					_rRadius = DisplayFormat.TheInstance.UserUnitsToLinearUnits(d);
					_sLabel = substrs[1];
				}
				catch (System.Exception)
				{
					bRet = false;
				}
			}
			return bRet;
		}
		/// <summary>
		/// Worker-thread body. It subscribes to the controller events, collects the data, solves,
		/// reports, and always unsubscribes in the finally block.
		/// </summary>
		private void MeasureTbs()
		{
			try
			{
				_controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
				_controller.OnMeasuredToolingBall += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);
				((IClrControllerInternal)_controller).OnConfiguration += new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration);
				_controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);

				DisplayFormat df = _controller.Session.Prefs.DisplayFormat;
				// Formats the ball diameter (twice the radius) in the user's linear units for the
				// opening status message.
				string str = df.FormatLinearToString(df.LinearUnitsToUserUnits(_rRadius * 2));

				//get the number of points
				int nPointCount = 0;
				_view = 0;
				// Totals the points over all views for the "n of total" progress text. Example:
				// views of 3 and 4 points give 7. _view is reused as the counter and reset before
				// each side.
				while (_view < _truthPoints.Count)
				{
					nPointCount += _truthPoints[_view].Count;
					++_view;
				}

				SendStatus(string.Format(_validateConfidence ? Resources.RMCMValidationToolingBall : Resources.RMCMCalibrationToolingBall, str));

				int nbruns = _validateConfidence ? _controller.Session.Prefs.RelativeMCMValidationPasses : _controller.Session.Prefs.RelativeMCMCalibrationPasses;

				for (_pass = 0; _pass < nbruns; _pass++)
				{
					_nbAttempts = 0;
					_frontside = true;
					_view = 0;
					while (_view < _truthPoints.Count)
					{

						foreach (AzElRange viewpt in _truthPoints[_view])
						{
							_nbAttempts++;
							// Each break only leaves the inner foreach, but the flag stays false,
							// so every later view and pass breaks immediately and the code falls
							// through to the cleanup.
							if (!_bKeepExecuting)
							{
								break;
							}
							SendStatus(string.Format(Properties.Resources.RelativeMeasuringFrontTb, _nbAttempts, nPointCount, _pass + 1, nbruns));
							// The nominal point must be set before the measure command is sent,
							// because the handler copies it into the record when the reply
							// arrives.
							_nomPoint = viewpt.ToAsiPoint3D();
							// Aims at the truth point's range minus the ball radius, along the
							// truth point's azimuth and elevation.
							_nCurCmd = _controller.SetPosition(viewpt.Range - _rRadius, viewpt.Az, viewpt.El);
							if (_nCurCmd < 0)
							{
								EndMCMError(_nCurCmd, null);
							}
							if (!_bKeepExecuting)
							{
								break;
							}
							// Waits up to 120 seconds for OnPosition. The measure command is sent
							// only after this wait returns.
							_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);
							if (_nCurCmd < 0)
							{
								EndMCMError(_nCurCmd, null);
							}
							if (!_bKeepExecuting)
							{
								break;
							}
							// The returned transaction id replaces the position id, so only the
							// measurement reply for this shot is accepted.
							_nCurCmd = _controller.MeasureToolingBall(_rRadius);
							if (_nCurCmd < 0)
							{
								EndMCMError(_nCurCmd, null);
							}
							if (!_bKeepExecuting)
							{
								break;
							}
							_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);
							if (!_bKeepExecuting)
							{
								break;
							}
						}
						++_view;
					}
					//do the back side
					_frontside = false;

					// Back-side pass over the same views and points. Its records go after the
					// front-side ones in each view's list.
					_nbAttempts = 0;
					_view = 0;
					while (_view < _truthPoints.Count)
					{

						foreach (AzElRange viewpt in _truthPoints[_view])
						{
							_nbAttempts++;
							
							// Flips to the opposite side: azimuth shifts by pi toward zero and
							// elevation becomes -pi minus elevation. Example: Az 0.5, El 0.2 give
							// Az 0.5 - pi ≈ -2.642 and El -pi - 0.2 ≈ -3.342.
							double az = viewpt.Az >= 0.0 ? viewpt.Az - Math.PI : viewpt.Az + Math.PI;
							double el = -Math.PI - viewpt.El;
							
							// When validating with back-side shots turned off, a zero-confidence
							// back-side record is added instead of measuring, so every view still
							// holds twice its point count.
							if(_validateConfidence && !_controller.Session.Prefs.RelativeMCMValidationBacksite )
							{
								Core.ICalDriveFileMeasurement dfm = new CalDriveFileMeasurement();
								dfm.FrontSite = false;
								dfm.Temperature =  DisplayFormat.CelsiusToFahrenheit(_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
								dfm.MeasurementComplete = true;
								dfm.AER = new AzElRange(az, el, viewpt.Range);
								dfm.Confidence = 0;
								dfm.Point = dfm.AER.ToAsiPoint3D();
								dfm.PointNom = _nomPoint.Clone() as AsiPoint3D;
								_toolingBallData[_pass][_view].Measurements.Add(dfm);
								
							}
							else
							{
								// The back-side nominal uses the flipped angles with the unchanged
								// truth range.
								_nomPoint = new AzElRange(az, el, viewpt.Range).ToAsiPoint3D();
								SendStatus(string.Format(Properties.Resources.RelativeMeasuringBackTb, _nbAttempts, nPointCount, _pass + 1, nbruns));
								_nCurCmd = _controller.SetPosition(viewpt.Range - _rRadius, az, el);
								if (_nCurCmd < 0)
								{
									EndMCMError(_nCurCmd, null);
								}
								if (!_bKeepExecuting)
								{
									break;
								}
								_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);
								if (_nCurCmd < 0)
								{
									EndMCMError(_nCurCmd, null);
								}
								if (!_bKeepExecuting)
								{
									break;
								}
								_nCurCmd = _controller.MeasureToolingBall(_rRadius);
								if (_nCurCmd < 0)
								{
									EndMCMError(_nCurCmd, null);
								}
								if (!_bKeepExecuting)
								{
									break;
								}
								_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);
								if (!_bKeepExecuting)
								{
									break;
								}
							}
						}
						++_view;
					}
				}
				//at this point, all the tooling data has been collected

				if (_bKeepExecuting)
				{
					//read the current configuration
					int n = 0;
					string stringRet = null;
					_settingConfig = false;
					// _settingConfig is false here, so the OnConfiguration reply stores the
					// instrument's current compensation in _cfgCompensationParms before tmOriginal
					// is built from it.
					_nCurCmd = ((IClrControllerInternal)_controller).GetConfig(ConfigType.Compensation, true);
					_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);

					TMapper tmOriginal = new TMapper(); //get the original 
					tmOriginal.FromCfgCompensation(_cfgCompensationParms);

					//apply the last TMap to every point
					for (_pass = 0; _pass < nbruns; ++_pass)
					{
						for (int v = 0; v < _toolingBallData[_pass].Count; ++v)
						{
							foreach (Core.ICalDriveFileMeasurement p in _toolingBallData[_pass][v].Measurements)
							{
								p.Calibrate(false, tmOriginal);
							}
						}
					}
					MList<CalDriveFile> linegrouped = new MList<CalDriveFile>();
					// Builds one averaged CalDriveFile per view. The point count is taken from
					// pass 0, so every pass must hold the same number of records per view, which
					// the fixed shot order provides.
					for (int view = 0; _toolingBallData.Count > 0 && view < _toolingBallData[0].Count; ++view)
					{
						CalDriveFile viewdata = new CalDriveFile();

						//for each view, average the results 
						for (int i = 0, npts = _toolingBallData[0][view].Measurements.Count; i < npts; ++i)
						{
							int count = 0;
							AlbeNex.LR.Core.ICalDriveFileMeasurement dfm = new AlbeNex.LR.Core5.CalDriveFileMeasurement();
							AsiStat azStat = new AsiStat();
							AsiStat elStat = new AsiStat();
							AsiStat rangeStat = new AsiStat();

							// Sums only records with confidence above 50. Example: with 3 passes
							// at confidence 60, 40 and 70, count is 2 and the average uses the
							// first and third passes.
							for (_pass = 0; _pass < nbruns; ++_pass)
							{
								Core.ICalDriveFileMeasurement pt = _toolingBallData[_pass][view].Measurements[i];
								if (pt.Confidence > 50)
								{
									azStat.AddValue(pt.Az);
									elStat.AddValue(pt.El);
									rangeStat.AddValue(pt.Range);

									dfm.Az += pt.Az;
									dfm.El += pt.El;
									dfm.Range += pt.Range;
									dfm.Xnom += pt.Xnom;
									dfm.Ynom += pt.Ynom;
									dfm.Znom += pt.Znom;
									dfm.Temperature += pt.Temperature;
									dfm.FrontSite = pt.FrontSite;
									dfm.Confidence += pt.Confidence;
									++count;
								}
							}

							// When count is 0 the accumulator is added as it was created, with no
							// averaging applied.
							if (count > 0)
							{

								// Preference thresholds are converted from arcseconds to radians.
								// Example: 2 arcseconds is 2 × pi / 648000 ≈ 9.70e-6 rad. The
								// range threshold is used in linear units as it stands.
								double azThreshold = _controller.Session.Prefs.RelativeMCMAzThreshold * Math.PI / (180.0 * 60.0 * 60.0);
								double elThreshold = _controller.Session.Prefs.RelativeMCMElThreshold * Math.PI / (180.0 * 60.0 * 60.0);
								double rangeThreshold = _controller.Session.Prefs.RelativeMCMRangeThreshold;
								// All three standard deviations must be strictly below their
								// thresholds for the averaged record to keep its confidence.
								// Otherwise confidence is set to 0 and the spread is reported,
								// converted back to arcseconds and user units.
								if (azStat.StandardDeviation < azThreshold &&
									elStat.StandardDeviation < elThreshold &&
									rangeStat.StandardDeviation < rangeThreshold)
								{
									dfm.Az /= count;
									dfm.El /= count;
									dfm.Range /= count;
									dfm.Xnom /= count;
									dfm.Ynom /= count;
									dfm.Znom /= count;
									dfm.Temperature /= count;
									dfm.Confidence /= count;
									dfm.Point = (dfm.AER.ToAsiPoint3D());
								}
								else
								{
									dfm.Confidence = 0;
									string az = df.FormatAngleToString((azStat.StandardDeviation * 60.0 * 60.0 * 180.0 / Math.PI));
									string el = df.FormatAngleToString((elStat.StandardDeviation * 60.0 * 60.0 * 180.0 / Math.PI));
									string r = df.FormatLinearToString(df.LinearUnitsToUserUnits(rangeStat.StandardDeviation));
									SendStatus(string.Format(dfm.FrontSite ? Controller5.Properties.Resources.ThresholdExceededFS : Controller5.Properties.Resources.ThresholdExceededBS, i, az, el, r));
								}
							}
							// Every point index gets an entry, so the averaged views keep the same
							// order as the collected ones: front side, then back side.
							viewdata.Measurements.Add(dfm);
						}
						linegrouped.Add(viewdata);
					}

					List<CalibrationRelativeMCMControlPt> controlPts;
					double confidence;

					// On success this writes the solved compensation into _cfgCompensationParms
					// and returns the control points and a confidence score.
					bool bSolved = EvaluateRelativeMCM(_controller.Session, tmOriginal, 
						linegrouped, _cfgCompensationParms, 
						_validateConfidence, _controller.Session.Prefs.RelativeMCMCalibrationQuality,
						out controlPts, out confidence);

					if (bSolved)
					{
						// Result grids shaped like _truthPoints and filled with zeros. Slots with
						// no matching control point stay zero in the done event.
						MList<MList<AzElRangeQuality>> newFS = new MList<MList<AzElRangeQuality>>();
						MList<MList<AzElRangeQuality>> newBS = new MList<MList<AzElRangeQuality>>();
						for (int i = 0; i < _truthPoints.Count; ++i)
						{
							newFS.Add(new MList<AzElRangeQuality>());
							newBS.Add(new MList<AzElRangeQuality>());
							for (int j = 0; j < _truthPoints[i].Count; ++j)
							{
								newFS[i].Add(new AzElRangeQuality(0, 0, 0, 0));
								newBS[i].Add(new AzElRangeQuality(0, 0, 0, 0));
							}
						}

						foreach (CalibrationRelativeMCMControlPt pt in controlPts)
						{
							AsiPoint3D nomPt = pt.UnComp.PointNom;
							// _cfgCompensationParms now holds the solved compensation, so each
							// control point is recalibrated with the new map to get its final
							// position.
							TMapper tm = new TMapper(); //get the final nominal
							tm.FromCfgCompensation(_cfgCompensationParms);

							Core.ICalDriveFileMeasurement dfm = new CalDriveFileMeasurement(  pt.UnComp);
							dfm.Calibrate(true, tm);
							AsiPoint3D finalPt = dfm.Point;

							int view = pt.ViewIndex;
							int index = pt.PointIndex;


							if (pt.UnComp.FrontSite == true)
							{
								newFS[view][index].Set(finalPt);
								newFS[view][index].Quality = pt.UnComp.Confidence;
							}
							else
							{
								// Back-side records follow the front-side ones in each view, so
								// their index is offset by the view's point count. Example: in a
								// 4-point view, back-side index 5 maps to slot 1.
								index -= _truthPoints[view].Count;
								newBS[view][index].Set(finalPt);
								newBS[view][index].Quality = pt.UnComp.Confidence;
							}
						}

						if (_validateConfidence)
						{
							// Validation only compares the score with the validation quality
							// preference and sends nothing to the instrument.
							if (confidence >= _controller.Session.Prefs.RelativeMCMValidationQuality)
							{
								SendStatus(string.Format(Properties.Resources.CompletedMCMValidation, confidence));
								CompleteMCM(newFS, newBS, confidence);
							}
							else
							{
								n = (int)ClrError.InvalidTransactionProgress;
								stringRet = string.Format(Properties.Resources.MCMValidationFailed, confidence);
								EndMCMError(n, stringRet);
							}
						}
						else
						{
							// Set before SetConfig so the acknowledgement in OnConfiguration does
							// not replace the parameters just sent.
							_settingConfig = true;
							// The new compensation is sent to the instrument, and the calibration
							// time is recorded once the acknowledgement reports success.
							_nCurCmd = ((IClrControllerInternal)_controller).SetConfig(_cfgCompensationParms);
							// Waits for the acknowledgement only when the send returned a valid
							// id. A failing acknowledgement writes its error code into _nCurCmd,
							// which the next test reports.
							if (_nCurCmd >= 0)
							{
								_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);
							}
							if (_nCurCmd < 0)
							{
								EndMCMError(_nCurCmd, null);
							}
							else
							{
								((Session)_controller.Session).LastCalibrationTime = DateTime.Now;
								SendStatus(string.Format(Controller5.Properties.Resources.CompletedMeasurementMCM, confidence));
								CompleteMCM(newFS, newBS, confidence);
							}
						}
					}
					else
					{
						// Picks the failure message by comparing the last side's shot count with
						// the number of views.
						if (_nbAttempts >= _truthPoints.Count)
						{
							n = (int)ClrError.InvalidTransactionProgress;
							stringRet = Properties.Resources.FailedToMeasureTB;
							EndMCMError(n, stringRet);
						}
						else
						{
							n = (int)ClrError.InvalidTransactionProgress;
							stringRet = string.Format(_validateConfidence ? Controller5.Properties.Resources.MCMValidationFailed : Controller5.Properties.Resources.FailedMCM, 0.0);
							EndMCMError(n, stringRet);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any exception on the worker thread becomes a done event with
				// InvalidTransactionProgress and the exception message.
				EndMCMError((int)ClrError.InvalidTransactionProgress, e.Message);

			}
			finally
			{
				// Delegates built from the same instance method compare equal, so these new
				// delegates remove the handlers added at the start.
				_controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
				_controller.OnMeasuredToolingBall -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);
				((IClrControllerInternal)_controller).OnConfiguration -= new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration);
				_controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);

			}

		}
		/// <summary>
		/// Solves relative compensation parameters from averaged per-view measurements and scores
		/// the fit. It writes parameter and observation files, and returns true only when the score
		/// exceeds requiredCalibrationConfidence. Only then are finalCompensation and controlPts
		/// filled.
		/// </summary>
		internal static bool EvaluateRelativeMCM(
			ISession session,
			TMapper tmOriginal, // tmap used in control points uncompensated measurements
			List<CalDriveFile> UnCompMeasurements, // drive file batch of uncompensated measurements
			CfgCompensation finalCompensation, // latest cfg, to be updated with solved result
			bool validateConfidence, double requiredCalibrationConfidence,
			out List<CalibrationRelativeMCMControlPt> controlPts, out double confidence)
		{
			bool bRet = false;

			controlPts = null;
			confidence = 0.0;

			// new solver class
			CalibrationSolverRelativeMCM solverRelativeMCM = new CalibrationSolverRelativeMCM(UnCompMeasurements);

			// relative MCM parameters
			CalibrationRelativeMCMParameters param = new CalibrationRelativeMCMParameters(tmOriginal, UnCompMeasurements);
			// A second parameter set from the same inputs stays unsolved and supplies the
			// existing-map centroids for comparison.
			CalibrationRelativeMCMParameters paramOriginal = new CalibrationRelativeMCMParameters(tmOriginal, UnCompMeasurements); //same as original

			// translation to be computed
			int k;
			// Turns every parameter off and then enables a fixed set of 17 named ones. In
			// validation mode all stay off.
			for (k = 0; k < param.SolvingParameters.Count; ++k)
				param.SolvingParameters[k].ToBeSolved = false;
			// (A,D) + (X,Y)
			param.SolvingParameters["Solve_A1"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_A2"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_A3"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_D1"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_Ax"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_Ay"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_X0"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_Y0"].ToBeSolved = !validateConfidence;
			// (Az_AzC, Az_AzS, Az_2AzS, Az_2AzC, El_ElC, El_ElS, El_2AzC, El_2AzS)
			param.SolvingParameters["Solve_Az_AzC"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_Az_AzS"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_Az_2AzC"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_Az_2AzS"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_El_ElS"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_El_ElC"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_El_2AzC"].ToBeSolved = !validateConfidence;
			param.SolvingParameters["Solve_El_2AzS"].ToBeSolved = !validateConfidence;
			// (C-)
			param.SolvingParameters["Solve_C_Minus"].ToBeSolved = !validateConfidence;

			// solver

			// track subsequent solutions
			List<SolvingParameter> orders = new List<SolvingParameter>();
			List<double> metrics = new List<double>();
			double original_metric = 0.0;
			// Solve also fills orders and metrics as paired lists and returns the starting metric.
			// A false result skips everything below and the method returns false.
			int nSolvingError = (solverRelativeMCM.Solve(param, orders, metrics, out original_metric)) ? 0 : 2;

			if (nSolvingError == 0)
			{
				// prepare computed translation map
				TMapper tmComputed = new TMapper();

				// get the solution
				solverRelativeMCM.GetSolution(param, tmComputed);

				// compute the new compensation
				CfgCompensation cfgNew = new CfgCompensation(session.FirmwareVersion);
				tmComputed.ToCfgCompensation(cfgNew);
				CfgCompensation cfgOrg = new CfgCompensation(session.FirmwareVersion);
				tmOriginal.ToCfgCompensation(cfgOrg);

				// read 3D points
				AsiPoint3DCollection truth = new AsiPoint3DCollection();
				List<AzElRange> ptsDfMeasAER = new List<AzElRange>();
				List<double> ptsDfMeasTemperature = new List<double>();
				List<double> ptsDfMeasConfidence = new List<double>();
				AsiPoint3DCollection TPtsDfMeasCartesiansUse = new AsiPoint3DCollection();
				AsiPoint3DCollection TPtsDfMeasCartesiansOriginal = new AsiPoint3DCollection();
				AsiPoint3DCollection FFSOriginal = new AsiPoint3DCollection();
				AsiPoint3DCollection FBSOriginal = new AsiPoint3DCollection();
				AsiPoint3DCollection FFSComputed = new AsiPoint3DCollection();
				AsiPoint3DCollection FBSComputed = new AsiPoint3DCollection();
				AsiPoint3DCollection TPtsDfMeasCartesiansCog = new AsiPoint3DCollection();
				AsiPoint3DCollection FPtsDfMeasCartesiansCog = new AsiPoint3DCollection();
				AsiPoint3DCollection TPtsDfMeasCartesiansCog2 = new AsiPoint3DCollection();
				AsiPoint3DCollection FPtsDfMeasCartesiansCog2 = new AsiPoint3DCollection();
				AsiPoint3DCollection TPtsDfMeasCartesiansCalibrated = new AsiPoint3DCollection();
				AsiPoint3DCollection FPtsDfMeasCartesiansCalibrated = new AsiPoint3DCollection();
				AsiPoint3DCollection TPtsDfMeasCartesiansNominal = new AsiPoint3DCollection();
				AsiPoint3DCollection FPtsDfMeasCartesiansNominal = new AsiPoint3DCollection();
				AsiPoint3DCollection TPtsDfMeasCartesiansLast = new AsiPoint3DCollection();
				AsiPoint3DCollection FPtsDfMeasCartesiansLast = new AsiPoint3DCollection();
				AsiPoint3DCollection TPtsDfMeasCartesiansCalibratedLast = new AsiPoint3DCollection();
				AsiPoint3DCollection FPtsDfMeasCartesiansCalibratedLast = new AsiPoint3DCollection();
				// Each control point is calibrated with both the solved and the existing map.
				// Points are split by site into parallel collections that the confidence functions
				// consume index by index.
				foreach (CalibrationRelativeMCMControlPt controlPt in solverRelativeMCM.ControlPts)
				{
					AsiPoint3D nomPt = controlPt.UnComp.PointNom;

					// calibrate with the new compensation
					Core.ICalDriveFileMeasurement dfm = new CalDriveFileMeasurement(  controlPt.UnComp);
					dfm.Calibrate(true, tmComputed);
					AsiPoint3D measPt = dfm.Point;

					// calibrate with the last compensation
					dfm = new AlbeNex.LR.Core5.CalDriveFileMeasurement(  controlPt.UnComp);
					dfm.Calibrate(true, tmOriginal);
					AsiPoint3D measPtLast = dfm.Point;

					// get the other pts cog
					AsiPoint3D measPtCogNominal_TFace = controlPt.GetCogNominal(true, false);
					AsiPoint3D measPtCogNominal_FFace = controlPt.GetCogNominal(false, true);
					AsiPoint3D measPtCogActual_TFace = controlPt.GetCogActual(param, true, false);
					AsiPoint3D measPtCogActual_FFace = controlPt.GetCogActual(param, false, true);
					AsiPoint3D measPtCogActualLast_TFace = controlPt.GetCogActual(paramOriginal, true, false);
					AsiPoint3D measPtCogActualLast_FFace = controlPt.GetCogActual(paramOriginal, false, true);

					truth.Add(nomPt);
					TPtsDfMeasCartesiansUse.Add(measPt);
					TPtsDfMeasCartesiansOriginal.Add(measPtLast);
					ptsDfMeasAER.Add(controlPt.UnComp.AER.Clone() as AzElRange);
					ptsDfMeasTemperature.Add(controlPt.UnComp.Temperature);
					ptsDfMeasConfidence.Add(controlPt.UnComp.Confidence);

					// Site is read from the copy made just above, which was built from the control
					// point's uncompensated record.
					if (dfm.FrontSite == true)
					{
						TPtsDfMeasCartesiansCog.Add(measPtCogNominal_TFace);
						TPtsDfMeasCartesiansCog2.Add(measPtCogActual_TFace);
						TPtsDfMeasCartesiansCalibrated.Add(measPt);
						TPtsDfMeasCartesiansNominal.Add(nomPt);
						TPtsDfMeasCartesiansLast.Add(measPtCogActualLast_TFace);
						TPtsDfMeasCartesiansCalibratedLast.Add(measPtLast);
					}
					else
					{
						FPtsDfMeasCartesiansCog.Add(measPtCogNominal_FFace);
						FPtsDfMeasCartesiansCog2.Add(measPtCogActual_FFace);
						FPtsDfMeasCartesiansCalibrated.Add(measPt);
						FPtsDfMeasCartesiansNominal.Add(nomPt);
						FPtsDfMeasCartesiansLast.Add(measPtCogActualLast_FFace);
						FPtsDfMeasCartesiansCalibratedLast.Add(measPtLast);
					}

					// save for back site calculations
					if (dfm.FrontSite == true)
					{
						Core.ICalDriveFileMeasurement partner = controlPt.Partner;
						if (partner != null)
						{
							FFSComputed.Add(measPt);
							FFSOriginal.Add(measPtLast);

							Core.ICalDriveFileMeasurement pt = new CalDriveFileMeasurement(  partner);
							pt.Calibrate(true, tmComputed);
							FBSComputed.Add(pt.Point);

							pt = new CalDriveFileMeasurement(  partner);
							pt.Calibrate(true, tmOriginal);
							FBSOriginal.Add(pt.Point);
						}
					}
				}

				// statistics
				double confidenceFS = CalibrationSolverRelativeMCM.ComputeConfidence(TPtsDfMeasCartesiansCog, TPtsDfMeasCartesiansLast, TPtsDfMeasCartesiansNominal, TPtsDfMeasCartesiansCalibratedLast);
				double confidenceBS = CalibrationSolverRelativeMCM.ComputeConfidence(FPtsDfMeasCartesiansCog, FPtsDfMeasCartesiansLast, FPtsDfMeasCartesiansNominal, FPtsDfMeasCartesiansCalibratedLast);
				double confidenceFSBS = CalibrationSolverRelativeMCM.ComputeConfidenceFSBS(FFSOriginal, FBSOriginal);
				double confidenceFSUse = CalibrationSolverRelativeMCM.ComputeConfidence(TPtsDfMeasCartesiansCog, TPtsDfMeasCartesiansCog2, TPtsDfMeasCartesiansNominal, TPtsDfMeasCartesiansCalibrated);
				double confidenceBSUse = CalibrationSolverRelativeMCM.ComputeConfidence(FPtsDfMeasCartesiansCog, FPtsDfMeasCartesiansCog2, FPtsDfMeasCartesiansNominal, FPtsDfMeasCartesiansCalibrated);
				double confidenceFSBSUse = CalibrationSolverRelativeMCM.ComputeConfidenceFSBS(FFSComputed, FBSComputed);

				confidence = confidenceFS;
				
				controlPts = solverRelativeMCM.ControlPts;
				bRet = true;
				controlPts = null;
				bRet = false;


				confidence = confidenceFSUse;
				{
					// prepare deliverable
					DateTime now = DateTime.Now;

					// Output goes to a new folder under the local application data path, named
					// with RMCM, C or V for the mode, and the current time down to milliseconds,
					// so repeated runs do not collide.
					string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					dir = Path.Combine(dir, "AlbeNex\\Laser Radar\\Application\\MCM");
					string path = Path.Combine(dir, string.Format("RMCM{7}-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}-{6}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond, validateConfidence?"V":"C"));
					try
					{
						Directory.CreateDirectory(path);
						string nameFileOrg = path + "\\OriginalParameters.txt";
						string nameFilePar = path + "\\FinalParameters.txt";
						string nameFilePD = path + "\\DeltaParameters.txt";
						string nameFileObs = path + "\\Observations.txt";

						tmOriginal.WriteEmbParamFile(nameFileOrg);

						StreamWriter writerPD = null;
						// Final and delta parameter files are written only when calibrating. The
						// original parameters and the observations are written in both modes.
						if (validateConfidence == false)
						{
							tmComputed.WriteEmbParamFile(nameFilePar);

							// divert solver results to output
							writerPD = new StreamWriter(nameFilePD);
							writerPD.WriteLine("Parameter\tStart\tComputeValue\tDelta\tMetric");
							foreach (SolvingParameter sp in param.SolvingParameters)
							{
								if (sp.ToBeSolved)
								{
									writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
										"{0}\t{1:F12}\t{2:F12}\t{3:F12}\t{4:F12}", sp.ToString(), sp.BeginningValue, sp.ComputedValue, sp.ComputedValue - sp.BeginningValue, sp.Metric));
								}
							}
							writerPD.WriteLine("Order\tRMS");

							writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
									"Original\t{0:F12}", original_metric));

							// orders[i] and metrics[i] come from the same solver step, giving one
							// RMS line per step after the starting metric.
							for (int i = 0; i < orders.Count; i++)
							{
								writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
									"{0}\t{1:F12}", orders[i].ToString(), metrics[i]));
							}
							
							writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
								"OriginalConfidence\t{0:F3}", confidenceFS));
							writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
								"Confidence\t{0:F3}", confidence));
							
							writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
								"OriginalConfidenceBack\t{0:F3}", confidenceBS));
							writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
								"ConfidenceBack\t{0:F3}", confidenceBSUse));
							

							writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
								"OriginalConfidenceFSBS\t{0:F3}", confidenceFSBS));
							writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
								"ConfidenceFSBS\t{0:F3}", confidenceFSBSUse));
							writerPD.Close();
						}

						writerPD = new StreamWriter(nameFileObs);
						writerPD.WriteLine("View\tPt\tPtID\tRangeRaw(m)\tAzRaw(rad)\tElRaw(rad)\tRangeComp(m)\tAzComp(rad)\tElComp(rad)\tRangeTruth(m)\tAzTruth(rad)\tElTruth(rad)\tRangeDelta(m)\tAzDelta(rad)\tElDelta(rad)\tXRaw(m)\tYRaw(m)\tZRaw(m)\tXComp(m)\tYComp(m)\tZComp(m)\tXTruth(m)\tYTruth(m)\tZTruth(m)\tXDelta(m)\tYDelta(m)\tZDelta(m)\tTemperature(F)\tConfidence(dB)");
						// One observation row per control point, comparing raw, compensated and
						// truth values in both spherical and Cartesian form.
						for (int i = 0; i < truth.Count; ++i)
						{
							CalibrationRelativeMCMControlPt pt = solverRelativeMCM.ControlPts[i];
							int view = 0;
							int point = 0;
							string targetName = "";
							// Finds the record's 1-based view and point number by identity in the
							// input lists. Example: the third record of the second view gives view
							// 2, point 3, and a record not found stays 0, 0.
							foreach (CalDriveFile det in UnCompMeasurements)
							{
								if (det.Measurements.Contains(pt.UnComp))
								{
									view = UnCompMeasurements.IndexOf(det) + 1;
									point = det.Measurements.IndexOf(pt.UnComp) + 1;
									targetName = pt.UnComp.TargetName;
									break;
								}
							}
							AsiPoint3D ptrawxyz = ptsDfMeasAER[i].ToAsiPoint3D();
							AsiPoint3D ptxyz = truth[i];
							AsiPoint3D ptcompxyz = TPtsDfMeasCartesiansUse[i];
							AzElRange ptraw = ptsDfMeasAER[i];
							AzElRange pttruth = new AzElRange(ptxyz);

							AzElRange ptcomp = new AzElRange(ptcompxyz);
							// Arguments 26 to 28 are placed first in the format so the View, Pt
							// and PtID columns lead, matching the header.
							writerPD.WriteLine(string.Format(CultureInfo.InvariantCulture,
									"{26}\t{27}\t{28}\t{0:F12}\t{1:F12}\t{2:F12}\t{3:F12}\t{4:F12}\t{5:F12}\t{6:F12}\t{7:F12}\t{8:F12}\t{9:F12}\t{10:F12}\t{11:F12}\t{12:F12}\t{13:F12}\t{14:F12}\t{15:F12}\t{16:F12}\t{17:F12}\t{18:F12}\t{19:F12}\t{20:F12}\t{21:F12}\t{22:F12}\t{23:F12}\t{24:F12}\t{25:F12}",
									ptraw.Range,
									ptraw.Az,
									ptraw.El,
									ptcomp.Range,
									ptcomp.Az,
									ptcomp.El,
									pttruth.Range,
									pttruth.Az,
									pttruth.El,
									ptcomp.Range - pttruth.Range,
									ptcomp.Az - pttruth.Az,
									ptcomp.El - pttruth.El,
									ptrawxyz.X,
									ptrawxyz.Y,
									ptrawxyz.Z,
									ptcompxyz.X,
									ptcompxyz.Y,
									ptcompxyz.Z,
									ptxyz.X,
									ptxyz.Y,
									ptxyz.Z,
									ptcompxyz.X-ptxyz.X,
									ptcompxyz.Y-ptxyz.Y,
									ptcompxyz.Z-ptxyz.Z,
									ptsDfMeasTemperature[i],
									ptsDfMeasConfidence[i],
									view,
									point,
									targetName));
						}
						writerPD.Close();
					}
					catch (System.Exception)
					{
						//just ignore exceptions on this test data file
					}

					// Strict comparison: a score equal to the required value counts as a failure
					// and leaves finalCompensation unchanged.
					if (confidence > requiredCalibrationConfidence)
					{
						tmComputed.ToCfgCompensation(finalCompensation);
						controlPts = solverRelativeMCM.ControlPts;
						bRet = true;
					}
				}
			}
			return bRet;
		}


		void SendStatus(string str)
		{
			// Progress events always carry ClrError.None and the action's current label.
			RelativeMCMCalibrationProgressActionData actionData = new RelativeMCMCalibrationProgressActionData(_sLabel, str, ClrError.None, "");
			FireEventProgress(actionData);
		}
		void CompleteMCM(MList<MList<AzElRangeQuality>> frontside,
			MList<MList<AzElRangeQuality>> backside,
			double confidence )
		{
			RelativeMCMCalibrationActionData actionData = new RelativeMCMCalibrationActionData(_sLabel, frontside, backside, confidence, ClrError.None, "");
			// Clearing the flag after the done event also stops any loop still checking it.
			FireEventDone(actionData);
			_bKeepExecuting = false;
		}
		void EndMCMError(int n, string str)
		{
			// Error completions carry empty front and back grids and confidence 0. The integer
			// code is cast straight to ClrError.
			RelativeMCMCalibrationActionData actionData = new RelativeMCMCalibrationActionData(_sLabel,new MList<MList<AzElRangeQuality>>(), new MList<MList<AzElRangeQuality>>(),0,(ClrError)n, str);
			FireEventDone(actionData);
			_bKeepExecuting = false;
		}
		#endregion
	}
}
