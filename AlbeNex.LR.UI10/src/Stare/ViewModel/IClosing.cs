/*
 * Lets a view model answer whether closing should go ahead.
 */
namespace AlbeNex.LR.UI10.Stare.ViewModel
{
    internal interface IClosing
    {
        bool OnClosing();
    }
}
