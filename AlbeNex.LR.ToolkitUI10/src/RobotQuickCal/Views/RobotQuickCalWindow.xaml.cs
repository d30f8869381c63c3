/*
 * Hosts the robot quick calibration view and gives its view model a file dialog, message boxes and
 * dispatcher access through IUIServices. It keeps the log box scrolled to the newest text and
 * refuses to close while the DataContext reports Busy.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AlbeNex.LR.ToolkitUI10.RobotQuickCal.Views
{
    public partial class RobotQuickCalWindow : Window, IUIServices
    {
        #region Variables
        /// <summary>
        /// The same dialog instance is reused for each call. Title, filter and CheckFileExists are
        /// set again every time.
        /// </summary>
        private readonly OpenFileDialog _ofd = new OpenFileDialog();
        #endregion

        #region Ctor
        public RobotQuickCalWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods and Functions

        public void BeginInvoke(Delegate method, params object[] args)
        {
            Dispatcher.BeginInvoke(method, args);
        }

        public MessageBoxResult MessageBox(string msg, string caption = null, MessageBoxButton btn = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.Hand)
        {
            return System.Windows.MessageBox.Show(msg, caption, btn, image);
        }

        public string GetOpenFileName(string title, string filter)
        {
            _ofd.Title = title;
            _ofd.CheckFileExists = true;
            _ofd.Filter = filter;
            // ShowDialog returns a nullable bool, so only an explicit true returns a name. Cancel
            // or close gives null.
            return _ofd.ShowDialog() == true ? _ofd.FileName : null;
        }
        #endregion

        #region Event Handling


        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtLogMessages.ScrollToEnd();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Reads a bool property named Busy from whatever object is the DataContext by
            // reflection, and cancels the close while it is true.
            e.Cancel = (bool)DataContext?.GetType().GetProperty("Busy").GetValue(DataContext);
        }


        #endregion


    }
}
