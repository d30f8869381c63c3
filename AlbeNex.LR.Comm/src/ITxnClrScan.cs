namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// A scan-line transaction (SCAN_LINE / SCAN_POINT) built by IUserScanLine.ConvertTo and sent
    /// through IClrController.ScanLine. Each generation's controller takes its own concrete scan
    /// transaction.
    /// </summary>
    internal interface ITxnClrScan : ITxn
    {
    }
}
