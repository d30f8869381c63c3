/*
 * Declares two internal enums: LRChart names individual charts, most with the MV330 suffix, and
 * LRChartCategory names five groups whose names echo the prefixes of several of those charts.
 * Neither enum sets explicit values, so each member's number is its zero-based position in the
 * list.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Controller6
{
    /// <summary>
    /// Values run consecutively from 0, so inserting or reordering entries shifts every later
    /// member; for example Waveform_MV330 is 2 and would become 3 if a member were added above it.
    /// </summary>
    internal enum LRChart
    {
        #region AllPower_MV330
        AllPower_MV330,
        #endregion

        #region IFM_MV330
        IFM_MV330,
        #endregion

        #region Waveform_MV330
        /// <summary>
        /// Power vs Phase
        /// </summary>
        Waveform_MV330,
        #endregion

        #region FindFocusData_MV330
        FindFocusData_MV330,
        #endregion

        /// <summary>
        /// These three variants sit outside any region and follow FindFocusData_MV330 with values
        /// 4, 5 and 6.
        /// </summary>
        FindFocusDataAz_MV330,
        FindFocusDataEl_MV330,
        FindFocusDataBoth_MV330,

        #region TrihedralCircle_MV330
        TrihedralCircle_MV330,
        #endregion

        #region TrihedralRange_MV330
        TrihedralRange_MV330,
        #endregion

        #region TrihedralQuality_MV330
        TrihedralQuality_MV330,
        #endregion

        #region Autofocus_MV330
        Autofocus_MV330,
        #endregion

        #region IRPowerPDRef_MV330
        IRPowerPDRef_MV330,
        #endregion

        #region IRPowerPURef_MV330
        IRPowerPURef_MV330,
        #endregion

        #region IRPowerPDSig1_MV330
        IRPowerPDSig1_MV330,
        #endregion

        #region IRPowerPUSig1_MV330
        IRPowerPUSig1_MV330,
        #endregion

        // The XY signal chart ClrUI unhides with the FFT charts of RBE1/RBE1A/LRx scanners.
        XY_Signal,

        // Live and profile charts the Toolkit's diagnostic and focus tools keep hidden.
        GenLive,
        HardwareLive,
        ProbeLive,
        TargetLive,
        XAxisRadialIr,
        XAxisTangentialIr,
        XAxisRadialRed,
        XAxisTangentialRed,
        SignalRadial,
        SignalSurface,
        Cone,
        ImageOutOfFocus,
        ImageInFocus,
        Spiral
    }

    internal enum LRChartCategory
    {
        Linearization_MV330,
        FindFocus_MV330,
        Trihedral_MV330,
        AutoFocus_MV330,
        IRPower_MV330
    }
}
