/*
 * Lists the chart kinds that can be displayed, each paired through a Description attribute with
 * its display title. Every member name ends in the same _MV200 suffix, which the LRChartCategory
 * members share.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;

namespace AlbeNex.LR.Controller5
{
    internal enum LRChart
    {
        [Description("Autofocus")]
        Autofocus_MV200,
        [Description("IR Power PU")]
        IRPowerPU_MV200,
        [Description("IR Power PD")]
        IRPowerPD_MV200,
        [Description("IR Power AU")]
        IRPowerAU_MV200,
        [Description("IR Power AD")]
        IRPowerAD_MV200,
        [Description("FindFocus Data")]
        FindFocusData_MV200,
        [Description("FindFocus Az")]
        FindFocusDataAz_MV200,
        [Description("FindFocus El")]
        FindFocusDataEl_MV200,
        [Description("FindFocus Both")]
        FindFocusDataBoth_MV200,
        [Description("Trihedral Circle")]
        TrihedralCircle_MV200,
        [Description("Trihedral Range")]
        TrihedralRange_MV200,
        [Description("Trihedral Quality")]
        TrihedralQuality_MV200,
        [Description("Step Response")]
        StepResponse_MV200,
        [Description("Waveform")]
        Waveform_MV200,
        /// <summary>
        /// The up-sweep members carry "SweepA" titles and the down-sweep members carry "SweepB"
        /// titles, so in this group the display text does not repeat the member name.
        /// </summary>
        [Description("SweepA IFM")]
        UpSweepIFMLin_MV200,
        [Description("SweepB IFM")]
        DownSweepIFMLin_MV200,
        [Description("SweepA Waveform")]
        UpSweepIFMWaveform_MV200,
        [Description("SweepB Waveform")]
        DownSweepIFMWaveform_MV200,
        [Description("SweepA Amplitude")]
        UpSweepAmplitude_MV200,
        [Description("SweepB Amplitude")]
        DownSweepAmplitude_MV200,
    }
}
