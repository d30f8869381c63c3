namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;
    
    /// <summary>
    /// This interface represents the transaction from the controller to the software that will contain the type of
    /// scanner.
    /// </summary>
    internal interface ITxnClrScannerInfo : ITxn
    {
        /// <summary>
        /// Scanner type as reported by the controller.
        /// </summary>
        ScannerType ScannerType { get; }
    }
}
