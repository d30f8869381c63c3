using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace AlbeNex.LR.UI11.Services;

/// <summary>
/// Persists per-page window settings (Z-order mode) to a JSON file in the
/// user's app-data settings folder.
/// </summary>
internal class WindowStateService : Contracts.Services.IWindowStateService
{
    /// <summary>
    /// Read once at type initialization; a change to the application settings folder after that is
    /// not picked up here.
    /// </summary>
    private static readonly string SettingsFolder = Common11.Settings.ApplicationSettings.SettingsFolder;

    private static readonly string FilePath = GetFilePath();

    private Dictionary<string, WindowSettings>? _store;

    /// <summary>
    /// Gets the window settings for the specified page type key.
    /// </summary>
    /// <param name="pageTypeKey">Page type full name.</param>
    /// <returns>The saved settings, or null if none exist.</returns>
    public WindowSettings Get(string pageTypeKey)
    {
        // The file is read lazily on first access and then cached; later edits to the file on disk
        // are not seen.
        _store ??= LoadFromDisk();
        // Returns null for an unknown key, although the return type is not marked nullable.
        return _store.GetValueOrDefault(pageTypeKey);
    }

    /// <summary>
    /// Saves the window settings for the specified page type key and persists them to disk.
    /// </summary>
    /// <param name="pageTypeKey">Page type full name.</param>
    /// <param name="settings">The settings to persist.</param>
    public void Save(string pageTypeKey, WindowSettings settings)
    {
        _store ??= LoadFromDisk();
        // Overwrites any earlier entry for the same key, so the file holds one settings object per
        // page type.
        _store[pageTypeKey] = settings;
        try
        {
            Directory.CreateDirectory(SettingsFolder);
            // The whole dictionary is rewritten on every save; a failure leaves the in-memory
            // value changed but the file stale.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_store, Formatting.Indented));
        }
        catch (Exception ex)
        {
            Common11.ExceptionHelper.Dismiss(ex, "Failed to save WindowState.json");
        }
    }

    private static Dictionary<string, WindowSettings> LoadFromDisk()
    {
        if (!File.Exists(FilePath))
        {
            return new Dictionary<string, WindowSettings>();
        }

        try
        {
            // A file holding the JSON literal null deserializes to null, which is mapped to an
            // empty store.
            return JsonConvert.DeserializeObject<Dictionary<string, WindowSettings>>(File.ReadAllText(FilePath))
                   ?? new Dictionary<string, WindowSettings>();
        }
        catch (Exception ex)
        {
            // A corrupt file is replaced by an empty store, and the next Save overwrites it.
            Common11.ExceptionHelper.Dismiss(ex, "Error reading WindowState.json; starting fresh.");
            return new Dictionary<string, WindowSettings>();
        }
    }

    private static string GetFilePath()
    {
        // Prefixing the entry assembly name keeps several apps sharing the settings folder from
        // clobbering one file; "App" covers a null entry assembly.
        var appName = Assembly.GetEntryAssembly()?.GetName().Name ?? "App";
        return Path.Combine(SettingsFolder, $"{appName}_WindowState.json");
    }
}

/// <summary>
/// Per-page window settings persisted to disk.
/// </summary>
internal class WindowSettings
{
    /// <summary>
    /// Gets or sets the requested Z-order mode for the owned window. Serialized
    /// to WindowState.json so the value survives application restarts.
    /// </summary>
    public WindowZOrderMode ZOrderMode { get; set; } = WindowZOrderMode.Top;
}
