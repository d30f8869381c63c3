/*
 * Keeps an in-memory copy of the chart visibility settings held in controller configs and session
 * preferences, lets callers read and change them, and writes back only what changed. Load takes
 * the controller lock and reads the DEBUG config and the four IR power overrides from preferences.
 * On a full load it also reads the tooling ball, trihedral, linearization and waveform configs,
 * then clears existing per-chart overrides. Each setting is a two-element array: index 0 holds the
 * value last read or written, and index 1 holds the value callers edit. GetVisibility and
 * SetVisibility use only index 1, IsDirty compares the two indexes, and Save writes each changed
 * config and then copies index 1 into index 0.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Security.Permissions;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.Controller5
{
    /// The charts that you see on the Input diagnostics can be suppressed by editing the config files.
    /// This class provides a convenient way to manage those config files.  The configs are stored in
    /// the program as soon as you Load(), so you can call GetVisibility() and SetVisibility()
    /// as much as you like.  Then, when you're satisfied, call Save() to store the config files.
    internal class ChartVisibilitySetter
    {
        /// <summary>
        /// Bit of the DEBUG config's hex "Debug" word that all four IR power charts require;
        /// SetVisibility only ever sets it and never clears it.
        /// </summary>
        private const uint DEBUG_SHOW_POWER_SPECTRUM_FLAG = 0x00000040;

        /// <summary>
        /// Config objects are kept from Load so that Save can change single keys on them and send
        /// the whole object back with SetConfig; these four are read only on a full load.
        /// </summary>
        private CfgLinearization       _cfgLin = null;
        private ICfgGeneric            _cfgToolingballFF = null;
        private ICfgGeneric            _cfgTrihedral = null;
        /// <summary>
        /// The DEBUG config is read on every load, full or not, so it is always present once
        /// loading succeeds.
        /// </summary>
        private ICfgGeneric            _cfgDspParms = null;
        private ICfgGeneric            _cfgWaveform = null;

        /// <summary>
        /// In every pair below, [0] is the value as loaded or last saved and [1] is the pending
        /// value; IsDirty is true while any pair differs.
        /// </summary>
        private bool[] _bTbShowPlots = new bool[2];
        private bool[] _bTriShowPlots = new bool[2];
        private bool[] _bAutoFocus = new bool[2];
        /// <summary>
        /// The whole hex "Debug" word, kept as a number so that single bits can be set without
        /// touching the rest.
        /// </summary>
        private UInt32[] _nDspParmsDebug = new UInt32[2];
        private bool[] _bPlotStep = new bool[2];
        private bool[] _bPlotWaveform = new bool[2];
        private bool[] _bChartSweeps = new bool[2];
        private bool[] _bPlotIFMLin = new bool[2];
        private bool[] _bPlotIFMWave = new bool[2];

        /// <summary>
        /// Per-sweep and per-signal DSP flags; an IR power chart shows only when its sweep flag and
        /// its signal flag are both true and the spectrum bit is set.
        /// </summary>
        private bool[] _bIRPowerUpSweep = new bool[2];
        private bool[] _bIRPowerDnSweep = new bool[2];
        private bool[] _bIRPowerAlt = new bool[2];
        private bool[] _bIRPowerPri = new bool[2];

        /// <summary>
        /// Session-preference suppress flags, one per IR power chart. A true value hides that chart
        /// even when its DSP flags would show it, so one chart can be hidden while the shared flags
        /// stay on for its neighbours.
        /// </summary>
        private bool[] _bOverrideAltDnSweep = new bool[2];
        private bool[] _bOverrideAltUpSweep = new bool[2];
        private bool[] _bOverridePriDnSweep = new bool[2];
        private bool[] _bOverridePriUpSweep = new bool[2];

        /// <summary>
        /// _bLoaded gates GetVisibility, SetVisibility and Save; _bFullLoad records whether the
        /// four extra configs were read, and Save skips them when it is false.
        /// </summary>
        private bool _bLoaded = false;
        private bool _bFullLoad = false;
        

        /// <summary>
        /// Public entry: waits up to one second for the controller lock and throws ControllerBusy
        /// if none is returned; the using block releases the lock after the full load, including
        /// any write made while clearing overrides.
        /// </summary>
        public void Load(IClrController controller)
        {
            using (ILRLock lockObj = controller.LockManager.AcquireLock(new TimeSpan(0,0,1)))
                if (lockObj != null)
                    Load(controller, true, lockObj);
                else
                    MError.Throw("ControllerBusy");
        }
        /// <summary>
        /// Reads each setting into both indexes of its pair, so nothing starts dirty. With fullLoad
        /// true, _bLoaded becomes true only after every config has parsed; with false, it becomes
        /// true once the DEBUG config and the overrides are read.
        /// </summary>
        private void Load(IClrController controller, bool fullLoad, ILRLock lck)
        {
            _bLoaded = false;
            _bFullLoad = fullLoad;

            if (controller == null)
                MError.Throw("ErrInvalidInput");

            // The wrapper is cast to the internal interface to reach GetConfig and SetConfig with
            // an explicit lock argument, so each call is given the lock the caller already holds.
            ISynchronousCallWrapperInternal sCall = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;

            try
            {
                // Sets a five-second timeout on the wrapper before the config reads; the timeout
                // is not restored here.
                controller.SynchronousCallWrapper.Timeout = TimeSpan.FromMilliseconds(5000);
                _cfgDspParms = sCall.GetConfig(ConfigType.DEBUG, lockLR: lck);

                string strHex = _cfgDspParms["", "Debug"];
                // The value is hex with or without a "0x" or "0X" prefix; for example "0x00000040"
                // becomes "00000040" and parses to 0x40, which has the spectrum bit set.
                if (strHex.ToLower().StartsWith("0x"))
                    strHex = strHex.Substring(2);
                _nDspParmsDebug[0] = _nDspParmsDebug[1] = UInt32.Parse(strHex, System.Globalization.NumberStyles.HexNumber);
                // Boolean.Parse accepts "True" or "False" in any case and throws FormatException
                // on anything else, which the catch below reports as a load error.
                _bAutoFocus[0] = _bAutoFocus[1] = Boolean.Parse(_cfgDspParms["Debug", "AutoFocus"]);

                // Save writes these flags back with Boolean.ToString, as "True" or "False", which
                // parse here again on the next load.
                _bIRPowerUpSweep[0] = _bIRPowerUpSweep[1] = Boolean.Parse(_cfgDspParms["Debug", "WriteUpSweepToExtMem"]);
                _bIRPowerDnSweep[0] = _bIRPowerDnSweep[1] = Boolean.Parse(_cfgDspParms["Debug", "WriteDnSweepToExtMem"]);
                _bIRPowerAlt[0] = _bIRPowerAlt[1] = Boolean.Parse(_cfgDspParms["Debug", "WriteSecToExtMem"]);
                _bIRPowerPri[0] = _bIRPowerPri[1] = Boolean.Parse(_cfgDspParms["Debug", "WritePriToExtMem"]);

                // Override flags come from session preferences keyed by each chart's title string,
                // not from a config file.
                _bOverrideAltDnSweep[0] = _bOverrideAltDnSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerAD_MV200));
                _bOverrideAltUpSweep[0] = _bOverrideAltUpSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerAU_MV200));
                _bOverridePriDnSweep[0] = _bOverridePriDnSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPD_MV200));
                _bOverridePriUpSweep[0] = _bOverridePriUpSweep[1] = controller.Session.Prefs.GetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPU_MV200));

                // A partial load counts as loaded here; a full load stays unloaded until the block
                // below finishes.
                _bLoaded = !fullLoad;

                if (fullLoad)
                {
                    _cfgLin = sCall.GetConfig(ConfigType.LINEARIZATION, lockLR: lck) as CfgLinearization;
                    _cfgToolingballFF = sCall.GetConfig(ConfigType.TOOLINGBALLFF, lockLR: lck);
                    _cfgTrihedral = sCall.GetConfig(ConfigType.TRIHEDRAL, lockLR: lck);
                    _cfgWaveform = sCall.GetConfig(ConfigType.WAVEFORM, lockLR: lck);

                    // Tooling ball and trihedral each have one ShowPlots switch covering their
                    // three charts, while linearization and waveform hold the switches for several
                    // chart pairs.
                    _bTbShowPlots[0] = _bTbShowPlots[1] = Boolean.Parse(_cfgToolingballFF["Diagnostics", "ShowPlots"]);
                    _bTriShowPlots[0] = _bTriShowPlots[1] = Boolean.Parse(_cfgTrihedral["Debug", "ShowPlots"]);
                    _bPlotStep[0] = _bPlotStep[1] = Boolean.Parse(_cfgLin["Step Response", "PlotStep"]);
                    _bPlotWaveform[0] = _bPlotWaveform[1] = Boolean.Parse(_cfgLin["Linearization", "PlotWaveform"]);
                    _bChartSweeps[0] = _bChartSweeps[1] = Boolean.Parse(_cfgWaveform["Debug", "ChartSweeps"]);
                    _bPlotIFMLin[0] = _bPlotIFMLin[1] = Boolean.Parse(_cfgLin["Linearization", "PlotIFM"]);
                    _bPlotIFMWave[0] = _bPlotIFMWave[1] = Boolean.Parse(_cfgWaveform["Debug", "ChartIFMs"]);

                    _bLoaded = true;

                    // ClearChartOverrides needs _bLoaded true and IsDirty false, which both hold
                    // here because every pair has just been given equal indexes. It may edit index
                    // 1 and then call Save, so a full load can itself write configs.
                    ClearChartOverrides(controller, lck);
                }
            }
            catch (Exception ex)
            {
                // On any failure the held configs are dropped, then the exception goes to
                // MError.Cascade with the load error key.
                _cfgLin = null;
                _cfgToolingballFF = null;
                _cfgTrihedral = null;
                _cfgDspParms = null;
                _cfgWaveform = null;

                MError.Cascade("ErrorLoadingChartVisibilityList", ex);
            }
        }

        /// <summary>
        /// Same one-second lock rule as Load.
        /// </summary>
        public void Save(IClrController controller)
        {
            using (ILRLock lockObj = controller.LockManager.AcquireLock(new TimeSpan(0,0,1)))
                if (lockObj != null)
                    Save(controller, lockObj);
                else
                    MError.Throw("ControllerBusy");
        }
        /// <summary>
        /// Writes only the settings whose two indexes differ: one SetConfig per config file with
        /// changes, then the preference overrides. A pair's index 0 is updated only after its
        /// file's SetConfig returns. If a later write throws, the files already written are no
        /// longer dirty, and a retry writes only the rest.
        /// </summary>
        private void Save(IClrController controller, ILRLock lck)
        {
            // Requires a finished Load, since the held config objects are what get written.
            if (!_bLoaded)
                MError.Throw("CannotSaveVisibilityList_WasNotLoaded");

            if (controller == null)
                MError.Throw("ErrInvalidInput");

            if (!_bLoaded)
                MError.Throw("CannotSaveVisibilityList_WasNotLoaded");

            // Only a full load fetched the tooling ball, trihedral, linearization and waveform
            // configs, so only then can they be written.
            bool bLoadedAll = _bFullLoad;

            ISynchronousCallWrapperInternal sCall = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;

            try
            {
                // Several keys in the DEBUG config may change; all are set on the same object and
                // sent in one SetConfig.
                bool bDspChanged = false;
                if (_bAutoFocus[0] != _bAutoFocus[1])
                {
                    _cfgDspParms["Debug", "AutoFocus"] = _bAutoFocus[1].ToString();
                    bDspChanged = true;
                }
                if (_nDspParmsDebug[0] != _nDspParmsDebug[1])
                {
                    // Written as eight upper-case hex digits after "0x", e.g. 0x40 becomes
                    // "0x00000040", the form Load strips and parses.
                    _cfgDspParms["", "Debug"] = String.Format("0x{0:X8}", _nDspParmsDebug[1]);
                    bDspChanged = true;
                }
                if (_bIRPowerUpSweep[0] != _bIRPowerUpSweep[1])
                {
                    _cfgDspParms["Debug", "WriteUpSweepToExtMem"] = _bIRPowerUpSweep[1].ToString();
                    bDspChanged = true;
                }
                if (_bIRPowerDnSweep[0] != _bIRPowerDnSweep[1])
                {
                    _cfgDspParms["Debug", "WriteDnSweepToExtMem"] = _bIRPowerDnSweep[1].ToString();
                    bDspChanged = true;
                }
                if (_bIRPowerAlt[0] != _bIRPowerAlt[1])
                {
                    _cfgDspParms["Debug", "WriteSecToExtMem"] = _bIRPowerAlt[1].ToString();
                    bDspChanged = true;
                }
                if (_bIRPowerPri[0] != _bIRPowerPri[1])
                {
                    _cfgDspParms["Debug", "WritePriToExtMem"] = _bIRPowerPri[1].ToString();
                    bDspChanged = true;
                }

                if (bDspChanged)
                {
                    // Index 0 is synced only after SetConfig returns; if it throws, these pairs
                    // stay dirty.
                    sCall.SetConfig(_cfgDspParms, lockLR: lck);

                    // All six DEBUG pairs are synced together, including unchanged ones, which
                    // already matched.
                    _bAutoFocus[0] = _bAutoFocus[1];
                    _nDspParmsDebug[0] = _nDspParmsDebug[1];
                    _bIRPowerUpSweep[0] = _bIRPowerUpSweep[1];
                    _bIRPowerDnSweep[0] = _bIRPowerDnSweep[1];
                    _bIRPowerAlt[0] = _bIRPowerAlt[1];
                    _bIRPowerPri[0] = _bIRPowerPri[1];
                }

                if (bLoadedAll)
                {
                    // Tooling ball and trihedral each have one key, so each file is written on its
                    // own as soon as its key differs.
                    if (_bTbShowPlots[0] != _bTbShowPlots[1])
                    {
                        _cfgToolingballFF["Diagnostics", "ShowPlots"] = _bTbShowPlots[1].ToString();
                        sCall.SetConfig(_cfgToolingballFF, lockLR: lck);

                        _bTbShowPlots[0] = _bTbShowPlots[1];
                    }

                    if (_bTriShowPlots[0] != _bTriShowPlots[1])
                    {
                        _cfgTrihedral["Debug", "ShowPlots"] = _bTriShowPlots[1].ToString();
                        sCall.SetConfig(_cfgTrihedral, lockLR: lck);
                        _bTriShowPlots[0] = _bTriShowPlots[1];
                    }

                    // The three linearization keys are gathered into one write, like the DEBUG
                    // group above.
                    bool bLinChanged = false;
                    if (_bPlotStep[0] != _bPlotStep[1])
                    {
                        _cfgLin["Step Response", "PlotStep"] = _bPlotStep[1].ToString();
                        bLinChanged = true;
                    }
                    if (_bPlotWaveform[0] != _bPlotWaveform[1])
                    {
                        _cfgLin["Linearization", "PlotWaveform"] = _bPlotWaveform[1].ToString();
                        bLinChanged = true;
                    }
                    if (_bPlotIFMLin[0] != _bPlotIFMLin[1])
                    {
                        _cfgLin["Linearization", "PlotIFM"] = _bPlotIFMLin[1].ToString();
                        bLinChanged = true;
                    }
                    if (bLinChanged)
                    {
                        sCall.SetConfig(_cfgLin, lockLR: lck);
                        _bPlotStep[0] = _bPlotStep[1];
                        _bPlotWaveform[0] = _bPlotWaveform[1];
                        _bPlotIFMLin[0] = _bPlotIFMLin[1];
                    }

                    // ChartSweeps and ChartIFMs in the waveform config likewise share one write.
                    bool bWaveChanged = false;
                    if (_bChartSweeps[0] != _bChartSweeps[1])
                    {
                        _cfgWaveform["Debug", "ChartSweeps"] = _bChartSweeps[1].ToString();
                        bWaveChanged = true;
                    }
                    if (_bPlotIFMWave[0] != _bPlotIFMWave[1])
                    {
                        _cfgWaveform["Debug", "ChartIFMs"] = _bPlotIFMWave[1].ToString();
                        bWaveChanged = true;
                    }
                    if (bWaveChanged)
                    {
                        sCall.SetConfig(_cfgWaveform, lockLR: lck);
                        _bChartSweeps[0] = _bChartSweeps[1];
                        _bPlotIFMWave[0] = _bPlotIFMWave[1];
                    }
                }

                // Override flags go to session preferences rather than to a config file, and are
                // written even after a partial load, since Load always reads them.
                if (_bOverridePriDnSweep[0] != _bOverridePriDnSweep[1])
                {
                    controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPD_MV200), _bOverridePriDnSweep[1]);
                    _bOverridePriDnSweep[0] = _bOverridePriDnSweep[1];
                }
                if (_bOverridePriUpSweep[0] != _bOverridePriUpSweep[1])
                {
                    controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerPU_MV200), _bOverridePriUpSweep[1]);
                    _bOverridePriUpSweep[0] = _bOverridePriUpSweep[1];
                }
                if (_bOverrideAltDnSweep[0] != _bOverrideAltDnSweep[1])
                {
                    controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerAD_MV200), _bOverrideAltDnSweep[1]);
                    _bOverrideAltDnSweep[0] = _bOverrideAltDnSweep[1];
                }
                if (_bOverrideAltUpSweep[0] != _bOverrideAltUpSweep[1])
                {
                    controller.Session.Prefs.SetOverrideSuppressChart(ChartInfo.ChartTitle(LRChart.IRPowerAU_MV200), _bOverrideAltUpSweep[1]);
                    _bOverrideAltUpSweep[0] = _bOverrideAltUpSweep[1];
                }
            }

            catch (Exception ex)
            {
                // Any failure, including one from SetConfig, is passed to MError.Cascade; pairs
                // written before the failure stay synced.
                MError.Cascade(Properties.Resources.ErrorSavingChartVisibilityList, ex);
            }
        }

        // A flag.  True if the visibility in the config files doesn't match the state of the system when
        // it was loaded.
        public bool IsDirty
        {
            // Covers every pair, including those filled only by a full load; after a partial load
            // those hold false in both indexes, so they never count as dirty.
            get
            {
                return (_bAutoFocus[0] != _bAutoFocus[1] ||
                        _bTbShowPlots[0] != _bTbShowPlots[1] ||
                        _bTriShowPlots[0] != _bTriShowPlots[1] ||
                        _nDspParmsDebug[0] != _nDspParmsDebug[1] ||
                        _bIRPowerUpSweep[0] != _bIRPowerUpSweep[1] ||
                        _bIRPowerDnSweep[0] != _bIRPowerDnSweep[1] ||
                        _bIRPowerAlt[0] != _bIRPowerAlt[1] ||
                        _bIRPowerPri[0] != _bIRPowerPri[1] ||
                        _bPlotStep[0] != _bPlotStep[1] ||
                        _bPlotWaveform[0] != _bPlotWaveform[1] ||
                        _bChartSweeps[0] != _bChartSweeps[1] ||
                        _bPlotIFMLin[0] != _bPlotIFMLin[1] ||
                        _bPlotIFMWave[0] != _bPlotIFMWave[1] ||
                        _bOverridePriUpSweep[0] != _bOverridePriUpSweep[1] ||
                        _bOverridePriDnSweep[0] != _bOverridePriDnSweep[1] ||
                        _bOverrideAltUpSweep[0] != _bOverrideAltUpSweep[1] ||
                        _bOverrideAltDnSweep[0] != _bOverrideAltDnSweep[1]);
            }
        }

        // Returns true if this chart's visibility can be set, false otherwise.
        // otherChartsAffected is a list of charts that need to be refreshed.  It's an output param.
        public bool SetVisibility(LRChart chart, bool visible, out LRChart[] otherChartsAffected)
        {
            // Edits only index 1; nothing reaches the controller until Save. otherChartsAffected
            // stays null unless the change can alter other charts' visibility, in which case it
            // lists those charts so the caller can refresh them.
            if (!_bLoaded)
                MError.Throw("VisibilitySetterNotLoaded");

            otherChartsAffected = null;

            // We're going to edit the DSP config file for these...

            switch (chart)
            {
                case LRChart.Autofocus_MV200:
                    _bAutoFocus[1] = visible;
                    break;

                // This is tricky because the DSP prefs have four levels of visibility.  Even though there are
                // four IRP graphs in the UI, we only want them to be either all together or all hidden.  So
                // to that end we adjust a few other bits.
                case LRChart.IRPowerPU_MV200:
                {
                    // Visibility of the two charts that share a flag with PU is taken before any
                    // change, so the code can tell which of them were already shown.
                    bool bVisPD = GetVisibility(LRChart.IRPowerPD_MV200);
                    bool bVisAU = GetVisibility(LRChart.IRPowerAU_MV200);

                    if (visible)
                    {
                        // Showing PU turns on the spectrum bit, the primary signal flag and the
                        // up-sweep flag, and clears PU's own override.
                        _nDspParmsDebug[1] |= DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                        _bIRPowerPri[1] = _bIRPowerUpSweep[1] = true;
                        _bOverridePriUpSweep[1] = false;

                        // Re-reads PD and AU after the shared flags changed. A neighbour hidden
                        // before but now shown by the new flags gets its override set, so it stays
                        // hidden; a neighbour already shown gets its override cleared. Example: PD
                        // hidden with the spectrum bit and DnSweep true but Pri false; setting Pri
                        // makes PD show, so bVisPD false and bVisOtherPD true give
                        // _bOverridePriDnSweep true.
                        bool bVisOtherPD = GetVisibility(LRChart.IRPowerPD_MV200);
                        bool bVisOtherAU = GetVisibility(LRChart.IRPowerAU_MV200);

                        _bOverridePriDnSweep[1] = bVisPD ? false : bVisOtherPD;
                        _bOverrideAltUpSweep[1] = bVisAU ? false : bVisOtherAU;
                    }
                    else
                    {
                        // Hiding PU keeps a shared flag on only if the neighbour needing it is
                        // shown: Pri stays for PD, and UpSweep stays for AU. When both must stay
                        // on, only the override can hide PU. Example: PD and AU both shown gives
                        // Pri and UpSweep true, so the override becomes true; PD shown and AU
                        // hidden gives UpSweep false and override false.
                        _bIRPowerPri[1] = bVisPD;
                        _bIRPowerUpSweep[1] = bVisAU;
                        _bOverridePriUpSweep[1] = _bIRPowerPri[1] && _bIRPowerUpSweep[1];
                    }

                    // Both neighbours may have changed, so the caller is told to refresh them.
                    otherChartsAffected = new LRChart[] { LRChart.IRPowerAU_MV200, LRChart.IRPowerPD_MV200 };
                    break;
                }

                // Mirror of the PU case using the down-sweep flag; the neighbours are PU, through
                // the primary flag, and AD, through the down-sweep flag.
                case LRChart.IRPowerPD_MV200:
                {
                    bool bVisPU = GetVisibility(LRChart.IRPowerPU_MV200);
                    bool bVisAD = GetVisibility(LRChart.IRPowerAD_MV200);

                    if (visible)
                    {
                        _nDspParmsDebug[1] |= DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                        _bIRPowerPri[1] = _bIRPowerDnSweep[1] = true;
                        _bOverridePriDnSweep[1] = false;

                        bool bVisOtherPU = GetVisibility(LRChart.IRPowerPU_MV200);
                        bool bVisOtherAD = GetVisibility(LRChart.IRPowerAD_MV200);

                        _bOverridePriUpSweep[1] = bVisPU ? false : bVisOtherPU;
                        _bOverrideAltDnSweep[1] = bVisAD ? false : bVisOtherAD;
                    }
                    else
                    {
                        _bIRPowerPri[1] = bVisPU;
                        _bIRPowerDnSweep[1] = bVisAD;
                        _bOverridePriDnSweep[1] = _bIRPowerPri[1] && _bIRPowerDnSweep[1];
                    }

                    otherChartsAffected = new LRChart[] { LRChart.IRPowerAD_MV200, LRChart.IRPowerPU_MV200 };
                    break;
                }

                // Mirror of the PU case using the alternate signal flag; the neighbours are PU,
                // through the up-sweep flag, and AD, through the alternate flag.
                case LRChart.IRPowerAU_MV200:
                {
                    bool bVisPU = GetVisibility(LRChart.IRPowerPU_MV200);
                    bool bVisAD = GetVisibility(LRChart.IRPowerAD_MV200);

                    if (visible)
                    {
                        _nDspParmsDebug[1] |= DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                        _bIRPowerAlt[1] = _bIRPowerUpSweep[1] = true;
                        _bOverrideAltUpSweep[1] = false;

                        bool bVisOtherPU = GetVisibility(LRChart.IRPowerPU_MV200);
                        bool bVisOtherAD = GetVisibility(LRChart.IRPowerAD_MV200);

                        _bOverridePriUpSweep[1] = bVisPU ? false : bVisOtherPU;
                        _bOverrideAltDnSweep[1] = bVisAD ? false : bVisOtherAD;
                    }
                    else
                    {
                        _bIRPowerAlt[1] = bVisAD;
                        _bIRPowerUpSweep[1] = bVisPU;
                        _bOverrideAltUpSweep[1] = _bIRPowerAlt[1] && _bIRPowerUpSweep[1];
                    }

                    otherChartsAffected = new LRChart[] { LRChart.IRPowerAD_MV200, LRChart.IRPowerPU_MV200 };
                    break;
                }

                // Mirror for AD; the neighbours are PD, through the down-sweep flag, and AU,
                // through the alternate flag.
                case LRChart.IRPowerAD_MV200:
                {
                    bool bVisPD = GetVisibility(LRChart.IRPowerPD_MV200);
                    bool bVisAU = GetVisibility(LRChart.IRPowerAU_MV200);

                    if (visible)
                    {
                        _nDspParmsDebug[1] |= DEBUG_SHOW_POWER_SPECTRUM_FLAG;
                        _bIRPowerAlt[1] = _bIRPowerDnSweep[1] = true;
                        _bOverrideAltDnSweep[1] = false;

                        bool bVisOtherPD = GetVisibility(LRChart.IRPowerPD_MV200);
                        bool bVisOtherAU = GetVisibility(LRChart.IRPowerAU_MV200);

                        _bOverridePriDnSweep[1] = bVisPD ? false : bVisOtherPD;
                        _bOverrideAltUpSweep[1] = bVisAU ? false : bVisOtherAU;
                    }
                    else
                    {
                        _bIRPowerAlt[1] = bVisAU;
                        _bIRPowerDnSweep[1] = bVisPD;
                        _bOverrideAltDnSweep[1] = _bIRPowerAlt[1] && _bIRPowerDnSweep[1];
                    }

                    otherChartsAffected = new LRChart[] { LRChart.IRPowerAU_MV200, LRChart.IRPowerPD_MV200 };
                    break;
                }

                case LRChart.FindFocusData_MV200:
                    // Returns false to refuse hiding; showing is accepted with no change, since
                    // GetVisibility always reports this chart as shown.
                    if (visible == false)
                        return false;  // you can't hide this chart.
                    break;

                case LRChart.FindFocusDataAz_MV200:
                    // The three tooling ball charts share one ShowPlots key, so changing any one
                    // changes the other two; they are reported only when the value actually flips.
                    if (_bTbShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.FindFocusDataEl_MV200, LRChart.FindFocusDataBoth_MV200 };
                        _bTbShowPlots[1] = visible;
                    }
                    break;
                case LRChart.FindFocusDataEl_MV200:
                    if (_bTbShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.FindFocusDataAz_MV200, LRChart.FindFocusDataBoth_MV200 };
                        _bTbShowPlots[1] = visible;
                    }
                    break;
                case LRChart.FindFocusDataBoth_MV200:
                    if (_bTbShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.FindFocusDataAz_MV200, LRChart.FindFocusDataEl_MV200 };
                        _bTbShowPlots[1] = visible;
                    }
                    break;

                case LRChart.TrihedralCircle_MV200:
                    // The three trihedral charts share their ShowPlots key in the same way.
                    if (_bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.TrihedralRange_MV200, LRChart.TrihedralQuality_MV200 };
                        _bTriShowPlots[1] = visible;
                    }
                    break;
                case LRChart.TrihedralRange_MV200:
                    if (_bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.TrihedralCircle_MV200, LRChart.TrihedralQuality_MV200 };
                        _bTriShowPlots[1] = visible;
                    }
                    break;
                case LRChart.TrihedralQuality_MV200:
                    if (_bTriShowPlots[1] != visible)
                    {
                        otherChartsAffected = new LRChart[] { LRChart.TrihedralCircle_MV200, LRChart.TrihedralRange_MV200 };
                        _bTriShowPlots[1] = visible;
                    }
                    break;

                case LRChart.StepResponse_MV200:
                    // Step response and waveform each have a key of their own, so no other chart
                    // is reported.
                    if (_bPlotStep[1] != visible)
                        _bPlotStep[1] = visible;
                    break;

                case LRChart.Waveform_MV200:
                    if (_bPlotWaveform[1] != visible)
                        _bPlotWaveform[1] = visible;
                    break;

                case LRChart.UpSweepIFMLin_MV200:
                    // Up and down IFM linearization charts share the PlotIFM key, so each reports
                    // the other.
                    if (_bPlotIFMLin[1] != visible)
                    {
                        _bPlotIFMLin[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.DownSweepIFMLin_MV200 };
                    }
                    break;

                case LRChart.DownSweepIFMLin_MV200:
                    if (_bPlotIFMLin[1] != visible)
                    {
                        _bPlotIFMLin[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.UpSweepIFMLin_MV200 };
                    }
                    break;

                // Now we're dealing with the chart config file lr_wav_def.cfg...

                case LRChart.UpSweepIFMWaveform_MV200:
                    // The waveform config's ChartIFMs key covers both sweep IFM waveform charts.
                    if (_bPlotIFMWave[1] != visible)
                    {
                        _bPlotIFMWave[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.DownSweepIFMWaveform_MV200 };
                    }
                    break;

                case LRChart.DownSweepIFMWaveform_MV200:
                    if (_bPlotIFMWave[1] != visible)
                    {
                        _bPlotIFMWave[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.UpSweepIFMWaveform_MV200 };
                    }
                    break;

                case LRChart.UpSweepAmplitude_MV200:
                    // ChartSweeps covers both amplitude charts in the same way.
                    if (_bChartSweeps[1] != visible)
                    {
                        _bChartSweeps[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.DownSweepAmplitude_MV200 };
                    }
                    break;

                case LRChart.DownSweepAmplitude_MV200:
                    if (_bChartSweeps[1] != visible)
                    {
                        _bChartSweeps[1] = visible;
                        otherChartsAffected = new LRChart[] { LRChart.UpSweepAmplitude_MV200 };
                    }
                    break;
            }

            // Charts not listed above fall through and are reported as settable, with nothing
            // changed.
            return true;
        }


        // Returns the visibility of any of the LRCharts.
        public bool GetVisibility(LRChart chart)
        {
            // Reads index 1 only, so it reflects pending edits before Save; charts missing from
            // the switch throw ErrInvalidInput.
            if (!_bLoaded)
                MError.Throw("VisibilitySetterNotLoaded");

            switch (chart)
            {
                case LRChart.Autofocus_MV200:
                    return _bAutoFocus[1];

                case LRChart.IRPowerPU_MV200:
                    // There are five levels of control here.
                    // 1) global power spectrum flag (MODE_SHOW_POWER_SPECTRUM)   // bit 0x00000040 in dsp params ... controls whole spectrum
                    // 2) hardware config - UpSweepIFMEnabled                     // IFM waveform, not power spectrum
                    // 3) hardware config - PrimarySignalsEnabled                 // just controls the IRPP, IRPD visibility
                    // 4) chart config - UpSweepIRPower                           // chart specific preferences
                    // 5) _prefs.txt   - OverrideSuppressIRP                      // just controls the IRPP visibility
                    return (((_nDspParmsDebug[1] & DEBUG_SHOW_POWER_SPECTRUM_FLAG) != 0) &&
                            _bIRPowerUpSweep[1] && _bIRPowerPri[1] && !_bOverridePriUpSweep[1]);

                case LRChart.IRPowerPD_MV200:
                    // Each IR power chart needs the spectrum bit, its sweep flag and its signal
                    // flag all on, with its own override off; e.g. a debug word of 0x40 with
                    // DnSweep and Pri true and the PD override false shows PD.
                    return (((_nDspParmsDebug[1] & DEBUG_SHOW_POWER_SPECTRUM_FLAG) != 0) &&
                            _bIRPowerDnSweep[1] && _bIRPowerPri[1] && !_bOverridePriDnSweep[1]);

                case LRChart.IRPowerAU_MV200:
                    return (((_nDspParmsDebug[1] & DEBUG_SHOW_POWER_SPECTRUM_FLAG) != 0) &&
                            _bIRPowerUpSweep[1] && _bIRPowerAlt[1] && !_bOverrideAltUpSweep[1]);

                case LRChart.IRPowerAD_MV200:
                    return (((_nDspParmsDebug[1] & DEBUG_SHOW_POWER_SPECTRUM_FLAG) != 0) &&
                            _bIRPowerDnSweep[1] && _bIRPowerAlt[1] && !_bOverrideAltDnSweep[1]);

                case LRChart.FindFocusData_MV200:
                    return true; // not controlled by anything

                // All three read the one tooling ball key, matching how SetVisibility changes them
                // together.
                case LRChart.FindFocusDataAz_MV200:
                case LRChart.FindFocusDataEl_MV200:
                case LRChart.FindFocusDataBoth_MV200:
                    return _bTbShowPlots[1];

                case LRChart.TrihedralCircle_MV200:
                case LRChart.TrihedralRange_MV200:
                case LRChart.TrihedralQuality_MV200:
                    return _bTriShowPlots[1];

                case LRChart.StepResponse_MV200:
                    return _bPlotStep[1];

                case LRChart.Waveform_MV200:
                    return _bPlotWaveform[1];

                case LRChart.UpSweepIFMLin_MV200:
                case LRChart.DownSweepIFMLin_MV200:
                    return _bPlotIFMLin[1];

                case LRChart.UpSweepIFMWaveform_MV200:
                case LRChart.DownSweepIFMWaveform_MV200:
                    return _bPlotIFMWave[1];

                case LRChart.UpSweepAmplitude_MV200:
                case LRChart.DownSweepAmplitude_MV200:
                    return _bChartSweeps[1];

                default:
                    MError.Throw("ErrInvalidInput");
                    break;
            }

            // Reached only if MError.Throw returns.
            return false;
        }

        // Returns a list of all the charts that are supported by this object.
        public LRChart[] GetCharts()
        {
            // Lists the 20 charts that GetVisibility handles; ClearChartOverrides walks this list,
            // so a chart missing here would keep its preference override after a load.
            return new LRChart[] {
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
                    LRChart.DownSweepAmplitude_MV200,
                    };
        }


        // This function will remove all overrides for the graphs that are visible.
        private void ClearChartOverrides(IClrController controller, ILRLock lck)
        {
            // Called from the full Load, where both checks pass. Starting clean means the Save at
            // the end writes only what this method changed.
            if (!_bLoaded)
                MError.Throw("InvalidInput");

            if (IsDirty)
                MError.Throw("InvalidInput");

            // Turn off the per chart overrides.
            foreach (LRChart el in GetCharts())
            {
                // IR power charts are skipped here and handled after the loop, using the override
                // flags read at load.
                switch (el)
                {
                    // The IRP charts are controlled differently.  _prefs.txt is not a factor.
                    case LRChart.IRPowerPD_MV200:
                    case LRChart.IRPowerAD_MV200:
                    case LRChart.IRPowerPU_MV200:
                    case LRChart.IRPowerAU_MV200:
                        continue;
                }
                // For any other chart with a suppress override in preferences, the chart is hidden
                // through its config key and the override is cleared, so it stays hidden by config
                // rather than by preference. FindFocusData cannot be hidden, so SetVisibility
                // returns false for it and only its override is cleared.
                string strChart = ChartInfo.ChartTitle(el);
                if (controller.Session.Prefs.GetOverrideSuppressChart(strChart))
                {
                    LRChart[] dummy;
                    SetVisibility(el, false, out dummy);
                    controller.Session.Prefs.SetOverrideSuppressChart(strChart, false);
                }
            }

            // We don't save the _prefs.txt file, we just update the memory copy.  We do save the cfg files.

            // Now do the IRP graphs...
            if (_bOverridePriDnSweep[0] && _bOverrideAltDnSweep[0])
                _bIRPowerDnSweep[1] = _bOverrideAltDnSweep[1] = _bOverridePriDnSweep[1] = false;
            // When both IR charts sharing a flag are suppressed by override, that shared DSP flag
            // is turned off and both overrides are cleared, so the charts stay hidden through the
            // DSP config. The checks read index 0, the loaded values, so a pair cleared by an
            // earlier check still drives later ones; e.g. PU, PD and AU all overridden clears
            // UpSweep here and then Pri in the next check.
            if (_bOverridePriUpSweep[0] && _bOverrideAltUpSweep[0])
                _bIRPowerUpSweep[1] = _bOverrideAltUpSweep[1] = _bOverridePriUpSweep[1] = false;
            if (_bOverridePriUpSweep[0] && _bOverridePriDnSweep[0])
                _bIRPowerPri[1] = _bOverridePriDnSweep[1] = _bOverridePriUpSweep[1] = false;
            if (_bOverrideAltUpSweep[0] && _bOverrideAltDnSweep[0])
                _bIRPowerAlt[1] = _bOverrideAltDnSweep[1] = _bOverrideAltUpSweep[1] = false;
            // Saves under the lock the caller holds, writing the changed config keys and the
            // cleared IR power overrides.
            if (IsDirty)
                Save(controller, lck);
        }
    }
}
