using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.UI11.ViewModels;

/// <summary>One titled group of name/value lines of the About page.</summary>
internal sealed class AboutCategory
{
    public AboutCategory(string title, IEnumerable<AboutBoxItem> items)
    {
        Title = title;
        Items = items.ToList();
    }

    public string Title { get; }
    public List<AboutBoxItem> Items { get; }
}

/// <summary>A name/value line of the About page.</summary>
internal sealed partial class AboutBoxItem : ObservableObject
{
    public AboutBoxItem(string displayName, string value)
    {
        DisplayName = displayName;
        _value = value;
    }

    public string DisplayName { get; }

    [ObservableProperty]
    private string _value;
}

/// <summary>A loaded assembly and its version, listed in the About page.</summary>
internal sealed class AssemblyInfoItem
{
    public string Name { get; init; } = string.Empty;
    public string Version { get; init; } = string.Empty;
    public string Location { get; init; } = string.Empty;
}

/// <summary>About page: application, system and controller facts, the log folder and the manuals.</summary>
internal partial class AboutPageViewModel : ControllerViewModel
{
    public const string ToolkitManualFileName = "Toolkit Manual.pdf";
    public const string Mv5xManualFileName = "MV5x Manual.pdf";

    public AboutPageViewModel(IControllerContext controllerContext)
        : base(controllerContext)
    {
        Categories = new ObservableCollection<AboutCategory>(BuildCategories());
        Assemblies = AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic)
            .Select(a => a.GetName())
            .OrderBy(n => n.Name, StringComparer.OrdinalIgnoreCase)
            .Select(n => new AssemblyInfoItem { Name = n.Name ?? string.Empty, Version = n.Version?.ToString() ?? string.Empty })
            .ToList();
    }

    public static string CopyrightInfo =>
        Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;

    public ObservableCollection<AboutCategory> Categories { get; }

    public List<AssemblyInfoItem> Assemblies { get; }

    /// <summary>The assembly list is for the developer level only.</summary>
    public bool ShowAssemblies => Context.Instance.CurrentUserLevel == Common11.Settings.Config.UserLevel.Developer;

    private IEnumerable<AboutCategory> BuildCategories()
    {
        var entry = Assembly.GetEntryAssembly()?.GetName();
        yield return new AboutCategory("Application",
        [
            new AboutBoxItem("Name", entry?.Name ?? string.Empty),
            new AboutBoxItem("Version", entry?.Version?.ToString() ?? string.Empty),
            new AboutBoxItem("Runtime", RuntimeInformation.FrameworkDescription),
            new AboutBoxItem("Operating system", RuntimeInformation.OSDescription),
        ]);
        yield return new AboutCategory("Laser Radar",
        [
            new AboutBoxItem("Host name", Controller.HostName),
            new AboutBoxItem("State", Controller.State.ToString()),
        ]);
    }

    [RelayCommand]
    private void OpenLogFolder()
    {
        OpenWithShell(PathHelper.LogFolder(Controller.HostName));
    }

    [RelayCommand]
    private void OpenToolkitManual()
    {
        OpenWithShell(Path.Combine(AppContext.BaseDirectory, ToolkitManualFileName));
    }

    [RelayCommand]
    private void OpenMv5xManual()
    {
        OpenWithShell(Path.Combine(AppContext.BaseDirectory, Mv5xManualFileName));
    }

    private static void OpenWithShell(string path)
    {
        try
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            ex.Dismiss($"Could not open {path}");
        }
    }
}
