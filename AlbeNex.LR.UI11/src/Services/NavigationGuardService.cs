/*
 * Collects navigation guards, reports whether any of them blocks navigation and why, and cancels
 * the work of those that block.
 */
using AlbeNex.LR.UI11.Contracts.Services;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.UI11.Services;

public class NavigationGuardService
{
    private readonly List<INavigationGuard> _guards = [];
    
    public void Register(INavigationGuard guard)
    {
        // Registering the same guard twice keeps one entry, and this class offers no way to remove
        // one.
        if (!_guards.Contains(guard))
            _guards.Add(guard);
    }
    
    public bool IsNavigationBlocked => _guards.Any(g => g.IsNavigationBlocked);
    
    /// <summary>
    /// Lets a guard ask whether navigation would stay blocked even if it stopped blocking itself.
    /// </summary>
    public bool IsAnyOtherGuardBlocking(INavigationGuard self) =>
        _guards.Any(g => g != self && g.IsNavigationBlocked);
    
    /// <summary>
    /// With several blockers, the reason comes from the one registered first. It is null when none
    /// blocks.
    /// </summary>
    public string? BlockedReason => _guards.FirstOrDefault(g => g.IsNavigationBlocked)?.NavigationBlockedReason;
    
    public void CancelBlockingOperations()
    {
        // Cancel all blocking operations (e.g., when user chooses to cancel navigation)
        foreach (var guard in _guards.ToList())
        {
            // Guards that are not blocking at the time of the call are left alone.
            if (guard.IsNavigationBlocked)
            {
                guard.CancelBlockingOperations();
            }
        }
    }
}
