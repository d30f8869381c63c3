namespace AlbeNex.LR.Core
{
    /// <summary>
    /// The display format as its users hold it (DisplayFormat.TheInstance); no caller uses members
    /// through it.
    /// </summary>
    internal interface IDisplayFormat
    {
    }
}
