using System;
using System.ComponentModel;
using System.Globalization;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller
{
  /// <summary>
  /// Property-grid converter for a length: the value is held in internal linear units and shown
  /// and typed in the user's linear units.
  /// </summary>
  internal class LinearConverter : TypeConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context,
      CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is double)
      {
        DisplayFormat format = DisplayFormat.TheInstance;
        return format.FormatLinearToString(format.LinearUnitsToUserUnits((double)value));
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(string))
      {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        try
        {
          double result = double.Parse((string)value, (culture ?? CultureInfo.CurrentCulture).NumberFormat);
          return DisplayFormat.TheInstance.UserUnitsToLinearUnits(result);
        }
        catch
        {
          throw new ArgumentException("Can not convert '" + (string)value + "' to type double");
        }
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
