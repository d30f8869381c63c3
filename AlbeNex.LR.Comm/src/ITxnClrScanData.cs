namespace AlbeNex.LR.Comm
{
    using Core = AlbeNex.LR.Core;

    /// <summary>
    /// This interface represents the transaction from the controller to the software that will contain a background
    /// scan data line. 
    /// </summary>
    internal interface ITxnClrScanData : ITxn
    {
        /// <summary>
        /// A single line of scan data. ScanLineIndex gives its position in the scan.
        /// </summary>
        Core.AzElRangeVectorQuality[] ScanData { get; }

        /// <summary>
        /// Index of the line within the scan.
        /// </summary>
        int ScanLineIndex { get; }
    }

    /// <summary>
    /// This interface represents the transaction from the controller to the software that will contain stare scan
    /// data.
    /// </summary>
    internal interface ITxnClrStareScanData : ITxn
    {
        /// <summary>
        /// Points from a stare scan.
        /// </summary>
        Core.AzElRangeQuality[] ScanData { get; }
    }
}
