/*
 * Shows a view model that starts as a default instance until a caller swaps it in through
 * Initialize, which then refreshes the bindings.
 */
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Controls;

public sealed partial class MotionStarScanControl : UserControl
{
	internal MotionStarScanViewModel ViewModel { get; private set; } = new();

	public MotionStarScanControl()
	{
		this.InitializeComponent();
	}

	internal void Initialize(MotionStarScanViewModel viewModel)
	{
		ViewModel = viewModel;
		// ViewModel raises no change notification, so the bindings must be refreshed here or they
		// keep reading the old instance.
		Bindings.Update();
	}
}
