using System.ComponentModel;

namespace AlbeNex.LR.ToolkitUI.JRH.InFieldDiagnostics.Classes
{
    /// <summary>
    /// A property-grid category that sorts in the given order instead of alphabetically: the
    /// PropertyGrid sorts category names as text and does not show leading tabs, so a category
    /// with a lower order gets more leading tabs.
    /// </summary>
    internal class CustomSortedCategoryAttribute : CategoryAttribute
    {
        private const char NonPrintableChar = '\t';

        public CustomSortedCategoryAttribute(string category, int categoryPos, int totalCategories)
            : base(category.PadLeft(category.Length + (totalCategories - categoryPos), NonPrintableChar))
        {
        }
    }
}
