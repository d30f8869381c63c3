using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Interop;
using AlbeNex.LR.Common;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using AlbeNex.LR.LicenseTKPlugIn.ViewModels;

namespace AlbeNex.LR.LicenseTKPlugIn.Views
{
    /// <summary>
    /// Interaction logic for LicensingToolsMainWindow.xaml
    /// </summary>
    public partial class LicensingToolsMainWindow : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LicensingToolsMainWindow()
        {
            InitializeComponent();
            // All windows share the Workspace singleton as data context, so the summary text comes
            // from there.
            this.DataContext = Workspace.Instance;
        }

        /// <summary>
        /// Common Save file dialog control.
        /// </summary>
        SaveFileDialog _sfd = new SaveFileDialog()
        {
            Title = "Save Gauging Engine Info",
            Filter = "Text files (*.txt)|*.txt"
        };

        /// <summary>
        ///  A call when Window is being loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The license is read before the unique IDs, and both run on every load, so each new
            // window shows current data.
            Workspace.Instance.ReadLicense();
            Workspace.Instance.ReadUniqueIds();
        }

        /// <summary>
        /// Handles copying text to clipboard hyperlink
        /// </summary>
        private void HyperlinkCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The text box text is copied as shown, so it matches what a file save would
                // write.
                CopyTextToClipboard(new WindowInteropHelper(this).Handle, LRIDSummary.Text);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error saving data to clipboard. See log file for details.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // The log entry carries no detail itself; the exception is recorded by the Dismiss
                // call.
                LogManager.GetLogger().ErrorFormat("Error saving data to clipboard");
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Fatal);
            }
        }

        /// <summary>
        /// Handles saving the text to a text file (*.txt)
        /// </summary>
        private void HyperlinkSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is kept for the window's lifetime, so the last chosen folder and name
                // are offered again.
                if (_sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // WriteAllText overwrites any existing file at the chosen path.
                    File.WriteAllText(_sfd.FileName, LRIDSummary.Text);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error saving data to file. See log file for details.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Fatal);
            }
        }

        // Some APIs to help put text on the clipboard.
        private const uint CF_UNICODETEXT = 13;

        [DllImport("user32.dll")]
        static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        static extern bool CloseClipboard();

        [DllImport("user32.dll")]
        static extern bool EmptyClipboard();

        [DllImport("user32.dll")]
        static extern bool SetClipboardData(uint uFormat, IntPtr data);

        /// <summary>
        /// API to copy the passed in string to the clip board
        /// </summary>
        public static bool CopyTextToClipboard(IntPtr owner, string text)
        {
            // The window owns the clipboard, since after EmptyClipboard a null owner makes
            // SetClipboardData fail; if another program holds it, this returns false and nothing
            // is copied.
            if (!OpenClipboard(owner))
            {
                return false;
            }

            EmptyClipboard();

            // The string is copied to global memory as UTF-16 with a terminating null, which is
            // what CF_UNICODETEXT expects.
            var ptr = Marshal.StringToHGlobalUni(text);
            IntPtr hglb = ptr;
            // The result of SetClipboardData is not checked, so the method returns true even if
            // the data was not stored.
            SetClipboardData(CF_UNICODETEXT, hglb);
            CloseClipboard();
            return true;
        }
    }
}
