using AlbeNex.LR.Common11.Compensation;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

/// <summary>
/// The compensation counterpart of ScannerModel.UnCompensate(aer, headTemperature).
/// </summary>
internal static class ScannerModelCompensation
{
    /// <summary>
    /// Corrects a raw [az, el, range, ...] row measured at the given head temperature; elements
    /// after the third are copied unchanged.
    /// </summary>
    public static double[] Compensate(this ScannerModel model, double[] aer, double headTemperature)
    {
        var result = (double[])aer.Clone();
        var shortCalc = new[] { aer[0], aer[1], aer[2] };
        model.Compensate(headTemperature - model.Tc, shortCalc);
        System.Array.Copy(shortCalc, result, 3);
        return result;
    }
}
