/*
 * Declares the UI operations a view supplies: delegate invocation via BeginInvoke, message boxes
 * and an open-file prompt.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI10.RobotQuickCal.Views
{
    public interface IUIServices
    {
        void BeginInvoke(Delegate method, params object[] args);
        /// <summary>
        /// Unless overridden, shows an OK button with the Hand icon and a null caption.
        /// </summary>
        MessageBoxResult MessageBox(string msg, string caption = null,
           MessageBoxButton btn = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.Hand);
        string GetOpenFileName(string title, string filter);
    }
}
