/*
 * Lets a view model answer whether closing should go ahead.
 */
namespace AlbeNex.LR.UI10.VibrationAnalysis.ViewModel
{
    internal interface IClosing
    {
        bool OnClosing();
    }
}
