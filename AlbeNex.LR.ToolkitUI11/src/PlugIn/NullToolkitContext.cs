/*
 * Implements the toolkit context by returning null for every requested service.
 */
namespace AlbeNex.LR.ToolkitUI11.PlugIn;

internal class NullToolkitContext : IToolkitContext
{
    public T? GetService<T>() where T : class => null;
}
