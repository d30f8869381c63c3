/*
 * Gives connection code the app's window manager, main window and UI dispatcher through one shared
 * instance, and reads each of them from Lib's host every time it is accessed. InvokeAsync runs an
 * async operation on the UI thread and returns a task for its result, whichever thread the call
 * comes from.
 */
using System;
using System.Threading.Tasks;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;

namespace AlbeNex.LR.LrAgentLib
{
    internal sealed class ConnectionUiHost : IConnectionUiHost
    {
        internal static ConnectionUiHost Instance { get; } = new();

        private ConnectionUiHost()
        {
        }

        public IWindowManagerService WindowManager =>
            Lib.Services.GetService<IWindowManagerService>()
            ?? throw ExceptionHelper.Log(new Exception("Improper initialization"));

        public Window? MainWindow => Lib.AppMainWindow;

        public Task<T> InvokeAsync<T>(Func<Task<T>> operation)
        {
            ArgumentNullException.ThrowIfNull(operation);

            // Already on the UI thread, so the operation runs directly and its own task is
            // returned.
            if (Lib.AppDispatcherQueue.HasThreadAccess)
            {
                return operation();
            }

            // RunContinuationsAsynchronously stops awaiters' continuations from running inline
            // inside the UI callback that sets the result.
            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            if (!Lib.AppDispatcherQueue.TryEnqueue(async () =>
            {
                try
                {
                    completion.TrySetResult(await operation().ConfigureAwait(true));
                }
                catch (Exception exception)
                {
                    completion.TrySetException(exception);
                }
            }))
            {
                // TryEnqueue returned false and the operation will never run, so the task is
                // faulted rather than left pending forever.
                completion.TrySetException(new InvalidOperationException("Unable to schedule UI work."));
            }

            return completion.Task;
        }
    }
}
