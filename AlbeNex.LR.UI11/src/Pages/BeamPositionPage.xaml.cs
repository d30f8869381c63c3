#pragma warning disable 1591

using Microsoft.Extensions.DependencyInjection;

namespace AlbeNex.LR.UI11.Pages
{
    /// <summary>
    /// BeamPositionPage
    /// </summary>
    internal sealed partial class BeamPositionPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        /// <summary>BeamPositionPageViewModelProperty</summary>
        public static readonly global::Microsoft.UI.Xaml.DependencyProperty BeamPositionPageViewModelProperty = global::Microsoft.UI.Xaml.DependencyProperty.Register("BeamPositionPageViewModel", typeof(global::AlbeNex.LR.UI11.ViewModels.BeamPositionPageViewModel), typeof(global::AlbeNex.LR.UI11.Pages.BeamPositionPage), new global::Microsoft.UI.Xaml.PropertyMetadata(null));
        /// <summary>ViewModel</summary>
        public global::AlbeNex.LR.UI11.ViewModels.BeamPositionPageViewModel ViewModel { get; }
        /// <summary>BeamPositionPageViewModel</summary>
        public global::AlbeNex.LR.UI11.ViewModels.BeamPositionPageViewModel BeamPositionPageViewModel
        {
            get
            {
                return (global::AlbeNex.LR.UI11.ViewModels.BeamPositionPageViewModel)this.GetValue(BeamPositionPageViewModelProperty);
            }
            set
            {
                this.SetValue(BeamPositionPageViewModelProperty, value);
            }
        }
        /// <summary>BeamPositionPage</summary>
        public BeamPositionPage()
        {
            ViewModel = Lib.CurrentServices.GetService<AlbeNex.LR.UI11.ViewModels.BeamPositionPageViewModel>() ?? throw AlbeNex.LR.Common11.ExceptionHelper.Log(
                new System.Exception("Improper initialization."));
            ViewModel.DispatcherQueue = this.DispatcherQueue;
            this.InitializeComponent();
        }

        /// <summary>GoToKeyHandler</summary>
        public void GoToKeyHandler(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                ButtonSetPosition.Command.Execute(null);
            }
        }
    }
}

#pragma warning restore 1591
