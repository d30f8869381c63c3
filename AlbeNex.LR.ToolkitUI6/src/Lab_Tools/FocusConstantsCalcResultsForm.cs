/*
 * Reads a focus-constant measurement file and gets a set of A, B and C constants plus an RMS value
 * from CalculateConstants, one set for the IR laser and one for the Red laser. The constructor
 * computes these and fills the "new" boxes and the charts. The Load handler then reads the
 * scanner's current constants from config and shows them beside the new ones, together with the
 * difference. The Apply buttons queue a thread-pool worker that writes the chosen laser's
 * constants into the scanner config, optionally temperature-corrected. The worker posts OnFinished
 * back to the UI thread, which records what was applied; the Close handler uses those flags to
 * decide whether to ask before closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI6.Properties;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
	class FocusConstantsCalcResultsForm : CLRFormBase
	{
		/// <summary>
		/// An RMS at or below this turns the IR RMS box green, and anything above it turns the box
		/// yellow; Red uses its own, looser limit.
		/// </summary>
		const double c_IRPassThreshold = 0.02;
		const double c_RedPassThreshold = 0.03;
		/// <summary>
		/// Signature used with BeginInvoke to carry the worker's outcome back to the UI thread.
		/// </summary>
		delegate void FinishedCallback(Exception ex, LaserType which);

		/// <summary>
		/// Values are tested with bitwise AND, so a combined IR | Red value would write both lasers
		/// in one pass; the buttons only ever pass a single flag.
		/// </summary>
		[Flags]
		enum LaserType
		{
			IR = 1,
			Red = 2,
		}

		/// <summary>
		/// Index 0 is IR and index 1 is Red, and _existing and _delta use the same indexing.
		/// </summary>
		FocusConstants[] _results;
		/// <summary>
		/// Filled in the Load handler; all entries are set to null if reading config fails, and
		/// FillFocusConstantValues then leaves the matching boxes empty.
		/// </summary>
		FocusConstants[] _existing = new FocusConstants[2];
		FocusConstants[] _delta = new FocusConstants[2];

		FocusConstantMeasurementList _measurements;
		/// <summary>
		/// Set only after a successful apply; these flags drive the close prompt, the Apply button
		/// states and the column labels.
		/// </summary>
		bool _appliedIR;
		bool _appliedRed;

		/// <summary>
		/// The order matters to FillFocusConstantValues: A, B, C, RMS, fit-error chart, focus-table
		/// chart.
		/// </summary>
		readonly Control[] _irValueCtrls;
		readonly Control[] _redValueCtrls;
		/// <summary>
		/// Only three entries, so FillFocusConstantValues fills A, B and C and skips RMS and the
		/// charts.
		/// </summary>
		readonly Control[] _irExistingCtrls;
		readonly Control[] _redExistingCtrls;
		readonly Control[] _irDeltaCtrls;
		readonly Control[] _redDeltaCtrls;

		#region Ctor
		/// <summary>
		/// The measurements are read and the constants computed before the controls exist; both are
		/// used right after InitializeComponent.
		/// </summary>
		public FocusConstantsCalcResultsForm(string filename)
		{
			_measurements = new FocusConstantMeasurementList();
			_measurements.Read(filename, false);
			_results = _measurements.CalculateConstants(false);

			InitializeComponent();
			// The legend belongs to the plot tabs, and tab 0 is the Summary tab.
			pictureBoxLegendIR.Visible = tabControl1.SelectedIndex != 0;

			_irValueCtrls = new Control[] { txtIR_A, txtIR_B, txtIR_C, txtIR_RMS, chartIRFitError, chartIRFocusTable };
			_redValueCtrls = new Control[] { txtRed_A, txtRed_B, txtRed_C, txtRed_RMS, chartRedFitError, chartRedFocusTable };

			_irExistingCtrls = new Control[] { txtIR_ExistA, txtIR_ExistB, txtIR_ExistC };
			_redExistingCtrls = new Control[] { txtRed_ExistA, txtRed_ExistB, txtRed_ExistC };

			_irDeltaCtrls = new Control[] { txtIR_DeltaA, txtIR_DeltaB, txtIR_DeltaC };
			_redDeltaCtrls = new Control[] { txtRed_DeltaA, txtRed_DeltaB, txtRed_DeltaC };

			FillFocusConstantValues(_results[0], _irValueCtrls);
			FillFocusConstantValues(_results[1], _redValueCtrls);

			// Example: an RMS of 0.025 shows yellow for IR (above 0.02) but would show green for
			// Red (at or below 0.03).
			if (_results[0].RMS <= c_IRPassThreshold)
				txtIR_RMS.BackColor = Color.FromArgb(255, 128, 255, 128);
			else
				txtIR_RMS.BackColor = Color.FromArgb(255, 255, 255, 128);

			if (_results[1].RMS <= c_RedPassThreshold)
				txtRed_RMS.BackColor = Color.FromArgb(255, 128, 255, 128);
			else
				txtRed_RMS.BackColor = Color.FromArgb(255, 255, 255, 128);
		}
		#endregion

		#region Properties/Methods
		public override System.Resources.ResourceManager GetResources()
		{
			// Builds a resource manager for this project's Resources, located through the assembly
			// that contains SignalProcessingFormMV300.
			return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", typeof(SignalProcessingFormMV300).Assembly);
		}

		public string GetLocalStr(string strID)
		{
			return Localizer.GetLocalStr(strID);
		}

		/// <summary>
		/// A null set returns at once, leaving the boxes as they were. Values are shown with six
		/// decimals. Arrays longer than three also get RMS, and arrays longer than four also get
		/// both charts built from every measurement.
		/// </summary>
		void FillFocusConstantValues(FocusConstants constants, Control[] txts)
		{
			if (constants == null)
				return;

			txts[0].Text = string.Format("{0:F6}", constants.A);
			txts[1].Text = string.Format("{0:F6}", constants.B);
			txts[2].Text = string.Format("{0:F6}", constants.C);

			if (txts.Length > 3)
				txts[3].Text = string.Format("{0:F6}", constants.RMS);

			if (txts.Length > 4)
			{
				float[] xs = new float[_measurements.Count];
				float[] calc = new float[_measurements.Count];
				float[] measured = new float[_measurements.Count];
				float[] error = new float[_measurements.Count];

				for (int i = 0; i < _measurements.Count; ++i)
				{
					xs[i] = (float)_measurements[i].Range;

					// Model value is A / (range + B) + C. Example: A=100, B=10, C=2 and range 40
					// give 100/50 + 2 = 4.
					float denom = xs[i] + (float)constants.B;
					// A zero denominator is replaced by 1, so that point plots as A + C instead of
					// infinity.
					if (denom == 0)
						denom = 1;	//lame, but can't plot infinity

					calc[i] = (float)constants.A / denom + (float)constants.C;
					// The caller is recognised by its fit-error chart: the IR chart selects the IR
					// stage readings, and any other chart selects the Red readings.
					measured[i] = (txts[4] == chartIRFitError) ? _measurements[i].IRStage : _measurements[i].RedStage;
					// The error is positive when the measured stage is above the model.
					error[i] = measured[i] - calc[i];
				}

				((ChartCtrl)txts[4]).SetXYData(xs, error, true);

				((ChartCtrl)txts[5]).ResetChart(2);
				((ChartCtrl)txts[5]).SetXYData(xs, calc, true);
				((ChartCtrl)txts[5]).SetXYData(xs, measured, true);
				// Each call with charts replaces the legend image, so after the constructor it is
				// built from the Red chart; both charts use the same two series names.
				pictureBoxLegendIR.Image = ((ChartCtrl)txts[5]).GenerateLegendBitmap(new string[] { "Calculated", "Measured" });
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Asks for confirmation only for a laser that has not been applied; answering No keeps the
		/// dialog open. If both were applied, it closes with OK without asking.
		/// </summary>
		void btnClose_Click(object sender, EventArgs e)
		{
			if (!_appliedIR && !_appliedRed)
			{
				if (DialogResult.No == MessageBox.Show(Resources.NewFocusConstantsNotAppliedToRedOrIR,
						Resources.ConfirmClose, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
					return;
			}
			else if (!_appliedIR)
			{
				if (DialogResult.No == MessageBox.Show(Resources.NewFocusConstantsNotAppliedToIR,
						Resources.ConfirmClose, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
					return;
			}
			else if (!_appliedRed)
			{
				if (DialogResult.No == MessageBox.Show(Resources.NewFocusConstantsNotAppliedToRed,
						Resources.ConfirmClose, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
					return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		void btnApplyIR_Click(object sender, EventArgs e)
		{
			ApplyFocusConstants(LaserType.IR);
		}

		void btnApplyRed_Click(object sender, EventArgs e)
		{
			ApplyFocusConstants(LaserType.Red);
		}

		/// <summary>
		/// The work is queued before the UI is locked, so if queuing fails the user gets a message
		/// and the buttons stay as they were. OnFinished restores the UI.
		/// </summary>
		void ApplyFocusConstants(LaserType which)
		{
			if (!ThreadPool.QueueUserWorkItem(ThreadApplyFocusConstants, which))
			{
				MessageBox.Show(Resources.ApplyFocusConstants_CantScheduleClrWork, Resources.Error,
				               MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			Cursor = Cursors.AppStarting;

			btnApplyIR.Enabled = false;
			btnApplyRed.Enabled = false;
			btnClose.Enabled = false;
			btnCancel.Visible = true;
			btnCancel.Enabled = true;
		}

		/// <summary>
		/// Runs on a thread-pool thread, and the only UI access is the final BeginInvoke. It reads
		/// the scanner config, changes only the selected laser's three entries, and writes the
		/// whole config back.
		/// </summary>
		void ThreadApplyFocusConstants(object state)
		{
			LaserType which = (LaserType)state;
			ISynchronousCallWrapperInternal swri = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
			Exception failure = null;

			try
			{
				ICfgGeneric cfg = swri.GetConfig(ConfigType.Scanner, null, null);

				double calTemp, s1, s2, s3, r1, r2, r3;
				// Every condition must hold: slopes enabled, and the calibration temperature and
				// all six slopes parse with the invariant culture. Any missing or bad value
				// quietly falls through to writing the uncorrected constants.
				if (cfg.HasEntry("Focus", "EnableFocusConstantSlopes") &&
					cfg["Focus", "EnableFocusConstantSlopes"].ToLower() == "true" &&
					double.TryParse(cfg["Focus", "FocusConstantCalTemp"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out calTemp) &&
					double.TryParse(cfg["Focus", "IrFocusConstSlope1"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out s1) &&
					double.TryParse(cfg["Focus", "IrFocusConstSlope2"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out s2) &&
					double.TryParse(cfg["Focus", "IrFocusConstSlope3"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out s3) &&
					double.TryParse(cfg["Focus", "RedFocusConstSlope1"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out r1) &&
					double.TryParse(cfg["Focus", "RedFocusConstSlope2"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out r2) &&
					double.TryParse(cfg["Focus", "RedFocusConstSlope3"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out r3))
				{
					//do temperature-related calcs
					ITxnClrEnvironment txnEnv = swri.GetEnvironment(null, null);
					// Example: a calibration temperature of 25 and a head at 30 give deltaT = -5;
					// with A=100 and slope 0.2 the stored IrFocusConst1 is 100 + (-5 × 0.2) =
					// 99.000000.
					double deltaT = calTemp - txnEnv.TemperatureHead;

					if ((which & LaserType.IR) != 0)
					{
						cfg["Focus", "IrFocusConst1"] = (_results[0].A + deltaT * s1).ToString("F6", CultureInfo.InvariantCulture);
						cfg["Focus", "IrFocusConst2"] = (_results[0].B + deltaT * s2).ToString("F6", CultureInfo.InvariantCulture);
						cfg["Focus", "IrFocusConst3"] = (_results[0].C + deltaT * s3).ToString("F6", CultureInfo.InvariantCulture);
					}

					if ((which & LaserType.Red) != 0)
					{
						cfg["Focus", "RedFocusConst1"] = (_results[1].A + deltaT * r1).ToString("F6", CultureInfo.InvariantCulture);
						cfg["Focus", "RedFocusConst2"] = (_results[1].B + deltaT * r2).ToString("F6", CultureInfo.InvariantCulture);
						cfg["Focus", "RedFocusConst3"] = (_results[1].C + deltaT * r3).ToString("F6", CultureInfo.InvariantCulture);
					}
				}
				else
				{
					if ((which & LaserType.IR) != 0)
					{
						cfg["Focus", "IrFocusConst1"] = _results[0].A.ToString("F6", CultureInfo.InvariantCulture);
						cfg["Focus", "IrFocusConst2"] = _results[0].B.ToString("F6", CultureInfo.InvariantCulture);
						cfg["Focus", "IrFocusConst3"] = _results[0].C.ToString("F6", CultureInfo.InvariantCulture);
					}

					if ((which & LaserType.Red) != 0)
					{
						cfg["Focus", "RedFocusConst1"] = _results[1].A.ToString("F6", CultureInfo.InvariantCulture);
						cfg["Focus", "RedFocusConst2"] = _results[1].B.ToString("F6", CultureInfo.InvariantCulture);
						cfg["Focus", "RedFocusConst3"] = _results[1].C.ToString("F6", CultureInfo.InvariantCulture);
					}
				}

				// The full config object goes back, so entries not changed above are written with
				// the values just read.
				swri.SetConfig(cfg, null, null);
			}
			catch (Exception ex)
			{
				// The exception is kept and handed to the UI thread instead of being thrown on the
				// worker.
				MError.Dismiss("Passing set config error back to dialog", ex);
				failure = ex;
			}

			// Posted in both the success and the failure case, so OnFinished gets to unlock the
			// buttons.
			BeginInvoke(new FinishedCallback(OnFinished), failure, which);
		}

		/// <summary>
		/// Runs on the UI thread. After a success, the applied laser's "new" column is relabelled
		/// Current and its old column Previous. Apply stays disabled for lasers already applied.
		/// </summary>
		void OnFinished(Exception ex, LaserType which)
		{
			Cursor = Cursors.Default;
			btnClose.Enabled = true;
			btnCancel.Visible = false;

			if (ex == null)
			{
				if ((which & LaserType.IR) != 0)
					_appliedIR = true;

				if ((which & LaserType.Red) != 0)
					_appliedRed = true;

				MessageBox.Show(Resources.SuccessfullyAppliedFocusConstants, Resources.Success,
				                MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show(Resources.FailureApplyingFocusConstants + "\n\n" + MError.GetFullMessage(ex),
				                Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			btnApplyIR.Enabled = !_appliedIR;
			btnApplyRed.Enabled = !_appliedRed;

			lblIRNew.Text = _appliedIR ? Resources.Current : Resources.New;
			lblRedNew.Text = _appliedRed ? Resources.Current : Resources.New;

			lblIRExisting.Text = _appliedIR ? Resources.Previous : Resources.Current;
			lblRedExisting.Text = _appliedRed ? Resources.Previous : Resources.Current;
		}

		/// <summary>
		/// Disabled so StopAll is not sent twice; the rest of the UI waits for OnFinished.
		/// </summary>
		void btnCancel_Click(object sender, EventArgs e)
		{
			btnCancel.Enabled = false;
			_controller.StopAll();
		}

		/// <summary>
		/// A failure while getting or parsing any of the six entries blanks both the existing and
		/// the delta boxes for both lasers.
		/// </summary>
		void FocusConstantsCalcResultsForm_Load(object sender, EventArgs e)
		{
			//fill in existing constants

			ISynchronousCallWrapperInternal swri = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;

			try
			{
				ICfgGeneric cfg = swri.GetConfig(ConfigType.Scanner, null, null);

				_existing[0] = new FocusConstants(double.Parse(cfg["Focus", "IrFocusConst1"], CultureInfo.InvariantCulture),
				    double.Parse(cfg["Focus", "IrFocusConst2"], CultureInfo.InvariantCulture), double.Parse(cfg["Focus", "IrFocusConst3"], CultureInfo.InvariantCulture));
				_existing[1] = new FocusConstants(double.Parse(cfg["Focus", "RedFocusConst1"], CultureInfo.InvariantCulture),
				    double.Parse(cfg["Focus", "RedFocusConst2"], CultureInfo.InvariantCulture), double.Parse(cfg["Focus", "RedFocusConst3"], CultureInfo.InvariantCulture));

				// Delta is new minus existing; for example, a new A of 99.5 against an existing
				// 100 shows -0.500000.
				for (int i = 0; i < 2; ++i)
					_delta[i] = new FocusConstants(_results[i].A - _existing[i].A, _results[i].B - _existing[i].B, _results[i].C - _existing[i].C);
			}
			catch (Exception ex)
			{
				_existing[0] = _existing[1] = _delta[0] = _delta[1] = null;
				MError.Dismiss("Could not retrieve existing focus constants.", ex);
			}

			FillFocusConstantValues(_existing[0], _irExistingCtrls);
			FillFocusConstantValues(_existing[1], _redExistingCtrls);

			FillFocusConstantValues(_delta[0], _irDeltaCtrls);
			FillFocusConstantValues(_delta[1], _redDeltaCtrls);
		}

		void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same rule as in the constructor: the legend is hidden on the Summary tab.
			pictureBoxLegendIR.Visible = tabControl1.SelectedIndex != 0;
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private GroupBox groupBox4;
		private TextBox txtIR_ExistC;
		private TextBox txtIR_ExistB;
		private TextBox txtIR_ExistA;
		private TextBox txtIR_RMS;
		private TextBox txtIR_C;
		private TextBox txtIR_B;
		private TextBox txtIR_A;
		private Label label13;
		private Label label12;
		private Label label11;
		private Label label10;
		private Label lblIRNew;
		private Label lblIRExisting;
		private ChartCtrl chartIRFocusTable;
		private ChartCtrl chartIRFitError;
		private TabControl tabControl1;
		private TabPage tabPageSummary;
		private TabPage tabPageIRPlots;
		private TabPage tabPageRedPlots;
		private ChartCtrl chartRedFitError;
		private ChartCtrl chartRedFocusTable;
		private SplitContainer splitContainer2;
		private SplitContainer splitContainer1;
		private Button btnClose;
		private Button btnApplyRed;
		private Button btnApplyIR;
		private Button btnCancel;
		private SplitContainer splitContainer3;
		private GroupBox groupBox1;
		private TextBox txtRed_ExistC;
		private TextBox txtRed_ExistB;
		private TextBox txtRed_ExistA;
		private TextBox txtRed_RMS;
		private TextBox txtRed_C;
		private TextBox txtRed_B;
		private TextBox txtRed_A;
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private Label lblRedNew;
		private Label lblRedExisting;
		private TextBox txtIR_DeltaC;
		private TextBox txtIR_DeltaB;
		private TextBox txtIR_DeltaA;
		private Label label14;
		private TextBox txtRed_DeltaC;
		private TextBox txtRed_DeltaB;
		private TextBox txtRed_DeltaA;
		private Label label7;
		private PictureBox pictureBoxLegendIR;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// btnClose is both AcceptButton and CancelButton, so Enter and Escape also go through
		/// btnClose_Click. btnCancel starts hidden and is shown only while an apply is running.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FocusConstantsCalcResultsForm));
			this.groupBox4 = new GroupBox();
			this.txtIR_DeltaC = new TextBox();
			this.txtIR_DeltaB = new TextBox();
			this.txtIR_DeltaA = new TextBox();
			this.label14 = new Label();
			this.btnApplyIR = new Button();
			this.txtIR_ExistC = new TextBox();
			this.txtIR_ExistB = new TextBox();
			this.txtIR_ExistA = new TextBox();
			this.txtIR_RMS = new TextBox();
			this.txtIR_C = new TextBox();
			this.txtIR_B = new TextBox();
			this.txtIR_A = new TextBox();
			this.label13 = new Label();
			this.label12 = new Label();
			this.label11 = new Label();
			this.label10 = new Label();
			this.lblIRNew = new Label();
			this.lblIRExisting = new Label();
			this.btnApplyRed = new Button();
			this.chartIRFocusTable = new ChartCtrl();
			this.chartIRFitError = new ChartCtrl();
			this.tabControl1 = new TabControl();
			this.tabPageSummary = new TabPage();
			this.splitContainer3 = new SplitContainer();
			this.groupBox1 = new GroupBox();
			this.txtRed_DeltaC = new TextBox();
			this.txtRed_DeltaB = new TextBox();
			this.txtRed_DeltaA = new TextBox();
			this.label7 = new Label();
			this.txtRed_ExistC = new TextBox();
			this.txtRed_ExistB = new TextBox();
			this.txtRed_ExistA = new TextBox();
			this.txtRed_RMS = new TextBox();
			this.txtRed_C = new TextBox();
			this.txtRed_B = new TextBox();
			this.txtRed_A = new TextBox();
			this.label1 = new Label();
			this.label2 = new Label();
			this.label3 = new Label();
			this.label4 = new Label();
			this.lblRedNew = new Label();
			this.lblRedExisting = new Label();
			this.tabPageIRPlots = new TabPage();
			this.splitContainer2 = new SplitContainer();
			this.tabPageRedPlots = new TabPage();
			this.splitContainer1 = new SplitContainer();
			this.chartRedFitError = new ChartCtrl();
			this.chartRedFocusTable = new ChartCtrl();
			this.btnClose = new Button();
			this.btnCancel = new Button();
			this.pictureBoxLegendIR = new PictureBox();
			this.groupBox4.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageSummary.SuspendLayout();
			((ISupportInitialize)(this.splitContainer3)).BeginInit();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPageIRPlots.SuspendLayout();
			((ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.tabPageRedPlots.SuspendLayout();
			((ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((ISupportInitialize)(this.pictureBoxLegendIR)).BeginInit();
			this.SuspendLayout();
			//
			// groupBox4
			//
			this.groupBox4.Controls.Add(this.txtIR_DeltaC);
			this.groupBox4.Controls.Add(this.txtIR_DeltaB);
			this.groupBox4.Controls.Add(this.txtIR_DeltaA);
			this.groupBox4.Controls.Add(this.label14);
			this.groupBox4.Controls.Add(this.btnApplyIR);
			this.groupBox4.Controls.Add(this.txtIR_ExistC);
			this.groupBox4.Controls.Add(this.txtIR_ExistB);
			this.groupBox4.Controls.Add(this.txtIR_ExistA);
			this.groupBox4.Controls.Add(this.txtIR_RMS);
			this.groupBox4.Controls.Add(this.txtIR_C);
			this.groupBox4.Controls.Add(this.txtIR_B);
			this.groupBox4.Controls.Add(this.txtIR_A);
			this.groupBox4.Controls.Add(this.label13);
			this.groupBox4.Controls.Add(this.label12);
			this.groupBox4.Controls.Add(this.label11);
			this.groupBox4.Controls.Add(this.label10);
			this.groupBox4.Controls.Add(this.lblIRNew);
			this.groupBox4.Controls.Add(this.lblIRExisting);
			this.groupBox4.Dock = DockStyle.Fill;
			this.groupBox4.Location = new Point(0, 0);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new Size(294, 228);
			this.groupBox4.TabIndex = 13;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "IR Results";
			//
			// txtIR_DeltaC
			//
			this.txtIR_DeltaC.Location = new Point(200, 86);
			this.txtIR_DeltaC.Name = "txtIR_DeltaC";
			this.txtIR_DeltaC.ReadOnly = true;
			this.txtIR_DeltaC.Size = new Size(76, 20);
			this.txtIR_DeltaC.TabIndex = 23;
			this.txtIR_DeltaC.TextAlign = HorizontalAlignment.Right;
			//
			// txtIR_DeltaB
			//
			this.txtIR_DeltaB.Location = new Point(200, 60);
			this.txtIR_DeltaB.Name = "txtIR_DeltaB";
			this.txtIR_DeltaB.ReadOnly = true;
			this.txtIR_DeltaB.Size = new Size(76, 20);
			this.txtIR_DeltaB.TabIndex = 24;
			this.txtIR_DeltaB.TextAlign = HorizontalAlignment.Right;
			//
			// txtIR_DeltaA
			//
			this.txtIR_DeltaA.Location = new Point(200, 36);
			this.txtIR_DeltaA.Name = "txtIR_DeltaA";
			this.txtIR_DeltaA.ReadOnly = true;
			this.txtIR_DeltaA.Size = new Size(76, 20);
			this.txtIR_DeltaA.TabIndex = 21;
			this.txtIR_DeltaA.TextAlign = HorizontalAlignment.Right;
			//
			// label14
			//
			this.label14.AutoSize = true;
			this.label14.Location = new Point(217, 13);
			this.label14.Name = "label14";
			this.label14.Size = new Size(32, 13);
			this.label14.TabIndex = 20;
			this.label14.Text = "Delta";
			//
			// btnApplyIR
			//
			this.btnApplyIR.Location = new Point(43, 138);
			this.btnApplyIR.Name = "btnApplyIR";
			this.btnApplyIR.Size = new Size(183, 23);
			this.btnApplyIR.TabIndex = 19;
			this.btnApplyIR.Text = "Apply IR Constants To LR";
			this.btnApplyIR.UseVisualStyleBackColor = true;
			this.btnApplyIR.Click += new EventHandler(this.btnApplyIR_Click);
			//
			// txtIR_ExistC
			//
			this.txtIR_ExistC.Location = new Point(120, 86);
			this.txtIR_ExistC.Name = "txtIR_ExistC";
			this.txtIR_ExistC.ReadOnly = true;
			this.txtIR_ExistC.Size = new Size(76, 20);
			this.txtIR_ExistC.TabIndex = 2;
			this.txtIR_ExistC.TextAlign = HorizontalAlignment.Right;
			//
			// txtIR_ExistB
			//
			this.txtIR_ExistB.Location = new Point(120, 60);
			this.txtIR_ExistB.Name = "txtIR_ExistB";
			this.txtIR_ExistB.ReadOnly = true;
			this.txtIR_ExistB.Size = new Size(76, 20);
			this.txtIR_ExistB.TabIndex = 2;
			this.txtIR_ExistB.TextAlign = HorizontalAlignment.Right;
			//
			// txtIR_ExistA
			//
			this.txtIR_ExistA.Location = new Point(120, 36);
			this.txtIR_ExistA.Name = "txtIR_ExistA";
			this.txtIR_ExistA.ReadOnly = true;
			this.txtIR_ExistA.Size = new Size(76, 20);
			this.txtIR_ExistA.TabIndex = 2;
			this.txtIR_ExistA.TextAlign = HorizontalAlignment.Right;
			//
			// txtIR_RMS
			//
			this.txtIR_RMS.BackColor = Color.FromArgb(((byte)(128)), ((byte)(255)), ((byte)(128)));
			this.txtIR_RMS.Location = new Point(41, 112);
			this.txtIR_RMS.Name = "txtIR_RMS";
			this.txtIR_RMS.ReadOnly = true;
			this.txtIR_RMS.Size = new Size(76, 20);
			this.txtIR_RMS.TabIndex = 2;
			this.txtIR_RMS.TextAlign = HorizontalAlignment.Right;
			//
			// txtIR_C
			//
			this.txtIR_C.Location = new Point(41, 86);
			this.txtIR_C.Name = "txtIR_C";
			this.txtIR_C.ReadOnly = true;
			this.txtIR_C.Size = new Size(76, 20);
			this.txtIR_C.TabIndex = 2;
			this.txtIR_C.TextAlign = HorizontalAlignment.Right;
			//
			// txtIR_B
			//
			this.txtIR_B.Location = new Point(41, 60);
			this.txtIR_B.Name = "txtIR_B";
			this.txtIR_B.ReadOnly = true;
			this.txtIR_B.Size = new Size(76, 20);
			this.txtIR_B.TabIndex = 2;
			this.txtIR_B.TextAlign = HorizontalAlignment.Right;
			//
			// txtIR_A
			//
			this.txtIR_A.Location = new Point(41, 36);
			this.txtIR_A.Name = "txtIR_A";
			this.txtIR_A.ReadOnly = true;
			this.txtIR_A.Size = new Size(76, 20);
			this.txtIR_A.TabIndex = 2;
			this.txtIR_A.TextAlign = HorizontalAlignment.Right;
			//
			// label13
			//
			this.label13.AutoSize = true;
			this.label13.Location = new Point(9, 115);
			this.label13.Name = "label13";
			this.label13.Size = new Size(31, 13);
			this.label13.TabIndex = 1;
			this.label13.Text = "RMS";
			//
			// label12
			//
			this.label12.AutoSize = true;
			this.label12.Location = new Point(9, 89);
			this.label12.Name = "label12";
			this.label12.Size = new Size(14, 13);
			this.label12.TabIndex = 1;
			this.label12.Text = "C";
			//
			// label11
			//
			this.label11.AutoSize = true;
			this.label11.Location = new Point(9, 63);
			this.label11.Name = "label11";
			this.label11.Size = new Size(14, 13);
			this.label11.TabIndex = 1;
			this.label11.Text = "B";
			//
			// label10
			//
			this.label10.AutoSize = true;
			this.label10.Location = new Point(9, 39);
			this.label10.Name = "label10";
			this.label10.Size = new Size(14, 13);
			this.label10.TabIndex = 1;
			this.label10.Text = "A";
			//
			// lblIRNew
			//
			this.lblIRNew.AutoSize = true;
			this.lblIRNew.Location = new Point(67, 13);
			this.lblIRNew.Name = "lblIRNew";
			this.lblIRNew.Size = new Size(29, 13);
			this.lblIRNew.TabIndex = 1;
			this.lblIRNew.Text = "New";
			//
			// lblIRExisting
			//
			this.lblIRExisting.AutoSize = true;
			this.lblIRExisting.Location = new Point(137, 13);
			this.lblIRExisting.Name = "lblIRExisting";
			this.lblIRExisting.Size = new Size(41, 13);
			this.lblIRExisting.TabIndex = 1;
			this.lblIRExisting.Text = "Current";
			//
			// btnApplyRed
			//
			this.btnApplyRed.Location = new Point(43, 138);
			this.btnApplyRed.Name = "btnApplyRed";
			this.btnApplyRed.Size = new Size(183, 23);
			this.btnApplyRed.TabIndex = 20;
			this.btnApplyRed.Text = "Apply Red Constants To LR";
			this.btnApplyRed.UseVisualStyleBackColor = true;
			this.btnApplyRed.Click += new EventHandler(this.btnApplyRed_Click);
			//
			// chartIRFocusTable
			//
			this.chartIRFocusTable.BackColor = SystemColors.Window;
			this.chartIRFocusTable.Dock = DockStyle.Fill;
			this.chartIRFocusTable.Location = new Point(0, 0);
			this.chartIRFocusTable.Markers = false;
			this.chartIRFocusTable.MinXAxisMax = 0;
			this.chartIRFocusTable.Name = "chartIRFocusTable";
			this.chartIRFocusTable.Size = new Size(289, 224);
			this.chartIRFocusTable.TabIndex = 14;
			this.chartIRFocusTable.Title = "IR - Focus Table";
			this.chartIRFocusTable.XAxisLabel = "Range";
			this.chartIRFocusTable.XAxisLimitsBuffer = 0;
			this.chartIRFocusTable.YAxisLabel = "Focus Position";
			//
			// chartIRFitError
			//
			this.chartIRFitError.BackColor = SystemColors.Window;
			this.chartIRFitError.Dock = DockStyle.Fill;
			this.chartIRFitError.Location = new Point(0, 0);
			this.chartIRFitError.Markers = false;
			this.chartIRFitError.MinXAxisMax = 0;
			this.chartIRFitError.Name = "chartIRFitError";
			this.chartIRFitError.Size = new Size(290, 224);
			this.chartIRFitError.TabIndex = 15;
			this.chartIRFitError.Title = "IR - Fit Error";
			this.chartIRFitError.XAxisLabel = "Range";
			this.chartIRFitError.XAxisLimitsBuffer = 0;
			this.chartIRFitError.YAxisLabel = "Error";
			//
			// tabControl1
			//
			this.tabControl1.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right);
			this.tabControl1.Controls.Add(this.tabPageSummary);
			this.tabControl1.Controls.Add(this.tabPageIRPlots);
			this.tabControl1.Controls.Add(this.tabPageRedPlots);
			this.tabControl1.Location = new Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size(605, 260);
			this.tabControl1.TabIndex = 16;
			this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
			//
			// tabPageSummary
			//
			this.tabPageSummary.Controls.Add(this.splitContainer3);
			this.tabPageSummary.Location = new Point(4, 22);
			this.tabPageSummary.Name = "tabPageSummary";
			this.tabPageSummary.Padding = new Padding(3);
			this.tabPageSummary.Size = new Size(597, 234);
			this.tabPageSummary.TabIndex = 0;
			this.tabPageSummary.Text = "Summary";
			this.tabPageSummary.UseVisualStyleBackColor = true;
			//
			// splitContainer3
			//
			this.splitContainer3.Dock = DockStyle.Fill;
			this.splitContainer3.Location = new Point(3, 3);
			this.splitContainer3.Name = "splitContainer3";
			//
			// splitContainer3.Panel1
			//
			this.splitContainer3.Panel1.Controls.Add(this.groupBox4);
			//
			// splitContainer3.Panel2
			//
			this.splitContainer3.Panel2.Controls.Add(this.groupBox1);
			this.splitContainer3.Size = new Size(591, 228);
			this.splitContainer3.SplitterDistance = 294;
			this.splitContainer3.TabIndex = 0;
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.txtRed_DeltaC);
			this.groupBox1.Controls.Add(this.txtRed_DeltaB);
			this.groupBox1.Controls.Add(this.txtRed_DeltaA);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.btnApplyRed);
			this.groupBox1.Controls.Add(this.txtRed_ExistC);
			this.groupBox1.Controls.Add(this.txtRed_ExistB);
			this.groupBox1.Controls.Add(this.txtRed_ExistA);
			this.groupBox1.Controls.Add(this.txtRed_RMS);
			this.groupBox1.Controls.Add(this.txtRed_C);
			this.groupBox1.Controls.Add(this.txtRed_B);
			this.groupBox1.Controls.Add(this.txtRed_A);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.lblRedNew);
			this.groupBox1.Controls.Add(this.lblRedExisting);
			this.groupBox1.Dock = DockStyle.Fill;
			this.groupBox1.Location = new Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(293, 228);
			this.groupBox1.TabIndex = 14;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Red Results";
			//
			// txtRed_DeltaC
			//
			this.txtRed_DeltaC.Location = new Point(200, 86);
			this.txtRed_DeltaC.Name = "txtRed_DeltaC";
			this.txtRed_DeltaC.ReadOnly = true;
			this.txtRed_DeltaC.Size = new Size(76, 20);
			this.txtRed_DeltaC.TabIndex = 24;
			this.txtRed_DeltaC.TextAlign = HorizontalAlignment.Right;
			//
			// txtRed_DeltaB
			//
			this.txtRed_DeltaB.Location = new Point(200, 60);
			this.txtRed_DeltaB.Name = "txtRed_DeltaB";
			this.txtRed_DeltaB.ReadOnly = true;
			this.txtRed_DeltaB.Size = new Size(76, 20);
			this.txtRed_DeltaB.TabIndex = 25;
			this.txtRed_DeltaB.TextAlign = HorizontalAlignment.Right;
			//
			// txtRed_DeltaA
			//
			this.txtRed_DeltaA.Location = new Point(200, 36);
			this.txtRed_DeltaA.Name = "txtRed_DeltaA";
			this.txtRed_DeltaA.ReadOnly = true;
			this.txtRed_DeltaA.Size = new Size(76, 20);
			this.txtRed_DeltaA.TabIndex = 22;
			this.txtRed_DeltaA.TextAlign = HorizontalAlignment.Right;
			//
			// label7
			//
			this.label7.AutoSize = true;
			this.label7.Location = new Point(214, 13);
			this.label7.Name = "label7";
			this.label7.Size = new Size(32, 13);
			this.label7.TabIndex = 21;
			this.label7.Text = "Delta";
			//
			// txtRed_ExistC
			//
			this.txtRed_ExistC.Location = new Point(121, 86);
			this.txtRed_ExistC.Name = "txtRed_ExistC";
			this.txtRed_ExistC.ReadOnly = true;
			this.txtRed_ExistC.Size = new Size(76, 20);
			this.txtRed_ExistC.TabIndex = 2;
			this.txtRed_ExistC.TextAlign = HorizontalAlignment.Right;
			//
			// txtRed_ExistB
			//
			this.txtRed_ExistB.Location = new Point(121, 60);
			this.txtRed_ExistB.Name = "txtRed_ExistB";
			this.txtRed_ExistB.ReadOnly = true;
			this.txtRed_ExistB.Size = new Size(76, 20);
			this.txtRed_ExistB.TabIndex = 2;
			this.txtRed_ExistB.TextAlign = HorizontalAlignment.Right;
			//
			// txtRed_ExistA
			//
			this.txtRed_ExistA.Location = new Point(121, 36);
			this.txtRed_ExistA.Name = "txtRed_ExistA";
			this.txtRed_ExistA.ReadOnly = true;
			this.txtRed_ExistA.Size = new Size(76, 20);
			this.txtRed_ExistA.TabIndex = 2;
			this.txtRed_ExistA.TextAlign = HorizontalAlignment.Right;
			//
			// txtRed_RMS
			//
			this.txtRed_RMS.BackColor = Color.FromArgb(((byte)(255)), ((byte)(255)), ((byte)(128)));
			this.txtRed_RMS.Location = new Point(41, 112);
			this.txtRed_RMS.Name = "txtRed_RMS";
			this.txtRed_RMS.ReadOnly = true;
			this.txtRed_RMS.Size = new Size(76, 20);
			this.txtRed_RMS.TabIndex = 2;
			this.txtRed_RMS.TextAlign = HorizontalAlignment.Right;
			//
			// txtRed_C
			//
			this.txtRed_C.Location = new Point(41, 86);
			this.txtRed_C.Name = "txtRed_C";
			this.txtRed_C.ReadOnly = true;
			this.txtRed_C.Size = new Size(76, 20);
			this.txtRed_C.TabIndex = 2;
			this.txtRed_C.TextAlign = HorizontalAlignment.Right;
			//
			// txtRed_B
			//
			this.txtRed_B.Location = new Point(41, 60);
			this.txtRed_B.Name = "txtRed_B";
			this.txtRed_B.ReadOnly = true;
			this.txtRed_B.Size = new Size(76, 20);
			this.txtRed_B.TabIndex = 2;
			this.txtRed_B.TextAlign = HorizontalAlignment.Right;
			//
			// txtRed_A
			//
			this.txtRed_A.Location = new Point(41, 36);
			this.txtRed_A.Name = "txtRed_A";
			this.txtRed_A.ReadOnly = true;
			this.txtRed_A.Size = new Size(76, 20);
			this.txtRed_A.TabIndex = 2;
			this.txtRed_A.TextAlign = HorizontalAlignment.Right;
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new Point(9, 115);
			this.label1.Name = "label1";
			this.label1.Size = new Size(31, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "RMS";
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new Point(9, 89);
			this.label2.Name = "label2";
			this.label2.Size = new Size(14, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "C";
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new Point(9, 63);
			this.label3.Name = "label3";
			this.label3.Size = new Size(14, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "B";
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.Location = new Point(9, 39);
			this.label4.Name = "label4";
			this.label4.Size = new Size(14, 13);
			this.label4.TabIndex = 1;
			this.label4.Text = "A";
			//
			// lblRedNew
			//
			this.lblRedNew.AutoSize = true;
			this.lblRedNew.Location = new Point(60, 13);
			this.lblRedNew.Name = "lblRedNew";
			this.lblRedNew.Size = new Size(29, 13);
			this.lblRedNew.TabIndex = 1;
			this.lblRedNew.Text = "New";
			//
			// lblRedExisting
			//
			this.lblRedExisting.AutoSize = true;
			this.lblRedExisting.Location = new Point(137, 13);
			this.lblRedExisting.Name = "lblRedExisting";
			this.lblRedExisting.Size = new Size(41, 13);
			this.lblRedExisting.TabIndex = 1;
			this.lblRedExisting.Text = "Current";
			//
			// tabPageIRPlots
			//
			this.tabPageIRPlots.Controls.Add(this.splitContainer2);
			this.tabPageIRPlots.Location = new Point(4, 22);
			this.tabPageIRPlots.Name = "tabPageIRPlots";
			this.tabPageIRPlots.Padding = new Padding(3);
			this.tabPageIRPlots.Size = new Size(597, 234);
			this.tabPageIRPlots.TabIndex = 1;
			this.tabPageIRPlots.Text = "IR Plots";
			this.tabPageIRPlots.UseVisualStyleBackColor = true;
			//
			// splitContainer2
			//
			this.splitContainer2.BorderStyle = BorderStyle.Fixed3D;
			this.splitContainer2.Dock = DockStyle.Fill;
			this.splitContainer2.Location = new Point(3, 3);
			this.splitContainer2.Name = "splitContainer2";
			//
			// splitContainer2.Panel1
			//
			this.splitContainer2.Panel1.Controls.Add(this.chartIRFitError);
			//
			// splitContainer2.Panel2
			//
			this.splitContainer2.Panel2.Controls.Add(this.chartIRFocusTable);
			this.splitContainer2.Size = new Size(591, 228);
			this.splitContainer2.SplitterDistance = 294;
			this.splitContainer2.TabIndex = 0;
			//
			// tabPageRedPlots
			//
			this.tabPageRedPlots.Controls.Add(this.splitContainer1);
			this.tabPageRedPlots.Location = new Point(4, 22);
			this.tabPageRedPlots.Name = "tabPageRedPlots";
			this.tabPageRedPlots.Padding = new Padding(3);
			this.tabPageRedPlots.Size = new Size(597, 234);
			this.tabPageRedPlots.TabIndex = 2;
			this.tabPageRedPlots.Text = "Red Plots";
			this.tabPageRedPlots.UseVisualStyleBackColor = true;
			//
			// splitContainer1
			//
			this.splitContainer1.BorderStyle = BorderStyle.Fixed3D;
			this.splitContainer1.Dock = DockStyle.Fill;
			this.splitContainer1.Location = new Point(3, 3);
			this.splitContainer1.Name = "splitContainer1";
			//
			// splitContainer1.Panel1
			//
			this.splitContainer1.Panel1.Controls.Add(this.chartRedFitError);
			//
			// splitContainer1.Panel2
			//
			this.splitContainer1.Panel2.Controls.Add(this.chartRedFocusTable);
			this.splitContainer1.Size = new Size(591, 228);
			this.splitContainer1.SplitterDistance = 294;
			this.splitContainer1.TabIndex = 0;
			//
			// chartRedFitError
			//
			this.chartRedFitError.BackColor = SystemColors.Window;
			this.chartRedFitError.Dock = DockStyle.Fill;
			this.chartRedFitError.Location = new Point(0, 0);
			this.chartRedFitError.Markers = false;
			this.chartRedFitError.MinXAxisMax = 0;
			this.chartRedFitError.Name = "chartRedFitError";
			this.chartRedFitError.Size = new Size(290, 224);
			this.chartRedFitError.TabIndex = 18;
			this.chartRedFitError.Title = "Red - Fit Error";
			this.chartRedFitError.XAxisLabel = "Range";
			this.chartRedFitError.XAxisLimitsBuffer = 0;
			this.chartRedFitError.YAxisLabel = "Error";
			//
			// chartRedFocusTable
			//
			this.chartRedFocusTable.BackColor = SystemColors.Window;
			this.chartRedFocusTable.Dock = DockStyle.Fill;
			this.chartRedFocusTable.Location = new Point(0, 0);
			this.chartRedFocusTable.Markers = false;
			this.chartRedFocusTable.MinXAxisMax = 0;
			this.chartRedFocusTable.Name = "chartRedFocusTable";
			this.chartRedFocusTable.Size = new Size(289, 224);
			this.chartRedFocusTable.TabIndex = 17;
			this.chartRedFocusTable.Title = "Red - Focus Table";
			this.chartRedFocusTable.XAxisLabel = "Range";
			this.chartRedFocusTable.XAxisLimitsBuffer = 0;
			this.chartRedFocusTable.YAxisLabel = "Focus Position";
			//
			// btnClose
			//
			this.btnClose.Anchor = (AnchorStyles.Bottom);
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(277, 278);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.TabIndex = 18;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			//
			// btnCancel
			//
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.Location = new Point(538, 278);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 19;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			//
			// pictureBoxLegendIR
			//
			this.pictureBoxLegendIR.Anchor = (AnchorStyles.Bottom);
			this.pictureBoxLegendIR.Location = new Point(414, 271);
			this.pictureBoxLegendIR.Name = "pictureBoxLegendIR";
			this.pictureBoxLegendIR.Size = new Size(100, 39);
			this.pictureBoxLegendIR.TabIndex = 20;
			this.pictureBoxLegendIR.TabStop = false;
			//
			// FocusConstantsCalcResultsForm
			//
			this.AcceptButton = this.btnClose;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(629, 313);
			this.Controls.Add(this.pictureBoxLegendIR);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.tabControl1);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MinimumSize = new Size(600, 347);
			this.Name = "FocusConstantsCalcResultsForm";
			this.Text = "Focus Constants Calculations";
			this.Load += new EventHandler(this.FocusConstantsCalcResultsForm_Load);
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPageSummary.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel2.ResumeLayout(false);
			((ISupportInitialize)(this.splitContainer3)).EndInit();
			this.splitContainer3.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabPageIRPlots.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			((ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			this.tabPageRedPlots.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			((ISupportInitialize)(this.pictureBoxLegendIR)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
