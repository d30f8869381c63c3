/*
 * Holds at most one cancellation source at a time under a lock, replacing it on each allocation
 * and linking it to the ambient token from OperationCancellationContext when that token can be
 * cancelled.
 */
using System;
using System.Threading;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.Comm11.Utils;

internal class SafeCancellationTokenSource : IDisposable
{
    private readonly object _lock = new();
    private CancellationTokenSource? _source;

    public CancellationToken AllocateNew()
    {
        lock (_lock)
        {
            // The previous source is disposed first, so tokens handed out earlier can no longer be
            // cancelled through this object.
            Cleanup();
            CancellationToken parentToken = OperationCancellationContext.Current;
            _source = parentToken.CanBeCanceled
                ? CancellationTokenSource.CreateLinkedTokenSource(parentToken)
                : new CancellationTokenSource();
            return _source.Token;
        }
    }

    public bool Cancel(bool warnIfMissing = true)
    {
        lock (_lock)
        {
            // Before any allocation or after Dispose there is no source, so the call returns
            // false.
            if (_source == null)
            {
                if (warnIfMissing)
                    LogManager.GetLogger()
                        .Warn("SafeCancellationTokenSource: Cancel() called but there is nothing to cancel");

                return false;
            }
            _source.Cancel();
            return true;
        }
    }

    private void Cleanup()
    {
        _source?.Dispose();
        _source = null;
    }

    public void Dispose()
    {
        lock (_lock)
        {
            Cleanup();
        }
    }
}
