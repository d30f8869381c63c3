/*
 * Keeps the tool definitions shown in the toolkit's content grid. The list is built lazily from
 * eight built-in tools on first use. Definitions passed to AddToolDefinition are appended after
 * them, so the grid shows the built-ins in declaration order, then the additions. Both public
 * methods call EnsureBaseTools before touching the list, which is what makes the null-forgiving
 * accesses hold.
 */
using CommunityToolkit.Mvvm.Messaging;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.ToolkitUI11.Models;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.UI11.Video.ViewModels;


namespace AlbeNex.LR.Toolkit11.Services;

internal class ToolService : IToolService
{
    /// <summary>
    /// Null until the first call to either public method, after which it stays the same list
    /// instance for the life of the service.
    /// </summary>
    private List<ToolDefinition>? _allTools;

    public void AddToolDefinition(ToolDefinition td)
    {
        EnsureBaseTools();

        // There is no duplicate check, so adding a definition twice, or one with a built-in's
        // name, gives two entries.
        _allTools!.Add(td);
    }

    /// <summary>
    /// Tools without a UserLevel keep the ToolDefinition default; only the spectrum (Developer) and
    /// MCM DB (Production) set one.
    /// </summary>
    private static IEnumerable<ToolDefinition> AllTools()
    {
        // Each call creates new ToolDefinition instances, and EnsureBaseTools copies them into the
        // list only once.
        return
        [
            new ToolDefinition
            {
                // The order of these entries is the order the grid shows them in, because the list
                // keeps insertion order.
                Name = "Frequency Spectrum",
                SymbolCode = 0xE9D2,
                SymbolName = "FFT",
                ViewModelType = typeof(FrequencySpectrumPageViewModel),
                Description = "Display the frequency spectrum (FFT) of the laser signals",
                UserLevel = UserLevel.Developer
            },
            new ToolDefinition
                {
                    Name = "Flip Test",
                    SymbolCode = 0xE895,
                    SymbolName = "Globe",
                    ViewModelType = typeof(FlipTestPageViewModel),
                    Description = "Automatically measure the same tooling ball from front sight and back sight to evaluate the pointing accuracy of the system."
                },
            new ToolDefinition
            {
                Name = "Self Test",
                SymbolCode = 0xE898,
                SymbolName = "EaseOfAccess",
                ViewModelType = typeof(SelfTestPageViewModel),
                Description = "Perform a series of automated internal tests to verify the Laser Radar state."
            },
            new ToolDefinition
            {
                Name = "Environment",
                SymbolCode = 0xE9CA,
                SymbolName = "Frigid",
                ViewModelType = typeof(EnvironmentPageViewModel),
                Description = "View the current and historical environmental data of the Laser Radar."
            },
            new ToolDefinition
            {
                Name = "Beam Position",
                SymbolCode = 0xECE9,
                SymbolName = "PanMode",
                ViewModelType = typeof(BeamPositionPageViewModel),
                Description = "View and change the beam position and focal range of the Laser Radar."
            },
            new ToolDefinition
            {
                Name = "Drive File",
                SymbolCode = 0xE804,
                SymbolName = "Car",
                ViewModelType = typeof(DriveFilePageViewModel),
                Description = "Create a drive file for use during calibration"
            },
            new ToolDefinition
                {
                    Name = "MCM DB",
                    SymbolCode = 0xE838,
                    SymbolName = "Refresh",
                    ViewModelType = typeof(McmPageViewModel),
                    Description = "Access MCM Database",
                    UserLevel = UserLevel.Production
                },
            new ToolDefinition
            {
                Name = "Video",
                SymbolCode = 0xE714,
                SymbolName = "Video",
                ViewModelType = typeof(VideoPageViewModel),
                Description = "Video"
             },
        ];
    }
    private void EnsureBaseTools()
    {
        // Only the first call builds the list. Later calls keep it as it is, including any tools
        // added since.
        if (_allTools == null)
        {
            _allTools = [.. AllTools()];
        }
    }
    public async Task<IEnumerable<ToolDefinition>> GetContentGridDataAsync()
    {
        EnsureBaseTools();

        // Awaiting an already-completed task lets the method finish synchronously while keeping
        // its asynchronous signature.
        await Task.CompletedTask;

        // Returns the live list rather than a copy, so tools added later also appear in a result
        // that was obtained earlier.
        return _allTools!;
    }
}
