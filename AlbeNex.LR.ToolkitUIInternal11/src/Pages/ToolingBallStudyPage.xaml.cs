/*
 * Resolves its view model from the toolkit's service container, gives it this page's dispatcher
 * queue, then builds the XAML interface.
 */
namespace AlbeNex.LR.ToolkitUIInternal11.Pages
{
    public sealed partial class ToolingBallStudyPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        internal global::AlbeNex.LR.ToolkitUIInternal11.ViewModels.ToolingBallStudyPageViewModel ViewModel { get; }
        public ToolingBallStudyPage()
        {
            ViewModel = global::AlbeNex.LR.ToolkitUIInternal11.ToolkitToolProvider.TkContext.GetService<global::AlbeNex.LR.ToolkitUIInternal11.ViewModels.ToolingBallStudyPageViewModel>();
            // Set before InitializeComponent, so the view model already holds the dispatcher when
            // the XAML is built.
            ViewModel.DispatcherQueue = DispatcherQueue;
            this.InitializeComponent();
        }
    }
}
