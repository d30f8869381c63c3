/*
 * Turns a TestStatus into the label shown in the UI, for one-way XAML bindings and, through the
 * static method, for code.
 */
using System;
using Microsoft.UI.Xaml.Data;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Converters
{
    internal sealed class TestStatusToDisplayStringConverter : IValueConverter
    {
        /// <summary>
        /// Any value that is not a TestStatus, null included, is shown as an empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is not TestStatus status)
                return string.Empty;
            return ToDisplayString(status);
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            // Labels cannot be turned back into statuses, so only one-way bindings work.
            throw new NotSupportedException();
        }

        public static string ToDisplayString(TestStatus status)
        {
            // NotExecuted is shown as "Incomplete", and any status not listed falls back to its
            // enum name.
            return status switch
            {
                TestStatus.NotExecuted => "Incomplete",
                TestStatus.Partial => "Partially Complete",
                TestStatus.Complete => "Complete",
                TestStatus.Executing => "Executing",
                TestStatus.Stopped => "Stopped",
                TestStatus.Error => "Error",
                _ => status.ToString()
            };
        }
    }
}
