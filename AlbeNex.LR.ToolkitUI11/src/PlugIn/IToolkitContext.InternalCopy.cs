namespace AlbeNex.LR.ToolkitUI11.PlugIn;

/// <summary>
/// Provides access to services of the host application.
/// </summary>
internal interface IToolkitContext
{
  /// <summary>
  /// Returns a host service of the requested reference type.
  /// </summary>
  T GetService<T>() where T : class;
}
