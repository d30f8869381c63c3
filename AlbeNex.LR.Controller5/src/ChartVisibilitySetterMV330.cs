using System;
using System.Linq;
using System.Globalization;

using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;

namespace AlbeNex.LR.Controller5
{
  /// <summary>
  /// Manages the visibility PREFERENCES of the MV330 charts that are defined in Controller
  /// </summary>
  /// <seealso cref="IChartVisibilitySetter"/>
  internal class ChartVisibilitySetterMV330 : ChartVisibilitySetter
  {
    #region Construction / destruction

    /// <summary>
    /// Public parameterless constructor so the factory can create the setter with new.
    /// </summary>
    public ChartVisibilitySetterMV330() {}   // Required by ChartVisibilitySetterFactory

	  #endregion

    #region Properties

    /// <summary>
    /// Whether the object is "dirty" and needs to be saved
    /// </summary>
    /// <returns>True if the object is dirty</returns>
    public override bool IsDirty
    {
      get
      {
        // Each field is a two-slot pair: slot 0 holds the value last loaded or saved, slot 1 the
        // pending value. Dirty means any pending value differs; a new pair must be added here, in
        // Load and in Save.
        return (_linDbgLevel[0] != _linDbgLevel[1]                      || 
                _bPlotIFM[0] != _bPlotIFM[1]                            ||
                _bPlotWaveform[0] != _bPlotWaveform[1]                  || 
                _bTbShowPlots[0] != _bTbShowPlots[1]                    || 
                _bTriShowPlots[0] != _bTriShowPlots[1]                  || 
                _bAutoFocus[0] != _bAutoFocus[1]                        ||
                _nDspParmsDebug[0] != _nDspParmsDebug[1]                ||
                _bIRPowerUpSweep[0] != _bIRPowerUpSweep[1]              ||
                _bIRPowerDnSweep[0] != _bIRPowerDnSweep[1]              ||
                _bOverrideRefDnSweep[0] != _bOverrideRefDnSweep[1]      ||
                _bOverrideRefUpSweep[0] != _bOverrideRefUpSweep[1]      ||
                _bOverrideSigDnSweep[0] != _bOverrideSigDnSweep[1]      ||
                _bOverrideSigUpSweep[0] != _bOverrideSigUpSweep[1]);
      }
    }

    #endregion

    #region Public methods implementing IChartVisibilitySetter

    /// <summary>
    /// Actually implements the setting of visibility of a chart
    /// </summary>
    /// <param name="chart">The chart</param>
    /// <param name="visible">If true, chart must be made visible</param>
    /// <returns>True if chart was accepted, false otherwise</returns>
    /// <remarks>Does not apply the change immediately to the charts</remarks>
    public override bool SetVisibility(LRChart chart, bool visible, out LRChart[] otherChartsAffected)
    {
      // Edits go into slot 1 of fields that Load fills, so editing before a load would compare
      // against defaults.
      if (!_bLoaded)
        MError.Throw(Errors.VisibilitySetterNotLoaded);

      otherChartsAffected = null;

      switch (chart)
      {
        // Both charts are driven by the one PlotIFM flag, so changing either one always reports
        // both as affected.
        case LRChart.AllPower_MV330:
        case LRChart.IFM_MV330:
          _bPlotIFM[1] = visible;
          otherChartsAffected = new LRChart[] { LRChart.AllPower_MV330, LRChart.IFM_MV330 };
          break;

        case LRChart.Waveform_MV330:
          _bPlotWaveform[1] = visible;
          otherChartsAffected = null;
          break;

        // This chart is always shown: hiding it is refused (false), showing it is accepted without
        // any change.
        case LRChart.FindFocusData_MV330:
          if (!visible)
            return false;
          break;

        case LRChart.FindFocusDataAz_MV330:
          // The three find-focus charts share one ShowPlots flag; the other two are reported only
          // when the flag actually changes.
          if (_bTbShowPlots[1] != visible)
          {
            otherChartsAffected = new LRChart[] { LRChart.FindFocusDataEl_MV330, LRChart.FindFocusDataBoth_MV330};
            _bTbShowPlots[1] = visible;
          }
          break;

        case LRChart.FindFocusDataEl_MV330:
          if (_bTbShowPlots[1] != visible)
          {
            otherChartsAffected = new LRChart[] { LRChart.FindFocusDataAz_MV330, LRChart.FindFocusDataBoth_MV330 };
            _bTbShowPlots[1] = visible;
          }
          break;

        case LRChart.FindFocusDataBoth_MV330:
          if (_bTbShowPlots[1] != visible)
          {
            otherChartsAffected = new LRChart[] { LRChart.FindFocusDataAz_MV330, LRChart.FindFocusDataEl_MV330 };
            _bTbShowPlots[1] = visible;
          }
          break;

        // The three trihedral charts share one ShowPlots flag, handled the same way as the
        // find-focus group.
        case LRChart.TrihedralCircle_MV330:
          if (_bTriShowPlots[1] != visible)
          {
            otherChartsAffected = new LRChart[] { LRChart.TrihedralRange_MV330, LRChart.TrihedralQuality_MV330 };
            _bTriShowPlots[1] = visible;
          }
          break;

        case LRChart.TrihedralRange_MV330:
          if (_bTriShowPlots[1] != visible)
          {
            otherChartsAffected = new LRChart[] { LRChart.TrihedralCircle_MV330, LRChart.TrihedralQuality_MV330 };
            _bTriShowPlots[1] = visible;
          }
          break;

        case LRChart.TrihedralQuality_MV330:
          if (_bTriShowPlots[1] != visible)
          {
            otherChartsAffected = new LRChart[] { LRChart.TrihedralCircle_MV330, LRChart.TrihedralRange_MV330 };
            _bTriShowPlots[1] = visible;
          }
          break;

        case LRChart.Autofocus_MV330:
          _bAutoFocus[1] = visible;
          break;

        /*
         * IRPower charts are not as straightforward to handle as some other charts, because several 
         * charts use the same data, which compromizes caching.
         *
         * So, IRPowerPDRef_MV330 both shows/hides IRPowerPDRef_MV330 itself, and IRPowerPDSig1_MV330 (it is literally the same data)
         * While both are turned on, only IRPowerPDRef_MV330 may be turned off separately. Turning it off means:
         *  - Not hiding the data, but show the data as captured by IRPowerPDSig1_MV330 (which is the same)
         *  - On recalculation of specifications, it will connect to the chart, but not show it; likewise for IRPowerPDSig1_MV330,
         *    which will basically use the same data as IRPowerPDRef_MV330.
         *  - If IRPowerPDRef_MV330 is turned off, IRPowerPDSig1_MV330 will also be turned off; if it is subsequently turned on, 
         *    it will restore IRPowerPDRef_MV330 to on as well
         */

        case LRChart.IRPowerPDRef_MV330:
          // Ref and Sig1 charts share one down-sweep request; each has its own override flag
          // meaning "sweep on, but this chart hidden". Example: with the sweep off, showing Ref
          // turns the sweep on with Sig1 overridden; then hiding Ref, since Sig1 is overridden,
          // clears the sweep and both overrides.
          if (visible)
          {
            // Bit 6 is set when any IR power chart is shown but never cleared here, so it stays
            // set after all these charts are hidden.
            _nDspParmsDebug[1] |= 0x000040;   // Bit 6 enables IR Pwr sweep
            if (!_bIRPowerDnSweep[1])         // Turn it on if it wasn't
            {
              _bIRPowerDnSweep[1] = true;
              _bOverrideSigDnSweep[1] = true;
            }
            _bOverrideRefDnSweep[1] = false;  // Turn off the override
          }
          else if (_bIRPowerDnSweep[1])       // If chart was turned on...
          {
            // The partner is already hidden, so this was the last visible chart of the pair and
            // the whole sweep is dropped.
            if (_bOverrideSigDnSweep[1])      // If the override was on, chart wasn't last one on -> clear everything
            {
              _bIRPowerDnSweep[1] = false;    // Turn off sweep request
              _bOverrideSigDnSweep[1] = false;
              _bOverrideRefDnSweep[1] = false;
            }
            else                              // Clear it and activate override, so IRPowerPDRef_MV330 is respected
              _bOverrideRefDnSweep[1] = true;
          }
          // Always reported, even when nothing changed, because the partner's visibility depends
          // on the shared sweep flag.
          otherChartsAffected = new LRChart[] { LRChart.IRPowerPDSig1_MV330 };
          break;

        case LRChart.IRPowerPURef_MV330:
          // Same rules as the down-sweep Ref/Sig1 pair, applied to the up-sweep flags.
          if (visible)
          {
            _nDspParmsDebug[1] |= 0x000040;   // Bit 6 enables IR Pwr sweep
            if (!_bIRPowerUpSweep[1])         // Turn it on if it wasn't
            {
              _bIRPowerUpSweep[1] = true;
              _bOverrideSigUpSweep[1] = true;
            }
            _bOverrideRefUpSweep[1] = false;  // Turn off the override
          }
          else if (_bIRPowerUpSweep[1])       // If chart was turned on...
          {
            if (_bOverrideSigUpSweep[1])      // If the override was on, chart wasn't last one on -> clear everything
            {
              _bIRPowerUpSweep[1] = false;    // Turn off sweep request
              _bOverrideSigUpSweep[1] = false;
              _bOverrideRefUpSweep[1] = false;
            }
            else                              // Clear it and activate override, so IRPowerPDRef_MV330 is respected
              _bOverrideRefUpSweep[1] = true;
          }
          otherChartsAffected = new LRChart[] { LRChart.IRPowerPUSig1_MV330 };
          break;

        case LRChart.IRPowerPDSig1_MV330:
          // Mirror of the Ref case: showing Sig1 on an idle sweep overrides Ref, and hiding Sig1
          // while Ref is overridden drops the sweep.
          if (visible)
          {
            _nDspParmsDebug[1] |= 0x000040;   // Bit 6 enables IR Pwr sweep
            if (!_bIRPowerDnSweep[1])         // Turn it on if it wasn't
            {
              _bIRPowerDnSweep[1] = true;
              _bOverrideRefDnSweep[1] = true;
            }
            _bOverrideSigDnSweep[1] = false;  // Turn off the override
          }
          else if (_bIRPowerDnSweep[1])       // If chart was turned on...
          {
            if (_bOverrideRefDnSweep[1])      // If the override was on, chart wasn't last one on -> clear everything
            {
              _bIRPowerDnSweep[1] = false;    // Turn off sweep request
              _bOverrideRefDnSweep[1] = false;
              _bOverrideSigDnSweep[1] = false;
            }
            else                              // Clear it and activate override, so IRPowerPDRef_MV330 is respected
              _bOverrideSigDnSweep[1] = true;
          }
          otherChartsAffected = new LRChart[] { LRChart.IRPowerPDRef_MV330 };
          break;

        case LRChart.IRPowerPUSig1_MV330:
          // Mirror of the up-sweep Ref case, with the Ref and Sig override roles swapped.
          if (visible)
          {
            _nDspParmsDebug[1] |= 0x000040;     // Bit 6 enables IR Pwr sweep
            if (!_bIRPowerUpSweep[1])           // Turn it on if it wasn't
            {
              _bIRPowerUpSweep[1] = true;
              _bOverrideRefUpSweep[1] = true;
            }
            _bOverrideSigUpSweep[1] = false;    // Turn off the override
          }
          else if (_bIRPowerUpSweep[1])         // If chart was turned on...
          {
            if (_bOverrideRefUpSweep[1])        // If the override was on, chart wasn't last one on -> clear everything
            {
              _bIRPowerUpSweep[1] = false;      // Turn off sweep request chart.              
              _bOverrideRefUpSweep[1] = false;
              _bOverrideSigUpSweep[1] = false;
            }
            else                              // Clear it and activate override, so IRPowerPDRef_MV330 is respected
              _bOverrideSigUpSweep[1] = true;
          }
          otherChartsAffected = new LRChart[] { LRChart.IRPowerPURef_MV330 };
          break;
      }
      // Charts not handled above are accepted with no effect and with otherChartsAffected left
      // null.
      return true;
    }

    /// <summary>
    /// Query whether a chart is visible
    /// </summary>
    /// <param name="chart">The chart</param>
    /// <returns>True if visible</returns>
    public override bool GetVisibility(LRChart chart)
    {
      if (!_bLoaded)
        MError.Throw(Errors.VisibilitySetterNotLoaded);

      // Reads only the pending slot, so results include edits not yet saved.
      switch (chart)
      {
        case LRChart.AllPower_MV330:
        case LRChart.IFM_MV330:
          return _bPlotIFM[1];

        case LRChart.Waveform_MV330:
          return _bPlotWaveform[1];

        // Always visible, matching the refusal to hide it in SetVisibility.
        case LRChart.FindFocusData_MV330:
          return true;

        case LRChart.FindFocusDataAz_MV330:
        case LRChart.FindFocusDataEl_MV330:
        case LRChart.FindFocusDataBoth_MV330:
          return _bTbShowPlots[1];

        case LRChart.TrihedralCircle_MV330:
        case LRChart.TrihedralRange_MV330:
        case LRChart.TrihedralQuality_MV330:
          return _bTriShowPlots[1];

        case LRChart.Autofocus_MV330:
          return _bAutoFocus[1];

        /*
         * IRPower charts are not as straightforward to handle as some other charts, because several 
         * charts use the same data, which compromizes caching.
         *
         * So, IRPowerPDRef_MV330 both shows/hides IRPowerPDRef_MV330 itself, and IRPowerPDSig1_MV330 (it is literally the same data)
         * While both are turned on, only IRPowerPDRef_MV330 may be turned off separately. Turning it off means:
         *  - Not hiding the data, but show the data as captured by IRPowerPDSig1_MV330 (which is the same)
         *  - On recalculation of specifications, it will connect to the chart, but not show it; likewise for IRPowerPDSig1_MV330,
         *    which will basically use the same data as IRPowerPDRef_MV330.
         *  - If IRPowerPDRef_MV330 is turned off, IRPowerPDSig1_MV330 will also be turned off; if it is subsequently turned on, 
         *    it will restore IRPowerPDRef_MV330 to on as well
         */
        case LRChart.IRPowerPDRef_MV330:
          // Shown only when all three hold: debug bit 6 set, sweep requested, and this chart's
          // override off.
          return
            ((_nDspParmsDebug[1] & 0x0000040) != 0)   && 
            _bIRPowerDnSweep[1]                       && 
            !_bOverrideRefDnSweep[1];

        case LRChart.IRPowerPURef_MV330:
          return
            ((_nDspParmsDebug[1] & 0x0000040) != 0)   && 
            _bIRPowerUpSweep[1]                       && 
            !_bOverrideRefUpSweep[1];

        case LRChart.IRPowerPDSig1_MV330:
          return
            ((_nDspParmsDebug[1] & 0x0000040) != 0)   && 
            _bIRPowerDnSweep[1]                       && 
            !_bOverrideSigDnSweep[1];

        case LRChart.IRPowerPUSig1_MV330:
          return
            ((_nDspParmsDebug[1] & 0x0000040) != 0)   && 
            _bIRPowerUpSweep[1]                       && 
            !_bOverrideSigUpSweep[1];

      }
      // A chart not managed by this setter is an input error here, while SetVisibility silently
      // accepts it.
      MError.Throw(Errors.ErrInvalidInput);
      return false;
    }

    /// <summary>
    /// Get a list of the charts managed by this object 
    /// </summary>
    /// <returns>The list of charts</returns>
    public override LRChart[] GetCharts()
    {
      // Order matters to _ClearChartOverrides, which walks this list; the four IR power charts are
      // skipped there.
      return new LRChart[] 
        {
          LRChart.AllPower_MV330,
          LRChart.IFM_MV330,
          LRChart.Waveform_MV330,
          LRChart.FindFocusData_MV330,
          LRChart.FindFocusDataAz_MV330,
          LRChart.FindFocusDataEl_MV330,
          LRChart.FindFocusDataBoth_MV330,
          LRChart.TrihedralCircle_MV330,  
          LRChart.TrihedralRange_MV330, 
          LRChart.TrihedralQuality_MV330,
          LRChart.Autofocus_MV330,
          LRChart.IRPowerPDRef_MV330,
          LRChart.IRPowerPURef_MV330,
          LRChart.IRPowerPDSig1_MV330,
          LRChart.IRPowerPUSig1_MV330
        };
    }

    #endregion

    #region Internals

    // Load/save methods that actually do the job
    /// <summary>Load method</summary>
    /// <param name="controller">Controller instance</param>
    /// <param name="fullLoad">If true, all charts must be loaded. Otherwise, only charts that don't need 
    /// controller connection are loaded.</param>
    protected override void Load(IClrController controller, bool fullLoad)
    {
      // Cleared first so a failed load leaves the setter unusable and Save and SetVisibility
      // throw.
      _bLoaded = false;
      _bFullLoad = fullLoad;

      // Check the inputs
      if (controller == null)
        MError.Throw(Errors.InvalidInput);

      // Controller must be idle
      // The following could happen: an aquisition was running, and a pop-up window from the main thread 
      // interrupted it for user input. Therefore, the controller was busy and control didn't return until it was idle again.
      // Now the acquisition is still waiting to resume and the controller was enabled -> the acquisition will conflict
      // with any resources grabbed now.
      do {} while (controller.Session.IsBusy);
      // Reached only after the spin above ends; the check throws if the session went busy again in
      // the meantime.
      if (controller.Session.IsBusy)    // Extra checks, just in case
        MError.Throw(Errors.ControllerBusy);

      // Get the type-inferior version of SynchronousCallWrapper
      ISynchronousCallWrapperInternal sync = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;

      // Retrieve the saved config data for those objects
      try
      {
        // DSP parameters and the override preferences are read even on a partial load; the other
        // configs need a full load.
        _cfgDspParms = sync.GetConfig(ConfigType.DSP_PARMS);              // Needed for all cases - for controller variables that aren't 'chart' forms but still affect their behavior
        _bAutoFocus[0] = _bAutoFocus[1] =                                 // Req. controller connection -> authentic value
          bool.Parse(_cfgDspParms["Debug", "AutoFocus"]);
        string strDspParmsDebug = _cfgDspParms["DSP Settings", "Debug"];
        // The stored word may have a 0x prefix, which NumberStyles.HexNumber rejects. Example:
        // "0x00000040" parses to 64, with bit 6 set.
        if (strDspParmsDebug.ToLower().StartsWith("0x"))
          strDspParmsDebug = strDspParmsDebug.Substring(2);
        _nDspParmsDebug[0] = _nDspParmsDebug[1] =                         // DSP Parms Debug word
          uint.Parse(strDspParmsDebug, NumberStyles.HexNumber);
        _bIRPowerUpSweep[0] = _bIRPowerUpSweep[1] =                       // IR Power Up Sweep
          bool.Parse(_cfgDspParms["Debug", "WriteUpSweepToExtMem"]);
        _bIRPowerDnSweep[0] = _bIRPowerDnSweep[1] =                       // IR Power Dn Sweep
          bool.Parse(_cfgDspParms["Debug", "WriteDnSweepToExtMem"]);

        // Override flags live in user preferences keyed by chart title, not in the device
        // configuration.
        _bOverrideRefDnSweep[0] = _bOverrideRefDnSweep[1] = 
          controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPDRef_MV330));
        _bOverrideRefUpSweep[0] = _bOverrideRefUpSweep[1] = 
          controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPURef_MV330));
        _bOverrideSigDnSweep[0] = _bOverrideSigDnSweep[1] = 
          controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPDSig1_MV330));
        _bOverrideSigUpSweep[0] = _bOverrideSigUpSweep[1] = 
          controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPUSig1_MV330));

        // A partial load is complete at this point; a full load stays unloaded until the extra
        // configs below are parsed.
        _bLoaded = !fullLoad;

        if (fullLoad)
        {
          // The as cast gives null if the config is of another type, and the next indexer use then
          // throws into the catch.
          _cfgLin = sync.GetConfig(ConfigType.LINEARIZATION) as CfgLinearization;
          _cfgToolingballFF = sync.GetConfig(ConfigType.TOOLINGBALLFF);
          _cfgTrihedral = sync.GetConfig(ConfigType.TRIHEDRAL);

          _linDbgLevel[0] = _linDbgLevel[1] =                                 // Linearization debug level
          int.Parse(_cfgLin["G3Linearization", "DebugLevel"]);
          _bPlotWaveform[0] = _bPlotWaveform[1] =                             // Plot PSC and runout waveform
            bool.Parse(_cfgLin["Linearization", "PlotWaveform"]);
          _bPlotIFM[0] = _bPlotIFM[1] =                                       // Plot IFM
            bool.Parse(_cfgLin["Linearization", "PlotIFM"]);

          _bTbShowPlots[0] = _bTbShowPlots[1] =                               // Show Tbz/Tby plots after ToolingBall
            bool.Parse(_cfgToolingballFF["Diagnostics", "ShowPlots"]);
          _bTriShowPlots[0] = _bTriShowPlots[1] =                             // Show datum/range errors after Trihedral calibration
            bool.Parse(_cfgTrihedral["Debug", "ShowPlots"]);


          // Set before _ClearChartOverrides, which throws unless loaded and may call Save.
          _bLoaded = true;

          // Clear overrides if the charts are no longer plottable from config data (Bug 15293/LUXXXVII)
          _ClearChartOverrides(controller);
        }
      }
      catch (Exception e)
      {
        // A half-loaded setter keeps no config objects, so no later save uses stale data.
        _cfgLin = null;
        _cfgToolingballFF = null;
        _cfgTrihedral = null;
        _cfgDspParms = null;
        MError.Cascade(Errors.ErrorLoadingChartVisibilityList, e);
      }
    }

    /// <summary>
    /// Save visibility states
    /// </summary>
    /// <param name="controller">Instance of controller to use</param>
    public override void Save(IClrController controller)
    {
      // Check the inputs
      if ((controller == null) || (!_bLoaded))
        MError.Throw(Errors.InvalidInput);

      // Controller must be idle, otherwise a controller resource might be altered by setConfig(x,y,"") while being used by the controller
      if (controller.Session.IsBusy)
        MError.Throw(Errors.ControllerBusy);
      // Repeats the _bLoaded check made above with the input test.
      if (!_bLoaded)
        MError.Throw(Errors.CannotSaveVisibilityList_WasNotLoaded);

      // Get the type-inferior version of SynchronousCallWrapper
      ISynchronousCallWrapperInternal sync = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;

      // Only changed values are written; slot 0 is updated just after a successful SetConfig, so a
      // failure leaves the object dirty and a retry resends it.
      try
      {
        // Full load data objects
        if (_bFullLoad)
        {
          // The three linearization values share one config object and are sent in a single
          // SetConfig.
          bool isColSwapChanged = false;
          if (_linDbgLevel[0] != _linDbgLevel[1])               // If changed, update remote config
          {
            // These fields are written only after a full load; on a partial load _cfgLin is null.
            _cfgLin["G3Linearization", "DebugLevel"] = _linDbgLevel[1].ToString();
            isColSwapChanged = true;
          }
          if (_bPlotWaveform[0] != _bPlotWaveform[1])
          {
            _cfgLin["Linearization", "PlotWaveform"] = _bPlotWaveform[1].ToString();
            isColSwapChanged = true;
          }
          if (_bPlotIFM[0] != _bPlotIFM[1])
          {
            _cfgLin["Linearization", "PlotIFM"] = _bPlotIFM[1].ToString();
            isColSwapChanged = true;
          }
          if (isColSwapChanged)                                   // Update remote config, if changed
          {
            sync.SetConfig(_cfgLin);
            _linDbgLevel[0] = _linDbgLevel[1];
            _bPlotWaveform[0] = _bPlotWaveform[1];
            _bPlotIFM[0] = _bPlotIFM[1];
          }

          if (_bTbShowPlots[0] != _bTbShowPlots[1])               // Update 'Show ToolingBall plots' if changed
          {
            _cfgToolingballFF["Diagnostics", "ShowPlots"] = _bTbShowPlots[1].ToString();
            sync.SetConfig(_cfgToolingballFF);
            _bTbShowPlots[0] = _bTbShowPlots[1];
          }
          if (_bTriShowPlots[0] != _bTriShowPlots[1])             // Update 'Show trihedral plots' if changed
          {
            _cfgTrihedral["Debug", "ShowPlots"] = _bTriShowPlots[1].ToString();
            sync.SetConfig(_cfgTrihedral);
            _bTriShowPlots[0] = _bTriShowPlots[1];
          }
        }

        // All the "always" configs - DSP Parms, etc.
        bool isDspParmsChanged = false;
        if (_bAutoFocus[0] != _bAutoFocus[1])             // Update 'autofocus' display state if changed
        {
          _cfgDspParms["Debug", "AutoFocus"] = _bAutoFocus[1].ToString();
          isDspParmsChanged = true;
        }
        if (_nDspParmsDebug[0] != _nDspParmsDebug[1])     // Update DSP_Parms debug word if changed
        {
          // Written back with a 0x prefix as eight uppercase hex digits, e.g. 64 becomes
          // "0x00000040", which Load parses again.
          _cfgDspParms["DSP Settings", "Debug"] = string.Format("0x{0:X8}", _nDspParmsDebug[1]);
          isDspParmsChanged = true;
        }
        if (_bIRPowerUpSweep[0] != _bIRPowerUpSweep[1])     // Update 'IR Power Upsweep data' display state if changed
        {
          _cfgDspParms["Debug", "WriteUpSweepToExtMem"] = _bIRPowerUpSweep[1].ToString();
          isDspParmsChanged = true;
        }
        if (_bIRPowerDnSweep[0] != _bIRPowerDnSweep[1])     // Update 'IR Power Downsweep data' display state if changed
        {
          _cfgDspParms["Debug", "WriteDnSweepToExtMem"] = _bIRPowerDnSweep[1].ToString();
          isDspParmsChanged = true;
        }

        if (isDspParmsChanged)
        {
          sync.SetConfig(_cfgDspParms);
          _bAutoFocus[0] = _bAutoFocus[1];
          _nDspParmsDebug[0] = _nDspParmsDebug[1];
          _bIRPowerUpSweep[0] = _bIRPowerUpSweep[1];
          _bIRPowerDnSweep[0] = _bIRPowerDnSweep[1];
        }

        // Override flags are saved to user preferences one by one, with no controller
        // configuration write.
        if (_bOverrideRefDnSweep[0] != _bOverrideRefDnSweep[1])
        {
          controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPDRef_MV330), _bOverrideRefDnSweep[1]);
          _bOverrideRefDnSweep[0] = _bOverrideRefDnSweep[1];
        }
        if (_bOverrideRefUpSweep[0] != _bOverrideRefUpSweep[1])
        {
          controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPURef_MV330), _bOverrideRefUpSweep[1]);
          _bOverrideRefUpSweep[0] = _bOverrideRefUpSweep[1];
        }
        if (_bOverrideSigDnSweep[0] != _bOverrideSigDnSweep[1])
        {
          controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPDSig1_MV330), _bOverrideSigDnSweep[1]);
          _bOverrideSigDnSweep[0] = _bOverrideSigDnSweep[1];
        }
        if (_bOverrideSigUpSweep[0] != _bOverrideSigUpSweep[1])
        {
          controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPUSig1_MV330), _bOverrideSigUpSweep[1]);
          _bOverrideSigUpSweep[0] = _bOverrideSigUpSweep[1];
        }
      }
      catch (Exception e)
      {
        MError.Cascade(Controller5Localizer.GetLocalStr("ErrorSavingVisibilityList"), e);
      }
    }

    /// <summary>
    /// Clear the override color of all charts that use ConfigVisibilitySetter
    /// </summary>
    /// <param name="controller">Controller instance to use</param>
    /// <remarks>One typical scenario would be that a set of pink charts are undeletables but now no longer available at all
    /// -> clear the pink color preference so that all chart names are shown in normal color on deletion form
    /// It also checks whether the visibility state affects other charts (IRPowerPDRef_MV330, etc.), and if so, it calls 
    /// SetVisibility(x, false), to ensure the states are consistent. </remarks>
    protected override void _ClearChartOverrides(IClrController controller)
    {
      // Check inputs
      if (!_bLoaded)
        MError.Throw(Errors.InvalidInput);


      // Check which charts have the override set
      bool isSaveRequired = false;
      // Receives affected charts from SetVisibility; it is not used here.
      LRChart[] others;
      // For charts outside the IR power group, a stored override is turned into a hidden chart and
      // the override preference is cleared.
      foreach (var chart in GetCharts())
      {
        switch (chart)
        {
          case LRChart.IRPowerPDRef_MV330:
          case LRChart.IRPowerPURef_MV330:
          case LRChart.IRPowerPDSig1_MV330:
          case LRChart.IRPowerPUSig1_MV330:
            // IR power overrides mark a chart hidden within an active sweep, so they must not be
            // cleared one by one here.
            continue;       // They're handled separately, since they require handling some aux. charts as well
        }
        string chartTitle = ChartInfo.ChartTitle(chart);
        if (controller.Session.Prefs.GetOverrideSuppressChart(chartTitle))
        {
          // Pending edit only; Save at the end writes it.
          SetVisibility(chart, false, out others);
          isSaveRequired = true;
          controller.Session.Prefs.SetOverrideSuppressChart(chartTitle, false);
        }
      }

      // Check whether the last sweep charts are being turned off, which turns off the plots on the side
      if (_bOverrideRefDnSweep[0] && _bOverrideSigDnSweep[0])    // If both charts were overridden, 
      {                                                          // turn off the sweep and don't override anything anymore
        _bIRPowerDnSweep[1] = false;  
        _bOverrideRefDnSweep[1] = _bOverrideSigDnSweep[1] = false;
        isSaveRequired = true;
      }
      if (_bOverrideRefUpSweep[0] && _bOverrideSigUpSweep[0])    // If both charts were overridden, 
      {                                                          // turn off the sweep and don't override anything anymore
        _bIRPowerUpSweep[1] = false;  
        _bOverrideRefUpSweep[1] = _bOverrideSigUpSweep[1] = false;
        isSaveRequired = true;
      }
      // Only called after a full load, so Save takes the full path and writes all changed values.
      if (isSaveRequired)
        Save(controller);
    }

    /// <summary>Linearization configuration</summary>
    private CfgLinearization _cfgLin;
    /// <summary>ToolingBall find focus configuration</summary>
    private ICfgGeneric _cfgToolingballFF;
    /// <summary>Trihedral configuration</summary>
    private ICfgGeneric _cfgTrihedral;
    /// <summary>DSP parameters configuration</summary>
    private ICfgGeneric _cfgDspParms;

    /// <summary>Whether linearization traces should be kept</summary>
    private int[] _linDbgLevel = new int[2];
    /// <summary>Whether linearization should plot PSC and Runout Waveform </summary>
    private bool[] _bPlotWaveform = new bool[2];
    /// <summary>Whether linearization should plot IFM values</summary>
    private bool[] _bPlotIFM = new bool[2];
    /// <summary>Whether TB robot axes should be shown</summary>
    private bool[] _bTbShowPlots = new bool[2];
    /// <summary>Whether trihedral robot axes should be shown</summary>
    private bool[] _bTriShowPlots = new bool[2];
    /// <summary>Whether autofocus plots should be shown or not</summary>
    private bool[] _bAutoFocus = new bool[2];
    /// <summary>The DSP Params word</summary>
    private uint[] _nDspParmsDebug = new uint[2];
    /// <summary>Whether the IR power upswep data should be requested from DSP</summary>
    private bool[] _bIRPowerUpSweep = new bool[2];
    /// <summary>Whether the IR power downsweep data should be requested from DSP</summary>
    private bool[] _bIRPowerDnSweep = new bool[2];
    /// <summary>Whether the IRPowerPDRef_MV330 should be overriden</summary>
    private bool[] _bOverrideRefDnSweep = new bool[2];
    /// <summary>Whether the IRPowerPURef_MV330 should be overriden</summary>
    private bool[] _bOverrideRefUpSweep = new bool[2];
    /// <summary>Whether the IRPowerPDSig1_MV330 should be overriden</summary>
    private bool[] _bOverrideSigDnSweep = new bool[2];
    /// <summary>Whether the IRPowerPUSig1_MV330 should be overriden</summary>
    private bool[] _bOverrideSigUpSweep = new bool[2];


    #endregion
  }
}
