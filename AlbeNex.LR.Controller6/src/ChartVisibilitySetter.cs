using System;
using System.Globalization;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6.Properties;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Controller6
{
    #region ChartVisibilitySetter

    /// <summary>
    /// Manages settings for enabling/disabling charts that have no on/off user interface.
    /// Loading is not done in a constructor, since this could take some time and it may not
    /// be convenient for the session object to spend the first couple sec waiting for that.
    /// Upon the first call to Load(), the settings are read.
    /// 
    /// Note that charts are collected by group.  Setting visibility for an "any" chart in 
    /// group causes the others in the group to have the same state.  GetVisibility() reports
    /// visibility for just one of the charts in the list, because they're all the same.
    /// </summary>
    internal class ChartVisibilitySetter
    {
        /// <summary>
        /// Bit in the DSP "Debug" word that the four IR power charts need. GetVisibility reports
        /// those charts as hidden while this bit is clear.
        /// </summary>
        const uint DEBUG_SHOW_POWER_SPECTRUM_FLAG = 0x40; // See DSP Spec Rev C section 12.8
        CfgLinearization _cfgLin;
        ICfgGeneric _cfgToolingballFF, _cfgTrihedral, _cfgDspParms;

        /// <summary>
        /// Each setting is kept as a pair: slot 0 holds the value as last loaded or saved, and slot
        /// 1 holds the pending value that SetVisibility edits. IsDirty and Save compare the two
        /// slots, and Save copies slot 1 into slot 0 only after the write succeeds.
        /// </summary>
        int[] _linDbgLevel = new int[2];
        bool[] _bPlotIFM = new bool[2];
        bool[] _bPlotWaveform = new bool[2];
        bool[] _bTbShowPlots = new bool[2];
        bool[] _bTriShowPlots = new bool[2];
        bool[] _bAutoFocus = new bool[2];
        uint[] _nDspParmsDebug = new uint[2];
        bool[] _bIRPowerUpSweep = new bool[2];
        bool[] _bIRPowerDnSweep = new bool[2];
        bool[] _bOverrideRefDnSweep = new bool[2];
        bool[] _bOverrideRefUpSweep = new bool[2];
        bool[] _bOverrideSigDnSweep = new bool[2];
        bool[] _bOverrideSigUpSweep = new bool[2];
        bool _bLoaded;  // whether Load has been called and values successfully loaded
        /// <summary>
        /// The public Load always passes true. A partial load reads only the DSP parameters and the
        /// prefs overrides, so Save then leaves the linearization, toolingball and trihedral
        /// configs untouched because they were never fetched.
        /// </summary>
        bool _bFullLoad;



        /// <summary>
        /// Calls other Load, waiting up to one second for the controller lock.
        /// </summary>
        public void Load(IClrController controller)
        {
            // AcquireLock yields null when the one-second wait runs out, and that case is reported
            // as ControllerBusy. The lock is released when the using block ends, after the inner
            // Load or Save has finished with it.
            using (var lck = controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1), null))
            {
                if (lck != null)
                    Load(controller, true, lck);
                else
                    MError.Throw("ControllerBusy");
            }
        }

        
        /// <summary>
        /// Reads whether the charts are visible from the local configuration files.
        /// This includes both:
        /// * data that used to be user preferences, and
        /// * development debugging and diagnostics.
        /// Also reads the "AutoFocus" setting that is not in the chart visibility dialog.
        /// </summary>
        /// <param name="lck">Thread lock to share; null means don't use one.</param>
        void Load(IClrController controller, bool fullLoad, ILRLock lck)
        {
            // Cleared first so that a load that throws part way leaves the setter unusable rather
            // than half filled.
            _bLoaded = false;
            _bFullLoad = fullLoad;
            if (controller == null)
                MError.Throw("InvalidInput");
            ISynchronousCallWrapperInternal callWrapper = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
            try
            {
                // The DSP Parameter config is an easy read - do it so
                // we can notify the user if it's not found or improper.
                _cfgDspParms = callWrapper.GetConfig(ConfigType.DspParameters, null, lck);
                // bool.Parse accepts only True or False in any letter case. Anything else throws,
                // and the catch below reports the whole load as failed.
                _bAutoFocus[0] = _bAutoFocus[1] = bool.Parse(_cfgDspParms["Debug", "AutoFocus"]);
                string sProp = _cfgDspParms["DSP Settings", "Debug"];
                // A missing or empty DSP debug word defaults to just the power spectrum flag,
                // 0x40.
                if (string.IsNullOrEmpty(sProp))
                    _nDspParmsDebug[0] = _nDspParmsDebug[1] = DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                else
                {
                    // uint.Parse with NumberStyles.HexNumber rejects a "0x" prefix, so it is
                    // stripped first. For example, "0x00000040" parses as 64.
                    if (sProp.ToLower().StartsWith("0x"))
                        sProp = sProp.Substring(2);
                    _nDspParmsDebug[0] = _nDspParmsDebug[1] = uint.Parse(sProp, NumberStyles.HexNumber);
                }
                _bIRPowerUpSweep[0] = _bIRPowerUpSweep[1] = bool.Parse(_cfgDspParms["Debug", "WriteUpSweepToExtMem"]);
                _bIRPowerDnSweep[0] = _bIRPowerDnSweep[1] = bool.Parse(_cfgDspParms["Debug", "WriteDnSweepToExtMem"]);
                // The override flags come from the user's preferences, keyed by chart title, and
                // not from the instrument configuration.
                _bOverrideRefDnSweep[0] = _bOverrideRefDnSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPDRef_MV330));
                _bOverrideRefUpSweep[0] = _bOverrideRefUpSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPURef_MV330));
                _bOverrideSigDnSweep[0] = _bOverrideSigDnSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPDSig1_MV330));
                _bOverrideSigUpSweep[0] = _bOverrideSigUpSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPUSig1_MV330));
                // For a full load this stays false until every config below has been read.
                _bLoaded = !fullLoad;

                if (fullLoad)
                {
                    _cfgLin = callWrapper.GetConfig(ConfigType.G3Linearization, null, lck) as CfgLinearization;
                    _cfgToolingballFF = callWrapper.GetConfig(ConfigType.ToolingballFindFocus, null, lck);
                    _cfgTrihedral = callWrapper.GetConfig(ConfigType.Trihedral, null, lck);
                    
                    // A missing or non-integer DebugLevel falls back to 1 in both slots. Because
                    // both slots match, the fallback is written back only if the user changes it.
                    if (int.TryParse(_cfgLin["G3Linearization", "DebugLevel"], out _linDbgLevel[0]) == false)
                        _linDbgLevel[0] = _linDbgLevel[1] = 1;
                    else
                        _linDbgLevel[0] = _linDbgLevel[1] = int.Parse(_cfgLin["G3Linearization", "DebugLevel"]);
                    _bPlotWaveform[0] = _bPlotWaveform[1] = bool.Parse(_cfgLin["Linearization", "PlotWaveform"]);
                    _bPlotIFM[0] = _bPlotIFM[1] = bool.Parse(_cfgLin["Linearization", "PlotIFM"]);
                    _bTbShowPlots[0] = _bTbShowPlots[1] = bool.Parse(_cfgToolingballFF["Diagnostics", "ShowPlots"]);
                    _bTriShowPlots[0] = _bTriShowPlots[1] = bool.Parse(_cfgTrihedral["Debug", "ShowPlots"]);
                    // Must be set before ClearChartOverrides, because that method and the
                    // SetVisibility calls it makes throw when the setter is not loaded.
                    _bLoaded = true;
                    // This may already save to the instrument while still under the caller's lock.
                    ClearChartOverrides(controller, lck);
                }
            }
            catch (Exception ex)
            {
                // Dropping the config objects means a later Save cannot write stale or half-read
                // data.
                _cfgLin = null;
                _cfgToolingballFF = null;
                _cfgTrihedral = null;
                _cfgDspParms = null;
                MError.Cascade("ErrorLoadingChartVisibilityList", ex);
            }
        }

        /// <summary>
        /// Calls other Save, waiting up to one second for the controller lock.
        /// </summary>
        public void Save(IClrController controller)
        {
            using (var lck = controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1), null))
            {
                if (lck != null)
                    Save(controller, lck);
                else
                    MError.Throw("ControllerBusy");
            }
        }

        /// <summary>
        /// Saves whether the charts are visible to local configuration files.
        /// </summary>
        void Save(IClrController controller, ILRLock lck)
        {
            // Save writes into the config objects fetched by Load, so it needs a successful load.
            if (controller == null || _bLoaded == false)
                MError.Throw("InvalidInput");
            if (_bLoaded == false)
                MError.Throw("CannotSaveVisibilityList_WasNotLoaded");
            Boolean fullLoad = _bFullLoad;
            ISynchronousCallWrapperInternal callWrapper = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
            try
            {
                if (fullLoad)
                {
                    // Check whether changed, before we do expensive tablet-connected Set commands
                    bool bChanged = false;
                    if (_linDbgLevel[0] != _linDbgLevel[1])
                    {
                        _cfgLin["G3Linearization", "DebugLevel"] = _linDbgLevel[1].ToString();
                        bChanged = true;
                    }
                    if (_bPlotWaveform[0] != _bPlotWaveform[1])
                    {
                        _cfgLin["Linearization", "PlotWaveform"] = _bPlotWaveform[1].ToString();
                        bChanged = true;
                    }
                    if (_bPlotIFM[0] != _bPlotIFM[1])
                    {
                        _cfgLin["Linearization", "PlotIFM"] = _bPlotIFM[1].ToString();
                        bChanged = true;
                    }
                    // The three linearization settings share one SetConfig call. The snapshots
                    // move only after that call returns, so a failure leaves IsDirty true and the
                    // next Save sends them again.
                    if (bChanged == true)
                    {
                        callWrapper.SetConfig(_cfgLin, null, lck);
                        _linDbgLevel[0] = _linDbgLevel[1];
                        _bPlotWaveform[0] = _bPlotWaveform[1];
                        _bPlotIFM[0] = _bPlotIFM[1];
                    }
                    if (_bTbShowPlots[0] != _bTbShowPlots[1])
                    {
                        _cfgToolingballFF["Diagnostics", "ShowPlots"] = _bTbShowPlots[1].ToString();
                        callWrapper.SetConfig(_cfgToolingballFF, null, lck);
                        _bTbShowPlots[0] = _bTbShowPlots[1];
                    }
                    if (_bTriShowPlots[0] != _bTriShowPlots[1])
                    {
                        _cfgTrihedral["Debug", "ShowPlots"] = _bTriShowPlots[1].ToString();
                        callWrapper.SetConfig(_cfgTrihedral, null, lck);
                        _bTriShowPlots[0] = _bTriShowPlots[1];
                    }
                }

                // DSP params save
                bool bInvokeSetDspParams = false;
                if (_bAutoFocus[0] != _bAutoFocus[1])
                {
                    _cfgDspParms["Debug", "AutoFocus"] = _bAutoFocus[1].ToString();
                    bInvokeSetDspParams = true;
                }
                if (_nDspParmsDebug[0] != _nDspParmsDebug[1])
                {
                    // Written back with the prefix and eight hex digits. For example, 0x40 becomes
                    // "0x00000040", which Load parses back to the same value.
                    _cfgDspParms["DSP Settings", "Debug"] = $"0x{_nDspParmsDebug[1]:X8}";
                    bInvokeSetDspParams = true;
                }
                if (_bIRPowerUpSweep[0] != _bIRPowerUpSweep[1])
                {
                    _cfgDspParms["Debug", "WriteUpSweepToExtMem"] = _bIRPowerUpSweep[1].ToString();
                    bInvokeSetDspParams = true;
                }
                if (_bIRPowerDnSweep[0] != _bIRPowerDnSweep[1])
                {
                    _cfgDspParms["Debug", "WriteDnSweepToExtMem"] = _bIRPowerDnSweep[1].ToString();
                    bInvokeSetDspParams = true;
                }
                // All DSP parameter changes go out in one SetConfig call. As with the
                // linearization settings, slot 0 is updated only after the call succeeds.
                if (bInvokeSetDspParams)
                {
                    callWrapper.SetConfig(_cfgDspParms, null, lck);
                    _bAutoFocus[0] = _bAutoFocus[1];
                    _nDspParmsDebug[0] = _nDspParmsDebug[1];
                    _bIRPowerUpSweep[0] = _bIRPowerUpSweep[1];
                    _bIRPowerDnSweep[0] = _bIRPowerDnSweep[1];
                }

                // Chart overrides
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
            catch (Exception ex)
            {
                // Whatever was already written keeps its two slots equal. Everything else stays
                // dirty.
                MError.Cascade(Resources.ErrorSavingVisibilityList, ex);
            }
        }

        /// <summary>
        /// Whether changes have been made since either Load or Save was successfully invoked.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // True if any pending value differs from the value last loaded or saved.
                return _linDbgLevel[0] != _linDbgLevel[1]
                    || _bPlotIFM[0] != _bPlotIFM[1]
                    || _bPlotWaveform[0] != _bPlotWaveform[1]
                    || _bTbShowPlots[0] != _bTbShowPlots[1]
                    || _bTriShowPlots[0] != _bTriShowPlots[1]
                    || _bAutoFocus[0] != _bAutoFocus[1]
                    || _nDspParmsDebug[0] != _nDspParmsDebug[1]
                    || _bIRPowerUpSweep[0] != _bIRPowerUpSweep[1]
                    || _bIRPowerDnSweep[0] != _bIRPowerDnSweep[1]
                    || _bOverrideRefDnSweep[0] != _bOverrideRefDnSweep[1]
                    || _bOverrideRefUpSweep[0] != _bOverrideRefUpSweep[1]
                    || _bOverrideSigDnSweep[0] != _bOverrideSigDnSweep[1]
                    || _bOverrideSigUpSweep[0] != _bOverrideSigUpSweep[1];
            }
        }

        /// <summary>
        /// Changes the in-memory configuration; to store it, call Save.
        /// </summary>
        /// <param name="chart">Chart whose visibility is being changed.  Can be of any group;
        /// all charts in the group will be changed as a subsequent readback of any will indicate
        /// that the group is changed.</param>
        /// <param name="visible">True for visible, false for hidden.</param>
        /// <param name="otherChartsAffected">If the chart belongs to a group of charts, and
        /// all of the members of the group are affected, this array contains the remaining
        /// members.  If the chart is in no group, this is null.</param>
        /// <returns>True for success, false for CanShow functionality disallowed.</returns>
        public bool SetVisibility(LRChart chart, bool visible, out LRChart[] otherChartsAffected)
        {
            // Edits only slot 1. Nothing reaches the instrument or the preferences until Save
            // runs.
            if (_bLoaded == false)
                MError.Throw("VisibilitySetterNotLoaded");
            otherChartsAffected = null;
            switch (chart)
            {
                case LRChart.AllPower_MV330:
                case LRChart.IFM_MV330:
                    // AllPower and IFM share the PlotIFM setting. The returned list names both
                    // charts, including the one passed in.
                    _bPlotIFM[1] = visible; // Same as IFM_MV330
                    otherChartsAffected = new LRChart[] { LRChart.AllPower_MV330, LRChart.IFM_MV330 };
                    break;
                case LRChart.Waveform_MV330:
                    _bPlotWaveform[1] = visible;
                    otherChartsAffected = null;
                    break;
                case LRChart.FindFocusData_MV330:
                    // This chart cannot be hidden: hiding returns false and changes nothing, while
                    // showing is accepted as a no-op.
                    if (visible == false)
                        return false; // this is not a supported chart that can be disabled
                    break;
                case LRChart.FindFocusDataAz_MV330:
                    // The group list is returned only when the shared setting actually changes.
                    // Otherwise otherChartsAffected stays null.
                    if (_bTbShowPlots[1] != visible)
                    {
                        // All 4 charts are perfect combos of the 2 settings
                        otherChartsAffected = new LRChart[]
                            {LRChart.FindFocusDataEl_MV330,
                             LRChart.FindFocusDataBoth_MV330};
                        _bTbShowPlots[1] = visible;
                    }
                    break;
                case LRChart.FindFocusDataEl_MV330:
                    if (_bTbShowPlots[1] != visible)
                    {
                        // All 4 charts are perfect combos of the 2 settings
                        otherChartsAffected = new LRChart[]
                            {LRChart.FindFocusDataAz_MV330,
                             LRChart.FindFocusDataBoth_MV330};
                        _bTbShowPlots[1] = visible;
                    }
                    break;
                case LRChart.FindFocusDataBoth_MV330:
                    if (_bTbShowPlots[1] != visible)
                    {
                        // All 4 charts are perfect combos of the 2 settings
                        otherChartsAffected = new LRChart[]
                            {LRChart.FindFocusDataAz_MV330,
                             LRChart.FindFocusDataEl_MV330};
                        _bTbShowPlots[1] = visible;
                    }
                    break;
                case LRChart.TrihedralCircle_MV330:
                    if (_bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] 
                        {LRChart.TrihedralRange_MV330,
                         LRChart.TrihedralQuality_MV330};
                        _bTriShowPlots[1] = visible;
                    }
                    break;
                case LRChart.TrihedralRange_MV330:
                    if (_bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] 
                        {LRChart.TrihedralCircle_MV330,
                         LRChart.TrihedralQuality_MV330};
                        _bTriShowPlots[1] = visible;
                    }
                    break;
                case LRChart.TrihedralQuality_MV330:
                    if (_bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] 
                        {LRChart.TrihedralCircle_MV330,
                         LRChart.TrihedralRange_MV330};
                        _bTriShowPlots[1] = visible;
                    }
                    break;
                case LRChart.Autofocus_MV330:
                    _bAutoFocus[1] = visible;
                    break;
                case LRChart.IRPowerPDRef_MV330:
                    if (visible)
                    {
                        // Showing any IR power chart sets the flag, but hiding never clears it.
                        // Hiding works through the sweep and override flags instead.
                        _nDspParmsDebug[1] |= DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                        // A Ref chart is shown when the flag is set, its direction's sweep is on
                        // and its own override is off. Example: sweep off, then show Ref gives
                        // sweep on, Sig override on and Ref override off, so only Ref appears.
                        if (!_bIRPowerDnSweep[1])
                        {
                            // PursuitDn: Turn on Dn and then turn off the Signal because it
                            // comes on as an array of 3 channels, but we just want the Ref channel.
                            _bIRPowerDnSweep[1] = true;
                            _bOverrideSigDnSweep[1] = true;
                        }
                        _bOverrideRefDnSweep[1] = false;
                    }
                    else
                    {
                        // PursuitDn: Path selected by function and its setting is left off
                        // Leaving either of SigDn and RefDn on requires SigDn to be on.
                        // If SigDn set to be forced off, Ref is forced off.  When turning this off,
                        // if Ref isn't forced off, then force it off.
                        if (_bIRPowerDnSweep[1])
                        {
                            // Sig is already suppressed, so hiding Ref as well leaves nothing to
                            // show. The sweep is turned off and both overrides are cleared, which
                            // gives the same hidden result without any overrides.
                            if (_bOverrideSigDnSweep[1])
                            {
                                _bIRPowerDnSweep[1] = false;
                                _bOverrideSigDnSweep[1] = false;
                                _bOverrideRefDnSweep[1] = false;
                            }
                            else
                            {
                                _bOverrideRefDnSweep[1] = true;
                            }
                        }
                    }
                    // The paired chart is always reported, even when this call changed nothing.
                    otherChartsAffected = new LRChart[] { LRChart.IRPowerPDSig1_MV330 };
                    break;

                case LRChart.IRPowerPURef_MV330:
                    if (visible)
                    {
                        _nDspParmsDebug[1] |= DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                        if (!_bIRPowerUpSweep[1])
                        {
                            // PursuitUp: Turn on UP and then turn off the Signal because it
                            // comes on as an array of 3 channels, but we just want the Ref channel.
                            _bIRPowerUpSweep[1] = true;
                            _bOverrideSigUpSweep[1] = true;
                        }
                        _bOverrideRefUpSweep[1] = false;
                    }
                    else
                    {
                        // PursuitUp: Path selected by function and its setting is left off
                        // Leaving either of SigUp and RefUp on requires SigUp to be on.
                        // If SigUp set to be forced off, Ref is forced off.  When turning this off,
                        // if Ref isn't forced off, then force it off.
                        if (_bIRPowerUpSweep[1])
                        {
                            if (_bOverrideSigUpSweep[1])
                            {
                                _bIRPowerUpSweep[1] = false;
                                _bOverrideSigUpSweep[1] = false;
                                _bOverrideRefUpSweep[1] = false;
                            }
                            else
                            {
                                _bOverrideRefUpSweep[1] = true;
                            }
                        }
                    }
                    otherChartsAffected = new LRChart[] { LRChart.IRPowerPUSig1_MV330 };
                    break;

                case LRChart.IRPowerPDSig1_MV330:
                    if (visible)
                    {
                        _nDspParmsDebug[1] |= DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                        // A Sig chart is the reverse of Ref: turning the sweep on for it
                        // suppresses Ref, and hiding it while Ref is already suppressed turns the
                        // sweep off and clears both overrides.
                        if (!_bIRPowerDnSweep[1])
                        {
                            // SigDn: Loads DN Power.  Since this displays a multi-channel signal chart,
                            // there's no point in not also showing the Ref channel.  Thus force Ref too.
                            _bIRPowerDnSweep[1] = true;
                            _bOverrideRefDnSweep[1] = true;
                        }
                        _bOverrideSigDnSweep[1] = false;
                    }
                    else
                    {
                        // SigDn: If we turn it off, we want both "our" chart and the
                        // "Other" chart to be turned off.  Hence we force them off.
                        if (_bIRPowerDnSweep[1])
                        {
                            if (_bOverrideRefDnSweep[1])
                            {
                                _bIRPowerDnSweep[1] = false;
                                _bOverrideRefDnSweep[1] = false;
                                _bOverrideSigDnSweep[1] = false;
                            }
                            else
                            {
                                _bOverrideSigDnSweep[1] = true;
                            }
                        }
                    }
                    otherChartsAffected = new LRChart[] { LRChart.IRPowerPDRef_MV330 };
                    break;
                case LRChart.IRPowerPUSig1_MV330:
                    if (visible)
                    {
                        _nDspParmsDebug[1] |= DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                        if (!_bIRPowerUpSweep[1])
                        {
                            // SigUp: Loads Up Power.  Since this displays a multi-channel signal chart,
                            // there's no point in not also showing the Ref channel.  Thus force Ref too.
                            _bIRPowerUpSweep[1] = true;
                            _bOverrideRefUpSweep[1] = true;
                        }
                        _bOverrideSigUpSweep[1] = false;
                    }
                    else
                    {
                        // SigUp: If we turn it off, we want both "our" chart and the
                        // "Other" chart to be turned off.  Hence we force them off.
                        if (_bIRPowerUpSweep[1])
                        {
                            if (_bOverrideRefUpSweep[1])
                            {
                                _bIRPowerUpSweep[1] = false;
                                _bOverrideRefUpSweep[1] = false;
                                _bOverrideSigUpSweep[1] = false;
                            }
                            else
                            {
                                _bOverrideSigUpSweep[1] = true;
                            }
                        }
                    }
                    otherChartsAffected = new LRChart[] { LRChart.IRPowerPURef_MV330 };
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns whether the internally configured visibility setting.
        /// Check IsDirty to see whether this differs from the configuration on the tool.
        /// </summary>
        public bool GetVisibility(LRChart chart)
        {
            if (_bLoaded == false)
                MError.Throw("VisibilitySetterNotLoaded");
            switch (chart)
            {
                case LRChart.AllPower_MV330:
                case LRChart.IFM_MV330:
                    return _bPlotIFM[1]; // Same as IFM_MV330
                case LRChart.Waveform_MV330:
                    return _bPlotWaveform[1];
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
                case LRChart.IRPowerPDRef_MV330:
                    // PursuitDn: Always looks at the DN setting only
                    return (_nDspParmsDebug[1] & DEBUG_SHOW_POWER_SPECTRUM_FLAG) != 0
                        && _bIRPowerDnSweep[1]
                        && !_bOverrideRefDnSweep[1];

                case LRChart.IRPowerPURef_MV330:
                    // PursuitUp: Always looks at the UP power in the DSP Parameters flag only
                    return (_nDspParmsDebug[1] & DEBUG_SHOW_POWER_SPECTRUM_FLAG) != 0
                        && _bIRPowerUpSweep[1]
                        && !_bOverrideRefUpSweep[1];

                case LRChart.IRPowerPDSig1_MV330:
                    // PursuitDn: Always looks at the DN setting only
                    return (_nDspParmsDebug[1] & DEBUG_SHOW_POWER_SPECTRUM_FLAG) != 0
                        && _bIRPowerDnSweep[1]
                        && !_bOverrideSigDnSweep[1];

                case LRChart.IRPowerPUSig1_MV330:
                    // PursuitUp: Always looks at the UP power in the DSP Parameters flag only
                    return (_nDspParmsDebug[1] & DEBUG_SHOW_POWER_SPECTRUM_FLAG) != 0
                        && _bIRPowerUpSweep[1]
                        && !_bOverrideSigUpSweep[1];

                // Any chart outside GetCharts throws here.
                default:
                    MError.Throw("ErrInvalidInput");
                    return false; // to avoid compiler complaints
            }
        }

        /// <summary>
        /// Gets all charts.
        /// Includes "non-group" charts that cannot be hidden (always visible).
        /// Does not include IDS-Only charts.
        /// </summary>
        public LRChart[] GetCharts()
        {
            // A new array on each call, so callers may change it freely. It lists every chart that
            // GetVisibility accepts, and ClearChartOverrides walks this list.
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

        /// <summary>
        /// Turns preference overrides into the equivalent instrument settings. A suppressed
        /// non-power chart is hidden through SetVisibility, and its override is cleared. If both
        /// charts of one power direction were suppressed at load, that direction's sweep is turned
        /// off and both overrides are cleared. Runs only from a full load, after _bLoaded is true.
        /// </summary>
        void ClearChartOverrides(IClrController controller, ILRLock lck)
        {
            if (_bLoaded == false)
                MError.Throw("InvalidInput");
            bool bSet = false;
            foreach (LRChart chart in GetCharts())
            {
                // Need to special handle power
                if (chart != LRChart.IRPowerPDRef_MV330
                    && chart != LRChart.IRPowerPURef_MV330
                    && chart != LRChart.IRPowerPDSig1_MV330
                    && chart != LRChart.IRPowerPUSig1_MV330)
                {
                    string sChart = ChartInfo.ChartTitle(chart);
                    if (controller.Session.Prefs.GetOverrideSuppressChart(sChart))
                    {
                        LRChart[] otherChartsAffected;
                        // The false result for FindFocusData is ignored. Its override is still
                        // cleared, and a save is still requested.
                        SetVisibility(chart, false, out otherChartsAffected);
                        bSet = true;
                        controller.Session.Prefs.SetOverrideSuppressChart(sChart, false);
                    }
                }
            }
            // Uses slot 0, the state as loaded, so that pending edits do not affect this check.
            if (_bOverrideRefDnSweep[0] && _bOverrideSigDnSweep[0])
            {
                _bIRPowerDnSweep[1] = false;
                _bOverrideRefDnSweep[1] = _bOverrideSigDnSweep[1] = false;
                bSet = true;
            }
            if (_bOverrideRefUpSweep[0] && _bOverrideSigUpSweep[0])
            {
                _bIRPowerUpSweep[1] = false;
                _bOverrideRefUpSweep[1] = _bOverrideSigUpSweep[1] = false;
                bSet = true;
            }
            if (bSet)
            {
                // The inner Save runs under the same lock that Load holds, and only when something
                // changed. It writes both the changed config values and the cleared overrides.
                Save(controller, lck);
            }

        }
    }

    #endregion // ChartVisibilitySetter
}
