/*
 * Supplies the current range of values as an array for plotting.
 */
namespace AlbeNex.LR.UI10.Stare.ViewModel
{
    internal interface IPlotSource
    {
        double[] GetCurrRange();
    }
}
