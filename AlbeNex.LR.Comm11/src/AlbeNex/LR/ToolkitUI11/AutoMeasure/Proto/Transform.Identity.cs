namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;

internal sealed partial class Transform
{
    /// <summary>
    /// A valid identity transform: unit rotation, no translation.
    /// </summary>
    public static Transform Identity() => new()
    {
        IsValid = true,
        IsIdentity = true,
        R11 = 1.0,
        R22 = 1.0,
        R33 = 1.0,
    };
}
