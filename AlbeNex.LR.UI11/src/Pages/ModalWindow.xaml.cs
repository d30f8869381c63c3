/*
 * Window that shows one page at a time in its frame, sized to that page, and passes navigation
 * events on to the page's view model. NavigateTo runs the navigation inside a service scope, links
 * the new content to this window, resizes the window and then notifies the view model.
 */
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Services;

namespace AlbeNex.LR.UI11.Pages;

internal sealed partial class ModalWindow : Window, INavigationAware
{
  public bool IsTitleBarCloseButtonEnabled
  {
    get;
    internal set;
  } = true;

  public ModalWindow()
  {
    this.InitializeComponent();
    SetWindowIcon();

    // Attach associated window to the frame
    if (this.Content is FrameworkElement shell)
    {
      shell.SetAssociatedWindow(this);
    }

    this.AppWindow.Closing += this.OnClosing;
  }

  private void SetWindowIcon()
  {
    // The icon is applied only when the file exists next to the app; otherwise the window keeps
    // its default icon.
    var iconPath = Path.Combine(AppContext.BaseDirectory, "Assets", "Bellerio.ico");
    if (File.Exists(iconPath))
    {
      this.AppWindow.SetIcon(iconPath);
    }
  }

  public ModalWindow(string title) : this()
  {
    this.Title = title;
  }

  public void NavigateTo(Type pageType, object? parameter = null, IServiceProvider? pageServices = null)
  {
    // The scope ends as soon as Navigate returns, so pageServices are active only while the page
    // is being created.
    using (ControllerUiScope.Activate(pageServices))
    {
      _ = this.ModalFrame.Navigate(pageType, parameter);
    }

    // Attach associated window to the frame
    if (this.ModalFrame.Content is FrameworkElement shell)
    {
      shell.SetAssociatedWindow(this);
    }

    this.ResizeToContent();

    // Runs after resizing, so the view model gets its parameter once the window has its final
    // size.
    this.OnNavigatedTo(parameter);
  }

  private void OnClosing(AppWindow sender, AppWindowClosingEventArgs args)
  {
    // Closing the window counts as leaving the page, so the view model gets OnNavigatedFrom.
    this.OnNavigatedFrom();
  }

  public void OnNavigatedTo(object? parameter)
  {
    var viewModel = this.ModalFrame.Content is Page page ? page.GetViewModel() : null;
    (viewModel as INavigationAware)?.OnNavigatedTo(parameter);
  }

  public void OnNavigatedFrom()
  {
    var viewModel = this.ModalFrame.Content is Page page ? page.GetViewModel() : null;
    (viewModel as INavigationAware)?.OnNavigatedFrom();
  }

  private void ResizeToContent()
  {
    if (this.ModalFrame.Content is not Page page)
    {
      return;
    }

    var width = WindowService.GetPopOutWidth(page);
    var height = WindowService.GetPopOutHeight(page);

    // Add non-client area size (title bar, borders)
    var horizontalPadding = this.AppWindow.Size.Width - this.AppWindow.ClientSize.Width;
    var verticalPadding = this.AppWindow.Size.Height - this.AppWindow.ClientSize.Height;

    // Convert device-independent pixels to physical pixels
    var dpi = ModalWindowHelper.GetDpiForWindow(WinRT.Interop.WindowNative.GetWindowHandle(this));

    // Multiplying before dividing keeps integer precision: a 400-wide page at 144 DPI gives
    // 400*144/96 = 600 physical pixels, and then the frame padding is added.
    this.AppWindow.Resize(new Windows.Graphics.SizeInt32(
        width * dpi / 96 + horizontalPadding,
        height * dpi / 96 + verticalPadding));
  }
}
