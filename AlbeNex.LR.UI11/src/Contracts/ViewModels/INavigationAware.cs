namespace AlbeNex.LR.UI11.Contracts.ViewModels;

/// <summary>A page view model told when its page is navigated to and away from.</summary>
public interface INavigationAware
{
    void OnNavigatedTo(object parameter);

    void OnNavigatedFrom();
}
