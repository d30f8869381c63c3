/*
 * A WinUI page that resolves its view model from the toolkit's service container and gives it the
 * page's dispatcher queue before loading the XAML.
 */
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages;
public sealed partial class AriesControlPage : Page
{
    internal AriesControlViewModel ViewModel { get; }

    public AriesControlPage()
    {
        ViewModel = ToolkitToolProvider.TkContext.GetService<AriesControlViewModel>();
        // Done before InitializeComponent, so the view model already holds the page's UI-thread
        // queue when the XAML loads.
        ViewModel.DispatcherQueue = DispatcherQueue;
        InitializeComponent();
    }
}
