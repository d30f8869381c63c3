using Microsoft.UI.Xaml;

namespace AlbeNex.LR.Toolkit11.Contracts.Services;

/// <summary>The app theme (light, dark or the system's), kept in the local settings.</summary>
public interface IThemeSelectorService
{
    ElementTheme Theme { get; }

    Task InitializeAsync();

    Task SetThemeAsync(ElementTheme theme);

    Task SetRequestedThemeAsync();
}
