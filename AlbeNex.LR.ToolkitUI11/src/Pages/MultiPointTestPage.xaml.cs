namespace AlbeNex.LR.ToolkitUI11.Pages {
    
    
    /// <summary>
    /// MultiPointTestPage
    /// </summary>
    internal sealed partial class MultiPointTestPage : global::Microsoft.UI.Xaml.Controls.Page {
        /// <summary>
        /// The view model
        /// </summary>
        public global::AlbeNex.LR.ToolkitUI11.ViewModels.MultiPointTestPageViewModel ViewModel { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPointTestPage"/> class.
        /// </summary>
        public MultiPointTestPage()
        {
            this.ViewModel = global::Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<global::AlbeNex.LR.ToolkitUI11.ViewModels.MultiPointTestPageViewModel>(global::AlbeNex.LR.UI11.Lib.Host.Services);
            this.ViewModel.DispatcherQueue = this.DispatcherQueue;
            this.InitializeComponent();
        }
    }
}
