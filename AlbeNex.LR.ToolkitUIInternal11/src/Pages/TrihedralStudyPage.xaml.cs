/*
 * Resolves its view model from the toolkit's service container and gives it this page's dispatcher
 * queue, both before InitializeComponent builds the XAML.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.UI.Popups;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages;

using ViewModels;

public sealed partial class TrihedralStudyPage : Page
{
    private TrihedralStudyPageViewModel ViewModel { get; }

    public TrihedralStudyPage()
    {
        ViewModel = ToolkitToolProvider.TkContext.GetService<TrihedralStudyPageViewModel>();
        ViewModel.DispatcherQueue = DispatcherQueue;
        InitializeComponent();
    }

}
