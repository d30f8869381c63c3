using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.Toolkit11.Models;

namespace AlbeNex.LR.Toolkit11.Services;

/// <summary>
/// Local settings of the unpackaged app: a JSON file of key/value pairs (each value JSON text) in
/// the folder LocalSettingsOptions names under the user's local application data
/// (defaults: "AlbeNex/Toolkit11" and "LocalSettings.json").
/// </summary>
internal class LocalSettingsServiceUnpackaged : ILocalSettingsService
{
    private const string DefaultApplicationDataFolder = "AlbeNex/Toolkit11";
    private const string DefaultLocalSettingsFile = "LocalSettings.json";

    private readonly string _folder;
    private readonly string _file;
    private readonly SemaphoreSlim _lock = new(1, 1);
    private Dictionary<string, string>? _settings;

    public LocalSettingsServiceUnpackaged(IOptions<LocalSettingsOptions> options)
    {
        var opt = options.Value;
        var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        _folder = Path.Combine(localAppData, string.IsNullOrEmpty(opt.ApplicationDataFolder) ? DefaultApplicationDataFolder : opt.ApplicationDataFolder);
        _file = string.IsNullOrEmpty(opt.LocalSettingsFile) ? DefaultLocalSettingsFile : opt.LocalSettingsFile;
    }

    private string FilePath => Path.Combine(_folder, _file);

    private async Task<Dictionary<string, string>> LoadAsync()
    {
        if (_settings != null)
            return _settings;
        _settings = File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(await File.ReadAllTextAsync(FilePath)) ?? []
            : [];
        return _settings;
    }

    public async Task<T?> ReadSettingAsync<T>(string key)
    {
        await _lock.WaitAsync();
        try
        {
            var settings = await LoadAsync();
            return settings.TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<T>(json) : default;
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task SaveSettingAsync<T>(string key, T value)
    {
        await _lock.WaitAsync();
        try
        {
            var settings = await LoadAsync();
            settings[key] = JsonConvert.SerializeObject(value);
            Directory.CreateDirectory(_folder);
            await File.WriteAllTextAsync(FilePath, JsonConvert.SerializeObject(settings, Formatting.Indented));
        }
        finally
        {
            _lock.Release();
        }
    }
}
