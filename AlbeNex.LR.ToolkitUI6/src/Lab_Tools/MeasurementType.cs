namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// The find-focus measurement the focus constants tool charts: radial on a tooling ball,
    /// surface otherwise.
    /// </summary>
    enum MeasurementType
    {
        FindFocusRadial,
        FindFocusSurface,
    }
}
