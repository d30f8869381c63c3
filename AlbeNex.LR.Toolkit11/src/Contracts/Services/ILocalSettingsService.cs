namespace AlbeNex.LR.Toolkit11.Contracts.Services;

/// <summary>Settings of the app kept on this computer.</summary>
public interface ILocalSettingsService
{
    Task<T?> ReadSettingAsync<T>(string key);

    Task SaveSettingAsync<T>(string key, T value);
}
