using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages
{
    public sealed partial class AxisExercisePage : Page
    {
        /// <summary>
        /// Gets an instance of the ViewModel
        /// </summary>
        internal AlbeNex.LR.ToolkitUIInternal11.ViewModels.AxisExercisePageViewModel ViewModel { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisExercisePage"/> class.
        /// </summary>
        public AxisExercisePage()
        {
            // Get the view model through DI
            this.ViewModel = ToolkitToolProvider.TkContext.GetService<AlbeNex.LR.ToolkitUIInternal11.ViewModels.AxisExercisePageViewModel>();
            // The view model gets this page's dispatcher queue before InitializeComponent, so it
            // is set before the x:Bind bindings are created.
            this.ViewModel.DispatcherQueue = this.DispatcherQueue;
            // InitializeComponent comes after ViewModel is assigned, because the x:Bind
            // expressions read ViewModel.
            this.InitializeComponent();
        }
    }
}
