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
/// The Toolkit11 plug-in tools: ToolEnumeratorService loads the AlbeNex.LR.ToolkitUI11 and AlbeNex.LR.ToolkitUIInternal11 tool providers found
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
            ["Drive File", "Firmware Control", "Network Configuration", "Firmware Maintenance", "Home Axes", "B89"],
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

/// <summary>
/// The Firmware Maintenance tool's install job, from its command: the chosen package is checked
/// against the maker's package-signing key before anything reaches the unit. That key is not in
/// the sources (the resource holds the Designer's placeholder), so the job stops there.
/// </summary>
public class FirmwareMaintenanceTests
{
    private sealed class PackagePicker(string file) : AlbeNex.LR.UI11.Contracts.Services.IUiService
    {
        public Task<string> OpenFile(AlbeNex.LR.UI11.Contracts.Services.OpenFileDialogOptions options) => Task.FromResult(file);
        public Task<List<string>> OpenFiles(AlbeNex.LR.UI11.Contracts.Services.OpenFileDialogOptions options) => throw new NotSupportedException();
        public Task<string> SaveFile(AlbeNex.LR.UI11.Contracts.Services.OpenFileDialogOptions options) => throw new NotSupportedException();
        public Task<string> SaveFile(AlbeNex.LR.UI11.Contracts.Services.PickerConfig config) => throw new NotSupportedException();
        public Task<string> PickFolder(AlbeNex.LR.UI11.Contracts.Services.PickerConfig config) => throw new NotSupportedException();
        public Task PopupNotification(string title, string message) => throw new NotSupportedException();
        public Task<bool> ConfirmationDialog(string title, string message) => throw new NotSupportedException();
    }

    [Fact]
    public async Task InstallStopsAtThePackageSignatureCheck()
    {
        var package = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N") + ".lrpkg");
        using (var zip = System.IO.Compression.ZipFile.Open(package, System.IO.Compression.ZipArchiveMode.Create))
        {
            using (var w = new StreamWriter(zip.CreateEntry("manifest.json").Open())) w.Write("{\"files\":[]}");
            using (var w = new StreamWriter(zip.CreateEntry("signature.sig").Open())) w.Write(Convert.ToBase64String(new byte[64]));
        }

        var enumerator = new ToolEnumeratorService();
        enumerator.FindToolProviderAssemblies(AppContext.BaseDirectory);
        var services = new ServiceCollection();
        enumerator.RegisterServices(services);
        var context = new AlbeNex.LR.UI11.Services.FixedControllerContext();
        context.Initialize(new Controller());
        services.AddSingleton<AlbeNex.LR.UI11.Contracts.Services.IControllerContext>(context);
        services.AddSingleton<AlbeNex.LR.UI11.Contracts.Services.IUiService>(new PackagePicker(package));
        using var provider = services.BuildServiceProvider();
        using var scope = AlbeNex.LR.UI11.Services.ControllerUiScope.Activate(provider);

        var page = provider.GetRequiredService<AlbeNex.LR.ToolkitUI11.ViewModels.FirmwareMaintenancePageViewModel>();
        await page.InstallCommand.ExecuteAsync(null);

        Assert.Equal("Firmware installation failed.", page.InfoBar.Message);
        Assert.Contains("PEM", page.InfoBar.Detail);
        Assert.False(page.IsOperationInProgress);
        Assert.True(page.InstallCommand.CanExecute(null));
    }
}

/// <summary>The Motion Control tool's stream log: every streamed sample gets its row.</summary>
public class MotionProfileStreamTests
{
    [Fact]
    public void StreamLogKeepsEveryRowOnceTheBufferIsFull()
    {
        var vm = new AlbeNex.LR.ToolkitUI11.ViewModels.MotionProfileDataViewModel { IsStreamingModeOn = true };
        var log = Path.Combine(Path.GetTempPath(), "stream-" + Guid.NewGuid().ToString("N") + ".csv");
        vm.StartLog(log);
        for (var chunk = 0; chunk < 5; chunk++)
        {
            var header = new AlbeNex.LR.Comm11.Messaging.DebugFifoStreamHeader(new byte[32])
                { Mode = AlbeNex.LR.Comm11.Messaging.DebugFifoMode.Triplet, DataSize = 10000, EntrySize = 4, AxesCount = 3 };
            vm.OnStreamData(header, new int[10000 * 12]);
        }
        vm.StopLog();

        Assert.Equal(1 + 50000, File.ReadLines(log).Count());
    }
}

/// <summary>The AutoMeasure tool's duration stop condition, as its hour/minute boxes edit it.</summary>
public class AutoMeasureStopConditionTests
{
    [Fact]
    public void EditingMinutesKeepsADurationOfADayOrMore()
    {
        var stop = new AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels.AutoMeasureStopConditionViewModel(new()) { DurationHoursText = "30" };
        stop.DurationMinutesText = "5";

        Assert.Equal(new TimeSpan(30, 5, 0), stop.Duration);
        Assert.Equal("30", stop.DurationHoursText);
    }
}
