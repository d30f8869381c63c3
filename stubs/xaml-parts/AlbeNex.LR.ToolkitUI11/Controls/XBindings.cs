// Stand-in for the x:Bind "Bindings" object the WinUI XAML compiler adds to a XAML class (the
// compiler cannot run on the build machine). Update() hands the control's current view model to
// its bindings again by resetting the DataContext, so bound values are re-read.
namespace AlbeNex.LR.ToolkitUI11.Controls
{
    internal sealed class XBindings(global::Microsoft.UI.Xaml.FrameworkElement owner, global::System.Func<object?> viewModel)
    {
        public void Update()
        {
            owner.DataContext = null;
            owner.DataContext = viewModel();
        }
    }

    partial class MotionBoxScanControl
    {
        private XBindings? _bindings;
        private XBindings Bindings => _bindings ??= new XBindings(this, () => ViewModel);
    }

    partial class MotionStarScanControl
    {
        private XBindings? _bindings;
        private XBindings Bindings => _bindings ??= new XBindings(this, () => ViewModel);
    }
}
