// Stand-in for the program entry the WinUI XAML compiler writes for App.xaml (the compiler cannot
// run on the build machine): starts the WinUI application with the App class.
namespace AlbeNex.LR.Toolkit11
{
    internal static class Program
    {
        [global::System.STAThread]
        private static void Main(string[] args)
        {
            global::WinRT.ComWrappersSupport.InitializeComWrappers();
            global::Microsoft.UI.Xaml.Application.Start(p =>
            {
                var context = new global::Microsoft.UI.Dispatching.DispatcherQueueSynchronizationContext(global::Microsoft.UI.Dispatching.DispatcherQueue.GetForCurrentThread());
                global::System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                _ = new App();
            });
        }
    }
}
