namespace AlbeNex.LR.ToolkitUI11.PlugIn;

/// <summary>
/// Provides services for tools defined in a toolkit.
/// </summary>
public interface IToolkitContext
{
    /// <summary>
    /// Gives tools access to services.
    /// </summary>
    /// <typeparam name="T">The service type.</typeparam>
    /// <returns>An instance of <typeparamref name="T"/> or null.</returns>
    T? GetService<T>() where T : class;
}
