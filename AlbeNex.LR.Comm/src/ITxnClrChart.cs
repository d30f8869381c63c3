namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// A chart sent by the controller (IClrController.OnUpdateChart): title, axis labels, scaling
    /// and the X/Y data.
    /// </summary>
    internal interface ITxnClrChart : ITxn, IClrChartData
    {
    }
}
