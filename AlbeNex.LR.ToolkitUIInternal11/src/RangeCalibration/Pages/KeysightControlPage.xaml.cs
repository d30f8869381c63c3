/*
 * Resolves the page's view model from the shared toolkit context and gives it the page's
 * dispatcher queue before the XAML tree is built.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.ToolkitUI11.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages;

public sealed partial class KeysightControlPage : Page
{
    internal KeysightControlViewModel ViewModel { get; }
    public KeysightControlPage()
    {

        ViewModel = ToolkitToolProvider.TkContext.GetService<KeysightControlViewModel>();
        // Set before InitializeComponent, so the view model already holds the UI dispatcher when
        // the XAML bindings are created.
        ViewModel.DispatcherQueue = this.DispatcherQueue;
        this.InitializeComponent();

    }
}
