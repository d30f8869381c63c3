/*
 * Hosts the video view. The constructor resolves its view model from the shared service provider,
 * then gives it this page's dispatcher queue and the page itself as its video controls before
 * building the XAML tree. Each control method passes straight through to the embedded VideoControl
 * element.
 */
namespace AlbeNex.LR.UI11.Video.Pages
{
    internal sealed partial class VideoPage :
        global::Microsoft.UI.Xaml.Controls.Page,
        global::AlbeNex.LR.UI11.Video.ViewModels.IVideoControls
    {
        public global::AlbeNex.LR.UI11.Video.ViewModels.VideoPageViewModel ViewModel
        {
            get;
        }

        public VideoPage()
        {
            // If the view model cannot be resolved, the error is logged and thrown, so the page
            // never exists without one.
            ViewModel = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<global::AlbeNex.LR.UI11.Video.ViewModels.VideoPageViewModel>(Lib.CurrentServices)
                ?? throw global::AlbeNex.LR.Common11.ExceptionHelper.Log(new System.Exception("Improper initialization."));
            ViewModel.DispatcherQueue = this.DispatcherQueue;
            ViewModel.VideoControls = this;

            // This runs last, so the view model already holds the dispatcher and the controls when
            // the XAML elements are created.
            this.InitializeComponent();
        }

        public void Start(global::AlbeNex.LR.Mv5Video.VideoQuality resolution, global::AlbeNex.LR.Comm11.Channels.VideoSource source, System.Net.IPAddress sourceAddress, int udpPort)
            => this.VideoControl.Start(resolution, source, sourceAddress, udpPort);

        public void Restart(global::AlbeNex.LR.Mv5Video.VideoQuality resolution, global::AlbeNex.LR.Comm11.Channels.VideoSource source, System.Net.IPAddress sourceAddress, int udpPort)
            => this.VideoControl.Restart(resolution, source, sourceAddress, udpPort);

        public void Stop()
            => this.VideoControl.Stop();

        public void Shutdown()
            => this.VideoControl.Shutdown();

        public void CapturePresentedSnapshot(string path)
            => this.VideoControl.CapturePresentedSnapshot(path);

        public void SetZoom(double zoomFactor)
            => this.VideoControl.Zoom = zoomFactor;
    }
}
