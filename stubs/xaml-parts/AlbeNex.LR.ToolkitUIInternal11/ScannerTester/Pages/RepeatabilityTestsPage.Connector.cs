// Stand-in for the IComponentConnector members the WinUI XAML compiler writes for a page that
// names IComponentConnector itself (the compiler cannot run on the build machine). The page's
// XAML is loaded at run time by InitializeComponent, which gives no connection ids, so there is
// nothing to connect and no binding connector.
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    partial class RepeatabilityTestsPage
    {
        public void Connect(int connectionId, object target)
        {
        }

        public global::Microsoft.UI.Xaml.Markup.IComponentConnector GetBindingConnector(int connectionId, object target) => null!;
    }
}
