/*
 * Window whose only behaviour is closing itself when asked through IClosable.
 */
using System.Windows;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Interaction logic for MCMFileSelector.xaml
    /// </summary>
    internal partial class MCMFileSelector : Window, IClosable
    {
        public MCMFileSelector()
        {
            InitializeComponent();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {

        }

        #region ICloseable Members

        /// <summary>
        /// Explicit member, reachable only through an IClosable reference; the this.Close() inside
        /// binds to Window.Close, so it does not recurse.
        /// </summary>
        void IClosable.Close()
        {
            this.Close();
        }

        #endregion
    }
}
