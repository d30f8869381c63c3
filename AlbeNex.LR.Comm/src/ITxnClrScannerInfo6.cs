namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the controller to the software that will contain the type of
    /// scanner and feature content.
    /// </summary>
    internal interface ITxnClrScannerInfo6 : ITxnClrScannerInfo
    {
        /// <summary>
        /// Gets or sets a string of an XML representation of the ScannerFeatures Hash Map
        /// </summary>
        string FeaturesXml { get; set; } 
    }
}
