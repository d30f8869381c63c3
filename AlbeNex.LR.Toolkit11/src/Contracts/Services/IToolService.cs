using AlbeNex.LR.ToolkitUI11.Models;

namespace AlbeNex.LR.Toolkit11.Contracts.Services;

/// <summary>The catalogue of tool tiles: the built-in tools and those the plug-ins add.</summary>
internal interface IToolService
{
    void AddToolDefinition(ToolDefinition td);

    Task<IEnumerable<ToolDefinition>> GetContentGridDataAsync();
}
