using System;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Values are bit flags and can be ORed; Custom and None are zero, so they cannot be tested with HasFlag.
    /// The value 4 is not used.
    /// </summary>
    [Flags]
    internal enum TriageCheckType
    {
        Custom = 0,
        None = 0,
        Hygroclip = 1,
        Temperature = 2,
        Elevation = 8,
        MinimumRange = 16,
        MaximumRange = 32,
        Linearization = 64,
        FilterStatus = 128,
    }
}
