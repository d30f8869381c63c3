using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.AriesClient.Core;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.KeysightClient.Core;
using AlbeNex.LR.Toolkit11.Services;
using AlbeNex.LR.Toolkit11.ViewModels;
using Xunit;

namespace Gen11Apps.Tests;

/// <summary>
/// The Toolkit11 plug-in tools: ToolEnumeratorService loads the 020 and 006 tool providers found
/// beside the program and adds their tiles to the tool service; the Tools page shows those the
/// current user level allows, in its own order.
/// </summary>
public class ToolkitToolsTests
{
    [Fact]
    public async Task ToolsPageShowsThePluginToolsOfTheUserLevel()
    {
        var enumerator = new ToolEnumeratorService();
        enumerator.FindToolProviderAssemblies(AppContext.BaseDirectory);
        var toolService = new ToolService();
        enumerator.RegisterTools(toolService);

        Assert.Equal(
            ["AlbeNex.LR.ToolkitUI11.ToolkitToolProvider", "AlbeNex.LR.ToolkitUIInternal11.ToolkitToolProvider"],
            enumerator.Providers.Select(p => p.GetType().FullName));
        var allNames = (await toolService.GetContentGridDataAsync()).Select(t => t.Name).ToList();
        Assert.Contains("Range Cal", allNames);
        Assert.Contains("Focus Stage", allNames);

        Assert.Equal(UserLevel.Normal, Context.Instance.CurrentUserLevel);
        var tools = new ToolsViewModel(null!, null!, toolService);
        tools.OnNavigatedTo(null!);

        Assert.Equal(
            ["Drive File", "Firmware Control", "Network Configuration", "Home Axes", "B89"],
            tools.Source.Select(t => t.Name));
    }

    [Fact]
    public void PluginViewModelsServicesAndPagesAreRegistered()
    {
        var enumerator = new ToolEnumeratorService();
        enumerator.FindToolProviderAssemblies(AppContext.BaseDirectory);
        var services = new ServiceCollection();
        enumerator.RegisterServices(services);
        var pages = new AlbeNex.LR.UI11.Services.PageService();
        enumerator.RegisterPages(pages);

        Assert.Equal(typeof(AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.RangeCalibrationPage),
            pages.GetPageType(typeof(AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels.RangeCalibrationPageViewModel)));
        Assert.Equal(typeof(AlbeNex.LR.ToolkitUI11.Pages.AutofocusPage),
            pages.GetPageType(typeof(AlbeNex.LR.ToolkitUI11.ViewModels.AutofocusPageViewModel)));

        // The range-cal pages ask for the concrete controllers; the interfaces answer with the
        // last type registered for them, the simulators.
        using var provider = services.BuildServiceProvider();
        var rail = provider.GetRequiredService<AriesController>();
        Assert.Same(rail, provider.GetRequiredService<AriesController>());
        Assert.NotNull(provider.GetService<KeysightController>());
        Assert.IsType<AriesControllerSimulator>(provider.GetRequiredService<ICalibrationRailController>());
        Assert.IsType<KeysightControllerSimulator>(provider.GetRequiredService<ICalibrationInterferometerController>());
    }
}

/// <summary>The toolkit's PDF reports, written with MigraDocCore through the shared report base.</summary>
public class ToolkitReportTests
{
    [Fact]
    public void PowerCycleReportIsWrittenAsPdf()
    {
        var results = new AlbeNex.LR.ToolkitUIInternal11.ViewModels.PowerCycleResults(3, "LR-TEST", new Dictionary<string, string> { ["Host Name"] = "LR-TEST" })
        {
            IterationsComplete = 3,
            DataCollectionStop = DateTime.Now,
        };
        var file = Path.Combine(Path.GetTempPath(), "powercycle-" + Guid.NewGuid().ToString("N") + ".pdf");

        var (success, error) = new AlbeNex.LR.ToolkitUIInternal11.Reports.PowerCycleReport(results).GenerateReport(file);

        Assert.True(success, error);
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 4));
    }
}
