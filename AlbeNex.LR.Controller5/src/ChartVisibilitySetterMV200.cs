/*
 * Keeps the show/hide state of one controller model's diagnostic charts. It reads that state from
 * controller configuration objects and session preferences, and writes changes back. Every setting
 * is a two-element array: element 0 holds the value as loaded or last saved, and element 1 holds
 * the pending value that SetVisibility edits and GetVisibility reads. IsDirty is therefore true
 * when any pair differs, and Save copies element 1 into element 0 after each successful write.
 * Load must run first, because the other members throw while nothing is loaded; a full load also
 * reads the plotting configurations and then turns stored suppression preferences into real
 * settings through _ClearChartOverrides. The four IR power charts share a debug bit, a
 * sweep-direction flag and a channel flag, so their visibility is derived, and per-chart override
 * flags hide neighbours that a shared flag would otherwise reveal.
 */
namespace AlbeNex.LR.Controller5
{
    using System;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.Core5;

    /// <summary>
    /// Overrides the base setter's load, save, query and cleanup members for the chart set that
    /// GetCharts returns.
    /// </summary>
    internal class ChartVisibilitySetterMV200 : ChartVisibilitySetter
    {
        /// <summary>
        /// Suppression overrides for the four IR power charts, stored in session preferences by
        /// chart title rather than in a config file; true hides a chart that its shared flags would
        /// otherwise show.
        /// </summary>
        private bool[] _bOverrideAltDnSweep = new bool[2];
        private bool[] _bOverrideAltUpSweep = new bool[2];
        private bool[] _bOverridePriDnSweep = new bool[2];
        private bool[] _bOverridePriUpSweep = new bool[2];
        /// <summary>
        /// Config objects read in Load and kept so that Save can change single keys and pass the
        /// whole object back to SetConfig; Load sets all five to null when it fails.
        /// </summary>
        private CfgLinearization _cfgLin;
        private ICfgGeneric _cfgToolingballFF;
        private ICfgGeneric _cfgTrihedral;
        private ICfgGeneric _cfgDspParms;
        private ICfgGeneric _cfgWaveform;
        /// <summary>
        /// Each of these two flags backs a group of three charts that always show or hide together.
        /// </summary>
        private bool[] _bTbShowPlots = new bool[2];
        private bool[] _bTriShowPlots = new bool[2];
        private bool[] _bAutoFocus = new bool[2];
        /// <summary>
        /// Debug word parsed from hex; only bit 6 (mask 64) is read or set here, and it gates all
        /// four IR power charts.
        /// </summary>
        private uint[] _nDspParmsDebug = new uint[2];
        private bool[] _bPlotStep = new bool[2];
        private bool[] _bPlotWaveform = new bool[2];
        /// <summary>
        /// Each of these flags backs one up/down sweep chart pair, so the two charts of a pair
        /// always share one value.
        /// </summary>
        private bool[] _bChartSweeps = new bool[2];
        private bool[] _bPlotIFMLin = new bool[2];
        private bool[] _bPlotIFMWave = new bool[2];
        /// <summary>
        /// Sweep-direction (up/down) and channel (primary/alternate) flags from the DSP parameters;
        /// each IR power chart needs one of each, so every flag is shared by two charts.
        /// </summary>
        private bool[] _bIRPowerUpSweep = new bool[2];
        private bool[] _bIRPowerDnSweep = new bool[2];
        private bool[] _bIRPowerAlt = new bool[2];
        private bool[] _bIRPowerPri = new bool[2];

        /// <summary>
        /// Reads every setting into both array elements, so nothing is dirty afterwards. With
        /// fullLoad false, only the DSP parameters and the IR power overrides are read; the other
        /// settings stay false on both sides, and Save leaves them alone.
        /// </summary>
        protected override void Load(IClrController controller, bool fullLoad)
        {
            // Cleared first, so a load that fails before being marked complete leaves
            // SetVisibility, GetVisibility and Save throwing.
            this._bLoaded = false;
            this._bFullLoad = fullLoad;

            if (null == controller)
                MError.Throw("ErrInvalidInput");

            if (controller.Session.IsBusy)
                MError.Throw("ControllerBusy");

            ISynchronousCallWrapperInternal syncis;
            // The internal wrapper interface supplies the GetConfig and SetConfig calls used for
            // every configuration object here.
            syncis = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;

            try
            {
                // Sets the wrapper's call timeout to 120000 before the configuration round trips.
                controller.SynchronousCallWrapper.Timeout = 120000;

                this._cfgDspParms = syncis.GetConfig(ConfigType.DSPParms);
                // The debug word is the top-level Debug key (empty section name), separate from
                // the Debug section that holds the named flags read below.
                string s = this._cfgDspParms["", "Debug"];

                // uint.Parse with HexNumber does not accept a 0x prefix, so the prefix is stripped
                // in any case: "0x00000040" becomes "00000040" and parses to 64.
                if (s.ToLower().StartsWith("0x"))
                    s = s.Substring(2);

                this._nDspParmsDebug[0] = this._nDspParmsDebug[1] = uint.Parse(s, System.Globalization.NumberStyles.HexNumber);
                // bool.Parse accepts only true or false text, in any case, so any other value
                // throws and sends Load to the catch block.
                this._bAutoFocus[0] = this._bAutoFocus[1] = bool.Parse(this._cfgDspParms["Debug", "AutoFocus"]);
                this._bIRPowerUpSweep[0] = this._bIRPowerUpSweep[1] = bool.Parse(this._cfgDspParms["Debug", "WriteUpSweepToExtMem"]);
                this._bIRPowerDnSweep[0] = this._bIRPowerDnSweep[1] = bool.Parse(this._cfgDspParms["Debug", "WriteDnSweepToExtMem"]);
                this._bIRPowerAlt[0] = this._bIRPowerAlt[1] = bool.Parse(this._cfgDspParms["Debug", "WriteSecToExtMem"]);
                this._bIRPowerPri[0] = this._bIRPowerPri[1] = bool.Parse(this._cfgDspParms["Debug", "WritePriToExtMem"]);
                // Overrides are keyed by chart title, so the same title text must be used when
                // Save writes them back with SetOverrideSuppressChart.
                this._bOverrideAltDnSweep[0] = this._bOverrideAltDnSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerAD_MV200));
                this._bOverrideAltUpSweep[0] = this._bOverrideAltUpSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerAU_MV200));
                this._bOverridePriDnSweep[0] = this._bOverridePriDnSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPD_MV200));
                this._bOverridePriUpSweep[0] = this._bOverridePriUpSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPU_MV200));

                // A partial load is complete at this point; a full load stays unloaded until the
                // remaining configs are read.
                this._bLoaded = !fullLoad;

                if (fullLoad)
                {
                    this._cfgLin = syncis.GetConfig(ConfigType.Linearization) as CfgLinearization;
                    this._cfgToolingballFF = syncis.GetConfig(ConfigType.BallPlate);
                    this._cfgTrihedral = syncis.GetConfig(ConfigType.Trihedral);
                    this._cfgWaveform = syncis.GetConfig(ConfigType.Waveform);
                    // Read only on a full load; Save writes these back only when _bFullLoad is
                    // true.
                    this._bTbShowPlots[0] = this._bTbShowPlots[1] = bool.Parse(this._cfgToolingballFF["Diagnostics", "ShowPlots"]);
                    this._bTriShowPlots[0] = this._bTriShowPlots[1] = bool.Parse(this._cfgTrihedral["Debug", "ShowPlots"]);
                    this._bPlotStep[0] = this._bPlotStep[1] = bool.Parse(this._cfgLin["Step Response", "PlotStep"]);
                    this._bPlotWaveform[0] = this._bPlotWaveform[1] = bool.Parse(this._cfgLin["Linearization", "PlotWaveform"]);
                    this._bChartSweeps[0] = this._bChartSweeps[1] = bool.Parse(this._cfgWaveform["Debug", "ChartSweeps"]);
                    this._bPlotIFMLin[0] = this._bPlotIFMLin[1] = bool.Parse(this._cfgLin["Linearization", "PlotIFM"]);
                    this._bPlotIFMWave[0] = this._bPlotIFMWave[1] = bool.Parse(this._cfgWaveform["Debug", "ChartIFMs"]);

                    // Marked loaded before _ClearChartOverrides, which throws unless the setter is
                    // loaded and not dirty; both conditions hold here because every pair was just
                    // set equal.
                    this._bLoaded = true;

                    // Turns suppression preferences of non-IR charts into real settings and may
                    // call Save, so a full load can write to the controller and to the session
                    // preferences.
                    this._ClearChartOverrides(controller);
                }
            }
            catch (Exception ex)
            {
                // Drops every config reference, then reports through MError.Cascade with the load
                // error key and the original exception.
                this._cfgLin = null;
                this._cfgToolingballFF = null;
                this._cfgTrihedral = null;
                this._cfgDspParms = null;
                this._cfgWaveform = null;

                MError.Cascade("ErrorLoadingChartVisibilityList", ex);
            }
        }

        /// <summary>
        /// Writes only the settings whose pending value differs from the baseline, grouping keys by
        /// config object so each object is sent at most once. A group's baseline is updated only
        /// after its write returns, so if a later write throws, the groups already written are
        /// clean and the rest stay dirty for a retry.
        /// </summary>
        public override void Save(IClrController controller)
        {
            if (!this._bLoaded)
                MError.Throw("CannotSaveVisibilityList_WasNotLoaded");

            if (null == controller)
                MError.Throw("ErrInvalidInput");

            if (controller.Session.IsBusy)
                MError.Throw("ControllerBusy");

            if (!this._bLoaded)
                MError.Throw("CannotSaveVisibilityList_WasNotLoaded");

            // The load mode comes from Load; after a partial load the plotting configs were never
            // fetched, so they are skipped.
            bool bFullLoad = this._bFullLoad;

            ISynchronousCallWrapperInternal syncis;

            syncis = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;

            try
            {
                // dsp param changes
                bool bDspParmsDirty = false;

                // Each changed key is first written into the config object; the object is sent
                // once, below, however many keys changed.
                if (this._bAutoFocus[0] != this._bAutoFocus[1])
                {
                    // bool.ToString yields True or False, which bool.Parse in Load reads back.
                    this._cfgDspParms["Debug", "AutoFocus"] = this._bAutoFocus[1].ToString();
                    bDspParmsDirty = true;
                }

                if (this._nDspParmsDebug[0] != this._nDspParmsDebug[1])
                {
                    // Written with a 0x prefix and eight uppercase hex digits, so 64 becomes
                    // "0x00000040", which Load strips and parses again.
                    this._cfgDspParms["", "Debug"] = string.Format("0x{0:X8}", this._nDspParmsDebug[1]);
                    bDspParmsDirty = true;
                }

                if (this._bIRPowerUpSweep[0] != this._bIRPowerUpSweep[1])
                {
                    this._cfgDspParms["Debug", "WriteUpSweepToExtMem"] = this._bIRPowerUpSweep[1].ToString();
                    bDspParmsDirty = true;
                }

                if (this._bIRPowerDnSweep[0] != this._bIRPowerDnSweep[1])
                {
                    this._cfgDspParms["Debug", "WriteDnSweepToExtMem"] = this._bIRPowerDnSweep[1].ToString();
                    bDspParmsDirty = true;
                }

                if (this._bIRPowerAlt[0] != this._bIRPowerAlt[1])
                {
                    this._cfgDspParms["Debug", "WriteSecToExtMem"] = this._bIRPowerAlt[1].ToString();
                    bDspParmsDirty = true;
                }

                if (this._bIRPowerPri[0] != this._bIRPowerPri[1])
                {
                    this._cfgDspParms["Debug", "WritePriToExtMem"] = this._bIRPowerPri[1].ToString();
                    bDspParmsDirty = true;
                }

                // Nothing is sent when no DSP key changed.
                if (bDspParmsDirty)
                {
                    syncis.SetConfig(this._cfgDspParms);

                    // Baselines are copied only after SetConfig returns, so a failed write leaves
                    // these pairs dirty.
                    this._bAutoFocus[0] = this._bAutoFocus[1];
                    this._nDspParmsDebug[0] = this._nDspParmsDebug[1];
                    this._bIRPowerUpSweep[0] = this._bIRPowerUpSweep[1];
                    this._bIRPowerDnSweep[0] = this._bIRPowerDnSweep[1];
                    this._bIRPowerAlt[0] = this._bIRPowerAlt[1];
                    this._bIRPowerPri[0] = this._bIRPowerPri[1];
                }

                // other config file changes
                if (bFullLoad)
                {
                    // The tooling ball and trihedral configs each hold one setting here, so each
                    // is sent as soon as that setting changes.
                    if (this._bTbShowPlots[0] != this._bTbShowPlots[1])
                    {
                        this._cfgToolingballFF["Diagnostics", "ShowPlots"] = this._bTbShowPlots[1].ToString();

                        syncis.SetConfig(this._cfgToolingballFF);
                        this._bTbShowPlots[0] = this._bTbShowPlots[1];
                    }

                    if (this._bTriShowPlots[0] != this._bTriShowPlots[1])
                    {
                        this._cfgTrihedral["Debug", "ShowPlots"] = this._bTriShowPlots[1].ToString();

                        syncis.SetConfig(this._cfgTrihedral);
                        this._bTriShowPlots[0] = this._bTriShowPlots[1];
                    }

                    // The linearization keys span two sections but one config object, so all three
                    // changes share one SetConfig.
                    bool bLinDirty = false;

                    if (this._bPlotStep[0] != this._bPlotStep[1])
                    {
                        this._cfgLin["Step Response", "PlotStep"] = this._bPlotStep[1].ToString();
                        bLinDirty = true;
                    }

                    if (this._bPlotWaveform[0] != this._bPlotWaveform[1])
                    {
                        this._cfgLin["Linearization", "PlotWaveform"] = this._bPlotWaveform[1].ToString();
                        bLinDirty = true;
                    }

                    if (this._bPlotIFMLin[0] != this._bPlotIFMLin[1])
                    {
                        this._cfgLin["Linearization", "PlotIFM"] = this._bPlotIFMLin[1].ToString();
                        bLinDirty = true;
                    }

                    if (bLinDirty)
                    {
                        syncis.SetConfig(this._cfgLin);

                        this._bPlotStep[0] = this._bPlotStep[1];
                        this._bPlotWaveform[0] = this._bPlotWaveform[1];
                        this._bPlotIFMLin[0] = this._bPlotIFMLin[1];
                    }

                    // The sweep amplitude and IFM waveform flags live in the waveform config and
                    // share one write.
                    bool bWaveformDirty = false;

                    if (this._bChartSweeps[0] != this._bChartSweeps[1])
                    {
                        this._cfgWaveform["Debug", "ChartSweeps"] = this._bChartSweeps[1].ToString();
                        bWaveformDirty = true;
                    }

                    if (this._bPlotIFMWave[0] != this._bPlotIFMWave[1])
                    {
                        this._cfgWaveform["Debug", "ChartIFMs"] = this._bPlotIFMWave[1].ToString();
                        bWaveformDirty = true;
                    }

                    if (bWaveformDirty)
                    {
                        syncis.SetConfig(this._cfgWaveform);

                        this._bChartSweeps[0] = this._bChartSweeps[1];
                        this._bPlotIFMWave[0] = this._bPlotIFMWave[1];
                    }
                }

                // save chart visibility overrides
                if (this._bOverridePriDnSweep[0] != this._bOverridePriDnSweep[1])
                {
                    // Overrides are preferences, not config keys; they are written one at a time
                    // and also after a partial load.
                    controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPD_MV200), this._bOverridePriDnSweep[1]);
                    this._bOverridePriDnSweep[0] = this._bOverridePriDnSweep[1];
                }

                if (this._bOverridePriUpSweep[0] != this._bOverridePriUpSweep[1])
                {
                    controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPU_MV200), this._bOverridePriUpSweep[1]);
                    this._bOverridePriUpSweep[0] = this._bOverridePriUpSweep[1];
                }

                if (this._bOverrideAltDnSweep[0] != this._bOverrideAltDnSweep[1])
                {
                    controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerAD_MV200), this._bOverrideAltDnSweep[1]);
                    this._bOverrideAltDnSweep[0] = this._bOverrideAltDnSweep[1];
                }

                if (this._bOverrideAltUpSweep[0] != this._bOverrideAltUpSweep[1])
                {
                    controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerAU_MV200), this._bOverrideAltUpSweep[1]);
                    this._bOverrideAltUpSweep[0] = this._bOverrideAltUpSweep[1];
                }

            }
            catch (Exception ex)
            {
                // Any failure, including one from SetConfig, is reported with the localized save
                // message and the original exception.
                MError.Cascade(Controller5Localizer.GetLocalStr("ErrorSavingChartVisibilityList"), ex);
            }
        }

        /// <summary>
        /// True when any setting's pending value differs from its baseline; this includes the
        /// full-load flags, which stay equal after a partial load unless SetVisibility changes
        /// them.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                // Each pair compares the loaded value (element 0) with the edited value (element
                // 1), the same comparison Save makes before writing a key.
                return (this._bAutoFocus[0] != this._bAutoFocus[1]
                    || this._bTbShowPlots[0] != this._bTbShowPlots[1]
                    || this._bTriShowPlots[0] != this._bTriShowPlots[1]
                    || this._nDspParmsDebug[0] != this._nDspParmsDebug[1]
                    || this._bIRPowerUpSweep[0] != this._bIRPowerUpSweep[1]
                    || this._bIRPowerDnSweep[0] != this._bIRPowerDnSweep[1]
                    || this._bIRPowerAlt[0] != this._bIRPowerAlt[1]
                    || this._bIRPowerPri[0] != this._bIRPowerPri[1]
                    || this._bPlotStep[0] != this._bPlotStep[1]
                    || this._bPlotWaveform[0] != this._bPlotWaveform[1]
                    || this._bChartSweeps[0] != this._bChartSweeps[1]
                    || this._bPlotIFMLin[0] != this._bPlotIFMLin[1]
                    || this._bPlotIFMWave[0] != this._bPlotIFMWave[1]
                    || this._bOverridePriUpSweep[0] != this._bOverridePriUpSweep[1]
                    || this._bOverridePriDnSweep[0] != this._bOverridePriDnSweep[1]
                    || this._bOverrideAltUpSweep[0] != this._bOverrideAltUpSweep[1]
                    || this._bOverrideAltDnSweep[0] != this._bOverrideAltDnSweep[1]);
            }
        }

        /// <summary>
        /// Changes only pending values (element 1); nothing reaches the controller until Save.
        /// otherChartsAffected names the charts whose visibility may have moved with this one, so a
        /// caller can refresh them, and it stays null when no others are involved. Returns false
        /// only when a request is refused; chart values with no case are accepted with no change.
        /// </summary>
        public override bool SetVisibility(LRChart chart, bool visible, out LRChart[] otherChartsAffected)
        {
            if (!this._bLoaded)
                MError.Throw("VisibilitySetterNotLoaded");

            otherChartsAffected = null;

            switch (chart)
            {
                case LRChart.Autofocus_MV200:
                    this._bAutoFocus[1] = visible;
                    break;

                // The four IR power cases follow one scheme. Showing a chart sets bit 6 and its
                // direction and channel flags and clears its own override; each neighbour sharing
                // a flag is overridden only if it was hidden before and the new flags made it
                // visible. Hiding keeps a shared flag on only if the neighbour using it was
                // visible, and sets this chart's override when both flags stay on.
                case LRChart.IRPowerPU_MV200:
                {
                    // oneShot_MASE_oldPU holds the primary-down chart's visibility and
                    // oneShot_MASE_oldAU the alternate-up chart's, both taken before any flag
                    // changes.
                    bool oneShot_MASE_oldPU = this.GetVisibility(LRChart.IRPowerPD_MV200);
                    bool oneShot_MASE_oldAU = this.GetVisibility(LRChart.IRPowerAU_MV200);

                    if (visible)
                    {
                        // Example: with the alternate and down flags on, bit 6 set and only
                        // alternate-down visible, showing this chart turns on primary and up.
                        // Primary-down and alternate-up would then both qualify and were hidden
                        // before, so both overrides become true, and only this chart and
                        // alternate-down show.
                        this._nDspParmsDebug[1] |= (uint)(1 << 6);
                        this._bIRPowerPri[1] = this._bIRPowerUpSweep[1] = true;
                        this._bOverridePriUpSweep[1] = false;
                        bool oneShot_MASE_newPD = this.GetVisibility(LRChart.IRPowerPD_MV200);
                        bool oneShot_MASE_newAU = this.GetVisibility(LRChart.IRPowerAU_MV200);
                        this._bOverridePriDnSweep[1] = (oneShot_MASE_oldPU) ? false : oneShot_MASE_newPD;
                        this._bOverrideAltUpSweep[1] = (oneShot_MASE_oldAU) ? false : oneShot_MASE_newAU;
                    }
                    else
                    {
                        // Example: if primary-down was visible and alternate-up was not, the
                        // primary flag stays on and the up flag goes off; the override ends false
                        // because the cleared up flag already hides this chart. Bit 6 is left set
                        // when hiding.
                        this._bIRPowerPri[1] = oneShot_MASE_oldPU;
                        this._bIRPowerUpSweep[1] = oneShot_MASE_oldAU;
                        this._bOverridePriUpSweep[1] = this._bIRPowerPri[1] && this._bIRPowerUpSweep[1];
                    }

                    // Set on both branches, even when the request changed nothing.
                    otherChartsAffected = new LRChart[] { LRChart.IRPowerAU_MV200, LRChart.IRPowerPD_MV200 };
                }
                break;

                // Same scheme along the down sweep: the neighbours are primary-up (shares the
                // primary flag) and alternate-down (shares the down flag).
                case LRChart.IRPowerPD_MV200:
                {
                    bool oneShot_MASE_oldPD = this.GetVisibility(LRChart.IRPowerPU_MV200);
                    bool oneShot_MASE_oldAD = this.GetVisibility(LRChart.IRPowerAD_MV200);

                    if (visible)
                    {
                        this._nDspParmsDebug[1] |= (uint)(1 << 6);  // enable pri and alt ifm output
                        this._bIRPowerPri[1] = this._bIRPowerDnSweep[1] = true;
                        this._bOverridePriDnSweep[1] = false;
                        bool oneShot_MASE_newPU = this.GetVisibility(LRChart.IRPowerPU_MV200);
                        bool oneShot_MASE_newAU = this.GetVisibility(LRChart.IRPowerAD_MV200);
                        this._bOverridePriUpSweep[1] = (oneShot_MASE_oldPD) ? false : oneShot_MASE_newPU;
                        this._bOverrideAltDnSweep[1] = (oneShot_MASE_oldAD) ? false : oneShot_MASE_newAU;
                    }
                    else
                    {
                        this._bIRPowerPri[1] = oneShot_MASE_oldPD;
                        this._bIRPowerDnSweep[1] = oneShot_MASE_oldAD;
                        this._bOverridePriDnSweep[1] = this._bIRPowerPri[1] && this._bIRPowerDnSweep[1];
                    }

                    otherChartsAffected = new LRChart[] { LRChart.IRPowerAD_MV200, LRChart.IRPowerPU_MV200 };
                }
                break;

                // Alternate-up: its neighbours are primary-up, through the up flag, and
                // alternate-down, through the alternate flag. On hide, the alternate flag follows
                // alternate-down and the up flag follows primary-up.
                case LRChart.IRPowerAU_MV200:
                {
                    bool oneShot_MASE_oldPU = this.GetVisibility(LRChart.IRPowerPU_MV200);
                    bool oneShot_MASE_oldAD = this.GetVisibility(LRChart.IRPowerAD_MV200);

                    if (visible)
                    {
                        this._nDspParmsDebug[1] |= (uint)(1 << 6);  // enable pri and alt ifm output
                        this._bIRPowerAlt[1] = this._bIRPowerUpSweep[1] = true;
                        this._bOverrideAltUpSweep[1] = false;
                        bool oneShot_MASE_newPU = this.GetVisibility(LRChart.IRPowerPU_MV200);
                        bool oneShot_MASE_newAD = this.GetVisibility(LRChart.IRPowerAD_MV200);
                        this._bOverridePriUpSweep[1] = (oneShot_MASE_oldPU) ? false : oneShot_MASE_newPU;
                        this._bOverrideAltDnSweep[1] = (oneShot_MASE_oldAD) ? false : oneShot_MASE_newAD;
                    }
                    else
                    {
                        this._bIRPowerAlt[1] = oneShot_MASE_oldAD;
                        this._bIRPowerUpSweep[1] = oneShot_MASE_oldPU;
                        this._bOverrideAltUpSweep[1] = this._bIRPowerAlt[1] && this._bIRPowerUpSweep[1];
                    }

                    otherChartsAffected = new LRChart[] { LRChart.IRPowerAD_MV200, LRChart.IRPowerPU_MV200 };
                }
                break;

                // Alternate-down: its neighbours are primary-down, through the down flag, and
                // alternate-up, through the alternate flag.
                case LRChart.IRPowerAD_MV200:
                {
                    bool oneShot_MASE_oldPD = this.GetVisibility(LRChart.IRPowerPD_MV200);
                    bool oneShot_MASE_oldAU = this.GetVisibility(LRChart.IRPowerAU_MV200);

                    if (visible)
                    {
                        this._nDspParmsDebug[1] |= (uint)(1 << 6);  // enable pri and alt ifm output
                        this._bIRPowerAlt[1] = this._bIRPowerDnSweep[1] = true;
                        this._bOverrideAltDnSweep[1] = false;
                        bool oneShot_MASE_newPD = this.GetVisibility(LRChart.IRPowerPD_MV200);
                        bool oneShot_MASE_newAU = this.GetVisibility(LRChart.IRPowerAU_MV200);
                        this._bOverridePriDnSweep[1] = (oneShot_MASE_oldPD) ? false : oneShot_MASE_newPD;
                        this._bOverrideAltUpSweep[1] = (oneShot_MASE_oldAU) ? false : oneShot_MASE_newAU;
                    }
                    else
                    {
                        this._bIRPowerAlt[1] = oneShot_MASE_oldAU;
                        this._bIRPowerDnSweep[1] = oneShot_MASE_oldPD;
                        this._bOverrideAltDnSweep[1] = this._bIRPowerAlt[1] && this._bIRPowerDnSweep[1];
                    }

                    otherChartsAffected = new LRChart[] { LRChart.IRPowerAU_MV200, LRChart.IRPowerPD_MV200 };
                }
                break;

                // A hide request for this chart is refused with false and no change; a show
                // request changes nothing.
                case LRChart.FindFocusData_MV330:
                {
                    if (!visible)
                        return false;
                }
                break;

                // Az, El and Both share _bTbShowPlots, so changing any one moves all three; the
                // other two are reported only when the flag actually changes.
                case LRChart.FindFocusDataAz_MV200:
                {
                    if (this._bTbShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.FindFocusDataEl_MV200, LRChart.FindFocusDataBoth_MV200 };

                        this._bTbShowPlots[1] = visible;
                    }
                }
                break;

                case LRChart.FindFocusDataEl_MV200:
                {
                    if (this._bTbShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.FindFocusDataAz_MV200, LRChart.FindFocusDataBoth_MV200 };

                        this._bTbShowPlots[1] = visible;
                    }
                }
                break;

                case LRChart.FindFocusDataBoth_MV200:
                {
                    if (this._bTbShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.FindFocusDataAz_MV200, LRChart.FindFocusDataEl_MV200 };

                        this._bTbShowPlots[1] = visible;
                    }
                }
                break;

                // The three trihedral charts follow the same shared-flag pattern through
                // _bTriShowPlots.
                case LRChart.TrihedralCircle_MV200:
                {
                    if (this._bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.TrihedralRange_MV200, LRChart.TrihedralQuality_MV200 };

                        this._bTriShowPlots[1] = visible;
                    }
                }
                break;

                case LRChart.TrihedralRange_MV200:
                {
                    if (this._bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.TrihedralCircle_MV200, LRChart.TrihedralQuality_MV200 };

                        this._bTriShowPlots[1] = visible;
                    }
                }
                break;

                case LRChart.TrihedralQuality_MV200:
                {
                    if (this._bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.TrihedralCircle_MV200, LRChart.TrihedralRange_MV200 };

                        this._bTriShowPlots[1] = visible;
                    }
                }
                break;

                // Single-chart flags: no other chart is affected, so otherChartsAffected stays
                // null.
                case LRChart.StepResponse_MV200:
                    if (this._bPlotStep[1] != visible)
                        this._bPlotStep[1] = visible;
                    break;

                case LRChart.Waveform_MV200:
                    if (this._bPlotWaveform[1] != visible)
                        this._bPlotWaveform[1] = visible;
                    break;

                // Each up/down pair shares one flag, so a change reports the partner chart.
                case LRChart.UpSweepIFMLin_MV200:
                    if (this._bPlotIFMLin[1] != visible)
                    {
                        this._bPlotIFMLin[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.DownSweepIFMLin_MV200 };
                    }
                    break;

                case LRChart.DownSweepIFMLin_MV200:
                    if (this._bPlotIFMLin[1] != visible)
                    {
                        this._bPlotIFMLin[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.UpSweepIFMLin_MV200 };
                    }
                    break;

                case LRChart.UpSweepIFMWaveform_MV200:
                    if (this._bPlotIFMWave[1] != visible)
                    {
                        this._bPlotIFMWave[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.DownSweepIFMWaveform_MV200 };
                    }
                    break;

                case LRChart.DownSweepIFMWaveform_MV200:
                    if (this._bPlotIFMWave[1] != visible)
                    {
                        this._bPlotIFMWave[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.UpSweepIFMWaveform_MV200 };
                    }
                    break;

                case LRChart.UpSweepAmplitude_MV200:
                    if (this._bChartSweeps[1] != visible)
                    {
                        this._bChartSweeps[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.DownSweepAmplitude_MV200 };
                    }
                    break;

                case LRChart.DownSweepAmplitude_MV200:
                    if (this._bChartSweeps[1] != visible)
                    {
                        this._bChartSweeps[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.UpSweepAmplitude_MV200 };
                    }
                    break;
            }
            // Reached for every request except a refused hide, including chart values that have no
            // case.
            return true;
        }

        /// <summary>
        /// Reads only pending values, so the result reflects unsaved edits; a chart with no case
        /// throws ErrInvalidInput.
        /// </summary>
        public override bool GetVisibility(LRChart chart)
        {
            if (!this._bLoaded)
                MError.Throw("VisibilitySetterNotLoaded");

            switch (chart)
            {
                case LRChart.Autofocus_MV200:
                    return this._bAutoFocus[1];
                // An IR power chart shows only when all four hold: bit 6 of the debug word is on
                // (mask 64, the same bit SetVisibility sets as 1 << 6), its sweep-direction flag
                // is on, its channel flag is on, and its override is off. Example: a debug word of
                // 0x41 gives 0x41 & 64 = 64, so the bit test passes.
                case LRChart.IRPowerPU_MV200:
                    return
                    (
                        (this._nDspParmsDebug[1] & 64) != 0 && this._bIRPowerUpSweep[1] && this._bIRPowerPri[1] && !this._bOverridePriUpSweep[1]
                    );

                case LRChart.IRPowerPD_MV200:
                    return
                    (
                        (this._nDspParmsDebug[1] & 64) != 0 && this._bIRPowerDnSweep[1] && this._bIRPowerPri[1] && !this._bOverridePriDnSweep[1]
                     );

                case LRChart.IRPowerAU_MV200:
                    return
                    (
                        (this._nDspParmsDebug[1] & 64) != 0 && this._bIRPowerUpSweep[1] && this._bIRPowerAlt[1] && !this._bOverrideAltUpSweep[1]
                    );

                case LRChart.IRPowerAD_MV200:
                    return
                    (
                        (this._nDspParmsDebug[1] & 64) != 0 && this._bIRPowerDnSweep[1] && this._bIRPowerAlt[1] && !this._bOverrideAltDnSweep[1]
                    );

                // Always reported visible; no setting backs it.
                case LRChart.FindFocusData_MV200:
                    return true;

                // Group members read one shared flag, so they always report the same value.
                case LRChart.FindFocusDataAz_MV200:
                case LRChart.FindFocusDataEl_MV200:
                case LRChart.FindFocusDataBoth_MV200:
                    return this._bTbShowPlots[1];

                case LRChart.TrihedralCircle_MV200:
                case LRChart.TrihedralRange_MV200:
                case LRChart.TrihedralQuality_MV200:
                    return this._bTriShowPlots[1];

                case LRChart.StepResponse_MV200:
                    return this._bPlotStep[1];
                case LRChart.Waveform_MV200:
                    return this._bPlotWaveform[1];
                case LRChart.UpSweepIFMLin_MV200:
                case LRChart.DownSweepIFMLin_MV200:
                    return this._bPlotIFMLin[1];
                case LRChart.UpSweepIFMWaveform_MV200:
                case LRChart.DownSweepIFMWaveform_MV200:
                    return this._bPlotIFMWave[1];
                case LRChart.UpSweepAmplitude_MV200:
                case LRChart.DownSweepAmplitude_MV200:
                    return this._bChartSweeps[1];
            }

            MError.Throw("ErrInvalidInput");

            return false;
        }

        /// <summary>
        /// Returns a new array of 20 charts on each call; its order is also the order in which
        /// _ClearChartOverrides visits the charts.
        /// </summary>
        public override LRChart[] GetCharts()
        {
            return new LRChart[]
            {
                LRChart.Autofocus_MV200, 

		        LRChart.IRPowerPU_MV200, 
		        LRChart.IRPowerPD_MV200, 
		        LRChart.IRPowerAU_MV200, 
		        LRChart.IRPowerAD_MV200,

		        LRChart.FindFocusData_MV200, 
		        LRChart.FindFocusDataAz_MV200, 
		        LRChart.FindFocusDataEl_MV200, 
		        LRChart.FindFocusDataBoth_MV200,

		        LRChart.TrihedralCircle_MV200, 
		        LRChart.TrihedralRange_MV200, 
		        LRChart.TrihedralQuality_MV200, 

			    LRChart.StepResponse_MV200, 
			    LRChart.Waveform_MV200, 

			    LRChart.UpSweepIFMLin_MV200, 
			    LRChart.DownSweepIFMLin_MV200, 
			    LRChart.UpSweepIFMWaveform_MV200, 
			    LRChart.DownSweepIFMWaveform_MV200, 
			    LRChart.UpSweepAmplitude_MV200, 
			    LRChart.DownSweepAmplitude_MV200
            };
        }

        /// <summary>
        /// Turns suppression preferences into real settings and then saves. Each non-IR chart with
        /// a stored override is hidden through SetVisibility and its preference cleared. For the IR
        /// power charts, wherever both charts sharing one flag were overridden at load, the flag is
        /// turned off and both overrides are cleared, which keeps both charts hidden with no
        /// override left.
        /// </summary>
        protected override void _ClearChartOverrides(IClrController controller)
        {
            // Both checks throw InvalidInput: the routine needs loaded values and a clean state,
            // so that any dirtiness afterwards comes only from its own changes, which the final
            // Save writes.
            if (!this._bLoaded)
                MError.Throw("InvalidInput");

            if (this.IsDirty)
                MError.Throw("InvalidInput");

            LRChart[] arr = this.GetCharts();

            foreach (LRChart chart in arr)
            {
                // IR power overrides live in the override arrays and are handled after the loop,
                // so their preferences are not cleared here.
                switch (chart)
                {
                    case LRChart.IRPowerPD_MV200:
                    case LRChart.IRPowerAD_MV200:
                    case LRChart.IRPowerPU_MV200:
                    case LRChart.IRPowerAU_MV200:
                        continue;
                }

                LRChart[] placeholderOtherChartsAffected;

                string chartName = ChartInfo.ChartTitle(chart);

                // Hiding the chart before clearing its preference keeps it hidden, now through its
                // config flag; in a shared group this also hides the other members.
                if (controller.Session.Prefs.GetOverrideSuppressChart(chartName))
                {
                    // The affected-charts output is not needed here.
                    this.SetVisibility(chart, false, out placeholderOtherChartsAffected);
                    controller.Session.Prefs.SetOverrideSuppressChart(chartName, false);
                }
            }

            // special cases
            if (this._bOverridePriDnSweep[0] && this._bOverrideAltDnSweep[0])
                this._bIRPowerDnSweep[1] = this._bOverridePriDnSweep[1] = this._bOverrideAltDnSweep[1] = false;

            // These checks read loaded values (element 0), which the loop does not change, and
            // every check only writes false, so their order does not matter. Example: if
            // primary-up and alternate-up were both overridden at load, the up flag serves no
            // visible chart, so it and both overrides go false, and both charts stay hidden.
            if (this._bOverridePriUpSweep[0] && this._bOverrideAltUpSweep[0])
                this._bIRPowerUpSweep[1] = this._bOverridePriUpSweep[1] = this._bOverrideAltUpSweep[1] = false;

            // Same rule for the primary channel: when both primary charts are overridden, the
            // primary flag goes off.
            if (this._bOverridePriUpSweep[0] && this._bOverridePriDnSweep[0])
                this._bIRPowerPri[1] = this._bOverridePriUpSweep[1] = this._bOverridePriDnSweep[1] = false;

            // Same rule for the alternate channel.
            if (this._bOverrideAltUpSweep[0] && this._bOverrideAltDnSweep[0])
                this._bIRPowerAlt[1] = this._bOverrideAltUpSweep[1] = this._bOverrideAltDnSweep[1] = false;

            // save change if necessary
            if (this.IsDirty)
                this.Save(controller);
        }
    }
}
