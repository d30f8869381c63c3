namespace AlbeNex.LR.UI11.Pages
{
    internal sealed partial class FlipTestPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        public AlbeNex.LR.UI11.ViewModels.FlipTestPageViewModel ViewModel 
        { 
            get; 
        }
        public FlipTestPage()
        {
            this.ViewModel = global::Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<AlbeNex.LR.UI11.ViewModels.FlipTestPageViewModel>(global::AlbeNex.LR.UI11.Lib.CurrentServices) ?? throw global::AlbeNex.LR.Common11.ExceptionHelper.Log(new global::System.Exception("Improper initialization."));
            this.ViewModel.DispatcherQueue = this.DispatcherQueue;
            InitializeComponent();
            DataContext = ViewModel;
            Loaded += OnLoaded;
        }
        private void OnLoaded(object sender, global::Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            var window = global::AlbeNex.LR.UI11.Helpers.WindowAttachedProperties.GetWindowFromElement(this);
            ViewModel.CloseButtonVisible = window is ModalWindow modal && !modal.IsTitleBarCloseButtonEnabled;

            if (ViewModel.IsAutoStart)
            {
                ViewModel.AutoCloseRequested += OnAutoCloseRequested;
                Unloaded += (_, _) => ViewModel.AutoCloseRequested -= OnAutoCloseRequested;
                _ = ViewModel.StartFlipTestCommand.ExecuteAsync(null);
            }
        }

        private void OnAutoCloseRequested(object? sender, global::System.EventArgs e)
        {
            ViewModel.CompleteResult();
            global::AlbeNex.LR.UI11.Helpers.WindowAttachedProperties.GetWindowFromElement(this)?.Close();
        }

        private void OnCloseClick(object sender, global::Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            ViewModel.CompleteResult();
            global::AlbeNex.LR.UI11.Helpers.WindowAttachedProperties.GetWindowFromElement(this)?.Close();
        }
    }
}
