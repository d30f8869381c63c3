using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

namespace AlbeNex.LR.UI11.Contracts.Services;

/// <summary>Frame navigation keyed by view-model type.</summary>
public interface INavigationService
{
    event NavigatedEventHandler Navigated;

    bool CanGoBack { get; }

    Frame Frame { get; set; }

    bool NavigateTo(Type pageKey, object? parameter = null, bool clearNavigation = false);

    bool GoBack();

    void SetListDataItemForNextConnectedAnimation(object? item);
}

/// <summary>A view model that blocks navigation while an operation runs.</summary>
public interface INavigationGuard
{
    bool IsNavigationBlocked { get; }

    string? NavigationBlockedReason { get; }

    void CancelBlockingOperations();
}
