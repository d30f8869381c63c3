using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages;

/// <summary>
/// Page for the TMV analysis tool
/// </summary>
public sealed partial class TmvAnalysisPage : Page
{
	internal TmvAnalysisPageViewModel ViewModel { get; }

	/// <summary>
	/// Initializes a new instance of the <see cref="TmvAnalysisPage"/> class.
	/// Called from Xaml, don't change signature.
	/// </summary>
	public TmvAnalysisPage()
    {
        // Every page instance gets its view model from the shared context rather than creating
        // one.
        ViewModel = ToolkitToolProvider.TkContext.GetService<TmvAnalysisPageViewModel>();
        // Set before InitializeComponent so the view model has a dispatcher before any x:Bind
        // runs.
        ViewModel.DispatcherQueue = this.DispatcherQueue;
        this.InitializeComponent();
	}
}
