/*
 * Page whose view model is resolved from the shared service container when it is built, and a
 * missing registration throws an exception logged as critical.
 */
using CommunityToolkit.WinUI;

using Microsoft.UI.Xaml.Controls;

using Microsoft.Extensions.DependencyInjection;

using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Pages;

internal sealed partial class McmPage : Page
{
  public McmPageViewModel ViewModel
  {
    get;
  }

  public McmPage()
  {
    this.ViewModel = Lib.CurrentServices.GetService<McmPageViewModel>()
                     ?? throw ExceptionHelper.Log(new Exception("Improper initialization."), logLevel: LogLevel.Critical);
    // The view model gets this page's UI-thread queue before InitializeComponent builds the XAML
    // tree.
    this.ViewModel.DispatcherQueue = this.DispatcherQueue;
    this.InitializeComponent();
  }
}
