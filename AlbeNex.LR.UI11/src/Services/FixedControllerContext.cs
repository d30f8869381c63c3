using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Contracts.Services;
using System;

namespace AlbeNex.LR.UI11.Services;

/// <summary>
/// A scoped context that is bound once to a fixed controller and cannot be rebound.
/// </summary>
internal sealed class FixedControllerContext : IControllerContext
{
    /// <summary>
    /// Unset until Initialize runs, then fixed for the life of the scope.
    /// </summary>
    private Controller? _controller;

    public Controller Controller =>
        _controller
        ?? throw new InvalidOperationException(
            "Cannot resolve a controller before its UI scope has "
            + "been initialized.");

    internal void Initialize(Controller controller)
    {
        ArgumentNullException.ThrowIfNull(controller);
        // A second bind throws, so a scope can never switch controllers.
        if (_controller is not null)
            throw new InvalidOperationException(
                "A controller UI scope cannot be rebound.");
        _controller = controller;
    }
}
