/*
 * Converts a boolean link-speed flag to text for bindings: true gives "1000 Mbps", false gives
 * "100 Mbps", and a non-boolean gives "".
 */
using System;
using Microsoft.UI.Xaml.Data;

namespace AlbeNex.LR.ToolkitUI11.Helpers;

public class BoolToLinkSpeedConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is bool linkGBit)
        {
            return linkGBit ? "1000 Mbps" : "100 Mbps";
        }
        return "";
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        // Only the exact string "100 Mbps" converts back to false, and anything else, null
        // included, gives true.
        return value as string == "100 Mbps" ? false : true;
    }
}
