/*
 * User control whose ViewModel property returns its DataContext when that is an
 * NmInfoBarViewModel, and null otherwise.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Controls;

public sealed partial class NmInfoBarControl : UserControl
{
    internal NmInfoBarViewModel? ViewModel => DataContext as NmInfoBarViewModel;

    public NmInfoBarControl()
    {
        this.InitializeComponent();
    }
}
