/*
 * A WinUI page that gets its view model from the toolkit's service container and gives it the
 * page's dispatcher queue before the page's XAML is built.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages
{
    public sealed partial class RobotTestReportPage : Page
    {
        internal RobotTestReportPageViewModel ViewModel { get; }

        public RobotTestReportPage()
        {
            ViewModel = ToolkitToolProvider.TkContext.GetService<RobotTestReportPageViewModel>();
            ViewModel.DispatcherQueue = DispatcherQueue;
            InitializeComponent();
        }
    }
}
