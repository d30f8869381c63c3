using AlbeNex.LR.UI11.Controls;

namespace AlbeNex.LR.ToolkitUI11.Controls;

/// <summary>
/// The stare page's statistics table (its XAML is not in the sources): a data grid of the
/// StareStatsEntry rows given as ItemsSource, one column per statistic.
/// </summary>
internal sealed partial class StareStatsGridControl : SafeDataGrid
{
}
