using System.Collections.Generic;
using AlbeNex.LR.ToolkitUI11.Models;

namespace AlbeNex.LR.ToolkitUI11.PlugIn;

/// <summary>
/// Creates pages, and tool definitions for the toolkit.
/// </summary>
internal interface IToolkitToolProvider
{
  /// <summary>
  /// Receives the host context that gives access to services.
  /// </summary>
  void SetToolkitContext(IToolkitContext tkContext);

  IEnumerable<ToolPageInfo> GetPageDefinitions();

  IEnumerable<ToolDefinition> GetToolDefinitions();
}
