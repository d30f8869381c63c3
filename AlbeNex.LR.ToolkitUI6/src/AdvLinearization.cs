/*
 * Shows the linearization and waveform configurations in a tabbed dialog, lets the user edit them,
 * and sends them back to the controller, either on their own (Apply) or before starting a
 * linearization run or a step-response generation. The constructor asks the controller for both
 * configurations. Controller_OnConfiguration stores each reply in _lincfg or _wavecfg and loads it
 * into the UI. The action buttons stay disabled until both replies are held. UpdateConfig(true)
 * must succeed before the configurations are sent with SetConfig. Controller events arrive off the
 * UI thread and are re-posted with BeginInvoke. Run-completion handlers are subscribed per run and
 * removed when the run ends or the form closes.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;
using System.Resources;

namespace AlbeNex.LR.ToolkitUI6
{
	internal partial class AdvLinearization : CLRFormBase
	{
		/// <summary>
		/// Linearization configuration received from the controller. It stays null until
		/// Controller_OnConfiguration stores it. UpdateConfig(true) edits this same object in
		/// place, and it is then passed to SetConfig.
		/// </summary>
		private CfgLinearization   _lincfg = null;
		/// <summary>
		/// Waveform configuration, read and written as strings through a two-part key (section,
		/// name). It is only assigned when the reply's Type is Waveform and its data is a
		/// CfgGeneric.
		/// </summary>
		private ICfgGeneric        _wavecfg = null;
		/// <summary>
		/// Cleared by EnableExecutingControls(false) while a run is in progress. While false,
		/// tabControl1_Selecting blocks tab changes, and btnStart and buttonGenerate act as Stop
		/// buttons.
		/// </summary>
		private bool               _canChangeTabs = true;

    #region LifeTime Methods 


    public AdvLinearization(IClrUIInternal ui, IClrControllerInternal controller)
    {
      // Must run first, because InitMV330UI and EnableControls touch the controls it creates.
      InitializeComponent();
      
      // The controller must be set before InitMV330UI, which reads the scanner type from its
      // session.
      this._controller = controller;
      this.UI = ui;
      InitMV330UI();

      // Actions stay disabled until Controller_OnConfiguration has received both configurations.
      EnableControls(false);

      // Both subscriptions are removed again in AdvLinearization_FormClosing.
      _controller.Session.Connection.OnDisconnect += Connection_OnDisconnect;
      _controller.OnConfiguration += Controller_OnConfiguration;
      // The two requests are sent as one group. Each reply is handled separately by
      // Controller_OnConfiguration.
      _controller.StartGroup();
      _controller.GetConfig(ConfigType.Linearization, false);
      _controller.GetConfig(ConfigType.Waveform, false);
      _controller.EndGroup();
    }



		/// <summary>Returns the resources assocated with this specific object </summary> 
		public override ResourceManager GetResources()
		{
			// Builds a new ResourceManager on each call, bound to the Properties.Resources type in
			// this form's assembly.
			return new System.Resources.ResourceManager(typeof(Properties.Resources).FullName, this.GetType().Assembly);
		}


		
    /// <summary>
    /// Passes the ID straight to Localizer.
    /// </summary>
    public string GetLocalStr(string strID)
    {
      return Localizer.GetLocalStr(strID);
    }

    /// <summary>
    /// Fits the dialog to the scanner type. The same ScannerType &gt;= LR330 test is used by
    /// UpdateConfig, so the tabs shown match the fields that get read and written. Newer scanners
    /// keep only the Linearization tab and the reduced waveform tab. Older scanners keep the full
    /// option, step-response and waveform tabs.
    /// </summary>
    private void InitMV330UI()
    {
      // The comparison uses the enum's order, so every scanner type at or after LR330 takes the
      // newer layout.
      bool bMV330 = this._controller.Session.FirmwareVersion.ScannerType >= Core.ScannerType.LR330;
      chkOperationIterateTimeConstant.Enabled = bMV330;
      chkOperationIterateInitialValue.Enabled = bMV330;
      chkOperationLinearize.Enabled = bMV330;

      // Step plotting is offered only on older scanners; UpdateConfigMV300 always writes PlotStep
      // as false.
      chkPlotStep.Visible = !bMV330;

      if (!bMV330)
      {
        // On older scanners the operation flags are fixed: the boxes are disabled, with Linearize
        // checked and the two iterate options cleared.
        this.chkOperationIterateTimeConstant.Checked = false;
        this.chkOperationIterateInitialValue.Checked = false;
        this.chkOperationLinearize.Checked = true;

        // Remove MV300 specific tabs;
        tabControl1.TabPages.Remove(tabPageWaveformOptionsMV300);
      }
      else
      {
        // Unchecking this also clears chkSRPlotStep through the mirroring handler.
        this.chkPlotStep.Checked = false;

        // Remove MV200 specific tabs
        tabControl1.TabPages.Remove(tabPageLinearizationOptions);
        // Controls on removed tabs still exist. EnableExecutingControls keeps toggling them, but
        // UpdateConfigMV300 neither reads nor writes them.
        tabControl1.TabPages.Remove(tabPageStepResponse);
        tabControl1.TabPages.Remove(tabPageWaveformOptions);
      }
    }
    /// <summary>
    /// Locks or unlocks the inputs that must not change while a run is active. Start and Generate
    /// are not touched, so they stay usable as Stop buttons. The AppStarting cursor marks the busy
    /// state.
    /// </summary>
    private void EnableExecutingControls(bool enable)
    {
      this.Cursor = enable ? Cursors.Default : Cursors.AppStarting;

      // This flag also makes the action buttons take their Stop branch while false.
      _canChangeTabs = enable;
      this.txtGoalDev.Enabled = enable;
      this.txtInTolIter.Enabled = enable;
      this.txtMaxIter.Enabled = enable;
      this.chkPlotIFM.Enabled = enable;
      this.chkPlotStep.Enabled = enable;
      this.chkPlotWaveform.Enabled = enable;
      this.chkOperationIterateInitialValue.Enabled = enable;
      this.chkOperationIterateTimeConstant.Enabled = enable;
      this.chkOperationLinearize.Enabled = enable;

      this.txtStepStride.Enabled = enable;
      this.txtStartPos.Enabled = enable;
      this.txtStepResponse.Enabled = enable;
      this.txtStepLength.Enabled = enable;
      this.txtStepHeight.Enabled = enable;
      this.chkSRPlotWaveForm.Enabled = enable;
      this.chkSRPlotIFM.Enabled = enable;
      this.chkSRPlotStep.Enabled = enable;

      this.txtNumSteps.Enabled = enable;

    }
    /// <summary>
    /// Adds the three action buttons to the toggled set. It is used when the dialog cannot act at
    /// all because a configuration is missing.
    /// </summary>
    private void EnableControls(bool enable)
    {
      this.btnStart.Enabled = enable;
      this.buttonGenerate.Enabled = enable;
      this.btnApply.Enabled = enable;
      EnableExecutingControls(enable);
    }
    /// <summary>
    /// Handles a configuration reply. If called from another thread, it re-posts itself to the UI
    /// thread and returns. On success it stores the configuration by kind and reloads the UI.
    /// Enable state is recomputed after every reply, successful or not.
    /// </summary>
    private void Controller_OnConfiguration (object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
    {
      if (InvokeRequired)
      {
        // BeginInvoke queues the call without waiting, so the controller's thread is not blocked
        // by UI work.
        BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>> (Controller_OnConfiguration), new object[] {sender, e});
        return;
      }
      if (e.Code == ClrCode.Success)
      {
        // The linearization reply is recognised by its runtime type alone. The waveform reply also
        // needs Type == Waveform.
        if (e.Txn.ConfigData is CfgLinearization)
        {
          this._lincfg = e.Txn.ConfigData as CfgLinearization;
        }
        else if (e.Txn.Type == ConfigType.Waveform &&
          e.Txn.ConfigData is CfgGeneric)
        {
          this._wavecfg = e.Txn.ConfigData as CfgGeneric;
        }
        // Reloads every configuration that is currently held, not only the new one. When the
        // second reply arrives, fields from the first are written to the UI again.
        UpdateConfig(false);
      }
      // Example: after the linearization reply only, _wavecfg is null and the controls stay
      // disabled. After the waveform reply as well, both are set and the controls are enabled.
      EnableControls(this._wavecfg != null && this._lincfg != null);
    }


    /// <summary>
    /// Grabs the settings stored in the linearization configuration and dumps
    /// them into the UI for viewing/editing.  If bUpdate is set to true then
    /// values currently in the UI are stored back to the linearization
    /// configuration.
    /// </summary>
    /// <param name="bUpdate">let the UI know to update the master configuration</param>
    private bool UpdateConfig (bool bUpdate)
    {
      // Picks the field set for the scanner type, using the same test as InitMV330UI.
      if (this._controller.Session.FirmwareVersion.ScannerType >= Core.ScannerType.LR330)
      {
        return UpdateConfigMV300(bUpdate);
      }
     return UpdateConfigMV200(bUpdate);
    }

    /// <summary>
    /// With bUpdate true, it parses each field in turn into the held configurations. At the first
    /// invalid field it shows a message and returns false; fields already parsed stay written. With
    /// bUpdate false, it copies the configurations into the controls and returns true. The
    /// linearization block runs before the waveform block, and each is skipped when its
    /// configuration is null.
    /// </summary>
    bool UpdateConfigMV200 (bool bUpdate)
    {
      if (this._lincfg != null)
      {
        if (bUpdate)
        {
          float val;
          if (!float.TryParse(this.txtGoalDev.Text, out val))
          {
            MessageBox.Show(this, Properties.Resources.InvalidErrorCriterion);
            return false;
          }
          // The UI value is scaled by 1/1000 for the configuration. Example: "5" entered becomes
          // 0.005 stored, and the load branch multiplies by 1000 to show "5" again.
          this._lincfg.ErrorCriterion = val / 1000f;

          int ival;
          if (!int.TryParse (this.txtInTolIter.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidInTolIterations);
            return false;
          }
          this._lincfg.InTolIterations = ival;

          if (!int.TryParse (this.txtMaxIter.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidMaxIters);
            return false;
          }
          this._lincfg.MaxIterations = ival;

          // The result of TryParse is ignored. On bad text, val becomes 0, so CurrentError is
          // stored as 0.
          float.TryParse (this.txtCurDev.Text, out val);
          this._lincfg.CurrentError = val / 1000f;

          this._lincfg.PlotWaveform = this.chkPlotWaveform.Checked;
          this._lincfg.PlotIFM = this.chkPlotIFM.Checked;
          // chkPlotStep mirrors chkSRPlotStep, so this also covers the Step Response tab's
          // checkbox.
          this._lincfg.PlotStep = this.chkPlotStep.Checked;

          if (!int.TryParse (this.txtUpSwpTrig.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidUpSweepTrig);
            return false;
          }
          this._lincfg.UpSweepTrigger = ival;

          if (!int.TryParse (this.txtUpSwpLng.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidUpSweepLength);
            return false;
          }
          this._lincfg.UpSweepLength = ival;

          if (!int.TryParse (this.txtDwnSwpTrig.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidDownSweepTrig);
            return false;
          }
          this._lincfg.DownSweepTrigger = ival;

          if (!int.TryParse (this.txtDwnSwpLng.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidDownSweepLength);
            return false;
          }
          this._lincfg.DownSweepLength = ival;

          if (!int.TryParse (this.textBox3.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidAuxCycles);
            return false;
          }
          this._lincfg.MaxAuxCycles = ival;

          if (!int.TryParse (this.textBox6.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidErrNorm);
            return false;
          }
          this._lincfg.ErrorNorm = ival;

          if (!int.TryParse (this.textBox5.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidStacking);
            return false;
          }
          this._lincfg.NumStack = ival;

          if (!int.TryParse (this.textBox2.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidPhaseLength);
            return false;
          }
          this._lincfg.PhaseLength = ival;

          if (!int.TryParse (this.textBox4.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidIFMAve);
            return false;
          }
          this._lincfg.NumIFMAverage = ival;

          if (!int.TryParse (this.textBox1.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidIFMFilter);
            return false;
          }
          this._lincfg.NumIFMFilter = ival;

          // textBox8 and txtStepResponse are kept equal by their TextChanged handlers, so either
          // box supplies this value. It is stored without validation.
          this._lincfg.StepResponse = this.textBox8.Text;
          this._lincfg.WaveformFilter = this.textBox7.Text;

          if (!int.TryParse (this.txtStepStride.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidStepStride);
            return false;
          }
          this._lincfg.StepStride = ival;

          if (!int.TryParse (this.txtStartPos.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidStepPos);
            return false;
          }
          this._lincfg.StepStart = ival;

          // Step height is the one step field parsed as a float; the other step fields must be
          // integers.
          if (!float.TryParse (this.txtStepHeight.Text, out val))
          {
            MessageBox.Show (this, Properties.Resources.InvalidStepHeight);
            return false;
          }
          this._lincfg.StepHeight = val;

          if (!int.TryParse (this.txtStepLength.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidStepLength);
            return false;
          }
          this._lincfg.StepLength = ival;

          if (!int.TryParse (this.txtNumSteps.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidNumSteps);
            return false;
          }
          this._lincfg.NumSteps = ival;
        }
        else
        {
          // load from the master config into the UI
          this.txtGoalDev.Text = (1000f * this._lincfg.ErrorCriterion).ToString();
          this.txtMaxIter.Text = this._lincfg.MaxIterations.ToString();
          this.txtInTolIter.Text = this._lincfg.InTolIterations.ToString();
          // Current deviation is shown ×1000, the reverse of the scaling used on save. Example:
          // 0.0125 shows as "12.5".
          this.txtCurDev.Text = (1000f * this._lincfg.CurrentError).ToString();
          // The in-tolerance and iteration counters shown are reset to 0 and 1 on every load.
          // Progress updates overwrite them during a run.
          this.txtCurInTol.Text = "0";
          this.txtCurIter.Text = "1";
          this.chkPlotWaveform.Checked = this._lincfg.PlotWaveform;
          this.chkPlotIFM.Checked = this._lincfg.PlotIFM;
          this.chkPlotStep.Checked = this._lincfg.PlotStep;

          this.txtUpSwpTrig.Text = this._lincfg.UpSweepTrigger.ToString();
          this.txtUpSwpLng.Text = this._lincfg.UpSweepLength.ToString();
          this.txtDwnSwpTrig.Text = this._lincfg.DownSweepTrigger.ToString();
          this.txtDwnSwpLng.Text = this._lincfg.DownSweepLength.ToString();
          this.textBox3.Text = this._lincfg.MaxAuxCycles.ToString();
          this.textBox6.Text = this._lincfg.ErrorNorm.ToString();
          this.textBox5.Text = this._lincfg.NumStack.ToString();
          this.textBox2.Text = this._lincfg.PhaseLength.ToString();
          this.textBox4.Text = this._lincfg.NumIFMAverage.ToString();
          this.textBox1.Text = this._lincfg.NumIFMFilter.ToString();
          this.textBox8.Text = this._lincfg.StepResponse;
          this.textBox7.Text = this._lincfg.WaveformFilter;

          this.txtStepStride.Text = this._lincfg.StepStride.ToString();
          this.txtStartPos.Text = this._lincfg.StepStart.ToString();
          this.txtStepHeight.Text = this._lincfg.StepHeight.ToString();
          this.txtStepLength.Text = this._lincfg.StepLength.ToString();
          this.txtNumSteps.Text = this._lincfg.NumSteps.ToString();
        }

      }
      // Handled whether or not _lincfg is present.
      if (this._wavecfg != null)
      {
        if (bUpdate)
        {
          int ival;
          if (!int.TryParse (this.txtWUpSwpTrig.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidWaveUpSweepStart);
            return false;
          }
          // The value is only checked as an integer; the original text is what gets stored.
          // Because int.TryParse accepts leading and trailing white space by default, " 12 "
          // passes and is saved with its spaces.
          this._wavecfg["Waveform Board", "UpSweepTrigger"] = this.txtWUpSwpTrig.Text;

          if (!int.TryParse (this.txtWUpSwpLng.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalieWaveUpSweepLength);
            return false;
          }
          this._wavecfg["Waveform Board", "UpSweepLength"] = this.txtWUpSwpLng.Text;

          if (!int.TryParse (this.txtWDwnSwpTrig.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidWaveDownSweepStart);
            return false;
          }
          this._wavecfg["Waveform Board", "DownSweepTrigger"] = this.txtWDwnSwpTrig.Text;

          if (!int.TryParse (this.txtWDwnSwpLng.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidWaveDownSweepLength);
            return false;
          }
          this._wavecfg["Waveform Board", "DownSweepLength"] = this.txtWDwnSwpLng.Text;

          // The combo index is stored as text: 0 for File, 1 for DC Value, or -1 when nothing is
          // selected.
          this._wavecfg["Waveform Board", "WaveformSource"] = this.cboxWaveformSrc.SelectedIndex.ToString();
          this._wavecfg["Waveform Board", "WaveformFile"] = this.txtWaveformFile.Text;

          if (!int.TryParse (this.txtDCValue.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidWaveDC);
            return false;
          }
          this._wavecfg["Waveform Board", "WaveformValDC"] = this.txtDCValue.Text;

          float fval;
          if (!float.TryParse (this.txtDDCMixFreq.Text, out fval))
          {
            MessageBox.Show (this, Properties.Resources.InvalidMixingFreq);
            return false;
          }
          // Checked as a float, but the entered text is stored unchanged.
          this._wavecfg["DDC Information", "MixingFrequency"] = this.txtDDCMixFreq.Text;
          this._wavecfg["DDC Information", "InputChannel"] = this.cboxDDCInChan.SelectedIndex.ToString();
          this._wavecfg["DDC Information", "SettingsFile"] = this.txtDDCSettings.Text;

          if (!float.TryParse (this.txtBoardRev.Text, out fval))
          {
            MessageBox.Show (this, Properties.Resources.InvalidBoardRev);
            return false;
          }
          this._wavecfg["Waveform Board", "Revision"] = this.txtBoardRev.Text;

          // bool.ToString writes "True" or "False". The load branch compares case-insensitively
          // with "true", so both round-trip.
          this._wavecfg["FPGA", "Enable"] = this.chkFPGAEnabled.Checked.ToString();
          // The FPGA address and code file are stored without validation, even when FPGA is
          // disabled and their boxes are greyed out.
          this._wavecfg["FPGA", "PortAddress"] = this.txtFPGAAddress.Text;
          this._wavecfg["FPGA", "CodeFile"] = this.txtFPGACodeFile.Text;

          // Value is a decimal. It is checked through its string form, so only a whole number
          // passes int.TryParse.
          if (!int.TryParse(this.numDebugLevel.Value.ToString(), out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidDebug);
            return false;
          }
          this._wavecfg["DSP", "Debug"] = this.numDebugLevel.Value.ToString();
          this._wavecfg["DSP", "ImageFile"] = this.textBox13.Text;
          this._wavecfg["DSP", "MapFile"] = this.textBox14.Text;
        }
        else
        {
          // Waveform generation options tab
          this.txtWUpSwpTrig.Text = this._wavecfg["Waveform Board", "UpSweepTrigger"];
          this.txtWUpSwpLng.Text = this._wavecfg["Waveform Board", "UpSweepLength"];
          this.txtWDwnSwpTrig.Text = this._wavecfg["Waveform Board", "DownSweepTrigger"];
          this.txtWDwnSwpLng.Text = this._wavecfg["Waveform Board", "DownSweepLength"];
          // int.Parse throws FormatException on non-numeric text. The SelectedIndex setter throws
          // for an index outside -1..count-1: 0–1 for this list, 0–7 for the DDC channel list.
          this.cboxWaveformSrc.SelectedIndex = int.Parse(this._wavecfg["Waveform Board", "WaveformSource"]);
          this.txtWaveformFile.Text = this._wavecfg["Waveform Board", "WaveformFile"];
          this.txtDCValue.Text = this._wavecfg["Waveform Board", "WaveformValDC"];
          this.txtDDCMixFreq.Text = this._wavecfg["DDC Information", "MixingFrequency"];
          this.cboxDDCInChan.SelectedIndex = int.Parse(this._wavecfg["DDC Information", "InputChannel"]);
          this.txtDDCSettings.Text = this._wavecfg["DDC Information", "SettingsFile"];
          this.txtBoardRev.Text = this._wavecfg["Waveform Board", "Revision"];
          // Any casing of "true" checks the box; every other value, including a missing one,
          // leaves it unchecked.
          this.chkFPGAEnabled.Checked = (String.Compare(this._wavecfg["FPGA", "Enable"], "true", true) == 0);
          this.txtFPGAAddress.Text = this._wavecfg["FPGA", "PortAddress"];
          this.txtFPGACodeFile.Text = this._wavecfg["FPGA", "CodeFile"];
          // NumericUpDown throws if the value lies outside its Minimum and Maximum, which are left
          // at their defaults here (0 to 100).
          this.numDebugLevel.Value = System.Convert.ToDecimal(this._wavecfg["DSP", "Debug"]);
          this.textBox13.Text = this._wavecfg["DSP", "ImageFile"];
          this.textBox14.Text = this._wavecfg["DSP", "MapFile"];
          // Enabled states are set explicitly because assigning an unchanged Checked or
          // SelectedIndex value raises no change event, so the handlers would not run.
          this.txtFPGAAddress.Enabled = this.chkFPGAEnabled.Checked;
          this.txtFPGACodeFile.Enabled = this.chkFPGAEnabled.Checked;
          this.txtDCValue.Enabled = (this.cboxWaveformSrc.SelectedIndex == 1);
          this.txtWaveformFile.Enabled = (this.cboxWaveformSrc.SelectedIndex == 0);

          // The reduced-layout combo is not loaded in this method, so this uses whatever selection
          // it already has.
          this.txtDCValueMV300.Enabled = (cboxWaveformSrcMV300.SelectedIndex == 1);
          this.txtWaveformFileMV300.Enabled = (cboxWaveformSrcMV300.SelectedIndex == 0);
        }

      }//end if wavecfg
      return true;
    }

    /// <summary>
    /// Newer-scanner counterpart of UpdateConfigMV200. It covers the goal and iteration fields, the
    /// plot flags, the three operation flags and the waveform source, file and DC value. It follows
    /// the same return and partial-write rules.
    /// </summary>
    private bool UpdateConfigMV300 (bool bUpdate)
    {
      if (this._lincfg != null)
      {
        if (bUpdate)
        {
          float val;
          if (!float.TryParse(this.txtGoalDev.Text, out val))
          {
            MessageBox.Show(this, Properties.Resources.InvalidErrorCriterion);
            return false;
          }
          this._lincfg.ErrorCriterion = val / 1000f;

          int ival;
          if (!int.TryParse (this.txtInTolIter.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidInTolIterations);
            return false;
          }
          this._lincfg.InTolIterations = ival;

          if (!int.TryParse (this.txtMaxIter.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidMaxIters);
            return false;
          }
          this._lincfg.MaxIterations = ival;

          float.TryParse (this.txtCurDev.Text, out val);
          this._lincfg.CurrentError = val / 1000f;

          this._lincfg.PlotWaveform = this.chkPlotWaveform.Checked;
          this._lincfg.PlotIFM = this.chkPlotIFM.Checked;
          // Step plotting is forced off in both directions, matching the checkbox hidden by
          // InitMV330UI.
          this._lincfg.PlotStep = false;

          this._lincfg.IterateInitialValue = this.chkOperationIterateInitialValue.Checked;
          this._lincfg.IterateTimeConstant = this.chkOperationIterateTimeConstant.Checked;
          this._lincfg.Linearize = this.chkOperationLinearize.Checked;
        }
        else
        {
          // load from the master config into the UI
          this.txtGoalDev.Text       = (1000f * this._lincfg.ErrorCriterion).ToString();
          this.txtMaxIter.Text       = this._lincfg.MaxIterations.ToString();
          this.txtInTolIter.Text     = this._lincfg.InTolIterations.ToString();
          this.txtCurDev.Text        = (1000f * this._lincfg.CurrentError).ToString();
          this.txtCurInTol.Text      = "0";
          this.txtCurIter.Text       = "1";
          this.chkPlotWaveform.Checked = this._lincfg.PlotWaveform;
          this.chkPlotIFM.Checked      = this._lincfg.PlotIFM;
          this.chkPlotStep.Checked     = false; // Can't plot the step response with the advanced dialog in the MV-300.  Must use manual configuration.
          this.chkOperationIterateInitialValue.Checked = this._lincfg.IterateInitialValue;
          this.chkOperationIterateTimeConstant.Checked = this._lincfg.IterateTimeConstant;
          this.chkOperationLinearize.Checked           = this._lincfg.Linearize;
        }

      }
      if (this._wavecfg != null)
      {
        if (bUpdate)
        {
          // Source and file are written before the DC value is checked. An invalid DC value still
          // leaves these two updated.
          this._wavecfg["Waveform Board", "WaveformSource"] = this.cboxWaveformSrcMV300.SelectedIndex.ToString();
          this._wavecfg["Waveform Board", "WaveformFile"] = this.txtWaveformFileMV300.Text;

          int ival;
          if (!int.TryParse (this.txtDCValueMV300.Text, out ival))
          {
            MessageBox.Show (this, Properties.Resources.InvalidWaveDC);
            return false;
          }
          this._wavecfg["Waveform Board", "WaveformValDC"] = this.txtDCValueMV300.Text;
        }
        else
        {
          // Same rules as the older load: int.Parse and the SelectedIndex setter throw on bad or
          // out-of-range text.
          this.cboxWaveformSrcMV300.SelectedIndex = int.Parse (this._wavecfg["Waveform Board", "WaveformSource"]);
          this.txtWaveformFileMV300.Text = this._wavecfg["Waveform Board", "WaveformFile"];
          this.txtDCValueMV300.Text = this._wavecfg["Waveform Board", "WaveformValDC"];
        }

      }//end if wavecfg
      return true;
    }

    /// <summary>
    /// A lost connection closes the dialog. Close raises FormClosing, which removes every
    /// controller subscription.
    /// </summary>
    private void Connection_OnDisconnect (object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke (new EventHandler (Connection_OnDisconnect), new object[] {sender, e});
        return;
      }

      this.Close();
    }
    private void buttonClose_Click (object sender, EventArgs e)
    {
      this.Close();
    }
    /// <summary>
    /// Removes every handler the form may have added, including the per-run ones. Removing a
    /// delegate that was never added has no effect, so this holds whether or not a run was active.
    /// </summary>
    private void AdvLinearization_FormClosing (object sender, FormClosingEventArgs e)
    {
      _controller.Session.Connection.OnDisconnect -= Connection_OnDisconnect;
      _controller.OnConfiguration -= Controller_OnConfiguration;
      _controller.OnLinearizationUpdate -= Controller_OnLinearizationUpdate;
      _controller.OnLinearization -= Controller_OnLinearization;
      _controller.OnGenerateSR -= Controller_OnGenerateSR;
      _controller.OnGenerateSRUpdate -= Controller_OnGenerateSRUpdate;
    }
    private void tabControl1_Selecting (object sender, TabControlCancelEventArgs e)
    {
      // Tab changes are refused while a run holds the controls locked.
      e.Cancel = !_canChangeTabs;
    }
    /// <summary>
    /// Starts a linearization run, or stops the active one. When idle, it validates the UI into the
    /// configurations, switches the button to Stop, locks the inputs and subscribes the progress
    /// and completion handlers. It then opens charts and sends both configurations plus the
    /// Linearize request as one group.
    /// </summary>
    private void btnStart_Click (object sender, EventArgs e)
    {
      if (_canChangeTabs)
      {
        if (!UpdateConfig(true))
        {
          return;
        }
        btnStart.Text = "Stop";
        EnableExecutingControls(false);
        _controller.OnLinearizationUpdate += Controller_OnLinearizationUpdate;
        _controller.OnLinearization += Controller_OnLinearization;
        
        // ShowCharts reads the plot flags from _lincfg, so it must follow UpdateConfig(true).
        this.ShowCharts();

        _controller.StartGroup();
        _controller.SetConfig(_lincfg);
        _controller.SetConfig(_wavecfg);
        _controller.Linearize();
        _controller.EndGroup();
      }
      else
      {
        // The button text and locked controls are restored by Controller_OnLinearization, not
        // here.
        _controller.StopAll();
      }
    }
    private void Controller_OnLinearizationUpdate(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
    {
      if (InvokeRequired)
      {
        BeginInvoke (new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(Controller_OnLinearizationUpdate), new object[]{sender,e});
        return;
      }
      
      // Progress values are shown only for successful updates. Deviation uses the same ×1000 scale
      // as the Current Deviation box.
      if (e.Success)
      {
        this.txtCurDev.Text = (e.Txn.CurDeviation * 1000f).ToString();
        this.txtStatus.Text = e.Txn.Status;
        this.txtCurInTol.Text = e.Txn.CurInTol.ToString();
        this.txtCurIter.Text = e.Txn.CurIteration.ToString();
      }
    }
    private void Controller_OnLinearization(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
    {
      if (InvokeRequired)
      {
        BeginInvoke (new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(Controller_OnLinearization), new object[]{sender,e});
        return;
      }

      // examine the txn for possible errors...

      _controller.OnLinearizationUpdate -= Controller_OnLinearizationUpdate;
      // Both run handlers are removed before the UI is restored, so the next Start subscribes them
      // once, without stacking.
      _controller.OnLinearization -= Controller_OnLinearization;
      if (e.Success)
      {
        this.txtStatus.Text = Properties.Resources.Done;
      }
      else
      {
        // The controller's error text is appended to the localized prefix.
        MessageBox.Show(this, Properties.Resources.LinearizationError + e.Error.ErrorString, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.txtStatus.Text = Properties.Resources.Failed;
      }
      btnStart.Text = "Start";
      // Unlocks inputs and tabs, which also sets _canChangeTabs, so btnStart takes its start
      // branch again.
      EnableExecutingControls(true);
    }

    /// <summary>
    /// Opens the charts the plot flags ask for, skipping any chart already open under the same
    /// name. The Step flag opens two charts and the IFM flag opens both sweep charts. Nothing
    /// happens while _lincfg or UI is null.
    /// </summary>
    private void ShowCharts()
    {
      if (this._lincfg != null && this.UI != null)
      {
        
        if (_lincfg.PlotWaveform && this.UI.FindChartNamed("Waveform") == null)
        {
          this.UI.ShowChart("Waveform");
        }
        if (_lincfg.PlotStep && this.UI.FindChartNamed ("Step Response") == null)
        {
          this.UI.ShowChart("Step Response");
        }
        if (_lincfg.PlotStep && this.UI.FindChartNamed ("Average Step Response") == null)
        {
          this.UI.ShowChart("Average Step Response");
        }
        if (_lincfg.PlotIFM)
        {
          if (this.UI.FindChartNamed ("Up Sweep IFM") == null)
          {
            this.UI.ShowChart ("Up Sweep IFM");
          }
          if (this.UI.FindChartNamed ("Down Sweep IFM") == null)
          {
            this.UI.ShowChart ("Down Sweep IFM");
          }
        }
        // Returns focus to this dialog after the charts are opened.
        this.Focus();
      }
    }
    /// <summary>
    /// The Step Response tab's plot boxes and the Linearization tab's plot boxes are kept in step
    /// in pairs. Each handler copies only when the values differ, so the reverse event stops after
    /// one hop. Example: checking chkSRPlotWaveForm sets chkPlotWaveform, whose handler then finds
    /// them equal and does nothing.
    /// </summary>
    private void chkSRPlotWaveForm_CheckedChanged (object sender, EventArgs e)
    {
      if (this.chkSRPlotWaveForm.Checked != this.chkPlotWaveform.Checked)
      {
        chkPlotWaveform.Checked = this.chkSRPlotWaveForm.Checked;
      }
    }

    private void chkSRPlotIFM_CheckedChanged (object sender, EventArgs e)
    {
      if (this.chkSRPlotIFM.Checked != this.chkPlotIFM.Checked)
      {
        chkPlotIFM.Checked = this.chkSRPlotIFM.Checked;
      }
    }

    private void chkSRPlotStep_CheckedChanged (object sender, EventArgs e)
    {
      if (this.chkSRPlotStep.Checked != this.chkPlotStep.Checked)
      {
        chkPlotStep.Checked = this.chkSRPlotStep.Checked;
      }
    }

    private void chkPlotWaveform_CheckedChanged (object sender, EventArgs e)
    {
      if (this.chkPlotWaveform.Checked != this.chkSRPlotWaveForm.Checked)
      {
        this.chkSRPlotWaveForm.Checked = this.chkPlotWaveform.Checked;
      }
    }

    private void chkPlotIFM_CheckedChanged (object sender, EventArgs e)
    {
      if (this.chkPlotIFM.Checked != this.chkSRPlotIFM.Checked)
      {
        this.chkSRPlotIFM.Checked = this.chkPlotIFM.Checked;
      }
    }

    private void chkPlotStep_CheckedChanged (object sender, EventArgs e)
    {
      if (this.chkPlotStep.Checked != this.chkSRPlotStep.Checked)
      {
        this.chkSRPlotStep.Checked = this.chkPlotStep.Checked;
      }
    }

    /// <summary>
    /// Same one-hop mirroring for the two step-response text boxes, which share the StepResponse
    /// value.
    /// </summary>
    private void txtStepResponse_TextChanged (object sender, EventArgs e)
    {
      if (this.txtStepResponse.Text != this.textBox8.Text)
      {
        this.textBox8.Text = this.txtStepResponse.Text;
      }
    }

    private void textBox8_TextChanged (object sender, EventArgs e)
    {
      if (this.textBox8.Text != this.txtStepResponse.Text)
      {
        this.txtStepResponse.Text = this.textBox8.Text;
      }
    }

    /// <summary>
    /// The address and code file are editable only while FPGA is enabled.
    /// </summary>
    private void chkFPGAEnabled_CheckedChanged (object sender, EventArgs e)
    {
      this.txtFPGAAddress.Enabled = this.chkFPGAEnabled.Checked;
      this.txtFPGACodeFile.Enabled = this.chkFPGAEnabled.Checked;
    }

    /// <summary>
    /// Index 0 (File) enables the file box and index 1 (DC Value) enables the DC box; -1 disables
    /// both.
    /// </summary>
    private void cboxWaveformSrc_SelectedIndexChanged (object sender, EventArgs e)
    {
      this.txtDCValue.Enabled = (this.cboxWaveformSrc.SelectedIndex == 1);
      this.txtWaveformFile.Enabled = (this.cboxWaveformSrc.SelectedIndex == 0);
    }

    private void cboxWaveformSrcMV300_SelectedIndexChanged (object sender, EventArgs e)
    {
      this.txtDCValueMV300.Enabled = (this.cboxWaveformSrcMV300.SelectedIndex == 1);
      this.txtWaveformFileMV300.Enabled = (this.cboxWaveformSrcMV300.SelectedIndex == 0);
    }
    /// <summary>
    /// Same start-or-stop pattern as btnStart_Click, but it requests GenerateStepResponse and opens
    /// no charts. Its handlers are removed in Controller_OnGenerateSR.
    /// </summary>
    private void buttonGenerate_Click (object sender, EventArgs e)
    {
      if (_canChangeTabs)
      {
        if (!UpdateConfig (true))
        {
          return;
        }
        buttonGenerate.Text = "Stop";
        EnableExecutingControls (false);
        _controller.OnGenerateSR += Controller_OnGenerateSR;
        _controller.OnGenerateSRUpdate += Controller_OnGenerateSRUpdate;

        _controller.StartGroup();
        _controller.SetConfig(_lincfg);
        _controller.SetConfig(_wavecfg);
        _controller.GenerateStepResponse();
        _controller.EndGroup();
      }
      else
      {
        _controller.StopAll();
      }
    }
    private void Controller_OnGenerateSR (object sender, ClrEventArgsTxn<ITxnClrGenerateSR> e)
    {
      if (InvokeRequired)
      {
        BeginInvoke (new EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> (Controller_OnGenerateSR), new object[] { sender, e });
        return;
      }

      // examine the txn for possible errors...

      _controller.OnGenerateSR -= Controller_OnGenerateSR;
      // Unsubscribed before restoring the UI, so the next Generate click subscribes each handler
      // once.
      _controller.OnGenerateSRUpdate -= Controller_OnGenerateSRUpdate;
      if (e.Success)
      {
        this.txtStatus.Text = Properties.Resources.Done;
      }
      else
      {
        MessageBox.Show (this, Properties.Resources.GenerateStepError + e.Error.ErrorString, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.txtStatus.Text = Properties.Resources.Failed;
      }
      // Restores the button label and unlocks inputs and tabs for the next run.
      buttonGenerate.Text = "Generate";
      EnableExecutingControls (true);
    }
    private void Controller_OnGenerateSRUpdate (object sender, ClrEventArgsTxn<ITxnClrGenerateSR> e)
    {
      if (InvokeRequired)
      {
        BeginInvoke (new EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> (Controller_OnGenerateSRUpdate), new object[] { sender, e });
        return;
      }

      // The status text is shown without checking e.Success.
      this.txtStatus.Text = e.Txn.Status;
    }

    /// <summary>
    /// Writes the UI into both configurations and sends them to the controller as one group,
    /// without starting a run.
    /// </summary>
    private void btnApply_Click (object sender, EventArgs e)
    {
      UpdateConfig(true);

      EnableExecutingControls (false);
      _controller.StartGroup ();
      _controller.SetConfig (_lincfg);
      _controller.SetConfig (_wavecfg);
      _controller.EndGroup ();
    }
    #endregion
  }
}
