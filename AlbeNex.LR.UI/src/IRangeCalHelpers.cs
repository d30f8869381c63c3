using AlbeNex.LR.Comm;

namespace AlbeNex.LR.UI
{
    /// <summary>
    /// Range calibration support shared by the UI and the toolkit (ClrUI.RangeCalHelperObject).
    /// </summary>
    internal interface IRangeCalHelpers
    {
        /// <summary>
        /// Which LOs a measurement's range falls between, and the range region it lies in.
        /// </summary>
        RangeCalRegion RangeToLO(ITxnClrMeasure measurement, ref int nMainLO, ref int nSecondaryLO, double rRefLen, double[] arrLOLengths, int nNumLOs);
    }

    /// <summary>
    /// Range regions of the range calibration: the LO overlap regions and the range bands (m).
    /// </summary>
    internal enum RangeCalRegion
    {
        RCR_UNKNOWN = 0,
        RCR_0_TO_50,
        RCR_50_TO_100,
        RCR_50_TO_150,
        RCR_100_TO_150,
        RCR_150_TO_200,
        RCR_150_TO_250,
        RCR_200_TO_250,
        RCR_250_TO_350,
        RCR_350_TO_450,
        RCR_450_TO_550,
        RCR_550_TO_650,
        // The range cal forms' names for the regions RangeToLO gives on the first LO: alone, and
        // overlapping the second LO.
        LO1Only = RCR_50_TO_150,
        Overlap = RCR_0_TO_50,
        OverlapOnLO1 = RCR_0_TO_50,
        InnerOverlapOnLO1 = RCR_50_TO_150
    }
}
