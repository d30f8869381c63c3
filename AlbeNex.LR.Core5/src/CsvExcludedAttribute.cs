using System;

namespace AlbeNex.LR.Core5
{
    /// <summary>
    /// Marks a cfg property that is left out when the cfg's properties are listed as CSV columns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class CsvExcludedAttribute : Attribute
    {
    }
}
