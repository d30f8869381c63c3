/*
 * Window that shows items in a ListView whose GridView columns sort when their headers are
 * clicked, and that opens a modal file selector sharing its data context. A header click picks a
 * direction from the last clicked header and last direction fields: a new header starts ascending,
 * and the same header toggles. Sort then gives the default collection view a single sort
 * description named after the header text and refreshes it. The window can be closed through
 * IClosable or through a button handler.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Interaction logic for MCMSelectionWindow.xaml
    /// </summary>
    internal partial class MCMSelectionWindow : Window, IClosable
    {
        public MCMSelectionWindow()
        {
            InitializeComponent();
        }

        /// <summary>Follow the column header clicked when using a list view grid view</summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Click info is retrieved</param>
        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader hlCurrent = e.OriginalSource as GridViewColumnHeader;
            // Padding headers fill the space after the last column and have no column, so clicks
            // on them are ignored.
            if (hlCurrent != null && hlCurrent.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection lsdCurrent;
                if (hlCurrent != _lastHeaderClicked)
                {
                    lsdCurrent = ListSortDirection.Ascending;
                }
                else
                {
                    if (_lastDirection == ListSortDirection.Ascending)
                    {
                        lsdCurrent = ListSortDirection.Descending;
                    }
                    else
                    {
                        lsdCurrent = ListSortDirection.Ascending;
                    }
                }

                // The header text is used as the sort property path, so it must match a property
                // name on the items; for example, a column headed Name sorts by Name.
                string strSort = hlCurrent.Column.Header as string;
                Sort(strSort, lsdCurrent);

                _lastHeaderClicked = hlCurrent;
                _lastDirection = lsdCurrent;
            }
        }

        /// <summary>
        /// Sort some rows
        /// </summary>
        /// <param name="sortBy"></param>
        /// <param name="direction"></param>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            ICollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(listView.ItemsSource);

            // Clearing first keeps a single sort key instead of stacking it onto earlier ones.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }

        private GridViewColumnHeader _lastHeaderClicked;
        private ListSortDirection _lastDirection;

        private void bImport_Click(object sender, RoutedEventArgs e)
        {
            // Owner ties the dialog to this window, and sharing the DataContext lets the selector
            // bind to the same view model.
            MCMFileSelector importer = new MCMFileSelector()
            {
                Owner = GetWindow(this),
                DataContext = this.DataContext,
            };
            importer.ShowDialog();
        }

        #region ICloseable Members

        void IClosable.Close()
        {
            this.Close();
        }

        #endregion
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
