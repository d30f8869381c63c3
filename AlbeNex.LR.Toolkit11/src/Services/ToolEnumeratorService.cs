using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.ToolkitUI11.PlugIn;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.Toolkit11.Services;

/// <summary>
/// The plug-in loader: finds the toolkit assemblies (AlbeNex.LR.ToolkitUI*.dll beside the program),
/// makes one instance of each IToolkitToolProvider class in them, and hands their view models and
/// services to the DI container, their pages to the page service and their tool tiles to the tool
/// service. Which tiles a user sees is decided by the Tools page from the user level.
/// </summary>
internal class ToolEnumeratorService
{
    private const string ToolProviderAssemblyPattern = "AlbeNex.LR.ToolkitUI*.dll";

    private readonly List<IToolkitToolProvider> _providers = [];

    public IReadOnlyList<IToolkitToolProvider> Providers => _providers;

    /// <summary>
    /// Loads the toolkit assemblies of the folder (the program's own by default) and makes their
    /// providers. An assembly that cannot be loaded is logged and skipped.
    /// </summary>
    public void FindToolProviderAssemblies(string? folder = null)
    {
        folder ??= AppContext.BaseDirectory;
        foreach (var file in Directory.EnumerateFiles(folder, ToolProviderAssemblyPattern).Order(StringComparer.OrdinalIgnoreCase))
        {
            Assembly assembly;
            try
            {
                assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Warn($"Tool provider assembly '{file}' could not be loaded: {ex.Message}");
                continue;
            }

            AddProviders(assembly);
        }
    }

    /// <summary>Makes one instance of each concrete IToolkitToolProvider class of the assembly.</summary>
    public void AddProviders(Assembly assembly)
    {
        var providerTypes = assembly.GetTypes()
            .Where(t => t is { IsClass: true, IsAbstract: false } && typeof(IToolkitToolProvider).IsAssignableFrom(t));
        foreach (var type in providerTypes)
        {
            if (_providers.Any(p => p.GetType() == type))
                continue;
            _providers.Add((IToolkitToolProvider)Activator.CreateInstance(type, nonPublic: true)!);
        }
    }

    /// <summary>
    /// Registers each provider's view models and services, and its pages. An instantiated entry
    /// is a singleton. An entry with a service interface is registered as itself and as that
    /// interface (one instance for both when instantiated), so callers may ask for either; with
    /// several types for one interface the last registered one answers. The providers get a
    /// context that reads the services of the built host.
    /// </summary>
    public void RegisterServices(IServiceCollection services)
    {
        foreach (var provider in _providers)
        {
            provider.SetToolkitContext(new HostToolkitContext());
            foreach (var info in provider.GetPageDefinitions())
            {
                if (info.ViewModelIsSingleton)
                    services.AddSingleton(info.ViewModel);
                else
                    services.AddTransient(info.ViewModel);

                if (info.ViewModelInterface is { } serviceInterface)
                {
                    var implementation = info.ViewModel;
                    if (info.ViewModelIsSingleton)
                        services.AddSingleton(serviceInterface, sp => sp.GetRequiredService(implementation));
                    else
                        services.AddTransient(serviceInterface, sp => sp.GetRequiredService(implementation));
                }

                if (info.View is { } view)
                    services.AddTransient(view);
            }
        }
    }

    /// <summary>Pairs each provider view model that has a page with that page.</summary>
    public void RegisterPages(IPageService pageService)
    {
        foreach (var info in _providers.SelectMany(p => p.GetPageDefinitions()))
        {
            if (info.View is { } view)
                pageService.Configure(info.ViewModel, view);
        }
    }

    /// <summary>Adds the tool tiles of every provider, in provider order.</summary>
    public void RegisterTools(IToolService? toolService)
    {
        if (toolService is null)
            return;
        foreach (var definition in _providers.SelectMany(p => p.GetToolDefinitions()))
            toolService.AddToolDefinition(definition);
    }

    /// <summary>Gives the tools the services of the app's host once it is built.</summary>
    private sealed class HostToolkitContext : IToolkitContext
    {
        public T? GetService<T>() where T : class => Lib.Host?.Services.GetService<T>();
    }
}
