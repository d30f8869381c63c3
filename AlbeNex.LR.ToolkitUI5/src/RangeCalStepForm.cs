/*
 * Runs one range-calibration step as a modal dialog with two background workers. A polling worker
 * reads the interferometer every 500 ms and posts each reading to the UI thread. Start queues a
 * second worker that brackets the focus around the settled range and autofocuses. That worker then
 * takes up to MaxMeasurements readings on the primary LO and then on the other LO, handing each
 * one back through Invoke to the two LO measurement controls. SetMeasuring sets the buttons and
 * pauses or resumes polling through a ManualResetEvent. A close request made during a run becomes
 * a stop request, and the dialog closes once measuring ends.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller5;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.ToolkitUI5.Properties;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;

namespace AlbeNex.LR.ToolkitUI5.Lab_Tools
{
	/// <summary>
	/// this is the user interface for each of the dance step measurements that we give the
	/// operator.
	/// </summary>
	internal class RangeCalStepForm : CLRFormBase
	{
		private static ILog _log = LogManager.GetLogger();

		private RangeCalPrefs _prefs;
		private RangeCalProperties _properties;
		/// <summary>
		/// Step number shown in the title through the RangeCalStepFormTitle format.
		/// </summary>
		private int _currentMeasurement;
		/// <summary>
		/// When true, the run starts by itself once the reading has settled, the manual buttons
		/// stay disabled, and the dialog closes with OK after success.
		/// </summary>
		private bool _automatic;
		private RangeCalState _state;
		private InterferometerController _interferometerController;
		/// <summary>
		/// NaN means there is no settled reading. OnInterferometerRange sets it on the UI thread,
		/// and btnStart_Click and MeasurementThread read it.
		/// </summary>
		private double _currentInterferometerRange = double.NaN;
		/// <summary>
		/// Snapshot of the settled range taken when Start is accepted. Discard sets it back to NaN.
		/// </summary>
		private double _interferometerRangeAtMeasurement = double.NaN;
		/// <summary>
		/// Outcome recorded by the handlers: OK after success, Abort after a terminal failure,
		/// Cancel otherwise.
		/// </summary>
		private DialogResult _resultToReturn = DialogResult.Cancel;
		/// <summary>
		/// Counts successful polls, and is touched only on the polling thread. Auto-start waits
		/// until it exceeds 5.
		/// </summary>
		private int _interferometerMeasurementCount;
		/// <summary>
		/// Set by Stop or by closing mid-run, and cleared on Start and on Retry. The measurement
		/// thread checks it only after each successful measurement.
		/// </summary>
		private bool _stopRequested = false;
		private bool _measuring;
		/// <summary>
		/// Makes the first SetMeasuring(false) after a stop close the dialog with Cancel, unless
		/// the run completed.
		/// </summary>
		private bool _closeAfterStop;
		private bool _measurementsComplete = false;
		/// <summary>
		/// Ensures automatic mode queues btnStart_Click once, even though settled readings keep
		/// arriving.
		/// </summary>
		private bool _autoStarted = false;

		/// <summary>
		/// constructor that controls the range calibration dialogs.
		/// </summary>
		public RangeCalStepForm(RangeCalPrefs prefs,
		                        InterferometerController interferometerController,
		                        RangeCalProperties properties,
		                        int currentMeasurement,
		                        RangeCalState state,
		                        bool automatic)
		{
			_prefs = prefs;
			_interferometerController = interferometerController;
			_properties = properties;
			_currentMeasurement = currentMeasurement;
			_state = state;
			_automatic = automatic;


			InitializeComponent();

			_resultToReturn = DialogResult.Cancel;
		}

		/// <summary>
		/// returns the list of measurements made by the user interface.
		/// </summary>
		public ReadOnlyCollection<ITxnClrMeasure> PrimaryLOMeasurements
		{
			get { return this.mainLOCtrl.Measurements; }
		}

		/// <summary>
		/// returns the list of measurements made by the user interface.
		/// </summary>
		public ReadOnlyCollection<ITxnClrMeasure> OtherLOMeasurements
		{
			get { return this.secondaryLOCtrl.Measurements; }
		}

		/// <summary>
		/// return the interferometer range observed at the first measurement.
		/// </summary>
		public double MeasurementInterferometerRange
		{
			// NaN until Start is accepted, and again after Discard.
			get { return _interferometerRangeAtMeasurement; }
		}

		/// <summary>
		/// overridden method of UI framework 
		/// </summary>
		public override System.Resources.ResourceManager GetResources()
		{
			return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI5.Properties.Resources", this.GetType().Assembly);
		}

		private void RangeCalStepForm_Load(object sender, EventArgs e)
		{
			// Polling is queued first. If the setup below fails, Close raises FormClosing, which
			// ends this worker and waits for it.
			ThreadPool.QueueUserWorkItem(this.MeasureRangeWorker);

			this.Cursor = Cursors.AppStarting;
			try
			{
				IClrController ctrl = Controller;
				ISynchronousCallWrapper scw = ctrl.SynchronousCallWrapper;

				// One measurement taken here only to pick the LOs. A zero mix frequency is
				// replaced with the configured reference-arm frequency.
				ITxnClrMeasure m = scw.MeasureSurfaceFullData();
				if (m.RefArmMixFreq == 0)
					((TxnClrMeasure)m).RefArmMixFreq = _properties.RefArmFrequency;

				int primaryLO = 0;
				int secondaryLO = 0;

				// RangeToLO returns zero-based LO indices through the refs. The controls show them
				// one-based, so index 0 appears as LO 1.
				this.UI.RangeCalHelperObject.RangeToLO(m,
				               ref primaryLO,
				               ref secondaryLO,
				               _properties.RefArmLength,
				               _properties.LOLengths,
				               _properties.NumOfLOs);

				this.mainLOCtrl.LONum = primaryLO + 1;
				this.secondaryLOCtrl.LONum = secondaryLO + 1;

				// When both indices match there is only one LO to measure, and the second pass in
				// MeasurementThread is skipped as well.
				if (primaryLO == secondaryLO)
					this.secondaryLOCtrl.Enabled = false;

				this.mainLOCtrl.MaxMeasurements = this.secondaryLOCtrl.MaxMeasurements = _state.MaxMeasurements;

				Text = string.Format(Resources.RangeCalStepFormTitle, _currentMeasurement);
				// Sets the initial button states and leaves interferometer polling running.
				SetMeasuring(false);
			}
			catch (Exception ex)
			{
				Cursor = Cursors.Default;
				MessageBox.Show(Resources.ErrorInitializingDialog + "\n\n" + MError.GetFullMessage(ex),
				                Resources.Error,
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Error);
				// Closing here runs FormClosing, which stops the polling worker before the dialog
				// goes away.
				DialogResult = DialogResult.Cancel;
				Close();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void OnInterferometerRange(object sender, InterferometerEventArgs args)
		{
			// Salmon flags an unsettled or failed reading.
			txtInterferometerRange.BackColor = args.Settled ? SystemColors.Control : Color.Salmon;
			if (Double.IsNaN(args.Range))
			{
				txtInterferometerRange.Text = Resources.Error;
			}
			else
			{
				DisplayFormat format = Controller.Session.Prefs.DisplayFormat;
				txtInterferometerRange.Text = format.LinearUnitsToUserUnits(args.Range).ToString("F8");
			}

			// Only a settled range is kept, so Start refuses to run on an unsettled value.
			_currentInterferometerRange = args.Settled ? args.Range : double.NaN;
		}

		/// <summary>
		/// Starts signalled. The polling loop waits on it after each sleep, so resetting it holds
		/// the worker between polls.
		/// </summary>
		ManualResetEvent _interferometerActiveEvent = new ManualResetEvent(true);

		/// <summary>
		/// Cleared by FormClosing and CloseMe to end the polling loop.
		/// </summary>
		private bool _measureRange = true;
		/// <summary>
		/// Signalled by the polling worker as it exits, so FormClosing can wait for it.
		/// </summary>
		AutoResetEvent _interferometerWorkerStopped = new AutoResetEvent(false);

		private void MeasureRangeWorker(object state)
		{
			while (_measureRange)
			{
				try
				{		
					// While disconnected the loop only sleeps, and the counter does not advance.
					if (_interferometerController.Connected)
					{
						bool settled;
						double dist = _interferometerController.GetRange(out settled);
						_interferometerMeasurementCount++;
						// BeginInvoke posts the update to the UI thread without waiting for it.
						this.BeginInvoke(new EventHandler<InterferometerEventArgs>(this.OnInterferometerRange), this, new InterferometerEventArgs(dist, settled));

						if (settled && _interferometerMeasurementCount > 5 && _automatic && !_autoStarted)
						{
							_autoStarted = true;
							this.BeginInvoke(new EventHandler(this.btnStart_Click), this, EventArgs.Empty);
						}
					}
					Thread.Sleep(500);
					// Blocks here while a measurement run has paused updates.
					_interferometerActiveEvent.WaitOne();
				}
				catch (Exception ex)
				{
					MError.Dismiss("error measuring interferometer in worker thread", ex);
					// After an error the loop keeps going, and the text box shows Error until a
					// good reading arrives.
					this.BeginInvoke(new EventHandler<InterferometerEventArgs>(this.OnInterferometerRange), this, new InterferometerEventArgs(double.NaN, false));
				}
			}
			_interferometerWorkerStopped.Set();
		}

		private void RangeCalStepForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// While the measurement thread runs, ask it to stop, keep the dialog open and close it
			// once the stop has ended the measuring (a run that completed instead stays open).
			if (_measuring)
			{
				_stopRequested = true;
				_closeAfterStop = true;
				e.Cancel = true;
				return;
			}

			// Clears the loop flag, then releases a paused worker so it can leave the wait.
			// Without that release the WaitOne below would never return.
			_measureRange = false;
			this.InterferometerUpdatesRunning = true;
			_interferometerWorkerStopped.WaitOne();
		}

		private bool _interferometerUpdatesActive = true;

		private bool InterferometerUpdatesRunning
		{
			get { return _interferometerUpdatesActive; }
			set
			{
				// Acts only on a change, so repeated calls with the same value do nothing.
				if (_interferometerUpdatesActive != value)
				{
					lock (this)
					{
						_interferometerUpdatesActive = value;
						if (_interferometerUpdatesActive == false)
						{
							_interferometerActiveEvent.Reset(); // stop
						}
						else
						{
							_interferometerActiveEvent.Set(); // allow to proceed.
						}
					}
					txtInterferometerRange.Enabled = _interferometerUpdatesActive;
				}
			}
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			// A NaN here means the last reading was unsettled or failed.
			if (double.IsNaN(_currentInterferometerRange))
			{
				// better not to start
				MessageBox.Show(Resources.CannotMeasureInterferometerNotStable, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			this._interferometerRangeAtMeasurement = this._currentInterferometerRange;

			try
			{
				_stopRequested = false;
				// The button state changes only if the work item was actually queued.
				if (ThreadPool.QueueUserWorkItem(this.MeasurementThread))
				{
					SetMeasuring(true);
				}
			}
			catch (Exception ex)
			{
				MError.Dismiss("Error presented to user", ex);
				MessageBox.Show(Resources.ErrorStartingMeasurement + "\n\n" + MError.GetFullMessage(ex),
				                Resources.Error,
				                MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void SetMeasuring(bool measuring)
		{
			// Pauses polling during a run, so the focus bracket uses the range captured at Start.
			this.InterferometerUpdatesRunning = !measuring;
			_measuring = measuring;
			if (!measuring && _closeAfterStop && !_measurementsComplete)
				BeginInvoke(new CloseHandler(CloseMe), DialogResult.Cancel);
			// Start needs both LO controls to be empty, so after a run the operator must Discard
			// before measuring again.
			this.btnStart.Enabled = !measuring && this.mainLOCtrl.MeasurementCount == 0 && this.secondaryLOCtrl.MeasurementCount == 0 && !_automatic;
			this.btnStop.Enabled = measuring;
			this.btnCancel.Enabled = !measuring;
			this.btnDiscard.Enabled = !measuring && this.mainLOCtrl.MeasurementCount > 0 && !_automatic;
			this.btnNext.Enabled = !measuring && _measurementsComplete && !_automatic;
			this.txtInterferometerRange.Enabled = !measuring;
		}

		private void MeasurementThread(object state)
		{
			ISynchronousCallWrapper scw = this.Controller.SynchronousCallWrapper;
			IProgressForm progress = this.UI.NewProgressForm(true);

			try
			{
				// calculate the focus bracket
				double start = _prefs.DeadpathOffset - _currentInterferometerRange - _prefs.FocusWindow / 2;
				double stop = _prefs.DeadpathOffset - _currentInterferometerRange + _prefs.FocusWindow / 2;

				scw.SetFocusLimits(start, stop);

				progress.Show(this, Resources.Autofocus, Resources.WaitForAutofocus, false);
				scw.AutoFocus();
				progress.Hide();

				ISynchronousCallWrapper wrapper = scw;

				bool onPrimary = true;
				// Pass 0 measures the primary LO and pass 1 the other LO.
				for (int i = 0; i < 2; i++)
				{
					ITxnClrMeasure m = null;
					for (int j = 0; j < _state.MaxMeasurements; j++)
					{
						try
						{
							// A null reservation means the controller stayed busy for 5 seconds.
							// It is logged, and the error goes through MError.Throw.
							using (ILRLock reservation = this._controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5)))
							{
								if (reservation == null)
								{
									_log.Info("Controller was busy after autofocus and after waiting 5 seconds to acquire a lock.");
									MError.Throw("ControllerBusyAfterAutoFocus");
								}
								
								m = onPrimary ? wrapper.MeasureSurfaceFullData() : wrapper.MeasureSurfaceOtherLOFullData();
								if (m.RefArmMixFreq == 0)
									((TxnClrMeasure)m).RefArmMixFreq = _properties.RefArmFrequency;
							}
						}
						catch (Exception ex)
						{
							MeasurementFailureEventArgs failureArgs = new MeasurementFailureEventArgs(false, ex);
							// Invoke waits for the operator's answer, which comes back through
							// failureArgs.Cancel. On Retry the error is dismissed, the stop
							// request is cleared and the same measurement is attempted again.
							this.Invoke(new EventHandler<MeasurementFailureEventArgs>(this.OnMeasurementFailure), this, failureArgs);
							if (failureArgs.Cancel)
								MError.Cascade("UserCancelledMeasurement", ex);
							MError.Dismiss("User wishes to retry measurement", ex);
							_stopRequested = false;
							// With continue, this repeats the same index. Retries therefore do not
							// count toward MaxMeasurements, and there is no limit on how many can
							// happen.
							j--;
							continue;
						}

						MeasurementProgressEventArgs successArgs = new MeasurementProgressEventArgs(m, onPrimary);
						// Invoke waits, so the control holds the measurement before the stop flag
						// is checked.
						this.Invoke(new EventHandler<MeasurementProgressEventArgs>(this.OnMeasurementProgress), this, successArgs);

						// The stop takes effect only after the current measurement. The outer
						// catch reports it, and OnMeasurementFailure shows no message for this
						// exception type.
						if (_stopRequested)
							throw new MUserCancelledException();
					}

					// The last primary measurement sets the LOs again, and the result is stored in
					// _state.MeasureRegion.
					if (i == 0)
					{
						onPrimary = false;
						int primaryLo = 0;
						int secondaryLo = 0;

						_state.MeasureRegion = this.UI.RangeCalHelperObject.RangeToLO(m,
						               ref primaryLo,
						               ref secondaryLo,
						               _properties.RefArmLength,
						               _properties.LOLengths,
						               _properties.NumOfLOs);

						if (primaryLo == secondaryLo)
							break;
					}
				}
			}
			catch (Exception ex)
			{
				progress.Hide();
				MError.Dismiss("error passed on to user", ex);
				// Terminal is true, so the operator gets only an OK button, and measuring ends.
				MeasurementFailureEventArgs args = new MeasurementFailureEventArgs(true, ex);
				this.BeginInvoke(new EventHandler<MeasurementFailureEventArgs>(this.OnMeasurementFailure), this, args);
				return;
			}

			// Invoke waits until the success handler has marked the run complete.
			this.Invoke(new EventHandler<EventArgs>(this.OnMeasurementSuccess), this, EventArgs.Empty);

			if (_automatic)
			{
				// Brief pause before an automatic run closes with OK.
				Thread.Sleep(500);
				this.BeginInvoke(new CloseHandler(this.CloseMe), DialogResult.OK);
			}
		}

		private delegate void CloseHandler(DialogResult res);

		private void CloseMe(DialogResult res)
		{
			// Ends the polling loop. Close then runs FormClosing, which waits for that worker to
			// stop.
			_measureRange = false;
			DialogResult = res;
			Close();
		}

		private void OnMeasurementProgress(object sender, MeasurementProgressEventArgs e)
		{
			if (e.OnPrimaryLO)
			{
				this.mainLOCtrl.AddMeasurement(e.Measurement);
			}
			else
			{
				this.secondaryLOCtrl.AddMeasurement(e.Measurement);
			}
		}

		private void OnMeasurementFailure(object sender, MeasurementFailureEventArgs e)
		{
			DialogResult result = DialogResult.Cancel;
			// A user stop shows no message and records Cancel.
			if ( !(e.Error is MUserCancelledException) )
			{
				string errorMessage = Resources.RangeCalStepMeasurementFailed + "\n\n" + MError.GetFullMessage(e.Error);
				if (!e.Terminal)
				{
					errorMessage += "\n\n" + Resources.DoYouWantToRetryMeasurement;
				}

				result = MessageBox.Show(errorMessage,
				                Resources.Error,
				                e.Terminal ?  MessageBoxButtons.OK : MessageBoxButtons.RetryCancel,
				                MessageBoxIcon.Error);

				// Retry clears Cancel so the worker measures again. A terminal failure has only
				// OK, so Cancel is always true for it.
				e.Cancel = !(result == DialogResult.Retry);
				_resultToReturn = e.Terminal ? DialogResult.Abort : DialogResult.Cancel;
			}
			else
			{
				_resultToReturn = DialogResult.Cancel;
			}

			// On Retry of a non-terminal failure the run continues, so the controls stay in
			// measuring mode.
			if (e.Terminal || result == DialogResult.Cancel)
			{
				SetMeasuring(false);
			}
		}

		private void OnMeasurementSuccess(object sender, EventArgs e)
		{
			// Set before SetMeasuring so Next is enabled and a pending close-after-stop is
			// skipped.
			_measurementsComplete = true;

			if (!_automatic)
			{
				MessageBox.Show(Resources.RangeCalStepMeasurementsCompletedSuccessfully,
				            Resources.Success,
				            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			SetMeasuring(false);
			_resultToReturn = DialogResult.OK;
		}

		private void btnDiscard_Click(object sender, System.EventArgs e)
		{
			// Clearing both controls lets SetMeasuring enable Start again.
			_measurementsComplete = false;
			_interferometerRangeAtMeasurement = double.NaN;
			this.mainLOCtrl.ResetMeasurements();
			this.secondaryLOCtrl.ResetMeasurements();
			SetMeasuring(false);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// The button's DialogResult of Cancel closes the dialog. Disabling it here blocks a
			// second click.
			btnCancel.Enabled = false;
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			// Only sets the flag, which the measurement thread checks after its current
			// measurement.
			_stopRequested = true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RangeCalStepForm));
			this.label1 = new Label();
			this.txtInterferometerRange = new TextBox();
			this.btnStart = new Button();
			this.btnStop = new Button();
			this.btnCancel = new Button();
			this.btnDiscard = new Button();
			this.btnNext = new Button();
			this.secondaryLOCtrl = new RangeCalLOMeasurementCtrl();
			this.mainLOCtrl = new RangeCalLOMeasurementCtrl();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(13, 13);
			this.label1.Name = "label1";
			this.label1.Size = new Size(153, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Interferometer Range (UOLM): ";
			// 
			// txtInterferometerRange
			// 
			this.txtInterferometerRange.BackColor = SystemColors.Control;
			this.txtInterferometerRange.ForeColor = SystemColors.ControlText;
			this.txtInterferometerRange.Location = new Point(172, 10);
			this.txtInterferometerRange.Name = "txtInterferometerRange";
			this.txtInterferometerRange.ReadOnly = true;
			this.txtInterferometerRange.Size = new Size(116, 20);
			this.txtInterferometerRange.TabIndex = 1;
			this.txtInterferometerRange.Text = "???";
			this.txtInterferometerRange.TextAlign = HorizontalAlignment.Right;
			// 
			// btnStart
			// 
			this.btnStart.Location = new Point(71, 286);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new Size(75, 23);
			this.btnStart.TabIndex = 2;
			this.btnStart.Text = "Start";
			this.btnStart.UseVisualStyleBackColor = true;
			this.btnStart.Click += new EventHandler(this.btnStart_Click);
			// 
			// btnStop
			// 
			this.btnStop.Location = new Point(152, 286);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new Size(75, 23);
			this.btnStop.TabIndex = 2;
			this.btnStop.Text = "Stop";
			this.btnStop.UseVisualStyleBackColor = true;
			this.btnStop.Click += new EventHandler(this.btnStop_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(314, 286);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// btnDiscard
			// 
			this.btnDiscard.Location = new Point(233, 286);
			this.btnDiscard.Name = "btnDiscard";
			this.btnDiscard.Size = new Size(75, 23);
			this.btnDiscard.TabIndex = 2;
			this.btnDiscard.Text = "Discard";
			this.btnDiscard.UseVisualStyleBackColor = true;
			this.btnDiscard.Click += new EventHandler(this.btnDiscard_Click);
			// 
			// btnNext
			// 
			this.btnNext.DialogResult = DialogResult.OK;
			this.btnNext.Enabled = false;
			this.btnNext.Location = new Point(395, 286);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new Size(75, 23);
			this.btnNext.TabIndex = 2;
			this.btnNext.Text = "Next >>";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new EventHandler(this.btnNext_Click);
			// 
			// secondaryLOCtrl
			// 
			this.secondaryLOCtrl.Location = new Point(275, 36);
			this.secondaryLOCtrl.LOName = "Secondary LO";
			this.secondaryLOCtrl.LONum = 0;
			this.secondaryLOCtrl.MaxMeasurements = 100;
			this.secondaryLOCtrl.Name = "secondaryLOCtrl";
			this.secondaryLOCtrl.Size = new Size(253, 244);
			this.secondaryLOCtrl.TabIndex = 4;
			this.secondaryLOCtrl.UI = null;
			// 
			// mainLOCtrl
			// 
			this.mainLOCtrl.Location = new Point(16, 36);
			this.mainLOCtrl.LOName = "Main LO";
			this.mainLOCtrl.LONum = 0;
			this.mainLOCtrl.MaxMeasurements = 100;
			this.mainLOCtrl.Name = "mainLOCtrl";
			this.mainLOCtrl.Size = new Size(253, 244);
			this.mainLOCtrl.TabIndex = 3;
			this.mainLOCtrl.UI = null;
			// 
			// RangeCalStepForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			this.ClientSize = new Size(541, 321);
			this.Controls.Add(this.secondaryLOCtrl);
			this.Controls.Add(this.mainLOCtrl);
			this.Controls.Add(this.btnDiscard);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnStop);
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.txtInterferometerRange);
			this.Controls.Add(this.label1);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new Size(557, 355);
			this.Name = "RangeCalStepForm";
			this.ShowInTaskbar = false;
			this.Text = "Range Calibration Measurement";
			this.Load += new EventHandler(this.RangeCalStepForm_Load);
			this.FormClosing += new FormClosingEventHandler(this.RangeCalStepForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private IContainer components;
		private Label label1;
		private TextBox txtInterferometerRange;
		private Button btnStart;
		private Button btnStop;
		private Button btnCancel;
		private Button btnDiscard;
		private Button btnNext;
		private RangeCalLOMeasurementCtrl mainLOCtrl;
		private RangeCalLOMeasurementCtrl secondaryLOCtrl;
	}

	/// <summary>
	/// an eventargs for the measurement progress events
	/// </summary>
	class MeasurementProgressEventArgs : EventArgs
	{
		/// <summary>
		/// OnPrimaryLO selects which LO control receives the measurement.
		/// </summary>
		public ITxnClrMeasure Measurement;
		public bool OnPrimaryLO;

		public MeasurementProgressEventArgs(ITxnClrMeasure measurement, bool onPrimaryLO)
		{
			this.Measurement = measurement;
			this.OnPrimaryLO = onPrimaryLO;
		}
	}

	/// <summary>
	/// arguments for the failure in a measurement
	/// </summary>
	class MeasurementFailureEventArgs: EventArgs
	{
		/// <summary>
		/// True for failures from the outer catch of MeasurementThread, where no retry is offered.
		/// </summary>
		public bool Terminal;
		public Exception Error;
		/// <summary>
		/// Written by OnMeasurementFailure on the UI thread and read by the worker after Invoke
		/// returns. True unless Retry was chosen.
		/// </summary>
		public bool Cancel;

		public MeasurementFailureEventArgs(bool terminal, Exception ex)
		{
			this.Terminal = terminal;
			this.Error = ex;
		}
	}
}
