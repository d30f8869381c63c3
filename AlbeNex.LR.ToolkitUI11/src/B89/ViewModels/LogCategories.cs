namespace AlbeNex.LR.ToolkitUI11.B89.ViewModels;

/// <summary>
/// Category names the B89 page gives its status messages.
/// </summary>
internal static class LogCategories
{
    public const string B89 = "B89";
    public const string FAC = "FAC";
}
