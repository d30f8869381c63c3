using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Contracts.Services;
using System;
using System.Threading;

namespace AlbeNex.LR.UI11.Services;

/// <summary>
/// Owns a service scope whose controller context is bound to one controller.
/// </summary>
internal sealed class ControllerUiScope : IDisposable
{
    /// <summary>
    /// AsyncLocal keeps the active provider per async flow, so concurrent flows can each see a
    /// different scope.
    /// </summary>
    private static readonly AsyncLocal<IServiceProvider?> ActiveServices =
        new();

    private sealed class ActionOnDispose : IDisposable
    {
        private Action? _action;

        public ActionOnDispose(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            // Exchange makes disposal run the restore action at most once, even if called
            // repeatedly or concurrently.
            Interlocked.Exchange(ref _action, null)?.Invoke();
        }
    }

    private IServiceScope? _scope;

    public ControllerUiScope(
        IServiceScopeFactory scopeFactory,
        Controller controller)
    {
        ArgumentNullException.ThrowIfNull(scopeFactory);
        ArgumentNullException.ThrowIfNull(controller);

        _scope = scopeFactory.CreateScope();
        // The scope must register FixedControllerContext as scoped, or binding fails here.
        _scope.ServiceProvider
            .GetRequiredService<FixedControllerContext>()
            .Initialize(controller);
    }

    public IServiceProvider ServiceProvider
    {
        get
        {
            // Throws after disposal instead of handing out a disposed provider.
            return _scope?.ServiceProvider
                ?? throw new ObjectDisposedException(nameof(ControllerUiScope));
        }
    }

    /// <summary>
    /// The provider of the active scope, or the root provider when none is active.
    /// </summary>
    public static IServiceProvider Services
    {
        get => ActiveServices.Value ?? Lib.Host.Services;
    }

    /// <summary>
    /// Makes the given provider the active one until the returned handle is
    /// disposed, which restores the previous provider.
    /// </summary>
    public static IDisposable Activate(IServiceProvider serviceProvider)
    {
        var previous = ActiveServices.Value;
        ActiveServices.Value = serviceProvider;

        // Handles should be disposed in reverse order; disposing out of order restores a stale
        // provider.
        return new ActionOnDispose(() => ActiveServices.Value = previous);
    }

    public void Dispose()
    {
        Interlocked.Exchange(ref _scope, null)?.Dispose();
    }
}
