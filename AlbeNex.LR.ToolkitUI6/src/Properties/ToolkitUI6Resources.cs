namespace AlbeNex.LR.ToolkitUI6
{
    /// <summary>
    /// Messages of the toolkit's lab tools that are thrown by key (MError): their names are the keys,
    /// their texts come from the assembly's resources.
    /// </summary>
    internal static class ToolkitUI6Resources
    {
        internal static string NotEnoughData => Properties.Resources.ResourceManager.GetString("NotEnoughData");

        internal static string UnableToFitFocusConstants => Properties.Resources.ResourceManager.GetString("UnableToFitFocusConstants");
    }
}
