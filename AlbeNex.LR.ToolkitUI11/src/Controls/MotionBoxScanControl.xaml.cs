using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Controls;

/// <summary>
/// Control for Motion Box Scan (XY Serpentine) plan programming.
/// </summary>
public sealed partial class MotionBoxScanControl : UserControl
{
    /// <summary>
    /// Defaults to a fresh instance so x:Bind has a non-null source before Initialize supplies the
    /// shared one.
    /// </summary>
    internal MotionBoxScanViewModel ViewModel { get; private set; } = new();

    public MotionBoxScanControl()
    {
        this.InitializeComponent();
    }

    internal void Initialize(MotionBoxScanViewModel viewModel)
    {
        ViewModel = viewModel;
        // x:Bind fields were evaluated against the previous view model at load; Update() re-reads
        // them so the controls show the new instance's values.
        Bindings.Update();
    }
}
