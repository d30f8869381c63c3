/*
 * Gives connection UI code the window manager, the main window, and InvokeAsync, which runs an
 * async operation and returns its result.
 */
using Microsoft.UI.Xaml;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.LrAgentLib
{
internal interface IConnectionUiHost
{
    IWindowManagerService WindowManager { get; }
    Window MainWindow { get; }
    Task<T> InvokeAsync<T>(Func<Task<T>> operation);
}
}
