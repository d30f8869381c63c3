/*
 * Keeps an ambient cancellation token that flows with async calls; Push installs one and disposing
 * the returned scope restores the token seen before.
 */
using System;
using System.Threading;

namespace AlbeNex.LR.Comm11.Utils;

internal static class OperationCancellationContext
{
    private static readonly AsyncLocal<CancellationToken?> CurrentToken = new();

    public static CancellationToken Current => CurrentToken.Value ?? CancellationToken.None;

    public static IDisposable Push(CancellationToken cancellationToken)
    {
        CancellationToken? previous = CurrentToken.Value;
        CurrentToken.Value = cancellationToken;
        return new Scope(previous);
    }

    private sealed class Scope : IDisposable
    {
        private readonly CancellationToken? _previous;
        private int _disposed;

        public Scope(CancellationToken? previous)
        {
            _previous = previous;
        }

        public void Dispose()
        {
            if (Interlocked.Exchange(ref _disposed, 1) != 0)
                return;

            // Each scope restores its own predecessor, so nested scopes need disposing in reverse
            // order of pushing; a second Dispose does nothing.
            CurrentToken.Value = _previous;
        }
    }
}
