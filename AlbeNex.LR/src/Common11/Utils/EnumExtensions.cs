/*
 * Returns an enum value's DescriptionAttribute text, falling back to its ToString name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace AlbeNex.LR.Common11.Utils;

internal static class EnumExtensions
{
    public static string GetDescription(this Enum value)
    {
        var fieldInfo = value.GetType().GetField(value.ToString());
        // Combined flags or undefined numbers match no single field, so their name is returned.
        if (fieldInfo == null)
            return value.ToString();
        var attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

        return attributes.Length == 0 ? value.ToString() : attributes[0].Description;
    }
}
